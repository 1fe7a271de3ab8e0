// Stand-in for Apple's CoreLocation (iOS): no position is known unless a test sets one.
using System;
using Foundation;

namespace CoreLocation
{
	public struct CLLocationCoordinate2D
	{
		public double Latitude, Longitude;
		public CLLocationCoordinate2D(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
	}

	public class CLLocation : NSObject
	{
		public CLLocation(double latitude, double longitude) { Coordinate = new CLLocationCoordinate2D(latitude, longitude); }
		public CLLocationCoordinate2D Coordinate { get; }
	}

	public class CLLocationsUpdatedEventArgs : EventArgs
	{
		public CLLocationsUpdatedEventArgs(CLLocation[] locations) { Locations = locations; }
		public CLLocation[] Locations { get; }
	}

	/// <summary>
	/// Reports the location a test has put in CurrentLocation, on the main loop, once updates start; with none
	/// set the device is nowhere and no update comes.
	/// </summary>
	public class CLLocationManager : NSObject
	{
		/// <summary>Where the stand-in device is; null (the default) for nowhere. Set by tests.</summary>
		public static CLLocation CurrentLocation { get; set; }

		public static bool LocationServicesEnabled => true;

		public double DesiredAccuracy { get; set; }
		public bool PausesLocationUpdatesAutomatically { get; set; }

		public event EventHandler<CLLocationsUpdatedEventArgs> LocationsUpdated;

		public void RequestWhenInUseAuthorization() { }

		public void StartUpdatingLocation()
		{
			var location = CurrentLocation;
			if (location != null)
				MainLoop.Post(() => LocationsUpdated?.Invoke(this, new CLLocationsUpdatedEventArgs(new[] { location })));
		}
	}
}
