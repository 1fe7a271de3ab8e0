/*
 * Builds a premium sales screen: a header with a Back button, a vertically scrolling stack of
 * bundled images and GIFs, an optional block of free offers for the user's state, and a bottom buy
 * button. The button's title comes from remote config and, in CTA mode, from the current StoreKit
 * product's prices. ViewDidLoad first waits up to about a second for myObject (filled by
 * GetOffers) and state, then lets setupOffer add the matching offer block before the images, so
 * offers sit at the top of the stack. ViewDidLayoutSubviews later repositions the header, scroll
 * view, buy button and price label from the window insets on iOS 11 and later, and subclasses
 * supply the terms view and purchase actions through virtual hooks.
 */
namespace VelriDor
{
using CoreAnimation;
using CoreGraphics;
using Firebase.Analytics;
using Foundation;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OneSignalSDK.DotNet;
using OneSignalSDK.DotNet.Core.Notifications;
using RestSharp;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using StoreKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UIKit;
using IContractResolver = Newtonsoft.Json.Serialization.IContractResolver;


public class SAOPremiumParentView : RGViewController
{

	private UIColor backgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "1b203c", 1);
	private UIColor light_blue = UIColorExtensions.FromHexString(UIColor.Clear, "54b2f9", 1);
	private UIColor premium_blue = UIColorExtensions.FromHexString(UIColor.Clear, "006BE8", 1);
	private UIColor premium_light_gray = UIColorExtensions.FromHexString(UIColor.Clear, "f7f7f7", 1);
	private UIColor premium_green = UIColorExtensions.FromHexString(UIColor.Clear, "8ece61", 1);

	private UILabel price_label = new UILabel();
	private UIButton done = new UIButton();
	private UIButton buyButton = new UIButton();
	private UIButton closeButton = new UIButton();
	private UIStackView stackView = new UIStackView();
	private UIScrollView scrollView = new UIScrollView();

	/// <summary>
	/// Bundle resource names shown in list order below any offer block; a name containing ".gif" is
	/// rendered by makeGifView, any other by makeSalesView.
	/// </summary>
	public List<String> premium_images = new List<String>();
	protected readonly ISettingsManager SettingsManager = new SettingsManager();
	/// <summary>
	/// Parsed offers from GetOffers, with stateOffers sorted by state; freePremiumView polls it and
	/// setupOffer reads stateOffers[currentState].
	/// </summary>
	private FreePremiumRootObject myObject;
	private UIView header = new UIView();

	/// <summary>
	/// Deserialization settings for GetOffers, using camel-case property names.
	/// </summary>
	private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
	{
		ContractResolver = new CamelCasePropertyNamesContractResolver()
	};
	/// <summary>
	/// When true (the default), and the user has no premium and a non-empty userid, ViewDidLoad
	/// waits for and shows the free offers block.
	/// </summary>
	public Boolean getFreePremium = true;
	/// <summary>
	/// Index into myObject.stateOffers of the entry whose state matches this.state; stays -1 until
	/// freePremiumView finds a match, and setupOffer is only called after it is set.
	/// </summary>
	int currentState = -1;
	/// <summary>
	/// Applied as the root view frame in ViewDidLoad only when its height is above zero; otherwise
	/// the view keeps its default frame.
	/// </summary>
	public CGRect premiumViewRect;
	/// <summary>
	/// Switches the buy button between CTA mode (priced title, tap calls buyCTAProduct) and terms
	/// mode (plain title, tap shows the terms view).
	/// </summary>
	public Boolean isCTA;
	public SKProduct currentCTA;
	public string userid = "";
	public string state;
	public Boolean hasPremium;
	/// <summary>
	/// Hides the header and Back button, and in ViewDidLayoutSubviews makes the scroll view fill
	/// the whole view with 70 extra points of content height.
	/// </summary>
	public Boolean hideHeader;
	public Boolean isNascar;

	public SAOPremiumParentView(String user = "") : base()
	{
	}

	/// <summary>
	/// Only dismisses the modal controller; no views are rebuilt.
	/// </summary>
	public void refreshPage()
	{
		DismissModalViewController(true);
	}

	/// <summary>
	/// Hook for subclasses: the returned view is added hidden in ViewDidLoad and shown with the
	/// dimming overlay when the buy button is tapped outside CTA mode; the base returns an empty
	/// view.
	/// </summary>
	public virtual UIView makeSalesViewTerms()
	{
		return new UIView();
	}

	/// <summary>
	/// Hook called by the buy button in CTA mode; the base does nothing.
	/// </summary>
	public virtual void buyCTAProduct()
	{

	}

