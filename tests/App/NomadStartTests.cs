using System;
using System.IO;
using System.Linq;
using Miroria.Activation;
using Miroria.Components.Shared;
using Stubs;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Nomad.App;
using Welsaro.Nomad.App.ViewModel;
using Welsaro.Nomad.Data.TaskDescriptors;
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
            Uri host = ClientActivation.PrefixServerMap[string.Empty];
            try
            {
                var settings = new Settings { CustomerCode = "CUSTOMER-1", SecureCode = "kept", ActivationServerUrl = server.Url.ToString() };
                var asked = false;

                Assert.False(new NomadStart(settings).Activate(() => asked = true));
                Assert.False(asked);

                settings.SecureCode = string.Empty;
                settings.Email = "tester@example.com";
                var start = new NomadStart(settings);
                Assert.False(start.Activate(() => asked = true));
                Assert.True(asked);
                Assert.Equal(RefusingActivationServer.RefusalMessage, start.ActivationMessage);
                Assert.Equal(string.Empty, settings.SecureCode);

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
            var serialNumber = SharedCompnentInfo.Instance.SerialNumber;
            var channelCount = SharedCompnentInfo.Instance.ChannelCount;
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                File.WriteAllText(NomadStart.MockDevicesFile, string.Empty);
                var start = new NomadStart(new Settings());
                start.CreateDevices();
                Assert.Equal("09020046", SharedCompnentInfo.Instance.SerialNumber);
                Assert.Equal(8, SharedCompnentInfo.Instance.ChannelCount);

                var main = new MainViewModel(start);
                Assert.Equal(Enumerable.Range(0, 8).Select(i => (uint)i), main.Rows.Select(row => row.LogicalChannelIndex));
                Assert.Equal(new[] { false, false, false, false, true, true, true, true }, main.Rows.Select(row => row.IsLandLine));
                Assert.Contains(TaskType.AQ_BASE, main.TaskTypes);
                Assert.Contains(TaskType.DELAY, main.TaskTypes);
                Assert.DoesNotContain(TaskType.CC_MO, main.TaskTypes);

                var landLine = main.Rows[5];
                landLine.NewTaskType = TaskType.LLMOVQ;
                Assert.IsType<LandLineTaskDescriptor>(landLine.Config.TaskDescriptor);
                landLine.Save();
                var stored = main.StoredConfigs.Single(config => config.Name == landLine.Config.Name);
                try
                {
                    Assert.Equal(TaskType.LLMOVQ, stored.TaskDescriptor.TaskType);
                    Assert.Equal(5u, stored.MetaData.LogicalChannelIndex);
                }
                finally
                {
                    main.TaskConfigs.Delete(stored);
                }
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
