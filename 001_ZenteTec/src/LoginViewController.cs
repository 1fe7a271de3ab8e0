/*
 * Runs a sign-in screen built entirely in code, with three full-size panels for login, password
 * reset and account creation stacked in one view; switching between them only changes which panels
 * are hidden. ViewDidLoad clears the current user and the stored keychain credentials, builds the
 * login panel, then calls setupForgotPassword and setupCreateAccount while firstTime is still true
 * so both extra panels start hidden. Each action button shows a progress HUD on the main thread,
 * copies the field text and hands it to login, reset_password or registerNewUser on a background
 * task. Those methods make the network call and post HUD hiding and alerts back to the main
 * thread. A successful login or registration stores the parsed user in DataManager and the
 * credentials in the keychain; registration then sends the email subscription choice through
 * UpdateUserSettings before the screen is dismissed.
 */
using System;
using System.Text.Json;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UIKit;
using Newtonsoft.Json;
using Foundation;
using CoreGraphics;
using System.Text.RegularExpressions;
using System.Linq;
using JallaTra.Core.Models;
using JallaTra.Core.Data;
using JallaTra.Core.Networking;
using RestSharp;

namespace ZenteTec
{
	public class LoginViewController : RGViewController
	{
		/// <summary>
		/// Shared by all three flows: each button handler stores a new HUD here and the matching
		/// background method hides it, so it is null until the first action and is then overwritten
		/// by each later one.
		/// </summary>
		MTMBProgressHUD hud;
		/// <summary>
		/// True only while ViewDidLoad runs the two setup methods, which hide their panels only
		/// when it is set; ViewDidLoad sets it to false after both have run.
		/// </summary>
		private bool firstTime = true;

		private UITextField username = new UITextField();
		private UITextField password = new UITextField();
		private UIImageView state_down = new UIImageView();
		private UITextField newUsername = new UITextField();
		private UITextField newEmail = new UITextField();
		private UITextField newPassword = new UITextField();
		private UITextField newRepeatPassword = new UITextField();
		private UITextField fullName = new UITextField();
		private UIButton termsButton = new UIButton();
		private UIButton forgotPassword = new UIButton();
		private UIButton createAccount = new UIButton();
		private UIButton newCreateButton = new UIButton();
		private UIView newAccountView = new UIView();
		private UIView forgotPasswordView = new UIView();
		private UIImageView newHeader_logo = new UIImageView();
		private UIView loginView = new UIView();
		private UIImageView logo = new UIImageView();
		private UIImageView header_logo = new UIImageView();
		private UIImageView newLogo = new UIImageView();
		private UIButton cancelButton = new UIButton();
		private UIButton closeButton = new UIButton();
		private UIButton actNoteLabel = new UIButton();
		private UIButton stateButton = new UIButton();
		private UILabel newActLoginLabel = new UILabel();
		private UIButton newActLoginButton = new UIButton();
		private UILabel noteLabel = new UILabel();
		private UILabel termsLabel = new UILabel();
		private UILabel saoNewsletter = new UILabel();
		private UILabel partnerOffers = new UILabel();
		private UILabel loginLabel = new UILabel();
		private UISwitch saoNewsletterSwitch = new UISwitch();
		private UISwitch partnerOffersSwitch = new UISwitch();
		/// <summary>
		/// Camel-case naming lowers the first letter of each serialized property name, so keys that
		/// already start in lower case, as in the anonymous login body and the registration
		/// payload, are written unchanged.
		/// </summary>
		private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
		{
			ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
		};
		protected readonly ISettingsManager SettingsManager = new SettingsManager();

		public LoginViewController()
		{
		}

		public async override void ViewDidLoad()
		{
			base.ViewDidLoad();

			View.TintColor = Constants.Color.SAOLightAccent;
			View.BackgroundColor = Constants.Color.BlueBackground;

			// Opening the screen always signs the current user out and erases the saved
			// credentials, so the app holds no user until a login or registration here succeeds.
			DataManager.Manager.thisUser = null;
			AppHelper.RemoveFromKeychain("Username");
			AppHelper.RemoveFromKeychain("Password");

			//login view
			loginView.Frame = View.Frame;
			// Centers the 142-point-wide logo horizontally, for example x = 390 / 2 - 71 = 124 on
			// a 390-point-wide view; ViewDidLayoutSubviews later moves it down to the safe-area
			// top.
			header_logo.Frame = new CGRect(View.Frame.Size.Width / 2 - 71, 20, 142, 40);
			header_logo.Image = UIImage.FromBundle("header_logo");
			loginLabel.Text = "Log In To Your Account";
			loginLabel.Frame = new CGRect(30, 160, View.Frame.Size.Width - 60, 25);
			loginLabel.TextColor = UIColor.White;
			loginLabel.Font = UIFont.BoldSystemFontOfSize(20);
			loginLabel.TextAlignment = UITextAlignment.Center;
			loginLabel.Lines = 0;
			noteLabel.Text = "You can sign in with Fieldstat or LB account";
			noteLabel.Frame = new CGRect(30, 185, View.Frame.Size.Width - 60, 30);
			noteLabel.TextColor = UIColor.White;
			noteLabel.Font = UIFont.SystemFontOfSize(12);
			noteLabel.TextAlignment = UITextAlignment.Center;
			noteLabel.Lines = 0;

			logo.AutoresizingMask = UIViewAutoresizing.None;
			logo.ClipsToBounds = true;
			logo.ContentMode = UIViewContentMode.ScaleAspectFill;

			// FromRGBA takes byte components, so an alpha of 100 out of 255 makes the placeholder
			// text about 39 percent opaque.
			var unspacifiedAttributes = new UIStringAttributes()
			{
				ForegroundColor = UIColor.FromRGBA(255, 255, 255, 100),
				BackgroundColor = UIColor.Clear,
				Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold)
			};
			username.Frame = new CGRect(30, 230, View.Frame.Size.Width - 60, 40);
			var attrString = new NSMutableAttributedString("Email");
			attrString.SetAttributes(unspacifiedAttributes.Dictionary, new NSRange(0, attrString.Length));
			username.AttributedPlaceholder = attrString;
			// A 10-point empty left view, always shown, acts as a text inset so typed text does
			// not touch the rounded edge.
			var leftView = new UIView(new CoreGraphics.CGRect(0, 0, 10, 40));
			username.LeftView = leftView;
			username.LeftViewMode = UITextFieldViewMode.Always;
			username.TintColor = UIColor.FromRGBA(255, 255, 255, 100);
			username.TextColor = UIColor.White;
			username.SetBackgroundColor(Constants.Color.TextFieldBackground);
			username.Layer.CornerRadius = 3;
			username.AutocorrectionType = UITextAutocorrectionType.No;
			username.AutocapitalizationType = UITextAutocapitalizationType.None;
			username.TextContentType = UITextContentType.Username;
			username.KeyboardType = UIKeyboardType.EmailAddress;
			// Return hides the keyboard and does not move to the next field or submit the form.
			username.ShouldReturn += (textField2) =>
			{
				textField2.ResignFirstResponder();
				return true;
			};
			// The keychain entries were removed a few lines earlier, so the field is prefilled
			// only if a value is still stored under this key.
			var tempUsername = AppHelper.GetFromKeychain("Username");
			if (tempUsername != null)
				username.Text = tempUsername;
			
