/*
 * Main screen of the drone alert app: it shows detections from a background service in a list, and
 * handles the menus, dialogs, in-app purchase and runtime permissions around that list. OnResume
 * starts the service and, once the service reports it is connected, subscribes to its detection,
 * service-state and location events; OnDestroy saves settings, detaches those handlers and
 * unbinds. Detections arrive in HandleWIFIChanged, which rebuilds the static _dronelist on the UI
 * thread and refreshes the adapter and the status text. When there is nothing real to show, the
 * list holds a single placeholder row, and its DisplayName tells the tap handler what state the
 * screen is in. Pro or free mode, read from billing, decides the ads, the send button and which
 * menu dialogs open.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using System.Text.RegularExpressions;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Content.PM;
using Android.Net.Wifi;
using Android.Util;
using Android.Net;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.Support.Design.Widget;
using Android.Gms.Ads;

using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Plugin.CurrentActivity;
using DroneAlert.Services;

namespace DroneAlert
{
    /// <summary>
    /// ConfigurationChanges includes Orientation, so turning the device does not recreate the
    /// activity through OnDestroy and OnCreate. The subscribed handlers, the placeholder row and
    /// the adapter therefore survive a rotation as they are.
    /// </summary>
    [Activity(Label = "DroneWatcher", Icon = "@drawable/Icon", Theme = "@style/ActionTheme", ConfigurationChanges = ConfigChanges.Orientation)]
    public class MainActivity : Activity
    {
        /// <summary>
        /// Starts with an empty delegate, so raising it never meets null. OnCreate adds the handler
        /// that forwards each group request to the drone service.
        /// </summary>
        public event EventHandler<OnGroupsSignalRArgs> mGroupSignalRComplete = delegate { };
        /// <summary>
        /// Static, so the rows outlive any one activity instance. It is created lazily in OnResume,
        /// HandleWIFIChanged and StartService_mOnStartComplete, and every path that empties it adds
        /// a placeholder row straight after.
        /// </summary>
        public static List<MainDroneEntry> _dronelist;

        /// <summary>
        /// Tag for every Android log line written by this activity.
        /// </summary>
        private readonly string logTag = "MainActivity";

        /// <summary>
        /// Parent view that anchors the snackbars shown in OnResume and RequestAppPermissions; it
        /// is looked up in OnCreate.
        /// </summary>
        CoordinatorLayout rootLayout; 
        public ListView _listView;
        /// <summary>
        /// new int() is 0, so the first row counts as selected until DroneInfo_dialog records a
        /// tap.
        /// </summary>
        public int _selectedPos = new int();
        public TextView _ScanText;


        /// <summary>
        /// Set in OnCreateOptionsMenu and read by the SetActionIcon methods to find menu items.
        /// </summary>
        IMenu _menu;

        public string phoneid;

        private DroneAdapter _droneAdapter;
        /// <summary>
        /// The application object, cast in OnCreate; its fields hold the settings, version numbers,
        /// pro state and service flag that this activity reads and changes.
        /// </summary>
        private DroneWatcherApp _app;

        public Button _btnsend;

        private bool _fromBtn = false;

        /// <summary>
        /// Only the first character of the release string is parsed, e.g. "8.1" gives 8.
        /// StartUpgrade shows the upgrade dialog only when this value is 5 or more.
        /// </summary>
        public int deviceversionnumber = Convert.ToInt32(Build.VERSION.Release.Substring(0, 1));

        /// <summary>
        /// The builder, the last built notification and the manager are created on the first
        /// MainNotifyMessage call and reused on later calls.
        /// </summary>
        private Notification.Builder notifybuilder;
        private Notification notification;
        private NotificationManager notificationManager;

        /// <summary>
        /// Taken from the application context when the instance is constructed; OnResume asks it
        /// whether the GPS or network provider is on.
        /// </summary>
        LocationManager LocMgr = Application.Context.GetSystemService("location") as LocationManager;

        /// <summary>
        /// Request code passed with every permission request and checked in
        /// OnRequestPermissionsResult.
        /// </summary>
        internal const int RequestLocationId = 0;

        /// <summary>
        /// Holds the service-connected handler so that OnResume adds it only once and OnDestroy can
        /// remove the same delegate.
        /// </summary>
        EventHandler<ServiceConnectedEventArgs> serviceConnected;

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                Android.Util.Log.Debug(logTag, "OnCreate called, App is becoming Active");

                // Android requires window features to be requested before SetContentView; this
                // drops the default title bar in favour of the toolbar set below.
                Window.RequestFeature(WindowFeatures.NoTitle);

                // Cast of the Application context to the app class; everything later in this
                // activity uses _app, so it must be set before the first handler runs.
                _app = (DroneWatcherApp)Application.Context;

                _droneAdapter = new DroneAdapter(this);
                _droneAdapter.NotifyDataSetChanged();

                try
                {
                    // Any running drone service is stopped at creation, and OnResume starts it
                    // again. The inner catch keeps a failure here from skipping the rest of
                    // OnCreate.
                    App.StopDroneService();
                }
                catch (Exception ex)
                {
                    Android.Util.Log.Debug(logTag, ex.Message.ToString());
                }



                // Group requests raised through mGroupSignalRComplete by
                // CreateGroup_mOnGroupComplete go on to the service as messages through this
                // handler.
                mGroupSignalRComplete += (o, e) =>
                {
                    App.SendDroneServiceMessage(e);
                };

                SetContentView(Resource.Layout.Main);
                _listView = FindViewById<ListView>(Resource.Id.DroneInfoListView);
                _ScanText = FindViewById<TextView>(Resource.Id.scanText);
                // Tapping a row opens the permissions dialog, the drone info dialog or a toast;
                // DroneInfo_dialog picks one from the first row's DisplayName.
                _listView.ItemClick += DroneInfo_dialog;

                rootLayout = FindViewById<CoordinatorLayout>(Resource.Id.CoordinatorLayout);

                // StrictMode is a developer tool which detects things you might be doing by accident and brings them to your attention so you can fix them.
                StrictMode.SetVmPolicy(new StrictMode.VmPolicy.Builder().DetectActivityLeaks().PenaltyLog().Build());

                Android.Widget.Toolbar toolbar = FindViewById<Android.Widget.Toolbar>(Resource.Id.toolbar);
                toolbar.SetLogo(Resource.Drawable.ic_dronewatcher);
                SetActionBar(toolbar);
                // With a null title, the toolbar shows only the logo.
                ActionBar.Title = null;

                _btnsend = FindViewById<Button>(Resource.Id.buttonsend);
                // Stays hidden until Init_Purchases confirms pro mode and shows it.
                _btnsend.Visibility = ViewStates.Invisible;

                _btnsend.Click += (object o, EventArgs e) =>
                {
                    Toast.MakeText(this, Resource.String.toastSend, ToastLength.Long).Show();
                    // Sends a visual-sighting message with this device's id in the fixed group
                    // "group" through the service.
                    App.SendDroneServiceMessage(new OnGroupsSignalRArgs("group", _app.mDeviceId, "visual", "member"));
                };

                // Check Location Permissions
                if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M)
                {
                    // Runtime permissions are checked only from Android M (API 23) up. Missing
                    // fine-location or phone-state access both lead to a request.
                    if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) != global::Android.Content.PM.Permission.Granted || ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadPhoneState) != global::Android.Content.PM.Permission.Granted)
                    {
                        // RequestAppPermissions decides whether to show an explanation first or to
                        // ask at once.
                        RequestAppPermissions();
                    }
                }

                // check for updates
                AuditApp.Android.AndroidPlaystoreAudit.Instance.Run(this);
            }
            catch (Exception ex)
            {
                // Errors are logged and passed to _app.WriteError instead of being thrown. A
                // failing step skips the rest of OnCreate, but the activity stays open.
                Android.Util.Log.Debug(logTag, "onCreate error {0}", ex.Message);
                _app.WriteError(ex.Message, "OnCreate");
            }

        }

        /// <summary>
        /// Divides by the screen density and truncates toward zero, e.g. 300 px at density 2.0
        /// gives 150 dp, and 301 px gives 150 as well.
        /// </summary>
        private int ConvertPixelsToDp(float pixelValue)
        {
            var dp = (int)(pixelValue / Resources.DisplayMetrics.Density);
            return dp;
        }


        /// <summary>
        /// Only logs and calls the base class; any error goes to _app.WriteError.
        /// </summary>
        protected override void OnStart()
        {
            try
            {
                Android.Util.Log.Debug(logTag, "OnStart called, App is Active");
                base.OnStart();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "OnStart error {0}", ex.Message);
                _app.WriteError(ex.Message, "OnStart");
            }
        }


        protected override void OnResume()
        {
            try
            {
                Android.Util.Log.Debug(logTag, "OnResume called, app is ready to interact with the user");
                base.OnResume();

                // Same private preferences file, "DroneAlert", that SaveSet and the ignore list
                // write to.
                ISharedPreferences prefs = Application.Context.GetSharedPreferences("DroneAlert", FileCreationMode.Private);

                // The first-run flag defaults to true and is cleared on the first resume.
                if (prefs.GetBoolean("firstrun", true))
                {
                    prefs.Edit().PutBoolean("firstrun", false).Commit();
                }

                // The handlers are attached only after the service reports it is connected,
                // because DroneService is not available before then. Each resume binds again, so
                // the activity listens once and takes its handlers off before putting them on;
                // OnDestroy removes them.
                App.StartDroneService();
                if (serviceConnected == null) App.Current.DroneServiceConnected += serviceConnected = (sender, e) =>

                {    // Service Connected - Wire-up met Service stuf
                    Android.Util.Log.Debug(logTag, "ServiceConnected Event Raised");


                    App.Current.DroneService.mService -= ServiceChanged;
                    App.Current.DroneService.mService += ServiceChanged;

                    App.Current.DroneService.mDetection -= HandleWIFIChanged;
                    App.Current.DroneService.mDetection += HandleWIFIChanged;

                    // Location results only refresh the map icon, and only once the map is ready.
                    App.Current.DroneService.mOnLatLonComplete -= DroneService_mOnLatLonComplete;
                    App.Current.DroneService.mOnLatLonComplete += DroneService_mOnLatLonComplete;
                };


                // The placeholder row has "none" fields and a message as DisplayName;
                // DroneInfo_dialog compares that DisplayName with string resources to tell it
                // apart from a real drone.
                if (_dronelist == null) { _dronelist = new List<MainDroneEntry>(); }
                if (_dronelist.Count == 0) 
                {
                    _dronelist.Add(new MainDroneEntry { Id = 0, BSSID = "none", SSID = "none", Make = "none", ModelName = "none", Signal = 0, DisplayName = GetString(Resource.String.noNearbyDrones) });
                }

                if (_droneAdapter == null) { _droneAdapter = new DroneAdapter(this); }

                _listView.Adapter = _droneAdapter;

                // The list may have changed while the activity was away, for example through
                // HandleWIFIChanged, so the adapter is told to redraw.
                _droneAdapter.NotifyDataSetChanged();

                ListView listview = FindViewById<ListView>(Resource.Id.DroneInfoListView);

                listview.Adapter = _droneAdapter;

                // Fills _app.currentAppVersion through GetVersion_SQL; false means that call
                // threw, and the update check below is then skipped.
                bool CanGetVersion = GetVersion_SQL();

                // refresh app version from package
                _app.versionNumber = PackageManager.GetPackageInfo(PackageName, 0).VersionCode;

                // do checks like locationmanager, wifi manager etc
                if (!LocMgr.IsProviderEnabled(LocationManager.GpsProvider) && !LocMgr.IsProviderEnabled(LocationManager.NetworkProvider))
                {
                    // Shown only when both the GPS and the network provider are off. It stays
                    // until the user acts, and OK opens the system location settings.
                    var snackbar = Snackbar.Make(rootLayout, GetString(Resource.String.toastLocationError), Snackbar.LengthIndefinite)
                    .SetAction("OK", (v) =>
                    {
                        StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
                    });
                    snackbar.Show();
                }


                if (!((WifiManager)GetSystemService("wifi")).IsWifiEnabled)
                {
                    // Same pattern for Wi-Fi: an indefinite snackbar whose OK opens the Wi-Fi
                    // settings.
                    var snackbar = Snackbar.Make(rootLayout, GetString(Resource.String.toastWifiError), Snackbar.LengthIndefinite)
                    .SetAction("OK", (v) =>
                    {
                        StartActivity(new Intent(Android.Provider.Settings.ActionWifiSettings));
                    });
                    snackbar.Show();
                }

                // check if update available
                if (CanGetVersion && _app.versionNumber < _app.currentAppVersion)
                {
                    // When a newer version is published, the user gets a toast, the update dialog
                    // and a notification.
                    Toast.MakeText(this, Resource.String.toastVersionCheck, ToastLength.Long).Show();
                    CheckForUpdates();
                    MainNotifyMessage("DroneWatcher", GetString(Resource.String.toastVersionCheck), 9);
                }

                // Check Location Permissions
                if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M)
                {
                    // Without fine-location access, the list is replaced by a single row asking
                    // for location; DroneInfo_dialog opens the permissions dialog when that row is
                    // tapped.
                    if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) != global::Android.Content.PM.Permission.Granted)
                    {
                        _dronelist.Clear();
                        _dronelist.Add(new MainDroneEntry { Id = 0, BSSID = "none", SSID = "none", Make = "none", ModelName = "none", Signal = 0, DisplayName = GetString(Resource.String.toaststartsessionwithlocation) });
                    }
                }

                // Starts the purchase check. It completes asynchronously, so the ads and the send
                // button can change after OnResume has returned.
                Init_Purchases();

                // offer the battery-optimisation setting until "don't ask again" is saved
                if (!_app.mStopAskingOpt) { new dialog_optimize().Show(FragmentManager.BeginTransaction(), "optimize"); }
            }
            catch (Exception ex)
            {
                // Any failure in the resume steps above skips the rest of them and is logged and
                // passed to _app.WriteError.
                Android.Util.Log.Debug(logTag, "onResume error {0}", ex.Message.ToString());
                _app.WriteError(ex.Message, "OnResume");
            }
        }

        /// <summary>
        /// Asks billing whether product "pro_00" was bought and sets _app.mAppVersion to "pro" or
        /// "free"; the UI below follows that value. WasItemPurchased returns false on any billing
        /// error, so failures fall back to free mode.
        /// </summary>
        private async Task Init_Purchases()
        {
            try
            { 
                // Ads and Purchase
                // main purpose is to handle ads or pro version
                bool isPurchased = await WasItemPurchased();
                if (isPurchased)
                {
                    _app.mAppVersion = "pro";
                }
                else
                {
                    _app.mAppVersion = "free";
                }

                if (_app.mAppVersion != "pro")
                {
                    // Free mode loads a banner ad and keeps the send button hidden and disabled.
                    var adview = FindViewById<AdView>(Resource.Id.adView);
                    var adRequest = new AdRequest.Builder().Build();
                    adview.LoadAd(adRequest);
                    _btnsend.Visibility = ViewStates.Invisible;
                    _btnsend.Enabled = false;

                    // The upgrade offer appears on each resume until the user asks to stop; that
                    // choice is saved under "ask" by SaveSet.
                    if (!_app.mStopAsking)
                    {
                        StartUpgrade();
                    }
                }
                else
                {
                    FindViewById<LinearLayout>(Resource.Id.NonProGroup);
                    // Pro mode hides the upgrade group and shows and enables the send button.
                    FindViewById<LinearLayout>(Resource.Id.UpgradeGroup).Visibility = ViewStates.Gone;
                    _btnsend.Enabled = true;
                    _btnsend.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "Init_Purchases error {0}", ex.Message);
                _app.WriteError(ex.Message, "Init");
            }
        }


        /// <summary>
        /// Only logs and calls the base class; errors go to _app.WriteError.
        /// </summary>
        protected override void OnPause()
        {
            try
            {
                Android.Util.Log.Debug(logTag, "OnPause called, App is moving to background");
                base.OnPause();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "onPause error {0}", ex.Message .ToString());
                _app.WriteError(ex.Message, "OnPause");
            }
        }


        /// <summary>
        /// Only logs and calls the base class; errors go to _app.WriteError.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                Android.Util.Log.Debug(logTag, "OnStop called, App is in the background");
                base.OnStop();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "onStop error {0}", ex.Message.ToString());
                _app.WriteError(ex.Message, "OnStop");
            }
        }


        protected override void OnDestroy()
        {
            try
            {
                Android.Util.Log.Debug(logTag, "OnDestroy: MainActivity is becoming inactive");
                // Settings are saved first, so mute, vibrate and sound choices persist even if
                // detaching fails below.
                SaveSet();

                Android.Util.Log.Debug(logTag, "App.Current.DroneService.ListChanged -= HandleWIFIChanged");

                // Detach events 
                App.Current.DroneServiceConnected -= serviceConnected;
                // The inner try keeps a failure while detaching from skipping UnBindDroneService
                // and base.OnDestroy.
                try
                {
                    App.Current.DroneService.mService -= ServiceChanged;
                    App.Current.DroneService.mDetection -= HandleWIFIChanged;
                    App.Current.DroneService.mOnLatLonComplete -= DroneService_mOnLatLonComplete;
                }
                catch (Exception ex)
                {
                    Android.Util.Log.Debug(logTag, "OnDestroy detach error {0}", ex.Message);
                }
                Android.Util.Log.Debug(logTag, "App.UnBindDroneService();");
                // Unbinding pairs with the bind made by App.StartDroneService in OnResume.
                App.UnBindDroneService();

                Android.Util.Log.Debug(logTag, "base.OnDestroy();");
                base.OnDestroy();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "OnDestroy error {0}", ex.Message);
                _app.WriteError(ex.Message, "OnDestroy");
            }
        }

        /// <summary>
        /// Writes the mute, vibrate, sound index, stop-asking flag and device id to the
        /// "DroneAlert" preferences. Mute and vibrate are stored as the text of bool.ToString,
        /// "True" or "False", not as booleans.
        /// </summary>
        private void SaveSet()
        {
            try
            {
                //save set data
                Android.Util.Log.Debug(logTag, "SaveSet");
                ISharedPreferences prefs = Application.Context.GetSharedPreferences("DroneAlert", FileCreationMode.Private);
                ISharedPreferencesEditor prefEditor = prefs.Edit();

                prefEditor.PutString("CheckMute", _app.mMuteAll.ToString());
                prefEditor.PutString("CheckVibrate", _app.mVibrate.ToString());

                prefEditor.PutInt("iSound", _app.mISound);
                prefEditor.PutBoolean("ask", _app.mStopAsking);

                prefEditor.PutString("deviceID", _app.mDeviceId);

                // Commit writes synchronously, so the values are on disk when SaveSet returns.
                prefEditor.Commit();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "SaveSet error {0}", ex.Message);
                _app.WriteError(ex.Message, "SaveSet");
            }
        }

        #region
        // purchase processing
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Passes the result on to the billing plugin, which needs it to finish a purchase flow
            // started by PurchaseAsync.
            InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// True only when billing connects and the purchase list contains product "pro_00"; a
        /// failed connection, a null list or any exception all give false.
        /// </summary>
        public async Task<bool> WasItemPurchased()
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    // Not connected
                    return false;
                }

                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

                // A null purchase list maps to false through the ?? operator.
                return purchases?.Any(p => p.ProductId == "pro_00") ?? false;
            }
            catch (Plugin.InAppBilling.Abstractions.InAppBillingPurchaseException purchaseEx)
            {
                Android.Util.Log.Debug(logTag, "Error: " + purchaseEx);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "Error: " + ex);
            }
            finally
            {
                // The finally block disconnects on every path, including the early return when the
                // connection failed.
                await billing.DisconnectAsync();
            }
            return false;
        }

        /// <summary>
        /// Pro users only get a toast. Free users on a release whose first digit is 5 or more get
        /// the upgrade dialog, and its answer arrives in UpgradeApp_mOnUpgradeComplete.
        /// </summary>
        private void StartUpgrade()
        {
            try
            {
                if (_app.mAppVersion == "pro")
                {
                    Toast.MakeText(this, Resource.String.toastPro, ToastLength.Short).Show();
                }
                else if (deviceversionnumber >= 5)
                {
                    var trans = FragmentManager.BeginTransaction();
                    dialog_upgrade upgrades = new dialog_upgrade();
                    upgrades.Show(trans, "Upgrade");

                    // The dialog reports through this event once the user chooses.
                    upgrades.mOnUpgradeComplete += UpgradeApp_mOnUpgradeComplete;
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "StartUpgrade error {0}", ex.Message);
                _app.WriteError(ex.Message, "StartUpgrade");
            }
        }

        /// <summary>
        /// Upgrade starts the purchase flow. StopAsking sets the flag that stops Init_Purchases
        /// from offering the dialog again; SaveSet persists it.
        /// </summary>
        void UpgradeApp_mOnUpgradeComplete(object sender, OnUpgradeEventArgs e)
        {
            try
            {
                if (e.Upgrade)
                {
                    PurchaseIntermediate();
                }

                if (e.StopAsking)
                {
                    _app.mStopAsking = true;
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "UpgradeApp_mOnUpgradeComplete error {0}", ex.Message);
                _app.WriteError(ex.Message, "UpgradeApp_mOnUpgradeComplete");
            }
        }

        /// <summary>
        /// Buys "pro_00" with a fixed payload and sets _app.mAppVersion from the result; on success
        /// the upgrade group is hidden at once.
        /// </summary>
        private async Task PurchaseIntermediate()
        {
            bool bPurchased = await PurchaseItem("pro_00", "wtf");

            if (bPurchased)
            {
                _app.mAppVersion = "pro";

                FindViewById<LinearLayout>(Resource.Id.NonProGroup);
                FindViewById<LinearLayout>(Resource.Id.UpgradeGroup).Visibility = ViewStates.Gone;
            }
            else
            {
                _app.mAppVersion = "free";
            }
        }

        /// <summary>
        /// Returns true only when PurchaseAsync gives back a purchase in state Purchased. No
        /// connection, a null result, any other state or an exception all give false, and the
        /// finally block disconnects on each path.
        /// </summary>
        public async Task<bool> PurchaseItem(string productId, string payload)
        {
            var billing = CrossInAppBilling.Current;
            try
            {

                var connected = await billing.ConnectAsync();

                if (!connected)
                {
                    //Couldn't connect
                    return false;
                }
                //check purchases

                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, payload);

                //possibility that a null came through.
                if (purchase == null)
                {
                    //did not purchase
                    return false;
                }
                else if (purchase.State == PurchaseState.Purchased)
                {
                    //purchased!
                    return true;
                }
                else
                {
                    //not purchased, may be useful to grab the state and show to the user such as pending
                    return false;
                }
            }

            catch (Plugin.InAppBilling.Abstractions.InAppBillingPurchaseException purchaseEx)
            {
                //Billing Exception, handle this based on the type

                Android.Util.Log.Debug(logTag, "Error: " + purchaseEx);
                return false;

            }
            catch (Exception ex)
            {
                //Something else has gone wrong, log it

                Android.Util.Log.Debug(logTag, "Issue connecting: " + ex);
                return false;

            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }
        #endregion

        #region

        // menu processing
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            try
            {
                // The menu resource depends on whether the alert service runs; ServiceChanged
                // calls InvalidateOptionsMenu, so this runs again whenever that state changes.
                if (_app.mService)
                {
                    MenuInflater.Inflate(Resource.Menu.alert, menu);
                }
                else
                {
                    MenuInflater.Inflate(Resource.Menu.noalert, menu);
                }

                // Kept so the icon setters can find items later, when toggles change their state.
                _menu = menu;

                if (_app.mMuteAll)
                {
                    SetActionIcon_mute(true);
                }
                else
                {
                    SetActionIcon_mute(false);
                }

                if (_app.mVibrate)
                {
                    SetActionIcon_vibrate(true);
                }
                else
                {
                    SetActionIcon_vibrate(false);
                }

                // The map icon is tinted according to _app.mMapReady here;
                // DroneService_mOnLatLonComplete refreshes it later.
                SetActionIcon_map();
                return base.OnCreateOptionsMenu(menu);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "OnCreateOptionsMenu error {0}", ex.Message);
                _app.WriteError(ex.Message, "OnCreateOptionsMenu");
                // Even after an error, the base result is returned so the menu can still be shown.
                return base.OnCreateOptionsMenu(menu);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                string title = GetString(Resource.String.menu_map);

                // Items are matched by their displayed title against string resources, not by id.
                // A title in the menu resource must equal the resource compared here, and
                // unmatched items fall through to the base class.
                if (item.TitleFormatted.ToString() == GetString(Resource.String.menu_map))
                {
                    // The map dialog opens only after the map is reported ready; otherwise a toast
                    // explains.
                    if (_app.mMapReady)
                    {
                        var transmap = FragmentManager.BeginTransaction();
                        dialog_map mapDialog = new dialog_map();
                        mapDialog.SetStyle(DialogFragmentStyle.Normal, Resource.Style.MyMaterialTheme2);
                        mapDialog.Show(transmap, "map");
                    }
                    else
                    {
                        Toast.MakeText(this, Resource.String.toastMapUnavailable, ToastLength.Short).Show();
                    }
                }
                else if (item.TitleFormatted.ToString() == GetString(Resource.String.menu_mute))
                {
                    // Mute toggles _app.mMuteAll, swaps the icon and saves at once, so the choice
                    // survives a restart.
                    if (_app.mMuteAll)
                    {
                        Toast.MakeText(this, Resource.String.toastMutedRestored, ToastLength.Short).Show();
                        _app.mMuteAll = false;
                        SetActionIcon_mute(false);
                    }
                    else
                    {
                        Toast.MakeText(this, Resource.String.toastMutedAll, ToastLength.Short).Show();
                        _app.mMuteAll = true;
                        SetActionIcon_mute(true);
                    }
                    SaveSet();
                }
                else if (item.TitleFormatted.ToString() == GetString(Resource.String.menu_vibrate))
                {
                    // Vibrate follows the same toggle, icon and save pattern as mute.
                    if (_app.mVibrate)
                    {
                        Toast.MakeText(this, Resource.String.toastVibrateOff, ToastLength.Short).Show();
                        _app.mVibrate = false;
                        SetActionIcon_vibrate(false);
                    }
                    else
                    {
                        Toast.MakeText(this, Resource.String.toastVibrateOn, ToastLength.Short).Show();
                        _app.mVibrate = true;
                        SetActionIcon_vibrate(true);
                    }
                    SaveSet();
                }
                else if (item.TitleFormatted.ToString() == GetString(Resource.String.menu_clignore))
                {
                    Toast.MakeText(this, Resource.String.toastIgnoreCleared, ToastLength.Short).Show();
                    var trans = FragmentManager.BeginTransaction();
                    dialog_clear clignore = new dialog_clear();
                    clignore.Show(trans, "clear ignore");
                }
                else if (item.TitleFormatted.ToString() == GetString(Resource.String.menu_sound))
                {
                    Toast.MakeText(this, Resource.String.toastSoundSelect, ToastLength.Short).Show();

                    Android.App.FragmentTransaction trans = FragmentManager.BeginTransaction();
                    dialog_sound sounds = new dialog_sound();
                    Bundle args = new Bundle();
                    // The current sound index goes in as "selected", and the new choice returns
                    // through SelectSound_mOnSoundSelectComplete.
                    args.PutInt("selected", _app.mISound);
                    sounds.Arguments = args;

                    sounds.Show(trans, "select sound");

                    sounds.mOnSoundSelectComplete += SelectSound_mOnSoundSelectComplete;
                }
                else if (item.TitleFormatted.ToString() == GetString(Resource.String.menu_group))
                {
                    // Groups, history and registration are pro-only; free users get the same group
                    // toast for all three.
                    if (_app.mAppVersion != "pro")
                    {
                        Toast.MakeText(this, Resource.String.toastProCreateGroup, ToastLength.Short).Show();
                    }
                    else
                    {
                        var transgroup = FragmentManager.BeginTransaction();
                        dialog_group creategroup = new dialog_group();
                        creategroup.Show(transgroup, "create or join a group");

                        // The dialog's answer goes to CreateGroup_mOnGroupComplete, which turns it
                        // into a group message for the service.
                        creategroup.mOnGroupComplete += CreateGroup_mOnGroupComplete;
                    }
                }
                else if (item.TitleFormatted.ToString() == GetString(Resource.String.menu_upgrade))
                {
                    StartUpgrade();
                }
                else if (item.TitleFormatted.ToString() == GetString(Resource.String.menu_stop))
                {
                    // Stopping and starting go through confirmation dialogs; the work happens in
                    // StopService_mOnStopComplete and StartService_mOnStartComplete.
                    var trans = FragmentManager.BeginTransaction();
                    dialog_stopservice stopservice = new dialog_stopservice();
                    stopservice.Show(trans, "stop the service");

                    // get feedback from dialog
                    stopservice.mOnStopComplete += StopService_mOnStopComplete;
                }

                else if (item.TitleFormatted.ToString() == GetString(Resource.String.menu_start))
                {
                    var trans = FragmentManager.BeginTransaction();
                    dialog_startservice startservice = new dialog_startservice();
                    startservice.Show(trans, "start the service");

                    // get feedback from dialog
                    startservice.mOnStartComplete += StartService_mOnStartComplete;
                }
                else if (item.TitleFormatted.ToString() == GetString(Resource.String.menu_about))
                {
                    var trans = FragmentManager.BeginTransaction();
                    dialog_about about = new dialog_about();

                    Bundle args = new Bundle();
                    // The about dialog gets _app.versionName under the key "version".
                    args.PutString("version", _app.versionName);
                    about.Arguments = args;
                    about.Show(trans, "about dronewatcher");
                }
                else if (item.TitleFormatted.ToString() == GetString(Resource.String.menu_history))
                {
                    if (_app.mAppVersion != "pro")
                    {
                        Toast.MakeText(this, Resource.String.toastProCreateGroup, ToastLength.Short).Show();
                    }
                    else
                    {
                        var trans = FragmentManager.BeginTransaction();
                        dialog_history history = new dialog_history();
                        history.Show(trans, "detection history");
                    }
                }
                else if (item.TitleFormatted.ToString() == GetString(Resource.String.menu_register))
                {
                    if (_app.mAppVersion != "pro")
                    {
                        Toast.MakeText(this, Resource.String.toastProCreateGroup, ToastLength.Short).Show();
                    }
                    else
                    {
                        var trans = FragmentManager.BeginTransaction();
                        dialog_fly register = new dialog_fly();
                        register.SetStyle(DialogFragmentStyle.Normal, Resource.Style.MyMaterialTheme2);
                        register.Show(trans, "register");
                    }
                }

                // Every branch ends here, so the base handler also sees each item.
                return base.OnOptionsItemSelected(item);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "OnOptionsItemSelected error {0}", ex.Message);
                _app.WriteError(ex.Message, "OnOptionsItemSelected");
                return base.OnOptionsItemSelected(item);
            }
        }

        private void StopService_mOnStopComplete(object sender, OnStopEventArgs e)
        {
            // interactive with alert service not active
            // create list to have only 1 item to say such and let user know

            try
            {
                // Only a confirmed stop acts; a false e.Stop leaves the service and the list as
                // they are.
                if (e.Stop)
                {
                    App.StopDroneService();

                    Toast.MakeText(this, Resource.String.toastAlertcurrentlynotactive, ToastLength.Long).Show();
                    // The list becomes a single noScan placeholder, and a new adapter is attached
                    // so the ListView shows it.
                    _dronelist.Clear();
                    _dronelist.Add(new MainDroneEntry { Id = 0, BSSID = "none", SSID = "none", Make = "none", ModelName = "none", DisplayName = GetString(Resource.String.noScan) });

                    _droneAdapter = new DroneAdapter(this);
                    _droneAdapter.NotifyDataSetChanged();

                    ListView listview = FindViewById<ListView>(Resource.Id.DroneInfoListView);
                    listview.Adapter = _droneAdapter;

                    // RunOnUiThread runs the action at once when it is called on the UI thread and
                    // posts it otherwise.
                    RunOnUiThread(() => _ScanText.Text = GetString(Resource.String.alertOff));
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "StopService_mOnStopComplete error {0}", ex.Message);
                _app.WriteError(ex.Message, "StopService_mOnStopComplete");
            }
        }

        private void StartService_mOnStartComplete(object sender, OnStartEventArgs e)
        {
            // do not return any info to this.activity
            // list adapter needs to be reset for that
            try
            {
                // Restarts the service and adds a placeholder only if the list is empty; existing
                // rows stay until the next detection event replaces them.
                if (e.Start)
                {
                    App.StartDroneService();

                    if (_dronelist == null) { _dronelist = new List<MainDroneEntry>(); }
                    if (_dronelist.Count == 0)
                    {
                        _dronelist.Add(new MainDroneEntry { Id = 0, BSSID = "none", SSID = "none", Make = "none", ModelName = "none", Signal = 0, DisplayName = GetString(Resource.String.noNearbyDrones) });
                    }

                    _droneAdapter = new DroneAdapter(this);
                    _droneAdapter.NotifyDataSetChanged();

                    ListView listview = FindViewById<ListView>(Resource.Id.DroneInfoListView);
                    listview.Adapter = _droneAdapter;

                    RunOnUiThread(() => _ScanText.Text = GetString(Resource.String.toastScanActive));
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "StartService_mOnStartComplete error {0}", ex.Message);
                _app.WriteError(ex.Message, "StartService_mOnStartComplete");
            }
        }


        //interactive with sound selection dialog
        private void SelectSound_mOnSoundSelectComplete(object sender, OnSelectSoundEventArgs e)
        {
            try
            {
                // A Sound of 99 leaves the stored sound unchanged; any other value is saved at
                // once.
                if (e.Sound != 99)
                {
                    _app.mISound = e.Sound;
                    SaveSet();
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "SelectSound_mOnSoundSelectComplete error {0}", ex.Message);
                _app.WriteError(ex.Message, "SelectSound_mOnSoundSelectComplete");
            }
        }

        // set icons
        private void SetActionIcon_vibrate(bool setvibrateicon)
        {
            // Tints the vibrate icon opaque white when vibration is on and grey (150,150,150) when
            // it is off. SrcIn colours only the icon's shape, and Mutate gives this drawable its
            // own state so the tint does not reach other uses of the same resource.
            try
            {
                IMenuItem item = _menu.FindItem(Resource.Id.menu_vibrate);
                Drawable newIcon = item.Icon;

                // LightingColorFilter to lighten ActionBar icon
                if (_menu != null)
                {
                    if (setvibrateicon)
                    {
                        newIcon.Mutate().SetColorFilter(Color.Argb(255, 255, 255, 255), PorterDuff.Mode.SrcIn);
                    }
                    else
                    {
                        newIcon.Mutate().SetColorFilter(Color.Argb(255, 150, 150, 150), PorterDuff.Mode.SrcIn);
                    }
                    item.SetIcon(newIcon);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "SetActionIcon_vibrate error {0}", ex.Message);
                _app.WriteError(ex.Message, "SetActionIcon_vibrate");
            }
        }

        /// <summary>
        /// Mute swaps between two separate drawables instead of tinting one.
        /// </summary>
        private void SetActionIcon_mute(bool setmuteicon)
        {
            try
            {
                IMenuItem item = _menu.FindItem(Resource.Id.menu_mute);

                if (_menu != null)
                {
                    if (setmuteicon)
                    {
                        item.SetIcon(Resource.Drawable.menu_mutealerts);
                    }
                    else
                    {
                        item.SetIcon(Resource.Drawable.menu_dontmutealerts);
                    }
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "SetActionIcon_mute error {0}", ex.Message);
                _app.WriteError(ex.Message, "SetActionIcon_mute");
            }
        }

        /// <summary>
        /// Same white or grey tint as the vibrate icon, driven by _app.mMapReady. The change goes
        /// through RunOnUiThread because it also runs from the service's location handler, and any
        /// error here is ignored without logging.
        /// </summary>
        private void SetActionIcon_map()
        {
            try
            {
                IMenuItem item = _menu.FindItem(Resource.Id.menu_map);
                Drawable newIcon = item.Icon;

                // LightingColorFilter to lighten ActionBar icon
                if (_menu != null)
                {
                    if (_app.mMapReady)
                    {
                        RunOnUiThread(() => { newIcon.Mutate().SetColorFilter(Color.Argb(255, 255, 255, 255), PorterDuff.Mode.SrcIn); item.SetIcon(newIcon); });
                    }
                    else
                    {
                        RunOnUiThread(() => { newIcon.Mutate().SetColorFilter(Color.Argb(255, 150, 150, 150), PorterDuff.Mode.SrcIn); item.SetIcon(newIcon); });
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region

        /// <summary>
        /// The dialog's Message is a localized label. It is saved to _app.mGroupTask and mapped to
        /// a fixed action, "create", "join", "leave" or "delete", which is sent with this device's
        /// id; any other label is stored but sends nothing.
        /// </summary>
        private void CreateGroup_mOnGroupComplete(object sender, OnGroupsSignalRArgs e)
        {
            try
            {
                _app.mGroupTask = e.Message;

                if (e.Message == GetString(Resource.String.creategroup))
                {
                    mGroupSignalRComplete(this, new OnGroupsSignalRArgs(e.Group, _app.mDeviceId, "create", e.Member));
                }
                else if (e.Message == GetString(Resource.String.joingroup))
                {
                    mGroupSignalRComplete(this, new OnGroupsSignalRArgs(e.Group, _app.mDeviceId, "join", e.Member));
                }
                else if (e.Message == GetString(Resource.String.leavegroup))
                {
                    mGroupSignalRComplete(this, new OnGroupsSignalRArgs(e.Group, _app.mDeviceId, "leave", e.Member));
                }
                else if (e.Message == GetString(Resource.String.deletegroup))
                {
                    mGroupSignalRComplete(this, new OnGroupsSignalRArgs(e.Group, _app.mDeviceId, "delete", e.Member));
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "CreateGroup_mOnGroupComplete error {0}", ex.Message);
            }
        }

        /// <summary>
        /// Handles the drone info dialog's choice: "mute" toggles the SSID in the in-memory mute
        /// list, and "ignore" adds it to the ignore list and saves that list.
        /// </summary>
        private void DroneInfo_mOnSelectionComplete(object sender, OnSelectEventArgs e)
        {
            try
            {
                if (e.Selection == "mute")
                {
                    try  // mute or unmute
                    {
                        // The SSID the dialog was opened with: the list is rebuilt every scan, so the
                        // tapped row may hold another drone by now.
                        string ssid = ((dialog_droneInfo)sender).Arguments.GetString("ssid");
                        bool bmute = true;

                        // Scans the mute list for the SSID; if it is already there, the SSID is
                        // unmuted instead.
                        if (DroneWatcherApp.muteList.Count > 0)
                        {
                            foreach (string item in DroneWatcherApp.muteList)
                            {
                                if (item == ssid){bmute = false;}
                            }
                        } 
                          
                        if (bmute) // not in list, so we mute
                        {
                            Android.Util.Log.Debug(logTag, ("Start muting " + ssid));
                            // The mute list lives only in DroneWatcherApp.muteList and is not
                            // written to preferences here.
                            DroneWatcherApp.muteList.Add(ssid);
                            Toast.MakeText(this, Resource.String.toastMuted, ToastLength.Short).Show();
                        }
                        else
                        {
                            Android.Util.Log.Debug(logTag, ("Stop muting " + ssid));
                            DroneWatcherApp.muteList.Remove(ssid);
                            Toast.MakeText(this, Resource.String.toastUnMuted, ToastLength.Short).Show();
                        }
                    }
                    catch (Exception ex)
                    {
                        Android.Util.Log.Debug(logTag, "muteClicked error {0}", ex.Message);
                        _app.WriteError(ex.Message, "muteClicked");
                    }
                }
                else if (e.Selection == "ignore")
                {
                    try  // add to ignore
                    {
                        string ssid = ((dialog_droneInfo)sender).Arguments.GetString("ssid");
                        Android.Util.Log.Debug(logTag, ("Start ignoring " + ssid));
                        DroneWatcherApp.ignoreList.Add(ssid);

                        string ignorestring = "";

                        foreach (string item in DroneWatcherApp.ignoreList)
                        {
                            // The list is saved as one string with each SSID followed by '*', e.g.
                            // "A" and "B" give "A*B*".
                            ignorestring += item + "*";
                        }

                        ISharedPreferences prefs = Application.Context.GetSharedPreferences("DroneAlert", FileCreationMode.Private);
                        ISharedPreferencesEditor prefEditor = prefs.Edit();

                        prefEditor.PutString("ignoreString", ignorestring);
                        // Save key value pair to the editor
                        prefEditor.Commit();

                        Toast.MakeText(this, Resource.String.toastIgnored, ToastLength.Short).Show();
                    }
                    catch (Exception ex)
                    {
                        Android.Util.Log.Debug(logTag, "IgnoreClicked error {0}", ex.Message);
                        _app.WriteError(ex.Message, "IgnoreClicked");
                    }
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "mOnSelectionComplete error {0}", ex.Message);
            }
        }

        // processing interruptS and list adapter for ListView

        public void HandleWIFIChanged(object sender, AlertService.OnDetectionArgs e)
        {
            // HandleWIFIChanged
            // The service raises this on its scan thread: the list the adapter reads is rebuilt on the UI
            // thread only, from a copy of the detections the service clears at its next scan.
            if (Looper.MyLooper() != Looper.MainLooper)
            {
                var detections = new AlertService.OnDetectionArgs(e.Droneinfo.ToList());
                RunOnUiThread(() => HandleWIFIChanged(sender, detections));
                return;
            }

            try
            {
                // On the UI thread, the whole list is rebuilt from the detections, then distinct
                // BSSIDs are counted for the status text.
                Android.Util.Log.Debug(logTag, "WIFI changed");
                // bDrones says whether real detections are shown; when it is false, the status
                // text falls back to the alert on or off message.
                bool bDrones = true;

                if (_dronelist == null) { _dronelist = new List<MainDroneEntry>(); }

                if (_dronelist.Count > 0) {_dronelist.Clear();}

                // Counters for free-mode names, so rows read as camera and drone numbers in order
                // of arrival.
                int camid = 0;
                int droneid = 0;

                // An empty detection list gives one placeholder row: noScan when the service flag
                // is off, the location prompt without fine-location access, and noNearbyDrones
                // otherwise.
                if (e.Droneinfo.Count == 0) // for thread influence
                {
                    bDrones = false;
                    
                    if (!_app.mService)
                    {
                        _dronelist.Add(new MainDroneEntry { Id = 0, BSSID = "none", SSID = "none", Make = "none", ModelName = "none", Signal = 0, DisplayName = GetString(Resource.String.noScan) });
                    }
                    else
                    {
                        if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) != global::Android.Content.PM.Permission.Granted)
                        {
                            _dronelist.Add(new MainDroneEntry { Id = 0, BSSID = "none", SSID = "none", Make = "none", ModelName = "none", Signal = 0, DisplayName = GetString(Resource.String.toaststartsessionwithlocation) });
                        }
                        else
                        {
                            _dronelist.Add(new MainDroneEntry { Id = 0, BSSID = "none", SSID = "none", Make = "none", ModelName = "none", Signal = 0, DisplayName = GetString(Resource.String.noNearbyDrones) });
                        }
                    }

                }
                else
                {
                    // With the service flag off, incoming detections are discarded and the noScan
                    // row is shown.
                    if (!_app.mService)
                    {
                        bDrones = false;
                        _dronelist.Add(new MainDroneEntry { Id = 0, BSSID = "none", SSID = "none", Make = "none", ModelName = "none", Signal = 0, DisplayName = GetString(Resource.String.noScan) });
                    }
                    else
                    {
                        foreach (var item in e.Droneinfo.ToList())
                        {
                            // bDrones is set true for each item, so only a lone already-logged
                            // item turns it back off.
                            bDrones = true;

                            // Entries with an empty Make are left out; when such an entry is the
                            // only one, the noNearbyDrones placeholder takes its place.
                            if (item.Make == "")  //already logged
                            {
                                if (e.Droneinfo.Count == 1)
                                {
                                    bDrones = false;
                                    _dronelist.Add(new MainDroneEntry { Id = 0, BSSID = "none", SSID = "none", Make = "none", ModelName = "none", Signal = 0, DisplayName = GetString(Resource.String.noNearbyDrones) });
                                }
                            }
                            else
                            {
                                string display_string = "";

                                // For registered model names, only the text before the first '*'
                                // is shown; RF Wi-Fi BSSIDs prefix the model with "RF_WIFI", and
                                // all others show the model name as it is.
                                if (item.ModelName.ToLower().Contains("registered"))
                                {
                                    display_string = item.ModelName.Substring(0, item.ModelName.IndexOf("*"));
                                }
                                else if (item.BSSID.ToLower().Contains("rf_wifi"))
                                {
                                    display_string = "RF_WIFI " + item.ModelName;
                                }
                                else if (item.BSSID.ToLower().Contains("rf_lightbridge"))
                                {
                                    display_string = item.ModelName;
                                }
                                else
                                {
                                    display_string = item.ModelName;
                                }

                                // Free mode hides details. SSIDs starting with "cgo" and models
                                // named "camera" become numbered cameras, and everything else
                                // becomes a numbered drone. For example, SSID "cgo3", then another
                                // SSID, then model "camera" give the camera text with 1, the drone
                                // text with 1 and the camera text with 2.
                                if (_app.mAppVersion == "free")
                                {
                                    if (item.SSID.ToLower().StartsWith("cgo"))
                                    {
                                        camid++;
                                        display_string = GetString(Resource.String.informationCamera) + camid;
                                    }
                                    else if (item.ModelName.ToLower()== "camera")
                                    {
                                        camid++;
                                        display_string = GetString(Resource.String.informationCamera) + camid;
                                    }
                                    else
                                    {
                                        droneid++;
                                        display_string = GetString(Resource.String.informationDrone) + droneid;
                                    }
                                }
                                else
                                {
                                    // Pro mode: visual sightings show the sighting label and the
                                    // SSID, earlier detections show the SSID, the detectedbefore
                                    // label and the name, and camera models whose name lacks
                                    // "camera" show the camera label.
                                    if (item.Make.ToLower() == "visual")
                                    {
                                        display_string = GetString(Resource.String.visualsighting) + " " + item.SSID;
                                    }
                                    else if (item.Make.ToLower() == "detection")
                                    {
                                        display_string = item.SSID + " " + GetString(Resource.String.detectedbefore) + " " + display_string;
                                    }
                                    else if (item.ModelName.ToLower()=="camera" && !display_string.ToLower().Contains("camera"))
                                    {
                                        display_string = GetString(Resource.String.informationCamera);
                                    }
                                }

                                // Id is always 0 for these rows; rows are told apart by position
                                // and BSSID.
                                _dronelist.Add(new MainDroneEntry { Id = 0, BSSID = item.BSSID, SSID = item.SSID, Make = item.Make, ModelName = item.ModelName, Signal = item.Signal, DisplayName = display_string });
                            }
                        }
                    }
                }

                // add up counts
                int dronecount = 0;
                // Counts distinct BSSIDs: the first row always counts, and later rows count only
                // if their BSSID is new and not empty. For example, "A", "B", "A", "" gives 2. A
                // placeholder row counts as 1 through its "none" BSSID, but bDrones is false then
                // and the count is not shown.
                List<string> drones = new List<string>();
                bool dadd = true;

                foreach (var item in _dronelist.ToList())
                {
                    dadd = true;
                    if (drones.Count == 0)
                    {
                        drones.Add(item.BSSID);
                        dronecount += 1;
                    }
                    else
                    {
                        foreach (string b in drones)
                        {
                            if (b == item.BSSID || item.BSSID == "")
                            {
                                dadd = false;
                            }
                        }
                        if (dadd)
                        {
                            drones.Add(item.BSSID);
                            dronecount += 1;
                        }
                    }
                }

                // This code already runs on the UI thread, so the action runs immediately.
                RunOnUiThread(() =>
                {
                    if (_ScanText != null)
                    {
                        if (bDrones)
                        {
                            _droneAdapter.NotifyDataSetChanged();

                            // A count of 0 happens when every detection was left out as already
                            // logged; the text then shows the alert state, as for the
                            // placeholders.
                            if (dronecount == 0)
                            {
                                if (!_app.mService)
                                {
                                    _ScanText.Text = GetString(Resource.String.alertOff);
                                }
                                else
                                { 
                                    _ScanText.Text = GetString(Resource.String.alertOn);
                                }
                            }
                            else if (dronecount == 1)
                            {
                                _ScanText.Text = GetString(Resource.String.informationDroneDetected);
                            }
                            else
                            {
                                // For example, 3 distinct BSSIDs give "3 " followed by the
                                // detected-drones label.
                                _ScanText.Text = dronecount + " " + GetString(Resource.String.informationDronesDetected);
                            }
                        }
                        else
                        {
                            if (!_app.mService)
                            {
                                _ScanText.Text = GetString(Resource.String.alertOff);
                            }
                            else
                            {
                                _ScanText.Text = GetString(Resource.String.alertOn);
                            }
                        }
                        // The adapter is attached again before the final redraw, which covers a
                        // list view that lost or never had it.
                        _listView.Adapter = _droneAdapter;

                        _droneAdapter.NotifyDataSetChanged();
                    }
                });
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "HandleWIFIChanged error {0}", ex.Message);
                _app.WriteError(ex.Message, "HandleWIFIChanged");
            }
        }

        #endregion

        #region

        /// <summary>
        /// A change in service state rebuilds the options menu, so OnCreateOptionsMenu picks the
        /// alert or noalert resource again.
        /// </summary>
        private void ServiceChanged(object sender, AlertService.OnServiceChangeArgs e)
        {
            InvalidateOptionsMenu();
        }

        private void BroadCastReceiverEvent(object sender, string action)
        {

        }

        /// <summary>
        /// The first row's DisplayName shows whether the list holds a placeholder. The location
        /// prompt opens the permissions dialog, the other placeholders give a toast, and a real row
        /// opens the info dialog with the tapped row's fields.
        /// </summary>
        private void DroneInfo_dialog(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
        {
            try
            {
                if (_dronelist[0].DisplayName == GetString(Resource.String.toaststartsessionwithlocation))
                {
                    var transperm = FragmentManager.BeginTransaction();
                    dialog_permissions permissionsDialog = new dialog_permissions();
                    Bundle argsperm = new Bundle();
                    permissionsDialog.Arguments = argsperm;

                    permissionsDialog.Show(transperm, "set permissions");
                }
                else if (_dronelist[0].DisplayName != GetString(Resource.String.tapTurnOnLocation) && _dronelist[0].DisplayName != GetString(Resource.String.noScan) && _dronelist[0].DisplayName != GetString(Resource.String.noNearbyDrones))
                {
                    // drone info dialog

                    string detectiontype = "wifi";
                    _selectedPos = itemClickEventArgs.Position;
                    string bssid = _dronelist[itemClickEventArgs.Position].BSSID;
                    string ssid = _dronelist[itemClickEventArgs.Position].SSID;
                    string make = _dronelist[itemClickEventArgs.Position].Make;
                    string model = _dronelist[itemClickEventArgs.Position].ModelName;
                    int signal = _dronelist[itemClickEventArgs.Position].Signal;

                    string name = "";
                    string phone = "";

                    // BSSIDs containing "registered" are read as comma-separated, with the name at
                    // index 1 and the phone at index 2; both RF branches take the name at index 1
                    // of the BSSID.
                    if (bssid.ToLower().Contains("registered"))
                    {
                        string[] words = bssid.Split(',');
                        name = words[1];
                        phone = words[2];
                        detectiontype = "registered non wifi";
                    }
                    else if (bssid.ToLower().Contains("rf_wifi"))
                    {
                        string[] words = bssid.Split(',');
                        name = words[1];
                        detectiontype = "rf_wifi";
                    }
                    else if (model.ToLower().Contains("rf_lightbridge"))
                    {
                        string[] words = bssid.Split(',');
                        name = words[1];
                        detectiontype = "rf_lightbridge";
                    }
                    else if (model.ToLower().Contains("registered"))
                    {
                        // Registered model names are '*'-separated: model at index 0, name at 2
                        // and phone at 3; index 1 is not used here.
                        string[] words = model.Split('*');
                        model = words[0];
                        name = words[2];
                        phone = words[3];
                        detectiontype = "registered wifi";
                    }
                    else if (make.ToLower() == "visual")
                    {
                        detectiontype = "visual";
                    }
                    else if (make.ToLower() == "detection")
                    {
                        detectiontype = "detection";
                    }

                    var transaction = FragmentManager.BeginTransaction();
                    dialog_droneInfo droneInfoDialog = new dialog_droneInfo();

                    // Supply index input as an argument.
                    Bundle args = new Bundle();
                    // Every field goes into the arguments bundle; DroneInfo_mOnSelectionComplete
                    // later reads "ssid" back from it, not from the list.
                    args.PutString("detectiontype", detectiontype);
                    args.PutString("bssid", bssid);
                    args.PutString("ssid", ssid);
                    args.PutString("make", make);
                    args.PutString("model", model);
                    args.PutInt("signal", signal);
                    args.PutString("name", name);
                    args.PutString("phone", phone);
                    
                    droneInfoDialog.Arguments = args;
                    droneInfoDialog.Show(transaction, "drone info");

                    // The user's mute or ignore choice returns through this event.
                    droneInfoDialog.mOnSelectionComplete += DroneInfo_mOnSelectionComplete;
                }
                else
                {
                    Toast.MakeText(this, Resource.String.toastNoInfo, ToastLength.Short).Show();
                }

            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "droneInfo_dialog error {0}", ex.Message);
            }

        }
        #endregion

        #region
        /// <summary>
        /// Posts a notification that opens the app's launch activity. The builder is created on the
        /// first call and updated on later ones, and on Android O and later the channel is created
        /// before the first post. Returns false only if something throws.
        /// </summary>
        public bool MainNotifyMessage(string title, string message, int notificationId)
        {
            try
            {
                Android.Util.Log.Debug(logTag, "MainNotifyMessage");
                var alerter_intent = new Intent(PackageManager.GetLaunchIntentForPackage(PackageName));
                // OneShot means the PendingIntent can be used once only.
                PendingIntent mAlerterpendingIntent = PendingIntent.GetActivity(this, 0, alerter_intent, PendingIntentFlags.OneShot);

                if (notifybuilder == null)
                {
                    notifybuilder = new Notification.Builder(this)
                        .SetContentTitle(title)
                        .SetContentText(message)
                        .SetContentIntent(mAlerterpendingIntent)
                        .SetSmallIcon(Resource.Drawable.dronewatcher);

                    notificationManager = (NotificationManager)GetSystemService(NotificationService);
                    if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
                    {
                        // From Android O on, a notification is shown only on an existing channel,
                        // so the builder's channel id matches the channel created just below.
                        notifybuilder.SetChannelId("com.dronewatcher.dronewatcher");
                        string name = "alert";
                        NotificationImportance notiImportance = NotificationImportance.High;
                        NotificationChannel channel = new NotificationChannel("com.dronewatcher.dronewatcher", name, notiImportance);
                        channel.EnableVibration(true);
                        channel.LockscreenVisibility = NotificationVisibility.Public;
                        notificationManager.CreateNotificationChannel(channel);
                    }

                    notification = notifybuilder.Build();

                    notificationId = 1;
                    notificationManager.Notify(notificationId, notification);
                }
                else
                {
                    notifybuilder.SetContentTitle(title)
                        .SetContentText(message)
                        .SetContentIntent(mAlerterpendingIntent)
                        .SetSmallIcon(Resource.Drawable.dronewatcher);

                    notification = notifybuilder.Build();

                    notificationId = 1;
                    notificationManager.Notify(notificationId, notification);
                }

                return true;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "MainNotifyMessage {0}", ex.Message);
                return false;
            }
        }

        #endregion

        #region version check

        /// <summary>
        /// Resets currentAppVersion to 0, then fills it from _app.WS_int with "GetVersionInt".
        /// Returns true on success and false if that call throws, after logging the error.
        /// </summary>
        public bool GetVersion_SQL()
        {
            try
            {
                Android.Util.Log.Debug(logTag, "GetVersion");
                _app.currentAppVersion = 0;
                string[] getversionparameters = { "GetVersionInt" };
                _app.currentAppVersion = _app.WS_int(getversionparameters);
                return true;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "GetVersion error {0}", ex.Message.ToString());
                _app.WriteError(ex.Message.ToString(), "GetVersion");
                return false;
            }
        }

        /// <summary>
        /// Asks before leaving the app: Later just closes the dialog, Get it opens the app's store
        /// page through an ActionView intent, and a tap outside does not close it.
        /// </summary>
        private void CheckForUpdates()
        {
            try
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle(Resource.String.dialogUpdateTitle);
                alert.SetMessage(Resource.String.dialogUpdateDescription);

                alert.SetNegativeButton(Resource.String.dialogUpdateLater, (senderAlert, args) =>
                {
                    return;
                });

                alert.SetPositiveButton(Resource.String.dialogUpdateGetIt, (senderAlert, args) =>
                {
                    var uri = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.dronewatcher.dronewatcher");
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                });

                AlertDialog alertDialog = alert.Create();
                alertDialog.SetCanceledOnTouchOutside(false);
                alertDialog.Show();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "CheckForUpdates error {0}", ex.Message);
            }
        }

        #endregion

        #region request permissions
        /// <summary>
        /// Refreshes the map icon once the map is ready; location results that arrive before then
        /// change nothing.
        /// </summary>
        private void DroneService_mOnLatLonComplete(object sender, OnLatLonEventArgs e)
        {
            try
            {
                if (_app.mMapReady)
                {
                    SetActionIcon_map();
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "DroneService_mOnLatLonComplete error {0}", ex.Message);
            }
        }

        // request permissions in android 23 up
        void RequestAppPermissions()
        {
            // Without phone-state access, an explanation is shown first. Otherwise the location
            // explanation appears when Android says one is due, and in all other cases the request
            // goes out directly. Every path asks for the whole _app.Permissions set with
            // RequestLocationId.
            try
            {
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadPhoneState) != global::Android.Content.PM.Permission.Granted)
                {
                    // Provide an additional rationale to the user if the permission was not granted
                    // and the user would benefit from additional context for the use of the permission.
                    var snackbar = Snackbar.Make(rootLayout, "DW uses the phone state to stop the alert while phone is in use.", Snackbar.LengthIndefinite)
                    .SetAction("OK", (v) =>
                    {
                        RequestPermissions(_app.Permissions, RequestLocationId);
                    });
                    snackbar.Show();
                }
                else if (ActivityCompat.ShouldShowRequestPermissionRationale(this, Android.Manifest.Permission.AccessFineLocation))
                {
                    // Provide an additional rationale to the user if the permission was not granted
                    // and the user would benefit from additional context for the use of the permission.
                    var snackbar = Snackbar.Make(rootLayout, "DW will not work without access to location services.", Snackbar.LengthIndefinite)
                    .SetAction("OK", (v) =>
                    {
                        RequestPermissions(_app.Permissions, RequestLocationId);
                    });
                    snackbar.Show();
                }
                else
                {
                    // Permission has not been granted yet. Request it directly.
                    ActivityCompat.RequestPermissions(this, _app.Permissions, RequestLocationId);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "RequestAppPermissions error {0}", ex.Message);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            try
            {
                // Every permission request in this activity uses RequestLocationId.
                if (requestCode == RequestLocationId)
                {
                    // Only the first result is checked, which belongs to whichever permission
                    // comes first in _app.Permissions.
                    if (grantResults != null && grantResults.Length > 0 && (grantResults[0] == global::Android.Content.PM.Permission.Granted))
                    {
                        _app.bPermission = true;
                        // Once access is granted, the service is told to start its location
                        // service.
                        App.SendDroneServiceMessage(new OnGroupsSignalRArgs("group", "device", "start location service", "member"));
                    }
                    // Posted under id 64 whenever _app.OnGoingNotification returns true, whether
                    // or not permission was granted.
                    if (_app.OnGoingNotification()) { ((NotificationManager)GetSystemService(NotificationService)).Notify(64, _app.ongoing); }
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug(logTag, "OnRequestPermissionsResult error {0}", ex.Message);
            }
        }

        #endregion

        #region

        /// <summary>
        /// Carrier for a group request with four strings: group name, device id, an action or label
        /// in Message, and member. It is used both for the group dialog's answer and for messages
        /// sent to the service.
        /// </summary>
        public class OnGroupsSignalRArgs : EventArgs
        {
            private string _Group;
            private string _Deviceid;
            private string _Message;
            private string _Member;

            public string Message
            {
                set { _Message = value; }
                get { return _Message; }
            }

            public string Group
            {
                set { _Group = value; }
                get { return _Group; }
            }

            public string Member
            {
                set { _Member = value; }
                get { return _Member; }
            }

            public string Deviceid
            {
                set { _Deviceid = value; }
                get { return _Deviceid; }
            }

            // constructor
            public OnGroupsSignalRArgs(string group, string deviceid, string message, string member)
            {
                Group = group;
                Member = member;
                Message = message;
                Deviceid = deviceid;
            }
        }

        #endregion
    }
}
