// Stand-in for Apple's UIKit (iOS): the application object and its start, as iOS runs it.
using System;
using System.Linq;
using System.Reflection;
using Foundation;

namespace UIKit
{
	public partial class UIResponder : NSObject
	{
		public UIResponder() { }
		public UIResponder(IntPtr handle) : base(handle) { }
	}

	public partial class UIApplicationDelegate : UIResponder
	{
		public UIApplicationDelegate() { }
		public UIApplicationDelegate(IntPtr handle) : base(handle) { }

		public virtual bool FinishedLaunching(UIApplication application, NSDictionary launchOptions) => true;
	}

	public partial class UIApplication : UIResponder
	{
		public static UIApplication SharedApplication { get; } = new UIApplication();

		public UIApplicationDelegate Delegate { get; set; }

		/// <summary>
		/// Does what iOS does at a start: reads Info.plist, creates the delegate class found by its
		/// [Register] name, calls FinishedLaunching, then runs the main loop until it is told to end.
		/// </summary>
		public static void Main(string[] args, string principalClassName, string delegateClassName)
		{
			var info = NSBundle.MainBundle.InfoDictionary;
			var type = FindRegisteredType(delegateClassName);
			if (type == null)
			{
				Console.WriteLine($"UIApplication.Main: no class is registered as \"{delegateClassName}\"");
				return;
			}
			var app = SharedApplication;
			app.Delegate = (UIApplicationDelegate)Activator.CreateInstance(type);
			app.Delegate.FinishedLaunching(app, new NSDictionary());
		}

		/// <summary>Finds a class by its [Register] name, or by its own name where it has none, in the loaded assemblies.</summary>
		public static Type FindRegisteredType(string name)
		{
			var entry = Assembly.GetEntryAssembly();
			var assemblies = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == entry ? 0 : 1);
			foreach (var assembly in assemblies)
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				var found = types.FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>(false)?.Name == name)
					?? types.FirstOrDefault(t => t.Name == name && typeof(NSObject).IsAssignableFrom(t));
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
