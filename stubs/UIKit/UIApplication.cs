// Stand-in for Apple's UIKit (iOS): the application object and its start, as iOS runs it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Foundation;

namespace UIKit
{
	public enum UIApplicationState : long { Active, Inactive, Background }
	public enum UIBackgroundFetchResult : ulong { NewData, NoData, Failed }
	public enum UIStatusBarStyle : long { Default = 0, LightContent = 1, DarkContent = 3 }

	[Flags]
	public enum UIUserNotificationType : ulong { None = 0, Badge = 1, Sound = 2, Alert = 4 }

	[Flags]
	public enum UIRemoteNotificationType : ulong { None = 0, Badge = 1, Sound = 2, Alert = 4 }

	public partial class UIResponder : NSObject
	{
		public UIResponder() { }
		public UIResponder(IntPtr handle) : base(handle) { }
	}

	public partial class UIApplicationDelegate : UIResponder
	{
		public UIApplicationDelegate() { }
		public UIApplicationDelegate(IntPtr handle) : base(handle) { }

		public virtual UIWindow Window { get; set; }

		public virtual bool FinishedLaunching(UIApplication application, NSDictionary launchOptions) => true;
		public virtual void DidEnterBackground(UIApplication application) { }
		public virtual void WillEnterForeground(UIApplication application) { }
		public virtual void ReceivedRemoteNotification(UIApplication application, NSDictionary userInfo) { }
		public virtual void DidReceiveRemoteNotification(UIApplication application, NSDictionary userInfo, Action<UIBackgroundFetchResult> completionHandler) { }
		public virtual void DidRegisterUserNotificationSettings(UIApplication application, UIUserNotificationSettings notificationSettings) { }
	}

	/// <summary>What the user allowed for notifications; the stand-in grants what is asked.</summary>
	public partial class UIUserNotificationSettings : NSObject
	{
		public UIUserNotificationType Types { get; private set; }

		public static UIUserNotificationSettings GetSettingsForTypes(UIUserNotificationType types, NSSet categories)
			=> new UIUserNotificationSettings { Types = types };
	}

	public partial class UIApplication : UIResponder
	{
		public static UIApplication SharedApplication { get; } = new UIApplication();

		public static readonly NSString OpenSettingsUrlString = new NSString("app-settings:");
		public static readonly NSString DidBecomeActiveNotification = new NSString("UIApplicationDidBecomeActiveNotification");
		public static readonly NSString WillResignActiveNotification = new NSString("UIApplicationWillResignActiveNotification");
		public static readonly NSString WillEnterForegroundNotification = new NSString("UIApplicationWillEnterForegroundNotification");

		internal readonly List<UIWindow> windows = new List<UIWindow>();
		internal bool launched;

		public UIApplicationDelegate Delegate { get; set; }
		public UIWindow KeyWindow { get; internal set; }
		public UIWindow[] Windows => windows.ToArray();
		public UIApplicationState ApplicationState { get; private set; } = UIApplicationState.Inactive;
		public bool IdleTimerDisabled { get; set; }
		public UIStatusBarStyle StatusBarStyle { get; private set; }

		public void SetStatusBarStyle(UIStatusBarStyle statusBarStyle, bool animated) { StatusBarStyle = statusBarStyle; }

		public bool OpenUrl(NSUrl url)
		{
			if (url == null)
				return false;
			Console.WriteLine("open url: " + url);
			return true;
		}

		public void OpenUrl(NSUrl url, NSDictionary options, Action<bool> completion)
		{
			var opened = OpenUrl(url);
			completion?.Invoke(opened);
		}

		public bool CanOpenUrl(NSUrl url) => url != null;

		public UIUserNotificationSettings CurrentUserNotificationSettings { get; private set; } = UIUserNotificationSettings.GetSettingsForTypes(UIUserNotificationType.None, null);
		public bool IsRegisteredForRemoteNotifications { get; private set; }

		public void RegisterUserNotificationSettings(UIUserNotificationSettings notificationSettings)
		{
			CurrentUserNotificationSettings = notificationSettings;
			MainLoop.Post(() => Delegate?.DidRegisterUserNotificationSettings(this, notificationSettings));
		}

