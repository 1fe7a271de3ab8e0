// Stand-in for Apple's UIKit (iOS): a spinner keeps whether it is animating; a stopped one hides when asked to.
using System;
using CoreGraphics;

namespace UIKit
{
	public partial class UIActivityIndicatorView : UIView
	{
		bool animating;

		public UIActivityIndicatorView() { }
		public UIActivityIndicatorView(UIActivityIndicatorViewStyle style) { ActivityIndicatorViewStyle = style; }

		public virtual UIActivityIndicatorViewStyle ActivityIndicatorViewStyle { get; set; }
		public virtual UIColor Color { get; set; }
		public virtual bool HidesWhenStopped { get; set; } = true;

		public virtual void StartAnimating() { animating = true; if (HidesWhenStopped) Hidden = false; }
		public virtual void StopAnimating() { animating = false; if (HidesWhenStopped) Hidden = true; }

		internal override string ScreenText => animating ? "loading" : null;
	}

	public enum UIActivityIndicatorViewStyle : long { WhiteLarge, White, Gray, Medium = 100, Large = 101 }
}
