// Jobs 12 to 14 (groups, history, registration and flights) through the app's own dialogs, on pro phones
// against Server.exe; a free phone gets the pro toast instead.
using System;
using System.Globalization;
using System.Linq;
using DroneAlert.Server;
using Xunit;

namespace DroneAlert.Tests
{
    public class ProJobTests
    {
        /// <summary>
        /// Eight hex characters of a fresh GUID make group names, device ids and SSIDs unique, so
        /// the shared server's store can hold rows from earlier tests without clashing.
        /// </summary>
        static string NewId() => Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Every phone made with TestServer's default addresses talks to this shared store, so
        /// assertions on it see what the app sent.
        /// </summary>
        static Store Store => TestServer.Shared.Store;

        // Row number of the first row holding text in the last ListView with that id on the screen, or -1.
        static int Row(string screen, string list, string text)
        {
            var lines = screen.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            // FindLastIndex searches the ListView printed last, so when stacked dialogs share an
            // id, such as list in dialog_history and then dialog_history_plus, the newest one is
            // read.
            int i = Array.FindLastIndex(lines, l => l.Trim() == "ListView " + list);
            Assert.True(i >= 0, "no ListView " + list + "\n" + screen);
            // Rows are the lines indented by four spaces under the header; the first unindented
            // line ends the list. For a row "    0: Hawk X", the text before the first ':' gives
            // 0. Empty text matches any row, so Row(screen, list, "") == -1 means the list is
            // empty.
            for (i++; i < lines.Length && lines[i].StartsWith("    "); i++)
                if (lines[i].Contains(text)) return int.Parse(lines[i].Trim().Split(':')[0]);
            return -1;
        }

        // Runs the lines, then waits for a line printed after them, or the screen, to hold the text.
        static void Expect(TestPhone p, string text, params string[] lines)
        {
            int mark = p.Mark;
            p.Do(lines);
            Assert.True(p.WaitFor(text, 15, mark), "no \"" + text + "\" after " + string.Join("; ", lines) + "\n" + p.Phone.Screen());
        }

        // Waits for the condition (dialog_fly reads the server off the UI thread).
        static bool Until(Func<bool> condition, double seconds = 15)
        {
            // The condition is polled every 200 ms until the deadline.
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; System.Threading.Thread.Sleep(200))
                if (condition()) return true;
            // One last check after the deadline catches a condition that became true during the
            // final sleep.
            return condition();
        }

        // A pro phone on a Server.exe of its own, which the test may stop: the app's calls then fail as with no internet.
        static TestPhone OnOwnServer(out ServerHost host)
        {
            // The shared server is fetched before Start, so its addresses are known and can be put
            // back afterwards.
            var shared = TestServer.Shared;
            // The caller owns host and disposes it mid-test to cut the phone off.
            host = TestServer.Start();
            // The phone is made between Start and the finally, so it takes whatever addresses are
            // in force at that moment.
            try { return new TestPhone(pro: true); }
            finally
            {
                // Whatever Start left in DW_WS_URL and DW_HUB_URL, these two lines set them back
                // to the shared server, even if the phone throws. Later phones and proxies then
                // reach the shared server again.
                Environment.SetEnvironmentVariable("DW_WS_URL", shared.WsUrl);
                Environment.SetEnvironmentVariable("DW_HUB_URL", shared.HubUrl);
            }
        }

        [Fact]
        public void FreePhoneGetsProToast()
        {
            using (var p = new TestPhone())
                foreach (var menu in new[] { "Groups", "History", "Register drone" })
                {
                    Expect(p, "toast: This needs DroneWatcher Pro", "menu " + menu);
                    // The menu name maps to its dialog id: Groups to dialog_group, History to
                    // dialog_history, Register drone to dialog_fly.
                    Assert.DoesNotContain("dialog_" + (menu == "Groups" ? "group" : menu == "History" ? "history" : "fly"), p.Phone.Screen());
                }
        }

