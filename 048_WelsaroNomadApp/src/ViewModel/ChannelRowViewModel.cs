using System.Windows.Input;
using Microsoft.Win32;
using Welsaro.Components.MVVM;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.TaskFramework.UI.ViewModel.TaskManager;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.Tasks.AudioQuality.ViewModel;
using Welsaro.Components.Tasks.Delay.Model;
using Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel;
using Welsaro.Nomad.Data.Tasks;

namespace Welsaro.Nomad.App.ViewModel
{
    /// <summary>
    /// One channel of a box found: the task configuration it runs, edited in its task part's own
    /// editor.
    /// </summary>
    public class ChannelRowViewModel : ViewModelBase
    {
        private readonly MainViewModel _owner;
        private TaskConfig _config;
        private ITaskDescriptorViewModel _editor;
        private string _error;

        public ChannelRowViewModel(MainViewModel owner, IAudioDevice device, IAudioChannel channel, uint logicalChannelIndex)
        {
            _owner = owner;
            Device = device;
            Channel = channel;
            LogicalChannelIndex = logicalChannelIndex;

            SaveCommand = new RelayCommand(o => Save(), o => Config != null);
            ExportCommand = new RelayCommand(o => Export(), o => Config != null);
        }

        public IAudioDevice Device { get; private set; }

        public IAudioChannel Channel { get; private set; }

        public uint LogicalChannelIndex { get; private set; }

        public bool IsLandLine
        {
            get { return Channel is ILandLineChannel; }
        }

        public override string DisplayName
        {
            get { return string.Format("{0} channel {1}", Device.SerialNumber, LogicalChannelIndex + 1); }
        }

        /// <summary>
        /// The row's configuration: a copy of one from the repository, or a new one of a task type.
        /// </summary>
        public TaskConfig Config
        {
            get { return _config; }
            set
            {
                _config = value;
                Editor = _config == null ? null : CreateEditor(_config.TaskDescriptor);
                OnPropertyChanged("Config");
            }
        }

        /// <summary>
        /// Picking a stored configuration gives the row its own copy.
        /// </summary>
        public TaskConfig StoredConfig
        {
            get { return null; }
            set
            {
                if (value != null)
                {
                    Config = value.Clone();
                }
            }
        }

        /// <summary>
        /// Picking a task type gives the row a new configuration with that type's descriptor.
        /// </summary>
        public TaskType? NewTaskType
        {
            get { return _config == null || _config.TaskDescriptor == null ? (TaskType?)null : _config.TaskDescriptor.TaskType; }
            set
            {
                if (value.HasValue)
                {
                    Config = new TaskConfig(LogicalChannelIndex)
                    {
                        Name = string.Format("{0} {1}", value.Value, DisplayName),
                        TaskDescriptor = TaskDescriptorFactory.CreateTaskDescriptor(value.Value)
                    };
                }
            }
        }

        public ITaskDescriptorViewModel Editor
        {
            get { return _editor; }
            private set
            {
                _editor = value;
                OnPropertyChanged("Editor");
            }
        }

        /// <summary>
        /// The editor's error that kept the row from being applied, shown in the row.
        /// </summary>
        public string Error
        {
            get { return _error; }
            private set
            {
                _error = value;
                OnPropertyChanged("Error");
            }
        }

        public ICommand SaveCommand { get; private set; }

        public ICommand ExportCommand { get; private set; }

        /// <summary>
        /// The editor's changes go into the descriptor before the configuration is stored or run;
        /// an editor with an error applies nothing and its error is the row's.
        /// </summary>
        public bool ApplyEditorChanges()
        {
            Error = _editor == null ? null : _editor.Error;
            if (!string.IsNullOrEmpty(Error))
            {
                return false;
            }
            if (_editor != null)
            {
                var descriptor = _config.TaskDescriptor;
                _editor.ApplyChanges(ref descriptor);
                _config.TaskDescriptor = descriptor;
            }
            return true;
        }

        /// <summary>
        /// Stores a copy, replacing the stored configuration of the same name.
        /// </summary>
        public void Save()
        {
            if (ApplyEditorChanges())
            {
                _owner.TaskConfigs.Add(_config.Clone());
                _owner.OnConfigsChanged();
            }
        }

        private void Export()
        {
            if (!ApplyEditorChanges())
            {
                return;
            }
            var dialog = new SaveFileDialog { Filter = "Task configurations (*.xml)|*.xml", FileName = _config.Name };
            if (dialog.ShowDialog() == true)
            {
                _owner.TaskConfigs.Export(dialog.FileName, _config);
            }
        }

        private ITaskDescriptorViewModel CreateEditor(TaskDescriptor descriptor)
        {
            if (descriptor is AQPTTTaskDescriptor)
            {
                return new PTTTaskDescriptorViewModel((AQPTTTaskDescriptor)descriptor, _owner.Start.PTTProvider, _owner.Start.AllowP863, true);
            }
            if (descriptor is AQFullDuplexTaskDescriptor)
            {
                return new AQDuplexTaskDescriptorViewModel((AQFullDuplexTaskDescriptor)descriptor, _owner.Start.AllowP863);
            }
            if (descriptor is AQTaskDescriptor)
            {
                return new AQTaskDescriptorViewModel((AQTaskDescriptor)descriptor, _owner.Start.AllowP863, true);
            }
            if (descriptor is DelayTaskDescriptor)
            {
                return new DelayTaskDescriptorViewModel((DelayTaskDescriptor)descriptor, Device is IBluetoothHardware, true);
            }

            // Call performance, landline and data dialer configurations have no editor of their own.
            return null;
        }
    }
}
