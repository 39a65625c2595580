/*
 * Downloads one channel's uplink audio recordings from an audio server, scores each against a
 * reference file, and records the scores in a TaskChannelLogger. A channel is built either from a
 * configuration for a new session or from an existing channel logger, which fixes its sample rate
 * class, scoring model and time window. UpdateDirectories filters the server's directory list to
 * that window, a caller picks SelectedDirectory, and StartDownloads hands DownloadThread to
 * ThreadPools. DownloadThread walks the directory's files, scores those whose timestamp lies in
 * the window, then saves the logger and raises DownloadsComplete through OnDone, reporting
 * progress through PercentComplete and status text through the Message event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welsaro.Components.AudioServer;
using Welsaro.Components.MVVM;
using Welsaro.Components.Messages;
using Welsaro.Components.Scoring;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.Tasks.AudioQuality.Model;
using log4net;
using Miroria.Components.Shared;
using Miroria.Nomad.Settings;

namespace Welsaro.Nomad.UplinkScoring.Model
{
    public class ScoringChannel : ViewModelBase
    {
        #region Member Variables

        private UplinkScoringConfig _config;
        private UplinkScoringMode _mode;

        private float _percentComplete;
        private ScoringSampleRate _sampleRate;
        private ScoreModel _scoreModel;

        /// <summary>
        /// Set by StopDownloads and checked by DownloadThread before each file; DownloadThread
        /// clears it when it acts on it, so a later run does not start already stopped.
        /// </summary>
        private bool _stopDownloads;

        private AudioServerUser _user;

        #endregion

        #region Constructors

        public ScoringChannel()
        {
            LogTo = LogManager.GetLogger(string.Format("{0} {1}", GetType(), LogicalChannelIndex));
        }

        public ScoringChannel(uint logicalChannelIndex, AudioServerUser user, UplinkScoringConfig config)
            : this()
        {
            // New-session channels start disabled and without task metadata; IsEnabled must be set
            // true before UpdateDirectories lists any directory or StartDownloads does any work.
            IsTaskMetaDataAvailable = false;

            LogicalChannelIndex = logicalChannelIndex;
            Directories = new List<AudioServerDirectory>();
            IsEnabled = false;

            _user = user;
            _mode = config.Mode;
            _config = config;

            _scoreModel = _config.ScoringModel;
            // Maps the configured rate to the scorer's two classes: 8 kHz and any unlisted rate
            // give Narrowband, while 16 kHz and 48 kHz give Wideband.
            switch (_config.SampleRate)
            {
                case AudioSampleRate.Rate8kHz:
                    _sampleRate = ScoringSampleRate.Narrowband;
                    break;
                case AudioSampleRate.Rate16kHz:
                    _sampleRate = ScoringSampleRate.Wideband;
                    break;
                case AudioSampleRate.Rate48kHz:
                    _sampleRate = ScoringSampleRate.Wideband;
                    break;
                default:
                    _sampleRate = ScoringSampleRate.Narrowband;
                    break;
            }

            // The logger is built around a base-mode AQ task descriptor that carries the reference
            // file, rate and model from the configuration, with AFS off and the external device
            // set to NomadLog.
            var taskDescriptor = TaskDescriptorFactory.CreateTaskDescriptor(TaskType.AQ_BASE) as BaseModeAQTaskDescriptor;
            taskDescriptor.ReferenceFilePath = config.ReferenceFilePath;
            taskDescriptor.IsAFSEnabled = false;
            taskDescriptor.SampleRate = config.SampleRate;
            taskDescriptor.ScoringModel = config.ScoringModel;
            taskDescriptor.SelectedExternalDevice = ExternalDevice.NomadLog;
            Logger = new TaskChannelLogger(LogicalChannelIndex, taskDescriptor);

            //Get Start/End Time
            StartTimeUTC = SharedCompnentInfo.Instance.NomadDateTimeUtc.Subtract(TimeSpan.FromHours(24));
            // With the line above, the window spans the 24 hours ending at the current Nomad time.
            EndTimeUTC = SharedCompnentInfo.Instance.NomadDateTimeUtc;
        }

        /// <summary>
        /// Rebuilds a channel from a logger found in an existing session file; the mode is fixed to
        /// UseExistingSession, so scores replace logged messages instead of being appended.
        /// </summary>
        public ScoringChannel(TaskChannelLogger logger, AudioServerUser user)
            : this()
        {
            Logger = logger;

            _user = user;
            _mode = UplinkScoringMode.UseExistingSession;

            // Only MobileAQ descriptors enable the channel and supply its model and rate, using
            // the same rate mapping as the other constructor; any other descriptor leaves the
            // channel disabled, so it lists no directories and completes at once when started.
            if (Logger.TaskDescriptor is MobileAQTaskDescriptor)
            {
                IsEnabled = true;

                var descriptor = Logger.TaskDescriptor as MobileAQTaskDescriptor;
                _scoreModel = descriptor.ScoringModel;
                switch (descriptor.SampleRate)
                {
                    case AudioSampleRate.Rate8kHz:
                        _sampleRate = ScoringSampleRate.Narrowband;
                        break;
                    case AudioSampleRate.Rate16kHz:
                        _sampleRate = ScoringSampleRate.Wideband;
                        break;
                    case AudioSampleRate.Rate48kHz:
                        _sampleRate = ScoringSampleRate.Wideband;
                        break;
                    default:
                        _sampleRate = ScoringSampleRate.Narrowband;
                        break;
                }
            }
            else
            {
                IsEnabled = false;
            }
            
            IsTaskMetaDataAvailable = true;
            LogicalChannelIndex = logger.ChannelMetaData.LogicalChannelIndex;
            Directories = new List<AudioServerDirectory>();

            _user = user;
            Logger = logger;

            // The window runs from the earliest to the latest message header time in the logger.
            // Min and Max throw on an empty sequence, so a logger without messages falls back to
            // the 24 hours ending at the current Nomad time.
            try { StartTimeUTC = Logger.Messages.Min(m => m.Header.DateTime); }
            catch { StartTimeUTC = SharedCompnentInfo.Instance.NomadDateTimeUtc.Subtract(TimeSpan.FromHours(24)); }
            try { EndTimeUTC = Logger.Messages.Max(m => m.Header.DateTime); }
            catch { EndTimeUTC = SharedCompnentInfo.Instance.NomadDateTimeUtc; }
        }

        #endregion

        #region Events

        public event EventHandler<GenericEventArgs<string>> Message;

        public event EventHandler DirectoriesChanged;

        public event EventHandler DownloadsComplete;

        #endregion

        #region Public Methods

        /// <summary>
        /// Rebuilds Directories from the user's last downloaded directory list and raises
        /// DirectoriesChanged even when the channel is disabled and the list stays empty.
        /// </summary>
        public void UpdateDirectories()
        {
            var dirList = _user.DirectoryList;

            Directories.Clear();

            if (IsEnabled)
            {
                foreach (AudioServerDirectory directory in dirList)
                {
                    // int.Parse throws on a non-numeric month or day, which ends the update
                    // without raising DirectoriesChanged.
                    var month = int.Parse(directory.Month);
                    var day = int.Parse(directory.Day);
                    // Each directory is dated in the current Nomad year at the start time's clock
                    // time plus one second, so a directory for the start day itself compares later
                    // than StartTimeUTC. Example: a start at 10:00:00 gives 10:00:01 on the
                    // directory's day, which passes for the start day and fails for the day
                    // before.
                    var directoryDateTime = new DateTime(SharedCompnentInfo.Instance.NomadDateTimeUtc.Year, month, day, StartTimeUTC.Hour, StartTimeUTC.Minute, StartTimeUTC.Second).AddSeconds(1);

                    if (directoryDateTime >= StartTimeUTC)
                    {
                        // The upper bound compares dates only, so the whole end day is included.
                        if (directoryDateTime.Date <= EndTimeUTC.Date)
                        {
                            Directories.Add(directory);
                        }
                    }
                        // Check to assume a rollover from the previous year.
                    else
                    {
                        // Dated before the start in the current year; a December directory is kept
                        // as belonging to the previous year, and any other month is dropped.
                        if (directoryDateTime.Month == 12)
                        {
                            Directories.Add(directory);
                        }
                    }
                }
            }

            var handler = DirectoriesChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs a download only for an enabled channel with a chosen directory; otherwise it
        /// reports 100 percent and raises DownloadsComplete at once, so a listener counting
        /// finished channels still counts this one.
        /// </summary>
        public void StartDownloads(ChannelDownloadConfig config)
        {
            if (IsEnabled && SelectedDirectory != null)
            {
                PercentComplete = 0;
                OnMessage("Starting Download");
                ThreadPools.QueueUserWorkItem(DownloadThread, config);
            }
            else
            {
                PercentComplete = 100;
                OnDone();
            }
        }

        /// <summary>
        /// Only sets a flag: the running DownloadThread finishes its current file, stops before the
        /// next one, and still saves the logger and raises DownloadsComplete.
        /// </summary>
        public void StopDownloads()
        {
            _stopDownloads = true;
        }

        #endregion

        #region Properties

        public uint LogicalChannelIndex { get; private set; }

        public List<AudioServerDirectory> Directories { get; private set; }

        public AudioServerDirectory SelectedDirectory { get; set; }

        public bool IsEnabled { get; set; }

        public float PercentComplete
        {
            get { return _percentComplete; }
            private set
            {
                _percentComplete = value;
                OnPropertyChanged("PercentComplete");
            }
        }

        public TaskChannelLogger Logger { get; private set; }

        public bool IsTaskMetaDataAvailable { get; private set; }

        public DateTime StartTimeUTC { get; set; }

        public DateTime EndTimeUTC { get; set; }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Receives the ChannelDownloadConfig passed to StartDownloads. The logger file goes to
        /// Channel_&lt;index&gt;.txt in the base download directory, so channel 2 writes
        /// Channel_2.txt.
        /// </summary>
        private void DownloadThread(object data)
        {
            var config = data as ChannelDownloadConfig;

            var files = SelectedDirectory.DownloadFileList();

            Logger.FilePath = string.Format("{0}\\Channel_{1}.txt", config.BaseDownloadDirectory, LogicalChannelIndex);
            Logger.ChannelMetaData.AppVersion = Assembly.GetExecutingAssembly().GetName().Version;
            Logger.Open();

            OnMessage(string.Format("{0} files to be downloaded", files.Count));

            var processedCount = (float)0;
     
            foreach (var fileSpec in files)
            {
                if (_stopDownloads)
                {
                    OnMessage("Stopping");
                    _stopDownloads = false;
                    break;
                }

                DateTime timeStamp;
                try
                {
                    timeStamp = GetTimeStampFromFile(fileSpec);
                }
                catch (Exception ex)
                {
                    // An unreadable file name falls outside the window and is skipped.
                    timeStamp = DateTime.MinValue;
                    LogTo.Error("exception", ex);
                }

                // The window is inclusive at both ends.
                if (timeStamp >= StartTimeUTC && timeStamp <= EndTimeUTC)
                {
                    OnMessage(string.Format("Requesting file: {0}", fileSpec.Filename));

                    MOSSummaryResultBaseMessage message;
                    // The lock object belongs to the download config, so channels given the same
                    // config download and score one file at a time between them.
                    lock (config.ScoringLock)
                    {
                        try
                        {
                            var path = _user.DownloadFileSync(fileSpec);

                            OnMessage(string.Format("Scoring file: {0}", path));
                            // The reference file is always level-adjusted for narrowband audio,
                            // and for wideband only when the SWB POLQA level alignment setting is
                            // on.
                            var autoAdjustRefFile = _sampleRate == ScoringSampleRate.Narrowband || General.Default.IsSWBPolqaLevelAlignmentEnabled;

                            LogTo.DebugFormat("SampleRate: {0}, SWB Polqa Level Alignment Enabled: {1}, AutoAdjustReferenceFile: {2}", _sampleRate, General.Default.IsSWBPolqaLevelAlignmentEnabled, autoAdjustRefFile);

                            var config1 = new ScoreConfig(config.ReferenceFilePath, path, true, true, true, 1.5F, 0, 0, timeStamp, _sampleRate, AudioTransferDirection.Uplink, _scoreModel, config.PKey, autoAdjustRefFile, false, "V2.4");
                            message = MOSScoreProvider.GetScore(config1).SummaryResult;
                        }
                        catch (AudioServerException ase)
                        {
                            // A failed download or score leaves message null, so nothing is logged
                            // for that file and the loop moves on to the next one.
                            message = null;
                            OnMessage(string.Format("Failed to download file: {0}", fileSpec.Filename));
                            LogTo.Error("audio server exception", ase);
                        }
                        catch (Exception ex)
                        {
                            message = null;
                            OnMessage(string.Format("Failed to process file: {0}", fileSpec.Filename));
                            LogTo.Error("exception", ex);
                        }
                    }

                    if (message != null)
                    {
                        // For an existing session, the audio cycle message with the same timestamp
                        // is replaced; for a new session, the score is appended.
                        if (_mode == UplinkScoringMode.UseExistingSession)
                        {
                            Logger.ReplaceAudioCycleMessageByTimestamp(message);
                        }
                        else
                        {
                            Logger.LogMessage(message);
                        }
                    }
                }
                else
                {
                    OnMessage(string.Format("Skipping file: {0}", fileSpec.Filename));
                }
                // Every file counts, whether skipped or scored, so progress reaches 100 on the
                // last one; with 4 files it goes 25, 50, 75, 100. An empty list never enters the
                // loop and leaves progress at 0.
                PercentComplete = ++processedCount/((float) files.Count)*100;
            }
            // Also reached after a stop, so a stopped run still closes, marks and saves the logger
            // before DownloadsComplete is raised.
            Logger.Close();
            Logger.MarkAsComplete(true,false); //We never attempted to decode the audio
            Logger.Save(Logger.FilePath);

            OnDone();
        }

        /// <summary>
        /// Sends a final Done message and then raises DownloadsComplete.
        /// </summary>
        private void OnDone()
        {
            OnMessage("Done");

            var handler = DownloadsComplete;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnMessage(string message)
        {
            var handler = Message;
            if (handler != null)
            {
                handler(this, new GenericEventArgs<string>(message));
            }
        }

        /// <summary>
        /// Splits the file name on '-' and '.', reads the third piece as MMDDYY and the fourth as
        /// HHMMSS, so 142530 gives 14:25:30. The two-digit year gets a literal 20 in front, which
        /// puts years in 2000 to 2099. A name with too few pieces, short pieces or non-digits
        /// throws, and DownloadThread catches that.
        /// </summary>
        private DateTime GetTimeStampFromFile(AudioServerFileSpec fileSpec)
        {
            var parts = fileSpec.Filename.Split(new char[]{'-', '.'});

            var datePart = parts[2];
            var timePart = parts[3];
  
            var month = int.Parse(datePart.Substring(0, 2));
            var day = int.Parse(datePart.Substring(2, 2));
            var year = int.Parse(string.Format("20{0}", datePart.Substring(4, 2)));

            var hour = int.Parse(timePart.Substring(0, 2));
            var min = int.Parse(timePart.Substring(2, 2));
            var sec = int.Parse(timePart.Substring(4, 2));

            return new DateTime(year, month, day, hour, min, sec);
        }

        #endregion
        /// <summary>
        /// Named after the runtime type and set in the parameterless constructor, which both other
        /// constructors chain to.
        /// </summary>
        protected ILog LogTo { get; private set; }
    }
}
