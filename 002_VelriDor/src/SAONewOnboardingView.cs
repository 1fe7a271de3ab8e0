/*
 * Runs a multi-screen onboarding flow inside one view controller by clearing a single container
 * view and rebuilding it for each screen. The screens are an intro image, sign-up, log-in,
 * password reset, state selection, primary and alternate sportsbooks, favorite teams, notification
 * permission and a subscription upsell. Sign-up, log-in and reset requests run on thread-pool
 * threads with blocking web calls, and they report back through alerts posted to the main thread.
 * A successful sign-up or log-in stores the user on the shared data manager and saves the
 * credentials to the keychain. Teams are requested in ViewDidLoad and books in ViewDidAppear, and
 * the later screens block on those requests. The purchase button's title is built from store
 * product data and remote-config strings, with a one-shot retry when the product has not loaded
 * yet.
 */
using System;
using Foundation;
using ObjCRuntime;
using UIKit;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text.Json;
using System.Net;
using CoreGraphics;
using Newtonsoft.Json;
using System.Linq;
using System.IO;
using Firebase.RemoteConfig;
using Firebase.Analytics;
using StoreKit;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using OneSignalSDK.DotNet;
using UserNotifications;
using System.ComponentModel.DataAnnotations;
using RestSharp;

namespace VelriDor
{

	/// <summary>
	/// Navigation is done by calling another setup method from a button handler; each screen method
	/// removes every subview of main_view before adding its own controls, so only one screen's
	/// controls are attached at a time, and per-screen buttons are fresh locals rather than fields.
	/// </summary>
	public class SAONewOnboardingView : RGViewController, IUICollectionViewDelegate, IUIScrollViewDelegate
	{
		/// <summary>
		/// Single container that every screen clears and refills; its frame follows the
		/// controller's view only through ViewDidLayoutSubviews, and the screen builders read its
		/// width and height to lay out their controls.
		/// </summary>
		UIView main_view = new UIView();

		/// <summary>
		/// Scroll view for the intro image; its frame is set during layout, while its content size
		/// comes from the scaled image height in ViewDidLoad.
		/// </summary>
		UIScrollView page1_scroll = new UIScrollView();
		UIScrollView page2_scroll = new UIScrollView();
		UIScrollView page3_scroll = new UIScrollView();

		UIImageView tabs1;
		UIImageView tabs2;
		UIImageView tabs3;

		UIImageView onboarding1;
		UIImageView onboarding2;
		UIView onboarding3;

		UIView background3 = new UIView();

		/// <summary>
		/// Read from the app delegate when the controller is constructed; ViewDidLoad subscribes to
		/// its fetch events and setupBuyButton reads the offered product from it.
		/// </summary>
		SAOIAPManager iapManager = ((AppDelegate)UIApplication.SharedApplication.Delegate)?.iapManager;

		/// <summary>
		/// Shared progress overlay shown by log-in and by the first product miss in setupBuyButton;
		/// every hide goes through a null check, so hiding before any HUD exists does nothing.
		/// </summary>
		MTMBProgressHUD hud;

		UIButton next1;
		UIButton next2;

		UIButton skip;

		/// <summary>
		/// Created once in ViewDidLoad and reattached by the upsell screen, so the title set by
		/// setupBuyButton stays on it across rebuilds.
		/// </summary>
		UIButton buyButton;
		/// <summary>
		/// Product offered on the upsell screen; it stays null until the store data is available,
		/// and the buy handler ignores taps while it is null.
		/// </summary>
		public SKProduct currentCTA;

		bool myOnlyLast;

		UILabel price_label = new UILabel();

		/// <summary>
		/// Holds the one-shot 5-second timer that retries setupBuyButton after the first time no
		/// product is found.
		/// </summary>
		NSTimer updatingTimer;

		public UIActivityIndicatorView activityIndicator = new UIActivityIndicatorView();

		/// <summary>
		/// Cleared on the first product miss so that the loading HUD and retry timer are created at
		/// most once, however often setupBuyButton runs again.
		/// </summary>
		bool firstTime = true;

		/// <summary>
		/// Books load started by ViewDidAppear when no books are cached; setupBooksSelect waits on
		/// it before building its list.
		/// </summary>
		Task booktask;
		UIScrollView teamScrollView = new UIScrollView();

		/// <summary>
		/// Teams shown as chips in the bottom strip of the favorites screen; it is cleared and
		/// refilled from saved preferences each time that screen is built, then changed by
		/// teamChanged.
		/// </summary>
		List<SAOTeam> selectedTeams = new List<SAOTeam>();
		UICollectionView collectionView;

		/// <summary>
		/// Team request for the default sport, started in ViewDidLoad; the favorites screen reads
		/// its Result, which blocks until the request finishes.
		/// </summary>
		Task<SAOTeamRecordsRootObject> teamtask;
		/// <summary>
		/// Sport whose teams fill the grid; its lowercased hashtag is passed to each team data
		/// source and decides which sport button is highlighted.
		/// </summary>
		Sport currentSport = new Sport();

		/// <summary>
		/// Bottom strip of selected-team chips; updateTeamScroll shows or hides it and moves it
		/// below the grid.
		/// </summary>
		UIView selected_view;

		/// <summary>
		/// Container of the favorites screen; updateTeamScroll uses its height to resize the grid.
		/// </summary>
		UIView team_view;

		public SAONewOnboardingView(bool onlyLast = false)
		{
			myOnlyLast = onlyLast;
		}
		public override UIStatusBarStyle PreferredStatusBarStyle() => UIStatusBarStyle.DarkContent;

		/// <summary>
		/// Reapplies the frames that depend on the final view size and safe-area insets; on systems
		/// below 11.0 nothing is positioned here. The intro page starts 92 points down and stops 70
		/// points above the bottom inset, leaving room for the 50-point button 60 points above that
		/// inset; with a height of 844 and a bottom inset of 34, the scroll view is 648 tall and
		/// the button's y is 750.
		/// </summary>
		public override void ViewDidLayoutSubviews()
		{
			base.ViewDidLayoutSubviews();
			EdgesForExtendedLayout = UIRectEdge.None;
			if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
			{
				UIEdgeInsets padding = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
				main_view.Frame = View.Frame;
				background3.Frame = new CGRect(View.Frame.Size.Width * 2, 0, View.Frame.Size.Width, View.Frame.Size.Height);
				page1_scroll.Frame = new CGRect(0, 92, View.Frame.Size.Width, View.Frame.Size.Height - 92 - padding.Bottom - 70);
				// next1 is created only after the await in ViewDidLoad resumes, so layout passes
				// that run earlier find it null and skip it.
				next1?.Frame = new CGRect(20, View.Frame.Size.Height - padding.Bottom - 60, View.Frame.Size.Width - 40, 50);
			}
		}

		/// <summary>
		/// The team request starts before the await so that it runs while preferences load. The
		/// intro image is created before the await, but the Get Started button, the intro page and
		/// the store-event handlers are set up only once readAllPreferences completes.
		/// </summary>
		public override async void ViewDidLoad()
		{
			base.ViewDidLoad();

			View.BackgroundColor = UIColor.Clear.FromHexString("191b36");

			// The default sport's teams are requested here so that the favorites screen, several
			// screens later, usually finds them ready.
			teamtask = DataManager.Manager.GetTeamsBySport("nfl");

			View.AddSubview(main_view);

			onboarding1 = getImageView("new_onboarding1");

			await DataManager.Manager.readAllPreferences();

			next1 = new UIButton();
			next1.SetTitle("Get Started", UIControlState.Normal);
			next1.SetTitleColor(Constants.Color.SAOOnboardingBG, UIControlState.Normal);
			next1.BackgroundColor = Constants.Color.SAODarkAccent;
			next1.Layer.CornerRadius = 10;
			next1.Layer.MasksToBounds = true;
			next1.Layer.BorderWidth = 1;
			next1.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;

			page1_scroll.AddSubview(onboarding1);
			// The content height is the image height after getImageView scales it to the view
			// width, so a tall image scrolls vertically inside the page.
			page1_scroll.ContentSize = new CGSize(View.Frame.Size.Width, onboarding1.Frame.Size.Height);

			activityIndicator.ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.Large;
			activityIndicator.Color = UIColor.Gray;
			activityIndicator.HidesWhenStopped = true;

			// The spinner is centred on the view here, but it is attached only when the upsell
			// screen adds it to main_view.
			activityIndicator.Center = View.Center;

			page1_scroll.ShowsHorizontalScrollIndicator = false;
			page1_scroll.ShowsVerticalScrollIndicator = false;
			main_view.AddSubviews(page1_scroll, next1);

			buyButton = new UIButton();
			buyButton.SetTitleColor(Constants.Color.SAOOnboardingBG, UIControlState.Normal);
			buyButton.BackgroundColor = Constants.Color.SAODarkAccent;
			buyButton.Layer.CornerRadius = 10;
			buyButton.Layer.MasksToBounds = true;
			buyButton.Layer.BorderWidth = 1;
			buyButton.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;

			// A user who is already known skips sign-up and goes straight to state selection with
			// the Back button hidden; otherwise the sign-up screen is shown.
			next1.TouchUpInside += (sender, e) =>
			{
				if (DataManager.Manager.thisUser != null)
				{
					setupLocationSelect(false);
				}
				else
				{
					setupSignUpView();
				}
			};

			// Success and failure are handled the same way: either event re-runs setupBuyButton on
			// the main thread and hides any loading HUD, and setupBuyButton then reads whatever
			// product the manager holds.
			iapManager.ProductsFetched += (s, e) =>
			{
				BeginInvokeOnMainThread(() =>
				{
					setupBuyButton();
					hud?.Hide(true);
				});
			};
			iapManager.FetchFailed += (s, e) =>
			{
				BeginInvokeOnMainThread(() =>
				{
					setupBuyButton();
					hud?.Hide(true);
				});
			};
		}

		/// <summary>
		/// Builds the sign-up form at fixed y offsets inside a scroll view that starts 120 points
		/// down and has a 600-point content height, so the form can scroll when less room than that
		/// is visible. Skip leads to state selection with a Back button, and the other buttons lead
		/// to log-in, the privacy page or the registration request.
		/// </summary>
		void setupSignUpView()
		{
			UIEdgeInsets padding = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
			nfloat myWidth = main_view.Frame.Width - 40;
			foreach (UIView view in main_view.Subviews)
			{
				view.RemoveFromSuperview();
			}

			main_view.BackgroundColor = UIColor.White;
			// This local hides the skip field; each screen makes its own button.
			UIButton skip = new UIButton(UIButtonType.Custom);
			var stringAttributes = new UIStringAttributes
			{
				UnderlineStyle = NSUnderlineStyle.Single,
				ForegroundColor = Constants.Color.SAOPropcastGray
			};
			var attrString = new NSAttributedString("Skip", stringAttributes);
			skip.SetAttributedTitle(attrString, UIControlState.Normal);
			skip.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;

			UILabel title_label = AppHelper.getLabel(UIFont.SystemFontOfSize(24, UIFontWeight.Bold), "Sign Up", UITextAlignment.Center, UIColor.Black, 1);
			title_label.Frame = new CGRect(20, 0, myWidth, 40);

			UILabel description_label = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Medium), "Create a free account to follow your favorite teams, track the latest odds and get live scoring updates.", UITextAlignment.Center, UIColor.Gray, 0);
			description_label.LineBreakMode = UILineBreakMode.WordWrap;
			description_label.Frame = new CGRect(40, 40, myWidth, 60);

