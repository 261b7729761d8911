/*
 * Shows the members of a group to its creator and offers deleting the whole group. The member list
 * comes from the app's web-service call as one star-separated string. OnCreateView reads the group
 * from the fragment arguments, fills the list and wires the buttons, and OnActivityCreated then
 * removes the title and sets the window animation. Tapping a member opens
 * dialog_group_users_creator_manage with that member and the group. Delete asks the service to
 * remove the group, toasts the outcome, raises mOnGroupUsersCreatorComplete and closes.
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
    //
    // options when user is the group creator owner
    //
    class dialog_group_users_creator : DialogFragment
    {
        //
        // declarations
        //
        Button mDelete;
        Button mExit;
        /// <summary>
        /// Raised after each delete attempt that gets past the service call, whatever its outcome.
        /// A handler must be attached before Delete is tapped, because invoking an event with no
        /// handlers throws; that lands in the catch, which shows the delete-error toast.
        /// </summary>
        public event EventHandler<MainActivity.OnGroupsSignalRArgs> mOnGroupUsersCreatorComplete;
        /// <summary>
        /// Row source for the adapter. A tapped row's position indexes straight into this list, so
        /// the list and the adapter must keep the same order.
        /// </summary>
        List<TableItem> mItems;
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
            // Any exception while building the view makes this method return null, so the dialog
            // shows no content.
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
                View view = inflater.Inflate(Resource.Layout.dialog_group_users_creator, container, false);
                mTextView = view.FindViewById<TextView>(Resource.Id.message);
                mTextView.Text = GetString(Resource.String.GroupCMembersTitle) + " " + group;
                mDelete = view.FindViewById<Button>(Resource.Id.clear);
                mDelete.Text = GetString(Resource.String.deletegroup);
                mExit = view.FindViewById<Button>(Resource.Id.btnExit);
                mListView = view.FindViewById<ListView>(Resource.Id.list);
                mDelete.Click += mDelete_Click;
                mExit.Click += mExit_Click;
                //
                // create the list for the choice
                //
                //
                // go get a list of memebers in this group
                //
                var theparms = new string[] { "GroupUserGet", group };
                // The array holds the request name and the group. The reply is split on '*': for
                // example "a*b*" gives "a", "b" and an empty piece, and the empty piece is
                // skipped, leaving two rows.
                thememberlist = _app.WS_string(theparms).ToString();
                var substrings = thememberlist.Split('*');
                mItems = new List<TableItem>();
                foreach (string substr in substrings)
                {
                    if (substr != "")
                    {
                        mItems.Add(new TableItem { Heading = substr, SubHeading = "nada", ImageResourceId = Resource.Drawable.dwlogo });
                    }
                }
                mListView.Adapter = new MyMemberListAdapter(Activity, mItems);
                mListView.ItemClick += (sender, e) =>
                {
                    string ss = mItems[e.Position].Heading;
                    MListView_ItemClick(ss, group);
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
            // The no-title feature is requested before the base call, because the base call sets
            // the dialog's content and window features must be requested before that.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        void MListView_ItemClick(string sMember, string sGroup) 
        {
            //
            // go to the second dialog where a response is required
            //
            var trans = FragmentManager.BeginTransaction();
            var fragment = new dialog_group_users_creator_manage();
            var args = new Bundle();
            args.PutString("member", sMember);
            args.PutString("group", sGroup);
            fragment.Arguments = args;
            // Shows the manage dialog on top of this one. This dialog is not dismissed, so it
            // stays open underneath.
            fragment.Show(trans, "not sure what this is for");
        }
        //
        // one of the buttons went off
        //
        void mDelete_Click(object sender, EventArgs e)
        {
            try
            {
                var theparms = new string[] { "GroupDelete", group };
                // A true reply shows the deleted toast and anything else shows the error toast.
                // The completion event fires in both cases.
                if (_app.WS_bool(theparms))
                {
                    Android.Widget.Toast.MakeText(Activity, GetString(Resource.String.groupdeleted), ToastLength.Long).Show();
                }
                else
                {
                    Android.Widget.Toast.MakeText(Activity, GetString(Resource.String.deleteerror), ToastLength.Long).Show();
                }
                //
                // take action and close down
                //
                mOnGroupUsersCreatorComplete(this, new MainActivity.OnGroupsSignalRArgs(group, _app.mDeviceId, "delete", "member"));
                // Dismiss runs on both the normal path and the exception path, so the dialog
                // closes after every Delete tap.
                Dismiss();
            }
            catch
            {
                Android.Widget.Toast.MakeText(Activity, GetString(Resource.String.deleteerror), ToastLength.Long).Show();
                Dismiss();
            }
        }
        void mExit_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
