// Stand-in for Apple's UIKit (iOS): an image context gives back a blank image of its size; nothing is drawn.
using System;
using System.Collections.Generic;
using CoreGraphics;

namespace UIKit
{
	public static partial class UIGraphics
	{
		[ThreadStatic] static Stack<CGSize> contexts;

		public static void BeginImageContextWithOptions(CGSize size, bool opaque, nfloat scale) => (contexts ??= new Stack<CGSize>()).Push(size);
		public static UIImage GetImageFromCurrentImageContext() => contexts?.Count > 0 ? new UIImage(null, contexts.Peek()) : null;
		public static void EndImageContext() { if (contexts?.Count > 0) contexts.Pop(); }
	}

	public partial class UIImage
	{
		public virtual void Draw(CGRect rect) { }
	}
}