			UITextField emailTextField = new UITextField()
			{
				Placeholder = "Email"
			};
			UITextField passwordTextField = new UITextField()
			{
				Placeholder = "Password",
				SecureTextEntry = true
			};

			emailTextField.Frame = new CGRect(20, 120, myWidth, 50);
			passwordTextField.Frame = new CGRect(20, 180, myWidth, 50);

			emailTextField.BackgroundColor = Constants.Color.SAOLightGrayBG;
			passwordTextField.BackgroundColor = Constants.Color.SAOLightGrayBG;
			emailTextField.Layer.CornerRadius = 8;
			emailTextField.Layer.MasksToBounds = true;
			passwordTextField.Layer.CornerRadius = 8;
			passwordTextField.Layer.MasksToBounds = true;

			UIView padding_view = new UIView(new CGRect(0, 0, 10, 40));
			emailTextField.LeftView = padding_view;
			emailTextField.LeftViewMode = UITextFieldViewMode.Always;
			emailTextField.AutocorrectionType = UITextAutocorrectionType.No;
			emailTextField.AutocapitalizationType = UITextAutocapitalizationType.None;
			emailTextField.TextContentType = UITextContentType.Password;
			emailTextField.KeyboardType = UIKeyboardType.EmailAddress;
			UIView padding_view_2 = new UIView(new CGRect(0, 0, 10, 40));
			passwordTextField.LeftView = padding_view_2;
			passwordTextField.LeftViewMode = UITextFieldViewMode.Always;
			passwordTextField.AutocorrectionType = UITextAutocorrectionType.No;
			passwordTextField.AutocapitalizationType = UITextAutocapitalizationType.None;
			passwordTextField.TextContentType = UITextContentType.Username;
			passwordTextField.KeyboardType = UIKeyboardType.EmailAddress;

			emailTextField.ShouldReturn += (textField2) =>
			{
				textField2.ResignFirstResponder();
				return true;
			};

			passwordTextField.ShouldReturn += (textField2) =>
			{
				textField2.ResignFirstResponder();
				return true;
			};

			UIButton createAccountButton = new UIButton(UIButtonType.RoundedRect);
			createAccountButton.SetTitle("Create Account", UIControlState.Normal);
			createAccountButton.BackgroundColor = Constants.Color.SAOLightAccent;
			createAccountButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			createAccountButton.Frame = new CGRect(20, 310, myWidth, 50);
			createAccountButton.Layer.CornerRadius = 8;
			createAccountButton.Layer.MasksToBounds = true;


