// Server.exe: the stand-in for the app's two servers, the DroneWatcher SOAP web service and the
// SignalR hub, in one HttpListener process on 127.0.0.1.
using System;
using System.Threading;

namespace DroneAlert.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
                using (var host = new ServerHost(port))
                {
                    host.Start();
                    Console.WriteLine("Server listening on http://127.0.0.1:{0}/ (web service {1}, hub {2})", port, host.WsUrl, host.HubUrl);
                    // Runs until killed; stdin may be closed when started in the background.
                    Thread.Sleep(Timeout.Infinite);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Server: " + ex.Message);
                return 1;
            }
        }
    }
}
