// Stand-in for Apple's UIKit (iOS): the members of the start's types that take the views' and Foundation's types.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Foundation;

namespace UIKit
{
	public partial class UIWindow
	{
		/// <summary>The insets of a phone with a notch and a home indicator.</summary>
		public override UIEdgeInsets SafeAreaInsets => new UIEdgeInsets(47, 0, 34, 0);
	}

	public partial class UIScreen
	{
		/// <summary>A blank image of the screen's size; nothing is drawn.</summary>
		public UIImage Capture() => new UIImage(null, Bounds.Size);
	}

	public partial class UITabBarItem
	{
		readonly Dictionary<UIControlState, UIStringAttributes> badgeTextAttributes = new Dictionary<UIControlState, UIStringAttributes>();

		public UIImage Image { get; set; }
		public UIImage SelectedImage { get; set; }

		public void SetBadgeTextAttributes(UIStringAttributes textAttributes, UIControlState state) { badgeTextAttributes[state] = textAttributes; }
	}

	public partial class UIApplicationDelegate
	{
		public virtual void RegisteredForRemoteNotifications(UIApplication application, NSData deviceToken) { }
	}

	public partial class UIViewController
	{
		public UIRectEdge EdgesForExtendedLayout { get; set; } = UIRectEdge.All;
	}

	public partial class UIAlertController
	{
		readonly List<UITextField> textFields = new List<UITextField>();

		public UITextField[] TextFields => textFields.ToArray();

		/// <summary>A text field in the alert, above its actions; `screen` lists it and `type` fills it.</summary>
		public void AddTextField(Action<UITextField> configurationHandler)
		{
			var field = new UITextField();
			configurationHandler?.Invoke(field);
			textFields.Add(field);
			View.AddSubview(field);
		}
	}
}
