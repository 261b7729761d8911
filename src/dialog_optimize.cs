using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace DroneAlert
{
    //
    // option to acknowledge the optimize battery usage feature in the OS
    // most Android phones have an option somewhere in OS to manually
    // allow appss to run permanently, or with low charge 
    // this is a friendly reminder to view the setting
    //
    class dialog_optimize : DialogFragment
    {
        //
        // declarations
        //
        Button mOptimize;
        Button mExit;
        CheckBox _chkStop;
        //
        // global reference to app object
        //
        DroneWatcherApp _app;
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            //
            // instantiate
            //
            _app = (DroneWatcherApp)Android.App.Application.Context;

            //
            // set up controls on the view
            //
            View view = inflater.Inflate(Resource.Layout.dialog_optimize, container, false);
            mOptimize = view.FindViewById<Button>(Resource.Id.optimize);
            mExit = view.FindViewById<Button>(Resource.Id.btnExit);
            _chkStop = view.FindViewById<CheckBox>(Resource.Id.chkStop);
            mOptimize.Click += mOptimize_Click;
            mExit.Click += mExit_Click;
            return view;
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        //=========================================================
        // callbacks for dialogs. These are dialogs that user clicked on
        // we deal with them here, one at a time
        //=========================================================
        //
        // just deal with exiting - we want the user to know that if he/she
        // is running battery optimization, the app may not run consistently, or
        // may no run at all!!
        void mExit_Click(object sender, EventArgs e)
        {
            if (_chkStop.Checked)
            {
                _app.mStopAskingOpt = true;
                var preferences = Android.App.Application.Context.GetSharedPreferences("DroneAlert",FileCreationMode.Private);
                ISharedPreferencesEditor editor = preferences.Edit();
                editor.PutBoolean("askOpt", true);
                // Commit writes synchronously, so the value is stored before the dialog closes.
                editor.Commit();
            }
            Dismiss();
        }
        //
        // Go to the OS settings dialog for battery usage
        // I could not get the app to put up its list of apps on which battery
        // optimization could be changed.
        // Hence, we are making everyone do it themselves!!!
        //
        void mOptimize_Click(object sender, EventArgs e)
        {
            //
            // take me to the dialog where the user can change the wuevb settings
            //
            Intent intent = new Intent();
            // Opens the system-wide battery optimization list; the app has to be found there by
            // hand. The checkbox is not saved on this path.
            intent.SetAction("android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS");
            StartActivity(intent);
            Dismiss();
        }
    }
}
