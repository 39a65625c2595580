/*
 * Wraps a native device library through P/Invoke and exposes its audio output and recording,
 * landline, Bluetooth, LED and GPS calls, passing one opaque handle, devHandle, to almost every
 * native call. The expected order is: construct, which sizes the per-channel output wait arrays;
 * Open, which checks the library version and obtains the handle; then Initialize, which passes the
 * firmware and FPGA file names to the native initializer and starts a thread-pool wait on each
 * channel's output event. Opening a Bluetooth channel starts another wait that drains native
 * events into BluetoothEventReceived, and the landline Initialize overload adds one for line
 * status. Close unregisters all these waits before releasing the handle, and Dispose calls Close.
 * Every event is raised on a thread-pool thread, not on the caller's thread.
 */
#region Using Statements
using log4net;
using Welsaro.Components.Messages.Enums;
using Miroria.Components.Hardware.Interfaces;
using Miroria.Components.Shared;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
#endregion

namespace Miroria.Components.Hardware.Source
{
    /// <summary>
    /// Instance state is the native handle plus the thread-pool wait registrations; the public
    /// methods mostly forward their arguments to the native library together with devHandle.
    /// </summary>
    public class NomadDevice : IDevice, IDisposable, IBluetooth
    {
        #region Constant and Static Declarations

        /// <summary>
        /// One logger shared by all instances, named after the class followed by a space; here it
        /// traces source-file preloads and, when enabled by a marker file, GPS status.
        /// </summary>
        private static ILog LogTo = LogManager.GetLogger(String.Format("{0} ", typeof(NomadDevice).Name));


        /// <summary>
        /// Relative path, so File.Exists in GetTempoStatus resolves it against the process's
        /// current working directory; creating this file turns on the GPS status trace.
        /// </summary>
        private const string addTempoGpsLogs = @"AddTempGpsLog.txt";
        // The DLL version number to be checked against the returned value from the 
        // DllVersion method. Since this value must match the value hard coded in the 
        // native DLL, changing it requires apporpriate updating in the native dll.
        public const int DllVersionNumber = 304;
        public const int TempoInputLevel = 120;

        // Sample rates supported (fixed and indexed by SampleRate enumerated type
        public static readonly int[] SampleRateTable = new int[] { 8000, 16000, 32000, 48000 };
        #endregion
        #region Device Identification, Initialization, and Cleanup
        // Opaque device handle to files related to the current hardware device
        private IntPtr devHandle;

        public bool NotifyForOverdrive;
        /// <summary>
        /// Raised from ReceiveLineStatusEvent on a thread-pool thread, and from Timer_HangUp, with
        /// a channel number from 0 to 3.
        /// </summary>
        public event LineStatusEvent LandlineEventReceived;
        
        /// <summary>
        /// With two arguments C# prefers the overload that needs no defaulted parameter, so the
        /// call below runs the two-parameter Initialize rather than this method. The line-status
        /// wait is registered only after that succeeds, so a failed initialization leaves no
        /// callback pointing at the device.
        /// </summary>
        public InitializationStatus Initialize(string firmwareFilePath = null, string hardwareConfigurationFilePath = null, bool islandline = true)
        {
            InitializationStatus status = Initialize(firmwareFilePath, hardwareConfigurationFilePath);
            if (status != InitializationStatus.Success)
                return status;

            // The native line-event handle is wrapped so the thread pool can wait on it; it must
            // be obtained after initialization because it comes from the live devHandle.
            lineStatusEventHandle = new Win32WaitHandle(GetLineEventHandle(devHandle));
            // A timeout of -1 waits forever and executeOnlyOnce false re-arms the wait, so
            // ReceiveLineStatusEvent runs every time the native event is signaled until Close
            // unregisters it.
            lineStatusWaitReg = ThreadPool.RegisterWaitForSingleObject(lineStatusEventHandle,
                                ReceiveLineStatusEvent, null, -1, false);

            return status;
        }

        /// <summary>
        /// Returns the native result unchanged; the channel is passed through without range
        /// checking.
        /// </summary>
        public bool SetOffHook(int channel)
        {
            return SetOffHook(devHandle, channel);
        }

        public bool SetOnHook(int channel)
        {
            return SetOnHook(devHandle, channel);
        }

        /// <summary>
        /// Reads the native flag word once per signal and decodes three 4-bit groups by shifting
        /// each bit into bit 11: bits 11 to 8 mean Ringing for channels 3 to 0, bits 7 to 4 mean
        /// OffHook, and bits 3 to 0 mean Hangup. For example, flags 0x0120 raise Ringing on channel
        /// 0 (bit 8) and then OffHook on channel 1 (bit 5). Bits 12 to 15 are never tested. With no
        /// subscriber the flags are not read at all.
        /// </summary>
        private void ReceiveLineStatusEvent(Object state, bool timeout)
        {
            if (LandlineEventReceived != null)
            {
                ushort flags = GetLineFlags(devHandle);
                for (int channel = 3; channel >= 0; channel--)
                {
                    // We only have ASCII text messages from the DLL, so we don't handle
                    // the CallingName here, though it may come along as a BluetoothData event.
                    if ((flags & (1 << 11)) != 0)
                        LandlineEventReceived(channel, new Welsaro.Components.Messages.Enums.LandLineEventArgs(Welsaro.Components.Messages.Enums.LandLineStatusEventType.Ringing));
                    // The compound shift casts back to ushort, so bits pushed past bit 15 are
                    // dropped and cannot reappear in a later group.
                    flags <<= 1;
                }
                // After the first loop's four shifts the original bits 7 to 4 now sit at bits 11
                // to 8, so the same bit-11 test serves this group.
                for (int channel = 3; channel >= 0; channel--)
                {
                    if ((flags & (1 << 11)) != 0)
                        LandlineEventReceived(channel, new Welsaro.Components.Messages.Enums.LandLineEventArgs(Welsaro.Components.Messages.Enums.LandLineStatusEventType.OffHook));
                    flags <<= 1;
                }
                // After eight shifts the original bits 3 to 0 have reached bits 11 to 8; all
                // Ringing events are raised before any OffHook, and all OffHook before any Hangup.
                for (int channel = 3; channel >= 0; channel--)
                {
                    if ((flags & (1 << 11)) != 0)
                        LandlineEventReceived(channel, new Welsaro.Components.Messages.Enums.LandLineEventArgs(Welsaro.Components.Messages.Enums.LandLineStatusEventType.Hangup));
                    flags <<= 1;
                }
            }
        }

        /// <summary>
        /// U1 makes the marshaler read the native result as a one-byte boolean instead of the
        /// default four-byte Win32 BOOL.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SetOffHook(IntPtr handle, int channel);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SetOnHook(IntPtr handle, int channel);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetLineEventHandle(IntPtr handle);
        /// <summary>
        /// The flag word comes back as an unsigned 16-bit value and is decoded bit by bit in
        /// ReceiveLineStatusEvent.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U2)]
        private static extern ushort GetLineFlags(IntPtr handle);

