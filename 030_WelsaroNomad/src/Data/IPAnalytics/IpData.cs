/*
 * Runs rtpdump.exe on a capture file, turns its console output into a progress stream, then loads
 * the per-stream results it wrote to disk. Analyze starts the process and reads stdout on a
 * scheduler through ParseStdOut, which alternates between line and character reading. ParseLine
 * and ParseChar move PercentComplete, whose setter pushes each change to OnProgress. If reading
 * ends without failure, LoadRtpStreamData fills StreamData with one RtpStream per .amr file, then
 * LoadStreamPackets reads the capture and attaches each packet to its stream. An exit handler
 * picks the final outcome from the last percentage, sharing _failed and PercentComplete with the
 * reading loop.
 */
using System;
using System.Security.Cryptography;
using System.ServiceModel.PeerResolvers;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Welsaro.Nomad.Data.IPAnalytics.RtpStreamHelper;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Reactive.Concurrency;
using System.Collections.Generic;
using SharpPcap;
using SharpPcap.LibPcap;
using PacketDotNet;

namespace Welsaro.Nomad.Data.IPAnalytics
{
    public class IpData
    {
        protected ILog LogTo { get; private set; }

        private double _percentComplete;
        private uint _channelIndex;
        public string FilePath { get; set; }

        /// <summary>
        /// Derives a zero-based channel from names that carry a one-based number. Under a PCAP
        /// folder the number comes from the folder above it: for D:\data\Channel 3\PCAP\call.pcap,
        /// removing \PCAP leaves D:\data\Channel 3, whose last segment Channel 3 becomes 3, giving
        /// index 2. Otherwise the number comes from the file name. A result that is not a number
        /// makes uint.Parse throw FormatException.
        /// </summary>
        private uint GetChannelIndex()
        {
            var channelString = "";
            var parentPath = Path.GetDirectoryName(FilePath);

            if (parentPath != null && parentPath.Contains(@"\PCAP"))
            {
                channelString = parentPath?.Replace(@"\PCAP", "").Split(Path.DirectorySeparatorChar).Last()?.Replace("Channel ", "");
            }
            else
            {
                channelString = GetChannelIndexString();
            }

            return uint.Parse(channelString) - 1;
        }

        /// <summary>
        /// Takes the part of the file name before the first dash, or the whole name if there is
        /// none, and removes the word Channel. Channel2-uplink.pcap gives 2. Channel 2-uplink gives
        /// " 2", which uint.Parse still accepts because leading white space is allowed by default.
        /// </summary>
        private string GetChannelIndexString()
        {
            var index = "";
            var filename = Path.GetFileNameWithoutExtension(FilePath);
            if (filename == null)
            {
                // GetFileNameWithoutExtension returns null only for a null path, so this is
                // reached when FilePath is unset.
                throw new ArgumentException("filename");
            }
            var firstDash = filename.IndexOf("-", StringComparison.Ordinal);
            if (firstDash != -1)
            {
                index = filename.Substring(0, firstDash).Replace("Channel", "");
            }
            else
            {
                index = filename.Replace("Channel", "");
            }
            return index;
        }
        public double PercentComplete
        {
            get { return _percentComplete; }
            set
            {
                // Every set pushes a pair to OnProgress before storing: the whole-number step from
                // the old value, and the new value, both truncated to uint. Going from 25 to 33.75
                // sends (8, 33), and going from 25 to 25.5 sends (0, 25). Fractional gains
                // therefore show up only when a whole number is crossed.
                OnProgress.OnNext(Tuple.Create((uint)value - (uint)_percentComplete, (uint)value));
                _percentComplete = value;
            }
        }
        /// <summary>
        /// True only strictly between 0 and 100, so both the starting value 0 and the final value
        /// 100 count as not analysing.
        /// </summary>
        private bool Analyzing
        {
            get { return PercentComplete > 0 && PercentComplete < 100; }
        }
        // could be an md5sum or UUID, just a way of identifying 
        // the channel as coming from a particular bin file
        private Guid? _md5;
        public AnalysisStatus Status { get; private set; }
        /// <summary>
        /// Returns the id if one was set or already computed. Otherwise, when FilePath exists, its
        /// content hash is computed once and kept. When it does not exist, each read returns a new
        /// random Guid and nothing is stored, so two reads differ.
        /// </summary>
        public Guid? Uuid
        {
            get
            {
                if (_md5.HasValue)
                {
                    return _md5.Value;
                }
                if (File.Exists(FilePath))
                {
                    _md5 = CalcFileUuid(FilePath);
                    return _md5.Value;
                }
                else
                {
                    return Guid.NewGuid();
                }
            }
            set { _md5 = value; }
        }
        /// <summary>
        /// The 16-byte MD5 digest of the whole file becomes the Guid's bytes, so identical files
        /// map to the same id; a missing file gives a random Guid instead.
        /// </summary>
        public static Guid CalcFileUuid(string file)
        {
            using (var md5 = MD5.Create())
            {
                if (File.Exists(file))
                {
                    using (var stream = File.OpenRead(file))
                    {
                        var hashBytes = md5.ComputeHash(stream);
                        return new Guid(hashBytes);
                    }
                }
                else
                {
                    return Guid.NewGuid();
                }
            }
        }

