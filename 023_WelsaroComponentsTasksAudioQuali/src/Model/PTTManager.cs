namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Threading;

    using log4net;

    using Messages.PTT;
    using Welsaro.Components.PTT;

    /// <summary>
    /// Binds the PTT devices of the task manager's channels to the provider session. When the
    /// provider reports a failed retry, it ends group calls.
    /// </summary>
    internal class PTTManager
    {
        /// <summary>
        /// Creates an instance for managing the supported
        /// PTT devices.
        /// </summary>
        /// <param name="taskMgr">Task manager providing the channels
        /// and the PTT provider.</param>
        internal PTTManager(AudioQualityTaskManager taskMgr)
        {
            _taskMgr = taskMgr;
            _pttProvider = taskMgr.PTTProvider;
            // The handler stays attached for as long as the provider holds it.
            _pttProvider.PTTEventRx += new EventHandler<PTTEventArgs>(OnPTTEventRx);
        }

        /// <summary>
        /// PTT event handler
        /// </summary>
        /// <param name="e">PTT event arguments</param>
        private void OnPTTEventRx(object sender, PTTEventArgs e)
        {
            PTTEvent pttEvent = e.EventType;

            switch (pttEvent)
            {
                // Only RETRY_FAILED is acted on, and all other PTT events are ignored.
                case PTTEvent.PTT_DOWN_FAILED:
                    HangupAllGroupChannels();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Ends calls only on PTT channels whose descriptor is an AQPTTTaskDescriptor with a group
        /// scenario. Other PTT scenarios keep their calls.
        /// </summary>
        private void HangupAllGroupChannels()
        {
            //for each channel in task manager, if it is a ptt channel...
            //if it is a group ptt, do a hangup
            foreach (IAudioQualityChannel channel in _taskMgr.Channels)
            {
                if (channel is PTTAudioQualityChannel)
                {
                    PTTAudioQualityChannel pQChannel = (channel as PTTAudioQualityChannel);

                    AQPTTTaskDescriptor taskDescriptor = pQChannel.TaskDescriptor as AQPTTTaskDescriptor;

                    if (taskDescriptor != null)
                    {
                        PTTScenario scenario = taskDescriptor.Scenario;

                        switch (scenario)
                        {
                            case PTTScenario.GROUP_CALL:
                            case PTTScenario.GROUP_CALL_LOAD_TEST:
                            case PTTScenario.DEV_GROUP_CALL:
                                pQChannel.PTTDevice.RequestEndCall();
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the sources are started a fn is called to bind the session
        /// to a device.  If the bound device is of type PTT it is assumed a
        /// group call reset is required and automatically performed.
        /// </summary>
        /// <returns>boolean indicating success</returns>
        internal bool StartSession()
        {
            int pttCount = 0;

            // iterates task manager's channels and adds the device of
            // each PTT channel to the session
            foreach (IAudioQualityChannel voiceChannel in _taskMgr.Channels)
            {
                AQPTTTaskDescriptor pttTD;

                if (voiceChannel is PTTAudioQualityChannel)
                {
                    pttTD = voiceChannel.TaskDescriptor as AQPTTTaskDescriptor;

                    if (pttTD == null)
                    {
                        continue;
                    }

                    // MANUAL channels get no device lookup and are not counted, so they never
                    // trigger registration.
                    if (pttTD.Scenario == PTTScenario.MANUAL)
                    {
                        continue;
                    }

                    // locate the PTT device that is mapped to the requested address
                    PTTDevice pttDevice =
                        _pttProvider.AllDevices.FirstOrDefault(d => d.Address.Trim().ToUpper() == pttTD.PTTDeviceAddress.Trim().ToUpper()) as PTTDevice;

                    // The address match ignores surrounding whitespace and case, so " ab12 "
                    // matches "AB12". When nothing matches, the known addresses are logged and
                    // thrown so the mismatch can be seen.
                    if (pttDevice == null)
                    {
                        StringBuilder sb = new StringBuilder();

                        sb.AppendFormat("PTTManager failed to locate device: {0}", pttTD.PTTDeviceAddress);
                        sb.AppendLine();
                        sb.AppendLine("All Devices:");

                        foreach (IPTTDevice d in _pttProvider.AllDevices)
                        {
                            sb.AppendLine(d.Address);
                        }

                        LogTo.Error(sb.ToString());
                        throw new Exception(sb.ToString());
                    }

                    // Counted only once a device was found, before it is added to the session.
                    ++pttCount;

                    // PTT role in audio quality test: source or target?
                    switch (pttTD.DeviceRole)
                    {
                        // Any role other than SOURCE or TARGET leaves the device's role unchanged.
                        case PTTRole.SOURCE:
                            pttDevice.UpdateRole(BT_SRVC_TYPE.SOURCE);
                            break;
                        case PTTRole.TARGET:
                            pttDevice.UpdateRole(BT_SRVC_TYPE.TARGET);
                            break;
                    }

                    // set the PTT device for this session
                    if (!_pttProvider.AddDeviceToSession(pttDevice))
                    {
                        throw new Exception("Failed to add PTT device to session");
                    }
                }
            }

            // Registration runs as a queued work item, so this returns before it finishes. Both
            // paths return true, and a registration failure surfaces only through
            // HandlePTTStartSessionError.
            if (pttCount > 0)
            {
                // regardless of whether we're already registered or not, a deregister/register
                // is required to reset the PTT device to a known good call state.
                ThreadPools.QueueUserWorkItem(new Action<object>(StartThread));
                return true;
            }

            return true;
        }

        /// <summary>
        /// Errors from ending the session are swallowed so that stopping always completes.
        /// </summary>
        internal void StopSession()
        {
            try
            {
                _pttProvider.EndSession();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Makes up to 10 registration attempts with a 2 s sleep after each failure, so about 20 s
        /// pass before the error is reported to the task manager.
        /// </summary>
        private void StartThread(object data)
        {
            int registrationAttempts = 10;
            int counter = 0;
            bool registered = false;

            while (!registered && counter++ < registrationAttempts)
            {
                registered = _pttProvider.StartSession();

                if (registered)
                {
                    break;
                }

                Thread.Sleep(2000);
            }

            if (!registered)
            {
                _taskMgr.HandlePTTStartSessionError();
            }
        }

        // private fields
        private IPTTProvider _pttProvider;
        private AudioQualityTaskManager _taskMgr;

        /// <summary>
        /// The logger name is the type name followed by a space.
        /// </summary>
        private static readonly ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(PTTManager).Name));
    }
}
