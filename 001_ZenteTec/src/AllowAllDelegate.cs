/*
 * Lets every navigation in the web view go ahead, whatever it is asked to load.
 */
using System;
using WebKit;

namespace ZenteTec
{
	public class AllowAllDelegate : WKNavigationDelegate
	{
		public override void DecidePolicy(WKWebView webview, WKNavigationAction action, Action<WKNavigationActionPolicy> actionCallback)
		{
			actionCallback(WKNavigationActionPolicy.Allow);
		}
	}
}