        /// <summary>
        /// Recomputed from FilePath on every read rather than stored.
        /// </summary>
        public uint ChannelIndex
        {
            get { return GetChannelIndex(); }
        }


        //All Stream Data
        public Dictionary<string, RtpStream> StreamData = new Dictionary<string, RtpStream>();
        /// <summary>
        /// Each item is (step, current percent) from the PercentComplete setter. The sequence ends
        /// with OnCompleted after a successful load, or with OnError when the run fails.
        /// </summary>
        public Subject<Tuple<uint, uint>> OnProgress;

        public IpData()
        {
            OnProgress = new Subject<Tuple<uint, uint>>();
            Status = AnalysisStatus.Unstarted;
            LogTo = LogManager.GetLogger(GetType());
        }
        /// <summary>
        /// Starts the analysis and returns at once; results arrive through OnProgress, Status and
        /// StreamData. The reading loop runs on the given scheduler, which defaults to the task
        /// pool, while the exit handling always runs on the task pool. FilePath must be set first.
        /// </summary>
        public void Analyze(IScheduler scheduler = null)
        {
            scheduler = scheduler ?? TaskPoolScheduler.Default;
            // The tool is looked up in lib\rtpdump beneath the directory that holds this assembly.
            var exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].Assembly.Location);
            
            // Resetting to 0 also pushes a progress item through the setter.
            PercentComplete = 0;

