/*
 * Lists this device's detections for one chosen date. dialog_history opens it and passes the text
 * of a history row up to its first comma as the date. OnCreateView sends that date with the device
 * id to the web service, splits the star-separated reply into strings and binds them with
 * MyListViewAdapter. The dialog has no item handling; only Exit, which closes it.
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

namespace DroneAlert
{
    //
    // details of the detections by this device on a selected date
    //
    class dialog_history_plus : DialogFragment
    {
        //
        // declarations
        //
        Button mExit;
        List<string> mItems;
        /// <summary>
        /// Public, unlike the other controls. It is assigned only in OnCreateView, so it stays null
        /// until the view has been built.
        /// </summary>
        public ListView mListView;
        TextView mTextView;
        string date;
        string theDetectionList = "";
        //
        // global reference to app object
        //
        DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;
        //
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                //
                // get the date required
                //
                date = Arguments.GetString("date");
                // Only the first space-separated word of the date goes into the title, while the
                // full value is sent in the request. A null date throws here, and the catch
                // returns no view.
                var fromonly = date.Split(' ');
                //
                // set up controls on the view
                //
                View view = inflater.Inflate(Resource.Layout.dialog_history_plus, container, false);
                mTextView = view.FindViewById<TextView>(Resource.Id.message);
                mTextView.Text = GetString(Resource.String.detailsin) + " " + fromonly[0];
                mExit = view.FindViewById<Button>(Resource.Id.btnExit);
                mListView = view.FindViewById<ListView>(Resource.Id.list);
                mExit.Click += mExit_Click;
                //
                // create the list for the choice
                //
                // go get a list of detections on this date
                //
                var theparms = new string[] { "Get_History_plus", _app.mDeviceId, date };
                // Empty pieces from the split are dropped, so a trailing star or an empty reply
                // adds no blank row.
                theDetectionList = _app.WS_string(theparms).ToString();
                var substrings = theDetectionList.Split('*');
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
                return view;
            }
            catch (Exception ee)
            {
                // Failures are logged under the class name before null is returned as the view.
                Android.Util.Log.Debug("dialog_history_plus", "OnCreateView error {0}", ee.Message);
                return null;
            }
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
