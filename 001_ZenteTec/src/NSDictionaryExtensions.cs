using Foundation;

namespace ZenteTec
{
	public static class NSDictionaryExtensions
	{
		/// <summary>
		/// The number under key; a number written as a string is read as one, and a missing or
		/// unreadable value gives 0, so the caller can read LongValue without a null check.
		/// </summary>
		public static NSNumber GetSafeNumberForKey(this NSDictionary dictionary, string key)
		{
			NSObject value = dictionary.ObjectForKey(new NSString(key));
			if (value is NSNumber number)
			{
				return number;
			}
			if (value is NSString text && double.TryParse(text.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double parsed))
			{
				return new NSNumber(parsed);
			}
			return new NSNumber(0);
		}

		/// <summary>
		/// The value under key as T, or null when it is missing or of another type.
		/// </summary>
		public static T ObjectForKey<T>(this NSDictionary dictionary, string key) where T : NSObject
		{
			return dictionary.ObjectForKey(new NSString(key)) as T;
		}
	}
}
