using System;
using System.ComponentModel;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.HFP;

namespace Welsaro.Components.TaskFramework.Devices
{
    /// <summary>
    /// Interface for a logical device capable of placing and answering calls (i.e. Bluetooth or LandLine modules)
    /// </summary>
    public interface ICallControlDevice : ILogicalDevice, INotifyPropertyChanged
    {
        /// <summary>
        /// CCDeviceStateChanged carries the new CallControlDeviceState, so handlers need not read
        /// this property back.
        /// </summary>
        CallControlDeviceState CCDeviceState { get; }

        RemoteDevice RemoteDevice { get; }

        /// <summary>
        /// Read-only here; IBluetoothModule changes it through SetName and reports it with
        /// NameChanged.
        /// </summary>
        string Name { get; }

        bool CanDial { get; }
        /// <summary>
        /// Read-only; updates arrive through CallerIDChanged with the new string.
        /// </summary>
        string CallerID { get; }

        /// <summary>
        /// Indicates whether or not the module will attempt to reconnect when power is reapplied.
        /// </summary>
        bool IsDeviceReconnectEnabled { get; set; }

        /// <summary>
        /// If enabled, indicates whether or not the module will re-dial the current pre-loaded telephone number if the call ends.
        /// </summary>
        bool IsAutoRedialEnabled { get; set; }

        /// <summary>
        /// Indicates whether or not the module will automatically answer an incoming call.
        /// </summary>
        bool IsAutoAnswerEnabled { get; set; }

        /// <summary>
        /// If IsDeviceReconnectEnabled is set true, this value specifies the # of attempts to reconnect when power is reapplied to the module after a disconnect.
        /// </summary>
        uint DeviceReconnectAttempts { get; set; }

        /// <summary>
        /// If IsDeviceReconnectedEnabled is set true, this value specifies the # of seconds to wait between reconnect attempts.
        /// </summary>
        uint DeviceReconnectWaitTimeSeconds { get; set; }

        /// <summary>
        /// If IsAutoRedialEnabled is set on, this value specifies the # of seconds to wait between dialing attempts.
        /// </summary>
        uint AutoRedialWaitTimeSeconds { get; set; }

        /// <summary>
        /// Read-only; PowerOn and PowerOff are the calls that act on power, and IsPowerOnChanged
        /// reports the new value.
        /// </summary>
        bool IsPowerOn { get; }

        /// <summary>
        /// The physical index, relative to the physical device.
        /// </summary>
        uint PhysicalIndex { get; }

        /// <summary>
        /// Event raised by the device if it detects that it is actively ringing.
        /// </summary>
        event EventHandler<EventArgs> Ring;
        /// <summary>
        /// Uses plain EventArgs, so handlers learn only that a fatal error happened, not its cause.
        /// </summary>
        event EventHandler<EventArgs> FatalDeviceError;
        event EventHandler<GenericEventArgs<CallControlDeviceState>> CCDeviceStateChanged;
        event EventHandler<GenericEventArgs<bool>> IsPowerOnChanged;
        event EventHandler<GenericEventArgs<string>> CallerIDChanged;

        /// <summary>
        /// Event raised by the device if it detects RING event from the phone module.
        /// </summary>
        event EventHandler<GenericEventArgs<HfpDialStatusMessage>> DialStatusMessageReceived;

        /// <summary>
        /// PowerOn, PowerOff and Reset take no arguments and return nothing, so their outcome shows
        /// only through IsPowerOnChanged and CCDeviceStateChanged.
        /// </summary>
        void PowerOn();
        void PowerOff();
        void Reset();

        /// <summary>
        /// With IsAutoRedialEnabled set, a call that ends may be re-dialled after
        /// AutoRedialWaitTimeSeconds, so hanging up does not by itself stop further calls.
        /// </summary>
        void Hangup();

        /// <summary>
        /// Attempts to re-dial the current pre-loaded phone number.
        /// </summary>
        void Redial();

        /// <summary>
        /// Initialization for the specific device
        /// </summary>
        void Initialize();

        /// <summary>
        /// Answers an incoming call, which, once answered, will transition the system 
        /// into a "connected" state(determined by channelMetaData.CurrentLinkState).
        /// </summary>
        void AnswerIncomingCall();

        /// <summary>
        /// Rejects an incoming call, which will return the system to a "disconnected" state
        /// (determined by channelMetaData.CurrentLinkState).
        /// </summary>
        void RejectIncomingCall();

        /// <summary>
        /// Places a phone call using the specified phone number.
        /// </summary>
        void Dial(string numberToDial);
    }
}
