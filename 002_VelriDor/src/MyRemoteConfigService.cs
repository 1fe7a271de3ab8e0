/*
 * Wraps the shared Firebase Remote Config instance. The constructor applies default settings and
 * loads defaults from a bundled plist, so reads before any activation fall back to those values.
 * FetchAndActivateAsync fetches remote values and activates them only on a successful fetch.
 * GetAsync reads one key's string value, so the service must be constructed before either call.
 */
using Firebase.RemoteConfig;
using Foundation;
using System.Threading.Tasks;
using System;

namespace VelriDor
{
    public class MyRemoteConfigService : IRemoteConfigurationService
    {
        public MyRemoteConfigService()
        {
            // Configure the SDK
            var settings = new RemoteConfigSettings();
            RemoteConfig.SharedInstance.ConfigSettings = settings;

            // Set default values
            var customFileName = "RemoteConfigDefaults";
            var customPlistFilePath = NSBundle.MainBundle.PathForResource(customFileName, "plist");
            var customDefaults = NSDictionary.FromFile(customPlistFilePath);
            RemoteConfig.SharedInstance.SetDefaults(customDefaults);
        }

        public async Task FetchAndActivateAsync()
        {
            // Fetch and activate the config
            var fetchStatus = await RemoteConfig.SharedInstance.FetchAsync();

            // Other fetch statuses skip activation, leaving the currently active values unchanged.
            if (fetchStatus == RemoteConfigFetchStatus.Success)
                RemoteConfig.SharedInstance.Activate(null);
        }

        public string GetAsync<TInput>(string key)
        {
            // Get the value for the specified key
            RemoteConfig.SharedInstance.GetAllKeys(RemoteConfigSource.Default);
            RemoteConfig.SharedInstance.GetAllKeys(RemoteConfigSource.Remote);

            // Returns synchronously the string form of the key's value as the shared instance
            // currently resolves it.
            return RemoteConfig.SharedInstance[key].StringValue;
        }
    }
}
