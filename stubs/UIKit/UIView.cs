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
		public virtual UIView[] Subviews => subviews.ToArray();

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
			needsLayout = true;
			view.Entered();
		}

		public virtual void RemoveFromSuperview()
		{
			Leaving();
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
		internal virtual string ScreenText => ScreenTouchable ? HeldTexts : null;

		/// <summary>The texts of the visible views inside this one, so that a touchable view can be found by them.</summary>
		internal string HeldTexts
		{
			get
			{
				var texts = new List<string>();
				void Collect(UIView view)
				{
					foreach (var v in view.Subviews)
					{
						if (v.Hidden)
							continue;
						var text = v.ScreenText;
						if (!string.IsNullOrWhiteSpace(text))
							texts.Add(text.Trim());
						else
							Collect(v);
					}
				}
				Collect(this);
				return texts.Count == 0 ? null : string.Join(" | ", texts);
			}
		}

		/// <summary>True when `tap` can touch this view.</summary>
		internal virtual bool ScreenTouchable => TapRecognizer != null && UserInteractionEnabled;

		/// <summary>Touches this view as a finger would (control events, a row's selection, a tap gesture).</summary>
		internal virtual void ScreenTouch() { if (UserInteractionEnabled) TapRecognizer?.Fire(); }

		/// <summary>`type N TEXT`: enters text, where the view takes text.</summary>
		internal virtual void ScreenType(string text) { }
	}
}

namespace UIKit
{
	// Layers, layout, animation and gestures: state is kept, layout runs when asked, animations end at once.
	public partial class UIView
	{
		CoreAnimation.CALayer layer;
		internal bool needsLayout = true;
		readonly List<UIGestureRecognizer> gestures = new List<UIGestureRecognizer>();

		public CoreAnimation.CALayer Layer { get => layer ??= new CoreAnimation.CALayer(); set => layer = value; }
		public virtual bool ClipsToBounds { get; set; }
		public virtual UIColor TintColor { get; set; }
		public virtual UIViewContentMode ContentMode { get; set; }
		public virtual CGAffineTransform Transform { get; set; } = new CGAffineTransform(1, 0, 0, 1, 0, 0);
		public virtual bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;
		public virtual UIViewAutoresizing AutoresizingMask { get; set; }
		public virtual UISemanticContentAttribute SemanticContentAttribute { get; set; }
		public virtual bool ExclusiveTouch { get; set; }
		/// <summary>No bars or notch cut into a view here; a window may say otherwise.</summary>
		public virtual UIEdgeInsets SafeAreaInsets => UIEdgeInsets.Zero;
		public virtual string AccessibilityIdentifier { get; set; }

		public virtual CGPoint Center
		{
			get => new CGPoint(Frame.X + Frame.Width / 2, Frame.Y + Frame.Height / 2);
			set => Frame = new CGRect(value.X - Frame.Width / 2, value.Y - Frame.Height / 2, Frame.Width, Frame.Height);
		}

		public void AddSubviews(params UIView[] views)
		{
			foreach (var v in views)
				AddSubview(v);
		}

		public virtual void InsertSubview(UIView view, nint atIndex)
		{
			if (view == null || view == this)
				return;
			view.RemoveFromSuperview();
			subviews.Insert(Math.Clamp((int)atIndex, 0, subviews.Count), view);
			view.Superview = this;
			view.Entered();
		}

		public virtual void InsertSubviewBelow(UIView view, UIView siblingSubview) => InsertSubview(view, Math.Max(0, subviews.IndexOf(siblingSubview)));

		public virtual void BringSubviewToFront(UIView view)
		{
			if (view != null && subviews.Remove(view))
				subviews.Add(view);
		}

		public virtual void LayoutSubviews() { }

		/// <summary>Runs LayoutSubviews where a layout is due, then in the subviews, as iOS's layout pass does.</summary>
		public virtual void LayoutIfNeeded()
		{
			if (needsLayout)
			{
				needsLayout = false;
				LayoutSubviews();
			}
			foreach (var v in subviews.ToArray())
				v.LayoutIfNeeded();
		}

		public virtual CGSize SizeThatFits(CGSize size) => Frame.Size;
		public virtual void SizeToFit()
		{
			var size = SizeThatFits(new CGSize(nfloat.MaxValue, nfloat.MaxValue));
			Frame = new CGRect(Frame.X, Frame.Y, size.Width, size.Height);
		}

		public virtual void AddGestureRecognizer(UIGestureRecognizer gestureRecognizer)
		{
			if (gestureRecognizer != null && !gestures.Contains(gestureRecognizer))
			{
				gestures.Add(gestureRecognizer);
				gestureRecognizer.View = this;
			}
		}

		/// <summary>The first tap recognizer, which a touch of the view fires.</summary>
		internal UITapGestureRecognizer TapRecognizer => gestures.Find(g => g is UITapGestureRecognizer) as UITapGestureRecognizer;

		public static void Animate(double duration, Action animation) => Animate(duration, 0, UIViewAnimationOptions.TransitionNone, animation, null);
		public static void Animate(double duration, Action animation, Action completion) => Animate(duration, 0, UIViewAnimationOptions.TransitionNone, animation, completion);

		/// <summary>Applies the changes at once; the completion runs later on the main loop, as after an animation that has ended.</summary>
		public static void Animate(double duration, double delay, UIViewAnimationOptions options, Action animation, Action completion)
		{
			animation?.Invoke();
			MainLoop.Post(completion);
		}

		public static void Transition(UIView withView, double duration, UIViewAnimationOptions options, Action animation, Action completion) =>
			Animate(duration, 0, options, animation, completion);
	}
}
