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
		public UIControl(CGRect frame) : base(frame) { }
		public UIControl(IntPtr handle) : base(handle) { }

		public virtual bool Enabled { get; set; } = true;
		public virtual bool Selected { get; set; }
		public virtual bool Highlighted { get; set; }
		public virtual UIControlContentHorizontalAlignment HorizontalAlignment { get; set; }
		public virtual UIControlContentVerticalAlignment VerticalAlignment { get; set; }

		public virtual UIControlState State =>
			(Enabled ? 0 : UIControlState.Disabled) | (Selected ? UIControlState.Selected : 0) | (Highlighted ? UIControlState.Highlighted : 0);

		public void AddTarget(EventHandler notification, UIControlEvent events) { if (notification != null) targets.Add((notification, events)); }

		public void RemoveTarget(EventHandler notification, UIControlEvent events)
		{
			var i = targets.FindIndex(t => t.handler == notification && t.events == events);
			if (i >= 0)
				targets.RemoveAt(i);
		}

		/// <summary>Calls every handler added for any of the events, in the order added.</summary>
		public virtual void SendActionForControlEvents(UIControlEvent events)
		{
			foreach (var (handler, on) in targets.ToArray())
				if ((on & events) != 0)
					handler(this, EventArgs.Empty);
		}

		public event EventHandler TouchDown { add => AddTarget(value, UIControlEvent.TouchDown); remove => RemoveTarget(value, UIControlEvent.TouchDown); }
		public event EventHandler TouchUpInside { add => AddTarget(value, UIControlEvent.TouchUpInside); remove => RemoveTarget(value, UIControlEvent.TouchUpInside); }
		public event EventHandler TouchDragExit { add => AddTarget(value, UIControlEvent.TouchDragExit); remove => RemoveTarget(value, UIControlEvent.TouchDragExit); }
		public event EventHandler TouchUpOutside { add => AddTarget(value, UIControlEvent.TouchUpOutside); remove => RemoveTarget(value, UIControlEvent.TouchUpOutside); }
		public event EventHandler ValueChanged { add => AddTarget(value, UIControlEvent.ValueChanged); remove => RemoveTarget(value, UIControlEvent.ValueChanged); }
		public event EventHandler EditingDidBegin { add => AddTarget(value, UIControlEvent.EditingDidBegin); remove => RemoveTarget(value, UIControlEvent.EditingDidBegin); }
		public event EventHandler EditingChanged { add => AddTarget(value, UIControlEvent.EditingChanged); remove => RemoveTarget(value, UIControlEvent.EditingChanged); }
		public event EventHandler EditingDidEnd { add => AddTarget(value, UIControlEvent.EditingDidEnd); remove => RemoveTarget(value, UIControlEvent.EditingDidEnd); }

		internal override bool ScreenTouchable => Enabled && UserInteractionEnabled || base.ScreenTouchable;

		/// <summary>A finger's touch: down, then up inside.</summary>
		internal override void ScreenTouch()
		{
			if (!Enabled || !UserInteractionEnabled)
			{
				base.ScreenTouch();
				return;
			}
			SendActionForControlEvents(UIControlEvent.TouchDown);
			SendActionForControlEvents(UIControlEvent.TouchUpInside | UIControlEvent.PrimaryActionTriggered);
		}
	}
}
