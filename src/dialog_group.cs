/*
 * Lists the groups linked to this device, fetched by a "GroupGet" web service call with the device
 * id. The reply is a '*'-separated list of "group,member,creator flag" records, split into three
 * lists that share the same positions. Tapping a row opens a creator or member dialog, and Create
 * or Join opens dialog_group_enter and checks the entry with a "Group_Check" call. Results are
 * forwarded to the opener through mOnGroupComplete, and after each action UpdateList rebuilds all
 * three lists from a fresh GroupGet.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Android.Util;
using System.Collections.Generic;
using System.Collections;

namespace DroneAlert
{
    /// <summary>
    /// Holds a group name, a user and a message as settable strings.
    /// </summary>
    public class OnGroupEventArgs : EventArgs
    {
        private string _Group;
        private string _User;
        private string _Message;
        public string Group
        {
            get { return _Group; }
            set { _Group = value; }
        }
        public string User
        {
            get { return _User; }
            set { _User = value; }
        }
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        public OnGroupEventArgs(string group, string user, string message)
        {
            Group = group;
            User = user;
            Message = message;
        }
    }

    class dialog_group : DialogFragment
    {
        Button mCreate;
        Button mJoin;
        Button mExit;
        /// <summary>
        /// mGroups, mMemberName and creator stay aligned by index, so row n of the list reads the
        /// same position in each.
        /// </summary>
        List<TableItem> mGroups;
        List<string> mMemberName;
        ListView mListView;
        /// <summary>
        /// Raw reply of the last GroupGet; "false" means there are no groups to show.
        /// </summary>
        string thegrouplist = "";
        ArrayList creator = new ArrayList();
        DroneWatcherApp _app = (DroneWatcherApp)Application.Context;

        #region -----------Event Triggers ---
        /// <summary>
        /// Raised with group, device id, an action or member string, and a message. Create and join
        /// pass "create" or "join" as the third value and the user as the fourth. The event is
        /// raised without a null check.
        /// </summary>
        public event EventHandler<MainActivity.OnGroupsSignalRArgs> mOnGroupComplete;
        #endregion
        #region -----------------Fragment life cycle methods -------
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Any failure while loading or parsing the list is logged, and the fragment then
            // returns no view.
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);

                var view = inflater.Inflate(Resource.Layout.dialog_group, container, false);

                mCreate = view.FindViewById<Button>(Resource.Id.mButtonGroupCreate);
                mJoin = view.FindViewById<Button>(Resource.Id.mButtonGroupJoin);
                mExit = view.FindViewById<Button>(Resource.Id.mExit);
                mListView = view.FindViewById<ListView>(Resource.Id.listViewClear);


                mCreate.Click += mCreate_Click;
                mJoin.Click += mJoin_Click;
                mExit.Click += mExit_Click;

                //get group list
                string[] myParams = new string[] { "GroupGet", _app.mDeviceId };
                var results = _app.WS_string(myParams);
                thegrouplist = results.ToString();
                mGroups = new List<TableItem>();
                mMemberName= new List<string>();
                if (thegrouplist != "false")
                {
                    // For example, "G1,U1,true*G2,U2,false*" gives two rows, with the empty piece
                    // after the last '*' skipped. A record with fewer than three fields throws and
                    // ends in the catch below.
                    var grplist = thegrouplist.Split('*');
                    foreach (var i in grplist)
                    {
                        if (i != "")
                        {
                            var j = i.Split(',');
                            mMemberName.Add(j[1]);
                            creator.Add(j[2]);
                            mGroups.Add(new TableItem() { Heading = j[0], SubHeading = "nada", ImageResourceId = Resource.Drawable.rowing_icon });
                        }
                    }
                }
                mListView.Adapter = new MyGroupListAdapter(Activity, mGroups);

                // e.Position indexes all three lists, which is why they must be filled in the same
                // order.
                mListView.ItemClick += (sender, e) =>
                {
                    string memberName = mMemberName[e.Position].ToString();

                    string isCreator = creator[e.Position].ToString();

                    string sItem = mGroups[e.Position].Heading;

                    MListView_ItemClick(sItem, memberName, isCreator);
                };

                

                return view;
            }
            catch (System.Exception ex)
            {
                Log.Debug("dialog_group", "OnCreateView error {0}", ex.Message);
                return null;
            }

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
        /// <summary>
        /// The creator flag is compared as the exact string "true". Creators get the dialog that
        /// reports a delete, and everyone else gets the one that reports a leave. Show only
        /// schedules the transaction, so subscribing right after it still comes before any click in
        /// the new dialog.
        /// </summary>
        void MListView_ItemClick(string sItem, string sMember, string creator)
        {
            if (creator == "true")
            {
                FragmentTransaction ft = FragmentManager.BeginTransaction();
                dialog_group_users_creator dialog = new dialog_group_users_creator();
                Bundle args = new Bundle();
                args.PutString("group", sItem);
                args.PutString("membername", sMember);
                dialog.Arguments = args;
                dialog.Show(ft, sItem);
                dialog.mOnGroupUsersCreatorComplete += DeleteGroup_mOnGroupComplete;
            }
            else
            {
                FragmentTransaction ft = FragmentManager.BeginTransaction();
                dialog_group_users_member dialog = new dialog_group_users_member();
                Bundle args = new Bundle();
                args.PutString("group", sItem);
                args.PutString("membername", sMember);
                dialog.Arguments = args;
                dialog.Show(ft, sItem);
                dialog.mOnGroupUsersMemberComplete += LeaveGroup_mOnGroupComplete;
            }
        }
        void mExit_Click(object sender, EventArgs e)
        {
            this.Dismiss();
        }
        void mCreate_Click(object sender, EventArgs e)
        {
            // dialog_group_enter reads mGroupTask on OK to decide whether to raise its create or
            // its join event, so it is set before the dialog is shown.
            _app.mGroupTask = GetString(Resource.String.groupcreate);
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            dialog_group_enter dialog = new dialog_group_enter();
            dialog.Show(ft, GetString(Resource.String.dronegroupmenuenter));
            // Only the create event is subscribed here, matching the task set above.
            dialog.mOnCreateComplete += CreateGroup_mOnCreateComplete; ;

        }
        void mJoin_Click(object sender, EventArgs e)
        {
            _app.mGroupTask = GetString(Resource.String.groupjoin);
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            dialog_group_enter dialog = new dialog_group_enter();
            dialog.Show(ft, GetString(Resource.String.dronegroupmenuenter));
            dialog.mOnJoinComplete += JoinGroup_mOnJoinComplete; ;

        }
        /// <summary>
        /// The member dialog's arguments are copied unchanged to the opener, and then the list is
        /// reloaded to drop the group that was left.
        /// </summary>
        void LeaveGroup_mOnGroupComplete(object sender, MainActivity.OnGroupsSignalRArgs e)
        {
            mOnGroupComplete(this, new MainActivity.OnGroupsSignalRArgs(e.Group, e.Deviceid, e.Member, e.Message));
            UpdateList();


        }
        void DeleteGroup_mOnGroupComplete(object sender, MainActivity.OnGroupsSignalRArgs e)
        {
            mOnGroupComplete(this, new MainActivity.OnGroupsSignalRArgs(e.Group, e.Deviceid, e.Member, e.Message));
            UpdateList();
        }
        /// <summary>
        /// Group_Check returns the server's reply text. "group exists", "error" and "false" show
        /// failure toasts, and any other reply counts as created and is forwarded. The list is
        /// reloaded in every case.
        /// </summary>
        void CreateGroup_mOnCreateComplete(object sender, OnGroupEnterEventArgs e)
        {
            try
            {
                var t = Group_Check("create", e.Group, e.User, e.Pwd);
                if (t == "group exists")
                {
                    Toast.MakeText(Activity, GetString(Resource.String.groupexists), ToastLength.Short).Show();
                }
                else if (t == "error" || t == "false")
                {
                    Toast.MakeText(Activity, GetString(Resource.String.grouperror), ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Activity, GetString(Resource.String.groupcreated), ToastLength.Short).Show();
                    mOnGroupComplete(this, new MainActivity.OnGroupsSignalRArgs(e.Group, _app.mDeviceId, "create",e.User));
                }
                UpdateList();
            }
            catch (System.Exception ex)
            {
                Log.Debug("dialog_group", "CreateGroup_mOnCreateComplete error {0}",ex.Message);
            }
        }

        void JoinGroup_mOnJoinComplete(object sender, OnGroupEnterEventArgs e)
        {
            try
            {
                // Only "joined group" is forwarded. Replies outside the known set are appended to
                // the join error toast so the server text is visible.
                var t = Group_Check("join", e.Group, e.User, e.Pwd);
                if (t == "group does not exist")
                {
                    Toast.MakeText(Activity, GetString(Resource.String.groupnotexists), ToastLength.Short).Show();
                }
                else if (t == "error")
                {
                    Toast.MakeText(Activity, GetString(Resource.String.grouperror), ToastLength.Short).Show();
                }
                else if (t == "user exists")
                {
                    Toast.MakeText(Activity, GetString(Resource.String.groupmisnomer), ToastLength.Short).Show();

                }
                else if (t == "joined group")
                {
                    Toast.MakeText(Activity, GetString(Resource.String.groupjoined), ToastLength.Short).Show();
                    mOnGroupComplete(this, new MainActivity.OnGroupsSignalRArgs(e.Group, _app.mDeviceId, "join", e.User));
                }
                else
                {
                    Toast.MakeText(Activity, GetString(Resource.String.groupjoinerror) + t, ToastLength.Short).Show();
                }
                UpdateList();
            }
            catch (System.Exception ex)
            {
                Log.Debug("dialog_group", " JoinGroup_mOnJoinComplete error {0}",ex.Message);
            }
        }

        /// <summary>
        /// Routes by message text. The create or join strings reopen the entry dialog with both
        /// events subscribed, while the leave and delete strings are both forwarded with the action
        /// "leave".
        /// </summary>
        void CreateGroup_mOnGroupComplete(object sender, MainActivity.OnGroupsSignalRArgs e)
        {
            try
            {
                // Storing the message as mGroupTask is what makes the reopened entry dialog choose
                // between create and join.
                _app.mGroupTask = e.Message;
                if (e.Message == GetString(Resource.String.groupcreate) || e.Message == GetString(Resource.String.groupjoin))
                {
                    FragmentTransaction ft = FragmentManager.BeginTransaction();
                    dialog_group_enter dialog = new dialog_group_enter();
                    dialog.Show(ft, GetString(Resource.String.dronegroupmenuenter));
                    dialog.mOnCreateComplete += CreateGroup_mOnCreateComplete;
                    dialog.mOnJoinComplete += JoinGroup_mOnJoinComplete;
                }
                else if (e.Message == GetString(Resource.String.groupmemberleave))
                {
                    mOnGroupComplete(this, new MainActivity.OnGroupsSignalRArgs(e.Group, _app.mDeviceId, "leave", e.Member));
                }
                else if (e.Message == GetString(Resource.String.groupdelete))
                {
                    mOnGroupComplete(this, new MainActivity.OnGroupsSignalRArgs(e.Group, _app.mDeviceId, "leave", e.Member));
                }
            }
            catch (System.Exception ex)
            {
                Log.Debug("dialog_group", "CreateGroup_mOnGroupComplete error {0}", ex.Message);
            }
        }

        #endregion 
        #region -----------Functions ---------------
        /// <summary>
        /// Sends the action, group, user, device id and password in that order and returns the
        /// reply as text; any exception is logged, written through WriteError, and returned as
        /// "error".
        /// </summary>
        public string Group_Check(string Action , string group , string user, string pwd)
        {
            try
            {
                Log.Debug("dialog_group", "Group_Check");
                string[] myParams = new string[] { "Group_Check", Action, group, user, _app.mDeviceId, pwd };
                var results = _app.WS_string(myParams);
                var s = results.ToString();
                return s;
            }
            catch (Exception e)
            {
                Log.Debug("dialog_group", "Group_Check",e.Message.ToString());
                _app.WriteError(e.Message.ToString(), "Group_Check");
                return "error";
            }
        }
        /// <summary>
        /// Rebuilds all three lists from a fresh GroupGet so positions stay aligned; as in
        /// OnCreateView, "false" leaves them empty.
        /// </summary>
        private void UpdateList()
        {
            try
            {
                string[] myParams = new string[] { "GroupGet", _app.mDeviceId };
                var results = _app.WS_string(myParams);
                thegrouplist = results.ToString();
                // A "false" reply becomes an empty array, so the list is cleared instead of
                // keeping stale rows.
                var grplist = thegrouplist == "false" ? new string[0] : thegrouplist.Split('*');
                mGroups = new List<TableItem>();
                mMemberName = new List<string>();
                // creator is cleared in place, while the other two lists are replaced, so all
                // three restart empty together.
                creator.Clear();
                foreach (var i in grplist)
                {
                    if (i != "")
                    {
                        var j = i.Split(',');
                        mMemberName.Add(j[1]);
                        creator.Add(j[2]);
                        mGroups.Add(new TableItem() { Heading = j[0], SubHeading = "nada", ImageResourceId = Resource.Drawable.rowing_icon });
                    }
                }
                var ss = new MyGroupListAdapter(Activity, mGroups);
                // A new adapter is set each time, so rows are redrawn from the rebuilt lists.
                mListView.Adapter = ss;
            }
            catch (System.Exception)
            {
            }
        }

        #endregion
    }
}
