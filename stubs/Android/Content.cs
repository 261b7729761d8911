// Stand-in for Android.Content (Context, Intent, preferences, receivers), Android.Content.PM and Android.Content.Res:
// every Context call goes to the phone driver.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Driver;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum Bind { None = 0, AutoCreate = 1 }

    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string WifiService = "wifi";
        public const string ConnectivityService = "connectivity";
        public const string PowerService = "power";
        public const string VibratorService = "vibrator";
        public const string TelephonyService = "phone";

        protected Context() { }

        protected Context(IntPtr handle, Runtime.JniHandleOwnership transfer) { }

        public Res.Resources Resources { get; } = new Res.Resources();
        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();
        public string PackageName { get { return Phone.Current.Res.PackageName; } }

        public string GetString(int resId) { return Phone.Current.Res.GetString(resId); }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) { return Phone.Current.Prefs.Get(name); }

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case NotificationService: return new App.NotificationManager();
                case WifiService: return new Net.Wifi.WifiManager();
                case ConnectivityService: return new Net.ConnectivityManager();
                case PowerService: return new OS.PowerManager();
                case VibratorService: return new OS.Vibrator();
                case TelephonyService: return new Telephony.TelephonyManager();
                case "location": return new Locations.LocationManager();
                default: return null;
            }
        }

        public ComponentName StartService(Intent service)
        {
            Phone.Current.Ui.Post(() => Phone.Current.StartService(service.Component, service, true));
            return new ComponentName(service.Component);
        }

        /// <summary>
        /// The flags argument is ignored, so the service is always created and bound; in Android,
        /// binding without AutoCreate does not create a service that is not already running.
        /// </summary>
        public bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            var phone = Phone.Current;
            phone.Ui.Post(() =>
            {
                var running = phone.StartService(service.Component, service, false);
                var binder = running.OnBind(service);
                lock (phone.Gate) phone.Bindings[conn] = running;
                conn.OnServiceConnected(new ComponentName(service.Component), binder);
            });
            return true;
        }

        /// <summary>Throws, as Android does, for a connection that is not bound.</summary>
        public void UnbindService(IServiceConnection conn)
        {
            var phone = Phone.Current;
            // Only the binding is dropped here, whereas Android also calls the service's onUnbind
            // and destroys a service that is bound but was never started.
            lock (phone.Gate)
            {
                if (!phone.Bindings.Remove(conn)) throw new Java.Lang.IllegalArgumentException("Service not registered: " + conn);
            }
        }

        public virtual void StartActivity(Intent intent)
        {
            var phone = Phone.Current;
            if (intent.Component != null) phone.Ui.Post(() => phone.Launch(intent.Component));
            else phone.Open(intent.Data != null ? intent.Data.ToString() : intent.Action);
        }

        public void StartActivity(Type type) { StartActivity(new Intent(this, type)); }

        /// <summary>With a null receiver, returns the sticky intent (the battery state).</summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            var phone = Phone.Current;
            // The filter is ignored here, so any call with a null receiver gets a battery intent,
            // whereas Android returns the sticky intent matching the filter, or null if there is
            // none.
            if (receiver == null)
            {
                var battery = new Intent(Intent.ActionBatteryChanged);
                battery.PutExtra("level", phone.Battery);
                battery.PutExtra("scale", 100);
                return battery;
            }
            // A registered receiver always gets null back here, even where Android would return a
            // matching sticky intent.
            lock (phone.Gate) phone.Receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            var phone = Phone.Current;
            lock (phone.Gate)
            {
                if (phone.Receivers.RemoveAll(r => r.Key == receiver) == 0) throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
            }
        }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }

        public ContextWrapper(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Type type) { ClassName = type == null ? null : type.FullName; }

        public string ClassName { get; private set; }
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, OS.IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }

        public Intent(string action) { Action = action; }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context context, Type type) { Component = type; }

        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Component = o.Component;
            foreach (var extra in o.extras) extras[extra.Key] = extra.Value;
        }

        public string Action { get; set; }
        public Net.Uri Data { get; private set; }
        internal Type Component { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            object value;
            return extras.TryGetValue(name, out value) && value is int ? (int)value : defaultValue;
        }

        public string GetStringExtra(string name)
        {
            object value;
            return extras.TryGetValue(name, out value) ? value as string : null;
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();

        public IntentFilter(string action) { Actions.Add(action); }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        bool Commit();
    }

    /// <summary>One preferences file: typed entries in a small XML file, as Android keeps them.</summary>
    internal class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly object fileLock = new object();
        readonly string path;
        readonly Dictionary<string, object> edits = new Dictionary<string, object>();

        public SharedPreferences(string path) { this.path = path; }

        Dictionary<string, object> Load()
        {
            var values = new Dictionary<string, object>();
            lock (fileLock)
            {
                if (!File.Exists(path)) return values;
                foreach (var e in XDocument.Load(path).Root.Elements())
                {
                    string key = (string)e.Attribute("name");
                    if (e.Name == "int") values[key] = int.Parse((string)e.Attribute("value"));
                    else if (e.Name == "boolean") values[key] = (string)e.Attribute("value") == "true";
                    else if (e.Attribute("null") == null) values[key] = e.Value;
                    else values[key] = null;
                }
            }
            return values;
        }

        T Get<T>(string key, T defValue)
        {
            object value;
            return Load().TryGetValue(key, out value) && (value is T || value == null) ? (T)value : defValue;
        }

        public string GetString(string key, string defValue) { return Get(key, defValue); }

        public int GetInt(string key, int defValue) { return Get(key, defValue); }

        public bool GetBoolean(string key, bool defValue) { return Get(key, defValue); }

        public ISharedPreferencesEditor Edit() { return new SharedPreferences(path); }

        /// <summary>
        /// A null value is stored as a null string entry here, while Android treats a null in
        /// putString as removing the key.
        /// </summary>
        public ISharedPreferencesEditor PutString(string key, string value) { edits[key] = value; return this; }

        public ISharedPreferencesEditor PutInt(string key, int value) { edits[key] = value; return this; }

        public ISharedPreferencesEditor PutBoolean(string key, bool value) { edits[key] = value; return this; }

        public bool Commit()
        {
            lock (fileLock)
            {
                var values = Load();
                foreach (var edit in edits) values[edit.Key] = edit.Value;
                var root = new XElement("map", values.Select(v =>
                    v.Value is int ? new XElement("int", new XAttribute("name", v.Key), new XAttribute("value", v.Value))
                    : v.Value is bool ? new XElement("boolean", new XAttribute("name", v.Key), new XAttribute("value", (bool)v.Value ? "true" : "false"))
                    : v.Value == null ? new XElement("string", new XAttribute("name", v.Key), new XAttribute("null", "true"))
                    : new XElement("string", new XAttribute("name", v.Key), v.Value)));
                new XDocument(root).Save(path);
            }
            return true;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { Orientation = 128 }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The package name and flags are ignored and the app's own version is always returned,
        /// whereas Android throws NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var res = Phone.Current.Res;
            return new PackageInfo { VersionName = res.VersionName, VersionCode = res.VersionCode };
        }

        /// <summary>
        /// The package name is ignored and an intent is always returned, with no component or
        /// category set, whereas Android returns null for a package that has no launcher activity.
        /// </summary>
        public Intent GetLaunchIntentForPackage(string packageName) { return new Intent("android.intent.action.MAIN"); }
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; } = new Java.Util.Locale();
    }

    public class Resources : Java.Lang.Object
    {
        public Configuration Configuration { get; } = new Configuration();
        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();

        public string GetString(int id) { return Phone.Current.Res.GetString(id); }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}

namespace Java.Lang
{
    public class IllegalArgumentException : Exception
    {
        public IllegalArgumentException(string message) : base(message) { }
    }
}
