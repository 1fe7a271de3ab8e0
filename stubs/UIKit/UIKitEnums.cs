// Stand-in for Apple's UIKit (iOS): the enumerations the views and controls take.
using System;

namespace UIKit
{
	public enum UITextAlignment : long { Left, Center, Right, Justified, Natural }

	[Flags]
	public enum UIControlState : ulong { Normal = 0, Highlighted = 1, Disabled = 2, Selected = 4, Focused = 8, Application = 0xFF0000, Reserved = 0xFF000000 }

	[Flags]
	public enum UIControlEvent : ulong
	{
		TouchDown = 1 << 0, TouchDownRepeat = 1 << 1, TouchDragInside = 1 << 2, TouchDragOutside = 1 << 3, TouchDragEnter = 1 << 4,
		TouchDragExit = 1 << 5, TouchUpInside = 1 << 6, TouchUpOutside = 1 << 7, TouchCancel = 1 << 8, ValueChanged = 1 << 12,
		PrimaryActionTriggered = 1 << 13, EditingDidBegin = 1 << 16, EditingChanged = 1 << 17, EditingDidEnd = 1 << 18,
		EditingDidEndOnExit = 1 << 19, AllTouchEvents = 0x00000FFF, AllEditingEvents = 0x000F0000, AllEvents = 0xFFFFFFFF
	}

	public enum UIControlContentHorizontalAlignment : long { Center, Left, Right, Fill, Leading, Trailing }

	public enum UIViewContentMode : long
	{
		ScaleToFill, ScaleAspectFit, ScaleAspectFill, Redraw, Center, Top, Bottom, Left, Right, TopLeft, TopRight, BottomLeft, BottomRight
	}

	[Flags]
	public enum UIViewAutoresizing : ulong
	{
		None = 0, FlexibleLeftMargin = 1, FlexibleWidth = 2, FlexibleRightMargin = 4, FlexibleTopMargin = 8, FlexibleHeight = 16,
		FlexibleBottomMargin = 32, FlexibleMargins = 45, FlexibleDimensions = 18, All = 63
	}

	[Flags]
	public enum UIViewAnimationOptions : ulong
	{
		LayoutSubviews = 1, AllowUserInteraction = 2, BeginFromCurrentState = 4, Repeat = 8, Autoreverse = 16,
		CurveEaseInOut = 0, CurveEaseIn = 1 << 16, CurveEaseOut = 2 << 16, CurveLinear = 3 << 16,
		TransitionNone = 0, TransitionFlipFromLeft = 1 << 20, TransitionFlipFromRight = 2 << 20, TransitionCurlUp = 3 << 20,
		TransitionCurlDown = 4 << 20, TransitionCrossDissolve = 5 << 20, TransitionFlipFromTop = 6 << 20, TransitionFlipFromBottom = 7 << 20
	}

	public enum UISemanticContentAttribute : long { Unspecified, Playback, Spatial, ForceLeftToRight, ForceRightToLeft }

	public enum UILineBreakMode : long { WordWrap, CharacterWrap, Clip, HeadTruncation, TailTruncation, MiddleTruncation }

	public enum UIImageRenderingMode : long { Automatic, AlwaysOriginal, AlwaysTemplate }

	public enum UIButtonType : long { Custom, RoundedRect, DetailDisclosure, InfoLight, InfoDark, ContactAdd, Plain, Close, System = RoundedRect }

	[Flags]
	public enum UIRectEdge : ulong { None = 0, Top = 1, Left = 2, Bottom = 4, Right = 8, All = 15 }

	[Flags]
	public enum UIRectCorner : ulong { TopLeft = 1, TopRight = 2, BottomLeft = 4, BottomRight = 8, AllCorners = 15 }
}
