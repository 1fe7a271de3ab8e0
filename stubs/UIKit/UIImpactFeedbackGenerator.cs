// Stand-in for Apple's UIKit (iOS): haptic feedback, which a machine without a body does nothing for.
using System;
using Foundation;

namespace UIKit
{
	public partial class UIImpactFeedbackGenerator : NSObject
	{
		public UIImpactFeedbackGenerator(UIImpactFeedbackStyle style) { }

		public void Prepare() { }
		public void ImpactOccurred() { }
	}

	public enum UIImpactFeedbackStyle : long { Light, Medium, Heavy, Soft, Rigid }
}
