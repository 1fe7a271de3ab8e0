/*
 * Shows a fetched HTML document in a web view below a Back bar. The URL given to the constructor
 * is fetched on every appearance, and the JSON body is read as SAOPrivacyRoot. Its data.content is
 * then wrapped in a fixed page shell with a stylesheet, a script and a heading, and loaded into
 * the web view. ViewDidLoad must run before the first fetch, because getPrivacy writes into
 * webView.
 */
using System;

using UIKit;
using WebKit;
using Newtonsoft.Json;
using System.Net.Http;
using JallaTra.Core.Models;
using Foundation;
using CoreGraphics;
namespace ZenteTec
{
    public class PIQPrivacyView : RGViewController
    {
        private MTMBProgressHUD hud;
        private WKWebView webView;
        private string myUrl = "";
        private UIView toolbar = new UIView();
        private UIButton doneButton = new UIButton();
        private UIColor buttonColor = Constants.Color.SAOLightAccent;
        private string myString = "";

        public PIQPrivacyView(string url) : base()
        {
            myUrl = url;
        }
        /// <summary>
        /// Because this is async void, ViewDidAppear does not wait for it, and the page fills in
        /// whenever the response arrives. Any exception from the request, the parsing or the
        /// loading is caught below and leaves the web view unchanged.
        /// </summary>
        async private void getPrivacy()
        {
            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    var response = await httpClient.GetAsync(myUrl);

                    String result = await response.Content.ReadAsStringAsync();

                    Console.WriteLine("result = " + result);
                    // A response without data, or one that fails to parse, throws here or on the
                    // next line and ends up in the catch.
                    SAOPrivacyRoot myRoot = JsonConvert.DeserializeObject<SAOPrivacyRoot>(result, DefaultSerializerSettings);
                    myString = myRoot.data.content;
                    myString = "<link rel=\"stylesheet\" type=\"text/css\" href=\"https://assets.example/css/article.css?v=4dc3f61\" /><script async src=\"https://assets.example/js/global.js?v=4dc3f61\"></script><section class=\"page-body canvas\"><article class=\"article\"><h1>Privacy Policy and Terms of Service</h1>" + myString + "</article></section>";

                    // The base URL decides where relative links and resources in the HTML resolve.
                    webView.LoadHtmlString(myString, new NSUrl("https://www.example"));
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// A single static settings object is shared by every instance. The camel-case resolver
        /// maps property names to camelCase JSON keys.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings =
            new JsonSerializerSettings
            {
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
            };

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();


            // This is a fixed 70-point bar with the Back button at y = 20. ViewDidLayoutSubviews
            // resizes both on iOS 11 and later.
            toolbar.Frame = new CGRect(0, 0, View.Frame.Size.Width, 70);
            toolbar.BackgroundColor = UIColor.FromRGB(0.15294118f, 0.18431373f, 0.24313726f);
            View.AddSubview(toolbar);



            View.SetBackgroundColor(UIColor.White);


            doneButton.SetTitle("Back", UIControlState.Normal);
            doneButton.Frame = new CGRect(10, 20, 80, 50);
            doneButton.SetTitleColor(buttonColor, UIControlState.Normal);
            doneButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;

            doneButton.TouchUpInside += (sender, e) =>
            {
                DismissViewController(true,null);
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
                // Uses the key window's insets. For example, a 47-point top inset makes the bar 87
                // points tall and starts the web view at y = 87, with its height also reduced by
                // the bottom inset.
                UIEdgeInsets safeArea = UIApplication.SharedApplication.KeyWindow.SafeAreaInsets;


                toolbar.Frame = new CGRect(0, 0, View.Frame.Size.Width, safeArea.Top + 40);
                doneButton.Frame = new CGRect(10, safeArea.Top, 80, 40);
                webView.Frame = new CGRect(0, safeArea.Top + 40, View.Frame.Size.Width, View.Frame.Size.Height - 40-safeArea.Top- safeArea.Bottom);
            }
        }
        /// <summary>
        /// Fetches again on every appearance, so coming back to this screen reloads the page.
        /// </summary>
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            getPrivacy();
        }
    }
}