		/// <summary>
		/// As iOS: the delegate gets this device's push token on the main loop. The token is made once per
		/// settings folder and kept in push-token.json beside the user defaults.
		/// </summary>
		public void RegisterForRemoteNotifications()
		{
			IsRegisteredForRemoteNotifications = true;
			var file = System.IO.Path.Combine(StandInStore.Folder, "push-token.json");
			var kept = StandInStore.Load(file);
			if (!kept.TryGetValue("DeviceToken", out var token))
			{
				kept["DeviceToken"] = token = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32));
				StandInStore.Save(file, kept);
			}
			MainLoop.Post(() => Delegate?.RegisteredForRemoteNotifications(this, new NSData(Convert.FromHexString(token))));
		}

		public void RegisterForRemoteNotificationTypes(UIRemoteNotificationType types) { IsRegisteredForRemoteNotifications = true; }

		/// <summary>
		/// Does what iOS does at a start: reads Info.plist, creates the delegate class found by its
		/// [Register] name, loads the main storyboard's initial controller into a window, calls
		/// FinishedLaunching, shows the key window's root controller, then runs the main loop (with
		/// the screen-and-touch commands read from standard input) until it is told to end.
		/// </summary>
		public static void Main(string[] args, string principalClassName, string delegateClassName)
		{
			var info = NSBundle.MainBundle.InfoDictionary;
			var type = FindRegisteredType(delegateClassName);
			if (type == null)
			{
				Console.WriteLine($"UIApplication.Main: no class is registered as \"{delegateClassName}\"");
				return;
			}
			var app = SharedApplication;
			MainLoop.Post(() =>
			{
				app.Delegate = (UIApplicationDelegate)Activator.CreateInstance(type);
				UIWindow storyboardWindow = null;
				var storyboardName = info["UIMainStoryboardFile"]?.ToString();
				if (!string.IsNullOrEmpty(storyboardName))
				{
					storyboardWindow = new UIWindow(UIScreen.MainScreen.Bounds);
					storyboardWindow.RootViewController = UIStoryboard.FromName(storyboardName, NSBundle.MainBundle).InstantiateInitialViewController();
					app.Delegate.Window = storyboardWindow;
				}
				app.Delegate.FinishedLaunching(app, new NSDictionary());
				// iOS makes the storyboard's window key itself when the delegate made no window key.
				if (app.KeyWindow == null)
					storyboardWindow?.MakeKeyAndVisible();
				app.launched = true;
				app.KeyWindow?.ShowRoot();
				app.ApplicationState = UIApplicationState.Active;
				PostNotification(DidBecomeActiveNotification);
			});
			Screen.Run();
		}

		/// <summary>Posts an application notification through NSNotificationCenter, where the program has one.</summary>
		static void PostNotification(NSString name)
		{
			var center = typeof(NSObject).Assembly.GetType("Foundation.NSNotificationCenter");
			var defaultCenter = center?.GetProperty("DefaultCenter", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
			var post = center?.GetMethod("PostNotificationName", new[] { typeof(NSString), typeof(NSObject) });
			post?.Invoke(defaultCenter, new object[] { name, SharedApplication });
		}

		/// <summary>
		/// The user opens a notification from outside the app: iOS hands its response to the notification
		/// center's delegate (by its selector) while the app is inactive, then makes the app active.
		/// </summary>
		internal void OpenNotification(NSDictionary userInfo)
		{
			var center = UserNotifications.UNUserNotificationCenter.Current;
			var handler = center.Delegate?.GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttribute<ExportAttribute>()?.Selector == "userNotificationCenter:didReceiveNotificationResponse:withCompletionHandler:");
			var response = new UserNotifications.UNNotificationResponse(new UserNotifications.UNNotification(new UserNotifications.UNNotificationRequest(new UserNotifications.UNNotificationContent(userInfo))));
			ApplicationState = UIApplicationState.Inactive;
			handler?.Invoke(center.Delegate, new object[] { center, response, (Action)(() => { }) });
			ApplicationState = UIApplicationState.Active;
		}

		/// <summary>Finds a class by its [Register] name, or by its own name where it has none, in the loaded assemblies.</summary>
		public static Type FindRegisteredType(string name)
		{
			var entry = Assembly.GetEntryAssembly();
			foreach (var reference in entry?.GetReferencedAssemblies() ?? new AssemblyName[0])
				try { Assembly.Load(reference); } catch (Exception) { }
			var assemblies = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == entry ? 0 : 1);
			foreach (var assembly in assemblies)
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				var found = types.FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>(false)?.Name == name)
					?? types.FirstOrDefault(t => t.Name == name && typeof(NSObject).IsAssignableFrom(t));
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
