using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welsaro.Components.AudioServer;
using Welsaro.Components.Tasks.AudioQuality;

namespace Welsaro.Nomad.AutoLevelAssist.Model
{
    /// <summary>
    /// State shared by the wizard's pages: the audio server, the channels and the uplink choice.
    /// Each run (uplink check or levelling) builds the audio quality tasks anew from the channel
    /// descriptors, so the numbers edited on the channel page (the descriptors' metadata) are used.
    /// </summary>
    public class AutoLevelAssistSession
    {
        private static readonly ILog LogTo = LogManager.GetLogger(typeof(AutoLevelAssistSession));

        private readonly List<AudioQualityChannelDescriptor> _descriptors;
        private AudioQualityTaskManager _taskManager;

        public AutoLevelAssistSession(List<AudioQualityChannelDescriptor> channels, List<AudioServerInfo> availableServers, AudioServerInfo selectedServer)
        {
            _descriptors = channels;
            AvailableAudioServers = availableServers;
            AudioServerSetup = selectedServer;
            CheckForUplink = true;
            CreateChannels();
        }

        public event EventHandler Done;

        public List<AudioServerInfo> AvailableAudioServers { get; private set; }

        public AudioServerInfo AudioServerSetup { get; set; }

        public bool CheckForUplink { get; set; }

        public List<AutoLevelAssistChannel> Channels { get; private set; }

        public UplinkCheck UplinkCheck { get; private set; }

        public bool HadUplinkError
        {
            get { return Channels.Any(c => c.MissedUplinkScore); }
        }

        /// <summary>
        /// Starts levelling every channel at its algorithms' start levels.
        /// </summary>
        public void Start()
        {
            CreateChannels();
            foreach (var channel in Channels)
            {
                channel.Done += OnChannelDone;
                channel.MissedUplink += OnChannelMissedUplink;
                channel.Start();
                channel.UpdateInputLevel(channel.DownlinkAlgorithm.StartLevel);
                channel.UpdateOutputLevel(channel.UplinkAlgorithm.StartLevel);
            }

            _taskManager.StartTasks(CreateLogFilePath());
        }

        public void Stop(bool userCancelled)
        {
            foreach (var channel in Channels)
            {
                channel.Stop(userCancelled);
            }

            _taskManager.StopTasks();
        }

        public void CreateUplinkCheck()
        {
            CreateChannels();
            UplinkCheck = new UplinkCheck(_taskManager);
        }

        public void StartUplinkCheck()
        {
            UplinkCheck.Start();
            _taskManager.StartTasks(CreateLogFilePath());
        }

        public void StopUplinkCheck()
        {
            UplinkCheck.Stop(true);
        }

        private void CreateChannels()
        {
            var info = new AudioQualityTaskManagerInfo();
            info.AudioServerInfo = AudioServerSetup;
            info.AddChannelDescriptors(_descriptors);

            _taskManager = new AudioQualityTaskManager();
            _taskManager.CreateTasks(info);

            Channels = _taskManager.Channels.Select(c => new AutoLevelAssistChannel(c)).ToList();
        }

        private static string CreateLogFilePath()
        {
            string folder = Path.Combine(Path.GetTempPath(), "AutoLevelAssist");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt");
        }

        /// <summary>
        /// A channel whose uplink file went missing can't be levelled: it stops with its saved
        /// levels, and the wizard shows the error once every channel is done.
        /// </summary>
        private void OnChannelMissedUplink(object sender, EventArgs e)
        {
            var channel = (AutoLevelAssistChannel)sender;
            LogTo.InfoFormat("Missed uplink file on channel {0}", channel.ChannelIndex);
            channel.Stop(true);
        }

        private void OnChannelDone(object sender, EventArgs e)
        {
            if (!Channels.All(c => c.IsDone))
            {
                return;
            }

            _taskManager.StopTasks();
            Done?.Invoke(this, EventArgs.Empty);
        }
    }
}
