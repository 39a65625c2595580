namespace Welsaro.Components.TaskFramework.Devices
{
    /// <summary>
    /// The audio interface used for external channels.  
    /// These are not necessarily available on all products.
    /// </summary>
    public enum AudioInterface
    {
        /// <summary>
        /// A standard analog audio interface.
        /// </summary>
        Analog,
        /// <summary>
        /// The audio is routed via bluetooth, 
        /// using the narrowband codec.
        /// </summary>
        Bluetooth,
        /// <summary>
        /// The audio is routed via the telephony codec.
        /// </summary>
        Telephony,
        /// <summary>
        /// The audio is routed via the wideband codec.
        /// </summary>
        Wideband,
        /// <summary>
        /// The audio is routed via the HD codec.
        /// </summary>
        HighDefinition,
        /// <summary>
        /// The audio is routed via the Wideband codec over Bluetooth
        /// </summary>
        BluetoothWideband,
        /// <summary>
        /// The audio is routed via the digital (PCM) interface.
        /// </summary>
        Digital,
        /// <summary>
        /// The audio is routed via the landline interface.
        /// </summary>
        LandLine,
        NomadAudioCS,
        /// <summary>
        /// A Bluetooth device attached locally, its audio on the analog levels.
        /// </summary>
        LocalExternalBluetoothDevice,
        /// <summary>
        /// The audio comes in on the line input.
        /// </summary>
        LineIn,
        /// <summary>
        /// The audio goes out on the line output.
        /// </summary>
        LineOut,
        /// <summary>
        /// The audio is routed via an external Bluetooth device.
        /// </summary>
        ExternalBluetooth
    }
}
