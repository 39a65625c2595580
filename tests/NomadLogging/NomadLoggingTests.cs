/*
 * Round-trips Nomad log files through writing and reading. Channel files are written with metadata
 * and messages, then read back through LogFileFactory. A session file built from two channel files
 * is split back into per-channel files. A combined client/server log turns server call results
 * into client-side outcomes, using the client state messages around them. The static constructor
 * registers RouteDescriptor once, every read goes through Read, and each test writes into its own
 * folder from NewFolder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Nomad.Logging;
using Xunit;

namespace Welsaro.Tests.NomadLogging
{
    /// <summary>
    /// No task part registers a descriptor yet, so the channel files carry this one, registered by
    /// task type as tasks.config would.
    /// </summary>
    public class RouteDescriptor : TaskDescriptor
    {
        /// <summary>
        /// Fixes TaskType to NONE, the key the test class registers this type under and the value
        /// MetaData writes out.
        /// </summary>
        public RouteDescriptor()
        {
            TaskType = TaskType.NONE;
        }

        public string Route { get; set; }

        /// <summary>
        /// Writes the task type and route as metadata pairs. Parse(Dictionary) reads only Route
        /// back and throws through the dictionary indexer when that key is absent.
        /// </summary>
        public override Dictionary<string, string> MetaData =>
            new Dictionary<string, string> { { "TaskType", TaskType.ToString() }, { "Route", Route } };

        public override void Parse(Dictionary<string, string> metadata) => Route = metadata["Route"];

        /// <summary>
        /// There is no XML form: GetXElement returns null and the XElement overload of Parse leaves
        /// every property as it was.
        /// </summary>
        public override XElement GetXElement() => null;

        public override void Parse(XElement element) { }

        /// <summary>
        /// Only Route is copied; the constructor sets TaskType to NONE, so the copy matches.
        /// </summary>
        public override TaskDescriptor Clone() => new RouteDescriptor { Route = Route };
    }

    public class NomadLoggingTests
    {
        /// <summary>
        /// One fixed start time is shared by every written file and message header, so read-back
        /// times can be compared exactly.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 5, 1, 12, 0, 0);

        /// <summary>
        /// Runs before the first test. It maps TaskDescriptor, under the name NONE, to
        /// RouteDescriptor in the shared ComponentProvider, which is how a channel file read back
        /// yields a RouteDescriptor.
        /// </summary>
        static NomadLoggingTests()
        {
            ComponentProvider.UniqueInstance.RegisterType(typeof(TaskDescriptor), typeof(RouteDescriptor), TaskType.NONE.ToString());
        }

        /// <summary>
        /// Builds a header stamped the given number of seconds after Start, so At(12) is Start plus
        /// 12 s. The first argument is always 0.
        /// </summary>
        private static MessageHeader At(int second) => new MessageHeader(0, Start.AddSeconds(second));

        /// <summary>
        /// Metadata goes out through OutputMetaData before any message line, then each message in
        /// order, then Close. The device name read back joins Make, Model and Role with spaces, as
        /// the first test checks.
        /// </summary>
        private static string WriteChannel(string path, uint index, params IMessage[] messages)
        {
            var file = new ChannelNomadLogFile(path, FileAccess.Write)
            {
                ChannelMetaData = new NomadChannelMetaData(index) { Make = "Acme", Model = "X" + index, Role = "A" },
                TaskDescriptor = new RouteDescriptor { Route = "route " + index },
                StartTimeUTC = Start
            };
            file.OutputMetaData();
            foreach (var message in messages)
                file.WriteLine(message);
            file.Close();
            return path;
        }

        /// <summary>
        /// ParseMetaData names WPF's MessageBox (shown only when metadata fails to parse), and Mono
        /// has no WPF: Mono compiles the method only when PresentationFramework resolves, here to
        /// the stand-in types below.
        /// </summary>
        private static T Read<T>(string path) where T : LogFileBase
        {
            // Answers only the PresentationFramework request, with the assembly holding
            // System.Windows.MessageBox (this test assembly). Any other name gets null, so
            // ordinary resolution failure still applies.
            ResolveEventHandler resolve = (s, e) =>
                new AssemblyName(e.Name).Name == "PresentationFramework" ? typeof(System.Windows.MessageBox).Assembly : null;
            AppDomain.CurrentDomain.AssemblyResolve += resolve;
            try
            {
                // Assert.IsType requires exactly T, not a subclass, so a factory that picks
                // another log file class fails here.
                return Assert.IsType<T>(LogFileFactory.CreateLogFile(path));
            }
            finally
            {
                // The handler is removed even when the factory or the type check throws, so it
                // never outlives this call on the process-wide AppDomain.
                AppDomain.CurrentDomain.AssemblyResolve -= resolve;
            }
        }

        private static string NewFolder()
        {
            // The N format gives 32 hex digits without hyphens, keeping each folder unique.
            // Folders are left in place after the test.
            var folder = Path.Combine(Path.GetTempPath(), "nomadlog_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ChannelFileWrittenWithMetaDataReadsBack()
        {
            var path = WriteChannel(Path.Combine(NewFolder(), "channel.txt"), 3,
                new RemoteDeviceSignalMessage(At(1), 4), new RemoteDeviceServiceMessage(At(2), true));

            // The raw file must hold a line exactly equal to the quoted index line, checked before
            // any parsing.
            Assert.Contains("#ChannelIndex=\"3\"", File.ReadAllLines(path));
            var file = Read<ChannelNomadLogFile>(path);

            Assert.True(file.IsValid);
            Assert.Equal(Start, file.StartTimeUTC);
            Assert.Equal(3u, file.ChannelMetaData.LogicalChannelIndex);
            Assert.Equal("Acme X3 A", file.DeviceName);
            Assert.Equal("route 3", Assert.IsType<RouteDescriptor>(file.TaskDescriptor).Route);
            Assert.Equal(4u, Assert.IsType<RemoteDeviceSignalMessage>(file.MessageList[0]).SignalStrength);
            Assert.True(Assert.IsType<RemoteDeviceServiceMessage>(file.MessageList[1]).HasService);
            // On a day-first machine the month-first start time keeps its month.
            var culture = CultureInfo.CurrentCulture;
            // CurrentCulture is per thread, so the finally below puts it back and later tests on
            // this thread parse with the original culture.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            try
            {
                Assert.Equal(Start, Read<ChannelNomadLogFile>(path).StartTimeUTC);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SessionFileSplitsIntoChannelFiles()
        {
            var folder = NewFolder();
            var channel0 = WriteChannel(Path.Combine(folder, "a.txt"), 0, new RemoteDeviceSignalMessage(At(1), 2));
            var channel1 = WriteChannel(Path.Combine(folder, "b.txt"), 1, new RemoteDeviceSignalMessage(At(1), 5));
            var sessionPath = Path.Combine(folder, "session.txt");
            // The session file is a %SESSION line followed by the full text of both channel files
            // in index order, the same order ChannelFileList comes back in.
            File.WriteAllText(sessionPath, "%SESSION" + Environment.NewLine + File.ReadAllText(channel0) + File.ReadAllText(channel1));

            var session = Read<UnifiedNomadLogFile>(sessionPath);
            // Each channel writes itself under a folder named after the session file without its
            // extension, as session_<index>.txt.
            foreach (var channel in session.ChannelFileList)
                channel.WriteLogFileTextToFile();

            Assert.Equal(new uint[] { 0, 1 }, session.ChannelFileList.Select(c => c.ChannelMetaData.LogicalChannelIndex));
            Assert.Equal(new uint[] { 2, 5 }, session.ChannelFileList.Select(c => ((RemoteDeviceSignalMessage)c.MessageList.Single()).SignalStrength));
            // The written channel file holds every line of the original channel file except the
            // first.
            Assert.Equal(File.ReadAllLines(channel1).Skip(1), File.ReadAllLines(Path.Combine(folder, "session", "session_1.txt")));
        }

        [Fact]
        public void ServerResultsFollowTheClientStates()
        {
            var file = new ClientServerCombinedLogFile(Path.Combine(NewFolder(), "combined.txt"), FileAccess.Write);
            file.AddClientMessages(new IMessage[]
            {
                new BluetoothDeviceStateMessage(At(1), BluetoothDeviceState.CONNECTED),
                new CallControlDeviceStateMessage(At(2), CallControlDeviceState.READY),
                new CallControlDeviceStateMessage(At(3), CallControlDeviceState.ACTIVE_CALL),
                new CallControlDeviceStateMessage(At(4), CallControlDeviceState.DIALING),
                new CallControlDeviceStateMessage(At(6), CallControlDeviceState.ACTIVE_CALL),
                new CallControlDeviceStateMessage(At(7), CallControlDeviceState.READY),
                new RemoteDeviceServiceMessage(At(8), false),
                new RemoteDeviceServiceMessage(At(10), true),
                new RemoteDeviceSignalMessage(At(12), 3),
                new RemoteDeviceSignalMessage(At(14), 0),
                new RemoteDeviceSignalMessage(At(16), 2)
            });
            // Every server result reports SUCCESS, and its call ID equals its second, so each one
            // can be traced in the output.
            file.AddServerMessages(new[] { 0, 5, 9, 11, 15, 17 }.Select(second =>
                (IMessage)new ServerCallResultMessage(At(second), (uint)second, 45, 5, 60, 20, CallResult.SUCCESS)).ToList());
            file.Close();

            file.BuildOutputMessageList();

            // The result after the last client message is left out; one that no state changes stays
            // the server's.
            var results = file.OutputMessageList.OfType<CallResultMessageBase>().Select(r => $"{r.CallID} {r.Result} {r.GetType().Name}");
            // Traced: 0 comes before the Bluetooth connects at 1 and becomes BC_ERROR. 5 falls
            // between dialing at 4 and the call at 6 and becomes DROP. 9 follows lost service at 8
            // and becomes NO_SERVICE. 11 follows service regained at 10. 15 follows signal
            // strength 0 at 14 and becomes NO_SERVICE.
            Assert.Equal(new[] { "0 BC_ERROR ClientCallResultMessage", "5 DROP ClientCallResultMessage",
                "9 NO_SERVICE ClientCallResultMessage", "11 SUCCESS ServerCallResultMessage", "15 NO_SERVICE ClientCallResultMessage" }, results);
        }
    }
}

namespace System.Windows
{
    // WPF's MessageBox as ChannelNomadLogFile calls it, for Mono (see NomadLoggingTests.Read).
    public enum MessageBoxButton { OK }

    /// <summary>
    /// Stop carries 16, the same value as WPF's own MessageBoxImage.Stop.
    /// </summary>
    public enum MessageBoxImage { Stop = 16 }

    public enum MessageBoxResult { None, OK }

    public static class MessageBox
    {
        /// <summary>
        /// Shows nothing and returns OK whatever is passed, so the metadata error path continues at
        /// once without a display.
        /// </summary>
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon) => MessageBoxResult.OK;
    }
}
