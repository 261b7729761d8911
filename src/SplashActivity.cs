using System;

using Android.App;
using Android.Util;

namespace DroneAlert
{
    /// <summary>
    /// The launcher. It opens MainActivity; NoHistory keeps it out of the back stack, so Back from
    /// the main screen leaves the app. The ongoing notification comes back through here.
    /// </summary>
    [Activity(Label = "DroneWatcher", MainLauncher = true, NoHistory = true, Theme = "@style/ActionTheme")]
    public class SplashActivity : Activity
    {
        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                StartActivity(typeof(MainActivity));
            }
            catch (Exception ex)
            {
                Log.Debug("SplashActivity", "OnResume error {0}", ex.Message);
            }
        }
    }
}
