// One phone for a test: the app booted in the Android stand-in on a new device folder, pointed at the shared
// Server.exe, as Device.exe boots it. A pro phone begins behind the purchase check: the billing stand-in is
// told, by the test alone, that pro_00 was bought.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Driver;
using Plugin.InAppBilling;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DroneAlert.Tests
{
    public sealed class TestPhone : IDisposable
    {
        public readonly Phone Phone;
        public readonly string Folder;

        public TestPhone(bool pro = false, bool allowed = true, string folder = null)
        {
            _ = TestServer.Shared;
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "dronealert-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            if (allowed && folder == null)
                File.WriteAllLines(Path.Combine(Folder, "permissions.txt"), new[] { Android.Manifest.Permission.AccessFineLocation + "=granted", Android.Manifest.Permission.ReadPhoneState + "=granted" });
            if (pro) InAppBillingImplementation.MarkBoughtForTest("pro_00");
            // the app's own statics outlive a phone in this process, as they would not on a device
            MainActivity._dronelist = null;
            DroneWatcherApp.ignoreList = new List<string>();
            DroneWatcherApp.muteList = new List<string>();
            Phone = new Phone(Folder, TextWriter.Null);
            Phone.Boot(typeof(DroneWatcherApp).Assembly);
        }

        public DroneWatcherApp App => (DroneWatcherApp)Android.App.Application.Context;

        /// <summary>Runs a console line and returns the screen after it.</summary>
        public string Run(string line)
        {
            Phone.Run(line);
            return Phone.Screen();
        }

        /// <summary>Runs each line in turn.</summary>
        public void Do(params string[] lines)
        {
            foreach (var line in lines) Phone.Run(line);
        }

        public int Mark => Phone.Lines.Count;

        public bool WaitFor(string text, double seconds = 30, int from = 0) => Phone.WaitFor(text, seconds, from);

        public void Dispose()
        {
            Phone.Quit();
            InAppBillingImplementation.ClearForTest();
        }
    }
}
