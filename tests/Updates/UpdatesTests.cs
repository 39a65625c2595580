using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using UpdateHost;
using Welsaro.Components.Updates.Model;
using Welsaro.Components.Updates.ViewModel;
using Xunit;

namespace Welsaro.Tests.Updates
{
    public class UpdatesTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder per test instance keeps repeated runs from reading each other's
        /// files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "updatehost-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved so Dispose can restore the process-wide proxy that the constructor replaces.
        /// </summary>
        private readonly IWebProxy _savedProxy = WebRequest.DefaultWebProxy;
        private readonly UpdateHostServer _host;
        private readonly byte[] _installer = new byte[400000];
        private UpdateManager _mgr;

        public UpdatesTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "nomad"));
            File.WriteAllText(Path.Combine(_folder, "nomad", "versioninfo.xml"),
                "<VersionInfo><MajorVersion>2</MajorVersion><MinorVersion>1</MinorVersion>" +
                "<BuildVersion>0</BuildVersion><RevisionVersion>5</RevisionVersion></VersionInfo>");
            // Seed 1 makes the installer bytes the same on every run; the download test compares
            // the saved file with this array byte for byte.
            new Random(1).NextBytes(_installer);
            File.WriteAllBytes(Path.Combine(_folder, "nomad", "setup.msi"), _installer);

            _host = new UpdateHostServer(_folder);
            _host.Start(0);
            // The code asks http://{host}{path} on port 80: the stand-in on its free port is the proxy.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", _host.Port);
        }

        public void Dispose()
        {
            _host.Stop();
            WebRequest.DefaultWebProxy = _savedProxy;
            // UpdateFilePath is a static path of its own, so the downloaded file is deleted
            // separately from the folder.
            File.Delete(UpdateManager.UpdateFilePath);
            Directory.Delete(_folder, true);
        }

        private UpdatesWindowViewModel OpenWindow(Version current)
        {
            // Host name and paths match the nomad subfolder written by the constructor; _mgr is
            // kept so tests can inspect the manager after the window acts on it.
            _mgr = new UpdateManager("Nomad", current, "updates.welsaro.test", "/nomad/versioninfo.xml", "/nomad/setup.msi");
            return new UpdatesWindowViewModel(_mgr);
        }

        private T WaitForPage<T>(UpdatesWindowViewModel window) where T : class
        {
            // The window changes page on its own, so the page is polled for up to 20 seconds and a
            // failure names whatever page was showing.
            Assert.True(SpinWait.SpinUntil(() => window.CurrentPage is T, 20000), "page shown: " + window.CurrentPage);
            // Casting through object lets CurrentPage be converted to the generic T.
            return (T)(object)window.CurrentPage;
        }

        [Fact]
        public void OlderVersionFindsTheUpdateAndDownloadsItWithProgress()
        {
            UpdatesWindowViewModel window = OpenWindow(new Version(2, 0, 9, 9));
            var closed = new ManualResetEvent(false);
            window.RequestClose += (s, e) => closed.Set();
            var progress = new List<long>();
            ShowUpdatePageViewModel show = WaitForPage<ShowUpdatePageViewModel>(window);
            Assert.Equal("2.1.0.5", show.LatestVersion);
            // The handler is attached after the page appears but before the download starts, so no
            // progress event is missed.
            _mgr.UpdateFileDownloadProgressChanged += (s, e) => progress.Add(_mgr.UpdateDownloadBytesReceived);

            show.DownloadUpdateCommand.Execute(null);

            // The window asks to close once the download finishes, which is what the test waits
            // on.
            Assert.True(closed.WaitOne(20000));
            Assert.True(_mgr.UpdateDownloadSuccessful);
            Assert.Equal(_installer, File.ReadAllBytes(UpdateManager.UpdateFilePath));
            // Progress events run on pool threads, possibly after the completion event has reset the
            // percent, so the bytes received are what is checked.
            Assert.True(progress.Max() > 0);
            Assert.Equal(_installer.Length, _mgr.UpdateDownloadBytesExpected);
        }

        [Fact]
        public void EqualVersionFindsNoUpdate()
        {
            // An equal version counts as no update, yet LatestVersion is still read from the host.
            UpdatesWindowViewModel window = OpenWindow(new Version(2, 1, 0, 5));

            WaitForPage<NoUpdatePageViewModel>(window);
            Assert.False(_mgr.IsUpdateAvailable);
            Assert.Equal(new Version(2, 1, 0, 5), _mgr.LatestVersion);
        }

        [Fact]
        public void UnreachableHostReportsNoUpdate()
        {
            // Stopping the host first makes the proxied request fail; the manager then reports no
            // update and leaves LatestVersion null.
            _host.Stop();
            UpdatesWindowViewModel window = OpenWindow(new Version(1, 0));

            WaitForPage<NoUpdatePageViewModel>(window);
            Assert.False(_mgr.IsUpdateAvailable);
            Assert.Null(_mgr.LatestVersion);
        }
    }
}
