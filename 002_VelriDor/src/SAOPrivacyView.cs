/*
 * Shows privacy and terms text full screen under a dark bar whose Back button dismisses the
 * controller. The constructor only stores the address. ViewDidLoad builds the bar and a WKWebView,
 * ViewDidLayoutSubviews refits them to the safe area on iOS 11 and later, and each ViewDidAppear
 * runs getPrivacy. That method downloads JSON, takes data.content, wraps it in an HTML page shell
 * with a heading and loads the result into the web view.
 */
using Foundation;
using System;
using System.Net.Http;
using JallaTra.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UIKit;
using WebKit;
using CoreGraphics;

namespace VelriDor
{
    public class SAOPrivacyView : RGViewController
    {
        UIActivityIndicatorView hud;
        WKWebView webView;

        string myUrl = "";
        UIView toolbar = new UIView();
        UIButton doneButton = new UIButton();
        UIColor buttonColor = Constants.Color.SAOLightAccent;

        public SAOPrivacyView(string url)
		{
            myUrl = url;
		}

        string myString = "";

        /// <summary>
        /// Declared async void, so ViewDidAppear starts it without waiting. The code after each
        /// await runs back on the UI context, which is why webView can be touched at the end.
        /// </summary>
        async void getPrivacy()
        {
            using (var httpClient = new HttpClient())
            {
                // Any failure in the request, the read or the parse, including a missing data
                // field, ends in the empty catch and leaves the web view as it was.
                try
                {
                    var json = await httpClient.GetAsync(myUrl);
                    var result = await json.Content.ReadAsStringAsync();
                    System.Console.WriteLine("result = " + result);
                    // The camel-case resolver reads a property named Content from the JSON key
                    // content.
                    var results = JsonConvert.DeserializeObject<SAOPrivacyRoot>(result, DefaultSerializerSettings);
                    myString = results.data.content;

                    myString = "<link rel=\"stylesheet\" type=\"text/css\" href=\"https://assets.example/css/article.css?v=4dc3f61\" /><script async src=\"https://assets.example/js/global.js?v=4dc3f61\"></script><section class=\"page-body canvas\"><article class=\"article\"><h1>Privacy Policy and Terms of Service</h1>" + myString + "</article></section>";
                    // The base URL lets relative links inside the wrapped content resolve against
                    // that site.
                    webView.LoadHtmlString(myString, new NSUrl("https://www.site.example"));
                }
                catch (Exception ex)
                {
                }
            }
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


            webView = new WKWebView(View.Bounds, new WKWebViewConfiguration());
            View.AddSubview(webView);
            webView.Frame = new CGRect(0, 70, View.Frame.Size.Width, View.Frame.Size.Height - 70);
           
		}

        public override void ViewDidLayoutSubviews()
		{
			base.ViewDidLayoutSubviews();

            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                var window = UIApplication.SharedApplication.KeyWindow;
                var safeAreaInsets = window.SafeAreaInsets;
                // Example: a top inset of 47 and a bottom inset of 34 give a bar 87 tall, the
                // button at y 47, and the web view at y 87 with a height of H minus 121.
                toolbar.Frame = new CGRect(0, 0, View.Frame.Size.Width, safeAreaInsets.Top + 40);
                doneButton.Frame = new CGRect(10, safeAreaInsets.Top, 80, 40);
                webView.Frame = new CGRect(0, safeAreaInsets.Top + 40, View.Frame.Size.Width, View.Frame.Size.Height - 40 - safeAreaInsets.Top - safeAreaInsets.Bottom);
            }
		}

        public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			getPrivacy();
		}

		private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
		{
			ContractResolver = new CamelCasePropertyNamesContractResolver()
		};


	}
}