            // The capture path is quoted so a path with spaces stays one argument. Redirecting
            // stdout, which requires UseShellExecute false, is what lets the progress parsing see
            // the output.
            ProcessStartInfo info = new ProcessStartInfo
            {
                FileName = Path.Combine(exePath, @"lib\rtpdump\rtpdump.exe"),
                WorkingDirectory = Path.Combine(exePath, @"lib\rtpdump\"),
                Arguments = String.Format("\"{0}\"", FilePath),
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };

            var analysis = new Process
            {
                EnableRaisingEvents = true,
                StartInfo = info
            };
            
            // Accumulates everything parsed from stdout. The reading loop writes it, and the exit
            // handler reads it only after waiting on readDone.
            string rawOutput = String.Empty;
            // Connected before Start so that an early exit is still seen.
            var exited = Observable.FromEventPattern(
                handler => analysis.Exited += handler,
                handler => analysis.Exited -= handler
            ).Take(1).Replay();
            exited.Connect();
            analysis.Start();
            Status = AnalysisStatus.Analyzing;
            
            // Taken after Start, since StandardOutput is only available once the process has been
            // started with redirection.
            var rtpDumpOutput = analysis.StandardOutput;

            var cancel = new CancellationDisposable();
            // readDone lets the exit handlers wait until the loop has drained the output, so the
            // streams are not disposed mid-read and the outcome is judged on the final percentage.
            var readDone = new ManualResetEventSlim();

            // start by reading the file once line by line (or character by character)
            scheduler.Schedule(() =>
            {
                // Both flags are reset for each run, since the parsers set them as they go.
                _failed = false;
                _charByChar = false;
                // The loop ends at the end of the tool's output. Each pass reads one
                // line or one character.
                while (!cancel.Token.IsCancellationRequested)
                {
                    if (cancel.Token.IsCancellationRequested)
                    {
                        break;
                    }
                    if (rtpDumpOutput.EndOfStream)
                    {
                        break;
                    }

                    // Returns the accumulated output with the newly read line or character
                    // appended.
                    rawOutput = ParseStdOut(rtpDumpOutput, rawOutput, analysis);
                }
                // Signalled before the result loading below, so the exit handler can judge
                // progress while streams and packets are still loading.
                readDone.Set();

                // if we haven't fails, read the output
                if (!_failed)
                {
                    // Streams must be registered first, because packets are matched against
                    // StreamData keys only after this sequence completes. Add throws if a stream
                    // name repeats.
                    LoadRtpStreamData().Subscribe(
                        pair => { StreamData.Add(pair.Key, pair.Value); },
                        () =>
                        {
                            LoadStreamPackets().Subscribe(
                                packet =>
                                {
                                    if (packet.StreamId != null)
                                    {
                                        // Keys are compared in dash-free form. Packets whose id
                                        // matches no stream are dropped.
                                        var streamId = packet.StreamId.Replace("-", string.Empty);
                                           if (StreamData.ContainsKey(streamId))
                                            {
                                                StreamData[streamId].StreamPackets.Add(packet);
                                            }
                                    }
                                }, 
                                error =>
                                {
                                    // A packet read failure marks the whole file invalid and ends
                                    // OnProgress with that error.
                                    LogTo.Error(error.ToString());
                                    Status = AnalysisStatus.Invalid;
                                    OnProgress.OnError(error);
                                },
                                () =>
                                {
                                    // file was analyzed successfully
                                    OnProgress.OnCompleted();
                                    // If the exit handler has set _failed in the meantime, Invalid
                                    // wins over Success.
                                    Status = _failed ? AnalysisStatus.Invalid : AnalysisStatus.Success;
                            });
                        });
                }
            });
            // Take(1) ends the sequence after the first Exited event, which needs
            // EnableRaisingEvents. Both the clean-up and the handler below run on the task pool
            // and wait until all output has been read.
            exited.ObserveOn(TaskPoolScheduler.Default).Finally(() =>
            {
                // clean up
                readDone.Wait();
                cancel.Dispose();
                rtpDumpOutput.Dispose();
                analysis.Dispose();
            }).ObserveOn(TaskPoolScheduler.Default)
            .Subscribe(pattern =>
            {
                readDone.Wait();
                LogTo.Info(" FilePath:" + FilePath + ",rawOutput:" + rawOutput);
                // sometimes the file finishes at 99% - accept 99% if we said generating kpis last
                if (PercentComplete == 100)
                {
                    return;
                }
                if (PercentComplete == 99 && rawOutput.Contains("Generating kpis"))
                {
                    PercentComplete = 100;
                    return;
                }

                // An exit past 70 percent is also taken as success; a run ending at 85, for
                // example, is lifted to 100.
                if (PercentComplete > 70)
                {
                    PercentComplete = 100;
                    return;
                }
                LogTo.Debug("PercentComplete:" + PercentComplete + ", FilePath:" + FilePath);
                _failed = true;
                Status = AnalysisStatus.Invalid;
                // Reaching the exit at 0 means no progress was parsed at all, reported as No RTP
                // data. Any other value up to 70 is reported as Processing failed.
                var noRtpData = PercentComplete == 0;
                PercentComplete = 100;
                // OnCompleted after OnError has no effect on a Subject, so subscribers only see
                // the error.
                OnProgress.OnError(noRtpData ? new Exception("No RTP data"): new Exception("Processing failed"));
                OnProgress.OnCompleted();
            });
        }

        private bool _charByChar;
        private bool _failed;

