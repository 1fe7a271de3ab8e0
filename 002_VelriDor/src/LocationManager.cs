/*
 * Wraps one shared CoreLocation manager and republishes each batch of location fixes as a single
 * LocationUpdated event that carries the newest fix. The instance is built on first use, which
 * also requests when-in-use permission, and no event fires until StartLocationUpdates has been
 * called.
 */
using System;
using CoreLocation;

namespace VelriDor
{
	public class LocationUpdatedEventArgs : EventArgs
	{
		CLLocation location;

		public LocationUpdatedEventArgs (CLLocation location)
		{
			this.location = location;
		}

		public CLLocation Location {
			get { return location; }
		}
	}

	public class LocationManager
	{
		static readonly LocationManager instance = new LocationManager ();

		protected CLLocationManager locMgr;

		/// <summary>
		/// Starts with an empty handler so raising it needs no null check.
		/// </summary>
		public event EventHandler<LocationUpdatedEventArgs> LocationUpdated = delegate { };

		/// <summary>
		/// Runs once, from the static field initializer, so permission is requested a single time.
		/// </summary>
		LocationManager ()
		{
			locMgr = new CLLocationManager (); 
			locMgr.PausesLocationUpdatesAutomatically = false;

			// iOS 8 has additional permissions requirements
			locMgr.RequestWhenInUseAuthorization ();
		}

		public static LocationManager Instance {
			get {
				return instance;
			}
		}

		public CLLocationManager LocMgr {
			get { return locMgr; }
		}

		public void StartLocationUpdates ()
		{
			if (CLLocationManager.LocationServicesEnabled) {
				// Accuracy is given in metres, so fixes within about 100 m are requested.
				LocMgr.DesiredAccuracy = 100; 

				LocMgr.LocationsUpdated += (object sender, CLLocationsUpdatedEventArgs e) => {
					// CoreLocation orders the batch from oldest to newest, so the last element is
					// the most recent fix.
					LocationUpdated (this, new LocationUpdatedEventArgs (e.Locations [e.Locations.Length - 1]));
				};
				LocMgr.StartUpdatingLocation ();
			}
		}
	}
}
