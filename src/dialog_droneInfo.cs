/*
 * Shows the details of one detected drone, built from the values in the fragment's Arguments
 * bundle. It reports the user's choice to the opener through mOnSelectionComplete. In the "pro"
 * version the text is laid out by detection type, and the dialog subscribes to the alert service's
 * mDetection event so that UpdateInfo can refresh the distance and signal bar of Wi-Fi detections
 * as new batches arrive. Other versions show a fixed info string with the bar hidden. Exit is the
 * one button that unsubscribes and dismisses.
 */
using System;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DroneAlert
{
    /// <summary>
    /// Carries the button choice as a string: "ignore", "mute" or "exit".
    /// </summary>
    public class OnSelectEventArgs : EventArgs
    {
        private string sSelection;
        public string Selection
        {
            get { return sSelection; }
            set { sSelection = value; }
        }
        public OnSelectEventArgs(string selection)
        {
            Selection = selection;
        }
    }

    /// <summary>
    /// The drone fields are filled from Arguments in OnCreateView and are read again by UpdateInfo
    /// on every detection batch.
    /// </summary>
    class dialog_droneInfo : DialogFragment
    {
        #region -----------Variables ---
        Button mIgnore;
        Button mMute;
        Button mExit;
        TextView droneinfo;
        TextView fragtext;  //prompt text shown to the user
        string detectiontype;
        /// <summary>
        /// Used only in UpdateInfo, where it must match the drone's BSSID together with make and
        /// model.
        /// </summary>
        string bssid;
        string ssid;
        string make;
        string model;
        /// <summary>
        /// Signal strength in dBm; the value 999 marks a detection with no measured signal, which
        /// shows the visual string instead of a distance.
        /// </summary>
        int isignal;
        string ssignal;
        string name;
        string phone;
        string sText;
        ProgressBar mSignalBar;
        private Handler mHandler = new Handler();
        private DroneWatcherApp _app;
        #endregion

        #region -----------Event Triggers ---
        /// <summary>
        /// This event is raised without a null check, so the opener must subscribe before any
        /// button can be clicked.
        /// </summary>
        public event EventHandler<OnSelectEventArgs> mOnSelectionComplete;
        #endregion

        #region ---------- Fragment Life Cycle---------
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            //dialog settings =========================

            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.dialog_droneInfo, container, false);
            _app = (DroneWatcherApp)Application.Context;
            // Every key is read unconditionally. detectiontype is lowercased in every pro branch,
            // so it must be present whenever the version is "pro".
            detectiontype = Arguments.GetString("detectiontype");
            bssid = Arguments.GetString("bssid");
            ssid = Arguments.GetString("ssid");
            make = Arguments.GetString("make");
            model = Arguments.GetString("model");
            isignal = Arguments.GetInt("signal");
            name = Arguments.GetString("name");
            phone = Arguments.GetString("phone");
            mSignalBar = view.FindViewById<ProgressBar>(Resource.Id.progressBarSignal);
            fragtext = view.FindViewById<TextView>(Resource.Id.sTextDroneFrag);
            // Only the "pro" version subscribes to live updates and builds the per-type text; any
            // other version falls through to the fixed distanceinfo string.
            if(_app.mAppVersion == "pro")
            {
                // App.DroneService throws when the service has never been bound, which sends the
                // exception out of OnCreateView.
                App.Current.DroneService.mDetection += UpdateInfo;

                // For example, a signal of 999 shows the visual string with the bar hidden, while
                // -60 goes through CalcDistance.
                if (isignal == 999)
                {
                    ssignal = GetString(Resource.String.visual);
                    mSignalBar.Visibility = ViewStates.Invisible;
                }
                else
                {
                    ssignal = CalcDistance(isignal);
                }
                // Branches compare the lowercased type. A type matching none of them leaves sText
                // unset, so the text view receives null.
                if (detectiontype.ToLower() == "wifi")
                {
                    sText = GetString(Resource.String.droneinfodevice) + make + "\n" + GetString(Resource.String.droneinfomodel) + model + "\n" + GetString(Resource.String.droneinfossid) + ssid + "\n" + GetString(Resource.String.droneinfodistance) + ssignal;
                    fragtext.Text = GetString(Resource.String.assetmessagedetection);
                }
                else if (detectiontype.ToLower() == "registered wifi")
                {
                    sText = "Registered Drone\n" + GetString(Resource.String.droneinfodevice) + make + "\n" + GetString(Resource.String.droneinfomodel) + model + "\n" + GetString(Resource.String.droneinfossid) + ssid + "\nContact Name: " + name + "\nContact #: " + phone + "\n" + GetString(Resource.String.droneinfodistance) + ssignal;
                    // A registered Wi-Fi entry whose make is "detection" replaces the text with
                    // the detection layout and the visual distance.
                    if (make.ToLower() == "detection")
                    {
                        sText = "Registered Drone\n" + GetString(Resource.String.droneinfodetection) + " " + ssid + "\n" + GetString(Resource.String.droneinfomodel) + model + "\nContact Name: " + name + "\nContact #: " + phone + "\n" + GetString(Resource.String.droneinfodistance) + GetString(Resource.String.visual);
                    }
                    fragtext.Text = GetString(Resource.String.assetmessagedetection);
                }
                else if (detectiontype.ToLower() == "visual")
                {
                    ssignal = GetString(Resource.String.visual);
                    sText = GetString(Resource.String.droneinfovisualssid) + ssid + "\n" + GetString(Resource.String.droneinfomodel) + GetString(Resource.String.visual) + "\n" + GetString(Resource.String.droneinfodistance) + GetString(Resource.String.visual);
                    mSignalBar.Visibility = ViewStates.Invisible;
                    fragtext.Text = GetString(Resource.String.dronevisualmessage);
                }
                else if (detectiontype.ToLower() == "detection")
                {
                    ssignal = GetString(Resource.String.visual);
                    // For example, the model "Registered M*N*P" yields name "N", phone "P" and the
                    // model "Registered M".
                    if (model.ToLower().Contains("registered"))
                    {
                        // Registered models carry extra fields after '*': v starts past each '*'
                        // in turn, so name is the field after the model and phone the one after
                        // that, up to the next '*' or the end; a model without two '*' throws here.
                        var v = model.Substring(model.IndexOf("*") + 1);
                        name = v.Substring(0, v.IndexOf("*"));
                        v = v.Substring(v.IndexOf("*") + 1);
                        phone = v.Split('*')[0];
                        model = model.Substring(0, model.IndexOf("*"));
                        sText = GetString(Resource.String.droneinfodetection) + " " + ssid + "\n" + GetString(Resource.String.droneinfomodel) + model + "\nContact Name: " + name + "\nContact #: " + phone + "\n" + GetString(Resource.String.droneinfodistance) + GetString(Resource.String.visual);
                        
                    }
                    else
                    {
                        sText = GetString(Resource.String.droneinfodetection) + " " + ssid + "\n" + GetString(Resource.String.droneinfomodel) + model + "\n" + GetString(Resource.String.droneinfodistance) + GetString(Resource.String.visual);
                    }
                    mSignalBar.Visibility = ViewStates.Invisible;
                    fragtext.Text = GetString(Resource.String.dronevisualmessage);
                }
                else if (detectiontype.ToLower() == "registered non wifi")
                {
                    ssignal = GetString(Resource.String.visual);
                    sText = "Registered Drone\n" + GetString(Resource.String.droneinfodevice) + make + "\n" + GetString(Resource.String.droneinfomodel) + model + "\nContact Name: " + name + "\nContact #: " + phone + "\n" + GetString(Resource.String.droneinfodistance) + GetString(Resource.String.visual);
                    mSignalBar.Visibility = ViewStates.Invisible;
                    fragtext.Text = GetString(Resource.String.dronevisualmessage);
                }
                else if (detectiontype.ToLower() == "rf_wifi")
                {
                    ssignal = GetString(Resource.String.visual);
                    sText = "RF Box wifi Detection\n" + GetString(Resource.String.droneinfodevice) + make + "\n" + GetString(Resource.String.droneinfomodel) + model + "\n" + GetString(Resource.String.droneinfossid) + ssid + "\nBox #: " + name + "\n" + GetString(Resource.String.droneinfodistance) + GetString(Resource.String.visual);
                    mSignalBar.Visibility = ViewStates.Invisible;
                    fragtext.Text = GetString(Resource.String.dronevisualmessage);
                }
                else if (detectiontype.ToLower() == "rf_lightbridge")
                {
                    ssignal = GetString(Resource.String.visual);
                    // Lightbridge detections show only the box number and the visual distance,
                    // with no device or model lines.
                    sText = "RF Box lightbridge Detection\nBox #: " + name + "\n" + GetString(Resource.String.droneinfodistance) + GetString(Resource.String.visual);
                    mSignalBar.Visibility = ViewStates.Invisible;
                    fragtext.Text = GetString(Resource.String.dronevisualmessage);
                }

            }
            else
            {
                // The non-pro text says nothing about distance values, and the bar is hidden.
                sText = GetString(Resource.String.distanceinfo);
                mSignalBar.Visibility = ViewStates.Invisible;
            }
            droneinfo = view.FindViewById<TextView>(Resource.Id.droneinfo);
            droneinfo.Text = sText;
            mIgnore = view.FindViewById<Button>(Resource.Id.mIgnoreDrone);
            mMute = view.FindViewById<Button>(Resource.Id.mMuteDrone); 
            mExit = view.FindViewById<Button>(Resource.Id.mExit);
            // The bar covers -125 to -25 dBm linearly: -80 gives 45, and anything from -25 upward
            // is capped at 100.
            mSignalBar.Max = 100;
            if(isignal >= -25)
            {
                mSignalBar.Progress = 100;
            }
            else
            {
                mSignalBar.Progress = isignal + 125;
            }

            //assign listeners
            mIgnore.Click += mIgnore_Click;
            mMute.Click += mMute_Click;
            mExit.Click += mExit_Click;

            return view;

        }

        /// <summary>
        /// Runs each time the service raises mDetection, possibly off the UI thread, so every
        /// change to a view is posted with RunOnUiThread. Only Wi-Fi style types are refreshed;
        /// visual, detection, registered non-wifi and both RF types keep their first text.
        /// </summary>
        public void UpdateInfo(object sender, Services.AlertService.OnDetectionArgs e)
        {
            if(!((detectiontype.ToLower() == "visual") || (detectiontype.ToLower() == "detection") || (detectiontype.ToLower() == "registered non wifi") || (detectiontype.ToLower() == "rf_wifi") || (detectiontype.ToLower() == "rf_lightbridge")))
            {
                bool isitthere = false;
                try
                {
                    foreach (var drone in e.Droneinfo)
                    {
                        string mName;
                        // Registered model names carry '*' fields after the model, so they are cut
                        // at the first '*' before being compared with model.
                        if (drone.ModelName.ToLower().Contains("registered"))
                        {
                            mName = drone.ModelName.Substring(0, drone.ModelName.IndexOf("*"));
                        }
                        else
                        {
                            mName = drone.ModelName;
                        }
                        // A drone matches only when make, trimmed model name and BSSID are all
                        // equal to the values this dialog was opened with.
                        if (drone.Make == make && mName == model && drone.BSSID == bssid)
                        {
                            // isignal is stored even when it is 999, so the UI block below also
                            // skips the bar for that reading.
                            isignal = drone.Signal;
                            // A 999 reading keeps the previous text and bar.
                            if (isignal != 999)
                            {
                                ssignal = CalcDistance(isignal);
                                if (detectiontype.ToLower() == "wifi")
                                {
                                    sText = GetString(Resource.String.droneinfodevice) + make + "\n" + GetString(Resource.String.droneinfomodel) + model + "\n" + GetString(Resource.String.droneinfossid) + ssid + "\n" + GetString(Resource.String.droneinfodistance) + ssignal;
                                }
                                else if (detectiontype.ToLower() == "registered wifi")
                                {
                                    sText = "Registered Drone\n" + GetString(Resource.String.droneinfodevice) + make + "\n" + GetString(Resource.String.droneinfomodel) + model + "\nContact Name: " + name + "\nContact #: " + phone + "\n" + GetString(Resource.String.droneinfodistance) + ssignal;
                                    if (make.ToLower() == "detection")
                                    {
                                        sText = "Registered Drone\n" + GetString(Resource.String.droneinfodetection) + " " + ssid + "\n" + GetString(Resource.String.droneinfomodel) + model + "\nContact Name: " + name + "\nContact #: " + phone + "\n" + GetString(Resource.String.droneinfodistance) + GetString(Resource.String.visual);
                                    }
                                }
                            }
                            // The lambda reads the sText and isignal fields when it runs on the UI
                            // thread, not when it is posted.
                            Activity.RunOnUiThread(() =>
                            {
                                droneinfo.Text = sText;
                                if (isignal >= -25 && isignal != 999)
                                {
                                    mSignalBar.Progress = 100;
                                }
                                else if (isignal != 999)
                                {
                                    mSignalBar.Progress = isignal + 125;
                                }
                            });
                            // The first match ends the search, so later entries with the same
                            // make, model and BSSID are ignored.
                            isitthere = true;
                            break;

                        }
                    }
                    // When the drone is missing from the latest detections the text is reset on the
                    // UI thread.
                    if (!isitthere)
                    {
                        sText = GetString(Resource.String.droneinfodevice) + GetString(Resource.String.visual) + "\n" + GetString(Resource.String.droneinfomodel) + GetString(Resource.String.visual) + "\n" + GetString(Resource.String.droneinfodistance) + GetString(Resource.String.visual);
                        Activity.RunOnUiThread(() => { droneinfo.Text = sText; mSignalBar.Progress = 0; });
                    }
                }
                catch(System.Exception ex)
                {
                    // After any failure the handler unsubscribes itself, so the dialog receives no
                    // further updates.
                    Android.Util.Log.Debug("dialog_droneInfo", "UpdateInfo error {0}", ex.Message);
                    App.Current.DroneService.mDetection -= UpdateInfo;
                }
            } 
        }
        /// <summary>
        /// RequestFeature must come before the base call, which sets the dialog's content view.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
        #endregion
        #region -----------Click events -----------

        /// <summary>
        /// Ignore and Mute only report the choice; the dialog stays open and stays subscribed.
        /// </summary>
        void mIgnore_Click(object sender, EventArgs e)
        {
            mOnSelectionComplete(this, new OnSelectEventArgs("ignore"));
        }

        void mMute_Click(object sender, EventArgs e)
        {
            mOnSelectionComplete(this, new OnSelectEventArgs("mute"));
        }

        void mExit_Click(object sender, EventArgs e)
        {
            // Unsubscribing first stops UpdateInfo from running against a dialog that is about to
            // be dismissed.
            App.Current.DroneService.mDetection -= UpdateInfo;
            mOnSelectionComplete(this, new OnSelectEventArgs("exit"));
            this.Dismiss();
        }
        /// <summary>
        /// Distance from the signal by the free-space path loss of a 2.4 GHz (2437 MHz) Wi-Fi
        /// signal, so a stronger signal reads nearer: -40 dBm is about 1 meter, -80 about 98.
        /// </summary>
        private string CalcDistance(int iSig)
        {
            // The reading is taken as an absolute value; for example, -60 gives (-40.19 + 60) / 20
            // ≈ 0.99, and 10^0.99 rounds to "9.8 meters".
            return System.Convert.ToString(Math.Round((decimal)Math.Pow(10, (27.55 - 20 * Math.Log10(2437) + Math.Abs(iSig)) / 20), 1)) + " meters";
        }
        #endregion
    }
}
