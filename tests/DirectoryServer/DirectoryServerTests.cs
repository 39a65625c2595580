/*
 * Starts the directory host on a free loopback port and checks its XML answers over HTTP. It then
 * checks that NCSData loads a servers file, saves a change that survives a reload, and gives no
 * Servers for an invalid file. Each test works in its own port or temp directory.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Welsaro.NomadConfigurationService.Data;
using Xunit;

namespace Welsaro.Tests.DirectoryServer
{
    public class DirectoryServerTests
    {
        /// <summary>
        /// Binding port 0 lets the OS pick an unused port, which is read back before the listener
        /// is stopped so the host can bind that port itself.
        /// </summary>
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void HostAnswersTheThreeRequestsAndAnUnknownGroup()
        {
            int port = FreePort();
            var host = new Welsaro.DirectoryServer.Program(port);
            host.Start();
            // Stop runs in finally so the host's listener is released even when an assertion
            // fails.
            try
            {
                var web = new WebClient();
                string baseUrl = "http://localhost:" + port;

                XElement servers = XElement.Parse(web.DownloadString(baseUrl + "/Servers/Group=1"));
                Assert.Equal("media1", (string)servers.Element("MediaServers").Element("MediaServer").Attribute("name"));
                Assert.Equal("cp1", (string)servers.Element("CallPerformanceServers").Element("CallPerformanceServer").Attribute("name"));

                XElement callServers = XElement.Parse(web.DownloadString(baseUrl + "/CallServers/Group=100"));
                Assert.Equal("callserver1", (string)callServers.Element("CallServer"));

                XElement config = XElement.Parse(web.DownloadString(baseUrl + "/Servers/media1/Config"));
                Assert.Equal("http://media1/recordings/", (string)config.Element("DatumServerConfiguration").Element("Server").Attribute("address"));

                // An unknown group still gets an XML answer, with the message in an error_msg
                // element instead of a server list.
                XElement error = XElement.Parse(web.DownloadString(baseUrl + "/Servers/Group=9"));
                Assert.Equal("User Group ID: 9 not found", (string)error.Element("error_msg"));
            }
            finally
            {
                host.Stop();
            }
        }

        [Fact]
        public void NCSDataLoadsAValidFileRejectsAnInvalidOneAndSaves()
        {
            // The files go into a fresh temp directory, so the save below overwrites a copy and
            // not the servers.xml beside the test binaries.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "ServerSchema.xsd"), Path.Combine(dir, "ServerSchema.xsd"));
            File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "servers.xml"), Path.Combine(dir, "servers.xml"));

            var data = new NCSData(dir);
            Assert.Equal("localhost", data.Servers.Server[0].CDRAlias);

            data.Servers.Server[0].Url = "http://127.0.0.1/rec/";
            string saved = Path.Combine(dir, "servers.xml");
            // Loading a new NCSData from the same directory afterwards shows that the changed Url
            // was written to disk.
            NCSData.SaveServers(saved, data.Servers);
            Assert.Equal("http://127.0.0.1/rec/", new NCSData(dir).Servers.Server[0].Url);

            // This file has a Server with only a Name, and the load is expected to leave Servers
            // null instead of throwing.
            File.WriteAllText(saved, "<Servers xmlns=\"http://tempuri.org/ServerSchema.xsd\"><Server><Name>x</Name></Server></Servers>");
            Assert.Null(new NCSData(dir).Servers);
        }
    }
}
