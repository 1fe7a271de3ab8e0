/*
 * Gives typed string, long and generic lookups over one configuration dictionary, shared through a
 * lazily created singleton.
 */
using Foundation;

namespace ZenteTec
{
	/// <summary>
	/// Reads app settings from the "JallaTra" dictionary in the main bundle's Info.plist.
	/// </summary>
	public class ConfigurationManager
	{
		private static object __SingletonInitializerLock = new object();

		private static volatile ConfigurationManager __Manager;

		public static ConfigurationManager Manager
		{
			get
			{
				// Double-checked locking: the volatile field lets the common path skip the lock,
				// and the second check inside the lock stops two threads from both constructing an
				// instance.
				if (__Manager == null)
				{
					lock (__SingletonInitializerLock)
					{
						if (__Manager == null)
						{
							__Manager = new ConfigurationManager(NSBundle.MainBundle.InfoDictionary[__JallaTraDictionaryKey] as NSDictionary);
						}
					}
				}

				return __Manager;
			}
		}

        private const string __JallaTraDictionaryKey = "JallaTra";

        protected readonly NSDictionary ConfigurationDictionary;

		public ConfigurationManager(NSDictionary configurationDictionary)
		{
			ConfigurationDictionary = configurationDictionary;
		}

		public string StringForKey(string key)
		{
			return ValueForKey<NSString>(key)?.ToString();
		}

		public long LongForKey(string key)
		{
			return ValueForKey<NSNumber>(key).LongValue;
		}

		public T ValueForKey<T>(string key) where T : class
		{
			// ValueForKeyPath splits on dots, so "S3.Protocol" reads Protocol inside a nested S3
			// dictionary; a missing key or wrong type yields null, which makes LongForKey throw.
			return ConfigurationDictionary.ValueForKeyPath(new NSString(key)) as T;
		}
	}
}
