using System;

using Android.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DroneAlert
{
    //
    // about: the app's name and the version passed in the "version" argument
    //
    class dialog_about : DialogFragment
    {
        //
        // declarations
        //
        TextView mVersion;
        Button mExit;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            //
            // set up controls on the view
            //
            View view = inflater.Inflate(Resource.Layout.dialog_about, container, false);
            mVersion = view.FindViewById<TextView>(Resource.Id.message);
            mExit = view.FindViewById<Button>(Resource.Id.btnExit);
            mExit.Click += mExit_Click;
            try
            {
                // e.g. "DroneWatcher 4.8.0"
                mVersion.Text = GetString(Resource.String.app_name) + " " + Arguments.GetString("version");
            }
            catch (Exception ex)
            {
                // Without the argument the dialog still opens, with just the exit button working.
                Log.Debug("dialog_about", "OnCreateView error {0}", ex.Message);
            }
            return view;
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        void mExit_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
