// Stand-in for Apple's UIKit (iOS): a view keeps its frame, subviews and colours; nothing is drawn.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UIView : UIResponder
	{
		readonly List<UIView> subviews = new List<UIView>();

		public UIView() { }
		public UIView(CGRect frame) { Frame = frame; }
		public UIView(IntPtr handle) : base(handle) { }

		public virtual CGRect Frame { get; set; }
		public virtual CGRect Bounds
		{
			get => new CGRect(0, 0, Frame.Width, Frame.Height);
			set => Frame = new CGRect(Frame.X, Frame.Y, value.Width, value.Height);
		}

		public UIView Superview { get; private set; }
		public UIView[] Subviews => subviews.ToArray();

		public virtual bool Hidden { get; set; }
		public virtual nfloat Alpha { get; set; } = 1;
		public virtual UIColor BackgroundColor { get; set; }
		public virtual nint Tag { get; set; }
		public virtual bool UserInteractionEnabled { get; set; } = true;

		public virtual void AddSubview(UIView view)
		{
			if (view == null || view == this)
				return;
			view.RemoveFromSuperview();
			subviews.Add(view);
			view.Superview = this;
		}

		public virtual void RemoveFromSuperview()
		{
			Superview?.subviews.Remove(this);
			Superview = null;
		}
	}
}

namespace UIKit
{
	// The screen stand-in's contract: the `screen` command walks the key window's (or the topmost presented
	// controller's) view tree through Subviews, printing each visible view's type and ScreenText; a view whose
	// ScreenTouchable is true gets a number, and `tap N` calls its ScreenTouch. Table and collection views
	// keep a cell as a subview for each row they show, so their rows are walked like any view.
	public partial class UIView
	{
		/// <summary>The text the `screen` command shows for this view, or null for its type name alone.</summary>
		internal virtual string ScreenText => null;

		/// <summary>True when `tap` can touch this view.</summary>
		internal virtual bool ScreenTouchable => false;

		/// <summary>Touches this view as a finger would (control events, a row's selection, a tap gesture).</summary>
		internal virtual void ScreenTouch() { }

		/// <summary>`type N TEXT`: enters text, where the view takes text.</summary>
		internal virtual void ScreenType(string text) { }
	}
}
