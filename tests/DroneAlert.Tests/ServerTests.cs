// Server.exe's web service through the app's real SOAP proxy.
using System;
using System.Globalization;
using DroneAlert.com.dortenia.dw;
using DroneAlert.Server;
using Xunit;

namespace DroneAlert.Tests
{
    /// <summary>
    /// These tests call the web service through the app's SOAP proxy and check results against the
    /// shared server's store.
    /// </summary>
    public class ServerTests
    {
        // The proxy reads DW_WS_URL when it is made, so the shared server starts first.
        static DroneWatcherService Ws()
        {
            // The discard evaluates Shared only for its side effect of starting the server.
            _ = TestServer.Shared;
            return new DroneWatcherService();
        }

        // As DroneWatcherApp.EncryptString, with the same key.
        static string Enc(string text) => Crypto.Encrypt(text);

        /// <summary>
        /// Ten hex characters, so device and group names made here are unique on the shared server.
        /// </summary>
        static string NewId() => Guid.NewGuid().ToString("N").Substring(0, 10);

        [Fact]
        public void ListsAndVersion()
        {
            var ws = Ws();
            // Rows are separated by '*' and fields by ','.
            var drones = ws.DroneListString("dev", "4.8.0").Split('*');
            Assert.Contains("60:60:1f,DJI,Phantom3,phantom3", drones);
            Assert.Contains("ab:cd:ef,Skyfleet,Hawk X,hawkx", drones);
            // Every row carries exactly four fields.
            Assert.All(drones, row => Assert.Equal(4, row.Split(',').Length));
            Assert.Contains("hawkx-base,ab:cd:ef", ws.NotListString("dev", "4.8.0").Split('*'));
            Assert.Equal(TestServer.Shared.Store.VersionCode, ws.GetVersionInt());
        }

        [Fact]
        public void AlertShowsInHistory()
        {
            var ws = Ws();
            string dev = "dev" + NewId();
            // A device with no history gets "false", not an empty string.
            Assert.Equal("false", ws.Get_History(dev));

            // Every text argument is encrypted the way the app encrypts it.
            Assert.True(ws.WriteAlert(Enc("ab:cd:ef:01:02:03"), Enc("hawkx-1234"), Enc("-61"), Enc("51.5"), Enc("-0.1"), Enc("90"), Enc(dev), Enc("4.8.0"), Enc("5")));
            string today = DateTime.Now.ToString("M/d/yyyy", CultureInfo.InvariantCulture);
            Assert.Equal(today + ",1 detections", ws.Get_History(dev));
            string row = Assert.Single(ws.Get_History_plus(dev, today).Split('*'));
            // A history row is hh:mm:ss, SSID, MAC, then the signal in dBm.
            Assert.Matches(@"^\d\d:\d\d:\d\d hawkx-1234 ab:cd:ef:01:02:03 -61 dBm$", row);
        }

        [Fact]
        public void Groups()
        {
            var ws = Ws();
            string a = "dev" + NewId(), b = "dev" + NewId(), c = "dev" + NewId(), g = "g" + NewId();
            Assert.Equal("", ws.GroupGet(a));

            Assert.Equal("group created", ws.Group_Check("create", g, "ann", a, "pw"));
            // An existing name is refused whatever the user or device.
            Assert.Equal("group exists", ws.Group_Check("create", g, "bob", b, "pw"));
            // An empty group name gives "error".
            Assert.Equal("error", ws.Group_Check("create", "", "bob", b, "pw"));
            Assert.Equal("group does not exist", ws.Group_Check("join", g + "x", "bob", b, "pw"));
            Assert.Equal("wrong password", ws.Group_Check("join", g, "bob", b, "nope"));
            Assert.Equal("user exists", ws.Group_Check("join", g, "ann", b, "pw"));
            Assert.Equal("joined group", ws.Group_Check("join", g, "bob", b, "pw"));
            Assert.Equal("joined group", ws.Group_Check("join", g, "cy", c, "pw"));

            // GroupGet gives group, user name and a creator flag: true for ann, who created the
            // group.
            Assert.Equal(g + ",ann,true", ws.GroupGet(a));
            Assert.Equal(g + ",bob,false", ws.GroupGet(b));
            // The member list leaves out the creator ann and joins the rest with '*'.
            Assert.Equal("bob*cy", ws.GroupUserGet(g));
            // The creator's device is included, in the order the devices joined.
            Assert.Equal(new[] { a, b, c }, TestServer.Shared.Store.DevicesInGroup(g));
            Assert.Equal(new[] { g }, TestServer.Shared.Store.GroupsOfDevice(c));

            Assert.True(ws.GroupUserLeave(b, g));
            // A second leave finds nothing to remove and returns false.
            Assert.False(ws.GroupUserLeave(b, g));
            // Members are removed by user name, not by device.
            Assert.True(ws.GroupUserRemove("cy", g));
            Assert.Equal("", ws.GroupUserGet(g));
            Assert.True(ws.GroupDelete(g));
            Assert.False(ws.GroupDelete(g));
            Assert.Equal("", ws.GroupGet(a));
        }

