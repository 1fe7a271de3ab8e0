// Stand-in for Apple's UIKit (iOS): a page control keeps its page count and current page.
using System;
using CoreGraphics;

namespace UIKit
{
	public partial class UIPageControl : UIControl
	{
		public UIPageControl() { }

		public virtual nint Pages { get; set; }
		public virtual nint CurrentPage { get; set; }
		public virtual UIColor PageIndicatorTintColor { get; set; }
		public virtual UIColor CurrentPageIndicatorTintColor { get; set; }

		internal override string ScreenText => Pages > 0 ? $"page {CurrentPage + 1} of {Pages}" : null;
	}
}
