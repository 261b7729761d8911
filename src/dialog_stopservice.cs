/*
 * Asks the user whether to stop the service and hands back the answer through mOnStopComplete:
 * true from Stop and false from Exit. The dialog closes after either button.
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
    // user's answer to the stop service question
    //
    public class OnStopEventArgs : EventArgs
    {
        bool bStop;

        /// <summary>
        /// True tells the handler to stop the service, and false tells it to leave the service
        /// running.
        /// </summary>
        public bool Stop
        {
            get
            {
                return bStop;
            }
            set
            {
                bStop = value;
            }
        }
        public OnStopEventArgs(bool stop)
        {
            Stop = stop;
        }
    }
    class dialog_stopservice : DialogFragment
    {
        //
        // declarations
        //
        Button mStop;
        Button mExit;

        //
        // delegate to return user input to MainActivity
        //
        public event EventHandler<OnStopEventArgs> mOnStopComplete;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            //
            // set up controls on the view
            //
            View view = inflater.Inflate(Resource.Layout.dialog_stopservice, container, false);
            // Each button's handler raises the stop event once and then dismisses the dialog.
            mStop = view.FindViewById<Button>(Resource.Id.btnStopService);
            mExit = view.FindViewById<Button>(Resource.Id.btnExit);
            mStop.Click += mStop_Click;
            mExit.Click += mExit_Click;
            return view;
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // Window features must be set before the base call installs the content, so the title
            // request comes first.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        //
        // Exit - tell the caller not to stop
        //
        void mExit_Click(object sender, EventArgs e)
        {
            // Raised before Dismiss. If nothing has subscribed, invoking the event throws before
            // Dismiss is reached.
            mOnStopComplete(this, new OnStopEventArgs(false));
            Dismiss();
        }
        //
        // close dialog and return to calling fragment
        //
        void mStop_Click(object sender, EventArgs e)
        {
            // Mirrors Exit but passes true, so a subscriber is needed here as well.
            mOnStopComplete(this, new OnStopEventArgs(true));
            Dismiss();
        }
    }
}
