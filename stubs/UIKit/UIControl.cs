// Stand-in for Apple's UIKit (iOS): a control keeps its handlers per event and calls them when the event is sent.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UIControl : UIView
	{
		readonly List<(EventHandler handler, UIControlEvent events)> targets = new List<(EventHandler, UIControlEvent)>();

		public UIControl() { }

		public virtual bool Selected { get; set; }
		public virtual UIControlContentHorizontalAlignment HorizontalAlignment { get; set; }

		void AddTarget(EventHandler notification, UIControlEvent events) { if (notification != null) targets.Add((notification, events)); }

		void RemoveTarget(EventHandler notification, UIControlEvent events)
		{
			var i = targets.FindIndex(t => t.handler == notification && t.events == events);
			if (i >= 0)
				targets.RemoveAt(i);
		}

		/// <summary>Calls every handler added for any of the events, in the order added.</summary>
		internal void SendActionForControlEvents(UIControlEvent events)
		{
			foreach (var (handler, on) in targets.ToArray())
				if ((on & events) != 0)
					handler(this, EventArgs.Empty);
		}

		public event EventHandler TouchUpInside { add => AddTarget(value, UIControlEvent.TouchUpInside); remove => RemoveTarget(value, UIControlEvent.TouchUpInside); }
		public event EventHandler TouchDragExit { add => AddTarget(value, UIControlEvent.TouchDragExit); remove => RemoveTarget(value, UIControlEvent.TouchDragExit); }
		public event EventHandler ValueChanged { add => AddTarget(value, UIControlEvent.ValueChanged); remove => RemoveTarget(value, UIControlEvent.ValueChanged); }
		public event EventHandler EditingChanged { add => AddTarget(value, UIControlEvent.EditingChanged); remove => RemoveTarget(value, UIControlEvent.EditingChanged); }
		public event EventHandler EditingDidEnd { add => AddTarget(value, UIControlEvent.EditingDidEnd); remove => RemoveTarget(value, UIControlEvent.EditingDidEnd); }

		internal override bool ScreenTouchable => UserInteractionEnabled;

		/// <summary>A finger's touch: down, then up inside.</summary>
		internal override void ScreenTouch()
		{
			if (!UserInteractionEnabled)
				return;
			// Only UserInteractionEnabled is checked and no Highlighted state is set between down
			// and up, where UIKit also skips a disabled control and highlights it while it is
			// held.
			SendActionForControlEvents(UIControlEvent.TouchDown);
			SendActionForControlEvents(UIControlEvent.TouchUpInside | UIControlEvent.PrimaryActionTriggered);
		}
	}
}
