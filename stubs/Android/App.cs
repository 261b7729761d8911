// Stand-in for Android.App: the application, activities, services, dialogs and notifications, run by the phone
// driver on its one UI thread; only the members the app uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Driver;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public string Name { get; set; }
    }

    public enum StartCommandResult { NotSticky = 2, Sticky = 1 }

    [Flags]
    public enum StartCommandFlags { None = 0 }

    public enum Result { Canceled = 0, Ok = -1 }

    public enum DialogFragmentStyle { Normal = 0 }

    public class Application : ContextWrapper
    {
        public static Context Context { get; private set; }

        public Application(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer) { Context = this; }

        public virtual void OnCreate() { }

        public virtual void OnTerminate() { }

        /// <summary>
        /// Does nothing in this stub, unlike Android, which removes the callback from the
        /// application's list.
        /// </summary>
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
    }

    public class Activity : ContextWrapper
    {
        readonly Phone phone = Phone.Current;

        public Window Window { get; } = new Window();
        public FragmentManager FragmentManager { get; } = new FragmentManager();
        public MenuInflater MenuInflater { get; } = new MenuInflater();
        public LayoutInflater LayoutInflater { get { return new LayoutInflater(this); } }
        public ActionBar ActionBar { get; private set; }
        internal View ContentView { get; private set; }
        internal Menu OptionsMenu { get; private set; } = new Menu();
        internal bool Finished { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults) { }

        // The phone driver runs the lifecycle through these.
        internal void Create(Bundle bundle) { OnCreate(bundle); }
        internal void Start() { OnStart(); }
        internal void Resume() { OnResume(); }
        internal void Pause() { OnPause(); }
        internal void Stop() { OnStop(); }

        public void SetContentView(int layoutResID) { ContentView = phone.Res.Inflate(layoutResID, this); }

        public T FindViewById<T>(int id) where T : View { return ContentView == null ? null : ContentView.FindViewById<T>(id); }

        /// <summary>
        /// The toolbar is ignored here: a fresh ActionBar with no title is made, whereas Android
        /// makes the given toolbar the activity's action bar.
        /// </summary>
        public void SetActionBar(Widget.Toolbar toolbar) { ActionBar = new ActionBar(); }

        public void RunOnUiThread(Action action)
        {
            if (phone.Ui.IsCurrent) action();
            else phone.Ui.Post(action);
        }

        public void InvalidateOptionsMenu() { phone.Ui.Post(() => { if (!Finished) RebuildMenu(); }); }

        internal void RebuildMenu()
        {
            OptionsMenu = new Menu();
            OnCreateOptionsMenu(OptionsMenu);
        }

        public void RequestPermissions(string[] permissions, int requestCode) { phone.RequestPermissions(this, permissions, requestCode); }

        /// <summary>
        /// Calls OnDestroy at once on the calling thread, unlike Android, which finishes later and
        /// runs OnPause and OnStop before OnDestroy.
        /// </summary>
        public void Finish()
        {
            if (Finished) return;
            Finished = true;
            OnDestroy();
        }
    }

    public abstract class Service : ContextWrapper
    {
        readonly Phone phone = Phone.Current;

        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) { return StartCommandResult.Sticky; }
        public abstract IBinder OnBind(Intent intent);

        /// <summary>
        /// Only prints the notification through NotificationManager. Android also moves the service
        /// into the foreground state.
        /// </summary>
        public void StartForeground(int id, Notification notification) { new NotificationManager().Notify(id, notification); }

        /// <summary>
        /// Empty here, so the printed notification stays whatever the argument. Android leaves the
        /// foreground state and removes the notification when asked.
        /// </summary>
        public void StopForeground(bool removeNotification) { }

        public void StopSelf() { phone.Ui.Post(() => phone.StopService(this)); }
    }

    public class FragmentManager : Java.Lang.Object
    {
        public FragmentTransaction BeginTransaction() { return new FragmentTransaction(); }
    }

    public class FragmentTransaction : Java.Lang.Object { }

    public class Dialog : Java.Lang.Object
    {
        public Window Window { get; } = new Window();
    }

    /// <summary>Show builds the view and runs OnActivityCreated on the UI thread, as a commit does.</summary>
    public class DialogFragment : Java.Lang.Object
    {
        readonly Phone phone = Phone.Current;

        public Bundle Arguments { get; set; }
        public Activity Activity { get; private set; }
        public FragmentManager FragmentManager { get { return Activity.FragmentManager; } }
        public Dialog Dialog { get; } = new Dialog();
        public View View { get; private set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }

        public virtual void OnActivityCreated(Bundle savedInstanceState) { }

        /// <summary>
        /// Style and theme are ignored by this stub, unlike Android, which applies them to the
        /// dialog.
        /// </summary>
        public void SetStyle(DialogFragmentStyle style, int theme) { }

        public string GetString(int resId) { return phone.Res.GetString(resId); }

        public void StartActivity(Intent intent) { Activity.StartActivity(intent); }

        /// <summary>
        /// The transaction and tag are ignored. The dialog is shown on the current activity through
        /// a posted UI-thread action instead of a fragment commit.
        /// </summary>
        public void Show(FragmentTransaction transaction, string tag)
        {
            Activity = phone.CurrentActivity;
            phone.Ui.Post(() =>
            {
                phone.ShowDialog(this);
                View = OnCreateView(Activity.LayoutInflater, null, null);
                OnActivityCreated(null);
            });
        }

        public void Dismiss() { phone.CloseDialog(this); }
    }

    public class DialogClickEventArgs : EventArgs { }

    public class AlertDialog : Dialog
    {
        readonly Phone phone = Phone.Current;
        internal string Title;
        internal string Message;
        internal readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        public void SetCanceledOnTouchOutside(bool cancel) { }

        public void Show() { phone.ShowDialog(this); }

        internal bool Press(string text)
        {
            var button = Buttons.FirstOrDefault(b => b.Key == text);
            if (button.Key == null) return false;
            phone.CloseDialog(this);
            button.Value(this, new DialogClickEventArgs());
            return true;
        }

        internal string Describe()
        {
            return Message + "\n" + string.Join(" ", Buttons.Select(b => "[" + b.Key + "]"));
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }

            public Builder SetTitle(int resId) { dialog.Title = Phone.Current.Res.GetString(resId); return this; }

            public Builder SetMessage(int resId) { dialog.Message = Phone.Current.Res.GetString(resId); return this; }

            public Builder SetNegativeButton(int resId, EventHandler<DialogClickEventArgs> handler) { return Button(resId, handler); }

            public Builder SetPositiveButton(int resId, EventHandler<DialogClickEventArgs> handler) { return Button(resId, handler); }

            Builder Button(int resId, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(Phone.Current.Res.GetString(resId), handler));
                return this;
            }

            public AlertDialog Create() { return dialog; }
        }
    }

    public enum NotificationImportance { Low = 2, High = 4 }

    public enum NotificationVisibility { Public = 1 }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 134217728, OneShot = 1073741824 }

    public class PendingIntent : Java.Lang.Object
    {
        /// <summary>
        /// Returns an empty PendingIntent that ignores the intent and flags, so nothing launches
        /// from it, unlike Android.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return new PendingIntent(); }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { }

        public NotificationVisibility LockscreenVisibility { get; set; }

        public void EnableVibration(bool vibration) { }
    }

    public class Notification : Java.Lang.Object
    {
        internal string Title;
        internal string Text;

        public class Builder : Java.Lang.Object
        {
            string title;
            string text;

            public Builder(Context context) { }

            public Builder SetContentTitle(string value) { title = value; return this; }
            public Builder SetContentText(string value) { text = value; return this; }
            /// <summary>
            /// These setters discard their values. Only the title and text set above reach the
            /// built notification.
            /// </summary>
            public Builder SetOngoing(bool ongoing) { return this; }
            public Builder SetAutoCancel(bool autoCancel) { return this; }
            public Builder SetContentIntent(PendingIntent intent) { return this; }
            public Builder SetSmallIcon(int icon) { return this; }
            public Builder SetChannelId(string channelId) { return this; }

            public Notification Build() { return new Notification { Title = title, Text = text }; }
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification) { Phone.Current.Print("notification " + id + ": " + notification.Title + " | " + notification.Text); }

        /// <summary>
        /// Empty in this stub. Android removes the shown notification, but here the printed line
        /// stays.
        /// </summary>
        public void Cancel(int id) { }

        public void CancelAll() { }

        public void CreateNotificationChannel(NotificationChannel channel) { }
    }
}
