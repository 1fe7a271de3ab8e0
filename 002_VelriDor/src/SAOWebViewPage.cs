/*
 * Shows a remote page full screen under a dark bar whose Back button dismisses the controller. The
 * constructor only stores the address. ViewDidLoad builds the bar and a WKWebView with JavaScript
 * on, ViewDidLayoutSubviews refits them to the safe area on iOS 11 and later, and ViewDidAppear
 * loads the address, so each return to this screen reloads it. SAOWKUIDelegate keeps pages that
 * try to open a new window inside the same web view.
 */
using Foundation;
using System.Net.Http;
using JallaTra.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UIKit;
using WebKit;
using CoreGraphics;

namespace VelriDor
{
    public class SAOWebViewPage : RGViewController
    {
        UIActivityIndicatorView hud;
        WKWebView webView;

        string myUrl = "";
        UIView toolbar = new UIView();
        UIButton doneButton = new UIButton();
        UIColor buttonColor = Constants.Color.SAOLightAccent;

        public SAOWebViewPage(string url)
		{
            myUrl = url;
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
            toolbar.Frame = new CGRect(0, 0, View.Frame.Size.Width, 70);
            toolbar.BackgroundColor = UIColor.FromRGB(39, 47, 62); //top bar color
            View.AddSubview(toolbar);
            View.SetBackgroundColor(UIColor.White);

            doneButton.SetTitle("Back", UIControlState.Normal);
            doneButton.Frame = new CGRect(10, 20, 80, 50);
            doneButton.SetTitleColor(buttonColor, UIControlState.Normal);
            doneButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            doneButton.TouchUpInside += (sender, e) =>
            {
                DismissViewController(true, null);
            };
            View.AddSubview(doneButton);

            var preferences = new WKPreferences();
            preferences.JavaScriptEnabled = true;
            // Lets scripts call window.open without a user tap. Those calls reach CreateWebView in
            // SAOWKUIDelegate below.
            preferences.JavaScriptCanOpenWindowsAutomatically = true;
            var configuration = new WKWebViewConfiguration();
            configuration.Preferences = preferences;

            webView = new WKWebView(View.Bounds, configuration);
            View.AddSubview(webView);
            // Both delegates are set before the first load in ViewDidAppear, so every navigation
            // passes through them.
            webView.UIDelegate = new SAOWKUIDelegate();
            webView.NavigationDelegate = new AllowAllDelegate();
			// A provisional frame below a 70-point bar. On iOS 11 and later, ViewDidLayoutSubviews
			// replaces it using the window's safe-area insets.
			webView.Frame = new CGRect(0, 70, View.Frame.Size.Width, View.Frame.Size.Height - 70);
           
		}

        public override void ViewDidLayoutSubviews()
		{
			base.ViewDidLayoutSubviews();

            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                var window = UIApplication.SharedApplication.KeyWindow;
                var safeAreaInsets = window.SafeAreaInsets;
                toolbar.Frame = new CGRect(0, 0, View.Frame.Size.Width, safeAreaInsets.Top + 40);
                doneButton.Frame = new CGRect(10, safeAreaInsets.Top, 80, 40);
                webView.Frame = new CGRect(0, safeAreaInsets.Top + 40, View.Frame.Size.Width, View.Frame.Size.Height - 40 - safeAreaInsets.Top - safeAreaInsets.Bottom);
            }
		}

        public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
            webView.LoadRequest(new NSUrlRequest(new NSUrl(myUrl)));
        }
	}

    public class SAOWKUIDelegate : WKUIDelegate
    {
        /// <summary>
        /// Called when a link or script asks for a new window. A null TargetFrame means the request
        /// targets no existing frame, as with target=_blank, so it loads in the current web view
        /// instead. Returning null tells WebKit not to create a second view.
        /// </summary>
        public override WKWebView CreateWebView(WKWebView webView, WKWebViewConfiguration configuration, WKNavigationAction navigationAction, WKWindowFeatures windowFeatures)
        {
            var url = navigationAction.Request.Url;

            if (navigationAction.TargetFrame == null)
            {
                webView.LoadRequest(navigationAction.Request);
            }

            return null;
        }
    }
}