			UILabel already_account_label = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Medium), "Already have an account?", UITextAlignment.Left, UIColor.Black, 1);


			UIButton login = new UIButton(UIButtonType.RoundedRect);
			var myString = new NSMutableAttributedString("Log In");
			myString.AddAttribute(UIStringAttributeKey.UnderlineStyle,
				NSNumber.FromInt32((int)NSUnderlineStyle.Single),
				new NSRange(0, myString.Length));
			login.SetAttributedTitle(myString, UIControlState.Normal);
			login.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);

			already_account_label.Frame = new CGRect(20, 400, myWidth, 20);
			// Both controls are sized to fit first, and then the pair is centred as one row. With
			// a 180-point label and a 50-point link, the row is 240 wide; on a 390-point view the
			// label starts at 195 − 120 = 75 and the link at 75 + 180 + 10 = 265.
			already_account_label.SizeToFit();
			login.Frame = new CGRect(myWidth / 2, 400, 100, 20);
			login.SizeToFit();

			nfloat labelWidth = already_account_label.Frame.Width + login.Frame.Width + 10;

			already_account_label.Frame = new CGRect(main_view.Frame.Width / 2 - (labelWidth / 2), 400, already_account_label.Frame.Width, 20);
			login.Frame = new CGRect(already_account_label.Frame.X + already_account_label.Frame.Width + 10, 400, login.Frame.Width, 20);

			UILabel sign_up_label = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Medium), "By signing up, you agree to the", UITextAlignment.Center, UIColor.Gray, 1);
			sign_up_label.Frame = new CGRect(20, 450, myWidth, 20);

			UIButton terms = new UIButton(UIButtonType.RoundedRect);
			var myString2 = new NSMutableAttributedString("Privacy Policy and Terms");
			myString2.AddAttribute(UIStringAttributeKey.UnderlineStyle,
				NSNumber.FromInt32((int)NSUnderlineStyle.Single),
				new NSRange(0, myString2.Length));
			terms.SetAttributedTitle(myString2, UIControlState.Normal);
			terms.SetTitleColor(Constants.Color.SAOMediumGray, UIControlState.Normal);
			terms.Frame = new CGRect(20, 470, myWidth, 20);

			UIScrollView myContainerView = new UIScrollView();
			myContainerView.AddSubviews(title_label, description_label, emailTextField, passwordTextField, createAccountButton, already_account_label, login, sign_up_label, terms);

			main_view.AddSubview(myContainerView);
			main_view.AddSubview(skip);
			skip.Frame = new CGRect(main_view.Frame.Width - 100, padding.Top, 80, 40);

			// The scroll area runs from 120 points down to the bottom safe-area inset, while the
			// Skip button sits at the top inset above it.
			myContainerView.Frame = new CGRect(0, 120, main_view.Frame.Width, main_view.Frame.Height - 120 - padding.Bottom);
			myContainerView.ContentSize = new CGSize(main_view.Frame.Width, 600);

			// Skipping sign-up shows state selection with a Back button, which returns here.
			skip.TouchUpInside += (sender, e) =>
			{
				setupLocationSelect(true);
			};

			login.TouchUpInside += (sender, e) =>
			{
				setupLoginView();
			};

			// The field texts are read inside a main-thread block because UIKit controls belong to
			// the main thread, and the blocking registration request then runs on a thread-pool
			// thread.
			createAccountButton.TouchUpInside += (sender, e) =>
			{
				BeginInvokeOnMainThread(() =>
				{
					string email = emailTextField.Text;
					string pass1 = passwordTextField.Text;
					string pass2 = passwordTextField.Text;
					Task.Run(() =>
					{
						registerNewUser(email, pass1, pass2);
					});
				});
			};

			terms.TouchUpInside += (sender, e) =>
			{
				showTerms();
			};
		}

		/// <summary>
		/// Runs on a background thread and blocks on the web request. Each validation failure posts
		/// an alert to the main thread and returns before any request is made. The response is
		/// judged by its body: any body containing the text "error" counts as a failure even when
		/// the status code succeeds. Exceptions, including non-success status codes, show a message
		/// chosen from the server's first error value.
		/// </summary>
		public void registerNewUser(string myEmail, string myPassword, string myRepeat)
		{
			if (!IsValidEmail(myEmail))
			{
				BeginInvokeOnMainThread(() =>
				{
				UIAlertController alert = UIAlertController.Create("Error", "Invalid email format. Please check it and try again.", UIAlertControllerStyle.Alert);
				alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Cancel, (alert) => { }));
				PresentViewController(alert, true, null);
				});
				return;
			}
			if (myPassword == null || myPassword.Equals(""))
			{
				BeginInvokeOnMainThread(() =>
				{
				UIAlertController alert = UIAlertController.Create("Error", "Password can't be empty.", UIAlertControllerStyle.Alert);
				alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Cancel, (alert) => { }));
				PresentViewController(alert, true, null);
				});
				return;
			}

			// The content type is set before GetRequestStream, because headers can no longer
			// change once the request stream is opened.
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://api.fieldline.example/users");
			httpWebRequest.ContentType = "application/json";
			httpWebRequest.Method = "POST";

			string apiKeyString = ConfigurationManager.Manager.StringForKey("Api.Key");

			try
			{
			using(StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
			{
				Payload payload = new Payload();
				// The username is the fixed prefix followed by the current Unix timestamp, so two
				// sign-ups in the same second would get the same username.
				payload.username = "sao_app_user_" + AppHelper.GetCurrentUnixTimestamp();
				payload.email = myEmail;
				payload.password = myPassword;
				payload.password_repeat = myRepeat;
				payload.source_id = 9;
				payload.groups.add = "1";

				// The user fields are wrapped in an outer object that also carries the API key
				// from configuration.
				BigPayload superPayload = new BigPayload();
				superPayload.payload = payload;
				superPayload.key = apiKeyString;

				// Serialized with the shared camel-case resolver, so the JSON property names start
				// with a lowercase letter.
				string json = JsonConvert.SerializeObject(superPayload, DefaultSerializerSettings);
				streamWriter.Write(json);
				streamWriter.Flush();
				streamWriter.Close();
			}

				// For an HTTP error status, GetResponse throws a WebException, so those replies
				// are handled in the catch block, where the error body is read from the
				// exception's response.
				var response = (HttpWebResponse)httpWebRequest.GetResponse();
				using(var streamReader = new StreamReader(response.GetResponseStream()))
				{
					var result = streamReader.ReadToEnd();
					BeginInvokeOnMainThread(() =>
					{
						if (result.Contains("error"))
						{
							UIAlertController alert = UIAlertController.Create("Error", "There was a registration error.", UIAlertControllerStyle.Alert);
							alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Cancel, (alert) => { }));
							PresentViewController(alert, true, null);
						}
						else
						{
							AppHelper.LogEvent("ios_onboarding_newuser", "ios_onboarding_newuser", null, null);
							// System.Text.Json matches property names case-sensitively by default,
							// unlike the Newtonsoft reads of error bodies in this class.
							UserObject myUser = System.Text.Json.JsonSerializer.Deserialize<UserObject>(result);
							DataManager.Manager.thisUser = myUser;
							AppHelper.SaveToKeychain("Username", myEmail);
							AppHelper.SaveToKeychain("Password", myPassword);

							// Settings are sent in the background with both subscriptions on and
							// the new user's id, and state selection appears without waiting for
							// that request.
							Task.Run(() =>
							{
								UpdateUserSettings(true, true, DataManager.Manager.thisUser.data.results.id);
							});

							setupLocationSelect(false);
						}
					});
				}
			}
			catch (Exception ex)
			{
				// A failure without a web response reads an empty body and gets the generic message.
				using(var streamReader = new StreamReader((ex as WebException)?.Response?.GetResponseStream() ?? Stream.Null))
				{
					// The first value in the error map replaces the exception message. A value
					// such as "Integrity constraint violation", lowercased, contains "integrity
					// constraint" and selects the already-taken message; any other text gets the
					// general registration message.
					ErrorObject errorResult = JsonConvert.DeserializeObject<ErrorObject>(streamReader.ReadToEnd(), DefaultSerializerSettings);
					string myError = ex.Message;
					if (errorResult?.errors != null && errorResult.errors.Values.Count > 0)
					{
						myError = Convert.ToString(errorResult.errors.Values.ToList()[0]);
					}
					BeginInvokeOnMainThread(() =>
					{
						UIAlertController alert;
						if (myError != null && myError.ToLower().Contains("integrity constraint"))
						{
							alert = UIAlertController.Create("Error", "This username or email is already taken. If you already have a Fieldline, Linewatch, or VelriDor account, you can login with those credentials.", UIAlertControllerStyle.Alert);
						}
						else
						{
							alert = UIAlertController.Create("Error", "There was a registration error. If you already have a Fieldline, Linewatch, or VelriDor account, you can login with those credentials.", UIAlertControllerStyle.Alert);
						}
						alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Cancel, (alert) => { }));
						PresentViewController(alert, true, null);
					});
				}
			}
		}
		/// <summary>
		/// Builds an email_subs list holding "Newsletter", "Offers", both or neither, and leaves
		/// the sports list empty. The user object is serialized, the string replace turns the
		/// camel-cased "user" key into "User", and that JSON text is sent as the string value of a
		/// "payload" field, so the request body carries JSON inside a JSON string. Nothing from the
		/// response is used, and exceptions from GetResponse are swallowed.
		/// </summary>
		public void UpdateUserSettings(bool newsletter, bool offers, long user_id)
		{
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://api.fieldline.example/users/" + user_id.ToString() + "?key=YOUR_API_KEY");
			httpWebRequest.ContentType = "application/json";
			httpWebRequest.Method = "POST";
			UserMetaData metaData = new UserMetaData();
			metaData.User = new UserMetaDataUser();
			metaData.User.email_subs = new List<string>();
			metaData.User.sports = new List<string>();
			if (newsletter)
			{
				metaData.User.email_subs.Add("Newsletter");
			}

			if (offers)
			{
				metaData.User.email_subs.Add("Offers");
			}

			string postBody = JsonConvert.SerializeObject(new
			{ user = metaData.User }, DefaultSerializerSettings);
			postBody = postBody.Replace("user",
			"User");

			// The request stream is opened outside the try, so a connection failure here leaves
			// the method and ends up in the task that Task.Run created.
			using(StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
			{
				string json = JsonConvert.SerializeObject(new
				{ payload = postBody }, DefaultSerializerSettings);

				streamWriter.Write(json);
				streamWriter.Flush();
				streamWriter.Close();
			}

			try
			{
				var response = (HttpWebResponse)httpWebRequest.GetResponse();
				using(var streamReader = new StreamReader(response.GetResponseStream()))
				{
					var result = streamReader.ReadToEnd().Contains("error");

				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Presents the privacy-policy page modally over the onboarding screen, which stays
		/// underneath it.
		/// </summary>
		public void showTerms()
		{
			SAOPrivacyView privacy = new SAOPrivacyView("https://content.fieldline.example/posts/privacy-policy?key=YOUR_PRIVACY_KEY");
			PresentViewController(privacy, true, null);
		}

		/// <summary>
		/// Same layout as sign-up, with a forgot-password link added, and the email and password
		/// prefilled from keychain entries that an earlier sign-up or log-in saved. Sign Up returns
		/// to the sign-up screen, and Skip goes to state selection with a Back button.
		/// </summary>
		void setupLoginView()
		{
			UIEdgeInsets padding = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
			nfloat myWidth = main_view.Frame.Width - 40;
			foreach (UIView view in main_view.Subviews)
			{
				view.RemoveFromSuperview();
			}

			main_view.BackgroundColor = UIColor.White;
			UIButton skip = new UIButton(UIButtonType.Custom);
			var stringAttributes = new UIStringAttributes
			{
				UnderlineStyle = NSUnderlineStyle.Single,
				ForegroundColor = Constants.Color.SAOPropcastGray
			};
			var attrString = new NSAttributedString("Skip", stringAttributes);
			skip.SetAttributedTitle(attrString, UIControlState.Normal);
			skip.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;

			UILabel title_label = AppHelper.getLabel(UIFont.SystemFontOfSize(24, UIFontWeight.Bold), "Log In", UITextAlignment.Center, UIColor.Black, 1);
			title_label.Frame = new CGRect(20, 0, myWidth, 40);

			UILabel description_label = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Medium), "Log in to follow your favorite teams, track the latest odds and get live scoring updates.", UITextAlignment.Center, UIColor.Gray, 0);
			description_label.LineBreakMode = UILineBreakMode.WordWrap;
			description_label.Frame = new CGRect(40, 40, myWidth, 60);

			UITextField emailTextField = new UITextField()
			{
				Placeholder = "Email"
			};
			UITextField passwordTextField = new UITextField()
			{
				Placeholder = "Password",
				SecureTextEntry = true
			};

			emailTextField.Frame = new CGRect(20, 120, myWidth, 50);
			passwordTextField.Frame = new CGRect(20, 180, myWidth, 50);

			emailTextField.BackgroundColor = Constants.Color.SAOLightGrayBG;
			passwordTextField.BackgroundColor = Constants.Color.SAOLightGrayBG;
			emailTextField.Layer.CornerRadius = 8;
			emailTextField.Layer.MasksToBounds = true;
			passwordTextField.Layer.CornerRadius = 8;
			passwordTextField.Layer.MasksToBounds = true;

			emailTextField.ShouldReturn += (textField2) =>
			{
				textField2.ResignFirstResponder();
				return true;
			};
			// The keychain's Username entry holds the email address that was entered, so it
			// prefills the email field.
			string username = AppHelper.GetFromKeychain("Username");
			if (username != null)
			{
				emailTextField.Text = username;
			}

			UIView padding_view = new UIView(new CGRect(0, 0, 10, 40));
			emailTextField.LeftView = padding_view;
			emailTextField.LeftViewMode = UITextFieldViewMode.Always;
			emailTextField.AutocorrectionType = UITextAutocorrectionType.No;
			emailTextField.AutocapitalizationType = UITextAutocapitalizationType.None;
			emailTextField.TextContentType = UITextContentType.Password;
			emailTextField.KeyboardType = UIKeyboardType.EmailAddress;
			UIView padding_view_2 = new UIView(new CGRect(0, 0, 10, 40));
			passwordTextField.LeftView = padding_view_2;
			passwordTextField.LeftViewMode = UITextFieldViewMode.Always;
			passwordTextField.AutocorrectionType = UITextAutocorrectionType.No;
			passwordTextField.AutocapitalizationType = UITextAutocapitalizationType.None;
			passwordTextField.TextContentType = UITextContentType.Username;
			passwordTextField.KeyboardType = UIKeyboardType.EmailAddress;

			passwordTextField.ShouldReturn += (textField2) =>
			{
				textField2.ResignFirstResponder();
				return true;
			};

			// If a password was saved, it prefills the password field, so a returning user can log
			// in with one tap.
			string favorites = AppHelper.GetFromKeychain("Password");
			if (favorites != null)
			{
				passwordTextField.Text = favorites;
			}

			UIButton forgotButton = new UIButton();
			forgotButton.Frame = new CGRect(20, 240, myWidth - 40, 30);
			forgotButton.SetTitle("Forgot password?", UIControlState.Normal);
			forgotButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			forgotButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			forgotButton.TitleLabel.Font = UIFont.SystemFontOfSize(14);

			forgotButton.TouchUpInside += (sender, e) =>
			{
				showForgotPassword();
			};

			UIButton loginButton = new UIButton(UIButtonType.RoundedRect);
			loginButton.SetTitle("Log In", UIControlState.Normal);
			loginButton.BackgroundColor = Constants.Color.SAOLightAccent;
			loginButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			loginButton.Frame = new CGRect(20, 310, myWidth, 50);
			loginButton.Layer.CornerRadius = 8;
			loginButton.Layer.MasksToBounds = true;


			UILabel dont_account_label = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Medium), "Don't have an account?", UITextAlignment.Left, UIColor.Black, 1);


			UIButton sign_up = new UIButton(UIButtonType.RoundedRect);
			var myString = new NSMutableAttributedString("Sign Up");
			myString.AddAttribute(UIStringAttributeKey.UnderlineStyle,
				NSNumber.FromInt32((int)NSUnderlineStyle.Single),
				new NSRange(0, myString.Length));
			sign_up.SetAttributedTitle(myString, UIControlState.Normal);
			sign_up.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);

			dont_account_label.Frame = new CGRect(20, 400, myWidth, 20);
			dont_account_label.SizeToFit();
			sign_up.Frame = new CGRect(myWidth / 2, 400, 100, 20);
			sign_up.SizeToFit();

			nfloat labelWidth = dont_account_label.Frame.Width + sign_up.Frame.Width + 10;

			dont_account_label.Frame = new CGRect(main_view.Frame.Width / 2 - (labelWidth / 2), 400, dont_account_label.Frame.Width, 20);
			sign_up.Frame = new CGRect(dont_account_label.Frame.X + dont_account_label.Frame.Width + 10, 400, sign_up.Frame.Width, 20);

			UIScrollView myContainerView = new UIScrollView();
			myContainerView.AddSubviews(title_label, description_label, emailTextField, passwordTextField, dont_account_label, forgotButton, loginButton, sign_up);

			main_view.AddSubview(myContainerView);
			main_view.AddSubview(skip);
			skip.Frame = new CGRect(main_view.Frame.Width - 100, padding.Top, 80, 40);

			myContainerView.Frame = new CGRect(0, 120, main_view.Frame.Width, main_view.Frame.Height - 120 - padding.Bottom);
			myContainerView.ContentSize = new CGSize(main_view.Frame.Width, 600);

			skip.TouchUpInside += (sender, e) =>
			{
				setupLocationSelect(true);
			};

			sign_up.TouchUpInside += (sender, e) =>
			{
				setupSignUpView();
			};

			// Two main-thread blocks are queued in order: the HUD appears first, then the fields
			// are read and the blocking log-in starts on a thread-pool thread, so the HUD is
			// already up during the request.
			loginButton.TouchUpInside += (sender, e) =>
			{
				BeginInvokeOnMainThread(() =>
				{
					hud = ShowHUD(View, "Please Wait", "Logging In");
				});
				BeginInvokeOnMainThread(() =>
				{
					string username_string = emailTextField.Text;
					string password_string = passwordTextField.Text;

					Task.Run(() =>
					{
						login(username_string, password_string);
					});
				});
			};
		}

		/// <summary>
		/// Builds the reset screen; Back returns to the log-in screen, and Send Email reads the
		/// field and runs the reset request on a thread-pool thread.
		/// </summary>
		public void showForgotPassword()
		{
			UIButton back = new UIButton(UIButtonType.Custom);

			back.SetTitle("Back", UIControlState.Normal);
			back.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;
			back.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);

			UIEdgeInsets padding = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
			nfloat myWidth = main_view.Frame.Width - 40;
			foreach (UIView view in main_view.Subviews)
			{
				view.RemoveFromSuperview();
			}

			main_view.BackgroundColor = UIColor.White;

			UILabel title_label = AppHelper.getLabel(UIFont.SystemFontOfSize(24, UIFontWeight.Bold), "Reset Password", UITextAlignment.Center, UIColor.Black, 1);
			title_label.Frame = new CGRect(20, 130, myWidth, 40);

			UILabel description_label = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Medium), "We'll email you a link to reset your password.", UITextAlignment.Center, UIColor.Gray, 0);
			description_label.LineBreakMode = UILineBreakMode.WordWrap;
			description_label.Frame = new CGRect(40, 180, myWidth, 60);

			UITextField emailTextField = new UITextField()
			{
				Placeholder = "Email"
			};

			emailTextField.Frame = new CGRect(20, 250, myWidth, 50);

			emailTextField.BackgroundColor = Constants.Color.SAOLightGrayBG;
			emailTextField.Layer.CornerRadius = 8;
			emailTextField.Layer.MasksToBounds = true;

			emailTextField.ShouldReturn += (textField2) =>
			{
				textField2.ResignFirstResponder();
				return true;
			};

			UIView padding_view = new UIView(new CGRect(0, 0, 10, 40));
			emailTextField.LeftView = padding_view;
			emailTextField.LeftViewMode = UITextFieldViewMode.Always;
			emailTextField.AutocorrectionType = UITextAutocorrectionType.No;
			emailTextField.AutocapitalizationType = UITextAutocapitalizationType.None;
			emailTextField.TextContentType = UITextContentType.Password;
			emailTextField.KeyboardType = UIKeyboardType.EmailAddress;

			UIButton forgotButton = new UIButton(UIButtonType.RoundedRect);
			forgotButton.SetTitle("Send Email", UIControlState.Normal);
			forgotButton.BackgroundColor = Constants.Color.SAOLightAccent;
			forgotButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			forgotButton.Frame = new CGRect(20, 310, myWidth, 50);
			forgotButton.Layer.CornerRadius = 8;
			forgotButton.Layer.MasksToBounds = true;

			UIScrollView myContainerView = new UIScrollView();
			myContainerView.AddSubviews(title_label, description_label, emailTextField, forgotButton);

			back.Frame = new CGRect(main_view.Frame.Width - 100, padding.Top, 80, 40);

			main_view.AddSubview(myContainerView);
			main_view.AddSubview(back);
			back.Frame = new CGRect(main_view.Frame.Width - 100, padding.Top, 80, 40);

			myContainerView.Frame = new CGRect(0, 120, main_view.Frame.Width, main_view.Frame.Height - 120 - padding.Bottom);
			myContainerView.ContentSize = new CGSize(main_view.Frame.Width, 600);

			back.TouchUpInside += (sender, e) =>
			{
				setupLoginView();
			};

			forgotButton.TouchUpInside += (sender, e) =>
			{
				BeginInvokeOnMainThread(() =>
				{
					string reset = emailTextField.Text;
					Task.Run(() =>
					{
						reset_password(reset);

					});
				});
			};
		}

		/// <summary>
		/// Blocking log-in run on a thread-pool thread. The username and password are posted as
		/// camel-cased JSON, and a response body containing "error" counts as a failure. On success
		/// the user is stored, the credentials go to the keychain, and the push service is logged
		/// in with the user id when every link to it is present. A subscriber tag is set to "1" or
		/// "0" depending on whether the data manager reports product 1000, and then state selection
		/// is shown without a Back button.
		/// </summary>
		public void login(string username, string password)
		{
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://api.fieldline.example/auth-external?key=YOUR_API_KEY");
			httpWebRequest.ContentType = "application/json";
			httpWebRequest.Method = "POST";

			string apiKeyString = ConfigurationManager.Manager.StringForKey("Api.Key");

			try
			{
			using(StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
			{
				string json = JsonConvert.SerializeObject(new
				{ username = username, password = password }, DefaultSerializerSettings);

				streamWriter.Write(json);
				streamWriter.Flush();
				streamWriter.Close();
			}

				var response = (HttpWebResponse)httpWebRequest.GetResponse();
				using(var streamReader = new StreamReader(response.GetResponseStream()))
				{
					var result = streamReader.ReadToEnd();
					BeginInvokeOnMainThread(() =>
					{
						hud?.Hide(true);
					});
					if (result.Contains("error"))
					{
						BeginInvokeOnMainThread(() =>
						{
							hud?.Hide(true);
							UIAlertController alert = UIAlertController.Create("Error", "Login error. Please check your username and password and try again later", UIAlertControllerStyle.Alert);
							alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Cancel, (alert) => { }));
							PresentViewController(alert, true, null);
						});
					}
					else
					{
						UserObject myUser = System.Text.Json.JsonSerializer.Deserialize<UserObject>(result);
						DataManager.Manager.thisUser = myUser;
						AppHelper.SaveToKeychain("Username", username);
						AppHelper.SaveToKeychain("Password", password);

						// Each link in the chain is checked, because an empty or partial user
						// reply would otherwise fail before the push login.
						if (myUser != null && myUser.data != null &&
							myUser.data.results != null && myUser.data.results.id != null)
						{
							OneSignal.Login(myUser.data.results.id.ToString());
						}
						if (DataManager.Manager.hasProductWithId(1000))
						{
							OneSignal.User.AddTag("subscriber", "1");
						}
						else
						{
							OneSignal.User.AddTag("subscriber", "0");
						}
						BeginInvokeOnMainThread(() =>
						{
							hud?.Hide(true);
							setupLocationSelect(false);
						});
					}
				}
			}
			catch (Exception ex)
			{
				// The response is null when the failure carried no web reply; the reader then gets
				// an empty stream, and Newtonsoft returns null for empty text, so the null checks
				// below keep ex.Message.
				var response = (ex as WebException)?.Response;
				BeginInvokeOnMainThread(() =>
				{
					hud?.Hide(true);
				});
				using(var streamReader = new StreamReader(response?.GetResponseStream() ?? Stream.Null))
				{
					ErrorObject errorResult = JsonConvert.DeserializeObject<ErrorObject>(streamReader.ReadToEnd(), DefaultSerializerSettings);
					string myError = ex.Message;
					if (errorResult?.errors != null && errorResult.errors.Values.Count > 0)
					{
						myError = Convert.ToString(errorResult.errors.Values.ToList()[0]);
					}
					BeginInvokeOnMainThread(() =>
					{
						UIAlertController alert = UIAlertController.Create("Error", "Login error. Please check your username and password and try again later", UIAlertControllerStyle.Alert);
						alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Cancel, (alert) => { }));
						PresentViewController(alert, true, null);
					});
				}
			}
		}

		/// <summary>
		/// Delegates to the data-annotations email attribute; sign-up and password reset both call
		/// it before sending anything.
		/// </summary>
		public bool IsValidEmail(string source)
		{
			return new EmailAddressAttribute().IsValid(source);
		}
		/// <summary>
		/// Reports "Sent" when the server accepts the request, and an error otherwise.
		/// </summary>
		void reset_password(string myEmail)
		{
			if (!IsValidEmail(myEmail))
			{
				BeginInvokeOnMainThread(() =>
				{
				UIAlertController alert = UIAlertController.Create("Error", "Invalid email format. Please check it and try again.", UIAlertControllerStyle.Alert);
				alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Cancel, (alert) => { }));
				PresentViewController(alert, true, null);
				});
				return;
			}

			try
			{
				// The email is sent as a form-encoded field. RestSharp's Execute reports HTTP and
				// transport failures through the response instead of throwing, so IsSuccessful
				// decides between the two alerts, and the catch covers only exceptions that escape
				// Execute.
				var client = new RestClient("https://www.velridor.example/forgot-password");

				var request = new RestRequest();
				request.Method = RestSharp.Method.Post;
				request.AddHeader("Content-Type", "application/x-www-form-urlencoded");

				request.AddParameter("email", myEmail, true);
				var response = client.Execute(request);
				System.Console.WriteLine(response.Content);
				var sent = response.IsSuccessful;

				BeginInvokeOnMainThread(() =>
				{
					UIAlertController alert = UIAlertController.Create(sent ? "Sent" : "Error", sent ? "Check your email" : "Unable to send the email. Please try again later.", UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Cancel, (alert) => { }));
					PresentViewController(alert, true, null);
				});
			}
			catch (Exception e)
			{
				BeginInvokeOnMainThread(() =>
				{
					// The alert shows the full exception text, including its type and stack trace.
					UIAlertController alert = UIAlertController.Create("Error", e.ToString(), UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Cancel, (alert) => { }));
					PresentViewController(alert, true, null);
				});
			}
		}

		/// <summary>
		/// Shows the list of US states with an optional Back button that returns to sign-up.
		/// Continue and Skip both lead to the primary-book screen, and any state chosen is handled
		/// inside the table's data source.
		/// </summary>
		public void setupLocationSelect(bool showBack)
		{
			foreach (UIView view in main_view.Subviews)
			{
				view.RemoveFromSuperview();
			}

			main_view.BackgroundColor = UIColor.White;
			UIEdgeInsets padding = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
			nfloat myWidth = main_view.Frame.Width - 40;
			UIButton skip = new UIButton(UIButtonType.Custom);
			var stringAttributes = new UIStringAttributes
			{
				UnderlineStyle = NSUnderlineStyle.Single,
				ForegroundColor = Constants.Color.SAOPropcastGray
			};
			var attrString = new NSAttributedString("Skip", stringAttributes);
			skip.SetAttributedTitle(attrString, UIControlState.Normal);
			skip.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;

			UIButton back = new UIButton(UIButtonType.Custom);
			var attrString2 = new NSAttributedString("Back", stringAttributes);
			back.SetAttributedTitle(attrString2, UIControlState.Normal);
			back.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			if (!showBack)
			{
				back.Hidden = true;
			}
			else
			{
				back.Hidden = false;
			}

			UIImageView numImageView = new UIImageView();
			numImageView.Image = UIImage.FromBundle("tabs_1");
			// The 134-point step indicator is centred: 134 / 2 uses integer division and gives 67,
			// so on a 390-point view it starts at x 128, 50 points below the top inset.
			numImageView.Frame = new CGRect(main_view.Frame.Width / 2 - (134 / 2), padding.Top + 50, 134, 5);

			UILabel title_label = AppHelper.getLabel(UIFont.SystemFontOfSize(24, UIFontWeight.Bold), "Personalize Your Betting Experience", UITextAlignment.Center, UIColor.Black, 0);
			title_label.Frame = new CGRect(20, 0, myWidth, 60);

			UILabel description_label = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Medium), "Select your location to stay up-to-date on the latest odds and offers available to you.", UITextAlignment.Center, UIColor.Gray, 0);
			description_label.LineBreakMode = UILineBreakMode.WordWrap;
			description_label.Frame = new CGRect(20, 60, myWidth, 60);

			SAOStatesTableDataSource dataSource = new SAOStatesTableDataSource(DataManager.Manager.GetUsStates().ToList());

			UITableView tableView = new UITableView();
			tableView.Source = dataSource;
			tableView.ReloadData();

			UIButton continueButton = new UIButton(UIButtonType.RoundedRect);
			continueButton.SetTitle("Continue", UIControlState.Normal);
			continueButton.BackgroundColor = Constants.Color.SAOLightAccent;
			continueButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			continueButton.Layer.CornerRadius = 8;
			continueButton.Layer.MasksToBounds = true;

			UIView myContainerView = new UIView();
			myContainerView.AddSubviews(title_label, description_label, tableView, continueButton);
			main_view.AddSubview(myContainerView);
			main_view.AddSubview(skip);
			main_view.AddSubview(numImageView);
			main_view.AddSubview(back);
			back.Frame = new CGRect(20, padding.Top, 80, 40);
			skip.Frame = new CGRect(main_view.Frame.Width - 100, padding.Top, 80, 40);

			// The container starts 120 points down and ends at the bottom inset. The table fills
			// the space from 130 to 70 above the container's bottom, and the button sits 60 above
			// it. For an 844-point view with a 34-point inset, the container is 690 tall, the
			// table is 490 tall and the button's y is 630.
			myContainerView.Frame = new CGRect(0, 120, main_view.Frame.Width, main_view.Frame.Height - 120 - padding.Bottom);
			tableView.Frame = new CGRect(0, 130, myContainerView.Frame.Size.Width, myContainerView.Frame.Height - 130 - 70);
			continueButton.Frame = new CGRect(20, myContainerView.Frame.Height - 60, myWidth, 50);

			skip.TouchUpInside += (sender, e) =>
			{
				setupBooksSelect();
			};

			back.TouchUpInside += (sender, e) =>
			{
				setupSignUpView();
			};

			continueButton.TouchUpInside += (sender, e) =>
			{
				setupBooksSelect();
			};
		}

		/// <summary>
		/// Shows the book list for picking a primary sportsbook. The data source's second argument
		/// is true here and false on the alternate-books screen. Continue and Skip both lead to the
		/// alternate-books screen.
		/// </summary>
		public void setupBooksSelect()
		{
			foreach (UIView view in main_view.Subviews)
			{
				view.RemoveFromSuperview();
			}
			UIEdgeInsets padding = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
			nfloat myWidth = main_view.Frame.Width - 40;
			UIButton skip = new UIButton(UIButtonType.Custom);
			var stringAttributes = new UIStringAttributes
			{
				UnderlineStyle = NSUnderlineStyle.Single,
				ForegroundColor = Constants.Color.SAOPropcastGray
			};
			var attrString = new NSAttributedString("Skip", stringAttributes);
			skip.SetAttributedTitle(attrString, UIControlState.Normal);
			skip.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;

			UIButton back = new UIButton(UIButtonType.Custom);
			var attrString2 = new NSAttributedString("Back", stringAttributes);
			back.SetAttributedTitle(attrString2, UIControlState.Normal);
			back.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;

			UIImageView numImageView = new UIImageView();
			numImageView.Image = UIImage.FromBundle("tabs_2");
			numImageView.Frame = new CGRect(main_view.Frame.Width / 2 - (134 / 2), padding.Top + 50, 134, 5);

			UILabel title_label = AppHelper.getLabel(UIFont.SystemFontOfSize(24, UIFontWeight.Bold), "Primary Sportsbook", UITextAlignment.Center, UIColor.Black, 0);
			title_label.Frame = new CGRect(20, 0, myWidth, 60);

			UILabel description_label = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Medium), "Select the main sportsbook you use.", UITextAlignment.Center, UIColor.Gray, 0);
			description_label.LineBreakMode = UILineBreakMode.WordWrap;
			description_label.Frame = new CGRect(20, 60, myWidth, 60);

			// Blocks the calling thread, which is the main thread when reached from a button,
			// until the books load from ViewDidAppear finishes, so the list below is built from
			// the loaded books; when no load was started, the cached list is used as is.
			if (booktask != null)
			{
				booktask.Wait();
			}


			SAOBooksTableDataSource dataSource = new SAOBooksTableDataSource(DataManager.Manager.allBooksList, true);

			UITableView tableView = new UITableView();
			tableView.Source = dataSource;
			tableView.ReloadData();

			UIButton continueButton = new UIButton(UIButtonType.RoundedRect);
			continueButton.SetTitle("Continue", UIControlState.Normal);
			continueButton.BackgroundColor = Constants.Color.SAOLightAccent;
			continueButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			continueButton.Layer.CornerRadius = 8;
			continueButton.Layer.MasksToBounds = true;

			UIView myContainerView = new UIView();
			myContainerView.AddSubviews(title_label, description_label, tableView, continueButton);
			main_view.AddSubview(myContainerView);
			main_view.AddSubview(skip);
			main_view.AddSubview(numImageView);
			main_view.AddSubview(back);
			back.Frame = new CGRect(20, padding.Top, 80, 40);
			skip.Frame = new CGRect(main_view.Frame.Width - 100, padding.Top, 80, 40);

			myContainerView.Frame = new CGRect(0, 120, main_view.Frame.Width, main_view.Frame.Height - 120 - padding.Bottom);
			tableView.Frame = new CGRect(0, 130, myContainerView.Frame.Size.Width, myContainerView.Frame.Height - 130 - 70);
			continueButton.Frame = new CGRect(20, myContainerView.Frame.Height - 60, myWidth, 50);

			skip.TouchUpInside += (sender, e) =>
			{
				setupSecondaryBooksSelect();
			};

			// Back hides the location screen's own Back button for a user who is known, matching
			// how that screen is reached from Get Started, log-in or sign-up.
			back.TouchUpInside += (sender, e) =>
			{
				if (DataManager.Manager.thisUser != null)
				{
					setupLocationSelect(false);
				}
				else
				{
					setupLocationSelect(true);
				}
			};

			continueButton.TouchUpInside += (sender, e) =>
			{
				setupSecondaryBooksSelect();
			};
		}

		/// <summary>
		/// Shows the same book list for choosing alternate sportsbooks; Back returns to the primary
		/// choice, and Continue and Skip both open team favorites.
		/// </summary>
		void setupSecondaryBooksSelect()
		{
			foreach (UIView view in main_view.Subviews)
			{
				view.RemoveFromSuperview();
			}
			UIEdgeInsets padding = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
			nfloat myWidth = main_view.Frame.Width - 40;
			UIButton skip = new UIButton(UIButtonType.Custom);
			var stringAttributes = new UIStringAttributes
			{
				UnderlineStyle = NSUnderlineStyle.Single,
				ForegroundColor = Constants.Color.SAOPropcastGray
			};
			var attrString = new NSAttributedString("Skip", stringAttributes);
			skip.SetAttributedTitle(attrString, UIControlState.Normal);
			skip.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;

			UIButton back = new UIButton(UIButtonType.Custom);
			var attrString2 = new NSAttributedString("Back", stringAttributes);
			back.SetAttributedTitle(attrString2, UIControlState.Normal);
			back.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;

			UIImageView numImageView = new UIImageView();
			numImageView.Image = UIImage.FromBundle("tabs_3");
			numImageView.Frame = new CGRect(main_view.Frame.Width / 2 - (134 / 2), padding.Top + 50, 134, 5);

			UILabel title_label = AppHelper.getLabel(UIFont.SystemFontOfSize(24, UIFontWeight.Bold), "Alternate Sportsbooks", UITextAlignment.Center, UIColor.Black, 0);
			title_label.Frame = new CGRect(20, 0, myWidth, 60);

			UILabel description_label = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Medium), "Select the other sportsbooks you use.", UITextAlignment.Center, UIColor.Gray, 0);
			description_label.LineBreakMode = UILineBreakMode.WordWrap;
			description_label.Frame = new CGRect(20, 60, myWidth, 60);

			SAOBooksTableDataSource dataSource = new SAOBooksTableDataSource(DataManager.Manager.allBooksList, false);

			UITableView tableView = new UITableView();
			tableView.Source = dataSource;
			tableView.ReloadData();

			UIButton continueButton = new UIButton(UIButtonType.RoundedRect);
			continueButton.SetTitle("Continue", UIControlState.Normal);
			continueButton.BackgroundColor = Constants.Color.SAOLightAccent;
			continueButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			continueButton.Layer.CornerRadius = 8;
			continueButton.Layer.MasksToBounds = true;

			UIView myContainerView = new UIView();
			myContainerView.AddSubviews(title_label, description_label, tableView, continueButton);
			main_view.AddSubview(myContainerView);
			main_view.AddSubview(skip);
			main_view.AddSubview(numImageView);
			main_view.AddSubview(back);
			back.Frame = new CGRect(20, padding.Top, 80, 40);
			skip.Frame = new CGRect(main_view.Frame.Width - 100, padding.Top, 80, 40);

			myContainerView.Frame = new CGRect(0, 120, main_view.Frame.Width, main_view.Frame.Height - 120 - padding.Bottom);
			tableView.Frame = new CGRect(0, 130, myContainerView.Frame.Size.Width, myContainerView.Frame.Height - 130 - 70);
			continueButton.Frame = new CGRect(20, myContainerView.Frame.Height - 60, myWidth, 50);

			skip.TouchUpInside += (sender, e) =>
			{
				setupTeamFavoritesSelect();
			};

			back.TouchUpInside += (sender, e) =>
			{
				setupBooksSelect();
			};

			continueButton.TouchUpInside += (sender, e) =>
			{
				setupTeamFavoritesSelect();
			};
		}

		/// <summary>
		/// Called by the team data source when a cell is toggled. A null team is ignored. Selecting
		/// appends without checking for an entry already in the list, so the same team can be
		/// listed twice, and each deselect removes one copy. The strip is rebuilt after every
		/// change.
		/// </summary>
		public void teamChanged(SAOTeam team, bool isSelected)
		{
			if (team == null)
			{
				return;
            }

			if (isSelected)
			{
				selectedTeams.Add(team);
			}
			else
			{
				// Deselect matches on the logo URL ignoring case (on city and mascot for a team
				// without a logo) and removes only the first match.
				SAOTeam selected = null;
				foreach (SAOTeam current in selectedTeams)
				{
					if (current.logo != null ? current.logo.ToLower().Equals(team.logo?.ToLower()) : current.city == team.city && current.mascot == team.mascot)
					{
						selected = current;
						break;
					}
				}

				if (selected != null)
				{
					selectedTeams.Remove(selected);
				}
			}

			updateTeamScroll();
		}

		/// <summary>
		/// Shows the teams of the current sport in a grid, with a row of sport buttons that reload
		/// the grid, a search field and a strip of selected teams. current_teams_root is a local
		/// captured by the search and sport handlers, so after a sport switch the search filters
		/// the new sport's teams. Before the first build, the default sport's request is waited on,
		/// and the saved favorites of every onboarding sport are preselected.
		/// </summary>
		void setupTeamFavoritesSelect()
		{
			foreach (UIView view in main_view.Subviews)
			{
				view.RemoveFromSuperview();
			}

			main_view.BackgroundColor = UIColor.White;
			currentSport = (Sport)DataManager.Manager.GetSport((long)Constants.Sport.NFL);

			SAOTeamRecordsRootObject current_teams_root = new SAOTeamRecordsRootObject();

			UIEdgeInsets padding = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
			nfloat myWidth = main_view.Frame.Width - 40;
			UIButton skip = new UIButton(UIButtonType.Custom);
			var stringAttributes = new UIStringAttributes
			{
				UnderlineStyle = NSUnderlineStyle.Single,
				ForegroundColor = Constants.Color.SAOPropcastGray
			};
			var attrString = new NSAttributedString("Skip", stringAttributes);
			skip.SetAttributedTitle(attrString, UIControlState.Normal);
			skip.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;

			UIButton back = new UIButton(UIButtonType.Custom);
			var attrString2 = new NSAttributedString("Back", stringAttributes);
			back.SetAttributedTitle(attrString2, UIControlState.Normal);
			back.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;

			UILabel title_label = AppHelper.getLabel(UIFont.SystemFontOfSize(24, UIFontWeight.Bold), "Select Favorite Teams", UITextAlignment.Center, UIColor.Black, 0);
			title_label.Frame = new CGRect(20, 0, myWidth, 60);

			var searchTextField = new UITextField()
			{
				Placeholder = "Search"
			};

			searchTextField.Frame = new CGRect(20, 70, myWidth, 50);

			searchTextField.BackgroundColor = Constants.Color.SAOLightGrayBG;
			searchTextField.Layer.CornerRadius = 8;
			searchTextField.Layer.MasksToBounds = true;

			UIView searchpadding_view = new UIView(new CGRect(0, 0, 10, 40));
			searchTextField.LeftView = searchpadding_view;
			searchTextField.LeftViewMode = UITextFieldViewMode.Always;
			searchTextField.AutocorrectionType = UITextAutocorrectionType.No;
			searchTextField.AutocapitalizationType = UITextAutocapitalizationType.None;
			searchTextField.TextContentType = UITextContentType.Password;
			searchTextField.KeyboardType = UIKeyboardType.EmailAddress;
			searchTextField.ReturnKeyType = UIReturnKeyType.Search;

			searchTextField.ShouldReturn += (textField2) =>
			{
				textField2.ResignFirstResponder();
				return true;
			};

			// An empty field restores the full list sorted by city. Otherwise a team is kept when
			// its lowercased city, hashtag or mascot contains the typed text; for example, "buf"
			// matches the city "Buffalo".
			searchTextField.EditingChanged += (object sender, EventArgs e) =>
			{
				if (searchTextField.Text.Equals(""))
				{
					var dataSourceOrdered = new OnboardingTeamsDataSource(this, current_teams_root.data.OrderBy(arg => arg.city).ToList());
					dataSourceOrdered.sport = currentSport.Hashtag.ToLower();
					collectionView.DataSource = dataSourceOrdered;
					collectionView.ReloadData();
					return;
				}
				else
				{
					var search = searchTextField.Text;
					var searchedData = current_teams_root.data.Where(arg1 => arg1.city.ToLower().Contains(search) || arg1.hashtag.ToLower().Contains(search) || arg1.mascot.ToLower().Contains(search)).OrderBy(arg => arg.city).ToList();
					var searchedDataSource = new OnboardingTeamsDataSource(this, searchedData);
					searchedDataSource.sport = currentSport.Hashtag.ToLower();
					collectionView.DataSource = searchedDataSource;
				}

				collectionView.ReloadData();
			};

			// Repeats the filtering when editing ends, so the grid matches the final text.
			searchTextField.EditingDidEnd += (object sender, EventArgs e) =>
			{
				if (searchTextField.Text.Equals(""))
				{
					var dataSourceOrdered = new OnboardingTeamsDataSource(this, current_teams_root.data.OrderBy(arg => arg.city).ToList());
					dataSourceOrdered.sport = currentSport.Hashtag.ToLower();
					collectionView.DataSource = dataSourceOrdered;
					collectionView.ReloadData();
					return;
				}
				else
				{
					var search = searchTextField.Text;
					var searchedData = current_teams_root.data.Where(arg1 => arg1.city.ToLower().Contains(search) || arg1.hashtag.ToLower().Contains(search) || arg1.mascot.ToLower().Contains(search)).OrderBy(arg => arg.city).ToList();
					var searchedDataSource = new OnboardingTeamsDataSource(this, searchedData);
					searchedDataSource.sport = currentSport.Hashtag.ToLower();
					collectionView.DataSource = searchedDataSource;
				}

				collectionView.ReloadData();
			};

			// Each cell is half the view width minus 25 and 125 points tall; a 390-point view
			// gives 170-point cells.
			var width = View.Frame.Width / 2 - 25;
			var height = 125;

			AlternatingFlowLayout flow = new AlternatingFlowLayout(width, height);

			UIScrollView buttons = new UIScrollView();
			List<UIButton> sportsButtons = new List<UIButton>();
			buttons.Frame = new CGRect(20, 135, myWidth, 30);

			// Each sport button is sized to its title plus 20 points, with 10 points between
			// buttons, and offset sums those widths into the scroll content size. For titles 40
			// and 50 wide, the buttons are 60 and 70 wide at x 0 and 70, and the content width is
			// 150.
			float offset = 0;
			for (int i = 0; i < DataManager.Manager.SAOOnboardingSports.Count; i++)
			{

				var sport = DataManager.Manager.SAOOnboardingSports[i];

				var button = new UIButton();
				button.SetTitle(sport.Hashtag, UIControlState.Normal);
				button.TitleLabel.Font = UIFont.SystemFontOfSize(14, UIFontWeight.Semibold);
				button.Layer.CornerRadius = 8;
				button.Layer.MasksToBounds = true;
				button.Frame = new CGRect(offset, 0, 65, 30);
				button.SizeToFit();
				button.Frame = new CGRect(offset, 0, button.Frame.Size.Width + 20, 30);
				offset += (float)(button.Frame.Size.Width + 10);
				buttons.AddSubview(button);
				sportsButtons.Add(button);
				if (sport.Id == currentSport.Id)
				{
					button.BackgroundColor = UIColor.Black;
					button.SetTitleColor(UIColor.White, UIControlState.Normal);
				}
				else
				{
					button.BackgroundColor = Constants.Color.SAOLightGrayBG;
					button.SetTitleColor(UIColor.Black, UIControlState.Normal);
				}

				// Tapping a sport clears the search text, which does not fire EditingChanged when
				// set in code. It saves the preferred sport when the manager knows it and
				// recolours the buttons by index, because sportsButtons is filled in the same
				// order as SAOOnboardingSports. It then fetches that sport's teams.
				button.TouchUpInside += (sender, e) =>
				{
					searchTextField.Text = "";
					ISport myPreferred = DataManager.Manager.GetSport(sport.Id);
					if (myPreferred != null)
					{
						DataManager.Manager.PreferredSport = myPreferred;
					}
					for (int i = 0; i < DataManager.Manager.SAOOnboardingSports.Count; i++)
					{
						if (DataManager.Manager.SAOOnboardingSports[i].Id == sport.Id)
						{
							sportsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
							sportsButtons[i].BackgroundColor = UIColor.Black;
						}
						else
						{
							sportsButtons[i].BackgroundColor = Constants.Color.SAOLightGrayBG;
							sportsButtons[i].SetTitleColor(UIColor.Black, UIControlState.Normal);
						}
					}

					currentSport = sport;
					// The continuation runs on a thread-pool thread; UI work is sent to the main
					// thread. A failed request gives no teams, and the grid is then emptied.
					DataManager.Manager.GetTeamsBySport(currentSport.Hashtag.ToLower()).ContinueWith(task =>
					{
						InvokeOnMainThread(() =>
						{
						// A reply without data becomes an empty team list, so the ordering below
						// always has a list to sort.
						SAOTeamRecordsRootObject myData = task.Result?.data != null ? task.Result : new SAOTeamRecordsRootObject { data = new List<SAOTeam>() };
						current_teams_root = myData;
						var dataSource = new OnboardingTeamsDataSource(this, current_teams_root.data.OrderBy(arg => arg.city).ToList());
						dataSource.sport = currentSport.Hashtag.ToLower();
						collectionView.DataSource = dataSource;
						collectionView.ReloadData();
						});
					});
				};
			}

			buttons.ContentSize = new CGSize(offset, 30);

			UIButton continueButton = new UIButton(UIButtonType.RoundedRect);
			continueButton.SetTitle("Continue", UIControlState.Normal);
			continueButton.BackgroundColor = Constants.Color.SAOLightAccent;
			continueButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			continueButton.Layer.CornerRadius = 8;
			continueButton.Layer.MasksToBounds = true;

			UIImageView numImageView = new UIImageView();
			numImageView.Image = UIImage.FromBundle("tabs_4");
			numImageView.Frame = new CGRect(main_view.Frame.Width / 2 - (134 / 2), padding.Top + 50, 134, 5);

			// Blocks until the request from ViewDidLoad finishes; a reply without data falls back
			// to an empty list, in the same way as a sport switch.
			current_teams_root = teamtask.Result?.data != null ? teamtask.Result : new SAOTeamRecordsRootObject { data = new List<SAOTeam>() };
			// Created with the view's frame only as a placeholder; its real frame is set once
			// team_view has been laid out.
			collectionView = new UICollectionView(View.Frame, flow);

			collectionView.BackgroundColor = UIColor.White;
			collectionView.RegisterClassForCell(typeof(SAOTeamCell), "SAOTeamCell");
			var dataSource = new OnboardingTeamsDataSource(this, current_teams_root.data.OrderBy(arg => arg.city).ToList());
			dataSource.sport = currentSport.Hashtag.ToLower();
			collectionView.DataSource = dataSource;
			collectionView.ReloadData();

			selected_view = new UIView();

			UIView divider = new UIView();
			divider.BackgroundColor = UIColor.Clear.FromHexString("e5e5e5", 0.5f);
			divider.Frame = new CGRect(0, 87, main_view.Frame.Width, 1);

			selected_view.BackgroundColor = UIColor.White;

			selected_view.Layer.MasksToBounds = false;
			selected_view.Layer.ShadowOffset = new CGSize(0, -2);
			selected_view.Layer.ShadowRadius = 2;
			selected_view.Layer.ShadowOpacity = 0.2f;
			selected_view.Layer.ShadowColor = UIColor.Black.CGColor;
			selected_view.Hidden = true;

			teamScrollView.Frame = new CGRect(0, 0, myWidth, 88);
			selected_view.AddSubviews(divider, teamScrollView);

			team_view = new UIView();
			team_view.AddSubviews(title_label, searchTextField, continueButton, collectionView, buttons, selected_view);
			main_view.AddSubview(team_view);
			main_view.AddSubview(skip);
			main_view.AddSubview(numImageView);
			main_view.AddSubview(back);
			back.Frame = new CGRect(20, padding.Top, 80, 40);
			skip.Frame = new CGRect(main_view.Frame.Width - 100, padding.Top, 80, 40);

			team_view.Frame = new CGRect(0, 120, main_view.Frame.Width, main_view.Frame.Height - 120 - padding.Bottom);
			// The grid runs from 170 down to 70 above the container's bottom; the strip starts
			// hidden and is placed 10 points below the grid until updateTeamScroll moves it.
			collectionView.Frame = new CGRect(0, 170, team_view.Frame.Size.Width, team_view.Frame.Height - 170 - 70);
			selected_view.Frame = new CGRect(0, collectionView.Frame.GetMaxY() + 10, main_view.Frame.Width, 88);
			continueButton.Frame = new CGRect(20, team_view.Frame.Height - 60, myWidth, 50);
			// Cleared before the saved favorites are added again, so returning to this screen
			// through Back does not list them twice.
			selectedTeams.Clear();

			// Saved favorites are keyed by each sport's lowercased hashtag, and the favorites of
			// every onboarding sport go into one list.
			for (int i = 0; i < DataManager.Manager.SAOOnboardingSports.Count; i++)
			{
				Sport sport = DataManager.Manager.SAOOnboardingSports[i];
				if (DataManager.Manager.userPreferenceData?.teams != null)
				{
					if (DataManager.Manager.userPreferenceData.teams.ContainsKey(sport.Hashtag.ToLower()))
					{
						selectedTeams.AddRange(DataManager.Manager.userPreferenceData.teams[sport.Hashtag.ToLower()]);
					}
				}
			}

			updateTeamScroll();

			// The notification status is read once, blocking, when the screen is built. Skip and
			// Continue both use that snapshot: anything other than authorized leads to the
			// notification screen, and authorized goes straight to the upsell.
			UNAuthorizationStatus pushStatus = new UNAuthorizationStatus();

			pushStatus = AppHelper.CheckPushNotificationStatusAsync().Result;
			// Skip and Continue both start AutoFavorite on a thread-pool thread and move on
			// without waiting for it.
			skip.TouchUpInside += (sender, e) =>
			{
				try
				{
					Task.Run(() =>
					{
						DataManager.Manager.AutoFavorite();
					});
				}
				catch (Exception ex)
                {
                }

				if (pushStatus != UNAuthorizationStatus.Authorized)
				{
					setupNotificationsView();
				}
				else
				{
					setupUpsellView();
				}
            };

			back.TouchUpInside += (sender, e) =>
			{
				setupSecondaryBooksSelect();
			};

			continueButton.TouchUpInside += (sender, e) =>
			{
				try
				{
					Task.Run(() =>
					{
						DataManager.Manager.AutoFavorite();
					});
				}
				catch (Exception ex)
                {
                }

				if (pushStatus != UNAuthorizationStatus.Authorized)
				{
					setupNotificationsView();
				}
				else
				{
					setupUpsellView();
				}
			};
		}

		/// <summary>
		/// Rebuilds the chip strip from selectedTeams. Each chip is 40 points square at x 20, 70,
		/// 120 and so on, with a 24-point logo inset by 8, so the content width is 20 + 50 per
		/// team: 170 for three teams. With teams selected, the grid shrinks to end 170 above the
		/// container's bottom and the strip appears 10 points below it. With none, the strip is
		/// hidden and the grid returns to its full height.
		/// </summary>
		void updateTeamScroll()
		{
			foreach (UIView cyan in teamScrollView.Subviews)
			{
				cyan.RemoveFromSuperview();
			}

			float myIndex = 20;

			if (selectedTeams.Count > 0)
			{
				foreach (SAOTeam team in selectedTeams)
				{
					var myView = new UIView();
					myView.BackgroundColor = UIColor.Clear.FromHexString("A4A4AA", 0.15f);
					myView.Layer.CornerRadius = 20;
					myView.Layer.MasksToBounds = true;

					UIImageView LogoImageView = new UIImageView();
					LogoImageView.ContentMode = UIViewContentMode.ScaleAspectFit;

					myView.AddSubview(LogoImageView);
					teamScrollView.AddSubview(myView);

					if (!string.IsNullOrEmpty(team?.logo))
					{
						// Logos are looked up in the image manager's cache by exact URL match; on
						// a miss, an empty image is shown and the manager loads the logo into this
						// image view on a thread-pool thread.
						List<SAOTeamImage> list = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(team.logo)).ToList();

						if (list.Count > 0)
						{
							LogoImageView.Image = list[0].image;
						}
						else
						{
							LogoImageView.Image = new UIImage();

							Task.Run(() =>
							{
								SAOImageManager.Instance.getTeamData(team.logo, LogoImageView);
							});
						}
					}
					myView.Frame = new CGRect(myIndex, 24, 40, 40);
					LogoImageView.Frame = new CGRect(8, 8, 24, 24);

					myIndex += 50;
				}
				teamScrollView.ContentSize = new CGSize(myIndex, 88);
				selected_view.Hidden = false;
				// For a 690-point container, the grid shrinks from 450 to 350 points and ends at
				// 520, the strip fills 530 to 618, and the Continue button at 630 stays clear of
				// it.
				collectionView.Frame = new CGRect(0, 170, team_view.Frame.Size.Width, team_view.Frame.Height - 170 - 170);
				selected_view.Frame = new CGRect(0, collectionView.Frame.GetMaxY() + 10, main_view.Frame.Width, 88);
			}
			else
			{

				selected_view.Hidden = true;
				collectionView.Frame = new CGRect(0, 170, team_view.Frame.Size.Width, team_view.Frame.Height - 170 - 70);
			}
        }

		/// <summary>
		/// Runs from ViewDidAppear's background task, starts a second task and blocks on its
		/// result. The result is always stored on the app delegate, but the shared books list is
		/// replaced only when the result has data.
		/// </summary>
		void getBooks()
		{
			Task<SAOBooksData> booksTask = Task.Run<SAOBooksData>(() =>
			{
				return DataManager.Manager.getSAOBooks();
			});
			((AppDelegate)UIApplication.SharedApplication.Delegate).myBooksData = booksTask.Result;
			if (((AppDelegate)UIApplication.SharedApplication.Delegate).myBooksData?.data != null)
			{
				DataManager.Manager.allBooksList = ((AppDelegate)UIApplication.SharedApplication.Delegate).myBooksData.data;
			}
		}

		/// <summary>
		/// Fills the buy button from the one-month product the purchase manager holds. With a free
		/// introductory price, the title is the first remote-config string, the period and unit,
		/// then the second string; with strings A and B and a 7-day period, it is "A 7 Day B". With
		/// a paid introduction, the strings become "GET " and the price, so $0.99 for one month
		/// gives "GET  1 Month FOR $0.99". When no product is available yet, the first call shows a
		/// loading HUD and schedules a single retry.
		/// </summary>
		public void setupBuyButton()
		{
			var color = Constants.Color.SAODarkAccent;

			var localized = ((AppDelegate)UIApplication.SharedApplication.Delegate).getRemoteConfig("SalesButtonCTA");
			var cta_1 = ((AppDelegate)UIApplication.SharedApplication.Delegate).getRemoteConfig("SalesButtonTrialCTA1");
			var cta_2 = ((AppDelegate)UIApplication.SharedApplication.Delegate).getRemoteConfig("SalesButtonTrialCTA2");

			currentCTA = iapManager.sao_core_1month_longonboarding;

			DataManager.Manager.showLimited = true;

			if (currentCTA != null)
			{
				BeginInvokeOnMainThread(() =>
				{
					hud?.Hide(true);
				});
				if (currentCTA.IntroductoryPrice != null)
				{


					var payment = currentCTA.IntroductoryPrice.SubscriptionPeriod;
					var price = currentCTA.IntroductoryPrice.Price;
					var description = "";
					if (price.Int32Value == 0)
					{
						description = $"{cta_1} {payment.NumberOfUnits} {unitName(payment.Unit)} {cta_2}";
					}
					else
					{
						cta_1 = $"GET ";
						cta_2 = $"${price}";
						description = $"{cta_1} {payment.NumberOfUnits} {unitName(payment.Unit)} FOR {cta_2}";
					}

					// The split point is the title length minus the length of the trailing string;
					// in the 22-character paid example, the split is at 17, so "$0.99" is the
					// second range.
					buyButton.SetAttributedTitle(setAttributedString(description, description.Length - cta_2.Length, color), UIControlState.Normal);
					price_label.TextColor = Constants.Color.SAODarkAccent;
					price_label.Font = UIFont.SystemFontOfSize(12);
					price_label.Text = $"then ${currentCTA.Price} / mo";
					price_label.TextAlignment = UITextAlignment.Center;

				}
				else
				{
					buyButton.SetTitle($"Get Access ${currentCTA.Price} / mo", UIControlState.Normal);
				}
			}
			else
			{
				if (firstTime)
				{
					firstTime = false;
					// The HUD and timer are created on the main thread; the timer fires once after
					// 5 seconds, and because firstTime is already false, a second miss adds no
					// further HUD or timer.
					BeginInvokeOnMainThread(() =>
					{
						hud = ShowHUD(View, "Please Wait", "Loading");
						updatingTimer = NSTimer.CreateScheduledTimer(5, (timer) =>
						{
							OneTimeAction();
						});
					});
				}
			}
		}

		/// <summary>
		/// Shows a permission page with a full-width image. Allow asks the push service for
		/// permission, passing true, and registers for push through the app delegate only when
		/// permission is granted. Allow and Skip both lead to the upsell, and Back returns to team
		/// favorites.
		/// </summary>
		void setupNotificationsView()
		{
			UIEdgeInsets padding = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
			nfloat myWidth = main_view.Frame.Width - 40;
			foreach (UIView view in main_view.Subviews)
			{
				view.RemoveFromSuperview();
			}

			main_view.BackgroundColor = UIColor.Clear;
			UIButton skip = new UIButton(UIButtonType.Custom);
			var stringAttributes = new UIStringAttributes
			{
				UnderlineStyle = NSUnderlineStyle.Single,
				ForegroundColor = Constants.Color.SAOPropcastGray
			};
			var attrString = new NSAttributedString("Skip", stringAttributes);
			skip.SetAttributedTitle(attrString, UIControlState.Normal);
			skip.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;

			UIButton back = new UIButton(UIButtonType.Custom);
			var attrString2 = new NSAttributedString("Back", stringAttributes);
			back.SetAttributedTitle(attrString2, UIControlState.Normal);
			back.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;

			UIImageView imageView = getImageView("push_onboarding");

			UIButton notificationButton = new UIButton();
			notificationButton.SetTitle("Allow Notifications", UIControlState.Normal);
			notificationButton.SetTitleColor(Constants.Color.SAOOnboardingBG, UIControlState.Normal);
			notificationButton.BackgroundColor = Constants.Color.SAODarkAccent;
			notificationButton.Layer.CornerRadius = 10;
			notificationButton.Layer.MasksToBounds = true;
			notificationButton.Layer.BorderWidth = 1;
			notificationButton.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;

			UIScrollView notifScroll = new UIScrollView();
			notifScroll.AddSubview(imageView);
			notifScroll.ContentSize = new CGSize(View.Frame.Size.Width, imageView.Frame.Size.Height);
			notifScroll.ShowsHorizontalScrollIndicator = false;
			notifScroll.ShowsVerticalScrollIndicator = false;

			main_view.AddSubviews(notifScroll, notificationButton);
			main_view.AddSubview(skip);
			main_view.AddSubview(back);
			back.Frame = new CGRect(20, padding.Top, 80, 40);
			skip.Frame = new CGRect(main_view.Frame.Width - 100, padding.Top, 80, 40);

			notifScroll.Frame = new CGRect(0, padding.Top + 40, View.Frame.Size.Width, View.Frame.Size.Height - padding.Top - 40 - padding.Bottom - 70);
			notificationButton.Frame = new CGRect(20, View.Frame.Size.Height - padding.Bottom - 60, View.Frame.Size.Width - 40, 50);

			notificationButton.TouchUpInside += async (sender, e) =>
			{
				if (await OneSignal.Notifications.RequestPermissionAsync(true))
				{
					((AppDelegate)UIApplication.SharedApplication.Delegate).RegisterForPushNotifications(UIApplication.SharedApplication);
				}
				setupUpsellView();
			};

			skip.TouchUpInside += (sender, e) =>
			{
				setupUpsellView();
			};

			back.TouchUpInside += (sender, e) =>
			{
				setupTeamFavoritesSelect();
			};
		}

		void setupDiscountUpsellView()
		{

		}

		/// <summary>
		/// A user for whom the data manager reports product 1000 is dismissed at once, before
		/// anything is rebuilt. Everyone else gets the upsell image, the reused buy button with the
		/// spinner, and a Skip button that closes the onboarding.
		/// </summary>
		void setupUpsellView()
		{
			if (DataManager.Manager.hasProductWithId(1000))
			{
				DismissModalViewController(true);
				return;
			}
			UIEdgeInsets padding = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
			nfloat myWidth = main_view.Frame.Width - 40;
			foreach (UIView view in main_view.Subviews)
			{
				view.RemoveFromSuperview();
			}

			main_view.BackgroundColor = UIColor.Clear;
			UIButton skip = new UIButton(UIButtonType.Custom);
			var stringAttributes = new UIStringAttributes
			{
				UnderlineStyle = NSUnderlineStyle.Single,
				ForegroundColor = Constants.Color.SAOPropcastGray
			};
			var attrString = new NSAttributedString("Skip", stringAttributes);
			skip.SetAttributedTitle(attrString, UIControlState.Normal);
			skip.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;

			UIImageView imageView = getImageView("picks_upsell");

			buyButton.SetTitleColor(Constants.Color.SAOOnboardingBG, UIControlState.Normal);
			buyButton.BackgroundColor = Constants.Color.SAODarkAccent;
			buyButton.Layer.CornerRadius = 10;
			buyButton.Layer.MasksToBounds = true;
			buyButton.Layer.BorderWidth = 1;
			buyButton.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;

			UIScrollView upsellScroll = new UIScrollView();
			upsellScroll.AddSubview(imageView);
			upsellScroll.ContentSize = new CGSize(View.Frame.Size.Width, imageView.Frame.Size.Height);
			upsellScroll.ShowsHorizontalScrollIndicator = false;
			upsellScroll.ShowsVerticalScrollIndicator = false;

			main_view.AddSubviews(upsellScroll, buyButton, activityIndicator);
			main_view.AddSubview(skip);
			skip.Frame = new CGRect(main_view.Frame.Width - 100, padding.Top, 80, 40);

			upsellScroll.Frame = new CGRect(0, padding.Top + 40, View.Frame.Size.Width, View.Frame.Size.Height - padding.Top - 40 - padding.Bottom - 70);
			buyButton.Frame = new CGRect(20, View.Frame.Size.Height - padding.Bottom - 60, View.Frame.Size.Width - 40, 50);

			// Called after the button is attached, so that a missing product can show its loading
			// HUD over this screen.
			setupBuyButton();

			// A tap does nothing until a product is available. Otherwise the spinner starts, this
			// controller is handed to the app delegate's observer, and the purchase begins; cancel
			// and dismiss below stop the spinner.
			buyButton.TouchUpInside += (sender, e) =>
			{
				if (currentCTA != null)
				{
					activityIndicator.StartAnimating();
					SAOIAPManager iapManager = ((AppDelegate)UIApplication.SharedApplication.Delegate)?.iapManager;
					((AppDelegate)UIApplication.SharedApplication.Delegate).observer.onboardingView = this;
					iapManager.buyProduct(currentCTA);
				}
			};

			skip.TouchUpInside += (sender, e) =>
			{
				DismissModalViewController(true);
			};
		}

		void OneTimeAction()
		{
			BeginInvokeOnMainThread(() =>
			{
				setupBuyButton();
				hud?.Hide(true);
			});
		}

		/// <summary>
		/// Shows an animated HUD on the given view and removes it from its superview once hidden,
		/// so each call creates a fresh HUD.
		/// </summary>
		static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
		{
			var hud = MTMBProgressHUD.ShowHUD(view, true);
			hud.LabelText = title;
			hud.DetailsLabelText = message;
			hud.DidHide += (sender, e) => hud.RemoveFromSuperview();

			return hud;
		}

		public void cancel()
		{
			activityIndicator.StopAnimating();
		}

		public void dismiss()
	    {
			activityIndicator.StopAnimating();
			DismissModalViewController(true);
	    }

	    /// <summary>
	    /// Applies two attribute sets split at length, which must lie between 0 and the text length
	    /// for both ranges to be valid. Both sets use the same colour, a clear background and an
	    /// 18-point bold system font, so the whole title looks the same.
	    /// </summary>
	    public NSMutableAttributedString setAttributedString(string description, int length, UIColor color)
		{
			NSMutableAttributedString myString = new NSMutableAttributedString(description);

			UIStringAttributes localized_string = new UIStringAttributes();
			localized_string.ForegroundColor = color;
			localized_string.BackgroundColor = UIColor.Clear;
			localized_string.Font = UIFont.BoldSystemFontOfSize(18);
			UIStringAttributes cost_to_user = new UIStringAttributes();
			cost_to_user.ForegroundColor = color;
			cost_to_user.BackgroundColor = UIColor.Clear;
			cost_to_user.Font = UIFont.SystemFontOfSize(18, UIFontWeight.Bold);
			myString.SetAttributes(localized_string.Dictionary, new NSRange(0, length));
			myString.SetAttributes(cost_to_user.Dictionary, new NSRange(length, myString.Length - length));

			return myString;
		}

		/// <summary>
		/// Maps a store period unit to the singular word used in the button title; an unknown unit
		/// gives an empty string, which leaves a gap between the count and the next word.
		/// </summary>
		string unitName(SKProductPeriodUnit units)
		{
			string unitName = "";
			switch (units)
			{
				case SKProductPeriodUnit.Day:
					unitName = "Day";
					break;
				case SKProductPeriodUnit.Week:
					unitName = "Week";
					break;
				case SKProductPeriodUnit.Month:
					unitName = "Month";
					break;
				case SKProductPeriodUnit.Year:
					unitName = "Year";
					break;
				default:
					unitName = "";
					break;
			}
			return unitName;
		}

		/// <summary>
		/// Scales a bundled image to the full view width while keeping its aspect ratio. A 375 ×
		/// 1200 image on a 390-point view gets a scale of 1.04 and a height of 1248. The named
		/// image must exist in the bundle, because its size is read directly.
		/// </summary>
		UIImageView getImageView(string image_name)
		{
			UIImageView returnImage = new UIImageView()
			{
				Image = UIImage.FromBundle(image_name)
			};
			CGRect frame = returnImage.Frame;
			float w = (float)returnImage.Image.Size.Width;
			float h = (float)returnImage.Image.Size.Height;
			float scale = (float)(View.Frame.Size.Width / w);
			returnImage.Frame = new CGRect(0, 0, View.Frame.Size.Width, h * scale);

			returnImage.ContentMode = UIViewContentMode.ScaleAspectFit;
			returnImage.Layer.MasksToBounds = true;
			returnImage.ClipsToBounds = true;

			return returnImage;
		}

		/// <summary>
		/// Starts the books load every time the view appears while the shared list is null or
		/// empty, and stores the task in booktask for setupBooksSelect to wait on.
		/// </summary>
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			if (DataManager.Manager.allBooksList == null || DataManager.Manager.allBooksList.Count == 0)
			{
				booktask = Task.Run(() =>
				{
					getBooks();
				});
			}

		}
		/// <summary>
		/// Camel-case resolver shared by the request bodies and by the error-body reads, so
		/// property names are written and matched with a lowercase first letter.
		/// </summary>
		private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
		{
			ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
		};
	}
}
