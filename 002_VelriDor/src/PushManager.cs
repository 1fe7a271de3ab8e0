/*
 * Registers the device for remote notifications, sends the resulting token to the push backend,
 * and turns an incoming notification into navigation in the app. Registration runs in stages:
 * RegisterForPush either registers notification settings, after which
 * DidRegisterUserNotificationSettings requests the token, or it requests the token directly.
 * DidRegisterForRemoteNotifications then hex-encodes the token, updates the registration and
 * subscribes once to a news topic. DidReceiveRemoteNotification extracts the alert text and a
 * route string, and GetPushAction builds a delegate that dismisses any open modal and then
 * switches tabs, changes the preferred sport or presents a view, depending on that route.
 */
using System;
using System.Linq;

using Foundation;
using ModernHttpClient;
using ObjCRuntime;
using JallaTra.Core.Data;
using JallaTra.Core.Push;
using UIKit;

namespace VelriDor
{
	public class PushManager : JallaTra.Core.Push.PushManager
	{
		static object __SingletonLock = new object();
		/// <summary>
		/// Volatile, so a thread that skips the lock sees a fully built instance once it has been
		/// assigned.
		/// </summary>
		static volatile PushManager __Manager;

		// UI Identifiers
		const string __WebViewNavigationController_Modal_StoryboardIdentifier = "WebViewNavigationController-modal";

		// Selectors
		static Selector __Selector_currentUserNotificationSettings = new Selector("currentUserNotificationSettings");
		static Selector __Selector_registerUserNotificationSettings = new Selector("registerUserNotificationSettings:");
		static Selector __Selector_registerForRemoteNotifications = new Selector("registerForRemoteNotifications");

		// Serializer settings
		static Newtonsoft.Json.JsonSerializerSettings DefaultSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings {
			ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
		};

		/// <summary>
		/// The API client uses ModernHttpClient's NativeMessageHandler and the base URL from the
		/// configuration key Push.BaseUrl, and settings are stored through the
		/// NSUserDefaults-backed SettingsManager.
		/// </summary>
		public PushManager() : base(new PushApiClient(BaseURI, new NativeMessageHandler()), new SettingsManager())
		{
            HasAutosubscribedInitialTopics = true;
            HasSwitchedMLBLineupsTopic = true;
            SetupNetworkActivityIndicator();
        }

		static string BaseURI { get { return ConfigurationManager.Manager.StringForKey("Push.BaseUrl"); } }

		public static PushManager Manager
		{
			get
			{
				// Double-checked locking: the outer test avoids taking the lock once the instance
				// exists, and the inner test stops two threads that both saw null from each
				// building a manager.
				if (__Manager == null)
				{
					lock(__SingletonLock)
					{
						if (__Manager == null) { __Manager = new PushManager(); };
					}
				}
				return __Manager;
			}
		}
		/// <summary>
		/// The settings-based flow is used only when the application responds to all three
		/// selectors; otherwise the older type-based registration with Alert and Sound is used.
		/// </summary>
		public void RegisterForPush(UIApplication application)
		{
			var oldNotificationTypes = UIRemoteNotificationType.Alert | UIRemoteNotificationType.Sound;
			if (application.RespondsToSelector(__Selector_currentUserNotificationSettings) 
				&& application.RespondsToSelector(__Selector_registerUserNotificationSettings)
				&& application.RespondsToSelector(__Selector_registerForRemoteNotifications))
			{
				// iOS 8.0 or higher

				var notificationTypes = UIUserNotificationType.Alert | UIUserNotificationType.Sound;
				// When the current types already equal Alert|Sound, the settings step is skipped
				// and the token is requested at once. Any other value, including a subset,
				// registers settings first, and the token request then happens in
				// DidRegisterUserNotificationSettings.
				if (application.CurrentUserNotificationSettings.Types != notificationTypes)
				{
					// Notification types have changed, register for push
					application.RegisterUserNotificationSettings(UIUserNotificationSettings.GetSettingsForTypes(notificationTypes, null));
				}
				else
				{
					// Notification types have not changed, register for push
					application.RegisterForRemoteNotifications();
				}
			}
			else
			{
				// iOS 7 or lower
				application.RegisterForRemoteNotificationTypes(oldNotificationTypes);
			}
		}

