// Stand-in for Apple's CoreGraphics (iOS): points, sizes and rectangles in nfloat.
using System;

namespace CoreGraphics
{
	public partial struct CGPoint
	{
		public nfloat X, Y;
		public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }
		public CGPoint(double x, double y) { X = (nfloat)x; Y = (nfloat)y; }
		public static readonly CGPoint Empty = new CGPoint(0, 0);
		public override string ToString() => $"{{{X}, {Y}}}";
	}

	public partial struct CGSize
	{
		public nfloat Width, Height;
		public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize(double width, double height) { Width = (nfloat)width; Height = (nfloat)height; }
		public static readonly CGSize Empty = new CGSize(0, 0);
		public override string ToString() => $"{{{Width}, {Height}}}";
	}

	public partial struct CGRect
	{
		public CGPoint Location;
		public CGSize Size;

		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }
		public CGRect(double x, double y, double width, double height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(CGPoint location, CGSize size) { Location = location; Size = size; }

		public static readonly CGRect Empty = new CGRect(0, 0, 0, 0);

		public nfloat X { get => Location.X; set => Location.X = value; }
		public nfloat Y { get => Location.Y; set => Location.Y = value; }
		public nfloat Width { get => Size.Width; set => Size.Width = value; }
		public nfloat Height { get => Size.Height; set => Size.Height = value; }
		public nfloat Left => X;
		public nfloat Top => Y;
		public nfloat Right => X + Width;
		public nfloat Bottom => Y + Height;
		public nfloat GetMinY() => Y;
		public nfloat GetMaxY() => Y + Height;
		public nfloat GetMidX() => X + Width / 2;
		public nfloat GetMidY() => Y + Height / 2;

		public override string ToString() => $"{{{Location}, {Size}}}";
	}
}
