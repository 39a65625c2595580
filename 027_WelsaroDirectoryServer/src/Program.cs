/*
 * Main reads the port, Start opens the listener and starts one background thread, and that thread
 * takes requests one at a time and hands each to Dispatch before taking the next, so requests are
 * served in turn and the single DirectoryServer instance never sees two calls at once. Dispatch
 * finds the first matching operation by reflection on every request, invokes it with the
 * template's bound variables and writes its body as UTF-8 XML. Stop closes the listener, which
 * ends the loop.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using System.Xml;

namespace Welsaro.DirectoryServer
{
    /// <summary>
    /// Self-host of the directory service: Welsaro.DirectoryServer.exe PORT serves it at
    /// http://localhost:PORT/ until Enter is pressed. Mono's WebServiceHost fails on this contract
    /// (a service class that implements the operation interfaces), so the host dispatches GET requests
    /// to DirectoryServer's [WebGet] operations by their UriTemplates and writes each returned
    /// Message body.
    /// </summary>
    public class Program
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Uri _baseAddress;
        private readonly DirectoryServer _service = new DirectoryServer();

        public Program(int port)
        {
            // The same base address is the prefix the listener serves and the base that
            // UriTemplate.Match strips before matching a template; HttpListener needs the trailing
            // slash.
            _baseAddress = new Uri(string.Format("http://localhost:{0}/", port));
            _listener.Prefixes.Add(_baseAddress.ToString());
        }

        public void Start()
        {
            _listener.Start();
            // Background, so the process can exit when Main returns even while GetContext is still
            // blocked.
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            // Closing makes the blocked GetContext throw, and Listen returns on that exception.
            _listener.Close();
        }

        private void Listen()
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
                Dispatch(context);
            }
        }

        private void Dispatch(HttpListenerContext context)
        {
            // Methods are scanned on every request and the first whose template matches wins;
            // methods without WebGet are skipped.
            foreach (MethodInfo method in typeof(DirectoryServer).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                WebGetAttribute webGet = method.GetCustomAttributes(typeof(WebGetAttribute), false).Cast<WebGetAttribute>().FirstOrDefault();
                if (webGet == null)
                {
                    continue;
                }
                UriTemplateMatch match = new UriTemplate(webGet.UriTemplate).Match(_baseAddress, context.Request.Url);
                if (match == null)
                {
                    continue;
                }
                // Each parameter gets the variable bound under its own name, as a string; a
                // parameter with no such variable gets null.
                object[] args = method.GetParameters().Select(p => (object)match.BoundVariables[p.Name]).ToArray();
                // Each WebGet operation must return a Message for this cast.
                Message message = (Message)method.Invoke(_service, args);
                context.Response.ContentType = "application/xml; charset=utf-8";
                // UTF8Encoding(false) writes no byte-order mark ahead of the XML.
                using (XmlWriter writer = XmlWriter.Create(context.Response.OutputStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    // Only the body is written, not the message headers.
                    message.WriteBodyContents(XmlDictionaryWriter.CreateDictionaryWriter(writer));
                }
                context.Response.Close();
                return;
            }
            // No template matched: an empty 404.
            context.Response.StatusCode = 404;
            context.Response.Close();
        }

        public static void Main(string[] args)
        {
            // Without an argument the port is 8080; a non-numeric argument makes int.Parse throw
            // before anything starts.
            Program host = new Program(args.Length > 0 ? int.Parse(args[0]) : 8080);
            host.Start();
            Console.WriteLine("Directory server listening on {0}", host._baseAddress);
            Console.ReadLine();
            host.Stop();
        }
    }
}
