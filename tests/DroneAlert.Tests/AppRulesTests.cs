// The rules the jobs rest on, through the app's own classes inside a booted phone: DW_SQL.compare and its lists,
// the heartbeat's drone records, EncryptString as the server reads it, and the register form's field checks.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using DroneAlert.Server;
using DroneAlert.Services;
using Xunit;

namespace DroneAlert.Tests
{
    public class AppRulesTests
    {
        /// <summary>
        /// Judge only assigns the two properties and hands back the same instance. The assertions
        /// read bdronecheck, dronemake and dronemodelname straight after, so they depend on these
        /// two assignments alone producing a fresh verdict for the new pair.
        /// </summary>
        static DW_SQL Judge(DW_SQL sql, string ssid, string bssid)
        {
            sql.newSSID = ssid;
            sql.newBSSID = bssid;
            return sql;
        }

        /// <summary>
        /// Builds the failure message from the verdict fields, so a wrong judgement prints the SSID
        /// with what the instance decided about it.
        /// </summary>
        static string Said(DW_SQL s) => s.newSSID + ": " + s.bdronecheck + " " + s.dronemake + " / " + s.dronemodelname;

        [Fact]
        public void CompareJudgesByPrefixSsidAndLists()
        {
            using (var p = new TestPhone())
            {
                var sql = new DW_SQL();
                // Both built-in lists are loaded before any pair is judged, and the DJI, camera
                // and not-list verdicts below come from them.
                sql.HardList();
                sql.HardNotList();

                // One instance judges every pair. A drone verdict followed by a non-match
                // therefore checks that the earlier flag and labels are not carried over.
                var s = Judge(sql, "Mavic-Air-55", "62:60:1f:10:00:01");
                Assert.True(s.bdronecheck && s.dronemake == "DJI" && s.dronemodelname == "Air", Said(s));
                s = Judge(sql, "HomeNet", "11:22:33:44:55:66");
                Assert.False(s.bdronecheck, Said(s) + " (no row matches, right after a drone)");
                s = Judge(sql, "WiFiFPV-1234", "12:00:00:10:00:02");
                Assert.True(s.bdronecheck && s.dronemodelname == "camera", Said(s));
                // An ordinary SSID still passes on this BSSID prefix alone. A different prefix
                // with the same SSID fails below, so some prefixes are enough on their own and
                // others are not.
                s = Judge(sql, "Garage", "60:60:1f:10:00:03");
                Assert.True(s.bdronecheck && s.dronemake == "DJI", Said(s));

                // Each of the next three pairs is rejected and kept in appNotList as "SSID,BSSID"
                // with no space. The Contains checks below match that form exactly.
                s = Judge(sql, "HolyStone-5", "12:00:00:10:00:04");
                Assert.False(s.bdronecheck, Said(s) + " (SSID alone is suspect)");
                s = Judge(sql, "Garage", "00:b0:0c:10:00:05");
                Assert.False(s.bdronecheck, Said(s) + " (a prefix alone is possible)");
                s = Judge(sql, "Linksys-Home", "60:60:1f:10:00:06");
                Assert.False(s.bdronecheck, Said(s) + " (not-list)");
                Assert.Contains("HolyStone-5,12:00:00:10:00:04", sql.appNotList.Cast<string>());
                Assert.Contains("Garage,00:b0:0c:10:00:05", sql.appNotList.Cast<string>());
                Assert.Contains("Linksys-Home,60:60:1f:10:00:06", sql.appNotList.Cast<string>());

                // remembered this session: a drone row for it now changes nothing
                sql.droneList = new ArrayList { "12:00:00,Holy Stone,HS100,holystone" };
                s = Judge(sql, "HolyStone-5", "12:00:00:10:00:04");
                Assert.False(s.bdronecheck, Said(s) + " (per-session list)");
                s = Judge(sql, "HolyStone-6", "12:00:00:10:00:07");
                Assert.True(s.bdronecheck && s.dronemodelname == "HS100", Said(s));
            }
        }

        [Fact]
        public void DroneListFromServerElseBuiltIn()
        {
            // Binding to port 0 lets the OS choose a free port. The listener is stopped at once so
            // that ServerHost can bind that port number itself.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // GetTempFileName creates a zero-length file, so the host starts with an empty data
            // file.
            string empty = Path.GetTempFileName();
            using (var p = new TestPhone())
            using (var host = new ServerHost(port, empty))
            {
                host.Start();
                var sql = new DW_SQL();
                // With the app's usual service URL, the list comes from the server: blist becomes
                // true and the server-only Skyfleet row is present.
                sql.GetDroneList();
                Assert.True(sql.blist);
                Assert.Contains("ab:cd:ef,Skyfleet,Hawk X,hawkx", sql.droneList.Cast<string>());

                string url = p.App._droneservice.Url;
                try
                {
                    // The service is pointed at the host that has no data. The finally block
                    // restores the URL so the rest of the app keeps its original endpoint.
                    p.App._droneservice.Url = host.WsUrl;
                    sql.GetDroneList();
                }
                finally { p.App._droneservice.Url = url; }
                // The fallback sets blist to false and replaces the list with the built-in rows.
                // The Skyfleet row from the earlier fetch must be gone, not kept alongside them.
                Assert.False(sql.blist);
                Assert.Contains("60:60:1f,DJI,Phantom3,phantom3", sql.droneList.Cast<string>());
                Assert.DoesNotContain("ab:cd:ef,Skyfleet,Hawk X,hawkx", sql.droneList.Cast<string>());
            }
            // The file is deleted only after the using block has disposed the host.
            File.Delete(empty);
        }

