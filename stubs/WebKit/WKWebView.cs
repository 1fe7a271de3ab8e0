// Stand-in for Apple's WebKit (iOS): a web view keeps the URL or HTML it is given, asking its navigation delegate first; nothing is fetched or drawn.
using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace WebKit
{
	public partial interface IWKNavigationDelegate { }
	public partial interface IWKUIDelegate { }

	public partial class WKWebView : UIView
	{
		string html;

		public WKWebView() : this(CGRect.Empty, new WKWebViewConfiguration()) { }
		public WKWebView(CGRect frame, WKWebViewConfiguration configuration) : base(frame) { Configuration = configuration; }

		public WKWebViewConfiguration Configuration { get; }
		public IWKNavigationDelegate NavigationDelegate { get; set; }
		public IWKUIDelegate UIDelegate { get; set; }
		public UIScrollView ScrollView { get; } = new UIScrollView();
		public NSUrl Url { get; private set; }

		/// <summary>Asks the navigation delegate, as WebKit does before a load; an allowed request becomes the page's URL.</summary>
		public WKNavigation LoadRequest(NSUrlRequest request)
		{
			var allowed = true;
			if (NavigationDelegate is WKNavigationDelegate d)
				d.DecidePolicy(this, new WKNavigationAction(request), policy => allowed = policy == WKNavigationActionPolicy.Allow);
			if (allowed)
			{
				Url = request?.Url;
				html = null;
			}
			return new WKNavigation();
		}

		public WKNavigation LoadHtmlString(string htmlString, NSUrl baseUrl)
		{
			html = htmlString ?? "";
			Url = baseUrl;
			return new WKNavigation();
		}

		internal override string ScreenText => html != null ? Start(html) : Url?.AbsoluteString;

		internal static string Start(string text)
		{
			var line = text.Replace('\n', ' ').Replace('\r', ' ').Trim();
			return line.Length > 80 ? line.Substring(0, 80) + "…" : line;
		}
	}

	public partial class WKWebViewConfiguration : NSObject
	{
		public WKPreferences Preferences { get; set; } = new WKPreferences();
	}

	public partial class WKPreferences : NSObject
	{
		public bool JavaScriptEnabled { get; set; } = true;
		public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
	}

	public partial class WKNavigation : NSObject { }

	public partial class WKNavigationAction : NSObject
	{
		public WKNavigationAction(NSUrlRequest request) { Request = request; }

		public NSUrlRequest Request { get; }
		/// <summary>The frame the load is for; null for a request for a new window.</summary>
		public WKFrameInfo TargetFrame { get; } = new WKFrameInfo();
	}

	public partial class WKFrameInfo : NSObject { }
	public partial class WKWindowFeatures : NSObject { }

	public enum WKNavigationActionPolicy : long { Cancel, Allow }

	public partial class WKNavigationDelegate : NSObject, IWKNavigationDelegate
	{
		public virtual void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler) =>
			decisionHandler(WKNavigationActionPolicy.Allow);
	}

	public partial class WKUIDelegate : NSObject, IWKUIDelegate
	{
		public virtual WKWebView CreateWebView(WKWebView webView, WKWebViewConfiguration configuration, WKNavigationAction navigationAction, WKWindowFeatures windowFeatures) => null;
	}
}
