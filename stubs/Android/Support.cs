// Stand-in for Android.Support v4 (ContextCompat, ActivityCompat, TaskStackBuilder) and Android.Support.Design
// (Snackbar, CoordinatorLayout): permissions go to the phone's prompt, a snackbar prints and waits for its action.
using System;
using Android.App;
using Android.Content;
using Android.Driver;
using Android.Views;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission)
        {
            return Phone.Current.HasPermission(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) { return Phone.Current.WasDenied(permission); }

        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) { activity.RequestPermissions(permissions, requestCode); }
    }

    public class TaskStackBuilder : Java.Lang.Object
    {
        public static TaskStackBuilder Create(Context context) { return new TaskStackBuilder(); }

        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass) { return this; }

        public TaskStackBuilder AddNextIntent(Intent nextIntent) { return this; }

        /// <summary>
        /// Ignores the code, the flags and the intents, which the Add calls above never keep;
        /// Android builds the pending intent from them.
        /// </summary>
        public PendingIntent GetPendingIntent(int requestCode, int flags) { return new PendingIntent(); }
    }
}

namespace Android.Support.Design.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }
    }

    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;

        internal string Text;
        internal string ActionText;
        Action<View> action;
        View view;

        /// <summary>
        /// The duration is dropped, so no snackbar times out here as it does on Android.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) { return new Snackbar { view = view, Text = text }; }

        public Snackbar SetAction(string text, Action<View> listener)
        {
            ActionText = text;
            action = listener;
            return this;
        }

        public void Show()
        {
            var phone = Phone.Current;
            lock (phone.Gate) phone.Snackbars.Add(this);
            phone.Print("snackbar: " + Text + " [" + ActionText + "]");
        }

        internal void Act() { action(view); }
    }
}