	//References GetCurrentStateOffers flow to obtain and set current state offers
	public async override void ViewDidLoad()
	{
		Analytics.LogEvent("premium_view_loaded", (NSDictionary<NSString, NSObject>)null);
		// premiumViewRect is applied before base.ViewDidLoad and before any frame below is
		// computed, since every frame here is derived from View.Frame.
		if (this.premiumViewRect.Height > 0)
			this.View.Frame = this.premiumViewRect;
		base.ViewDidLoad();
		UIView salesView = new UIView();
		this.View.BackgroundColor = this.backgroundColor;
		// Set up header view
		this.header.BackgroundColor = this.backgroundColor;
		// Initial layout assumes a 70-point header and a 70-point bottom area for the buy button;
		// on iOS 11 and later ViewDidLayoutSubviews replaces these frames with inset-based ones.
		this.header.Frame = new CGRect(0, 0, this.View.Frame.Size.Width, 70);
		this.View.AddSubview(this.header);

		// Set up close button
		this.done.Frame = new CGRect(10, 20, 100, 50);
		// new UIControlState() is the zero value, UIControlState.Normal, so titles and colors set
		// this way apply to the default state.
		this.done.SetTitleColor(Constants.Color.SAOLightAccent, new UIControlState());
		this.done.SetTitle("Back", new UIControlState());
		this.done.HorizontalAlignment =
				UIControlContentHorizontalAlignment.Left;
		this.View.AddSubview(this.done);
		this.done.TouchUpInside += (sender, e) =>
		{
			DismissModalViewController(true);
		};
		if (this.hideHeader)
		{
			this.header.Hidden = true;
			this.done.Hidden = true;
		}

		// Set up scroll view that contains items and sales view
		this.scrollView.Bounces = false;
		// Height minus 140 leaves 70 points above for the header and 70 below for the buy button.
		this.scrollView.Frame = new CGRect(0, 70, this.View.Frame.Size.Width,
				this.View.Frame.Size.Height - 140);

		this.stackView.Axis = UILayoutConstraintAxis.Vertical;
		this.stackView.Alignment = UIStackViewAlignment.Leading;
		this.stackView.Distribution = UIStackViewDistribution.EqualSpacing;
		this.stackView.Spacing = 0;
		// Width and height constraints on each arranged view size the stack; the scroll view's
		// ContentSize is then set from the stack's height in ViewDidLayoutSubviews.
		this.stackView.TranslatesAutoresizingMaskIntoConstraints = false;
		this.stackView.LayoutMarginsRelativeArrangement = true;
		this.stackView.DirectionalLayoutMargins = new NSDirectionalEdgeInsets(0, 0, 0, 0);

		this.View.AddSubview(this.scrollView);
		this.scrollView.AddSubview(this.stackView);

		// Awaiting here means the offer block is added to the stack before the images loop runs,
		// so it appears on top of the images.
		if (!this.hasPremium)
		{
			// Fetches API data of new offer and sets views
			if (!String.IsNullOrEmpty(this.userid))
			{
				// Set up sales view for views
				if (this.getFreePremium)
				{
					await this.freePremiumView();
				}

			}

		}

		foreach (String image in this.premium_images)
		{
			if (image.Contains(".gif"))
			{
				this.makeGifView(image);
			}
			else
			{
				this.makeSalesView(image);
			}
		}

		//Last lines
		this.buyButton.Frame = new CGRect(10, this.View.Frame.Size.Height - 60, this.View.Frame.Size.Width - 20, 50);

		// Remote config values replace the defaults below only when non-null and non-empty.
		var buttonColorString = ((AppDelegate)(UIApplication.SharedApplication.Delegate)).getRemoteConfig("SalesButtonColor");
		var buttonTextColorString = ((AppDelegate)(UIApplication.SharedApplication.Delegate)).getRemoteConfig("SalesButtonTextColor");
		var CTAString = ((AppDelegate)(UIApplication.SharedApplication.Delegate)).getRemoteConfig("SalesButtonCTA");
		var CTAStringTop = ((AppDelegate)(UIApplication.SharedApplication.Delegate)).getRemoteConfig("SalesButtonTrialCTA1");
		var CTAStringBottom = ((AppDelegate)(UIApplication.SharedApplication.Delegate)).getRemoteConfig("SalesButtonTrialCTA2");

		UIColor buttonTextColor = UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 1);
		UIColor buttonColor = UIColorExtensions.FromHexString(UIColor.Clear, "8ece61", 1);

		if (buttonColorString != null && !buttonColorString.Equals(""))
		{
			buttonColor = UIColorExtensions.FromHexString(UIColor.Clear, buttonColorString, 1);
		}

		if (buttonTextColorString != null && !buttonTextColorString.Equals(""))
		{
			buttonTextColor = UIColorExtensions.FromHexString(UIColor.Clear, buttonTextColorString, 1);
		}

