// Stand-in for Apple's Foundation (iOS): NSObject's boxing of .NET values, its class and its selectors.
using System;
using System.Linq;
using System.Reflection;
using ObjCRuntime;

namespace Foundation
{
	public partial class NSObject
	{
		/// <summary>Wraps a .NET value as iOS does: NS objects as they are, strings as NSString, numbers and bools as NSNumber.</summary>
		public static NSObject FromObject(object obj)
		{
			switch (obj)
			{
				case null: return null;
				case NSObject o: return o;
				case string s: return new NSString(s);
				case bool b: return new NSNumber(b);
				case decimal m: return new NSDecimalNumber(m);
				case float or double: return new NSNumber(Convert.ToDouble(obj));
				case IConvertible c when obj.GetType().IsPrimitive || obj.GetType().IsEnum: return new NSNumber(Convert.ToInt64(obj));
				default: return new NSString(obj.ToString());
			}
		}

		/// <summary>The runtime class: named by [Register], or by the .NET type's name.</summary>
		public virtual Class Class => new Class(GetType());

		/// <summary>True when the object has a method or property exported under the selector, or named as it.</summary>
		public virtual bool RespondsToSelector(Selector sel)
		{
			if (sel == null)
				return false;
			var name = sel.Name.Split(':')[0];
			return GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance).Any(m =>
				m.GetCustomAttribute<ExportAttribute>()?.Selector == sel.Name
				|| string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
		}
	}
}

namespace ObjCRuntime
{
	public class Class
	{
		public Class(Type type) { Name = type.GetCustomAttribute<Foundation.RegisterAttribute>(false)?.Name ?? type.Name; }
		public string Name { get; }
	}

	public class Selector
	{
		public Selector(string name) { Name = name; }
		public string Name { get; }

		/// <summary>A stable handle per selector name (the runtime's registered selector).</summary>
		public static IntPtr GetHandle(string name) => (IntPtr)(name ?? "").GetHashCode();
	}

	public enum Arch { DEVICE, SIMULATOR }

	public static class Runtime
	{
		/// <summary>The stand-in runs as a device would: device-only setup (push) runs.</summary>
		public static Arch Arch = Arch.DEVICE;
	}
}
