/*
 * Gives access to one stream's result files in an analysis output folder. These are the audio
 * files, the per-packet, per-second and per-stream KPI CSV files, and a protobuf file of the IP
 * packets seen for the stream. Each path is built the same way from the folder and StreamName. The
 * constructor fills the audio paths and reloads saved packets straight away. SaveIps and
 * LoadStreamPackets write and read StreamPackets, logging errors instead of throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Welsaro.Nomad.Data.Generics;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Welsaro.Nomad.Data.IPAnalytics.Interfaces;
using Welsaro.Nomad.Data.IPAnalytics.RtpStreamHelper;
using log4net;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Welsaro.Nomad.Data.IPAnalytics
{
    public class RtpStream 
    {
        private readonly string _directoryPath;
        public string PcapSessionName { get; private set; }
        public string StreamName { get; set; }
        public string AmrFile { get; set; }
        public string PcmFile { get; set; }
        public string WavFile { get; set; }
        public List<RtpKpiPacket> PacketRollup { get; set; }
        public List<RtpSecondRollup> CadenceRollup { get; set; }
        public HashSet<StreamPacket> StreamPackets { get; set; }
        protected ILog LogTo { get; private set; }
        /// <summary>
        /// Distinct (source, destination, transport) triples from packets whose id, with dashes
        /// removed, equals StreamName. Empty when StreamPackets is null.
        /// </summary>
        public IEnumerable<Tuple<IPAddress, IPAddress, TransportType>> StreamIPs
        {
            get
            {
                if (StreamPackets != null)
                {
                    return (from p in StreamPackets where p.Source != null && p.Destination != null && !string.IsNullOrWhiteSpace(p.StreamId) && (StreamName == p.StreamId.Replace("-", string.Empty)) select Tuple.Create(p.Source, p.Destination, p.Transport)).Distinct();
                }
                return Enumerable.Empty<Tuple<IPAddress, IPAddress, TransportType>>();
            }
        }

        /// <summary>
        /// directoryPath is an .output folder, and PcapSessionName drops .output from its last
        /// segment, so C:\d\a.pcap.output gives a.pcap. The constructor reads the disk twice: once
        /// for the audio files and once for any saved IP packets.
        /// </summary>
        public RtpStream(string directoryPath, string streamName)
        {
            LogTo = LogManager.GetLogger(GetType());
            _directoryPath = directoryPath;
            StreamName = streamName;
            StreamPackets = new HashSet<StreamPacket>();

            PcapSessionName = Path.GetFileName(_directoryPath.Replace(".output", String.Empty));
            LoadRollups(includePackets: false);
            LoadStreamPackets();
        }

        /// <summary>
        /// All file paths here share one base: for folder C:\d\a.pcap.output and stream 1A2B3C4D it
        /// is C:\d\a.pcap.output\a.pcap.1A2B3C4D, with .amr, .wav or .pcm appended. A path is set
        /// only when that file exists.
        /// </summary>
        public void LoadRollups(IScheduler scheduler = null, bool includePackets = false)
        {
            var shortDir = new DirectoryInfo(_directoryPath)
                .Name.Replace(".output", "." + StreamName);
            var pcap = (_directoryPath + "\\" + shortDir);

            if (File.Exists(pcap + ".amr"))
            {
                AmrFile = pcap + ".amr";
            }
            if (File.Exists(pcap + ".wav"))
            {
                WavFile = pcap + ".wav";
            }
            if (File.Exists(pcap + ".pcm"))
            {
                PcmFile = pcap + ".pcm";
            }

            if (includePackets)
            {
                // PacketRollup is replaced rather than appended to, and it is filled through a
                // subscription to Packets.
                PacketRollup = new List<RtpKpiPacket>();

                var packets = Packets();
                packets.Subscribe(packet => { PacketRollup.Add(packet); });
            }
        }

        public IObservable<RtpKpiPacket> Packets(IScheduler scheduler = null)
        {
            var shortDir = new DirectoryInfo(_directoryPath)
                .Name.Replace(".output", "." + StreamName);

            var pcap = (_directoryPath + "\\" + shortDir);
            // The KPI name is inserted by replacing StreamName in the base path, giving
            // ...\a.pcap.KPIxPacket.1A2B3C4D.csv. Replace acts on every occurrence of the stream
            // name in the full path.
            var kpiFile = pcap.Replace(StreamName, "KPIxPacket." + StreamName + ".csv");

            if (!File.Exists(kpiFile))
            {
                //There's no file, return an IObservable that immediately completes
                return Observable.Empty<RtpKpiPacket>();
            }

            //Read the file
            StreamReader reader = new StreamReader(kpiFile);

            // The reader is opened now and released by Finally when the sequence ends, fails or is
            // disposed.
            return Extensions.Read<RtpKpiPacket>(reader, scheduler).Finally(reader.Dispose);
        }

        /// <summary>
        /// Same layout and reader handling as Packets, using the KPIxSecond file.
        /// </summary>
        public IObservable<RtpSecondRollup> Seconds(IScheduler scheduler = null)
        {
            var shortDir = new DirectoryInfo(_directoryPath)
                .Name.Replace(".output", "." + StreamName);

            var pcap = (_directoryPath + "\\" + shortDir);
            var kpiFile = pcap.Replace(StreamName, "KPIxSecond." + StreamName + ".csv");

            if (!File.Exists(kpiFile))
            {
                //There's no file, return an IObservable that immediately completes
                return Observable.Empty<RtpSecondRollup>();
            }

            //Read the file
            StreamReader reader = new StreamReader(kpiFile);

            return Extensions.Read<RtpSecondRollup>(reader, scheduler).Finally(reader.Dispose);
        }
        /// <summary>
        /// Same layout and reader handling as Packets, using the KPIxStream file.
        /// </summary>
        public IObservable<RtpStreamRollup> Streams(IScheduler scheduler = null)
        {
            var shortDir = new DirectoryInfo(_directoryPath)
                .Name.Replace(".output", "." + StreamName);

            var pcap = (_directoryPath + "\\" + shortDir);
            var kpiFile = pcap.Replace(StreamName, "KPIxStream." + StreamName + ".csv");

            if (!File.Exists(kpiFile))
            {
                //There's no file, return an IObservable that immediately completes
                return Observable.Empty<RtpStreamRollup>();
            }

            //Read the file
            StreamReader reader = new StreamReader(kpiFile);

            return Extensions.Read<RtpStreamRollup>(reader, scheduler).Finally(reader.Dispose);
        }
        public DateTime? StartTime {
            // First and Last block until a row is available and throw InvalidOperationException on
            // an empty sequence, which includes a missing per-second file. EndTime reads the whole
            // file to reach its last row.
            get { return Seconds().First().Datetime; }
        }
        public DateTime? EndTime
        {
            get { return Seconds().Last().Datetime; }
        }

        /// <summary>
        /// Writes StreamPackets as protobuf to IPs.&lt;stream&gt;.bin beside the other files,
        /// replacing any earlier file. Errors are logged and not rethrown.
        /// </summary>
        public void SaveIps()
        {
            try
            {
                var shortDir = new DirectoryInfo(_directoryPath)
               .Name.Replace(".output", "." + StreamName);
                var pcap = (_directoryPath + "\\" + shortDir);
                
                using (var file = File.Create(pcap.Replace(StreamName, "IPs." + StreamName + ".bin")))
                {
                    // AllowParseableTypes lets protobuf-net store types such as IPAddress through
                    // their Parse and ToString methods. It changes the shared default model.
                    RuntimeTypeModel.Default.AllowParseableTypes = true;
                    ProtoBuf.Serializer.Serialize<IEnumerable<StreamPacket>>(file, StreamPackets);
                }
            }
            catch (Exception e)
            {
                LogTo.Error(e.ToString());
            }
        }

        /// <summary>
        /// Reads the file SaveIps writes and adds its packets to the existing set, so duplicates
        /// are merged by StreamPacket's equality. A missing file leaves the set unchanged, and
        /// errors are logged.
        /// </summary>
        public void LoadStreamPackets()
        {
            try
            {
                var shortDir = new DirectoryInfo(_directoryPath).Name.Replace(".output", "." + StreamName);
                var pcap = (_directoryPath + "\\" + shortDir);
                var ipFile = pcap.Replace(StreamName, "IPs." + StreamName + ".bin");
                if (!File.Exists(ipFile))
                {
                    return;
                }
                IEnumerable<StreamPacket> packets;

                using (var file = File.OpenRead(ipFile))
                {
                    RuntimeTypeModel.Default.AllowParseableTypes = true;
                    packets = ProtoBuf.Serializer.Deserialize<IEnumerable<StreamPacket>>(file);
                }
                foreach (var packet in packets)
                {
                    StreamPackets.Add(packet);
                }
           }
            catch (Exception e)
            {
                LogTo.Error(e.ToString());
            }
        }
    }
}
