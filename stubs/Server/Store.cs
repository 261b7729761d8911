// Stand-in for the web service's database: the drone list, not-list and version code read from
// serverdata.txt, and in memory the detections, heartbeats, errors, groups and registered drones.
// Each method that answers a web method returns that method's reply text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DroneAlert.Server
{
    public class Store
    {
        public class Detection
        {
            public DateTime Time;
            public bool CatchAll;
            public string Bssid, Ssid, Level, Lat, Lon, Bearing, Device, Version, Accuracy;
        }

        public class Heartbeat
        {
            public DateTime Time;
            public string Client, Device, Version, Lat, Lon, Battery, Accuracy;
        }

        public class AppError
        {
            public DateTime Time;
            public string Device, Error, Procedure, OsVersion;
            public int AppVersion;
        }

        public class Member
        {
            public string Device, User;
        }

        public class Group
        {
            public string Name, Password;
            public Member Creator;
            public List<Member> Members = new List<Member>();
            public IEnumerable<Member> All => new[] { Creator }.Concat(Members);
        }

        public class Registration
        {
            public string Device, Name, Phone, Ssid, Make, Model, Lat, Lon;
            public bool Wifi, Verified, InFlight;
            /// <summary>The label dialog_fly lists: model, three spaces, SSID.</summary>
            public string Label => Model + "   " + Ssid;
        }

        static readonly StringComparer NameCmp = StringComparer.OrdinalIgnoreCase;

        readonly object gate = new object();
        int versionCode;
        readonly List<string> droneRows = new List<string>();
        readonly List<string> notRows = new List<string>();
        readonly List<Detection> detections = new List<Detection>();
        readonly Dictionary<string, Heartbeat> heartbeats = new Dictionary<string, Heartbeat>();
        readonly List<AppError> errors = new List<AppError>();
        readonly List<Group> groups = new List<Group>();
        readonly List<Registration> registrations = new List<Registration>();

        public int VersionCode
        {
            get { lock (gate) return versionCode; }
            set { lock (gate) versionCode = value; }
        }

        /// <summary>
        /// Reads the data file: "version N", "drone prefix,make,model,ssid part",
        /// "not ssid part,prefix"; blank lines and lines starting with # are skipped.
        /// </summary>
        public void Load(string file)
        {
            var lines = File.ReadAllLines(file);
            lock (gate)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].Trim();
                    if (line == "" || line.StartsWith("#")) continue;
                    int sp = line.IndexOf(' ');
                    string key = sp < 0 ? line : line.Substring(0, sp);
                    string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                    if (key == "version") versionCode = int.Parse(rest, CultureInfo.InvariantCulture);
                    else if (key == "drone" && rest.Split(',').Length == 4) droneRows.Add(rest);
                    else if (key == "not" && rest.Split(',').Length == 2) notRows.Add(rest);
                    else throw new FormatException(file + " line " + (i + 1) + ": " + lines[i]);
                }
            }
        }

        #region lists, detections, heartbeats, errors

        /// <summary>Drone rows joined by '*', or "false" (the app then uses its built-in list).</summary>
        public string DroneList()
        {
            lock (gate) return droneRows.Count == 0 ? "false" : string.Join("*", droneRows);
        }

        public string NotList()
        {
            lock (gate) return notRows.Count == 0 ? "false" : string.Join("*", notRows);
        }

        public void AddDetection(Detection d)
        {
            lock (gate) detections.Add(d);
        }

        /// <summary>"M/d/yyyy,n detections" for each day with this device's alerts, newest first; "false" if none.</summary>
        public string History(string device)
        {
            lock (gate)
            {
                var days = detections.Where(d => !d.CatchAll && d.Device == device)
                    .GroupBy(d => d.Time.Date)
                    .OrderByDescending(g => g.Key)
                    .Select(g => g.Key.ToString("M/d/yyyy", CultureInfo.InvariantCulture) + "," + g.Count() + " detections")
                    .ToList();
                return days.Count == 0 ? "false" : string.Join("*", days);
            }
        }

        /// <summary>That day's alerts, newest first: "HH:mm:ss ssid bssid level dBm" joined by '*'.</summary>
        public string HistoryDay(string device, string date)
        {
            // dialog_history passes the date part of a row; anything after a space is dropped.
            string day = (date ?? "").Trim().Split(' ')[0];
            if (!DateTime.TryParseExact(day, "M/d/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt))
                return "";
            lock (gate)
            {
                return string.Join("*", detections
                    .Where(d => !d.CatchAll && d.Device == device && d.Time.Date == dt.Date)
                    .OrderByDescending(d => d.Time)
                    .Select(d => d.Time.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + " " + d.Ssid + " " + d.Bssid + " " + d.Level + " dBm"));
            }
        }

        /// <summary>Stores the heartbeat; replies with the registered drones in flight, or "true*" when none.</summary>
        public string AddHeartbeat(Heartbeat h)
        {
            lock (gate)
            {
                heartbeats[h.Device ?? ""] = h;
                var flying = registrations.Where(r => r.InFlight)
                    .Select(r => "registered," + r.Name + "," + r.Phone + "," + r.Ssid + "," + r.Make + "," + r.Model)
                    .ToList();
                return flying.Count == 0 ? "true*" : string.Join("*", flying);
            }
        }

        public Heartbeat LastHeartbeat(string device)
        {
            lock (gate) return heartbeats.TryGetValue(device, out var h) ? h : null;
        }

        public void AddError(AppError e)
        {
            lock (gate) errors.Add(e);
        }

        #endregion

        #region groups

        /// <summary>Group_Check: action "create" or "join".</summary>
        public string GroupCheck(string action, string group, string user, string device, string pwd)
        {
            if (string.IsNullOrWhiteSpace(group) || string.IsNullOrWhiteSpace(user) || string.IsNullOrEmpty(device))
                return "error";
            lock (gate)
            {
                var g = FindGroup(group);
                switch ((action ?? "").ToLowerInvariant())
                {
                    case "create":
                        if (g != null) return "group exists";
                        groups.Add(new Group { Name = group, Password = pwd ?? "", Creator = new Member { Device = device, User = user } });
                        return "group created";
                    case "join":
                        if (g == null) return "group does not exist";
                        if (g.Password != (pwd ?? "")) return "wrong password";
                        if (g.All.Any(m => NameCmp.Equals(m.User, user) || m.Device == device)) return "user exists";
                        g.Members.Add(new Member { Device = device, User = user });
                        return "joined group";
                    default:
                        return "error";
                }
            }
        }

        /// <summary>"group,user,true|false" for each group of this device (true: it created it), joined by '*'.</summary>
        public string GroupGet(string device)
        {
            lock (gate)
            {
                var rows = new List<string>();
                foreach (var g in groups)
                {
                    if (g.Creator.Device == device) rows.Add(g.Name + "," + g.Creator.User + ",true");
                    foreach (var m in g.Members.Where(m => m.Device == device))
                        rows.Add(g.Name + "," + m.User + ",false");
                }
                return string.Join("*", rows);
            }
        }

        /// <summary>The user names of those who joined the group, joined by '*'.</summary>
        public string GroupUsers(string group)
        {
            lock (gate)
            {
                var g = FindGroup(group);
                return g == null ? "" : string.Join("*", g.Members.Select(m => m.User));
            }
        }

        public bool GroupDelete(string group)
        {
            lock (gate) return groups.Remove(FindGroup(group));
        }

        public bool GroupLeave(string device, string group)
        {
            lock (gate) return FindGroup(group)?.Members.RemoveAll(m => m.Device == device) > 0;
        }

        public bool GroupRemoveUser(string user, string group)
        {
            lock (gate) return FindGroup(group)?.Members.RemoveAll(m => NameCmp.Equals(m.User, user)) > 0;
        }

        /// <summary>Names of the groups this device created or joined.</summary>
        public List<string> GroupsOfDevice(string device)
        {
            lock (gate) return groups.Where(g => g.All.Any(m => m.Device == device)).Select(g => g.Name).ToList();
        }

        /// <summary>Device ids of the creator and every member.</summary>
        public List<string> DevicesInGroup(string group)
        {
            lock (gate)
            {
                var g = FindGroup(group);
                return g == null ? new List<string>() : g.All.Select(m => m.Device).Distinct().ToList();
            }
        }

        Group FindGroup(string name) => groups.FirstOrDefault(g => NameCmp.Equals(g.Name, name));

        #endregion

        #region registered drones

        /// <summary>"registered" when this device already has the phone and SSID, else stored unverified: "success".</summary>
        public string RegisterDrone(Registration r)
        {
            lock (gate)
            {
                if (registrations.Any(x => x.Device == r.Device && x.Phone == r.Phone && x.Ssid == r.Ssid))
                    return "registered";
                r.Verified = false;
                r.InFlight = false;
                registrations.Add(r);
                return "success";
            }
        }

        /// <summary>"name,phone,ssid,make,model,true|false in flight,True|False verified" joined by '*'.</summary>
        public string RegisterDroneCheck(string device)
        {
            lock (gate)
            {
                var rows = registrations.Where(r => r.Device == device)
                    .Select(r => r.Name + "," + r.Phone + "," + r.Ssid + "," + r.Make + "," + r.Model + ","
                        + (r.InFlight ? "true" : "false") + "," + r.Verified.ToString())
                    .ToList();
                return rows.Count == 0 ? "no registered drones" : string.Join("*", rows);
            }
        }

        /// <summary>The owner's answer: "yes" verifies this device's drones with that phone, anything else removes them.</summary>
        public string Verification(string phone, string device, string answer)
        {
            lock (gate)
            {
                var mine = registrations.Where(r => r.Device == device && r.Phone == phone).ToList();
                if (mine.Count == 0) return "not registered";
                if (string.Equals((answer ?? "").Trim(), "yes", StringComparison.OrdinalIgnoreCase))
                    mine.ForEach(r => r.Verified = true);
                else
                    registrations.RemoveAll(mine.Contains);
                return "success";
            }
        }

        public string VerifiedCheck(string device)
        {
            lock (gate) return registrations.Any(r => r.Device == device && !r.Verified) ? "unverified" : "all verified";
        }

        public string RemoveUnverified(string device)
        {
            lock (gate) registrations.RemoveAll(r => r.Device == device && !r.Verified);
            return "success";
        }

        /// <summary>RegisteredFlight: action "start" or "stop" for the drone with that label.</summary>
        public string Flight(string device, string label, string lat, string lon, string action)
        {
            lock (gate)
            {
                var mine = FindByLabel(device, label);
                if (mine.Count == 0) return "not registered";
                if (action != "start" && action != "stop") return "error";
                foreach (var r in mine)
                {
                    r.InFlight = action == "start";
                    r.Lat = lat;
                    r.Lon = lon;
                }
                return "success";
            }
        }

        public string RemoveDrone(string device, string label)
        {
            lock (gate)
            {
                var mine = FindByLabel(device, label);
                if (mine.Count == 0) return "not registered";
                registrations.RemoveAll(mine.Contains);
                return "success";
            }
        }

        List<Registration> FindByLabel(string device, string label)
        {
            // dialog_fly may restore a checked label with its " in flight" suffix.
            string bare = (label ?? "").Replace(" in flight", "");
            return registrations.Where(r => r.Device == device && r.Label == bare).ToList();
        }

        #endregion
    }
}
