/*
 * Asks the user whether to start the service and reports the answer through mOnStartComplete: true
 * for Start and false for Exit. The dialog closes after either button.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace DroneAlert
{
    //
    // user's answer to the start service question
    //
    public class OnStartEventArgs : EventArgs
    {
        bool bStart;

        /// <summary>
        /// Read by the handler to learn the choice: true means start and false means do not.
        /// </summary>
        public bool Start
        {
            get
            {
                return bStart;
            }
            set
            {
                bStart = value;
            }
        }
        public OnStartEventArgs(bool start)
        {
            Start = start;
        }
    }
    class dialog_startservice : DialogFragment
    {
        //
        // declarations
        //
        Button mStart;
        Button mExit;

        //
        // delegate to return user input to MainActivity
        //
        public event EventHandler<OnStartEventArgs> mOnStartComplete;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            //
            // set up controls on the view
            //
            View view = inflater.Inflate(Resource.Layout.dialog_startservice, container, false);
            // Both buttons come from the dialog_startservice layout, and each click handler raises
            // the event exactly once.
            mStart = view.FindViewById<Button>(Resource.Id.btnStartService);
            mExit = view.FindViewById<Button>(Resource.Id.btnExit);
            mStart.Click += mStart_Click;
            mExit.Click += mExit_Click;
            return view;
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // No title is requested ahead of the base call, which puts the content into the dialog
            // window.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        //
        // Exit - tell the caller not to start
        //
        void mExit_Click(object sender, EventArgs e)
        {
            // The event is raised before Dismiss, so the handler sees the answer while the dialog
            // is still showing. With no handler attached, the invocation throws before Dismiss is
            // reached.
            mOnStartComplete(this, new OnStartEventArgs(false));
            Dismiss();
        }
        //
        // close dialog and return to calling fragment
        //
        void mStart_Click(object sender, EventArgs e)
        {
            // Same order as Exit, with true as the answer.
            mOnStartComplete(this, new OnStartEventArgs(true));
            Dismiss();
        }
    }
}
