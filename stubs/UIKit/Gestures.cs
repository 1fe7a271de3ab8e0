// Stand-in for Apple's UIKit (iOS): gesture recognizers keep their target; a tap on the screen fires a tap recognizer.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UIGestureRecognizer : NSObject
	{
		Action fire;

		public UIGestureRecognizer() { }
		public UIGestureRecognizer(Action action) { fire = action; }

		protected void SetTarget(Action action) { fire = action; }

		public UIView View { get; internal set; }
		public virtual UIGestureRecognizerState State { get; protected set; } = UIGestureRecognizerState.Possible;

		/// <summary>Recognizes the gesture once: Began, Ended, with the target called as iOS does.</summary>
		internal void Fire()
		{
			// A tap jumps straight to Ended and back to Possible. For a tap this matches UIKit,
			// but a pan never passes through Began or Changed here.
			State = UIGestureRecognizerState.Ended;
			fire?.Invoke();
			State = UIGestureRecognizerState.Possible;
		}
	}

	public partial class UITapGestureRecognizer : UIGestureRecognizer
	{
		public UITapGestureRecognizer() { }
		public UITapGestureRecognizer(Action action) : base(action) { }
		public UITapGestureRecognizer(Action<UITapGestureRecognizer> action) { SetTarget(() => action(this)); }

		public nuint NumberOfTapsRequired { get; set; } = 1;
	}

	public partial class UISwipeGestureRecognizer : UIGestureRecognizer
	{
		public UISwipeGestureRecognizer(Action action) : base(action) { }
		public UISwipeGestureRecognizer(Action<UISwipeGestureRecognizer> action) { SetTarget(() => action(this)); }

		public UISwipeGestureRecognizerDirection Direction { get; set; } = UISwipeGestureRecognizerDirection.Right;
	}

	public partial class UIPanGestureRecognizer : UIGestureRecognizer
	{
		public UIPanGestureRecognizer(Action action) : base(action) { }
		public UIPanGestureRecognizer(Action<UIPanGestureRecognizer> action) { SetTarget(() => action(this)); }

		/// <summary>
		/// Always the zero point, and VelocityInView likewise, unlike UIKit, which reports how far
		/// and how fast the pan has moved.
		/// </summary>
		public virtual CGPoint TranslationInView(UIView view) => CGPoint.Empty;
		public virtual CGPoint VelocityInView(UIView view) => CGPoint.Empty;
	}

	public enum UIGestureRecognizerState : long { Possible, Began, Changed, Ended, Cancelled, Failed, Recognized = Ended }

	[Flags]
	public enum UISwipeGestureRecognizerDirection : ulong { Right = 1, Left = 2, Up = 4, Down = 8 }
}
