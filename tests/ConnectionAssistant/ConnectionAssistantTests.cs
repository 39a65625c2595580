/*
 * Checks that the connection assistant, once pointed at a local HttpAudioServer, lists only the
 * server folders dated today and shows them without the date. Two folders are made in a fresh temp
 * directory: 5551-123 with today's MMdd suffix and 5552-124 with yesterday's. Only "5551-123" must
 * come back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Miroria.Components.Shared;
using Stubs;
using Welsaro.Components.ConnectionAssistant.Model;
using Xunit;

namespace Welsaro.Tests.ConnectionAssistant
{
    public class ConnectionAssistantTests
    {
        [Fact]
        public void RefreshDirectoryListKeepsTodaysFolders()
        {
            var root = Path.Combine(Path.GetTempPath(), "audioserver-" + Guid.NewGuid().ToString("N"));
            // Today comes from SharedCompnentInfo's NomadDateTimeUtc rather than from the machine
            // clock.
            var today = SharedCompnentInfo.Instance.NomadDateTimeUtc;
            Directory.CreateDirectory(Path.Combine(root, "5551-123-" + today.ToString("MMdd")));
            Directory.CreateDirectory(Path.Combine(root, "5552-124-" + today.AddDays(-1).ToString("MMdd")));
            var server = new HttpAudioServer(root, "user", "secret");
            server.Start();
            try
            {
                var session = new ConnectionAssistantSession();
                // The DNIS lookup posts to a fixed outside host: pointed at this machine it fails and
                // falls back to the DNIS, as it does without a connection.
                typeof(ConnectionAssistantSession).GetField("_plumURL", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(session, server.BaseUri.ToString());
                session.CreateAudioServer(server.Host, "user", "secret");
                var updated = new ManualResetEvent(false);
                session.DirectoriesUpdated += (s, e) => updated.Set();

                // The result is awaited through DirectoriesUpdated, for up to 10 s.
                session.RefreshDirectoryList();

                Assert.True(updated.WaitOne(10000));
                Assert.Equal("5551-123", session.Directories.Single().ToString());
            }
            finally
            {
                server.Stop();
                // Deletes the whole temp tree, folders included.
                Directory.Delete(root, true);
            }
        }
    }
}
