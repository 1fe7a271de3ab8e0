// Stand-in for Apple's Foundation (iOS): strings, numbers, arrays and dictionaries as property lists hold them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public partial class NSString : NSObject
	{
		readonly string value;

		/// <summary>
		/// A null string gives an empty NSString here, unlike Xamarin's NSString, which throws
		/// ArgumentNullException.
		/// </summary>
		public NSString(string value) { this.value = value ?? ""; }

		public override string ToString() => value;
		public override bool Equals(object obj) => obj is NSString s && s.value == value;
		public override int GetHashCode() => value.GetHashCode();

		public static implicit operator string(NSString s) => s?.value;
		public static explicit operator NSString(string s) => s == null ? null : new NSString(s);
	}

	public partial class NSNumber : NSObject
	{
		/// <summary>
		/// Every number is kept as a double, so longs beyond 2^53 lose precision here, unlike
		/// NSNumber, which keeps them exactly.
		/// </summary>
		readonly double value;

		public NSNumber(double value) { this.value = value; }
		public NSNumber(long value) { this.value = value; }
		public NSNumber(bool value) { this.value = value ? 1 : 0; }

		public long LongValue => (long)value;
		public int Int32Value => (int)value;
		public double DoubleValue => value;

		public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	public partial class NSArray : NSObject
	{
		internal readonly List<NSObject> items;

		public NSArray(IEnumerable<NSObject> items) { this.items = items.ToList(); }

		public nuint Count => (nuint)items.Count;

		public static T[] FromArray<T>(NSArray array) where T : NSObject
		{
			return array == null ? new T[0] : array.items.Cast<T>().ToArray();
		}
	}

	public partial class NSDictionary : NSObject
	{
		internal readonly Dictionary<string, NSObject> items = new Dictionary<string, NSObject>();

		public NSDictionary() { }

		public NSObject this[string key] => ObjectForKey(new NSString(key));
		public NSObject this[NSObject key] => ObjectForKey(key);

		public NSObject ObjectForKey(NSObject key)
		{
			return key != null && items.TryGetValue(key.ToString(), out var value) ? value : null;
		}

		public NSObject ValueForKey(NSString key) => ObjectForKey(key);

		public bool ContainsKey(NSObject key) => key != null && items.ContainsKey(key.ToString());

		public NSObject[] Keys => items.Keys.Select(k => (NSObject)new NSString(k)).ToArray();
	}
}
