// Stand-in for the activation server (ActivationServer.ashx) that 001's ActivationServer posts to:
// an HttpListener on 127.0.0.1 that reads <ActivationRequest version='1.0'>BASE64</ActivationRequest>
// and always refuses. Every reply is <ActivationResponse version='1.0' result='failed'> holding
// "TypeName:message", which the client turns into that activation exception. It grants nothing.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace Stubs
{
    public class RefusingActivationServer
    {
        public const string RefusalMessage = "The customer activation code was not found.";

        private readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// Address to hand to the client in place of the activation host.
        /// </summary>
        public Uri Url { get; private set; }

        /// <summary>
        /// Listens on 127.0.0.1:port; port 0 takes a free one.
        /// </summary>
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Url = new Uri("http://127.0.0.1:" + port + "/Activation/ActivationServer.ashx");
            Task.Run(Listen);
        }

        public void Stop()
        {
            listener.Close();
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Serve(context);
            }
        }

        private static void Serve(HttpListenerContext context)
        {
            string error;
            try
            {
                XElement request = XElement.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
                Convert.FromBase64String(request.Value);
                error = request.Name == "ActivationRequest" && (string)request.Attribute("version") == "1.0"
                    ? "com.veldelix.activation.exceptions.CustomerActivationCodeNotFound:" + RefusalMessage
                    : "com.veldelix.activation.exceptions.UnsupportedActivationServerVersion:";
            }
            catch (Exception ex) when (ex is XmlException || ex is FormatException)
            {
                error = "com.veldelix.activation.exceptions.NoResponseOrUnknownResponseFromServer:";
            }
            var reply = new XElement("ActivationResponse",
                new XAttribute("version", "1.0"), new XAttribute("result", "failed"), error);
            byte[] body = Encoding.UTF8.GetBytes(reply.ToString());
            context.Response.ContentType = "text/xml";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
