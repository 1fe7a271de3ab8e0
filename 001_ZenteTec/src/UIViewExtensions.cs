/*
 * Sets a view's background colour through a method call.
 */
using UIKit;

namespace ZenteTec
{
	public static class UIViewExtensions
	{
		public static void SetBackgroundColor(this UIView view, UIColor color)
		{
			view.BackgroundColor = color;
		}
	}
}
