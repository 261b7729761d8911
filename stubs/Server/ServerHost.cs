// Stand-in for the maker's two servers: one HttpListener on 127.0.0.1 that sends
// /dw_ws/dronewatcher_v480.asmx to the SOAP web service and /dw_signalr/ to the SignalR hub.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace DroneAlert.Server
{
    public class ServerHost : IDisposable
    {
        public const string WsPath = "/dw_ws/dronewatcher_v480.asmx";
        public const string HubPath = "/dw_signalr/";

        readonly int port;
        readonly Soap soap;
        HttpListener listener;
        Thread loop;

        /// <summary>dataFile null: serverdata.txt beside Server.exe.</summary>
        public ServerHost(int port, string dataFile = null)
        {
            this.port = port;
            Store = new Store();
            // CodeBase, not Location: a test runner may run a shadow copy of Server.exe.
            string folder = Path.GetDirectoryName(new Uri(typeof(ServerHost).Assembly.CodeBase).LocalPath);
            Store.Load(dataFile ?? Path.Combine(folder, "serverdata.txt"));
            soap = new Soap(Store);
            Hub = new Hub(Store);
        }

        public Store Store { get; }
        public Hub Hub { get; }
        public string WsUrl => "http://127.0.0.1:" + port + WsPath;
        public string HubUrl => "http://127.0.0.1:" + port + HubPath;

        /// <summary>Starts listening; requests are served on a background thread each.</summary>
        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            loop = new Thread(Accept) { IsBackground = true, Name = "ServerHost" };
            loop.Start();
        }

        void Accept()
        {
            var l = listener;
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = l.GetContext();
                }
                catch
                {
                    break; // stopped
                }
                // The hub may hold a long poll open, so every request gets its own thread.
                new Thread(() => Serve(ctx)) { IsBackground = true }.Start();
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (path.StartsWith(HubPath, StringComparison.OrdinalIgnoreCase))
                {
                    Hub.Handle(ctx);
                }
                else if (string.Equals(path, WsPath, StringComparison.OrdinalIgnoreCase))
                {
                    soap.Handle(ctx);
                }
                else
                {
                    ctx.Response.StatusCode = 404;
                    ctx.Response.Close();
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Server: {0} {1}: {2}", ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath, ex.Message);
                try { ctx.Response.Abort(); } catch { }
            }
        }

        public void Dispose()
        {
            var l = listener;
            listener = null;
            if (l != null)
            {
                try { l.Stop(); } catch { }
                l.Close();
            }
        }
    }
}