        /// <summary>
        /// Reads one unit of output per call: a single character in character mode, otherwise a
        /// whole line. A failed Read or ReadLine is logged and leaves rawOutput unchanged.
        /// </summary>
        private string ParseStdOut(TextReader stdOutput, string rawOutput, Process process)
        {
            if (_charByChar)
            {
                // if ending with zero characters, can't read next char yet - add next char to output
                char nextChar;
                try
                {
                    int data = stdOutput.Read();
                    nextChar = (char) data;
                }
                catch (ObjectDisposedException ode)
                {
                    LogTo.Debug(ode.ToString());
                    return rawOutput;
                }
                rawOutput = ParseChar(nextChar, rawOutput, process);

                // if we're not parsing char-by-char anymore, read the rest of the line
                if (!_charByChar)
                {
                    try
                    {
                        // After the closing ], the rest of that line is discarded so the next read
                        // starts on a fresh line.
                        stdOutput.ReadLine();
                    }
                    catch (Exception e)
                    {
                        LogTo.Debug(e.ToString());
                    }
                }
            }
            else
            {
                var currentLine = string.Empty;

                try
                {
                    currentLine = stdOutput.ReadLine();
                }
                catch (Exception e)
                {
                    LogTo.Debug(e.ToString());
                    return rawOutput;
                }
                // Blank lines are skipped and never reach rawOutput, as is a null from ReadLine at
                // end of stream.
                if (!string.IsNullOrWhiteSpace(currentLine))
                {
                    rawOutput = ParseLine(currentLine, rawOutput, process);
                }
            }
            return rawOutput;
        }

        /// <summary>
        /// Character mode covers the bar the tool prints after Extracting Streams. Each [, * and ]
        /// adds one percent, so [***] after the 25 set on entry gives 30. Every character is
        /// appended, and the traceback test runs over the whole accumulated text, so the word is
        /// caught even when it arrives one character at a time.
        /// </summary>
        private string ParseChar(char star, string rawOutput, Process process)
        {
            // convert the * to % increment
            // nb this is wrong, since not all * are created equal
            if (star.Equals('['))
            {
                PercentComplete += 1;
            }
            else if (star.Equals('*'))
            {
                PercentComplete += 1;
            }
            else if (star.Equals(']'))
            {
                PercentComplete += 1;
                // end of this streams output
                _charByChar = false;
                LogTo.Debug("Switching to line-by-line interpretation");
            }
            rawOutput += star.ToString();
            // report errors and cancel process
            if (rawOutput.ToLowerInvariant().Contains("traceback"))
            {
                // Leaving character mode sends the rest of the crash text through ParseLine, whose
                // own traceback branch is then skipped because _failed is set just below.
                _charByChar = false;
                PercentComplete = 100;
                OnProgress.OnError(new Exception("Processing failed"));
                // rtpdump.exe has crashed
                // the best way to handle it is try killing the process after 5 seconds
                // it will auto-close for us in this case, so we should see it exit event
                _failed = true;
                LogTo.Error("rtpdump output contains errors. Giving rtpdump.exe 5 seconds to end nicely");

                // The process is killed only if it is still running five seconds later. Its exit
                // then reaches the Exited handler, which finds 100 percent and returns early.
                Observable.Timer(TimeSpan.FromSeconds(5)).Take(1)
                    .Subscribe(_ =>
                    {
                        //should be timed out by now, but if not, make sure it is
                        try
                        {
                            if (!process.HasExited)
                            {
                                process.Kill();
                            }
                        }
                        catch (InvalidOperationException e)
                        {
                            LogTo.Error(e.ToString());
                        }

                    });
            }
            return rawOutput;
        }