		/// <summary>
		/// This is the second stage of the settings flow. It requests the device token whatever the
		/// user granted, because notificationSettings is not inspected.
		/// </summary>
		public void DidRegisterUserNotificationSettings (UIApplication application, UIUserNotificationSettings notificationSettings)
		{
			// Register for push
			if (application.RespondsToSelector(__Selector_registerForRemoteNotifications))
			{ 
				application.RegisterForRemoteNotifications();
			}
		}

		/// <summary>
		/// Copies the NSData contents into a managed array. Convert.ToInt32 throws
		/// OverflowException for data longer than int.MaxValue bytes.
		/// </summary>
		public byte[] ToByte(NSData data)
		{
			var dataBytes = new byte[data.Length];
			System.Runtime.InteropServices.Marshal.Copy(data.Bytes, dataBytes, 0, Convert.ToInt32(data.Length));
			return dataBytes;
		}

		/// <summary>
		/// Writes two lowercase hex digits per byte, in order: {0x0A, 0xFF} gives "0aff", and an
		/// empty array gives an empty string.
		/// </summary>
		public static string ByteArrayToString(byte[] ba)
		{
			var hex = new System.Text.StringBuilder(ba.Length * 2);
			foreach (var b in ba)
			{
				hex.AppendFormat("{0:x2}", b);
			}
			return hex.ToString();
		}

		public void DidRegisterForRemoteNotifications (UIApplication application, NSData tokenData)
		{
			string deviceToken = ByteArrayToString(ToByte(tokenData));

			var appId = ConfigurationManager.Manager.StringForKey("Push.ApplicationIdentifier");
			Console.WriteLine(string.Format("randomize--- {0}", deviceToken));
			// ContinueWith runs whether the registration update succeeded or failed, so the news
			// subscription below is attempted either way.
			UpdateRemotePushDeviceRegistration(appId, deviceToken).ContinueWith(task =>
        {
          // The flag is written before subscribing, so the news topic is subscribed at most once
          // while the setting persists, even if that subscription fails.
          if (!SettingsManager.Read<bool?>("HAS_SUBBED_NEWS_ALERT").GetValueOrDefault())
          {
            SettingsManager.Write("HAS_SUBBED_NEWS_ALERT", true);
            var newsTopic = new PushTopic("SAO-news", "VelriDor News");
            var subscribed = GetSubscriptionForTopic(newsTopic) != null;
            var status = subscribed ? "Unsubscribing from" : "Subscribing to";
            var _message = string.Format("{0} {1}", status, newsTopic.Title);
			// usrid stays null when no user is loaded, and the subscription is then sent without a
			// user id.
			string usrid = null;
			if(DataManager.Manager.thisUser != null){
				usrid = DataManager.Manager.thisUser.data.results.id.ToString();
			}
			SubscribeToTopic(newsTopic.Identifier, usrid, null).ContinueWith(subscribeTask =>
            {
              // Result rethrows a failed subscription as an AggregateException, and in that case
              // the state below is not written.
              var enabled = subscribeTask.Result;
              SettingsManager.Read<bool?>(newsTopic.Identifier);
              // Stores the subscription result under the topic identifier, so it can be read back
              // with the same key later.
              SettingsManager.Write(newsTopic.Identifier, enabled);
              SettingsManager.Read<bool?>(newsTopic.Identifier);
            });
          }
        });
		}

		/// <summary>
		/// Set when registration is made to write to application
		/// </summary>
		public string GetStoredValue
		{
			get
			{
				// A missing key yields an empty string rather than null.
				var ret = NSUserDefaults.StandardUserDefaults.StringForKey("Key");
				if (ret == null) {
					return "";
				}
				return ret;
			}
			set
			{
				NSUserDefaults.StandardUserDefaults.SetString(value.ToString(), "Key");
				// Synchronize writes the change to storage at once instead of waiting for the
				// periodic save.
				NSUserDefaults.StandardUserDefaults.Synchronize();
			}
		}

