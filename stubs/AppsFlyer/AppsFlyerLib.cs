// Stand-in for the AppsFlyer SDK (iOS binding AppsFlyerXamarinBinding): keeps its keys and the events logged, sends nothing.
using System.Collections.Generic;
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
		readonly List<KeyValuePair<string, NSDictionary>> events = new List<KeyValuePair<string, NSDictionary>>();

		public static AppsFlyerLib Shared { get; } = new AppsFlyerLib();

		public string AppleAppID { get; set; }
		public string AppsFlyerDevKey { get; set; }

		/// <summary>How often the SDK was started (each activation starts it).</summary>
		public int StartCount { get; private set; }

		/// <summary>The in-app events logged, in order, with their values.</summary>
		public IReadOnlyList<KeyValuePair<string, NSDictionary>> LoggedEvents { get { lock (events) return events.ToArray(); } }

		public void Start() { StartCount++; }

		public void LogEvent(string eventName, NSDictionary values)
		{
			lock (events) events.Add(new KeyValuePair<string, NSDictionary>(eventName, values));
		}
	}
}
