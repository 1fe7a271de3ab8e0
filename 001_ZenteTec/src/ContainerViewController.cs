using UIKit;

namespace ZenteTec
{
	/// <summary>
	/// Base of a controller whose view lives inside another controller's view, as the bet slip
	/// does in SAOZenteTecView.
	/// </summary>
	public class ContainerViewController : UIViewController
	{
		public ContainerViewController() : base()
		{
		}
	}
}