        [Fact]
        public void Groups()
        {
            using (var p = new TestPhone(pro: true))
            {
                // other is a device id that never runs a phone; it only owns theirs and later
                // joins mine.
                string me = p.App.mDeviceId, other = "dev" + NewId(), mine = "Mine" + NewId(), theirs = "Theirs" + NewId();
                Assert.NotNull(me);
                // theirs is created straight in the store with the user name boss, so the join
                // paths below have an existing group to hit.
                Assert.Equal("group created", Store.GroupCheck("create", theirs, "boss", other, "pw"));
                string screen = p.Run("menu Groups");
                Assert.Contains("--- dialog dialog_group", screen);
                // A new device has no groups, so the list holds no rows at all.
                Assert.Equal(-1, Row(screen, "listViewClear", ""));

                string[] Enter(string button, string group, string user, string pwd) => new[] { "tap " + button,
                    "type mEditTextGroupEnterGroup " + group, "type mEditTextGroupEnterUser " + user, "type mEditTextGroupEnterPwd " + pwd, "tap mButtonGroupEnterOK" };
                Expect(p, "toast: Do not use special characters", Enter("mButtonGroupCreate", mine + "-x", "ann", "pw"));
                Expect(p, "toast: Do not use special characters", "type mEditTextGroupEnterGroup " + mine, "type mEditTextGroupEnterUser an.n", "tap mButtonGroupEnterOK");
                // Only the user name changes; the group and password typed earlier are still in
                // their fields.
                Expect(p, "toast: Group created", "type mEditTextGroupEnterUser ann", "tap mButtonGroupEnterOK");
                Assert.True(Row(p.Phone.Screen(), "listViewClear", mine) >= 0, p.Phone.Screen());
                Expect(p, "toast: That group already exists", Enter("mButtonGroupCreate", mine, "ann", "pw"));
                Expect(p, "toast: That group does not exist", Enter("mButtonGroupJoin", "None" + NewId(), "ann", "pw"));
                Expect(p, "toast: Could not join the group: wrong password", Enter("mButtonGroupJoin", theirs, "ann", "bad"));
                Expect(p, "toast: That user name is taken in this group", Enter("mButtonGroupJoin", theirs, "boss", "pw"));
                Expect(p, "toast: You joined the group", Enter("mButtonGroupJoin", theirs, "ann", "pw"));
                // Both sides are sorted, so the order the store returns groups in does not matter.
                Assert.Equal(new[] { theirs, mine }.OrderBy(g => g), Store.GroupsOfDevice(me).OrderBy(g => g));
                Assert.True(Row(p.Phone.Screen(), "listViewClear", theirs) >= 0, p.Phone.Screen());

                // A group I created: its members, removing one, then Delete.
                Assert.Equal("joined group", Store.GroupCheck("join", mine, "bob", other, "pw"));
                // Tapping a group the device created opens the creator's members dialog.
                screen = p.Run("item listViewClear " + Row(p.Phone.Screen(), "listViewClear", mine));
                Assert.Contains("--- dialog dialog_group_users_creator", screen);
                Assert.Contains("Members of " + mine, screen);
                // Only bob is listed, at row 0, even though ann created the group.
                Assert.Equal(0, Row(screen, "list", "bob"));
                Expect(p, "Remove bob from group " + mine, "item list 0");
                Expect(p, "toast: Member removed", "tap clear");
                Assert.Equal("", Store.GroupUsers(mine));
                // With no members left, the same clear button deletes the group itself.
                Expect(p, "toast: Group deleted", "tap clear");
                Assert.DoesNotContain(mine, Store.GroupsOfDevice(me));
                Assert.Equal(-1, Row(p.Phone.Screen(), "listViewClear", mine));

                // A group I joined: its members, then Leave.
                screen = p.Run("item listViewClear " + Row(p.Phone.Screen(), "listViewClear", theirs));
                Assert.Contains("--- dialog dialog_group_users_member", screen);
                // In a joined group's dialog, the device's own user name ann is the first row.
                Assert.Equal(0, Row(screen, "list", "ann"));
                Expect(p, "toast: You left the group", "tap btnLeave");
                // Empty, because mine was deleted and theirs was left.
                Assert.Empty(Store.GroupsOfDevice(me));
                Assert.Equal(-1, Row(p.Phone.Screen(), "listViewClear", theirs));
            }

            // The service gone (no internet): a create is no success, and the list keeps no rows it can't back.
            using (var q = OnOwnServer(out var host))
            {
                string off = "Off" + NewId();
                Assert.Equal("group created", host.Store.GroupCheck("create", off, "ann", q.App.mDeviceId, "pw"));
                Assert.Equal(0, Row(q.Run("menu Groups"), "listViewClear", off));
                // From here on, every call from the app to the server fails.
                host.Dispose();
                Expect(q, "toast: Group error, please try again", "tap mButtonGroupCreate", "type mEditTextGroupEnterGroup New" + NewId(),
                    "type mEditTextGroupEnterUser ann", "type mEditTextGroupEnterPwd pw", "tap mButtonGroupEnterOK");
                // Lines holds all output, so no success toast was printed at any point.
                Assert.DoesNotContain("toast: Group created", q.Phone.Lines);
                Assert.Equal(-1, Row(q.Phone.Screen(), "listViewClear", off));
            }
        }

