/*
 * Dial-side voice delay settings, with Direction always reading Dial on this type. It holds an
 * optional device to dial, channel alternation, samples per cycle and their spacing, the cycle
 * count, the measurement method and the DelaySubstractConstant value. It also holds side-tone
 * rejection and duration, audio priming and a port name.
 */
using System;

namespace Quaredex.DTO.Probe
{
    public class NomadVoiceDelayDial : NomadNetworkAccess
    {
        public new NetworkAccessDirection Direction { get { return NetworkAccessDirection.Dial; } }

        public Guid? DeviceToDial { get; set; }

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
