// Stand-in for the Firebase SDK (iOS bindings: Core, Analytics, Crashlytics, RemoteConfig): keeps what it is given, fetches nothing.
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
		public static bool IsConfigured { get; private set; }

		public static void Configure() { IsConfigured = true; }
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
		static readonly List<string> events = new List<string>();

		/// <summary>The names of the events logged, in order.</summary>
		public static IReadOnlyList<string> LoggedEvents { get { lock (events) return events.ToArray(); } }

		public static string AppInstanceId { get; } = Guid.NewGuid().ToString("N");

		public static void LogEvent(string name, NSDictionary<NSString, NSObject> parameters)
		{
			lock (events) events.Add(name);
		}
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
		readonly List<string> log = new List<string>();
		readonly Dictionary<string, NSObject> values = new Dictionary<string, NSObject>();

		public static Crashlytics SharedInstance { get; } = new Crashlytics();

		/// <summary>The log lines and custom values kept for the next crash report.</summary>
		public IReadOnlyList<string> LogLines { get { lock (log) return log.ToArray(); } }
		public NSObject CustomValue(string key) { lock (values) return values.TryGetValue(key, out var v) ? v : null; }

		public void Log(string msg) { lock (log) log.Add(msg); }

		public void SetCustomValue(NSObject value, string key) { lock (values) values[key] = value; }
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
