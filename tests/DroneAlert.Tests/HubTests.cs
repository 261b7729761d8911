// Server.exe's SignalR hub (ChatHub) with the real Microsoft.AspNet.SignalR.Client 2.4.2 as the
// devices, calling it as AlertService.signalR() does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DroneAlert.Server;
using Microsoft.AspNet.SignalR.Client;
using Xunit;

namespace DroneAlert.Tests
{
    public class HubTests
    {
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);
        static readonly TimeSpan QuietTime = TimeSpan.FromSeconds(1.5);

        static string NewId() => Guid.NewGuid().ToString("N").Substring(0, 10);
        static string Enc(string text) => Crypto.Encrypt(text);

        // One device's hub connection; what SendEncryptedGroupMessage brought, as received (encrypted).
        class Device : IDisposable
        {
            public readonly string Id;
            readonly HubConnection conn;
            readonly IHubProxy proxy;
            readonly BlockingCollection<string[]> got = new BlockingCollection<string[]>();

            public Device(string id)
            {
                Id = id;
                conn = new HubConnection(TestServer.Shared.HubUrl, "clientId=" + id);
                proxy = conn.CreateHubProxy("ChatHub");
                proxy.On<string, string, string, string>("SendEncryptedGroupMessage", (group, sender, deviceid, message) =>
                    got.Add(new[] { group, sender, deviceid, message }));
                Assert.True(conn.Start().Wait(Wait), id + " did not connect");
                Assert.Equal(ConnectionState.Connected, conn.State);
                Assert.Equal("longPolling", conn.Transport.Name);
            }

            // As the app sends a group message: all four encrypted.
            public void Send(string group, string message, string sender)
            {
                Assert.True(proxy.Invoke("EncryptedGroupMessage", Enc(group), Enc(Id), Enc(message), Enc(sender)).Wait(Wait));
            }

            public bool Check()
            {
                var t = proxy.Invoke<bool>("EncryptedCheckMessages", Id);
                Assert.True(t.Wait(Wait));
                return t.Result;
            }

            // As the app acknowledges: group, sender, message as received, its own id in plain text.
            public void Ack(string[] call)
            {
                Assert.True(proxy.Invoke("EncryptedGroupMessageReceived", call[0], call[1], call[3], Id).Wait(Wait));
            }

            public string[] Next()
            {
                Assert.True(got.TryTake(out var call, Wait), Id + " got nothing");
                return call;
            }

            public void NothingMore()
            {
                Assert.False(got.TryTake(out var call), Id + " got " + (call == null ? "" : string.Join(",", call.Select(Crypto.Decrypt))));
            }

            public void Dispose()
            {
                conn.Stop();
            }
        }

        // Gives the hub a moment, then none of these devices got anything more.
        static void Quiet(params Device[] devices)
        {
            System.Threading.Thread.Sleep(QuietTime);
            foreach (var d in devices)
                d.NothingMore();
        }

        static string[] Plain(string[] call) => call.Select(Crypto.Decrypt).ToArray();

        static string NewGroup(string creator, params string[] members)
        {
            var store = TestServer.Shared.Store;
            string g = "g" + NewId();
            Assert.Equal("group created", store.GroupCheck("create", g, "u" + NewId(), creator, "pw"));
            foreach (var m in members)
                Assert.Equal("joined group", store.GroupCheck("join", g, "u" + NewId(), m, "pw"));
            return g;
        }

        [Fact]
        public void RelaysToFellowMembersUnderEachGroup()
        {
            string a = "dev" + NewId(), b = "dev" + NewId(), c = "dev" + NewId(), d = "dev" + NewId();
            string g1 = NewGroup(a, b);  // a created it, b joined
            string g2 = NewGroup(d, a);  // d created it, a joined
            NewGroup(c);                 // c is in no group with a
            using (var da = new Device(a))
            using (var db = new Device(b))
            using (var dc = new Device(c))
            using (var dd = new Device(d))
            {
                // The app sends a detection with the drone's BSSID as group and its SSID as sender.
                da.Send("60:60:1f:00:00:01", "detection:DJI:Phantom3:51.5:-0.1:90:-61", "phantom3-abc");

                var got = Plain(db.Next());
                Assert.Equal(new[] { g1, "phantom3-abc", a }, got.Take(3));
                // As the receiving handler reads it: model at [1], signal at [2], six fields from [3].
                var words = got[3].Split(':');
                Assert.Equal("detection", words[0]);
                Assert.Equal("Phantom3", words[1]);
                Assert.Equal(-61, int.Parse(words[2]));
                Assert.Equal("DJI:Phantom3:51.5:-0.1:90:-61", string.Join(":", words.Skip(3)));

                Assert.Equal(g2, Plain(dd.Next())[0]);
                Quiet(da, db, dc, dd);

                // Other messages go out as they came.
                da.Send(g1, "visual", "ann");
                Assert.Equal(new[] { g1, "ann", a, "visual" }, Plain(db.Next()));
                Assert.Equal(new[] { g2, "ann", a, "visual" }, Plain(dd.Next()));
                Assert.True(dc.Check());
                Quiet(da, db, dc, dd);
            }
        }

        [Fact]
        public void PendingUntilAcknowledged()
        {
            string a = "dev" + NewId(), b = "dev" + NewId(), c = "dev" + NewId();
            string g = NewGroup(a, b, c);
            using (var da = new Device(a))
            using (var db = new Device(b))
            {
                // c has no connection yet: it is kept for c as well.
                da.Send(g, "visual", "ann");
                var first = db.Next();
                Assert.Equal(new[] { g, "ann", a, "visual" }, Plain(first));

                // Not acknowledged: sent again on a check.
                Assert.True(db.Check());
                Assert.Equal(first, db.Next());
                db.Ack(first);
                Assert.True(db.Check());
                Quiet(db);

                using (var dc = new Device(c))
                {
                    Assert.True(dc.Check());
                    var kept = dc.Next();
                    Assert.Equal(new[] { g, "ann", a, "visual" }, Plain(kept));
                    dc.Ack(kept);
                    Assert.True(dc.Check());
                    Quiet(da, db, dc);
                }
            }
        }
    }
}
