// Stand-in for Apple's UIKit (iOS): a controller loads its view once and goes through the lifecycle calls.
using System;
using Foundation;

namespace UIKit
{
	public partial class UIViewController : UIResponder
	{
		UIView view;

		public UIViewController() { }
		public UIViewController(IntPtr handle) : base(handle) { }
		public UIViewController(string nibName, NSBundle bundle) { }

		/// <summary>The view is created on first read: LoadView, then ViewDidLoad.</summary>
		public virtual UIView View
		{
			get
			{
				if (view == null)
				{
					LoadView();
					if (view == null)
						view = new UIView(UIScreenBounds);
					ViewDidLoad();
				}
				return view;
			}
			set => view = value;
		}

		public bool IsViewLoaded => view != null;

		internal static CoreGraphics.CGRect UIScreenBounds => new CoreGraphics.CGRect(0, 0, 390, 844);

		public virtual void LoadView() { view = new UIView(UIScreenBounds); }
		public virtual void ViewDidLoad() { }
		public virtual void ViewWillAppear(bool animated) { }
		public virtual void ViewDidAppear(bool animated) { }
		public virtual void ViewWillDisappear(bool animated) { }
		public virtual void ViewDidDisappear(bool animated) { }
	}
}
