/*
 * Draws a score line for each of six channels on a Telerik chart, with each item's Cycle on X and
 * its Score on Y, and slides the X axis so that about the last ten cycles stay in view. When the
 * DataContext changes, the view hooks its view model's DataUpdated event. Each update is moved
 * onto the UI thread, rebuilds the series mappings when they are due, and then works out the axis
 * range from the largest cycle in the view model's Channels. A rebuild happens at once when
 * IgnoreTimeSpan is set; otherwise it happens only after more than 30 seconds have passed since
 * the last one while the view model is active. While a popup window is loading, a waiting label
 * hides the chart until a five-second timer sees more than ten seconds elapsed, then shows the
 * chart and forces an early rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Charting;

using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.AudioQuality.ViewModel;
using log4net;
using Miroria.Components.Hardware;
using Miroria.Components.Shared;
using Welsaro.Components.Tasks.AudioQuality.Model;
using System.Windows.Threading;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    public partial class MosChannelTransferDirectionView : UserControl  
    {
        /// <summary>
        /// The logger is named after the class, followed by a space.
        /// </summary>
        private static ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(MosChannelTransferDirectionView).Name));
        /// <summary>
        /// Guards the body of OnDataUpdated, which runs only after the dispatcher check has put it
        /// on the UI thread.
        /// </summary>
        private object _lockObj = new object();
     
        /// <summary>
        /// This cache is static, so every instance of the view shares it and one SolidColorBrush is
        /// reused per distinct colour across all rebuilds.
        /// </summary>
        private static Dictionary<Color, SolidColorBrush> colorDictionary = new Dictionary<Color, SolidColorBrush>();
        /// <summary>
        /// Width of the visible X window in cycles; it is also the axis maximum before there is any
        /// data.
        /// </summary>
        private const int NUM_CYCLES_TO_DISPLAY = 10;


        /// <summary>
        /// Creates the brush on the first request for a colour; for example, a second call with
        /// Colors.Blue returns the same object as the first.
        /// </summary>
        static SolidColorBrush GetBrush(Color color)
        {
            if (!colorDictionary.ContainsKey(color))
                colorDictionary[color] = new SolidColorBrush(color);

            return colorDictionary[color];
        }

        /// <summary>
        /// The six mappings are built on first use and reused, so each rebuild clears the chart's
        /// collection and then adds these same objects back.
        /// </summary>
        SeriesMapping[] seriesMappings;

        /// <summary>
        /// k must be 0 to 5, because any other value throws IndexOutOfRangeException on the array
        /// access.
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

                        // Binds each item's Cycle property to X and, below, its Score property to
                        // Y.
                        ItemMapping itemMapping = new ItemMapping("Cycle", DataPointMember.XValue);
                        seriesMapping.ItemMappings.Add(itemMapping);

                        ItemMapping itemMapping1 = new ItemMapping("Score", DataPointMember.YValue);
                        seriesMapping.ItemMappings.Add(itemMapping1);

                        seriesMappings[i] = seriesMapping;
                    }
                }

                SeriesMapping ret =  seriesMappings[k];
                return ret;
        }

        /// <summary>
        /// Shortest gap between two periodic series rebuilds.
        /// </summary>
        private TimeSpan tSpan = new TimeSpan(0, 0, 30);
        /// <summary>
        /// Time of the last rebuild; because it is set at construction, the first periodic rebuild
        /// needs 30 seconds to pass.
        /// </summary>
        private DateTime debugMsgTime = SharedCompnentInfo.Instance.NomaDateTime;

        MosChannelTransferDirectionViewModel _viewModel;


        public MosChannelTransferDirectionView()
        {
            InitializeComponent();
            ClearLegend();
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(MosChannelTransferDirectionView_DataContextChanged);
            LblWaiting.Visibility = Visibility.Hidden;
        }

        void MosChannelTransferDirectionView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The axis is reset to 0..10 on every DataContext change, even when the new context is
            // not this view model type.
            scoresChartArea.AxisX.MinValue = 0;
            scoresChartArea.AxisX.MaxValue = NUM_CYCLES_TO_DISPLAY;
            
            if (DataContext is MosChannelTransferDirectionViewModel)
            {
                // Detaches from the previous view model so that it no longer drives this view.
                if (_viewModel != null)
                {
                    _viewModel.DataUpdated -= new EventHandler(OnDataUpdated);
                }
                _viewModel = DataContext as MosChannelTransferDirectionViewModel;

                bool isLoadingPopupWindow = _viewModel.IsLoadingPopUpWindow;
                if (isLoadingPopupWindow)
                {
                    // Removes any copy of this handler already on the new view model before the +=
                    // below; delegates compare by target and method, so this path ends with one
                    // subscription.
                    _viewModel.DataUpdated -= new EventHandler(OnDataUpdated);
                    LblWaiting.Visibility = Visibility.Visible;
                    scoresChartArea.Visibility = Visibility.Hidden;
                    // The timer later hides the waiting label and reveals the chart.
                    StartTimer();
                }
                _viewModel.DataUpdated += new EventHandler(OnDataUpdated);
                _viewModel.RefreshBindings(isLoadingPopupWindow);
                // Draws at once with the data already held instead of waiting for the next event.
                OnDataUpdated(this, EventArgs.Empty);
            }
            // This call reads _viewModel.IgnoreTimeSpan, so it is skipped while no
            // MosChannelTransferDirectionViewModel has been set.
            if (_viewModel != null)
                SetupChartSeries();
        }

        private void SetupChartSeries()
        {
            lock(new Object())
            {
                // IgnoreTimeSpan works as a one-shot request: the series are rebuilt now and the
                // flag is cleared at the end.
                if (_viewModel.IgnoreTimeSpan)
                {
                    scoresChart.SeriesMappings.Clear();
                    AddSeriesToChart("Channel 1", 0, Colors.LimeGreen, Colors.LimeGreen);
                    AddSeriesToChart("Channel 2", 1, Colors.Blue, Colors.Blue);
                    AddSeriesToChart("Channel 3", 2, Colors.Red, Colors.Red);
                    AddSeriesToChart("Channel 4", 3, Colors.Orange, Colors.Orange);
                    AddSeriesToChart("Channel 5", 4, Colors.Green, Colors.Green);
                    AddSeriesToChart("Channel 6", 5, Colors.SkyBlue, Colors.SkyBlue);
                    LogTo.Debug("Get Total Memory " + GC.GetTotalMemory(true));
                    // Backdating by one minute makes the next update see 60 s > 30 s, so it
                    // rebuilds again if IsActive.
                    debugMsgTime = SharedCompnentInfo.Instance.NomaDateTime.AddMinutes(-1);
                    GC.Collect();
                    LogTo.Debug("After Collect Memory " + GC.GetTotalMemory(true));
                    // Refreshes the legend indicators after the mappings are replaced.
                    DisplayLegend();
                    _viewModel.IgnoreTimeSpan = false;
                }
                else
                {
                    //remove and add chart every 30 seconds to avoid memory leak
                    if (SharedCompnentInfo.Instance.NomaDateTime - debugMsgTime > tSpan && _viewModel.IsActive)
                    {
                        scoresChart.SeriesMappings.Clear();
                        AddSeriesToChart("Channel 1", 0, Colors.LimeGreen, Colors.LimeGreen);
                        AddSeriesToChart("Channel 2", 1, Colors.Blue, Colors.Blue);
                        AddSeriesToChart("Channel 3", 2, Colors.Red, Colors.Red);
                        AddSeriesToChart("Channel 4", 3, Colors.Orange, Colors.Orange);
                        AddSeriesToChart("Channel 5", 4, Colors.Green, Colors.Green);
                        AddSeriesToChart("Channel 6", 5, Colors.SkyBlue, Colors.SkyBlue);
                        LogTo.Debug("Get Total Memory " + GC.GetTotalMemory(true));
                        // Stamps the current time, so the next periodic rebuild waits another 30
                        // seconds.
                        debugMsgTime = SharedCompnentInfo.Instance.NomaDateTime;
                        GC.Collect();
                        LogTo.Debug("After Collect Memory " + GC.GetTotalMemory(true));
                        DisplayLegend();
                    }
                }
            }
        }

        private void AddSeriesToChart(string legendLabel, int collectionIndex, Color seriesColor, Color pointMarkColor)
        {
            SeriesMapping mapping = GetSeriesMapping(collectionIndex);
            mapping.LegendLabel = legendLabel;
            // Makes the series read the inner collection at this index of the chart's data,
            // matching the cached mapping slot.
            mapping.CollectionIndex = collectionIndex;

            mapping.SeriesDefinition.ShowItemLabels = false;

            mapping.SeriesDefinition.ShowItemToolTips = true;
            //generate the colors
            mapping.SeriesDefinition.Appearance.Stroke = GetBrush(seriesColor);
            mapping.SeriesDefinition.Appearance.Fill = GetBrush(seriesColor);
            mapping.SeriesDefinition.Appearance.PointMark.Shape = MarkerShape.Square;
            mapping.SeriesDefinition.Appearance.PointMark.Fill = GetBrush(pointMarkColor);
            // Square markers get a one-pixel black outline around the channel colour.
            mapping.SeriesDefinition.Appearance.PointMark.Stroke = GetBrush(Colors.Black);
            mapping.SeriesDefinition.Appearance.PointMark.StrokeThickness = 1;
            // The same cached mapping object is added back on every rebuild.
            scoresChart.SeriesMappings.Add(mapping);
        }

        private void OnDataUpdated(object sender, EventArgs e)
        {
            // DataUpdated may arrive on another thread; Invoke blocks the raiser until this method
            // has run again on the UI thread.
            if (!this.Dispatcher.CheckAccess())
            {
                Action<object, EventArgs> fxn = OnDataUpdated;
                this.Dispatcher.Invoke(fxn, sender, e);
            }
            else
            {
                try
                {
                    lock (_lockObj)
                    {

                        SetupChartSeries();
                        // Starting at 10 keeps the axis from shrinking below the first window.
                        double xMax = NUM_CYCLES_TO_DISPLAY;

                        if (_viewModel == null)
                            return;

                        if (_viewModel.Channels != null)
                            foreach (ObservableCollection<MosLinkData> channelData in _viewModel.Channels)
                            {
                                if (channelData.Count > 0)
                                {
                                    // Empty channels are skipped, because Max throws on an empty
                                    // sequence.
                                    uint xMaxDb = channelData.Max(a => a.Cycle);
                                    xMax = Math.Max(xMax, xMaxDb);
                                }
                            }
                        // The window never moves back: if the axis already ends at 21 while the
                        // highest cycle is 15, then 21 > 16 and the range is left alone.
                        if (scoresChartArea.AxisX.MaxValue > xMax + 1.0)
                            return;
                        // For example, a highest cycle of 15 gives an axis of 5..16, while a
                        // highest cycle of 8 keeps 0..10.
                        if (xMax > NUM_CYCLES_TO_DISPLAY)
                        {
                            scoresChartArea.AxisX.MinValue = xMax - NUM_CYCLES_TO_DISPLAY;
                            scoresChartArea.AxisX.MaxValue = xMax + 1.0;
                        }
                        else
                        {
                            scoresChartArea.AxisX.MinValue = 0;
                            scoresChartArea.AxisX.MaxValue = NUM_CYCLES_TO_DISPLAY;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // The exception is logged and not rethrown, so the caller raising DataUpdated
                    // does not see it.
                    LogTo.Error("OnDataUpdated", exc);
                }
            }
            return;
        }

        private void ClearLegend()
        {
            // Hides all six indicators before DisplayLegend shows the configured ones.
            IsChannel1Configured.Visibility = Visibility.Hidden;
            IsChannel2Configured.Visibility = Visibility.Hidden;
            IsChannel3Configured.Visibility = Visibility.Hidden;
            IsChannel4Configured.Visibility = Visibility.Hidden;
            IsChannel5Configured.Visibility = Visibility.Hidden;
            IsChannel6Configured.Visibility = Visibility.Hidden;
        }

        private void DisplayLegend()
        {
            ClearLegend();
            // Channel numbers 0 to 5 map to indicators 1 to 6; any other number matches no case
            // and is ignored.
            foreach(int  channel in SharedCompnentInfo.Instance.VqConfiguredChannels )
                switch(channel)
                {
                    case 0:
                        IsChannel1Configured.Visibility = Visibility.Visible;
                        break;
                    case 1:
                        IsChannel2Configured.Visibility = Visibility.Visible;
                        break;
                    case 2:
                        IsChannel3Configured.Visibility = Visibility.Visible;
                        break;
                    case 3:
                        IsChannel4Configured.Visibility = Visibility.Visible;
                        break;
                    case 4:
                        IsChannel5Configured.Visibility = Visibility.Visible;
                        break;
                    case 5:
                        IsChannel6Configured.Visibility = Visibility.Visible;
                        break;
                }
        }

        System.Timers.Timer timer; 
        DateTime CurrentTimerTime; 

         public void StartTimer()
        {
             // Ticks every five seconds on a thread-pool thread, not on the UI thread.
             timer = new System.Timers.Timer(5 * 1000);
             timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerElapsed);
             // Starting point for the ten-second wait checked on each tick.
             CurrentTimerTime = SharedCompnentInfo.Instance.NomaDateTime;
             timer.Start();
        }

         private void OnTimerElapsed(object sender, ElapsedEventArgs e)
         {
             if (e.SignalTime - CurrentTimerTime > TimeSpan.FromSeconds(10) && _viewModel != null && _viewModel.IsLoadingPopUpWindow)
             {
                 // UI elements may only be touched on the UI thread, so the work is queued to the
                 // application dispatcher.
                 Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                 {
                     LblWaiting.Visibility = Visibility.Hidden;
                     scoresChartArea.Visibility = Visibility.Visible;
                     // Backdating by 55 s makes SetupChartSeries below see 55 s > 30 s and rebuild
                     // if the view model is active.
                     debugMsgTime = SharedCompnentInfo.Instance.NomaDateTime.AddSeconds(-55);
                     SetupChartSeries();
                     // Stopping and disposing here ensures that no further ticks fire.
                     timer.Stop();
                     timer.Dispose();
                 }));
             }
         }
    }
}
