/*
 * Checks the audio-quality task descriptors and their completion step. The first test creates
 * descriptors of four task types through TaskDescriptorFactory, sets their fields, and rebuilds
 * each one from its MetaData to show the values come back; it also edits the XML by hand. The
 * other tests build PTT descriptors and TaskChannelLogger logs with the Descriptor, Score and
 * Event helpers at the end. They then call CompleteData and check the CompletionState and, for the
 * target side, the messages added to its log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.PTT;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Data;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Xunit;

namespace Welsaro.Tests.AudioQuality
{
    /// <summary>
    /// 023's audio-quality tasks as the program joins them: descriptors made by task type through
    /// tasks.config, and the completion of a PTT task's channel logs after the run. The task runs
    /// themselves can't be followed here: every audio-quality channel builds its live monitor through
    /// Dispatcher.Invoke(Action), which Mono's WindowsBase lacks (see README).
    /// </summary>
    public class AudioQualityTaskTests
    {

        [Fact]
        public void DescriptorIsMadeByItsTaskTypeAndReadBackFromItsMetadata()
        {
            // Assert.IsType checks that the factory picked the concrete class for the task type
            // and returns it typed, so its own fields can be set.
            var descriptor = Assert.IsType<RecordOnlyAQTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(TaskType.AQ_RECORD_ONLY));
            descriptor.ExternalDeviceChannelIndex = 2;
            descriptor.SelectedExternalDevice = ExternalDevice.LocalSourceOnly;
            // The friendly name is built from the chosen device and a one-based channel: index 2
            // reads as channel 3.
            Assert.Equal("Source Only task on channel 3", descriptor.ExternalDeviceFriendlyName);
            descriptor.CycleCount = 4;
            descriptor.ScoringModel = ScoreModel.P863;
            descriptor.SampleRate = AudioSampleRate.Rate48kHz;
            var duplex = Assert.IsType<AQFullDuplexTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(TaskType.AQ_FULL_DUPLEX));
            duplex.AuxReferenceFilePath = "aux_ref.wav";
            var mobile = Assert.IsType<MobileAQTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(TaskType.AQ_MOBILE));
            mobile.ConnectionInfo.Host = "10.9.8.7";
            var ptt = Assert.IsType<AQPTTTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(TaskType.AQ_PTT));
            // A clone's connection is its own.
            ((MobileAQTaskDescriptor)mobile.Clone()).ConnectionInfo.Host = "10.1.1.1";

            // Rebuilding from MetaData must give back the same concrete class with every field set
            // above.
            var read = Assert.IsType<RecordOnlyAQTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(descriptor.MetaData));

            Assert.Equal(TaskType.AQ_RECORD_ONLY, read.TaskType);
            Assert.Equal(ExternalDevice.LocalSourceOnly, read.SelectedExternalDevice);
            Assert.Equal(4u, read.CycleCount);
            Assert.Equal(ScoreModel.P863, read.ScoringModel);
            Assert.Equal(AudioSampleRate.Rate48kHz, read.SampleRate);
            // The source file is never set by hand; with the 48 kHz rate, the read-back descriptor
            // names a 48 kHz reference file.
            Assert.Equal("swb_ref_48kHz.wav", Path.GetFileName(read.SourceFilePath));
            var readDuplex = Assert.IsType<AQFullDuplexTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(duplex.MetaData));
            Assert.Equal(new[] { "aux_ref.wav", "Full-Duplex" }, new[] { readDuplex.AuxReferenceFilePath, readDuplex.FriendlyTaskTypeName });
            // For PTT only the display name is compared, because no fields were set on it.
            Assert.Equal(ptt.FriendlyTaskTypeName, TaskDescriptorFactory.CreateTaskDescriptor(ptt.MetaData).FriendlyTaskTypeName);
            // This is still the host set before cloning, so changing the clone's host left the
            // original alone.
            Assert.Equal("10.9.8.7", Assert.IsType<MobileAQTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(mobile.MetaData)).ConnectionInfo.Host);
            // A field without name and value first in the XML is dropped, and the fields after it are read.
            var xml = descriptor.GetXElement();
            xml.AddFirst(new XElement("descriptorfield"));
            Assert.Equal(4u, Assert.IsType<RecordOnlyAQTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(xml)).CycleCount);
        }

        [Fact]
        public void PTTContactDataOfTheTargetTakesTheSourcesScoresAndPairsPressesWithFirstPackets()
        {
            // All message times are offsets from this one UTC start, so the latencies below come
            // out in whole milliseconds.
            var start = new DateTime(2026, 3, 1, 12, 0, 0, DateTimeKind.Utc);
            // The target descriptor names channel 0 as its other side, and the source log is
            // channel 0 with a descriptor naming channel 1, so each side points at the other.
            var target = Descriptor(ExternalDevice.PTT_LOCAL_TARGET, 0);
            var targetLog = new TaskChannelLogger(1, target);
            // The target's own uplink score of 1.5 is expected to be replaced by the source's
            // downlink score of 3.9.
            targetLog.AddMessage(Score(1, start, AudioTransferDirection.Uplink, 1.5f));
            // Two first-packet events on the target are set against three presses on the source.
            // One comes 800 ms after the press at 0 s, the other 650 ms after the press at 30 s
            // (30.65 − 30). The press at 60 s has no packet and gives no latency.
            targetLog.AddMessage(Event(PTTEvent.TARGET_FIRST_PKT_RCVD, start.AddMilliseconds(800)));
            targetLog.AddMessage(Event(PTTEvent.TARGET_FIRST_PKT_RCVD, start.AddSeconds(30.65)));
            var sourceLog = new TaskChannelLogger(0, Descriptor(ExternalDevice.PTT_LOCAL_SOURCE, 1));
            sourceLog.AddMessage(Score(1, start.AddSeconds(1), AudioTransferDirection.Downlink, 3.9f));
            sourceLog.AddMessage(Event(PTTEvent.PTT_DOWN, start));
            sourceLog.AddMessage(Event(PTTEvent.PTT_DOWN, start.AddSeconds(30)));
            sourceLog.AddMessage(Event(PTTEvent.PTT_DOWN, start.AddSeconds(60)));

            // The list holds both logs, so the target can reach the source's score and presses
            // while completing its own log.
            var result = target.CompleteData(targetLog, new List<TaskChannelLogger> { targetLog, sourceLog });

            Assert.Equal(CompletionState.Complete, result.State);
            // After completion, the target's log holds one P862 summary, still marked Uplink but
            // carrying the source's score.
            var uplink = Assert.Single(targetLog.GetMessages<P862SummaryResultMessage>());
            Assert.Equal(AudioTransferDirection.Uplink, uplink.TransferDirection);
            Assert.Equal(3.9f, uplink.Score);
            // The latencies are sorted in descending order before comparing, so the check does not
            // depend on the order in which they were added.
            Assert.Equal(new float[] { 800, 650 }, targetLog.GetMessages<PTHLatencyMessage>().Select(m => m.LatencyMS).OrderByDescending(l => l));
        }

        [Fact]
        public void MobileDataOfAnotherDescriptorFailsToComplete()
        {
            var log = new TaskChannelLogger(0, Descriptor(ExternalDevice.PTT_LOCAL_SOURCE, 1));

            // A MobileAQTaskDescriptor given a log made for a PTT descriptor ends in Error.
            var result = new MobileAQTaskDescriptor().CompleteData(log, new List<TaskChannelLogger> { log });

            Assert.Equal(CompletionState.Error, result.State);
        }

        [Fact]
        public void PTTContactDataOfARemoteSideWaitsForTheMerge()
        {
            var source = Descriptor(ExternalDevice.PTT_REMOTE_SOURCE, 1);
            var log = new TaskChannelLogger(0, source);

            // A remote-source side cannot complete on its own; it reports Incomplete with a
            // message asking for the merge.
            var result = source.CompleteData(log, new List<TaskChannelLogger> { log });

            Assert.Equal(CompletionState.Incomplete, result.State);
            Assert.Equal("This file must be merged with a remote source channel", result.Message);
        }

        private static AQPTTTaskDescriptor Descriptor(ExternalDevice device, uint otherChannel)
        {
            // Every PTT descriptor in these tests uses the stationary contact scenario; only the
            // device role and the other channel differ.
            var descriptor = Assert.IsType<AQPTTTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(TaskType.AQ_PTT));
            descriptor.Scenario = PTTScenario.CONTACT_STATIONARY;
            descriptor.ExternalDeviceChannelIndex = otherChannel;
            descriptor.SelectedExternalDevice = device;
            return descriptor;
        }

        private static P862SummaryResultMessage Score(uint cycle, DateTime time, AudioTransferDirection direction, float score)
        {
            // Only the header time, cycle, time, direction and score matter to these tests; the
            // remaining arguments are zeros or fixed values.
            return new P862SummaryResultMessage(new MessageHeader(0, time), cycle, time, direction, score, 0, 0, "cycle.wav", AudioClassification.Normal, 0);
        }

        private static PTTEventMessage Event(PTTEvent pttEvent, DateTime time)
        {
            // Every event carries the same fixed device address; only the event type and the time
            // differ.
            return new PTTEventMessage(new MessageHeader(0, time), 1, pttEvent, "00:02:5B:12:34:56", time);
        }
    }
}
