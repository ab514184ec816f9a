using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PowerShellUniversal;

namespace StandInServer
{
    /// <summary>
    /// The server's resource API on 127.0.0.1: GET, POST and DELETE on api/v1/{type}[/{id}], as
    /// the resource cmdlets send them. A POST of an item that is stored already updates it.
    /// </summary>
    public sealed class ResourceHttpServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly ResourceStore _store;

        public ResourceHttpServer(ResourceStore store)
        {
            _store = store;
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}";
            port.Stop();
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Task.Run(Listen);
        }

        public string Url { get; }

        public void Dispose() => _listener.Close();

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }

                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var segments = context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                if (segments.Length < 3 || segments[0] != "api" || segments[1] != "v1")
                {
                    throw new FileNotFoundException(context.Request.Url.AbsolutePath);
                }

                var id = segments.Length > 3 ? long.Parse(segments[3]) : 0;
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var requestType = context.Request.HttpMethod == "DELETE" ? RequestType.Delete : RequestType.Get;
                if (context.Request.HttpMethod == "POST")
                {
                    var storedId = JObject.Parse(body).Value<long?>("Id") ?? 0;
                    requestType = storedId != 0 && _store.Handle(RequestType.Get, segments[2], storedId, null) != "null" ? RequestType.Update : RequestType.Create;
                }

                var json = _store.Handle(requestType, segments[2], id, body) ?? string.Empty;
                response.ContentType = "application/json";
                var bytes = Encoding.UTF8.GetBytes(json);
                response.OutputStream.Write(bytes);
            }
            catch (Exception ex)
            {
                response.StatusCode = ex is FileNotFoundException || ex is ArgumentException ? 404 : 500;
                response.OutputStream.Write(Encoding.UTF8.GetBytes(ex.Message));
            }
            finally
            {
                response.Close();
            }
        }
    }
}
