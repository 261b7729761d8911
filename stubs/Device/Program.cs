// Device.exe: the short example that does the phone's part. It boots the app in the Android stand-in with the
// device folder given (default ./device) and hands it the console, one command a line.
using System;
using Android.Driver;

namespace Device
{
    static class Program
    {
        static void Main(string[] args)
        {
            var phone = new Phone(args.Length > 0 ? args[0] : "device", Console.Out);
            phone.Boot(typeof(DroneAlert.DroneWatcherApp).Assembly);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!phone.Run(line)) return;
            }
            phone.Quit();
        }
    }
}
