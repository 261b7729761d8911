/*
 * Android Binder that hands bound clients the AlertService instance it was built with, plus a
 * bound-state flag.
 */
using Android.OS;

namespace DroneAlert.Services {
	public class AlertServiceBinder : Binder 
	{
		protected AlertService service;
 		public AlertService Service {
 			get {
 				return service;
 			}
 		}
 		
 		public bool IsBound { get; set; }

 		public AlertServiceBinder (AlertService service) {
 			this.service = service;
 		}
	}
}
