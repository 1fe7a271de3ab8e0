// Stand-in for Apple's UIKit (iOS): windows, the screen, the device and storyboards.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public enum UIUserInterfaceIdiom : long { Unspecified = -1, Phone = 0, Pad = 1 }

	/// <summary>A window holds its root controller's view; the key window is the one the screen shows.</summary>
	public partial class UIWindow : UIView
	{
		UIViewController rootViewController;
		bool rootShown;

		public UIWindow() : this(UIScreen.MainScreen.Bounds) { }
		public UIWindow(CGRect frame) : base(frame) { UIApplication.SharedApplication.windows.Add(this); }

		public bool IsKeyWindow => UIApplication.SharedApplication.KeyWindow == this;

		public virtual UIViewController RootViewController
		{
			get => rootViewController;
			set
			{
				if (value == rootViewController)
					return;
				var old = rootViewController;
				if (rootShown && old != null)
				{
					old.BeginDisappearance(false);
					old.View.RemoveFromSuperview();
					old.EndDisappearance(false);
				}
				rootViewController = value;
				rootShown = false;
				if (IsKeyWindow && UIApplication.SharedApplication.launched)
					ShowRoot();
			}
		}

		public void MakeKeyAndVisible()
		{
			Hidden = false;
			UIApplication.SharedApplication.KeyWindow = this;
			if (UIApplication.SharedApplication.launched)
				ShowRoot();
		}

		/// <summary>Puts the root controller's view in the window and sends the appearance calls.</summary>
		internal void ShowRoot()
		{
			if (rootShown || rootViewController == null)
				return;
			rootShown = true;
			var root = rootViewController;
			var view = root.View;
			view.Frame = Bounds;
			AddSubview(view);
			root.BeginAppearance(false);
			MainLoop.Post(() => root.EndAppearance(false));
		}
	}

	public partial class UIScreen : NSObject
	{
		public static UIScreen MainScreen { get; } = new UIScreen();

		public CGRect Bounds => new CGRect(0, 0, 390, 844);
		public nfloat Scale => 3;
	}

	public partial class UIDevice : NSObject
	{
		public static UIDevice CurrentDevice { get; } = new UIDevice();

		// iOS 14: the apps' iOS 15 branch sends a message straight into the Objective-C runtime (libobjc), which
		// is not on these machines.
		public string SystemVersion => "14.8";
		public UIUserInterfaceIdiom UserInterfaceIdiom => UIUserInterfaceIdiom.Phone;

		public bool CheckSystemVersion(int major, int minor)
		{
			var parts = SystemVersion.Split('.').Select(int.Parse).ToArray();
			return parts[0] > major || (parts[0] == major && parts[1] >= minor);
		}
	}

	/// <summary>A storyboard file (plain XML beside the program): its controllers are made by their custom class's Register name.</summary>
	public partial class UIStoryboard : NSObject
	{
		readonly XDocument document;

		UIStoryboard(XDocument document) { this.document = document; }

		public static UIStoryboard FromName(string name, NSBundle storyboardBundleOrNil)
		{
			var bundle = storyboardBundleOrNil ?? NSBundle.MainBundle;
			var path = Path.Combine(bundle.BundlePath, name + ".storyboard");
			if (!File.Exists(path))
				throw new FileNotFoundException("Could not find a storyboard named '" + name + "'", path);
			return new UIStoryboard(XDocument.Load(path));
		}

		public UIViewController InstantiateInitialViewController()
		{
			var id = document.Root.Attribute("initialViewController")?.Value;
			var element = document.Descendants().FirstOrDefault(e => e.Attribute("id")?.Value == id && e.Name.LocalName.EndsWith("Controller"));
			return element == null ? null : Instantiate(element);
		}

		static UIViewController Instantiate(XElement element)
		{
			var name = element.Attribute("customClass")?.Value;
			var type = name == null ? typeof(UIViewController) : UIApplication.FindRegisteredType(name);
			if (type == null)
				throw new InvalidOperationException("Unknown class " + name + " in the storyboard");
			var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr) }, null);
			return (UIViewController)constructor.Invoke(new object[] { IntPtr.Zero });
		}
	}
}
