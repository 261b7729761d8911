/*
 * Receives Android bind callbacks for the alert service and keeps the binder it gets. On connect,
 * only a binder of type AlertServiceBinder is accepted. It is stored, marked bound and announced
 * through AlertServiceConnected, and then the service is asked to refresh WIFI. On disconnect the
 * stored binder is marked unbound.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace DroneAlert.Services
{
	public class AlertServiceConnection : Java.Lang.Object, IServiceConnection
	{
		protected AlertServiceBinder binder;
		public AlertServiceBinder Binder {
			get {
				return binder;
			}
			set {
				binder = value;
			}
		}
		readonly string logTag = "AlertServiceConnection";

		/// <summary>
		/// Starts with an empty delegate, so raising it needs no null check.
		/// </summary>
		public event EventHandler<ServiceConnectedEventArgs> AlertServiceConnected = delegate {};

		public AlertServiceConnection(AlertServiceBinder binder) 
		{
			if (binder != null) {
				this.binder = binder;
			}
		}

		public void OnServiceConnected (ComponentName name, IBinder service)
		{
			Log.Debug (logTag, "OnServiceConnected");
			// Any other IBinder casts to null, and then this callback changes nothing and raises
			// no event.
			var alertServiceBinder = service as AlertServiceBinder;
			if (alertServiceBinder != null) {
				binder = alertServiceBinder;
				binder.IsBound = true;
				AlertServiceConnected(this, new ServiceConnectedEventArgs { Binder = service });
				alertServiceBinder.Service.RefreshWIFI ();
			}
		}

		public void OnServiceDisconnected (ComponentName name)
		{
			Log.Debug(logTag, "OnServiceDisconnected");
			binder.IsBound = false;
		}

		public void OnServiceSendMessage(ComponentName name)
		{
			Log.Debug(logTag, "OnServiceSendMessage");
		}
	}

	public class ServiceConnectedEventArgs : EventArgs
	{
		public IBinder Binder { get; set; }
	}

	public delegate void EventHandler();
}
