// Stand-in for Apple's UIKit (iOS): a controller's view that enters or leaves the screen outside containment gets the appearance calls, as on iOS.
using System.Collections.Generic;
using Foundation;

namespace UIKit
{
	public partial class UIView
	{
		/// <summary>The controller whose view this is.</summary>
		internal UIViewController ViewController;

		/// <summary>True when the view hangs in a window or in the view of a controller on the screen.</summary>
		bool OnScreen
		{
			get
			{
				var top = this;
				while (top.Superview != null)
					top = top.Superview;
				return top is UIWindow || top.ViewController?.IsOnScreen == true;
			}
		}

		/// <summary>The controllers without a parent whose views lie in this tree (the first one down each branch).</summary>
		internal IEnumerable<UIViewController> LooseControllers(bool self)
		{
			if (self && ViewController != null)
			{
				if (ViewController.ParentViewController == null)
					yield return ViewController;
				yield break;
			}
			foreach (var v in subviews.ToArray())
				foreach (var c in v.LooseControllers(true))
					yield return c;
		}

		void Entered()
		{
			if (!OnScreen)
				return;
			foreach (var c in LooseControllers(true))
			{
				c.BeginAppearance(false);
				MainLoop.Post(() => c.EndAppearance(false));
			}
		}

		void Leaving()
		{
			if (Superview == null || !OnScreen)
				return;
			foreach (var c in LooseControllers(true))
			{
				c.BeginDisappearance(false);
				MainLoop.Post(() => c.EndDisappearance(false));
			}
		}
	}
}
