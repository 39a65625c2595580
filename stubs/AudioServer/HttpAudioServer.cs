// Stands in for the remote audio server that 007 (AudioServerUser) and 009 read call recordings
// from: an HttpListener on 127.0.0.1 that serves a local folder over HTTP with basic
// authentication, folders as directory listings of <a href="NAME/"> links (call folders
// DNIS-ANI-MMDD/, recordings DNIS-ANI-MMDDYY-HHMMSS.wav) and files as they are stored.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs
{
    public class HttpAudioServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string root;
        private readonly string authorization;

        public HttpAudioServer(string rootFolder, string username, string password)
        {
            root = rootFolder;
            authorization = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(username + ":" + password));
        }

        public Uri BaseUri { get; private set; }

        /// <summary>
        /// "127.0.0.1:port", the host string 007 takes for this server.
        /// </summary>
        public string Host
        {
            get { return BaseUri.Authority; }
        }

        /// <summary>
        /// Listens on 127.0.0.1:port. Port 0 takes a free port below 10000, since 007 reads at most
        /// four port digits from a host string.
        /// </summary>
        public void Start(int port = 0)
        {
            for (int p = port == 0 ? 5000 + new Random().Next(4000) : port; ; p++)
            {
                try
                {
                    var probe = new TcpListener(IPAddress.Loopback, p);
                    probe.Start();
                    probe.Stop();
                    port = p;
                    break;
                }
                catch (SocketException) when (port == 0 && p < 9999)
                {
                }
            }
            BaseUri = new Uri("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add(BaseUri.ToString());
            listener.Start();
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
                try
                {
                    Serve(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
                context.Response.Close();
            }
        }

        private void Serve(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (request.Headers["Authorization"] != authorization)
            {
                response.StatusCode = 401;
                response.AddHeader("WWW-Authenticate", "Basic realm=\"audio\"");
                return;
            }
            var relative = Uri.UnescapeDataString(request.Url.AbsolutePath).Trim('/');
            var path = Path.Combine(root, relative);
            byte[] body;
            if (Directory.Exists(path))
            {
                var html = new StringBuilder("<html><head><title>Index of /" + relative + "</title></head><body>\n");
                html.Append("<a href=\"../\">Parent Directory</a><br>\n");
                foreach (var folder in Directory.GetDirectories(path))
                {
                    var name = Path.GetFileName(folder);
                    html.Append("<a href=\"" + name + "/\">" + name + "/</a><br>\n");
                }
                foreach (var file in Directory.GetFiles(path))
                {
                    var name = Path.GetFileName(file);
                    html.Append("<a href=\"" + name + "\">" + name + "</a><br>\n");
                }
                html.Append("</body></html>\n");
                body = Encoding.UTF8.GetBytes(html.ToString());
                response.ContentType = "text/html; charset=utf-8";
            }
            else if (File.Exists(path))
            {
                body = File.ReadAllBytes(path);
                response.ContentType = "audio/wav";
            }
            else
            {
                response.StatusCode = 404;
                return;
            }
            response.ContentLength64 = body.Length;
            if (request.HttpMethod != "HEAD")
            {
                response.OutputStream.Write(body, 0, body.Length);
            }
        }

        /// <summary>
        /// AudioServer.exe folder username password [port]
        /// </summary>
        public static void Main(string[] args)
        {
            var server = new HttpAudioServer(args[0], args[1], args[2]);
            server.Start(args.Length > 3 ? int.Parse(args[3]) : 0);
            Console.WriteLine("Serving " + args[0] + " at " + server.BaseUri + "; Enter stops.");
            Console.ReadLine();
            server.Stop();
        }
    }
}
