// Stand-in for Apple's UIKit (iOS): layout anchors and constraints; an active constant width or height sets the view's size.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class NSLayoutConstraint : NSObject
	{
		bool active;

		internal NSLayoutConstraint(NSLayoutAnchor first, NSLayoutAnchor second, nfloat constant) { First = first; Second = second; Constant = constant; }

		internal NSLayoutAnchor First { get; }
		internal NSLayoutAnchor Second { get; }
		internal nfloat Constant { get; }

		/// <summary>Activating a constant width or height gives the view that size; other constraints are kept, not solved.</summary>
		public bool Active
		{
			get => active;
			set
			{
				active = value;
				// A deactivated or two-anchor constraint only records the flag. Deactivating
				// leaves the frame as it was.
				if (!value || Second != null)
					return;
				var view = First.View;
				var f = view.Frame;
				// The constant goes into the frame at once, while UIKit applies constraints in the
				// next layout pass.
				if (First.Kind == "width")
					view.Frame = new CGRect(f.X, f.Y, Constant, f.Height);
				else if (First.Kind == "height")
					view.Frame = new CGRect(f.X, f.Y, f.Width, Constant);
			}
		}

		public static void ActivateConstraints(NSLayoutConstraint[] constraints)
		{
			foreach (var c in constraints)
				c.Active = true;
		}
	}

	public partial class NSLayoutAnchor : NSObject
	{
		internal NSLayoutAnchor(UIView view, string kind) { View = view; Kind = kind; }

		internal UIView View { get; }
		internal string Kind { get; }

		public NSLayoutConstraint ConstraintEqualTo(NSLayoutAnchor anchor) => new NSLayoutConstraint(this, anchor, 0);
		public NSLayoutConstraint ConstraintEqualTo(NSLayoutAnchor anchor, nfloat constant) => new NSLayoutConstraint(this, anchor, constant);
	}

	public partial class NSLayoutDimension : NSLayoutAnchor
	{
		internal NSLayoutDimension(UIView view, string kind) : base(view, kind) { }

		public NSLayoutConstraint ConstraintEqualTo(nfloat constant) => new NSLayoutConstraint(this, null, constant);
	}

	public partial class UIView
	{
		public NSLayoutDimension WidthAnchor => new NSLayoutDimension(this, "width");
		public NSLayoutDimension HeightAnchor => new NSLayoutDimension(this, "height");
		public NSLayoutAnchor TopAnchor => new NSLayoutAnchor(this, "top");
		public NSLayoutAnchor LeadingAnchor => new NSLayoutAnchor(this, "leading");
	}
}
