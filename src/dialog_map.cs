/*
 * Shows a web map of this device's detections inside a dialog. OnCreateView wires the exit image
 * button first. It then loads, into a JavaScript-enabled WebView, a map page whose query carries
 * the app's device id.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Util;

namespace DroneAlert
{
    //
    // web map of the detections by this device
    //
    class dialog_map : DialogFragment
    {
        //
        // declarations
        //
        ImageButton mExit;
        /// <summary>
        /// Tag for the debug log entry written when the web view cannot be set up.
        /// </summary>
        string logTag = "dialog_map";
        //
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            //
            // set up controls on the view
            //
            View view = inflater.Inflate(Resource.Layout.dialog_map, container, false);
            mExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            mExit.Click += mExit_Click;
            //
            // now get the web control to get a map of the detections of this device-key
            //
            try
            {
                // Errors here are only logged, so the view, with its working exit button, is still
                // returned.
                DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;
                string theurl = "https://maps.example/DroneWatcherByPhoneIDgroup/indexwsens.html?xphoneid=" + _app.mDeviceId;
                WebView mWebView = view.FindViewById<WebView>(Resource.Id.webview);
                mWebView.Settings.JavaScriptEnabled = true;
                // A plain WebViewClient keeps link navigation inside this WebView instead of
                // handing it to a browser app.
                mWebView.SetWebViewClient(new WebViewClient());
                mWebView.LoadUrl(theurl);
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "OnCreateView error {0}", ex.Message);
            }
            return view;
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // The window feature is requested before the base call sets the content, and here the
            // animation is also set before that call.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
            base.OnActivityCreated(savedInstanceState);
        }
        void mExit_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
