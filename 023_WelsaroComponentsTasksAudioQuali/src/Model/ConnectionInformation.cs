using System.Collections.Generic;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    /// <summary>
    /// The IMS registration settings of a mobile task (host, identities, password, realm, IP version,
    /// transport and the codecs offered), read from and written to the task definition.
    /// </summary>
    public class ConnectionInformation
    {
        /// <summary>Codecs offered; ImsClient.SetCodec hands them on by their integer values.</summary>
        public enum CodecType
        {
            NarrowbandBE,
            NarrowbandOA,
            WidebandBE,
            WidebandOA
        }

        public enum IpVersionType
        {
            IPv4,
            IPv6
        }

        public enum TransportType
        {
            UDP,
            TCP,
            TLS
        }

        public string Host { get; set; }

        public int Port { get; set; }

        public string PublicIdentity { get; set; }

        public string PrivateIdentity { get; set; }

        public string Password { get; set; }

        public string Realm { get; set; }

        public IpVersionType IpVersion { get; set; }

        public TransportType Transport { get; set; }

        public List<CodecType> Codecs { get; set; } = new List<CodecType>();

        /// <summary>A copy with its own codec list.</summary>
        public ConnectionInformation Clone()
        {
            var copy = (ConnectionInformation)MemberwiseClone();
            copy.Codecs = new List<CodecType>(Codecs);
            return copy;
        }
    }
}