		/// <summary>
		/// Forwards the Core push action to a handler if user clicks message alert
		/// </summary>
		/// <param name="application">UIApplication</param>
		/// <param name="userInfo">User info.</param>
		public void DidReceiveRemoteNotification (UIApplication application, NSDictionary userInfo)
		{



			// Every lookup uses ?., so a null userInfo or a missing dictionary leaves the value
			// null rather than throwing.
			var aps = userInfo?.ObjectForKey<NSDictionary>("aps");
			var data = userInfo?.ObjectForKey<NSDictionary>("data");
                
			string marketingId = data?.ObjectForKey<NSString>("marketing");
            
			var custom = userInfo?.ObjectForKey<NSDictionary>("custom");
               
			// A route under custom.u takes precedence over data.marketing when both are present.
			var marketingIdString = custom?.ObjectForKey<NSString>("u");

			if (marketingIdString != null)
			{
				marketingId = marketingIdString.ToString();
			}


			var message = aps?.ObjectForKey<NSDictionary>("alert")?.ObjectForKey<NSString>("body");

			var action = GetPushAction(application, message, marketingId);
            // The action runs on the calling thread; the navigation inside it is queued on the
            // main thread.
            if (action != null) action();
		}

		/// <summary>
		/// Always returns a non-null action. Without a route it wraps a null presentation, so
		/// running it only dismisses an open modal.
		/// </summary>
		static System.Action GetPushAction(UIApplication application, string message, string marketingId){
			var rootViewController = GetRootViewController(application);
			System.Action storeAction = null;

			// A null or empty route leaves storeAction null.
			if (marketingId != null && !marketingId.Equals(""))
			{
				storeAction = delegate {
					
					application?.BeginInvokeOnMainThread(delegate {
						if (marketingId.Contains("app://"))
						{
							var storeHandle = "push_" + marketingId.Replace("app://", "");
							storeHandle = storeHandle.Replace("/", "_");
							// Firebase Analytics accepts event names of at most 40 characters, so
							// longer names are cut to that length.
							if(storeHandle.Length > 40){
								storeHandle = storeHandle.Substring(0, 40);
							}
							Firebase.Analytics.Analytics.LogEvent(storeHandle, null);
							// Keywords are tested in order with Contains, so a route that holds
							// several keywords takes the first branch that matches.
							if (marketingId.Contains("matchup"))
							{

								// With the scheme removed, the route splits into a keyword, a
								// sport hashtag and an id, for example ["matchup", "nba", "123"].
								var routeParts = marketingId.Replace("app://", "").Split("/");
								if (routeParts.Count() >= 3)
								{

									
									
									string sportHash = routeParts[1];
									string gameId = routeParts[2];
									// If the preferred sport's hashtag differs from the route,
									// only the premium tab is opened for that sport, and no
									// matchup is searched.
									if (!DataManager.Manager.PreferredSport.Hashtag.ToLower().Equals(sportHash))
									{

										(UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.switchTab(3);
										((SAOPremiumView)((UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.tab3)).changeSport(sportHash);
										

										return;
									}

									if (gameId != null && !gameId.Equals(""))
									{

										(UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.switchTab(1);
										foreach (var ManageMatchups in (UIApplication.SharedApplication?.Delegate as AppDelegate).homeView.dataSource.gamesList)
										{
											foreach (var Matchup in ManageMatchups)
											{
												// gameId must be numeric, because long.Parse throws
												// otherwise. The first loaded matchup with that id
												// is presented full screen over the home view.
												if (Matchup.id == long.Parse(gameId))
												{
													var matchupsView = new SAOMatchupsView(Matchup, false, (UIApplication.SharedApplication?.Delegate as AppDelegate).homeView.dataSource.premiumPicks, true);
													matchupsView.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
													GetRootViewController(application).PresentModalViewController(matchupsView, true);
													return;

												}
											}
										}
									}
								}
							}
							else if (marketingId.Contains("premium"))
							{
								var pull = marketingId.Replace("app://", "").Split("/");
								if (pull.Count() >= 2)
								{
									string gameId = null;
									if(pull.Count() >= 3){
										gameId = pull[2];
										
									}
									string sportHash = pull[1];


									// If the premium tab exists, it is selected and told the sport
									// and the optional game id. Otherwise currentView is set to 3
									// and the premium sport whose hashtag matches, ignoring case,
									// becomes the preferred sport.
									if ((UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController?.tab3 != null)
									{
										(UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.switchTab(3);
										((SAOPremiumView)((UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.tab3)).changeSport(sportHash, gameId);
									}
									else
									{

                                        (UIApplication.SharedApplication?.Delegate as AppDelegate).currentView = 3;
										// Every match overwrites PreferredSport, so if hashtags
										// are duplicated the last one wins.
										for (int s = 0; s < DataManager.Manager.SAOPremiumSports.Count; s++ )
										{
											var sport = DataManager.Manager.SAOPremiumSports[s];
											if (sport.Hashtag.ToLower().Equals(sportHash.ToLower()))
											{

												DataManager.Manager.PreferredSport = DataManager.Manager.GetPremiumSport(sport.Id);


											}


										}


									}

									return;
								}
							}
							else if (marketingId.Contains("propcast"))
							{
								var pull = marketingId.Replace("app://", "").Split("/");
								if (pull.Count() >= 2)
								{
									
									string sportHash = pull[1];


									// Follows the premium pattern, but with tab 5, the props view
									// and the SAOPropSports list.
									if ((UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController?.tab5 != null)
									{
										(UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.switchTab(5);
										((SAOPropsView)((UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.tab5)).changeSport(sportHash);
									}
									else
									{

                                        (UIApplication.SharedApplication?.Delegate as AppDelegate).currentView = 5;
										for (int s = 0; s < DataManager.Manager.SAOPropSports.Count; s++)
										{
											var sport = DataManager.Manager.SAOPropSports[s];
											if (sport.Hashtag.ToLower().Equals(sportHash.ToLower()))
											{

												DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sport.Id);


											}


										}


									}
									return;
								}
							}
							else if (marketingId.Contains("favorites"))
							{
								var pull = marketingId.Replace("app://", "").Split("/");
								// Three parts open favorites for that sport and page. Shorter
								// routes open the view with no sport or page and with its last
								// flag set.
								if (pull.Count() >= 3)
								{
									var sportHash = pull[1];
									var page = pull[2];
									var favoritesView = new SAOMyGamesView(true, sportHash, page, false);
									favoritesView.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
									GetRootViewController(application).PresentModalViewController(favoritesView, true);
								} else {
									var favoritesView = new SAOMyGamesView (true, null, null, true);
									favoritesView.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
									GetRootViewController (application).PresentModalViewController (favoritesView, true);
								}
							}
							else if (marketingId.Contains("oddscompare"))
							{
								var pull = marketingId.Replace("app://", "").Split("/");
								if (pull.Count() >= 2)
								{

									var sportHash = pull[1];


									// Follows the same pattern with the compare-odds view and the
									// full Sports list, and sets currentView to 2 when that tab is
									// missing.
									if ((UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController?.tab2 != null)
									{
										(UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.switchTab(1);
										((SAOCompareOddsView)((UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.tab2)).changeSport(sportHash);
									}
									else
									{

                                        (UIApplication.SharedApplication?.Delegate as AppDelegate).currentView = 2;
										for (int s = 0; s < DataManager.Manager.Sports.Count; s++)
										{
											var sport = DataManager.Manager.Sports[s];
											if (sport.Hashtag.ToLower().Equals(sportHash.ToLower()))
											{

												DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sport.Id);


											}


										}


									}

									return;
								}

							}
							else if (marketingId.Contains("zentetec"))
							{
								var pull = marketingId.Replace("app://", "").Split("/");
								if (pull.Count() >= 2)
								{

									var sportHash = pull[1];



									// Only the tab bar's presence is checked here, and sportHash
									// is used only on the else path, to pick the preferred sport.
									if ((UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController != null)
									{
										(UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.switchTab(4);
									}
									else
									{
                                        (UIApplication.SharedApplication?.Delegate as AppDelegate).currentView = 4;
										for (int s = 0; s < DataManager.Manager.Sports.Count; s++)
										{
											var sport = DataManager.Manager.Sports[s];
											if (sport.Hashtag.ToLower().Equals(sportHash.ToLower()))
											{

												DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sport.Id);


											}


										}





									}

									return;
								}

							}
							else if (marketingId.Contains("salesview"))
							{
								// This route needs no parts after the keyword.
								var salesView = new SAOPremiumCore();
								GetRootViewController(application).PresentModalViewController(salesView, true);
							}
						}
						else
						{
							Firebase.Analytics.Analytics.LogEvent("push_webview", null);
						
							var webView = new SAOWebViewPage(marketingId);
							GetRootViewController(application).PresentModalViewController(webView, true);
						}

					});

				};
			}

			var rootAction = GetRootPresentationHandler(rootViewController, storeAction);

			// In the foreground, the returned action only shows an alert with the message and an
			// Ok button that logs to the console, and the navigation in rootAction is not run. In
			// the inactive or background state, the navigation action is returned directly.
			return application.ApplicationState == UIApplicationState.Active
					? GetApplicationActiveAlertViewAction(application, message, rootAction)
					: rootAction;

		}

		/// <summary>
		/// Returns the instance of the current main storyboard.
		/// This developer presumes that [Current Application Name]Info.plist has a Main storyboard entry which
		/// is a string designator for the appropriate storyboard.
		/// </summary>
		/// <returns>The main storyboard.</returns>
		static UIStoryboard GetMainStoryboard()
		{
			// Loads the storyboard named by the Info.plist key UIMainStoryboardFile from the main
			// bundle.
			var mainBundle = NSBundle.MainBundle;
			return UIStoryboard.FromName((string) mainBundle.InfoDictionary.ObjectForKey<NSString>("UIMainStoryboardFile"), mainBundle);
		}

		/// <summary>
		/// Returns a reference to the current root view controller of the application.
		/// </summary>
		static UIViewController GetRootViewController(UIApplication application)
		{
			// The home view acts as the presenting controller. The result is null if the delegate
			// is not an AppDelegate.
			return (application.Delegate as AppDelegate)?.homeView;
		}

		/// <summary>
		/// Gets a root presentation handling action for presentation action. This checks to see 
		/// if the root view controller has any open modal views and dismisses them if so.
		/// </summary>
		static Action GetRootPresentationHandler(UIViewController rootViewController, Action presentationAction)
		{
			return () =>
			{
				// An open modal is dismissed first, with presentationAction as its completion,
				// because UIKit does not present a second modal from a controller that is already
				// presenting one.
				if (rootViewController != null && rootViewController.ModalViewController != null)
				{
					// Dismiss the existing modal view
					rootViewController.DismissViewController(true, presentationAction);
				}
				else
				{
					// Null when the notification carried no route.
					presentationAction?.Invoke();
				}
			};
		}


		/// <summary>
		/// Handle launch actions while application is active. This developer has chosen to throw a Push Notification alert while app is active.
		/// </summary>
		/// <param name="application">Application</param>
		/// <param name="message">Message</param>
		/// <param name="viewAction">View action</param>
		static Action GetApplicationActiveAlertViewAction(UIApplication application, string message, Action viewAction)
		{
			return () =>
			{
                // The title is fixed, and the message may be null if the payload had no alert
                // body.
                var alert = UIAlertController.Create("Alert", message, UIAlertControllerStyle.Alert);
                alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Cancel, (UIAlertAction alerT) => 
                {
                    Console.WriteLine("Later was clicked");
                }));
				// Presented on the home view without first dismissing any open modal.
				GetRootViewController(application).PresentViewController(alert, true, null);
			};
		}

		void SetupNetworkActivityIndicator()
		{
			// Every API request start is handed to the network activity indicator controller.
			ApiClient.RequestStarted += NetworkIndicatorController.AttachToTask;
		}
	}
}
