using System;

using Android.Net;
using Android.Util;

namespace DroneAlert
{
    //
    // network half of the app object: WS_string, WS_int, WS_bool, WriteError and
    // AlertService.WriteText ask it before they call the web service
    //
    public partial class DroneWatcherApp
    {
        /// <summary>
        /// True while the phone has an active network that is connected; false when there is none
        /// or the check throws.
        /// </summary>
        public bool CheckInternetConnection()
        {
            try
            {
                ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
                NetworkInfo activeNetwork = connectivityManager.ActiveNetworkInfo;
                return activeNetwork != null && activeNetwork.IsConnected;
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, "CheckInternetConnection error {0}", ex.Message);
                return false;
            }
        }
    }
}