        [Fact]
        public void History()
        {
            using (var p = new TestPhone(pro: true))
            {
                // A Wi-Fi scan result with SSID, MAC and signal strength. The MAC prefix ab:cd:ef
                // is the Hawk X prefix in the server's drone list.
                p.Do("wifi HawkX-hist ab:cd:ef:4a:5b:6c -60");
                // Detection can take a while, so this waits up to 30 seconds for row 0 to name
                // Hawk X.
                Assert.True(p.WaitFor("0: Hawk X", 30), p.Phone.Screen());
                // The invariant M/d/yyyy format matches the day key the server writes into history
                // rows.
                string day = DateTime.Now.ToString("M/d/yyyy", CultureInfo.InvariantCulture);
                string screen = p.Run("menu History");
                // A summary row reads "day,N detections", so the comma pins the match to today's
                // row.
                Assert.Equal(0, Row(screen, "list", day + ","));
                Assert.Contains(" detections", screen);
                screen = p.Run("item list 0");
                Assert.Contains("--- dialog dialog_history_plus", screen);
                Assert.Contains("Detections on " + day, screen);
                // Detail rows start with the time, hence the leading space before the SSID.
                Assert.True(Row(screen, "list", " HawkX-hist ab:cd:ef:4a:5b:6c -60 dBm") >= 0, screen);
            }
        }

