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
        NomadAudioCS
    }
}
