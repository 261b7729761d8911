using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace DroneAlert
{
    /// <summary>
    /// Dialog that collects a group name, user name and password, in one of two layouts chosen by
    /// _app.mGroupTask, and hands them back through one of two events.
    /// </summary>
    class dialog_group_enter : DialogFragment
    {
        //
        // declarations
        //
        Button mEnter;
        Button mExit;
        EditText mGroup;
        EditText mUser;
        EditText mPwd;
        Android.Views.View view;
        //
        // delegate to send messages back to MainActivity
        //
        public event EventHandler<OnGroupEnterEventArgs> mOnCreateComplete;
        public event EventHandler<OnGroupEnterEventArgs> mOnJoinComplete;
        //
        // global reference to app object
        //
        DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;

        /// <summary>
        /// _app.mGroupTask must equal either the Creating or the Joining string; with any other
        /// value no layout is inflated, view stays null and the FindViewById calls below throw.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            //
            // get the task sent here from MainActivity (Join or Create)
            //
            if (_app.mGroupTask == GetString(Resource.String.Creating))
            {
                view = inflater.Inflate(Resource.Layout.dialog_group_enter_create, container, false);
            } else if (_app.mGroupTask == GetString(Resource.String.Joining))
            {
                view = inflater.Inflate(Resource.Layout.dialog_group_enter_join, container, false);
            }
            //
            // get the buttons, spinner, text fields from the layout view
            //
            mEnter = view.FindViewById<Button>(Resource.Id.btnEnter);
            mExit = view.FindViewById<Button>(Resource.Id.btnExit);
            mGroup = view.FindViewById<EditText>(Resource.Id.txtGroup);
            mUser = view.FindViewById<EditText>(Resource.Id.txtUser);
            mPwd = view.FindViewById<EditText>(Resource.Id.txtPwd);
            //
            // attach delegates
            //
            mEnter.Click += mEnter_Click;
            mExit.Click += mExit_Click;
            return view;

        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // RequestFeature has to run before base.OnActivityCreated, which sets the dialog's
            // content view; after that point the window no longer accepts feature requests.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        //=======================================================
        //
        // event methods
        //
        //=======================================================
        //
        // Exit - just exit
        //
        void mExit_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
        /// <summary>
        /// Raises the event that matches the current task, so the task is read again here rather
        /// than remembered from OnCreateView.
        /// </summary>
        void mEnter_Click(object sender, EventArgs e)
        {
            //
            // send the user response back to MainActivity
            // The task will tell which button was clicked
            //
            if (_app.mGroupTask == GetString(Resource.String.Creating))
            {
                // The event has no subscriber check, so whoever shows this dialog must subscribe
                // to mOnCreateComplete first or this line throws.
                mOnCreateComplete(this, new OnGroupEnterEventArgs(mGroup.Text, mUser.Text, mPwd.Text));
            } else if (_app.mGroupTask == GetString(Resource.String.Joining))
            {
                // The same rule applies here for mOnJoinComplete when joining.
                mOnJoinComplete(this, new OnGroupEnterEventArgs(mGroup.Text, mUser.Text, mPwd.Text));
            }
            Dismiss();
        }
    }
}
