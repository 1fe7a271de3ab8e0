/*
 * Wraps one CoreLocation manager as an app-wide singleton and republishes its updates as a .NET
 * event. The private constructor creates the native manager, turns off automatic pausing and asks
 * for when-in-use permission. Callers then subscribe to LocationUpdated and call
 * StartLocationUpdates, which hooks the native event and forwards each new fix.
 */
using System;
using CoreLocation;
using UIKit;

namespace ZenteTec
{
    public class LocationManager
    {
        private static readonly LocationManager instance = new LocationManager();

        /// <summary>
        /// An explicit static constructor keeps the type from being marked beforefieldinit, so the
        /// instance is created when the class is first used.
        /// </summary>
        static LocationManager()
        {
        }

        protected CLLocationManager locMgr;

        /// <summary>
        /// It starts with an empty delegate, so raising it needs no null check even when nothing
        /// has subscribed.
        /// </summary>
        public event EventHandler<LocationUpdatedEventArgs> LocationUpdated = delegate { };

        LocationManager()
        {
            locMgr = new CLLocationManager();

            this.locMgr.PausesLocationUpdatesAutomatically = false;

            locMgr.RequestWhenInUseAuthorization();
        }

        public static LocationManager Instance
        {
            get
            {
                return instance;
            }
        }

        public CLLocationManager LocMgr { get { return this.locMgr; } }

        public void StartLocationUpdates()
        {
            // We need accuracy in location updates. Best for GeoIQ
            if (CLLocationManager.LocationServicesEnabled)
            {
                LocMgr.DesiredAccuracy = 100; //in meters...

                // This gets fired every time there is an update to the location
                LocMgr.LocationsUpdated += (sender, e) =>
                {
                    // Locations holds the batch delivered in one callback, and only its last
                    // entry, the most recent fix, is passed on.
                    LocationUpdated(this, new LocationUpdatedEventArgs(e.Locations[e.Locations.Length - 1]));

                };

                LocMgr.StartUpdatingLocation();
            }
        }

    }

    /// <summary>
    /// Carries a single CLLocation to LocationUpdated handlers.
    /// </summary>
    public class LocationUpdatedEventArgs : EventArgs
    {
        CLLocation location;
        public LocationUpdatedEventArgs(CLLocation location)
        {
            this.location = location;
        }

        public CLLocation Location
        {
            get { return location; }
        }
    }
}
