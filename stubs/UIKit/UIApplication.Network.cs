// Stand-in for Apple's UIKit (iOS): the status bar's network activity indicator, kept as a flag.
namespace UIKit
{
	public partial class UIApplication
	{
		public bool NetworkActivityIndicatorVisible { get; set; }
	}
}
