// Stand-in for Apple's Foundation and UIKit (iOS): attributed strings keep their text and their attributes per range.
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;

namespace Foundation
{
	public partial class NSAttributedString : NSObject
	{
		internal string value;
		internal readonly List<(NSRange range, NSDictionary attributes)> runs = new List<(NSRange, NSDictionary)>();

		public NSAttributedString(string str) { value = str ?? ""; }
		public NSAttributedString(string str, UIStringAttributes attributes) : this(str)
		{
			if (attributes != null)
				runs.Add((new NSRange(0, value.Length), attributes.Dictionary));
		}
		public NSAttributedString(NSAttributedString other) { value = other?.value ?? ""; if (other != null) runs.AddRange(other.runs); }

		public string Value => value;
		public nint Length => value.Length;

		public override string ToString() => value;
	}

	public partial class NSMutableAttributedString : NSAttributedString
	{
		public NSMutableAttributedString(string str) : base(str) { }
		public NSMutableAttributedString(NSAttributedString other) : base(other) { }

		/// <summary>
		/// Only appends a run over the range. Foundation instead replaces every attribute already
		/// in that range, so earlier runs here still apply beneath the new one.
		/// </summary>
		public void SetAttributes(NSDictionary attrs, NSRange range) { runs.Add((range, attrs)); }
		public void AddAttribute(NSString attributeName, NSObject value, NSRange range)
		{
			var attrs = new NSDictionary();
			attrs.items[attributeName] = value;
			runs.Add((range, attrs));
		}
		public void Append(NSAttributedString attrString)
		{
			var start = value.Length;
			value += attrString?.value;
			if (attrString != null)
				foreach (var (r, a) in attrString.runs)
					runs.Add((new NSRange(r.Location + start, r.Length), a));
		}
		/// <summary>
		/// Only the text is inserted. The inserted string's attributes are dropped, and runs after
		/// the location keep their old ranges, whereas Foundation shifts them along.
		/// </summary>
		public void Insert(NSAttributedString attrString, nint location) { value = value.Insert((int)location, attrString?.value ?? ""); }
		/// <summary>
		/// Runs keep their ranges after the replacement, even when its length differs. Foundation
		/// would shift later attributes and give the new characters the attributes of the first
		/// replaced one.
		/// </summary>
		public void Replace(NSRange range, string newValue) { value = value.Remove((int)range.Location, (int)range.Length).Insert((int)range.Location, newValue ?? ""); }
	}
}

namespace UIKit
{
	/// <summary>Text attributes, kept in a dictionary under iOS's attribute names.</summary>
	public partial class UIStringAttributes
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		T Get<T>(NSString key) => values.TryGetValue(key, out var v) ? (T)v : default;

		public UIFont Font { get => Get<UIFont>(UIStringAttributeKey.Font); set => values[UIStringAttributeKey.Font] = value; }
		public UIColor ForegroundColor { get => Get<UIColor>(UIStringAttributeKey.ForegroundColor); set => values[UIStringAttributeKey.ForegroundColor] = value; }
		public UIColor BackgroundColor { get => Get<UIColor>(UIStringAttributeKey.BackgroundColor); set => values[UIStringAttributeKey.BackgroundColor] = value; }
		public float? KerningAdjustment { get => Get<float?>(UIStringAttributeKey.KerningAdjustment); set => values[UIStringAttributeKey.KerningAdjustment] = value; }
		public NSUnderlineStyle? UnderlineStyle { get => Get<NSUnderlineStyle?>(UIStringAttributeKey.UnderlineStyle); set => values[UIStringAttributeKey.UnderlineStyle] = value; }

		public NSDictionary Dictionary
		{
			get
			{
				var d = new NSDictionary();
				foreach (var kv in values)
					d.items[kv.Key] = kv.Value as NSObject ?? (kv.Value is float f ? new NSNumber(f) : kv.Value == null ? null : new NSNumber(Convert.ToInt64(kv.Value)));
				return d;
			}
		}
	}

	public static partial class UIStringAttributeKey
	{
		public static readonly NSString Font = new NSString("NSFont");
		public static readonly NSString ForegroundColor = new NSString("NSColor");
		public static readonly NSString BackgroundColor = new NSString("NSBackgroundColor");
		public static readonly NSString UnderlineStyle = new NSString("NSUnderline");
		public static readonly NSString KerningAdjustment = new NSString("NSKern");
	}

	public enum NSUnderlineStyle : long { None = 0, Single = 1, Thick = 2, Double = 9 }
}
