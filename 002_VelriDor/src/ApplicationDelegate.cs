/*
 * Sets up the iOS app at launch and handles its lifecycle and push callbacks. FinishedLaunching
 * counts launches, starts Firebase and crash logging, writes OneSignal tags on real devices,
 * starts a remote config refresh and a background login, and registers the StoreKit payment
 * observer. Login reads credentials from the keychain, falling back to stored settings, and posts
 * them to an auth endpoint. On success it stores the user in DataManager and tags OneSignal with
 * the subscriber state. Foreground and activation observers restart the home refresh timer, check
 * the App Store for a newer version and auto-favorite; resign-active stops the timers, and push
 * callbacks go to PushManager.
 */
using System;
using Foundation;
using UIKit;
using OneSignalSDK.DotNet;
using JallaTra.Core.Data;
using System.Threading.Tasks;
using JallaTra.Core.Models;
using System.Net;
using AppsFlyerXamarinBinding;
using System.IO;
using Newtonsoft.Json;
using JallaTra.Core.Networking;
using StoreKit;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using RestSharp;
using ObjCRuntime;
using UserNotifications;
using Firebase.Core;
using Firebase.RemoteConfig;
using Microsoft.Maui;
using System.Net.Http;
using Firebase.Crashlytics;
using JallaTra.Core.Push;
using System.Net.Http.Headers;

namespace VelriDor
{
    // The UIApplicationDelegate for the application. This class is responsible for launching the
    // User Interface of the application, as well as listening (and optionally responding) to
    // application events from iOS.
    [Register("AppDelegate")]
    public class AppDelegate : UIApplicationDelegate, IUNUserNotificationCenterDelegate
    {
        /// <summary>
        /// Backs the persisted flags and counters used below: each setup*Push method checks its
        /// flag first, so its tags are added only while the flag is unset, and NUM_USES counts
        /// launches.
        /// </summary>
        protected readonly ISettingsManager SettingsManager = new SettingsManager();

        /// <summary>
        /// Assigned partway through FinishedLaunching, after remote config is created, so code that
        /// reads it before that point gets null.
        /// </summary>
        public static AppDelegate Self { get; private set; }
        public int currentView = 1;
        public SAOIAPManager? iapManager;
        public CustomPaymentObserver observer;
        public MauiContext _mauiContext;
        public UNAuthorizationStatus pushStatus;
        /// <summary>
        /// Both are created eagerly; OnWillEnterForeground and showAlertWithMessage only act on
        /// homeView when it is not null.
        /// </summary>
        public SAOBooksData myBooksData = new SAOBooksData();
        public SAOScoresView? homeView = new SAOScoresView();
        /// <summary>
        /// Builds a new settings instance on each access. Camel-case names shape the
        /// username/password body and map the auth and App Store lookup responses.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings => new JsonSerializerSettings()
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        public SAOCustomTabBarController tabBarController;
		public MyRemoteConfigService myRemoteConfig;

        /// <summary>
        /// Binds objc_msgSend with one nfloat argument so FinishedLaunching can send a selector
        /// straight to the UITableView appearance proxy.
        /// </summary>
        [DllImport("/usr/lib/libobjc.dylib", EntryPoint = "objc_msgSend")]
        public static extern void void_objc_msgSend_NFloat(IntPtr receiver, IntPtr selector, nfloat arg1);

        public override UIWindow? Window
        {
            get;
            set;
        }

        /// <summary>
        /// Fetches and activates remote config values. Launch starts it without waiting, so
        /// getRemoteConfig can run before it finishes.
        /// </summary>
        private async Task RefreshRemoteConfig()
        {
            await myRemoteConfig.FetchAndActivateAsync();
        }

        /// <summary>
        /// Adds the game start and end tags, then sets SET_GAMES_PUSH_STATUS so later launches skip
        /// them; launch calls it only off the simulator.
        /// </summary>
        public void setupGamesPush(){
            if(!SettingsManager.Read<bool>("SET_GAMES_PUSH_STATUS")){
             
                OneSignal.User.AddTag("action_game_start","1");
                OneSignal.User.AddTag("action_game_end","1");
                SettingsManager.Write<bool>("SET_GAMES_PUSH_STATUS",true);
            }
        }

