/*
 * Runs an uplink scoring job across a fixed number of channels that share one audio server login.
 * The constructor connects over HTTP and creates one ScoringChannel per index, reusing loggers
 * from an existing session file where one exists. GetServerDirectories downloads the directory
 * list and has each channel filter it. Start prepares a download folder named after the output
 * file and starts every channel with one shared ChannelDownloadConfig. Each channel's
 * DownloadsComplete feeds OnChannelComplete, and the last one writes a new logging session with
 * the enabled channels' loggers, swaps it into the repository and clears IsRunning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using Welsaro.Components.AudioServer;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Nomad.Data.LoggingSessions.Model;
using Miroria.Components.Shared;

namespace Welsaro.Nomad.UplinkScoring.Model
{
    public class Session
    {
        #region Member Variables

        private AudioServerMgr _asMgr;
        private ChannelDownloadConfig _channelConfig;

        /// <summary>
        /// Counts DownloadsComplete events in the current run; Start resets it and
        /// OnChannelComplete increments it atomically.
        /// </summary>
        private int _completedChannelCount;

        private UplinkScoringConfig _config;

        private string _outputFileName;
        private AudioServerUser _user;

        private uint channelCount;
        #endregion

        #region Constructors

        public Session(UplinkScoringConfig config, uint channelCount)
        {
            _config = config;

            // Only a new session lets the user pick the time window; an existing session keeps the
            // windows read from its loggers.
            switch (_config.Mode)
            {
                case UplinkScoringMode.CreateNewSession:
                    AllowTimeSelection = true;
                    break;

                case UplinkScoringMode.UseExistingSession:
                    AllowTimeSelection = false;
                    break;
            }

            // The default window is the whole local day before today, from yesterday's midnight to
            // today's midnight.
            StartTimeUTC = DateTime.Today.Subtract(new TimeSpan(24, 0, 0));
            EndTimeUTC = DateTime.Today;

            _asMgr = new AudioServerMgr(config.AudioServerInfo.URL, Protocol.HTTP, 0, false, string.Empty);
            _user = _asMgr.AddUser(config.AudioServerInfo.Username, config.AudioServerInfo.Password, Protocol.HTTP);

            this.channelCount = channelCount;
            
            CreateChannels(config);

        }

        #endregion

        #region Public Methods

        public void GetServerDirectories()
        {
            // A call made while a fetch is in progress returns at once.
            if (IsDownloadingDirectories) return;
            
            IsDownloadingDirectories = true;
            _user.DownloadDirectoryList();
            foreach (ScoringChannel channel in Channels)
            {
                // Only new-session channels take the session window; existing-session channels
                // keep their own.
                if (_config.Mode == UplinkScoringMode.CreateNewSession )
                {
                    channel.StartTimeUTC = StartTimeUTC;
                    channel.EndTimeUTC = EndTimeUTC;
                }
                channel.UpdateDirectories();
            }
            IsDownloadingDirectories = false;
        }

        public void Start(string outputFileName)
        {
            if (IsRunning) return;
            
            IsRunning = true;
            OnIsRunningChanged();

            _outputFileName = outputFileName;
            _completedChannelCount = 0;

            // Downloads go to a folder next to the output file, named after it without its
            // extension, so out\run1.xml gives out\run1.
            var directory = string.Format("{0}\\{1}", Path.GetDirectoryName(_outputFileName), Path.GetFileNameWithoutExtension(_outputFileName));
            var directoryInfo = new DirectoryInfo(directory);
            if (!directoryInfo.Exists) directoryInfo.Create();
            _user.SetDownloadDirectory(directory);

            // One config object is shared by all channels, so they also share its scoring lock.
            _channelConfig = new ChannelDownloadConfig { BaseDownloadDirectory = directory, ReferenceFilePath = _config.ReferenceFilePath, PKey = _config.PKey };

            foreach (var channel in Channels)
            {
                channel.StartDownloads(_channelConfig);
            }
        }

        /// <summary>
        /// Channels finish their current file and still raise DownloadsComplete, so
        /// OnChannelComplete saves the partial results.
        /// </summary>
        public void Stop()
        {
            if (!IsRunning) return;

            IsRunning = false;
            OnIsRunningChanged();

            foreach (ScoringChannel scoringChannel in Channels)
            {
                scoringChannel.StopDownloads();
            }
        }

        #endregion

        #region Properties

        public bool IsDownloadingDirectories { get; private set; }

        public bool IsRunning { get; private set; }

        public DateTime StartTimeUTC { get; set; }

        public DateTime EndTimeUTC { get; set; }

        public List<ScoringChannel> Channels { get; private set; }

        public bool AllowTimeSelection { get; private set; }

        #endregion

        #region Events

        internal event EventHandler IsRunningChanged;

        #endregion

        #region Private Methods

        private void CreateChannels(UplinkScoringConfig config)
        {
            //This is a new session
            if (config.SessionFile == null)
            {
                CreateNewChannels(config);
                return;
            }

            // For each index, a logger from the session file is reused when one exists; otherwise
            // a new channel is built from the config.
            Channels = new List<ScoringChannel>();

            //Fetch the existing channel configurations
            for (uint i = 0; i < channelCount; i++)
            {
                //Check if a channel logger already exists in the session file
                var channelLogger = config.SessionFile.GetChannelLoggerByChannel(i);
                if (channelLogger != null)
                {
                    Channels.Add(new ScoringChannel(channelLogger,_user));
                }
                else
                {
                    Channels.Add(new ScoringChannel(i,_user,config));
                }
            }

            foreach (ScoringChannel channel in Channels)
            {
                channel.DownloadsComplete += OnChannelComplete;
            }
        }

        /// <summary>
        /// Creates new channels for a new session
        /// </summary>
        private void CreateNewChannels(UplinkScoringConfig config)
        {
            Channels = new List<ScoringChannel>();
            for (var i = 0; i < channelCount; i++)
            {
                Channels.Add(new ScoringChannel((uint)i, _user, config));
            }
            foreach (ScoringChannel channel in Channels)
            {
                channel.DownloadsComplete += OnChannelComplete;
            }
        }

        private void OnIsRunningChanged()
        {
            var handler = IsRunningChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnChannelComplete(object sender, EventArgs e)
        {
            // Interlocked.Increment returns the new count, so only the event that completes the
            // last channel goes on; with 4 channels, the first three return here.
            if (Interlocked.Increment(ref _completedChannelCount) != Channels.Count)
            {
                return;
            }

            var session = new LoggingSessionFile(_outputFileName)
                              {
                                  StartTimeUTC = SharedCompnentInfo.Instance.NomadDateTimeUtc,
                                  EndTimeUTC = SharedCompnentInfo.Instance.NomadDateTimeUtc,
                                  AudioServerAlias = _config.AudioServerInfo.URL,
                                  CallServerAlias = string.Empty
                              };

            foreach (var channel in Channels)
            {
                // Loggers of disabled channels are left out of the saved session.
                if (channel.IsEnabled)
                {
                    session.AddChannelLogger(channel.Logger);
                }
            }

            session.Save();

            // The replaced session file is removed from the repository before the new one is
            // added.
            if (_config.SessionFile != null)
            {
                _config.Repository.Delete(_config.SessionFile);
            }

            if (_config.Repository != null)
            {
                _config.Repository.Add(session);
            }
            
            IsRunning = false;
            OnIsRunningChanged();

            MessageBox.Show("Uplink Scoring Complete", "Complete", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        #endregion
    }
}
