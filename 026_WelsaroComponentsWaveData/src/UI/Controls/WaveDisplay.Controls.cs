/*
 * Draws an array of 16-bit samples as a peak envelope on a fixed-scale chart, with axes, tick
 * labels and a movable vertical marker. OnResize sets the plot rectangle and centre line, and Plot
 * turns the stored samples into two points per pixel column. OnPaint re-runs Plot on every repaint
 * before it draws the axes, the labels and one vertical segment per column. SetMarker draws
 * outside the paint cycle through CreateGraphics and keeps the last marker in curX and curIndex so
 * it can erase it. OnPaint never draws the marker, so any repaint removes it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Welsaro.Components.WaveData.UI.Controls
{
    public partial class WaveDisplay : UserControl
    {
        private Font fontLarge = new Font("Times New Roman", 10.0f, FontStyle.Regular);
        private Font fontSmall = new Font("Times New Roman", 8.0f, FontStyle.Regular);

        /// <summary>
        /// The plot rectangle edges and sizes are set only in OnResize, and OnPaint, Plot and
        /// SetMarker all read them.
        /// </summary>
        private int left;
        private int right;
        private int top;
        private int bottom;
        private int graphHeight;
        private int graphWidth;

        /// <summary>
        /// The y of the zero line. Plot and SetMarker use it as the centre the envelope is mirrored
        /// around.
        /// </summary>
        private int middle;

        /// <summary>
        /// curX is the screen x of the last marker drawn and curIndex is its column offset from
        /// left. SetMarker uses both to erase it.
        /// </summary>
        private int curX;
        private int curIndex;

        /// <summary>
        /// Holds two points per column: pnts[2i] is the top and pnts[2i+1] the bottom of column i.
        /// </summary>
        private Point[] pnts;

        private short[] wave = null;

        public WaveDisplay()
        {
            InitializeComponent();
        }

        public int GraphWidth
        {
            get
            {
                return graphWidth;
            }
        }

        public bool HasWaveData
        {
            get
            {
                // This is false both for null and for the empty array that Clear stores.
                bool result = false;
                if (wave != null)
                {
                    result = (wave.Length > 0);
                }
                return result;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            left = 45;
            right = ClientSize.Width - 20;
            graphWidth = right - left;

            top = 5;
            bottom = ClientSize.Height - 40;
            graphHeight = bottom - top;

            // Integer division keeps middle on the fifth minor tick, where the 0.0 label sits,
            // rather than at the exact half. Example: height 170 gives graphHeight 125, so middle
            // is 5 + 12*5 = 65, not 67.
            middle = top + (graphHeight / 10) *5;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The stored short[] selects the overload that swallows exceptions, so a control too
            // narrow for a plot still paints its axes.
            Plot(wave);

            Graphics g = e.Graphics;

            Pen blackPen = new Pen(Enabled ? Brushes.Black : Brushes.LightGray);
            Pen redPen = new Pen(Enabled ? Brushes.Red : Brushes.LightPink);
            Brush txtBrush = new SolidBrush(Enabled ? Color.Black : Color.LightGray);

            // Draw major handbars
            g.DrawLine(blackPen, left, top, left, bottom + 4);
            g.DrawLine(blackPen, left - 4, bottom, right, bottom);
            g.DrawLine(redPen, left, middle, right, middle);

            // Draw minor handbars
            for (int i = 0; i < 10; ++i)
            {
                g.DrawLine(blackPen, left - 4, top + (graphHeight / 10) * i, left, top + (graphHeight / 10) * i);
            }

            for (int i = 0; i < 5; ++i)
            {
                g.DrawLine(blackPen, right - (graphWidth / 5) * i, bottom, right - (graphWidth / 5) * i, bottom + 4);
            }

            // Draw numerics
            StringFormat format = new StringFormat();

            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Far;

            decimal yValue = 2.0M;
            for (int i = 0; i < 11; ++i)
            {
                // Eleven labels step from 2.0 down to -2.0, so the last label lands on bottom.
                g.DrawString(yValue.ToString("0.0;-0.0"), fontSmall, txtBrush, left - 5, top + (graphHeight / 10) * i, format);
                yValue -= 0.4M;
            }

            format.LineAlignment = StringAlignment.Near;
            format.Alignment = StringAlignment.Center;

            decimal xValue = 0.0M;
            for (int i = 0; i < 6; ++i)
            {
                g.DrawString(xValue.ToString("0.0;-0.0"), fontSmall, txtBrush, left + (graphWidth / 5) * i, bottom + 5, format);
                xValue += 2.0M;
            }

            string txt = "Time (seconds)";
            SizeF txtSize = g.MeasureString(txt, fontLarge);
            g.DrawString(txt, fontLarge, txtBrush, (ClientSize.Width - txtSize.Width) / 2 + 10, bottom + 20);

            format.LineAlignment = StringAlignment.Near;
            format.Alignment = StringAlignment.Center;

            // Plot line.
            if (pnts != null)
            {
                if (graphWidth > 0)
                {
                    for (int i = 0; i < graphWidth; ++i)
                    {
                        // Indices are clamped to the last point, so pnts shorter than 2*graphWidth
                        // cannot index past its end.
                        int indexStart = (i * 2 < pnts.Length) ? i * 2 : pnts.Length - 1;
                        int indexEnd = (i * 2 + 1 < pnts.Length) ? i * 2 + 1 : pnts.Length - 1;

                        g.DrawLine(redPen, pnts[indexStart], pnts[indexEnd]);
                    }
                }
            }
            // The transform is applied last so that nothing drawn earlier is moved. Rotating by
            // -90 makes "Amplitude" read bottom to top, centred on middle near the left edge.
            g.TranslateTransform(0, middle);
            g.RotateTransform(-90);

            txt = "Amplitude";
            txtSize = g.MeasureString(txt, fontLarge);
            g.DrawString(txt, fontLarge, txtBrush, 0, 0, format);
        }

        public void SetMarker(float percentage)
        {
            Graphics g = CreateGraphics();

            // Example: graphWidth 234 and percentage 0.5 give index 117 and curNewX 162. After a
            // repaint, a call at the same x returns early and draws nothing.
            int index = (int)(graphWidth * percentage);
            int curNewX = left + index;

            // Return if we are trying to draw the same spot.
            if (curNewX == curX) { return; }

            // Max out at 99% due to the inherent rounding of the index.
            if (percentage > 0.99F) { percentage = 0.99F; }

            Pen redPen;

            // Index 0 draws no bar, so the erase below also skips curIndex 0.
            if (index > 0)
            {
                redPen = Pens.Red;
                
                g.DrawLine(redPen, curNewX, top, curNewX, bottom - 1);
            }

            // Erase previous bar.
            if (curIndex > 0 && pnts != null)
            {
                // The old bar is painted over in AliceBlue. Then that column's wave segment is
                // redrawn so the envelope is not cut.
                redPen = new Pen(Color.AliceBlue);
                g.DrawLine(redPen, curX, top, curX, bottom - 1);

                redPen = Pens.Red;

                int indexStart = (curIndex * 2 < pnts.Length) ? curIndex * 2 : pnts.Length - 1;
                int indexEnd = (curIndex * 2 + 1 < pnts.Length) ? curIndex * 2 + 1 : pnts.Length - 1;

                g.DrawLine(redPen, pnts[indexStart], pnts[indexEnd]);
            }

            // Restore the red horizontal line.
            redPen = new Pen(Brushes.Red);
            // Both the new bar and the erased bar cross the centre line, so it is redrawn.
            g.DrawLine(redPen, left, middle, right, middle);

            curX = curNewX;
            curIndex = index;

            g.Dispose();
        }

        /// <summary>
        /// Stores the data, so the next OnPaint rebuilds the same plot; a wave that failed to load
        /// leaves the points as they were, as Plot(null) does. A zero graphWidth throws here to the
        /// caller.
        /// </summary>
        public void Plot(WaveData wave)
        {
            this.wave = wave.Data;
            if (this.wave == null)
            {
                return;
            }

            // With fewer samples than columns this is 0, and every column stays flat at middle.
            int samplesPerColumn = wave.Data.Length / graphWidth;

            pnts = new Point[graphWidth*2];

            for (int i = 0; i < graphWidth; ++i)
            {
                int amp = 0;
                int y;

                for (int j = 0; j < samplesPerColumn; ++j)
                {
                    // amp starts at 0, so only positive peaks count, and a column of all-negative
                    // samples stays flat.
                    amp = Math.Max(amp, wave.Data[i * samplesPerColumn + j]);
                }
                
                // Example: amp 16384 with bottom - middle 65 gives 1064960 / 32767 = 32.5,
                // truncated to 32 pixels either side of middle.
                y = (int)(amp * (bottom - middle) / 32767.0f);

                pnts[i*2] = new Point(i + left, middle - y);
                pnts[i*2+1] = new Point(i + left, middle + y);
            }
        }

        public void Plot(short[] wave)
        {
            try
            {
                // The samples are stored before any exception can occur. A zero or negative
                // graphWidth then throws at the division or the array size, and the old pnts are
                // kept.
                this.wave = wave;

                if (this.wave != null)
                {
                    // Each column takes the peak of samplesPerColumn consecutive samples; the samples
                    // past samplesPerColumn * graphWidth are left out. Example: 44100 samples over 234
                    // columns gives samplesPerColumn 188.
                    int samplesPerColumn = wave.Length / graphWidth;

                    pnts = new Point[graphWidth * 2];

                    for (int i = 0; i < graphWidth; ++i)
                    {
                        int amp = 0;
                        int y;

                        for (int j = 0; j < samplesPerColumn; ++j)
                        {
                            amp = Math.Max(amp, wave[i * samplesPerColumn + j]);
                        }

                        y = (int)(amp * (bottom - middle) / 32767.0f);

                        pnts[i * 2] = new Point(i + left, middle - y);
                        pnts[i * 2 + 1] = new Point(i + left, middle + y);
                    }
                }
            }
            catch (Exception) { }
        }

        public void Clear()
        {
            // The next OnPaint rebuilds pnts from this empty array. With graphWidth above 0, that
            // gives a flat line lying on the red centre line.
            wave = new short[0];
            pnts = null;
            Invalidate();
        }
    }
}
