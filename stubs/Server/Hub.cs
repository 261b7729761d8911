// Stand-in for the maker's SignalR 2 hub "ChatHub" (ASP.NET SignalR, not Core), the group-alert relay:
// the server side of the wire protocol that Microsoft.AspNet.SignalR.Client 2.4.2 speaks (negotiate,
// connect, start, poll, reconnect, send, abort), by hand on HttpListener, over long polling only.
// Negotiate says TryWebSockets false and a connect on any other transport gets an error, on which the
// client's automatic transport falls back to long polling. The query string clientId names the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace DroneAlert.Server
{
    public class Hub
    {
        const string HubName = "ChatHub";
        // A long poll is answered at once when something is queued, else after this.
        static readonly TimeSpan PollWait = TimeSpan.FromSeconds(15);
        // A connection that neither polls nor sends for this long is gone (also told to the client).
        static readonly TimeSpan DisconnectTimeout = TimeSpan.FromSeconds(30);

        // One client call SendEncryptedGroupMessage, kept for a device until it acknowledges it.
        class Pending
        {
            public string Group, Sender, DeviceId, Message;
        }

        class Connection
        {
            public string Id, Device;
            public long Cursor; // sequence number of the last message queued
            public readonly List<KeyValuePair<long, object>> Out = new List<KeyValuePair<long, object>>();
            public DateTime LastSeen = DateTime.UtcNow;
            public int Polls; // polls held open now
            public bool Aborted;
        }

        readonly Store store;
        readonly object gate = new object();
        readonly Dictionary<string, Connection> connections = new Dictionary<string, Connection>();
        readonly Dictionary<string, List<Pending>> pending = new Dictionary<string, List<Pending>>();

        public Hub(Store store)
        {
            this.store = store;
        }

        /// <summary>Serves one request under /dw_signalr/; writes and closes the response. A poll may block up to PollWait.</summary>
        public void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string action = req.Url.Segments.Last().Trim('/').ToLowerInvariant();
            string transport = req.QueryString["transport"];
            int status = 200;
            string body;

            if (action == "negotiate")
            {
                string path = req.Url.AbsolutePath;
                body = Negotiate(req.QueryString["clientId"] ?? "", path.Substring(0, path.Length - "negotiate".Length).TrimEnd('/'));
            }
            else
            {
                var conn = Find(req.QueryString["connectionToken"]);
                if (conn == null)
                {
                    status = 400;
                    body = "Unrecognized connection token.";
                }
                else if (transport != "longPolling")
                {
                    status = 400;
                    body = "Transport not supported: " + transport;
                }
                else
                {
                    switch (action)
                    {
                        case "connect":
                            body = Connect(conn);
                            break;
                        case "start":
                            body = Json(new Dictionary<string, object> { { "Response", "started" } });
                            break;
                        case "poll":
                        case "reconnect":
                            body = Poll(conn, req.QueryString["messageId"]);
                            break;
                        case "send":
                            string form;
                            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                                form = reader.ReadToEnd();
                            body = Send(FormValue(form, "data"));
                            break;
                        case "abort":
                            Abort(conn);
                            body = "";
                            break;
                        default:
                            status = 404;
                            body = "";
                            break;
                    }
                }
            }

            var bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = status == 200 ? "application/json; charset=UTF-8" : "text/plain; charset=UTF-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        #region transport

        string Negotiate(string device, string url)
        {
            var conn = new Connection { Id = Guid.NewGuid().ToString("N"), Device = device };
            lock (gate)
            {
                foreach (var dead in connections.Values.Where(c => !Live(c)).ToList())
                    connections.Remove(dead.Id);
                connections[conn.Id] = conn;
            }
            return Json(new Dictionary<string, object>
            {
                { "Url", url },
                { "ConnectionToken", conn.Id },
                { "ConnectionId", conn.Id },
                { "KeepAliveTimeout", 20.0 },
                { "DisconnectTimeout", DisconnectTimeout.TotalSeconds },
                { "ConnectionTimeout", 110.0 },
                { "TryWebSockets", false },
                { "ProtocolVersion", "1.5" },
                { "TransportConnectTimeout", 5.0 },
                { "LongPollDelay", 0.0 },
            });
        }

        Connection Find(string token)
        {
            if (string.IsNullOrEmpty(token))
                return null;
            lock (gate)
            {
                connections.TryGetValue(token, out var conn);
                if (conn != null)
                    conn.LastSeen = DateTime.UtcNow;
                return conn;
            }
        }

        bool Live(Connection c)
        {
            return !c.Aborted && (c.Polls > 0 || DateTime.UtcNow - c.LastSeen < DisconnectTimeout);
        }

        // The init message; its cursor keeps whatever was queued since negotiate for the first poll.
        string Connect(Connection conn)
        {
            lock (gate)
            {
                long cursor = conn.Out.Count > 0 ? conn.Out[0].Key - 1 : conn.Cursor;
                return Json(new Dictionary<string, object> { { "C", cursor.ToString() }, { "S", 1 }, { "M", new object[0] } });
            }
        }

        // Drops what the client's cursor says it has, then answers with the rest, waiting for some if there is none.
        string Poll(Connection conn, string messageId)
        {
            long.TryParse(messageId, out long seen);
            lock (gate)
            {
                var deadline = DateTime.UtcNow + PollWait;
                conn.Polls++;
                try
                {
                    while (true)
                    {
                        conn.Out.RemoveAll(m => m.Key <= seen);
                        var left = deadline - DateTime.UtcNow;
                        if (conn.Out.Count > 0 || conn.Aborted || left <= TimeSpan.Zero)
                            break;
                        Monitor.Wait(gate, left);
                    }
                }
                finally
                {
                    conn.Polls--;
                    conn.LastSeen = DateTime.UtcNow;
                }
                long cursor = conn.Out.Count > 0 ? conn.Out[conn.Out.Count - 1].Key : seen;
                return Json(new Dictionary<string, object> { { "C", cursor.ToString() }, { "M", conn.Out.Select(m => m.Value).ToArray() } });
            }
        }

        void Abort(Connection conn)
        {
            lock (gate)
            {
                conn.Aborted = true;
                connections.Remove(conn.Id);
                Monitor.PulseAll(gate);
            }
        }

        // One hub invocation {"H":hub,"M":method,"A":[args],"I":id}; the reply {"I":id} with "R" result or "E" error.
        string Send(string data)
        {
            var inv = new JavaScriptSerializer().DeserializeObject(data ?? "") as Dictionary<string, object>;
            if (inv == null || !inv.ContainsKey("I"))
                return "";
            var reply = new Dictionary<string, object> { { "I", Convert.ToString(inv["I"]) } };
            string method = inv.TryGetValue("M", out var m) ? Convert.ToString(m) : "";
            var args = (inv.TryGetValue("A", out var a) ? a as object[] : null)?.Select(x => Convert.ToString(x) ?? "").ToArray() ?? new string[0];
            inv.TryGetValue("H", out var hub);
            try
            {
                if (!string.Equals(Convert.ToString(hub), HubName, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException("'" + hub + "' Hub could not be resolved.");
                if (Is(method, "EncryptedGroupMessage", args, 4))
                    GroupMessage(args[0], args[1], args[2], args[3]);
                else if (Is(method, "EncryptedGroupMessageReceived", args, 4))
                    Received(args[0], args[1], args[2], args[3]);
                else if (Is(method, "EncryptedCheckMessages", args, 1))
                    reply["R"] = CheckMessages(args[0]);
                else
                    throw new InvalidOperationException("'" + method + "' method could not be resolved.");
            }
            catch (Exception ex)
            {
                reply["E"] = ex.Message;
            }
            return Json(reply);
        }

        static bool Is(string method, string name, string[] args, int count)
        {
            return string.Equals(method, name, StringComparison.OrdinalIgnoreCase) && args.Length == count;
        }

        #endregion

        #region ChatHub

        // Every other device in each group of the sending device gets the message under that group's name.
        // The arguments are EncryptString values (Crypto in Soap.cs).
        void GroupMessage(string group, string deviceid, string msg, string sender)
        {
            string from = Crypto.TryDecrypt(deviceid);
            string text = Crypto.TryDecrypt(msg);
            string outMsg = msg;
            var f = text.Split(':');
            // detection:make:model:lat:lon:bearing:signal as the receiver reads it: model at [1], signal at [2], the six fields from [3].
            if (f.Length == 7 && f[0] == "detection")
                outMsg = Crypto.Encrypt(string.Join(":", "detection", f[2], f[6], f[1], f[2], f[3], f[4], f[5], f[6]));

            foreach (var name in store.GroupsOfDevice(from))
            {
                string g = Crypto.Encrypt(name);
                foreach (var device in store.DevicesInGroup(name).Where(d => d != from))
                {
                    var p = new Pending { Group = g, Sender = sender, DeviceId = deviceid, Message = outMsg };
                    lock (gate)
                    {
                        if (!pending.TryGetValue(device, out var list))
                            pending[device] = list = new List<Pending>();
                        list.Add(p);
                        Deliver(device, p);
                    }
                }
            }
        }

        // deviceid is the acknowledging device in plain text; the rest as it received them.
        void Received(string group, string sender, string message, string deviceid)
        {
            lock (gate)
            {
                if (pending.TryGetValue(deviceid, out var list))
                    list.RemoveAll(p => p.Group == group && p.Sender == sender && p.Message == message);
            }
        }

        bool CheckMessages(string deviceId)
        {
            lock (gate)
            {
                if (pending.TryGetValue(deviceId, out var list))
                    foreach (var p in list)
                        Deliver(deviceId, p);
            }
            return true;
        }

        // Queues the client call on the device's live connections and wakes their polls; called under gate.
        void Deliver(string device, Pending p)
        {
            foreach (var conn in connections.Values.Where(c => c.Device == device && Live(c)))
            {
                var call = new Dictionary<string, object>
                {
                    { "H", HubName },
                    { "M", "SendEncryptedGroupMessage" },
                    { "A", new object[] { p.Group, p.Sender, p.DeviceId, p.Message } },
                };
                conn.Out.Add(new KeyValuePair<long, object>(++conn.Cursor, call));
            }
            Monitor.PulseAll(gate);
        }

        #endregion

        #region helpers

        static string Json(object value)
        {
            return new JavaScriptSerializer().Serialize(value);
        }

        static string FormValue(string form, string name)
        {
            foreach (var pair in form.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && WebUtility.UrlDecode(pair.Substring(0, eq)) == name)
                    return WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return null;
        }

        #endregion
    }
}
