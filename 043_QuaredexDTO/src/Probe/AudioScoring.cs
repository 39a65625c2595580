namespace Quaredex.DTO.Probe
{
    /// <summary>
    /// Voice-quality scoring options; the nullable enums stay null when unset.
    /// </summary>
    public class AudioScoring
    {
        public bool Enabled { get; set; }

        public NomadDeviceType? DeviceType { get; set; }

        public InterfaceType? InterfaceType { get; set; }

        public BandSetting? BandSetting { get; set; }

        public SamplingRate? SamplingRate { get; set; }

        public ScoringMethod? ScoringMethod { get; set; }

        public int NumCycles { get; set; }

        public bool EnablePolqaSwbLevelAlignment { get; set; }
        
        /// <summary>
        /// Input and output volume also live in VolumeSettings; the two are separate fields.
        /// </summary>
        public bool EnableMosCorrection { get; set; }

        /// <summary>
        /// Identifies the input volume for the device.
        /// </summary>
        /// <example>50</example>     
        public int InputVolume { get; set; }

        /// <summary>
        /// Identifies the output volume for the device.
        /// </summary>
        /// <example>50</example>     
        public int OutputVolume { get; set; }
    }
}
