// Stand-in for Apple's UIKit (iOS): a text field keeps its text and settings; typing on the screen fires its editing events.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public delegate bool UITextFieldCondition(UITextField textField);

	public partial class UITextField : UIControl
	{
		string text = "";
		bool editing;

		public UITextField() { }

		public virtual string Text { get => text; set => text = value ?? ""; }
		public virtual string Placeholder { get; set; }
		public virtual NSAttributedString AttributedPlaceholder { get => Placeholder == null ? null : new NSAttributedString(Placeholder); set => Placeholder = value?.Value; }
		public virtual UIFont Font { get; set; }
		public virtual UIColor TextColor { get; set; }
		public virtual UITextAlignment TextAlignment { get; set; }
		public virtual bool SecureTextEntry { get; set; }
		public virtual UIKeyboardType KeyboardType { get; set; }
		public virtual UIReturnKeyType ReturnKeyType { get; set; }
		public virtual UITextAutocorrectionType AutocorrectionType { get; set; }
		public virtual UITextAutocapitalizationType AutocapitalizationType { get; set; }
		public virtual NSString TextContentType { get; set; }
		public virtual UIView LeftView { get; set; }
		public virtual UITextFieldViewMode LeftViewMode { get; set; }

		/// <summary>Asked when Return is pressed.</summary>
		public UITextFieldCondition ShouldReturn { get; set; }

		/// <summary>
		/// Internal here and never refuses; UIKit's BecomeFirstResponder is public on UIResponder
		/// and can return false.
		/// </summary>
		internal bool BecomeFirstResponder()
		{
			if (!editing)
			{
				editing = true;
				SendActionForControlEvents(UIControlEvent.EditingDidBegin);
			}
			return true;
		}

		public virtual bool ResignFirstResponder()
		{
			if (editing)
			{
				editing = false;
				SendActionForControlEvents(UIControlEvent.EditingDidEnd);
				Ended?.Invoke(this, EventArgs.Empty);
			}
			return true;
		}

		public event EventHandler Ended;

		internal override string ScreenText => SecureTextEntry && text.Length > 0 ? new string('•', text.Length) : text.Length > 0 ? text : Placeholder;

		/// <summary>Typing: the field starts editing, takes the text (EditingChanged), then Return is pressed and editing ends.</summary>
		internal override void ScreenType(string value)
		{
			BecomeFirstResponder();
			Text = value;
			SendActionForControlEvents(UIControlEvent.EditingChanged);
			if (ShouldReturn == null || ShouldReturn(this))
				ResignFirstResponder();
		}

		/// <summary>
		/// Begins editing without checking UserInteractionEnabled, unlike UIKit, where a field that
		/// takes no interaction ignores the touch.
		/// </summary>
		internal override void ScreenTouch() => BecomeFirstResponder();
	}

	public enum UIKeyboardType : long { Default, ASCIICapable, NumbersAndPunctuation, Url, NumberPad, PhonePad, NamePhonePad, EmailAddress, DecimalPad }
	public enum UIReturnKeyType : long { Default, Go, Google, Join, Next, Route, Search, Send, Yahoo, Done, EmergencyCall, Continue }
	public enum UITextAutocorrectionType : long { Default, No, Yes }
	public enum UITextAutocapitalizationType : long { None, Words, Sentences, AllCharacters }
	public enum UITextFieldViewMode : long { Never, WhileEditing, UnlessEditing, Always }

	public static partial class UITextContentType
	{
		public static readonly NSString Username = new NSString("username");
		public static readonly NSString Password = new NSString("password");
		public static readonly NSString NewPassword = new NSString("new-password");
		public static readonly NSString EmailAddress = new NSString("email");
	}
}
