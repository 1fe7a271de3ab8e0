// Stand-in for Apple's UIKit (iOS): images keep their name and size; an image the project lacks comes back blank.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UIImage : NSObject
	{
		public UIImage() { }
		public UIImage(string filename) { Name = filename; }
		internal UIImage(string name, CGSize size) { Name = name; Size = size; }

		/// <summary>The name or file the image came from, or null for a drawn one.</summary>
		internal string Name { get; }
		public CGSize Size { get; }

		/// <summary>An image of the app's bundle; one it lacks is a blank image, so a screen still shows.</summary>
		public static UIImage FromBundle(string name) => new UIImage(name, CGSize.Empty);
		public static UIImage FromFile(string filename) => new UIImage(filename, CGSize.Empty);

		/// <summary>The same image; how it is tinted matters only when drawn.</summary>
		public UIImage ImageWithRenderingMode(UIImageRenderingMode renderingMode) => new UIImage(Name, Size);

		public override string ToString() => Name ?? "image";
	}
}