        /// <summary>
        /// Kept so Close can unregister the line-status wait; both stay null when the landline
        /// Initialize overload was not used.
        /// </summary>
        Win32WaitHandle lineStatusEventHandle;
        RegisteredWaitHandle lineStatusWaitReg;
        private Timer timer;
        /// <summary>
        /// The timer state carries the channel as a boxed int, which must be unboxed as int. After
        /// raising a Hangup event for that channel, the shared timer field is disposed and cleared.
        /// </summary>
        private void Timer_HangUp(Object channel)
        {
            int realChannel = (int)channel;
            LandlineEventReceived(realChannel, new Welsaro.Components.Messages.Enums.LandLineEventArgs(Welsaro.Components.Messages.Enums.LandLineStatusEventType.Hangup));
            timer.Dispose();
            timer = null;
        }

        #endregion
        #region Bluetooth Methods

        // Bluetooth API native function imports
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SetBluetoothAddress(IntPtr handle, int channel, byte[] btAddress);
        /// <summary>
        /// The native side writes into the caller's array, so the array must already have room for
        /// the address; the public wrapper allocates six bytes.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ReadBluetoothAddress(IntPtr handle, int channel, byte[] btAddress);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetBluetoothWaitHandle(IntPtr handle, int channel);
        /// <summary>
        /// CharSet.Unicode marshals the device name and PIN as UTF-16 strings.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool BtOpen(IntPtr handle, int channel, byte[] btAddress, String btDeviceName, String pin, bool agMode, bool sspEnable);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool BTOpenTesting(IntPtr handle, int channel);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool BTClose(IntPtr handle, int channel);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void BTSetRxSampleBits(IntPtr handle, int channel, byte bits);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void BTSetTxSampleBits(IntPtr handle, int channel, byte bits);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void BTSetPlc(IntPtr handle, int channel, bool plc);
        /// <summary>
        /// Returns the payload length written into buff, or a negative value when no event is
        /// pending; ReceiveBluetoothEvent relies on the negative result to stop draining.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int BTGetEvent(IntPtr handle, int channel, out Int32 eventType, Byte[] buff, int size);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void BtSetScanMode(IntPtr handle, int channel, bool discoverable, bool connectable);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void BtSetPairAddress(IntPtr handle, int channel, Byte[] pairAddress, Byte[] linkKey);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void BtConnect(IntPtr handle, int channel, Byte[] btAddress);
        /// <summary>
        /// The command enum is marshaled as its underlying int, so BTCommandType values travel to
        /// the native side as they are.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void BtSendCommand(IntPtr handle, int channel, BTCommandType cmdType);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void BtSendCommandWithValue(IntPtr handle, int channel, BTCommandType cmdType, Int32 value);
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void BtSendCommandWithData(IntPtr handle, int channel, BTCommandType cmdType, Byte[] data, int size);
        /// <summary>
        /// The string parameter is marshaled as UTF-16, as used for dialing and raw HFP command
        /// strings.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern void BtSendCommandWithString(IntPtr handle, int channel, BTCommandType cmdType, String stringParam);

        /// <summary>
        /// Six slots, indexed by Bluetooth channel and independent of channelCount, so channels
        /// passed to BtOpen and BtClose must lie from 0 to 5 or the array access throws
        /// IndexOutOfRangeException.
        /// </summary>
        private Win32WaitHandle[] btWaitHandle = new Win32WaitHandle[6];
        private RegisteredWaitHandle[] btWaitReg = new RegisteredWaitHandle[6];

        public bool SetBluetoothAddress(int channel, byte[] btAddress)
        {
            return SetBluetoothAddress(devHandle, channel, btAddress);
        }

        /// <summary>
        /// Allocates the six-byte buffer the native call fills; the array is returned through the
        /// out parameter even when the read fails, in which case its contents are zeros.
        /// </summary>
        public bool ReadBluetoothAddress(int channel, out byte[] btAddress)
        {
            btAddress = new byte[6];
            return ReadBluetoothAddress(devHandle, channel, btAddress);
        }

        /// <summary>
        /// The event wait is created only after the native open succeeds, because the wait handle
        /// is fetched from the opened channel.
        /// </summary>
        public bool BtOpen(int channel, byte[] btAddress, string btDeviceName, string pin, bool agMode,bool sspEnable = true)
        {
            if (!BtOpen(devHandle, channel, btAddress, btDeviceName, pin, agMode, sspEnable))
                return false;
            BtCreateWaitHandle(channel);
            return true;
        }

        /// <summary>
        /// A call with exactly five arguments binds here rather than to the overload with the
        /// optional sspEnable, and both send sspEnable as true, so behavior is the same either way.
        /// </summary>
        public bool BtOpen(int channel, byte[] btAddress, string btDeviceName, string pin, bool agMode)
        {
            if (!BtOpen(devHandle, channel, btAddress, btDeviceName, pin, agMode,true))
                return false;
            BtCreateWaitHandle(channel);
            return true;
        }

        /// <summary>
        /// Opens the channel through the native testing entry point, which takes no address, name
        /// or PIN, then starts the same event wait as a normal open.
        /// </summary>
        public bool BtOpen(int channel)
        {
            if (!BTOpenTesting(devHandle, channel))
                return false;
            BtCreateWaitHandle(channel);
            return true;
        }

        /// <summary>
        /// The wait is unregistered before the native close so that ReceiveBluetoothEvent stops
        /// being scheduled for the channel first. A channel that was never opened has a null slot,
        /// so only the native close runs for it.
        /// </summary>
        public void BtClose(int channel)
        {
            if (btWaitReg[channel] != null)
            {
                btWaitReg[channel].Unregister(btWaitHandle[channel]);
                btWaitReg[channel] = null;
            }
            if (devHandle != IntPtr.Zero)
            {
                // Don't throw an exception if the device was closed
                BTClose(devHandle, channel);
            }
        }

        /// <summary>
        /// The channel and bit count go straight to the native receive-side setting; no range check
        /// is made here.
        /// </summary>
        public void BtSetInputSampleBits(int channel, byte bits)
        {
            BTSetRxSampleBits(devHandle, channel, bits);
        }

        public void BtSetOutputSampleBits(int channel, byte bits)
        {
            BTSetTxSampleBits(devHandle, channel, bits);
        }

        public void BtEnablePlc(int channel, bool enable)
        {
            BTSetPlc(devHandle, channel, enable);
        }

