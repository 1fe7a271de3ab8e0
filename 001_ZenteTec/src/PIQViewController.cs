/*
 * Gives its view the same background color as the PIQPrivacyView toolbar. On each appearance, it
 * constructs a SAOZenteTecView with the same arguments that PIQStartPage uses.
 */
using UIKit;
namespace ZenteTec
{
    public class PIQViewController : UIViewController
    {
        public PIQViewController() : base()
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            View.BackgroundColor = UIColor.FromRGB(0.15294118f, 0.18431373f, 0.24313726f);
        }
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            SAOZenteTecView commonView = new SAOZenteTecView((long) ViewType.Picks, "shareBetId=10016_-443033149", true);
        }
        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }
    }
}
