/*
 * Subclasses the shared view to add a paywall "roadblock": a scrolling sales image above a
 * 90-point purchase bar whose button text comes from remote-config strings and the monthly
 * StoreKit product's introductory offer. Tapping the button hands the product to the app
 * delegate's IAP manager and shows a progress HUD, which cancelled or refresh later hides.
 * Selecting a book or sport updates the shared DataManager singleton, and getRoadblock reads the
 * stored preferred sport to pick the sales image. Screen and event logging is forwarded to
 * analytics helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using ZenteTec;
using JallaTra.Core.Models;
using StoreKit;
using UIKit;

namespace VelriDor
{
	public class SAOMainZenteTec : SAOZenteTecView
    {
        /// <summary>
        /// Created only by buyCTAProduct; null until a purchase starts, which is why cancelled and
        /// refresh use the null-conditional call.
        /// </summary>
        MTMBProgressHUD hud;
		/// <summary>
		/// Replaced by a new view on every getRoadblock call. The other views below are created
		/// once and re-added to each new roadblock.
		/// </summary>
		UIView roadBlock = new UIView();
        UIStackView stackView = new UIStackView();
        UIScrollView scrollView = new UIScrollView();
        UIButton buyButton = new UIButton();
        UILabel price_label = new UILabel();
        UILabel get_access_label = new UILabel();
        UIView cta_background = new UIView();
        UIButton seasonBuyButton = new UIButton();

        SKProduct currentCTA;
        SKProduct seasonPassCTA;
        /// <summary>
        /// Read once when the object is constructed, from the app delegate's instance.
        /// </summary>
        SAOIAPManager iapManager = (UIApplication.SharedApplication?.Delegate as AppDelegate).iapManager;

		public SAOMainZenteTec() : base(50, "shareBetId=10014_-443033149", false)
        {
            this.isSAOMain = true;
            // setupPreferences runs only after the asynchronous preference read finishes, not
            // during construction.
            DataManager.Manager.readAllPreferences().ContinueWith(task =>
                {
                    this.setupPreferences(DataManager.Manager.userPreferenceData);
                }
            );
        }
        
        public override bool hasProductWithId(int id)
        {
            return DataManager.Manager.hasProductWithId(id, null);
        }
        
        public override void setSite(SAOBookObject book)
        {
            this.book = book;

            siteLabel.Text = book.name;
            
            // Reuses a cached image whose icon matches the book's icon. Otherwise the logo is
            // blanked and fetched in the background. If the book has no icon, the previous logo
            // stays.
            var bookImages = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(book.icon)).ToList();
            if (bookImages.Count > 0)
            {
                siteLogo.Image = bookImages[0].book;
            }
            else
            {
                if(book.icon != null)
                {
                    siteLogo.Image = new UIImage();
                    Task.Run(() => { SAOImageManager.Instance.getBookIcon(siteLogo, book.icon); });
                }
            }
            // A selected game index of zero or more refetches just that game's data. Minus one
            // means none is selected, so all data is reloaded. Both fetches run off the calling
            // thread.
            if (currentSelectedGame > -1)
            {
                Task.Run(() => { this.getData(myData.data[currentSelectedGame]); });
            } else
            {
                Task.Run(() => { this.getAllData(false); });
            }

            // Stored as the primary book and written out, so the choice is saved as well as shown.
            DataManager.Manager.userPreferenceData.primaryBook = book;
            DataManager.Manager.writeMyPrimaryBookData();


        }

        public override void setUser(int id)
        {
        }
        
        public override void setSport(long id)
        {
            // getRoadblock later compares this preferred sport's Id with the NBA constant to
            // choose the sales image.
            DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(id);
            base.setSport(id);
        }
        
        public override UIView getRoadblock(CGRect rect)
        {
            roadBlock = new UIView(rect);
            roadBlock.BackgroundColor = UIColor.Clear.FromHexString("191f3e");

            // The scroll area fills the rect except the bottom 90 points, where the CTA bar sits.
            // For a 375x667 rect, the scroll view is 375x577 and the bar starts at y 577.
            scrollView.Frame = new CGRect(0, 0, roadBlock.Frame.Size.Width, roadBlock.Frame.Size.Height - 90);
            scrollView.BackgroundColor = UIColor.Clear.FromHexString("191f3e");

            cta_background.Frame = new CGRect(0, roadBlock.Frame.Size.Height - 90, roadBlock.Frame.Size.Width, 90);
            cta_background.BackgroundColor = UIColor.Clear.FromHexString("191f3e");

            // Half-width layout. With a 375-wide rect, (375 - 20) / 2 - 5 gives 172.5.
            buyButton.Frame = new CGRect(10, 20, (roadBlock.Frame.Size.Width - 20)/2 - 5, 50);
            cta_background.AddSubview(buyButton);

            var button_text = (UIApplication.SharedApplication?.Delegate as AppDelegate).getRemoteConfig("SalesButtonCTA");
            var pre_text = (UIApplication.SharedApplication?.Delegate as AppDelegate).getRemoteConfig("SalesButtonTrialCTA1");
            var post_text = (UIApplication.SharedApplication?.Delegate as AppDelegate).getRemoteConfig("SalesButtonTrialCTA2");
            var cta_color = UIColor.Clear.FromHexString("ffffff");
            var buy_color = UIColor.Clear.FromHexString("25b020");
            
            // Each remote-config string falls back to built-in text when it is null or empty.
            if (button_text == null || button_text.Equals(""))
            {
                button_text = "GET ACCESS NOW";
            }

            if (pre_text == null || pre_text.Equals(""))
            {
                pre_text = "START YOUR";
            }

            if (post_text == null || post_text.Equals(""))
            {
                post_text = "FREE TRIAL";
            }

            buyButton.BackgroundColor = buy_color;

            buyButton.SetTitle("Buy Now", UIControlState.Normal);
            buyButton.TitleLabel.Font = UIFont.BoldSystemFontOfSize(18f);
            buyButton.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
            buyButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
            buyButton.TitleLabel.TextAlignment = UITextAlignment.Center;
            buyButton.Layer.CornerRadius = 5f;
            buyButton.SetTitleColor(cta_color, UIControlState.Normal);

            // The monthly product from the IAP manager decides the label. With no product, the
            // fixed default string is shown. With a product but no intro offer, its own price is
            // shown. With an intro offer, the two-part attributed title is used.
            currentCTA = iapManager.sao_core_1month;

            var cta_string = "Unlock Expert Picks $69.99/mo";
            if (currentCTA != null)
            {
                if (currentCTA.IntroductoryPrice != null)
                {
                    var intro_sub_period = currentCTA.IntroductoryPrice.SubscriptionPeriod;
				    NSDecimalNumber intro_price = currentCTA.IntroductoryPrice.Price;
				    var attributed_cta = "";

				    // An intro price whose integer value is zero is worded as a free trial. Any
				    // other price is worded as "GET n UNIT FOR" followed by the price.
				    if (intro_price.Int32Value == 0)
				    {
					    post_text = "FREE TRIAL";
                        attributed_cta = pre_text + " " + intro_sub_period.NumberOfUnits.ToString() + " " + unitName(intro_sub_period.Unit) + "\n" + post_text;
				    }
				    else
				    {
                        pre_text = "GET ";
					    post_text = "$" + intro_price;
                        attributed_cta = pre_text + " " + intro_sub_period.NumberOfUnits.ToString() + " " + unitName(intro_sub_period.Unit) + " FOR\n" + post_text; ;
				    }
                    // Everything before post_text is bold and post_text is medium weight. For
                    // example, "START YOUR 7 DAY\nFREE TRIAL" has length 28, and the bold range is
                    // the first 28 - 10 = 18 characters.
                    buyButton.SetAttributedTitle(setAttributedString(attributed_cta, attributed_cta.Length - post_text.Length, cta_color), UIControlState.Normal);

                    scrollView.Frame = new CGRect(0, 0, roadBlock.Frame.Size.Width, roadBlock.Frame.Size.Height - 90);
                    cta_background.Frame = new CGRect(0, roadBlock.Frame.Size.Height - 90, roadBlock.Frame.Size.Width, 90);

                    price_label.TextColor = UIColor.Black;
                    price_label.Font = UIFont.SystemFontOfSize(14);
                    price_label.Text = "Then $" + currentCTA.Price + "/mo";
                    price_label.TextAlignment = UITextAlignment.Center;

                    // The half-width layout leaves room beside the button when a season pass
                    // product is present. The price label sits under the button, in the 20 points
                    // from y 70 to the bar's bottom.
                    if (seasonPassCTA != null)
                    {
                        buyButton.Frame = new CGRect(10, 20, (roadBlock.Frame.Size.Width - 20) / 2 - 5, 50);
                        price_label.Frame = new CGRect(10, 70, (roadBlock.Frame.Size.Width - 20) / 2 - 5, 20);
                    }
                    else
                    {
                        buyButton.Frame = new CGRect(10, 20, roadBlock.Frame.Size.Width - 20, 50);
                        price_label.Frame = new CGRect(10, 70, roadBlock.Frame.Size.Width - 20, 20);
                    }

                    cta_background.AddSubview(price_label);
                }
                else
                {
                    cta_string = "Unlock Expert Picks $" + currentCTA.Price + "/mo";
                    buyButton.SetTitle(cta_string, UIControlState.Normal);
                }
            } else
            {
                buyButton.SetTitle(cta_string, UIControlState.Normal);
            }

            // Whichever branch ran above, the button ends up full width. Only the Y position
            // chosen earlier is kept.
            buyButton.Frame = new CGRect(10, buyButton.Frame.Y, roadBlock.Frame.Size.Width - 20, 50);

            // The handler reads the currentCTA field when tapped, not a copy taken here.
            buyButton.TouchUpInside += (sender, e) =>
            {
                buyCTAProduct(currentCTA);
            };

            scrollView.Bounces = false;
            stackView.Axis = UILayoutConstraintAxis.Vertical;
            stackView.Alignment = UIStackViewAlignment.Fill;
            stackView.Distribution = UIStackViewDistribution.EqualSpacing;
            stackView.Spacing = 0;
            // The stack view is positioned by constraints, not its frame. Zero margins let each
            // sales image span the full width.
            stackView.TranslatesAutoresizingMaskIntoConstraints = false;
            stackView.LayoutMarginsRelativeArrangement = true;
            stackView.DirectionalLayoutMargins = new NSDirectionalEdgeInsets(0, 0, 0, 0);
            scrollView.AddSubview(stackView);

            // Removes views left in the stack from earlier calls before makeSalesView adds the new
            // image.
            foreach (UIView subview in stackView.Subviews)
            {
                subview.RemoveFromSuperview();
            }

            roadBlock.AddSubview(scrollView);
            roadBlock.AddSubview(cta_background);

            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NBA)
            {
                makeSalesView("piq_sales_nba");
            } else
            {
                makeSalesView("piq_sales_nfl");
            }

            // Forces layout so the stack's height is known. That height becomes the scrollable
            // content height.
            stackView.LayoutIfNeeded();
            scrollView.ContentSize = new CGSize(roadBlock.Frame.Size.Width, stackView.Frame.Height);

            return roadBlock;
        }

        public override void cancelled()
        {
            // Hides any purchase HUD when the purchase is cancelled. The HUD's DidHide handler
            // then removes it from the view.
            hud?.Hide(true);
        }

        public override void refresh()
        {
            hud?.Hide(true);

            base.refresh();
        }
        
        //IAP
        
        public void buyCTAProduct(SKProduct thisProduct)
        {
            // The app delegate's observer gets a reference to this view before the purchase
            // starts. A null product does nothing: no HUD, no purchase and no analytics event.
            var iapManager = (UIApplication.SharedApplication?.Delegate as AppDelegate).iapManager;
            (UIApplication.SharedApplication?.Delegate as AppDelegate).observer.zenteTecView = this;
            
            if(thisProduct != null)
            {
                // The HUD is created on the main thread. The purchase call itself is made from the
                // current thread right after queuing that work.
                this.BeginInvokeOnMainThread(
                () => 
                {
                    this.hud = ShowHUD(this.View, "Please Wait", "Purchasing...");
                });
                iapManager.buyProduct(thisProduct);
                Firebase.Analytics.Analytics.LogEvent("zentetec_buy_iap_clicked", null);
            }
        }

        public override void setScreen(string screen_name, string screen_class)
        {
            AppHelper.LogEvent(screen_name, screen_class, null, null);
            return;
        }

        #nullable enable
        public override void logEvent(string this_event, Dictionary<string, string> keyValues = null)
        {
            // Only the event name is logged. The keyValues dictionary is not passed on.
            Firebase.Analytics.Analytics.LogEvent(this_event, null);
        }
        #nullable restore
        
        static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            var hud = MTMBProgressHUD.ShowHUD(view, true);
            hud.LabelText = title;
            hud.DetailsLabelText = message;

            // Removing the HUD on hide keeps repeated purchases from stacking old HUD views.
            hud.DidHide += (sender, e) => {
                hud.RemoveFromSuperview();
            };
            return hud;
        }
        
        /// <summary>
        /// Applies two attribute sets that split the string at length: bold 16-point for [0,
        /// length) and medium 16-point for the rest. length must be between 0 and the string length
        /// for both ranges to be valid.
        /// </summary>
        public NSMutableAttributedString setAttributedString(string description, int length, UIColor color)
        {
            NSMutableAttributedString attributedDescription = new NSMutableAttributedString(description);

            var bold  = new UIStringAttributes() { ForegroundColor = color, BackgroundColor = UIColor.Clear, Font = UIFont.BoldSystemFontOfSize(16f)};
            var normal = new UIStringAttributes() { ForegroundColor = color, BackgroundColor = UIColor.Clear, Font = UIFont.SystemFontOfSize(16f, UIFontWeight.Medium)};

            attributedDescription.SetAttributes(bold.Dictionary, new NSRange(0, length));
            attributedDescription.SetAttributes(normal.Dictionary, new NSRange(length, attributedDescription.Length - length));

            return attributedDescription;
        }
        
        /// <summary>
        /// Adds one bundle image to the stack, scaled to the roadblock's width with its aspect
        /// ratio kept.
        /// </summary>
        void makeSalesView(string image_name)
        {
			UIImageView imageView = new UIImageView();

			imageView.Image = UIImage.FromBundle(image_name);

			_ = imageView.Frame;
			// Calculate scaled dimensions to fit the width
			var originalImageWidth = (float)imageView.Image.Size.Width;
			var originalImageHeight = (float)imageView.Image.Size.Height;
			// For example, a 750x3000 image in a 375-wide roadblock gives a factor of 0.5 and a
			// 375x1500 view.
			var scaleFactor = (float)(roadBlock.Frame.Size.Width / originalImageWidth);

			imageView.Frame = new CGRect(0, 0, roadBlock.Frame.Size.Width, originalImageHeight * scaleFactor);


			imageView.ContentMode = UIViewContentMode.ScaleAspectFill;
			imageView.Layer.MasksToBounds = true;
			imageView.ClipsToBounds = true;


            stackView.AddArrangedSubview(imageView);
            // Fixed width and height constraints give the stack view the image's scaled size,
            // which getRoadblock then uses for the scroll content height.
            NSLayoutConstraint.ActivateConstraints(new[] {
                imageView.WidthAnchor.ConstraintEqualTo(roadBlock.Frame.Size.Width),
                imageView.HeightAnchor.ConstraintEqualTo(originalImageHeight * scaleFactor),
            });
        }

        /// <summary>
        /// Maps a StoreKit period unit to the upper-case word used in the CTA, such as Month to
        /// "MONTH". Any other unit maps to an empty string.
        /// </summary>
        string unitName(SKProductPeriodUnit units)
        {
            string unit = "";
            switch (units)
            {
                case SKProductPeriodUnit.Day:
                    {
                        unit = "DAY";
                        break;
                    }
                case SKProductPeriodUnit.Week:
                    {
                        unit = "WEEK";
                        break;
                    }
                case SKProductPeriodUnit.Month:
                    {
                        unit = "MONTH";
                        break;
                    }
                case SKProductPeriodUnit.Year:
                    {
                        unit = "YEAR";
                        break;
                    }
                default:
                    unit = "";
                    break;
            }

            return unit;
        }        
    }
}