		if (CTAString == null || CTAString.Equals(""))
		{
			CTAString = "GET ACCESS NOW";
		}

		if (CTAStringTop == null || CTAStringTop.Equals(""))
		{
			CTAStringTop = "START YOUR";
		}

		if (CTAStringBottom == null || CTAStringBottom.Equals(""))
		{
			CTAStringBottom = "FREE TRIAL";
		}

		this.buyButton.BackgroundColor = buttonColor;
		this.buyButton.SetTitle("Buy Now", new UIControlState());
		this.buyButton.HorizontalAlignment =
			UIControlContentHorizontalAlignment.Center;
		this.buyButton.Layer.CornerRadius = 3.0f;
		this.buyButton.SetTitleColor(buttonTextColor, new UIControlState());
		this.View.AddSubview(this.buyButton);

		// Fallback price shown in CTA mode when there is no product.
		String priceString = "$69.99/mo";

		// Update sales button with CTA price
		if (this.isCTA)
		{
			if (this.currentCTA != null)
			{
				if (this.currentCTA.IntroductoryPrice != null)
				{
					var period = this.currentCTA.IntroductoryPrice.SubscriptionPeriod;
					var price = this.currentCTA.IntroductoryPrice.Price;

					// A zero introductory price keeps the free-trial wording, so with empty remote
					// config a one-week free offer reads START YOUR 1 WEEK FREE TRIAL.
					if (price.Int32Value == 0)
					{
						CTAStringBottom = "FREE TRIAL";
					}
					else
					{
						CTAStringTop = "GET ";
						CTAStringBottom = "FOR $" + price;
					}

					var buttonText = CTAStringTop + " " + period.NumberOfUnits + " " + unitName(period.Unit) + " " + CTAStringBottom;
					this.buyButton.SetTitle(buttonText, new UIControlState());
					// The scroll view shrinks by 20 more points and the button rises by 20 so the
					// price label fits below it at Height - 35.
					this.scrollView.Frame = new CGRect(0, 70, this.View.Frame.Size.Width,
					this.View.Frame.Size.Height - 160);
					this.buyButton.Frame = new CGRect(10, this.View.Frame.Size.Height - 80, this.View.Frame.Size.Width - 20, 50);
					this.price_label.TextColor = UIColor.White;
					this.price_label.Font = UIFont.SystemFontOfSize(14);
					// Shows the regular product price that follows the introductory period.
					this.price_label.Text = "Then $" + this.currentCTA.Price + "/mo";
					this.price_label.TextAlignment = UITextAlignment.Center;
					this.price_label.Frame = new CGRect(10, this.View.Frame.Size.Height - 35, this.View.Frame.Size.Width - 20, 20);
					this.View.AddSubview(this.price_label);
				}
				else
				{
					priceString = "$" + this.currentCTA.Price + "/mo";
					this.buyButton.SetTitle(CTAString + " " + priceString, new UIControlState());
				}
			}
			else
			{
				this.buyButton.SetTitle(CTAString + " " + priceString, new UIControlState());
			}

		}
		else
		{
			this.buyButton.SetTitle(CTAString, new UIControlState());
		}


