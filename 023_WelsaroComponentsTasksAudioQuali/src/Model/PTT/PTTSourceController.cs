using System;
using System.Threading;
using log4net;
using Welsaro.Components.Messages.PTT;
using Welsaro.Components.PTT;

namespace Welsaro.Components.Tasks.AudioQuality.Model.PTT
{
    /// <summary>
    /// Gets a PTT source channel the floor before it sends audio: after the given wait it selects the
    /// target, presses PTT and raises ReadyToSendAudio when the talk permit comes, or Error when the
    /// target can't be selected, the press fails, the permit times out or the call drops.
    /// </summary>
    public class PTTSourceController : IDisposable
    {
        private static readonly ILog LogTo = LogManager.GetLogger(typeof(PTTSourceController));

        private readonly PTTAudioQualityChannel _sourceChannel;
        private Timer _startTimer;
        private int _finished;

        /// <param name="targetChannel">The local channel that receives the call; null when the target is remote.</param>
        public PTTSourceController(PTTAudioQualityChannel sourceChannel, PTTAudioQualityChannel targetChannel)
        {
            _sourceChannel = sourceChannel;
        }

        public event EventHandler<EventArgs> ReadyToSendAudio;

        public event EventHandler<EventArgs> Error;

        public void StartSourceProcess(uint waitSeconds, PTTTarget target)
        {
            _sourceChannel.PTTEventRx += OnPTTEvent;
            _startTimer = new Timer(state => Press(target), null, TimeSpan.FromSeconds(waitSeconds), Timeout.InfiniteTimeSpan);
        }

        public void Dispose()
        {
            _sourceChannel.PTTEventRx -= OnPTTEvent;
            _startTimer?.Dispose();
            _startTimer = null;
        }

        private void Press(PTTTarget target)
        {
            var targetType = target == PTTTarget.GROUP ? BT_TARGET_TYPE.GROUP_TYPE : BT_TARGET_TYPE.CONTACT_TYPE;
            if (!_sourceChannel.PTTDevice.SetTarget(targetType))
            {
                LogTo.ErrorFormat("Channel {0}: could not select the {1} target", _sourceChannel.LogicalChannelIndex, target);
                Finish(Error);
                return;
            }
            _sourceChannel.RequestPTTDown();
        }

        private void OnPTTEvent(object sender, PTTEventArgs e)
        {
            switch (e.EventType)
            {
                case PTTEvent.TALK_PERMITTED:
                    Finish(ReadyToSendAudio);
                    break;
                case PTTEvent.PTT_DOWN_FAILED:
                case PTTEvent.TALK_PERMIT_TIMEOUT:
                case PTTEvent.CALL_DROPPED:
                    Finish(Error);
                    break;
            }
        }

        /// <summary>Only the first outcome is raised.</summary>
        private void Finish(EventHandler<EventArgs> handler)
        {
            if (Interlocked.Exchange(ref _finished, 1) == 0)
                handler?.Invoke(this, EventArgs.Empty);
        }
    }
}
