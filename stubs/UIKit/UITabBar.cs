// Stand-in for Apple's UIKit (iOS): the tab bar and its items; each item is a touchable view on the screen.
using System;
using System.Linq;
using Foundation;

namespace UIKit
{
	public partial class UITabBarItem : NSObject
	{
		public string Title { get; set; }
		public nint Tag { get; set; }
		public string BadgeValue { get; set; }
		public UIColor BadgeColor { get; set; }
	}

	public class UITabBarItemEventArgs : EventArgs
	{
		public UITabBarItemEventArgs(UITabBarItem item) { Item = item; }
		public UITabBarItem Item { get; set; }
	}

	public partial class UITabBar : UIView
	{
		UITabBarItem[] items = new UITabBarItem[0];

		public event EventHandler<UITabBarItemEventArgs> ItemSelected;

		public UITabBarItem[] Items => items;
		public UITabBarItem SelectedItem { get; set; }

		public void SetItems(UITabBarItem[] items, bool animated)
		{
			foreach (var old in Subviews.OfType<UITabBarButton>())
				old.RemoveFromSuperview();
			this.items = items ?? new UITabBarItem[0];
			foreach (var item in this.items)
				AddSubview(new UITabBarButton(this, item));
		}

		/// <summary>A finger on an item: it becomes the selected item and ItemSelected fires.</summary>
		void Touch(UITabBarItem item)
		{
			SelectedItem = item;
			ItemSelected?.Invoke(this, new UITabBarItemEventArgs(item));
		}

		class UITabBarButton : UIView
		{
			readonly UITabBar bar;
			readonly UITabBarItem item;

			public UITabBarButton(UITabBar bar, UITabBarItem item) { this.bar = bar; this.item = item; }

			internal override string ScreenText => item.Title
				+ (string.IsNullOrEmpty(item.BadgeValue) ? "" : " (" + item.BadgeValue + ")")
				+ (bar.SelectedItem == item ? " *" : "");
			internal override bool ScreenTouchable => true;
			internal override void ScreenTouch() => bar.Touch(item);
		}
	}
}
