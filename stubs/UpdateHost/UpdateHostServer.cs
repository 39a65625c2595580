// Stand-in for the update host that 025 Welsaro.Components.Updates downloads from: serves the files of one
// folder (the version file and the installer, at the paths the caller names) by HTTP GET on 127.0.0.1.
// It answers direct requests (GET /path, for a caller whose host name is 127.0.0.1 on port 80) and
// requests sent to it as the HTTP proxy (GET http://host/path), so any host name the caller passes
// reaches it through the proxy setting while the server itself runs on a free port.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UpdateHost
{
    public class UpdateHostServer
    {
        private readonly string _rootFolder;
        private TcpListener _listener;

        public UpdateHostServer(string rootFolder)
        {
            _rootFolder = rootFolder;
        }

        public int Port { get; private set; }

        /// <summary>
        /// Listens on 127.0.0.1; port 0 takes a free port, read back from Port.
        /// </summary>
        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(AcceptClients) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void AcceptClients()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                ThreadPool.QueueUserWorkItem(state => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }

                string target = request.Length > 1 ? request[1] : "/";
                string path = target.StartsWith("/") ? target : new Uri(target).AbsolutePath;
                string file = Path.Combine(_rootFolder, Uri.UnescapeDataString(path).TrimStart('/'));

                if (request[0] != "GET" || !File.Exists(file))
                {
                    WriteHeader(stream, "404 Not Found", 0);
                    return;
                }
                byte[] content = File.ReadAllBytes(file);
                WriteHeader(stream, "200 OK", content.Length);
                stream.Write(content, 0, content.Length);
            }
        }

        private static void WriteHeader(Stream stream, string status, long length)
        {
            byte[] header = Encoding.ASCII.GetBytes(string.Format(
                "HTTP/1.1 {0}\r\nContent-Type: application/octet-stream\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n",
                status, length));
            stream.Write(header, 0, header.Length);
        }
    }
}
