/*
 * Dial-side network access. Direction has no setter and always reads Dial on this type. It holds
 * the dial type, an optional device to dial, the selected audio server out of the available ones,
 * and the number to dial and the number calling from.
 */
using System;

namespace Quaredex.DTO.Probe
{
    public class NomadDial : NomadNetworkAccess
    {
        public new NetworkAccessDirection Direction { get { return NetworkAccessDirection.Dial; } }

        public DialType DialType { get; set; }

        public Guid? DeviceToDial { get; set; }

        public NomadAudioServer SelectedAudioServer { get; set; }

        public NomadAudioServer[] AvailableAudioServers { get; set; }

        // Not user editable
        public string NumberToDial { get; set; }

        // Not user editable
        public string NumberCallingFrom { get; set; }
    }
}
