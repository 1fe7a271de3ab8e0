// Stand-in for Apple's UserNotifications (iOS): the permission prompt is the system's alert, answered on the screen, and its answer is kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Foundation;
using UIKit;

namespace UserNotifications
{
	public enum UNAuthorizationStatus : long { NotDetermined, Denied, Authorized, Provisional, Ephemeral }

	[Flags]
	public enum UNAuthorizationOptions : ulong { None = 0, Badge = 1, Sound = 2, Alert = 4 }

	public interface IUNUserNotificationCenterDelegate { }

	public class UNNotificationSettings : NSObject
	{
		internal UNNotificationSettings(UNAuthorizationStatus status) { AuthorizationStatus = status; }
		public UNAuthorizationStatus AuthorizationStatus { get; }
	}

	public class UNNotificationContent : NSObject
	{
		public UNNotificationContent(NSDictionary userInfo) { UserInfo = userInfo; }
		public NSDictionary UserInfo { get; }
	}

	public class UNNotificationRequest : NSObject
	{
		public UNNotificationRequest(UNNotificationContent content) { Content = content; }
		public UNNotificationContent Content { get; }
	}

	public class UNNotification : NSObject
	{
		public UNNotification(UNNotificationRequest request) { Request = request; }
		public UNNotificationRequest Request { get; }
	}

	public class UNNotificationResponse : NSObject
	{
		public UNNotificationResponse(UNNotification notification) { Notification = notification; }
		public UNNotification Notification { get; }
	}

	/// <summary>
	/// The status is NotDetermined until the user answers the system's prompt, which the first request
	/// shows over the app ("Don't Allow" / "Allow"); the answer is kept in notifications.json beside the
	/// user defaults, so later requests and runs answer it at once.
	/// </summary>
	public class UNUserNotificationCenter : NSObject
	{
		public static UNUserNotificationCenter Current { get; } = new UNUserNotificationCenter();

		public IUNUserNotificationCenterDelegate Delegate { get; set; }

		static string File => Path.Combine(StandInStore.Folder, "notifications.json");

		public UNAuthorizationStatus AuthorizationStatus => StandInStore.Load(File).TryGetValue("AuthorizationStatus", out var status) ? Enum.Parse<UNAuthorizationStatus>(status) : UNAuthorizationStatus.NotDetermined;

		/// <summary>
		/// The options are ignored here: one answer grants or denies every kind of notification,
		/// whereas iOS keeps the alert, sound and badge settings apart.
		/// </summary>
		public void RequestAuthorization(UNAuthorizationOptions options, Action<bool, NSError> completionHandler)
		{
			var status = AuthorizationStatus;
			if (status != UNAuthorizationStatus.NotDetermined)
			{
				Task.Run(() => completionHandler?.Invoke(status == UNAuthorizationStatus.Authorized, null));
				return;
			}
			MainLoop.Post(() =>
			{
				var app = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name;
				var prompt = UIAlertController.Create($"\u201c{app}\u201d Would Like to Send You Notifications", "Notifications may include alerts, sounds, and icon badges. These can be configured in Settings.", UIAlertControllerStyle.Alert);
				Action<UIAlertAction> answer = action =>
				{
					Screen.SystemAlert = null;
					var granted = action.Title == "Allow";
					StandInStore.Save(File, new Dictionary<string, string> { ["AuthorizationStatus"] = (granted ? UNAuthorizationStatus.Authorized : UNAuthorizationStatus.Denied).ToString() });
					Task.Run(() => completionHandler?.Invoke(granted, null));
				};
				prompt.AddAction(UIAlertAction.Create("Don't Allow", UIAlertActionStyle.Cancel, answer));
				prompt.AddAction(UIAlertAction.Create("Allow", UIAlertActionStyle.Default, answer));
				Screen.SystemAlert = prompt;
			});
		}

		public Task<Tuple<bool, NSError>> RequestAuthorizationAsync(UNAuthorizationOptions options)
		{
			var done = new TaskCompletionSource<Tuple<bool, NSError>>();
			RequestAuthorization(options, (granted, error) => done.SetResult(Tuple.Create(granted, error)));
			return done.Task;
		}

		/// <summary>
		/// Only the status is filled in, unlike the settings iOS returns, which also carry the
		/// per-kind alert, sound and badge settings.
		/// </summary>
		public Task<UNNotificationSettings> GetNotificationSettingsAsync() => Task.FromResult(new UNNotificationSettings(AuthorizationStatus));
	}
}
