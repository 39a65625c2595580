/*
 * Draws a two-series line chart of per-cycle scores (Downlink and Uplink) for a
 * ChannelChartViewModel taken from the DataContext, and plays or previews a point's result when it
 * is clicked or hovered. When the DataContext changes, the view subscribes to the view model's
 * DataUpdated event, and each update rebuilds the series mappings (at most once a minute) and
 * slides the X axis to the newest ten cycles. Updates raised off the UI thread are marshalled onto
 * it before the chart is touched. Loaded also builds the series, so the chart gets its mappings
 * whether the view model or the load arrives first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.Charting;

using System.Windows.Media;
using log4net;
using Welsaro.Components.Tasks.AudioQuality.ViewModel;
using Welsaro.Components.Tasks.AudioQuality.Model;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    /// <summary>
    /// Interaction logic for ChannelChartView.xaml
    /// </summary>
    public partial class ChannelChartView : UserControl
    {
        /// <summary>
        /// number of cycles to display along x-asis
        /// </summary>
        private const int NUM_CYCLES_TO_DISPLAY = 10;
        /// <summary>
        /// Current view model, kept so its DataUpdated handler can be removed when the DataContext
        /// moves to another object.
        /// </summary>
        private ChannelChartViewModel _viewModel;
        private object _lockObj = new object();
        /// <summary>
        /// Minimum interval between rebuilds of the series mappings in SetupChartSeries.
        /// </summary>
        TimeSpan tSpan = new TimeSpan(0,1,0);
        /// <summary>
        /// Starts 1 min 1 s in the past, so the first SetupChartSeries call already exceeds the
        /// one-minute interval and builds the series at once.
        /// </summary>
        DateTime debugMsgTime = DateTime.Now - new TimeSpan(0,1,1);

        public ChannelChartView()
        {
            InitializeComponent();

            // Initial X window of cycles 0 to 10 before any data is seen.
            scoresChartArea.AxisX.MinValue = 0;
            scoresChartArea.AxisX.MaxValue = NUM_CYCLES_TO_DISPLAY;

            this.DataContextChanged += new DependencyPropertyChangedEventHandler(OnDataContextChanged);
            this.Loaded += new RoutedEventHandler(ChannelChartView_Loaded);
        }


        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // Default axis will show the first 10 cycles
            scoresChartArea.AxisX.MinValue = 0;
            scoresChartArea.AxisX.MaxValue = NUM_CYCLES_TO_DISPLAY;

            // Unhooks the outgoing view model so it no longer drives this chart.
            if (_viewModel != null)
            {
				// Just to make sure we aren't multiply connected, unhook before connecting
                _viewModel.DataUpdated -= OnDataUpdated;
            }
            // Anything other than a ChannelChartViewModel leaves _viewModel null, and later
            // updates then do nothing.
            _viewModel = this.DataContext as ChannelChartViewModel;
            if (_viewModel != null)
			{
				_viewModel.DataUpdated -= OnDataUpdated;
                _viewModel.DataUpdated += OnDataUpdated;
				
                // The axis is brought up to date right away rather than waiting for the next
                // DataUpdated event.
                _viewModel.RefreshScores();
                OnDataUpdated(this, EventArgs.Empty);
            }
        }

        void ChannelChartView_Loaded(object sender, RoutedEventArgs e)
        {
            // If the view model has not arrived yet, or the series were rebuilt less than a minute
            // ago, this does nothing.
            SetupChartSeries();
        }

        /// <summary>
        /// Manually build Uplink and downlink data series  
        /// </summary>
		private void SetupChartSeries()
		{
			// Rebuilds only when the view model reports IsActive and a minute has passed;
			// otherwise the existing mappings stay.
			if (_viewModel == null)
				return;
            if (DateTime.Now - debugMsgTime > tSpan && _viewModel.IsActive)
            {
                debugMsgTime = DateTime.Now;
                // Clear previous
                scoresChart.SeriesMappings.Clear();
                // The index picks which collection of the view model's Scores feeds the series: 0
                // for Downlink and 1 for Uplink, matching the loop order in OnDataUpdated.
                AddSeriesToChart("Downlink", 0, Colors.Blue, Colors.Blue);
                AddSeriesToChart("Uplink", 1, Colors.Red, Colors.Red);
            }
        }
		
		private void AddSeriesToChart(string legendLabel, int collectionIndex, System.Windows.Media.Color seriesColor, System.Windows.Media.Color pointMarkColor)
		{
			SeriesMapping seriesMap = new SeriesMapping();
			seriesMap.LegendLabel = legendLabel;
			seriesMap.CollectionIndex = collectionIndex;
			seriesMap.SeriesDefinition = new LineSeriesDefinition();
			seriesMap.SeriesDefinition.ShowItemLabels = false;
			seriesMap.SeriesDefinition.ShowItemToolTips = true;
			seriesMap.SeriesDefinition.Appearance.Stroke = new SolidColorBrush(seriesColor);
			seriesMap.SeriesDefinition.Appearance.Fill = new SolidColorBrush(seriesColor);
			seriesMap.SeriesDefinition.Appearance.PointMark.Shape = MarkerShape.Circle;
			seriesMap.SeriesDefinition.Appearance.PointMark.Fill = new SolidColorBrush(pointMarkColor);
			seriesMap.SeriesDefinition.Appearance.PointMark.Stroke = new SolidColorBrush(Colors.Black);
			seriesMap.SeriesDefinition.Appearance.PointMark.StrokeThickness = 1;

			// Each data item must expose a Cycle property for X and a Score property for Y.
			seriesMap.ItemMappings.Add(new ItemMapping("Cycle", DataPointMember.XValue));
			seriesMap.ItemMappings.Add(new ItemMapping("Score", DataPointMember.YValue));

			scoresChart.SeriesMappings.Add(seriesMap);
		}
		
		/// <summary>
		/// Update axis bounds and refresh data.
		/// </summary>
		private void OnDataUpdated(object sender, EventArgs e)
		{
            // DataUpdated may be raised on a worker thread; Invoke re-enters this method on the UI
            // thread and blocks the caller until the chart is updated.
            if (!Dispatcher.CheckAccess())
            {
                Action<object, EventArgs> action = this.OnDataUpdated;
                this.Dispatcher.Invoke(action, sender, e);
                return;
            }
            lock (_lockObj)
            {
                if (_viewModel == null)
                    return;

                SetupChartSeries();

                // Update axis bounds
                double maxCycle = NUM_CYCLES_TO_DISPLAY;
                // Scans every collection for its highest Cycle; empty collections are skipped,
                // since Max would throw on them.
                foreach (var collection in _viewModel.Scores)    // Downlink and Uplink
                {
                    if (collection.Count > 0)
                    {
                        uint lastCycle = collection.Max(a => a.Cycle);
                        maxCycle = Math.Max(maxCycle, (double)lastCycle);
                    }
                }

                // Example: a last cycle of 25 gives a window from 15 to 26, the extra 1 keeping
                // the newest point off the right edge; a last cycle of 10 or less keeps 0 to 10.
                if (maxCycle > NUM_CYCLES_TO_DISPLAY)
                {
                    // If more than 10 cycles, only show most recent cycles
                    scoresChartArea.AxisX.MinValue = maxCycle - NUM_CYCLES_TO_DISPLAY;
                    scoresChartArea.AxisX.MaxValue = maxCycle + 1;
                }
                else
                {
                    scoresChartArea.AxisX.MinValue = 0;
                    scoresChartArea.AxisX.MaxValue = NUM_CYCLES_TO_DISPLAY;
                }
            }
		}

        private void scoresChartArea_ItemClick(object sender, ChartItemClickEventArgs e)
        {
            // Marks the click handled even when no file is played.
            e.Handled = true;
            DataPoint p = e.DataPoint;
            if (e.DataPoint == null)
                return;
            // Only points whose bound item is a SummaryResultViewModel can start playback.
            SummaryResultViewModel summary = p.DataItem as SummaryResultViewModel;
            if (summary == null)
                return;

            // Play associated file
            summary.PlaybackFile();
        }

        /// <summary>
        /// Replaces the default tooltip with a SummaryResultView bound to the hovered point's item,
        /// clearing the tooltip's own background and border so only that view shows.
        /// </summary>
        private void scoresChartArea_ItemToolTipOpening(ItemToolTip2D tooltip, ItemToolTipEventArgs e)
        {
            SummaryResultView summaryResultView = new SummaryResultView();
            SummaryResultViewModel viewModel = e.DataPoint.DataItem as SummaryResultViewModel;
            summaryResultView.Foreground = Brushes.Black;
            summaryResultView.DataContext = viewModel;
            tooltip.Background = null;
            tooltip.BorderBrush = null;
            tooltip.BorderThickness = new Thickness(0);
            tooltip.Foreground = Brushes.Black;
            tooltip.Content = summaryResultView;
        }
    }
}
