/*
 * Acts as a start screen. Once visible, it creates a SAOZenteTecView, stores it as the app
 * delegate's homeView, and presents it on top of itself without animation.
 */
using System;
using UIKit;
using JallaTra.Core.Data;

namespace ZenteTec
{
    public class PIQStartPage : UIViewController
    {
        public PIQStartPage() : base()
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
        }
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            SAOZenteTecView commonView = new SAOZenteTecView((long) ViewType.Picks, "shareBetId=10016_-443033149", true);
            AppDelegate parentView = UIApplication.SharedApplication?.Delegate as AppDelegate;
            parentView.homeView = commonView;

            // This runs again whenever this page reappears, creating and presenting another view
            // each time.
            PresentViewController(commonView, false, null);
        }
        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }
    }
}
