// Stand-in for Apple's UIKit (iOS): an image made from data is a blank image; no data gives no image, as on iOS.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UIImage
	{
		public static UIImage LoadFromData(NSData data) => LoadFromData(data, 1);
		public static UIImage LoadFromData(NSData data, nfloat scale) => data == null || data.Length == 0 ? null : new UIImage(null, CGSize.Empty);
	}
}