        /// <summary>
        /// Same one-time pattern as setupGamesPush, for the prop end tag.
        /// </summary>
        public void setupPropsPush(){
            if(!SettingsManager.Read<bool>("SET_PROPS_PUSH_STATUS")){
                OneSignal.User.AddTag("action_prop_end","1");
                SettingsManager.Write<bool>("SET_PROPS_PUSH_STATUS",true);
            }
        }

        /// <summary>
        /// Sets its flag before tagging and adds one tag per premium sport; a Hashtag of "NBA"
        /// gives "action_nba_picks".
        /// </summary>
        public void setupPremiumPush(){
            if(!SettingsManager.Read<bool>("SET_PREMIUM_PUSH_STATUS")){
                SettingsManager.Write<bool>("SET_PREMIUM_PUSH_STATUS",true);
                foreach(Sport premiumSport in DataManager.Manager.SAOPremiumSports){
                    var tag = "action_" + premiumSport.Hashtag.ToLower() + "_picks";
                    OneSignal.User.AddTag(tag, "1");
                }
            }
        }

        /// <summary>
        /// Reads one remote config key through the service created in FinishedLaunching, so calling
        /// it before that assignment throws a NullReferenceException.
        /// </summary>
        public string getRemoteConfig(string config){
           return myRemoteConfig.GetAsync<string>(config);
        }

