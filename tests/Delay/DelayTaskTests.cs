/*
 * Exercises the delay task from descriptor to logged result. It covers a descriptor's round trip
 * through its metadata, the Nomad task's measured delay and log, a device status it does not map,
 * and the legacy task's alternating cycles and its refusal to start without a usable box. Each
 * test makes a DelayTaskManager and creates the task from Descriptor plus a device: Hydra for the
 * Nomad task, null for the legacy one. Run then starts the task and gathers cycle results until
 * TaskCompleted. xUnit builds a new instance for each test and disposes it afterwards, so the
 * constructor and Dispose bracket every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Miroria.Components.Hardware.Source;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.Tasks.Delay.Model;
using Xunit;

namespace Welsaro.Tests.Delay
{
    /// <summary>
    /// Runs 024's delay tasks as the program does, through DelayTaskManager: the Nomad task on a Hydra
    /// box of the NomadNativeAPI stand-in (path delay 180 ms plus 10 ms per channel between source and
    /// destination), the legacy task on the Muse box of the dmuHelper/MuseDeviceEnum stand-ins (path
    /// delay 150 ms). Start moves the process into the assembly folder, so each test gives the working
    /// directory back. The Nomad task names WPF's MessageBox (for a missing chirp file), which Mono
    /// compiles only when PresentationFramework resolves: here to the MessageBox of the tests
    /// (tests/NomadLogging).
    /// </summary>
    public class DelayTaskTests : IDisposable
    {
        /// <summary>
        /// Kept in a static field so that Dispose removes the same delegate the constructor added.
        /// </summary>
        private static readonly ResolveEventHandler Wpf = (s, e) =>
            new AssemblyName(e.Name).Name == "PresentationFramework" ? typeof(System.Windows.MessageBox).Assembly : null;
        private readonly string _previousDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// A fresh folder for each test instance; Dispose removes it if the run created it.
        /// </summary>
        private readonly string _logFile = Path.Combine(Path.GetTempPath(), "delay" + Guid.NewGuid().ToString("N"), "run.txt");

        public DelayTaskTests()
        {
            AppDomain.CurrentDomain.AssemblyResolve += Wpf;
        }

        public void Dispose()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= Wpf;
            // Clears the box setting the theory puts in MUSE_STANDIN_DEVICES so that it does not
            // carry into later tests.
            Environment.SetEnvironmentVariable("MUSE_STANDIN_DEVICES", null);
            if (Directory.Exists(Path.GetDirectoryName(_logFile)))
            {
                Directory.Delete(Path.GetDirectoryName(_logFile), true);
            }
            Environment.CurrentDirectory = _previousDirectory;
        }

        /// <summary>
        /// Each cycle takes three samples 10 ms apart, from channel 0 to the given destination,
        /// measured on the leading edge; subtract is the constant taken off each sample.
        /// </summary>
        private static DelayTaskDescriptor Descriptor(int destination, int cycles, bool alternate, int subtract)
        {
            var descriptor = (DelayTaskDescriptor)TaskDescriptorFactory.CreateTaskDescriptor(TaskType.DELAY);
            descriptor.SourceChannelIndex = 0;
            descriptor.DestinationChannelIndex = destination;
            descriptor.SamplesPerCycle = 3;
            descriptor.SampleSpacingMs = 10;
            descriptor.Cycles = cycles;
            descriptor.AlternateChannels = alternate;
            descriptor.DelaySubtractionConstant = subtract;
            descriptor.MeasurementMethod = DelayMeasurementMethod.LEADING_EDGE;
            return descriptor;
        }

        private IAudioDevice Hydra()
        {
            Environment.CurrentDirectory = FirmwareExtractor.OutputDirectory;
            return Welsaro.Tests.Hardware.NomadBoxes.Devices.Values.First();
        }

        /// <summary>Runs the task to its end and gives the cycles the source channel reported.</summary>
        private List<CycleResult> Run(DelayTaskManager manager)
        {
            var cycles = new List<CycleResult>();
            var completed = new ManualResetEvent(false);
            // Both handlers are attached before Start so that no cycle or completion is missed,
            // and the run must finish within 30 s.
            manager.Channels.First().CycleResult += (s, e) => cycles.Add(e.ArgValue);
            manager.Task.TaskCompleted += (s, e) => completed.Set();
            manager.Start(_logFile);
            Assert.True(completed.WaitOne(30000));
            return cycles;
        }

        [Fact]
        public void DescriptorIsMadeByItsTaskTypeAndReadBackFromItsMetadata()
        {
            var descriptor = Assert.IsType<DelayTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(TaskType.DELAY));
            // A new descriptor defaults to the two-way method; the test then moves several fields
            // away from their defaults.
            Assert.Equal(DelayMeasurementMethod.TWO_WAY_PRIOR_CONFERENCE_LATENCY_REMOVAL, descriptor.MeasurementMethod);
            descriptor.SampleSpacingMs = 500;
            descriptor.MeasurementMethod = DelayMeasurementMethod.TRAILING_EDGE;
            descriptor.AudioInterface = AudioInterface.Wideband;
            descriptor.SelectedExternalDevice = Welsaro.Components.TaskFramework.ExternalDevice.NONE;

            // Reads a second descriptor back from the first one's metadata, and each changed field
            // must survive the trip.
            var read = Assert.IsType<DelayTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(descriptor.MetaData));

            Assert.Equal(TaskType.DELAY, read.TaskType);
            Assert.Equal("Voice Delay", read.FriendlyTaskClassName);
            Assert.Equal(500, read.SampleSpacingMs);
            Assert.Equal(DelayMeasurementMethod.TRAILING_EDGE, read.MeasurementMethod);
            Assert.Equal(AudioInterface.Wideband, read.AudioInterface);
            Assert.Equal(Welsaro.Components.TaskFramework.ExternalDevice.NONE, read.SelectedExternalDevice);
        }

        [Fact]
        public void NomadCycleMeasuresThePathLessTheSubtractionConstantAndLogsIt()
        {
            var manager = new DelayTaskManager();
            // Destination 1, one cycle, constant 5: the path is 180 + 10 = 190 ms, and taking off
            // 5 gives 185 ms per sample.
            manager.CreateTask(Descriptor(1, 1, false, 5), Hydra());
            Assert.IsType<NomadDelayTask>(manager.Task);
            // With a device passed in, the Nomad task reports that no further device is needed;
            // the legacy task, created with null, reports that it needs one.
            Assert.False(manager.NeedsDevice);

            var cycle = Assert.Single(Run(manager));

            Assert.Equal(DelayCycleResult.SUCCESS, cycle.Stats.Result);
            Assert.Equal(DelayMeasurementMethod.LEADING_EDGE, cycle.Stats.MeasurementMethod);
            Assert.Equal(new float[] { 185, 185, 185 }, cycle.Samples.Select(s => s.DelayMS));
            Assert.Equal(185f, cycle.Stats.MedianDelay);
            // The channel's log file is parsed back, and it holds the descriptor and one result
            // message per sample.
            var logged = TaskChannelLogger.ParseFile(manager.Channels.First().Logger.FilePath);
            Assert.IsType<DelayTaskDescriptor>(logged.TaskDescriptor);
            Assert.Equal(new float[] { 185, 185, 185 }, logged.GetMessages<DelayResultMessage>().Select(m => m.DelayMS));
        }

        [Fact]
        public void NomadStatusTheTaskDoesNotMapGivesAnIncompleteCycleWithoutSamples()
        {
            // An analog source (channel 0) and a digital destination (channel 2) are refused by
            // the device as a parameter error.
            var manager = new DelayTaskManager();
            manager.CreateTask(Descriptor(2, 1, false, 0), Hydra());

            var cycle = Assert.Single(Run(manager));

            Assert.Equal(DelayCycleResult.INCOMPLETE, cycle.Stats.Result);
            Assert.Null(cycle.Samples);
            Assert.Equal(0f, cycle.Stats.AverageDelayMS);
            Assert.Empty(manager.Task.LastResults);
        }

        [Fact]
        public void MuseCyclesAlternateTheChannelsAndSubtractTheConstant()
        {
            var manager = new DelayTaskManager();
            // Two alternating cycles with constant 20: the Muse path is 150 ms, so each sample
            // reads 130 ms, and the second cycle swaps source and destination (0 to 1, then 1 to
            // 0).
            manager.CreateTask(Descriptor(1, 2, true, 20), null);
            Assert.IsType<DelayTask>(manager.Task);
            Assert.True(manager.NeedsDevice);

            var cycles = Run(manager);

            Assert.Equal(2, cycles.Count);
            Assert.All(cycles, c => Assert.Equal(DelayCycleResult.SUCCESS, c.Stats.Result));
            Assert.Equal(new uint[] { 0, 1 }, cycles.Select(c => c.Stats.SourceChannelIndex));
            Assert.Equal(new uint[] { 1, 0 }, cycles.Select(c => c.Stats.RecordChannelIndex));
            Assert.All(cycles.SelectMany(c => c.Samples), s => Assert.Equal(130f, s.DelayMS));
        }

        [Theory]
        [InlineData("None", "Failed to find Welsaro hardware")]
        [InlineData("Mini", "Failed to load device firmware")]
        public void MuseTaskDoesNotStartWithoutAUsableBox(string boxes, string error)
        {
            // With "None", Start finds no hardware; with "Mini", it finds a box but cannot load
            // its firmware. Either way, Start throws a plain Exception with that message.
            Environment.SetEnvironmentVariable("MUSE_STANDIN_DEVICES", boxes);
            var manager = new DelayTaskManager();
            manager.CreateTask(Descriptor(1, 1, false, 0), null);

            Assert.Equal(error, Assert.Throws<Exception>(() => manager.Start(_logFile)).Message);
        }
    }
}
