// Stand-in for Apple's UIKit (iOS): an image view keeps its image.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UIImageView : UIView
	{
		public UIImageView() { UserInteractionEnabled = false; }
		public UIImageView(UIImage image) : this() { Image = image; }

		public virtual UIImage Image { get; set; }
	}
}
