using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using JallaTra.Core.Data;

namespace JallaTra.Core.Push
{
    /// <summary>
    /// This device's push registration and topic subscriptions. The device and the last known
    /// subscriptions are kept in the settings, so GetSubscriptionForTopic answers at once; the push
    /// service is asked when the device registers and on every subscribe or unsubscribe.
    /// </summary>
    public class PushManager
    {
        const string __DeviceKey = "PUSH_DEVICE";
        const string __SubscriptionsKey = "PUSH_SUBSCRIPTIONS";
        readonly object __Lock = new object();

        public PushManager(PushApiClient apiClient, ISettingsManager settingsManager)
        {
            ApiClient = apiClient;
            SettingsManager = settingsManager;
        }

        public PushApiClient ApiClient { get; }

        protected ISettingsManager SettingsManager { get; }

        /// <summary>
        /// Migration flags kept in the settings; true marks that step as done for this install.
        /// </summary>
        public bool HasAutosubscribedInitialTopics
        {
            get { return SettingsManager.Read<bool>("HAS_AUTOSUBSCRIBED_INITIAL_TOPICS"); }
            set { SettingsManager.Write("HAS_AUTOSUBSCRIBED_INITIAL_TOPICS", value); }
        }

        public bool HasSwitchedMLBLineupsTopic
        {
            get { return SettingsManager.Read<bool>("HAS_SWITCHED_MLB_LINEUPS_TOPIC"); }
            set { SettingsManager.Write("HAS_SWITCHED_MLB_LINEUPS_TOPIC", value); }
        }

        /// <summary>
        /// The registered device, or null before the device has registered.
        /// </summary>
        public PushDevice getPushDevice()
        {
            return SettingsManager.Read<PushDevice>(__DeviceKey);
        }

        /// <summary>
        /// Registers the device under its token, then reads its subscriptions from the service.
        /// </summary>
        public async Task UpdateRemotePushDeviceRegistration(string applicationId, string deviceToken)
        {
            var device = await ApiClient.RegisterDevice(applicationId, deviceToken);
            SettingsManager.Write(__DeviceKey, device);
            var subscriptions = await ApiClient.GetSubscriptions(device.id);
            lock (__Lock)
            {
                SettingsManager.Write(__SubscriptionsKey, subscriptions ?? new List<PushSubscription>());
            }
        }

        /// <summary>
        /// This device's subscription to the topic, or null when it is not subscribed.
        /// </summary>
        public PushSubscription GetSubscriptionForTopic(PushTopic topic)
        {
            return Subscriptions().FirstOrDefault(arg => arg.topic == topic?.Identifier);
        }

        /// <summary>
        /// True when the service took the subscription; false without a registered device or when
        /// the service refuses or cannot be reached.
        /// </summary>
        public async Task<bool> SubscribeToTopic(string topic, string userId, IDictionary<string, string> tags = null)
        {
            var device = getPushDevice();
            if (device == null)
            {
                return false;
            }
            try
            {
                var subscription = await ApiClient.Subscribe(device.id, topic, userId, tags);
                Store(topic, subscription);
                return subscription != null;
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the service removed the subscription.
        /// </summary>
        public async Task<bool> UnsubscribeFromTopic(PushSubscription subscription)
        {
            var device = getPushDevice();
            if (device == null || subscription == null)
            {
                return false;
            }
            try
            {
                var removed = await ApiClient.Unsubscribe(device.id, subscription.topic);
                if (removed)
                {
                    Store(subscription.topic, null);
                }
                return removed;
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        List<PushSubscription> Subscriptions()
        {
            lock (__Lock)
            {
                return SettingsManager.Read<List<PushSubscription>>(__SubscriptionsKey) ?? new List<PushSubscription>();
            }
        }

        /// <summary>
        /// Replaces the kept subscription to the topic with the given one (null removes it).
        /// </summary>
        void Store(string topic, PushSubscription subscription)
        {
            lock (__Lock)
            {
                var subscriptions = Subscriptions();
                subscriptions.RemoveAll(arg => arg.topic == topic);
                if (subscription != null)
                {
                    subscriptions.Add(subscription);
                }
                SettingsManager.Write(__SubscriptionsKey, subscriptions);
            }
        }
    }
}
