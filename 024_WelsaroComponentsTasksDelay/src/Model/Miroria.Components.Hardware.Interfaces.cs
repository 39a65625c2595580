namespace Welsaro.Components.Tasks.Delay.Model
{
    enum MuseDeviceType
    {
        /// <summary>
        /// An Unknown device. An unknown device may be one that is not supported,
        /// or it may be that the device type detection failed. 
        /// </summary>
        None,

        /// <summary>
        /// A Muse Classic.
        /// </summary>
        MuseClassic,

        /// <summary>
        /// A Muse Mini.
        /// </summary>
        MuseMini,

        /// <summary>
        /// A Muse TI.
        /// </summary>
        MuseTI,

        /// <summary>
        /// An Muse BT.
        /// </summary>
        MuseBT,

        /// <summary>
        /// The Welsaro ME, based on a Muse BT
        /// </summary>
        WelsaroME,

        /// <summary>
        /// The Nomad.
        /// </summary>
        Nomad,

        /// <summary>
        /// The number of types of known devices
        /// </summary>
        KnownTypes = Nomad,
    };

    /// <summary>
    /// Numeric values are fixed explicitly, so the order of members must not be changed.
    /// </summary>
    enum DelayMeasurementStatus
    {
        Incomplete = 0,
        Success = 1,
        LowSignal = 2,
        HighSignal = 3,
        BadSignal = 4,
        MuseIOError = 5,
        SysError = 6,
        FileNotFound = 7,
        FileReadError = 8,
        Canceled = 9
    }
}
