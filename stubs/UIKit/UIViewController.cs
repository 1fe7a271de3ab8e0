// Stand-in for Apple's UIKit (iOS): a controller loads its view once and goes through the lifecycle calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace UIKit
{
	public enum UIModalPresentationStyle : long { FullScreen = 0, PageSheet, FormSheet, CurrentContext, Custom, OverFullScreen, OverCurrentContext, Popover, None = -1, Automatic = -2 }
	public enum UIInterfaceOrientation : long { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeRight = 3, LandscapeLeft = 4 }

	[Flags]
	public enum UIInterfaceOrientationMask : ulong { Portrait = 2, LandscapeLeft = 16, LandscapeRight = 8, PortraitUpsideDown = 4, All = 30 }

	public partial class UIViewController : UIResponder
	{
		UIView view;
		readonly List<UIViewController> children = new List<UIViewController>();
		UIViewController presentingViewController;

		public UIViewController() { }
		public UIViewController(IntPtr handle) : base(handle) { }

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
					view.ViewController = this;
					ViewDidLoad();
				}
				return view;
			}
			set => view = value;
		}

		internal static CoreGraphics.CGRect UIScreenBounds => UIScreen.MainScreen.Bounds;

		public virtual string Title { get; set; }
		public UIModalPresentationStyle ModalPresentationStyle { get; set; } = UIModalPresentationStyle.Automatic;
		public UITabBarItem TabBarItem { get; set; }

		/// <summary>
		/// Always a plain view the size of the screen; UIKit's LoadView would load a nib first when
		/// the controller names one.
		/// </summary>
		public virtual void LoadView() { view = new UIView(UIScreenBounds); }
		public virtual void ViewDidLoad() { }
		public virtual void ViewWillAppear(bool animated) { }
		public virtual void ViewDidAppear(bool animated) { }
		public virtual void ViewWillDisappear(bool animated) { }
		public virtual void ViewDidDisappear(bool animated) { }
		public virtual void ViewDidLayoutSubviews() { }
		public virtual void DidReceiveMemoryWarning() { }

		public virtual UIStatusBarStyle PreferredStatusBarStyle() => UIStatusBarStyle.Default;
		public virtual bool ShouldAutorotate() => true;
		/// <summary>
		/// Portrait alone in this stub; UIKit's default on an iPhone allows every orientation
		/// except upside down.
		/// </summary>
		public virtual UIInterfaceOrientationMask GetSupportedInterfaceOrientations() => UIInterfaceOrientationMask.Portrait;
		public virtual UIInterfaceOrientation PreferredInterfaceOrientationForPresentation() => UIInterfaceOrientation.Portrait;

		/// <summary>The status bar takes the style of the controller that asks.</summary>
		public void SetNeedsStatusBarAppearanceUpdate() => UIApplication.SharedApplication.SetStatusBarStyle(PreferredStatusBarStyle(), false);

		// Containment: children get the appearance calls of their parent.
		public UIViewController ParentViewController { get; private set; }

		public void AddChildViewController(UIViewController childController)
		{
			if (childController == null || childController.ParentViewController == this)
				return;
			childController.RemoveFromParentViewController();
			children.Add(childController);
			childController.ParentViewController = this;
			// A child added to a controller on the screen appears with the next layout pass, once its view is in place.
			if (appearance == Appearance.Appearing || appearance == Appearance.Shown)
				MainLoop.Post(() =>
				{
					if (childController.ParentViewController != this || appearance != Appearance.Shown)
						return;
					childController.BeginAppearance(false);
					childController.EndAppearance(false);
				});
		}

		/// <summary>
		/// Only detaches the child. UIKit's RemoveFromParentViewController also calls
		/// DidMoveToParentViewController with null; this stub calls nothing on the child.
		/// </summary>
		public void RemoveFromParentViewController()
		{
			ParentViewController?.children.Remove(this);
			ParentViewController = null;
		}

		public virtual void DidMoveToParentViewController(UIViewController parent) { }

		// Presentation: a controller presents one other at a time, over itself or its outermost parent.
		public UIViewController PresentedViewController { get; private set; }

		/// <summary>Every controller now presented, in the order presented (a presenter may be detached from the window).</summary>
		internal static readonly List<UIViewController> Presented = new List<UIViewController>();
		public UIViewController PresentingViewController => presentingViewController ?? ParentViewController?.PresentingViewController;
		public UIViewController ModalViewController => PresentedViewController;
		public UIPopoverPresentationController PopoverPresentationController { get; } = new UIPopoverPresentationController();

		bool Covers => ModalPresentationStyle == UIModalPresentationStyle.FullScreen || ModalPresentationStyle == UIModalPresentationStyle.CurrentContext;

		public virtual void PresentViewController(UIViewController viewControllerToPresent, bool animated, Action completionHandler)
		{
			if (viewControllerToPresent == null)
				return;
			var presenter = this;
			while (presenter.ParentViewController != null)
				presenter = presenter.ParentViewController;
			if (presenter.PresentedViewController != null || viewControllerToPresent.presentingViewController != null)
			{
				Console.Error.WriteLine($"Warning: Attempt to present {viewControllerToPresent.GetType().Name} on {presenter.GetType().Name} which is already presenting");
				return;
			}
			presenter.PresentedViewController = viewControllerToPresent;
			viewControllerToPresent.presentingViewController = presenter;
			Presented.Add(viewControllerToPresent);
			// Every presented view gets the full screen bounds here, whatever its
			// ModalPresentationStyle, unlike UIKit, where a page sheet gets a frame smaller than
			// the screen.
			viewControllerToPresent.View.Frame = UIScreenBounds;
			var covers = viewControllerToPresent.Covers;
			if (covers)
				presenter.BeginDisappearance(animated);
			viewControllerToPresent.BeginAppearance(animated);
			MainLoop.Post(() =>
			{
				if (covers)
					presenter.EndDisappearance(animated);
				viewControllerToPresent.EndAppearance(animated);
				completionHandler?.Invoke();
			});
		}

		public void PresentModalViewController(UIViewController modalViewController, bool animated) => PresentViewController(modalViewController, animated, null);

		/// <summary>Dismisses what this controller presents, or, when it presents nothing, this controller itself.</summary>
		public virtual void DismissViewController(bool animated, Action completionHandler)
		{
			var presenter = PresentedViewController != null ? this : PresentingViewController;
			if (presenter == null || presenter.PresentedViewController == null)
			{
				completionHandler?.Invoke();
				return;
			}
			var gone = new List<UIViewController>();
			for (var c = presenter.PresentedViewController; c != null; c = c.PresentedViewController)
				gone.Insert(0, c);
			var covered = gone.Any(c => c.Covers);
			foreach (var c in gone)
				c.BeginDisappearance(animated);
			if (covered)
				presenter.BeginAppearance(animated);
			foreach (var c in gone)
			{
				Presented.Remove(c);
				c.presentingViewController = null;
				c.PresentedViewController = null;
			}
			presenter.PresentedViewController = null;
			MainLoop.Post(() =>
			{
				foreach (var c in gone)
					c.EndDisappearance(animated);
				if (covered)
					presenter.EndAppearance(animated);
				completionHandler?.Invoke();
			});
		}

		public void DismissModalViewController(bool animated) => DismissViewController(animated, null);

		/// <summary>What the `screen` command lists for this controller: its view tree.</summary>
		internal virtual void ScreenList(Screen.Listing listing) => listing.Walk(View, 0);

		// Appearance state: the lifecycle calls come once per change, to the controller and then its children.
		enum Appearance { Hidden, Appearing, Shown, Disappearing }
		Appearance appearance;
		internal bool IsOnScreen => appearance == Appearance.Appearing || appearance == Appearance.Shown;

		internal void BeginAppearance(bool animated)
		{
			if (appearance == Appearance.Appearing || appearance == Appearance.Shown)
				return;
			appearance = Appearance.Appearing;
			var _ = View;
			ViewWillAppear(animated);
			// Called once per appearance here, before any layout has run; in UIKit it follows each
			// layout pass of the view.
			ViewDidLayoutSubviews();
			foreach (var child in children.ToArray())
				child.BeginAppearance(animated);
			foreach (var loose in View.LooseControllers(false))
				loose.BeginAppearance(animated);
		}

		internal void EndAppearance(bool animated)
		{
			if (appearance != Appearance.Appearing)
				return;
			appearance = Appearance.Shown;
			ViewDidAppear(animated);
			foreach (var child in children.ToArray())
				child.EndAppearance(animated);
			foreach (var loose in View.LooseControllers(false))
				loose.EndAppearance(animated);
		}

		internal void BeginDisappearance(bool animated)
		{
			if (appearance != Appearance.Appearing && appearance != Appearance.Shown)
				return;
			appearance = Appearance.Disappearing;
			ViewWillDisappear(animated);
			foreach (var child in children.ToArray())
				child.BeginDisappearance(animated);
			foreach (var loose in View.LooseControllers(false))
				loose.BeginDisappearance(animated);
		}

		internal void EndDisappearance(bool animated)
		{
			if (appearance != Appearance.Disappearing)
				return;
			appearance = Appearance.Hidden;
			ViewDidDisappear(animated);
			foreach (var child in children.ToArray())
				child.EndDisappearance(animated);
			foreach (var loose in View.LooseControllers(false))
				loose.EndDisappearance(animated);
		}
	}

	[Flags]
	public enum UIPopoverArrowDirection : ulong { Up = 1, Down = 2, Left = 4, Right = 8, Any = 15 }

	/// <summary>Where an action sheet or share sheet would point on a tablet; kept, not used on a phone.</summary>
	public partial class UIPopoverPresentationController : NSObject
	{
		public UIPopoverArrowDirection PermittedArrowDirections { get; set; } = UIPopoverArrowDirection.Any;
		public UIView SourceView { get; set; }
	}
}
