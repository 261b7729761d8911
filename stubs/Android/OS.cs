// Stand-in for Android.OS, Android.Util, Android.Graphics, Android.Net, Android.Locations, Android.Media,
// Android.Telephony, Android.Webkit, Android.Provider and Android.Manifest: the phone's parts as the app calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Android.Content;
using Android.Driver;

namespace Android.OS
{
    public enum BuildVersionCodes { M = 23, N = 24, O = 26, OMr1 = 27 }

    public static class Build
    {
        public static string Serial { get; internal set; } = "";
        public static string Manufacturer { get { return "StandIn"; } }

        /// <summary>
        /// These values are fixed: every run reports release 8.1 and API level OMr1 (27), whatever
        /// machine it runs on.
        /// </summary>
        public static class VERSION
        {
            public static string Release { get { return "8.1"; } }
            public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.OMr1; } }
        }
    }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value) { values[key] = value; }

        public void PutInt(string key, int value) { values[key] = value; }

        public string GetString(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value as string : null;
        }

        public int GetInt(string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : 0;
        }
    }

    public interface IBinder { }

    public class Binder : Java.Lang.Object, IBinder { }

    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();

        /// <summary>
        /// Only the UI thread gets a looper; any other thread gets null even if it prepared one,
        /// unlike Android.
        /// </summary>
        public static Looper MyLooper() { return Phone.Current != null && Phone.Current.Ui.IsCurrent ? MainLooper : null; }
    }

    public class Handler : Java.Lang.Object { }

    public static class StrictMode
    {
        /// <summary>
        /// Does nothing, so no policy is applied or logged.
        /// </summary>
        public static void SetVmPolicy(VmPolicy policy) { }

        public class VmPolicy : Java.Lang.Object
        {
            public class Builder : Java.Lang.Object
            {
                public Builder DetectActivityLeaks() { return this; }
                public Builder PenaltyLog() { return this; }
                public VmPolicy Build() { return new VmPolicy(); }
            }
        }
    }

    [Flags]
    public enum WakeLockFlags { Partial = 1 }

    public class PowerManager : Java.Lang.Object
    {
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) { return new WakeLock(); }

        public class WakeLock : Java.Lang.Object
        {
            public void Acquire() { Interlocked.Increment(ref Phone.Current.WakeLocksHeld); }

            /// <summary>
            /// Nothing stops the count going below zero, unlike Android, which throws when a
            /// reference-counted wake lock is released more often than it was acquired.
            /// </summary>
            public void Release() { Interlocked.Decrement(ref Phone.Current.WakeLocksHeld); }
        }
    }

    public class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long milliseconds) { Phone.Current.Print("vibrate: " + milliseconds + " ms"); }
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var path = System.IO.Path.Combine(Phone.Current.Folder, "external");
                System.IO.Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        static void Write(string level, string tag, string format, object[] args)
        {
            string text = format;
            if (args != null && args.Length > 0)
            {
                try { text = string.Format(format, args); }
                catch (FormatException) { text = format + " " + string.Join(" ", args); }
            }
            var phone = Phone.Current;
            if (phone != null) phone.Logcat(level, tag, text);
        }

        public static int Debug(string tag, string format, params object[] args) { Write("D", tag, format, args); return 0; }

        public static int Info(string tag, string format, params object[] args) { Write("I", tag, format, args); return 0; }

        public static int Error(string tag, string format, params object[] args) { Write("E", tag, format, args); return 0; }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get { return 3.0f; } }
    }

    public class SparseBooleanArray : Java.Lang.Object
    {
        readonly List<KeyValuePair<int, bool>> entries = new List<KeyValuePair<int, bool>>();

        /// <summary>
        /// Appends on every call, so a repeated key appears twice and keys keep their insertion
        /// order, unlike Android, which replaces the value and keeps keys sorted.
        /// </summary>
        internal void Put(int key, bool value) { entries.Add(new KeyValuePair<int, bool>(key, value)); }

        public int Size() { return entries.Count; }

        public int KeyAt(int index) { return entries[index].Key; }

        public bool ValueAt(int index) { return entries[index].Value; }
    }

    public static class Patterns
    {
        /// <summary>A phone number: digits with optional country code, area code in brackets, and - . or space between.</summary>
        public static readonly Pattern Phone = new Pattern(@"^(\+[0-9]+[\- \.]*)?(\([0-9]+\)[\- \.]*)?([0-9][0-9\- \.]+[0-9])$");

        public class Pattern
        {
            readonly Regex regex;

            public Pattern(string expression) { regex = new Regex(expression); }

            public Matcher Matcher(string input) { return new Matcher(regex.IsMatch(input ?? "")); }
        }

        public class Matcher
        {
            readonly bool matches;

            public Matcher(bool matches) { this.matches = matches; }

            public bool Matches() { return matches; }
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public static Color Gray { get { return new Color(); } }

        /// <summary>
        /// The arguments are ignored; every color is the default value.
        /// </summary>
        public static Color Argb(int alpha, int red, int green, int blue) { return new Color(); }
    }

    public static class PorterDuff
    {
        public enum Mode { SrcIn = 5 }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Drawable Mutate() { return this; }

        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
    }
}

