// Stand-in for Apple's UIKit (iOS): edge insets.
using System;

namespace UIKit
{
	public partial struct UIEdgeInsets
	{
		public nfloat Top, Left, Bottom, Right;

		public UIEdgeInsets(nfloat top, nfloat left, nfloat bottom, nfloat right) { Top = top; Left = left; Bottom = bottom; Right = right; }

		public static readonly UIEdgeInsets Zero = new UIEdgeInsets(0, 0, 0, 0);
	}
}
