/*
 * A Bluetooth module as a call-control logical device, exposing firmware and hardware identity,
 * versions, device state and pairing status, with commands for pairing, naming, PIN, settings
 * requests, reconnect, disconnect and call transfer. Most of its readable properties have a
 * matching Changed event, AutoRedialNumber being the exception. ParseMessage and SendMessage carry
 * raw text in and out.
 */
using System;
using System.ComponentModel;
using Welsaro.Components.Messages;

namespace Welsaro.Components.TaskFramework.Devices
{
    public interface IBluetoothModule : ICallControlDevice, ILogicalDevice, INotifyPropertyChanged
    {
        /// <summary>
        /// The link runs both ways, since IBluetoothChannel.BluetoothModule points back at the
        /// module.
        /// </summary>
        IBluetoothChannel BTChannel { get; set; }

        BluetoothDeviceState BTDeviceState { get; }

        Version SWVersion { get; }
        Version HWVersion { get; }

        string PIN { get; }
        string BTADDR { get; }
        string FirmwareName { get; }
        string Article { get; }
        string FCC { get; }
        string QDID { get; }
        /// <summary>
        /// Typed as string, unlike the AudioInterface enum declared in this same namespace.
        /// </summary>
        string AudioInterface { get; }
        string AutoRedialNumber { get; set; }
        bool IsPairing { get; }

        /// <summary>
        /// Uses BluetoothModuleEventArgs, while the other change events here use GenericEventArgs.
        /// </summary>
        event EventHandler<BluetoothModuleEventArgs<BluetoothDeviceState>> BTDeviceStateChanged;
        event EventHandler<GenericEventArgs<Version>> SWVersionChanged;
        event EventHandler<GenericEventArgs<Version>> HWVersionChanged;
        event EventHandler<GenericEventArgs<string>> NameChanged;
        event EventHandler<GenericEventArgs<string>> PINChanged;
        event EventHandler<GenericEventArgs<string>> BTADDRChanged;
        event EventHandler<GenericEventArgs<string>> FirmwareNameChanged;
        event EventHandler<GenericEventArgs<string>> AudioInterfaceChanged;
        event EventHandler<GenericEventArgs<string>> ArticleChanged;
        event EventHandler<GenericEventArgs<string>> FCCChanged;
        event EventHandler<GenericEventArgs<string>> QDIDChanged;
        event EventHandler<GenericEventArgs<bool>> IsPairingChanged;

        void StartPairing();
        void StopPairing();

        void SetName(string name);

        void SetPIN(string pin);

        void RequestHFPState();

        void RequestSettings();

        void ParseMessage(string message);

        void SendMessage(string message);

        void ConnectToLastDevice();

        void Disconnect();

        void TransferCall();
    }
}
