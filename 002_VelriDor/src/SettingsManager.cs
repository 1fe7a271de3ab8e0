/*
 * Stores settings as JSON strings in the standard NSUserDefaults, under keys namespaced by the
 * base class helpers.
 */
using System;
using Foundation;

namespace VelriDor
{
	public class SettingsManager : JallaTra.Core.Data.SettingsManager
{
		public override T Read<T> (string key)
		{
			var namespacedKey = NamespacedKey (key);
			// A missing key yields null, which is passed to Deserialize unchanged.
			var json = NSUserDefaults.StandardUserDefaults.StringForKey (namespacedKey);

			return Deserialize<T> (json);
		}

		public override bool Write<T> (string key, T value)
		{
			var namespacedKey = NamespacedKey (key);
			var json = Serialize<T> (value);

			try {
				NSUserDefaults.StandardUserDefaults.SetString (json, namespacedKey);
			} catch (Exception) {
				// A failure to store is reported as false instead of being thrown.
				return false;
			}

			return true;
		}
	}
}
