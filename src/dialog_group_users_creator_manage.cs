/*
 * Confirms and performs the removal of one member from a group. The creator's member list opens it
 * and passes the member and the group as fragment arguments. OnCreateView builds the question from
 * those two values and wires Clear and Exit. Clear sends the removal request, toasts the outcome
 * and closes the dialog, while Exit only closes it.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;

namespace DroneAlert
{
    //
    // options when user is the group creator owner
    //
    public class OnUserManageEventArgs : EventArgs
    {
        bool bClear;

        public bool Clear
        {
            get
            {
                return bClear;
            }
            set
            {
                bClear = value;
            }
        }
        /// <summary>
        /// Carries a single yes/no answer in Clear, which this constructor sets once.
        /// </summary>
        public OnUserManageEventArgs(bool clear)
        {
            Clear = clear;
        }
    }
    class dialog_group_users_creator_manage : DialogFragment
    {
        //
        // declarations
        //
        Button mClear;
        Button mExit;
        string Member;
        string Group;
        TextView mTextView;
        //
        // global reference to app object
        //
        DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Arguments must hold member and group. The values are read without a null check, so a
            // missing key gives a null, which the message concatenation prints as empty text.
            base.OnCreateView(inflater, container, savedInstanceState);
            //
            // get args passed here
            //
            Member = Arguments.GetString("member");
            Group = Arguments.GetString("group");
            //
            // set up controls on the view
            //
            View view = inflater.Inflate(Resource.Layout.dialog_group_users_creator_manage, container, false);
            mTextView = view.FindViewById<TextView>(Resource.Id.message);
            // Reads as the clearmember text, the member, the clearmember1 text, the group and a
            // question mark, each separated by a space.
            mTextView.Text = GetString(Resource.String.clearmember) + " " + Member + 
                " " + GetString(Resource.String.clearmember1) + " " + Group + " ?";
            mClear = view.FindViewById<Button>(Resource.Id.clear);
            mExit = view.FindViewById<Button>(Resource.Id.btnExit);
            mClear.Click += mClear_Click;
            mExit.Click += mExit_Click;
            return view;
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        //
        // one of the buttons went off
        //
        void mExit_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
        void mClear_Click(object sender, EventArgs e)
        {
            try
            {
                // The request name is followed by the member to remove and then the group. The
                // call returns its true or false answer before the toast is chosen.
                var theparms = new string[] { "GroupUserRemove", Member, Group };
                if (_app.WS_bool(theparms))
                {
                    Android.Widget.Toast.MakeText(Activity, GetString(Resource.String.memberremvoed), ToastLength.Long).Show();
                }
                else
                {
                    Android.Widget.Toast.MakeText(Activity, GetString(Resource.String.removemembererror), ToastLength.Long).Show();
                }
                // No event is raised here, unlike the creator dialog. The dialog only closes, and
                // it does so on success, on failure and after an exception alike.
                Dismiss();
            }
            catch
            {
                Android.Widget.Toast.MakeText(Activity, GetString(Resource.String.removemembererror), ToastLength.Long).Show();
                Dismiss();
            }
        }
    }
}