		// Set up close button for original views
		this.closeButton.Frame = new CGRect(0, 0, this.View.Frame.Size.Width, this.View.Frame.Size.Height);
		this.closeButton.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 0.3f);
		this.closeButton.HorizontalAlignment =
				UIControlContentHorizontalAlignment.Left;
		this.View.AddSubview(this.closeButton);
		this.closeButton.Hidden = true;
		// The handler captures the salesView variable rather than its current value, so it hides
		// the view assigned from makeSalesViewTerms below.
		this.closeButton.TouchUpInside += (sender, e) =>
		{
			salesView.Hidden = true;
			this.closeButton.Hidden = true;
		};

		// Replaces the placeholder created at the start of the method; both tap handlers read this
		// same variable, so they act on the returned view.
		salesView = makeSalesViewTerms();
		this.View.AddSubview(salesView);
		salesView.Hidden = true;
		this.buyButton.TouchUpInside += (sender, e) =>
		{
			if (!this.isCTA)
			{
				salesView.Hidden = false;
				this.closeButton.Hidden = false;
			}
			else
			{
				this.buyCTAProduct();
			}
		};

	}
	/// <summary>
	/// Recomputes the buy button title with the same remote-config defaults and price rules as
	/// ViewDidLoad; with an introductory price it also repositions the scroll view, button and
	/// price label and adds the label to the view.
	/// </summary>
	public void updateBuyButton()
	{
		var buttonColorString = ((AppDelegate)(UIApplication.SharedApplication.Delegate)).getRemoteConfig("SalesButtonColor");
		var buttonTextColorString = ((AppDelegate)(UIApplication.SharedApplication.Delegate)).getRemoteConfig("SalesButtonTextColor");
		var CTAString = ((AppDelegate)(UIApplication.SharedApplication.Delegate)).getRemoteConfig("SalesButtonCTA");
		var CTAStringTop = ((AppDelegate)(UIApplication.SharedApplication.Delegate)).getRemoteConfig("SalesButtonTrialCTA1");
		var CTAStringBottom = ((AppDelegate)(UIApplication.SharedApplication.Delegate)).getRemoteConfig("SalesButtonTrialCTA2");

		UIColor buttonTextColor = UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 1);
		UIColor buttonColor = UIColorExtensions.FromHexString(UIColor.Clear, "8ece61", 1);

		if (buttonColorString != null && !buttonColorString.Equals(""))
		{
			buttonColor = UIColorExtensions.FromHexString(UIColor.Clear, buttonColorString, 1);
		}

		if (buttonTextColorString != null && !buttonTextColorString.Equals(""))
		{
			buttonTextColor = UIColorExtensions.FromHexString(UIColor.Clear, buttonTextColorString, 1);
		}

		if (CTAString == null || CTAString.Equals(""))
		{
			CTAString = "GET ACCESS NOW";
		}

		if (CTAStringTop == null || CTAStringTop.Equals(""))
		{
			CTAStringTop = "START YOUR";
		}

		if (CTAStringBottom == null || CTAStringBottom.Equals(""))
		{
			CTAStringBottom = "FREE TRIAL";
		}

		String priceString = "$69.99/mo";
		if (this.isCTA)
		{
			if (this.currentCTA != null)
			{
				if (this.currentCTA.IntroductoryPrice != null)
				{
					var period = this.currentCTA.IntroductoryPrice.SubscriptionPeriod;
					var price = this.currentCTA.IntroductoryPrice.Price;

					if (price.Int32Value == 0)
					{
						CTAStringBottom = "FREE TRIAL";
					}
					else
					{
						CTAStringTop = "GET ";
						CTAStringBottom = "FOR $" + price;
					}

					var buttonText = CTAStringTop + " " + period.NumberOfUnits + " " + unitName(period.Unit) + " " + CTAStringBottom;
					this.buyButton.SetTitle(buttonText, new UIControlState());
					this.scrollView.Frame = new CGRect(0, 70, this.View.Frame.Size.Width,
					this.View.Frame.Size.Height - 160);
					this.buyButton.Frame = new CGRect(10, this.View.Frame.Size.Height - 80, this.View.Frame.Size.Width - 20, 50);
					this.price_label.TextColor = UIColor.White;
					this.price_label.Font = UIFont.SystemFontOfSize(14);
					this.price_label.Text = "Then $" + this.currentCTA.Price + "/mo";
					this.price_label.TextAlignment = UITextAlignment.Center;
					this.price_label.Frame = new CGRect(10, this.View.Frame.Size.Height - 35, this.View.Frame.Size.Width - 20, 20);
					this.View.AddSubview(this.price_label);
				}
				else
				{
					priceString = "$" + this.currentCTA.Price + "/mo";
					this.buyButton.SetTitle(CTAString + " " + priceString, new UIControlState());
				}
			}
			else
			{
				this.buyButton.SetTitle(CTAString + " " + priceString, new UIControlState());
			}

		}
		else
		{
			this.buyButton.SetTitle(CTAString, new UIControlState());
		}
	}

	/// <summary>
	/// Maps a StoreKit period unit to the upper-case word used in the button title; any other value
	/// yields an empty string.
	/// </summary>
	private string unitName(SKProductPeriodUnit units)
	{
		string value = "";
		
		switch (units)
		{
			case SKProductPeriodUnit.Day:
				value = "DAY";
				break;
			case SKProductPeriodUnit.Week:
				value = "WEEK";
				break;
			case SKProductPeriodUnit.Month:
				value = "MONTH";
				break;
			case SKProductPeriodUnit.Year:
				value = "YEAR";
				break;
			default:
				value = "";
				break;
		}
		return value;
	}

	/// <summary>
	/// Returns start moved forward to the next date on the given weekday, or start itself when it
	/// already falls on that day, keeping the time of day. Example: a Friday (5) start with day
	/// Monday (1) gives (1 - 5 + 7) % 7 = 3 days added.
	/// </summary>
	public static DateTime GetNextWeekday(DateTime start, DayOfWeek day) {
    // The (... + 7) % 7 ensures we end up with a value in the range [0, 6]
    int daysToAdd = ((int)day - (int)start.DayOfWeek + 7) % 7;
    return start.AddDays(daysToAdd);
   }


	public override void ViewDidLayoutSubviews()
	{
		base.ViewDidLayoutSubviews();
		// Inset-based layout runs only on iOS 11 and later; earlier versions keep the frames set
		// in ViewDidLoad.
		if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
		{
			// safe are only defined on iOS 11, don't worry about the wanrning, we are checking on the line above
			var insets = System.Linq.Enumerable.First(UIApplication.SharedApplication.Windows).SafeAreaInsets;

			// Handle for when price label is hidden
			if (currentCTA?.IntroductoryPrice == null)
			{
				// Without an introductory price there is no price label, so the bottom area is 70
				// points. Example: view height 812 with top inset 44 and bottom inset 34 gives a
				// scroll view at y 94 with height 812 - 44 - 120 - 34 = 614, and the button at y
				// 812 - 60 - 34 = 718.
				this.scrollView.Frame = new CGRect(0, insets.Top + 50, this.View.Frame.Size.Width,
				this.View.Frame.Size.Height - insets.Top - 120 - insets.Bottom);
				this.buyButton.Frame = new CGRect(10, this.View.Frame.Size.Height - 60 - insets.Bottom,
				this.View.Frame.Size.Width - 20, 50);
			}
			else
			{
				// With the price label, the scroll view loses 40 more points and the button sits
				// 90 points above the bottom inset, with the label 35 points above it.
				this.scrollView.Frame = new CGRect(0, insets.Top + 50, this.View.Frame.Size.Width,
				this.View.Frame.Size.Height - insets.Top - 160 - insets.Bottom);
				this.buyButton.Frame = new CGRect(10, this.View.Frame.Size.Height - 90 - insets.Bottom, this.View.Frame.Size.Width - 20, 50);
				this.price_label.Frame = new CGRect(10, this.View.Frame.Size.Height - 35 - insets.Bottom, this.View.Frame.Size.Width - 20, 20);
			}

			// still don't worry about this.
			this.done.Frame = new CGRect(10, insets.Top, 100, 50);
			// Header height is the top inset plus 50, matching the scroll view's top edge.
			this.header.Frame = new CGRect(0, 0, this.View.Frame.Size.Width, insets.Top + 50);
			// LayoutIfNeeded resolves the stack's constraints first so its frame height is current
			// when used as the scroll content height.
			this.stackView.LayoutIfNeeded();
			this.scrollView.ContentSize = new CGSize(this.View.Frame.Size.Width, this.stackView.Frame.Height);
			//Hides header for iPad
			if (this.hideHeader)
			{
				// With the header hidden the scroll view covers the whole view, replacing the
				// frame set above, and the content height gets 70 extra points.
				this.scrollView.Frame = new CGRect(0, 0, this.View.Frame.Size.Width,
				this.View.Frame.Size.Height);
				this.stackView.LayoutIfNeeded();
				this.scrollView.ContentSize = new CGSize(this.View.Frame.Size.Width, this.stackView.Frame.Height + 70);
			}

		}
	}

	public override UIStatusBarStyle PreferredStatusBarStyle()
	{
		return UIStatusBarStyle.LightContent;
	}

	/// <summary>
	/// Adds a bundled GIF as a non-scrolling web view sized to the view width, assuming an 850 by
	/// 640 source; the name must end in .gif, because its last four characters are cut off before
	/// the bundle lookup.
	/// </summary>
	private void makeGifView(String image_name)
	{

		// Removes file type .gif
		image_name = image_name.Remove(image_name.Count() - 4, 4);

		var path = NSBundle.MainBundle.PathForResource(image_name, "gif");
		var nsData = NSData.FromFile(path);
		var nsUrl = new NSUrl(path);
		var webView = new UIWebView();
		webView.LoadData(nsData, "image/gif", "UTF-8", nsUrl);

		// (WIDTH, HEIGHT) of the gif
		float width = 850, height = 640;
		// Ratio to correct height
		var ratio = (float)(this.View.Frame.Size.Width / width);

		// Example: a 375-point-wide view gives ratio 375 / 850 ≈ 0.441 and a frame height of about
		// 282.4; the height constraint below is 3 points less, about 279.4.
		webView.Frame = new CGRect(0, 0, this.View.Frame.Size.Width, height * ratio);
		webView.ScalesPageToFit = true;
		webView.ContentMode = UIViewContentMode.ScaleAspectFit;
		//disable scrolling
		webView.ScrollView.ScrollEnabled = false;
		webView.ScrollView.Bounces = false;

		// Add to sales screen
		this.stackView.AddArrangedSubview(webView);
		NSLayoutConstraint.ActivateConstraints(new NSLayoutConstraint[]
		{
					webView.WidthAnchor.ConstraintEqualTo(this.View.Frame.Size.Width),
					webView.HeightAnchor.ConstraintEqualTo(height * ratio-3)
		});
	}

	/// <summary>
	/// Adds a bundled image scaled to the view width, keeping its aspect ratio. Example: a 750 by
	/// 1000 image in a 375-point view gives ratio 0.5 and height 500.
	/// </summary>
	private void makeSalesView(String image_name)
	{

		var imageView = new UIImageView();
		imageView.Image = UIImage.FromBundle(image_name);

		//Gets image dimensions
		var width = (float)imageView.Image.Size.Width;
		var height = (float)imageView.Image.Size.Height;

		var ratio = (float)(this.View.Frame.Size.Width / width);

		imageView.Frame = new CGRect(0, 0, this.View.Frame.Size.Width, height * ratio);
		imageView.ContentMode = UIViewContentMode.ScaleAspectFit;
		imageView.Layer.MasksToBounds = true;
		imageView.ClipsToBounds = true;

		// Add to sales screen
		this.stackView.AddArrangedSubview(imageView);
		NSLayoutConstraint.ActivateConstraints(new NSLayoutConstraint[]
		{
				imageView.WidthAnchor.ConstraintEqualTo(this.View.Frame.Size.Width),
				imageView.HeightAnchor.ConstraintEqualTo(height * ratio)
		});


	}

	// region to download Image
	private void getData(String urlString, UIImageView view)
	{

		// Downloads the data synchronously on the calling thread, which setupOffer runs on a
		// Task.Run worker, then sets the image on the main thread; a null download leaves the view
		// without an image.
		var url = new NSUrl(urlString);
		var img = NSData.FromUrl(url);
		BeginInvokeOnMainThread(() =>
		{
			var screenScale = UIScreen.MainScreen.Scale;
			if (img != null)
			{
				var image = UIImage.LoadFromData(img, screenScale);
				view.Image = image;
			}
		});
		// endregion
	}

	/// <summary>
	/// Builds the offer block for myObject.stateOffers[currentState]: a gradient background holding
	/// a vertical stack of each offer's title, description and tappable site cards, framed by
	/// 3-point gradient borders. currentState must already be a valid index, which freePremiumView
	/// ensures. Returns early without a userid.
	/// </summary>
	private void setupOffer()
	{

		if (String.IsNullOrEmpty(this.userid))
		{
			return;
		}
		// Running height of the gradient background: 70 base, plus each offer's title and
		// description heights and 40, plus 100 per site. Example: one offer with a 36-point title,
		// a 41-point description and two sites gives 70 + 36 + 41 + 40 + 200 = 387.
		int height = 70;
		UIColor titleColor = UIColorExtensions.FromHexString(UIColor.Clear, "3e93d3", 1);

		//Gets Border Gradients
		var imageView_top = new UIImageView();
		imageView_top.Image = UIImage.FromBundle("border_gradient");
		var imageView_bottom = new UIImageView();
		imageView_bottom.Image = UIImage.FromBundle("border_gradient");

		//Gets Gradient BG
		var imageView_bg = new UIImageView();
		imageView_bg.Image = UIImage.FromBundle("sales_gradient");
		imageView_bg.UserInteractionEnabled = true;

		var titleStackView = new UIStackView();
		titleStackView.Axis = UILayoutConstraintAxis.Vertical;
		titleStackView.Alignment = UIStackViewAlignment.Center;
		titleStackView.Distribution = UIStackViewDistribution.EqualSpacing;
		titleStackView.Spacing = 20;
		titleStackView.TranslatesAutoresizingMaskIntoConstraints = false;
		titleStackView.LayoutMarginsRelativeArrangement = true;
		titleStackView.DirectionalLayoutMargins = new NSDirectionalEdgeInsets(30, 10, 10, 10);//top,left,bottom,right
		titleStackView.BackgroundColor = UIColor.Clear;
		imageView_bg.AddSubview(titleStackView);

		foreach (FreePremiumOffer offer in this.myObject.stateOffers[currentState].offers)
		{

			var offerTitle = new UILabel();
			offerTitle.AttributedText = getTitleString(offer.offerTitle);
			offerTitle.Lines = 0;
			offerTitle.TextAlignment = UITextAlignment.Center;
			offerTitle.PreferredMaxLayoutWidth = View.Frame.Size.Width - 20; // added margin padding
			titleStackView.AddArrangedSubview(offerTitle);

			var offerDescription = new UILabel();
			offerDescription.Text = offer.offerDescription;
			offerDescription.TextColor = UIColor.Black;
			offerDescription.Font = UIFont.SystemFontOfSize(17);
			offerDescription.Lines = 0;
			offerDescription.TextAlignment = UITextAlignment.Center;
			offerDescription.PreferredMaxLayoutWidth = View.Frame.Size.Width - 20; // added margin padding
			titleStackView.AddArrangedSubview(offerDescription);

			height += (int)offerTitle.SizeThatFits(View.Frame.Size).Height;
			height += (int)offerDescription.SizeThatFits(View.Frame.Size).Height;
			height += 40;

			foreach (FreePremiumSite site in offer.sites)
			{

				var siteStackView = new UIStackView();
				siteStackView.Axis = UILayoutConstraintAxis.Vertical;
				siteStackView.Alignment = UIStackViewAlignment.Center;
				siteStackView.Distribution = UIStackViewDistribution.EqualSpacing;
				siteStackView.Spacing = 0;
				siteStackView.TranslatesAutoresizingMaskIntoConstraints = false;
				siteStackView.LayoutMarginsRelativeArrangement = true;
				siteStackView.DirectionalLayoutMargins = new NSDirectionalEdgeInsets(0, 0, 0, 0);

				// Adds background gradient
				var offerImage = NSData.FromUrl(new NSUrl(site.bgGradient));
				var screenScaleMain = UIScreen.MainScreen.Scale;
				var imageMain = new UIImage();
				if (offerImage != null)
				{
					imageMain = UIImage.LoadFromData(offerImage, screenScaleMain);
				}
				var offerView = new UIImageView();
				offerView.Image = imageMain;
				offerView.Layer.CornerRadius = 4.0f;
				offerView.Layer.MaskedCorners = CACornerMask.MinXMinYCorner | CACornerMask.MaxXMinYCorner;
				offerView.ClipsToBounds = true;
				offerView.UserInteractionEnabled = true;

				// Club logo
				var imageView = new UIImageView();
				// The logo downloads on a worker through getData while the rest of the card is
				// built.
				Task.Run(() => this.getData(site.imageLink, imageView));
				// The logo is 118.8 by 36 points, centered within a card 20 points narrower than
				// the view: x = W / 2 - 10 - 59.4, so a 375-point view gives x = 118.1.
				imageView.Frame = new CGRect(this.View.Frame.Size.Width / 2 - 20 / 2 - 118.8 / 2, 17, 118.8, 36);
				offerView.AddSubview(imageView);

				// CTA label under
				var CTA = new UILabel();
				CTA.BackgroundColor = titleColor;
				CTA.Layer.CornerRadius = 4.0f;
				CTA.TextColor = UIColor.White;
				CTA.Text = "Claim NOW";
				CTA.TextAlignment = UITextAlignment.Center;
				// This frame width is read from offerView before any constraint applies; the width
				// constraint below sets the label's actual size.
				CTA.Frame = new CGRect(0, 50, offerView.Frame.Size.Width, 20);
				CTA.Layer.CornerRadius = 4.0f;
				CTA.Layer.MaskedCorners = CACornerMask.MinXMaxYCorner | CACornerMask.MaxXMaxYCorner;
				CTA.ClipsToBounds = true;

				siteStackView.AddArrangedSubview(offerView);
				siteStackView.AddArrangedSubview(CTA);

				NSLayoutConstraint.ActivateConstraints(new NSLayoutConstraint[]
				{
					offerView.WidthAnchor.ConstraintEqualTo(this.View.Frame.Size.Width - 20),
					offerView.HeightAnchor.ConstraintEqualTo(70),
				});
				NSLayoutConstraint.ActivateConstraints(new NSLayoutConstraint[]
				{
					CTA.WidthAnchor.ConstraintEqualTo(this.View.Frame.Size.Width - 20),
					CTA.HeightAnchor.ConstraintEqualTo(25),
				});
				siteStackView.UserInteractionEnabled = true;

				var tapGesture = new UITapGestureRecognizer();
				// Tapping anywhere in the card opens the site's offerLink with userid appended
				// directly, with no separator.
				tapGesture = new UITapGestureRecognizer(() =>
				{
					var url = site.offerLink + this.userid;
					UIApplication.SharedApplication.OpenUrl(new NSUrl(url));
				})
				{
					NumberOfTapsRequired = (System.UInt32)1
				};

				siteStackView.AddGestureRecognizer(tapGesture);
				titleStackView.AddArrangedSubview(siteStackView);

				height += 100;
			}
		}
		// Order in the main stack: top border, gradient background at the accumulated height,
		// bottom border.
		this.stackView.AddArrangedSubview(imageView_top);
		NSLayoutConstraint.ActivateConstraints(new NSLayoutConstraint[]
		{
			imageView_top.WidthAnchor.ConstraintEqualTo(this.View.Frame.Size.Width),
			imageView_top.HeightAnchor.ConstraintEqualTo(3),
		});

		this.stackView.AddArrangedSubview(imageView_bg);
		NSLayoutConstraint.ActivateConstraints(new NSLayoutConstraint[]
		{
		imageView_bg.WidthAnchor.ConstraintEqualTo(this.View.Frame.Size.Width),
		imageView_bg.HeightAnchor.ConstraintEqualTo(height),
		});

		this.stackView.AddArrangedSubview(imageView_bottom);
		NSLayoutConstraint.ActivateConstraints(new NSLayoutConstraint[]
		{
		imageView_bottom.WidthAnchor.ConstraintEqualTo(this.View.Frame.Size.Width),
		imageView_bottom.HeightAnchor.ConstraintEqualTo(3),
		});
	}

	//Sets title string value for offers
	private NSMutableAttributedString getTitleString(String text, float fontsize = 30.0f)
	{

		// Styles the first case-insensitive occurrence of "free" in bold with a custom color and
		// the rest in regular black. Example: "Get free access" (length 15) gives index 4, so
		// ranges (0,4) regular, (4,4) bold and (8,7) regular; text without "free" is all regular.
		UIColor blue = UIColorExtensions.FromHexString(UIColor.Clear, "eb9139", 1);
		var attString = new NSMutableAttributedString(text);
		var normalString = new UIStringAttributes()
		{
			ForegroundColor = UIColor.Black,
			BackgroundColor = UIColor.Clear,
			Font = UIFont.SystemFontOfSize(fontsize, UIFontWeight.Regular)
		};

		var customString = new UIStringAttributes()
		{
			ForegroundColor = blue,
			BackgroundColor = UIColor.Clear,
			Font = UIFont.SystemFontOfSize(fontsize, UIFontWeight.Bold)
		};

		var normalString1 = new UIStringAttributes()
		{
			ForegroundColor = UIColor.Black,
			BackgroundColor = UIColor.Clear,
			Font = UIFont.SystemFontOfSize(fontsize, UIFontWeight.Regular)
		};

		if (text.ToLower().Contains("free"))
		{
			var index = text.ToLower().IndexOf("free", StringComparison.Ordinal);
			attString.SetAttributes(normalString.Dictionary, new NSRange(0, index));
			attString.SetAttributes(customString.Dictionary, new NSRange(index, 4));
			attString.SetAttributes(normalString1.Dictionary, new NSRange(index + 4, attString.Length - index - 4));
		}
		else
		{
			attString.SetAttributes(normalString.Dictionary, new NSRange(0, text.Length));
		}

		return attString;
	}

	/// <summary>
	/// Waits for myObject and state, then picks the first stateOffers entry whose state equals
	/// this.state ignoring case, stores its index in currentState and builds the offer block; with
	/// no match nothing is added.
	/// </summary>
	private async Task freePremiumView()
	{
		// Sleeps 500 ms while either value is null and stops once total reaches 1000, so it waits
		// at most two delays, about one second, before giving up.
		for (int wait = 500, total = 0; (this.myObject == null || this.state == null) && total < 1000; total += wait)
		{
			await Task.Delay(wait);
		}

		if (this.myObject != null && this.state != null)
		{
			if (this.myObject != null)
			{
				if (this.myObject.stateOffers.Count > 0)
				{
					for (int i = 0; i < this.myObject.stateOffers.Count; i++)
					{
						if (this.myObject.stateOffers[i].state.ToLower().Equals(this.state.ToLower()))
						{
							currentState = i;
							this.setupOffer();
							break;
						}
					}
				}
			}
		}

	}

	/// <summary>
	/// Downloads the offers JSON, deserializes it into myObject and sorts stateOffers by state.
	/// Returns true after a non-empty body is parsed, and false for an empty body or any exception,
	/// including a null deserialization result, which throws on the stateOffers access inside the
	/// try. The HttpClient is disposed after each call.
	/// </summary>
	public async System.Threading.Tasks.Task<Boolean> GetOffers()
	{
		var url = "https://api.premium-offers.example/free-premium-offers";
		using (var httpClient = new System.Net.Http.HttpClient())
		{
			try
			{
				var request = await httpClient.GetAsync(url);
				var result = await request.Content.ReadAsStringAsync();
				Console.WriteLine("result = " + result);
				if (!String.IsNullOrEmpty(result))
				{
					this.myObject = JsonConvert.DeserializeObject<FreePremiumRootObject>(result, DefaultSerializerSettings);
					this.myObject.stateOffers = this.myObject.stateOffers.OrderBy(a => a.state).ToList();
					return true;
				}
				return false;

			}
			catch (Exception e)
			{
				Console.WriteLine("exception = " + e);
				return false;
			}
		}
	}

	/// <summary>
	/// Hook for subclasses to buy a given product; the base does nothing.
	/// </summary>
	public virtual void buyProduct(SKProduct product)
	{
	}

	public override void DidReceiveMemoryWarning()
	{
		base.DidReceiveMemoryWarning();
		// Release any cached data, images, etc that aren't in use.
	}
}
}
