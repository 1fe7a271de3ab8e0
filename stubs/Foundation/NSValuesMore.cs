// Stand-in for Apple's Foundation (iOS): string comparison and decoding, decimal numbers, sets and dictionary helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Foundation
{
	public enum NSComparisonResult : long { Ascending = -1, Same = 0, Descending = 1 }

	[Flags]
	public enum NSStringCompareOptions : ulong { CaseInsensitiveSearch = 1, LiteralSearch = 2, BackwardsSearch = 4, AnchoredSearch = 8, NumericSearch = 64 }

	public enum NSStringEncoding : ulong { ASCIIStringEncoding = 1, UTF8 = 4, Unicode = 10 }

	public partial class NSString
	{
		/// <summary>Compares as -[NSString compare:options:]; NumericSearch compares runs of digits by their value.</summary>
		public NSComparisonResult Compare(NSString aString, NSStringCompareOptions mask)
		{
			// Strings compare by UTF-16 code unit here, so a precomposed and a decomposed é
			// differ, while NSString treats them as equal unless LiteralSearch is set.
			string a = value, b = aString?.ToString() ?? "";
			var ignoreCase = mask.HasFlag(NSStringCompareOptions.CaseInsensitiveSearch);
			int r;
			if (mask.HasFlag(NSStringCompareOptions.NumericSearch))
			{
				// Digit runs are parsed as decimal, so a run of more than 29 digits throws
				// OverflowException here, while NSString's numeric compare does not throw.
				var pa = Regex.Split(a, @"(\d+)");
				var pb = Regex.Split(b, @"(\d+)");
				r = 0;
				for (int i = 0; r == 0 && i < Math.Min(pa.Length, pb.Length); i++)
					r = (i % 2 == 1)
						? decimal.Parse(pa[i]).CompareTo(decimal.Parse(pb[i]))
						: string.Compare(pa[i], pb[i], ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
				if (r == 0)
					r = pa.Length.CompareTo(pb.Length);
			}
			else
				r = string.Compare(a, b, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
			return r < 0 ? NSComparisonResult.Ascending : r > 0 ? NSComparisonResult.Descending : NSComparisonResult.Same;
		}

		public static string FromData(NSData data, NSStringEncoding encoding) => data == null ? null : NSData.GetEncoding(encoding).GetString(data.ToArray());
	}

	public partial class NSNumber
	{
		public static NSNumber FromInt32(int value) => new NSNumber(value);
	}

	public class NSDecimalNumber : NSNumber
	{
		readonly decimal number;

		public NSDecimalNumber(decimal value) : base((double)value) { number = value; }

		public override string ToString() => number.ToString(CultureInfo.InvariantCulture);
	}

	public partial class NSSet : NSObject
	{
		internal readonly List<NSObject> items;

		public NSSet(params NSObject[] objs) { items = objs.Where(o => o != null).Distinct().ToList(); }
		public NSSet(params string[] strs) : this(strs.Select(s => (NSObject)new NSString(s)).ToArray()) { }
		public NSSet(params object[] objs) : this(objs.Select(FromObject).ToArray()) { }
	}

	public class NSSet<TKey> : NSSet where TKey : NSObject
	{
		public NSSet(params TKey[] objs) : base(objs.Cast<NSObject>().ToArray()) { }
	}

	public partial class NSDictionary
	{
		/// <summary>Keys and values alternate: key, value, key, value...</summary>
		public NSDictionary(object first, object second, params object[] args)
		{
			var all = new[] { first, second }.Concat(args).ToArray();
			for (int i = 0; i + 1 < all.Length; i += 2)
				if (all[i] != null)
					items[all[i].ToString()] = FromObject(all[i + 1]);
		}

		public static NSDictionary FromObjectAndKey(NSObject obj, NSObject key)
		{
			var dict = new NSDictionary();
			dict.items[key.ToString()] = obj;
			return dict;
		}

		/// <summary>Reads a property list file; null when there is none or it is not a dictionary.</summary>
		public static NSDictionary FromFile(string path)
		{
			try { return path != null && System.IO.File.Exists(path) ? PropertyList.Read(path) as NSDictionary : null; }
			catch (Exception) { return null; }
		}

		/// <summary>Walks a dotted key path ("S3.Host") through nested dictionaries.</summary>
		public NSObject ValueForKeyPath(NSString keyPath)
		{
			NSObject current = this;
			foreach (var key in keyPath.ToString().Split('.'))
				current = (current as NSDictionary)?.ObjectForKey(new NSString(key));
			return current;
		}
	}

	public class NSDictionary<TKey, TValue> : NSDictionary where TKey : NSObject where TValue : NSObject
	{
		public NSDictionary() { }
	}

	public partial class NSObject
	{
		/// <summary>Key-value coding: sets the public property named by the key, where there is one.</summary>
		public virtual void SetValueForKey(NSObject value, NSString key)
		{
			// An unknown key is ignored and property names match case-insensitively here, while
			// iOS key-value coding is case-sensitive and throws NSUnknownKeyException for an
			// unknown key.
			var property = GetType().GetProperty(key.ToString(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (property == null || !property.CanWrite)
				return;
			var type = property.PropertyType;
			object converted = value;
			if (value is NSNumber n && !typeof(NSObject).IsAssignableFrom(type))
				converted = type.IsEnum ? Enum.ToObject(type, n.LongValue) : Convert.ChangeType(n.DoubleValue, type);
			else if (value is NSString s && type == typeof(string))
				converted = s.ToString();
			property.SetValue(this, converted);
		}
	}
}
