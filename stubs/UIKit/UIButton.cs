// Stand-in for Apple's UIKit (iOS): a button keeps its titles, colours and images per state; a touch sends its events.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UIButton : UIControl
	{
		readonly Dictionary<UIControlState, string> titles = new Dictionary<UIControlState, string>();
		readonly Dictionary<UIControlState, NSAttributedString> attributedTitles = new Dictionary<UIControlState, NSAttributedString>();
		readonly Dictionary<UIControlState, UIColor> titleColors = new Dictionary<UIControlState, UIColor>();
		readonly Dictionary<UIControlState, UIImage> images = new Dictionary<UIControlState, UIImage>();
		readonly Dictionary<UIControlState, UIImage> backgroundImages = new Dictionary<UIControlState, UIImage>();
		UILabel titleLabel;

		public UIButton() { }
		/// <summary>
		/// The type is ignored in this stub, unlike UIKit, where it gives the button its system
		/// look.
		/// </summary>
		public UIButton(UIButtonType type) { }

		public UILabel TitleLabel => titleLabel ??= new UILabel { Text = CurrentTitle };
		public virtual UIFont Font { get => TitleLabel.Font; set => TitleLabel.Font = value; }
		public virtual UIEdgeInsets TitleEdgeInsets { get; set; }
		public virtual UIEdgeInsets ImageEdgeInsets { get; set; }

		static T ForState<T>(Dictionary<UIControlState, T> map, UIControlState state) =>
			map.TryGetValue(state, out var v) || map.TryGetValue(UIControlState.Normal, out v) ? v : default;

		public virtual void SetTitle(string title, UIControlState forState)
		{
			titles[forState] = title;
			attributedTitles.Remove(forState);
			if (titleLabel != null) titleLabel.Text = CurrentTitle;
		}

		public virtual string Title(UIControlState state) => ForState(titles, state);
		public virtual void SetAttributedTitle(NSAttributedString title, UIControlState state)
		{
			attributedTitles[state] = title;
			if (titleLabel != null) titleLabel.Text = CurrentTitle;
		}
		public virtual void SetTitleColor(UIColor color, UIControlState forState) { titleColors[forState] = color; }
		public virtual void SetImage(UIImage image, UIControlState forState) { images[forState] = image; }
		public virtual void SetBackgroundImage(UIImage image, UIControlState forState) { backgroundImages[forState] = image; }

		/// <summary>
		/// Only Selected and Normal are told apart here, while UIKit also picks the Highlighted and
		/// Disabled titles for a pressed or disabled button.
		/// </summary>
		UIControlState ShownState => Selected ? UIControlState.Selected : UIControlState.Normal;
		internal string CurrentTitle => ForState(attributedTitles, ShownState)?.Value ?? ForState(titles, ShownState);

		public override bool Selected
		{
			get => base.Selected;
			set { base.Selected = value; if (titleLabel != null) titleLabel.Text = CurrentTitle; }
		}

		public override CGSize SizeThatFits(CGSize size) => UILabel.TextSize(CurrentTitle, titleLabel?.Font, 0, 1);

		internal override string ScreenText => CurrentTitle;
	}
}
