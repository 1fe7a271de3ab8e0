/*
 * Drives a modal sign-in screen with three stacked panels: log in, reset password, and create an
 * account. Panels are switched only by toggling Hidden on the two overlay views, while the Back
 * and cancel buttons swap places. Button handlers read field text on the main thread and then run
 * the blocking network calls (login, reset_password, registerNewUser) through Task.Run. Each call
 * sends its results back to the main thread to hide the shared progress HUD, show alerts or
 * dismiss the screen. A successful login or registration stores the user in DataManager and the
 * credentials in the keychain.
 */
using Foundation;
using System;
using System.Net;
using System.IO;
using System.Threading.Tasks;
using UIKit;
using CoreGraphics;
using Rect = CoreGraphics.CGRect;
using Newtonsoft.Json;
using JallaTra.Core.Data;
using System.Text.RegularExpressions;
using RestSharp;
using JallaTra.Core.Models;
using System.Text.Json;
using JallaTra.Core.Networking;
using OneSignalSDK.DotNet.Core;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using static Newtonsoft.Json.DefaultValueHandling;

namespace VelriDor
{
    /// <summary>
    /// Builds every subview in code with fixed frames in ViewDidLoad, then moves the panels below
    /// the safe area in ViewDidLayoutSubviews on iOS 11 and later.
    /// </summary>
    public class LoginViewController : RGViewController
    {
        /// <summary>
        /// Set by the login button on the main thread and read by login on the main thread to hide
        /// it, so it holds the most recently shown HUD.
        /// </summary>
        MTMBProgressHUD hud;
        UITextField username = new UITextField();
        UITextField password = new UITextField();
		UIImageView state_down = new UIImageView();

        /// <summary>
        /// Newtonsoft settings that write property names in camelCase; used for every JSON body
        /// sent here and for reading ErrorObject replies.
        /// </summary>
        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };
        UITextField newEmail = new UITextField();
        UITextField newPassword = new UITextField();
		UITextField newRepeatPassword = new UITextField();

        UITextField fullName = new UITextField();
        UIButton termsButton = new UIButton();
        UIButton forgotPassword = new UIButton();
        UIButton createAccount = new UIButton();
        UIButton newCreateButton = new UIButton();
        UIView newAccountView = new UIView();
        UIView forgotPasswordView = new UIView();
        UIImageView newHeader_logo = new UIImageView();
        UIView loginView = new UIView();
        UIImageView logo = new UIImageView();
        UIImageView header_logo = new UIImageView();
        UIImageView newLogo = new UIImageView();
        UIButton cancelButton = new UIButton();
        UIButton closeButton = new UIButton();
        UIButton actNoteLabel = new UIButton();
        UIButton stateButton = new UIButton();
        UILabel newActLoginLabel = new UILabel();
        UIButton newActLoginButton = new UIButton();
        UILabel noteLabel = new UILabel();
        UILabel termsLabel = new UILabel();

		UILabel saoNewsletter = new UILabel();
		UILabel partnerOffers = new UILabel();
		UILabel loginLabel = new UILabel();

		UISwitch saoNewsletterSwitch = new UISwitch();
        UISwitch partnerOffersSwitch = new UISwitch();

        public LoginViewController () : base ()
        {
        }

        /// <summary>
        /// Stays true while ViewDidLoad runs both setup methods, which makes the two overlay panels
        /// start hidden; it is cleared right after.
        /// </summary>
        private bool firstTime = true;

        protected readonly ISettingsManager SettingsManager = new SettingsManager();

