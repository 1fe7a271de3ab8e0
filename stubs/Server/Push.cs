// Stand-in for the push notification service (the REST API of JallaTra.Core.Push.PushApiClient): devices and their topics, in memory.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Server
{
	public class Push
	{
		// device id -> topic -> the user id it was subscribed for (or null)
		readonly Dictionary<string, Dictionary<string, string>> devices = new Dictionary<string, Dictionary<string, string>>();
		static readonly Regex route = new Regex("/devices/([^/]+)(/topics(?:/([^/]+))?)?$");

		static Response Missing(string device) => Response.Json(404, new JsonObject { ["errors"] = new JsonObject { ["device"] = "Unknown device " + device } }.ToJsonString());

		static JsonObject Body(Request req)
		{
			try { return JsonNode.Parse(req.Text) as JsonObject ?? new JsonObject(); }
			catch (JsonException) { return new JsonObject(); }
		}

		static JsonObject Item(string topic, string userId) => new JsonObject { ["topic"] = topic, ["userId"] = userId };

		// Null when the request is not the push service's; the base URL's own path comes before /devices.
		public Response Handle(Request req)
		{
			var m = route.Match(req.Path);
			if (!m.Success) return null;
			string device = m.Groups[1].Value, topic = m.Groups[3].Success ? m.Groups[3].Value : null;
			bool topics = m.Groups[2].Success;
			lock (devices)
			{
				devices.TryGetValue(device, out var subs);
				if (!topics && req.Method == "PUT")
				{
					if (subs == null) devices[device] = new Dictionary<string, string>();
					return Response.Json(200, new JsonObject { ["id"] = device }.ToJsonString());
				}
				if (topics && topic == null && req.Method == "GET")
					return subs == null ? Missing(device) : Response.Json(200, new JsonArray(subs.Select(kv => (JsonNode)Item(kv.Key, kv.Value)).ToArray()).ToJsonString());
				if (topic != null && req.Method == "POST")
				{
					if (subs == null) return Missing(device);
					var body = Body(req);
					var userId = subs[topic] = body["userId"]?.GetValueKind() == JsonValueKind.String ? (string)body["userId"] : null;
					return Response.Json(200, Item(topic, userId).ToJsonString());
				}
				if (topic != null && req.Method == "DELETE")
					return subs != null && subs.Remove(topic) ? new Response { Status = 204 } : Response.Json(404, new JsonObject { ["errors"] = new JsonObject { ["topic"] = device + " is not subscribed to " + topic } }.ToJsonString());
			}
			return Response.Json(405, new JsonObject { ["errors"] = new JsonObject { ["method"] = req.Method + " " + req.Path + " is not served by the push service" } }.ToJsonString());
		}
	}
}
