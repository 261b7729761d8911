// Stand-in for Google Play services (location, common API client, ads): the fused location provider hands the
// phone's fixes to its listeners; the ad view only says that it loaded.
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Driver;
using Android.OS;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>
        /// Always reports Success without checking the device, so the app's error and resolution
        /// paths are never taken; Play services returns an error code when it is missing or
        /// outdated.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) { return ConnectionResult.Success; }

        public bool IsUserResolvableError(int errorCode) { return false; }

        public string GetErrorString(int errorCode) { return "error " + errorCode; }
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object { }

    public class GoogleApiClient : Java.Lang.Object
    {
        IConnectionCallbacks callbacks;

        public bool IsConnected { get; private set; }

        /// <summary>Connects on the UI thread and then tells the callbacks, as Play services does.</summary>
        public void Connect()
        {
            Phone.Current.Ui.Post(() =>
            {
                IsConnected = true;
                if (callbacks != null) callbacks.OnConnected(null);
            });
        }

        public void Disconnect() { IsConnected = false; }

        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        public class Builder : Java.Lang.Object
        {
            readonly GoogleApiClient client = new GoogleApiClient();

            /// <summary>
            /// The failure listener is ignored here and in AddOnConnectionFailedListener, so no
            /// connection failure is ever reported, unlike Play services.
            /// </summary>
            public Builder(Context context, IConnectionCallbacks connectedListener, IOnConnectionFailedListener connectionFailedListener)
            {
                client.callbacks = connectedListener;
            }

            public Builder AddApi(Api api) { return this; }

            /// <summary>
            /// Replaces the single stored callback instead of adding another, so only the last one
            /// registered hears OnConnected.
            /// </summary>
            public Builder AddConnectionCallbacks(IConnectionCallbacks listener) { client.callbacks = listener; return this; }

            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) { return this; }

            public GoogleApiClient Build() { return client; }
        }
    }
}

namespace Android.Gms.Location
{
    using Android.Gms.Common.Apis;

    public interface ILocationListener
    {
        void OnLocationChanged(Android.Locations.Location location);
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;

        public int Priority { get; private set; }
        public long Interval { get; private set; }

        public static LocationRequest Create() { return new LocationRequest(); }

        public LocationRequest SetPriority(int priority) { Priority = priority; return this; }

        public LocationRequest SetFastestInterval(long millis) { return this; }

        public LocationRequest SetInterval(long millis) { Interval = millis; return this; }
    }

    public class FusedLocationProviderApi : Java.Lang.Object
    {
        public Android.Locations.Location GetLastLocation(GoogleApiClient client) { return Phone.Current.LastLocation; }

        public Task RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener, Looper looper)
        {
            var phone = Phone.Current;
            lock (phone.Gate) if (!phone.LocationListeners.Contains(listener)) phone.LocationListeners.Add(listener);
            return Task.FromResult(true);
        }

        public Task RemoveLocationUpdates(GoogleApiClient client, ILocationListener listener)
        {
            var phone = Phone.Current;
            lock (phone.Gate) phone.LocationListeners.Remove(listener);
            return Task.FromResult(true);
        }
    }

    public static class LocationServices
    {
        public static Api API { get; } = new Api();
        public static FusedLocationProviderApi FusedLocationApi { get; } = new FusedLocationProviderApi();
    }
}

namespace Android.Gms.Ads
{
    public class AdRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdView : Views.ViewGroup
    {
        bool loaded;

        public AdView(Context context) : base(context) { }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Phone.Current.Print("ad: loaded");
        }

        internal override bool Listed { get { return true; } }

        internal override string State { get { return loaded ? "ad" : "no ad"; } }
    }
}
