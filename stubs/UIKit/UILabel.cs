// Stand-in for Apple's UIKit (iOS): a label keeps its text and looks; the screen shows its text.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UILabel : UIView
	{
		string text;
		NSAttributedString attributedText;

		// As on iOS, a label takes no touches until asked to.
		public UILabel() { UserInteractionEnabled = false; }
		public UILabel(CGRect frame) : base(frame) { UserInteractionEnabled = false; }

		public virtual string Text
		{
			get => text;
			set { text = value; attributedText = null; }
		}

		public virtual NSAttributedString AttributedText
		{
			get => attributedText ?? (text == null ? null : new NSAttributedString(text));
			set { attributedText = value; text = value?.Value; }
		}

		public virtual UIFont Font { get; set; } = UIFont.SystemFontOfSize(17);
		public virtual UIColor TextColor { get; set; } = UIColor.Black;
		public virtual UITextAlignment TextAlignment { get; set; } = UITextAlignment.Natural;
		public virtual nint Lines { get; set; } = 1;
		public virtual UILineBreakMode LineBreakMode { get; set; } = UILineBreakMode.TailTruncation;
		public virtual nfloat PreferredMaxLayoutWidth { get; set; }

		/// <summary>A rough measure: an average glyph is 0.55 of the font size wide; lines wrap at the width given.</summary>
		public override CGSize SizeThatFits(CGSize size) => TextSize(text, Font, size.Width, Lines);

		internal static CGSize TextSize(string text, UIFont font, nfloat width, nint lines)
		{
			font ??= UIFont.SystemFontOfSize(17);
			var full = (nfloat)((text ?? "").Length * font.PointSize * 0.55);
			var count = width > 0 && full > width ? (nfloat)Math.Ceiling((double)(full / width)) : 1;
			if (lines > 0 && count > lines)
				count = lines;
			return new CGSize(count > 1 ? width : full, count * font.LineHeight);
		}

		internal override string ScreenText => text;
	}
}
