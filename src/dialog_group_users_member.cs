/*
 * Shows a group's members to a user who is not its creator, and lets this device leave the group.
 * OnCreateView fetches the member list as a star-separated string, drops empty pieces and binds
 * the plain strings to a list adapter. OnActivityCreated then removes the title and sets the
 * animation. Leave asks the service to take this device out of the group, toasts the result,
 * raises mOnGroupUsersMemberComplete and closes.
 */
using System;
using System.Collections.Generic;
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
    class dialog_group_users_member : DialogFragment
    {
        //
        // declarations
        //
        Button mLeave;
        Button mExit;
        /// <summary>
        /// Raised after each leave attempt that gets past the service call, carrying the group,
        /// this device's id and the values delete and member. A handler must be attached, or the
        /// invocation throws into the catch.
        /// </summary>
        public event EventHandler<MainActivity.OnGroupsSignalRArgs> mOnGroupUsersMemberComplete;
        /// <summary>
        /// Holds plain strings rather than table rows, so this dialog uses MyListViewAdapter
        /// instead of the member adapter that the creator dialog uses.
        /// </summary>
        List<string> mItems;
        ListView mListView;
        TextView mTextView;
        string group;
        string membername;
        string thememberlist = "";
        //
        // global reference to app object
        //
        DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // A failure anywhere in building the view, including the member request, is swallowed
            // and the method returns null.
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                //
                // get group
                //
                group = Arguments.GetString("group");
                membername = Arguments.GetString("membername");
                //
                // set up controls on the view
                //
                View view = inflater.Inflate(Resource.Layout.dialog_group_users_member, container, false);
                mTextView = view.FindViewById<TextView>(Resource.Id.message);
                mTextView.Text = GetString(Resource.String.GroupCMembersTitle) + " " + group;
                mLeave = view.FindViewById<Button>(Resource.Id.btnLeave);
                mExit = view.FindViewById<Button>(Resource.Id.btnExit);
                mListView = view.FindViewById<ListView>(Resource.Id.list);
                mLeave.Click += mLeave_Click;
                mExit.Click += mExit_Click;
                //
                // create the list for the choice
                //
                // go get a list of memebers in this group
                //
                var theparms = new string[] { "GroupUserGet", group };
                thememberlist = _app.WS_string(theparms).ToString();
                // A reply such as "a*b" yields two rows. An empty reply yields a single empty
                // piece, which is skipped, so the list stays empty.
                var substrings = thememberlist.Split('*');
                mItems = new List<string>();
                foreach (string substr in substrings)
                {
                    if (substr != "")
                    {
                        mItems.Add(substr);
                    }

                }
                var listAdapter = new MyListViewAdapter(Activity, mItems);
                mListView.Adapter = listAdapter;
                mListView.ItemClick += (sender, e) =>
                {
                    var ss = mListView.GetItemAtPosition(e.Position);
                    MListView_ItemClick(ss.ToString());
                };

                return view;
            }
            catch (Exception ee)
            {
                return null;
            }
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // Title removal comes before the base call, which installs the content view.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        void MListView_ItemClick(string sItem) 
        {
        }
        //
        // one of the buttons went off
        //
        void mLeave_Click(object sender, EventArgs e)
        {
            try
            {
                // The device's own id is sent in place of a member name, followed by the group.
                var theparms = new string[] { "GroupUserLeave", _app.mDeviceId, group };

                if (_app.WS_bool(theparms))
                {
                    Android.Widget.Toast.MakeText(Activity, GetString(Resource.String.groupleft), ToastLength.Long).Show();
                } else
                {
                    Android.Widget.Toast.MakeText(Activity, GetString(Resource.String.leaveerror), ToastLength.Long).Show();
                }
                //
                // take action and close down
                //
                mOnGroupUsersMemberComplete(this, new MainActivity.OnGroupsSignalRArgs(group, _app.mDeviceId, "delete", "member"));
                // Dismiss follows on both paths, so the dialog closes whether leaving worked,
                // failed or threw.
                Dismiss();
            } catch
            {
                Android.Widget.Toast.MakeText(Activity, GetString(Resource.String.leaveerror), ToastLength.Long).Show();
                Dismiss();
            }
        }
        void mExit_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
