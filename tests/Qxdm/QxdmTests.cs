/*
 * Covers the QxdmApplication wrapper. LoadConnected sets the application type, loads an instance
 * and connects it to a COM port. One test queries and enables logging interfaces, saves an ISF
 * file and quits. The other saves an ISF capture into a channel folder, starts the ISF merge with
 * a pcap export tool, and polls MergingInProgress for up to 30 s before checking the output files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Miroria.QXDM;
using Xunit;

namespace Welsaro.Tests.Qxdm
{
    public class QxdmTests
    {
        private static QxdmApplication LoadConnected(short port)
        {
            // ApplicationType is set before Load, which builds the instance from it.
            QxdmApplication.ApplicationType = typeof(QXDM.Application);
            var qxdm = QxdmApplication.Load();
            Assert.True(qxdm.Connect(port));
            return qxdm;
        }

        [Fact]
        public void LoadConnectEnableSupportedInterfacesSaveAndQuit()
        {
            var qxdm = LoadConnected(7);
            Assert.Equal(7, qxdm.ComPort);

            // 9 is not supported by the phone: its error response drops it.
            var enabled = qxdm.EnableInterfaces(qxdm.QueryInterfaces().Concat(new[] { 9 })).ToList();
            // Only interfaces the application reports as supported survive, so the enabled list
            // equals SupportedInterfaceIds.
            Assert.Equal(QXDM.Application.SupportedInterfaceIds, enabled);

            var isf = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".isf");
            qxdm.Save(isf);
            // The saved ISF must contain the logging request text for interface 3.
            Assert.Contains("Data/DPL Set Interface Logging Request 3 ", File.ReadAllText(isf));
            File.Delete(isf);

            qxdm.Quit();
            Assert.False(qxdm.Connected);
        }

        [Fact]
        public void IsfMergeMovesThePcapAndFlowsIntoTheChannelFolder()
        {
            var channelFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "ch1")).FullName;
            var qxdm = LoadConnected(3);
            qxdm.QueryInterfaces();
            qxdm.Save(Path.Combine(channelFolder, "capture.isf"));
            qxdm.Quit();

            // The export tool is the pcap export program's assembly, and all three folder
            // properties are set before StartIsfMerge reads them.
            qxdm.PcapExportPath = typeof(QxdmPcapExport.Program).Assembly.Location;
            qxdm.Channel1Folder = channelFolder;
            qxdm.DumpFolder = Path.Combine(channelFolder, "Channel1PCAP");
            qxdm.StartIsfMerge();
            var watch = Stopwatch.StartNew();
            while (qxdm.MergingInProgress && watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                Thread.Sleep(100);
            }

            // The merge must leave exactly a pcap and a flows CSV somewhere under the Channel1
            // subfolder, and sorting the names makes enumeration order irrelevant. Deleting the
            // GUID parent afterwards removes everything.
            var merged = Directory.GetFiles(Path.Combine(channelFolder, "Channel1"), "*", SearchOption.AllDirectories)
                .Select(Path.GetFileName).OrderBy(name => name);
            Assert.Equal(new[] { "Channel1.pcap", "Channel1_flows.csv" }, merged);
            Directory.Delete(Directory.GetParent(channelFolder).FullName, true);
        }
    }
}
