using System.Threading.Tasks;
using Foundation;
using UIKit;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using System.Net.Http;
using Firebase.RemoteConfig;

namespace VelriDor.iOS
{
    /// <summary>
    /// Register and Export names are the Objective-C selectors UIKit calls; renaming them stops the
    /// callbacks.
    /// </summary>
    [Register ("SceneDelegate")]
    public class SceneDelegate : UIResponder, IUIWindowSceneDelegate
    {
        /// <summary>
        /// UIKit reads and writes the window through this exported property.
        /// </summary>
        [Export ("window")]
        public UIWindow? Window { get; set; }

        [Export ("scene:willConnectToSession:options:")]
        public void WillConnect (UIScene scene, UISceneSession session, UISceneConnectionOptions connectionOptions)
        {
            // Use this method to optionally configure and attach the UIWindow `window` to the provided UIWindowScene `scene`.
            // If using a storyboard, the `window` property will automatically be initialized and attached to the scene.
            // This delegate does not imply the connecting scene or session are new (see `application:configurationForConnectingSceneSession` instead).
        }

        [Export ("sceneDidDisconnect:")]
        public void DidDisconnect (UIScene scene)
        {
            // Called as the scene is being released by the system.
            // This occurs shortly after the scene enters the background, or when its session is discarded.
            // Release any resources associated with this scene that can be re-created the next time the scene connects.
            // The scene may re-connect later, as its session was not neccessarily discarded (see `application:didDiscardSceneSessions` instead).
        }

        [Export ("sceneDidBecomeActive:")]
        public void DidBecomeActive (UIScene scene)
        {
            // Called when the scene has moved from an inactive state to an active state.
            // Use this method to restart any tasks that were paused (or not yet started) when the scene was inactive.
        }

        [Export ("sceneWillResignActive:")]
        public void WillResignActive (UIScene scene)
        {
            // Called when the scene will move from an active state to an inactive state.
            // This may occur due to temporary interruptions (ex. an incoming phone call).
        }

        [Export ("sceneWillEnterForeground:")]
        public void WillEnterForeground (UIScene scene)
        {
            // Called as the scene transitions from the background to the foreground.
            // Use this method to undo the changes made on entering the background.
        }

        [Export ("sceneDidEnterBackground:")]
        public void DidEnterBackground (UIScene scene)
        {
            // Called as the scene transitions from the foreground to the background.
            // Use this method to save data, release shared resources, and store enough scene-specific state information
            // to restore the scene back to its current state.
        }
    }
}

namespace VelriDor
{
#region [ Remote Configuration ]

/// <summary>
/// REMOTE CONFIGURATION SERVICE INTERFACE
/// </summary>
public interface IRemoteConfigurationService
{
    /// <summary>
    /// Expected to fetch remote values and make them current before GetAsync reads them.
    /// </summary>
    Task FetchAndActivateAsync();
    /// <summary>
    /// Returns the stored value for a key from ConfigurationKeys; the type parameter does not
    /// change the string return.
    /// </summary>
    string GetAsync<TInput>(string key);
}



/// <summary>
/// STORED [KEYS] FOR RETREIVING "SETTINGS"
/// </summary>
/// <remarks>
/// Stored as a constant to prevent misspelled string dictionary keys 
/// </remarks>
public static class ConfigurationKeys
{
    public static class Analytics
    {
        /// <summary>
        /// Each value is the group name and field joined by a dot; new keys follow the same form so
        /// lookups match.
        /// </summary>
        public const string Key = "Analytics.Key";
    }

    public static class Api
    {
        public const string Protocol = "Api.Protocol";
        public const string Host = "Api.Host";
        public const string Key = "Api.Key";
    }

    public static class Crittercism
    {
        public const string AppId = "Crittercism.AppId";
    }

    public static class General
    {
        public const string SportId = "General.SportId";
        public const string SiteId = "General.SiteId";
    }

    public static class HockeyApp
    {
        public const string AppId = "HockeyApp.AppId";
    }

    public static class Navigation
    {
        public const string SideMenuItems = "Navigation.SideMenuItems";
    }

    public static class Push
    {
        public const string BaseUrl = "Push.BaseUrl";
        public const string ApplicationIdentifier = "Push.ApplicationIdentifier";
    }

    public static class S3
    {
        public const string Protocol = "S3.Protocol";
        public const string Host = "S3.Host";
    }

    public static class Stock
    {
        public const string Sports = "Stock.Sports";
        public const string Sites = "Stock.Sites";
    }

    public static class Website
    {
        public const string Protocol = "Website.Protocol";
        public const string Host = "Website.Host";
        public const string PlayerProfilePath = "Website.PlayerProfilePath";
        public const string AlertsPath = "Website.AlertsPath";
    }
}

#endregion
}
