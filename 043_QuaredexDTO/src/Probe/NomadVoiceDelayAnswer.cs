/*
 * Answer-side voice delay settings, with Direction always reading Answer on this type. The members
 * match NomadVoiceDelayDial except that DeviceToAnswer takes the place of DeviceToDial. They cover
 * sampling per cycle, the cycle count, the measurement method, a delay constant, side-tone
 * handling, audio priming and a port.
 */
using System;

namespace Quaredex.DTO.Probe
{
    public class NomadVoiceDelayAnswer : NomadNetworkAccess
    {
        public new NetworkAccessDirection Direction { get { return NetworkAccessDirection.Answer; } }

        public Guid? DeviceToAnswer { get; set; }
        public bool AlternateChannels { get; set; }

        public int SamplesPerCycle { get; set; }

        public int SampleSpacing { get; set; }

        public int Cycles { get; set; }

        public MeasurementMethod MeasurementMethod { get; set; }

        public int DelaySubstractConstant { get; set; }

        public bool SideToneRejection { get; set; }

        public int SideToneDuration { get; set; }

        public bool AudioPriming { get; set; }

        public string Port { get; set; }

    }
}
