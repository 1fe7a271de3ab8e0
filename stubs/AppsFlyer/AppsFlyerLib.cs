// Stand-in for the AppsFlyer SDK (iOS binding AppsFlyerXamarinBinding): keeps its keys, sends nothing.
using Foundation;

namespace AppsFlyerXamarinBinding
{
	public abstract class AppsFlyerLibDelegate : NSObject
	{
		public virtual void OnAppOpenAttribution(NSDictionary attributionData) { }
		public virtual void OnAppOpenAttributionFailure(NSError error) { }
		public virtual void OnConversionDataSuccess(NSDictionary conversionInfo) { }
		public virtual void OnConversionDataFail(NSError error) { }
	}

	public class AppsFlyerLib : NSObject
	{
		public static AppsFlyerLib Shared { get; } = new AppsFlyerLib();

		public string AppleAppID { get; set; }
		public string AppsFlyerDevKey { get; set; }

		/// <summary>
		/// Does nothing in this stub; the AppsFlyer SDK starts a tracking session.
		/// </summary>
		public void Start() { }

		public void LogEvent(string eventName, NSDictionary values) { }
	}
}
