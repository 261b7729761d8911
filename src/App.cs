using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Util;

using DroneAlert.Services;

namespace DroneAlert
{ 
    /// <summary>
    /// Holds the single App instance and the static service connection shared by every caller; the
    /// instance is built by the static constructor, so the first touch of App runs it.
    /// </summary>
    public class App
    {
        // Used to access singletons
        protected static Services.AlertServiceConnection alertServiceConnection;
        
        // Singleton App instance
        static App current;
        public static App Current
        {
            get { return current; }
        }
        
        // Singleton DroneAlert AlertService instance
        public Services.AlertService DroneService
        {
            get
            {
                // Binder stays null until the OS reports the bind, so reading DroneService before
                // DroneServiceConnected fires throws instead of returning null.
                if(alertServiceConnection.Binder == null)
                {
                    throw new System.Exception("Service not bound yet");
                }
                return alertServiceConnection.Binder.Service;
            }
        }

        // Raised when the service has connected
        public event EventHandler<ServiceConnectedEventArgs> DroneServiceConnected = delegate { };

        protected readonly string logTag = "App";

        // Instantiate the singleton
        static App()
        {
            Log.Debug ("App", "static App()");
            current = new App ();
        }

        // Set the singleton App instance
        protected App ()
        {
            try
            {
                Android.Util.Log.Debug("App", "protected App()");
                alertServiceConnection = new AlertServiceConnection(null);
                // The connection is created once and forwards its connected event, so subscribers
                // to DroneServiceConnected hear about every later bind of the same connection.
                alertServiceConnection.AlertServiceConnected += (object sender, ServiceConnectedEventArgs e) =>
                {

                    Log.Debug(logTag, "Service Connected");
                    DroneServiceConnected(this, e);

                };
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Debug("App", "App error {0}", ex.Message);
            }
        }

        // Handle starting the Service (and registering for OS callbacks)
        public static void StartDroneService()
        {
            try
            {
                DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;
                // Starting and binding run on a pool task, so this method returns before the bind
                // is even requested; callers must wait for DroneServiceConnected.
                var t1 = new Task(() => {
                    Android.Util.Log.Debug("App", "Calling StartService");
               
                    // Start the service
                    Application.Context.StartService(new Intent(Application.Context, typeof(Services.AlertService)));
                    Intent i = new Intent(Application.Context, typeof(Services.AlertService));
                    Android.Util.Log.Debug("App", "Calling service binding");
                    // AutoCreate also creates the service if it is not running yet.
                    Application.Context.BindService(i, alertServiceConnection, Bind.AutoCreate);
                    
                });
                 t1.Start();
                 // the catch below never sees what throws inside the task
                 t1.ContinueWith(t => Android.Util.Log.Debug("App", "StartDroneService error {0}", t.Exception.InnerException.Message), TaskContinuationOptions.OnlyOnFaulted);

            }
            catch (System.Exception ex)
            {
                 Android.Util.Log.Debug("App", "StartDroneService error {0}", ex.Message);
            }
        }

        // Handle when you are done talking to the service, but don't need to stop it if it's doing work
        public static void UnBindDroneService()
        {
            Android.Util.Log.Debug("App", "UnbindDroneService");
            try
            {
                // Only guards against a null connection; unbinding a connection that was never
                // bound still throws, and the catch below logs it.
                if(alertServiceConnection != null)
                {
                    Log.Debug("App", "Unbinding from DroneService");
                
                    Application.Context.UnbindService(alertServiceConnection);
                }
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Debug("App", "UnBindDroneService error {0}", ex.Message);
            }
            
        }

        // Handle stopping the service and unbinding
        public static void StopDroneService()
        {
            Android.Util.Log.Debug("App", "StopDroneService");
            try { 
                if (alertServiceConnection != null)
                {
                    Android.Util.Log.Debug("App", "Unbinding from DroneService");
                    // Unbinding a connection that is not bound (already unbound, or never bound)
                    // throws; that must not skip the stop below.
                    try { Application.Context.UnbindService(alertServiceConnection); }
                    catch (System.Exception ex) { Android.Util.Log.Debug("App", "StopDroneService unbind error {0}", ex.Message); }
                }
                // The connection keeps its Binder after unbinding, so the stop calls reach the
                // service of the last bind; DroneService throws only if there never was one.
                if(Current.DroneService != null)
                {
                    Android.Util.Log.Debug("App", "Stopping the DroneService");
                    Current.DroneService.StopForeGroundService();
                    Current.DroneService.StopSelf();
                }
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Debug("App", "StopDroneService error {0}", ex.Message);
            }
        }
        /// <summary>
        /// Forwards a group message to the running service; if the service is not bound the getter
        /// throws and the message is only logged, not queued.
        /// </summary>
        public static void SendDroneServiceMessage(MainActivity.OnGroupsSignalRArgs e)
        {
            try { 
                if (Current.DroneService != null)
                {
                    Current.DroneService.CatchMainMessage(e);
                }
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Debug("App", "SendDroneServiceMessage error {0}", ex.Message);
            }
        }
    }
}
