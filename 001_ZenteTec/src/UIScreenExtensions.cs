using System.Linq;
using UIKit;

namespace ZenteTec
{
	public static class UIScreenExtensions
	{
		/// <summary>
		/// An image of what the screen shows: the key window's view hierarchy drawn at the
		/// screen's size.
		/// </summary>
		public static UIImage Capture(this UIScreen screen)
		{
			UIGraphics.BeginImageContextWithOptions(screen.Bounds.Size, false, 0f);
			UIApplication.SharedApplication.Windows.FirstOrDefault()?.DrawViewHierarchy(screen.Bounds, true);
			UIImage image = UIGraphics.GetImageFromCurrentImageContext();
			UIGraphics.EndImageContext();
			return image;
		}
	}
}
