/*
 * Drives a start/stop button for a delay task and hosts the progress, chart, stats and results
 * view-models, each bound to the task's first channel. IsStartEnabled doubles as the idle flag:
 * true means the next command starts a run, and false means it stops one. Starting asks for a text
 * file path and saves the descriptor's settings through Settings before calling Start. The button
 * returns to Start when the run is stopped, when an exception is thrown, or when the task raises
 * TaskCompleted.
 */
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.Delay.Model;
using System.Windows;
using System.Windows.Input;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
    public class DelayTaskRuntimeViewModel : ViewModelBase
    {
        private bool _isStartEnabled;
        private string _startStopButtonContent;

        private DelayTask _task;

        public DelayTaskRuntimeViewModel(DelayTask delayTask)
        {
            IsStartEnabled = true;
            StartStopButtonContent = "Start";
            _task = delayTask;
            // Subscribed for the life of the view-model, so a run that ends by itself also resets
            // the button.
            _task.TaskCompleted += _task_TaskCompleted;

            // Only channel 0 feeds these child views.
            ProgressVM = new ProgressViewModel(delayTask.Channels[0]);
            ChartVM = new ChartViewModel(delayTask.Channels[0]);
            StatsVM = new CycleStatsViewModel(delayTask.Channels[0]);
            ResultsVM = new CycleResultsViewModel(delayTask.Channels[0]);

            StartCommand = new RelayCommand(a => StartStop());

        }

        public string StartStopButtonContent
        {
            get
            {
                return _startStopButtonContent;
            }
            private set
            {
                _startStopButtonContent = value;
                OnPropertyChanged(nameof(StartStopButtonContent));
            }
        }

        public bool IsStartEnabled
        {
            get
            {
                return _isStartEnabled;
            }
            private set
            {
                _isStartEnabled = value;
                OnPropertyChanged(nameof(IsStartEnabled));
            }
        }

        public ProgressViewModel ProgressVM { get; private set; }
        public CycleStatsViewModel StatsVM { get; private set; }
        public CycleResultsViewModel ResultsVM { get; private set; }
        public ChartViewModel ChartVM { get; private set; }

        public ICommand StartCommand { get; private set; }

        private void StartStop()
        {
            if (IsStartEnabled)
            {
                var _saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                _saveFileDialog.Filter = "Text Files (*.txt) | *.txt";
                _saveFileDialog.RestoreDirectory = true;
                var result = _saveFileDialog.ShowDialog();
                // A cancelled dialog leaves the state unchanged and nothing starts.
                if (!result.Value) return;
                try
                {
                    // Settings are persisted from the descriptor before Start, so they are saved
                    // even if Start then throws.
                    var uiSettings = Settings.Load();
                    var desc = _task.TaskDescriptor as DelayTaskDescriptor;
                    uiSettings.CycleCount = desc.Cycles;
                    uiSettings.EdgeThreshold = desc.Threshold;
                    uiSettings.Method = desc.MeasurementMethod;
                    uiSettings.RecordIndex = desc.DestinationChannelIndex;
                    uiSettings.RecordLevel = desc.DestinationChannelInputLevel;
                    uiSettings.SampleCount = desc.SamplesPerCycle;
                    uiSettings.SampleSpacing = desc.SampleSpacingMs;
                    uiSettings.SourceIndex = desc.SourceChannelIndex;
                    uiSettings.SourceLevel = desc.SourceChannelOutputLevel;
                    uiSettings.WindowThreshold = desc.WindowThreshold;
                    uiSettings.Save();
                    _task.Start(_saveFileDialog.FileName);
                    // The view switches to the running state only after Start has returned without
                    // throwing.
                    IsStartEnabled = false;
                    StartStopButtonContent = "Stop";
                }
                catch (System.Exception ex)
                {
                    IsStartEnabled = true;
                    StartStopButtonContent = "Start";
                    MessageBox.Show(ex.ToString(), "Error");
                }
            }
            else
            {
                // Stop is passed true, and the button resets right away rather than waiting for
                // TaskCompleted.
                _task.Stop(true);
                IsStartEnabled = true;
                StartStopButtonContent = "Start";
            }
        }

        private void _task_TaskCompleted(object sender, TaskCompletedEventArgs eventArgs)
        {
            IsStartEnabled = true;
            StartStopButtonContent = "Start";
        }
    }
}
