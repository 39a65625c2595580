/*
 * Nomad probe settings that extend ProbeConfiguration with GPS logging and a GPS device, a time
 * sync source with optional auto refresh, and Bluetooth auto-stop with an error threshold. The
 * KnownType attributes list the test types that DataContractSerializer may meet among
 * DeviceConfigurations.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Quaredex.DTO.Probe {
    [KnownType(typeof(CallingTest))]
    [KnownType(typeof(RemoteCallingTestVQ))]
    [KnownType(typeof(RemoteReceivingTestVQ))]
    [KnownType(typeof(RemoteCallingTestCP))]
    [KnownType(typeof(RemoteReceivingTestCP))]
    [KnownType(typeof(PttTest))]
    [KnownType(typeof(VoiceDelayCallingTest))]
    [KnownType(typeof(VoiceDelayReceivingTest))]
    [KnownType(typeof(DatumTest))]
    [KnownType(typeof(NomadProbeConfiguration))]
    public class NomadProbeConfiguration : ProbeConfiguration
    {
        /// <summary>
        /// Turns GPS logging off, which is also the default value of a bool.
        /// </summary>
        public NomadProbeConfiguration() {

            EnableGpsLogging = false;
        } 
       
        public bool EnableGpsLogging { get; set; }

        private NomadGpsDevice _gpsDevice;
        public NomadGpsDevice GpsDevice
        {
            get { return _gpsDevice; }
            set { _gpsDevice = value; }
        }

        private NomadTimeSyncSource _timeSyncSource;
        public NomadTimeSyncSource TimeSyncSource
        {
            get { return _timeSyncSource; }
            set { _timeSyncSource = value; }
        }

        public bool EnableTimeSyncAutoRefresh { get; set; }

        /// <summary>
        /// Starts at 900 seconds, which is 15 minutes, unless set. The setter stores any int as
        /// given, including zero or a negative value.
        /// </summary>
        private int _timeSyncAutoRefreshPeriodSeconds = 900;
        public int TimeSyncAutoRefreshPeriodSeconds
        {
            get { return _timeSyncAutoRefreshPeriodSeconds; }
            set { _timeSyncAutoRefreshPeriodSeconds = value; }
        }
        
        public bool EnableBtAutoStop { get; set; }
                 
        public int BtAutoStopErrorThreshold { get; set; } 
    }
}