        public override async void ViewDidLoad ()
        {
            base.ViewDidLoad();

			View.TintColor = Constants.Color.SAOLightAccent;
            View.BackgroundColor = Constants.Color.BlueBackground;
			
			// Each load signs the user out in memory and drops stored credentials; login and
			// registerNewUser store them again only on success.
			DataManager.Manager.thisUser = null;

			AppHelper.RemoveFromKeychain("Username");
			AppHelper.RemoveFromKeychain("Password");

			// Starting frame only; on iOS 11 and later ViewDidLayoutSubviews replaces it with a
			// frame that starts below the top safe-area inset.
			loginView.Frame = View.Frame;
			header_logo.Frame = new Rect(View.Frame.Size.Width / 2 - (nfloat)71.0, 20, 142, 40);
			header_logo.Image = UIImage.FromBundle("header_logo_2");

			loginLabel.Text = "Log In To Your Account";
			loginLabel.Frame = new Rect(30, 160, View.Frame.Size.Width - 60, 25);
			loginLabel.TextColor = UIColor.White;
			loginLabel.Font = UIFont.BoldSystemFontOfSize(20);
			loginLabel.TextAlignment = UITextAlignment.Center;
			loginLabel.Lines = 0;
			
			noteLabel.Text = "You can sign in with FantasyDesk or SAO account";
			noteLabel.Frame = new Rect(30, 185, View.Frame.Size.Width - 60, 30);
			noteLabel.TextColor = UIColor.White;
			noteLabel.Font = UIFont.SystemFontOfSize(12);
			noteLabel.TextAlignment = UITextAlignment.Center;
			noteLabel.Lines = 0;

			logo.AutoresizingMask = UIViewAutoresizing.None;
			logo.ClipsToBounds = true;
			logo.ContentMode = UIViewContentMode.ScaleAspectFit;

			// FromRGBA with integers takes 0–255 channels, so an alpha of 100 gives placeholders
			// and the cursor about 39% opacity white.
			var placeholderAttributes = new UIStringAttributes()
			{
				ForegroundColor = UIColor.FromRGBA(255, 255, 255, 100),
				BackgroundColor = UIColor.Clear,
				Font = UIFont.SystemFontOfSize (14, UIFontWeight.Regular)
			}; 
			username.Frame = new Rect (30, 230, View.Frame.Size.Width - 60, 40);
			var placeholderUsername = new NSMutableAttributedString ("Email");
			// The range covers the whole string, so every character of the placeholder gets the
			// attributes.
			placeholderUsername.SetAttributes (placeholderAttributes.Dictionary, new NSRange(0, placeholderUsername.Length));
			username.AttributedPlaceholder = placeholderUsername;
			// A 10-point empty left view, always shown, pads the text away from the rounded edge;
			// the same pattern is used for every styled field.
			UIView usernameLeftView = new UIView (new CoreGraphics.CGRect (0, 0, 10, 40));
			username.LeftView = usernameLeftView;
			username.LeftViewMode = UITextFieldViewMode.Always;
			username.TintColor = UIColor.FromRGBA (255, 255, 255, 100);
			username.TextColor = UIColor.White;
			username.SetBackgroundColor(Constants.Color.TextFieldBackground);
			username.Layer.CornerRadius = 3;
			username.AutocorrectionType = UITextAutocorrectionType.No;
			username.AutocapitalizationType = UITextAutocapitalizationType.None;
			username.TextContentType = UITextContentType.Username;
			username.KeyboardType = UIKeyboardType.EmailAddress;
			// Return only dismisses the keyboard; it does not submit the form.
			username.ShouldReturn += (textField2) => {
				textField2.ResignFirstResponder();
				return true;
			};
			// Prefills the field only when the keychain returns a non-null value; these reads come
			// after the removals above in the same method.
			string fromKeychain = AppHelper.GetFromKeychain ("Username");
			if (fromKeychain != null)
				username.Text = fromKeychain;

			password.Frame = new Rect (30, 280, View.Frame.Size.Width - 60, 40);

			var placeholderPassword = new NSMutableAttributedString("Password");
			placeholderPassword.SetAttributes(placeholderAttributes.Dictionary, new NSRange(0, placeholderPassword.Length));
			password.AttributedPlaceholder = placeholderPassword;
			UIView passwordLeftView = new UIView(new CoreGraphics.CGRect(0, 0, 10, 40));
			password.LeftView = passwordLeftView;
			password.LeftViewMode = UITextFieldViewMode.Always;
            password.TintColor = UIColor.FromRGBA (255, 255, 255, 100);
            password.TextColor = UIColor.White;
			password.SetBackgroundColor(Constants.Color.TextFieldBackground);
			password.Layer.CornerRadius = 3;
			password.AutocorrectionType = UITextAutocorrectionType.No;
			password.AutocapitalizationType = UITextAutocapitalizationType.None;
            password.SecureTextEntry = true;

			password.TextContentType = UITextContentType.Password;
			password.ShouldReturn += (textField2) => {
				textField2.ResignFirstResponder();
                return true;
			};
			string pass_store = AppHelper.GetFromKeychain("Password");
			if (pass_store != null)
				password.Text = pass_store;

			UIButton loginButton = new UIButton();
			loginButton.Frame = new Rect(30, 330, View.Frame.Size.Width - 60, 40);
			loginButton.SetTitle("Login", UIControlState.Normal);
			loginButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			loginButton.BackgroundColor = Constants.Color.SAOLightAccent;
			loginButton.Layer.CornerRadius = 3;
			loginButton.Layer.MasksToBounds = true;

			forgotPassword.Frame = new Rect(30, 400, View.Frame.Size.Width - 60, 40);
			forgotPassword.SetTitle("Forgot password?", UIControlState.Normal);
			forgotPassword.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			forgotPassword.TitleLabel.Font = UIFont.SystemFontOfSize(14);
			forgotPassword.TouchUpInside += (sender, e) =>
			{
				showForgotPassword();
			};

			createAccount.Frame = new Rect(30, 440, View.Frame.Size.Width - 60, 40);
			createAccount.SetTitle("Don't have an account?", UIControlState.Normal);
			createAccount.TitleLabel.Font = UIFont.SystemFontOfSize(14);
			createAccount.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);

			// The two main-thread blocks run in the order they were queued, so the HUD is on
			// screen before the field text is read and the request starts.
			loginButton.TouchUpInside += (sender, e) =>
			{
				this.BeginInvokeOnMainThread(() => {
					hud = ShowHUD(View, "Please Wait", "Logging In");
				});
				this.BeginInvokeOnMainThread(() => {
					string username_string = username.Text;
					string password_string = password.Text;
					// login blocks on HttpWebRequest, so it runs on a worker thread and sends
					// every UI change back with BeginInvokeOnMainThread.
					Task.Run(() => {
						login(username_string, password_string);
					});
				});
			};
			createAccount.TouchUpInside += (sender, e) =>
			{
				showCreateNewAccount();
			};

