// Stand-in for Apple's UIKit (iOS): a switch keeps its state; a touch flips it and sends ValueChanged.
using System;
using CoreGraphics;

namespace UIKit
{
	public partial class UISwitch : UIControl
	{
		public UISwitch() { }

		public virtual bool On { get; set; }
		public virtual UIColor OnTintColor { get; set; }

		public virtual void SetState(bool newState, bool animated) { On = newState; }

		internal override string ScreenText => On ? "on" : "off";

		internal override void ScreenTouch()
		{
			if (!UserInteractionEnabled)
				return;
			On = !On;
			SendActionForControlEvents(UIControlEvent.ValueChanged);
		}
	}
}
