// Stand-in for Apple's UserNotifications (iOS): the permission prompt answers as a setting says (not granted by default).
using System;
using System.Threading.Tasks;
using Foundation;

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
	/// The status is NotDetermined until authorization is requested; the request then answers
	/// GrantsAuthorization (false unless a test sets it), and the status becomes Authorized or Denied.
	/// </summary>
	public class UNUserNotificationCenter : NSObject
	{
		public static UNUserNotificationCenter Current { get; } = new UNUserNotificationCenter();

		/// <summary>What the user answers to the permission prompt; false by default. Set by tests.</summary>
		public static bool GrantsAuthorization { get; set; }

		public IUNUserNotificationCenterDelegate Delegate { get; set; }

		public UNAuthorizationStatus AuthorizationStatus { get; private set; } = UNAuthorizationStatus.NotDetermined;

		public void RequestAuthorization(UNAuthorizationOptions options, Action<bool, NSError> completionHandler)
		{
			if (AuthorizationStatus == UNAuthorizationStatus.NotDetermined)
				AuthorizationStatus = GrantsAuthorization ? UNAuthorizationStatus.Authorized : UNAuthorizationStatus.Denied;
			var granted = AuthorizationStatus == UNAuthorizationStatus.Authorized;
			Task.Run(() => completionHandler?.Invoke(granted, null));
		}

		public Task<Tuple<bool, NSError>> RequestAuthorizationAsync(UNAuthorizationOptions options)
		{
			var done = new TaskCompletionSource<Tuple<bool, NSError>>();
			RequestAuthorization(options, (granted, error) => done.SetResult(Tuple.Create(granted, error)));
			return done.Task;
		}

		public Task<UNNotificationSettings> GetNotificationSettingsAsync() => Task.FromResult(new UNNotificationSettings(AuthorizationStatus));
	}
}
