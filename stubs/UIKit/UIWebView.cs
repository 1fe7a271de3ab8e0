// Stand-in for Apple's UIKit (iOS): the old web view keeps the data it is given; nothing is drawn.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UIWebView : UIView
	{
		public UIWebView() { }

		public UIScrollView ScrollView { get; } = new UIScrollView();
		public bool ScalesPageToFit { get; set; }
		public NSUrl Url { get; private set; }

		public void LoadData(NSData data, string mimeType, string textEncodingName, NSUrl baseUrl) { Url = baseUrl; }

		internal override string ScreenText => Url?.AbsoluteString;
	}
}
