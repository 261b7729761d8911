// Faults that broke a job, each through that job: ignoring the tapped row, the distance from the signal,
// the details when the drone leaves, the ignore list and device id kept over a restart, the phone-state prompt.
using System;
using System.Text.RegularExpressions;
using System.Threading;
using Android.Content;
using Xunit;

namespace DroneAlert.Tests
{
    public class FaultTests
    {
        /// <summary>
        /// Polls the condition every 200 ms and returns false once the deadline passes, leaving the
        /// caller to assert with the current screen.
        /// </summary>
        static bool Until(Func<bool> ok, double seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!ok()) { if (DateTime.Now > end) return false; Thread.Sleep(200); }
            return true;
        }

        /// <summary>
        /// Starts a Pro phone with a strong Phantom3 at -40 dBm and a weak Mavic at -80 dBm.
        /// Passing a folder reuses the state an earlier phone saved there.
        /// </summary>
        static TestPhone TwoDrones(string folder = null)
        {
            var p = new TestPhone(pro: true, folder: folder);
            p.Do("wifi Phantom3-5101 60:60:1f:51:01:01 -40", "wifi Mavic-5102 60:60:1f:51:01:02 -80");
            Assert.True(p.WaitFor("Phantom3"), p.Phone.Screen());
            return p;
        }

        /// <summary>
        /// Opens the row's details and closes them so the next call starts from the list, then
        /// returns the meters figure. When the text lacks it, an empty string comes back, which
        /// double.Parse rejects.
        /// </summary>
        static string Distance(TestPhone p, int row)
        {
            var screen = p.Run("item DroneInfoListView " + row);
            p.Run("tap mExit");
            return Regex.Match(screen, @"Distance: ([\d.]+) meters").Groups[1].Value;
        }

        [Fact]
        public void IgnoreHidesTheTappedRowAndStaysAfterRestart()
        {
            string folder, id;
            using (var p = TwoDrones())
            {
                folder = p.Folder;
                id = p.App.mDeviceId;
                // Waiting for the Mavic at row 1 makes sure the ignore below acts on the second
                // row, not on whichever drone is first.
                Assert.True(p.WaitFor("1: Mavic"), p.Phone.Screen());
                p.Do("item DroneInfoListView 1", "tap mIgnoreDrone", "tap mExit");
                Assert.True(Until(() => !p.Phone.Screen().Contains("Mavic")), p.Phone.Screen());
                Assert.Contains("0: Phantom3", p.Phone.Screen());
            }
            using (var p = TwoDrones(folder))
            {
                // The second phone shares the folder, so both the ignore list and the device id
                // must come back from storage.
                Assert.DoesNotContain("Mavic", p.Phone.Screen());
                Assert.Equal(id, p.App.mDeviceId);
                Assert.Equal(id, p.App.GetSharedPreferences("DroneAlert", FileCreationMode.Private).GetString("deviceID", null));
            }
        }

        [Fact]
        public void DetailsDistanceFollowsTheSignal()
        {
            using (var p = TwoDrones())
            {
                Assert.True(p.WaitFor("1: Mavic"), p.Phone.Screen());
                // Row 0 is the -40 dBm drone, so the stronger signal must give the shorter
                // distance.
                string near = Distance(p, 0), far = Distance(p, 1);
                Assert.True(double.Parse(near) < double.Parse(far), near + " m at -40 dBm, " + far + " m at -80 dBm");
            }
        }

        [Fact]
        public void DetailsTurnVisualWhenTheDroneLeaves()
        {
            using (var p = TwoDrones())
            {
                Assert.Contains("Make: DJI", p.Run("item DroneInfoListView 0"));
                // Removing the Phantom3's BSSID while its details are open turns the dialog into a
                // visual sighting with the signal bar at zero.
                p.Run("wifi - 60:60:1f:51:01:01");
                Assert.True(p.WaitFor("Make: visual"), p.Phone.Screen());
                Assert.Contains("ProgressBar progressBarSignal: 0/100", p.Phone.Screen());
            }
        }

        [Fact]
        public void PhoneStatePromptStartsLocationOnAllow()
        {
            using (var p = new TestPhone(allowed: false))
            {
                Assert.True(p.WaitFor("snackbar: DW uses the phone state"), p.Phone.Screen());
                p.Run("tap OK");
                Assert.True(p.WaitFor("permission prompt:"), p.Phone.Screen());
                int mark = p.Mark;
                // The fix comes right after Allow, so mLat being set shows location started
                // without a restart.
                p.Do("tap Allow", "gps 51.5 -0.12");
                Assert.Equal(51.5, p.App.mLat);
                Assert.True(p.WaitFor("notification 64: DroneWatcher is running | Watching for drones", 5, mark), string.Join("\n", p.Phone.Lines));
            }
        }
    }
}
