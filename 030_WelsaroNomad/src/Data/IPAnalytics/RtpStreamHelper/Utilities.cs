using System;
using System.Collections.Generic;
using System.Net;
using PacketDotNet;
using TransportType = System.Net.TransportType;

namespace Welsaro.Nomad.Data.IPAnalytics.RtpStreamHelper
{
    public static class Utilities
    {
        /// <summary>
        /// The transport of an IP packet and its transport payload (for RTP over UDP: the RTP
        /// header and media). Neither UDP nor TCP gives no bytes.
        /// </summary>
        public static Tuple<TransportType, IEnumerable<byte>> Dig(IPPacket ipPacket)
        {
            var udp = ipPacket.Extract<UdpPacket>();
            if (udp != null)
            {
                return Tuple.Create(TransportType.Udp, (IEnumerable<byte>)udp.PayloadData);
            }

            var tcp = ipPacket.Extract<TcpPacket>();
            if (tcp != null)
            {
                return Tuple.Create(TransportType.Tcp, (IEnumerable<byte>)tcp.PayloadData);
            }

            return Tuple.Create(TransportType.All, (IEnumerable<byte>)null);
        }
    }
}
