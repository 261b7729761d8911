/*
 * Holds the app-wide state and shared services, and other code reaches it by casting
 * Application.Context to DroneWatcherApp. On startup it loads saved preferences, creates the
 * DroneWatcherService client and reads the package version. Lifecycle callbacks keep
 * CrossCurrentActivity pointed at the activity that most recently came forward. Web-service calls
 * go through WS_string, WS_int and WS_bool: each waits up to five seconds for connectivity,
 * dispatches on the operation name in param[0], and turns every failure into a neutral result.
 * Verification replies arrive by SMS: VerificationBroadCastReceiver registers
 * VerificationReceiver, which forwards each reply to the server, and VerifiedCheck then decides
 * whether to keep listening and notifies the user of the outcome.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Media;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.Support.V4.App;
using Plugin.CurrentActivity;
using AuditApp.Android;
using Android.Locations;
using Android.Support.V4.Content;


using Android.Graphics;
using Android.Support.Design.Widget;
using Java.IO;
using Plugin.InAppBilling;

using DroneAlert.com.dortenia.dw;
using System.Net.NetworkInformation;
using static Android.Telephony.TelephonyManager;

using System.Security.Cryptography;

namespace DroneAlert
{
    [Application]
    public partial class DroneWatcherApp : Application, Application.IActivityLifecycleCallbacks
    {
      

        public bool mService = false;


        public bool mMuteAll { get; set; }

        public bool mVibrate { get; set; }

        public int mISound { get; set; }
        
        public int mSelSound { get; set; }

        public string mSound { get; set; }

        public string mGroupTask { get; set; }

        public bool mMapReady { get; set; }

        public string mDeviceId { get; set; }

        public bool mStopAsking { get; set; }

        public double mLat { get; set; }

        public double mLon { get; set; }

        public double mAccuracy { get; set; }

        public string minstallerPackageName { get; set; }

        public bool mMinix { get; set; }

        public string phoneid { get; set; }

        public bool mFlight { get; set; }

        /// <summary>
        /// These lists start null, because nothing in this class ever assigns them.
        /// </summary>
        public List<string> mInFlight { get; set; }

        public List<string> mCheckedSSID { get; set; }
        public List<string> mCheckedMake { get; set; }
        public List<string> mCheckedModel { get; set; }
        public List<string> mCheckedName { get; set; }
        public List<string> mCheckedPhone { get; set; }

        public bool bPermission { get; set; }
        public bool mStopAskingOpt { get; set; }

        public bool bLocPermission { get; set; }

        public string mTextId { get; set; }
        public bool bCatchAll { get; set; }
        public string mAppVersion { get; set; }
       
        public int versionNumber { get; set; }
        
        public bool ServiceRunning { get; set; }

        /// <summary>
        /// Created in OnCreate, and the WS_* methods recreate it when it is null; WriteError and
        /// VerifiedCheck use it without that check.
        /// </summary>
        public DroneWatcherService _droneservice;

        /// <summary>
        /// The OS release string, captured when the instance is built and sent with every error
        /// report by WriteError.
        /// </summary>
        public string deviceversion = Android.OS.Build.VERSION.Release;
        public string versionName;
        public int currentAppVersion = 0;
              
        /// <summary>
        /// EncryptString uses the MD5 digest of this text as its TripleDES key, so changing it
        /// changes every encrypted value produced afterwards.
        /// </summary>
        public string hash = "<encryption-key>";
        string logTag = "DroneWatcherApp";
    

        /// <summary>
        /// The constructor the Xamarin runtime uses when it creates the managed object for the
        /// Java-side application instance.
        /// </summary>
        public DroneWatcherApp(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }



      // global lists
        public static List<string> ignoreList { get; set; } = new List<string>();
        /// <summary>
        /// These are static, so they outlive any one activity and are shared by every caller;
        /// RetrieveSet replaces ignoreList outright rather than adding to it.
        /// </summary>
        public static List<string> muteList { get; set; } = new List<string>();
        public static List<string> mTextNumbers { get; set; } = new List<string>();

        /// <summary>
        /// Built once by NotifyVerify and reused; later calls only update its title, text and
        /// intent.
        /// </summary>
        Notification.Builder notifybuilder;
        Notification notification;
        /// <summary>
        /// Set by both OnGoingNotification and NotifyVerify, whichever runs first.
        /// </summary>
        private NotificationManager notificationManager;
        /// <summary>
        /// Built by OnGoingNotification for callers to post; this class never posts it itself.
        /// </summary>
        public Notification ongoing;

        const int RequestLocationId = 0;
    
        /// <summary>
        /// Permissions the app asks for at runtime; OnGoingNotification checks only the
        /// fine-location one.
        /// </summary>
        public readonly string[] Permissions = {
            
            Android.Manifest.Permission.AccessFineLocation,
            Android.Manifest.Permission.ReadPhoneState
        };




        /// <summary>
        /// Runs once per process, before any activity starts, so the fields it sets are ready for
        /// the first screen.
        /// </summary>
        public override void OnCreate()
        {
            // Any failure is only logged, and every step after the failing one is skipped; the
            // WS_* methods can still recover _droneservice lazily, but versionName and
            // versionNumber stay unset.
            try
            {
                //Initialize plugin
                CrossCurrentActivity.Current.Init(this);

                // CrossCurrentActivity is initialised with this application before base.OnCreate,
                // so its Activity property exists by the time the lifecycle callbacks below assign
                // to it.
                base.OnCreate();

                //Set specifc values
                AndroidPlaystoreAudit.Instance.UsesUntilPrompt = 1; //how many times will allow user to use before showing the prompt min 1
                // TimeSpan(days, hours, minutes, seconds): seven days must pass before the rating
                // prompt appears.
                AndroidPlaystoreAudit.Instance.TimeUntilPrompt = new TimeSpan(7, 0, 0, 0); //how much time before showing the prompt
                AndroidPlaystoreAudit.Instance.RemindLaterButtonText = "Remind me Later";
                AndroidPlaystoreAudit.Instance.RemindLaterTimeToWait = new TimeSpan(7, 0, 0, 0);

                // Preferences are loaded first, so mute, vibrate and the ignore list are already
                // set when anything else runs.
                RetrieveSet();          
                 _droneservice = new DroneWatcherService();
                versionName= PackageManager.GetPackageInfo(PackageName, 0).VersionName;
                // VersionCode is the integer WriteError sends with every error report.
                versionNumber = PackageManager.GetPackageInfo(PackageName, 0).VersionCode;



            }
            catch (System.Exception ex)
            {
                Log.Debug(logTag, "DroneWatcherApp.cs onCreate error {0}",ex.Message);
            }
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            UnregisterActivityLifecycleCallbacks(this);

        }

        /// <summary>
        /// Created, started and resumed all point the plugin at this activity; paused, stopped and
        /// destroyed leave it unchanged, so it keeps the last activity that came forward.
        /// </summary>
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            CrossCurrentActivity.Current.Activity = activity;
         
        }

        public void OnActivityDestroyed(Activity activity)
        {
         
        }

        public void OnActivityPaused(Activity activity)
        {
         
        }

        public void OnActivityResumed(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
         
        }

        public void OnActivityStarted(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
          
        }

        public void OnActivityStopped(Activity activity)
        {
           
        }
                

        /// <summary>
        /// Reads the "DroneAlert" private preferences into the properties; any exception leaves
        /// whatever values had already been read.
        /// </summary>
        protected void RetrieveSet()
        {
            try
            {

                Log.Debug("DroneWatcherApp", "RetrieveSet");

                ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("DroneAlert", FileCreationMode.Private);


                // Mute and vibrate are stored as strings, not booleans, and are compared below.
                var checkmute = prefs.GetString("CheckMute", null);
                var checkvibrate = prefs.GetString("CheckVibrate", null);

                // Defaults to 0 when no sound index has been saved.
                mISound = prefs.GetInt("iSound", 0);

             

                mStopAsking = prefs.GetBoolean("ask", false);
                // Defaults to "free" when no version tier has been stored.
                mAppVersion = prefs.GetString("appVersion", "free");
                // Stays null until a device id has been saved; EncryptString of this value then
                // throws, which VerifiedCheck and VerificationReceiver depend on.
                mDeviceId = prefs.GetString("deviceID", null);

                var json_text = prefs.GetString("textNumbers", null);

                mStopAskingOpt = prefs.GetBoolean("askOpt", false);
                // The ignore list is saved as one '*'-separated string; for example "a*b**c" gives
                // [a, b, c], and a missing key gives an empty list.
                ignoreList = new List<string>(prefs.GetString("ignoreString", "").Split(new[] { '*' }, StringSplitOptions.RemoveEmptyEntries));


                // The comparison is case-sensitive, so only exactly "True" sets the flag; "true",
                // null or any other text gives false.
                if (checkmute == "True")
                {
                    mMuteAll = true;
                }
                else
                {
                    mMuteAll = false;
                }
                if (checkvibrate == "True")
                {
                    mVibrate = true;
                }
                else
                {
                    mVibrate = false;
                }
           

            }
            catch (System.Exception ex)
            {
                Log.Debug("DroneWatcherApp", "Retrieve error {0}", ex.Message);
            }

        }








        /// <summary>
        /// Derives a 16-byte key as the MD5 digest of hash, encrypts the UTF-8 text with TripleDES
        /// in ECB mode with PKCS7 padding, and returns Base64. ECB uses no IV, so the same text
        /// always gives the same string. For example, a 5-byte input pads to one 8-byte block,
        /// which is 12 Base64 characters; an 8-byte input gains a whole padding block, giving 16
        /// bytes and 24 characters.
        /// </summary>
        public string EncryptString(string text)
        {
            try
            {
                byte[] keyArray;
                // A null text throws here, and the exception is rethrown to the caller.
                byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(text);


                using (var md5 = new MD5CryptoServiceProvider())
                {
                    keyArray = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(hash));


                    var tripleDes = new TripleDESCryptoServiceProvider();
                    tripleDes.Key = keyArray;
                    tripleDes.Mode = CipherMode.ECB;
                    tripleDes.Padding = PaddingMode.PKCS7;


                    // The using disposes the provider created above once the single
                    // TransformFinalBlock call is done.
                    using (TripleDESCryptoServiceProvider tdes = tripleDes)
                    {
                        toEncryptArray = tdes.CreateEncryptor().TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                    }
                }

                return Convert.ToBase64String(toEncryptArray, 0, toEncryptArray.Length);

            }
            catch (System.Exception)
            {
                // no ciphertext: the failure goes to the caller, so nothing is sent
                throw;
            }
        }

        /// <summary>
        /// param[0] names the operation, and the remaining entries are its arguments by position.
        /// An unknown name, no connectivity, an array too short for the operation, or any exception
        /// all return "false", which callers cannot tell apart from a server reply of "false".
        /// </summary>
        public string WS_string(string[] param)
        {
            try
            {
                Android.Util.Log.Debug(logTag, "WS_string");

                var Settime = System.DateTime.Now;
                var rtime = System.DateTime.Now;

                Boolean InternetOn = CheckInternetConnection();

                // This loop polls without sleeping, so the calling thread stays busy for up to
                // five seconds while the device is offline; VerificationReceiver calls this method
                // straight from OnReceive.
                while (InternetOn == false && Settime.AddSeconds(5) > rtime)
                {
                    InternetOn = CheckInternetConnection();
                    rtime = System.DateTime.Now;
                }


                if (InternetOn == true)
                {

                    // This recreates the client if OnCreate failed before assigning it.
                    if (_droneservice == null)
                    {
                        _droneservice = new DroneWatcherService();

                    }
                    string iresults;
                    if (param[0] == "DroneListString") iresults = _droneservice.DroneListString(param[1], param[2]);
                    else if (param[0] == "NotListString") iresults = _droneservice.NotListString(param[1], param[2]);
                    else if (param[0] == "WriteHeartBeat") iresults = _droneservice.WriteHeartBeat_App_Decrypt_Return_Plus(
                        param[1], param[2], param[3], 
                        param[4].Replace("\"", ""), param[5].Replace("\"", ""), param[6].Replace("\"", ""), param[7].Replace("\"", ""));
                    else if (param[0] == "Get_History") iresults = _droneservice.Get_History(param[1]);
                    else if (param[0] == "Get_History_plus") iresults = _droneservice.Get_History_plus(param[1],param[2]);
                    else if (param[0] == "GroupGet") iresults = _droneservice.GroupGet(param[1]);
                    else if (param[0] == "Group_Check") iresults = _droneservice.Group_Check(param[1], param[2], param[3],param[4], param[5]);
                    else if (param[0] == "GroupUserGet") iresults = _droneservice.GroupUserGet(param[1]);
                    else if (param[0] == "RegisterDrone") iresults = _droneservice.RegisterDrone(param[1], param[2], param[3], param[4], param[5],Convert.ToBoolean(param[6]),param[7]);
                    else if (param[0] == "RegisterDroneCheck") iresults = _droneservice.RegisterDroneCheck(param[1]);
                    else if (param[0] == "RegisteredFlight") iresults = _droneservice.RegisteredFlight(param[1], param[2], param[3], param[4], param[5]);             
                    else if (param[0] == "Register_RemoveUnVerified") iresults = _droneservice.Register_RemoveUnVerified(param[1]);
                    else if (param[0] == "Register_Verification") iresults = _droneservice.Register_Verification(param[1], param[2], param[3]);
                    else if (param[0] == "RemoveDrone") iresults = _droneservice.RemoveDrone(param[1], param[2]);

                    else iresults = "false";

                    return iresults;
                }
                else
                {
                    return "false";
                }

            }
            catch (System.Exception)
            {
                return "false";
            }
        }

        /// <summary>
        /// Only GetVersionInt is recognised; any other name, no connectivity or an exception
        /// returns 0.
        /// </summary>
        public int WS_int(string[] param)
        {
            try
            {
                Android.Util.Log.Debug(logTag, "WS_int");

                var Settime = System.DateTime.Now;
                var rtime = System.DateTime.Now;

                Boolean InternetOn = CheckInternetConnection();

                while (InternetOn == false && Settime.AddSeconds(5) > rtime)
                {
                    InternetOn = CheckInternetConnection();
                    rtime = System.DateTime.Now;
                }


                if (InternetOn == true)
                {

                    if (_droneservice == null)
                    {
                        _droneservice = new DroneWatcherService();

                    }
                    int iresults;
                    if (param[0] == "GetVersionInt") iresults = _droneservice.GetVersionInt();

                    else iresults = 0;

                    return iresults;
                }
                else
                {
                    return 0;
                }

            }
            catch (System.Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// WriteAlert and CatchAll take nine arguments: quotes are stripped from 3 to 6 and from 9,
        /// while 1, 2, 7 and 8 pass through unchanged. Every failure path returns false.
        /// </summary>
        public bool WS_bool(string[] param)
        {
            try
            {
                Android.Util.Log.Debug(logTag, "WS_bool");

                var Settime = System.DateTime.Now;
                var rtime = System.DateTime.Now;

                Boolean InternetOn = CheckInternetConnection();

                while (InternetOn == false && Settime.AddSeconds(5) > rtime)
                {
                    InternetOn = CheckInternetConnection();
                    rtime = System.DateTime.Now;
                }


                if (InternetOn == true)
                {

                    if (_droneservice == null)
                    {
                        _droneservice = new DroneWatcherService();

                    }
                    bool iresults;
                    if (param[0] == "WriteAlert") iresults = _droneservice.WriteAlert(param[1], param[2], param[3].Replace("\"", ""), param[4].Replace("\"", ""), param[5].Replace("\"", ""), param[6].Replace("\"", ""), param[7], param[8], param[9].Replace("\"", ""));
                    else if (param[0] == "CatchAll") iresults = _droneservice.CatchAll(param[1],param[2], param[3].Replace("\"", ""), param[4].Replace("\"", ""), param[5].Replace("\"", ""), param[6].Replace("\"", ""), param[7], param[8], param[9].Replace("\"", ""));
                    else if (param[0] == "GroupDelete") iresults = _droneservice.GroupDelete(param[1]);
                    else if (param[0] == "GroupUserRemove") iresults = _droneservice.GroupUserRemove(param[1], param[2]);
                    else if (param[0] == "GroupUserLeave") iresults = _droneservice.GroupUserLeave(param[1], param[2]);

                    else iresults = false;

                    return iresults;
                }
                else
                {
                    return false;
                }

            }
            catch (System.Exception)
            {
                return false;
            }
        }





        /// <summary>
        /// Sends an error report after waiting up to five seconds for connectivity, then retries
        /// WriteApp_ErrorBool until it returns true or ten seconds have passed. The result only
        /// reports whether the device was online: it is true even when every attempt returned false
        /// or threw.
        /// </summary>
        public bool WriteError(string sError, string sProcedure)
        {
            try
            {

                Android.Util.Log.Debug(logTag, "WriteError");

                Boolean bLog = true;
                // Single quotes are removed from the message; a null sError throws here, and the
                // outer catch returns false.
                sError = sError.Replace("'", "");

                var StopWatch = System.DateTime.Now;
                var dTime = System.DateTime.Now;

                Boolean IsOnline = CheckInternetConnection();
                while (IsOnline == false && StopWatch.AddSeconds(5) > dTime)
                {
                    dTime = System.DateTime.Now;
                    IsOnline = CheckInternetConnection();
                }

                //flag normal run
                var StopWatch2 = System.DateTime.Now;


                dTime = System.DateTime.Now;
                Boolean bok = false;


                if (IsOnline == true)
                {
                    // An exception from any attempt ends the retries silently, but bLog stays
                    // true.
                    try
                    {
                        dTime = System.DateTime.Now;

                        // Attempts run back to back with no delay, and the ten-second limit is
                        // checked only after a call returns, so one slow call can run past it.
                        while (bok == false)
                        {
                            // note deviceid & phone are encrypted already when passed over thus we dont encrypt again
                            bok = _droneservice.WriteApp_ErrorBool(mDeviceId, sError, sProcedure, deviceversion, versionNumber);

                            dTime = System.DateTime.Now;
                            if (StopWatch2.AddSeconds(10) < dTime)
                            {
                                bok = true;
                            }



                        }




                    }
                    catch
                    {

                    }
                }
                else
                {

                    bLog = false;
                }

                return bLog;







            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Debug(logTag, "WriteError error {0}", ex.Message);

                GC.Collect();

                return false;
            }
        }




        /// <summary>
        /// Builds the persistent "running" notification into ongoing without posting it, and
        /// returns false only if building throws.
        /// </summary>
        public bool OnGoingNotification()
        {
            try
            { 

                

                // Runtime permissions exist only from API 23 (M), so earlier versions always count
                // as granted.
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M && ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) != Permission.Granted)
                {
                    bPermission = false;
                }
                else
                {
                    bPermission = true;
                }


                // Tapping the notification opens SplashActivity on top of its declared parent
                // stack.
                Intent resultIntent = new Intent(this, typeof(SplashActivity));
                // Create the TaskStackBuilder and add the intent, which inflates the back stack
                Android.Support.V4.App.TaskStackBuilder stackBuilder = Android.Support.V4.App.TaskStackBuilder.Create(this);
                stackBuilder.AddParentStack(Java.Lang.Class.FromType(typeof(SplashActivity)));
                stackBuilder.AddNextIntent(resultIntent);

                // Get the PendingIntent containing the entire back stack
                PendingIntent resultPendingIntent = stackBuilder.GetPendingIntent(0, (int)PendingIntentFlags.UpdateCurrent);





                notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);

                // Each rebuild removes every notification this app has posted, including
                // verification messages from NotifyVerify.
                notificationManager.CancelAll();



                var builder = new Notification.Builder(this)
                            .SetContentTitle("DroneWatcher is running")
                            .SetContentText((Resources.GetString(Resource.String.isrunning)))
                            .SetOngoing(true)
                            .SetAutoCancel(true)
                            .SetContentIntent(resultPendingIntent)
                            .SetSmallIcon(Resource.Drawable.dronewatchericon);

                // Without location permission, the text and icon are replaced to ask the user to
                // grant it.
                if (bPermission == false)
                {
                    builder.SetContentText("Please Set Permissions");
                    builder.SetSmallIcon(Resource.Drawable.triangle_exclamation);

                }

                //Required for sdk >= 26, Oreo
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
                {
                    // The channel id given to the builder must match the channel created just
                    // below; creating a channel again with the same id does not add a second one.
                    builder.SetChannelId("com.dronewatcher.dronewatcher.service");
                    var name = "service";
                    var importance = NotificationImportance.Low;
                    var notificationChannel = new NotificationChannel("com.dronewatcher.dronewatcher.service", name, importance);
                    notificationChannel.EnableVibration(true);
                    notificationChannel.LockscreenVisibility = NotificationVisibility.Public;
                    notificationManager.CreateNotificationChannel(notificationChannel);
                }

                // Build the notification:
                ongoing = builder.Build();

                return true;

            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Debug(logTag, "OnGoingNotification error {0}", ex.Message);
                return false;
            }

        }




        /// <summary>
        /// Non-null exactly while the receiver is registered, which prevents registering it twice
        /// or unregistering it when it is not registered.
        /// </summary>
        VerificationReceiver verificationReceiver;

        /// <summary>
        /// "start" listens for the owner's reply to the verification text (once), "stop" ends it.
        /// </summary>
        public void VerificationBroadCastReceiver(string action)
        {
            try
            {
                // Any other action, "start" while already listening, or "stop" while not
                // listening, does nothing.
                if (action == "start" && verificationReceiver == null)
                {
                    verificationReceiver = new VerificationReceiver();
                    // Listens for the system broadcast of every incoming SMS, not only replies to
                    // the verification text.
                    RegisterReceiver(verificationReceiver, new IntentFilter(Android.Provider.Telephony.Sms.Intents.SmsReceivedAction));
                }
                else if (action == "stop" && verificationReceiver != null)
                {
                    UnregisterReceiver(verificationReceiver);
                    verificationReceiver = null;
                }
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Debug(logTag, "VerificationBroadCastReceiver error {0}", ex.Message);
               
            }

        }

        /// <summary>
        /// Hands each reply to the server's Register_Verification; when the server knew the
        /// number, VerifiedCheck tells the user whether the drone was verified or denied.
        /// </summary>
        class VerificationReceiver : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent)
            {
                // The cast is valid because the [Application] attribute makes this class the
                // process's application object.
                DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;
                foreach (var sms in Android.Provider.Telephony.Sms.Intents.GetMessagesFromIntent(intent))
                {
                    // The reply is normalised, so " YES " becomes "yes"; only exactly "yes" counts
                    // as verified, and any other text the server accepts is reported as denied.
                    string answer = sms.MessageBody.Trim().ToLower();
                    // The sender's number and the device id both go out encrypted with
                    // EncryptString. If EncryptString throws on a null mDeviceId, OnReceive throws
                    // and none of the messages is handled.
                    string result = _app.WS_string(new string[] { "Register_Verification", _app.EncryptString(sms.OriginatingAddress), _app.EncryptString(_app.mDeviceId), answer });
                    // Any other result, including "false" from a failed call, drops the reply
                    // without telling the user.
                    if (result == "success")
                    {
                        _app.VerifiedCheck(answer == "yes" ? "verified" : "denied");
                    }
                }
            }
        }

        /// <summary>
        /// Creates the high-importance "alert" channel and the builder on the first call and reuses
        /// them afterwards. The notificationId argument is replaced by 1, so each new verification
        /// message replaces the previous one.
        /// </summary>
        public bool NotifyVerify(string title, string message, int notificationId)
        {
            try
            { 


                Android.Util.Log.Debug(logTag,"NotifyMessage");

                var intent = new Intent(PackageManager.GetLaunchIntentForPackage(PackageName));
                // Tapping opens the app's launch activity; OneShot makes the intent usable only
                // once.
                var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);

                if (notifybuilder == null)
                {
                    notifybuilder = new Notification.Builder(this)
                             .SetContentTitle(title)
                             .SetContentText(message)
                             .SetContentIntent(pendingIntent)
                             .SetSmallIcon(Resource.Drawable.dronewatchericon);

                    //Required for sdk >= 26, Oreo
                    if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
                    {
                        notifybuilder.SetChannelId("com.dronewatcher.dronewatcher");
                        var name = "alert";
                        var importance = NotificationImportance.High;
                        var notificationChannel = new NotificationChannel("com.dronewatcher.dronewatcher", name, importance);
                        notificationChannel.EnableVibration(true);
                        notificationChannel.LockscreenVisibility = NotificationVisibility.Public;
                        notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
                        notificationManager.CreateNotificationChannel(notificationChannel);
                    }

                    notification = notifybuilder.Build();
                    notificationId = 1;
                    notificationManager.Notify(notificationId, notification);
                }
                else
                {
                    notifybuilder.SetContentTitle(title)
                             .SetContentText(message)
                             .SetContentIntent(pendingIntent)
                             .SetSmallIcon(Resource.Drawable.dronewatchericon);
                    notification = notifybuilder.Build();
                    notificationId = 1;
                    notificationManager.Notify(notificationId, notification);
                }
   

            return true;


            }
            catch (System.Exception ex)
            {


                Android.Util.Log.Debug(logTag, "NotifyVerify {0}",ex.Message);
                // Failures are also reported to the server through WriteError, which can block for
                // up to about fifteen seconds.
                WriteError(ex.Message, "NotifyVerify");

                return false;
              

            }
        }




        /// <summary>
        /// async void, so callers cannot await it, and every exception is caught and logged here.
        /// The connectivity wait and Register_Verified_Check run on a pool thread; the receiver
        /// update and notification then run after the await.
        /// </summary>
        public async void VerifiedCheck(string check)
        {
            try
            {

                // This stays "unverified" when offline, so the receiver keeps listening.
                string VerifiedCheck = "unverified";


                await Task.Factory.StartNew(() =>
                {

                    var Settime = System.DateTime.Now;
                    var rtime = System.DateTime.Now;

                    Boolean InternetOn = CheckInternetConnection();

                    while (InternetOn == false && Settime.AddSeconds(5) > rtime)
                    {
                        InternetOn = CheckInternetConnection();
                        rtime = System.DateTime.Now;
                    }

                    if (InternetOn == true)
                    {
                        // A null mDeviceId makes EncryptString throw inside the task; the await
                        // rethrows it, so the receiver state is left unchanged and no notification
                        // is shown.
                        VerifiedCheck = _droneservice.Register_Verified_Check(EncryptString(mDeviceId));
                    }

                    return;

                });


                // Only the exact reply "all verified" stops listening; any other value starts the
                // receiver or keeps it running.
                if (VerifiedCheck == "all verified")
                {
                    VerificationBroadCastReceiver("stop");
                }
                else
                {
                    VerificationBroadCastReceiver("start");                
                }

                // Values other than "denied" and "verified", such as an empty string, only refresh
                // the receiver state.
                if (check == "denied")
                {
                    NotifyVerify("DroneWatcher", "registered drone denied "
                        + System.DateTime.Now.ToString(), 1);
                }

                if (check == "verified")
                {
                    NotifyVerify("DroneWatcher", "registered drone verified " +
                        System.DateTime.Now.ToString(), 1);
                }

            }
            catch (System.Exception ex)
            {


                Android.Util.Log.Debug(logTag, "VerifiedCheck error {0}", ex.Message);
            }

        }



       

    }
   


   

   


}