        /// <summary>
        /// The numeric values are sent unchanged as the native command code, so they must not be
        /// renumbered; they fall into a 0x00 to 0x0F block, a 0x1000 block and 0x2000.
        /// </summary>
        enum BTCommandType
        {
            TraceLevel = 0x00,
            SSPDebugMode = 0x01,
            HfpVersion = 0x02,
            ScanMode = 0x03,
            SetPairAddress = 0x04,
            Unpair = 0x05,
            SetScoPacketMask = 0x06,
            ConnectWithPair = 0x07,
            ConnectWithHfDevice = 0x08,
            Disconnect = 0x09,
            GetRSSI = 0x0A,
            GetLinkQuality = 0x0B,
            GetRemoteName = 0x0C,
            DisconnectAudio = 0x0D,
            StartInquiryScan = 0x0E,
            StopInquiryScan = 0x0F,
            GetSubscriberNumber = 0x1000,
            GetNetworkOperator = 0x1001,
            Answer = 0x1002,
            Hangup = 0x1003,
            Dial = 0x1004,
            ReDial = 0x1005,
            Dtmf = 0x1006,
            ConnectAudio = 0x1007,
            ReleaseAllAndReject = 0x1008,
            ReleaseAllAndAnswer = 0x1009,
            HoldAllAndAnswer = 0x100A,
            AddHeldCall = 0x100B,
            JoinAndExit = 0x100C,
            SendCmdString = 0x100D,
            SetHfpResponse = 0x100E,
            RfTest = 0x2000,
        }

        public void BtSetHfpVersion(int channel, BluetoothHfpVersion hfpVersion)
        {
            // Sends 1 for V1_5 and 0 for every other HFP version value.
            BtSendCommandWithValue(devHandle, channel, BTCommandType.HfpVersion, hfpVersion == BluetoothHfpVersion.V1_5 ? 1 : 0);
        }

        public void BtSetHfpResponseFilter(int channel, BluetoothResponseFilter filter)
        {
            BtSendCommandWithValue(devHandle, channel, BTCommandType.SetHfpResponse, (int)filter);
        }

        public void BtSetEventFilter(int channel, BluetoothEventFilter eventFilter)
        {
            // The event filter travels under the TraceLevel command code, as its integer value.
            BtSendCommandWithValue(devHandle, channel, BTCommandType.TraceLevel, (int)eventFilter);
        }

        public void BtAllowPacketSniff(int channel, bool allow)
        {
            BtSendCommandWithValue(devHandle, channel, BTCommandType.SSPDebugMode, allow ? 1 : 0);
        }

        public void BtSetScanMode(int channel, bool discoverable, bool connectable)
        {
            BtSetScanMode(devHandle, channel, discoverable, connectable);
        }

        public void BtSetPairAddress(int channel, byte[] pairAddress, byte[] linkKey)
        {
            BtSetPairAddress(devHandle, channel, pairAddress, linkKey);
        }

        public void BtUnpair(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.Unpair);
        }

        /// <summary>
        /// The 16-bit mask is widened to Int32 without changing its value.
        /// </summary>
        public void BtSetScoPacketMask(int channel, UInt16 mask)
        {
            BtSendCommandWithValue(devHandle, channel, BTCommandType.SetScoPacketMask, mask);
        }

        /// <summary>
        /// Converts timeLimit to a count of 1280-unit steps rounded up, clamps it to 1 through 48,
        /// clamps resultsLimit to 0 through 255, and packs them with timeLimit in bits 0 to 7 and
        /// resultsLimit in bits 8 to 15. For example, timeLimit 10000 gives (10000 + 1279) / 1280 =
        /// 8, and resultsLimit 20 gives 20 &lt;&lt; 8 = 0x1400, so the value sent is 0x1408.
        /// </summary>
        public void BtStartInquiryScan(int channel, int timeLimit, int resultsLimit)
        {
            // Adding 1279 before the integer division rounds up, so 1 gives 1 and 1281 gives 2;
            // zero or any negative input comes out at 0 or below and is raised to 1 next.
            timeLimit = (timeLimit + 1279) / 1280;
            if (timeLimit < 1)
                timeLimit = 1;
            else if (timeLimit > 48)
                timeLimit = 48;
            if (resultsLimit > 255)
                resultsLimit = 255;
            else if (resultsLimit < 0)
                resultsLimit = 0;
            // The clamps above keep each field within its own byte, so the OR cannot mix the two
            // values.
            BtSendCommandWithValue(devHandle, channel, BTCommandType.StartInquiryScan,
                (timeLimit | (resultsLimit << 8)));
        }

