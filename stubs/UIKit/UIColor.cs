// Stand-in for Apple's UIKit (iOS): colours keep their RGBA components.
using System;
using Foundation;

namespace UIKit
{
	public partial class UIColor : NSObject
	{
		public nfloat R { get; }
		public nfloat G { get; }
		public nfloat B { get; }
		public nfloat A { get; }

		public UIColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) { R = red; G = green; B = blue; A = alpha; }

		public static UIColor FromRGB(int red, int green, int blue) => new UIColor(red / 255f, green / 255f, blue / 255f, 1);
		public static UIColor FromRGB(nfloat red, nfloat green, nfloat blue) => new UIColor(red, green, blue, 1);
		public static UIColor FromRGBA(int red, int green, int blue, int alpha) => new UIColor(red / 255f, green / 255f, blue / 255f, alpha / 255f);
		public static UIColor FromRGBA(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new UIColor(red, green, blue, alpha);

		public static UIColor Clear => new UIColor(0, 0, 0, 0);
		public static UIColor White => new UIColor(1, 1, 1, 1);
		public static UIColor Black => new UIColor(0, 0, 0, 1);
		public static UIColor LightGray => new UIColor(2 / 3f, 2 / 3f, 2 / 3f, 1);
		public static UIColor Gray => new UIColor(0.5f, 0.5f, 0.5f, 1);
		public static UIColor DarkGray => new UIColor(1 / 3f, 1 / 3f, 1 / 3f, 1);
		public static UIColor DarkText => new UIColor(0, 0, 0, 1);
		public static UIColor Red => new UIColor(1, 0, 0, 1);
		public static UIColor Yellow => new UIColor(1, 1, 0, 1);
		public static UIColor Blue => new UIColor(0, 0, 1, 1);

		public UIColor ColorWithAlpha(nfloat alpha) => new UIColor(R, G, B, alpha);

		public override bool Equals(object obj) => obj is UIColor c && c.R == R && c.G == G && c.B == B && c.A == A;
		public override int GetHashCode() => HashCode.Combine(R, G, B, A);
		/// <summary>
		/// Prints the four components, unlike UIKit's description, which also names the colour
		/// space.
		/// </summary>
		public override string ToString() => $"UIColor({R:0.###}, {G:0.###}, {B:0.###}, {A:0.###})";
	}
}
