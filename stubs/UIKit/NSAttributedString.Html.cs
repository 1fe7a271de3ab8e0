// Stand-in for Apple's UIKit (iOS): an attributed string read from HTML keeps the HTML's text, its tags dropped.
using System;
using System.Net;
using System.Text.RegularExpressions;
using Foundation;
using UIKit;

namespace Foundation
{
	public partial class NSAttributedString
	{
		public NSAttributedString(NSData data, NSAttributedStringDocumentAttributes documentAttributes, ref NSError error)
		{
			// Text is read as UTF-16 when the second byte is zero and as UTF-8 otherwise, and the
			// error is never set. UIKit can instead take the encoding from the document attributes
			// or the HTML itself.
			var text = data == null ? "" : NSString.FromData(data, data.Length > 1 && data.ToArray()[1] == 0 ? NSStringEncoding.Unicode : NSStringEncoding.UTF8);
			if (documentAttributes?.DocumentType == NSDocumentType.HTML)
			{
				text = Regex.Replace(text, @"<br\s*/?>|</p>|</div>|</li>", "\n", RegexOptions.IgnoreCase);
				text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
			}
			value = text;
		}
	}
}

namespace UIKit
{
	public partial class NSAttributedStringDocumentAttributes
	{
		public NSDocumentType DocumentType { get; set; }
	}

	public enum NSDocumentType { Unknown = -1, PlainText, RTF, RTFD, HTML }
}