        public void BtStopInquiryScan(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.StopInquiryScan);
        }

        public void BtDisconnect(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.Disconnect);
        }

        public void BtConnectWithPair(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.ConnectWithPair);
        }

        public void BtConnect(int channel, byte[] btAddress)
        {
            BtConnect(devHandle, channel, btAddress);
        }

        public void BtGetRssi(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.GetRSSI);
        }

        public void BtGetLinkQuality(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.GetLinkQuality);
        }

        public void BtGetRemoteName(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.GetRemoteName);
        }

        public void BtGetSubscriberNumber(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.GetSubscriberNumber);
        }

        public void BtGetNetworkOperator(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.GetNetworkOperator);
        }

        public void BtAnswerCall(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.Answer);
        }

        public void BtReleaseCall(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.Hangup);
        }

        public void BtPlaceCall(int channel, string number)
        {
            // The number is sent as a UTF-16 string with the Dial command.
            BtSendCommandWithString(devHandle, channel, BTCommandType.Dial, number);
        }

        public void BtRedailLastCalledNumber(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.ReDial);
        }

        public void BtSendDtmfTone(int channel, char tone)
        {
            // The char widens to its UTF-16 code, so '5' is sent as 53 and '#' as 35.
            BtSendCommandWithValue(devHandle, channel, BTCommandType.Dtmf, tone);
        }

        public void BtConnectAudio(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.ConnectAudio);
        }

        public void BtDisconnectAudio(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.DisconnectAudio);
        }

        public void BtReleaseAndRejectCall(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.ReleaseAllAndReject);
        }

        public void BtReleaseAndAnswerCall(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.ReleaseAllAndAnswer);
        }

        public void BtHoldAndAnswerCall(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.HoldAllAndAnswer);
        }

        public void BtAddHeldCall(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.AddHeldCall);
        }

        public void BtJoinAndExit(int channel)
        {
            BtSendCommand(devHandle, channel, BTCommandType.JoinAndExit);
        }

        public void BtSendHfpCommandString(int channel, string commandString)
        {
            BtSendCommandWithString(devHandle, channel, BTCommandType.SendCmdString, commandString);
        }

        public void BtRfTest(int channel, byte[] data)
        {
            // The length is taken from the array, so a null data argument throws before the native
            // call.
            BtSendCommandWithData(devHandle, channel, BTCommandType.RfTest, data, data.Length);
        }

        /// <summary>
        /// Registers a repeating wait with no timeout whose state is the boxed channel number,
        /// which ReceiveBluetoothEvent unboxes to know which channel to read.
        /// </summary>
        private void BtCreateWaitHandle(int channel)
        {
            btWaitHandle[channel] = new Win32WaitHandle(GetBluetoothWaitHandle(devHandle, channel));
            // The registration is stored so BtClose and Close can unregister it.
            btWaitReg[channel] = ThreadPool.RegisterWaitForSingleObject(btWaitHandle[channel],
                ReceiveBluetoothEvent, channel, -1, false);
        }

        /// <summary>
        /// Runs each time the channel's native event is signaled and drains every pending event,
        /// stopping when BTGetEvent reports a negative size. Events are still read and discarded
        /// when no handler is subscribed, so the native queue empties either way. Each event's
        /// payload is decoded according to its type before the handler is called synchronously on
        /// this pool thread.
        /// </summary>
        private void ReceiveBluetoothEvent(Object state, bool timeout)
        {
            try
            {
                while (true)
                {
                    int channel = (int)state;
                    // A new buffer for each event, because some event arguments keep the buffer
                    // itself; reusing one array would let later events overwrite data a handler
                    // still holds.
                    Byte[] buff = new Byte[256];

                    Int32 eventType;
                    int size = BTGetEvent(devHandle, channel, out eventType, buff, buff.Length);
                    // Returning here ends this callback; the registration stays active and runs
                    // again on the next signal.
                    if (size < 0)
                        return;

                    if (BluetoothEventReceived != null)
                    {
                        // Any code the enum does not name falls to the default case and is
                        // skipped.
                        BluetoothEventTypes btEvent = (BluetoothEventTypes)eventType;
                        BluetoothEventArgs eventArgs;

                        switch (btEvent)
                        {
                            case BluetoothEventTypes.Information:
                            case BluetoothEventTypes.VpBtReady:
                            case BluetoothEventTypes.Disconnected:
                            case BluetoothEventTypes.Connecting:
                            case BluetoothEventTypes.ConnectionFailed:
                            case BluetoothEventTypes.ConnectTimeout:
                            case BluetoothEventTypes.InquiryStopped:
                            case BluetoothEventTypes.ScoConnectStarted:
                            case BluetoothEventTypes.ScoConnectSucceeded:
                            case BluetoothEventTypes.ScoConnectFailed:
                            case BluetoothEventTypes.CallInitiated:
                            case BluetoothEventTypes.AudioDisconnected:
                            case BluetoothEventTypes.Held:
                            case BluetoothEventTypes.Unused39:
                            case BluetoothEventTypes.Closed:
                            case BluetoothEventTypes.Connected:
                            case BluetoothEventTypes.AudioConnectFailed:
                                // These types carry no payload, so only the event type is passed
                                // on.
                                eventArgs = new BluetoothEventArgs(btEvent);
                                break;
                            case BluetoothEventTypes.Protocol:
                            case BluetoothEventTypes.Error:
                            case BluetoothEventTypes.AutoHangupTimerWarning:
                            case BluetoothEventTypes.AutoHangupTimerExpired:
                            case BluetoothEventTypes.HfpIncomingCall:
                            case BluetoothEventTypes.AudioConnecting:
                            case BluetoothEventTypes.AudioConnected:
                            case BluetoothEventTypes.RefusedPhonebookAccess:
                            case BluetoothEventTypes.HfpResponse:
                            case BluetoothEventTypes.HfpNetworkOperator:
                            case BluetoothEventTypes.Failure:
                            case BluetoothEventTypes.HfpSubscriberNumber:
                            case BluetoothEventTypes.RemoteNameNotification:
                                // The text is decoded as ASCII from size - 1 bytes, leaving out
                                // the last byte counted in size; a size of 6 yields five
                                // characters, and a size of 0 or 1 yields an empty string.
                                string str;
                                if (size > 1)
                                    str = Encoding.ASCII.GetString(buff, 0, size - 1);
                                else
                                    str = String.Empty;
                                eventArgs = new BluetoothEventArgs(btEvent, str);
                                break;
                            case BluetoothEventTypes.Paired:
                            case BluetoothEventTypes.HfpConnectionEstablished:
                            case BluetoothEventTypes.EventsChanged:
                            case BluetoothEventTypes.HfpUnparsed:
                            case BluetoothEventTypes.AudioConnectTimeout:
                            case BluetoothEventTypes.CallHeldChanged:
                            case BluetoothEventTypes.LinkKeyNotification:
                            case BluetoothEventTypes.HfpStatusIndicators:
                            case BluetoothEventTypes.SupportedFeaturesResponse:
                            case BluetoothEventTypes.AudioPathInfoResponse:
                                // The whole 256-byte buffer is handed on without the size, so the
                                // handler must know each type's payload length.
                                eventArgs = new BluetoothEventArgs(btEvent, buff);
                                break;
                            case BluetoothEventTypes.CallStatus:
                            case BluetoothEventTypes.ContactNameInfo:
                            case BluetoothEventTypes.VoiceRecognitionActivated:
                            case BluetoothEventTypes.InbandRingToneSetting:
                            case BluetoothEventTypes.CodecSelected:
                            case BluetoothEventTypes.RssiNotification:
                            case BluetoothEventTypes.LinkQualityNotification:
                            case BluetoothEventTypes.ScanModeSet:
                                // Only the first byte is used, giving a value from 0 to 255.
                                eventArgs = new BluetoothEventArgs(btEvent, (int)buff[0]);
                                break;
                            case BluetoothEventTypes.RemainingPhonebookSlots:
                            case BluetoothEventTypes.MaxContactNameSize:
                                // Reads the first two bytes as a signed 16-bit value in the host's
                                // byte order, then widens it to int.
                                eventArgs = new BluetoothEventArgs(btEvent, (int)BitConverter.ToInt16(buff, 0));
                                break;
                            case BluetoothEventTypes.InitializationComplete:
                                // buff[0] holds the name length L, the name occupies bytes 1 to L,
                                // nine more bytes follow at L + 1, and a 16-bit version sits at L
                                // + 10. For L = 4 the name is bytes 1 to 4, the nine bytes are 5
                                // to 13 and the version is bytes 14 and 15. An L above 244 puts
                                // the version past the 256-byte buffer and BitConverter throws.
                                int nameLength = buff[0] + 1;
                                if (nameLength > 1)
                                    str = Encoding.ASCII.GetString(buff, 1,buff[0]);
                                else
                                    str = String.Empty;
                                // The version offset is nameLength + 9, which equals L + 10, the
                                // first byte after the nine-byte block.
                                int version = BitConverter.ToInt16(buff, nameLength+9);
                                // Runs after the name has been decoded because it overwrites bytes
                                // 0 to 8, which held the length and name. Array.ConstrainedCopy
                                // handles the overlapping source and destination, so the nine
                                // bytes end up at the start of buff.
                                Array.ConstrainedCopy(buff, nameLength, buff, 0, 9);
                                eventArgs = new BluetoothEventArgs(BluetoothEventTypes.InitializationComplete, str, version, buff);
                                break;
                            default:
                                // continue moves to the next loop pass, which reads the next
                                // pending event rather than leaving the callback.
                                continue;
                        }
                        BluetoothEventReceived(channel, eventArgs);
                    }
                }
            }
            catch (Exception)
            {
                // The bare throw rethrows the same exception with its stack, so failures are not
                // swallowed here.
                throw;
            }
        }
        /// <summary>
        /// Raised on the pool thread that ran ReceiveBluetoothEvent, with the channel the wait was
        /// registered for.
        /// </summary>
        public event BluetoothEvent BluetoothEventReceived;

        #endregion
        #region General Methods
        /// <summary>
        /// Only stores the channel count and sizes the output wait arrays through the parameterless
        /// Initialize; no device is opened here.
        /// </summary>
        public NomadDevice(uint _channelcount)
        {
            this.channelCount = _channelcount;
          
            // With no arguments this binds to the protected parameterless Initialize, not the
            // overloads with optional parameters.
            this.Initialize();
        }

        public NomadDevice(uint _channelcount,DeviceType deviceType)
        {
            this.channelCount = _channelcount;
            
            this.Initialize();
            // Set after the arrays are sized; the device type selects the firmware, configuration
            // and FPGA file names below.
            this.NomaDeviceType = deviceType;
        }

        // Wait handle to signal when output buffer ready events occur
        Win32WaitHandle[] outputWaitHandle;
        /// <summary>
        /// Indexed by channel from 0 to channelCount - 1; a slot is null while its output wait is
        /// not registered.
        /// </summary>
        RegisteredWaitHandle[] outputWaitReg;
        protected uint channelCount;

        /// <summary>
        /// Initialized the Device
        /// </summary>
        protected void Initialize()
        {
            // The arrays take the size channelCount has at this moment and are not resized
            // afterwards.
            outputWaitHandle = new Win32WaitHandle[channelCount];
            outputWaitReg = new RegisteredWaitHandle[channelCount];
        }

        /// <summary>
        /// Changing the count after construction does not resize the output wait arrays, so a count
        /// larger than the original makes Initialize and Close index beyond them.
        /// </summary>
        public uint ChannelCount { get {return channelCount;} set{channelCount = value;}}

        /// <summary>
        /// Any device type other than the three listed yields an empty string; with the
        /// single-argument constructor the type is the enum's default until Open sets it.
        /// </summary>
        public string FirmwareFileName
        {
            get
            {
                string FileName = "";
                switch (NomaDeviceType)
                {
                    case DeviceType.Hydra:
                        FileName = "HydraFW.bin";
                        break;

                    case DeviceType.Kraken:
                        FileName = "KrakenFW.bin";
                        break;

                    case DeviceType.LandLine: 
                        FileName = "KrakenTIFW.bin";
                        break;
                }

                return FileName;
            }
        }

        /// <summary>
        /// Chosen by the same three device types, with an empty string for any other.
        /// </summary>
        public string SetupFirmwareFileName
        {
            get
            {
                string FileName = "";
                switch (NomaDeviceType)
                {
                    case DeviceType.Hydra:
                        FileName = "HydraConfig.bin";
                        break;

                    case DeviceType.Kraken:
                        FileName = "KrakenConfig.bin";
                        break;

                    case DeviceType.LandLine:
                        FileName = "KrakenTIConfig.bin";
                        break;
                }

                return FileName;
            }
        }

        /// <summary>
        /// Used by the two-parameter Initialize as the default hardware configuration file when the
        /// caller passes null.
        /// </summary>
        public string FpgaFileName
        {
            get
            {
                string FileName = "";
                switch (NomaDeviceType)
                {
                    case DeviceType.Hydra:
                        FileName = "HydraFpga.rbf";
                        break;

                    case DeviceType.Kraken:
                        FileName = "KrakenFpga.rbf";
                        break;

                    case DeviceType.LandLine:
                        FileName = "KrakenTIFpga.rbf";
                        break;
                }

                return FileName;
            }
        }

        /// <summary>
        /// The same name for every device type, unlike the firmware and FPGA names.
        /// </summary>
        public string ChirpFileName
        {
            get
            {
                return "Chirp.int16";
            }
        }

        public string DmuFilterFileName
        {
            get
            {
                return "DmuFilter.fc";
            }
        }
        /// <summary>
        /// Gets and Sets the Device Type
        /// </summary>
        public DeviceType NomaDeviceType { get; set; }

        /// <summary>
        /// Opens a device based on the Device Identifier provided
        /// </summary>
        /// <param name="deviceId">DeviceIdentifier for a physical device</param>
        /// <returns>Initialization status</returns>
        public InitializationStatus Open(DeviceIdentifier deviceId)
        {
            // Check dll version and return DLL version error if they don't match
            try
            {
                // Must equal DllVersionNumber exactly; a library built for any other version is
                // refused before a handle is opened.
                if (DllVersion() != DllVersionNumber)
                    return InitializationStatus.DllVersionError;
            }
            catch(System.Exception)
            {
                // A missing library or entry point throws on this first native call and is
                // reported as a version error too.
                return InitializationStatus.DllVersionError;
            }
            

            // Check the device type - we refuse to operate any hardware we don't handle
            switch (deviceId.DeviceType)
            {
                // Only these three types continue; each is echoed to the console.
                case DeviceType.Hydra:
                case DeviceType.Kraken:
                case DeviceType.LandLine:
                    Console.WriteLine("Device Type:" + deviceId.DeviceType.ToString());
                    break;
                default:
                    // Any other device type stops here without calling the native Open, so
                    // devHandle keeps its earlier value.
                    return InitializationStatus.UnsupportedDevice;
            }

            // Open the device and get a device handle
            devHandle = Open(deviceId.DevicePath, deviceId.DeviceType);
            // Recorded before the handle check, so the file-name properties follow the requested
            // type even when the open fails.
            NomaDeviceType = deviceId.DeviceType;

            //If the device handle is 0, we failed to open the device
            if (devHandle == IntPtr.Zero)
                return InitializationStatus.OpenError;

            // Success!
            return InitializationStatus.Success;
        }

        /// <summary>
        /// Closes the system
        /// </summary>
        public void Close()
        {
            // Every channel up to ChannelCount is closed for both output and Bluetooth, whether or
            // not it was opened, since both unregister steps skip null registrations.
            for (int channel = 0; channel < ChannelCount; channel++)
            {
                UnregisterOutputEvent(channel);
                BtClose(channel);
            }

            // Unregistered before the native close, so no line-status callback can start against a
            // closed handle.
            if (lineStatusWaitReg != null)
            {
                lineStatusWaitReg.Unregister(lineStatusEventHandle);
                lineStatusWaitReg = null;
            }

            // Zeroing the handle makes a second Close or a later Dispose skip the native close.
            if (devHandle != IntPtr.Zero)
            {
                Close(devHandle);
                devHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Initializes Hydra for use
        /// </summary>
        /// <param name="firmwareFilePath">associated firmware filepath</param>
        /// <param name="hardwareConfigurationFilePath">associated fpga/board setup filepath</param>
        /// <returns>Initialize status</returns>
        ///
        public InitializationStatus Initialize(string firmwareFilePath = null, string hardwareConfigurationFilePath = null)
        {
            // Only null is replaced by the type-based default; an empty string is passed to the
            // native call as it is.
            if (firmwareFilePath == null)
                firmwareFilePath = FirmwareFileName;
            // The default here is the FPGA image name, not SetupFirmwareFileName.
            if (hardwareConfigurationFilePath == null)
                hardwareConfigurationFilePath = FpgaFileName;

            // Initialize the hardware and software
            InitializationStatus initStatus = (InitializationStatus)Initialize(devHandle, firmwareFilePath, hardwareConfigurationFilePath);

            // If initialization failed, return the status provided by the Initialize function
            if (initStatus != InitializationStatus.Success)
                return initStatus;


            // Initialization was successful, create a wait event handle for each output channel
            for (int i = 0; i < channelCount; i++)
            {
                // Each channel's native output event is fetched from the initialized handle and
                // wrapped, then its repeating wait is registered; this needs the arrays sized by
                // the constructor and runs only after native initialization succeeds.
                outputWaitHandle[i] = new Win32WaitHandle(GetOutputWaitHandle(devHandle, i));
                RegisterOutputEvent(i);
            }

            // Return success
            return InitializationStatus.Success;
        }

        /// <summary>
        /// Loads the firmware
        /// </summary>
        /// <param name="firmwareFilePath">associted firmware file</param>
        /// <returns>Load firmware status</returns>
        public InitializationStatus LoadFirmware(string firmwareFilePath)
        {
            // The native int result is cast directly to InitializationStatus, so the native codes
            // must match the enum values.
            return (InitializationStatus)LoadFirmware(devHandle, firmwareFilePath);
        }

        /// <summary>
        /// The packed value holds the month in bits 16 to 23, the day in bits 8 to 15 and the year
        /// modulo 100 in bits 0 to 7.
        /// </summary>
        public bool ProgramDeviceIdentity(uint serialNumber, DateTime date)
        {
            // Date is packed as month, day and two-digit year
            uint packedDate = (uint)((date.Month << 16) + (date.Day << 8) + date.Year % 100);
            return ProgramDeviceIdentity(devHandle, serialNumber, packedDate);
        }

        public bool ReadDeviceIdentity(out uint serialNumber, out DateTime date)
        {
            // Set first so the out parameter has a value on every return path.
            date = DateTime.MinValue;
            uint packedDate;
            if (!ReadDeviceIdentity(devHandle, out serialNumber, out packedDate))
                return false;
            try
            {
                // Reverses the packing: the low byte plus 2000 is the year, bits 16 to 23 the
                // month, bits 8 to 15 the day, so only years 2000 to 2099 round-trip.
                date = new DateTime((int)(packedDate & 0xFF) + 2000, (int)((packedDate >> 16) & 0xFF), (int)((packedDate >> 8) & 0xFF), 0, 0, 0);
            }
            catch (SystemException)
            {
                // An invalid stored date leaves the minimum value
            }
            // The result reflects only the native read, so an undecodable stored date still
            // returns true.
            return true;
        }

        public bool ProgramUsbVidAndPid()
        {
            return ProgramUsbVidAndPid(devHandle);
        }

        public bool ClearUsbVidAndPid()
        {
            return ClearUsbVidAndPid(devHandle);
        }
        #endregion

        #region DLL Imports for Device Identification, Initialization, and Cleanup

        // Method to identify the version of the driver manager DLL. This value is updated anytime an 
        // incompatible API chage is made.
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int DllVersion();

        /// <summary>
        /// Device type is marshaled as its integer value; Open treats a zero pointer as failure.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern IntPtr Open(String devPath, DeviceType devType);


        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Close(IntPtr handle);

        // Imports for performing hardware device and driver initialization
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern Int32 Initialize(IntPtr handle, String frimwareFile, String fpgaFile);

        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern Int32 LoadFirmware(IntPtr handle, String frimwareFile);

        /// <summary>
        /// The date travels as the packed 32-bit value built by the public ProgramDeviceIdentity.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ProgramDeviceIdentity(IntPtr handle, UInt32 serialNumber, UInt32 date);

        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ReadDeviceIdentity(IntPtr handle, out UInt32 serialNumber, out UInt32 date);

        // Import for progamming unique USB vid/pid values
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ProgramUsbVidAndPid(IntPtr handle);

        // Import for clearing unique USB vid/pid values
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ClearUsbVidAndPid(IntPtr handle);

        // This imort selects between the sfeguard ad conversion interface (B506: wideband, B503: narrowband)
        // and the onboard bluetooth module for audio output
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SelectAudioStream(IntPtr handle, int channel, bool selectBt);
        #endregion

        #region DLL Imports for Device Status
        // Import for reading hardware status flags
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool GetStatus(IntPtr handle, out UInt16 status);
        #endregion

        #region Output Method Definitions
        //Output Related
        public event OutputChannelEvent OutputChannelEventReceived;

        /// <summary>
        /// Each pair maps to two zero-based channels: (0, 1), (2, 3) or (4, 5). Both channels are
        /// set even if the first fails, and the result is true only when both succeed; any other
        /// pair value leaves the device untouched and returns false.
        /// </summary>
        public bool SetSampleRate(SampleRate sampleRate, ChannelPair pair)
        {
            bool rateSet1 = false, rateSet2 = false;

            if (pair == ChannelPair.Channels1And2)
            {
                rateSet1 = SetSampleRate(0, sampleRate);
                rateSet2 = SetSampleRate(1, sampleRate);
            }
            else if (pair == ChannelPair.Channels3And4)
            {
                rateSet1 = SetSampleRate(2, sampleRate);
                rateSet2 = SetSampleRate(3, sampleRate);
            }
            else if (pair == ChannelPair.Channels5And6)
            {
                rateSet1 = SetSampleRate(4, sampleRate);
                rateSet2 = SetSampleRate(5, sampleRate);
            }

            return rateSet1 && rateSet2;
        }

        /// <summary>
        /// Sends the enum's integer value, the table index, not a rate in hertz;
        /// CreateRecordingFile, by contrast, converts through SampleRateTable.
        /// </summary>
        public bool SetSampleRate(int channel, SampleRate sampleRate)
        {
            return SetSampleRate(devHandle, channel, (int)sampleRate);
        }

        public bool GetStatus(out StatusFlags flags)
        {
            // Cleared first so a failed read returns false with no flags set.
            flags = StatusFlags.None;

            UInt16 val;
            if (!GetStatus(devHandle, out val))
                return false;

            // The 16-bit native word is cast straight to StatusFlags, so bit positions must match
            // the enum.
            flags = (StatusFlags)val;

            return true;
        }

        public bool SetPortPower(int channel, bool enable)
        {
            return SetPortPower(devHandle, channel, enable);
        }

        public bool PreLoadSourceFile(int channel, string filePath, int blockCount)
        {
            // Logged at debug level before the native call, whether or not the preload succeeds.
            LogTo.Debug("Channel " + channel + ", SourceFilePath:" + filePath);
            return PreLoadSourceFile(devHandle, channel, filePath, blockCount);
        }

        public void PreLoadSourceSamples(int channel, short[] samples, int blockCount)
        {
            // The size passed is in bytes: two per 16-bit sample, so 1000 samples give 2000, with
            // the 16-bit flag set.
            PreLoadSourceSamples(devHandle, channel, samples, samples.Length * 2, true, blockCount);
        }

        public void PreLoadSourceSamples(int channel, int[] samples, int blockCount)
        {
            // Four bytes per 32-bit sample, so 1000 samples give 4000, and the 16-bit flag is
            // false.
            PreLoadSourceSamples(devHandle, channel, samples, samples.Length * 4, false, blockCount);
        }

        public void StartOutput(int channel)
        {
            StartOutput(devHandle, channel);
        }

        public bool SelectAudioStream(int channel,bool selectBt)
        {
            return SelectAudioStream(devHandle, channel,selectBt);
        }

        public void StopAndFlushOutput(int channel)
        {
            StopAndFlushOutput(devHandle, channel);
        }

        public bool SetOutputLevel(int channel, byte level)
        {
            return SetOutputLevel(devHandle, channel, level);
        }

        public bool CreateRecordingFile(int channel, string filePath, SampleRate sampleRate, bool sampleBits16)
        {
            // The enum value indexes SampleRateTable, so it must be 0 to 3; for example, index 1
            // gives 16000. Any other value throws IndexOutOfRangeException before the native call.
            int actualSampleRate = SampleRateTable[(int)sampleRate];
            return CreateRecordingFile(devHandle, channel, filePath, actualSampleRate, sampleBits16);
        }

        public void StartRecording(int channel)
        {
            StartRecording(devHandle, channel);
        }

        public void StopRecording(int channel)
        {
            StopRecording(devHandle, channel);
        }

        public double GetWidebandRatio(int channel)
        {
            return GetWideBandRatio(devHandle, channel);
        }

        public bool SetInputLevel(int channel, byte level)
        {
            return SetInputLevel(devHandle, channel, level);
        }

        public bool SetLedColor(int channel, LEDColor color)
        {
            // A named color goes to the enum-based native call as its integer value; the uint
            // overload below uses a separate 24-bit entry point.
            return SetLedColor(devHandle, channel, (int)color);
        }

        public bool SetLedColor(int channel, uint color)
        {
            return SetLed24BitColor(devHandle, channel, color);
        }

        public bool SetPowerIndicatorColor(LEDColor color)
        {
            return SetPowerIndicatorColor(devHandle, (int)color);
        }

        public bool SetPowerIndicatorColor(uint color)
        {
            return SetPowerIndicator24BitColor(devHandle, color);
        }

        public bool EnableMicrophoneDetectMode(int channel, bool enable)
        {
            return EnableMicrophoneDetectMode(devHandle, channel, enable);
        }

        public bool SelectAnalogInterface(int channel, bool wideBand)
        {
            return SelectAnalogInterface(devHandle, channel, wideBand);
        }

        public DelayMeasurementResult MeasureLocalDelay(string chirpFile, string filterFile, int spacing,
            int measurementCount, double edgeThreshold, DelayMeasurementMethod method, int minimumDelay, int sourceChannel, int destinationChannel, ref byte cancel, string testFile = null)
        {
            DelayMeasurementResult result = new DelayMeasurementResult();
            // The array is sized by the caller's count and filled in place by the native call.
            result.Delays = new double[measurementCount];

            // Source and destination channels must both be analog or digital or the operation will fail
            if (((sourceChannel ^ destinationChannel) & 2) != 0)
            {
                // Channels are grouped by bit 1 of their number, so 0 with 1 passes while 1 with 2
                // fails, since 1 ^ 2 = 3 and 3 & 2 = 2. The check runs before any output event is
                // unregistered.
                result.Status = DelayMeasurementStatus.ParamError;
                return result;
            }
            // The source channel's output wait is removed so ReceiveOutputEvent does not run for
            // it while the native call drives that channel.
            UnregisterOutputEvent(sourceChannel);
            // The call blocks until the measurement ends; cancel is passed by reference, so the
            // native side reads the caller's byte, not a copy.
            result.Status = MeasureLocalDelay(devHandle, chirpFile, filterFile,
                spacing, edgeThreshold, method, measurementCount, minimumDelay, sourceChannel, destinationChannel,
                ref result.NoiseFloorDb, ref result.SignalDb, result.Delays, ref cancel, testFile);
            // Re-registered for any returned status, so the channel resumes reporting output
            // events after an error result too.
            RegisterOutputEvent(sourceChannel);
            return result;
        }

        public DelayMeasurementResult MeasureFarDelay(string chirpFile, string filterFile,
            int minimumDelay, int channel, ref byte cancel, DmuCallbackDelegate Started = null)
        {
            DelayMeasurementResult result = new DelayMeasurementResult();
            // Fixed at five slots regardless of how many the native call fills; unlike
            // MeasureLocalDelay, no output event is unregistered around this call.
            result.Delays = new double[5];
            result.Status = MeasureFarDelay(devHandle,
                chirpFile, filterFile, minimumDelay, channel, ref result.NoiseFloorDb,
                ref result.SignalDb, result.Delays, Started, ref cancel);
            return result;
        }

        public DelayMeasurementStatus StartDelayMeasurementSource(string chirpFile, int channel,
            ref byte cancel, DmuCallbackDelegate Started = null)
        {
            // Same pattern as MeasureLocalDelay: output notifications for the channel pause while
            // the native source runs and resume after it returns.
            UnregisterOutputEvent(channel);
            DelayMeasurementStatus measurementStatus =
                StartDelayMeasurementSource(devHandle, chirpFile, channel, Started, ref cancel);
            RegisterOutputEvent(channel);
            return measurementStatus;
        }

        public int GetDelayMeasurementChirpDuration(string chirpFile)
        {
            // A static native call that needs no device handle, so it can run before Open.
            return GetChirpDuration(chirpFile);
        }

        public bool SetTempoChannel(int channel)
        {
            return SetTempoChannel(devHandle, channel);
        }

        public int GetTempoTime()
        {
            return GetTempoTime(devHandle);
        }

        public bool SendDtmf(int channel, string dtmf)
        {
            return SendDtmf(devHandle, channel, dtmf);
        }

        public void Dispose()
        {
            // Only an open handle triggers Close, so disposing after Close, or without a
            // successful Open, does nothing.
            if (devHandle != IntPtr.Zero)
            {
                this.Close();
                devHandle = IntPtr.Zero;
            }
        }

        public TempoStatus GetTempoStatus(out int satelliteCount)
        {
            satelliteCount = 0;
            // The native call writes the satellite count into this byte by reference.
            Byte satCount = 0;
            var tempoStatus = (TempoStatus)GetTempoStatus(devHandle, ref satCount);
            // Checked on every call, so creating or deleting the marker file turns the trace on or
            // off while running.
            if (File.Exists(addTempoGpsLogs))
            {
                LogTo.Debug($"Tempo Status:{tempoStatus}, Satelite Count: {satCount}");
            }
            // Widened to int only after the native call and the optional log.
            satelliteCount = (int)satCount;
            return tempoStatus;
        }

        public bool GetTempoTimeOfDay(out int time)
        {
            time = 0;
            return GetTempoTimeOfDay(devHandle, ref time);
        }

        public bool GetTempoPosition(out double latitude, out double longitude)
        {
            latitude = 0.0;
            longitude = 0.0;
            int satCount;
            // Position is requested only when the status has the GpsFixValid bit set; otherwise
            // both coordinates stay 0.0 and the result is false.
            if ((GetTempoStatus(out satCount) & TempoStatus.GpsFixValid) == 0)
                return false;
            return GetTempoPosition(devHandle, ref latitude, ref longitude);
        }

        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool PreLoadSourceFile(IntPtr handle, int channel, String filePath, int blockCount);
        
        /// <summary>
        /// Two overloads bind to the same native entry point; the array is passed as a pointer to
        /// its first element, and the byte size and 16-bit flag tell the native side how to read
        /// it.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PreLoadSourceSamples(IntPtr handle, int channel, short[] buffer, int bufferSize, bool is16BitSamples, int blockCount);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PreLoadSourceSamples(IntPtr handle, int channel, int[] buffer, int bufferSize, bool is16BitSamples, int blockCount);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void StartOutput(IntPtr handle, int channel);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void StopAndFlushOutput(IntPtr handle, int channel);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetOutputWaitHandle(IntPtr handle, int channel);
        
        /// <summary>
        /// Read once per output-event signal and cast to OutputChannelEventType by
        /// ReceiveOutputEvent.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetOutputEventType(IntPtr handle, int channel);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SetOutputLevel(IntPtr handle, int channel, byte level);

        //Input related functions
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool CreateRecordingFile(IntPtr handle, int channel, String filePath, int sampleRate, bool sampleBits16);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void StartRecording(IntPtr handle, int channel);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void StopRecording(IntPtr handle, int channel);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double GetWideBandRatio(IntPtr handle, int channel);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SetInputLevel(IntPtr handle, int channel, byte level);

        //Other
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SetLedColor(IntPtr handle, int channel, int color);
        /// <summary>
        /// The delay array is filled in place, noise floor and signal level are written back by
        /// reference, and cancel is the caller's own byte.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern DelayMeasurementStatus MeasureLocalDelay(IntPtr handle, string chirpFile, string filterFile,
            int spacing, double edgeThreshold, DelayMeasurementMethod method, int measureMentCount, int minimumDelay,
            int srcChan, int dstChan, ref double noiseFloorDb, ref double signalDb, double[] delays, ref byte cancel, string testFile);

        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern DelayMeasurementStatus MeasureFarDelay(IntPtr handle, string chirpFile, string filterFile,
            int minimumDelay, int channel, ref double noiseFloorDb, ref double signalDb, double[] delays, DmuCallbackDelegate Started, ref byte cancel);

        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern DelayMeasurementStatus StartDelayMeasurementSource(IntPtr handle, string chirpFile,
            int channel, DmuCallbackDelegate Started, ref byte cancel);

        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int GetChirpDuration(string chirpFile);

        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetTempoTime(IntPtr handle);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SendDtmf(IntPtr handle, int channel, String dtmf);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SetSampleRate(IntPtr handle, int channel, int sampleRate);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool EnableMicrophoneDetectMode(IntPtr handle, int channel, bool enable);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SelectAnalogInterface(IntPtr handle, int channel, bool wideBand);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool SetTempoChannel(IntPtr handle, int channel);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SetPortPower(IntPtr handle, int channel, bool enable);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SetPowerIndicatorColor(IntPtr handle, int color);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SetPowerIndicator24BitColor(IntPtr handle, UInt32 color);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SetLed24BitColor(IntPtr handle, int channel, UInt32 color);
        
        /// <summary>
        /// The status is returned as one byte and cast to TempoStatus; the satellite count comes
        /// back through the ref byte.
        /// </summary>
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Byte GetTempoStatus(IntPtr handle, ref Byte satCount);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool GetTempoTimeOfDay(IntPtr handle, ref int time);
        
        [DllImport("NomadNativeAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool GetTempoPosition(IntPtr handle, ref double latitude, ref double longitude);
        
        // We use delegates to handle efficient registration and unregistration, since we don't want to
        // compare strings for all events dispatched through the event notification mechanism - especially
        // since there could be thousands of event notifications when outputting or recording data.
        // To make the notification implementation public we just declare an event of the delegate type

        // Wait handles to signal when buffer ready and recording level events occur
        // Methods to register for output device events. Registration for events must be done before attempting to output data.
        private void RegisterOutputEvent(int channel)
        {
            // Repeating wait with no timeout; the channel number is boxed as state so
            // ReceiveOutputEvent knows which channel fired. It needs the handle created in
            // Initialize for this channel.
            outputWaitReg[channel] = ThreadPool.RegisterWaitForSingleObject(outputWaitHandle[channel],
                                            ReceiveOutputEvent, channel, -1, false);
        }

        // Unregister for output events. Must be done to stop receiving output notification events.
        private void UnregisterOutputEvent(int channel)
        {
            // The null check lets this run for channels never registered or already unregistered,
            // which Close and the measurement methods rely on.
            if (outputWaitReg[channel] != null)
            {
                // Clearing the slot afterwards lets RegisterOutputEvent store a fresh registration
                // later.
                outputWaitReg[channel].Unregister(outputWaitHandle[channel]);
                outputWaitReg[channel] = null;
            }
        }

        private void ReceiveOutputEvent(object state, bool timeout)
        {
            // The native event type is read only when a handler is subscribed; otherwise the
            // signal passes without a native call.
            if (OutputChannelEventReceived != null)
            {
                int channel = (int)state;
                OutputChannelEventType outputEvent = (OutputChannelEventType)GetOutputEventType(devHandle, channel);
                // Raised on the pool thread that ran this callback, with the channel from the
                // registration state.
                OutputChannelEventReceived(channel, outputEvent);
            }
        }
        #endregion
    } // end class NomadDevice
}
