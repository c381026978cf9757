// Stand-in for the game's two servers (the game API and the account/shop API): HTTP listener and routing. Not the real servers (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    /// <summary>
    /// Answers both REST APIs on http://127.0.0.1:&lt;port&gt;/ from the in-memory <see cref="State"/>.
    /// Game API routes sit at the root, account/shop API routes under /json/v2.
    /// Errors answer {"reason": ...} with 400, 401, 403, 404, 409, 601 (login refused) or 602 (relation refused).
    /// </summary>
    public sealed class ServerStub : IDisposable
    {
        public const string AccountApiBase = "/json/v2";

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Func<Call, object>> _routes = new Dictionary<string, Func<Call, object>>();

        public State State { get; } = new State();
        public int Port { get; }

        private ServerStub(int port)
        {
            Port = port;
            GameApiRoutes.Register(this);
            AccountApiRoutes.Register(this);
        }

        /// <summary>
        /// Starts listening on 127.0.0.1:port; dispose to stop.
        /// </summary>
        public static ServerStub Start(int port)
        {
            var server = new ServerStub(port);
            server._listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server._listener.Start();
            Task.Run(server.Loop);
            return server;
        }

        internal void Route(string method, string path, Func<Call, object> handler)
        {
            _routes[method + " " + path] = handler;
        }

        public void Dispose()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            _listener.Close();
        }

        private async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var call = new Call(this, context);
            int status = 200;
            string body = "";
            try
            {
                Func<Call, object> handler;
                if (!_routes.TryGetValue(request.HttpMethod + " " + request.Url.AbsolutePath.TrimEnd('/'), out handler)
                    && !_routes.TryGetValue(request.HttpMethod + " " + request.Url.AbsolutePath, out handler))
                {
                    throw new ApiError(404, "NO_ROUTE");
                }
                object result;
                lock (State)
                {
                    result = handler(call);
                }
                body = result == null ? "" : JsonConvert.SerializeObject(result);
            }
            catch (ApiError e)
            {
                status = e.Status;
                body = new JObject { ["reason"] = e.Reason }.ToString(Formatting.None);
            }
            catch (Exception e)
            {
                status = 500;
                body = new JObject { ["reason"] = e.Message }.ToString(Formatting.None);
            }
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status);
            try
            {
                var response = context.Response;
                response.StatusCode = status;
                if (status >= 600)
                {
                    response.StatusDescription = "Api Error";
                }
                foreach (var header in call.ResponseHeaders)
                {
                    response.AddHeader(header.Key, header.Value);
                }
                response.ContentType = "application/json";
                var bytes = Encoding.UTF8.GetBytes(body);
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }
    }

    /// <summary>
    /// An error answer: HTTP status and the reason sent in the body.
    /// </summary>
    public class ApiError : Exception
    {
        public readonly int Status;
        public readonly string Reason;

        public ApiError(int status, string reason) : base(status + " " + reason)
        {
            Status = status;
            Reason = reason;
        }
    }

    /// <summary>
    /// One request: its query parameters, JSON body and the caller it authenticates.
    /// </summary>
    public class Call
    {
        private readonly ServerStub _server;
        private readonly HttpListenerContext _context;
        private JToken _body;

        public readonly Dictionary<string, string> ResponseHeaders = new Dictionary<string, string>();

        public Call(ServerStub server, HttpListenerContext context)
        {
            _server = server;
            _context = context;
        }

        public State State => _server.State;

        public string Query(string name)
        {
            return _context.Request.QueryString[name];
        }

        public string Required(string name)
        {
            var value = Query(name);
            if (string.IsNullOrEmpty(value)) throw new ApiError(400, "MISSING_" + name.ToUpperInvariant());
            return value;
        }

        public long? Long(string name)
        {
            var value = Query(name);
            if (string.IsNullOrEmpty(value)) return null;
            long result;
            if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) throw new ApiError(400, "BAD_" + name.ToUpperInvariant());
            return result;
        }

        public int? Int(string name)
        {
            var value = Long(name);
            return value == null ? (int?) null : (int) value.Value;
        }

        public float? Float(string name)
        {
            var value = Query(name);
            if (string.IsNullOrEmpty(value)) return null;
            float result;
            if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result)) throw new ApiError(400, "BAD_" + name.ToUpperInvariant());
            return result;
        }

        public JObject Body()
        {
            if (_body == null)
            {
                using (var reader = new StreamReader(_context.Request.InputStream, Encoding.UTF8))
                {
                    var text = reader.ReadToEnd();
                    _body = string.IsNullOrWhiteSpace(text) ? JValue.CreateNull() : JToken.Parse(text);
                }
            }
            var body = _body as JObject;
            if (body == null) throw new ApiError(400, "MISSING_BODY");
            return body;
        }

        /// <summary>
        /// The game account of the session named by "Authorization: Bearer &lt;session&gt;" (game API).
        /// </summary>
        public GameAccount Player
        {
            get
            {
                var header = _context.Request.Headers["Authorization"];
                string account;
                if (header == null || !header.StartsWith("Bearer ") || !State.Sessions.TryGetValue(header.Substring(7), out account))
                {
                    throw new ApiError(401, "NO_SESSION");
                }
                return State.Accounts[account];
            }
        }

        /// <summary>
        /// The platform account of the key sent in the APIKEY header (account/shop API).
        /// </summary>
        public PlatformAccount Platform
        {
            get
            {
                long id;
                if (ApiKey == null || !State.ApiKeys.TryGetValue(ApiKey, out id))
                {
                    throw new ApiError(401, "NO_API_KEY");
                }
                return State.Platform[id];
            }
        }

        public string ApiKey => _context.Request.Headers["APIKEY"];
    }
}
