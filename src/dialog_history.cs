using System;
using System.Collections;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace DroneAlert
{
    //
    // history of detections by this device, on this app
    //
    class dialog_history : DialogFragment
    {
        //
        // declarations
        //
        ArrayList history = new ArrayList();
        Button mExit;
        List<TableItem> mHistory;
        ListView mListView;
        string thelist = "";
        //
        // global reference to app object
        //
        DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                //
                // set up controls on the view
                //
                View view = inflater.Inflate(Resource.Layout.dialog_history, container, false);
                mExit = view.FindViewById<Button>(Resource.Id.btnExit);
                mListView = view.FindViewById<ListView>(Resource.Id.list);
                mExit.Click += mExit_Click;
                //
                // create the list for the choice
                //
                // go get the detection history of this device
                //
                var theparms = new string[] { "Get_History", _app.mDeviceId };
                // The literal reply "false" means there is no history, and the list stays empty.
                thelist = _app.WS_string(theparms).ToString();
                mHistory = new List<TableItem>();
                if (thelist != "false")
                {
                    var substrings = thelist.Split('*');
                    foreach (string substr in substrings)
                    {
                        if (substr != "")
                        {
                            // Each entry is expected to be comma-separated, with the date as its
                            // first field; see MListView_ItemClick.
                            mHistory.Add(new TableItem { Heading = substr, SubHeading = "nada", ImageResourceId=Resource.Drawable.dwlogo });
                        }

                    }
                }
                mListView.Adapter = new MyHistoryListAdapter(Activity, mHistory);
                //
                // launch next dialog to show the details of this entry
                //
                mListView.ItemClick += (sender, e) =>
                {
                    var ss = mHistory[e.Position].Heading;
                    MListView_ItemClick(ss);
                };

                return view;
            }
            catch (Exception ee)
            {
                Android.Util.Log.Debug("dialog_history", "OnCreateView error {0}", ee.Message);
                return null;
            }
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        /// <summary>
        /// Opens dialog_history_plus, which needs the "date" argument.
        /// </summary>
        void MListView_ItemClick(string sItem) 
        {
            //
            // split out the date field
            //
            var sDate = sItem.Split(',')[0];
            //
            // get the trans object to manage fragments
            //
            var trans = FragmentManager.BeginTransaction();
            //
            // define the new fragment to show the details of that date
            //
            var fragment = new dialog_history_plus();
            //
            // put the the date in a bundle to pass to the new fragment
            //
            var args = new Bundle();
            // A value such as "5/1/2020 10:00,x" passes "5/1/2020 10:00" along; the details dialog
            // shows only the part before the first space.
            args.PutString("date", sDate);
            //
            // place the args into the new fragment
            //
            fragment.Arguments = args;
            //
            // start the fragment on its way!!
            //
            fragment.Show(trans, sItem);
        }
        void mExit_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
