// Stand-in for the REST servers behind the API clients of 037 (TeldaRia) and 042 (Quaredex): an
// HttpListener on 127.0.0.1 that keeps its data as JSON under route paths and records every request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    /// <summary>
    /// One request as the server received it; Path is below "api/", unescaped.
    /// </summary>
    public class RecordedRequest
    {
        public string Method { get; set; }
        public string Path { get; set; }
        public System.Collections.Specialized.NameValueCollection Query { get; set; }
        public string Authorization { get; set; }
        public JToken Body { get; set; }
    }

    /// <summary>
    /// Serves Data by route path: GET returns the value held at the path, or the item of the array at
    /// the parent path whose "id" is the last segment; POST adds the body to the array at the path with
    /// the next id; PUT merges the body into the item; DELETE removes it. Subclasses handle the rest.
    /// </summary>
    public class JsonRestServer
    {
        private readonly HttpListener listener = new HttpListener();

        public Uri BaseUri { get; private set; }

        public Dictionary<string, JToken> Data { get; } = new Dictionary<string, JToken>();

        public List<RecordedRequest> Requests { get; } = new List<RecordedRequest>();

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
                Serve(context);
            }
        }

        private void Serve(HttpListenerContext context)
        {
            string text;
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                text = reader.ReadToEnd();
            }
            var path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Trim('/');
            var request = new RecordedRequest
            {
                Method = context.Request.HttpMethod,
                Path = path.StartsWith("api/") ? path.Substring(4) : path,
                Query = context.Request.QueryString,
                Authorization = context.Request.Headers["Authorization"],
                Body = text.Length == 0 ? null : JToken.Parse(text)
            };
            int status = 200;
            JToken result;
            lock (Data)
            {
                Requests.Add(request);
                try
                {
                    result = Handle(request, ref status);
                }
                catch (Exception ex)
                {
                    status = 500;
                    result = ex.Message;
                }
            }
            if (result == null && status == 200)
            {
                status = 404;
            }
            var bytes = Encoding.UTF8.GetBytes(result == null ? "" : result.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        protected virtual JToken Handle(RecordedRequest request, ref int status)
        {
            switch (request.Method)
            {
                case "GET":
                    return Find(request.Path);
                case "POST":
                    var items = Find(request.Path) as JArray;
                    if (items == null)
                    {
                        return null;
                    }
                    var added = (JObject)request.Body.DeepClone();
                    added["id"] = items.Select(i => (int)i["id"]).DefaultIfEmpty(0).Max() + 1;
                    items.Add(added);
                    return added;
                case "PUT":
                    var item = Find(request.Path) as JObject;
                    item?.Merge(request.Body, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                    return item;
                case "DELETE":
                    var removed = Find(request.Path);
                    if (removed == null)
                    {
                        return null;
                    }
                    if (removed.Parent != null)
                    {
                        removed.Remove();
                    }
                    else
                    {
                        Data.Remove(request.Path);
                    }
                    return "Deleted";
            }
            return null;
        }

        /// <summary>
        /// The value held at the path, or the item of the array at the parent path with the last
        /// segment as its id, or a new empty collection below an item.
        /// </summary>
        public JToken Find(string path)
        {
            JToken value;
            if (Data.TryGetValue(path, out value))
            {
                return value;
            }
            var slash = path.LastIndexOf('/');
            if (slash < 0)
            {
                return null;
            }
            var parent = Find(path.Substring(0, slash));
            var id = path.Substring(slash + 1);
            if (parent is JArray)
            {
                return parent.FirstOrDefault(i => (string)i["id"] == id);
            }
            if (parent is JObject && !id.All(char.IsDigit))
            {
                // A collection of an item that holds nothing yet, such as the labels of a new project.
                return Data[path] = new JArray();
            }
            return null;
        }
    }
}
