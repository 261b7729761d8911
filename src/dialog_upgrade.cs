/*
 * A borderless dialog that asks the user to upgrade or exit. Either button reports the choice and
 * the checkbox state through mOnUpgradeComplete, then closes the dialog.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using Android.Graphics;

namespace DroneAlert
{
    class dialog_upgrade : DialogFragment
    {
        Button mUpgrade;
        Button mExit;
        CheckBox _chkStop;

        /// <summary>
        /// The first argument is true for Upgrade and false for Exit; the second is the checkbox
        /// state. A handler must be attached before either button is pressed.
        /// </summary>
        public event EventHandler<OnUpgradeEventArgs> mOnUpgradeComplete;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
                Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.upgrade, container, false);

            mUpgrade = view.FindViewById<Button>(Resource.Id.btnUpgrade);
            mExit = view.FindViewById<Button>(Resource.Id.btnExit);
            _chkStop = view.FindViewById<CheckBox>(Resource.Id.chkUpgrade);

            mUpgrade.Click += mUpgrade_Click;
            mExit.Click += mExit_Click;
            // The checkbox state is read only when a button is clicked.
            _chkStop.Click += delegate
            {

            };

            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // Window features must be requested before the dialog's content is added, so this
            // comes before base.OnActivityCreated.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);

            Dialog.Window.Attributes.WindowAnimations = Resource.Style.dialog_animation;
        }

        void mExit_Click(object sender, EventArgs e)
        {          
            mOnUpgradeComplete.Invoke(this, new OnUpgradeEventArgs(false,_chkStop.Checked));
            Dismiss();
        }

        void mUpgrade_Click(object sender, EventArgs e)
        {
            mOnUpgradeComplete.Invoke(this, new OnUpgradeEventArgs(true, _chkStop.Checked));
            Dismiss();
        }
    }
}
