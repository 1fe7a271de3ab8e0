// Stand-in for Apple's UIKit (iOS): fonts keep their name, size and weight.
using System;
using Foundation;

namespace UIKit
{
	public partial class UIFont : NSObject
	{
		UIFont(string name, nfloat size, UIFontWeight weight) { Name = name; PointSize = size; Weight = weight; }

		internal string Name { get; }
		internal nfloat PointSize { get; }
		internal UIFontWeight Weight { get; }
		internal nfloat LineHeight => PointSize * 1.2f;

		public static UIFont SystemFontOfSize(nfloat size) => new UIFont(".SFUI", size, UIFontWeight.Regular);
		public static UIFont SystemFontOfSize(nfloat size, UIFontWeight fontWeight) => new UIFont(".SFUI", size, fontWeight);
		public static UIFont BoldSystemFontOfSize(nfloat size) => new UIFont(".SFUI", size, UIFontWeight.Bold);
		/// <summary>Any named font is there: nothing is drawn.</summary>
		public static UIFont FromName(string name, nfloat size) => new UIFont(name, size, UIFontWeight.Regular);
	}

	public enum UIFontWeight { UltraLight, Thin, Light, Regular, Medium, Semibold, Bold, Heavy, Black }
}
