// The jobs of DESIGN.md (1 to 11 and 16), one test each, on a free phone through the driver as a user would.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Content;
using DroneAlert.Server;
using Xunit;

namespace DroneAlert.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Every test shares one server store, so tests that change it put it back in finally
        /// blocks.
        /// </summary>
        static Store S => TestServer.Shared.Store;

        static ISharedPreferences Prefs(TestPhone p) => p.Phone.Prefs.Get("DroneAlert");

        static string Pref(TestPhone p, string key) => Prefs(p).GetString(key, null);

        static string Lines(TestPhone p) => string.Join("\n", p.Phone.Lines);

        static void Has(string text, params string[] parts) { foreach (var t in parts) Assert.Contains(t, text.Replace("\r", "")); }

        /// <summary>
        /// Waits up to 5 seconds for the text after log position from, and prints the whole log on
        /// failure.
        /// </summary>
        static void Saw(TestPhone p, string text, int from) => Assert.True(p.WaitFor(text, 5, from), Lines(p));

        /// <summary>
        /// Counts log lines since from that contain the text, without waiting.
        /// </summary>
        static int Count(TestPhone p, string text, int from) => p.Phone.Lines.Skip(from).Count(l => l.Contains(text));

        /// <summary>
        /// Reads the app's log file in the phone folder, so the count covers everything logged
        /// since that folder was first used.
        /// </summary>
        static int Logged(TestPhone p, string text) => File.ReadAllLines(Path.Combine(p.Folder, "logcat.txt")).Count(l => l.Contains(text));

        static bool Until(Func<bool> ok, double seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!ok()) { if (DateTime.Now > end) return false; Thread.Sleep(200); }
            return true;
        }

        // this phone's detections of the SSID the server has today (one a scan while in range)
        static int Alerts(TestPhone p, string ssid) =>
            S.HistoryDay(p.App.mDeviceId, DateTime.Now.ToString("M/d/yyyy", CultureInfo.InvariantCulture)).Split('*').Count(r => r.Contains(" " + ssid + " "));

        [Fact]
        public void Job01_Start()
        {
            // allowed: false starts with no permissions granted, so the first screen is the
            // permission path.
            using (var p = new TestPhone(allowed: false))
            {
                Assert.True(p.WaitFor("ad: loaded", 10), Lines(p));
                var s = p.Phone.Screen();
                Assert.StartsWith("--- MainActivity", s);
                Has(s, "TextView scanText: Scanning for drones", "    0: Tap here to allow location and start", "Button buttonsend: Send sighting (hidden)",
                    "--- dialog dialog_upgrade", "menu: Map | Mute all | Vibrate | Stop detection |", "snackbar: DW uses the phone state to stop the alert while phone is in use. [OK]");
                Assert.Contains("notification 64: DroneWatcher is running | Please Set Permissions", Lines(p));

                int m = p.Mark;
                Assert.Contains("permission prompt [Allow] [Deny]", p.Run("tap OK"));
                Saw(p, "permission prompt: ACCESS_FINE_LOCATION, READ_PHONE_STATE", m);
                // After Deny, the row still asks for permission. A later fix is ignored, and mLat
                // stays 0 because location never started.
                s = p.Run("tap Deny");
                Assert.DoesNotContain("permission prompt", s);
                Assert.Contains("    0: Tap here to allow location and start", s);
                p.Run("gps 51.5 -0.12");
                Assert.Equal(0, p.App.mLat);

                // Tapping that row explains the permissions, and its OK asks for them again.
                Assert.Contains("--- dialog dialog_permissions", p.Run("item DroneInfoListView 0"));
                s = p.Run("tap btnOK");
                Assert.DoesNotContain("dialog_permissions", s);
                Assert.Contains("permission prompt [Allow] [Deny]", s);
                p.Do("tap Allow", "gps 51.5 -0.12");
                Assert.Equal(51.5, p.App.mLat);
                Assert.True(p.WaitFor("    0: No drones nearby"), p.Phone.Screen());
            }
        }

        [Fact]
        public void Job02_Detection()
        {
            // A fresh device id keeps this registration apart from earlier runs. The label joins
            // model and SSID with three spaces and is also the key used to remove the flight
            // afterwards.
            string other = "other-" + Guid.NewGuid().ToString("N"), label = "GoPro 3   cgo3-2003";
            // Registering, answering yes and starting a flight make the server hold a flying drone
            // for another device before the phone starts.
            S.RegisterDrone(new Store.Registration { Device = other, Name = "Ann", Phone = "5550123", Ssid = "cgo3-2003", Make = "GoPro", Model = "GoPro 3", Wifi = true });
            S.Verification("5550123", other, "yes");
            Assert.Equal("success", S.Flight(other, label, "51.5", "-0.12", "start"));
            try
            {
                using (var p = new TestPhone())
                {
                    // Two drone-like networks and one home network appear at once.
                    p.Do("wifi Phantom3-2001 60:60:1f:20:00:01 -40", "wifi HawkX-2002 ab:cd:ef:20:00:02 -60", "wifi HomeNet 11:22:33:20:00:03 -50");
                    Assert.True(p.WaitFor("TextView scanText: 3 drones detected"), p.Phone.Screen());
                    var s = p.Phone.Screen();
                    // A free phone shows generic labels, not make and model, and there are exactly
                    // three rows.
                    Has(s, "    0: Drone1\n    1: Drone2\n    2: Camera1\n");
                    Assert.DoesNotContain("    3:", s);
                    Has(Lines(p), "sound: drone_scout", "notification 64: DroneWatcher is running | Watching for drones");

                    // Drone sightings reach the server's history for today, while HomeNet never
                    // does.
                    Assert.True(Alerts(p, "Phantom3-2001") > 0 && Alerts(p, "HawkX-2002") > 0, S.History(p.App.mDeviceId));
                    Assert.Equal(0, Alerts(p, "HomeNet"));
                    var hb = S.LastHeartbeat(p.App.mDeviceId);
                    Assert.NotNull(hb);
                    Assert.Equal("4.8.0", hb.Version);

                    // a scan while the UI thread draws the list changes no row under it
                    object before = null, after = null;
                    bool scanned = false;
                    // The UI thread is held until two more scans have reached the server.
                    // Assert.Same then requires the first entry to be the very same object, so no
                    // scan replaced it while the UI was busy.
                    p.Phone.Ui.Invoke(() =>
                    {
                        before = MainActivity._dronelist[0];
                        int n = Alerts(p, "Phantom3-2001");
                        scanned = Until(() => Alerts(p, "Phantom3-2001") >= n + 2);
                        after = MainActivity._dronelist[0];
                    });
                    Assert.True(scanned, "no scans");
                    Assert.Same(before, after);

                    // left with Back and opened again from the ongoing notification: each scan is handled once
                    p.Phone.Ui.Invoke(() => { var a = p.Phone.CurrentActivity; a.Finish(); a.StartActivity(typeof(SplashActivity)); });
                    p.Phone.Settle();
                    // Counts start after Settle, so only scans after the relaunch are compared.
                    int loops = Logged(p, "ThreadPool Loop"), handled = Logged(p, "WIFI changed");
                    Assert.True(Until(() => Logged(p, "ThreadPool Loop") >= loops + 2), "no scans");
                    loops = Logged(p, "ThreadPool Loop") - loops;
                    // Handled changes may exceed scan loops by at most one, so each scan is
                    // handled about once and not once per activity opened.
                    Assert.True(Logged(p, "WIFI changed") - handled <= loops + 1, Logged(p, "WIFI changed") - handled + " handled, " + loops + " scans");
                }
            }
            finally { S.RemoveDrone(other, label); }
        }

        [Fact]
        public void Job03_DroneDetails()
        {
            using (var p = new TestPhone())
            {
                int m = p.Mark;
                // With no drone in the list, tapping row 0 only shows a toast.
                p.Run("item DroneInfoListView 0");
                Saw(p, "toast: No drone to show", m);

                p.Do("wifi Phantom3-3001 60:60:1f:30:00:01 -45");
                Assert.True(p.WaitFor("    0: Drone1"), p.Phone.Screen());
                var s = p.Run("item DroneInfoListView 0");
                // The free version hides make, model and distance behind an upgrade notice.
                Has(s, "--- dialog dialog_droneInfo", "TextView droneinfo: Upgrade to Pro to see the make, model and distance of a drone.");

                m = p.Mark;
                p.Do("tap mMuteDrone");
                Assert.DoesNotContain("dialog_droneInfo", p.Run("tap mExit"));
                Saw(p, "toast: Drone muted", m);
                m = p.Mark;
                // Two more server sightings show scanning went on while muted, yet no sound was
                // logged.
                int n = Alerts(p, "Phantom3-3001");
                Assert.True(Until(() => Alerts(p, "Phantom3-3001") >= n + 2), "no scans");
                Assert.Equal(0, Count(p, "sound:", m));

                m = p.Mark;
                p.Do("item DroneInfoListView 0", "tap mMuteDrone");
                Saw(p, "toast: Drone unmuted", m);
                // Unmuting brings the alert sound back within 30 seconds.
                Assert.True(p.WaitFor("sound: drone_scout", 30, m), Lines(p));

                m = p.Mark;
                p.Do("tap mIgnoreDrone", "tap mExit");
                Saw(p, "toast: Drone ignored", m);
                // The ignore list is stored as SSIDs, each followed by '*'.
                Assert.Equal("Phantom3-3001*", Pref(p, "ignoreString"));
                Assert.True(p.WaitFor("    0: No drones nearby"), p.Phone.Screen());
                Assert.DoesNotContain("Drone1", p.Phone.Screen());

                // the tapped drone leaves while its details are open: Ignore still means that drone
                p.Do("wifi HawkX-3002 ab:cd:ef:30:00:02 -50", "wifi Phantom3-3003 60:60:1f:30:00:03 -45");
                Assert.True(p.WaitFor("    1: Drone2"), p.Phone.Screen());
                // The tap opens row 0's details, then that network is removed. Waiting for row 1
                // to vanish makes sure the list has shifted before Ignore is tapped.
                p.Do("item DroneInfoListView 0", "wifi - ab:cd:ef:30:00:02");
                Assert.True(Until(() => !p.Phone.Screen().Contains("    1: Drone2")), p.Phone.Screen());
                p.Do("tap mIgnoreDrone", "tap mExit");
                // HawkX-3002 is appended, so Ignore acts on the drone captured when the row was
                // tapped, not on whatever row 0 shows now.
                Assert.Equal("Phantom3-3001*HawkX-3002*", Pref(p, "ignoreString"));
            }
        }

        [Fact]
        public void Job04_MuteAllAndVibrate()
        {
            using (var p = new TestPhone())
            {
                p.Do("wifi Phantom3-4001 60:60:1f:40:00:01 -45");
                // A first alert sound confirms alerts are on before the toggles.
                Assert.True(p.WaitFor("sound: drone_scout"), Lines(p));

                int m = p.Mark;
                p.Do("menu Mute all", "menu Vibrate");
                Saw(p, "toast: All alerts muted", m);
                Saw(p, "toast: Vibrate on", m);
                // Both toggles are saved as the strings "True" and "False", not as booleans.
                Assert.Equal("True", Pref(p, "CheckMute"));
                Assert.Equal("True", Pref(p, "CheckVibrate"));
                m = p.Mark;
                // Two vibrations and no sound after muting show that alerts now vibrate instead.
                Assert.True(Until(() => Count(p, "vibrate: 1000 ms", m) >= 2), Lines(p));
                Assert.Equal(0, Count(p, "sound:", m));

                m = p.Mark;
                p.Do("menu Mute all", "menu Vibrate");
                Saw(p, "toast: Alert sounds back on", m);
                Saw(p, "toast: Vibrate off", m);
                Assert.Equal("False", Pref(p, "CheckMute"));
                Assert.Equal("False", Pref(p, "CheckVibrate"));
                m = p.Mark;
                Assert.True(Until(() => Count(p, "sound: drone_scout", m) >= 2), Lines(p));
                Assert.Equal(0, Count(p, "vibrate:", m));
            }
        }

        [Fact]
        public void Job05_ClearIgnoreList()
        {
            // The first phone only creates a folder. Its preferences are edited after disposal, so
            // the next phone starts with both SSIDs already ignored.
            var first = new TestPhone();
            first.Dispose();
            Prefs(first).Edit().PutString("ignoreString", "Phantom3-5001*HawkX-5002*").Commit();
            using (var p = new TestPhone(folder: first.Folder))
            {
                p.Do("wifi Phantom3-5001 60:60:1f:50:00:01 -45", "wifi HawkX-5002 ab:cd:ef:50:00:02 -55");
                // The server keeps receiving sightings of the ignored drones while the list shows
                // none.
                Assert.True(Until(() => Alerts(p, "HawkX-5002") >= 2), "no scans");
                Assert.Contains("    0: No drones nearby", p.Phone.Screen());

                int m = p.Mark;
                var s = p.Run("menu Clear ignore list");
                Saw(p, "toast: Tick the drones to stop ignoring", m);
                Has(s, "ListView listViewClear\n    0: [ ] Phantom3-5001\n    1: [ ] HawkX-5002\n");
                // Ticking row 0 and then Clear removes only Phantom3-5001, from both the dialog
                // and the saved string.
                p.Run("item listViewClear 0");
                s = p.Run("tap mClear");
                Has(s, "ListView listViewClear\n    0: [ ] HawkX-5002\n");
                Assert.DoesNotContain("Phantom3-5001", s);
                Assert.Equal("HawkX-5002*", Pref(p, "ignoreString"));
                Assert.DoesNotContain("dialog_clear", p.Run("tap mExit"));

                // Once the dialog closes, the un-ignored drone returns as the only one detected,
                // while HawkX-5002 stays hidden.
                Assert.True(p.WaitFor("TextView scanText: 1 drone detected"), p.Phone.Screen());
                Assert.Contains("    0: Drone1", p.Phone.Screen());
            }
        }

        [Fact]
        public void Job06_AlertSound()
        {
            using (var p = new TestPhone())
            {
                int m = p.Mark;
                var s = p.Run("menu Alert sound");
                Saw(p, "toast: Tap a sound to hear it", m);
                // Alarm at index 0 is ticked by default.
                Assert.Contains("    0: [x] Alarm", s);
                // Tapping a sound plays it, and the last index tapped, 3, is what Exit saves as
                // iSound.
                p.Do("item list 0", "item list 3");
                Saw(p, "sound: alarm", m);
                Saw(p, "sound: horn1", m);
                Assert.DoesNotContain("dialog_sound", p.Run("tap btnExit"));
                Assert.Equal(3, Prefs(p).GetInt("iSound", -1));

                // Opening and leaving the dialog without a tap keeps the saved choice.
                p.Do("menu Alert sound", "tap btnExit");
                Assert.Equal(3, p.App.mISound);

                m = p.Mark;
                p.Do("wifi Phantom3-6001 60:60:1f:60:00:01 -45");
                // A drone alert then plays drone_lab rather than the default drone_scout, though
                // index 3 previewed as horn1.
                Assert.True(p.WaitFor("sound: drone_lab", 30, m), Lines(p));
                Assert.Equal(0, Count(p, "sound: drone_scout", m));
            }
        }

        [Fact]
        public void Job07_StopAndStartDetection()
        {
            using (var p = new TestPhone())
            {
                // Exit in the stop dialog changes nothing, and the menu still offers Stop.
                Assert.Contains("--- dialog dialog_stopservice", p.Run("menu Stop detection"));
                var s = p.Run("tap btnExit");
                Assert.DoesNotContain("dialog_stopservice", s);
                Assert.Contains("| Stop detection |", s);

                // Vibrate is on so that each alert also shows as a vibrate line that can be
                // counted.
                p.Do("menu Vibrate", "wifi Phantom3-7001 60:60:1f:70:00:01 -45");
                Assert.True(p.WaitFor("    0: Drone1"), p.Phone.Screen());
                int m = p.Mark;
                p.Run("menu Stop detection");
                s = p.Run("tap btnStopService");
                // Log position taken right after stopping, so alerts are counted from here.
                int stopped = p.Mark;
                Saw(p, "toast: Drone alerts are not active", m);
                Has(s, "TextView scanText: Drone alerts off", "    0: Not scanning for drones", "| Start detection |");
                Assert.False(p.App.mService);
                // a scan's time on, the drone still in range: no alert, and the status stays off
                Thread.Sleep(12000);
                Has(p.Phone.Screen(), "TextView scanText: Drone alerts off");
                Assert.Equal(0, Count(p, "vibrate:", stopped) + Count(p, "sound:", stopped));
                // Stopping releases every wake lock, and starting again below takes exactly one.
                Assert.Equal(0, p.Phone.WakeLocksHeld);

                Assert.Contains("--- dialog dialog_startservice", p.Run("menu Start detection"));
                s = p.Run("tap btnStartService");
                Has(s, "TextView scanText: Scanning for drones", "| Stop detection |");
                // The drone is searched for from the stopped mark, so the row seen before stopping
                // does not count.
                Assert.True(p.WaitFor("    0: Drone1", 30, stopped), p.Phone.Screen());
                Assert.True(p.App.mService);
                Assert.Equal(1, p.Phone.WakeLocksHeld);

                // left with Back (which unbinds) and opened again: the service is stopped and started, one scan loop on
                m = p.Mark;
                // Finishing the activity and starting the splash screen again stands for Back and
                // then reopening the app.
                p.Phone.Ui.Invoke(() => { var a = p.Phone.CurrentActivity; a.Finish(); a.StartActivity(typeof(SplashActivity)); });
                Saw(p, "notification 1: DroneWatcher | Drone alerts are off", m);
                Assert.True(p.WaitFor("notification 64: DroneWatcher is running | Watching for drones", 5, m), Lines(p));
                Thread.Sleep(15000);
                // At least one vibration shows scanning resumed. At most four bounds the alerts
                // that 15 seconds can give.
                Assert.InRange(Count(p, "vibrate:", m), 1, 4);
            }
        }

        [Fact]
        public void Job08_About()
        {
            using (var p = new TestPhone())
            {
                // The version shown here matches the one the heartbeat reported.
                Assert.Contains("TextView message: DroneWatcher 4.8.0", p.Run("menu About"));
                Assert.DoesNotContain("dialog_about", p.Run("tap btnExit"));
            }
        }

        [Fact]
        public void Job09_Map()
        {
            using (var p = new TestPhone())
            {
                int m = p.Mark;
                // Before any fix the map does not open, and a toast explains why.
                Assert.DoesNotContain("dialog_map", p.Run("menu Map"));
                Saw(p, "toast: No map yet: waiting for a location fix", m);

                p.Do("gps 51.5 -0.12");
                Assert.True(Until(() => p.App.mMapReady), "map never ready");
                var s = p.Run("menu Map");
                // The map dialog carries this phone's device id in its xphoneid parameter.
                Has(s, "--- dialog dialog_map", "xphoneid=" + p.App.mDeviceId);
            }
        }

        [Fact]
        public void Job10_Upgrade()
        {
            string folder;
            using (var p = new TestPhone())
            {
                folder = p.Folder;
                // Waiting for the ad lets the start-up dialogs appear before the first tap.
                Assert.True(p.WaitFor("ad: loaded", 10), Lines(p));
                // After this Exit the upgrade dialog is still showing and the battery dialog is
                // gone.
                var s = p.Run("tap btnExit");
                Assert.Contains("--- dialog dialog_upgrade", s);
                Assert.DoesNotContain("dialog_optimize", s);
                // Ticking the box and tapping Upgrade closes the dialog without making the app
                // Pro, and Pro features still refuse.
                p.Run("tap chkUpgrade");
                Assert.DoesNotContain("dialog_upgrade", p.Run("tap btnUpgrade"));
                Assert.Equal("free", p.App.mAppVersion);
                int m = p.Mark;
                p.Run("menu Groups");
                Saw(p, "toast: This needs DroneWatcher Pro", m);

                Assert.Contains("--- dialog dialog_upgrade", p.Run("menu Upgrade"));
                Assert.DoesNotContain("dialog_upgrade", p.Run("tap btnExit"));
                Assert.Equal("free", p.App.mAppVersion);
            }
            // The ticked box was saved as ask, so the next start skips the upgrade dialog and
            // shows the battery one.
            using (var p = new TestPhone(folder: folder))
            {
                Assert.True(p.WaitFor("ad: loaded", 10), Lines(p));
                Assert.True(Prefs(p).GetBoolean("ask", false));
                var s = p.Phone.Screen();
                Assert.DoesNotContain("dialog_upgrade", s);
                Assert.Contains("--- dialog dialog_optimize", s);
            }
        }

        [Fact]
        public void Job11_UpdateCheck()
        {
            int old = S.VersionCode;
            // Raising the server's version code above the app's triggers the update prompt. The
            // old value is restored in finally because the store is shared.
            S.VersionCode = 481;
            try
            {
                using (var p = new TestPhone())
                {
                    Assert.True(p.WaitFor("toast: A new version of DroneWatcher is available", 5), Lines(p));
                    Assert.Contains("notification 1: DroneWatcher | A new version of DroneWatcher is available", Lines(p));
                    var s = p.Phone.Screen();
                    Has(s, "--- dialog Update available", "[Later] [Get it]");
                    int m = p.Mark;
                    Assert.DoesNotContain("Update available", p.Run("tap Get it"));
                    // Get it closes the dialog and opens the store page.
                    Saw(p, "open: https://play.google.com/store/apps/details?id=com.dronewatcher.dronewatcher", m);
                }
            }
            finally { S.VersionCode = old; }
        }

        [Fact]
        public void Job16_BatteryReminder()
        {
            string folder;
            using (var p = new TestPhone())
            {
                folder = p.Folder;
                Assert.Contains("--- dialog dialog_optimize", p.Phone.Screen());
                int m = p.Mark;
                // Tapping optimize opens the battery settings but saves nothing, so the second
                // start shows the dialog again.
                Assert.DoesNotContain("dialog_optimize", p.Run("tap optimize"));
                Saw(p, "open: android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS", m);
            }
            using (var p = new TestPhone(folder: folder))
            {
                Assert.Contains("--- dialog dialog_optimize", p.Phone.Screen());
                // Ticking chkStop before Exit saves askOpt. The third start then shows no battery
                // dialog, even after the ad has loaded.
                p.Run("tap chkStop");
                Assert.DoesNotContain("dialog_optimize", p.Run("tap btnExit"));
                Assert.True(Prefs(p).GetBoolean("askOpt", false));
            }
            using (var p = new TestPhone(folder: folder))
            {
                Assert.True(p.WaitFor("ad: loaded", 10), Lines(p));
                Assert.DoesNotContain("dialog_optimize", p.Phone.Screen());
            }
        }
    }
}
