using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Welsaro.Components.Tasks.AudioQuality.ViewModel;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    /// <summary>
    /// A running audio-quality channel (AudioQualityChannelViewModel): its state and cycle progress,
    /// score statistics, the last recorded block drawn by 026's WaveDisplay, and live monitoring.
    /// </summary>
    public partial class AudioQualityChannelView : UserControl
    {
        private WaveFormViewModel _waveForm;

        public AudioQualityChannelView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_waveForm != null)
            {
                _waveForm.PropertyChanged -= OnWaveFormChanged;
            }
            var viewModel = DataContext as AudioQualityChannelViewModel;
            _waveForm = viewModel == null ? null : viewModel.WaveFormViewModel;
            if (_waveForm != null)
            {
                _waveForm.PropertyChanged += OnWaveFormChanged;
                PlotWaveForm();
            }
        }

        private void OnWaveFormChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Data")
            {
                PlotWaveForm();
            }
        }

        private void PlotWaveForm()
        {
            // Data is replaced from the channel's recording thread; the WinForms control is drawn on
            // the dispatcher thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(PlotWaveForm));
                return;
            }
            if (_waveForm == null || _waveForm.Data == null)
            {
                return;
            }
            waveDisplay.Plot(_waveForm.Data);
            waveDisplay.Invalidate();
        }
    }
}
