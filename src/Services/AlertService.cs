/*
 * Runs a long-lived Android foreground service that repeatedly scans Wi-Fi, matches access points
 * against drone signatures through dw_sql, and reports what it finds to the UI, a web service and
 * a SignalR group channel. OnCreate fixes the device id and connects Google Play location
 * services, OnStartCommand makes the service foreground, and RefreshWIFI starts a single worker
 * loop. Each pass of that loop sleeps, scans, merges local detections with group, registered and
 * RF lists, and sounds or vibrates alerts. Those lists are shared between the worker loop, the
 * heartbeat reply parser and the SignalR receive handler, and _GroupDrone is guarded by a lock.
 * Battery level and detection state tune the loop delay, the location update interval and the
 * heartbeat period, and OnDestroy cancels the loop and releases the player, wake lock and
 * listeners.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.IO;
using Android.Telephony;
using Android.Media;
using Microsoft.AspNet.SignalR.Client;
using System.Collections;
using Android.Net.Wifi;
using Android.Support.V4.Content;
using System.Linq;
using Android.Gms.Location;
using Android.Gms.Common;
using Android.Locations;
using Android.Gms.Common.Apis;
using static Android.Gms.Common.Apis.GoogleApiClient;
using Android.Runtime;
using System.Security.Cryptography;
using System.Text;

namespace DroneAlert.Services
{
    // You have to explicitly give the service a name different from the main activity, else it will try to instantiate the main activity as well.
    [Service(Exported = true, Name = "com.dronewatcher.dronewatcher.AlertService")]

    public class AlertService : Service, IConnectionCallbacks, IOnConnectionFailedListener, Android.Gms.Location.ILocationListener
    {
        /// <summary>
        /// Event payload for mGroupSendDetection. The signalR subscriber encrypts all four strings
        /// and sends them to the hub, except that Message "checkit" turns the send into a message
        /// check that uses DeviceId alone.
        /// </summary>
        public class OnGroupsSendDetectionArgs : EventArgs
        {

            private string _Group;
            private string _Deviceid;
            private string _Message;
            private string _Member;
            public string Message { get { return _Message; } set { _Message = value; } }
            public string Group { get { return _Group; } set { _Group = value; } }

            public string Member { get { return _Member; } set { _Member = value; } }
            public string DeviceId { get { return _Deviceid; } set { _Deviceid = value; } }
            /// <summary>
            /// Parameter order is group, deviceid, message, member, which differs from the property
            /// order. The worker loop passes the BSSID as group and the SSID as member for a local
            /// detection.
            /// </summary>
            public OnGroupsSendDetectionArgs (string group, string deviceid, string message, string member)
            {
                Group = group;
                Member = member;
                Message = message;
                DeviceId = deviceid;
            }
        }

        /// <summary>
        /// Payload of mDetection. It holds the very list instance the worker loop keeps in
        /// DetectedDroneList, so handlers see it cleared and refilled on the next pass unless they
        /// copy it.
        /// </summary>
        public class OnDetectionArgs : EventArgs
        {

            private List<DroneEntry> _Droneinfo;            
            public List<DroneEntry> Droneinfo { get { return _Droneinfo; } set { _Droneinfo = value; } }
            public OnDetectionArgs(List<DroneEntry> droneinfo)
            {                
                Droneinfo = droneinfo;
            }
        }

        /// <summary>
        /// Payload of mService: Started is true when RefreshWIFI begins and false when OnDestroy
        /// runs.
        /// </summary>
        public class OnServiceChangeArgs
        {
            private bool _Started;
            public bool Started { get { return _Started; } set { _Started = value; } }
            public OnServiceChangeArgs(bool started)
            {
                Started = started;
            }
        }

        /// <summary>
        /// Pairs a network name with its encryption label; ToString gives "SSID : Encryption".
        /// </summary>
        public class WifiEntry
        {
            public string SSID { get; set; }
            public string Encryption { get; set; }

            public override string ToString()
            {
                return (SSID + " : " + Encryption);
            }
        }

        /// <summary>
        /// One row of the detection list, with fields reused by source. Local scans fill the real
        /// BSSID and signal, and group detections put a location string in BSSID. Registered
        /// entries put "Registered,day,time" there, and RF entries use "RF_WIFI,loc" or
        /// "RF_LIGHTBRIDGE,make". Signal is 0 for server-supplied entries and 999 for group visual
        /// or registered ones.
        /// </summary>
        public class DroneEntry
        {
            public string BSSID { get; set; }
            public string SSID { get; set; }
            public string Make { get; set; }
            public string ModelName { get; set; }
            public int Signal { get; set; }

            public override string ToString()
            {
                return (BSSID + " : " + SSID + " : " + Make + " : " + ModelName + " : " + Signal );
            }
        }

        /// <summary>
        /// Reports the device's current network type from the active NetworkInfo; in this class it
        /// only annotates the text written by WriteText.
        /// </summary>
        public class NetworkStatusMonitor
        {
            private NetworkState _state;

            /// <summary>
            /// Every read recomputes the state, so callers get the value at that moment rather than
            /// a cached one.
            /// </summary>
            public NetworkState State
            {
                get
                {
                    UpdateNetworkStatus();
                    return _state;
                }
            }

            /// <summary>
            /// Starts from Unknown, then sets ConnectedWifi or ConnectedData when the active
            /// network is connected or connecting. A missing (null) active network, or one that is
            /// neither connected nor connecting, gives Disconnected.
            /// </summary>
            public void UpdateNetworkStatus()
            {
                _state = NetworkState.Unknown;

                Android.Net.ConnectivityManager connectivityManager = (Android.Net.ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService);
                Android.Net.NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;

                if (activeNetworkInfo != null && activeNetworkInfo.IsConnectedOrConnecting)
                {
                    _state = (activeNetworkInfo.Type == Android.Net.ConnectivityType.Wifi) ? NetworkState.ConnectedWifi : NetworkState.ConnectedData;
                    return;
                }

                _state = NetworkState.Disconnected;
            }
        }

        /// <summary>
        /// Telephony listener registered in OnCreate for call-state changes. Its override only
        /// forwards to the base class; MakeNoise reads the call state directly from the
        /// TelephonyManager instead.
        /// </summary>
        public class StateListener : PhoneStateListener
        {
            private readonly AlertService _service;

            private DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;

            public StateListener(AlertService service)
            {
                _service = service;
            }

            public override void OnCallStateChanged(CallState state, string incomingNumber)
            {
                base.OnCallStateChanged(state, incomingNumber);
            }
        }
        
        /// <summary>
        /// Created lazily on the first pass of the worker loop, then cleared and refilled on every
        /// pass and handed to mDetection.
        /// </summary>
        public List<DroneEntry> DetectedDroneList;        
        /// <summary>
        /// Drones reported by other group members over SignalR. Index i here pairs with index i of
        /// _GroupDroneDate, so every add or clear must touch both lists together. Access is wrapped
        /// in lock(_GroupDrone) both in the worker loop and in the receive handler.
        /// </summary>
        public List<DroneEntry> _GroupDrone;
        /// <summary>
        /// Arrival time of each _GroupDrone entry; the worker loop shows an entry only while it is
        /// at most 30 seconds old.
        /// </summary>
        public List<DateTime> _GroupDroneDate;

        /// <summary>
        /// Registered drones parsed from heartbeat replies. They are shown on every loop pass until
        /// a "true*" heartbeat reply, or a pass in which all of them are ignored, clears the list.
        /// </summary>
        public List<DroneEntry> _RegisteredDrone;
        /// <summary>
        /// RF detections parsed from heartbeat replies. They are shown with Signal 0 on every pass
        /// until a "true*" heartbeat reply clears them.
        /// </summary>
        public List<DroneEntry> _RFDrone;
        

        /// <summary>
        /// Values produced by NetworkStatusMonitor.
        /// </summary>
        public enum NetworkState
        {
            Unknown = 0,
            ConnectedWifi = 1,
            ConnectedData = 2,
            Disconnected = 3,
        }

        private readonly string logTag = "AlertService";

        /// <summary>
        /// Only read in this class: the value 400 is sent as text with every SQL write and every
        /// detection broadcast.
        /// </summary>
        private double  bearing = 400;
        string phoneid = "";
        
        /// <summary>
        /// Created on the first NotifyMessage call and reused afterwards, so later calls only
        /// change its title, text, icon and intent.
        /// </summary>
        private Android.App.Notification.Builder notifybuilder = null;
        private Android.App.Notification notification = null;
        private Android.App.NotificationManager notificationManager = null;
        
       
        private DW_SQL dw_sql = new DW_SQL();

       
        /// <summary>
        /// Set when any non-ignored drone is listed during a pass and reset at the end of every
        /// pass. It decides between the alert branch and the slow-down branch of the loop.
        /// </summary>
        private bool bAnyDrones = false;
       
        /// <summary>
        /// Guards RefreshWIFI so only one worker loop is queued per service instance. OnCreate sets
        /// it to false.
        /// </summary>
        private bool bThreadRunning = false;
        /// <summary>
        /// Partial wake lock taken once by RefreshWIFI so the CPU keeps running the loop with the
        /// screen off; it is released in OnDestroy.
        /// </summary>
        private Android.OS.PowerManager.WakeLock mWakeLock;
        /// <summary>
        /// Cancels the worker loop. Its token is checked inside the loop, which exits on the first
        /// check after Cancel.
        /// </summary>
        private CancellationTokenSource cts;
       
        /// <summary>
        /// Last battery percentage from CheckBattery; it is sent with each heartbeat.
        /// </summary>
        private int batperc = 0;
     
        
        
        /// <summary>
        /// Comma-separated signature rows read by DroneCheck_App, CompareSSID and CompareBSSID.
        /// Field 0 is an SSID fragment, field 1 the make, field 3 the model and field 4 a BSSID.
        /// </summary>
        private System.Collections.ArrayList droneList = new System.Collections.ArrayList();
        
        /// <summary>
        /// Rows of the form "ssid fragment,bssid" read by CompareNOT; AppnotList has the same
        /// layout and is read by CompareNOT_App.
        /// </summary>
        private System.Collections.ArrayList notList = new System.Collections.ArrayList();
        
        private System.Collections.ArrayList AppnotList = new System.Collections.ArrayList();

        /// <summary>
        /// Set as a side effect by CompareSSID and CompareBSSID when a row matches.
        /// </summary>
        private string DroneModelName = "";
        
        private string DroneMake = "";
        
      

        private bool bList = true;
        
       
       
        /// <summary>
        /// True once StartPro has wired up SignalR. OnCreate resets it so that a new service
        /// instance connects again.
        /// </summary>
        private bool bPro = false;
       

        /// <summary>
        /// Starts three minutes in the past so the first loop pass sends a heartbeat at once,
        /// whatever iHeartBeat is.
        /// </summary>
        private DateTime lastHeartBeat = DateTime.Now.AddMinutes(-3);
        /// <summary>
        /// Heartbeat period in minutes, chosen from the battery level on each pass: 1 above 50%, 2
        /// from 21% to 50%, and 3 below 21%. It also records the previous tier, so the location
        /// interval changes only when the tier steps down.
        /// </summary>
        private int iHeartBeat = 2;
       
       
      


        /// <summary>
        /// Written by UpdateCallState.
        /// </summary>
        private Android.Telephony.CallState  _callstate;
        

        /// <summary>
        /// Alert sound player. MakeNoise replaces it each time it plays, and OnDestroy stops and
        /// releases it.
        /// </summary>
        private Android.Media.MediaPlayer _player;

        /// <summary>
        /// Fallback ignore list. checkIgnoreList replaces it with DroneWatcherApp.ignoreList
        /// whenever that static list is non-null.
        /// </summary>
        private List<string> ignoreList = new List<string>();

  

        /// <summary>
        /// Fallback mute list. checkmutelist swaps in DroneWatcherApp.muteList when that static
        /// list is non-null.
        /// </summary>
        private List<string> muteList = new List<string>();


       
        /// <summary>
        /// Last binder handed out; OnBind returns it even when creating a new one fails.
        /// </summary>
        private IBinder binder;
       
        private bool bSSID = false;
        private bool bBSSID = false;
        private bool bDrone = false;
        private bool bNOT = false;
        private bool bTesting = false;
        private bool bDebug = false;
        

        /// <summary>
        /// Seconds the worker loop sleeps per pass: 9 normally and 5 while a local drone is
        /// detected. Both values also act as state markers when the location interval is switched.
        /// </summary>
        private int idelay = 9;

        /// <summary>
        /// All four events start with an empty delegate so they can be raised without a null check.
        /// signalR adds the subscriber that actually sends to mGroupSendDetection.
        /// </summary>
        public event EventHandler<OnGroupsSendDetectionArgs> mGroupSendDetection = delegate { };

        public event EventHandler<OnDetectionArgs> mDetection = delegate { };
        
        public event EventHandler<OnServiceChangeArgs> mService = delegate { };

        /// <summary>
        /// Raised once, when the first non-zero latitude and longitude arrive and the map is not
        /// yet marked ready.
        /// </summary>
        public event EventHandler<OnLatLonEventArgs> mOnLatLonComplete = delegate { };


        /// <summary>
        /// Application object holding the shared state (location, device id, settings, flags) that
        /// this service reads and writes.
        /// </summary>
        private DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;

        /// <summary>
        /// Used only to check whether the GPS or network location provider is enabled.
        /// </summary>
        protected LocationManager LocMgr = Android.App.Application.Context.GetSystemService("location") as LocationManager;

        public const int SERVICE_RUNNING_NOTIFICATION_ID = 10000;

        /// <summary>
        /// Built in OnCreate only when Google Play Services is available. Most location methods
        /// check it for null before use.
        /// </summary>
        private GoogleApiClient apiClient;
        private LocationRequest locRequest;
        private bool _isGooglePlayServicesInstalled;
        /// <summary>
        /// Called on the main looper by the fused location provider after SetLocationService or
        /// ReSetLocationService. It copies the fix into the application object and keeps the
        /// previous accuracy when the new fix has none.
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location location)
        {
            Log.Debug("LocationClient", "Location updated");
          
            _app.mLat = location.Latitude;
            _app.mLon = location.Longitude;
           
            if (location.HasAccuracy)
            {
                
                _app.mAccuracy = location.Accuracy;
            }


        }

        /// <summary>
        /// Removes the location listener and disconnects the client if it is connected. It runs as
        /// async void from OnDestroy, so OnDestroy continues without waiting. If apiClient was
        /// never built, the IsConnected check throws, and the exception is caught and logged.
        /// </summary>
        private async void StopLocationService()
        {
           
            try
            {
                
              
                if (apiClient.IsConnected)
                {
                    await LocationServices.FusedLocationApi.RemoveLocationUpdates(apiClient, this);
                    apiClient.Disconnect();
                  
                }
               
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "StopLocationService error {0}", ex.Message);
             
            }

           
           
        }

        /// <summary>
        /// Pulls the fused provider's last known fix into the application object on demand. It does
        /// nothing without a connected client and fine-location permission, and keeps the old
        /// values when the provider has no fix yet.
        /// </summary>
        private void GetLocation()
        {
           
            try
            {
                
                if (apiClient != null && ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted && apiClient.IsConnected)
                {
                    var currentLocation = LocationServices.FusedLocationApi.GetLastLocation(apiClient);
                    if (currentLocation != null)
                    {
                        if (currentLocation.HasAccuracy)
                        {
                            _app.mAccuracy = currentLocation.Accuracy;
                        }
                        _app.mLat = currentLocation.Latitude;
                        _app.mLon = currentLocation.Longitude;
                        Log.Debug("LocationClient", "Last location printed");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "GetLocation error {0}", ex.Message);
                _app.WriteError(ex.Message, "GetLocation");
            }

        }
       
        /// <summary>
        /// Google API callback that follows apiClient.Connect in OnCreate. Location updates can
        /// only be requested once the client is connected, so this is where they start.
        /// </summary>
        public void OnConnected(Bundle bundle)
        {
            SetLocationService();
            Log.Info("LocationClient", "Now connected to client");
        }

        public void OnDisconnected()
        {
            Log.Info("LocationClient", "Now disconnected from client");
        }

        /// <summary>
        /// Only logs. No retry is made here, so location updates are not requested after a failed
        /// connection.
        /// </summary>
        public void OnConnectionFailed(Android.Gms.Common.ConnectionResult result)
        {
            Log.Info("LocationClient", "Connection failed, attempting to reach google play services");
        }

        public void OnConnectionSuspended(int cause)
        {
           
        }
        /// <summary>
        /// Requests high-accuracy updates every 60 s (fastest 500 ms), delivered to
        /// OnLocationChanged on the main looper, then stores the last known fix in location. It is
        /// called from OnConnected, from CatchMainMessage, and from the worker loop while location
        /// is still null. Unlike ReSetLocationService it does not check that the client is
        /// connected; any failure is caught and logged.
        /// </summary>
        private async void SetLocationService()
        {
            
            try
            {


                if ((apiClient != null) && ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted)
                {
                    locRequest = LocationRequest.Create().SetPriority(LocationRequest.PriorityHighAccuracy).SetFastestInterval(500).SetInterval(60000);
                    Log.Debug("LocationRequest", "Request priority set to status code {0}, interval set to {1} ms", locRequest.Priority.ToString(), locRequest.Interval.ToString());

                    await LocationServices.FusedLocationApi.RequestLocationUpdates(apiClient, locRequest, this, Looper.MainLooper);
                    // The worker loop tests this field for null and calls SetLocationService on
                    // every pass until a last-known fix is obtained.
                    location = LocationServices.FusedLocationApi.GetLastLocation(apiClient);
                   
                }


            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "SetLocationService {0}", ex.Message);
                _app.WriteError(ex.Message, "SetLocationService");

            }
        }
        /// <summary>
        /// Replaces the location request with a new interval. It removes this listener first so
        /// only one request is active, then re-requests with the same priority and fastest
        /// interval. It is called with 10000 ms while a drone is detected, 60000 ms when detections
        /// stop, and 120000 or 180000 ms as the battery drops.
        /// </summary>
        private async void ReSetLocationService(int intervalMs)
        {

            try
            {


                if (apiClient != null && ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted && apiClient.IsConnected)
                {
                    await LocationServices.FusedLocationApi.RemoveLocationUpdates(apiClient, this);


                    locRequest = LocationRequest.Create().SetPriority(LocationRequest.PriorityHighAccuracy).SetFastestInterval(500).SetInterval(intervalMs);
                    Log.Debug("LocationRequest", "Request priority set to status code {0}, interval set to {1} ms", locRequest.Priority.ToString(), locRequest.Interval.ToString());
                    await LocationServices.FusedLocationApi.RequestLocationUpdates(apiClient, locRequest, this, Looper.MainLooper);

                    location = LocationServices.FusedLocationApi.GetLastLocation(apiClient);
                   


                }


            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "ReSetLocationService {0}", ex.Message);
                _app.WriteError(ex.Message, "ReSetLocationService");

            }
        }

        /// <summary>
        /// Last-known fix stored by SetLocationService and ReSetLocationService; OnLocationChanged
        /// does not update it.
        /// </summary>
        private Android.Locations.Location location;

        public void UpdateCallState(CallState state, string incomingNumber)
        {
            _callstate = state;
        }

        private StateListener phoneStateListener;

        private TelephonyManager telephonyManager;

        /// <summary>
        /// Prepares per-instance state: it derives and persists the device id, starts SignalR for
        /// pro users, registers the call-state listener and connects Google location services.
        /// Scanning does not start here; RefreshWIFI starts it. Any exception is logged and
        /// recorded, and the steps after it are not run.
        /// </summary>
        public override void OnCreate()
        {
            try
            {
                base.OnCreate();
                Log.Debug(logTag, "OnCreate called in the Location Service");

                //check to see if thread is already running. bThreadRunning must be false in order to start thread
                bThreadRunning = false;
                


                //set to false because when the service is created, the pro user needs to check their status so set to false to restart
                bPro = false;

                //used simply to know whether the service was started
                _app.mService = true;

                
                NotificationManager notificationManager;
                notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
                //remove the daily report notification if it exists
                notificationManager.Cancel(0);

                // The MAC address from the current Wi-Fi connection info is combined with the
                // build serial to form the default device id.
                WifiManager wifiManager = (WifiManager)GetSystemService(Context.WifiService);
                string macAddress = wifiManager.ConnectionInfo.MacAddress;


                string serial;
                string manufacturer;

                serial = Android.OS.Build.Serial;
                manufacturer = Android.OS.Build.Manufacturer;

                // Default device id has the form "serial_mac". The branches below may replace it
                // with the manufacturer name plus a new GUID.
                phoneid = serial + "_" + macAddress;

                // Serials longer than ten characters whose first ten characters are exactly
                // "0123456789", and empty serials, get a GUID-based id. This happens when no id is
                // stored yet or the stored id equals the fixed string compared below. The first
                // branch also sets _app.mMinix when the manufacturer equals the literal.
                if (serial.Length > 10)
                {
                    if (serial.Substring(0, 10) == "0123456789")
                    {
                        if (manufacturer == "MINIX")
                        {
                            _app.mMinix = true;
                        }
                        if (_app.mDeviceId == null || _app.mDeviceId == "28670b3d07506627_02:00:00:00:00:00")
                        {
                            phoneid = manufacturer + "_" + System.Guid.NewGuid().ToString();
                        }
                    }
                }
                else if (serial.Length == 0)
                {
                    if (_app.mDeviceId == null || _app.mDeviceId == "28670b3d07506627_02:00:00:00:00:00")
                    {
                        phoneid = manufacturer + "_" + System.Guid.NewGuid().ToString();
                    }
                }

               
                // An id already held by the application object is kept, so the derived phoneid is
                // used only when there is none. The resulting id is then saved under "deviceID" in
                // the "DroneAlert" preferences every time.
                if (_app.mDeviceId == null)
                {
                    _app.mDeviceId = phoneid;
                }
               
                ISharedPreferencesEditor editor = Android.App.Application.Context.GetSharedPreferences("DroneAlert", Android.Content.FileCreationMode.Private).Edit();
                editor.PutString("deviceID", _app.mDeviceId);
                editor.Commit();


                // Pro users get the SignalR connection right away. The worker loop also calls
                // StartPro later if the version becomes "pro".
                if (_app.mAppVersion == "pro")
                {
                    StartPro();

                }


                // Call-state updates go to StateListener; OnDestroy unregisters it with
                // PhoneStateListenerFlags.None.
                phoneStateListener = new StateListener(this);
                telephonyManager = (TelephonyManager)GetSystemService(Context.TelephonyService);
                telephonyManager.Listen(phoneStateListener, PhoneStateListenerFlags.CallState);


                // apiClient is created only when Play Services is usable. Connect must follow
                // Build, and OnConnected then requests location updates.
                _isGooglePlayServicesInstalled = IsGooglePlayServicesInstalled();
                if (_isGooglePlayServicesInstalled)
                {
                    // intialise GoogleAPI setup
                    apiClient = new GoogleApiClient.Builder(Android.App.Application.Context, this, this)
                         .AddApi(Android.Gms.Location.LocationServices.API)
                         .AddConnectionCallbacks(this)
                         .AddOnConnectionFailedListener(this)
                         .Build();

                    locRequest = new LocationRequest();
                }
                else
                {
                    Log.Error("OnCreate", "Google Play Services is not installed");
                }


                if(_isGooglePlayServicesInstalled)
                {
                    apiClient.Connect();
                }
                
            }
            
            catch (Exception ex)
            {
                Log.Debug(logTag, "AlertService_OnCreate {0}", ex.Message);
                _app.WriteError((ex.InnerException)?.ToString() ?? ex.Message, "AlertService_OnCreate");
            }
           
        }

        /// <summary>
        /// Returns true only for ConnectionResult.Success. A user-resolvable problem is logged with
        /// its error text, and any other result or an exception gives false.
        /// </summary>
        bool IsGooglePlayServicesInstalled()
        {
            try
            {
                int queryResult = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
                if (queryResult == ConnectionResult.Success)
                {
                    Log.Info(logTag, "Google Play Services is installed on this device.");
                    return true;
                }

                if (GoogleApiAvailability.Instance.IsUserResolvableError(queryResult))
                {
                    var errorString = GoogleApiAvailability.Instance.GetErrorString(queryResult);
                    Log.Error(logTag, "There is a problem with Google Play Services on this device: {0} - {1}", queryResult, errorString);
                }

                return false;
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "IsGooglePlayServicesInstalled {0}", ex.Message);
                _app.WriteError(ex.Message, "IsGooglePlayServicesInstalled");
                return false;
            }


        }
        
        /// <summary>
        /// Tears the service down in a fixed order: location updates, an "off" notification, the
        /// shared drone service, the player, the wake lock, the loop token, the call listener, and
        /// finally the mService flag and event. A throw at any step skips all later steps,
        /// including base.OnDestroy.
        /// </summary>
        public override void OnDestroy()
        {
           
            try
            {
                StopLocationService();
               
                NotifyMessage("DroneWatcher", GetString(Resource.String.AlertServiceOff), 0);
                // Disposes the application's _droneservice object before local resources are
                // released.
                _app._droneservice.Dispose();

                if (_player != null)
                {
                    _player.Stop();
                    _player.Release();
                }
                mWakeLock?.Release();
                // After Cancel, the worker loop leaves at its next cancellation check after
                // waking, and calls StopForeGroundService on the way out.
                cts?.Cancel();
                telephonyManager.Listen(phoneStateListener, PhoneStateListenerFlags.None);
               
                _app.mService = false;
                mService(this, new OnServiceChangeArgs(false));

                base.OnDestroy();
                Log.Debug(logTag, "OnDestroy: drone service is becoming inactive");
            }

            
            catch (Exception ex)
            {
                Log.Debug(logTag, "OnDestroy error {0}", ex.Message);
            }
        }

        
        /// <summary>
        /// Every start request re-runs StartServiceInForeground. Sticky is returned even after an
        /// error, so the system recreates the service if it kills it.
        /// </summary>
        public override Android.App.StartCommandResult OnStartCommand(Android.Content.Intent intent, Android.App.StartCommandFlags flags, int startId)
        {
            try
            {
                Log.Debug(logTag, "OnStartCommand called");

                StartServiceInForeground();

                return StartCommandResult.Sticky;
            }
            
            catch (Exception ex)
            {
                Log.Debug(logTag, "OnStartCommand error {0}", ex.Message);

                return StartCommandResult.Sticky;
            }
        }

        /// <summary>
        /// _app.OnGoingNotification is called before _app.ongoing is passed to StartForeground
        /// under id 64. Failures are logged here and not thrown back to OnStartCommand.
        /// </summary>
        private void StartServiceInForeground()
        {
            try
            {

                Log.Debug(logTag, "StartServiceInForeground");
                _app.OnGoingNotification();
                StartForeground(64, _app.ongoing);
            }
            
            catch (Exception ex)
            {
                Log.Debug(logTag, "StartServiceInForeground error {0}", ex.Message);
                _app.WriteError(ex.Message, "StartServiceInForeground");

            }           
           
        }


        /// <summary>
        /// Removes the foreground state together with its notification (the true argument). The
        /// worker loop calls it when it exits.
        /// </summary>
        public void StopForeGroundService()
        {
            try
            {
                Log.Debug(logTag, "StopForeGroundService");
                StopForeground(true);
            }
            catch(Exception ex)
            {
                Log.Debug(logTag, "StopForeGroundServiceerror {0}", ex.Message);
                _app.WriteError(ex.Message, "StopForeGroundService");
            }
        }

        /// <summary>
        /// Handles commands from the main activity. "start location service" re-requests updates,
        /// and "visual" marks the next scan pass to record every access point and broadcasts a
        /// visual report to the group. A message starting with "registered" is rewritten to exactly
        /// "registered" on the caller's args object. Any other message shorter than ten characters
        /// makes Substring throw, which is caught and logged.
        /// </summary>
        public void CatchMainMessage(MainActivity.OnGroupsSignalRArgs e)
        {
            try
            {
                Log.Debug(logTag, "CatchMainMessage {0}", e);
                if (e.Message == "start location service")
                {
                    SetLocationService();
                }
                else if (e.Message == "visual")
                {
                    // bCatchAll makes the next worker pass call WriteAll_SQL for every scan
                    // result; the loop clears it after that pass.
                    _app.bCatchAll = true;
                    mGroupSendDetection(this, new OnGroupsSendDetectionArgs(e.Group, _app.mDeviceId, e.Message, e.Member));
                }
                else if (e.Message.Substring(0, 10) == "registered")
                {
                    e.Message = "registered";
                }
            }
            catch(Exception ex)
            {
                Log.Debug(logTag, "CatchMainMessage {0}", ex.Message.ToString());
            }

        }

        /// <summary>
        /// The bPro guard means signalR runs, and its event subscriber is added, once per service
        /// instance. bPro is set as soon as signalR returns control, which is before the hub
        /// connection has finished starting.
        /// </summary>
        public void StartPro()
        {
            try
            {
                if (bPro != true)
                {
                    signalR();
                    bPro = true;
                }
            }
            
            catch (Exception ex)
            {
                Log.Debug(logTag, "StartPro error {0}", ex.Message);
            }
        }

        /// <summary>
        /// Each bind creates a new AlertServiceBinder around this instance. If that throws, the
        /// previous binder, possibly null, is returned.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            try
            {
                binder = new AlertServiceBinder(this);
                
                return binder;
            }
            
            catch (Exception ex)
            {
                Log.Debug(logTag, "OnBind error {0}", ex.Message);
                return binder;
            }


        }
        

        /// <summary>
        /// Starts the scanning worker: it raises mService(true), takes the wake lock once and
        /// queues one thread-pool loop guarded by bThreadRunning. Each pass sleeps idelay seconds,
        /// checks cancellation and settings, scans Wi-Fi and classifies results through dw_sql. It
        /// then merges group, registered and RF entries, alerts, sends a heartbeat when due and
        /// raises mDetection. Calling RefreshWIFI again while the loop runs only re-raises the
        /// event and resets iHeartBeat to 1.
        /// </summary>
        public void RefreshWIFI()
        {
            
            try
            {
                
                Log.Debug(logTag, "RefreshWIFI");
                mService(this, new OnServiceChangeArgs(true));

                // A fresh start assumes the top battery tier; the first pass corrects it from
                // CheckBattery.
                iHeartBeat = 1;
                // Captured by the loop closure so the midnight list refresh happens once per
                // night. It is set during hour 0 and cleared during hour 1.
                bool bDailyRefresh = false;


                Android.OS.PowerManager powerManager = (Android.OS.PowerManager)GetSystemService(Context.PowerService);
                if (mWakeLock == null)
                {
                    mWakeLock = powerManager.NewWakeLock(Android.OS.WakeLockFlags.Partial, "My WakeLock Tag");
                    mWakeLock.Acquire();
                }

                WifiManager wifiManager = (WifiManager)GetSystemService(Context.WifiService);
               


                if (bThreadRunning != true)
                {
                    Log.Debug(logTag, "ThreadPool Starting");

                    bThreadRunning = true;
                    
                    // dw_sql.iSetLists is set to 1 here at thread start and again once each
                    // midnight.
                    dw_sql.iSetLists = 1;
                    
                    cts = new CancellationTokenSource();
                    
                    // The loop body runs on a thread-pool thread, so the location, notification
                    // and event calls made from it happen off the main thread. The token passed
                    // here is the one cts cancels.
                    ThreadPool.QueueUserWorkItem(tok => 
                    {
                        var wtok = (CancellationToken)tok;
                        while (!wtok.IsCancellationRequested)
                        {
                           
                          

                            Log.Debug(logTag, "ThreadPool Loop");
                            // The sleep comes first, so the first scan happens idelay seconds
                            // after start and each pass takes at least that long.
                            Thread.Sleep(TimeSpan.FromSeconds(idelay));
                            // Until a last-known fix is stored, location updates are requested
                            // again on every pass.
                            if (location == null)
                            {
                                 SetLocationService();
                                
                            }
                                                                                 
                            var now = DateTime.Now;                                            

                            // Example: a pass at 00:04 sets iSetLists and the flag, and passes
                            // until 00:59 do nothing. The first pass during hour 1 clears the flag
                            // for the next night. A night with no pass during hour 0 skips the
                            // refresh.
                            if (now.Hour == 0 && bDailyRefresh == false)
                            {
                                dw_sql.iSetLists = 1;
                                bDailyRefresh = true;

                            }
                            else
                            {
                                now = DateTime.Now;
                                if (now.Hour == 1)
                                {
                                    if (bDailyRefresh)
                                    {
                                        bDailyRefresh = false;
                                    }
                                }
                            }


                            // Exits when the application marks the service stopped or the token is
                            // cancelled. The foreground notification is removed before leaving.
                            if (_app.mService == false || wtok.IsCancellationRequested)
                                    {
                                        cts.Cancel();
                                        StopForeGroundService();
                                        break;
                                    }

                            // Lets a user who becomes pro while the service runs get a SignalR
                            // connection without a restart.
                            if (_app.mAppVersion == "pro" && bPro == false)
                            {
                                StartPro();
                            }


                            // mMapReady makes this fire once: the first pass after both
                            // coordinates become non-zero raises mOnLatLonComplete.
                            if(_app.mLat != 0 && _app.mLon != 0 && !_app.mMapReady)
                            {
                                _app.mMapReady = true;
                                mOnLatLonComplete(this, new OnLatLonEventArgs(true));
                            }


                            if (_app.mAppVersion == "pro")
                            {
                                
                                // Pro users send "checkit" on each pass. The signalR subscriber
                                // turns it into a hub message check for this device instead of a
                                // group broadcast.
                                mGroupSendDetection(this, new OnGroupsSendDetectionArgs("group", _app.mDeviceId, "checkit", "na"));
                            }

                            // With both providers off, a notification is posted on every pass;
                            // notificationId 2 only selects the error icon.
                            if (!LocMgr.IsProviderEnabled(LocationManager.GpsProvider) && !LocMgr.IsProviderEnabled(LocationManager.NetworkProvider)) // Need external location permission
                            {
                                NotifyMessage("DroneWatcher", GetString(Resource.String.LocationServicesOff), 2);
                            }

                            if (!wifiManager.IsWifiEnabled)
                            {
                                NotifyMessage("DroneWatcher", GetString(Resource.String.WifiOn), 0);
                            }

                           
                                // StartScan only asks for a new scan. ScanResults returns the
                                // latest available list, which may come from an earlier scan.
                                wifiManager.StartScan();

                            IList<ScanResult> scanResults = wifiManager.ScanResults;
                            bool bNoise = false;
                            // CheckBattery returns 2 on failure, which lands in the lowest tier.
                            batperc = CheckBattery();

                            // Example: a 60% reading sets tier 1. A later 40% reading resets
                            // location updates to 120000 ms and sets tier 2, and a 15% reading
                            // after that resets them to 180000 ms and sets tier 3.
                            if (batperc > 50)
                            {
                                
                                iHeartBeat = 1;

                            }
                            else if (batperc <= 50 && batperc >= 21)
                            {
                                if (iHeartBeat == 1)
                                {
                                    ReSetLocationService(120000);
                                }
                                iHeartBeat = 2;

                            }
                            else
                            {
                                if (iHeartBeat == 2)
                                {
                                    ReSetLocationService(180000);
                                }
                                iHeartBeat = 3;

                            }


                            if ( DetectedDroneList == null)
                            {
                                DetectedDroneList = new List<DroneEntry>();                                                               
                            }
                            // Cleared, not reallocated, so the list given to mDetection handlers
                            // on the previous pass is emptied here.
                            DetectedDroneList.Clear();

                            foreach (ScanResult result in scanResults)
                            {
                                
                                    // Catch-all mode logs every scan result, drone or not, with
                                    // the current position, bearing, accuracy and app version.
                                    if (_app.bCatchAll == true)
                                    {
                                        string mylat = (_app.mLat).ToString();
                                        string mylon = (_app.mLon).ToString();
                                        string mybearing = bearing.ToString();
                                        string myaccuracy = (_app.mAccuracy).ToString();
                                        string newver = _app.versionName;
                                        

                                             dw_sql.WriteAll_SQL(result.Bssid, result.Ssid, result.Level.ToString(), mylat, mylon, mybearing, newver, myaccuracy);
                                        
                                    }
                                

                                // Only SSIDs longer than three characters are checked against
                                // drone signatures; hidden networks and short names are skipped.
                                if (result.Ssid.Length > 3)
                                {
                                   
                                    // The scan values are copied into dw_sql before bdronecheck is
                                    // read. The make and model used below are read back from
                                    // dw_sql afterwards.
                                    dw_sql.signal = result.Level.ToString();
                                    
                                    dw_sql.bearing = bearing.ToString();
                                    dw_sql.newSSID = result.Ssid;
                                    dw_sql.newBSSID = result.Bssid;

                                    if (dw_sql.bdronecheck)
                                        {
                                            //required bool to know when to stop
                                            bDrone = true;
                                           


                                            Log.Debug(logTag, "Drone detected");                                                                                                                                                          

                                           
                                            // The ignore list only keeps a drone out of the
                                            // displayed list and the alert sound. The SQL write
                                            // and the group broadcast below still happen for
                                            // ignored SSIDs.
                                            if (!checkIgnoreList(result.Ssid))
                                            {
                                                bAnyDrones = true;

                                            //need this object for the detected window
                                            DetectedDroneList.Add(
                                                   new DroneEntry()
                                                   {
                                                       BSSID = dw_sql.newBSSID,
                                                       SSID = dw_sql.newSSID,
                                                       Make = dw_sql.dronemake,
                                                       ModelName = dw_sql.dronemodelname,
                                                       Signal = int.Parse(dw_sql.signal)
                                                   });


                                                // bNoise latches: once one listed drone allows
                                                // sound, CheckNoise is not called again during this
                                                // pass.
                                                if (!bNoise)
                                                {

                                                    bNoise = CheckNoise(result.Ssid);
                                                }
                                                
                                            }

                                            // Refreshes the position right before the detection
                                            // row is written, so the record carries the newest
                                            // last-known fix.
                                            GetLocation();

                                            string newver = _app.versionName;
                                            
                                            string myaccuracy;

                                            string mylon = (_app.mLon).ToString();
                                            string mylat = (_app.mLat).ToString();
                                            myaccuracy = (_app.mAccuracy).ToString();
                                           
                                            
                                            dw_sql.Write_SQL(dw_sql.newBSSID, dw_sql.newSSID, (dw_sql.signal).ToString(), mylat, mylon, dw_sql.bearing, newver, myaccuracy);


                                            // Broadcasts the detection to the group as
                                            // "detection:make:model:lat:lon:bearing:signal", with
                                            // the BSSID as group and the SSID as member. The
                                            // subscriber encrypts it before sending.
                                            mGroupSendDetection(this, new OnGroupsSendDetectionArgs(dw_sql.newBSSID, _app.mDeviceId, "detection:" + dw_sql.dronemake + ":" + dw_sql.dronemodelname + ":" + _app.mLat + ":" + _app.mLon + ":" + dw_sql.bearing + ":" + dw_sql.signal,dw_sql.newSSID ));
                                            
                                        }

                                        else
                                        {
                                            bDrone = false;
                                        }

                                    }

                                  
                                }


                            
                            // Catch-all mode lasts exactly one pass.
                            if (_app.bCatchAll == true)
                            {
                                _app.bCatchAll = false;
                            }

                            
                            // Group entries older than 30 seconds are skipped. If no entry is both
                            // recent and non-ignored, both parallel lists are cleared together so
                            // their indexes stay aligned.
                            if (_GroupDrone != null)
                            {
                                lock (_GroupDrone)
                                {
                                    int j = 0;
                                    bool anyShown = false;
                                    foreach (DroneEntry drone  in _GroupDrone)
                                    {
                                        if (!checkIgnoreList(drone.SSID))
                                        {
                                            // j counts every entry, ignored ones included, so it
                                            // remains the matching index into _GroupDroneDate.
                                            var dtlist = _GroupDroneDate[j];
                                            var dtMakeLess = DateTime.Now;
                                            dtMakeLess = dtMakeLess.AddSeconds(-30);


                                            // Example: an entry received at 12:00:00 is shown on
                                            // passes up to 12:00:30 and skipped afterwards. It is
                                            // removed only when a pass finds nothing at all to
                                            // show.
                                            if (dtlist >= dtMakeLess)
                                            {
                                                DetectedDroneList.Add(drone);
                                                if (!bNoise)
                                                {
                                                    bNoise = CheckNoise(drone.SSID);
                                                }

                                                bAnyDrones = true;
                                                anyShown = true;
                                            }
                                        }
                                        j++;
                                    }
                                    if (anyShown == false)
                                    {
                                        _GroupDroneDate.Clear();
                                        _GroupDrone.Clear();
                                    }
                                }

                            }

                            // Registered entries from the heartbeat reply are shown on every pass,
                            // with no age limit. The list is cleared here only when it is empty or
                            // every entry is ignored.
                            if(_RegisteredDrone != null)
                            {
                                bool anyShown = false;
                                foreach (DroneEntry drone in new List<DroneEntry>(_RegisteredDrone))
                                {
                                    if (!checkIgnoreList(drone.SSID))
                                    {
                                        

                                            DetectedDroneList.Add(drone);
                                            if (!bNoise)
                                            {
                                                bNoise = CheckNoise(drone.SSID);
                                            }

                                            bAnyDrones = true;
                                            anyShown = true;
                                        
                                    }
                                }
                                if (anyShown == false)
                                {
                                    _RegisteredDrone.Clear();
                                    
                                }

                            }

                            // RF entries are copied in with Signal 0. Unlike the other sources,
                            // they are not filtered by the ignore list, and they neither trigger
                            // sound nor set bAnyDrones.
                            if (_RFDrone != null)
                            {
                                bool anyShown = false;
                                foreach (DroneEntry drone in new List<DroneEntry>(_RFDrone))
                                {                                                                               
                                    DetectedDroneList.Add(
                                           new DroneEntry
                                           {
                                               BSSID = drone.BSSID,
                                               SSID = drone.SSID,
                                               Make = drone.Make,
                                               ModelName = drone.ModelName,
                                               Signal = 0
                                           });
                                    
                                    anyShown = true;
                                }
                                if (anyShown == false)
                                {
                                    _RFDrone.Clear();

                                }

                            }




                            // Example of the delay switch: a local detection while idelay is 9
                            // sets idelay to 5 and a 10000 ms location interval. The first pass
                            // with no listed drones sets idelay back to 9 and the interval to
                            // 60000 ms.
                            if (bAnyDrones == false)
                            {
                                Log.Debug(logTag, "no drones detected");

                                if(idelay == 5)//5 means the drone is being detected, we need to slow down api pings
                                {
                                    idelay = 9;
                                    ReSetLocationService(60000);
                                }
                            }
                            else
                            {
                               
                                    if ( bNoise == true)
                                    {
                                        MakeNoise();
                                    }


                                    // Vibrates for 1000 ms on every pass that lists a drone,
                                    // whatever the mute settings.
                                    if (_app.mVibrate)
                                    {
                                       var vibe = (Vibrator)GetSystemService(Context.VibratorService);
                                       vibe.Vibrate(1000);

                                    }

                                    // bDrone holds the verdict for the last scan result with an
                                    // SSID longer than three characters, not for the pass as a
                                    // whole. So group, registered or RF entries alone cannot lower
                                    // idelay.
                                    if (idelay == 9 && bDrone == true)
                                    {
                                        idelay = 5;
                                        ReSetLocationService(10000);
                                    }
                               

                            }



                            //this is to let the web service know this device is still alive
                            if (lastHeartBeat.AddMinutes(iHeartBeat) <= DateTime.Now)
                            {

                                try
                                {
                                    GetLocation();
                                }
                                catch(Exception ex)
                                {
                                    _app.WriteError(ex.Message, "RefreshWIFI_GetLocation");
                                }
                                // A heartbeat is due once iHeartBeat minutes have passed since the
                                // last one. For example, in tier 2 with a last heartbeat at 10:00,
                                // the first pass at or after 10:02 sends it. WriteHeartBeat runs
                                // synchronously on this thread and can add registered and RF
                                // entries for the next pass.
                                WriteHeartBeat(_app.mDeviceId);
                                lastHeartBeat = DateTime.Now;
                            }

                            //reset variable
                            bAnyDrones = false;

                            if(DetectedDroneList == null)
                            {
                                DetectedDroneList = new List<DroneEntry>();
                            }
                            // Raised on every pass, including passes with an empty list, so
                            // listeners can clear their display.
                            mDetection(this, new OnDetectionArgs(DetectedDroneList));

                            scanResults.Clear();




                        }

                        return;
                    }, cts.Token);

                }

            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "RefreshWIFI error {0}", ex.Message);
                _app.WriteError(ex.Message, "RefreshWIFI");
            }

        }

        /// <summary>
        /// Classifies one access point against droneList and returns "make*model" on a match or the
        /// string "false". For each row, a BSSID match (field 4, case-insensitive equality) is
        /// tested first, and the SSID fragment test (field 0 contained in the SSID) runs only when
        /// the BSSID differs. Outcome precedence is: a BSSID row whose fragment is also in the
        /// SSID, then a BSSID row plus a separate SSID row, then BSSID only, then SSID only.
        /// </summary>
        public string DroneCheck_App(string bssid, string ssid)
        {
            try
            {
                Log.Debug(logTag, "DroneCheck_App");


                string found = "false";

                bool bBSFound = false;
                bool bSSFound = false;
                bool bBSSSFound_Reverse = false;

                string foundBS_Make = "";
                string foundBS_Model = "";

                string reverseBSSSID_Make = "";
                string reverseBSSSID_Model = "";

                //using app string arraylist instead of sqlite
                if (droneList.Count > 0)
                { 
                    foreach (string item in droneList)
                    {
                        if (item != "")
                        {

                            char[] sep = { ',' };
                            // A row with fewer than five fields makes the indexing below throw,
                            // and the catch turns the whole check into "false".
                            string[] llist = item.Split(sep);

                            // need to get only those for mac address
                            if (bssid.ToLower() == llist[4].ToLower())
                            {
                                // A later matching row overwrites the make and model of an earlier
                                // one, so the last match wins.
                                bBSFound = true;
                                foundBS_Make = llist[1];
                                foundBS_Model = llist[3];
                                
                                //also check reverse SSID since some of the APP status bar entries are just SSID Names
                                if ((ssid.Length >= llist[0].Length) && (llist[0].Length != 0) && (ssid.ToLower().Contains(llist[0].ToLower())))
                                {
                                    bBSSSFound_Reverse = true;
                                    reverseBSSSID_Make = llist[1];
                                    reverseBSSSID_Model = llist[3];
                                }

                            }
                            
                            //check to see if the SSID is found and if the length is greater than zero                              
                            else if ( (ssid.Length >= llist[0].Length) && (llist[0].Length != 0) && (ssid.ToLower().Contains(llist[0].ToLower())))
                            {
                                bSSFound = true;
                                foundBS_Make = llist[1];
                                foundBS_Model = llist[3];
                            }



                        }

                    }
                }

                // Example: with the row "abc,MakeA,x,ModelB,aa:bb:cc", a BSSID of "AA:BB:CC" and
                // the SSID "my-abc-1" give "MakeA*ModelB" through this branch.
                if (bBSSSFound_Reverse == true)
                {
                    found = reverseBSSSID_Make + "*" + reverseBSSSID_Model;
                }

                else if (bBSFound == true && bSSFound != false)
                {
                    // When both kinds of match exist and the SSID contains "spark", the result is
                    // "false" unless the BSSID equals the literal "60:60:1f".
                    if (bssid != "60:60:1f" && ssid.ToLower().Contains("spark"))
                    {
                        found = "false";

                    }
                    else
                    {
                        found = foundBS_Make + "*" + foundBS_Model;
                    }

                }
                else if (bBSFound == true)
                {
                    // A BSSID match with no SSID support is accepted only for the literal
                    // "60:60:1f", which returns a fixed make and model string.
                    if (bssid == "60:60:1f")
                    {
                        found = "DJI*DJI DRONE";
                    }
                    else
                    {
                        found = "false";
                    }
                        
                }
                
                else if (bSSFound == true)
                {
                    //Specifically looking for SSIDs used on cheaper drones
                    if (ssid.ToLower().Contains("wifidrone") || ssid.ToLower().Contains("wififpv") || ssid.ToLower().Contains("wifi fpv") || ssid.ToLower().Contains("wifi_fpv") || ssid.ToLower().Contains("wifiufo") || ssid.ToLower().Contains("wifi avin") || ssid.ToLower().Contains("wifi_avin") || ssid.ToLower().Contains("venomfpv") || ssid.ToLower().Contains("360 flight") || ssid.ToLower().Contains("360-l flight") || ssid.ToLower().Contains("360-m flight"))
                    {
                        // An SSID-only match counts only if the SSID also contains one of the
                        // fixed fragments in the condition above; otherwise the result is "false".
                        found = foundBS_Make + "*" + foundBS_Model;


                    }
                    else
                    {
                        found = "false";
                    }

                    
                }


                else
                {
                    found = "false";
                }

                return found;
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "DroneCheck_App error {0}", ex.Message);
                
                _app.WriteError(ex.Message, "DroneCheck_App");
                return "false";

            }




        }

        /// <summary>
        /// Returns true on the first droneList row whose non-empty field 0 occurs in newSSID,
        /// compared case-insensitively, and records that row's make and model in DroneMake and
        /// DroneModelName. Rows with fewer than five fields are skipped rather than failing the
        /// search.
        /// </summary>
        public bool CompareSSID(string newSSID)
        {
            try
            {
                if (droneList.Count > 0)
                {
                    
                    foreach (string item in droneList)
                    {
                        if(item != "")
                        {

                            char[] sep = { ',' };

                            // Split the string on the comma. Chops out the comma
                            // and sticks each string value in an array.
                            string[] llist = item.Split(sep);
                            if(llist.Length >= 5)
                            {
                                if ((newSSID.Length >= llist[0].Length) && (llist[0].Length != 0) && (newSSID.ToLower().Contains(llist[0].ToLower())))
                                {
                                    DroneModelName = llist[3];
                                    DroneMake = llist[1];                                    
                                    return true;
                                }

                            }
                            else
                            {
                                continue;
                            }



                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "CompareSSID error {0}", ex.Message);
                _app.WriteError(ex.Message, "CompareSSID");
                return false;
            }



        }

        /// <summary>
        /// Same scan as CompareSSID, but matches field 4 against the whole BSSID with
        /// case-insensitive equality.
        /// </summary>
        public bool CompareBSSID(string newBSSID)
        {
            try
            {
                if (droneList.Count > 0)
                {
                    
                    foreach (string item in droneList)
                    {
                        if (item != "")
                        {

                            char[] sep = { ',' };

                            // Split the string on the comma. Chops out the comma
                            // and sticks each string value in an array.
                            string[] llist = item.Split(sep);
                            if (llist.Length >= 5)
                            {
                                if (newBSSID.ToLower() == llist[4].ToLower())
                                {
                                    DroneModelName = llist[3];
                                    DroneMake = llist[1];                                    
                                    return true;
                                }

                            }
                            else
                            {
                                continue;
                            }}
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "CompareBSSID error {0}", ex.Message);
                _app.WriteError(ex.Message, "CompareBSSID");
                return false;
            }



        }
        /// <summary>
        /// True when a notList row matches both ways: field 1 equals the BSSID and field 0 occurs
        /// in the SSID, both case-insensitively. Empty and "Error" rows are skipped. A row without
        /// a comma makes llist[1] throw, which ends the whole search with false.
        /// </summary>
        public bool CompareNOT(string newSSID, string newBSSID)
        {
            try
            {
                ArrayList current = notList;
                
                if (current.Count > 0)
                {
                    foreach (string item in current)
                    {
                        if (item != "" && item != "Error")
                        {

                            char[] sep = { ',' };

                            // Split the string on the comma. Chops out the comma
                            // and sticks each string value in an array.
                            string[] llist = item.Split(sep);

                            // An empty field 0 matches every SSID, because Contains("") is true,
                            // so only the BSSID decides.
                            if ((newBSSID.ToLower() == llist[1].ToLower()) && (newSSID.ToLower().Contains(llist[0].ToLower())))
                            {
                               //the ssid and bssid is on the not list
                                return true;
                            }
                        }
                    }


                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "CompareNOT error {0}", ex.Message);
                _app.WriteError(ex.Message, "CompareNOT");
                return false;
            }



        }

        /// <summary>
        /// Same test as CompareNOT, run over AppnotList. Here only empty rows are skipped, so an
        /// "Error" row with no comma ends the search with false through the catch.
        /// </summary>
        public bool CompareNOT_App(string newSSID, string newBSSID)
        {
            try
            {
                ArrayList current = AppnotList;

                if (current.Count > 0)
                {
                    foreach (string item in current)
                    {
                        if (item != "")
                        {

                            char[] sep = { ',' };

                            // Split the string on the comma. Chops out the comma
                            // and sticks each string value in an array.
                            string[] llist = item.Split(sep);

                            if ((newBSSID.ToLower() == llist[1].ToLower()) && (newSSID.ToLower().Contains(llist[0].ToLower())))
                            {
                                //the ssid and bssid is on the not list
                                return true;
                            }
                        }
                    }


                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "CompareNOT_App error {0}", ex.Message);
                _app.WriteError(ex.Message, "CompareNOT_App");
                return false;
            }



        }
        /// <summary>
        /// Exact, case-sensitive SSID match against the ignore list. When
        /// DroneWatcherApp.ignoreList is non-null it replaces the local list first, so the static
        /// list is what gets searched whenever it exists.
        /// </summary>
        public bool checkIgnoreList(string newSSID)
        {
            try
            {
                Log.Debug(logTag, "checkIgnoreList");

                if (DroneWatcherApp.ignoreList != null)
                {
                    ignoreList = DroneWatcherApp.ignoreList;
                }




                if (ignoreList.Count > 0)
                {
                    foreach (string item in ignoreList)
                    {
                        if (item == newSSID)
                        {
                            Log.Debug(logTag, newSSID + " is ignored");
                            return true;
                        }
                    }


                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "checkIgnoreList error {0}", ex.Message);
                
                _app.WriteError(ex.Message, "checkIgnoreList");
                return false;
            }

        }

        /// <summary>
        /// Same pattern as checkIgnoreList, applied to the mute list; it is reached only through
        /// CheckNoise.
        /// </summary>
        public bool checkmutelist(string newSSID)
        {
            try
            {
                Log.Debug(logTag, "checkmutlist");

                if (DroneWatcherApp.muteList != null)
                {
                    muteList = DroneWatcherApp.muteList;
                }




                if (muteList.Count > 0)
                {
                    foreach (string item in muteList)
                    {
                        if (item == newSSID)
                        {
                            return true;
                        }
                    }


                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "checkmutelist error {0}", ex.Message);
                _app.WriteError(ex.Message, "checkmutelist");
                return false;
            }

        }
        /// <summary>
        /// Decides whether a drone may sound an alert. It returns false when all sounds are muted
        /// or the SSID is on the mute list, and true otherwise. Errors also give false, so a
        /// failure means silence.
        /// </summary>
        public bool CheckNoise(string newSSID)
        {

            try
            {
                Log.Debug(logTag, "CheckNoise");

                    if (_app.mMuteAll == false)
                    {
                        if (checkmutelist(newSSID))
                        {
                            Log.Debug(logTag, newSSID + " is muted");
                            return false;
                        }

                    }

                    else
                    {
                        return false;
                    }

                return true;

            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "CheckNoise error {0}", ex.Message);
                _app.WriteError(ex.Message, "CheckNoise");
                return false;
            }

        }

        /// <summary>
        /// Plays the selected alert sound once, only while the service flag is set and the phone's
        /// call state is idle. Returns true whenever the service flag is set, even when a call
        /// blocked the sound, and false otherwise or on error.
        /// </summary>
        public bool MakeNoise()
        {
            try
            {
                Log.Debug(logTag, "MakeNoise");
                if (_app.mService == true)
                {

                    if (telephonyManager.CallState == CallState.Idle)
                    {
                        // Any previous player is released and disposed before a new one is
                        // assigned, so at most one player from this method stays alive.
                        if (_player == null)
                        {
                            _player = new MediaPlayer();
                        }
                        else
                        {
                            _player.Release();
                            _player.Dispose();
                            _player = new MediaPlayer();
                        }

                        _player.Reset();
                        _player.Release();
                        // mISound picks the sound: the values 0 to 5 map to the six raw resources
                        // in order, and any other value falls back to the same sound as 0.
                        if (_app.mISound == 0)
                        {
                            _player = MediaPlayer.Create(this, Resource.Raw.drone_scout);
                        }
                        else if (_app.mISound == 1)
                        {
                            _player = MediaPlayer.Create(this, Resource.Raw.drone_store);
                        }
                        else if (_app.mISound == 2)
                        {
                            _player = MediaPlayer.Create(this, Resource.Raw.drone_guard);
                        }
                        else if (_app.mISound == 3)
                        {
                            _player = MediaPlayer.Create(this, Resource.Raw.drone_lab);
                        }
                        else if (_app.mISound == 4)
                        {
                            _player = MediaPlayer.Create(this, Resource.Raw.drone_beep);
                        }
                        else if (_app.mISound == 5)
                        {
                            _player = MediaPlayer.Create(this, Resource.Raw.fpv);
                        }
                        else
                        {
                            //default
                            _player = MediaPlayer.Create(this, Resource.Raw.drone_scout);
                        }


                        _player.Start();
                    }
                    return true;
                }

                return false;

            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "MakeNoise error {0}", ex.Message + " " +( ex.InnerException)?.ToString());
                _app.WriteError(ex.Message, "MakeNoise");
                return false;
            }
        }

        /// <summary>
        /// Reports liveness to the web service with the encrypted app name, device id, version,
        /// position, battery and accuracy, and feeds any drones in the reply into
        /// HeartBeatDetection. The request repeats while the reply is exactly "false", so the call
        /// blocks until the service answers something else or throws. Returns true after a
        /// non-"false" reply and false on any exception.
        /// </summary>
        public bool WriteHeartBeat(string id)
        {
          
            int iPos = 0;
            try
            {
                Log.Debug(logTag, "WriteHeartBeat");

                string app = "MobileApp";


                string result = "false";
                bool bResult = true;
                while (result == "false")
                {

                    string mylon = _app.mLon.ToString();
                    string mylat = _app.mLat.ToString();
                    string myaccuracy = _app.mAccuracy.ToString();
                    string mybattery = batperc.ToString();
                    // Each value is encrypted separately by _app.EncryptString before going to
                    // WS_string, whose first array element names the remote method.
                    string MyApp = _app.EncryptString(app);
                    string myid = _app.EncryptString(id);
                    string myver = _app.EncryptString(_app.versionName);
                    string encLat = _app.EncryptString(mylat);
                    string encLon = _app.EncryptString(mylon);
                    string encBattery = _app.EncryptString(mybattery);
                    string encAccuracy = _app.EncryptString(myaccuracy);

                    result = _app.WS_string(new string[] { "WriteHeartBeat", MyApp, myid, myver, encLat, encLon, encBattery, encAccuracy }).ToString();

                    // A "true*" reply empties both server-fed lists, so the loop stops showing
                    // them.
                    if (result == "true*")
                    {
                        if (_RegisteredDrone != null)
                        {
                            _RegisteredDrone.Clear();
                        }
                        if (_RFDrone != null)
                        {
                            _RFDrone.Clear();
                        }

                    }
                    else if (result != "false")
                    {

                        // Any other non-"false" reply is parsed as drone records. The lists are
                        // not cleared first, so HeartBeatDetection's duplicate checks decide what
                        // gets added.
                        HeartBeatDetection(result);


                    }

                }

                return bResult;
            }

            catch (Exception ex)
            {
                // Extra diagnostics are written only when bTesting is set: a block in the text
                // file and a heartbeat-error notification.
                if (bTesting)
                {
                    WriteText("WriteHeartBeat Error pos = " + iPos + " Error Message " + (ex.Message).ToString());
                    NotifyMessage("DroneWatcher", "Heartbeat Error", 1);
                }
                Log.Debug(logTag, "WriteHeartBeat error {0}", (ex.Message).ToString());

                System.GC.Collect();

                _app.WriteError((ex.Message).ToString(), "WriteHeartBeat");
                return false;

            }
        }
        /// <summary>
        /// Parses a heartbeat reply made of '*'-separated records, each a comma-separated list
        /// whose field 0 is the type, compared case-insensitively.
        /// "registered,day,time,ssid,make,model" goes to _RegisteredDrone, while
        /// "rf_broadcast,loc,x,ssid,make,model" and "rf_lightbridge,make" go to _RFDrone. Each type
        /// has its own duplicate test. One try covers the whole loop, so a record that is too short
        /// stops the parsing of every record after it.
        /// </summary>
        public void HeartBeatDetection(string DroneInfo)
        {
            try
            {
              
                char[] sep = { '*' };
                // Split the string on the asterisk. Chops out the asterisk
                // and sticks each string value in an array.
                string[] llist = DroneInfo.Split(sep);
                string type = "";

                bool bAdd = true;
                // Example: "registered,d1,t1,abc,M,X*rf_lightbridge,M2*" yields a registered entry
                // with BSSID "Registered,d1,t1" and SSID "abc", plus an RF entry with BSSID
                // "RF_LIGHTBRIDGE,M2"; the trailing empty record adds nothing.
                foreach (string l in llist)
                {
                    if (l != "")
                    {
                        bAdd = true;
                        char[] sep2 = { ',' };
                        // Split the string on the comma. Chops out the comma
                        // and sticks each string value in an array.
                        string[] llist2 = l.Split(sep2);

                        type = llist2[0];

                        if (type.ToLower() == "registered")
                        {
                            string regday = llist2[1];
                            string regtime = llist2[2];
                            string ssid = llist2[3];
                            string make = llist2[4];
                            string model = llist2[5];
                            if(_RegisteredDrone == null)
                            {
                                _RegisteredDrone = new List<DroneEntry>();

                            }
                            // A registered drone counts as a duplicate only when its SSID, make
                            // and model all match an existing entry.
                            foreach (DroneEntry d in  _RegisteredDrone)
                            {
                                if (d.SSID == ssid)                                
                                {
                                    if(d.Make == make && d.ModelName == model) { 
                                    bAdd = false;
                                    }
                                }
                            }
                            if (bAdd)
                            {
                                _RegisteredDrone.Add(
                                        new DroneEntry()
                                        {
                                            BSSID = "Registered" + "," + regday + "," + regtime,
                                            SSID = ssid,
                                            Make = make,
                                            ModelName = model,
                                            Signal = 0
                                        });
                            }

                        }
                        else if (type.ToLower() == "rf_broadcast")
                        {
                            string loc = llist2[1];
                            string ssid = llist2[3];
                            string make = llist2[4];
                            // An rf_broadcast record whose make is the text "false" is dropped.
                            // Field 2 is never read.
                            if (make == "false") { continue; }
                            string model = llist2[5];
                            if (_RFDrone == null)
                            {
                                _RFDrone = new List<DroneEntry>();

                            }
                            foreach (DroneEntry d in _RFDrone)
                            {
                                // RF Wi-Fi duplicates are matched on the SSID plus the
                                // "RF_WIFI,loc" key, so the same SSID at a different loc is added
                                // again.
                                if (d.SSID == ssid  && d.BSSID == "RF_WIFI" + ',' + loc)                                
                                {                                   
                                    bAdd = false;
                                    
                                }
                            }
                            if (bAdd)
                            {
                                _RFDrone.Add(
                                        new DroneEntry()
                                        {
                                            BSSID = "RF_WIFI" + ',' + loc,
                                            SSID = ssid,
                                            Make = make,
                                            ModelName = model,
                                            Signal = 0
                                        });
                            }

                        }
                        else if (type.ToLower() == "rf_lightbridge")
                        {
                            string make = llist2[1];


                            if (_RFDrone == null)
                            {
                                _RFDrone = new List<DroneEntry>();

                            }
                            foreach (DroneEntry d in _RFDrone)
                            {
                                // Lightbridge entries are keyed by make. The stored
                                // "RF_LIGHTBRIDGE" model name is compared case-insensitively.
                                if (d.ModelName.ToLower() == "rf_lightbridge" && d.Make == make)
                                {
                                    bAdd = false;

                                }
                            }
                            if (bAdd)
                            {
                                _RFDrone.Add(
                                        new DroneEntry()
                                        {
                                            BSSID = "RF_LIGHTBRIDGE" + ',' + make,
                                            SSID = "RF_LIGHTBRIDGE",
                                            Make = make,
                                            ModelName = "RF_LIGHTBRIDGE",
                                            Signal = 0
                                        });
                            }

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "HeartBeatDetection error {0}", (ex.Message).ToString());
            }
        }

        /// <summary>
        /// Appends a diagnostic block to a text file at the root of external storage, creating the
        /// file on first use. The block holds the UTC time, the message, the online flag, the Wi-Fi
        /// enabled flag and the network state. Each value line carries an extra newline, so blocks
        /// are double-spaced, and errors are only logged.
        /// </summary>
        public void WriteText(string msg)
        {

            try
            {
                string path = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "dronewatcher_file.txt");

                bool online = _app.CheckInternetConnection();

                WifiManager wifiInfo = (WifiManager)GetSystemService(WifiService);

                bool bwifi = wifiInfo.IsWifiEnabled;
                NetworkStatusMonitor status = new NetworkStatusMonitor();
                var connection = status.State;


                if (!File.Exists(path))
                {
                    // Create a file to write to.  
                    using (StreamWriter sw = new StreamWriter(path, true))
                    {
                        sw.WriteLine(DateTime.UtcNow);
                        sw.WriteLine("Error = " + msg + System.Environment.NewLine);
                        sw.WriteLine("Online = " + online.ToString() + System.Environment.NewLine);
                        sw.WriteLine("wifi is connected = " + (bwifi.ToString()) + System.Environment.NewLine);
                        sw.WriteLine("connection state = " + connection + System.Environment.NewLine);

                    }
                }
                else
                {

                    using (StreamWriter sw = File.AppendText(path))
                    {
                        sw.WriteLine(DateTime.UtcNow);
                        sw.WriteLine("Error = " + msg + System.Environment.NewLine);
                        sw.WriteLine("Online = " + online.ToString() + System.Environment.NewLine);
                        sw.WriteLine("wifi is connected = " + (bwifi.ToString()) + System.Environment.NewLine);
                        sw.WriteLine("connection state = " + connection + System.Environment.NewLine);

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "WriteText error {0}", ex.Message.ToString());
            }



        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool WifiKick()
        {
            try
            {
                return true;
            }
            catch (WebException ex)
            {
                Log.Debug(logTag, "WifiKick error {0}", (ex.Message).ToString());
                return false;
            }
        }

        /// <summary>
        /// Posts or updates the single status notification, whose tap relaunches the app's launch
        /// activity. The builder is set up on the first call only, along with the low-importance
        /// "alert" channel on BuildVersionCodes.O and later; later calls reuse the builder.
        /// notificationId 0 or 2 selects the error icon and any other value the normal icon. The
        /// notification is always posted under id 1, so each call replaces the previous one.
        /// </summary>
        public bool NotifyMessage(string title, string message, int notificationId)
        {
            try
            {
                Log.Debug(logTag, "NotifyMessage");

                //build notification
                Intent ii = new Intent(this.PackageManager.GetLaunchIntentForPackage(this.PackageName));
                // OneShot lets the pending intent fire only once.
                PendingIntent pi = PendingIntent.GetActivity(this, 0, ii, PendingIntentFlags.OneShot);
                if(notifybuilder == null)
                {
                    notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);


                    notifybuilder = new Notification.Builder(this)                    
                    .SetContentTitle(title)
                    .SetContentText(message)
                    .SetContentIntent(pi)
                    .SetSmallIcon(Resource.Drawable.icstat_alert);

                    if (notificationId == 0 || notificationId == 2)
                    {
                        notifybuilder.SetSmallIcon(Resource.Drawable.icstat_alert_error);
                    }
                    // Notification channels exist only from BuildVersionCodes.O on, and there the
                    // builder must name a channel that has been created before the notification is
                    // posted.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                    {
                        notifybuilder.SetChannelId("com.dronewatcher.dronewatcher.alert");
                   
                        var channelName = "alert";
                        var channelImportance = NotificationImportance.Low;
                        var alertChannel = new NotificationChannel("com.dronewatcher.dronewatcher.alert", channelName, channelImportance);
                        alertChannel.EnableVibration(true);
                        alertChannel.LockscreenVisibility = NotificationVisibility.Public;
                        notificationManager.CreateNotificationChannel(alertChannel);


                    }

                    notification = notifybuilder.Build();
                        notificationId = 1;
                        notificationManager.Notify(notificationId, notification);

                    
                }
                else
                {
                    notifybuilder.SetContentTitle(title)
                        .SetContentText(message)
                        .SetSmallIcon(Resource.Drawable.icstat_alert)
                        .SetContentIntent(pi);
                    if (notificationId == 0 || notificationId == 2)
                    {
                        notifybuilder.SetSmallIcon(Resource.Drawable.icstat_alert_error);
                    }

                    notification = notifybuilder.Build();
                    notificationId = 1;
                    notificationManager.Notify(notificationId, notification);
                }
               
              
                return true;
            }
            catch (Exception ex)
            {

                Log.Debug(logTag, "NotifyMessage {0}", ex.Message);
                _app.WriteError(ex.Message, "NotifyMessage");
                return false;

            }


        }

        /// <summary>
        /// Reads the sticky battery broadcast and returns level * 100 / scale rounded down.
        /// Registering a null receiver returns the last battery intent without subscribing.
        /// Example: a level of 37 on a scale of 50 gives 74. Any error returns 2, which the loop
        /// treats as the lowest battery tier.
        /// </summary>
        public int CheckBattery()
        {
            try
            {
                

                IntentFilter ifilter = new IntentFilter(Intent.ActionBatteryChanged);
                Intent batteryStatus = RegisterReceiver(null, ifilter);
                int level = batteryStatus.GetIntExtra("level", -1);
                int scale = batteryStatus.GetIntExtra("scale", -1);
                double batteryPercent = ((double)level * 100 / (double)scale);
                return ((int)Math.Floor(batteryPercent));
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "CheckBattery {0}", ex.Message);
                _app.WriteError(ex.Message, "CheckBattery");
                return 2;

            }


        }

        /// <summary>
        /// Connects to the SignalR hub "ChatHub" as this device and wires both directions of the
        /// encrypted group channel. The inbound "SendEncryptedGroupMessage" handler updates
        /// _GroupDrone and posts notifications. The mGroupSendDetection subscriber encrypts
        /// outgoing reports. A failed first Start is only logged: the handlers are still
        /// registered, and each send retries Start while the connection is down.
        /// </summary>
        async void signalR()
        {

           
            // The hub address comes from the DW_HUB_URL environment variable when it is set, and
            // the connection identifies itself with clientId set to the device id.
            try
            {
                //THIS IS ONLY REQUIRED TO CREATE A CONNECTION
                var hubConnection = new HubConnection(System.Environment.GetEnvironmentVariable("DW_HUB_URL") ?? "https://hub.example/dw_signalr/", "clientId=" + _app.mDeviceId);

                //set the hubproxy to the current hubfunctions method.  in this case ChatHub
                var chatHubProxyService = hubConnection.CreateHubProxy("ChatHub");

                try
                {
                    Console.WriteLine("SIGNALR start hubconnection.");
                    await hubConnection.Start();


                }
                catch (Exception ex)
                {
                    Console.WriteLine("Message " + ex.Message.ToString() + " Stack Trace " + ex.StackTrace.ToString());
                }

                // All four arguments of an inbound group message are base64 text encrypted with
                // the shared key. After decryption the message is split on ':' and word 0 selects
                // the action. "detection" and "visual" from another device, and "registered" from
                // any device, add a _GroupDrone entry with its timestamp, send an acknowledgement
                // and post a notification. "debug" and "stop debug" toggle bDebug.
                chatHubProxyService.On<string, string, string, string>("SendEncryptedGroupMessage", (group, sender, deviceid, message) =>
                {
                   
                    bool guniqueDrone = true;
                    string newssid = "";
                    string newsignaltext = "";
                    int newsignal = 999;
                    string newloc = "";
                   
                    #region decrypt

                    string msg = message;

                    byte[] groupBytes = System.Convert.FromBase64String(group);
                    byte[] deviceIdBytes = System.Convert.FromBase64String(deviceid);
                    byte[] messageBytes = System.Convert.FromBase64String(message);
                    byte[] senderBytes = System.Convert.FromBase64String(sender);

                    byte[] decryptedmsg;
                    byte[] decryptedgroup;
                    byte[] decrypteddeviceid;
                    byte[] decryptedsender;

                        using (MD5CryptoServiceProvider MD5_HashProvider = new MD5CryptoServiceProvider())
                        {
                        // The key is the 16-byte MD5 hash of _app.hash's UTF-8 bytes, used as a
                        // TripleDES key with ECB mode and PKCS7 padding. The outgoing subscriber
                        // builds the identical key and settings, so both sides must change
                        // together.
                        byte[] _keyMD5 = MD5_HashProvider.ComputeHash(Encoding.UTF8.GetBytes(_app.hash));

                        TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider();

                        tripleDes.Key = _keyMD5;
                        tripleDes.Mode = CipherMode.ECB;
                        tripleDes.Padding = PaddingMode.PKCS7;

                        using (TripleDESCryptoServiceProvider DESPayLoad = tripleDes)
                        {
                            ICryptoTransform DesPayLoadTransform = DESPayLoad.CreateDecryptor();
                            decryptedgroup = DesPayLoadTransform.TransformFinalBlock(groupBytes, 0, groupBytes.Length);
                            decrypteddeviceid = DesPayLoadTransform.TransformFinalBlock(deviceIdBytes, 0, deviceIdBytes.Length);
                            decryptedmsg = DesPayLoadTransform.TransformFinalBlock(messageBytes, 0, messageBytes.Length);
                            decryptedsender = DesPayLoadTransform.TransformFinalBlock(senderBytes, 0, senderBytes.Length);
                        }
                        }

                        string msg_decrypted = System.Text.Encoding.UTF8.GetString(decryptedmsg);
                        string group_decrypted = System.Text.Encoding.UTF8.GetString(decryptedgroup);
                        string deviceid_decrypted = System.Text.Encoding.UTF8.GetString(decrypteddeviceid);
                        string sender_decrypted = System.Text.Encoding.UTF8.GetString(decryptedsender);

                        // Example: "detection:abc:-60:1:2:3:4:5:6" gives msg "detection", newssid
                        // "abc", newsignaltext "-60" and newloc "1:2:3:4:5:6". With fewer words,
                        // the later fields stay empty.
                        char k = Convert.ToChar(":");
                        string[] words = msg_decrypted.Split(k);
                        msg = words[0];
                    // For "registered", words 1 to 5 are read by position further down, so such a
                    // message needs at least six words.
                    if (msg != "registered")
                    {

                        if (words.Length >= 2) { newssid = words[1]; }
                        if (words.Length >= 3) { newsignaltext = words[2]; }
                        if (words.Length >= 9) { newloc = words[3] + ":" + words[4] + ":" + words[5] + ":" + words[6] + ":" + words[7] + ":" + words[8]; }
                    }

                   

                    #endregion

                    if (msg == "visual" || msg == "detection" || msg == "registered")
                    {
                        if (_GroupDrone == null)
                        {
                            _GroupDrone = new List<DroneEntry>();
                        }
                        if (_GroupDroneDate == null)
                        {
                            _GroupDroneDate = new List<DateTime>();
                        }
                        // Uses the same lock as the worker loop, so appends to _GroupDrone and
                        // _GroupDroneDate here cannot interleave with the loop's indexed read or
                        // with its clearing of both lists.
                        lock (_GroupDrone)
                        {
                            foreach (DroneEntry drone  in _GroupDrone)
                            {
                                if (drone.SSID == sender)
                                {
                                    guniqueDrone = false;
                                }
                            }

                            if (guniqueDrone)
                            {


                                // Detections sent by this device come back through the group and
                                // are skipped here by comparing the decrypted device id.
                                if (msg == "detection" && deviceid_decrypted != _app.mDeviceId)
                                {

                                    bool bNewSSIDFound = true;
                                    // int.Parse throws on a non-numeric signal word, and the rest
                                    // of the handler is then skipped, so nothing is added or
                                    // acknowledged for that message.
                                    newsignal = int.Parse(newsignaltext);

                                    // An entry is new unless the same sender has already reported
                                    // the same SSID, so repeated reports of one drone from one
                                    // member do not pile up.
                                    foreach (DroneEntry drone in _GroupDrone)
                                    {
                                        if(drone.SSID == sender_decrypted)
                                        {
                                            if(drone.ModelName == newssid){

                                                bNewSSIDFound = false;


                                            }
                                        }
                                    }


                                    if (bNewSSIDFound)
                                    {

                                            _GroupDrone.Add(new DroneEntry
                                            {
                                                BSSID = newloc,
                                                SSID = sender_decrypted,
                                                Make = "Detection",
                                                ModelName = newssid,
                                                Signal = newsignal
                                            });
                                            // Every add to _GroupDrone is paired with a timestamp,
                                            // which keeps the loop's 30-second window and its
                                            // index pairing valid.
                                            _GroupDroneDate.Add(DateTime.Now);

                                    }

                                    // Acknowledges receipt by sending back the original encrypted
                                    // group, sender and message together with this device's plain
                                    // id.
                                    chatHubProxyService.Invoke("EncryptedGroupMessageReceived", group, sender, message, _app.mDeviceId);

                                    // Takes the text between the first and second ':' of the
                                    // decrypted message; for "detection:abc:-60:..." this is
                                    // "abc". A message with only one ':' makes the second IndexOf
                                    // return -1, and Substring then throws.
                                    string detectedModel = msg_decrypted.Substring(msg_decrypted.IndexOf(":") + 1, msg_decrypted.Length - (msg_decrypted.IndexOf(":") + 1));
                                    detectedModel = detectedModel.Substring(0, detectedModel.IndexOf(":"));
                                        string alertstring = sender_decrypted + " " + GetString(Resource.String.AlertDetected) + " " + detectedModel + " " + DateTime.Now;
                                        NotifyMessage("DroneWatcher", alertstring, 1);
                                    
                                }
                                else if ( msg == "visual"  && deviceid_decrypted != _app.mDeviceId)
                                {
                                    // Visual reports store the decrypted group name in BSSID, the
                                    // reported SSID as the model name and 999 as the signal. No
                                    // duplicate test is applied.
                                    _GroupDrone.Add(new DroneEntry
                                    {
                                        BSSID = group_decrypted,
                                        SSID = sender_decrypted,
                                        Make = "Visual",
                                        ModelName = newssid,
                                        Signal = 999
                                    });
                                    _GroupDroneDate.Add(DateTime.Now);
                                
                                    chatHubProxyService.Invoke("EncryptedGroupMessageReceived", group, sender, message, _app.mDeviceId);

                                   string alertstring = group_decrypted + " " + sender_decrypted + " " + TranslateMsg(msg_decrypted) + " at " + DateTime.Now;
                                    NotifyMessage("DroneWatcher", alertstring, 1);
                                
                                }
                                else if (msg == "registered")
                                {
                               
                                    // Registered messages are stored with BSSID "registered:w1:w2"
                                    // and with SSID, make and model taken from words 3 to 5. They
                                    // are accepted even when they come from this device.
                                    _GroupDrone.Add(new DroneEntry
                                    {
                                        BSSID = msg + ":" + words[1] + ":" + words[2],
                                        SSID = words[3],
                                        Make = words[4],
                                        ModelName = words[5],
                                        Signal = 999
                                    });
                                    _GroupDroneDate.Add(DateTime.Now);
                                
                                     chatHubProxyService.Invoke("EncryptedGroupMessageReceived", group, sender, message, _app.mDeviceId);

                                    string alertstring = group_decrypted + " " + sender_decrypted + " " + TranslateMsg(msg_decrypted) + " at " + DateTime.Now;
                                    NotifyMessage("DroneWatcher", alertstring, 1);
                                }
                                CheckNoise(sender_decrypted);
                            }
                        }

                    }
                    else
                   {
                        if (msg == "debug")
                        {
                            bDebug = true;
                        }
                        else if (msg == "stop debug")
                        {
                            bDebug = false;
                        }

                    }
                });

                // Outgoing path: each raised mGroupSendDetection is encrypted with the same key as
                // the inbound handler and base64-encoded. If the hub is not connected, Start is
                // tried first and a failure is only logged. "checkit" becomes an
                // EncryptedCheckMessages call carrying the plain device id; every other message is
                // sent as EncryptedGroupMessage with the four encrypted fields.
                mGroupSendDetection += async (object o, OnGroupsSendDetectionArgs e) =>
                {

                    byte[] groupBytes = System.Text.Encoding.UTF8.GetBytes(e.Group);
                    byte[] deviceIdBytes = System.Text.Encoding.UTF8.GetBytes(e.DeviceId);
                    byte[] messageBytes = System.Text.Encoding.UTF8.GetBytes(e.Message);
                    byte[] senderBytes = System.Text.Encoding.UTF8.GetBytes(e.Member);

                    byte[] transgroup;
                    byte[] transdeviceid;
                    byte[] transmsg;
                    byte[] transsender;

                    using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                    {
                        byte[] _key1 = md5.ComputeHash(Encoding.UTF8.GetBytes(_app.hash));

                        TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();

                        tdes.Key = _key1;
                        tdes.Mode = CipherMode.ECB;
                        tdes.Padding = PaddingMode.PKCS7;

                        using (TripleDESCryptoServiceProvider tdesProvider = tdes)
                        {
                            ICryptoTransform tdesTransform = tdesProvider.CreateEncryptor();
                            transgroup = tdesTransform.TransformFinalBlock(groupBytes, 0, groupBytes.Length);
                            transdeviceid = tdesTransform.TransformFinalBlock(deviceIdBytes, 0, deviceIdBytes.Length);
                            transmsg = tdesTransform.TransformFinalBlock(messageBytes, 0, messageBytes.Length);
                            transsender = tdesTransform.TransformFinalBlock(senderBytes, 0, senderBytes.Length);
                        }
                    }

                    string msg_enc = System.Convert.ToBase64String(transmsg, 0, transmsg.Length);
                    string group_enc = System.Convert.ToBase64String(transgroup, 0, transgroup.Length);
                    string deviceid_enc = System.Convert.ToBase64String(transdeviceid, 0, transdeviceid.Length);
                    string sender_enc = System.Convert.ToBase64String(transsender, 0, transsender.Length);

                    // A failed Start is only logged, and the Invoke below then fails and is logged
                    // as well, so a send made during an outage is dropped rather than queued.
                    if (hubConnection.State != ConnectionState.Connected)
                    {
                        try
                        {
                            Console.WriteLine("SIGNALR hubconnection to Send.");
                            await hubConnection.Start();


                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("SIGNALR ERROR " + ex.Message.ToString());
                        }
                    }
                    if (e.Message != "checkit")
                    {
                        try
                        {
                            await chatHubProxyService.Invoke("EncryptedGroupMessage", group_enc, deviceid_enc, msg_enc, sender_enc);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("SIGNALR ERROR " + ex.Message.ToString());

                        }
                    }
                    else
                   { 
                        try
                        {
                            await chatHubProxyService.Invoke<bool>("EncryptedCheckMessages", e.DeviceId);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("SIGNALR ERROR " + ex.Message.ToString());

                        }
                    }



                };

            }




            catch (Exception ex)
            {
                Console.WriteLine("SIGNALR ERROR " + ex.Message.ToString() + " Stack Trace " + ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Leaves messages unchanged for locales whose name starts with "en". Otherwise it replaces
        /// a fixed set of English phrases, including the words "visual" and "detection", with
        /// localized resource strings. A locale string shorter than two characters makes Substring
        /// throw, and the original message is returned.
        /// </summary>
        private string TranslateMsg(string msg)
        {
            string localestr = Resources.Configuration.Locale.ToString();
            string strmsg = "";
            try
            { 
                if (localestr.Substring(0, 2) == "en")
                {
                    strmsg = msg;
                }
                else
                {
                    msg = msg.Replace("has joined the group", GetString(Resource.String.joined));
                    msg = msg.Replace("has been removed from the group", GetString(Resource.String.removed));
                    msg = msg.Replace("has been deleted", GetString(Resource.String.deleted));
                    msg = msg.Replace("has left the group", GetString(Resource.String.left));
                    msg = msg.Replace("visual", GetString(Resource.String.visual));
                    msg = msg.Replace("detection", GetString(Resource.String.detection));
                    strmsg = msg;
                }
                return strmsg;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Translate ERROR " + ex.Message.ToString() + " Stack Trace " + ex.StackTrace.ToString());
                return msg;
            }

        }


    }
    }
