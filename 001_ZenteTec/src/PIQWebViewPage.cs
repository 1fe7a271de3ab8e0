/*
 * Shows a web page full screen beneath a custom dark bar with a Back button that dismisses the
 * controller. The layout is first set with a fixed 70-point bar, then recomputed from the window's
 * safe area on iOS 11 and later. The URL loads on each appearance, and new-window requests are
 * redirected into the same web view.
 */
using CoreGraphics;
using Foundation;
using UIKit;
using WebKit;

namespace ZenteTec
{
    public class PIQWebViewPage : RGViewController
    {
        private MTMBProgressHUD hud;
        WKWebView webView;
        private string myUrl = "";
        UIView toolbar = new UIView();
        UIButton doneButton = new UIButton();
        UIColor buttonColor = Constants.Color.SAOLightAccent;

        public PIQWebViewPage(string url)
        {
            myUrl = url;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            toolbar.Frame = new CGRect(0, 0, View.Frame.Size.Width, 70);
            toolbar.BackgroundColor = UIColor.FromRGB(39, 47, 62);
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
            this.View.AddSubview(doneButton);

            WKPreferences prefs = new WKPreferences();
            prefs.JavaScriptEnabled = true;
            prefs.JavaScriptCanOpenWindowsAutomatically = true;
            WKWebViewConfiguration config = new WKWebViewConfiguration();
            config.Preferences = prefs;
            webView = new WKWebView(View.Bounds, config);
            View.AddSubview(webView);
            webView.UIDelegate = new PIQWKUIDelegate();
            webView.NavigationDelegate = new AllowAllDelegate();
            // Pre-iOS 11 layout: the web view starts below the 70-point bar and fills the
            // remaining height.
            webView.Frame = new CGRect(0, 70, View.Frame.Size.Width, View.Frame.Size.Height - 70);
        }

        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                // Example with top inset 44 and bottom 34: bar height 84, button at y 44, web view
                // at y 84 with height H minus 118.
                var insets = UIApplication.SharedApplication.KeyWindow.SafeAreaInsets;
                toolbar.Frame = new CGRect(0, 0, View.Frame.Size.Width, insets.Top + 40);
                doneButton.Frame = new CGRect(10, insets.Top, 80, 40);
                webView.Frame = new CGRect(0, insets.Top + 40, View.Frame.Size.Width, View.Frame.Size.Height - 40 - insets.Top - insets.Bottom);
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // Loading here rather than in ViewDidLoad reloads the page each time the controller
            // reappears; the web view already exists because ViewDidLoad runs first.
            webView.LoadRequest(new NSUrlRequest(new NSUrl(myUrl)));
        }
    }

    public class PIQWKUIDelegate : WKUIDelegate
    {
        public override WKWebView CreateWebView(WKWebView webView, WKWebViewConfiguration configuration, WKNavigationAction navigationAction, WKWindowFeatures windowFeatures)
        {
            var url = navigationAction.Request.Url;

            // A null target frame means the page asked for a new window; loading the request in
            // the existing web view and returning null keeps everything in one view instead of
            // creating another.
            if (navigationAction.TargetFrame == null)
            {
                webView.LoadRequest(navigationAction.Request);
            }

            return null;
        }
    }
}
