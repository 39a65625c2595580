/*
 * Connects the native Bluetooth PTT adapter library to the PTTProviderBase API. Each command
 * marshals a device struct into unmanaged memory, calls the native function, frees the memory,
 * logs the integer status and treats 0 as success. Native session events arrive on the static
 * HandleBtSrvcMessage under a lock, are mapped to PTTEvent and queued to the thread pool, where
 * the static Event fires; each constructed instance subscribes to it and re-raises the event
 * through OnPTTEventRx. Discovery and session teardown run as pool work items with fixed sleeps
 * between native calls, and five failed commands in a row raise CommunicationError. Two static
 * routines replay a scripted call with timed pauses.
 */
using Welsaro.Components.Messages.PTT;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Miroria.Components.Shared;
using log4net;

namespace Welsaro.Components.PTT
{
    public class PTTProvider : PTTProviderBase
    {
        /// <summary>
        /// Number of failed commands in a row after which UpdateErrorCount raises
        /// CommunicationError and starts counting again from zero.
        /// </summary>
        private const int MAX_ERROR_COUNT = 5;
        /// <summary>
        /// Failed commands in a row; a single success resets it to zero.
        /// </summary>
        private int _consecutiveErrorCount;

        #region DLLImports
        /// <summary>
        /// Callers in this class treat a returned 0 as success; functions that take a device
        /// pointer expect a PTTBtSrvcDevice already copied into unmanaged memory, which the caller
        /// allocates and frees around the call.
        /// </summary>
        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetLocalDeviceName();

        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
        CallingConvention = CallingConvention.Cdecl)]
        private static extern Int64 DiscoverBtSrvcDevices();

        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetDiscoveredDevicesCount();

        /// <summary>
        /// Fills the caller's buffer with the discovered device at the index; both callers first
        /// give the struct a 40-element Name array before sizing and copying it.
        /// </summary>
        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetDiscoveredDevice(IntPtr devicePtr, int index);

        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int AddBtSrvcDevice(IntPtr devicePtr);

        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int RemoveBtSrvcDevice(IntPtr devicePtr);

        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetBtSrvcDevice(IntPtr devicePtr);

        /// <summary>
        /// Receives a function pointer made from BT_SVRC_CALLBACK; session events then come back
        /// through HandleBtSrvcMessage.
        /// </summary>
        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int BtSrvcStartSession(IntPtr callbackPtr);

        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int BtSrvcEndSession();

        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int BtSrvcSendSelectTarget(BT_TARGET_TYPE targetType);

        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int BtSrvcSendPttDown();

        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int BtSrvcSendPttUp();

        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int BtSrvcSendEndCall();

        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int BtSrvcSetActiveDevice(IntPtr devicePtr);

        [DllImport("KnBtAdapter.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int BtSrvcSetLogger(IntPtr callbackPtr);
        #endregion

        /// <summary>
        /// Kept in static fields so the delegates stay reachable while native code holds the
        /// function pointers made from them; a collected delegate would leave the adapter calling
        /// freed code.
        /// </summary>
        public static BtSrvcCallback BT_SVRC_CALLBACK = new BtSrvcCallback(HandleBtSrvcMessage);
        public static BtSrvcLogCallback BT_SRVC_LOG_CALLBACK = new BtSrvcLogCallback(HandleBtSrvcLogMessage);

        /// <summary>
        /// Static and reassigned by each constructor; every static logging helper writes through
        /// it.
        /// </summary>
        protected static ILog Log { get; set; }
        
        #region Locks
        /// <summary>
        /// Serialises native event callbacks so each event is copied, mapped, queued and logged one
        /// at a time even if the adapter calls from several threads.
        /// </summary>
        private static object _messageLock = new object();
        #endregion 

        /// <summary>
        /// Stops SimulatePTTCall from starting a second run; cleared on rejected input and when
        /// SimulatePTTCallThread finishes or finds no source device.
        /// </summary>
        private static bool IsRunningSimulation = false;

        #region Constructors
        /// <summary>
        /// Registers the native log callback, then subscribes this instance to the static Event so
        /// that native events reach its own PTTEventRx subscribers.
        /// </summary>
        public PTTProvider(LogCallback loggingCallback) : base(loggingCallback)
        {
            EnablePTTLogging();
            Event += PTTProvider_Event;

            Log = LogManager.GetLogger(string.Format("{0} " , GetType()));
        }
        #endregion 

        #region Events
        /// <summary>
        /// Static because the native callback is static; every constructed provider subscribes, so
        /// one native event is re-raised by each instance that has been created.
        /// </summary>
        private static event EventHandler<PTTEventArgs> Event;
        #endregion

        #region Callbacks
        /// <summary>
        /// Runs on the adapter's thread. Events whose FromDevice is a null pointer are dropped.
        /// Otherwise the sender struct is copied out, its Address formatted as upper-case hex (a
        /// value of 0x1A2B becomes "1A2B"), the event queued for dispatch and a line logged; any
        /// exception is logged instead of propagating into native code.
        /// </summary>
        public static void HandleBtSrvcMessage(BT_EVENT_ID eventId, PTTBtSrvcCBArgs args)
        {
            lock (_messageLock)
            {
                // Taken when the callback arrives, so the event carries receipt time rather than
                // the later time at which the pool thread dispatches it.
                var date = SharedCompnentInfo.Instance.NomadDateTimeUtc;

                if (args.FromDevice != IntPtr.Zero)
                {
                    try
                    {
                        var strBldr = new StringBuilder();
                        var result = (PTTBtSrvcDevice)Marshal.PtrToStructure(args.FromDevice, typeof(PTTBtSrvcDevice));
                        var address = result.Address.ToString("X");

                        // Stays as the default if eventId matches none of the cases, so an
                        // unlisted id is reported as SESSION_STARTED.
                        var pttEvent = PTTEvent.SESSION_STARTED;
                        switch (eventId)
                        {
                            case BT_EVENT_ID.BT_CALL_ENDED:
                                pttEvent = PTTEvent.CALL_ENDED;
                                break;
                            case BT_EVENT_ID.BT_PTT_DOWN:
                                pttEvent = PTTEvent.PTT_DOWN;
                                break;
                            case BT_EVENT_ID.BT_PTT_UP:
                                pttEvent = PTTEvent.PTT_UP;
                                break;
                            case BT_EVENT_ID.BT_SESSION_ENDED:
                                pttEvent = PTTEvent.SESSION_ENDED;
                                break;
                            case BT_EVENT_ID.BT_SESSION_STARTED:
                                pttEvent = PTTEvent.SESSION_STARTED;
                                break;
                            case BT_EVENT_ID.BT_TALK_BURST_ENDED:
                                pttEvent = PTTEvent.TALK_BURST_ENDED;
                                break;
                            case BT_EVENT_ID.BT_TALK_PERMITTED:
                                pttEvent = PTTEvent.TALK_PERMITTED;
                                break;
                            case BT_EVENT_ID.BT_TARGET_FIRST_PKT_RCVD:
                                pttEvent = PTTEvent.TARGET_FIRST_PKT_RCVD;
                                break;
                            case BT_EVENT_ID.BT_TARGET_SELECTED:
                                pttEvent = PTTEvent.TARGET_SELECTED;
                                break;
                        }

                        // The native error code becomes the result code of the event; 0 means the
                        // adapter reported no error.
                        PTTEventArgs eventArgs = new PTTEventArgs(args.error, pttEvent, address, date);

                        //Spawn a work item to call the events so conditions like the test framework running on 
                        //   the main thread can be avoided
                        ThreadPools.QueueUserWorkItem(EventThread , eventArgs);

                        // With no error the line reads "MESSAGE: name FROM: address"; otherwise
                        // the code leads, e.g. "ERROR: 3 MESSAGE: BT_PTT_UP FROM: 1A2B".
                        if (args.error == 0)
                        {
                            strBldr.AppendFormat("MESSAGE: {0} FROM: {1}", Enum.GetName(typeof(BT_EVENT_ID), eventId),
                                result.Address.ToString("X"));
                        }
                        else
                        {
                            strBldr.AppendFormat("ERROR: {0} MESSAGE: {1} FROM: {2}", args.error, Enum.GetName(typeof(BT_EVENT_ID), eventId),
                                result.Address.ToString("X"));
                        }

                        LogMessage(strBldr.ToString());
                    }
                    catch (Exception ex)
                    {
                        LogMessage(ex.ToString());
                    }

                }
            }
        }

        /// <summary>
        /// Pool-thread entry that raises the static Event with typeof(PTTProvider) as sender; the
        /// event is copied to a local first so an unsubscribe between the check and the call cannot
        /// leave it null.
        /// </summary>
        private static void EventThread(Object data)
        {
            PTTEventArgs args = data as PTTEventArgs;

            if (data == null) return;

            var Event = PTTProvider.Event;

            if (Event != null)
            {
                Event(typeof(PTTProvider), args);
            }
        }

        /// <summary>
        /// Builds the arguments and raises Event synchronously on the calling thread, unlike the
        /// queued path used by HandleBtSrvcMessage.
        /// </summary>
        private static void OnEvent(int resultCode, PTTEvent pttEvent, string senderAddress, DateTime timeStampUTC)
        {
            EventHandler<PTTEventArgs> handler = Event;

            if (handler != null)
            {
                handler(typeof(PTTProvider), new PTTEventArgs(resultCode, pttEvent, senderAddress, timeStampUTC));
            }
        }
        #endregion

        #region IPTTProvider
        /// <summary>
        /// Returns at once; callers learn that discovery has finished through DiscoverDevicesDone.
        /// </summary>
        public override void DiscoverDevices()
        {
            ThreadPools.QueueUserWorkItem(DiscoverThread);
        }

        /// <summary>
        /// The base call clears AllDevices, then the adapter runs discovery and each index is
        /// fetched in turn. A failing index is logged and skipped, so a count of 3 with index 1
        /// failing leaves 2 devices. DiscoverDevicesDone is raised only when no exception escapes
        /// to the outer catch.
        /// </summary>
        void DiscoverThread(Object data)
        {
            try
            {
                base.DiscoverDevices();

                LogMessage(string.Format("Discovering devices"));
                DiscoverBtSrvcDevices();
                int deviceCnt = GetDiscoveredDevicesCount();

                for (int i = 0; i < deviceCnt; i++)
                {
                    try
                    {
                        var device = GetDeviceInfo(i);
                        PTTDevice newDevice = new PTTDevice(this, device);
                        AllDevices.Add(newDevice);
                    }
                    catch (Exception e)
                    {
                        LogMessage(e.Message);
                    }

                }

                // Reports the devices actually fetched, which can be fewer than the native count.
                LogMessage(string.Format("Found {0} devices", AllDevices.Count));

                for (int i = 0; i < AllDevices.Count; i++)
                {
                    try
                    {
                        LogMessage(AllDevices[i].ToString());
                    }
                    catch (Exception e)
                    {
                        Log.ErrorFormat("AllDevices" , e);
                    }
                }

                OnDiscoverDevicesDone();
            }
            catch (Exception ex)
            {
                LogMessage( ex.ToString());
                Log.ErrorFormat("DiscoverThread" , ex);
            }
        }

        /// <summary>
        /// Copies a struct with a 40-element Name into an unmanaged buffer, lets the adapter fill
        /// it, then copies it back. The buffer is freed on both the failure and success paths, and
        /// a nonzero status throws.
        /// </summary>
        public override PTTBtSrvcDevice GetDeviceInfo(int index)
        {
            var device = new PTTBtSrvcDevice();
            device.Name = new UInt16[40];

            var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(device));
            Marshal.StructureToPtr(device, ptr, false);

            var result = GetDiscoveredDevice(ptr, index);

            if (result != 0)
            {
                Marshal.FreeHGlobal(ptr);
                throw new Exception("Coult not get discovered device at index " + index);
            }

            device = (PTTBtSrvcDevice)Marshal.PtrToStructure(ptr, typeof(PTTBtSrvcDevice));
            Marshal.FreeHGlobal(ptr);

            return device;
        }

        /// <summary>
        /// The base call adds the device to SessionDevices before the native add, so the device
        /// stays in that list even when this returns false; a null device returns false before
        /// anything is added.
        /// </summary>
        public override bool AddDeviceToSession(IPTTDevice device)
        {
            if (device == null) return false;

            base.AddDeviceToSession(device);

            var devicePtr = Marshal.AllocHGlobal(Marshal.SizeOf(device.DeviceStruct));
            Marshal.StructureToPtr(device.DeviceStruct, devicePtr, false);

            int result = AddBtSrvcDevice(devicePtr);
            Marshal.FreeHGlobal(devicePtr);

            LogMessage(string.Format("Add service device result: {0}", result));
            return result == 0; //0 is success
        }

        /// <summary>
        /// Starts the native session with the event callback pointer, then sets IsSessionActive and
        /// each session device's IsSessionStarted from whether the status was 0.
        /// </summary>
        public override bool StartSession()
        {
            base.StartSession();
            var result = BtSrvcStartSession(Marshal.GetFunctionPointerForDelegate(BT_SVRC_CALLBACK));

            IsSessionActive = result == 0;

            foreach (var item in SessionDevices)
            {
                (item as PTTDevice).IsSessionStarted = IsSessionActive;
            }

            LogMessage(string.Format("Start session result: {0}", result));

            return result == 0;
        }

        /// <summary>
        /// Always returns true because teardown runs later on a pool thread. IsSessionActive is
        /// cleared before the work is queued, so a repeated call returns early and does not queue a
        /// second teardown.
        /// </summary>
        public override bool EndSession()
        {
            base.EndSession();

            if (!IsSessionActive) return true;
            IsSessionActive = false;
            ThreadPools.QueueUserWorkItem(StopSessionThread);

            return true;
        }

        /// <summary>
        /// Sends "time,message" to the external callback, while log4net receives the message
        /// without the time prefix.
        /// </summary>
        private static void LogMessage(string message)
        {
            if (LogCallback != null)
            {
                LogCallback(string.Format("{0},{1}", SharedCompnentInfo.Instance.NomadDateTimeUtc.ToLongTimeString(), message));
            }

            Log.Info(message);
        }

        /// <summary>
        /// Passes adapter log text on unchanged, with no time prefix.
        /// </summary>
        private static void LogBTSrvcMessage(string message)
        {
            if (LogCallback != null)
            {
                LogCallback(string.Format("{0}", message));
            }

            Log.Info(message);
        }

        /// <summary>
        /// Reads the native text as ANSI and ignores a null or empty result. Whitespace is trimmed
        /// from both ends and embedded Environment.NewLine sequences are removed, so each adapter
        /// message stays on one log line.
        /// </summary>
        private static void HandleBtSrvcLogMessage(IntPtr message)
        {
            var logMessage = Marshal.PtrToStringAnsi(message);
            if (String.IsNullOrEmpty(logMessage)) return;

            logMessage = logMessage.Trim();
            logMessage = logMessage.Replace(Environment.NewLine, String.Empty);

            LogBTSrvcMessage(logMessage);
        }

        /// <summary>
        /// Bridges the static event to this instance's PTTEventRx subscribers.
        /// </summary>
        private void PTTProvider_Event(object sender, PTTEventArgs e)
        {
            OnPTTEventRx(e);
        }

        /// <summary>
        /// The PTT Kontron correlated the 1 second period with the audio packet transmissions.  We 
        /// have to wait 1 second between sending messages, otherwise the call times and other measurement don't work correctly.
        /// </summary>
        /// <param name="sessionDevices"></param>
        public static void SimulatePTTCall(List<IPTTDevice> sessionDevices)
        {
            // A second call made while a run is in progress only logs and returns.
            if (IsRunningSimulation)
            {
                LogMessage("Simulation already running");
                return;
            }

            IsRunningSimulation = true;

            if (sessionDevices == null || sessionDevices.Count <= 0)
            {
                LogMessage("Must add devices to session before simulating a PTT call");
                IsRunningSimulation = false;
                return;
            }

            // The run itself is queued, so this method returns before any command is sent.
            ThreadPools.QueueUserWorkItem(SimulatePTTCallThread, sessionDevices);
        }

        /// <summary>
        /// Makes three passes over the source devices: select a contact target, then PTT down, then
        /// PTT up after a 10-second hold. Each command is preceded by setting that device active.
        /// With two sources the run takes 10 s + 4 s + 10 s + 4 s = 28 s.
        /// </summary>
        static void SimulatePTTCallThread(Object data)
        {
            var sessionDevices = data as List<IPTTDevice>;
            // A deferred query, so it is re-evaluated by Count() and by each of the three loops;
            // only devices with role SOURCE are keyed.
            var sourceDevices = sessionDevices.Where(d => d.DeviceStruct.Role == BT_SRVC_TYPE.SOURCE);
            if(sourceDevices.Count() <= 0)
            {
                LogMessage("Must have at least one source device to simulate a PTT call");
                IsRunningSimulation = false;
                return;
            }

            foreach(var d in sourceDevices)
            {
                LogMessage("Setting active device");
                // Commands go to whichever device is active, so the active device is set again
                // before every command.
                BtSrvcSetActiveDevice(GetStructPtr(d.DeviceStruct));
                Thread.Sleep(1000);

                LogMessage("Selecting single contact type");
                Thread.Sleep(1000);
                BtSrvcSendSelectTarget(BT_TARGET_TYPE.CONTACT_TYPE);

                LogMessage("Waiting for select target response");
                Thread.Sleep(3000);
            }

            foreach (var d in sourceDevices)
            {
                LogMessage("Setting active device");
                BtSrvcSetActiveDevice(GetStructPtr(d.DeviceStruct));
                Thread.Sleep(1000);

                LogMessage("Requesting PTT_DOWN");
                BtSrvcSendPttDown();

                LogMessage("Waiting for PTT_DOWN response");
                Thread.Sleep(1000);
            }

            //The Kontron audio source is 10 seconds, we need to hold the PTT call for 10 seconds
            LogMessage("Sourcing 10 second audio clip");
            // Keeps PTT held while the audio clip plays before any PTT up is sent.
            Thread.Sleep(10000);

            foreach (var d in sourceDevices)
            {
                LogMessage("Setting active device");
                BtSrvcSetActiveDevice(GetStructPtr(d.DeviceStruct));
                Thread.Sleep(1000);

                LogMessage("Requesting PTT_UP");
                BtSrvcSendPttUp();

                LogMessage("Waiting for PTT_UP response");
                Thread.Sleep(1000);
            }

            LogMessage("Voice quality cycle complete");
            IsRunningSimulation = false;
        }
        #endregion

        #region Driver Simulator
        /// <summary>
        /// Runs a self-contained scripted cycle against the adapter that never reads or changes
        /// this provider's lists or flags.
        /// </summary>
        public static void SimulateVQCall()
        {
            ThreadPools.QueueUserWorkItem(SimulateCallThread);
        }

        /// <summary>
        /// Runs the full cycle in order: discover, fetch each device, add devices, start session,
        /// set the first device active, select a target, PTT down, hold, PTT up, end session, then
        /// remove devices. Native statuses are not checked after the fetch step.
        /// </summary>
        static void SimulateCallThread(Object data)
        {
            LogMessage("Starting voice quality cycle simulation");
            Thread.Sleep(1000);
            LogMessage("Discovering devices");
            DiscoverBtSrvcDevices();
            var deviceCnt = GetDiscoveredDevicesCount();
            LogMessage(string.Format("Found {0} devices", deviceCnt));
            Thread.Sleep(1000);

            var devices = new List<PTTBtSrvcDevice>();

            for(int i = 0; i < deviceCnt; i++)
            {
                LogMessage("Getting discovered device at index " + i);
                PTTBtSrvcDevice device = new PTTBtSrvcDevice();
                device.Name = new UInt16[40];
                // The buffer is freed after the if/else, whether or not the fetch succeeded.
                var ptr = GetStructPtr(device);

                var result = GetDiscoveredDevice(ptr, i);
                if (result == 0)
                {
                    device = (PTTBtSrvcDevice)Marshal.PtrToStructure(ptr, typeof(PTTBtSrvcDevice));
                    // Roles are set on the managed copy after it is read back: index 0 becomes
                    // SOURCE and the rest TARGET, so 3 devices become SOURCE, TARGET, TARGET. If
                    // index 0 fails, no device is SOURCE.
                    device.Role = (i == 0 ? BT_SRVC_TYPE.SOURCE : BT_SRVC_TYPE.TARGET);
                    LogMessage("Created device with role " + device.Role);
                    devices.Add(device);
                }
                else
                {
                    LogMessage("Failed to create device at index " + i);
                }

                Marshal.FreeHGlobal(ptr);
            }

            Thread.Sleep(1000);
            LogMessage("Adding devices to session");
            foreach (var d in devices)
            {
                var ptr = GetStructPtr(d);
                AddBtSrvcDevice(ptr);

                Marshal.FreeHGlobal(ptr);
            }

            Thread.Sleep(1000);
            LogMessage("Starting BT session");
            BtSrvcStartSession(Marshal.GetFunctionPointerForDelegate(BT_SVRC_CALLBACK));
            Thread.Sleep(5000);

            LogMessage("Setting active device");
            // With no devices, a zero pointer is passed to the native set call and nothing is
            // freed.
            var activePtr = IntPtr.Zero;
            if(devices.Count > 0)
            {
                activePtr = GetStructPtr(devices[0]);
            }

            BtSrvcSetActiveDevice(activePtr);

            if(activePtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(activePtr);
            }

            Thread.Sleep(2000);

            LogMessage("Selecting single contact type");
            Thread.Sleep(1000);
            BtSrvcSendSelectTarget(BT_TARGET_TYPE.CONTACT_TYPE);

            LogMessage("Waiting for select target response");
            Thread.Sleep(3000);

            LogMessage("Requesting PTT_DOWN");
            BtSrvcSendPttDown();

            LogMessage("Waiting for PTT_DOWN response");
            Thread.Sleep(3000);

            //The Kontron audio source is 10 seconds, we need to hold the PTT call for 10 seconds
            LogMessage("Sourcing 10 second audio clip");
            Thread.Sleep(10000);

            LogMessage("Requesting PTT_UP");
            BtSrvcSendPttUp();

            LogMessage("Waiting for PTT_UP response");
            Thread.Sleep(3000);

            LogMessage("Voice quality cycle complete");
            Thread.Sleep(1000);

            LogMessage("Ending BT session");
            BtSrvcEndSession();

            Thread.Sleep(5000);

            //Remove at the end, because if you remove before ending callback events for device not in
            //   session will fail
            LogMessage("Removing devices from BT session");
            foreach (var d in devices)
            {
                var ptr = GetStructPtr(d);
                RemoveBtSrvcDevice(ptr);

                Marshal.FreeHGlobal(ptr);
            }

            Thread.Sleep(1000);
            LogMessage("Simulation complete");
        }
        #endregion

        /// <summary>
        /// Returns unmanaged memory holding a copy of the struct; the caller owns it and must
        /// release it with Marshal.FreeHGlobal.
        /// </summary>
        private static IntPtr GetStructPtr(PTTBtSrvcDevice device)
        {
            var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(device));
            Marshal.StructureToPtr(device, ptr, false);

            return ptr;
        }

        #region Methods
        /// <summary>
        /// Calls the native set first. Only on success does the base record ActiveDevice and the
        /// flags get updated, clearing IsActiveDevice on every PTTDevice in AllDevices and then
        /// setting it on this device. A failure leaves ActiveDevice unchanged but counts toward the
        /// error limit.
        /// </summary>
        internal override bool SetActiveDevice(IPTTDevice device)
        {
            var source = device.DeviceStruct;
            var activeDevicePtr = Marshal.AllocHGlobal(Marshal.SizeOf(source));
            Marshal.StructureToPtr(source, activeDevicePtr, false);

            var result = BtSrvcSetActiveDevice(activeDevicePtr);
            Marshal.FreeHGlobal(activeDevicePtr);

            if (result == 0) //Success
            {
                base.SetActiveDevice(device);

                foreach (var d in AllDevices)
                {
                    if (d is PTTDevice)
                    {
                        (d as PTTDevice).IsActiveDevice = false;
                    }
                }

                if (device is PTTDevice)
                {
                    (device as PTTDevice).IsActiveDevice = true;
                }
            }

            LogMessage(string.Format("Set active device result: {0}", result));

            UpdateErrorCount(result != 0);
            return result == 0; //0 is success
        }

        /// <summary>
        /// Each command method logs through the base first, then calls the adapter, logs the status
        /// and feeds the outcome to UpdateErrorCount.
        /// </summary>
        internal override bool SetSendSelectTarget(BT_TARGET_TYPE targetType)
        {
            base.SetSendSelectTarget(targetType);
            var result = BtSrvcSendSelectTarget(targetType);
            LogMessage(string.Format("Send select target result: {0}", result));
            UpdateErrorCount(result != 0);
            return result == 0; //0 is success
        }

        internal override bool SendPTTDown()
        {
            base.SendPTTDown();
            var result = BtSrvcSendPttDown();
            LogMessage(string.Format("PTT Down result: {0}", result));
            UpdateErrorCount(result != 0);
            return result == 0; //0 is success
        }

        internal override bool SendPTTUp()
        {
            base.SendPTTUp();
            var result = BtSrvcSendPttUp();
            LogMessage(string.Format("PTT Up result: {0}", result));
            UpdateErrorCount(result != 0);
            return result == 0; //0 is success
        }

        internal override bool EndCall()
        {
            base.EndCall();
            var result = BtSrvcSendEndCall();
            LogMessage(string.Format("End call result: {0}", result));
            UpdateErrorCount(result != 0);
            return result == 0; //0 is success
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Hands the adapter a pointer to the static log delegate so its log text flows into
        /// LogBTSrvcMessage.
        /// </summary>
        void EnablePTTLogging()
        {
            var logCbPtr = Marshal.GetFunctionPointerForDelegate(BT_SRVC_LOG_CALLBACK);
            BtSrvcSetLogger(logCbPtr);
        }

        /// <summary>
        /// Removes the device only in the adapter; SessionDevices is left as it is.
        /// </summary>
        internal bool RemoteDeviceFromSession(IPTTDevice device)
        {
            var devicePtr = Marshal.AllocHGlobal(Marshal.SizeOf(device.DeviceStruct));
            Marshal.StructureToPtr(device.DeviceStruct, devicePtr, false);

            int result = RemoveBtSrvcDevice(devicePtr);
            Marshal.FreeHGlobal(devicePtr);

            LogMessage(string.Format("Remove device result: {0}", result));

            return result == 0; //0 is success
        }

        /// <summary>
        /// Sends PTT up to every session device, then end call to each, then ends the native
        /// session and removes each device, with pauses between steps. For 2 devices the pauses add
        /// up to 2 + 2 + 3 + 2 = 9 s. The list is cleared only after all removals.
        /// </summary>
        void StopSessionThread(Object data)
        {
            foreach (var d in SessionDevices)
            {
                d.RequestPTTUp();
                Thread.Sleep(1000);
            }

            foreach (var d in SessionDevices)
            {
                d.RequestEndCall();
                Thread.Sleep(1000);
            }            

            var result = BtSrvcEndSession();

            Thread.Sleep(3000);

            IsSessionActive = (result != 0);

            LogMessage(string.Format("End session result: {0}", result));

            foreach (var d in SessionDevices)
            {
                Thread.Sleep(1000);
                d.RemoveFromSession();
            }

            //Clear devices after the tear down
            SessionDevices.Clear();
        }

        /// <summary>
        /// Four failures followed by a success leave the count at 0. A fifth failure in a row logs,
        /// resets the count and raises CommunicationError, so a sixth failure starts again at 1.
        /// </summary>
        private void UpdateErrorCount(bool isError)
        {
            if (isError)
            {
                _consecutiveErrorCount++;

                if (_consecutiveErrorCount >= MAX_ERROR_COUNT)
                {
                    LogMessage(string.Format("API Comm Error: {0}, {1}", _consecutiveErrorCount, MAX_ERROR_COUNT));
                    _consecutiveErrorCount = 0;
                    OnCommError();
                }
            }
            else
            {
                _consecutiveErrorCount = 0;
            }
        }
        #endregion
    }
}
