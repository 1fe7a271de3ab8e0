/*
 * Shows a premium landing screen with a logo header and two large stacked buttons, one for
 * ZenteTec and one for premium picks. ViewDidLoad creates and styles the views and gives the
 * header and logo their first frames. ViewDidLayoutSubviews then sizes everything against the safe
 * area on iOS 11 or later. The status bar is kept light in load, in appear and through
 * PreferredStatusBarStyle.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;

namespace VelriDor
{
	/// <summary>
	/// Premium landing screen with buttons for ZenteTec and premium picks.
	/// </summary>
	public class SAOPremiumDashboardView : RGViewController
	{
        UIView header = new UIView();
        UIImageView header_logo = new UIImageView();

        UIButton zentetec_button = new UIButton();
        UIButton picks_button = new UIButton();
		public SAOPremiumDashboardView()
		{
		}

        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                var window = UIApplication.SharedApplication.Windows.First();
                var insets = window.SafeAreaInsets;

                header.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, insets.Top+50);
                // The 225-wide logo is centred: on a 375-wide view, x = 187.5 - 112.5 = 75.
                header_logo.Frame = new CoreGraphics.CGRect((View.Frame.Size.Width / 2) - (225f / 2), insets.Top + 2, 225,36.33);

                // Splits the height left after both insets and the constants 60, 50 and 30 between
                // two buttons. Example: height 812, top 44 and bottom 34 give (812 - 44 - 34 -
                // 140) / 2 = 297. The first button then starts at 104 and the second at 104 + 297
                // + 10 = 411, each with 10-point side margins.
                nfloat buttonHeight = ((View.Frame.Size.Height - insets.Top - insets.Bottom - 60 - 50 - 30) / 2);
                zentetec_button.Frame = new CoreGraphics.CGRect(10, insets.Top + 60, View.Frame.Size.Width-20, buttonHeight);

                picks_button.Frame = new CoreGraphics.CGRect(10, insets.Top + 60 + buttonHeight + 10, View.Frame.Size.Width-20, buttonHeight);
            }
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

        }
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();
        }
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();

            View.BackgroundColor = UIKit.UIColor.White;

            // First frames for the header and logo only. The buttons get frames just in
            // ViewDidLayoutSubviews, which sets them on iOS 11 or later.
            header.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, 60);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);

            header_logo.Frame = new CoreGraphics.CGRect(((View.Frame.Size.Width / 2) - 71), 20, 142,40);
            header_logo.Image = UIImage.FromBundle("header_logo_2");
            View.AddSubview(header_logo);

            // Both buttons share one style: a 20-point regular title, a 1-point light border,
            // 3-point rounded corners and a light gray fill.
            zentetec_button.SetTitle("CLICK HERE FOR ZENTETEC", UIControlState.Normal);
            zentetec_button.TitleLabel.Font = UIFont.SystemFontOfSize(20f,fontWeight: UIKit.UIFontWeight.Regular);
            zentetec_button.Layer.BorderWidth = 1;
            zentetec_button.Layer.BorderColor = UIColorExtensions.FromHexString(UIColor.Clear, "e2e2e2", 1f).CGColor;
            zentetec_button.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "f2f2f2", 1f);
            zentetec_button.Layer.CornerRadius = 3;
            zentetec_button.Layer.MasksToBounds = true;
            zentetec_button.SetTitleColor(UIColor.Black, UIControlState.Normal);
            View.AddSubview(zentetec_button);

            picks_button.SetTitle("CLICK HERE FOR PREMIUM PICKS", UIControlState.Normal);
            picks_button.TitleLabel.Font = UIFont.SystemFontOfSize(20f, fontWeight: UIKit.UIFontWeight.Regular);
            picks_button.Layer.BorderWidth = 1;
            picks_button.Layer.BorderColor = UIColorExtensions.FromHexString(UIColor.Clear, "e2e2e2", 1f).CGColor;
            picks_button.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "f2f2f2", 1f);
            picks_button.Layer.CornerRadius = 3;
            picks_button.Layer.MasksToBounds = true;
            picks_button.SetTitleColor(UIColor.Black, UIControlState.Normal);
            View.AddSubview(picks_button);

            zentetec_button.TouchUpInside += (sender, e) =>
            {
                // Opens ZenteTec with fixed arguments, so every tap shows the same share id.
                ZenteTec.SAOZenteTecView parlay = new ZenteTec.SAOZenteTecView(50, "shareBetId=10014_-443033149", false);
                // Presented modally over this screen, animated, with no completion handler.
                PresentViewController(parlay, true, null);
            };
        }
    }
}
