/*
 * Runs the target side of a PTT call-setup cycle. Start only clears the PTH flags and subscribes
 * to the channel's PTT events; the base cycle starts on the first TARGET_FIRST_PKT_RCVD. Later
 * session-end, call-end and call-drop events decide whether to stop or to end the call.
 * _tearDownCall sets whether this side ends the call itself.
 */
using log4net;
using Welsaro.Components.Messages.PTT;

namespace Welsaro.Components.Tasks.AudioQuality.Model.AudioCycles
{
    public class PTTCallSetupTargetCycle : PTTCallSetupCycleBase
    {
        bool _gotTalkburst;
        bool _tearDownCall;
        bool _wasInCallWhenStarted;
        static ILog LogTo = LogManager.GetLogger("PTTCallSetupTargetCycle ");

        public PTTCallSetupTargetCycle(PTTAudioQualityChannel pttChannel, uint cycleNumber, uint cycleDurationSeconds, bool tearDownCall)
            : base(pttChannel, cycleNumber, cycleDurationSeconds)
        {
            _tearDownCall = tearDownCall;
            // Captured at construction, before Start, so the first-packet check knows whether a
            // call was already up.
            _wasInCallWhenStarted = PTTChannel.PTTDevice.IsInCall;
        }

        void OnPTTEventRx(object sender, Welsaro.Components.PTT.PTTEventArgs e)
        {
            if (e.HasError)
            {
                return;
            }

            PTTEvent pttEvent = e.EventType;


            switch (pttEvent)
            {
                case PTTEvent.TARGET_FIRST_PKT_RCVD:
                    // Only the first packet counts; later ones are ignored for the rest of the
                    // cycle.
                    if (!_gotTalkburst)
                    {
                        _gotTalkburst = true;

                        // The PTH end time is stored only when the two flags differ: tearing down
                        // a call that was not up before, or keeping one that already was. For
                        // example, tearDown true while already in call only logs the flags.
                        if ((_tearDownCall && !_wasInCallWhenStarted) || (!_tearDownCall && _wasInCallWhenStarted) )
                        {
                            PTTChannel.StorePTHEndTime(base.ItemID, e.TimeStampUTC);
                        }
                        else
                        {
                            LogTo.DebugFormat("First packet flags: {0}, {1}", _tearDownCall, _wasInCallWhenStarted);
                        }


                        PTTChannel.Status = "Received Talkburst";
                        base.Start();
                    }
                    break;
                case PTTEvent.SESSION_ENDED:
                    if (_gotTalkburst)
                    {
                        // With tear-down, the call is ended after a 1-second sleep on the event
                        // thread, and Stop then waits for CALL_ENDED; otherwise the cycle stops
                        // now.
                        if (_tearDownCall )
                        {
                            System.Threading.Thread.Sleep(1000);
                            RequestEndCall();
                        }
                        else
                        {
                            Stop();
                        }
                    }
                    else
                    {
                        LogTo.DebugFormat("Did not get first talkburst");
                    }
                    break;
                case PTTEvent.CALL_ENDED:
                    if (_gotTalkburst)
                    {
                        Stop();
                    }
                    else
                    {
                        LogTo.DebugFormat("Did not get first talkburst");
                    }
                    break;
                // A dropped call stops the cycle even before any talkburst.
                case PTTEvent.CALL_DROPPED:
                    Stop();
                    break;

                default:
                    break;
            }
        }

        public override void Start()
        {
            PTTChannel.ClearPTHFlags();

            PTTChannel.PTTEventRx += OnPTTEventRx;
            PTTChannel.Status = "Waiting for talkburst";
        }

        public override void Stop()
        {

            PTTChannel.PTTEventRx -= OnPTTEventRx;
            RequestEndCall();

            base.Stop();
        }

        void RequestEndCall()
        {
            // The call is ended only when tearing down and still in call. In call without
            // tear-down does nothing, and not in call only logs.
            if (_tearDownCall && PTTChannel.PTTDevice.IsInCall )
            {
                PTTChannel.Status = "Ending PTT call";
                PTTChannel.PTTDevice.RequestEndCall();
            }
            else if (!PTTChannel.PTTDevice.IsInCall)
            {
                LogTo.DebugFormat("PTT Device not in call");
            }
        }
    }
}
