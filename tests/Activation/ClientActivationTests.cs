/*
 * Checks that an activation the stub server refuses comes back as an ActivationException carrying
 * the server's own message, with the secure code left null. The test points the empty-prefix entry
 * of the static ClientActivation.PrefixServerMap at the stub, and restores the saved host in
 * finally so that later tests reach the usual server.
 */
using System;
using System.Collections.Generic;
using com.veldelix.activation.exceptions;
using Miroria.Activation;
using Stubs;
using Xunit;

namespace Welsaro.Tests.Activation
{
    public class ClientActivationTests
    {
        [Fact]
        public void RefusedActivationThrowsTheServersMessageAndGivesNoCode()
        {
            var server = new RefusingActivationServer();
            server.Start();
            // Saved before the swap because the map is shared static state.
            Uri host = ClientActivation.PrefixServerMap[string.Empty];
            ClientActivation.PrefixServerMap[string.Empty] = server.Url;
            try
            {
                ClientActivation.FingerPrint = "machine-1";
                var values = new Dictionary<string, string> { { "Email", "tester@example.com" } };
                string secureCode = null;

                var ex = Assert.ThrowsAny<ActivationException>(
                    () => ClientActivation.Activate("CUSTOMER-1", ref values, false, true, ref secureCode));
                Assert.Equal(RefusingActivationServer.RefusalMessage, ex.Message);
                Assert.Null(secureCode);
            }
            finally
            {
                ClientActivation.PrefixServerMap[string.Empty] = host;
                server.Stop();
            }
        }
    }
}