namespace Android.Net
{
    public enum ConnectivityType { Mobile = 0, Wifi = 1 }

    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) { return new Uri(uriString); }

        public override string ToString() { return text; }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get { return true; } }
        public bool IsConnectedOrConnecting { get { return true; } }
        public ConnectivityType Type { get { return ConnectivityType.Wifi; } }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Always a connected Wi-Fi network; Android gives null here when there is no active
        /// network.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo { get { return new NetworkInfo(); } }
    }
}

namespace Android.Net.Wifi
{
    public class ScanResult : Java.Lang.Object
    {
        public string Ssid { get; internal set; }
        public string Bssid { get; internal set; }
        public int Level { get; internal set; }
        public long Timestamp { get; internal set; }
    }

    public class WifiInfo : Java.Lang.Object
    {
        public string MacAddress { get { return Phone.Current.Mac; } }
    }

    public class WifiManager : Java.Lang.Object
    {
        public bool IsWifiEnabled { get { return true; } }

        public WifiInfo ConnectionInfo { get { return new WifiInfo(); } }

        /// <summary>
        /// Starts no scan; ScanResults simply reads the phone's current network list.
        /// </summary>
        public bool StartScan() { return true; }

        /// <summary>The networks in range at the last scan, as a new list each time.</summary>
        public IList<ScanResult> ScanResults
        {
            get
            {
                var phone = Phone.Current;
                lock (phone.Gate) return phone.Networks.Select(n => n.Value).ToList();
            }
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Accuracy { get; set; }
        public bool HasAccuracy { get; set; }
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        public bool IsProviderEnabled(string provider) { return true; }
    }
}

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        string name;

        public static MediaPlayer Create(Context context, int resid) { return new MediaPlayer { name = Phone.Current.Res.Name("Raw", resid) }; }

        public event EventHandler Completion;

        /// <summary>
        /// Plays nothing: it prints the sound's name and raises Completion at once, inside Start,
        /// where Android raises it when playback ends.
        /// </summary>
        public void Start() { if (name != null) Phone.Current.Print("sound: " + name); Completion?.Invoke(this, EventArgs.Empty); }

        public void Reset() { }

        public void Stop() { }

        public void Release() { }
    }
}

namespace Android.Telephony
{
    public enum CallState { Idle = 0, Ringing = 1, Offhook = 2 }

    [Flags]
    public enum PhoneStateListenerFlags { None = 0, CallState = 32 }

    public class PhoneStateListener : Java.Lang.Object
    {
        public virtual void OnCallStateChanged(CallState state, string incomingNumber) { }
    }

    public class TelephonyManager : Java.Lang.Object
    {
        /// <summary>
        /// Always idle, and Listen drops its listener, so OnCallStateChanged is never called.
        /// </summary>
        public CallState CallState { get { return CallState.Idle; } }

        public void Listen(PhoneStateListener listener, PhoneStateListenerFlags events) { }
    }

    public class SmsManager : Java.Lang.Object
    {
        public static SmsManager Default { get; } = new SmsManager();

        public void SendTextMessage(string destinationAddress, string scAddress, string text, App.PendingIntent sentIntent, App.PendingIntent deliveryIntent)
        {
            // Prints only; the sent and delivery intents are never fired, unlike Android, which
            // broadcasts them.
            Phone.Current.Print("sms to " + destinationAddress + ": " + text);
        }
    }

    public class SmsMessage : Java.Lang.Object
    {
        public string OriginatingAddress { get; internal set; }
        public string MessageBody { get; internal set; }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS";
    }

    public static class Telephony
    {
        public static class Sms
        {
            public static class Intents
            {
                public const string SmsReceivedAction = "android.provider.Telephony.SMS_RECEIVED";

                public static Android.Telephony.SmsMessage[] GetMessagesFromIntent(Intent intent)
                {
                    // Reads the sender and body from plain string extras named sender and body and
                    // always gives one message, where Android decodes the intent's PDUs.
                    return new[] { new Android.Telephony.SmsMessage { OriginatingAddress = intent.GetStringExtra("sender"), MessageBody = intent.GetStringExtra("body") } };
                }
            }
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
        }
    }

    /// <summary>The framework's own list rows.</summary>
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleListItemSingleChoice = 17367055;
            public const int SimpleListItemMultipleChoice = 17367056;
        }

        public static class Id
        {
            public const int Text1 = 16908308;
        }
    }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object { }

    /// <summary>Shows the URL it was given and fetches nothing.</summary>
    public class WebView : Views.View
    {
        string url = "";

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();

        public void SetWebViewClient(WebViewClient client) { }

        public void LoadUrl(string url) { this.url = url; }

        internal override string State { get { return url; } }
    }
}
