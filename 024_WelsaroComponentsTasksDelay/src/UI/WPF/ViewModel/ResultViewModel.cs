using System;
using Welsaro.Components.Messages;
using Welsaro.Components.MVVM;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
    /// <summary>
    /// A view-model for a delay measurement result.
    /// </summary>
    public class ResultViewModel : ViewModelBase
    {
        public ResultViewModel(DelayResultMessage message)
        {
            SampleNumber = message.MeasurementNumber;
            DelayMS = message.DelayMS;
        }

        /// <summary>
        /// Gets the measurement number of this sample.
        /// </summary>
        public UInt32 SampleNumber { get; private set; }

        /// <summary>
        /// Gets the delay in milliseconds.
        /// </summary>
        public float DelayMS { get; private set; }

        public override string ToString()
        {
            // Shows the delay with two decimals, so 12.345 appears as "Sample 7: 12.35 ms".
            return string.Format("Sample {0}: {1:F2} ms", SampleNumber, DelayMS);
        }
    }
}
