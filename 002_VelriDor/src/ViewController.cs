using System;

using Foundation;
using UIKit;

namespace VelriDor
{
	/// <summary>
	/// The register name lets a storyboard create this controller through the handle constructor.
	/// </summary>
	[Register("ViewController")]
	public class ViewController : UIViewController
	{
		protected ViewController(IntPtr handle) : base(handle)
		{
			// Note: this .ctor should not contain any initialization logic.
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			View.BackgroundColor = UIColor.FromRGB(39, 47, 62);

		}
        
        /// <summary>
        /// Presents the tab bar controller on every appearance, with no animation so the launch
        /// screen switches at once.
        /// </summary>
        public override void ViewDidAppear(bool animated)
        {
			base.ViewDidAppear(animated);

			SAOCustomTabBarController sao = new SAOCustomTabBarController();
			PresentViewController(sao, false, null);
		}

		public override void DidReceiveMemoryWarning()
		{
			base.DidReceiveMemoryWarning();
			// Release any cached data, images, etc that aren't in use.
		}

		void ReleaseDesignerOutlets()
		{
		}
	}

    



}
