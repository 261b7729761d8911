using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Media;

using Android.Util;

namespace DroneAlert
{
    //
    // manage what happens after the user selects a sound
    //
    public class OnSelectSoundEventArgs : EventArgs
    {
        int iSound;

        public int Sound
        {
            get
            {
                return iSound;
            }
            set
            {
                iSound = value;
            }
        }
        public OnSelectSoundEventArgs(int sound)
        { 
            Sound = sound;
        }
    }
    //
	// let the user select the sound played when a drone is detected
	//
    class dialog_sound : DialogFragment
    {
        //
        // declarations
        //
        List<string> mItems;
        ListView mListView;
        Button mExit;
        //
        // delegate to return user input to MainActivity
        //
        public event EventHandler<OnSelectSoundEventArgs> mOnSoundSelectComplete;
        //
        // global reference to app object
        //
        DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;

        /// <summary>
        /// Stays 99 until the user taps an item, so closing without a choice reports 99 instead of
        /// the current sound.
        /// </summary>
        int idiag_sound = 99;
        
        //
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            //
            // set the list pointer to the current value of sound
            int selected = _app.mISound;
            //
            // set up controls on the view
            //
            View view = inflater.Inflate(Resource.Layout.dialog_sound_select, container, false);
            mListView = view.FindViewById<ListView>(Resource.Id.list);
            mExit = view.FindViewById<Button>(Resource.Id.btnExit);
            mExit.Click += mExit_Click;
            //
            // create the list for the choice
            //
            mItems = new List<string>();
            mItems.Add("Alarm");
            mItems.Add("Dive");
            mItems.Add("Fire");
            mItems.Add("Horn");
            mItems.Add("Warning");
            mItems.Add("Wasp");
            // The order of the list must match the case numbers in MListView_ItemClick and the
            // index stored in _app.mISound.
            mListView.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItemSingleChoice, mItems);
            mListView.ChoiceMode = ChoiceMode.Single;
            // The current sound is shown checked, and _app.mISound is treated as a list index from
            // 0 to 5.
            mListView.SetItemChecked(selected, true);
            mListView.ItemClick += MListView_ItemClick;
            return view;
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        //
        // respond to the list box click event
        // play the sound that goes with the item clicked
        //
        void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e) 
        {
            Log.Debug("sound dialog", "Select spinner " + e.Position);
            MediaPlayer mp;
            switch (e.Position)
            {
                case 0:
                    // A new MediaPlayer is created on every tap and released when its sound
                    // ends, so sounds tapped quickly can overlap.
                    mp = MediaPlayer.Create(Activity, Resource.Raw.alarm);
                    break;
                case 1:
                    mp = MediaPlayer.Create(Activity, Resource.Raw.dive1);
                    break;
                case 2:
                    mp = MediaPlayer.Create(Activity, Resource.Raw.fire1);
                    break;
                case 3:
                    mp = MediaPlayer.Create(Activity, Resource.Raw.horn1);
                    break;
                case 4:
                    mp = MediaPlayer.Create(Activity, Resource.Raw.warning1);
                    break;
                case 5:
                    mp = MediaPlayer.Create(Activity, Resource.Raw.wasp2);
                    break;
                default:
                    mp = MediaPlayer.Create(Activity, Resource.Raw.wasp2);
                    break;
            };
            //
            // now store this for sound selection at the app level
            //
            idiag_sound = e.Position;
            //
            // the newstart the newly selected sound playing; the player is released when it ends
            //
            mp.Completion += (s, a) => mp.Release();
            mp.Start();
        }
        //
        // Go to main activity and tell it what was the choice
        //
        void mExit_Click(object sender, EventArgs e)
        {
            // The caller must be subscribed, otherwise the null event throws.
            mOnSoundSelectComplete(this, new OnSelectSoundEventArgs(idiag_sound));
            Dismiss();
        }
    }
}
