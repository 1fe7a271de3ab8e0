using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using JallaTra.Core.Data;
using JallaTra.Core.Push;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Job V19: push topics subscribed and unsubscribed for this device through the push service.
    public class PushTests
    {
        class MemorySettings : ISettingsManager
        {
            readonly Dictionary<string, string> values = new Dictionary<string, string>();
            public T Read<T>(string key) => values.TryGetValue(key, out var v) ? JsonConvert.DeserializeObject<T>(v) : default(T);
            public bool Write<T>(string key, T value) { values[key] = JsonConvert.SerializeObject(value); return true; }
        }

        [Fact]
        public async Task TopicIsSubscribedAndUnsubscribedThroughThePushService()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/push/");
            listener.Start();
            var requests = new List<string>();
            var topics = new Dictionary<string, JObject> { ["SAO-news"] = new JObject { ["topic"] = "SAO-news" } };
            _ = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    var request = context.Request;
                    var body = new StreamReader(request.InputStream).ReadToEnd();
                    var path = request.Url.AbsolutePath;
                    requests.Add(request.HttpMethod + " " + path);
                    var topic = WebUtility.UrlDecode(path.Split('/').Last());
                    string answer = null;
                    if (request.HttpMethod == "PUT")
                        answer = new JObject { ["id"] = path.Split('/').Last() }.ToString();
                    else if (request.HttpMethod == "GET")
                        answer = new JArray(topics.Values).ToString();
                    else if (request.HttpMethod == "POST")
                        answer = (topics[topic] = new JObject { ["topic"] = topic, ["userId"] = JObject.Parse(body)["userId"] }).ToString();
                    else if (!topics.Remove(topic))
                        context.Response.StatusCode = 404;
                    if (answer != null)
                        context.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(answer));
                    context.Response.Close();
                }
            });

            var manager = new PushManager(new PushApiClient($"http://127.0.0.1:{port}/push/", new HttpClientHandler { UseProxy = false }), new MemorySettings());
            var picks = new PushTopic("alerts-sao-picks-nba", "NBA Picks");
            Assert.False(await manager.SubscribeToTopic(picks.Identifier, "42")); // no device yet: nothing is sent
            Assert.Empty(requests);

            await manager.UpdateRemotePushDeviceRegistration("app.id", "0aff");
            Assert.Equal("0aff", manager.getPushDevice().id);
            Assert.NotNull(manager.GetSubscriptionForTopic(new PushTopic("SAO-news", "News")));  // read from the service
            Assert.Null(manager.GetSubscriptionForTopic(picks));

            Assert.True(await manager.SubscribeToTopic(picks.Identifier, "42", null));
            var subscription = manager.GetSubscriptionForTopic(picks);
            Assert.Equal("42", subscription.userId);
            Assert.Equal("42", (string)topics[picks.Identifier]["userId"]);

            Assert.True(await manager.UnsubscribeFromTopic(subscription));
            Assert.Null(manager.GetSubscriptionForTopic(picks));
            Assert.False(topics.ContainsKey(picks.Identifier));
            Assert.False(await manager.UnsubscribeFromTopic(subscription)); // the service no longer has it

            Assert.Equal(new[] {
                "PUT /push/devices/0aff", "GET /push/devices/0aff/topics",
                "POST /push/devices/0aff/topics/alerts-sao-picks-nba", "DELETE /push/devices/0aff/topics/alerts-sao-picks-nba",
                "DELETE /push/devices/0aff/topics/alerts-sao-picks-nba" }, requests);
            listener.Stop();
        }
    }
}
