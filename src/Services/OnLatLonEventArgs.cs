/*
 * Event data holding one boolean flag, set by the constructor and readable or replaceable through
 * the public property.
 */
using System;

namespace DroneAlert.Services
{
    public class OnLatLonEventArgs : EventArgs
    {
        private bool _LatLon;

        public bool LatLon

        {
            get { return _LatLon; }
            set { _LatLon = value; }
        }

        public OnLatLonEventArgs(bool latlon)
        {
            LatLon = latlon;

        }
    }

}
