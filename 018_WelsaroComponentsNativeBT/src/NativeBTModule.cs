/*
 * Wraps one local Bluetooth radio as a hands-free module that can scan for devices, open an RFCOMM
 * link to a remote device's hands-free service and exchange AT command text over it. Connect opens
 * the link and starts a background reader, then sends the setup commands. After that the reader
 * thread and callers of SendMessageToDevice share the same stream, one reading and the other
 * writing. Received text is cleaned and handed to ParseIncomingMessage, which only logs it.
 * Pairing state maps directly onto the radio's discoverable mode, and many identity values are
 * fixed constants.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Welsaro.Components.Messages;
using Welsaro.Components.MVVM;
using Welsaro.Components.TaskFramework.Devices;
using log4net;
using System.Net.Sockets;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using Welsaro.Components.Messages.HFP;
using System.Text.RegularExpressions;
using InTheHand.Net;

namespace Welsaro.Components.NativeBT
{
    public class NativeBTModule : ViewModelBase, IBluetoothModule
    {
        #region Private Fields
        private BluetoothDeviceState _btDeviceState;
        private BluetoothRadio _btRadio;
        private BluetoothClient _client;
        private CallControlDeviceState _ccDeviceState;
        protected ILog LogTo { get; private set; }
        /// <summary>
        /// Keeps the reader loop running; once it is false, the loop exits at its next check.
        /// </summary>
        private bool _runLoop = true;
        /// <summary>
        /// Set only by Connect; until then SendMessageToDevice drops every message.
        /// </summary>
        private NetworkStream _stream;
        /// <summary>
        /// Created once per instance, so the reader can be started only once and a second Connect
        /// on the same module would fail at Thread.Start.
        /// </summary>
        private Thread _connectionThread;

        public NativeBTModule(BluetoothRadio btRadio, uint physicalChannelIndex)
        {
            _btRadio = btRadio;
            RemoteDevice = new RemoteDevice();
            PhysicalChannelIndex = physicalChannelIndex;
            // Both index properties start from the same value passed in by the manager.
            PhysicalIndex = physicalChannelIndex;

            CCDeviceState = CallControlDeviceState.NOT_READY;
            BTDeviceState = BluetoothDeviceState.READY;
            // The thread is built here but started only in Connect, after the stream exists,
            // because the reader loop dereferences _stream.
            _connectionThread = new Thread(ConnectionThread);
            // As a background thread, the reader does not keep the process alive on shutdown.
            _connectionThread.IsBackground = true;
            // The logger name combines the type and index, for example
            // "Welsaro.Components.NativeBT.NativeBTModule 0", so each module logs separately.
            LogTo = LogManager.GetLogger(string.Format("{0} {1}", this.GetType(), physicalChannelIndex));

        }
        #endregion

        #region IBluetoothDevice
        public event EventHandler<BluetoothModuleEventArgs<BluetoothDeviceState>> BTDeviceStateChanged;
        public event EventHandler<GenericEventArgs<Version>> SWVersionChanged;
        public event EventHandler<GenericEventArgs<Version>> HWVersionChanged;
        public event EventHandler<GenericEventArgs<string>> NameChanged;
        public event EventHandler<GenericEventArgs<string>> PINChanged;
        public event EventHandler<GenericEventArgs<string>> BTADDRChanged;
        public event EventHandler<GenericEventArgs<string>> FirmwareNameChanged;
        public event EventHandler<GenericEventArgs<string>> AudioInterfaceChanged;
        public event EventHandler<GenericEventArgs<string>> ArticleChanged;
        public event EventHandler<GenericEventArgs<string>> FCCChanged;
        public event EventHandler<GenericEventArgs<string>> QDIDChanged;
        public event EventHandler<GenericEventArgs<bool>> IsPairingChanged;

        public IBluetoothChannel BTChannel { get; set; }

        public BluetoothDeviceState BTDeviceState
        {
            get { return _btDeviceState; }
            private set
            {
                _btDeviceState = value;
                // The event arguments are built only when a handler is attached, so setting the
                // state in the constructor does not touch BTChannel; once handlers exist,
                // BTChannel must be set before any state change.
                BTDeviceStateChanged?.Invoke(this, new BluetoothModuleEventArgs<BluetoothDeviceState>(BTChannel.ChannelIndex, _btDeviceState));
            }
        }

        public Version SWVersion { get; private set; }

        public Version HWVersion { get; private set; }

        public string PIN { get { return "0000"; } }

        /// <summary>
        /// Reports the local radio's own address, not that of the connected device.
        /// </summary>
        public string BTADDR { get { return _btRadio.LocalAddress.ToString(); } }

        public string FirmwareName { get { return _btRadio.Manufacturer.ToString(); } }

        public string Article { get { return string.Empty; } }

        public string FCC  { get { return string.Empty; }  }

        public string QDID  { get { return string.Empty; }  }

        public string AudioInterface  { get { return string.Empty; }  }

        public string AutoRedialNumber { get; set; }

        /// <summary>
        /// Pairing is treated as equivalent to the radio being discoverable.
        /// </summary>
        public bool IsPairing { get { return _btRadio.Mode == RadioMode.Discoverable; } }

        public void StartPairing()
        {
            if (IsPairing)
                return;

            _btRadio.Mode = RadioMode.Discoverable;
        }
        public void StopPairing()
        {
            if (!IsPairing)
                return;

            // Leaving pairing drops the radio back to connectable, which ends discovery.
            _btRadio.Mode = RadioMode.Connectable;
        }
        public void SetName(string name)
        {
        }
        public void SetPIN(string pin)
        {
        }
        public void RequestHFPState()
        {
        }
        public void RequestSettings()
        {
        }
        public void ParseMessage(string message)
        {
        }

        public void SendMessage(string message)
        {
        }

        public void ConnectToLastDevice()
        {
        }
        public void Disconnect()
        {
        }
        public void TransferCall()
        {
        }


        #endregion

        #region ICallControlDevice
        public event EventHandler<EventArgs> Ring;
        public event EventHandler<EventArgs> FatalDeviceError;
        public event EventHandler<GenericEventArgs<CallControlDeviceState>> CCDeviceStateChanged;
        public event EventHandler<GenericEventArgs<bool>> IsPowerOnChanged;
        public event EventHandler<GenericEventArgs<string>> CallerIDChanged;
        public event EventHandler<GenericEventArgs<HfpDialStatusMessage>> DialStatusMessageReceived;

        public CallControlDeviceState CCDeviceState
        {
            get { return _ccDeviceState; }
            private set
            {
                // Repeated assignments of the same state raise no event.
                if (_ccDeviceState == value)
                    return;

                _ccDeviceState = value;
                CCDeviceStateChanged?.Invoke(this, new GenericEventArgs<CallControlDeviceState>(_ccDeviceState));
            }
        }

        public RemoteDevice RemoteDevice { get; private set; }

        public string Name { get { return _btRadio.Name; } }

        public bool CanDial { get { return true; } }

        public string CallerID { get { return string.Empty; } }

        public bool IsDeviceReconnectEnabled { get; set; }

        public bool IsAutoRedialEnabled { get; set; }

        public bool IsAutoAnswerEnabled { get; set; }

        public uint DeviceReconnectAttempts { get; set; }
        public uint DeviceReconnectWaitTimeSeconds { get; set; }
        public uint AutoRedialWaitTimeSeconds { get; set; }

        public bool IsPowerOn { get { return true; } }

        public uint PhysicalIndex { get; private set; }

        public void PowerOn()
        {
        }

        public void PowerOff()
        {
        }

        public void Reset()
        {
        }

        public void Hangup()
        {
        }

        public void Redial()
        {
        }

        public void Initialize()
        {
        }

        public void AnswerIncomingCall()
        {
        }

        public void RejectIncomingCall()
        {
        }

        public void Dial(string numberToDial)
        {
            // Carriage returns, line feeds and semicolons would end the AT command early or start
            // another one, so they are stripped: "123;\r" becomes "ATD123;". A null number
            // produces "ATD;".
            var sanitizedNumber = Regex.Replace(numberToDial ?? string.Empty, "[\\r\\n;]", string.Empty);
            SendMessageToDevice(string.Format("ATD{0};", sanitizedNumber));
        }
        #endregion

        #region ILogicalDevice

        public event EventHandler<MessageEventArgs> MessageToDevice;

        public event EventHandler<MessageEventArgs> MessageFromDevice;

        public uint PhysicalChannelIndex { get; set; }

        public IPhysicalDevice PhysicalDevice { get; set; }

        #endregion

        #region NewMethods

        /// <summary>
        /// Uses a fresh client per call and blocks until the inquiry finishes; it does not need an
        /// open connection.
        /// </summary>
        public List<DiscoveredDevice> DiscoverDevices()
        {
            var discoveredDevices = new List<DiscoveredDevice>();
            var client = new BluetoothClient();
            var devices = client.DiscoverDevicesInRange();
            foreach (var device in devices)
            {
                discoveredDevices.Add(new DiscoveredDevice { Address = device.DeviceAddress.ToString(), Name = device.DeviceName });
            }
            return discoveredDevices;
        }

        public void Connect(string address)
        {
            LogTo.InfoFormat("Connecting to {0}", address);
            // Parse throws on a malformed address before any connection attempt; the endpoint
            // targets the remote hands-free service.
            var endPoint = new InTheHand.Net.BluetoothEndPoint(BluetoothAddress.Parse(address), BluetoothService.Handsfree);
            _client = new BluetoothClient();
            _client.Connect(endPoint);
            _stream = _client.GetStream();
            // The reader must start only after _stream is assigned.
            _connectionThread.Start();
            LogTo.InfoFormat("Connected to {0}", address);
            // Per the hands-free AT command set, these query the indicator list, then the current
            // indicator values, then enable unsolicited indicator event reporting.
            SendMessageToDevice("AT+CIND=?");
            SendMessageToDevice("AT+CIND?");
            SendMessageToDevice("AT+CMER=3,0,0,1");
        }

        private void ConnectionThread()
        {
            while (_runLoop)
            {
                try
                {
                    // Polls every 500 ms rather than blocking in a read, so it rechecks _runLoop
                    // regularly.
                    if (!_stream.DataAvailable)
                    {
                        Thread.Sleep(500);
                        continue;
                    }
                    LogTo.InfoFormat("Data available");
                    var dataToRecieve = new List<byte>();
                    // Reads byte by byte until the stream reports no more buffered data, so one
                    // batch may hold several replies or only part of one.
                    while (_stream.DataAvailable)
                        dataToRecieve.Add((byte)_stream.ReadByte());
                    var dataString = Encoding.ASCII.GetString(dataToRecieve.ToArray());
                    // Line breaks are removed, so replies in one batch are concatenated: "+CIEV:
                    // 1,1\r\n+CIEV: 2,0\r\n" becomes "+CIEV: 1,1+CIEV: 2,0".
                    dataString = Regex.Replace(dataString, "\\r\\n", string.Empty);
                    dataString = Regex.Replace(dataString, "\\r", string.Empty);
                    // Removes every "OK" anywhere in the text, so a bare acknowledgement becomes
                    // empty and is skipped.
                    dataString = Regex.Replace(dataString, "OK", string.Empty);
                    if (string.IsNullOrEmpty(dataString))
                        continue;
                    LogTo.InfoFormat("RX: {0}", dataString);
                    ParseIncomingMessage(dataString);
                }
                catch (Exception ex)
                {
                    LogTo.Error("ConnectionThread", ex);
                    // Any read or parse exception is logged and ends the loop for good; nothing
                    // restarts the thread.
                    break;
                }
            }
            LogTo.InfoFormat("Exiting connection loop");

        }

        private void ParseIncomingMessage(string message)
        {
            LogTo.InfoFormat("ParseMessage: {0}", message);
        }

        private void SendMessageToDevice(string message)
        {
            if (_stream == null)
                return;
            // Each command is ASCII-encoded and terminated by a carriage return, as AT commands
            // expect.
            var outBytes = Encoding.ASCII.GetBytes(message + "\r");
            _stream.Write(outBytes, 0, outBytes.Length);
            LogTo.InfoFormat("TX: {0}", message);
        }
        #endregion
    }
}
