/*
 * Runs two xUnit checks on the program's start. The first points activation at a local refusing
 * server and checks when Activate returns false and whether it calls the supplied callback. The
 * second puts a mock-devices file in a temporary working folder and follows the devices through
 * the main view model's rows, the stored configurations and the audio server list. Both tests
 * change process-wide state (the activation prefix map, the current directory, the shared
 * component info) and put it back in finally blocks, so later tests see the values from before.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Miroria.Activation;
using Miroria.Components.Shared;
using Stubs;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.AudioServer;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.Tasks.AudioQuality.ViewModel;
using Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel;
using Welsaro.Nomad.App;
using Welsaro.Nomad.App.ViewModel;
using Welsaro.Nomad.Data.TaskDescriptors;
using Welsaro.Nomad.Data.Tasks;
using Xunit;

namespace Welsaro.Tests.App
{
    /// <summary>
    /// The program's start (048) as far as Mono runs it: the licence that stops it, and the main
    /// window's rows made from the devices found.
    /// </summary>
    public class NomadStartTests
    {
        [Fact]
        public void RefusedLicenceStopsTheStartWithTheServersMessage()
        {
            var server = new RefusingActivationServer();
            server.Start();
            // The empty-prefix entry of this shared static map is saved here, so the finally block
            // can restore it whatever the activation run did to it.
            Uri host = ClientActivation.PrefixServerMap[string.Empty];
            try
            {
                var settings = new Settings { CustomerCode = "CUSTOMER-1", SecureCode = "kept", ActivationServerUrl = server.Url.ToString() };
                var asked = false;

                // With a secure code already kept, activation is expected to fail without reaching
                // the callback; the callback only sets asked, so asked turning true later shows it
                // was called.
                Assert.False(new NomadStart(settings).Activate(() => asked = true));
                Assert.False(asked);

                // Clearing the secure code and giving an email makes the next start ask through
                // the callback; after the refusal, the server's message is on ActivationMessage
                // and no secure code is stored.
                settings.SecureCode = string.Empty;
                settings.Email = "tester@example.com";
                var start = new NomadStart(settings);
                Assert.False(start.Activate(() => asked = true));
                Assert.True(asked);
                Assert.Equal(RefusingActivationServer.RefusalMessage, start.ActivationMessage);
                Assert.Equal(string.Empty, settings.SecureCode);

                // A callback that returns false must also end in refusal.
                Assert.False(new NomadStart(settings).Activate(() => false));
            }
            finally
            {
                ClientActivation.PrefixServerMap[string.Empty] = host;
                server.Stop();
            }
        }

        [Fact]
        public void MockDevicesGiveARowPerChannelWhoseConfigurationIsStored()
        {
            var provider = ComponentProvider.UniqueInstance;
            var workingDirectory = Environment.CurrentDirectory;
            // CreateDevices overwrites the serial number and channel count on a shared singleton,
            // so their previous values are saved here and restored in finally.
            var serialNumber = SharedCompnentInfo.Instance.SerialNumber;
            var channelCount = SharedCompnentInfo.Instance.ChannelCount;
            // A fresh random temp folder becomes the current directory, so the mock-devices file
            // written next is looked up relative to it.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                // An empty file under NomadStart.MockDevicesFile is enough for CreateDevices to
                // set up the mock devices, as the serial number and the eight channels asserted
                // below show.
                File.WriteAllText(NomadStart.MockDevicesFile, string.Empty);
                var start = new NomadStart(new Settings());
                start.CreateDevices();
                Assert.Equal("09020046", SharedCompnentInfo.Instance.SerialNumber);
                Assert.Equal(8, SharedCompnentInfo.Instance.ChannelCount);

                var main = new MainViewModel(start);
                // Each of the eight channels gets one row, with logical channel indices 0 to 7 in
                // order; the last four rows are the land lines.
                Assert.Equal(Enumerable.Range(0, 8).Select(i => (uint)i), main.Rows.Select(row => row.LogicalChannelIndex));
                Assert.Equal(new[] { false, false, false, false, true, true, true, true }, main.Rows.Select(row => row.IsLandLine));
                Assert.Contains(TaskType.AQ_BASE, main.TaskTypes);
                Assert.Contains(TaskType.DELAY, main.TaskTypes);
                Assert.DoesNotContain(TaskType.CC_MO, main.TaskTypes);

                // A row whose editor flags a field is neither saved nor started, and shows the editor's message.
                var delay = main.Rows[0];
                // Setting NewTaskType gives the row an Editor for that type, which the casts below
                // depend on; they would throw on any other editor type.
                delay.NewTaskType = TaskType.DELAY;
                ((DelayTaskDescriptorViewModel)delay.Editor).DelaySubtractionConstant = "twelve";
                var aq = main.Rows[1];
                aq.NewTaskType = TaskType.AQ_BASE;
                ((AQTaskDescriptorViewModel)aq.Editor).EndVM.SessionEndsAfterCycles = true;
                ((AQTaskDescriptorViewModel)aq.Editor).EndVM.CycleCount = string.Empty;
                // Both rows fail validation: a non-numeric delay constant, and an empty cycle
                // count while the session ends after cycles. After Save and StartTasks, each row's
                // Error holds its editor's message, nothing is running, and neither config is in
                // StoredConfigs.
                delay.Save();
                aq.Save();
                main.StartTasks();
                Assert.Equal("Delay Subtraction Constant must be an integer value greater than or equal to 0!", delay.Error);
                Assert.Equal("Cycles must be a whole positive number!", aq.Error);
                Assert.False(main.IsRunning);
                Assert.DoesNotContain(main.StoredConfigs, config => config.Name == delay.Config.Name || config.Name == aq.Config.Name);

                // Row 5 is one of the land-line rows, so choosing LLMOVQ gives it a
                // LandLineTaskDescriptor.
                var landLine = main.Rows[5];
                landLine.NewTaskType = TaskType.LLMOVQ;
                Assert.IsType<LandLineTaskDescriptor>(landLine.Config.TaskDescriptor);
                landLine.Config.MetaData.NumberToDial = "5551234567";
                landLine.Config.MetaData.Make = "Acme";
                landLine.Config.MetaData.DeviceCode = "DC-7";
                landLine.Config.AudioConfig.SampleRate = AudioSampleRate.Rate16kHz;
                landLine.Save();
                // Single fails if Save stored this config zero times or more than once under its
                // name.
                var stored = main.StoredConfigs.Single(config => config.Name == landLine.Config.Name);
                try
                {
                    Assert.Equal(TaskType.LLMOVQ, stored.TaskDescriptor.TaskType);
                    Assert.Equal(5u, stored.MetaData.LogicalChannelIndex);
                    // A separate repository loaded afresh shows that the metadata and the sample
                    // rate were persisted, not only kept in memory.
                    var reloaded = new TaskConfigRepository();
                    reloaded.Load();
                    var reloadedConfig = reloaded.GetAllItems().Single(config => config.Name == landLine.Config.Name);
                    var metaData = reloadedConfig.MetaData;
                    Assert.Equal(new[] { "5551234567", "Acme", "DC-7" }, new[] { metaData.NumberToDial, metaData.Make, metaData.DeviceCode });
                    Assert.Equal(AudioSampleRate.Rate16kHz, reloadedConfig.AudioConfig.SampleRate);
                }
                finally
                {
                    // Deleting in finally keeps this config out of later runs even when an
                    // assertion above fails.
                    main.TaskConfigs.Delete(stored);
                }

                // A server kept from the audio server setup joins the list that the toolbar follows, selected.
                var changes = 0;
                ((INotifyCollectionChanged)main.AudioServers).CollectionChanged += (sender, e) => changes++;
                var server = new AudioServerInfo("user", "secret", "http://127.0.0.1:18790/", "test", "Test");
                // Keeping a server must raise exactly one CollectionChanged on AudioServers and
                // make that server the selected one.
                main.KeepAudioServer(server);
                Assert.Equal(1, changes);
                Assert.Same(server, main.SelectedAudioServer);
                start.Settings.Reset();
            }
            finally
            {
                Environment.CurrentDirectory = workingDirectory;
                SharedCompnentInfo.Instance.SerialNumber = serialNumber;
                SharedCompnentInfo.Instance.ChannelCount = channelCount;
            }
        }
    }
}
