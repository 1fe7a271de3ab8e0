// Stand-in for Apple's CoreGraphics (iOS): colours as layers take them, and the affine transform of a view.
using System;
using UIKit;

namespace CoreGraphics
{
	public partial class CGColor
	{
		public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) { Components = new[] { red, green, blue, alpha }; }

		/// <summary>
		/// Internal in this stub, unlike the .NET for iOS CGColor, whose Components is public.
		/// </summary>
		internal nfloat[] Components { get; }

		public override bool Equals(object obj) => obj is CGColor c && c.Components.AsSpan().SequenceEqual(Components);
		public override int GetHashCode() => HashCode.Combine(Components[0], Components[1], Components[2], Components[3]);
	}

	public partial struct CGAffineTransform
	{
		public nfloat A, B, C, D, Tx, Ty;

		public CGAffineTransform(nfloat a, nfloat b, nfloat c, nfloat d, nfloat tx, nfloat ty) { A = a; B = b; C = c; D = d; Tx = tx; Ty = ty; }

		public static CGAffineTransform MakeRotation(nfloat angle) =>
			new CGAffineTransform((nfloat)Math.Cos(angle), (nfloat)Math.Sin(angle), -(nfloat)Math.Sin(angle), (nfloat)Math.Cos(angle), 0, 0);
	}
}

namespace UIKit
{
	public partial class UIColor
	{
		public CoreGraphics.CGColor CGColor => new CoreGraphics.CGColor(R, G, B, A);
	}
}