        [Fact]
        public void RegistrationAndFlights()
        {
            var ws = Ws();
            string dev = "dev" + NewId(), name = "Ann" + NewId();
            Func<string, string, string, string> register = (phone, ssid, model) =>
                ws.RegisterDrone(Enc(name), Enc(phone), Enc(ssid), Enc("Skyfleet"), Enc(model), true, Enc(dev));
            Assert.Equal("no registered drones", ws.RegisterDroneCheck(Enc(dev)));

            Assert.Equal("success", register("5551234", "hawkx-77", "Hawk X"));
            // Registering the same drone again returns "registered" rather than "success".
            Assert.Equal("registered", register("5551234", "hawkx-77", "Hawk X"));
            Assert.Equal("success", register("5559999", "hawkx-88", "Hawk Y"));
            Assert.Equal(name + ",5551234,hawkx-77,Skyfleet,Hawk X,false,False*" + name + ",5559999,hawkx-88,Skyfleet,Hawk Y,false,False",
                ws.RegisterDroneCheck(Enc(dev)));
            Assert.Equal("unverified", ws.Register_Verified_Check(Enc(dev)));

            // The owner answers the verification text: yes verifies, anything else removes.
            Assert.Equal("success", ws.Register_Verification(Enc("5551234"), Enc(dev), "yes"));
            Assert.Equal("success", ws.Register_Verification(Enc("5559999"), Enc(dev), "no"));
            // The denied drone is gone, so a later "yes" finds nothing.
            Assert.Equal("not registered", ws.Register_Verification(Enc("5559999"), Enc(dev), "yes"));
            Assert.Equal("all verified", ws.Register_Verified_Check(Enc(dev)));
            Assert.Equal("success", register("5550000", "hawkx-99", "Hawk Z"));
            // Removes only the still-unverified Hawk Z, leaving the verified Hawk X.
            Assert.Equal("success", ws.Register_RemoveUnVerified(Enc(dev)));
            Assert.Equal(name + ",5551234,hawkx-77,Skyfleet,Hawk X,false,True", ws.RegisterDroneCheck(Enc(dev)));

            // A flight started shows in every heartbeat reply until it is stopped.
            string label = "Hawk X   hawkx-77", flying = "registered," + name + ",5551234,hawkx-77,Skyfleet,Hawk X";
            Func<string, string> flight = action => ws.RegisteredFlight(Enc(dev), Enc(label), Enc("51.5"), Enc("-0.1"), Enc(action));
            Func<string[]> heartbeat = () => ws.WriteHeartBeat_App_Decrypt_Return_Plus(
                Enc("MobileApp"), Enc(dev), Enc("4.8.0"), Enc("51.5"), Enc("-0.1"), Enc("80"), Enc("5")).Split('*');
            Assert.DoesNotContain(flying, heartbeat());
            // The heartbeat's battery argument "80" is stored as the device's last heartbeat.
            Assert.Equal("80", TestServer.Shared.Store.LastHeartbeat(dev).Battery);
            // Hawk Y was denied, so it cannot start a flight.
            Assert.Equal("not registered", ws.RegisteredFlight(Enc(dev), Enc("Hawk Y   hawkx-88"), Enc("0"), Enc("0"), Enc("start")));
            Assert.Equal("success", flight("start"));
            Assert.Contains(flying, heartbeat());
            Assert.EndsWith(",true,True", ws.RegisterDroneCheck(Enc(dev)));
            Assert.Equal("success", flight("stop"));
            Assert.DoesNotContain(flying, heartbeat());

            Assert.Equal("success", ws.RemoveDrone(Enc(dev), Enc(label)));
            // A second removal finds no drone and returns "not registered".
            Assert.Equal("not registered", ws.RemoveDrone(Enc(dev), Enc(label)));
            Assert.Equal("no registered drones", ws.RegisterDroneCheck(Enc(dev)));
        }
    }
}
