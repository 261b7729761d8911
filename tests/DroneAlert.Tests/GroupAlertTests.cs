// Job 15, group alerts: the app as one pro phone, the test as the other member of its group with the real
// SignalR client, calling the hub as the app does (all arguments encrypted with the app's key).
using System;
using System.Collections.Concurrent;
using System.Linq;
using DroneAlert.Server;
using Microsoft.AspNet.SignalR.Client;
using Xunit;

namespace DroneAlert.Tests
{
    public class GroupAlertTests
    {
        [Fact]
        public void MembersShareSightingsAndDetections()
        {
            string folder, me, other = "dev" + Guid.NewGuid().ToString("N").Substring(0, 10), group = "g" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // A first boot, free so it opens no hub connection, only makes the phone's device id.
            using (var p = new TestPhone())
            {
                folder = p.Folder;
                me = p.App.mDeviceId;
            }
            Assert.NotNull(me);
            var store = TestServer.Shared.Store;
            Assert.Equal("group created", store.GroupCheck("create", group, "bob", other, "pw"));
            Assert.Equal("joined group", store.GroupCheck("join", group, "ann", me, "pw"));

            var got = new BlockingCollection<string[]>();
            var conn = new HubConnection(TestServer.Shared.HubUrl, "clientId=" + other);
            var hub = conn.CreateHubProxy("ChatHub");
            hub.On<string, string, string, string>("SendEncryptedGroupMessage", (g, sender, deviceid, message) =>
                got.Add(new[] { g, sender, deviceid, message }.Select(Crypto.Decrypt).ToArray()));
            void Send(string message, string sender) =>
                Assert.True(hub.Invoke("EncryptedGroupMessage", Crypto.Encrypt("x"), Crypto.Encrypt(other), Crypto.Encrypt(message), Crypto.Encrypt(sender)).Wait(5000));
            try
            {
                Assert.True(conn.Start().Wait(10000), "the other member did not connect");

                // Sent while the app phone was away: it gets it at its next check after booting as pro.
                Send("visual", "Bob");
                using (var p = new TestPhone(pro: true, folder: folder))
                {
                    Assert.Equal(me, p.App.mDeviceId);
                    Assert.True(p.WaitFor("notification 1: DroneWatcher | " + group + " Bob visual at ", 30), string.Join("\n", p.Phone.Lines));
                    Assert.True(p.WaitFor(": Visual sighting Bob", 20), p.Phone.Screen());

                    int mark = p.Mark;
                    Send("detection:Skyfleet:Hawk X:51.5:-0.1:90:-61", "hawkx-77");
                    Assert.True(p.WaitFor("notification 1: DroneWatcher | hawkx-77 detected Hawk X ", 15, mark), string.Join("\n", p.Phone.Lines.Skip(mark)));
                    Assert.True(p.WaitFor(": hawkx-77 detected before Hawk X", 20), p.Phone.Screen());

                    // Send on the app phone: the other member gets a visual sighting from it.
                    Assert.Contains("Button buttonsend: Send sighting", p.Phone.Screen());
                    p.Do("tap buttonsend");
                    Assert.True(p.WaitFor("toast: Visual sighting sent to your groups", 5, mark));
                    Assert.True(got.TryTake(out var call, 15000), "the other member got nothing");
                    Assert.Equal(new[] { group, me, "visual" }, new[] { call[0], call[2], call[3] });
                }
            }
            finally
            {
                conn.Stop();
            }
        }
    }
}
