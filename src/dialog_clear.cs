/*
 * Lets the user take entries back out of the shared ignore list. DroneWatcherApp.ignoreList is
 * shown as a multiple-choice list. Clear removes the checked entries, rebinds the list and writes
 * what is left to shared preferences, while Exit only dismisses the dialog.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace DroneAlert
{
    class dialog_clear : DialogFragment
    {

        Button mClear;
        Button mExit;
        List<TableItem> mClearList;
        DroneWatcherApp _app = (DroneWatcherApp)Application.Context;
        ListView mListView;
        ArrayAdapter<string> adapter;

        #region -----------------Fragment life cycle methods -------
        /// <summary>
        /// The views are looked up here, but the list stays empty until OnActivityCreated attaches
        /// its adapter.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.dialog_clear, container, false);

            mClear = view.FindViewById<Button>(Resource.Id.mClear);
            mExit = view.FindViewById<Button>(Resource.Id.mExit);
            mListView = view.FindViewById<ListView>(Resource.Id.listViewClear);
            mListView.SetBackgroundColor(Color.Gray);

            mClear.Click += mClear_Click;
            mExit.Click += mExit_Click;

            return view;

        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // RequestFeature has to run before the base call, which gives the dialog its content
            // view; requesting a window feature after that point throws.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;

            //dynamically define the clear ignore list
            adapter = new ArrayAdapter<string>(
                base.Activity, Android.Resource.Layout.SimpleListItemMultipleChoice, DroneWatcherApp.ignoreList);
            mListView.Adapter = adapter;
            mListView.ChoiceMode = ChoiceMode.Multiple;
        }
        #endregion

        #region ----------- Click events -----------
        void mExit_Click(object sender, EventArgs e)
        {
            this.Dismiss();
        }

        void mClear_Click(object sender, EventArgs e)
        {
            //unhide (remove from the ignore list) anything that is checked in this dialog
            SparseBooleanArray checkedItems = mListView.CheckedItemPositions;
            // Checked positions come back in ascending order. Walking them from the end removes
            // the higher indexes first, so each RemoveAt leaves the lower positions still pointing
            // at the same entries; with rows 1 and 3 checked, 3 is removed and then 1.
            for (int i = checkedItems.Size() - 1; i >= 0; i--)
            {
                if (checkedItems.ValueAt(i))
                {
                    DroneWatcherApp.ignoreList.RemoveAt(checkedItems.KeyAt(i));
                }
            }
                // A fresh adapter redraws the shortened list and drops the old check marks, whose
                // positions no longer match the entries.
                ArrayAdapter<string> adapter = new ArrayAdapter<string>(
                    base.Activity, Android.Resource.Layout.SimpleListItemMultipleChoice, DroneWatcherApp.ignoreList);
            mListView.Adapter = adapter;
            mListView.ChoiceMode = ChoiceMode.Multiple;

            //updated saved ignore list that is not unhidden
            string ss = "";
            foreach(string s in DroneWatcherApp.ignoreList)
            {
                ss = ss + s + "*";
            }
            var prefs = Application.Context.GetSharedPreferences("DroneAlert", FileCreationMode.Private);
            var prefEditor = prefs.Edit();
            prefEditor.PutString("ignoreString", ss);
            // Commit writes the preference synchronously, before the click handler returns.
            prefEditor.Commit();
        }
        #endregion
    }
}
