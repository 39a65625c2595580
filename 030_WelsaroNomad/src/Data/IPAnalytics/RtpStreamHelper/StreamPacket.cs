using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ProtoBuf;

namespace Welsaro.Nomad.Data.IPAnalytics.RtpStreamHelper
{
    /// <summary>
    /// Addresses and transport of one captured packet of an RTP stream. StreamId is the RTP
    /// SSRC (the four payload bytes after the RTP header's first eight) as dash-separated hex
    /// ("AB-CD-12-34"); without dashes it is the stream name of rtpdump's files. Saved with
    /// protobuf-net (IPAddress as a parseable type); equal packets are one entry of a set.
    /// </summary>
    [ProtoContract]
    public class StreamPacket : IEquatable<StreamPacket>
    {
        public StreamPacket()
        {
        }

        public StreamPacket(IPAddress source, IPAddress destination, TransportType transport, IEnumerable<byte> ssrc)
        {
            Source = source;
            Destination = destination;
            Transport = transport;
            var bytes = ssrc.ToArray();
            StreamId = bytes.Length == 0 ? null : BitConverter.ToString(bytes);
        }

        [ProtoMember(1)]
        public IPAddress Source { get; set; }

        [ProtoMember(2)]
        public IPAddress Destination { get; set; }

        [ProtoMember(3)]
        public TransportType Transport { get; set; }

        [ProtoMember(4)]
        public string StreamId { get; set; }

        public bool Equals(StreamPacket other)
        {
            return other != null && Equals(Source, other.Source) && Equals(Destination, other.Destination)
                && Transport == other.Transport && StreamId == other.StreamId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as StreamPacket);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = Source == null ? 0 : Source.GetHashCode();
                hash = hash * 31 + (Destination == null ? 0 : Destination.GetHashCode());
                hash = hash * 31 + (int)Transport;
                return hash * 31 + (StreamId == null ? 0 : StreamId.GetHashCode());
            }
        }
    }
}
