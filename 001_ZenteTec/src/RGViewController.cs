using UIKit;

namespace ZenteTec
{
	/// <summary>
	/// Base of the apps' screens.
	/// </summary>
	public class RGViewController : UIViewController
	{
		public RGViewController() : base()
		{
		}
	}
}
