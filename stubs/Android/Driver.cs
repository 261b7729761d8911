// Stand-in for the phone itself: the one driver that Device.exe's console and the tests both call. It boots the
// app inside this Android stand-in, keeps the phone's state in a device folder, runs one UI thread, prints what a
// person would see or hear as one line each, and turns a command line into one of its own calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Driver
{
    public class Phone : IDisposable
    {
        public static Phone Current { get; private set; }

        public string Folder { get; private set; }
        public UiThread Ui { get; private set; }
        public Res Res { get; private set; }
        public Prefs Prefs { get; private set; }
        public string Serial { get; private set; }
        public string Mac { get; private set; }
        public int Battery { get; set; } = 80;
        public Locations.Location LastLocation { get; private set; }
        public bool Quitting { get; private set; }
        public int WakeLocksHeld;

        internal readonly object Gate = new object();
        readonly TextWriter output;
        readonly List<string> lines = new List<string>();
        internal readonly List<KeyValuePair<string, Net.Wifi.ScanResult>> Networks = new List<KeyValuePair<string, Net.Wifi.ScanResult>>();
        internal readonly List<Gms.Location.ILocationListener> LocationListeners = new List<Gms.Location.ILocationListener>();
        internal readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> Receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();
        internal readonly List<Activity> Activities = new List<Activity>();
        internal readonly List<object> Dialogs = new List<object>();
        internal readonly List<Support.Design.Widget.Snackbar> Snackbars = new List<Support.Design.Widget.Snackbar>();
        internal readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
        internal readonly Dictionary<IServiceConnection, Service> Bindings = new Dictionary<IServiceConnection, Service>();
        internal readonly Dictionary<string, bool> Permissions = new Dictionary<string, bool>();
        internal PermissionRequest PendingPermissions;
        internal Application App;
        Assembly appAssembly;

        public Phone(string folder, TextWriter output)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Folder);
            this.output = output;
            string id = Path.Combine(Folder, "phone.txt");
            if (!File.Exists(id))
            {
                var random = new Random();
                var mac = Enumerable.Range(0, 6).Select(i => random.Next(256).ToString("x2"));
                // In this stub the serial and the MAC address are random values, made once for
                // each device folder and kept in phone.txt, whereas a real phone reports its own
                // fixed hardware values.
                File.WriteAllLines(id, new[] { Guid.NewGuid().ToString("N").Substring(0, 16), string.Join(":", mac) });
            }
            var idLines = File.ReadAllLines(id);
            Serial = idLines[0];
            Mac = idLines[1];
            foreach (var line in ReadLines("permissions.txt"))
            {
                var parts = line.Split('=');
                if (parts.Length == 2) Permissions[parts[0]] = parts[1] == "granted";
            }
            Prefs = new Prefs(Path.Combine(Folder, "prefs"));
            Ui = new UiThread(this);
        }

        IEnumerable<string> ReadLines(string name)
        {
            string path = Path.Combine(Folder, name);
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        /// <summary>Makes the app's Application, then starts its launcher activity and prints the screen.</summary>
        public void Boot(Assembly app)
        {
            appAssembly = app;
            Current = this;
            Res = new Res(app);
            OS.Build.Serial = Serial;
            Ui.Invoke(() =>
            {
                var appType = app.GetTypes().First(t => t.GetCustomAttributes(typeof(ApplicationAttribute), false).Length > 0);
                App = (Application)Activator.CreateInstance(appType, IntPtr.Zero, Runtime.JniHandleOwnership.DoNotTransfer);
                App.OnCreate();
                var launcher = app.GetTypes().First(t => t.GetCustomAttributes(typeof(ActivityAttribute), false)
                    .Cast<ActivityAttribute>().Any(a => a.MainLauncher));
                Launch(launcher);
            });
            Settle();
            PrintScreen();
        }

        // ---- what a person would see or hear --------------------------------------------------------------

        public void Print(string line)
        {
            lock (lines) lines.Add(line);
            lock (output) output.WriteLine(line);
        }

        public List<string> Lines { get { lock (lines) return lines.ToList(); } }

        public void Logcat(string level, string tag, string text)
        {
            lock (Gate)
            {
                try { File.AppendAllText(Path.Combine(Folder, "logcat.txt"), DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + level + " " + tag + ": " + text + "\n"); }
                catch (IOException) { }
            }
        }

        // ---- activities, services, dialogs ----------------------------------------------------------------

        public Activity CurrentActivity { get { lock (Gate) return Activities.LastOrDefault(a => !a.Finished); } }

        internal void Launch(Type type)
        {
            var previous = CurrentActivity;
            if (previous != null) previous.Pause();
            var activity = (Activity)Activator.CreateInstance(type);
            lock (Gate) Activities.Add(activity);
            activity.Create(null);
            activity.Start();
            activity.Resume();
            activity.RebuildMenu();
            if (previous != null)
            {
                previous.Stop();
                var attribute = (ActivityAttribute)previous.GetType().GetCustomAttributes(typeof(ActivityAttribute), false).FirstOrDefault();
                if (attribute != null && attribute.NoHistory) previous.Finish();
            }
        }

        internal Service StartService(Type type, Intent intent, bool start)
        {
            Service service;
            lock (Gate) Services.TryGetValue(type, out service);
            if (service == null)
            {
                service = (Service)Activator.CreateInstance(type);
                lock (Gate) Services[type] = service;
                service.OnCreate();
            }
            // This stub passes start id 1 on every start, whereas Android hands OnStartCommand a
            // new, increasing start id for each start request.
            if (start) service.OnStartCommand(intent, StartCommandFlags.None, 1);
            return service;
        }

        internal void StopService(Service service)
        {
            lock (Gate)
            {
                // In this stub a service is destroyed as soon as it is stopped, even while
                // connections are still bound to it, and those bindings are simply dropped;
                // Android keeps a started service that still has bound clients running until they
                // unbind.
                if (!Services.Values.Contains(service)) return;
                Services.Remove(service.GetType());
                foreach (var binding in Bindings.Where(b => b.Value == service).ToList()) Bindings.Remove(binding.Key);
            }
            service.OnDestroy();
        }

        internal void ShowDialog(object dialog) { lock (Gate) Dialogs.Add(dialog); }

        internal void CloseDialog(object dialog) { lock (Gate) Dialogs.Remove(dialog); }

        internal void Open(string what) { Print("open: " + what); }

        // ---- the phone's sensors and radios ---------------------------------------------------------------

        public void Wifi(string ssid, string bssid, int level)
        {
            lock (Gate)
            {
                Networks.RemoveAll(n => n.Key == bssid.ToLowerInvariant());
                // Timestamp here is microseconds since DateTime's year one (ticks of 100 ns
                // divided by 10), unlike Android's ScanResult.timestamp, which counts microseconds
                // since boot.
                Networks.Add(new KeyValuePair<string, Net.Wifi.ScanResult>(bssid.ToLowerInvariant(),
                    new Net.Wifi.ScanResult { Ssid = ssid, Bssid = bssid.ToLowerInvariant(), Level = level, Timestamp = DateTime.Now.Ticks / 10 }));
            }
        }

        public void WifiLeave(string bssid) { lock (Gate) Networks.RemoveAll(n => n.Key == bssid.ToLowerInvariant()); }

        public void Gps(double lat, double lon)
        {
            // In this stub every fix comes from the "fused" provider with a fixed 5 m accuracy,
            // whereas real fixes carry whatever accuracy their location source reports.
            var fix = new Locations.Location("fused") { Latitude = lat, Longitude = lon, Accuracy = 5, HasAccuracy = true };
            LastLocation = fix;
            List<Gms.Location.ILocationListener> listeners;
            lock (Gate) listeners = LocationListeners.ToList();
            foreach (var listener in listeners) listener.OnLocationChanged(fix);
        }

        public void Sms(string number, string text)
        {
            // This stub puts the sender and text in plain "sender" and "body" extras, unlike
            // Android, whose SMS_RECEIVED broadcast carries the message as PDUs in the "pdus"
            // extra.
            var intent = new Intent("android.provider.Telephony.SMS_RECEIVED");
            intent.PutExtra("sender", number);
            intent.PutExtra("body", text);
            Broadcast(intent);
        }

        internal void Broadcast(Intent intent)
        {
            List<BroadcastReceiver> receivers;
            lock (Gate) receivers = Receivers.Where(r => r.Value.Actions.Contains(intent.Action)).Select(r => r.Key).ToList();
            foreach (var receiver in receivers) Ui.Post(() => receiver.OnReceive(App, intent));
        }

        internal bool HasPermission(string permission)
        {
            lock (Gate) return Permissions.TryGetValue(permission, out bool granted) && granted;
        }

        internal bool WasDenied(string permission)
        {
            lock (Gate) return Permissions.TryGetValue(permission, out bool granted) && !granted;
        }

        internal void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            PendingPermissions = new PermissionRequest { Activity = activity, Permissions = permissions, RequestCode = requestCode };
            Print("permission prompt: " + string.Join(", ", permissions.Select(p => p.Substring(p.LastIndexOf('.') + 1))));
        }

        void AnswerPermissions(bool allow)
        {
            var request = PendingPermissions;
            PendingPermissions = null;
            lock (Gate)
            {
                foreach (var permission in request.Permissions) Permissions[permission] = allow;
                File.WriteAllLines(Path.Combine(Folder, "permissions.txt"), Permissions.Select(p => p.Key + "=" + (p.Value ? "granted" : "denied")));
            }
            var results = request.Permissions.Select(p => allow ? Content.PM.Permission.Granted : Content.PM.Permission.Denied).ToArray();
            request.Activity.OnRequestPermissionsResult(request.RequestCode, request.Permissions, results);
        }

        // ---- commands -------------------------------------------------------------------------------------

        /// <summary>Runs one console line; returns false on quit. Tests pass the same lines.</summary>
        public bool Run(string line)
        {
            var words = (line ?? "").Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string rest = string.Join(" ", words.Skip(1));
            try
            {
                switch (words[0])
                {
                    case "tap": Tap(rest); break;
                    case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
                    case "item": Item(words[1], int.Parse(words[2])); break;
                    case "menu": Menu(rest); break;
                    case "wifi":
                        if (words[1] == "-") WifiLeave(words[2]);
                        else Wifi(string.Join(" ", words.Skip(1).Take(words.Length - 3)), words[words.Length - 2], int.Parse(words[words.Length - 1]));
                        break;
                    case "gps": Gps(double.Parse(words[1], CultureInfo.InvariantCulture), double.Parse(words[2], CultureInfo.InvariantCulture)); break;
                    case "battery": Battery = int.Parse(words[1]); break;
                    case "sms": Sms(words[1], string.Join(" ", words.Skip(2))); break;
                    case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], CultureInfo.InvariantCulture))); break;
                    case "screen": break;
                    case "quit": Quit(); return false;
                    default: Print("unknown command: " + words[0]); return true;
                }
            }
            catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException)
            {
                Print("usage: " + line);
                return true;
            }
            Settle();
            PrintScreen();
            return true;
        }

        /// <summary>Clicks a view by id name or text (top dialog first), a snackbar action, or Allow/Deny.</summary>
        public void Tap(string target)
        {
            Ui.Invoke(() =>
            {
                if (PendingPermissions != null && (target == "Allow" || target == "Deny"))
                {
                    AnswerPermissions(target == "Allow");
                    return;
                }
                foreach (var surface in Surfaces())
                {
                    var view = surface.Views().FirstOrDefault(v => v.Shown && (Res.IdName(v.Id) == target || v.Label == target));
                    if (view != null)
                    {
                        view.PerformClick();
                        return;
                    }
                    var alert = surface.Owner as AlertDialog;
                    if (alert != null && alert.Press(target)) return;
                }
                var snackbar = Snackbars.LastOrDefault(s => s.ActionText == target);
                if (snackbar != null)
                {
                    Snackbars.Remove(snackbar);
                    snackbar.Act();
                    return;
                }
                Print("nothing to tap: " + target);
            });
        }

        public void Type(string id, string text)
        {
            Ui.Invoke(() =>
            {
                var view = Surfaces().SelectMany(s => s.Views()).OfType<EditText>().FirstOrDefault(v => Res.IdName(v.Id) == id);
                if (view == null) Print("no text field: " + id);
                else view.Text = text;
            });
        }

        public void Item(string id, int position)
        {
            Ui.Invoke(() =>
            {
                var list = Surfaces().SelectMany(s => s.Views()).OfType<ListView>().FirstOrDefault(v => v.Shown && Res.IdName(v.Id) == id);
                if (list == null || list.Adapter == null || position < 0 || position >= list.Adapter.Count) Print("no such row: " + id + " " + position);
                else list.PerformItemClick(position);
            });
        }

        public void Menu(string title)
        {
            Ui.Invoke(() =>
            {
                var activity = CurrentActivity;
                var item = activity == null ? null : activity.OptionsMenu.Items.FirstOrDefault(i => i.Title == title);
                if (item == null) Print("no menu item: " + title);
                else activity.OnOptionsItemSelected(item);
            });
        }

        /// <summary>Ends the app and its service, as the person leaving the phone would.</summary>
        public void Quit()
        {
            if (Quitting) return;
            Ui.Invoke(() =>
            {
                foreach (var activity in Activities.Where(a => !a.Finished).Reverse().ToList())
                {
                    activity.Pause();
                    activity.Stop();
                    activity.Finish();
                }
                foreach (var service in Services.Values.ToList()) StopService(service);
            });
            Settle();
            Quitting = true;
            Ui.Stop();
            if (Current == this) Current = null;
        }

        public void Dispose() { Quit(); }

        /// <summary>Waits until the UI thread has had nothing to do for a moment.</summary>
        public void Settle(int quietMs = 300, int maxMs = 8000) { Ui.WaitIdle(quietMs, maxMs); }

        /// <summary>Waits up to the given seconds for a line printed after line number "from", or on the screen, that holds the text.</summary>
        public bool WaitFor(string text, double seconds, int from = 0)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (Lines.Skip(from).Any(l => l.Contains(text)) || Screen().Contains(text)) return true;
                Thread.Sleep(200);
            }
            return false;
        }

        // ---- the screen -----------------------------------------------------------------------------------

        internal IEnumerable<Surface> Surfaces()
        {
            List<object> dialogs;
            lock (Gate) dialogs = Dialogs.ToList();
            foreach (var dialog in Enumerable.Reverse(dialogs)) yield return new Surface(dialog);
            var activity = CurrentActivity;
            if (activity != null) yield return new Surface(activity);
        }

        public string Screen()
        {
            string text = null;
            Ui.Invoke(() => text = Render());
            return text ?? "";
        }

        public void PrintScreen()
        {
            string screen = Screen();
            lock (output) output.Write(screen);
        }

        string Render()
        {
            var sb = new StringBuilder();
            var surfaces = Surfaces().Reverse().ToList();
            foreach (var surface in surfaces)
            {
                sb.AppendLine("--- " + surface.Title);
                foreach (var view in surface.Views().Where(v => v.Listed))
                {
                    sb.AppendLine(view.Describe(Res));
                    var list = view as ListView;
                    if (list != null && view.Shown) foreach (var row in list.Rows()) sb.AppendLine("    " + row);
                }
                var alert = surface.Owner as AlertDialog;
                if (alert != null) sb.AppendLine(alert.Describe());
            }
            foreach (var snackbar in Snackbars) sb.AppendLine("snackbar: " + snackbar.Text + " [" + snackbar.ActionText + "]");
            if (PendingPermissions != null) sb.AppendLine("permission prompt [Allow] [Deny]");
            var current = CurrentActivity;
            if (current != null && current.OptionsMenu.Items.Count > 0)
                sb.AppendLine("menu: " + string.Join(" | ", current.OptionsMenu.Items.Where(i => i.Visible).Select(i => i.Title)));
            return sb.ToString();
        }

        internal class PermissionRequest
        {
            public Activity Activity;
            public string[] Permissions;
            public int RequestCode;
        }
    }

    /// <summary>One thing on the screen: the current activity or an open dialog.</summary>
    internal class Surface
    {
        public readonly object Owner;

        public Surface(object owner) { Owner = owner; }

        public string Title
        {
            get
            {
                if (Owner is Activity) return Owner.GetType().Name;
                var fragment = Owner as DialogFragment;
                if (fragment != null) return "dialog " + fragment.GetType().Name;
                return "dialog " + ((AlertDialog)Owner).Title;
            }
        }

        public IEnumerable<View> Views()
        {
            View root = Owner is Activity ? ((Activity)Owner).ContentView : Owner is DialogFragment ? ((DialogFragment)Owner).View : null;
            return root == null ? Enumerable.Empty<View>() : root.Tree();
        }
    }

    /// <summary>The one UI thread: runs posted work in order, with a SynchronizationContext so awaits come back to it.</summary>
    public class UiThread : SynchronizationContext
    {
        readonly Phone phone;
        readonly Queue<Action> queue = new Queue<Action>();
        readonly Thread thread;
        int busy;
        DateTime lastWork = DateTime.Now;
        bool stopped;

        public UiThread(Phone phone)
        {
            this.phone = phone;
            thread = new Thread(Loop) { IsBackground = true, Name = "ui" };
            thread.Start();
        }

        public bool IsCurrent { get { return Thread.CurrentThread == thread; } }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action action;
                lock (queue)
                {
                    while (queue.Count == 0 && !stopped) Monitor.Wait(queue);
                    if (stopped) return;
                    action = queue.Dequeue();
                    busy++;
                }
                // Here an exception from posted work is printed as a crash line and logged, and
                // the loop goes on with the next queued action; on Android an uncaught exception
                // on the main thread ends the app's process.
                try { action(); }
                catch (Exception ex)
                {
                    phone.Print("crash: " + ex.GetType().Name + ": " + ex.Message);
                    phone.Logcat("E", "AndroidRuntime", ex.ToString());
                }
                finally
                {
                    lock (queue) { busy--; lastWork = DateTime.Now; }
                }
            }
        }

        public void Post(Action action)
        {
            lock (queue)
            {
                if (stopped) return;
                queue.Enqueue(action);
                Monitor.PulseAll(queue);
            }
        }

        public override void Post(SendOrPostCallback d, object state) { Post(() => d(state)); }

        public override void Send(SendOrPostCallback d, object state) { Invoke(() => d(state)); }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public void Invoke(Action action)
        {
            if (IsCurrent) { action(); return; }
            var done = new ManualResetEventSlim();
            Exception error = null;
            Post(() => { try { action(); } catch (Exception ex) { error = ex; } finally { done.Set(); } });
            lock (queue) if (stopped) return;
            done.Wait(TimeSpan.FromSeconds(60));
            if (error != null)
            {
                phone.Print("crash: " + error.GetType().Name + ": " + error.Message);
                phone.Logcat("E", "AndroidRuntime", error.ToString());
            }
        }

        public void WaitIdle(int quietMs, int maxMs)
        {
            var end = DateTime.Now.AddMilliseconds(maxMs);
            while (DateTime.Now < end)
            {
                lock (queue)
                {
                    if (stopped || (queue.Count == 0 && busy == 0 && (DateTime.Now - lastWork).TotalMilliseconds >= quietMs)) return;
                }
                Thread.Sleep(50);
            }
        }

        public void Stop()
        {
            lock (queue) { stopped = true; Monitor.PulseAll(queue); }
        }
    }
}
