// Stand-in for Apple's Foundation (iOS): the main bundle is the program's folder, with Info.plist beside the program.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Foundation
{
	public partial class NSBundle : NSObject
	{
		static NSBundle main;

		public static NSBundle MainBundle => main ??= new NSBundle(AppContext.BaseDirectory);

		public NSBundle(string path)
		{
			BundlePath = path;
			var plist = Path.Combine(path, "Info.plist");
			InfoDictionary = File.Exists(plist) ? PropertyList.Read(plist) as NSDictionary ?? new NSDictionary() : new NSDictionary();
		}

		public string BundlePath { get; }
		public NSDictionary InfoDictionary { get; }

		public string PathForResource(string name, string ofType)
		{
			var file = Path.Combine(BundlePath, string.IsNullOrEmpty(ofType) ? name : name + "." + ofType);
			return File.Exists(file) ? file : null;
		}
	}

	/// <summary>Reads an XML property list (dict, array, string, integer, real, true, false, date) into NS objects.</summary>
	public static class PropertyList
	{
		public static NSObject Read(string path)
		{
			var root = XDocument.Load(path).Root;
			return Value(root.Elements().FirstOrDefault());
		}

		static NSObject Value(XElement e)
		{
			if (e == null)
				return null;
			switch (e.Name.LocalName)
			{
				case "dict":
					var dict = new NSDictionary();
					var children = e.Elements().ToList();
					for (int i = 0; i + 1 < children.Count; i += 2)
						dict.items[children[i].Value] = Value(children[i + 1]);
					return dict;
				case "array":
					return new NSArray(e.Elements().Select(Value));
				case "integer":
					return new NSNumber(long.Parse(e.Value));
				case "real":
					return new NSNumber(double.Parse(e.Value, System.Globalization.CultureInfo.InvariantCulture));
				case "true":
					return new NSNumber(true);
				case "false":
					return new NSNumber(false);
				// Dates and data come back as NSString here, where Foundation gives NSDate and
				// NSData.
				default:
					return new NSString(e.Value);
			}
		}
	}
}
