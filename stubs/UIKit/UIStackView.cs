// Stand-in for Apple's UIKit (iOS): a stack view keeps its arranged subviews in order; nothing is laid out.
using System;
using CoreGraphics;

namespace UIKit
{
	public partial class UIStackView : UIView
	{
		public UIStackView() { }

		public virtual UILayoutConstraintAxis Axis { get; set; }
		public virtual UIStackViewDistribution Distribution { get; set; }
		public virtual UIStackViewAlignment Alignment { get; set; }
		public virtual nfloat Spacing { get; set; }
		public virtual bool LayoutMarginsRelativeArrangement { get; set; }
		public virtual NSDirectionalEdgeInsets DirectionalLayoutMargins { get; set; }

		/// <summary>
		/// Only adds the view as a subview; unlike UIKit, nothing records it as arranged or lays it
		/// out along Axis.
		/// </summary>
		public virtual void AddArrangedSubview(UIView view) => AddSubview(view);
	}

	public enum UILayoutConstraintAxis : long { Horizontal, Vertical }
	public enum UIStackViewDistribution : long { Fill, FillEqually, FillProportionally, EqualSpacing, EqualCentering }
	public enum UIStackViewAlignment : long { Fill, Leading, Top = Leading, FirstBaseline, Center, Trailing, Bottom = Trailing, LastBaseline }

	public partial struct NSDirectionalEdgeInsets
	{
		public nfloat Top, Leading, Bottom, Trailing;

		public NSDirectionalEdgeInsets(nfloat top, nfloat leading, nfloat bottom, nfloat trailing) { Top = top; Leading = leading; Bottom = bottom; Trailing = trailing; }
	}
}