        public override bool FinishedLaunching(UIApplication application, NSDictionary launchOptions)
        {
            currentView = 1;
            // Increments the launch counter once per launch; a stored 4 becomes 5.
            var numUses = SettingsManager.Read<int>("NUM_USES");
            SettingsManager.Write<int>("NUM_USES", numUses + 1);
            // The ForceLoad calls load the Firebase native libraries before App.Configure runs.
            Firebase.Crashlytics.Loader.ForceLoad();
            Firebase.Core.Loader.ForceLoad();
            Firebase.Analytics.Loader.ForceLoad();
            Firebase.Core.App.Configure();

            // Both handlers send the full exception text to the app log and to Crashlytics; they
            // only record it.
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
            {
                var exception = (Exception)args.ExceptionObject;
                AppHelper.LogException("exception", args.ExceptionObject.ToString());
                Firebase.Crashlytics.Crashlytics.SharedInstance.Log("Unhandled exception details: " + args.ExceptionObject.ToString());
            };

            TaskScheduler.UnobservedTaskException += (sender, args) =>
            {
                var exception = args.Exception;
                AppHelper.LogException("exception", args.Exception.ToString());
                Firebase.Crashlytics.Crashlytics.SharedInstance.Log("Unobserved task exception details: " + args.Exception.ToString());
            };

            AppsFlyerLib.Shared.AppleAppID = "YOUR_APPLE_APP_ID";
            AppsFlyerLib.Shared.AppsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";

            // OneSignal is set up only on device builds, so the simulator writes no tags.
            if(ObjCRuntime.Runtime.Arch != ObjCRuntime.Arch.SIMULATOR){
                OneSignal.Initialize("YOUR_ONESIGNAL_APP_ID");
                setupGamesPush();
                setupPropsPush();
            }

            // On iOS 15 and later, sets the section header top padding of every table view to zero
            // through the appearance proxy, using the raw selector.
            if (UIDevice.CurrentDevice.CheckSystemVersion(15, 0))
            {
                void_objc_msgSend_NFloat(UITableView.Appearance.Handle, Selector.GetHandle("setSectionHeaderTopPadding:"), 0f);
            }

			// Created before Self is set. The refresh runs on the thread pool and does not block
			// launch.
			myRemoteConfig = new MyRemoteConfigService();
			Task.Run(async () => await RefreshRemoteConfig());

            Self = this;

            // The observer joins the default payment queue before the IAP manager is built, so
            // StoreKit transactions delivered at launch reach it.
            observer = new CustomPaymentObserver();

            SKPaymentQueue.DefaultQueue.AddTransactionObserver(observer);

            iapManager = new SAOIAPManager();

            // The login check runs on the thread pool, and the Wait further down blocks launch on
            // it for at most five seconds. login uses a synchronous web request, so a slow auth
            // call finishes after launch.
            var checkLoginTask = Task.Run(() => checkStatusAndLogin());

            // Keeps the screen from dimming while the app is open.
            UIApplication.SharedApplication.IdleTimerDisabled = true;
            UNUserNotificationCenter.Current.Delegate = this;
            // .Result blocks launch until the notification permission status is known; only an
            // Authorized status registers for remote push here.
            if (AppHelper.CheckPushNotificationStatusAsync().Result == UNAuthorizationStatus.Authorized)
            {
                RegisterForPushNotifications(application);
            }
            // On return to the foreground, starts a 20-second repeating timer that refreshes the
            // home view unless the current timer has a fire date. It then posts REFRESH for other
            // observers.
            void OnWillEnterForeground(NSNotification notification){
                    if (homeView is not null){
                        if (TimerSingleton.Instance.updatingTimer?.FireDate == null){
                            TimerSingleton.Instance.updatingTimer = NSTimer.CreateRepeatingScheduledTimer(20, delegate{
                                homeView.updateView();
                            });
                        }
                    }
                NSNotificationCenter.DefaultCenter.PostNotificationName((NSString)"REFRESH",FromObject(this));
            }

            // On each activation, checks the App Store version, starts AppsFlyer and runs
            // AutoFavorite on the thread pool; the try covers only scheduling the task.
            void OnDidBecomeActive(NSNotification notification){

                checkUpdate();
                AppsFlyerLib.Shared.Start();
                try{
                    Task.Run(() => DataManager.Manager.AutoFavorite());
                }catch(Exception ex){

                }
            }

            NSNotificationCenter.DefaultCenter.AddObserver(UIApplication.WillEnterForegroundNotification,OnWillEnterForeground);
            NSNotificationCenter.DefaultCenter.AddObserver(UIApplication.DidBecomeActiveNotification, OnDidBecomeActive);
            // On resign active, both shared timers are invalidated and cleared, so the foreground
            // handler finds no fire date and creates a new timer.
            NSNotificationCenter.DefaultCenter.AddObserver(UIApplication.WillResignActiveNotification, (a) =>{
                try{
                    if(TimerSingleton.Instance.updatingTimer is not null){
                        TimerSingleton.Instance.updatingTimer.Invalidate();
                        TimerSingleton.Instance.updatingTimer = null;
                    }
                    if(TimerSingleton.Instance.matchupTimer is not null){
                        TimerSingleton.Instance.matchupTimer.Invalidate();
                        TimerSingleton.Instance.matchupTimer = null;
                    }
                }catch(Exception ex){

                }
            });

            checkLoginTask.Wait(TimeSpan.FromSeconds(5));

            // Creates a bare window; this method sets no root view controller.
            Window = new UIWindow();
            return true;
        }



        /// <summary>
        /// Schedules the App Store version check on the thread pool so activation does not wait for
        /// the network.
        /// </summary>
        private void checkUpdate()
        {
            try{
                Task.Run(() => checkIOSVersion());
            }catch(Exception ex){

            }
        }

        /// <summary>
        /// Keychain values take precedence, and a null or empty keychain entry falls back to the
        /// USERNAME/PASSWORD settings. With both present it logs in. Otherwise it sets the
        /// subscriber tag from ownership of product 1000 alone.
        /// </summary>
        private async void checkStatusAndLogin()
        {
            try{
                string username = AppHelper.GetFromKeychain("Username");
                string password = AppHelper.GetFromKeychain("Password");

                if(username == null || username.Equals("")){
                    username = SettingsManager.Read<string>("USERNAME");
                }
                if(password == null || password.Equals("")){
                    password = SettingsManager.Read<string>("PASSWORD");
                }

                if (username is not null && password is not null)
                {
                    login(username,password);
                }else{
                    if(DataManager.Manager.hasProductWithId(1000)){
                        OneSignal.User.AddTag("subscriber","1");
                    }else{
                        OneSignal.User.AddTag("subscriber","0");
                    }
                }
            }catch(Exception e){

            }
        }

