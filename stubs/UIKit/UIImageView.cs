// Stand-in for Apple's UIKit (iOS): an image view keeps its image.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UIImageView : UIView
	{
		public UIImageView() { UserInteractionEnabled = false; }
		public UIImageView(CGRect frame) : base(frame) { UserInteractionEnabled = false; }
		public UIImageView(UIImage image) : this() { Image = image; }
		public UIImageView(IntPtr handle) : base(handle) { }

		public virtual UIImage Image { get; set; }
	}
}
