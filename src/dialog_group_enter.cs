/*
 * Collects a group name, user name and password and hands them to the opener. It raises
 * mOnCreateComplete or mOnJoinComplete depending on the app's mGroupTask, which the opener sets
 * before showing the dialog. The group and user names are checked for letters and digits only. The
 * dialog closes after the event is raised, or on Cancel.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;


namespace DroneAlert
{
    class dialog_group_enter : DialogFragment
    {
        Button mCancel;
        Button mOK;
        EditText mGroup;
        EditText mUser;
        EditText mPwd;

        #region -----------Event Triggers ---
        /// <summary>
        /// Only the event that matches mGroupTask is raised, and it has no null check, so the
        /// opener must subscribe to that one.
        /// </summary>
        public event EventHandler<OnGroupEnterEventArgs> mOnCreateComplete;
        public event EventHandler<OnGroupEnterEventArgs> mOnJoinComplete;
        #endregion
        #region -----------------Fragment life cycle methods -------
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);


            var view = inflater.Inflate(Resource.Layout.dialog_group_enter, container, false);

            mCancel = view.FindViewById<Button>(Resource.Id.mButtonGroupEnterCancel);
            mOK = view.FindViewById<Button>(Resource.Id.mButtonGroupEnterOK);
            mGroup = view.FindViewById<EditText>(Resource.Id.mEditTextGroupEnterGroup);
            mUser = view.FindViewById<EditText>(Resource.Id.mEditTextGroupEnterUser);
            mPwd = view.FindViewById<EditText>(Resource.Id.mEditTextGroupEnterPwd);



            mCancel.Click += mCancel_Click;
            mOK.Click += mOK_Click;

            return view;

        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // RequestFeature must come before the base call, which sets the dialog's content view.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        #endregion
        #region -----------Click events -----------
        void mCancel_Click(object sender, EventArgs e)
        {
            this.Dismiss();
        }
        void mOK_Click(object sender, EventArgs e)
        {
            Log.Debug("dialog_group_enter", "mOK_click");
            //do group stuff and check for exists
            var _app = (DroneWatcherApp)Application.Context;
            // The pattern matches any character that is not an ASCII letter or digit, so "ab_1" is
            // rejected. The password is not checked.
            if (System.Text.RegularExpressions.Regex.IsMatch(mGroup.Text,"[^a-zA-Z0-9]"))
            {
                Toast.MakeText(Activity, "Do not use special characters. Lower and upper case letters and numbers only.", ToastLength.Long).Show();
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(mUser.Text, "[^a-zA-Z0-9]"))
            {
                Toast.MakeText(Activity, "Do not use special characters. Lower and upper case letters and numbers only.", ToastLength.Long).Show();
            }
            else if (_app.mGroupTask == GetString(Resource.String.groupcreate))
            {
                // The handler runs before Dismiss, while this dialog is still showing.
                mOnCreateComplete(this, new OnGroupEnterEventArgs(mGroup.Text, mUser.Text, mPwd.Text));
                this.Dismiss();
            }
            else
            {
                mOnJoinComplete(this, new OnGroupEnterEventArgs(mGroup.Text, mUser.Text, mPwd.Text));
                this.Dismiss();
            }
        }
        #endregion
    }

    /// <summary>
    /// Carries the three entered strings unchanged to the create or join handler.
    /// </summary>
    public class OnGroupEnterEventArgs : EventArgs
    {
        private string sGroup;
        private string sUser;
        private string sPwd;
        public string Group
        {
            get { return sGroup; }
            set { sGroup = value; }
        }
        public string User
        {
            get { return sUser; }
            set { sUser = value; }
        }
        public string Pwd
        {
            get { return sPwd; }
            set { sPwd = value; }
        }
        public OnGroupEnterEventArgs(string group, string user, string pwd)
        {
            Group = group;
            User = user;
            Pwd = pwd;
        }
    }
}