        [Fact]
        public void HeartbeatRecordsAddEachDroneOnce()
        {
            using (var p = new TestPhone())
            {
                var service = new AlertService();
                // Records are split on '*' and fields on ','. The first record is a registration
                // and the following ones are RF sightings.
                string reply = "registered,Ann,5550101,Hawk-1,Skyfleet,Hawk X*rf_broadcast,Box7,x,Spark-9,DJI,Spark*rf_lightbridge,Box9"
                    + "*rf_broadcast,Box7,x,Other-1,false,none*";
                // The same reply is fed twice, so records already held must not be added again:
                // one registration and two RF entries remain.
                service.HeartBeatDetection(reply);
                service.HeartBeatDetection(reply);
                var reg = Assert.Single(service._RegisteredDrone);
                // The expected text shows the mapping: the leading word is capitalised and joined
                // with name and phone into BSSID, followed by SSID, make and model.
                Assert.Equal("Registered,Ann,5550101 Hawk-1 Skyfleet Hawk X", reg.BSSID + " " + reg.SSID + " " + reg.Make + " " + reg.ModelName);
                // rf_broadcast is stored as RF_WIFI with the box in BSSID. The lightbridge record
                // repeats its kind and box across SSID, Make and ModelName. The Other-1 record,
                // marked false, adds no entry.
                Assert.Equal(new[] { "RF_WIFI,Box7 Spark-9 DJI Spark", "RF_LIGHTBRIDGE,Box9 RF_LIGHTBRIDGE Box9 RF_LIGHTBRIDGE" },
                    service._RFDrone.Select(d => d.BSSID + " " + d.SSID + " " + d.Make + " " + d.ModelName));
            }
        }

        [Fact]
        public void EncryptStringDecryptsWithTheSharedKey()
        {
            using (var p = new TestPhone())
            {
                // Even the empty string yields ciphertext. PKCS7 pads an empty input to one full
                // 8-byte TripleDES block, which Base64 writes as 12 characters. The accented text
                // checks the UTF-8 round trip.
                foreach (var text in new[] { "60:60:1f:aa:bb:cc", "Zoë's drone, 5550101", "" })
                {
                    string enc = p.App.EncryptString(text);
                    Assert.NotEqual(text, enc);
                    Assert.Equal(text, Decrypt(p.App.hash, enc));
                }
                // a failure is no ciphertext to send
                Assert.Throws<ArgumentNullException>(() => p.App.EncryptString(null));
            }
        }

        /// <summary>
        /// Decrypts as the server reads it: the 16-byte MD5 of the UTF-8 key is the TripleDES key,
        /// with ECB and PKCS7 as in EncryptString. If any of these differ, TransformFinalBlock
        /// throws or returns other text.
        /// </summary>
        static string Decrypt(string key, string enc)
        {
            using (var md5 = MD5.Create())
            using (var des = TripleDES.Create())
            {
                des.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                var bytes = Convert.FromBase64String(enc);
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        [Fact]
        public void RegisterFormChecksEveryField()
        {
            using (var p = new TestPhone(pro: true))
            {
                p.Run("menu Register drone");
                // The tap's output shows dialog_fly, and the register form then appears on the
                // screen dump as well.
                Assert.Contains("--- dialog dialog_fly", p.Run("tap bu_register"));
                Assert.Contains("--- dialog dialog_register_form", p.Phone.Screen());
                // Toast notes the log position, applies the steps and submits. It returns the last
                // toast written after that position, so each call sees only its own submit's
                // message. Typed fields persist between calls, so each case adds one field.
                string Toast(params string[] lines)
                {
                    int mark = p.Mark;
                    p.Do(lines);
                    p.Do("tap bu_registerform");
                    return p.Phone.Lines.Skip(mark).LastOrDefault(l => l.StartsWith("toast: ")) ?? "no toast";
                }
                // The order of the expected toasts shows the checks run name, phone, make, then
                // model, and stop at the first failure.
                Assert.Equal("toast: Please enter your name", Toast());
                Assert.Equal("toast: Please enter a phone number, digits only", Toast("type et_name Ann"));
                Assert.Equal("toast: Please enter a phone number, digits only", Toast("type et_phone 555abc"));
                Assert.Equal("toast: Please enter the make", Toast("type et_phone 5550107"));
                Assert.Equal("toast: Please enter the model", Toast("type et_make Skyfleet"));
                // A leading plus fails the digits-only rule even though every other field is now
                // filled.
                Assert.Equal("toast: Please enter a phone number, digits only", Toast("type et_model HawkX", "type et_phone +15550107"));
                int from = p.Mark;
                // The success toast names the name, phone and SSID, and it may take up to 15
                // seconds. The SMS text carries the model instead.
                p.Do("type et_ssid Hawk-0107", "type et_phone 5550107", "tap bu_registerform");
                Assert.True(p.WaitFor("toast: sent verification text for Ann,5550107,Hawk-0107", 15, from), string.Join("\n", p.Phone.Lines.Skip(from)));
                Assert.Contains("sms to 5550107: Register drone HawkX to 5550107 reply yes to accept", p.Phone.Lines.Skip(from));
            }
        }
    }
}
