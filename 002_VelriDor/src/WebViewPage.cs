/*
 * Shows a web page under a dark top bar with a Back button. The URL is stored at construction and
 * loaded into a WKWebView each time the page appears, and Back dismisses the controller.
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics;
using WebKit;

namespace VelriDor
{
    public class WebViewPage : RGViewController
    {
        MTMBProgressHUD hud;
        WKWebView webView = new WKWebView();
        string myUrl = "";

        UIView toolbar = new UIView();
        UIButton doneButton = new UIButton();
        UIColor buttonColor = Constants.Color.SAOLightAccent;

        public WebViewPage(String url) : base()
        {
            myUrl = url;
        }


        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            toolbar.Frame = new CGRect(0, 0, this.View.Frame.Size.Width, 70);
            toolbar.BackgroundColor = UIColor.FromRGB(39f/255f, 47f / 255f, 62f / 255f);


            this.View.AddSubview(toolbar);
            this.View.SetBackgroundColor(UIColor.White);
            this.View.AddSubview(webView);

            doneButton.SetTitle("Back", UIControlState.Normal);

            doneButton.Frame = new CGRect(10, 20, 80, 50);
            doneButton.SetTitleColor(buttonColor, UIControlState.Normal);
            doneButton.BackgroundColor = UIColor.Red;
            doneButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;

            doneButton.TouchUpInside += delegate {
                this.DismissViewController(true, null);
            };


            this.View.AddSubview(doneButton);
        }

        /// <summary>
        /// On iOS 11 and later, sizes the bar to the top safe-area inset plus 40 points and fills
        /// the rest with the web view down to the bottom inset; for a top inset of 47 the web view
        /// starts at y 87.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                var safeArea = View.SafeAreaInsets;

                toolbar.Frame = new CGRect(0, 0 , View.Frame.Size.Width, safeArea.Top+40);
                doneButton.Frame = new CGRect(10, 0 + safeArea.Top, 80, 40);

                webView.Frame = new CGRect(0, 0 + safeArea.Top + 40, View.Frame.Size.Width, View.Frame.Size.Height - 40 - safeArea.Top - safeArea.Bottom);
            }

        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            var parent = View?.Superview;
            // Runs on every appearance, so returning to this page reloads myUrl from the start.
            webView.LoadRequest(new NSUrlRequest(new NSUrl(myUrl)));
        }


    }
}
