/*
 * How a device is connected: a connection type, plus nullable audio cable band, Bluetooth version,
 * BluetoothScoVersions and tethered COM port settings, each null when unset, and free-text
 * comments.
 */
using System;

namespace Quaredex.DTO.Probe
{
    public class DeviceConnection
    {
        public NomadDeviceConnectionType Type { get; set; }

        public BandSetting? AudioCableBand { get; set; }

        public BluetoothVersion? BluetoothVersion { get; set; }

        public int? BluetoothScoVersions { get; set; }

        public int? TetheredComPort { get; set; }

        public string Comments { get; set; }
    }
}
