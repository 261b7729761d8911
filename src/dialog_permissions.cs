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
    // tell the user the app needs permissions, then ask for them
    //
    class dialog_permissions : DialogFragment
    {
        //
        // declarations
        //
        //
        // global reference to app object
        //
        DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;
        Button mOK;

        //
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            //
            // set up controls on the view
            //
            View view = inflater.Inflate(Resource.Layout.dialog_permissions, container, false);
            mOK = view.FindViewById<Button>(Resource.Id.btnOK);
            mOK.Click += mOK_Click;
            return view;
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        //
        // OK - ask the OS for the permissions the app needs
        //
        void mOK_Click(object sender, EventArgs e)
        {
            // The result comes back to the Activity's OnRequestPermissionsResult with request code
            // RequestLocationId, not to this fragment.
            Android.Support.V4.App.ActivityCompat.RequestPermissions(Activity, _app.Permissions, MainActivity.RequestLocationId);
            Dismiss();
        }
    }
}
