// Stand-in for Apple's CoreAnimation (iOS): a view's layer keeps its corners, border and shadow; nothing is drawn.
using System;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	public partial class CALayer : NSObject
	{
		/// <summary>
		/// These properties are only stored here and nothing is drawn, whereas Core Animation
		/// renders them.
		/// </summary>
		public virtual nfloat CornerRadius { get; set; }
		public virtual bool MasksToBounds { get; set; }
		public virtual CACornerMask MaskedCorners { get; set; } = CACornerMask.MinXMinYCorner | CACornerMask.MaxXMinYCorner | CACornerMask.MinXMaxYCorner | CACornerMask.MaxXMaxYCorner;
		public virtual CGColor BorderColor { get; set; }
		public virtual nfloat BorderWidth { get; set; }
		public virtual CGColor ShadowColor { get; set; }
		public virtual CGSize ShadowOffset { get; set; } = new CGSize(0, -3);
		public virtual float ShadowOpacity { get; set; }
		public virtual nfloat ShadowRadius { get; set; } = 3;
		public virtual bool ShouldRasterize { get; set; }
	}

	[Flags]
	public enum CACornerMask : ulong
	{
		MinXMinYCorner = 1, MaxXMinYCorner = 2, MinXMaxYCorner = 4, MaxXMaxYCorner = 8
	}
}
