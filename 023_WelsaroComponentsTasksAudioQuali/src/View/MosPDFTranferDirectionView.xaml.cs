/*
 * Plots six channel distributions on a Telerik line chart, with each item's DisplayXValue on X and
 * its Percent on Y, over fixed axes. When the DataContext changes, the view moves its DataUpdated
 * subscription to the new view model. Each event rebuilds every series on the UI thread by
 * clearing the chart's mappings and adding six cached ones back. Point markers are transparent, so
 * only the lines show.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Charting;

using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.AudioQuality.ViewModel;
using Miroria.Components.Hardware;
using Miroria.Components.Shared;
using Welsaro.Components.Tasks.AudioQuality.Model;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    public partial class MosPDFTranferDirectionView : UserControl
    {
        /// <summary>
        /// The X axis runs from 0 to 5 in steps of 0.1; with LabelStep 5 in the constructor, a
        /// label appears every 0.5.
        /// </summary>
        private double MIN_CHART_VALUE = 0;
        private double MAX_CHART_VALUE = 5;
        private double CHART_STEP = 0.1;

        /// <summary>
        /// Static, so all instances of this view share one brush for each colour.
        /// </summary>
        private static Dictionary<Color, SolidColorBrush> colorDictionary = new Dictionary<Color, SolidColorBrush>();
        private MosPDFTransferDirectionViewModel _viewModel;

        static SolidColorBrush GetBrush(Color color)
        {
            if (!colorDictionary.ContainsKey(color))
                colorDictionary[color] = new SolidColorBrush(color);

            return colorDictionary[color];
        }

        /// <summary>
        /// The six mappings are built once on first use and reused by every rebuild.
        /// </summary>
        SeriesMapping[] seriesMappings;

        /// <summary>
        /// k outside 0 to 5 throws IndexOutOfRangeException on the array access.
        /// </summary>
        SeriesMapping GetSeriesMapping(int k)
        {
            if (seriesMappings == null)
            {
                seriesMappings = new SeriesMapping[6];

                for (int i = 0; i < 6; i++)
                    {

                        SeriesMapping seriesMapping = new SeriesMapping();
                        LineSeriesDefinition lsd = new LineSeriesDefinition();
                        seriesMapping.SeriesDefinition = lsd;

                        // Binds each item's DisplayXValue property to X and its Percent property
                        // to Y.
                        ItemMapping itemMapping = new ItemMapping("DisplayXValue", DataPointMember.XValue);
                        seriesMapping.ItemMappings.Add(itemMapping);

                        ItemMapping itemMapping2 = new ItemMapping("Percent", DataPointMember.YValue); ;
                        seriesMapping.ItemMappings.Add(itemMapping2); 

                        seriesMappings[i] = seriesMapping;
                    }
                }

                SeriesMapping ret =  seriesMappings[k];
                return ret;
        }


        public MosPDFTranferDirectionView()
        {

            InitializeComponent();
            // With AutoRange off, the fixed minimum and maximum below hold instead of the chart
            // fitting the axis to the data.
            pdfChart.DefaultView.ChartArea.AxisX.AutoRange = false;
            pdfChart.DefaultView.ChartArea.AxisX.MinValue = MIN_CHART_VALUE;
            pdfChart.DefaultView.ChartArea.AxisX.MaxValue = MAX_CHART_VALUE;
            pdfChart.DefaultView.ChartArea.AxisX.Step = CHART_STEP;
            pdfChart.DefaultView.ChartArea.AxisX.LabelStep = 5;
            pdfChart.DefaultView.ChartArea.AxisY.MinValue = 0;
            // With Step 10 from 0, the top gridline falls at 100 and the axis ends 5 above it.
            pdfChart.DefaultView.ChartArea.AxisY.MaxValue = 105;
            pdfChart.DefaultView.ChartArea.AxisY.Step = 10;
     
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(MosPDFTranferDirectionView_DataContextChanged);
        }
        

        void MosPDFTranferDirectionView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaches from the previous view model before any new one is attached.
            if (_viewModel != null)
            {
                _viewModel.DataUpdated -= new EventHandler(OnDataUpdated);
            }
            if (DataContext is MosPDFTransferDirectionViewModel)
            {
                _viewModel = DataContext as MosPDFTransferDirectionViewModel;
                _viewModel.DataUpdated += new EventHandler(OnDataUpdated);
            }
			
			// Runs even when the new DataContext is not this view model type, so the chart always
			// holds six series.
			SetupChartSeries();
        }

        private void OnDataUpdated(object sender, EventArgs e)
        {
            // Invoke blocks the thread raising DataUpdated until the rebuild has finished on the
            // UI thread.
            Application.Current.Dispatcher.Invoke(new Action(SetupChartSeries));
        }

        private void SetupChartSeries()
        {
			pdfChart.SeriesMappings.Clear();
            AddSeriesToChart("Channel 1", 0, Colors.LimeGreen, Colors.LimeGreen);
            AddSeriesToChart("Channel 2", 1, Colors.Blue, Colors.Blue);
            AddSeriesToChart("Channel 3", 2, Colors.Red, Colors.Red);
            AddSeriesToChart("Channel 4", 3, Colors.Orange, Colors.Orange);
            // The Orange point colour passed here has no effect, because AddSeriesToChart in this
            // view ignores pointMarkColor.
            AddSeriesToChart("Channel 5", 4, Colors.Green, Colors.Orange);
            AddSeriesToChart("Channel 6", 5, Colors.SkyBlue, Colors.Orange);
            
        }

        private void AddSeriesToChart(string legendLabel, int collectionIndex, Color seriesColor, Color pointMarkColor)
        {
          
            SeriesMapping mapping = GetSeriesMapping(collectionIndex);
            mapping.LegendLabel = legendLabel;
            mapping.CollectionIndex = collectionIndex;

            mapping.SeriesDefinition.ShowItemLabels = false;

            // Both item labels and tooltips are switched off for these series.
            mapping.SeriesDefinition.ShowItemToolTips = false;
            //generate the colors
            mapping.SeriesDefinition.Appearance.Stroke = GetBrush(seriesColor);
            mapping.SeriesDefinition.Appearance.Fill = GetBrush(seriesColor);
            mapping.SeriesDefinition.Appearance.PointMark.Shape = MarkerShape.Square;
            // A transparent fill and a zero-width stroke make the square markers invisible.
            mapping.SeriesDefinition.Appearance.PointMark.Fill = GetBrush(Colors.Transparent);
            mapping.SeriesDefinition.Appearance.PointMark.Stroke = GetBrush(Colors.Transparent);
            mapping.SeriesDefinition.Appearance.PointMark.StrokeThickness = 0;
            pdfChart.SeriesMappings.Add(mapping);
        }
    }
}