			password.Frame = new CGRect(30, 280, View.Frame.Size.Width - 60, 40);
			var selectionAttributes = new UIStringAttributes()
			{
				ForegroundColor = UIColor.FromRGBA(255, 255, 255, 100),
				BackgroundColor = UIColor.Clear,
				Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold)
			};
			var attrString3 = new NSMutableAttributedString("Password");
			attrString3.SetAttributes(selectionAttributes.Dictionary, new NSRange(0, attrString3.Length));

			password.AttributedPlaceholder = attrString3;
			var leftView2 = new UIView(new CoreGraphics.CGRect(0, 0, 10, 40));
			password.LeftView = leftView2;
			password.LeftViewMode = UITextFieldViewMode.Always;
			password.TintColor = UIColor.FromRGBA(255, 255, 255, 100);
			password.TextColor = UIColor.White;
			password.SetBackgroundColor(Constants.Color.TextFieldBackground);
			password.Layer.CornerRadius = 3;
			password.AutocorrectionType = UITextAutocorrectionType.No;
			password.AutocapitalizationType = UITextAutocapitalizationType.None;
			password.SecureTextEntry = true;
			password.TextContentType = UITextContentType.Password;
			password.ShouldReturn += (textField2) =>
			{
				textField2.ResignFirstResponder();
				return true;
			};
			var tempPassword = AppHelper.GetFromKeychain("Password");
			if (tempPassword != null)
				password.Text = tempPassword;

			var loginButton = new UIButton();
			loginButton.Frame = new CGRect(30, 330, View.Frame.Size.Width - 60, 40);
			loginButton.SetTitle("Login", UIControlState.Normal);
			loginButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			loginButton.BackgroundColor = Constants.Color.SAOLightAccent;
			loginButton.Layer.CornerRadius = 3;
			loginButton.Layer.MasksToBounds = true;

			forgotPassword.Frame = new CGRect(30, 400, View.Frame.Size.Width - 60, 40);
			forgotPassword.SetTitle("Forgot password?", UIControlState.Normal);
			forgotPassword.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			forgotPassword.TitleLabel.Font = UIFont.SystemFontOfSize(14);
			forgotPassword.TouchUpInside += (sender, e) =>
			{
				showForgotPassword();
			};

			createAccount.Frame = new CGRect(30, 440, View.Frame.Size.Width - 60, 40);
			createAccount.SetTitle("Don't have an account?", UIControlState.Normal);
			createAccount.TitleLabel.Font = UIFont.SystemFontOfSize(14);
			createAccount.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			// Both closures run in order on the main thread: the first shows the HUD and the
			// second reads the fields, so the HUD is visible before the request starts. Task.Run
			// keeps the HTTP call off the UI thread.
			loginButton.TouchUpInside += (sender, e) =>
			{
				BeginInvokeOnMainThread(() =>
				{
					hud = ShowHUD(View, "Please Wait", "Logging In");
				});

				BeginInvokeOnMainThread(() =>
				{
					var username_string = username.Text;
					var password_string = password.Text;
					// The strings are copied on the main thread first, because the background task
					// must not read UIKit controls.
					Task.Run(() => login(username_string, password_string));
				});
			};

			createAccount.TouchUpInside += (sender, e) =>
			{
				showCreateNewAccount();
			};

			closeButton = new UIButton();
			closeButton.Frame = new CGRect(10, 70, 40, 40);
			closeButton.SetImage(UIImage.FromBundle("orange_back"), UIControlState.Normal);
			closeButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			closeButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			// The same button dismisses the whole modal from the login panel. The other panels
			// hide it and show cancelButton instead.
			closeButton.TouchUpInside += (sender, e) =>
			{
				DismissModalViewController(true);
			};

