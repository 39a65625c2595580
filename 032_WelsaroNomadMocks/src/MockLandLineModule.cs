/*
 * A do-nothing ILandLineModule for the mocks. It carries the same call-control, pairing and
 * identity members as the Bluetooth module mocks, plus land-line specifics: an LLChannel
 * reference, an LLDeviceState value and an LLDeviceStateChanged event. Every method body is empty,
 * so calls neither change state nor notify listeners. RemoteDevice is the only member filled in by
 * the constructor; everything else keeps its default or whatever a caller assigns through a public
 * setter.
 */
using System;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.HFP;
using Welsaro.Components.MVVM;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Nomad.Mocks
{
    internal class MockLandLineModule : ViewModelBase, ILandLineModule
    {
        public MockLandLineModule ()
        {
            // The constructor sets only RemoteDevice, leaving PhysicalDevice, BTChannel and
            // LLChannel null until a caller sets them.
            RemoteDevice = new RemoteDevice ();
        }

        public uint PhysicalChannelIndex { get; set; }

        public IPhysicalDevice PhysicalDevice { get; set; }
        
        public event EventHandler<MessageEventArgs> MessageToDevice;

        public event EventHandler<MessageEventArgs> MessageFromDevice;

        /// <summary>
        /// Power calls leave IsPowerOn at false and raise no IsPowerOnChanged.
        /// </summary>
        public void PowerOn ()
        {
            
        }

        public void PowerOff ()
        {
            
        }

        public void Reset ()
        {
            
        }

        public void Hangup ()
        {
            
        }

        public void Redial ()
        {
            
        }

        public void Initialize ()
        {
            
        }

        /// <summary>
        /// Answering or rejecting a call does not move CCDeviceState off its default.
        /// </summary>
        public void AnswerIncomingCall ()
        {
            
        }

        public void RejectIncomingCall ()
        {
            
        }

        /// <summary>
        /// Dialing stores nothing, so CanDial stays false and CallerID stays null.
        /// </summary>
        public void Dial (string numberToDial)
        {
            
        }

        public CallControlDeviceState CCDeviceState { get; private set; }

        public RemoteDevice RemoteDevice { get; private set; }

        public string Name { get; private set; }

        public bool CanDial { get; private set; }

        public string CallerID { get; private set; }

        public bool IsDeviceReconnectEnabled { get; set; }

        public bool IsAutoRedialEnabled { get; set; }

        public bool IsAutoAnswerEnabled { get; set; }

        /// <summary>
        /// Reconnect attempt counts and wait times are stored as given, zero by default, with no
        /// range check.
        /// </summary>
        public uint DeviceReconnectAttempts { get; set; }

        public uint DeviceReconnectWaitTimeSeconds { get; set; }

        public uint AutoRedialWaitTimeSeconds { get; set; }

        public bool IsPowerOn { get; private set; }

        public uint PhysicalIndex { get; private set; }

        public event EventHandler<EventArgs> Ring;

        public event EventHandler<EventArgs> FatalDeviceError;

        public event EventHandler<GenericEventArgs<CallControlDeviceState>> CCDeviceStateChanged;

        public event EventHandler<GenericEventArgs<bool>> IsPowerOnChanged;

        public event EventHandler<GenericEventArgs<string>> CallerIDChanged;

        public event EventHandler<GenericEventArgs<HfpDialStatusMessage>> DialStatusMessageReceived;

        public void StartPairing ()
        {
            
        }

        public void StopPairing ()
        {
            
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

        /// <summary>
        /// Incoming and outgoing message strings are dropped, so MessageFromDevice and
        /// MessageToDevice stay silent.
        /// </summary>
        public void ParseMessage (string message)
        {
            
        }

        public void SendMessage (string message)
        {
            
        }

        public void ConnectToLastDevice ()
        {
            
        }

        public void Disconnect ()
        {
            
        }

        public void TransferCall ()
        {
            
        }

        /// <summary>
        /// Even in this land-line mock a Bluetooth channel slot exists. Like LLChannel below, it is
        /// plain caller-set storage.
        /// </summary>
        public IBluetoothChannel BTChannel { get; set; }

        /// <summary>
        /// No BTDeviceStateChanged event is declared here, and BTDeviceState keeps the enum default
        /// because nothing assigns it.
        /// </summary>
        public BluetoothDeviceState BTDeviceState { get; private set; }

        /// <summary>
        /// SWVersion, HWVersion and the identity strings that follow all read null, because their
        /// setters are private and nothing in the class assigns them.
        /// </summary>
        public Version SWVersion
        {
            get; private set;
        }

        public Version HWVersion { get; private set; }

        public string PIN { get; private set; }

        public string BTADDR { get; private set; }

        public string FirmwareName { get; private set; }

        public string Article { get; private set; }

        public string FCC { get; private set; }

        public string QDID { get; private set; }

        public string AudioInterface { get; private set; }

        public string AutoRedialNumber { get; set; }

        public bool IsPairing { get; private set; }

        public ILandLineChannel LLChannel { get; set; }
        /// <summary>
        /// Unlike BTDeviceState, LLDeviceState has a public setter, but assigning it does not raise
        /// LLDeviceStateChanged.
        /// </summary>
        public LandLineDeviceState LLDeviceState { get; set; }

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
        public event EventHandler<LandLineModuleEventArgs<LandLineDeviceState>> LLDeviceStateChanged;
    }
}
