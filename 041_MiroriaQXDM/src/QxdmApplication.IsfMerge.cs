/*
 * Runs a per-channel ISF-to-PCAP merge for up to six capture folders by launching the external
 * export tool once per folder in parallel on a background task. Each run's output .pcap and .csv
 * are moved into a timestamped folder under that channel, and per-channel results and error text
 * are kept in arrays indexed by channel position. A MessageBus message with the in-progress flag
 * is sent when merging starts and again when it ends. Launched processes are collected in a
 * concurrent bag, which KillAllMergeProcesses drains and kills.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Miroria.Extensions;
using System.Reactive.Threading.Tasks;
using System.Reactive.Linq;
using static Miroria.QXDM.QxdmApplication;

namespace Miroria.QXDM {
    /// <summary>
    /// QxdmApplication - this class is a .NET wrapper around the QXDM OLE Automation interface.
    /// </summary>
    public partial class QxdmApplication {
        /// <summary>
        /// Logger named after the type name followed by a trailing space.
        /// </summary>
        private static log4net.ILog LogTo = log4net.LogManager.GetLogger($"{typeof(QxdmApplication).Name} ");

        /// <summary>
        /// Bracketed response codes whose inline comments name the diagnostic failure responses
        /// (parse, unknown, path, bad command, parameter, length, invalid packet, bad timestamp).
        /// </summary>
        private static readonly List<string> ErrorDiagRxResponses = new List<string> {
            /*DIAG_PARSE_ERR_F*/"[019]",
            /*DIAG_UNKNOWN_F*/"[020]",
            /*DIAG_PATH_F*/"[021]",
            /*DIAG_BAD_CMD_F*/"[022]",
            /*DIAG_BAD_PARM_F*/"[023]",
            /*DIAG_BAD_LEN_F*/"[024]",
            /*DIAG_INVALID_PKT_F*/"[066]",
            /*DIAG_BAD_TIMESTAMP_F*/ "[071]"
        };
        /// <summary>
        /// Bracketed response code whose inline comment names the pretty-print response.
        /// </summary>
        private static readonly List<string> ValidSubsysRxResponses = new List<string> {
            /*DIAG_PRETTY_PRINT_RSP_F*/"[128]"
        };

        /// <summary>
        /// Reads -1 when no automation object is attached; setting the value is silently ignored in
        /// that case.
        /// </summary>
        public short GPSPort {
            get {
                return (_qxdm?.GPSPort ?? -1);
            }
            set {
                if (_qxdm != null) {
                    _qxdm.GPSPort = value;
                }
            }
        }
        /// <summary>
        /// Static, so this list is shared by every QxdmApplication instance.
        /// </summary>
        private static readonly List<Process> HiddenQxdmProcesses = new List<Process>();

        /// <summary>
        /// Also assigned by StartIsfMerge to the .pcap path found in a channel's output folder,
        /// which is the location before the file is moved.
        /// </summary>
        public string PcapFilepath { get => _pcapFilepath; set => _pcapFilepath = value; }
        private static readonly Job KillAllQxdm = new Job();

        /// <summary>
        /// Drains the bag and kills every taken process that is still running.
        /// </summary>
        private static void KillAllMergeProcesses(ConcurrentBag<Process> mergerProcesses)
        {
            var originalCount = mergerProcesses.Count;
            while (!mergerProcesses.IsEmpty)
            {
                // TryTake can fail under contention, so the loop keeps retrying until the bag
                // reports empty.
                if(mergerProcesses.TryTake(out Process process) && process != null && !process.HasExited)
                {
                    process.Kill();
                }
            }
            // The count covers every process removed from the bag, including ones that had already
            // exited.
            var numKilled = originalCount - mergerProcesses.Count;
            LogTo.Info(string.Format("Killed {0} QXDM merge processes", numKilled));
        }

        public void StartIsfMerge() {
            bool success = false;
            LogTo.Info("Merge process starting");
            LogTo.Info(string.Format("Channel1:{0},Channel2:{1},Channel3:{2} Channel4:{3},Channel5:{4},Channel6:{5}",
                                        Channel1Folder, Channel2Folder, Channel3Folder, 
                                        Channel4Folder, Channel5Folder, Channel6Folder));
            // Clears all six channel logs before a new merge so earlier text does not mix with
            // this run.
            Channel1LogText = Channel2LogText = Channel3LogText = Channel4LogText = Channel5LogText = Channel6LogText = string.Empty;
            IDisposable stdErr = null;
            // Both arrays have one slot per channel position, so parallel iterations write only to
            // their own index.
            var errors = new string[6];
            var channelFiles = new Channel[6];
            // Captured once so every channel's results go into a folder with the same timestamp
            // name.
            var start = DateTime.UtcNow;
            var mergerProcesses = new ConcurrentBag<Process>();
            // Set when scheduling throws; iterations check it before starting a process and after
            // it exits, and stop the loop.
            var canceled = false;

            MergingInProgress = true;
            MessageBus.Current.SendMessage(MergingInProgress);

            try {
                Task.Factory
                    .StartNew(() => {
                        // The index is taken before filtering, so skipped folders keep later
                        // channel numbers intact: if only Channel3Folder exists, Index is 2 and
                        // the tool gets --mergename=Channel3.
                        Parallel.ForEach(
                            new string[] { Channel1Folder, Channel2Folder, Channel3Folder, Channel4Folder, Channel5Folder, Channel6Folder }
                                    .Select((s, i) => new { Index = i, Folder = s })
                                    .Where(channel => !string.IsNullOrWhiteSpace(channel.Folder) && Directory.Exists(channel.Folder))
                                    .Select(channel => {
                                        // Filled while Parallel.ForEach enumerates the query,
                                        // before that channel's process runs.
                                        channelFiles[channel.Index] = new Channel {
                                            Index = (uint)channel.Index,
                                            IsfCaptureFolder = channel.Folder
                                        };
                                        // OutputFolder must match the --outdir argument, because
                                        // the results are searched for there after the tool exits.
                                        return new {
                                            Process = new Process {
                                                StartInfo = new ProcessStartInfo {
                                                    FileName = _pcapExportPath,
                                                    Arguments = $"\"{channel.Folder}{Path.DirectorySeparatorChar}*.isf\" --mergelevel=2 --mergename=Channel{channel.Index + 1} --outdir=\"{channel.Folder}{Path.DirectorySeparatorChar}Channel{channel.Index + 1}PCAP\"",
                                                    Verb = "runAs",
                                                    WindowStyle = ProcessWindowStyle.Hidden,
                                                    CreateNoWindow = true,
                                                    UseShellExecute = false,
                                                    RedirectStandardError = true
                                                }
                                            },
                                            OutputFolder = $"{channel.Folder}{Path.DirectorySeparatorChar}Channel{channel.Index + 1}PCAP",
                                            AggregateFolder = $"{channel.Folder}/Channel{channel.Index + 1}",
                                            Index = channel.Index
                                        };
                                    }),
                            (qxdm, state) =>
                            {                            
                                if (canceled)
                                {
                                    state.Stop();
                                    return;
                                }

                                mergerProcesses.Add(qxdm.Process);

                                // The handler is attached before Start, and BeginErrorReadLine
                                // must follow Start; a null Data marks the end of the stream.
                                qxdm.Process.ErrorDataReceived += (sender, e) => { if (e.Data != null) LogTo.Error(e.Data); };
                                qxdm.Process.Start();
                                qxdm.Process.BeginErrorReadLine();

                                errors[qxdm.Index] = string.Empty;

                                // Blocks this worker thread until the tool exits.
                                qxdm.Process.WaitForExit();
                                var exitCode = qxdm.Process.ExitCode;
                                if (canceled)
                                {
                                    state.Stop();
                                    return;
                                }

                                if (exitCode == 0) {
                                    // SingleOrDefault throws if more than one .pcap is present;
                                    // the extension match is case-sensitive. Such an exception
                                    // leaves Parallel.ForEach and reaches the Subscribe error
                                    // handler as a message.
                                    var pcapFilepath = Directory.EnumerateFiles(qxdm.OutputFolder).SingleOrDefault(path => !string.IsNullOrWhiteSpace(path) && Path.HasExtension(path) && Path.GetExtension(path).Equals(".pcap"));
                                    _pcapFilepath = pcapFilepath;
                                    TestingDebugging();
                                    var flowsFilepath = Directory.EnumerateFiles(qxdm.OutputFolder).SingleOrDefault(path => !string.IsNullOrWhiteSpace(path) && Path.HasExtension(path) && Path.GetExtension(path).Equals(".csv"));

                                    if (pcapFilepath != null && flowsFilepath != null) {
                                        var destPcapFilename = Path.GetFileName(pcapFilepath);
                                        var flowsFilename = Path.GetFileName(flowsFilepath);
                                        // The "u" format gives "yyyy-MM-dd HH:mm:ssZ", and the
                                        // colons become dots because Windows file names cannot
                                        // contain them.
                                        var destDirPath = Path.Combine(qxdm.AggregateFolder, $"{start.ToString("u").Replace(":", ".")}MergedPcaps");
                                        var destDir = !Directory.Exists(destDirPath) ? Directory.CreateDirectory(destDirPath) : new DirectoryInfo(destDirPath);

                                        try {
                                            // If the second move fails, the .pcap has already
                                            // moved, but channelFiles keeps no paths for this
                                            // channel.
                                            File.Move(pcapFilepath, Path.Combine(destDir.FullName, destPcapFilename));
                                            File.Move(flowsFilepath, Path.Combine(destDir.FullName, flowsFilename));
                                            channelFiles[qxdm.Index].PcapRelativeFilepath = destPcapFilename;
                                            channelFiles[qxdm.Index].FlowsRelativeFilepath = flowsFilename;
                                        }
                                        catch (Exception ex) {
                                            errors[qxdm.Index] = ex.Message;
                                        }
                                    }
                                    else if (string.IsNullOrWhiteSpace(errors[qxdm.Index])) {
                                        // Reached when the tool exited with 0 but the .pcap or the
                                        // .csv is missing.
                                        errors[qxdm.Index] = "QXDM conversion failed to produce a PCAP file.";
                                    }
                                }
                                else if (string.IsNullOrWhiteSpace(errors[qxdm.Index])) {
                                    errors[qxdm.Index] = "QXDM conversion process exited abnormally. Please check log for details.";
                                }

                                // Written by each iteration in turn and reflects only the last
                                // channel to finish.
                                success = string.IsNullOrWhiteSpace(errors[qxdm.Index]);
                            }
                        );
                    })
                    .ToObservable()
                    .Finally(() =>
                    {
                        // Finally runs on both completion and error, so the in-progress flag is
                        // always cleared once the task ends.
                        MergingInProgress = false;
                        MessageBus.Current.SendMessage(MergingInProgress);
                        if (stdErr != null) { stdErr.Dispose(); }
                    })
                    .Subscribe(
                        _ => { },
                        ex => MessageBus.Current.SendMessage(ex.Message)
                    );
            }
            catch (Exception ex) {
                // Catches only exceptions raised while building and subscribing to the task, not
                // failures inside it.
                MergingInProgress = false;
                MessageBus.Current.SendMessage(MergingInProgress);
                canceled = true;
                MessageBus.Current.SendMessage(ex.Message);
            }

            // True when every errors slot is null or whitespace, since null slots join as empty
            // strings.
            success = string.IsNullOrEmpty(string.Join(string.Empty, errors).Trim());
        }

        /// <summary>
        /// Builds values from Channel1Folder into locals and checks whether a fixed executable path
        /// exists; nothing is returned or stored.
        /// </summary>
        private void TestingDebugging()
        {
            if (DumpFolder == null && !string.IsNullOrWhiteSpace(Channel1Folder)) {
                var destFolder = Directory.GetParent(Channel1Folder).FullName;
            }

            // The interpolated {1} yields the text "Channel1".
            var aggregateFolder = $"{Channel1Folder}/Channel{1}";
            var channels = new string[] { Channel1Folder }
                    .Select((s, i) => new { Index = i, Folder = s });
            var existingChannels = new string[] { Channel1Folder }
                    .Select((s, i) => new { Index = i, Folder = s })
                    .Where(channel => !string.IsNullOrWhiteSpace(channel.Folder) && Directory.Exists(channel.Folder));
            // The array always has one element, so indexing it cannot fail; Directory.Exists
            // returns false for a null folder.
            var DumpDir = Directory.Exists(channels.ToArray()[0].Folder);

            var path = File.Exists(@"C:\dev-workspace\Miroria QXDM\trunk\Miroria.QXDM.Merge\lib\qxdm_pcap_export.exe");
        }
    }
}
