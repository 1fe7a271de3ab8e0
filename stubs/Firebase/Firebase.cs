// Stand-in for the Firebase SDK (iOS bindings: Core, Analytics, Crashlytics, RemoteConfig): sends and fetches nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;

namespace Firebase.Core
{
	public static class Loader
	{
		public static void ForceLoad() { }
	}

	public static class App
	{
		/// <summary>
		/// Empty in this stub; the SDK sets Firebase up from GoogleService-Info.plist.
		/// </summary>
		public static void Configure() { }
	}
}

namespace Firebase.Analytics
{
	public static class Loader
	{
		public static void ForceLoad() { }
	}

	public static class Analytics
	{
		/// <summary>
		/// A new random id each run in this stub; the SDK keeps one per installation.
		/// </summary>
		public static string AppInstanceId { get; } = Guid.NewGuid().ToString("N");

		/// <summary>
		/// Sends nothing here, whereas the SDK logs the event.
		/// </summary>
		public static void LogEvent(string name, NSDictionary<NSString, NSObject> parameters) { }
	}
}

namespace Firebase.Crashlytics
{
	public static class Loader
	{
		public static void ForceLoad() { }
	}

	public class Crashlytics : NSObject
	{
		public static Crashlytics SharedInstance { get; } = new Crashlytics();

		/// <summary>
		/// Discarded here, whereas the SDK keeps the message for crash reports.
		/// </summary>
		public void Log(string msg) { }

		public void SetCustomValue(NSObject value, string key) { }
	}
}

namespace Firebase.RemoteConfig
{
	public enum RemoteConfigFetchStatus : long { NoFetchYet, Success, Failure, Throttled }

	public enum RemoteConfigSource : long { Remote, Default, Static }

	public delegate void RemoteConfigActivateChangeCompletionHandler(bool changed, NSError error);

	public class RemoteConfigSettings : NSObject
	{
	}

	public class RemoteConfigValue : NSObject
	{
		internal RemoteConfigValue(string value, RemoteConfigSource source) { StringValue = value; Source = source; }
		public string StringValue { get; }
		public RemoteConfigSource Source { get; }
	}

	/// <summary>
	/// Answers the defaults set from the app's plist. There is no server behind the stand-in: a fetch fails,
	/// so no remote value is ever activated; a key with no default answers "" (the static source), as the SDK does.
	/// </summary>
	public class RemoteConfig : NSObject
	{
		readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

		public static RemoteConfig SharedInstance { get; } = new RemoteConfig();

		public RemoteConfigSettings ConfigSettings { get; set; } = new RemoteConfigSettings();

		public void SetDefaults(NSDictionary defaults)
		{
			lock (this.defaults)
			{
				this.defaults.Clear();
				if (defaults != null)
					foreach (var key in defaults.Keys)
						this.defaults[key.ToString()] = defaults[key]?.ToString();
			}
		}

		public Task<RemoteConfigFetchStatus> FetchAsync() => Task.FromResult(RemoteConfigFetchStatus.Failure);

		public void Activate(RemoteConfigActivateChangeCompletionHandler completionHandler) => completionHandler?.Invoke(false, null);

		public string[] GetAllKeys(RemoteConfigSource source)
		{
			lock (defaults)
				return source == RemoteConfigSource.Default ? defaults.Keys.ToArray() : new string[0];
		}

		public RemoteConfigValue this[string key]
		{
			get
			{
				lock (defaults)
					return defaults.TryGetValue(key, out var value) ? new RemoteConfigValue(value, RemoteConfigSource.Default) : new RemoteConfigValue("", RemoteConfigSource.Static);
			}
		}
	}
}
