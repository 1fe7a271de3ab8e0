// Stand-in for the OneSignal push SDK (iOS binding): keeps the app id and the tags it is given; sends nothing.
using System.Collections.Generic;
using System.Threading.Tasks;
using OneSignalSDK.DotNet.Core.Notifications;
using OneSignalSDK.DotNet.Core.User;

namespace OneSignalSDK.DotNet
{
	public static class OneSignal
	{
		public static string AppId { get; private set; }

		public static IUserManager User { get; } = new UserManager();
		public static INotificationsManager Notifications { get; } = new NotificationsManager();

		public static void Initialize(string appId) { AppId = appId; }

		/// <summary>
		/// Login stores nothing here, while the SDK logs the user in under this external id.
		/// </summary>
		public static void Login(string externalId) { }

		class UserManager : IUserManager
		{
			readonly Dictionary<string, string> tags = new Dictionary<string, string>();

			public void AddTag(string key, string value) { lock (tags) tags[key] = value; }
			public void RemoveTag(string key) { lock (tags) tags.Remove(key); }
			public IDictionary<string, string> GetTags() { lock (tags) return new Dictionary<string, string>(tags); }
		}

		/// <summary>The permission prompt is the system's: it answers as UserNotifications' stand-in says.</summary>
		class NotificationsManager : INotificationsManager
		{
			/// <summary>
			/// fallbackToSettings is ignored here, while the SDK offers to open Settings after an
			/// earlier denial.
			/// </summary>
			public async Task<bool> RequestPermissionAsync(bool fallbackToSettings)
			{
				var answer = await UserNotifications.UNUserNotificationCenter.Current.RequestAuthorizationAsync(
					UserNotifications.UNAuthorizationOptions.Alert | UserNotifications.UNAuthorizationOptions.Sound | UserNotifications.UNAuthorizationOptions.Badge);
				return answer.Item1;
			}
		}
	}
}

namespace OneSignalSDK.DotNet.Core.User
{
	public interface IUserManager
	{
		void AddTag(string key, string value);
		void RemoveTag(string key);
		IDictionary<string, string> GetTags();
	}
}

namespace OneSignalSDK.DotNet.Core.Notifications
{
	public interface INotificationsManager
	{
		Task<bool> RequestPermissionAsync(bool fallbackToSettings);
	}
}
