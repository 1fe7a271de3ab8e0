// The push service's REST API, as this client calls it ({base} is Info.plist Push.BaseUrl without a
// trailing "/"; {deviceId} and {topic} are URL-escaped; bodies are JSON):
//   PUT    {base}/devices/{deviceId}                 {"applicationId":"..."}
//          -> 200 {"id":"<deviceId>"}                                 registers (or re-registers) the device
//   GET    {base}/devices/{deviceId}/topics          -> 200 [{"topic":"...","userId":"..."|null}, ...]
//                                                      (404 for an unknown device)
//   POST   {base}/devices/{deviceId}/topics/{topic}  {"userId":"..."|null,"tags":{"k":"v"}|null}
//          -> 200 {"topic":"...","userId":"..."|null}                 subscribes (again: replaces)
//   DELETE {base}/devices/{deviceId}/topics/{topic}  -> 204; 404 when the device is not subscribed
// The device id is the device's push token in hex.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace JallaTra.Core.Push
{
    public class PushApiClient
    {
        readonly System.Net.Http.HttpClient http;
        readonly string baseUri;

        /// <summary>
        /// Raised with each request's task as it starts (the network activity indicator follows it).
        /// </summary>
        public event Action<Task> RequestStarted;

        public PushApiClient(string baseUri, HttpMessageHandler handler)
        {
            this.baseUri = (baseUri ?? "").TrimEnd('/');
            http = new System.Net.Http.HttpClient(handler);
        }

        public async Task<PushDevice> RegisterDevice(string applicationId, string deviceId)
        {
            var response = await Send(HttpMethod.Put, DevicePath(deviceId), new { applicationId });
            return await Read<PushDevice>(response);
        }

        public async Task<List<PushSubscription>> GetSubscriptions(string deviceId)
        {
            var response = await Send(HttpMethod.Get, DevicePath(deviceId) + "/topics", null);
            return await Read<List<PushSubscription>>(response);
        }

        public async Task<PushSubscription> Subscribe(string deviceId, string topic, string userId, IDictionary<string, string> tags)
        {
            var response = await Send(HttpMethod.Post, TopicPath(deviceId, topic), new { userId, tags });
            return await Read<PushSubscription>(response);
        }

        /// <summary>
        /// True when the service removed the subscription.
        /// </summary>
        public async Task<bool> Unsubscribe(string deviceId, string topic)
        {
            var response = await Send(HttpMethod.Delete, TopicPath(deviceId, topic), null);
            return response.IsSuccessStatusCode;
        }

        string DevicePath(string deviceId)
        {
            return baseUri + "/devices/" + Uri.EscapeDataString(deviceId);
        }

        string TopicPath(string deviceId, string topic)
        {
            return DevicePath(deviceId) + "/topics/" + Uri.EscapeDataString(topic);
        }

        Task<HttpResponseMessage> Send(HttpMethod method, string uri, object body)
        {
            var request = new HttpRequestMessage(method, uri);
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            var task = http.SendAsync(request);
            RequestStarted?.Invoke(task);
            return task;
        }

        /// <summary>
        /// The body of a successful answer; other answers throw HttpRequestException.
        /// </summary>
        static async Task<T> Read<T>(HttpResponseMessage response)
        {
            response.EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }
    }
}
