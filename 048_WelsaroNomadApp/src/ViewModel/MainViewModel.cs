/*
 * Builds one row per audio channel of every device in the start data, loads the stored task
 * configurations and logging sessions, and exposes the main window's commands. StartTasks checks
 * every configured row's editor, prepares a logging session, builds one audio-quality manager for
 * all audio-quality rows and one delay manager per delay row, fills the live views and then starts
 * them. StopTasks stops those same managers, collects each channel's logger into the session,
 * saves it and selects it. IsRunning comes only from whether a running session is held. Most
 * commands are enabled by it, so StopTasks is only reachable after StartTasks has built its
 * managers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using log4net;
using Microsoft.Win32;
using Miroria.Components.Shared;
using Welsaro.Components.AudioServer;
using Welsaro.Components.AudioServer.WPF.ViewModel;
using Welsaro.Components.ConnectionAssistant.UI.WPF.View;
using Welsaro.Components.MVVM;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.Tasks.AudioQuality;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.Tasks.AudioQuality.ViewModel;
using Welsaro.Components.Tasks.Delay.Model;
using Welsaro.Components.Updates.Model;
using Welsaro.Components.Updates.View;
using Welsaro.Components.Updates.ViewModel;
using Welsaro.Nomad.AutoLevelAssist.View;
using Welsaro.Nomad.BatchScoring.Core;
using Welsaro.Nomad.BatchScoring.WPF.View;
using Welsaro.Nomad.UplinkScoring.View;
using Welsaro.Nomad.UplinkScoring.ViewModel;
using BatchScoringMainWindowViewModel = Welsaro.Nomad.BatchScoring.WPF.ViewModel.MainWindowViewModel;
using Welsaro.Nomad.AutoLevelAssist.ViewModel;
using Welsaro.Nomad.Data.LoggingSessions.Extensions;
using Welsaro.Nomad.Data.LoggingSessions.Model;
using Welsaro.Nomad.Data.Reports;
using Welsaro.Nomad.Data.Tasks;

namespace Welsaro.Nomad.App.ViewModel
{
    /// <summary>
    /// The main window: a row per channel of the boxes found, the stored task configurations and
    /// logging sessions, and the run of the rows' tasks.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// The logger is named by the class's short name, not its full name with namespace.
        /// </summary>
        private static readonly ILog LogTo = LogManager.GetLogger(typeof(MainViewModel).Name);

        /// <summary>
        /// Replaced by each StartTasks and kept after StopTasks, so GetTaskChannels still reads the
        /// last run's channels; it is null before the first run.
        /// </summary>
        private AudioQualityTaskManager _audioQualityTaskManager;
        private List<DelayTaskManager> _delayTaskManagers;
        /// <summary>
        /// Set only while a run is going. IsRunning is true exactly when this field is non-null.
        /// </summary>
        private LoggingSessionFile _runningSession;
        private LoggingSessionFile _selectedSession;
        private AudioServerInfo _selectedAudioServer;
        private AudioQualityChartViewModel _charts;

        public MainViewModel(NomadStart start)
        {
            Start = start;

            // Both repositories are loaded here because StoredConfigs and Sessions read them
            // directly on each get.
            TaskConfigs = new TaskConfigRepository();
            TaskConfigs.Load();
            LoggingSessions = new LoggingSessionRepository();
            LoggingSessions.Load();

            Rows = new ObservableCollection<ChannelRowViewModel>();
            // The index counts across all devices, not per device: two devices with two channels
            // each give 0 and 1, then 2 and 3. DisplayName shows these as channels 1 to 4.
            uint logicalChannelIndex = 0;
            foreach (var device in start.Devices)
            {
                foreach (var channel in device.AudioChannels)
                {
                    Rows.Add(new ChannelRowViewModel(this, device, channel, logicalChannelIndex++));
                }
            }

            // The task types that a task part registers in tasks.config.
            TaskTypes = Enum.GetValues(typeof(TaskType)).Cast<TaskType>()
                .Where(taskType => ComponentProvider.UniqueInstance.GetComponent<TaskDescriptor>(taskType.ToString()) != null)
                .ToList();

            // With no list in the settings, the collection starts empty rather than null.
            AudioServers = new ObservableCollection<AudioServerInfo>(start.Settings.AudioServers ?? new List<AudioServerInfo>());
            // The server is matched by URL. The field is set directly, not through the property,
            // so building the view model does not save the settings. No match leaves nothing
            // selected.
            _selectedAudioServer = AudioServers.FirstOrDefault(server => server.URL == start.Settings.SelectedAudioServer);

            LiveViews = new ObservableCollection<ITaskChannelViewModel>();

            // Start and Stop are mutually exclusive through IsRunning. The setup, update and
            // scoring windows below can only be opened while no run is going.
            StartCommand = new RelayCommand(o => StartTasks(), o => !IsRunning);
            StopCommand = new RelayCommand(o => StopTasks(), o => IsRunning);
            ImportCommand = new RelayCommand(o => Import());
            AutoLevelAssistCommand = new RelayCommand(o => OpenAutoLevelAssist(), o => !IsRunning);
            UpdatesCommand = new RelayCommand(o => OpenUpdates(), o => !IsRunning);
            AudioServerSetupCommand = new RelayCommand(o => OpenAudioServerSetup(), o => !IsRunning);
            BatchScoringCommand = new RelayCommand(o => OpenBatchScoring(o as LoggingSessionFile), o => !IsRunning);
            // Uplink scoring needs both no running session and a selected session.
            UplinkScoringCommand = new RelayCommand(o => OpenUplinkScoring(), o => !IsRunning && SelectedSession != null);
            CompleteSessionCommand = new RelayCommand(o => CompleteSession(), o => SelectedSession != null);
            ReportCommand = new RelayCommand(o => WriteReport(), o => SelectedSession != null);
            ExportKmlCommand = new RelayCommand(o => ExportKml(), o => SelectedSession != null);
        }

        public NomadStart Start { get; private set; }

        public TaskConfigRepository TaskConfigs { get; private set; }

        public LoggingSessionRepository LoggingSessions { get; private set; }

        public ObservableCollection<ChannelRowViewModel> Rows { get; private set; }

        public List<TaskType> TaskTypes { get; private set; }

        public ObservableCollection<AudioServerInfo> AudioServers { get; private set; }

        public AudioServerInfo SelectedAudioServer
        {
            get { return _selectedAudioServer; }
            set
            {
                _selectedAudioServer = value;
                // Clearing the selection stores an empty string. Each change is saved to the
                // settings at once.
                Start.Settings.SelectedAudioServer = value == null ? string.Empty : value.URL;
                Start.Settings.Save();
                OnPropertyChanged("SelectedAudioServer");
            }
        }

        public List<TaskConfig> StoredConfigs
        {
            // Each read asks the repository again. OnConfigsChanged raises this name so that
            // bindings re-read the list after a save or an import.
            get { return TaskConfigs.GetAllItems(); }
        }

        public List<LoggingSessionFile> Sessions
        {
            get { return LoggingSessions.GetAllItems(); }
        }

        public LoggingSessionFile SelectedSession
        {
            get { return _selectedSession; }
            set
            {
                _selectedSession = value;
                OnPropertyChanged("SelectedSession");
            }
        }

        /// <summary>
        /// The task channels' own views while a run goes.
        /// </summary>
        public ObservableCollection<ITaskChannelViewModel> LiveViews { get; private set; }

        /// <summary>
        /// The score charts of the audio-quality channels of the run.
        /// </summary>
        public AudioQualityChartViewModel Charts
        {
            get { return _charts; }
            private set
            {
                _charts = value;
                OnPropertyChanged("Charts");
            }
        }

        public bool IsRunning
        {
            // There is no separate running flag; a held session is the only sign of a run.
            get { return _runningSession != null; }
        }

        public ICommand StartCommand { get; private set; }

        public ICommand StopCommand { get; private set; }

        public ICommand ImportCommand { get; private set; }

        public ICommand AutoLevelAssistCommand { get; private set; }

        public ICommand UpdatesCommand { get; private set; }

        public ICommand AudioServerSetupCommand { get; private set; }

        /// <summary>
        /// Scores a new batch, or with a logging session as its parameter that session's files.
        /// </summary>
        public ICommand BatchScoringCommand { get; private set; }

        public ICommand UplinkScoringCommand { get; private set; }

        public ICommand CompleteSessionCommand { get; private set; }

        public ICommand ReportCommand { get; private set; }

        public ICommand ExportKmlCommand { get; private set; }

        /// <summary>
        /// The audio-quality rows run in one task manager, each delay row in its own; their logs
        /// belong to a new logging session. Rows whose task type has no task (call performance,
        /// landline, data dialer) are not started, and none is while a row's editor has an error.
        /// </summary>
        public void StartTasks()
        {
            // Rows without a configuration or without a descriptor are left out of the run
            // entirely.
            var rows = Rows.Where(row => row.Config != null && row.Config.TaskDescriptor != null).ToList();
            // Every row is applied, so each flagged row shows its error.
            if (rows.Count(row => !row.ApplyEditorChanges()) > 0)
            {
                // Leaving here creates nothing: no session, manager or live view exists yet. Count
                // is used rather than Any because Any would stop at the first failing row and
                // never apply the rest.
                return;
            }

            // Sessions go in a folder under the shared application data folder, created here if it
            // is missing. The file name carries the local start time to the second.
            var sessionFolder = Path.Combine(SharedCompnentInfo.Instance.AppDataFolder, "Sessions");
            Directory.CreateDirectory(sessionFolder);
            var session = new LoggingSessionFile(Path.Combine(sessionFolder, string.Format("Session_{0:yyyyMMdd_HHmmss}.nmf", DateTime.Now)))
            {
                // The start time is recorded in UTC, while the file name uses local time.
                StartTimeUTC = DateTime.UtcNow,
                AudioServerAlias = SelectedAudioServer == null ? string.Empty : SelectedAudioServer.Alias,
                AppVersion = GetType().Assembly.GetName().Version.ToString()
            };

            // This list covers every started row, including delay rows and rows with no task.
            // SampleRateInt is 0 for any descriptor that is not audio quality.
            SharedCompnentInfo.Instance.ChannelDNIS = rows.Select(row => new ChannelDNIS
            {
                ChannelIndex = row.LogicalChannelIndex,
                DNIS = row.Config.MetaData.NumberToDial,
                NumberCallingFrom = row.Config.MetaData.NumberDialingFrom,
                SampleRateInt = row.Config.TaskDescriptor is AQTaskDescriptor ? (int)((AQTaskDescriptor)row.Config.TaskDescriptor).SampleRate : 0
            }).ToList();

            // With no server selected, AudioServerInfo is null.
            var info = new AudioQualityTaskManagerInfo { AudioServerInfo = SelectedAudioServer, PKey = Start.Settings.PKey };
            info.AddChannelDescriptors(GetAudioQualityChannelDescriptors());

            // The level-alignment switch comes from the general settings, not from the program's
            // own settings.
            _audioQualityTaskManager = new AudioQualityTaskManager(Miroria.Nomad.Settings.General.Default.IsSWBPolqaLevelAlignmentEnabled);
            // The PTT provider is handed over only if at least one channel is push-to-talk.
            if (info.ChannelDescriptors.Any(descriptor => descriptor.TaskDescriptor is AQPTTTaskDescriptor))
            {
                _audioQualityTaskManager.PTTProvider = Start.PTTProvider;
            }
            // The tasks must exist before Charts is built, since the chart model reads the
            // manager's Channels. The current dispatcher ties the charts to the thread that runs
            // StartTasks.
            _audioQualityTaskManager.CreateTasks(info);
            Charts = new AudioQualityChartViewModel(_audioQualityTaskManager.Channels.Cast<IAudioQualityChannelReduced>().ToList(),
                _audioQualityTaskManager, Dispatcher.CurrentDispatcher);

            // Each delay row gets its own manager, created for that row's device.
            _delayTaskManagers = new List<DelayTaskManager>();
            foreach (var row in rows.Where(row => row.Config.TaskDescriptor is DelayTaskDescriptor))
            {
                var delayTaskManager = new DelayTaskManager();
                delayTaskManager.CreateTask((DelayTaskDescriptor)row.Config.TaskDescriptor, row.Device);
                _delayTaskManagers.Add(delayTaskManager);
            }

            // These rows are still listed in ChannelDNIS above but are only logged, never started.
            foreach (var row in rows.Where(row => !(row.Config.TaskDescriptor is AQTaskDescriptor) && !(row.Config.TaskDescriptor is DelayTaskDescriptor)))
            {
                LogTo.WarnFormat("{0}: {1} has no task to run", row.DisplayName, row.Config.TaskDescriptor.TaskType);
            }

            // Views from a previous run are dropped. The new views follow GetTaskChannels' order:
            // audio-quality channels first, then delay channels.
            LiveViews.Clear();
            foreach (var channel in GetTaskChannels())
            {
                LiveViews.Add(channel.GetViewModel());
            }

            // The session is set before the managers start, and every manager is handed the same
            // session file path. The change notice after this lets bindings and command states
            // re-read IsRunning.
            _runningSession = session;
            _audioQualityTaskManager.StartTasks(session.FilePath);
            _delayTaskManagers.ForEach(manager => manager.Start(session.FilePath));
            OnPropertyChanged("IsRunning");
        }

        /// <summary>
        /// Stops both managers and keeps the run as a logging session with every channel's log.
        /// </summary>
        public void StopTasks()
        {
            // This depends on the managers and session made by StartTasks; StopCommand is enabled
            // only while IsRunning is true.
            _audioQualityTaskManager.StopTasks();
            _delayTaskManagers.ForEach(manager => manager.Stop());

            var session = _runningSession;
            session.EndTimeUTC = DateTime.UtcNow;
            // Channels without a logger add nothing to the session.
            foreach (var channel in GetTaskChannels().Where(channel => channel.Logger != null))
            {
                session.AddChannelLogger(channel.Logger);
            }
            // The session file is saved before it joins the repository.
            session.Save();
            LoggingSessions.Add(session);

            _runningSession = null;
            // Selecting the new session enables the session commands for it at once.
            SelectedSession = session;
            OnPropertyChanged("Sessions");
            OnPropertyChanged("IsRunning");
        }

        /// <summary>
        /// A channel descriptor for each audio-quality row; the row's metadata (numbers, device
        /// code) goes with the channel into its log.
        /// </summary>
        private List<AudioQualityChannelDescriptor> GetAudioQualityChannelDescriptors()
        {
            var descriptors = new List<AudioQualityChannelDescriptor>();
            foreach (var row in Rows.Where(row => row.Config != null && row.Config.TaskDescriptor is AQTaskDescriptor))
            {
                // The metadata is cloned so that setting the logical index does not change the
                // row's own configuration.
                var metaData = row.Config.MetaData.Clone();
                metaData.LogicalChannelIndex = row.LogicalChannelIndex;
                // Each descriptor uses the row's own task descriptor object, so changes made
                // through it reach the row.
                descriptors.Add(new AudioQualityChannelDescriptor((AQTaskDescriptor)row.Config.TaskDescriptor, row.Channel, Start.Gps, metaData));
            }
            return descriptors;
        }

        private IEnumerable<ITaskChannel> GetTaskChannels()
        {
            // The audio-quality channels come before all delay channels, with delay channels in
            // manager order.
            return _audioQualityTaskManager.Channels.Cast<ITaskChannel>()
                .Concat(_delayTaskManagers.SelectMany(manager => manager.Channels));
        }

        private void Import()
        {
            var dialog = new OpenFileDialog { Filter = "Task configurations (*.xml)|*.xml", Multiselect = true };
            if (dialog.ShowDialog() == true)
            {
                // Several files can be imported at once. The change notice refreshes
                // StoredConfigs.
                TaskConfigs.Import(dialog.FileNames);
                OnConfigsChanged();
            }
        }

        /// <summary>
        /// The auto-level assist wizard levels the audio-quality rows' channels; the levels it
        /// applies land in the rows' descriptors.
        /// </summary>
        private void OpenAutoLevelAssist()
        {
            // Editors are applied so the wizard sees current values. A row whose editor has an
            // error keeps its old descriptor, because the result is ignored here.
            foreach (var row in Rows.Where(row => row.Config != null))
            {
                row.ApplyEditorChanges();
            }
            new WizardWindow(new WizardViewModel(GetAudioQualityChannelDescriptors(), AudioServers.ToList(), SelectedAudioServer)).ShowDialog();
        }

        private void OpenBatchScoring(LoggingSessionFile existingSession)
        {
            // A null session means a new batch; otherwise that session's files are scored.
            var config = new BatchProcessConfig(existingSession, Start.AllowP863, true, Start.AllowP863) { PKey = Start.Settings.PKey };
            new BatchScoringWindow(new BatchScoringMainWindowViewModel(config)).ShowDialog();
        }

        /// <summary>
        /// Scores the selected session's uplink recordings from the audio server; the scored session
        /// joins the session repository.
        /// </summary>
        private void OpenUplinkScoring()
        {
            // The channel count comes from the shared component info, not from Rows.
            new UplinkScoringWindow(new UplinkScoringViewModel(AudioServers.ToList(), SelectedAudioServer, SelectedSession, LoggingSessions,
                Start.AllowP863, (uint)SharedCompnentInfo.Instance.ChannelCount, Start.Settings.PKey)).ShowDialog();
            // Scoring may have added a session, so the list is re-read after the dialog closes.
            OnPropertyChanged("Sessions");
        }

        /// <summary>
        /// Completes the selected session's channels (their tasks' data, call detail records, RF
        /// reports) away from the window and shows each channel's status.
        /// </summary>
        private async void CompleteSession()
        {
            // The session is captured before the await, so changing the selection during
            // completion does not change which session's status is shown.
            var session = SelectedSession;
            // Completion runs on a pool thread, data first and then the RTTM step, one after the
            // other.
            await Task.Run(() =>
            {
                session.CompleteData();
                session.CompleteRttm();
            });
            // The code after the await runs in the caller's context and shows one line per
            // completer, for example "Channel 1: <status>" for logical index 0.
            MessageBox.Show(string.Join(Environment.NewLine, session.DataCompleters.Select(completer =>
                string.Format("Channel {0}: {1}", completer.LogicalChannelIndex + 1, completer.Status))), "Completion");
        }

        private void WriteReport()
        {
            // The suggested name is the session file's name without its extension.
            var dialog = new SaveFileDialog { Filter = "Excel workbooks (*.xlsx)|*.xlsx", FileName = Path.GetFileNameWithoutExtension(SelectedSession.FilePath) };
            if (dialog.ShowDialog() == true)
            {
                SessionReport.SaveWorkbook(SelectedSession, dialog.FileName, true);
            }
        }

        private void ExportKml()
        {
            var dialog = new SaveFileDialog { Filter = "KML files (*.kml)|*.kml", FileName = Path.GetFileNameWithoutExtension(SelectedSession.FilePath) };
            if (dialog.ShowDialog() == true)
            {
                // The green and yellow thresholds come from the settings. The user only sees a
                // message when the export reports failure.
                var status = SelectedSession.ExportKml(dialog.FileName, Start.Settings.KmlGreenValue, Start.Settings.KmlYellowValue);
                if (!status.Success)
                {
                    MessageBox.Show(status.Message, "KML export");
                }
            }
        }

        /// <summary>
        /// A downloaded installer replaces the program, which closes for it.
        /// </summary>
        private void OpenUpdates()
        {
            // The running assembly's version is what the update manager compares against.
            var updateManager = new UpdateManager("Welsaro Nomad", GetType().Assembly.GetName().Version, Start.Settings.UpdateHost,
                Start.Settings.UpdateVersionFilePath, Start.Settings.UpdateSetupFilePath);
            new UpdatesWindow(new UpdatesWindowViewModel(updateManager)).ShowDialog();
            if (updateManager.UpdateDownloadSuccessful)
            {
                // The installer is started before the program shuts down.
                Process.Start(UpdateManager.UpdateFilePath);
                System.Windows.Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Edits the selected audio server (with none kept yet, a new one); a server whose settings
        /// were validated when the dialog closed by OK is kept and selected.
        /// </summary>
        private void OpenAudioServerSetup()
        {
            // With no server kept yet, a placeholder with empty fields aliased "Custom" is offered
            // instead.
            var servers = AudioServers.Count > 0
                ? AudioServers.ToList()
                : new List<AudioServerInfo> { new AudioServerInfo(string.Empty, string.Empty, string.Empty, string.Empty, "Custom") };
            // The dialog opens on the selected server, or on the first one in the list when none
            // is selected.
            var setup = new AudioServerSetupViewModel(servers.Select(server => new AudioServerViewModel(server)).ToList(), SelectedAudioServer ?? servers[0]);
            // A server is kept only if the dialog closed with OK and its settings are valid.
            if (new EditAudioServerSettingsWindow(setup).ShowDialog() == true && setup.AreSettingsValid)
            {
                KeepAudioServer(setup.ASInfo);
            }
        }

        /// <summary>
        /// Keeps the server in the list and the settings, and selects it.
        /// </summary>
        public void KeepAudioServer(AudioServerInfo server)
        {
            // This check keeps a server that is already listed from being added twice.
            if (!AudioServers.Contains(server))
            {
                AudioServers.Add(server);
            }
            // The whole list goes into the settings. Setting SelectedAudioServer then saves the
            // settings, so the list is saved too.
            Start.Settings.AudioServers = AudioServers.ToList();
            SelectedAudioServer = server;
        }

        internal void OnConfigsChanged()
        {
            // Called by the rows after a save and by Import after an import.
            OnPropertyChanged("StoredConfigs");
        }
    }
}
