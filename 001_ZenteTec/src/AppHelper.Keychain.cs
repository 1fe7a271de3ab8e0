using Foundation;
using Security;

namespace ZenteTec
{
	/// <summary>
	/// The saved sign-in, kept in the keychain as generic passwords of this app, one per key.
	/// </summary>
	public static partial class AppHelper
	{
		public static void SaveToKeychain(string key, string value)
		{
			RemoveFromKeychain(key);
			SecRecord record = KeychainRecord(key);
			record.ValueData = NSData.FromString(value ?? "", NSStringEncoding.UTF8);
			SecKeyChain.Add(record);
		}

		/// <summary>
		/// The stored value, or null when nothing is stored under key.
		/// </summary>
		public static string GetFromKeychain(string key)
		{
			SecRecord match = SecKeyChain.QueryAsRecord(KeychainRecord(key), out SecStatusCode status);
			if (status != SecStatusCode.Success || match?.ValueData == null)
			{
				return null;
			}
			return NSString.FromData(match.ValueData, NSStringEncoding.UTF8);
		}

		public static void RemoveFromKeychain(string key)
		{
			SecKeyChain.Remove(KeychainRecord(key));
		}

		static SecRecord KeychainRecord(string key)
		{
			return new SecRecord(SecKind.GenericPassword)
			{
				Service = NSBundle.MainBundle.BundleIdentifier,
				Account = key
			};
		}
	}
}
