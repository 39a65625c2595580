using System;
using System.Collections.Generic;
using System.Linq;
using Welsaro.Components.Tasks.AudioQuality;

namespace Welsaro.Nomad.AutoLevelAssist.Model
{
    /// <summary>
    /// Confirms that the audio server receives each channel's uplink files before levelling: done
    /// when every channel has had an uplink score, found or missed.
    /// </summary>
    public class UplinkCheck
    {
        private readonly AudioQualityTaskManager _taskManager;
        private readonly object _lockObj = new object();
        private bool _isRunning;

        public UplinkCheck(AudioQualityTaskManager taskManager)
        {
            _taskManager = taskManager;
            Channels = taskManager.Channels.Select(c => new UplinkCheckChannel(c)).ToList();
            Status = new UplinkCheckStatus();
        }

        public event EventHandler Done;

        public List<UplinkCheckChannel> Channels { get; private set; }

        public UplinkCheckStatus Status { get; private set; }

        public void Start()
        {
            _isRunning = true;
            foreach (var channel in Channels)
            {
                channel.Answered += OnChannelAnswered;
                channel.Start();
            }
        }

        /// <summary>
        /// Stops listening and the tasks; a channel without a confirmed uplink file is an error
        /// channel. A check the user cancelled ends without Done, so it moves no page on.
        /// </summary>
        public void Stop(bool userCancelled)
        {
            lock (_lockObj)
            {
                if (!_isRunning)
                {
                    return;
                }

                _isRunning = false;
            }

            foreach (var channel in Channels)
            {
                channel.Answered -= OnChannelAnswered;
                channel.Stop();
            }

            _taskManager.StopTasks();
            Status.ErrorChannels.AddRange(Channels.Where(c => !c.FoundUplinkFile));

            if (!userCancelled)
            {
                Done?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnChannelAnswered(object sender, EventArgs e)
        {
            if (Channels.All(c => c.IsAnswered))
            {
                Stop(false);
            }
        }
    }

    public class UplinkCheckStatus
    {
        public UplinkCheckStatus()
        {
            ErrorChannels = new List<UplinkCheckChannel>();
        }

        public List<UplinkCheckChannel> ErrorChannels { get; private set; }

        public bool Success
        {
            get { return ErrorChannels.Count == 0; }
        }
    }
}
