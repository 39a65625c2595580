/*
 * Edits a delay task's settings through bindable properties that start as copies of a
 * DelayTaskDescriptor and are written back only when ApplyChanges runs. Channel indices are shown
 * 1-based and stored 0-based. Two integer settings are held as text, so invalid input can be kept
 * and reported through IDataErrorInfo. The indexer checks one property at a time, and Error walks
 * the checked properties to report the first failure. Error should be empty before ApplyChanges,
 * because that method parses the text fields. A clone taken at construction backs RevertChanges,
 * and the isHydra flag decides whether the destination channel is editable and which measurement
 * methods are offered.
 */
using Welsaro.Components.Messages;
using Welsaro.Components.MVVM.Classes;
using Welsaro.Components.Tasks.Delay.Model;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.TaskFramework.UI.ViewModel.TaskManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
    public class DelayTaskDescriptorViewModel : ObservableObject, ITaskDescriptorViewModel, IDisposable, IDataErrorInfo
    {
        /// <summary>
        /// Copy of the descriptor as it was passed in; RevertChanges swaps it in as TaskDescriptor.
        /// </summary>
        private DelayTaskDescriptor _originalDescriptor;

        public DelayTaskDescriptorViewModel(DelayTaskDescriptor taskDescriptor, bool isHydra, bool isConfiguringChannelEnabled)
        {
            IsConfiguringChannelEnabled = isConfiguringChannelEnabled;
            TaskDescriptor = taskDescriptor;
            // The clone is taken before anything writes to TaskDescriptor, so the copy holds the
            // settings as they were passed in.
            _originalDescriptor = (DelayTaskDescriptor)TaskDescriptor.Clone();

            IsDestinationChannelEnabled = !isHydra;
            this.Cycles = taskDescriptor.Cycles;
            // Descriptor indices are 0-based and shown 1-based: index 0 appears as channel 1, and
            // ApplyChanges subtracts 1 again.
            this.SourceChannel = taskDescriptor.SourceChannelIndex + 1;
            this.DestinationChannel = taskDescriptor.DestinationChannelIndex + 1;
            this.EdgeThreshold = taskDescriptor.Threshold;
            this.SampleCount = taskDescriptor.SamplesPerCycle;
            this.SampleSpacingMS = taskDescriptor.SampleSpacingMs;
            this.AlternateChannels = taskDescriptor.AlternateChannels;
            // These two settings are kept as strings so the indexer can reject text that is not an
            // integer; ApplyChanges parses them back.
            this.DelaySubtractionConstant = taskDescriptor.DelaySubtractionConstant.ToString();
            this.IsSideToneRejectionEnabled = taskDescriptor.IsSideToneRejectionEnabled;
            this.SideToneDuration = taskDescriptor.SideToneDuration.ToString();
            this.IsAudioPrimingEnabled = taskDescriptor.IsAudioPrimingEnabled;


            // List positions map to methods by index: 0 is Sliding Window, and 1 is Filtered
            // Sliding Window, which is present only when isHydra is true.
            MeasurementMethods = new List<string>();
            MeasurementMethods.Add("Sliding Window");

            if (isHydra)
            {
                MeasurementMethods.Add("Filtered Sliding Window");
            }

            // The default is Sliding Window. A descriptor set to the filtered method without
            // isHydra still falls back to index 0, because index 1 would not exist in the list.
            SelectedMeasurementMethodIndex = 0;

            if (taskDescriptor.MeasurementMethod == DelayMeasurementMethod.FILTERED_SLIDING_WINDOW && isHydra)
            {
                SelectedMeasurementMethodIndex = 1;
            }
        }

        public bool IsConfiguringChannelEnabled
        {
            get;
            set;
        }

        private int selectedMeasurementMethodIndex;
        public int SelectedMeasurementMethodIndex
        {
            get
            {
                return selectedMeasurementMethodIndex;

            }

            set
            {
                SetProperty(ref selectedMeasurementMethodIndex, value);

            }
        }

        private List<string> measurementMethods;
        public List<string> MeasurementMethods
        {
            get
            {
                return measurementMethods;
            }

            set
            {
                SetProperty(ref measurementMethods, value);
            }
        }

        private string delaySubtractionConstant;
        public string DelaySubtractionConstant
        {
            get
            {
                return delaySubtractionConstant;
            }

            set
            {
                SetProperty(ref delaySubtractionConstant, value);
            }
        }

        private bool isSideToneRejectionEnabled;
        public bool IsSideToneRejectionEnabled
        {
            get
            {
                return isSideToneRejectionEnabled;
            }

            set
            {
                SetProperty(ref isSideToneRejectionEnabled, value);
            }
        }

        private string sideToneDuration;
        public string SideToneDuration
        {
            get
            {
                return sideToneDuration;
            }

            set
            {
                SetProperty(ref sideToneDuration, value);
            }
        }

        private bool isAudioPrimingEnabled;
        public bool IsAudioPrimingEnabled
        {
            get
            {
                return isAudioPrimingEnabled;
            }

            set
            {
                SetProperty(ref isAudioPrimingEnabled, value);
            }
        }

        private bool alternateChannels;
        public bool AlternateChannels
        {
            get
            {
                return alternateChannels;
            }

            set
            {
                SetProperty(ref alternateChannels, value);
            }
        }

        private int cycles;
        public int Cycles
        {
            get
            {
                return cycles;
            }

            set
            {
                SetProperty(ref cycles, value);
            }
        }

        private int destinationChannel;
        public int DestinationChannel
        {
            get
            {
                return destinationChannel;
            }

            set
            {
                SetProperty(ref destinationChannel, value);
            }
        }

        private int sourceChannel;
        public int SourceChannel
        {
            get
            {
                return sourceChannel;
            }

            set
            {
                SetProperty(ref sourceChannel, value);
            }
        }

        private int sampleCount;
        public int SampleCount
        {
            get
            {
                return sampleCount;
            }

            set
            {
                SetProperty(ref sampleCount, value);
            }
        }

        private int sampleSpacingMS;
        public int SampleSpacingMS
        {
            get
            {
                return sampleSpacingMS;
            }

            set
            {
                SetProperty(ref sampleSpacingMS, value);
            }
        }

        private double edgeThreshold;
        public double EdgeThreshold
        {
            get
            {
                return edgeThreshold;
            }

            set
            {
                SetProperty(ref edgeThreshold, value);
            }
        }

        private bool isDestinationChannelEnabled;
        public bool IsDestinationChannelEnabled
        {
            get
            {
                return isDestinationChannelEnabled;
            }

            set
            {
                SetProperty(ref isDestinationChannelEnabled, value);
            }
        }

        #region ITaskDescriptorViewModel Members
        /// <summary>
        /// Interface entry point; writes the edits into this view-model's own TaskDescriptor
        /// through the parameterless overload.
        /// </summary>
        public void ApplyChanges(ref TaskDescriptor task)
        {
            ApplyChanges();
        }

        private string _error = string.Empty;
        /// <summary>
        /// The first error of the validated settings, empty when all are valid.
        /// </summary>
        public string Error
        {
            get
            {
                // The fixed order decides which message wins: a bad SampleCount is reported before
                // a bad SideToneDuration. The channel properties are not part of this walk.
                foreach (var name in new[] { "SampleCount", "SampleSpacingMS", "EdgeThreshold", "Cycles", "DelaySubtractionConstant", "SideToneDuration" })
                {
                    var error = this[name];
                    if (error != string.Empty)
                    {
                        return error;
                    }
                }
                return string.Empty;
            }
        }

        #endregion
        public DelayTaskDescriptor TaskDescriptor { get; set; }
        /// <summary>
        /// Per-property check for IDataErrorInfo: returns a message when the named property holds
        /// an invalid value, otherwise an empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Reset on each call, so the field only ever holds the result of the latest
                // lookup; names not listed below yield an empty string.
                _error = string.Empty;
                switch (columnName)
                {
                    case "SampleCount":
                        if (SampleCount >= 0)
                        {
                            break;
                        }
                        _error = "Samples Per Cycle cannot be negative!";
                        break;
                    case "SampleSpacingMS":
                        if (SampleSpacingMS >= 0)
                        {
                            break;
                        }
                        _error = "Sample Spacing cannot be negative!";
                        break;
                    case "EdgeThreshold":
                        // Written as a negated comparison, so any value that is not below zero
                        // passes, and NaN passes as well.
                        if (!(EdgeThreshold < 0))
                        {
                            break;
                        }
                        _error = "Edge Threshold cannot be negative!";
                        break;
                    case "Cycles":
                        if (Cycles >= 0)
                        {
                            break;
                        }
                        _error = "Cycles cannot be negative!";
                        break;
                    // DestinationChannel is accepted without a check.
                    case "DestinationChannel":
                        break;
                    // Int32.TryParse with default styles accepts only whole numbers, so "2.5" and
                    // "abc" fail, as does "-3"; "0" passes.
                    case "DelaySubtractionConstant":
                        int _delaySubtraction;
                        Int32.TryParse(DelaySubtractionConstant, out _delaySubtraction);
                        if (!Int32.TryParse(DelaySubtractionConstant, out _delaySubtraction) || _delaySubtraction < 0)
                        {
                            _error = "Delay Subtraction Constant must be an integer value greater than or equal to 0!";
                        }
                        break;
                    case "SideToneDuration":
                        int _sideToneDuration;
                        // The range is inclusive: "0" and "50" pass, while "51", "-1" and
                        // non-numeric text fail.
                        if (!Int32.TryParse(SideToneDuration, out _sideToneDuration) || _sideToneDuration < 0 || _sideToneDuration > 50)
                        {
                            _error = "Side Tone Duration must be an integer between 0 and 50!";
                        }
                        break;

                }
                return _error;
            }
        }

        /// <summary>
        /// Copies every edited property into TaskDescriptor, converting channels back to 0-based
        /// and the list index to an enum value. int.Parse throws on text that is not an integer, so
        /// the indexer checks for both text fields must pass first.
        /// </summary>
        public void ApplyChanges()
        {
            TaskDescriptor.AlternateChannels = AlternateChannels;
            TaskDescriptor.DestinationChannelIndex = DestinationChannel - 1;
            TaskDescriptor.SourceChannelIndex = SourceChannel - 1;
            TaskDescriptor.SamplesPerCycle = (int)SampleCount;
            TaskDescriptor.SampleSpacingMs = (int)SampleSpacingMS;
            TaskDescriptor.Threshold = EdgeThreshold;
            TaskDescriptor.Cycles = Cycles;
            // Any index other than 0 maps to the filtered method.
            TaskDescriptor.MeasurementMethod = SelectedMeasurementMethodIndex == 0 ? DelayMeasurementMethod.SLIDING_WINDOW : DelayMeasurementMethod.FILTERED_SLIDING_WINDOW;
            TaskDescriptor.DelaySubtractionConstant = int.Parse(this.DelaySubtractionConstant);
            TaskDescriptor.IsSideToneRejectionEnabled = this.IsSideToneRejectionEnabled;
            TaskDescriptor.SideToneDuration = int.Parse(this.SideToneDuration);
            TaskDescriptor.IsAudioPrimingEnabled = this.IsAudioPrimingEnabled;


        }

        /// <summary>
        /// Points TaskDescriptor at the clone taken at construction. Changes already written by
        /// ApplyChanges stay in the object that was replaced, and this view-model's edit properties
        /// keep their current values.
        /// </summary>
        public void RevertChanges()
        {
            TaskDescriptor = _originalDescriptor;
        }

        public void FixAssociations(uint logicalChannelIndex, Dictionary<uint, TaskDescriptor> taskDescriptorsByChannel)
        {
        }

        public void Dispose()
        {
        }

    }
}