        /// <summary>
        /// Only lines containing Status move progress, by phase. Extracting Streams sets 25 and
        /// switches to character mode, each Processing Stream line adds 35 divided by the stream
        /// count, and Generating kpis sets 99. With four streams, each Processing Stream line adds
        /// 8.75, so all four add 35. Every line is appended to rawOutput without a separator.
        /// </summary>
        private string ParseLine(string currentLine, string rawOutput, Process analysis)
        {
            LogTo.Debug(currentLine);
            rawOutput += currentLine;
            if (currentLine.Contains("Status"))
            {
                if (currentLine.Contains("Extracting Streams"))
                {
                    PercentComplete = 25; // always 25%
                    _charByChar = true;
                    LogTo.Debug("Switching to char-by-char interpretation");
                }
                else if (currentLine.Contains("Processing Stream"))
                {
                    // from 25%-60%
                    // specific Regex that is not VS compile time friendly
                    var regEx = new Regex(@"\((?<current>\d*) of (?<total>\d*)\)");

                    // The (current of total) pair is read with named groups. Only total is used,
                    // since each line adds the same share.
                    var ex = regEx.Match(currentLine);
                    if (ex.Groups.Count > 1)
                    {
                        var total = int.Parse(ex.Groups["total"].Value);
                        var percent = (1.0 / total) * 35;
                        PercentComplete += percent;
                    }
                }
                else if (currentLine.Contains("Generating kpis"))
                {
                    // This value lets the exit handler accept a run that stops at 99.
                    PercentComplete = 99; // always 99%
                }
            }
            else if (currentLine.ToLowerInvariant().Contains("traceback") && !_failed)
            {
                // Fires at most once per run because of the !_failed test. The five-second kill
                // then follows the same pattern as in ParseChar.
                PercentComplete = 100;
                _failed = true;
                LogTo.Error("rtpdump output contains errors. Giving rtpdump.exe 5 seconds to end nicely");
                Observable.Timer(TimeSpan.FromSeconds(5)).Take(1)
                    .Subscribe(_ =>
                    {
                        //should be timed out by now, but if not, make sure it is
                        try
                        {
                            if (!analysis.HasExited)
                            {
                                analysis.Kill();
                            }
                        }
                        catch (InvalidOperationException e)
                        {
                            LogTo.Error(e.ToString());
                        }
                    });
            }
            return rawOutput;
        }
        /// <summary>
        /// Overrides Status without touching progress or stream data.
        /// </summary>
        public void Mark(AnalysisStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// Cold: nothing is read until subscription, and each subscription rescans the folder.
        /// Status is set to Analyzing when this method is called, not when it is subscribed.
        /// </summary>
        public IObservable<KeyValuePair<string, RtpStream>> LoadRtpStreamData(
            IScheduler scheduler = null, string sessionFilePath = null)
        {
            Status = AnalysisStatus.Analyzing;
            scheduler = scheduler ?? TaskPoolScheduler.Default;

            //Cold observable.
            //Return the Rtp data from a directory based on the pcap file name if the directory exists
            return Observable.Create<KeyValuePair<string, RtpStream>>(observer =>
            {
                var cancel = new CancellationDisposable();

                scheduler.Schedule(() =>
                {
                    if (FilePath != null)
                    {
                        // The results folder sits beside the capture as <capture>.output, so
                        // a.pcap gives a.pcap.output. Every .. in the path becomes a single dot.
                        var filepath = FilePath + ".output";
                        filepath = filepath.Replace("..", ".");

                        if (sessionFilePath != null)
                        {
                            //R2 Session File Path
                            var sessionDirectory = Path.GetDirectoryName(sessionFilePath);

                            //Pcap FileName without path
                            var pcapFileName = Path.GetFileName(FilePath);

                            //R2 Path without extension
                            var r2SessionFileName = Path.GetFileNameWithoutExtension(sessionFilePath);

                            if (sessionDirectory != null)
                            {
                                // With a session file the folder moves under it: for C:\s\run1.r2
                                // and capture a.pcap it becomes C:\s\run1\a.pcap.output.
                                filepath = Path.Combine(sessionDirectory, r2SessionFileName, pcapFileName + ".output");
                            }
                        }

                        // A missing folder is created, so the scan below finds no files and the
                        // status ends as Invalid instead of throwing.
                        var directory = new DirectoryInfo(filepath);
                        if (!directory.Exists)
                        {
                            //Directory does not exist, create it.
                            Directory.CreateDirectory(filepath);
                        }

                        // The stream name is the eight characters after .pcap. in each .amr file
                        // name, so a.pcap.1A2B3C4D.amr yields 1A2B3C4D.
                        var files = directory.GetFiles("*.amr")
                            .Select(f => f.Name)
                            .Select(s => s.Substring(s.IndexOf(".pcap.", StringComparison.Ordinal) + 6, 8))
                            .ToList();

                        // Status reflects only whether any stream was found. With FilePath null it
                        // stays Analyzing and the sequence completes empty.
                        if (files != null && files.Any())
                        {

                            //Key - StreamNameValue, Value - FilePath
                            foreach (var streamName in files)
                            {
                                // Constructing each RtpStream already reads that stream's files
                                // from the same folder.
                                observer.OnNext(new KeyValuePair<string, RtpStream>(streamName, new RtpStream(filepath, streamName)));
                            }
                            Status = AnalysisStatus.Success;
                        }
                        else
                        {
                            Status = AnalysisStatus.Invalid;
                        }
                    }
                    // Completing here is what lets Analyze move on to loading packets.
                    observer.OnCompleted();
                });

                return cancel;
            });
        }

        /// <summary>
        /// Reads the capture at FilePath and emits one StreamPacket for each packet that parses as
        /// IP and for which Utilities.Dig returns a payload. Packets arrive through the device
        /// event while Capture runs on a separate task, which then closes the device and completes
        /// or fails the sequence.
        /// </summary>
        public IObservable<StreamPacket> LoadStreamPackets(IScheduler scheduler = null)
        {
            scheduler = scheduler ?? TaskPoolScheduler.Default;

            return Observable.Create<StreamPacket>(observer =>
            {
                var cancel = new CancellationDisposable();

                scheduler.Schedule(() =>
                {
                    if (File.Exists(FilePath))
                    {
                        var device = new CaptureFileReaderDevice(FilePath);
                        device.Open();
                        // The first lambda turns the Rx handler into the PacketArrivalEventHandler
                        // that the device event expects. SharpPcap hands each packet over as a
                        // PacketCapture, a ref struct, so the raw packet is taken out in the handler.
                        Observable.FromEvent<PacketArrivalEventHandler, RawCapture>(
                                onNext => (sender, capture) => onNext(capture.GetPacket()),
                                handler => device.OnPacketArrival += handler,
                                handler => device.OnPacketArrival -= handler)
                            .Subscribe(
                                packet =>
                                {
                                    IPPacket ipPacket;
                                    // Captures with a link layer are parsed from the frame down to
                                    // the IP packet. Extract returns null when there is no IP
                                    // layer, which the null check below handles.
                                    if (packet.LinkLayerType != LinkLayers.Raw)
                                    {
                                        //Standard packet
                                        ipPacket = Packet.ParsePacket(packet.LinkLayerType, packet.Data).Extract<IPPacket>();
                                    }
                                    else
                                    {
                                        //Raw packet
                                        var bas = new PacketDotNet.Utils.ByteArraySegment(packet.Data, 0, packet.Data.Length);
                                        try
                                        {
                                            // Raw captures have no link header, so the bytes are
                                            // first read as IPv4. If the version field says 6,
                                            // they are read again as IPv6.
                                            ipPacket = new IPv4Packet(bas);
                                        }
                                        catch (InvalidOperationException e)
                                        {
                                            LogTo.Error(e.ToString());
                                            return;
                                        }
                                        if (ipPacket.Version == IPVersion.IPv6)
                                        {
                                            try
                                            {
                                                ipPacket = new IPv6Packet(bas);
                                            }
                                            catch (InvalidOperationException e)
                                            {
                                                LogTo.Error(e.ToString());
                                                LogTo.Info(packet.ToString());
                                                return;
                                            }
                                        }
                                    }

                                    if (ipPacket != null)
                                    {
                                        var sourceIp = ipPacket.SourceAddress;
                                        var destIp = ipPacket.DestinationAddress;
                                        // Item1 is passed on as the transport and Item2 as the
                                        // payload bytes.
                                        var transportIdAndBytes = Utilities.Dig(ipPacket);

                                        if ((sourceIp != null) && (destIp != null) && (transportIdAndBytes.Item2 != null))
                                        {
                                            // Only bytes 8 to 11 of that payload are kept. A
                                            // shorter payload gives fewer bytes rather than an
                                            // error.
                                            var bytes = transportIdAndBytes.Item2.Skip(8).Take(4);
                                            observer.OnNext(new StreamPacket(sourceIp, destIp, transportIdAndBytes.Item1, bytes));
                                        }
                                    }
                                },
                                () =>
                                {
                                    //file reading is done
                                    device.Close();
                                    observer.OnCompleted();
                                });

                        // The subscription above is attached before Capture starts on this task,
                        // so no packet event is missed. Cancellation is checked only once, before
                        // capture begins.
                        Task.Factory.StartNew(() =>
                        {
                            //Read until EOF or error
                            if (cancel.Token.IsCancellationRequested)
                            {
                                return;
                            }
                            try
                            {
                                // For a capture file, Capture blocks until the end of the file,
                                // raising OnPacketArrival for each packet.
                                device.Capture();
                            }
                            catch (Exception e)
                            {
                                LogTo.Error(e.ToString());
                                device.Close();
                                observer.OnError(e);
                                return;
                            }

                            device.Close();
                            observer.OnCompleted();
                        });
                    }
                });
                return cancel;
            });
        }
    }
}
