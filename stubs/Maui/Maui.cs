// Stand-in for .NET MAUI's iOS pieces that the apps use: a context object, and Preferences kept in NSUserDefaults as on iOS.
using Foundation;

namespace Microsoft.Maui
{
	public class MauiContext
	{
	}
}

namespace Microsoft.Maui.Storage
{
	public static class Preferences
	{
		public static bool Get(string key, bool defaultValue)
		{
			var value = NSUserDefaults.StandardUserDefaults.StringForKey(key);
			return value == null ? defaultValue : value == "true";
		}

		public static void Set(string key, bool value)
		{
			NSUserDefaults.StandardUserDefaults.SetString(value ? "true" : "false", key);
		}
	}
}