			// logo is added but never given a frame or an image here, so it lays out with the
			// default empty frame.
			loginView.AddSubviews(logo, loginLabel, username, password, loginButton,
                        createAccount, noteLabel, forgotPassword);

			View.AddSubview(loginView);

			//create account view
			setupForgotPassword();
			setupCreateAccount();
			firstTime = false;

			// Added after the panels so the back buttons and header logo stay on top of whichever
			// panel is visible.
			View.AddSubview(closeButton);
			View.AddSubview(cancelButton);
			View.AddSubview(header_logo);
		}
				/// <summary>
				/// Shows an animated HUD over the given view with a title and detail text. The
				/// DidHide handler removes it from its superview, so callers only need to call
				/// Hide.
				/// </summary>
				private static MTMBProgressHUD ShowHUD(UIView view, string title, string message)

		{
			MTMBProgressHUD hud = MTMBProgressHUD.ShowHUD(view, true);
			hud.LabelText = title;
			hud.DetailsLabelText = message;
			hud.DidHide += (sender, e) =>
			{
				hud.RemoveFromSuperview();
			};
			return hud;
		}

		/// <summary>
		/// Builds the password reset panel: an email field and a Send Email button that runs
		/// reset_password in the background. The panel is added to the root view, and it starts
		/// hidden only when called during the first setup.
		/// </summary>
		private void setupForgotPassword()
		{
			forgotPasswordView.Frame = View.Frame;

			var forgotLabel = new UILabel();
			forgotLabel.Text = "Reset Password";
			forgotLabel.Frame = new CGRect(30, 160, View.Frame.Size.Width - 60, 25);
			forgotLabel.TextColor = UIColor.White;
			forgotLabel.Font = UIFont.BoldSystemFontOfSize(20);
			forgotLabel.TextAlignment = UITextAlignment.Center;

			var forgotNoteLabel = new UILabel();
			forgotNoteLabel.Text = "We'll email you a link to reset your password";
			forgotNoteLabel.Frame = new CGRect(30, 185, View.Frame.Size.Width - 60, 30);
			forgotNoteLabel.TextColor = UIColor.White;
			forgotNoteLabel.Font = UIFont.SystemFontOfSize(12);
			forgotNoteLabel.TextAlignment = UITextAlignment.Center;
			forgotNoteLabel.Lines = 0;

			var reset_email = new UITextField();
			reset_email.Frame = new CGRect(30, 230, View.Frame.Size.Width - 60, 40);
			var unspacifiedAttributes = new UIStringAttributes()
			{
				ForegroundColor = UIColor.FromRGBA(255, 255, 255, 100),
				BackgroundColor = UIColor.Clear,
				Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold)
			};
			var attrString = new NSMutableAttributedString("Email");
			attrString.SetAttributes(unspacifiedAttributes.Dictionary, new NSRange(0, attrString.Length));
			reset_email.AttributedPlaceholder = attrString;
			var leftView = new UIView(new CoreGraphics.CGRect(0, 0, 10, 40));
			reset_email.LeftView = leftView;
			reset_email.LeftViewMode = UITextFieldViewMode.Always;
			reset_email.TintColor = UIColor.FromRGBA(255, 255, 255, 100);
			reset_email.TextColor = UIColor.White;
			reset_email.SetBackgroundColor(Constants.Color.TextFieldBackground);
			reset_email.Layer.CornerRadius = 3;
			reset_email.AutocorrectionType = UITextAutocorrectionType.No;
			reset_email.AutocapitalizationType = UITextAutocapitalizationType.None;
			reset_email.ShouldReturn += (textField2) =>
			{
				textField2.ResignFirstResponder();
				return true;
			};

			var reset = new UIButton();
			reset.Frame = new CGRect(30, 280, View.Frame.Size.Width - 60, 40);
			reset.SetTitle("Send Email", UIControlState.Normal);
			reset.SetTitleColor(UIColor.White, UIControlState.Normal);
			reset.BackgroundColor = Constants.Color.SAOLightAccent;
			reset.Layer.CornerRadius = 3;
			reset.Layer.MasksToBounds = true;
			// Like the login button, this queues the HUD first and then reads the email text on
			// the main thread before starting the background request.
			reset.TouchUpInside += (sender, e) =>
			{
				BeginInvokeOnMainThread(() =>
				{
					hud = ShowHUD(View, "Please Wait", "Sending email");
				});

				BeginInvokeOnMainThread(() =>
				{
					var myEmail = reset_email.Text;
					Task.Run(() => reset_password(myEmail));
				});
			};

			forgotPasswordView.BackgroundColor = Constants.Color.BlueBackground;
			forgotPasswordView.AddSubviews(forgotLabel, forgotNoteLabel, reset_email,
                                      reset);
			View.AddSubview(forgotPasswordView);
			// Outside the first setup the panel would be added visible, on top of the views
			// already present.
			if (firstTime)
			{
				forgotPasswordView.Hidden = true;
			}
		}

		/// <summary>
		/// Runs on a background task. An address that fails IsValidEmail is rejected locally with
		/// an alert and no request is made. Otherwise the address is sent as a form-encoded email
		/// field in a POST, and the user sees Sent or Error depending on the response status.
		/// </summary>
		private void reset_password(string myEmail)
		{
			// Each local failure has to hide the HUD itself before returning, or it would stay on
			// screen.
			if (!IsValidEmail(myEmail))
			{
				BeginInvokeOnMainThread(() =>
				{
					hud?.Hide(true);
					var message = "Invalid email format. Please check it and try again.";
					var alert = UIAlertController.Create("Error", message, UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { }));
					PresentViewController(alert, true, null);

				});
				return;
			}

			
			try
			{
				var client = new RestClient("https://www.linebook.example/forgot-password");
				var request = new RestRequest()
				{
					Method = Method.Post
				};
				request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
				request.AddParameter("email", myEmail);
				// Execute does not throw for HTTP error statuses, so the status decides whether the
				// "Sent" alert or an error alert is shown.
				RestResponse response = client.Execute(request);
                Console.WriteLine(response.Content);
				// IsSuccessful depends only on the transfer completing with a success status; the
				// response body is printed but not inspected.
				var sent = response.IsSuccessful;

				BeginInvokeOnMainThread(() =>
				{
					hud?.Hide(true);

				});

				BeginInvokeOnMainThread(() =>
					{
						var message = sent ? "Check your email" : "Unable to send the email. Please try again later.";
						var alert = UIAlertController.Create(sent ? "Sent" : "Error", message, UIAlertControllerStyle.Alert);
						alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { }));
						PresentViewController(alert, true, null);

					});
				}
			catch (Exception e)
			{

				// The exception text itself is shown, and the HUD is not hidden on this path.
				BeginInvokeOnMainThread(() =>
				{
					var message = e.ToString();
					var alert = UIAlertController.Create("Error", message, UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { }));
					PresentViewController(alert, true, null);

				});

			}
		}

		/// <summary>
		/// Builds the create-account panel with username, email and password fields, a Create
		/// Account button, the terms link and a Sign In link that returns to the login panel. It
		/// also sets up the shared cancelButton. Placeholder, tint and text colors are set twice on
		/// these fields, and the later white-on-background values win.
		/// </summary>
		private void setupCreateAccount()
		{
			newAccountView.Frame = View.Frame;

			// A button is used as the heading label; no touch handler is attached to it here.
			actNoteLabel.SetTitle("Join Linebook", UIControlState.Normal);
			actNoteLabel.Frame = new CGRect(30, 140, View.Frame.Size.Width - 60, 25);
			actNoteLabel.SetTitleColor(UIColor.White, UIControlState.Normal);
			actNoteLabel.TitleLabel.Font = UIFont.BoldSystemFontOfSize(20);
			actNoteLabel.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;

			newUsername.Frame = new CGRect(30, 180, View.Frame.Size.Width - 60, 40);
			newUsername.Placeholder = "Username";
			newUsername.TintColor = UIColor.LightGray;
			newUsername.TextColor = UIColor.Black;
			newUsername.AutocorrectionType = UITextAutocorrectionType.No;
			newUsername.AutocapitalizationType = UITextAutocapitalizationType.None;
			newUsername.TextContentType = UITextContentType.Username;
			newUsername.KeyboardType = UIKeyboardType.EmailAddress;
			newUsername.ShouldReturn += (textField2) =>
			{
				textField2.ResignFirstResponder();
				return true;
			};

			var unspacifiedAttributes = new UIStringAttributes()
			{
				ForegroundColor = UIColor.FromRGBA(255, 255, 255, 100),
				BackgroundColor = UIColor.Clear,
				Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold)
			};
			var attrString2 = new NSMutableAttributedString("Username");
			attrString2.SetAttributes(unspacifiedAttributes.Dictionary, new NSRange(0, attrString2.Length));
			var leftView1 = new UIView(new CoreGraphics.CGRect(0, 0, 10, 40));
			newUsername.AttributedPlaceholder = attrString2;
			newUsername.LeftView = leftView1;
			newUsername.LeftViewMode = UITextFieldViewMode.Always;
			newUsername.TintColor = UIColor.FromRGBA(255, 255, 255, 100);
			newUsername.TextColor = UIColor.White;
			newUsername.SetBackgroundColor(Constants.Color.TextFieldBackground);
			newUsername.Layer.CornerRadius = 3;

			newEmail.Frame = new CGRect(30, 230, View.Frame.Size.Width - 60, 40);
			newEmail.Placeholder = "Email";
			newEmail.TintColor = UIColor.LightGray;
			newEmail.TextColor = UIColor.Black;
			newEmail.AutocorrectionType = UITextAutocorrectionType.No;
			newEmail.AutocapitalizationType = UITextAutocapitalizationType.None;
			newEmail.TextContentType = UITextContentType.EmailAddress;
			newEmail.KeyboardType = UIKeyboardType.EmailAddress;
			newEmail.ShouldReturn += (textField2) =>
			{
				textField2.ResignFirstResponder();
				return true;
			};

			newPassword.Frame = new CGRect(30, 280, View.Frame.Size.Width - 60, 40);
			newPassword.Placeholder = "Password";
			newPassword.TintColor = UIColor.LightGray;
			newPassword.TextColor = UIColor.Black;
			newPassword.AutocorrectionType = UITextAutocorrectionType.No;
			newPassword.AutocapitalizationType = UITextAutocapitalizationType.None;
			newPassword.SecureTextEntry = true;
			newPassword.TextContentType = UITextContentType.NewPassword;
			newPassword.ShouldReturn += (textField2) =>
			{
				textField2.ResignFirstResponder();
				return true;
			};
			var attrString = new NSMutableAttributedString("Email");
			attrString.SetAttributes(unspacifiedAttributes.Dictionary, new NSRange(0, attrString.Length));
			newEmail.AttributedPlaceholder = attrString;

			var attrString3 = new NSMutableAttributedString("Password");
			attrString3.SetAttributes(unspacifiedAttributes.Dictionary, new NSRange(0, attrString3.Length));
			newPassword.AttributedPlaceholder = attrString3;
			var leftView2 = new UIView(new CoreGraphics.CGRect(0, 0, 10, 40));
			var leftView3 = new UIView(new CoreGraphics.CGRect(0, 0, 10, 40));
            newEmail.LeftView = leftView2;
            newEmail.LeftViewMode = UITextFieldViewMode.Always;
            newEmail.TintColor = UIColor.FromRGBA(255, 255, 255, 100);
            newEmail.TextColor = UIColor.White;
            newEmail.SetBackgroundColor(Constants.Color.TextFieldBackground);
            newEmail.Layer.CornerRadius = 3;
            newPassword.LeftView = leftView3;
			newPassword.LeftViewMode = UITextFieldViewMode.Always;
			newPassword.TintColor = UIColor.FromRGBA(255, 255, 255, 100);
			newPassword.TextColor = UIColor.White;
			newPassword.SetBackgroundColor(Constants.Color.TextFieldBackground);
			newPassword.Layer.CornerRadius = 3;

			this.SettingsManager.Read<string>("STATE");

			newCreateButton.Frame = new CGRect(30, 330, View.Frame.Size.Width - 60, 40);
			newCreateButton.SetTitle("Create Account", UIControlState.Normal);
			newCreateButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			newCreateButton.BackgroundColor = Constants.Color.SAOLightAccent;
			newCreateButton.Layer.CornerRadius = 3;
			newCreateButton.Layer.MasksToBounds = true;
			// Same two-step main-thread sequence as login: show the HUD, then copy the four values
			// and run registerNewUser on a background task.
			newCreateButton.TouchUpInside += (sender, e) =>
			{
				BeginInvokeOnMainThread(() =>
				{
					hud = ShowHUD(View, "Please Wait", "Registering");
				});

				BeginInvokeOnMainThread(() =>
				{
					var username = newUsername.Text;
					var email = newEmail.Text;
					var pass1 = newPassword.Text;
					// Both password arguments are taken from newPassword, and newRepeatPassword is
					// never shown, so the repeat field sent to the server always equals the
					// password.
					var pass2 = newPassword.Text;

					Task.Run(() => registerNewUser(username, email, pass1, pass2));
				});

			};

			cancelButton.Frame = new CGRect(10, 70, 40, 40);
			cancelButton.SetImage(UIImage.FromBundle("orange_back"), UIControlState.Normal);
			cancelButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			// Hidden until showForgotPassword or showCreateNewAccount reveals it. Tapping it hides
			// both overlay panels and brings back closeButton, returning to the login panel.
			cancelButton.Hidden = true;
			cancelButton.TouchUpInside += (sender, e) =>
			{
				newAccountView.Hidden = true;
				forgotPasswordView.Hidden = true;
				cancelButton.Hidden = true;
				closeButton.Hidden = false;
			};

			termsLabel.Text = "By signing up, you agree to the";
			termsLabel.Frame = new CGRect(30, 390, View.Frame.Size.Width - 60, 20);
			termsLabel.TextColor = UIColor.White;
			termsLabel.Font = UIFont.SystemFontOfSize(12);
			termsLabel.TextAlignment = UITextAlignment.Center;
			termsLabel.Lines = 0;
			termsButton.Frame = new CGRect(30, 400, View.Frame.Size.Width - 60, 40);
			termsButton.SetTitle("Privacy Policy and Terms", UIControlState.Normal);
			termsButton.TitleLabel.Font = UIFont.SystemFontOfSize(12);
			termsButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			termsButton.TouchUpInside += (sender, e) =>
			{
				showTerms();
			};

			newActLoginLabel.Text = "Already have an account with\nFieldstat or Linebook?";
			newActLoginLabel.Frame = new CGRect(30, 450, View.Frame.Size.Width - 60, 40);
			newActLoginLabel.TextColor = UIColor.White;
			newActLoginLabel.Font = UIFont.SystemFontOfSize(13);
			newActLoginLabel.Lines = 0;
			newActLoginLabel.TextAlignment = UITextAlignment.Center;
			newActLoginButton.SetTitle("Sign In", UIControlState.Normal);
			newActLoginButton.Frame = new CGRect(30, 490, View.Frame.Size.Width - 60, 20);
			newActLoginButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			newActLoginButton.TitleLabel.Font = UIFont.SystemFontOfSize(13);
			newActLoginButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			// Does the same as cancelButton: it hides both overlay panels so the login panel
			// underneath shows again.
			newActLoginButton.TouchUpInside += (sender, e) =>
			{
				forgotPasswordView.Hidden = true;
				newAccountView.Hidden = true;
				cancelButton.Hidden = true;
				closeButton.Hidden = false;
			};

			newAccountView.BackgroundColor = Constants.Color.BlueBackground;
			// stateButton, state_down and newLogo are configured nowhere in this class, so they
			// are added with their default empty frames.
			newAccountView.AddSubviews(stateButton, state_down, newLogo, termsLabel, actNoteLabel,
                                       newEmail, newPassword, newCreateButton,
                                       termsButton, newActLoginLabel, newActLoginButton, newUsername);

			View.AddSubview(newAccountView);
			if (firstTime)
			{
				newAccountView.Hidden = true;
			}
		}

		/// <summary>
		/// Posts the username and password as a camel-cased JSON body. Any response body containing
		/// the substring "error" counts as a failed login, whatever the HTTP status; any other body
		/// goes to convertJson to be parsed as the user. The HttpClient is disposed when the method
		/// ends.
		/// </summary>
		public async Task login(string username, string password)
		{
			string URL = "https://api.fieldstat.example/auth-external?key=YOUR_API_KEY";
			ConfigurationManager.Manager.StringForKey("Api.Key");

			using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
			{
				var formContent = new StringContent(JsonConvert.SerializeObject(new
				{
					username,
					password
				}, DefaultSerializerSettings), System.Text.Encoding.UTF8, "application/json");

				try
				{

					HttpResponseMessage response = await client.PostAsync(URL, formContent);
					string result = await response.Content.ReadAsStringAsync();

					// This is a plain substring test, so a successful body that happens to contain
					// "error" in any field is also treated as a failure.
					if (result.Contains("error"))
					{
						BeginInvokeOnMainThread(() =>
						{
							var message = "Login error. Please check your username and password and try again later";
							var alert = UIAlertController.Create("Error", message, UIAlertControllerStyle.Alert);
							alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { }));
							PresentViewController(alert, true, null);

							hud?.Hide(true);

						});
						return;
					}

					convertJson(result, username, password);
				}
				catch (Exception ex)
				{

					System.Diagnostics.Debug.WriteLine(ex.Message);
					// When the exception is not a WebException, resp is null and the reader below
					// gets Stream.Null. That gives an empty string, which Json.NET deserializes to
					// null, so errorObject is null.
					var resp = (ex as WebException)?.Response;
					BeginInvokeOnMainThread(() =>
					{
						hud?.Hide(true);
					});

					using (var streamReader = new StreamReader(resp?.GetResponseStream() ?? Stream.Null))
					{
						var text = streamReader.ReadToEnd();
						var errorObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(text, DefaultSerializerSettings);
						var errorString = ex.Message;
						// Takes the first value of the errors dictionary as text, for example
						// {"errors":{"password":"wrong"}} gives "wrong"; with no errors the
						// exception message is kept.
						if (errorObject?.errors != null && errorObject.errors.Values.Count > 0)
						{
							errorString = Convert.ToString(errorObject.errors.Values.ToList()[0]);
						}

						BeginInvokeOnMainThread(() =>
						{
							var message = "Login error. Please check your username and password and try again later";
							var alert = UIAlertController.Create("Error", message, UIAlertControllerStyle.Alert);
							alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { }));
							PresentViewController(alert, true, null);

						});

					}
				}
			}
		}


		/// <summary>
		/// Parses the response with System.Text.Json into UserObject, makes it the current user,
		/// saves the entered credentials under the same keychain keys that ViewDidLoad erases, then
		/// dismisses the modal. A parse failure shows the exception text and hides the HUD instead.
		/// </summary>
		private void convertJson(string result, string username, string password)
		{
            try
            {
                
				// System.Text.Json matches property names case-sensitively by default, so
				// UserObject's property names must match the response keys exactly.
				var userObject = System.Text.Json.JsonSerializer.Deserialize<UserObject>(result);
                DataManager.Manager.thisUser = userObject;
                
				AppHelper.SaveToKeychain("Username", username);
				AppHelper.SaveToKeychain("Password", password);

				BeginInvokeOnMainThread(() =>
				 {
					 DismissModalViewController(true); 
				 });
			}
			catch (Exception e)
			{
				BeginInvokeOnMainThread(() =>
				{
					hud?.Hide(true);
					var message = e.ToString();
					var alert = UIAlertController.Create("Error", message, UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { }));
					PresentViewController(alert, true, null);

				});
			}
		}

		/// <summary>
		/// Accepts only ASCII letters, digits and underscores. Because the pattern uses * rather
		/// than +, an empty string also matches: "user_1" passes, "user-1" fails, and "" passes.
		/// </summary>
		private Boolean validateUsername(string loginstring)
		{
			Regex match;
			match = new Regex(@"^[a-zA-Z0-9_]*$");

			if (match.IsMatch(loginstring))
			{
				return (true);
			}
			else
			{
				return (false);
			}
		}

		/// <summary>
		/// Uses the DataAnnotations email check, which returns true for a null value, just as it
		/// does for other validation attributes.
		/// </summary>
		public bool IsValidEmail(string source)
		{
			return new System.ComponentModel.DataAnnotations.EmailAddressAttribute().IsValid(source);
		}

		/// <summary>
		/// Runs on a background task. The checks run in order (username characters, email format,
		/// non-empty password), and each failure hides the HUD, shows its own alert and returns
		/// before any request is made. Otherwise a JSON body wrapping the user fields and the
		/// configured API key is posted; a reply without "error" becomes the current user and leads
		/// to UpdateUserSettings.
		/// </summary>
		public void registerNewUser(string username, string myEmail, string myPassword, string myRepeat)
		{
			if (!validateUsername(username))
			{
				BeginInvokeOnMainThread(() =>
				{
					hud?.Hide(true);
					var message = "Username can only include letters, numbers, and underscores";
					var alert = UIAlertController.Create("Error", message, UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { }));
					PresentViewController(alert, true, null);

				});

				return;
			}
			if (!IsValidEmail(myEmail))
			{
				BeginInvokeOnMainThread(() =>
				{
					hud?.Hide(true);
					var message = "Invalid email format. Please check it and try again.";
					var alert = UIAlertController.Create("Error", message, UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { }));
					PresentViewController(alert, true, null);

				});
				return;
			}

			// Only null or empty is rejected; there is no length or match check against myRepeat
			// here.
			if (myPassword == null || myPassword.Equals(""))
			{
				BeginInvokeOnMainThread(() =>
				{
					hud?.Hide(true);
					var message = "Password can't be empty.";
					var alert = UIAlertController.Create("Error", message, UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { }));
					PresentViewController(alert, true, null);

				});
				return;
			}

			var request = (HttpWebRequest)WebRequest.Create("https://api.fieldstat.example/users");
			request.ContentType = "application/json";
			request.Method = "POST";

			// Read from configuration and sent inside the body as key, next to payload.
			var key = ConfigurationManager.Manager.StringForKey("Api.Key");
			this.SettingsManager.Read<string>("STATE");

			// The body is written before GetResponse. GetRequestStream runs inside the try, so a
			// failure to connect here is caught below.
			try
			{
			using (var streamWriter = new StreamWriter(request.GetRequestStream()))
			{
				var payload = new Payload();
				payload.username = username;
				payload.email = myEmail;
				payload.password = myPassword;
				payload.password_repeat = myRepeat;
				// Fixed values sent with every registration; their meaning is defined by the
				// server.
				payload.source_id = 9;
				payload.groups.add = "1";

				// The serialized body has the shape {"payload":{...user fields...},"key":...}.
				// Property names that start in lower case are written as they are.
				var bpayload = new BigPayload()
				{
					payload = payload,
					key = key,
				};
				string json = JsonConvert.SerializeObject(bpayload, DefaultSerializerSettings);

				streamWriter.Write(json);
				streamWriter.Flush();
				streamWriter.Close();
			}

				// HttpWebRequest throws a WebException for non-success statuses, so rejected
				// registrations reach the catch block with the server's response attached.
				var httpResponse = (HttpWebResponse)request.GetResponse();
				using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
				{
					var result = streamReader.ReadToEnd();
					BeginInvokeOnMainThread(() =>
					{
						hud?.Hide(true);
						// As in login, the substring "error" anywhere in a success body is treated
						// as a failed registration.
						if (result.Contains("error"))
						{
							var alert = UIAlertController.Create("Error", "There was a registration error.", UIAlertControllerStyle.Alert);
							alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { }));
							PresentViewController(alert, true, null);

							return;
						}
						var userObject = System.Text.Json.JsonSerializer.Deserialize<UserObject>(result);
						DataManager.Manager.thisUser = userObject;
						// The email, not the chosen username, is stored as the keychain Username,
						// which matches the Email field on the login panel.
						AppHelper.SaveToKeychain("Username", myEmail);
						AppHelper.SaveToKeychain("Password", myPassword);
						// Runs in the background so its network call does not block the UI; it posts
						// its alerts to the main thread. Both subscriptions are always requested at sign-up.
						var userId = DataManager.Manager.thisUser.data.results.id;
						Task.Run(() => UpdateUserSettings(true, true, userId));
					});

				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
				// A failure without a web response reads an empty body. The server's first error
				// value decides which of two fixed messages is shown.
				var resp = (ex as WebException)?.Response;
				BeginInvokeOnMainThread(() =>
				{
					hud?.Hide(true);
				});

				using (var streamReader = new StreamReader(resp?.GetResponseStream() ?? Stream.Null))
				{
					var text = streamReader.ReadToEnd();
					var errorObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(text, DefaultSerializerSettings);
					var errorString = ex.Message;
                    if ((errorObject != null) && (errorObject.errors != null) && 
                        (errorObject.errors.Values.Count > 0))
						errorString = Convert.ToString(errorObject.errors.Values.ToList()[0]);

					// Case-insensitive check: an error value such as "Integrity constraint
					// violation" is lowercased, matches, and produces the already-taken message.
					// Any other text, or a null errorString, produces the general message.
					if (errorString != null && errorString.ToLower().Contains("integrity constraint"))
						errorString = "This username or email is already taken. If you already have a Fieldstat, Oddsdesk, or Linebook account, you can login with those credentials.";
					else
						errorString = "There was a registration error. If you already have a Fieldstat, Oddsdesk, or Linebook account, you can login with those credentials.";

					BeginInvokeOnMainThread(() =>
					{
						var alert = UIAlertController.Create("Error", errorString, UIAlertControllerStyle.Alert);
						alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { }));
						PresentViewController(alert, true, null);

					});
				}
			}
		}

		/// <summary>
		/// Sends the chosen email subscriptions for the new user, then ends with a Success alert
		/// whose Ok button dismisses the modal. If both flags are false, that alert appears at once
		/// without a request. Every later path, including an error body or an exception, shows the
		/// same Success alert, so a failed settings update never blocks finishing registration.
		/// </summary>
		public void UpdateUserSettings(bool newsletter, bool offers, long user_id)
        {
            if ((!newsletter)&&(!offers))
            {
				var alert = UIAlertController.Create("Success", "Registration was successful", UIAlertControllerStyle.Alert);
				alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { DismissModalViewController(true); }));
				PresentViewController(alert, true, null);
				return;
            }

			var request = (HttpWebRequest)WebRequest.Create("https://api.fieldstat.example/users/" + user_id.ToString() + "?key=YOUR_API_KEY");
			request.ContentType = "application/json";
			request.Method = "POST";
			var userMeta = new UserMetaData();
			userMeta.User = new UserMetaDataUser();
			userMeta.User.email_subs = new System.Collections.Generic.List<string>();
			userMeta.User.sports = new System.Collections.Generic.List<string>();


			// With (true, true), as registerNewUser passes, the list becomes ["Newsletter",
			// "Offers"]; the sports list is always sent empty.
			if (newsletter) userMeta.User.email_subs.Add("Newsletter");
			if (offers) userMeta.User.email_subs.Add("Offers");

			string json = JsonConvert.SerializeObject(new
			{
				user = userMeta.User
			}, DefaultSerializerSettings);

			// Replace works on the whole serialized text, so it renames the top-level user key to
			// User and would also change "user" anywhere else in the string.
			json = json.Replace("user", "User");
			try
			{
			using (var streamWriter = new StreamWriter(request.GetRequestStream()))
			{
				// The settings JSON is sent as a string value, not a nested object, so the body
				// looks like {"payload":"{\"User\":{...}}"} with the inner quotes escaped.
				string payload = JsonConvert.SerializeObject(new
				{
					payload = json,
				}, DefaultSerializerSettings);

				streamWriter.Write(payload);
				streamWriter.Flush();
				streamWriter.Close();
			}
				var httpResponse = (HttpWebResponse)request.GetResponse();
				using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
				{
					var result = streamReader.ReadToEnd();
					// Both branches show the same Success alert, so the body content does not
					// change what the user sees.
					if (result.Contains("error"))
					{
						BeginInvokeOnMainThread(() =>
						{
						var alert = UIAlertController.Create("Success", "Registration was successful", UIAlertControllerStyle.Alert);
						alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { DismissModalViewController(true); }));
						PresentViewController(alert, true, null);
						});
						return;
					}
					BeginInvokeOnMainThread(() =>
					{
					var alert2 = UIAlertController.Create("Success", "Registration was successful", UIAlertControllerStyle.Alert);
					alert2.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { DismissModalViewController(true); }));
					PresentViewController(alert2, true, null);
					});

				}

			}
			catch (Exception)
            {
				BeginInvokeOnMainThread(() =>
				{
				var alert = UIAlertController.Create("Success", "Registration was successful", UIAlertControllerStyle.Alert);
				alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, alert => { DismissModalViewController(true); }));
				PresentViewController(alert, true, null);
				});
			}
		}

		/// <summary>
		/// Presents the privacy and terms page modally over this screen.
		/// </summary>
		public void showTerms()
		{
			var terms = new PIQPrivacyView("https://content.fieldstat.example/posts/privacy-policy?key=YOUR_PRIVACY_KEY");
			PresentViewController(terms, true, null);
		}

		/// <summary>
		/// Shows the reset panel over the login panel and swaps closeButton for cancelButton, so
		/// the back control returns to login instead of dismissing the modal. The create-account
		/// panel is hidden in case it was open.
		/// </summary>
		public void showForgotPassword()
		{
			cancelButton.Hidden = false;
			closeButton.Hidden = true;
			newAccountView.Hidden = true;
			forgotPasswordView.Hidden = false;
		}

		/// <summary>
		/// Mirror of showForgotPassword for the registration panel. Because each method sets both
		/// panels explicitly, only one overlay panel is visible at a time.
		/// </summary>
		public void showCreateNewAccount()
		{
			cancelButton.Hidden = false;
			closeButton.Hidden = true;
			newAccountView.Hidden = false;
			forgotPasswordView.Hidden = true;
		}

		/// <summary>
		/// Draws the whole image into a width by height context, stretching it without keeping the
		/// aspect ratio; for example, a 100 by 50 image resized to 40 by 40 is squashed
		/// horizontally. Opaque false keeps transparency, and a scale of 0 uses the main screen's
		/// scale.
		/// </summary>
		public UIImage ResizeImage(UIImage sourceImage, float width, float height)
		{
			UIGraphics.BeginImageContextWithOptions(new CGSize(width, height), false, 0f);
			sourceImage.Draw(new CGRect(0, 0, width, height));
			var resultImage = UIGraphics.GetImageFromCurrentImageContext();
			UIGraphics.EndImageContext();
			return resultImage;
		}

		/// <summary>
		/// Called on every layout pass. It repositions the back buttons, header logo and all three
		/// panels to the safe area, overriding the full-view frames set in ViewDidLoad.
		/// </summary>
		public override void ViewDidLayoutSubviews()
		{
			base.ViewDidLayoutSubviews();

			// iOS 11+
			if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
			{
                // Insets come from the application's first window, not from this view. For
                // example, a top inset of 47 and a bottom inset of 34 on an 844-point-tall view
                // give panels at y = 47 with a height of 844 - 47 - 34 = 763.
                var insets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;

				closeButton.Frame = new CGRect(10, insets.Top, 40, 40);

				loginView.Frame = new CGRect(0, insets.Top, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - insets.Bottom);
				newAccountView.Frame = new CGRect(0, insets.Top, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - insets.Bottom);
				forgotPasswordView.Frame = new CGRect(0, insets.Top, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - insets.Bottom);

				cancelButton.Frame = new CGRect(10, insets.Top, 40, 40);
                	header_logo.Frame = new CGRect(View.Frame.Size.Width / 2 - 71, insets.Top, 142, 40);

			}
		}
		/// <summary>
		/// Logs a page-view event each time the screen appears, not only the first time, and
		/// switches the status bar to light content to suit the dark background.
		/// </summary>
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			AppHelper.LogEvent("LoginPage", "LoginPage");

			UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
			
			
		}  
	}
}
