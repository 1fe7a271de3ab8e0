/*
 * Runs a three-page onboarding that pages sideways and ends on a subscription sales page.
 * ViewDidLoad builds every view, picks one of two third-page images with a random flag, and wires
 * the buttons and the purchase manager's fetch events. ViewDidLayoutSubviews then places
 * everything using the window's safe-area insets. The first two pages sit side by side in one
 * horizontal scroller, and the third page lives inside background3 at twice the view width.
 * setupBuyButton rebuilds the purchase button's text from the chosen product on each scroll, on
 * the second Continue tap, and when a product fetch finishes or fails, and a loading HUD is shown
 * while no product is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;
using UserNotifications;
using JallaTra.Core.Data;
using JallaTra.Core.Networking;
using JallaTra.Core.Models;
using System.Drawing;
using HtmlAgilityPack;
using CoreGraphics;
using ModernHttpClient;
using System.Net.Http;
using OneSignalSDK.DotNet;
using StoreKit;

namespace VelriDor
{
    /// <summary>
    /// Shown modally: the Maybe Later button and dismiss close it with DismissModalViewController.
    /// </summary>
    public class SAOOnboardingView : RGViewController
    {

        /// <summary>
        /// Header strips and page images are created by getImageView in ViewDidLoad and placed in
        /// ViewDidLayoutSubviews, so layout depends on ViewDidLoad having run first.
        /// </summary>
        UIImageView tabs1;
        UIImageView tabs2;
        UIImageView tabs3;
        UIImageView onboarding1;
        UIImageView onboarding2;
        UIView onboarding3;

        /// <summary>
        /// Pages across three view widths: page 1 at x 0, page 2 at x W, and background3 (page 3)
        /// at x 2W.
        /// </summary>
        private UIScrollView main_scroll = new UIScrollView();
        private UIScrollView page1_scroll = new UIScrollView();
        private UIScrollView page2_scroll = new UIScrollView();
        private UIScrollView page3_scroll = new UIScrollView();
        private UIView background3 = new UIView();

        /// <summary>
        /// Shared purchase manager taken from the app delegate; this view subscribes to its fetch
        /// events and reads its two subscription products.
        /// </summary>
        private SAOIAPManager iapManager = (UIApplication.SharedApplication?.Delegate as AppDelegate).iapManager;
        private UILabel price_label = new UILabel();
        public UIActivityIndicatorView activityIndicator = new UIActivityIndicatorView();
        private MTMBProgressHUD hud;

        UIButton next1;
        UIButton next2;
        UIButton skip;
        UIButton buyButton;
        /// <summary>
        /// Product the buy button will purchase; it stays null until the manager has loaded it, and
        /// taps are ignored while it is null.
        /// </summary>
        public SKProduct currentCTA;
        /// <summary>
        /// Lets the loading HUD and its five-second retry timer start only on the first call that
        /// finds no product.
        /// </summary>
        private bool firstTime = true;
        private bool myOnlyLast = false;
        private bool showLongOnboarding;

        public SAOOnboardingView(bool onlyLast = false)
        {
            myOnlyLast = onlyLast;
        }
        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        /// <summary>
        /// Frames are set only on iOS 11 or later because they use the window's safe-area insets:
        /// pad.Top pushes the header strips down and pad.Bottom lifts the buttons.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            EdgesForExtendedLayout = UIRectEdge.None;
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                var pad = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;

                main_scroll.Frame = View.Frame;
                // Page 3 controls are children of background3, so their x values are relative to
                // it and start at 0, while page 2 views use x = W.
                background3.Frame = new CGRect(View.Frame.Size.Width * 2, 0, View.Frame.Size.Width, View.Frame.Size.Height);

                tabs1.Frame = new CGRect(0, pad.Top, View.Frame.Size.Width, tabs1.Frame.Size.Height);
                tabs2.Frame = new CGRect(View.Frame.Size.Width, pad.Top, View.Frame.Size.Width, tabs2.Frame.Size.Height);
                tabs3.Frame = new CGRect(0, pad.Top, View.Frame.Size.Width, tabs3.Frame.Size.Height);
                // Page content runs from under the header strip to 70 points above the bottom
                // inset, leaving room for the 50-point Continue button; for example, height 812,
                // top 44, strip 100 and bottom 34 give 812-44-100-34-70 = 564.
                page1_scroll.Frame = new CGRect(0, pad.Top + tabs1.Frame.Size.Height, View.Frame.Size.Width, View.Frame.Size.Height - pad.Top - tabs1.Frame.Size.Height - pad.Bottom - 70);
                page2_scroll.Frame = new CGRect(View.Frame.Size.Width, pad.Top + tabs2.Frame.Size.Height, View.Frame.Size.Width, View.Frame.Size.Height - pad.Top - tabs2.Frame.Size.Height - pad.Bottom - 70);
                // Page 3 keeps 130 points free at the bottom for the buy button, the price line
                // and the Maybe Later button.
                page3_scroll.Frame = new CGRect(0, pad.Top + tabs3.Frame.Size.Height, View.Frame.Size.Width, View.Frame.Size.Height - pad.Top - tabs3.Frame.Size.Height - pad.Bottom - 130);

                next1.Frame = new CGRect(20, View.Frame.Size.Height - 60 - pad.Bottom, View.Frame.Size.Width - 40, 50);
                next2.Frame = new CGRect(20 + View.Frame.Size.Width, View.Frame.Size.Height - 60 - pad.Bottom, View.Frame.Size.Width - 40, 50);
                skip.Frame = new CGRect(20, View.Frame.Size.Height - 50 - pad.Bottom, View.Frame.Size.Width - 40, 50);
                // The buy button spans from 120 to 60 points above the bottom inset, the 20-point
                // price_label at 83 above falls inside that band, and skip starts 50 above the
                // inset.
                buyButton.Frame = new CGRect(20, View.Frame.Size.Height - pad.Bottom - 120, View.Frame.Size.Width - 40, 60);
                price_label.Frame = new CGRect(20, View.Frame.Size.Height - pad.Bottom - 83, View.Frame.Size.Width - 40, 20);
            }
        }

        /// <summary>
        /// getImageView scales each image to the current View width, so the images are made here
        /// once View exists.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();


            View.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "191b34", 1);
            
            main_scroll.PagingEnabled = true;
            // The content is exactly three view widths wide, so paging stops on each page; the
            // width is read at load time.
            main_scroll.ContentSize = new CGSize(View.Frame.Size.Width * 3, View.Frame.Size.Height);
            main_scroll.ShowsHorizontalScrollIndicator = false;
            main_scroll.ShowsVerticalScrollIndicator = false;
            main_scroll.Bounces = false;
            View.AddSubview(main_scroll);

            tabs1 = getImageView("onboarding_tabs1");
            tabs2 = getImageView("onboarding_tabs2");
            tabs3 = getImageView("onboarding_tabs3");
            onboarding1 = getImageView("onboarding1");
            onboarding2 = getImageView("onboarding2");

            // A coin flip chooses the A/B variant. The same showLongOnboarding value also picks the product
            // in setupBuyButton, so the image shown and the product sold always stay matched.
            showLongOnboarding = AppHelper.IsRandomNumberEven();

            if(showLongOnboarding == false)
            {
                // Records which variant was shown.
                Firebase.Analytics.Analytics.LogEvent("onboarding_short_shown", (NSDictionary<NSString, NSObject>)null);
                onboarding3 = getImageView("onboarding3");
            }
            else
            {
                Firebase.Analytics.Analytics.LogEvent("onboarding_long_shown", (NSDictionary<NSString, NSObject>)null);
                onboarding3 = getImageView("sao_sales");
            }

            next1 = new UIButton();
            next1.SetTitle("Continue", UIControlState.Normal);
            next1.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            next1.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "0b322d", 1);
            next1.Layer.CornerRadius = 10;
            next1.Layer.MasksToBounds = true;
            next1.Layer.BorderWidth = 1;
            next1.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;

            next2 = new UIButton();
            next2.SetTitle("Continue", UIControlState.Normal);
            next2.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            next2.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "0b322d", 1);
            next2.Layer.CornerRadius = 10;
            next2.Layer.MasksToBounds = true;
            next2.Layer.BorderWidth = 1;
            next2.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;

            skip = new UIButton();
            skip.SetTitle("Maybe Later", UIControlState.Normal);
            skip.SetTitleColor(UIColor.White, UIControlState.Normal);
            skip.BackgroundColor = UIColor.Clear;
            skip.Layer.BorderColor = UIColor.White.CGColor;
            skip.Layer.BorderWidth = 1;
            skip.Layer.CornerRadius = 10;
            skip.Layer.MasksToBounds = true;


            UIColor redColor = UIColorExtensions.FromHexString(UIColor.Clear, "191b34", 1);

            buyButton = new UIButton();
            buyButton.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "0b322d", 1);
            buyButton.Layer.CornerRadius = 10;
            buyButton.Layer.MasksToBounds = true;
            buyButton.Layer.BorderWidth = 1;
            buyButton.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;

            // Each page scroller's content height equals the scaled image height, so a tall image
            // scrolls vertically within its page.
            page1_scroll.AddSubview(onboarding1);
            page1_scroll.ContentSize = new CGSize(View.Frame.Size.Width, onboarding1.Frame.Size.Height);

            page2_scroll.AddSubview(onboarding2);
            page2_scroll.ContentSize = new CGSize(View.Frame.Size.Width, onboarding2.Frame.Size.Height);

            page3_scroll.AddSubview(onboarding3);
            page3_scroll.ContentSize = new CGSize(View.Frame.Size.Width, onboarding3.Frame.Size.Height);



            page1_scroll.ShowsHorizontalScrollIndicator = false;
            page1_scroll.ShowsVerticalScrollIndicator = false;
            page2_scroll.ShowsHorizontalScrollIndicator = false;
            page2_scroll.ShowsVerticalScrollIndicator = false;
            page3_scroll.ShowsHorizontalScrollIndicator = false;
            page3_scroll.ShowsVerticalScrollIndicator = false;

            background3.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "191B34", 1);

            activityIndicator.ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.Large;
            activityIndicator.Color = UIColor.Gray;
            activityIndicator.HidesWhenStopped = true;
            // The spinner is centred on the view size read at load time and is added to
            // background3; the buy button starts it.
            activityIndicator.Center = View.Center;

            // Later subviews draw above earlier ones, so in page 3 the header strip and the
            // spinner sit above the page scroller.
            background3.AddSubviews(skip, buyButton, price_label, page3_scroll, tabs3, activityIndicator);
            main_scroll.AddSubviews(background3, tabs1, tabs2, page1_scroll, page2_scroll, next1, next2);

            next1.TouchUpInside += (sender, e) =>
            {
                // Moves to page 2 by setting the horizontal offset to one view width.
                main_scroll.SetContentOffset(new CGPoint(View.Frame.Size.Width, 0), true);
            };

            next2.TouchUpInside += (sender, e) =>
            {
                main_scroll.SetContentOffset(new CGPoint(View.Frame.Size.Width * 2, 0), true);
                // Builds the button right away on this tap as well as in the scroll callback.
                setupBuyButton();
            };

            skip.TouchUpInside += (sender, e) =>
            {
                DismissModalViewController(true);
            };

            // Rebuilds the buy button on every scroll step, including each step of the animated
            // Continue scrolls.
            main_scroll.Scrolled += (sender, e) =>
            {
                setupBuyButton();
            };

            buyButton.TouchUpInside += (sender, e) =>
            {
                // Taps before a product has loaded do nothing.
                if (currentCTA != null)
                {
                    activityIndicator.StartAnimating();
                    SAOIAPManager iapManager = (UIApplication.SharedApplication?.Delegate as AppDelegate).iapManager;
                    (UIApplication.SharedApplication?.Delegate as AppDelegate).observer.old_onboardingView = this;
                    iapManager.buyProduct(currentCTA);

                }
            };


            // UI work is posted to the main thread because UIKit views must be changed only there.
            iapManager.ProductsFetched += (object s, EventArgs e) =>
            {
                BeginInvokeOnMainThread(() =>
                {
                    setupBuyButton();
                    hud?.Hide(true);
                });
            };

            // A failed fetch still rebuilds the button, which keeps the default label text if no
            // product is present, and closes the HUD.
            iapManager.FetchFailed += (object s, EventArgs e) =>
            {
                BeginInvokeOnMainThread(() =>
                {
                    setupBuyButton();
                    hud?.Hide(true);
                });
            };
        }


        /// <summary>
        /// This is called on every scroll event and every fetch result. Each call removes the
        /// labels added by the earlier call and adds two new labels to buyButton.
        /// </summary>
        public void setupBuyButton()
        {
            // Colour used for the attributed offer title.
            UIColor redColor = Constants.Color.SAODarkAccent;


            // Remote-config strings supply the call-to-action words; CTA1 and CTA2 wrap the trial
            // length in the free-offer text.
            string CTA = (UIApplication.SharedApplication?.Delegate as AppDelegate).getRemoteConfig("SalesButtonCTA");
            string CTA1 = (UIApplication.SharedApplication?.Delegate as AppDelegate).getRemoteConfig("SalesButtonTrialCTA1");
            string CTA2 = (UIApplication.SharedApplication?.Delegate as AppDelegate).getRemoteConfig("SalesButtonTrialCTA2");

            // The product is read again on each call, so one that loads after the first call is
            // picked up by a later call.
            if (showLongOnboarding == false)
            {
                currentCTA = iapManager.sao_core_1month_trial;
            } 
            else
            {
                currentCTA = iapManager.sao_core_1month_longonboarding;
            }

            // TitleLabel is skipped because it carries the attributed offer title set further
            // down.
            foreach (var oldLabel in buyButton.Subviews)
            {
                if (oldLabel is UILabel && oldLabel != buyButton.TitleLabel)
                    oldLabel.RemoveFromSuperview();
            }

            UILabel lbtitle = new UILabel();
            UILabel lbprice = new UILabel();

            lbtitle.TextColor = Constants.Color.SAODarkAccent;
            lbtitle.Font = UIFont.BoldSystemFontOfSize(18);
            lbtitle.Text = "MONTHLY PASS";
            lbtitle.TextAlignment = UITextAlignment.Left;
            // The title sits 20 points from the button's left edge.
            lbtitle.Frame = new CoreGraphics.CGRect(20, 0, 200, 60);

            buyButton.AddSubview(lbtitle);

            lbprice.TextColor = Constants.Color.SAODarkAccent;
            lbprice.Font = UIFont.SystemFontOfSize(16);
            lbprice.Text = "$69.99 / mo";
            lbprice.TextAlignment = UITextAlignment.Right;
            // The right-aligned price ends 20 points from the right edge (x = width - 170, width
            // 150); it uses the button's current width, so a call before layout sees width 0.
            lbprice.Frame = new CoreGraphics.CGRect(buyButton.Frame.Size.Width - 170, 0, 150, 60);

            buyButton.AddSubview(lbprice);

            if (currentCTA != null)
            {
                // Hides the loading HUD once a product exists.
                BeginInvokeOnMainThread(() =>
                {
                    hud?.Hide(true);
                });

                // With an introductory offer, the attributed title takes the place of both labels,
                // and price_label shows the regular monthly price that follows.
                if (currentCTA.IntroductoryPrice != null)
                {
                    lbtitle.Hidden = true;

                    SKProductDiscount localIntro = currentCTA.IntroductoryPrice;
                    
                    SKProductSubscriptionPeriod introSubscriptionPeriod = localIntro.SubscriptionPeriod;

                    var localIntroPrice = localIntro.Price;

                    string introOfferText = "";
                    // An integer value of 0 chooses the wording built from the remote-config
                    // words; any other value uses fixed words with the intro price.
                    if (localIntroPrice.Int32Value == 0)
                    {
                        introOfferText = CTA1 + " " + introSubscriptionPeriod.NumberOfUnits.ToString() + " " + unitName(introSubscriptionPeriod.Unit) + " " + CTA2;
                    }
                    else
                    {
                        CTA1 = "GET ";
                        CTA2 = "$" + localIntroPrice;
                        // Example: a 1 Month intro at 0.99 gives "GET  1 Month FOR $0.99" (22
                        // characters), and the style split below falls at 22 - 5 = 17, just before
                        // "$0.99".
                        introOfferText = CTA1 + " " + introSubscriptionPeriod.NumberOfUnits.ToString() + " " + unitName(introSubscriptionPeriod.Unit) + " FOR " + CTA2;
                    }
                    // Subtracting CTA2's length splits the text so that its last part gets the
                    // second style.
                    buyButton.SetAttributedTitle(setAttributedString(introOfferText, introOfferText.Length - CTA2.Length, redColor), UIControlState.Normal);

                    price_label.TextColor = Constants.Color.SAODarkAccent;
                    price_label.Font = UIFont.SystemFontOfSize(12);
                    price_label.Text = "then $" + currentCTA.Price + " / mo";
                    price_label.TextAlignment = UITextAlignment.Center;

                    lbprice.Text = "";
                    lbtitle.Text = "";

                }
                else
                {
                    // With no intro offer, the right-hand label shows the product price and the
                    // MONTHLY PASS title stays visible.
                    lbprice.Text = "$" + currentCTA.Price + " / mo";
                }
                
            }
            else
            {
                // With no product yet, only the first such call shows the HUD and schedules one
                // retry after 5 seconds.
                if (firstTime == true)
                {
                    firstTime = false;
                    BeginInvokeOnMainThread(() =>
                    {
                        hud = ShowHUD(View, "Please Wait", "Loading");

                        updatingTimer = NSTimer.CreateScheduledTimer(5, (timer) =>
                        {
                            OneTimeAction();
                        });
                    });
                }
            }

        }

        /// <summary>
        /// Holds the retry timer created in setupBuyButton.
        /// </summary>
        NSTimer updatingTimer;

        /// <summary>
        /// Called by the timer: it rebuilds the button with whatever product has loaded by then and
        /// hides the HUD whether or not loading has finished.
        /// </summary>
        void OneTimeAction()
        {
            BeginInvokeOnMainThread(() =>
            {
                setupBuyButton();
                hud?.Hide(true);
            });
        }

        /// <summary>
        /// Shows an animated HUD over view and removes it from the view hierarchy once it has
        /// hidden.
        /// </summary>
        static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            MTMBProgressHUD hud = MTMBProgressHUD.ShowHUD(view, true);

            hud.LabelText = title;
            hud.DetailsLabelText = message;
            hud.DidHide += (sender, e) =>
            {
                hud.RemoveFromSuperview();
            };
            return hud;
        }
        /// <summary>
        /// Stops the purchase spinner and leaves the onboarding on screen.
        /// </summary>
        public void cancel()
        {
            activityIndicator.StopAnimating();
        }
        /// <summary>
        /// Stops the spinner and closes the modal onboarding.
        /// </summary>
        public void dismiss()
        {
            activityIndicator.StopAnimating();
            DismissModalViewController(true);
        }
        /// <summary>
        /// Styles description in two ranges split at length: [0, length) gets the bold system font
        /// at 18 and [length, end) gets the system font at 18 with bold weight; length must be
        /// between 0 and the string length or the range calls throw.
        /// </summary>
        public NSMutableAttributedString setAttributedString(string description, int length, UIColor color)
        {
            NSMutableAttributedString attrString = new NSMutableAttributedString(description);

            UIStringAttributes attr1;
            UIStringAttributes attr2;

            attr1 = new UIStringAttributes
            {
                ForegroundColor = color,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.BoldSystemFontOfSize(18)
            };
            attr2 = new UIStringAttributes
            {
                ForegroundColor = color,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(18, UIFontWeight.Bold)
            };

            attrString.SetAttributes(attr1.Dictionary, new NSRange(0, length));
            attrString.SetAttributes(attr2.Dictionary, new NSRange(length, attrString.Length - length));

            return attrString;
        }

        /// <summary>
        /// Maps a StoreKit period unit to the word used in the offer text; any other value gives an
        /// empty string.
        /// </summary>
        private string unitName(SKProductPeriodUnit units)
        {
            string unitName = "";
            switch (units)
            {
                case SKProductPeriodUnit.Day:
                    unitName = "Day";
                    break;
                case SKProductPeriodUnit.Week:
                    unitName = "Week";
                    break;
                case SKProductPeriodUnit.Month:
                    unitName = "Month";
                    break;
                case SKProductPeriodUnit.Year:
                    unitName = "Year";
                    break;
                default:
                    unitName = "";
                    break;
            }
            return unitName;
        }

        /// <summary>
        /// Stacks long_onboard1, a sideways scroller holding the two review images, and
        /// long_onboard2 into one view whose height is the sum of the three parts.
        /// </summary>
        UIView getSalesView()
        {
            var page3 = new UIView();

            UIImageView long_onboard1 = getImageView("long_onboard1");
            UIImageView long_onboard_review1 = getImageView("long_onboard_review1");
            UIImageView long_onboard_review2 = getImageView("long_onboard_review2");
            UIImageView long_onboard2 = getImageView("long_onboard2");

            long_onboard1.Frame = new CGRect(0, 0, View.Frame.Size.Width, long_onboard1.Frame.Height);
            long_onboard_review1.Frame = new CGRect(0, 0, View.Frame.Size.Width, long_onboard_review1.Frame.Height);
            // The second review starts one review width to the right, so the scroller's content is
            // two images wide.
            long_onboard_review2.Frame = new CGRect(long_onboard_review1.Frame.Width, 0, View.Frame.Size.Width, long_onboard_review2.Frame.Height);
            // long_onboard2 starts below long_onboard1 plus the review row, which has the same
            // height as scroll_main.
            long_onboard2.Frame = new CGRect(0, long_onboard1.Frame.Height + long_onboard_review1.Frame.Height, View.Frame.Size.Width, long_onboard2.Frame.Height);

            var scroll_main = new UIScrollView();
            scroll_main.Frame = new CGRect(0, long_onboard1.Frame.Height, View.Frame.Size.Width, long_onboard_review1.Frame.Height);
            scroll_main.ContentSize = new CGSize(long_onboard_review1.Frame.Width + long_onboard_review2.Frame.Width, scroll_main.Frame.Height);
            scroll_main.ShowsHorizontalScrollIndicator = false;
            scroll_main.AddSubview(long_onboard_review1);
            scroll_main.AddSubview(long_onboard_review2);

            page3.AddSubview(long_onboard1);
            page3.AddSubview(scroll_main);
            page3.AddSubview(long_onboard2);

            page3.Frame = new CGRect(0, 0, View.Frame.Size.Width, long_onboard1.Frame.Height + scroll_main.Frame.Height + long_onboard2.Frame.Height);
            return page3;

        }

        /// <summary>
        /// Loads a bundle image and sizes its view to the full View width, with the height scaled
        /// by the same factor; for example, a 375 by 1200 image on a 750-wide view gives ratio 2
        /// and a 750 by 2400 frame. A name not in the bundle leaves Image null, and reading its
        /// Size then throws.
        /// </summary>
        UIImageView getImageView(string image_name)
        {
            UIImageView ivImage = new UIImageView
            {
                Image = UIImage.FromBundle(image_name)
            };

            var ivRect = ivImage.Frame;

            var wide = (float)ivImage.Image.Size.Width;
            var high = (float)ivImage.Image.Size.Height;

            var ratio = (float)(View.Frame.Size.Width / wide);

            ivImage.Frame = new CGRect(0, 0, View.Frame.Size.Width, high * ratio);
            ivImage.ContentMode = UIViewContentMode.ScaleAspectFit;
            ivImage.Layer.MasksToBounds = true;
            ivImage.ClipsToBounds = true;

            return ivImage;
        }
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
        }
    }
}
