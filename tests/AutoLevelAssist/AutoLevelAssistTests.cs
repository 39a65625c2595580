/*
 * Drives the auto-level assist with scores raised by hand and checks where it leaves the input and
 * output levels of a mock audio channel. ScoredChannel's Downlink and Uplink raise the score
 * events of an audio quality channel, and each test then reads the levels back from its
 * AudioChannel. Started begins every run the way a session does, with both levels at the
 * algorithms' start levels. UplinkCheck is driven the same way, through an AudioQualityTaskManager
 * that holds two such channels. WpfResolution and the Application class let the algorithms' WPF
 * calls run under Mono.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Reactive.Subjects;
using Welsaro.Components.GPS;
using Welsaro.Components.Messages;
using Welsaro.Components.Tasks.AudioQuality;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.TaskFramework.Tasks.Interfaces;
using Welsaro.Nomad.AutoLevelAssist.Model;
using Welsaro.Nomad.AutoLevelAssist.ViewModel;
using Welsaro.Nomad.Mocks;
using Xunit;

namespace Welsaro.Tests.AutoLevelAssist
{
    public class AutoLevelAssistTests
    {
        /// <summary>
        /// These are the levels ScoredChannel gives its mock audio channel, and the tests expect
        /// them back after a cancel or after a pre-seek that found no sound.
        /// </summary>
        private const int SavedInput = 40;
        private const int SavedOutput = 20;

        /// <summary>
        /// The algorithms collect their scores on Application.Current's dispatcher, and Mono has no
        /// WPF: PresentationFramework resolves to the Application below (see WpfResolution).
        /// </summary>
        private static AutoLevelAssistChannel Started(ScoredChannel aq)
        {
            var channel = new AutoLevelAssistChannel(aq);
            // As the session starts a channel.
            channel.Start();
            // Puts both levels at the algorithms' start levels before any score arrives; in these
            // tests the downlink one reads back as input 0.
            channel.UpdateInputLevel(channel.DownlinkAlgorithm.StartLevel);
            channel.UpdateOutputLevel(channel.UplinkAlgorithm.StartLevel);
            return channel;
        }

        [Fact]
        public void ChannelLevelsToItsBestScoresAndTheResultAppliesThem()
        {
            var aq = new ScoredChannel(0);
            var channel = Started(aq);
            int done = 0;
            channel.Done += (s, e) => done++;
            var inputLevels = new List<int>();
            var outputLevels = new List<int>();

            // Downlink: silent below input level 10, best at 16; uplink best at output level 23.
            while (!channel.DownlinkAlgorithm.IsDone)
            {
                int level = aq.AudioChannel.InputLevel;
                inputLevels.Add(level);
                // Score by level is 0 below 10, otherwise 4.0 less 0.1 per step away from 16:
                // level 10 gives 3.4, 13 gives 3.7, 16 gives 4.0 and 22 gives 3.4.
                aq.Downlink(level < 10 ? 0 : 4.0f - Math.Abs(level - 16) * 0.1f);
            }
            while (!channel.UplinkAlgorithm.IsDone)
            {
                int level = aq.AudioChannel.OutputLevel;
                outputLevels.Add(level);
                // Uplink score is 4.2 less 0.1 per step away from 23, so 20 and 26 both give 3.9;
                // every uplink file carries insGain -3.
                aq.Uplink(4.2f - Math.Abs(level - 23) * 0.1f, -3);
            }

            // Pre-seek raises the input by 5 through the silent files at 0 and 5 and hears sound
            // at 10, which then gets three more files. After that, each level gets three files and
            // the climb moves by 3. The downlink stops two levels past its best of 16, and the
            // uplink, starting at 14, stops one level past its best of 23.
            Assert.Equal(new[] { 0, 5, 10, 10, 10, 10, 13, 13, 13, 16, 16, 16, 19, 19, 19, 22, 22, 22 }, inputLevels);
            Assert.Equal(new[] { 14, 14, 14, 17, 17, 17, 20, 20, 20, 23, 23, 23, 26, 26, 26 }, outputLevels);
            Assert.True(channel.IsDone);
            // Done fires once for the channel, not once per direction.
            Assert.Equal(1, done);
            Assert.Equal(100, channel.DownlinkAlgorithm.ProgressPercent);

            // ApplyChanges sets each level to the best one its algorithm found: 16 (score 4.0) for
            // input and 23 (score 4.2) for output.
            new ResultViewModel(channel).ApplyChanges();

            Assert.Equal(16, aq.AudioChannel.InputLevel);
            Assert.Equal(23, aq.AudioChannel.OutputLevel);
        }

        [Fact]
        public void PreSeekGivesUpAfterSevenSilentFilesAndTheResultKeepsTheSavedLevels()
        {
            var aq = new ScoredChannel(0);
            var channel = Started(aq);

            for (int file = 0; file < 7; file++)
            {
                Assert.False(channel.DownlinkAlgorithm.IsDone);
                // Each silent file raises the input by 5, so the seven files are scored at 0, 5,
                // 10 and so on up to 30.
                Assert.Equal(file * 5, aq.AudioChannel.InputLevel);
                aq.Downlink(0);
            }

            // Seven silent files end the downlink with no steps recorded, so the result has no
            // input level to offer.
            Assert.True(channel.DownlinkAlgorithm.IsDone);
            Assert.Empty(channel.DownlinkAlgorithm.Steps);
            var result = new ResultViewModel(channel);
            Assert.False(result.IsInputLevelValid);
            Assert.False(result.InputOptions[0].IsEnabled);
            // With the input marked invalid, ApplyChanges leaves both levels at the saved 40 and
            // 20 rather than at any pre-seek level.
            result.ApplyChanges();
            Assert.Equal(SavedInput, aq.AudioChannel.InputLevel);
            Assert.Equal(SavedOutput, aq.AudioChannel.OutputLevel);
        }

        [Fact]
        public void OverloadEndsTheClimbAtTheCurrentLevel()
        {
            var aq = new ScoredChannel(0);
            var channel = Started(aq);
            // The first file has sound, so pre-seek ends at input 0. That level then takes three
            // more files and the climb moves to 3, just as it did at 10 in the first test.
            aq.Downlink(3.0f);
            for (int file = 0; file < 3; file++)
            {
                aq.Downlink(3.0f);
            }
            Assert.Equal(3, aq.AudioChannel.InputLevel);

            // Once overdrive is set, the three files at level 3 finish the downlink with no
            // further step, so the input stays at 3 and the best step is 3.
            channel.DownlinkAlgorithm.SetOverdrive();
            for (int file = 0; file < 3; file++)
            {
                Assert.False(channel.DownlinkAlgorithm.IsDone);
                aq.Downlink(3.5f);
            }

            Assert.True(channel.DownlinkAlgorithm.IsDone);
            Assert.Equal(3, aq.AudioChannel.InputLevel);
            Assert.Equal(3u, channel.DownlinkAlgorithm.GetBestStep().AudioLevel);
        }

        [Fact]
        public void MissedUplinkFileIsFlaggedAndNotScored()
        {
            var aq = new ScoredChannel(0);
            var channel = Started(aq);
            int missed = 0, cycles = 0;
            channel.MissedUplink += (s, e) => missed++;
            channel.CycleDone += (s, e) => cycles++;

            // A score of 0 with insGain 0 counts as an uplink file that never arrived: the flag is
            // set, MissedUplink and CycleDone each fire once, and no score is stored.
            aq.Uplink(0, 0);

            Assert.True(channel.MissedUplinkScore);
            Assert.Equal(1, missed);
            Assert.Equal(1, cycles);
            Assert.Empty(channel.UplinkAlgorithm.Scores);
        }

        [Fact]
        public void CancelRestoresTheSavedLevelsAndIgnoresLaterScores()
        {
            var aq = new ScoredChannel(0);
            var channel = Started(aq);
            // One silent downlink file and one uplink file are scored while the input stands away
            // from its saved 40.
            aq.Downlink(0);
            aq.Uplink(3.0f, -2);
            Assert.NotEqual(SavedInput, aq.AudioChannel.InputLevel);

            // Stop(true) cancels the run: the channel counts as done and both levels go back to 40
            // and 20.
            channel.Stop(true);
            // This score arrives after the cancel and is not stored, so Scores still holds only
            // the silent file from before.
            aq.Downlink(3.0f);

            Assert.True(channel.IsDone);
            Assert.Equal(SavedInput, aq.AudioChannel.InputLevel);
            Assert.Equal(SavedOutput, aq.AudioChannel.OutputLevel);
            Assert.Single(channel.DownlinkAlgorithm.Scores);
        }

        [Fact]
        public void UplinkCheckEndsWhenEveryChannelAnsweredAndListsTheMissedOnes()
        {
            var found = new ScoredChannel(0);
            var missing = new ScoredChannel(1);
            // Two channels share one task manager; channel 1 will answer only with the 0 score and
            // 0 insGain that count as a missed uplink file.
            var taskManager = new AudioQualityTaskManager();
            taskManager.Channels.Add(found);
            taskManager.Channels.Add(missing);
            var check = new UplinkCheck(taskManager);
            int done = 0;
            check.Done += (s, e) => done++;
            check.Start();

            found.Uplink(3.1f, -2);
            // Done does not fire while channel 1 has not answered yet.
            Assert.Equal(0, done);
            missing.Uplink(0, 0);

            Assert.Equal(1, done);
            Assert.True(check.Channels[0].FoundUplinkFile);
            // One missed channel fails the whole check, and only that channel, logical index 1, is
            // listed as an error.
            Assert.False(check.Status.Success);
            Assert.Equal(1u, Assert.Single(check.Status.ErrorChannels).LogicalChannelIndex);
        }
    }

    /// <summary>
    /// An audio quality channel on one of the program's mock audio channels (032), at the saved
    /// levels 40 in and 20 out, whose scores the tests raise.
    /// </summary>
    internal class ScoredChannel : IAudioQualityChannel
    {
        /// <summary>
        /// The index is the logical channel index stamped on every score header and is also passed
        /// to MockAudioChannel; the levels start at the saved 40 and 20.
        /// </summary>
        public ScoredChannel(uint index)
        {
            LogicalChannelIndex = index;
            AudioChannel = new MockAudioChannel(null, (int)index) { InputLevel = 40, OutputLevel = 20 };
        }

        public void Downlink(float score)
        {
            // The event is raised synchronously, so listeners have acted on the score before
            // Downlink returns; downlink files always carry insGain -2.
            OnDownlinkScore?.Invoke(this, new GenericEventArgs<MOSSummaryResultBaseMessage>(Summary(AudioTransferDirection.Downlink, score, -2)));
        }

        public void Uplink(float score, float insGain)
        {
            OnUplinkScore?.Invoke(this, new GenericEventArgs<MOSSummaryResultBaseMessage>(Summary(AudioTransferDirection.Uplink, score, insGain)));
        }

        /// <summary>
        /// Builds a P862 summary stamped with the current UTC time for this channel's logical
        /// index, with the given direction, score and insGain and a Normal classification.
        /// </summary>
        private MOSSummaryResultBaseMessage Summary(AudioTransferDirection direction, float score, float insGain)
        {
            var time = DateTime.UtcNow;
            return new P862SummaryResultMessage(new MessageHeader(LogicalChannelIndex, time), 1, time, direction, score, insGain, 0, "cycle.wav", AudioClassification.Normal, 0);
        }

        public IAudioChannel AudioChannel { get; }
        public AudioStats DownlinkStats { get; } = new AudioStats();
        public AudioStats UplinkStats { get; } = new AudioStats();
        public uint LogicalChannelIndex { get; set; }
        public bool IsRecording => true;
        public event EventHandler<GenericEventArgs<MOSSummaryResultBaseMessage>> OnDownlinkScore;
        public event EventHandler<GenericEventArgs<MOSSummaryResultBaseMessage>> OnUplinkScore;

        /// <summary>
        /// The rest of the interface is inert: properties only hold what is set, methods do
        /// nothing, the consumer list stays empty and no other event is raised.
        /// </summary>
        public string ReferenceFilePath { get; set; }
        public string Status { get; set; }
        public bool IsSourcing => false;
        public uint CurrentCycle { get; set; }
        public AudioQualityTaskManager TaskManager { get; set; }
        public AudioQualityChannelDescriptor ChannelDescriptor { get; set; }
        public bool IsLiveMonitoringEnabled { get; set; }
        public AudioServerManager AudioServerMgr { get; set; }
        public bool StoppedExternally { get; set; }
        public void Start(string logFilePath, Guid sessionGuid, Guid campaignGuid) { }
        public void Stop() { }
        public void Pause() { }
        public void OnRecordCycleCompleted(MOSSummaryResultBaseMessage summaryMessage, bool logMessage, bool addToStats) { }
        public void OnRecordCycleCompleted(MOSSummaryResultBaseMessage summaryMessage, MOSDetailResultBaseMessage detailMessage, int cyclecount) { }
        public void OnRecordCycleCompleted(MOSSummaryResultBaseMessage summaryMessage, MOSDetailResultBaseMessage detailMessage) { }
        public void OnRecordEchoCycleCompleted(MOSSummaryResultBaseMessage summaryMessage) { }
        public void OnSourceCycleCompleted(object data) { }
        public void MonitorAudio(bool enable) { }
        public AudioTransferDirection TransferDirectionNeeded => AudioTransferDirection.Uplink;
        public void AddScore(MOSSummaryResultBaseMessage score) { }
        public void AddScores(IEnumerable<MOSSummaryResultBaseMessage> scores) { }
        public IList<IScoreConsumer> Consumers { get; } = new List<IScoreConsumer>();
        public void AddConsumer(IScoreConsumer consumer) { }
        public void RemoveConsumer(IScoreConsumer consumer) { }
        public void ClearConsumers() { }
        public Subject<ITaskWorkItem> ActiveItemChanged { get; set; }
        public ChannelMetaData MetaData { get; set; }
        public TaskDescriptor TaskDescriptor { get; set; }
        /// <summary>
        /// Created signalled, so any wait on it returns at once.
        /// </summary>
        public ManualResetEvent ReadyWaitEvent { get; } = new ManualResetEvent(true);
        public ITaskWorkItem ActiveItem { get; set; }
        public Guid TaskDescriptorGuid { get; set; }
        public Guid SessionGuid { get; }
        public Guid CampaignGuid { get; }
        public string LogFilePath { get; }
        public TaskChannelLogger Logger { get; }
        public List<IMessage> GetMessageList() => new List<IMessage>();
        public ITaskChannelViewModel GetViewModel() => null;
        public void UpdateGpsProvider(IGPSProvider newProvider) { }
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<EventArgs> ActiveItemStarted;
        public event EventHandler<EventArgs> ActiveItemFinished;
        public event EventHandler<PropertyChangedEventArgs> ActiveItemPropertyChanged;
        public event TaskMessageEventHandler Warning;
        public event TaskMessageEventHandler Error;
        public event EventHandler<GenericEventArgs<string>> MessageFromChannel;
        public event EventHandler RequestNewGps;
    }
}

namespace Welsaro.Tests.AutoLevelAssist
{
    /// <summary>
    /// Mono marks a reference it failed to load as missing for good, and some tests' code walks
    /// every loaded assembly's references: so PresentationFramework resolves to the tests' own WPF
    /// types (this Application, the MessageBox of tests/NomadLogging) from the moment the tests load.
    /// </summary>
    internal static class WpfResolution
    {
        /// <summary>
        /// Marked with the attribute declared below; the C# compiler recognises that attribute by
        /// its full name.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Install()
        {
            // Answers only for PresentationFramework, with the assembly holding this file's
            // System.Windows.Application. Returning null for any other name leaves the lookup to
            // other handlers or to its normal failure.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                new AssemblyName(e.Name).Name == "PresentationFramework" ? typeof(System.Windows.Application).Assembly : null;
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Declared with the framework attribute's exact name and namespace, which is all the C#
    /// compiler needs in order to honour it on Install.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace System.Windows
{
    // WPF's Application as the auto-level algorithms call it (Application.Current.Dispatcher), for
    // Mono: each caller gets one on its own thread's dispatcher.
    public class Application : System.Windows.Threading.DispatcherObject
    {
        /// <summary>
        /// No instance is kept, so every read of Current constructs a new Application.
        /// </summary>
        public static Application Current => new Application();
    }
}
