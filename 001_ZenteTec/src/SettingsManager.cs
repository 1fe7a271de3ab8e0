/*
 * Stores settings as serialized strings in standard NSUserDefaults, under keys passed through the
 * base class's NamespacedKey, so that Read and Write reach the same entry.
 */
using System;
using Newtonsoft.Json;
using Foundation;
using JallaTra.Core.Data;
namespace ZenteTec
{
	public class SettingsManager : JallaTra.Core.Data.SettingsManager
	{
        public override T Read<T>(string key)
        {
            var namespacedKey = NamespacedKey(key);
            var data =
                NSUserDefaults
                    .StandardUserDefaults.StringForKey(namespacedKey);

            // A missing key gives Deserialize a null string, and what comes back is up to the base
            // class.
            return Deserialize<T>(data);
        }

        public override bool Write<T>(string key, T value)
        {
            var namespacedKey = NamespacedKey(key);
            var data = Serialize(value);

            try
            {
                NSUserDefaults
                    .StandardUserDefaults.SetString(data, namespacedKey);
            }
            catch (Exception e)
            {
                // A failed store returns false, while serialization errors occur before the try
                // and are not caught.
                return false;
            }

            return true;
        }
    }
}
