// Stand-in for Apple's UIKit (iOS): alerts and action sheets, whose actions the screen stand-in touches.
using System;
using System.Collections.Generic;
using Foundation;

namespace UIKit
{
	public enum UIAlertControllerStyle : long { ActionSheet = 0, Alert = 1 }
	public enum UIAlertActionStyle : long { Default = 0, Cancel = 1, Destructive = 2 }

	public partial class UIAlertAction : NSObject
	{
		internal Action<UIAlertAction> handler;

		public string Title { get; private set; }
		public UIAlertActionStyle Style { get; private set; }
		public bool Enabled { get; set; } = true;

		public static UIAlertAction Create(string title, UIAlertActionStyle style, Action<UIAlertAction> handler)
			=> new UIAlertAction { Title = title, Style = style, handler = handler };
	}

	public partial class UIAlertController : UIViewController
	{
		readonly List<UIAlertAction> actions = new List<UIAlertAction>();

		public string Message { get; set; }
		public UIAlertControllerStyle PreferredStyle { get; private set; }

		public static UIAlertController Create(string title, string message, UIAlertControllerStyle preferredStyle)
			=> new UIAlertController { Title = title, Message = message, PreferredStyle = preferredStyle };

		public void AddAction(UIAlertAction action)
		{
			if (action != null)
				actions.Add(action);
		}

		/// <summary>A touch on an action: the alert goes away, then the action's handler runs.</summary>
		internal void Touch(UIAlertAction action)
		{
			if (!action.Enabled)
				return;
			DismissViewController(true, () => action.handler?.Invoke(action));
		}

		internal override void ScreenList(Screen.Listing listing)
		{
			listing.Add(0, GetType().Name + ": " + Title, null);
			if (!string.IsNullOrEmpty(Message))
				listing.Add(1, Message, null);
			foreach (var subview in View.Subviews)
				listing.Walk(subview, 1);
			foreach (var action in actions)
				listing.Add(1, "action: " + action.Title, () => Touch(action));
		}
	}

	public partial class UIActivity : NSObject
	{
	}

	/// <summary>The share sheet: it keeps the items; `screen` shows them and a Close to dismiss it.</summary>
	public partial class UIActivityViewController : UIViewController
	{
		/// <summary>
		/// The application activities are ignored, so the screen shows only the items and Close,
		/// unlike UIKit, which offers those activities in the sheet.
		/// </summary>
		public UIActivityViewController(NSObject[] activityItems, UIActivity[] applicationActivities)
		{
			ActivityItems = activityItems ?? new NSObject[0];
		}

		public NSObject[] ActivityItems { get; }

		internal override void ScreenList(Screen.Listing listing)
		{
			listing.Add(0, GetType().Name, null);
			foreach (var item in ActivityItems)
				listing.Add(1, "item: " + (item is NSString ? item.ToString() : item?.GetType().Name), null);
			listing.Add(1, "Close", () => DismissViewController(true, null));
		}
	}
}