        /// <summary>
        /// Posts the credentials as camel-case JSON and reads the whole response as text. On
        /// success it stores the user, saves the credentials to the keychain, sets ANONYMOUS when
        /// anon is true, logs OneSignal in with the result id and sets the subscriber tag.
        /// </summary>
        public void login(string username, string password, bool anon = false)
        {
             var webRequest = (HttpWebRequest)WebRequest.Create("https://api.example/auth-external?key=YOUR_API_KEY");
            webRequest.ContentType = "application/json";
            webRequest.Method = "POST";
            ConfigurationManager.Manager.StringForKey("Api.Key");
            // The body is written and closed before GetResponse is called, which sends the request
            // and waits for the reply.
            using (var streamWriter = new StreamWriter(webRequest.GetRequestStream()))
            {
                {
                    string credentials = JsonConvert.SerializeObject(new
                    {
                        username = username,
                        password = password
                    }, DefaultSerializerSettings);
                    streamWriter.Write(credentials);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }

            try{
                using (var httpResponse = (HttpWebResponse)webRequest.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var result = streamReader.ReadToEnd();

                    // A substring test: the text "error" anywhere in the body skips the whole
                    // success path, including the keychain save.
                    if(!result.Contains("error")){
                        UserObject user = JsonConvert.DeserializeObject<UserObject>(result, DefaultSerializerSettings);
                        DataManager.Manager.thisUser = user;

                        AppHelper.SaveToKeychain("Username", username);
                        AppHelper.SaveToKeychain("Password", password);

                        if(anon){
                            SettingsManager.Write<bool>("ANONYMOUS",true);
                        }

                        if(user is not null){
                            // OneSignal.Login runs only when the nested result id is present,
                            // linking the device to that user id.
                            if(user.data is not null && user.data.results is not null && user.data.results.id != null) {
                                OneSignal.Login(user.data.results.id.ToString());
                            }
                        }

                        if(DataManager.Manager.hasProductWithId(1000)){
                            OneSignal.User.AddTag("subscriber","1");
                        }else{
                            OneSignal.User.AddTag("subscriber","0");
                        }
                    }
                }
            }catch(Exception e){

            }
        }

        /// <summary>
        /// Looks up this bundle id on the public iTunes lookup API and compares the first result's
        /// version with the local short version string.
        /// </summary>
        public async void checkIOSVersion()
        {
            string appIDString = NSBundle.MainBundle.InfoDictionary["CFBundleIdentifier"].ToString();

            string url = "https://itunes.apple.com/lookup?bundleId=" + appIDString;

            using (var httpClient = new HttpClient())
            {
                try{
                    var response = await httpClient.GetAsync(url);
                    var dataString = await response.Content.ReadAsStringAsync();
                    iTunesObject data = JsonConvert.DeserializeObject<iTunesObject>(dataString, DefaultSerializerSettings);
                    if(data != null && data.results != null && data.results.Count > 0){
                        var appStoreVersion = data.results[0].version;
                        var currentVersion = NSBundle.MainBundle.InfoDictionary["CFBundleShortVersionString"].ToString();

                        NSString nsAppStoreVersion = new NSString(appStoreVersion);
                        NSString nscurrentVersion = new NSString(currentVersion);

                        // NumericSearch compares digit runs as numbers, so 1.10 ranks above 1.9.
                        // Descending means the store version is the newer one.
                        if(nsAppStoreVersion.Compare(nscurrentVersion, NSStringCompareOptions.NumericSearch) == NSComparisonResult.Descending){
                            var xDaysAgo = DateTime.Now;
                            var appstoreVersionDate = data.results[0].currentVersionReleaseDate;
                            // The alert shows only after three days have passed since the store
                            // release; a release on day 10 first prompts after day 13.
                            appstoreVersionDate = appstoreVersionDate.AddDays(3);
                            if(xDaysAgo.CompareTo(appstoreVersionDate) > 0){
                                BeginInvokeOnMainThread(() => {
                                    showAlertWithMessage("There is a newer version of this app available on the App Store.");
                                });
                            }
                        }

                    }
                }catch(Exception ex){

                }
            }
        }

        /// <summary>
        /// Shows an Update/Later alert from homeView on the main thread; with homeView null nothing
        /// appears. Update opens the App Store page, and Later only writes to the console.
        /// </summary>
        void showAlertWithMessage(string message)
        {
            if(homeView != null){
                homeView.BeginInvokeOnMainThread(
                    delegate { 
                    UIAlertController alert = UIAlertController.Create("Update", message, UIAlertControllerStyle.Alert);
                    alert.AddAction(UIAlertAction.Create("Update", UIAlertActionStyle.Default, (UIAlertAction obj) =>
                    {
                        UIApplication.SharedApplication.OpenUrl(new NSUrl("https://apps.apple.com/us/app/velridor/id430671164"));
                    }));
                    alert.AddAction(UIAlertAction.Create("Later", UIAlertActionStyle.Cancel, (UIAlertAction obj) =>
                    {
                        Console.WriteLine("Later was clicked");
                    }));
                    homeView.PresentViewController(alert, true, null);
                    });
            }
        }

        /// <summary>
        /// Every push entry point in this class forwards to PushManager, which holds the handling
        /// logic.
        /// </summary>
        public override void ReceivedRemoteNotification(UIApplication application, NSDictionary userInfo)
        {
            PushManager.Manager.DidReceiveRemoteNotification(application, userInfo);
        }

        public void RegisterForPushNotifications(UIApplication application)
        {
            PushManager.Manager.RegisterForPush(application);
        }

        public override void DidRegisterUserNotificationSettings(UIApplication application, UIUserNotificationSettings notificationSettings)
        {
            PushManager.Manager.DidRegisterUserNotificationSettings(application, notificationSettings);
        }

        public override void RegisteredForRemoteNotifications(UIApplication application, NSData deviceToken)
        {
            PushManager.Manager.DidRegisterForRemoteNotifications(application, deviceToken);
        }

        /// <summary>
        /// Taps on a notification go to the same PushManager handler as remote deliveries, passing
        /// the tapped notification's user info.
        /// </summary>
        [Export("userNotificationCenter:didReceiveNotificationResponse:withCompletionHandler:")]
        public void DidReceiveNotificationResponse(UNUserNotificationCenter center, UNNotificationResponse response, Action completionHandler)
        {
            NSDictionary actionPerformed = response.Notification.Request.Content.UserInfo;
            PushManager.Manager.DidReceiveRemoteNotification(UIApplication.SharedApplication, actionPerformed);
        }

        /// <summary>
        /// Reports NewData after forwarding, whatever the handler did.
        /// </summary>
        public override void DidReceiveRemoteNotification(UIApplication application, NSDictionary userInfo, Action<UIBackgroundFetchResult> completionHandler)
        {
            PushManager.Manager.DidReceiveRemoteNotification(application, userInfo);
            completionHandler?.Invoke(UIBackgroundFetchResult.NewData);
        }

        public override void DidEnterBackground(UIApplication application)
        {

        }

        public override void WillEnterForeground(UIApplication application)
        {
        }
    }

    /// <summary>
    /// All attribution and conversion callbacks have empty bodies.
    /// </summary>
    public class AppsFlyerConversionDataDelegate : AppsFlyerLibDelegate {
        public override void OnAppOpenAttribution(NSDictionary attributionData)
        {
            
        }
        public override void OnAppOpenAttributionFailure(NSError error)
        {
        }
        public override void OnConversionDataSuccess(NSDictionary conversionInfo)
        {

        }
        public override void OnConversionDataFail(NSError error)
        {
        }
    }
    
}
