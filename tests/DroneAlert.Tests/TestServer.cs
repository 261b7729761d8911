// The Server.exe host shared by the tests: started once per test process on a free 127.0.0.1 port,
// with DW_WS_URL and DW_HUB_URL pointing at it.
using System;
using System.Net;
using System.Net.Sockets;
using DroneAlert.Server;

namespace DroneAlert.Tests
{
    public static class TestServer
    {
        static readonly Lazy<ServerHost> shared = new Lazy<ServerHost>(Start);

        public static ServerHost Shared => shared.Value;

        internal static ServerHost Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var host = new ServerHost(port);
            host.Start();
            Environment.SetEnvironmentVariable("DW_WS_URL", host.WsUrl);
            Environment.SetEnvironmentVariable("DW_HUB_URL", host.HubUrl);
            return host;
        }
    }
}
