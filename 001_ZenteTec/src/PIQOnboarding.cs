/*
 * Runs a four-page onboarding flow that pages horizontally and ends on a subscription purchase
 * page. ViewDidLoad builds image pages, continue buttons and purchase controls, and wires each
 * continue button to move the outer scroll view by one page-width; ViewDidLayoutSubviews then
 * positions them from the safe-area insets. The fourth page lives inside a container offset by
 * three page-widths, so its children use local coordinates. Each scroll movement or tap on the
 * third button makes setupBuyButton reload the monthly product into currentCTA and rebuild the buy
 * button's text. Tapping buy starts a spinner and passes that product to the app delegate's
 * purchase manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using CoreAnimation;
using Foundation;
using StoreKit;
using UIKit;


namespace ZenteTec
{
    public class PIQOnboarding : RGViewController
    {
        //ui
        private UIScrollView main_scroll = new UIScrollView();
        /// <summary>
        /// Each page scroll view holds one tall onboarding image and scrolls it vertically between
        /// its tab header and the bottom buttons.
        /// </summary>
        private UIScrollView page1_scroll = new UIScrollView();
        private UIScrollView page2_scroll = new UIScrollView();
        private UIScrollView page3_scroll = new UIScrollView();
        private UIScrollView page4_scroll = new UIScrollView();

        /// <summary>
        /// Tab header images; the first three are placed in main_scroll, while tabs4 sits inside
        /// background3.
        /// </summary>
        private UIImageView tabs1;
        private UIImageView tabs2;
        private UIImageView tabs3;
        private UIImageView tabs4;

        /// <summary>
        /// Onboarding images are scaled to the view width by getImageView, so their heights follow
        /// each image's aspect ratio.
        /// </summary>
        private UIImageView onboarding1;
        private UIImageView onboarding2;
        private UIImageView onboarding3;
        private UIImageView onboarding4;

        private UIButton next1;
        private UIButton next2;
        private UIButton next3;
        private UIButton skip;
        
        private UIButton buyButton;
        
        /// <summary>
        /// Container for the fourth page, placed at three view-widths, so skip, buy, price and
        /// spinner are laid out from x = 0 within it.
        /// </summary>
        private UIView background3 = new UIView();

        //Logic
        private PIQIAPManager iapManager = (UIApplication.SharedApplication.Delegate as AppDelegate).iapManager;
        /// <summary>
        /// Product that the buy button purchases; setupBuyButton sets it, and the buy handler does
        /// nothing while it is null.
        /// </summary>
        public SKProduct currentCTA;

        /// <summary>
        /// Shown only when the product has an introductory price, giving the regular price after
        /// the offer.
        /// </summary>
        UILabel price_label = new UILabel();

        public UIActivityIndicatorView activityIndicator = new UIActivityIndicatorView();

        public PIQOnboarding()
        {
        }

        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        /// <summary>
        /// Frames are computed here rather than in ViewDidLoad because safe-area insets are known
        /// only after layout; ViewDidLoad has already created every view referenced below.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
            EdgesForExtendedLayout = UIRectEdge.None;

            // All frames are set only inside this branch, so on systems below 11.0 the views keep
            // their default frames.
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                // Insets come from the first application window, not from this controller's view.
                var insets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;

                main_scroll.Frame = View.Frame;

                // Places the fourth-page container exactly one page-width after page three, e.g.
                // at x = 1170 when the view is 390 points wide.
                background3.Frame = new CGRect(View.Frame.Size.Width * 3, 0, View.Frame.Size.Width, View.Frame.Size.Height); 
                
                tabs1.Frame = new CGRect(0, insets.Top, View.Frame.Size.Width, tabs1.Frame.Size.Height);
                tabs2.Frame = new CGRect(View.Frame.Size.Width, insets.Top, View.Frame.Size.Width, tabs2.Frame.Size.Height);
                tabs3.Frame = new CGRect(View.Frame.Size.Width * 2, insets.Top, View.Frame.Size.Width, tabs3.Frame.Size.Height);
                // x = 0 is correct here because tabs4 is a child of background3, which is already
                // offset by three widths.
                tabs4.Frame = new CGRect(0, insets.Top, View.Frame.Size.Width, tabs4.Frame.Size.Height);
 
                // Page height is the view height minus top inset, tab height, bottom inset and 70
                // for the continue button; e.g. 844 - 47 - 100 - 34 - 70 = 593.
                page1_scroll.Frame = new CGRect(0, insets.Top + tabs1.Frame.Size.Height, View.Frame.Size.Width,View.Frame.Size.Height - insets.Top - tabs1.Frame.Size.Height - insets.Bottom - 70);
                page2_scroll.Frame = new CGRect(View.Frame.Size.Width, insets.Top + tabs2.Frame.Size.Height, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - tabs2.Frame.Size.Height - insets.Bottom - 70);
                page3_scroll.Frame = new CGRect(View.Frame.Size.Width * 2, insets.Top + tabs3.Frame.Size.Height, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - tabs3.Frame.Size.Height - insets.Bottom - 70);
                // The last page reserves 130 points instead of 70 to make room for the buy button,
                // price label and skip button below it.
                page4_scroll.Frame = new CGRect(0, insets.Top + tabs4.Frame.Size.Height, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - tabs4.Frame.Size.Height - insets.Bottom - 130);

                // Continue buttons are 50 tall and end 10 points above the bottom inset, each
                // inset 20 points inside its page.
                next1.Frame = new CGRect(20, View.Frame.Size.Height - insets.Bottom - 60, View.Frame.Size.Width - 40, 50);
                next2.Frame = new CGRect(View.Frame.Size.Width + 20, View.Frame.Size.Height - insets.Bottom - 60, View.Frame.Size.Width - 40, 50);
                next3.Frame = new CGRect(View.Frame.Size.Width * 2 + 20, View.Frame.Size.Height - insets.Bottom - 60, View.Frame.Size.Width - 40, 50);

                // Skip ends exactly at the bottom inset, below the buy button.
                skip.Frame = new CGRect(20, View.Frame.Size.Height - insets.Bottom - 50, View.Frame.Size.Width - 40, 50);
                
                // The buy button spans from 120 to 60 points above the bottom inset;
                // setupBuyButton reads its width, so its label placement depends on this frame.
                buyButton.Frame = new CGRect(20, View.Frame.Size.Height - insets.Bottom - 120 , View.Frame.Size.Width - 40, 60);

                price_label.Frame = new CGRect(20, View.Frame.Size.Height - insets.Bottom - 90, View.Frame.Size.Width - 40, 20);
            }
        }



        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            View.BackgroundColor = Constants.Color.PIQOnboardingBG;

            main_scroll.PagingEnabled = true;
            // Content width is fixed from the view width at load time; it is not recomputed in
            // ViewDidLayoutSubviews.
            main_scroll.ContentSize = new CGSize(View.Frame.Size.Width * 4, View.Frame.Size.Height);
            main_scroll.ShowsHorizontalScrollIndicator = false;
            main_scroll.ShowsVerticalScrollIndicator = false;
            main_scroll.Bounces = false;
            View.AddSubview(main_scroll);

            
            // getImageView reads View.Frame, so these images are sized by the width the view has
            // when it loads.
            tabs1 = getImageView("tab1");
            tabs2 = getImageView("tab2");
            tabs3 = getImageView("tab3");
            tabs4 = getImageView("tab4");
            
            onboarding1 = getImageView("onboarding1");
            onboarding2 = getImageView("onboarding2");
            onboarding3 = getImageView("onboarding3");
            onboarding4 = getImageView("onboarding4");

            next1 = new UIButton();
            next1.SetTitle("Continue", UIControlState.Normal);
            next1.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            next1.BackgroundColor = UIColor.Clear.FromHexString("0b322d");
            next1.Layer.CornerRadius = 10;
            next1.Layer.MasksToBounds = true;
            next1.Layer.BorderWidth = 1;
            next1.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;

            next2 = new UIButton();
            next2.SetTitle("Continue", UIControlState.Normal);
            next2.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            next2.BackgroundColor = UIColor.Clear.FromHexString("0b322d");
            next2.Layer.CornerRadius = 10;
            next2.Layer.MasksToBounds = true;
            next2.Layer.BorderWidth = 1;
            next2.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;

            next3 = new UIButton();
            next3.SetTitle("Continue", UIControlState.Normal);
            next3.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            next3.BackgroundColor = UIColor.Clear.FromHexString("0b322d");
            next3.Layer.CornerRadius = 10;
            next3.Layer.MasksToBounds = true;
            next3.Layer.BorderWidth = 1;
            next3.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;

            skip = new UIButton();
            skip.SetTitle("Maybe Later", UIControlState.Normal);
            skip.SetTitleColor(UIColor.White, UIControlState.Normal);
            skip.BackgroundColor = UIColor.Clear;
            skip.Layer.BorderColor = UIColor.White.CGColor;
            skip.Layer.BorderWidth = 1;
            skip.Layer.CornerRadius = 10;
            skip.Layer.MasksToBounds = true;

            UIColor.Clear.FromHexString("191b34");

            buyButton = new UIButton();
            buyButton.BackgroundColor = UIColor.Clear.FromHexString("0b322d");
            buyButton.Layer.CornerRadius = 10;
            buyButton.Layer.MasksToBounds = true;
            buyButton.Layer.BorderWidth = 1;
            buyButton.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;
            
            // Each page's content height equals its image height, so a page scrolls vertically
            // only when the image is taller than the page frame.
            page1_scroll.AddSubview(onboarding1);
            page1_scroll.ContentSize = new CGSize(View.Frame.Size.Width, onboarding1.Frame.Size.Height);

            page2_scroll.AddSubview(onboarding2);
            page2_scroll.ContentSize = new CGSize(View.Frame.Size.Width, onboarding2.Frame.Size.Height);

            page3_scroll.AddSubview(onboarding3);
            page3_scroll.ContentSize = new CGSize(View.Frame.Size.Width, onboarding3.Frame.Size.Height);

            page4_scroll.AddSubview(onboarding4);
            page4_scroll.ContentSize = new CGSize(View.Frame.Size.Width, onboarding4.Frame.Size.Height);
            
            page1_scroll.ShowsHorizontalScrollIndicator = false;
            page1_scroll.ShowsVerticalScrollIndicator = false;
            
            page2_scroll.ShowsHorizontalScrollIndicator = false;
            page2_scroll.ShowsVerticalScrollIndicator = false;
            
            page3_scroll.ShowsHorizontalScrollIndicator = false;
            page3_scroll.ShowsVerticalScrollIndicator = false;
            
            page4_scroll.ShowsHorizontalScrollIndicator = false;
            page4_scroll.ShowsVerticalScrollIndicator = false;

            background3.BackgroundColor = Constants.Color.PIQOnboardingBG;

         	activityIndicator.ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.Large;
            activityIndicator.Color = UIColor.Gray;
            activityIndicator.HidesWhenStopped = true;
            // The spinner is centred from View.Center, but it is added to background3, so the
            // point is read in that container's coordinates.
            activityIndicator.Center = View.Center;
         	
            // Purchase controls belong to background3 and move with it as the fourth page.
            background3.AddSubviews(new UIView[] {skip, price_label, buyButton, page4_scroll, tabs4, activityIndicator});
            main_scroll.AddSubviews(new UIView[] {background3, tabs1, tabs2, tabs3, page1_scroll, page2_scroll, page3_scroll, next1, next2, next3});

            // Each continue button animates main_scroll to the next page's x offset: width, then
            // twice, then three times the view width.
            next1.TouchUpInside += (sender, e) =>
            {
                main_scroll.SetContentOffset(new CGPoint(View.Frame.Size.Width , 0), true);
            };

            next2.TouchUpInside += (sender, e) =>
            {
                main_scroll.SetContentOffset(new CGPoint(View.Frame.Size.Width * 2, 0), true);
            };

            // The buy button is filled here as well as in the Scrolled handler, so it is ready
            // even before scrolling has started.
            next3.TouchUpInside += (sender, e) =>
            {
                main_scroll.SetContentOffset(new CGPoint(View.Frame.Size.Width * 3, 0), true);
                setupBuyButton();
            };

            skip.TouchUpInside += (sender, e) =>
            {
                DismissModalViewController(true);
            };
            
            // Scrolled fires for every offset change, including during animations and manual
            // swipes, so setupBuyButton runs many times; it clears its old labels on each run for
            // that reason.
            main_scroll.Scrolled += (sender, e) =>
            {
                setupBuyButton();
            };
            
            // Taps are ignored until a product is loaded; otherwise the spinner starts and the
            // controller is stored on the delegate's observer before the purchase is requested.
            buyButton.TouchUpInside += (sender, e) =>
            {
                if(currentCTA != null)
                {
                    activityIndicator.StartAnimating();
                 
                    PIQIAPManager iapManager = (UIApplication.SharedApplication.Delegate as AppDelegate).iapManager;
                    (UIApplication.SharedApplication.Delegate as AppDelegate).observer.onboardingView = this;
                    iapManager.buyProduct(currentCTA);
                }
            };
        }

        /// <summary>
        /// Fills the buy button for the monthly product, removing the labels of the earlier call.
        /// It starts with the default title and subtitle labels, then switches to a single
        /// attributed intro-offer title when the product has an introductory price.
        /// </summary>
        public void setupBuyButton()
        {
            UIColor button_color = Constants.Color.SAODarkAccent;
            string first_string = "";
            string second_string = "";

            // The monthly product is read again on each call, so a product loaded after an earlier
            // call is picked up on the next scroll.
            currentCTA = iapManager.piq_core_1month;
            
            // Removes the title and subtitle labels from the previous call while keeping the
            // button's own TitleLabel, which holds the attributed offer title.
            foreach (var oldLabel in buyButton.Subviews)
            {
                if (oldLabel is UILabel && oldLabel != buyButton.TitleLabel)
                    oldLabel.RemoveFromSuperview();
            }

            UILabel title_label = new UILabel();
            UILabel subtitle_label = new UILabel();

            title_label.TextColor = Constants.Color.SAODarkAccent;
            title_label.Font = UIFont.BoldSystemFontOfSize(18);
            title_label.Text = "MONTHLY PASS";
            title_label.TextAlignment = UITextAlignment.Left;  
            title_label.Frame = new CGRect(20, 0, 200, 60);
            buyButton.AddSubview(title_label);

            subtitle_label.TextColor = Constants.Color.SAODarkAccent;
            subtitle_label.Font = UIFont.SystemFontOfSize(16);
            subtitle_label.Text = "$49.99 / mo";
            subtitle_label.TextAlignment = UITextAlignment.Right;  
            // The subtitle is right-aligned in a 150-wide frame ending 20 points before the
            // button's right edge, using the width set in ViewDidLayoutSubviews.
            subtitle_label.Frame = new CGRect(buyButton.Frame.Size.Width - 170, 0, 150, 60);
            buyButton.AddSubview(subtitle_label);
            
            // With no product, the default labels stay as set above.
            if(currentCTA != null)
            {
                if(currentCTA.IntroductoryPrice != null)
                {
                    SKProductSubscriptionPeriod period = currentCTA.IntroductoryPrice.SubscriptionPeriod;
                    NSDecimalNumber price = currentCTA.IntroductoryPrice.Price;
                    string trial_string = "";
                    
                    // Int32Value is the integer part of the price, so the free-trial wording is
                    // chosen only when that part is 0.
                    if(price.Int32Value == 0)
                    {
                        second_string = "FREE TRIAL";
                        // first_string is still empty here, so a 7-day free trial gives " 7 DAY
                        // FREE TRIAL" with a leading space.
                        trial_string = first_string + " " + period.NumberOfUnits.ToString() + " " + unitName(period.Unit) + " " + second_string;
                    }
                    else
                    {
                        first_string = "GET ";
                        second_string = "$" + price;
                        // A 1-month offer at 2.99 gives "GET  1 MONTH FOR $2.99", with two spaces
                        // after GET.
                        trial_string = first_string + " " + period.NumberOfUnits.ToString() + " " + unitName(period.Unit) + " FOR " + second_string;
                    }

                    // The split index is the text length minus the price or trial part: for " 7
                    // DAY FREE TRIAL" it is 17 - 10 = 7, so " 7 DAY " is bold and "FREE TRIAL"
                    // regular.
                    buyButton.SetAttributedTitle(setAttributedString(trial_string, trial_string.Length - second_string.Length, button_color), UIControlState.Normal);
                    
                    price_label.TextColor = Constants.Color.SAODarkAccent;
                    price_label.Font = UIFont.SystemFontOfSize(14);
                    // The regular price uses the product's Price value and assumes a monthly
                    // period.
                    price_label.Text = "Then $" + currentCTA.Price?.ToString() + " / mo";
                    price_label.TextAlignment = UITextAlignment.Center;
                    
                    subtitle_label.Text = "";
                    title_label.Text = "";
                }
                else
                {
                    // Without an intro offer, the default subtitle is replaced by the product's
                    // own price.
                    subtitle_label.Text = "$" + currentCTA.Price?.ToString() + " / mo";
                }
            }
        }
        
        /// <summary>
        /// Stops the spinner started by the buy tap and leaves the controller on screen.
        /// </summary>
        public void cancel()
        {
            activityIndicator.StopAnimating();
        }
        
        /// <summary>
        /// Stops the spinner and closes the modal onboarding screen.
        /// </summary>
        public void dismiss()
        {
            activityIndicator.StopAnimating();
            DismissModalViewController(true);
        }

        /// <summary>
        /// Applies bold 16-point text to the first length characters and regular 16-point text to
        /// the rest; length must be between 0 and the string's length for both ranges to be valid.
        /// </summary>
        public NSMutableAttributedString setAttributedString(string description, int length, UIColor color)
        {
            NSMutableAttributedString finalString = new NSMutableAttributedString(description);

            var attributes = new UIStringAttributes()
            {
                ForegroundColor = color,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.BoldSystemFontOfSize(16)
            };

            var attributes2 = new UIStringAttributes()
            {
                ForegroundColor = color,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(16, UIFontWeight.Regular)
            };

            finalString.SetAttributes(attributes.Dictionary,new NSRange(0,length));
            // SetAttributes replaces attributes in the range, so the two ranges together cover the
            // whole string without overlap.
            finalString.SetAttributes(attributes2.Dictionary, new NSRange(length, finalString.Length - length));

            return finalString;
        }

        /// <summary>
        /// Maps a subscription period unit to the upper-case word used in the offer title.
        /// </summary>
        private string unitName(SKProductPeriodUnit units)
        {
            var name = "";
            
            switch(units)
            {
                case SKProductPeriodUnit.Day:
                    name = "DAY";

                    break;
                case SKProductPeriodUnit.Week:
                    name = "WEEK";

                    break;
                case SKProductPeriodUnit.Month:
                    name = "MONTH";
                    break;
                case SKProductPeriodUnit.Year:
                    name = "YEAR";
                    break;
                // An unknown unit yields an empty word, leaving double spaces in the offer text.
                default:
                    name = "";

                    break;
            }

            return name;
        }

        /// <summary>
        /// Builds a sales panel: a savings image at the top, a horizontal slider holding two review
        /// images side by side, and a guarantee image below the slider.
        /// </summary>
        private UIView getSalesView()
        {
            UIView salesScreen = new UIView();

            UIImageView savings = getImageView("long_onboard1");
            UIImageView review1 = getImageView("long_onboard_review1");
            UIImageView review2 = getImageView("long_onboard_review2");
            UIImageView guarantee = getImageView("long_onboard2");

            savings.Frame = new CGRect(0, 0, View.Frame.Size.Width, savings.Frame.Height);
            review1.Frame = new CGRect(0, 0, View.Frame.Size.Width, review1.Frame.Height);
            // The second review starts where the first ends, so the slider's content width is the
            // sum of both widths.
            review2.Frame = new CGRect(review1.Frame.Width, 0, View.Frame.Size.Width, review2.Frame.Height);
            // Guarantee y equals the savings height plus the slider height, placing it directly
            // under the slider.
            guarantee.Frame = new CGRect(0, savings.Frame.Height + review1.Frame.Height, View.Frame.Size.Width, guarantee.Frame.Height);

            UIScrollView reviews_slider = new UIScrollView();
            // The slider height is the first review's height; a taller second review would be
            // clipped by it.
            reviews_slider.Frame = new CGRect(0, savings.Frame.Height, View.Frame.Size.Width, review1.Frame.Height);
            reviews_slider.ContentSize = new CGSize(review1.Frame.Width + review2.Frame.Width, reviews_slider.Frame.Height);
            reviews_slider.ShowsHorizontalScrollIndicator = false;

            reviews_slider.AddSubview(review1);
            reviews_slider.AddSubview(review2);

            salesScreen.AddSubview(savings);
            salesScreen.AddSubview(reviews_slider);
            salesScreen.AddSubview(guarantee);
            
            salesScreen.Frame = new CGRect(0, 0, View.Frame.Size.Width, savings.Frame.Height + reviews_slider.Frame.Height + guarantee.Frame.Height);

            return salesScreen;
        }
        
        /// <summary>
        /// Loads a bundle image and sizes the view to full view width with height scaled to keep
        /// the image's aspect ratio.
        /// </summary>
        private UIImageView getImageView(string image_name)
        {
            UIImageView imageview = new UIImageView()
            {
                Image = UIImage.FromBundle(image_name)
            };

            CGRect last_image_frame = imageview.Frame;

            // If the name is not in the bundle, Image is null and this Size read throws.
            float image_width = (float)imageview.Image.Size.Width;
            float image_height = (float)imageview.Image.Size.Height;

            // Example: a 375×1200 image in a 390-wide view gives scale 1.04 and frame height 1248.
            float scale = (float)(View.Frame.Size.Width / image_width);

            imageview.Frame = new CGRect(0f, 0, View.Frame.Size.Width, image_height * scale);


            imageview.ContentMode = UIViewContentMode.ScaleAspectFit;
            imageview.Layer.MasksToBounds = true;
            imageview.ClipsToBounds = true;

            return imageview;
        }
        
        /// <summary>
        /// No work beyond the base call; the buy button is filled only by scrolling or the third
        /// continue button.
        /// </summary>
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
        }
    }
}