        [Fact]
        public void RegistrationAndFlights()
        {
            using (var p = new TestPhone(pro: true))
            {
                // The list shows a drone as model, three spaces, then SSID, for example "Phantom3
                // Phantom3-1a2b3c4d".
                string me = p.App.mDeviceId, ssid = "Phantom3-" + NewId(), label = "Phantom3   " + ssid;
                Assert.NotNull(me);
                try
                {
                    // Registers through the form; the verification text goes to the owner's phone.
                    void Register(string phone, string model)
                    {
                        // Taken before the form runs, so the SMS check only looks at this
                        // registration's output. Phone 5551234 is registered twice in this test.
                        int mark = p.Mark;
                        Expect(p, "toast: sent verification text for Ann," + phone + "," + ssid, "tap bu_register", "type et_name Ann", "type et_phone " + phone,
                            "type et_ssid " + ssid, "type et_make DJI", "type et_model " + model, "tap chk_wifi", "tap bu_registerform");
                        Assert.Contains("sms to " + phone + ": Register drone " + model + " to " + phone + " reply yes to accept", p.Phone.Lines.Skip(mark));
                        p.Do("tap bu_cancel");
                    }
                    // With no drones registered, dialog_fly opens with a prompt and an empty list.
                    Expect(p, "You need to register a drone before flying.", "menu Register drone");
                    Assert.Equal(-1, Row(p.Phone.Screen(), "lv_list", ""));

                    // Registered, the text goes to the owner, whose "yes" verifies it.
                    Register("5551234", "Phantom3");
                    Assert.Equal("unverified", Store.VerifiedCheck(me));
                    // The owner's phone answers the verification text.
                    Expect(p, "| registered drone verified", "sms 5551234 yes");
                    Assert.Equal("all verified", Store.VerifiedCheck(me));
                    // Closing and reopening rereads the list; with a verified drone the prompt
                    // changes.
                    Expect(p, "Or pick the drones you are flying.", "tap bu_fly_cancel", "menu Register drone");
                    Assert.Equal(0, Row(p.Phone.Screen(), "lv_list", label));
                    Assert.DoesNotContain("dialog_UnVerified", p.Phone.Screen());

                    // Another owner answers "no": denied and gone.
                    Register("5559876", "Mavic");
                    Expect(p, "| registered drone denied", "sms 5559876 no");
                    // The denied registration is deleted from the store.
                    Assert.DoesNotContain("5559876", Store.RegisterDroneCheck(me));

                    // Left unverified: reopening asks to resend the text or cancel the registration.
                    Register("5550000", "Swift");
                    // A pending unverified drone makes reopening show dialog_UnVerified.
                    Expect(p, "--- dialog dialog_UnVerified", "tap bu_fly_cancel", "menu Register drone");
                    // Unverified drones are never listed for flying.
                    Assert.Equal(-1, Row(p.Phone.Screen(), "lv_list", "Swift"));
                    Expect(p, "sms to 5550000: Register drone Swift to 5550000 reply yes to accept", "tap bu_resend");
                    Assert.Contains("5550000", Store.RegisterDroneCheck(me));
                    Expect(p, "--- dialog dialog_UnVerified", "tap bu_fly_cancel", "menu Register drone");
                    // Cancelling removes only the unverified drone.
                    Expect(p, "toast: success", "tap bu_unverified_cancel");
                    Assert.Equal("all verified", Store.VerifiedCheck(me));
                    Assert.DoesNotContain("5550000", Store.RegisterDroneCheck(me));

                    // Flight: picked, started, seen in another phone's heartbeat reply, stopped, removed.
                    string flying = "registered,Ann,5551234," + ssid + ",DJI,Phantom3";
                    // Each beat comes from a fresh device, so the flight is seen by phones other
                    // than its owner.
                    string Beat() => Store.AddHeartbeat(new Store.Heartbeat { Device = "dev" + NewId() });
                    Expect(p, "toast: no drones selected", "tap bu_fly");
                    Expect(p, "toast: successfully recorded flight for drone " + label, "item lv_list 0", "tap bu_fly");
                    Assert.True(Until(() => Row(p.Phone.Screen(), "lv_list", label + " in flight") == 0), p.Phone.Screen());
                    Assert.Contains(flying, Beat().Split('*'));
                    Expect(p, "toast: successfully ended flight for drone " + label, "item lv_list 0", "tap bu_fly_stop");
                    Assert.True(Until(() => !p.Phone.Screen().Contains(" in flight")), p.Phone.Screen());
                    // Stopping a flight keeps the drone in the list, without the in-flight mark.
                    Assert.Equal(0, Row(p.Phone.Screen(), "lv_list", label));
                    Assert.DoesNotContain(flying, Beat().Split('*'));
                    Expect(p, "toast: drone removed", "item lv_list 0", "tap bu_remove");
                    Assert.Equal("no registered drones", Store.RegisterDroneCheck(me));
                    // The list is reread off the UI thread, so its emptying is awaited.
                    Assert.True(Until(() => Row(p.Phone.Screen(), "lv_list", "") == -1), p.Phone.Screen());

                    // An unverified drone listed before a verified one: a tap picks the row's own drone, once,
                    // however often the list is read again.
                    Register("5554444", "Swift");
                    Register("5551234", "Inspire");
                    Expect(p, "| registered drone verified", "sms 5551234 yes");
                    Expect(p, "--- dialog dialog_UnVerified", "tap bu_fly_cancel", "menu Register drone");
                    // Row 0 is the verified Inspire, since the unverified Swift is not listed, so
                    // the checked phone is 5551234.
                    p.Do("tap bu_resend", "item lv_list 0");
                    Assert.Equal("5551234", p.App.mCheckedPhone.Last());
                    // A further registration makes the list be read again before flying.
                    Register("5556666", "Mavic");
                    int from = p.Mark;
                    Expect(p, "toast: successfully recorded flight for drone Inspire   " + ssid, "tap bu_fly");
                    Assert.True(Until(() => Row(p.Phone.Screen(), "lv_list", "Inspire   " + ssid + " in flight") == 0), p.Phone.Screen());
                    // The flight is recorded exactly once, despite the list being read again.
                    Assert.Single(p.Phone.Lines.Skip(from), l => l == "toast: successfully recorded flight for drone Inspire   " + ssid);
                }
                finally
                {
                    // The finally runs even if an assertion fails, so no drone of this device
                    // stays in the shared store. Phantom3 may already be gone.
                    Store.RemoveDrone(me, label);
                    Store.RemoveDrone(me, "Inspire   " + ssid);
                    Store.RemoveUnverified(me);
                }
            }

            // The service gone mid-way (no internet): the list read again shows no rows it can't back.
            using (var q = OnOwnServer(out var host))
            {
                string qme = q.App.mDeviceId;
                // Registered and verified straight on this phone's own server, so row 0 exists
                // before the server stops.
                host.Store.RegisterDrone(new Store.Registration { Device = qme, Name = "Ann", Phone = "5551234", Ssid = "off", Make = "DJI", Model = "Hawk" });
                host.Store.Verification("5551234", qme, "yes");
                Expect(q, "Or pick the drones you are flying.", "menu Register drone");
                Assert.Equal(0, Row(q.Phone.Screen(), "lv_list", "Hawk   off"));
                host.Dispose();
                // With the server gone, the flight call fails and says so.
                Expect(q, "toast: failed to record flight for drone Hawk   off", "item lv_list 0", "tap bu_fly");
                Assert.True(Until(() => Row(q.Phone.Screen(), "lv_list", "") == -1), q.Phone.Screen());
            }
        }
    }
}