			// Replaces the instance created by the field initializer; ViewDidLayoutSubviews later
			// moves this button to the top safe-area inset.
			closeButton = new UIButton();
			closeButton.Frame = new Rect(10, 70, 40, 40);
			closeButton.SetTitle("Back", UIControlState.Normal);
			closeButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			closeButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			closeButton.TouchUpInside += (sender, e) =>
			{
				// Closes the whole login screen without signing in.
				DismissModalViewController(true);
			};

			// Added first, so the panels added by the two setup calls sit above it and cover it
			// whenever they are visible.
			loginView.AddSubviews(logo, loginLabel, username, password, loginButton, createAccount, noteLabel, forgotPassword);
			View.AddSubview(loginView);
			// Both setup methods must run while firstTime is still true, or their panels would
			// appear above the login form at load.
			setupForgotPassword();
			setupCreateAccount();
			firstTime = false;

			// Added after all panels, so these buttons and the header logo stay on top whichever
			// panel is showing.
			View.AddSubview(closeButton);
            View.AddSubview(cancelButton);
			View.AddSubview(header_logo);
		}

		/// <summary>
		/// Shows an animated HUD and removes it from its superview once it hides, so calling Hide
		/// is all the cleanup a caller needs.
		/// </summary>
		static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
		{
			MTMBProgressHUD hud = MTMBProgressHUD.ShowHUD(view, true);
			hud.LabelText = title;
			hud.DetailsLabelText = message;
			hud.DidHide += (sender, e) => {
				hud.RemoveFromSuperview();
			};
			return hud;
		}

		/// <summary>
		/// Builds the reset-password panel, a full-size overlay with its own email field and send
		/// button, and adds it to View.
		/// </summary>
		private void setupForgotPassword()
		{
			forgotPasswordView.Frame = View.Frame;
			
			// This local label takes over the field's name only inside this method; the login
			// panel keeps its own noteLabel.
			UILabel noteLabel = new UILabel();
			noteLabel.Text = "Reset Password";
			noteLabel.Frame = new Rect (30, 160, View.Frame.Size.Width - 60, 25);
			noteLabel.TextColor = UIColor.White;
			noteLabel.Font = UIFont.BoldSystemFontOfSize(20);
			noteLabel.TextAlignment = UITextAlignment.Center;
			
			UILabel noteMessage = new UILabel();
			noteMessage.Text = "We'll email you a link to reset your password";
			noteMessage.Frame = new Rect (30, 185, View.Frame.Size.Width - 60, 30);
			noteMessage.TextColor = UIColor.White;
			noteMessage.Font = UIFont.SystemFontOfSize(12);
			noteMessage.TextAlignment = UITextAlignment.Center;
			noteMessage.Lines = 0;

			UITextField reset_email = new UITextField();
			reset_email.Frame = new Rect (30, 230, View.Frame.Size.Width - 60, 40);
			var placeholderAttributes = new UIStringAttributes()
			{
				ForegroundColor = UIColor.FromRGBA(255, 255, 255, 100),
				BackgroundColor = UIColor.Clear,
				Font = UIFont.SystemFontOfSize (14, UIFontWeight.Regular)
			}; 
			var placeholderUsername = new NSMutableAttributedString ("Email");
			placeholderUsername.SetAttributes (placeholderAttributes.Dictionary, new NSRange (0, placeholderUsername.Length));
			reset_email.AttributedPlaceholder = placeholderUsername;
			UIView resetLeftView = new UIView (new CoreGraphics.CGRect (0, 0, 10, 40));
			reset_email.LeftView = resetLeftView;
			reset_email.LeftViewMode = UITextFieldViewMode.Always;
			reset_email.TintColor = UIColor.FromRGBA (255, 255, 255, 100);
			reset_email.TextColor = UIColor.White;
			reset_email.SetBackgroundColor(Constants.Color.TextFieldBackground);
			reset_email.Layer.CornerRadius = 3;
			reset_email.AutocorrectionType = UITextAutocorrectionType.No;
			reset_email.AutocapitalizationType = UITextAutocapitalizationType.None;
			reset_email.ShouldReturn += (textField2) => {
				textField2.ResignFirstResponder();
				return true;
			};

			UIButton pwdButton = new UIButton();
			pwdButton.Frame = new Rect (30, 280, View.Frame.Size.Width - 60, 40);
			pwdButton.SetTitle ("Send Email", UIControlState.Normal);
			pwdButton.SetTitleColor (UIColor.White, UIControlState.Normal);
			pwdButton.BackgroundColor = Constants.Color.SAOLightAccent;
			pwdButton.Layer.CornerRadius = 3;
			pwdButton.Layer.MasksToBounds = true;
			pwdButton.TouchUpInside += (sender, e) =>
			{
                this.BeginInvokeOnMainThread(() => {
				});
				// Reads the email on the main thread, then hands it to reset_password on a worker
				// thread because RestSharp's Execute blocks.
				this.BeginInvokeOnMainThread(() => {
					string reset = reset_email.Text;						
					Task.Run(() => {
						reset_password(reset);
					});
				});
			};

			forgotPasswordView.BackgroundColor = Constants.Color.BlueBackground;
			forgotPasswordView.AddSubviews(noteLabel, noteMessage, reset_email, pwdButton);
			View.AddSubview(forgotPasswordView);
			if (firstTime)
				forgotPasswordView.Hidden = true;
		}

		/// <summary>
		/// Checks the email format first; an invalid address shows an alert and sends no request.
		/// </summary>
		private void reset_password(string myEmail) {
			if (!IsValidEmail(myEmail))
			{
				this.BeginInvokeOnMainThread(() => {
					UIAlertController alert = UIAlertController.Create("Error", "Invalid email format. Please check it and try again.", UIAlertControllerStyle.Alert);
                    alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) => {
                    }));
					PresentViewController(alert, true, null);
				});
				return;
			}

			try {
				// The request body is a single form-encoded field named email, for example
				// email=a%40b.com after encoding.
				var client = new RestClient("https://www.velridor.example/forgot-password", null, null, null);
				var request = new RestRequest();
				request.Method = Method.Post;
				request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
				request.AddParameter("email", myEmail);
				// Execute does not throw for HTTP error statuses, so the status decides whether the
				// "Email Sent" alert or an error alert is shown; the body is only written to the console.
				RestResponse response = client.Execute(request);
				Console.WriteLine(response.Content);
				var sent = response.IsSuccessful;

				this.BeginInvokeOnMainThread (() => {
					// One alert serves both outcomes; sent picks the title and message.
					UIAlertController alert = UIAlertController.Create(sent ? "Email Sent" : "Error", sent ? "Please check your email for a password reset link" : "Unable to send the email. Please try again later.", UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) =>
					{
					}));
					PresentViewController(alert, true, null);
				});
			}catch (Exception e) {
				this.BeginInvokeOnMainThread (() => {
					// Exception.ToString includes the type, the message and the stack trace, so
					// the alert shows all three.
					UIAlertController alert = UIAlertController.Create("Error", e.ToString(), UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) =>
					{
					}));
					PresentViewController(alert, true, null);
				});
			}
		}
        
        /// <summary>
        /// Builds the create-account panel as another full-size overlay; like the reset panel it is
        /// added to View above the login form.
        /// </summary>
        private void setupCreateAccount()
        {
            newAccountView.Frame = View.Frame;
			actNoteLabel.SetTitle("Join VelriDor", UIControlState.Normal);
			actNoteLabel.Frame = new Rect (30, 140, View.Frame.Size.Width - 60, 25);
			actNoteLabel.SetTitleColor(UIColor.White, UIControlState.Normal);
			actNoteLabel.TitleLabel.Font = UIFont.BoldSystemFontOfSize (20);
			actNoteLabel.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
			actNoteLabel.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;

			var placeholderAttributes = new UIStringAttributes()
			{
				ForegroundColor = UIColor.FromRGBA(255, 255, 255, 100),
				BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize (14, UIFontWeight.Regular)
			};
			
			newEmail.Frame = new Rect (30, 230, View.Frame.Size.Width - 60, 40);
            newEmail.Placeholder = "Email";
            newEmail.TintColor = UIColor.LightGray;
            newEmail.TextColor = UIColor.Black;
            newEmail.AutocorrectionType = UITextAutocorrectionType.No;
            newEmail.AutocapitalizationType = UITextAutocapitalizationType.None;
			newEmail.TextContentType = UITextContentType.EmailAddress;
			newEmail.KeyboardType = UIKeyboardType.EmailAddress;
			newEmail.ShouldReturn += (textField2) => {
				textField2.ResignFirstResponder();
				return true;
            };
			
			newPassword.Frame = new Rect (30, 280, View.Frame.Size.Width - 60, 40);
            newPassword.Placeholder = "Password";
            newPassword.TintColor = UIColor.LightGray;
            newPassword.TextColor = UIColor.Black;
            newPassword.AutocorrectionType = UITextAutocorrectionType.No;
            newPassword.AutocapitalizationType = UITextAutocapitalizationType.None;
            newPassword.SecureTextEntry = true;
			newPassword.TextContentType = UITextContentType.NewPassword;
			newPassword.ShouldReturn += (textField2) => {
				textField2.ResignFirstResponder();
				return true;
			};
			
			var placeholderUsername = new NSMutableAttributedString("Email");
			placeholderUsername.SetAttributes(placeholderAttributes.Dictionary, new NSRange(0, placeholderUsername.Length));
			newEmail.AttributedPlaceholder = placeholderUsername;
			var placeholderPassword = new NSMutableAttributedString("Password");
			placeholderPassword.SetAttributes(placeholderAttributes.Dictionary, new NSRange(0, placeholderPassword.Length));
			newPassword.AttributedPlaceholder = placeholderPassword;

			UIView newEmailLeftView = new UIView(new CoreGraphics.CGRect(0, 0, 10, 40));
			UIView newPasswordLeftView = new UIView(new CoreGraphics.CGRect(0, 0, 10, 40));

			newEmail.LeftView = newEmailLeftView;
			newEmail.LeftViewMode = UITextFieldViewMode.Always;
            // These assignments come after the LightGray and Black ones above, so the field ends
            // up with white text and a translucent white cursor.
            newEmail.TintColor = UIColor.FromRGBA (255, 255, 255, 100);
			newEmail.TextColor = UIColor.White;
			newEmail.SetBackgroundColor(Constants.Color.TextFieldBackground);
			newEmail.Layer.CornerRadius = 3;

			newPassword.LeftView = newPasswordLeftView;
			newPassword.LeftViewMode = UITextFieldViewMode.Always;
            newPassword.TintColor = UIColor.FromRGBA (255, 255, 255, 100);
			newPassword.TextColor = UIColor.White;
			newPassword.SetBackgroundColor(Constants.Color.TextFieldBackground);
			newPassword.Layer.CornerRadius = 3;
            
			SettingsManager.Read<string>("STATE");

			newCreateButton.Frame = new Rect (30, 330, View.Frame.Size.Width - 60, 40);
			newCreateButton.SetTitle("Create Account", UIControlState.Normal);
			newCreateButton.SetTitleColor (UIColor.White, UIControlState.Normal);
			newCreateButton.BackgroundColor = Constants.Color.SAOLightAccent;
			newCreateButton.Layer.CornerRadius = 3;
			newCreateButton.Layer.MasksToBounds = true;
			newCreateButton.TouchUpInside += (sender, e) =>
			{
				this.BeginInvokeOnMainThread(() => {
				});
				// Reads both text fields on the main thread before the worker thread starts,
				// because UIKit controls must be read there.
				this.BeginInvokeOnMainThread(() => {
                    string email = newEmail.Text;
                    string pass1 = newPassword.Text;                     
                    string pass2 = newPassword.Text;
					Task.Run(() => {
						registerNewUser(email, pass1, pass2);
					});
				});
			};
            
            
            // Shares the top-left spot with closeButton; the show methods and the handlers below
            // keep exactly one of the two visible.
            cancelButton.Frame = new Rect(10, 70, 150, 40);
			cancelButton.SetTitle("Back", UIControlState.Normal);
			closeButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			cancelButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            cancelButton.Hidden = true;
			// Returns to the login form by hiding both overlays, then restores the Back button
			// that dismisses the screen.
			cancelButton.TouchUpInside += (sender, e) =>
			{
                newAccountView.Hidden = true;
                forgotPasswordView.Hidden = true;
                cancelButton.Hidden = true;
                closeButton.Hidden = false;
			};
            
            termsLabel.Text = "By signing up, you agree to the";
			termsLabel.Frame = new Rect (30, 390, View.Frame.Size.Width - 60, 20);
			termsLabel.TextColor = UIColor.White;
			termsLabel.Font = UIFont.SystemFontOfSize(12);
			termsLabel.TextAlignment = UITextAlignment.Center;
			termsLabel.Lines = 0;

			termsButton.Frame = new Rect(30, 400, View.Frame.Size.Width - 60, 40);
			termsButton.SetTitle("Privacy Policy and Terms", UIControlState.Normal);
			termsButton.TitleLabel.Font = UIFont.SystemFontOfSize(12);
			termsButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			termsButton.TouchUpInside += (sender, e) =>
			{
				showTerms();
			};
            
            newActLoginLabel.Text = "Already have an account with\nFantasyDesk or VelriDor?";
            newActLoginLabel.Frame = new Rect(30, 450, View.Frame.Size.Width - 60, 40);
            newActLoginLabel.TextColor = UIColor.White;
			newActLoginLabel.Font = UIFont.SystemFontOfSize(13);
            newActLoginLabel.Lines = 0;
            newActLoginLabel.TextAlignment = UITextAlignment.Center;
            
			newActLoginButton.SetTitle("Sign In", UIControlState.Normal);
			newActLoginButton.Frame = new Rect(30, 490, View.Frame.Size.Width - 60, 20);
            newActLoginButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            newActLoginButton.TitleLabel.Font = UIFont.SystemFontOfSize(13);
			newActLoginButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			// Does the same as the cancel button: it hides both overlays so the login form
			// underneath shows again.
			newActLoginButton.TouchUpInside += (sender, e) =>
            {
				forgotPasswordView.Hidden = true;
                newAccountView.Hidden = true;
                cancelButton.Hidden = true;
                closeButton.Hidden = false;
			};

			newAccountView.BackgroundColor = Constants.Color.BlueBackground;
            newAccountView.AddSubviews(
             stateButton, state_down, newLogo, termsLabel, actNoteLabel, newEmail, 
             newPassword, newCreateButton, termsButton, newActLoginLabel, newActLoginButton);
			View.AddSubview(newAccountView);
			// Hidden only on the first pass through ViewDidLoad; after that, visibility is driven
			// by showCreateNewAccount and the two return handlers.
			if (firstTime)
				newAccountView.Hidden = true;
		}

		/// <summary>
		/// Runs on a worker thread. It posts the credentials as JSON, treats any reply body
		/// containing the text "error" as a failed login, and otherwise stores the user, registers
		/// the device with OneSignal and dismisses the screen.
		/// </summary>
		public void login(string username, string password) 
		{
			var httpWebRequest = (HttpWebRequest)WebRequest.Create("https://api-p.accounts.example/auth-external?key=YOUR_API_KEY");
			httpWebRequest.ContentType = "application/json";
			httpWebRequest.Method = "POST";
            var apiKey = ConfigurationManager.Manager.StringForKey("Api.Key");
			try 
			{
			using (var requestStream = new StreamWriter(httpWebRequest.GetRequestStream())) {
				// The anonymous object already has lowercase names, so the body is
				// {"username":"…","password":"…"}.
				string request_string = JsonConvert.SerializeObject(new { username = username, password = password }, DefaultSerializerSettings);
				
                requestStream.Write(request_string);			   
                requestStream.Flush();
                requestStream.Close();
            }
				// GetResponse throws a WebException for HTTP error statuses, so only success
				// replies reach this block; failures go to the catch below.
				using (var response_stream = new StreamReader(((HttpWebResponse)httpWebRequest.GetResponse()).GetResponseStream()))
				{
					var result = response_stream.ReadToEnd();
					// The HUD is hidden before the reply is examined, so it goes away on every
					// path that reaches this block.
					this.BeginInvokeOnMainThread(() => {
						if (hud != null)
							hud.Hide(true);
					});
					// This is a plain substring test on the whole body, so a reply such as
					// {"error":"bad"} counts as a failure, and so would any value containing those
					// letters.
					if (result.Contains("error"))
					{
						this.BeginInvokeOnMainThread(() => {
							UIAlertController alert = UIAlertController.Create("Error", "Login error. Please check your username and password and try again later", UIAlertControllerStyle.Alert);
							alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) =>
							{
							}));
							PresentViewController(alert, true, null);
						});
					}
					else
					{
						// System.Text.Json matches property names case-sensitively by default,
						// unlike the Newtonsoft calls here, so UserObject's names must match the
						// reply exactly.
						UserObject user_info = System.Text.Json.JsonSerializer.Deserialize<UserObject>(result); 
						DataManager.Manager.thisUser = user_info;
						
						// Credentials are kept only after a successful reply; ViewDidLoad removes
						// them again the next time this screen loads.
						AppHelper.SaveToKeychain("Username", username);
						AppHelper.SaveToKeychain("Password", password);
						
						// The null-conditional chain skips the OneSignal login when any level of
						// the reply lacks data, so a reply without an id still completes the
						// login.
						if(user_info?.data?.results?.id != null){
							OneSignalSDK.DotNet.OneSignal.Login(user_info.data.results.id.ToString());
						}

						// Tags the OneSignal user "1" when DataManager reports product 1000 and
						// "0" otherwise, so the tag is rewritten on every login.
						if(DataManager.Manager.hasProductWithId(1000))
							OneSignalSDK.DotNet.OneSignal.User.AddTag("subscriber", "1");
						else
							OneSignalSDK.DotNet.OneSignal.User.AddTag("subscriber", "0");

						this.BeginInvokeOnMainThread (() => {
							DismissModalViewController (true);
						});
					}
				}
			} catch (Exception ex) {
				// Response is non-null only when the exception is a WebException that carries a
				// server reply; any other failure leaves res null.
				WebResponse res = (ex as WebException)?.Response;
				
				this.BeginInvokeOnMainThread(() => {
					if (hud != null)
						hud.Hide(true);
				});
				// A using statement accepts a null resource, so when there is no reply the block
				// still runs and skips the body parse.
				using (var response_stream = res != null ? new StreamReader(res.GetResponseStream()) : null)
				{
					string error = ex.Message;
					// Takes the first value in the errors collection's enumeration order; with
					// errors holding one entry for "email", error becomes that entry's text.
					var e = response_stream != null ? JsonConvert.DeserializeObject<ErrorObject>(response_stream.ReadToEnd(), DefaultSerializerSettings) : null;
					if (e?.errors != null && e.errors.Values.Count > 0)
						error = Convert.ToString (e.errors.Values.ToList () [0]);
					this.BeginInvokeOnMainThread (() => {
						UIAlertController alert = UIAlertController.Create("Error", "Login error. Please check your username and password and try again later", UIAlertControllerStyle.Alert);
						alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) =>
						{
						}));
						PresentViewController(alert, true, null);
					});
				}
			}
		}
        

		/// <summary>
		/// The pattern allows only ASCII letters, digits and underscores and uses *, so "abc_1" and
		/// the empty string match and "a.b" does not.
		/// </summary>
		private bool validateUsername(string loginstring) { 
			Regex rx = new Regex("^[a-zA-Z0-9_]*$");
			if(rx.IsMatch(loginstring))
				return true;
			else
				return false;    
		}
        
		public bool IsValidEmail(string source)
		{
			return new EmailAddressAttribute().IsValid(source);
		}

		/// <summary>
		/// Runs on a worker thread. After the email format and non-empty password checks it posts a
		/// new-user payload. A reply without "error" stores the user and credentials and starts
		/// UpdateUserSettings; failures show an alert.
		/// </summary>
		public void registerNewUser(string myEmail, string myPassword, string myRepeat)
		{
			if (!IsValidEmail(myEmail))
			{
				this.BeginInvokeOnMainThread(() => {
					UIAlertController alert = UIAlertController.Create("Error", "Invalid email format. Please check it and try again.", UIAlertControllerStyle.Alert);
                    alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) => {
                    }));
					PresentViewController(alert, true, null);
				});
            	return;
			}
            
			// Checked after the email, so an input with both problems reports only the email
			// error.
			if (myPassword == null || myPassword.Equals(""))
			{
				this.BeginInvokeOnMainThread(() => {
					UIAlertController alert = UIAlertController.Create("Error", "Password can't be empty.", UIAlertControllerStyle.Alert);
                    alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) => {
                    }));
					PresentViewController(alert, true, null);
				});
            	return;
			}
			
			var httpWebRequest = (HttpWebRequest)WebRequest.Create("https://api-p.accounts.example/users");
			httpWebRequest.ContentType = "application/json";
			httpWebRequest.Method = "POST";
			
            var apiKey = ConfigurationManager.Manager.StringForKey("Api.Key");
			SettingsManager.Read<string>("STATE");

			try
			{
			using (var requestStream = new StreamWriter(httpWebRequest.GetRequestStream())) 
            {
				Payload payload = new Payload ();
				// The username is generated from the current Unix timestamp, so two sign-ups
				// within the same second would produce the same name.
				payload.username = "sao_app_user_" + AppHelper.GetCurrentUnixTimestamp ();
				payload.email = myEmail;
				payload.password = myPassword;
				payload.password_repeat = myRepeat;
                payload.source_id = 9;
                payload.groups.add = "1";

				// The body wraps the payload with the configured API key, and the camelCase
				// settings decide the JSON property names.
				var request_string = JsonConvert.SerializeObject(new BigPayload(){payload = payload, key = apiKey}, DefaultSerializerSettings);
                requestStream.Write(request_string);			   
                requestStream.Flush();
                requestStream.Close();
            }
				// As in login, HTTP error statuses raise a WebException and end up in the catch,
				// not here.
				using (var response_stream = new StreamReader(((HttpWebResponse)httpWebRequest.GetResponse()).GetResponseStream()))
                { 
                    var result = response_stream.ReadToEnd();
                    // The whole result is handled on the main thread because the error alert is
                    // presented directly.
                    this.BeginInvokeOnMainThread(() => {
                        if (result.Contains("error"))
						{
							UIAlertController alert = UIAlertController.Create("Error", "There was a registration error.", UIAlertControllerStyle.Alert);
							alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) =>
							{
							}));
							PresentViewController(alert, true, null);
						}
                        else
						{
							AppHelper.LogEvent ("ios_login_newuser", "ios_login_newuser");
							
							// Parsed on the main thread inside this callback, so a deserialization
							// failure here is not caught by the surrounding try.
							UserObject user_info = System.Text.Json.JsonSerializer.Deserialize<UserObject>(result);
							DataManager.Manager.thisUser = user_info;
							
							AppHelper.SaveToKeychain ("Username", myEmail);
							AppHelper.SaveToKeychain ("Password", myPassword);

                            var user_id = DataManager.Manager.thisUser.data.results.id;
                            // UpdateUserSettings blocks on its own request, so it is started on a
                            // worker thread and always with both subscriptions on.
                            Task.Run(() => UpdateUserSettings (true, true, user_id));
						}
					});
				}
            }
            catch (Exception ex)
            {
                // Same reply handling as in login: res is null for non-web failures, and the error
                // body, when present, is read as an ErrorObject.
                WebResponse res = (ex as WebException)?.Response;
                using (var response_stream = res != null ? new StreamReader(res.GetResponseStream()) : null)
                {
					var e = response_stream != null ? JsonConvert.DeserializeObject<ErrorObject>(response_stream.ReadToEnd(), DefaultSerializerSettings) : null;
					string error = ex.Message;
					if (e?.errors != null && e.errors.Values.Count > 0)
						error = Convert.ToString(e.errors.Values.ToList()[0]);
					
					// ToLower makes the match case-insensitive, so a server error such as
					// "Integrity constraint violation" gets the account-taken message; any other
					// text or a missing body gets the generic one.
					if (error != null && error.ToLower().Contains("integrity constraint"))
					{
						error = "This username or email is already taken. If you already have a FantasyDesk, OddsBoard, or VelriDor account, you can login with those credentials.";
					} else {
						error = "There was a registration error. If you already have a FantasyDesk, OddsBoard, or VelriDor account, you can login with those credentials.";
					}

					this.BeginInvokeOnMainThread(() => {
						UIAlertController alert = UIAlertController.Create("Error", error, UIAlertControllerStyle.Alert);
                        alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) => {
                        }));
						PresentViewController(alert, true, null);
					});
                }
            }
		}
		
        /// <summary>
        /// Posts the user's email-subscription choices to the account service, then shows a
        /// "Registration was successful" alert whose Ok button dismisses the screen.
        /// </summary>
        public void UpdateUserSettings(bool newsletter, bool offers, long user_id) 
		{
			// registerNewUser always passes true for both flags, so this early branch is not
			// reached from that call.
			if (!newsletter && !offers)
            {
				UIAlertController alert = UIAlertController.Create("Success", "Registration was successful", UIAlertControllerStyle.Alert);
				alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) =>
				{						
					DismissModalViewController(true);
				}));
				PresentViewController(alert, true, null);
				return;
            }
            var httpWebRequest = (HttpWebRequest)WebRequest.Create("https://api-p.accounts.example/users/" + user_id + "?key=YOUR_API_KEY");
			httpWebRequest.ContentType = "application/json";
			httpWebRequest.Method = "POST";

            UserMetaData data = new UserMetaData();
            data.User = new UserMetaDataUser();
            data.User.email_subs = new List<string>();
            data.User.sports = new List<string>();
            // With both flags true the list becomes ["Newsletter","Offers"]; sports stays an empty
            // list.
            if (newsletter)
            	data.User.email_subs.Add("Newsletter");
            if (offers)
                data.User.email_subs.Add("Offers");
			
            // Replace changes every occurrence of the substring, so the camelCase key "user"
            // becomes "User", along with any "user" text inside the values.
            var data_string = JsonConvert.SerializeObject(new { user = data.User }, DefaultSerializerSettings);
            data_string = data_string.Replace("user", "User");
            try
            {
            using (var requestStream = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                // data_string is already JSON, so serializing it again makes the body a JSON
                // string inside payload, for example {"payload":"{\"User\":{…}}"}.
                string request_string = JsonConvert.SerializeObject(new { payload = data_string }, DefaultSerializerSettings);
                requestStream.Write(request_string);			   
                requestStream.Flush();
                requestStream.Close();
            }
                using (var stream = new StreamReader(((HttpWebResponse)httpWebRequest.GetResponse()).GetResponseStream()))
                {
                    var result = stream.ReadToEnd();
                    this.BeginInvokeOnMainThread(() => {
                    // Both branches show the same success alert, so the reply content does not
                    // change what the user sees.
                    if (result.Contains("error"))
                    {
                        UIAlertController alert = UIAlertController.Create("Success", "Registration was successful", UIAlertControllerStyle.Alert);
                        alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) =>
                        {						
                            DismissModalViewController(true);
                        }));
                        PresentViewController(alert, true, null);
                    }
                    else
                    {
                        UIAlertController alert = UIAlertController.Create("Success", "Registration was successful", UIAlertControllerStyle.Alert);
                        alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) =>
                        {						
                            DismissModalViewController(true);
                        }));
                        PresentViewController(alert, true, null);
                    }
                    });
                }
            }
            catch (Exception)
            {
                // A failed request also ends with the same success alert and dismissal.
                this.BeginInvokeOnMainThread(() => {
                UIAlertController alert = UIAlertController.Create("Success", "Registration was successful", UIAlertControllerStyle.Alert);
				alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) =>
				{						
					DismissModalViewController(true);
				}));
				PresentViewController(alert, true, null);
                });
            }
		}

		/// <summary>
		/// Presents the privacy-policy view modally on top of this screen; the current panel stays
		/// as it was underneath.
		/// </summary>
		public void showTerms()
		{
			var privacyView = new SAOPrivacyView("https://pages.accounts.example/posts/privacy-policy?key=YOUR_PRIVACY_KEY");
			PresentViewController(privacyView, true, null);
		}

		/// <summary>
		/// Shows the reset panel above the login form, hides the create-account panel, and swaps
		/// Back for the cancel button that returns to login.
		/// </summary>
		public void showForgotPassword()
		{
            cancelButton.Hidden = false;
            closeButton.Hidden = true;
			newAccountView.Hidden = true;
			forgotPasswordView.Hidden = false;
		}

		/// <summary>
		/// The mirror of showForgotPassword: only the create-account overlay is visible, with the
		/// cancel button in place of Back.
		/// </summary>
		public void showCreateNewAccount()
		{
            cancelButton.Hidden = false;
            closeButton.Hidden = true;
			newAccountView.Hidden = false;
			forgotPasswordView.Hidden = true;
		}
		
        /*     * resize image in method      */ 
		public UIImage ResizeImage(UIImage sourceImage, float width, float height) 
		{  
			// A scale of 0 uses the device's screen scale. Draw stretches the image to fill width
			// by height without keeping its aspect ratio, so a 100×50 image drawn at 40×40 is
			// squeezed horizontally.
			UIGraphics.BeginImageContextWithOptions (new CGSize(width, height), false, 0f);  
			sourceImage.Draw (new CGRect(0, 0, width,height));  
			var resultImage = UIGraphics.GetImageFromCurrentImageContext();  
			UIGraphics.EndImageContext (); 
			return resultImage;  
		}

		/// <summary>
		/// Before iOS 11 nothing is moved and the fixed frames from ViewDidLoad stay in place.
		/// </summary>
		public override void ViewDidLayoutSubviews()
		{
			base.ViewDidLayoutSubviews();
			
			if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
			{
				// Insets come from the first application window, not from this view, so they
				// assume that window hosts the screen.
				var insets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
				closeButton.Frame = new Rect(10, insets.Top, 150, 40);
				// Each panel starts at the top inset and is shortened by both insets; with a
				// height of 812, a top of 44 and a bottom of 34 a panel gets y 44 and height 734.
				loginView.Frame = new Rect(0, insets.Top, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - insets.Bottom);
				newAccountView.Frame = new Rect(0, insets.Top, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - insets.Bottom);
				forgotPasswordView.Frame = new Rect(0, insets.Top, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - insets.Bottom);
				cancelButton.Frame = new Rect(10, insets.Top, 150, 40);
				// Centers a 225-point-wide logo: on a view 375 wide the x is 187.5 − 112.5 = 75,
				// two points below the top inset.
				header_logo.Frame = new Rect((View.Frame.Size.Width / 2) - 112.5, insets.Top + 2, 225, 36.33);
			}
		}
		
        /// <summary>
        /// Logs a page-view event every time the screen appears and switches the status bar to
        /// light content to suit the dark background.
        /// </summary>
        public override void ViewDidAppear (bool animated)
        {
			base.ViewDidAppear(animated);
			
            AppHelper.LogEvent ("LoginPage", "LoginPage");
			
			UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
		}
	}
}
