// Shared by the HTTP stand-ins in stubs/ (not a stand-in itself): listens on one URL prefix on this
// machine and hands each request to the stand-in on a background thread, until stopped.
using System;
using System.Net;
using System.Threading;

namespace Stubs
{
    public abstract class StandInListener
    {
        private readonly HttpListener _listener = new HttpListener();

        protected void Listen(string prefix)
        {
            _listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
            _listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        /// <summary>Answers one request; the listener closes the response afterwards.</summary>
        protected abstract void Handle(HttpListenerContext context);

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(context);
                context.Response.Close();
            }
        }
    }
}
