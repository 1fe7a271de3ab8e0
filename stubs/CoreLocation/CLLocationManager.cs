// Stand-in for Apple's CoreLocation (iOS): no position is known.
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
	/// The stand-in device is nowhere: updates start, and no update comes.
	/// </summary>
	public class CLLocationManager : NSObject
	{
		public static bool LocationServicesEnabled => true;

		public double DesiredAccuracy { get; set; }
		public bool PausesLocationUpdatesAutomatically { get; set; }

		public event EventHandler<CLLocationsUpdatedEventArgs> LocationsUpdated;

		public void RequestWhenInUseAuthorization() { }

		public void StartUpdatingLocation() { }
	}
}
