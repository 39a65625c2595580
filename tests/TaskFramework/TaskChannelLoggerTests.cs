/*
 * Tests TaskChannelLogger using a small descriptor type, ListenerDescriptor. The static
 * constructor registers it for the LISTENER task type by writing a copy of tasks.config with an
 * extra register entry and loading that into ComponentProvider. NewLogger gets descriptors from
 * TaskDescriptorFactory and builds loggers for channel 2, and CallResult makes results stamped
 * some seconds after Start, optionally with a latitude. The tests cover writing and parsing
 * channel files, complete marking, merging, cloning and GPS replacement.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Tasks;
using Xunit;

namespace Welsaro.Tests.TaskFramework
{
    /// <summary>
    /// A task part's descriptor as the factory finds it: registered by task type in a tasks
    /// config, built through its own metadata constructor.
    /// </summary>
    public class ListenerDescriptor : TaskDescriptor
    {
        /// <summary>
        /// Sets the class name and task type that identify this descriptor, and the metadata
        /// constructor chains here before parsing.
        /// </summary>
        public ListenerDescriptor()
        {
            FriendlyTaskClassName = "Listener";
            TaskType = TaskType.LISTENER;
        }

        /// <summary>
        /// Chaining to this() sets TaskType before Parse reads Label.
        /// </summary>
        private ListenerDescriptor(Dictionary<string, string> metadata) : this()
        {
            Parse(metadata);
        }

        public string Label { get; set; }

        /// <summary>
        /// Built fresh on each read from TaskType and Label, the same keys Parse expects back.
        /// </summary>
        public override Dictionary<string, string> MetaData =>
            new Dictionary<string, string> { { "TaskType", TaskType.ToString() }, { "Label", Label } };

        /// <summary>
        /// Looks up Label with that exact casing. The lower-case factory test still passing shows
        /// the factory hands over keys this lookup finds.
        /// </summary>
        public override void Parse(Dictionary<string, string> metadata) => Label = metadata["Label"];

        /// <summary>
        /// No XML form: GetXElement returns null and Parse(XElement) ignores its input.
        /// </summary>
        public override XElement GetXElement() => null;

        public override void Parse(XElement element) { }

        /// <summary>
        /// The clone copies Label, so changing it on a cloned logger leaves the original descriptor
        /// unchanged.
        /// </summary>
        public override TaskDescriptor Clone() => new ListenerDescriptor { Label = Label };
    }

    public class TaskChannelLoggerTests
    {
        private static readonly DateTime Start = new DateTime(2024, 5, 1, 12, 0, 0);

        static TaskChannelLoggerTests()
        {
            var config = Path.Combine(Path.GetTempPath(), "listener.tasks.config");
            // Inserts the register element just before the closing container tag. The type is
            // assembly-qualified so the container can load it from the test assembly.
            File.WriteAllText(config, File.ReadAllText("tasks.config").Replace("</container>",
                "<register type=\"TaskDescriptor\" mapTo=\"Welsaro.Tests.TaskFramework.ListenerDescriptor, Welsaro.Tests\" name=\"LISTENER\" /></container>"));
            ComponentProvider.UniqueInstance.Load(config, "tasks");
        }

        private static TaskChannelLogger NewLogger(string name, string label = "route 7")
        {
            var descriptor = (ListenerDescriptor)TaskDescriptorFactory.CreateTaskDescriptor(TaskType.LISTENER);
            descriptor.Label = label;
            // The file name says ch3, but the logger's channel index is 2, which parsing reports
            // as OriginalChannelIndex.
            return new TaskChannelLogger(Path.Combine(Path.GetTempPath(), name + "_ch3.txt"), 2, descriptor);
        }

        private static ClientCallResultMessage CallResult(uint callId, int second, double lat = 0)
        {
            // A nonzero latitude is what marks GPS as valid; longitude stays 0.
            var header = new MessageHeader(2, Start.AddSeconds(second), lat != 0, lat, 0, 0);
            // Every result has the same fixed figures and SUCCESS, so only the call id and time
            // vary.
            return new ClientCallResultMessage(header, callId, 45, 5, 60, 20, Welsaro.Components.Messages.CallResult.SUCCESS);
        }

        [Fact]
        public void ChannelFileWrittenWhileLoggingParsesBackWithItsDescriptor()
        {
            var logger = NewLogger("written");
            logger.ChannelMetaData.Make = "Acme";
            logger.Open();
            logger.LogMessage(CallResult(1, 0));
            logger.LogMessage(CallResult(2, 30));
            logger.Close();
            // The last cycle's result is added to the closed file.
            logger.LogMessageLastCycle(CallResult(3, 60));
            // Closing again after the late append finishes the file.
            logger.Close();

            var parsed = TaskChannelLogger.ParseFile(logger.FilePath);

            Assert.Equal("route 7", Assert.IsType<ListenerDescriptor>(parsed.TaskDescriptor).Label);
            Assert.Equal("Acme", parsed.ChannelMetaData.Make);
            Assert.Equal(2u, parsed.OriginalChannelIndex);
            // Nothing marked the logger complete, so the parsed copy is incomplete, and all three
            // call ids come back in order.
            Assert.False(parsed.IsComplete);
            Assert.Equal(new uint[] { 1, 2, 3 }, parsed.GetMessages<ClientCallResultMessage>().Select(m => m.CallID));
        }

        [Fact]
        public void FactoryReadsMetadataKeysWrittenLowerCase()
        {
            // Lower-case metadata keys still pick the LISTENER descriptor and fill its Label.
            var descriptor = TaskDescriptorFactory.CreateTaskDescriptor(new Dictionary<string, string> { { "tasktype", "LISTENER" }, { "label", "x" } });

            Assert.Equal("x", Assert.IsType<ListenerDescriptor>(descriptor).Label);
        }

        [Fact]
        public void SavedCompleteLoggerParsesBackComplete()
        {
            var logger = NewLogger("saved");
            logger.AddMessage(CallResult(1, 0));
            logger.MarkAsComplete(true);
            var path = Path.Combine(Path.GetTempPath(), "saved_copy.txt");

            // Save writes to another path, yet the parsed logger reports the original FilePath, so
            // that path is stored in the saved content.
            logger.Save(path);
            var parsed = TaskChannelLogger.ParseFile(path);

            Assert.True(parsed.IsComplete);
            Assert.Equal(logger.FilePath, parsed.FilePath);
            Assert.Single(parsed.Messages);
        }

        [Fact]
        public void MergeTakesMessagesOnlyFromTheSameTaskClass()
        {
            var logger = NewLogger("merge");
            var same = NewLogger("merge_same");
            same.AddMessage(CallResult(7, 0));
            var other = NewLogger("merge_other");
            other.TaskDescriptor.FriendlyTaskClassName = "Voice Quality";
            other.AddMessage(CallResult(8, 10));

            // The first pair share the class name Listener, so the merge succeeds. Renaming the
            // other's class makes it refuse and take nothing, leaving only call 7.
            Assert.True(logger.MergeTaskChannelLogger(same));
            Assert.False(logger.MergeTaskChannelLogger(other));
            Assert.Equal(new uint[] { 7 }, logger.GetMessages<ClientCallResultMessage>().Select(m => m.CallID));
        }

        [Fact]
        public void CloneIsIndependentOfTheOriginal()
        {
            var logger = NewLogger("clone");
            logger.ChannelMetaData.Make = "Acme";
            logger.AddMessage(CallResult(1, 0));

            // The clone gets its own metadata, descriptor and messages. Edits and additions on it
            // leave the original's values and single message untouched, and even the copied
            // message is a different object.
            var clone = logger.Clone();
            clone.ChannelMetaData.Make = "Other";
            ((ListenerDescriptor)clone.TaskDescriptor).Label = "other";
            clone.AddMessage(CallResult(2, 30));

            Assert.Equal("Acme", logger.ChannelMetaData.Make);
            Assert.Equal("route 7", ((ListenerDescriptor)logger.TaskDescriptor).Label);
            Assert.Single(logger.Messages);
            Assert.Equal(2, clone.Messages.Count());
            Assert.NotSame(logger.Messages.Single(), clone.Messages.First());
        }

        [Fact]
        public void ReplaceGpsInformationTakesThePositionOfTheClosestPristineCall()
        {
            var logger = NewLogger("gps");
            logger.AddMessage(CallResult(5, 100));
            var pristine = NewLogger("gps_pristine");
            pristine.AddMessage(CallResult(5, 40, 51.5));
            pristine.AddMessage(CallResult(5, 99, 48.1));
            pristine.AddMessage(CallResult(6, 100, 40.0));

            // Only pristine results with the same call id, 5, are candidates. The one at 99 s is 1
            // s from the logged call at 100 s, closer than the one at 40 s, so latitude 48.1 is
            // taken. Call 6, though stamped exactly 100 s, has another id.
            logger.ReplaceGpsInformation(pristine);

            var header = logger.Messages.Single().Header;
            Assert.True(header.IsGPSValid);
            Assert.Equal(48.1, header.GPSLat);
        }
    }
}
