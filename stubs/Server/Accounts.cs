// Stand-in for the accounts service (sign-up, sign-in, user settings, password reset), kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
	public class Accounts
	{
		class User
		{
			public long Id;
			public string Username, Email, Password, Name, Metadata, CreatedAt;
		}

		readonly List<User> users = new List<User>();

		static Response Error(int status, string field, string message) =>
			Response.Json(status, new JsonObject { ["errors"] = new JsonObject { [field] = message } }.ToJsonString());

		// The user object the apps read: data.results.{id, username, email, name, metadata, created_at}.
		static Response Found(User u) => Response.Json(200, new JsonObject
		{
			["data"] = new JsonObject
			{
				["results"] = new JsonObject
				{
					["id"] = u.Id,
					["username"] = u.Username,
					["email"] = u.Email,
					["name"] = u.Name,
					["metadata"] = u.Metadata,
					["created_at"] = u.CreatedAt,
				}
			}
		}.ToJsonString());

		static string Text(JsonNode node) => node == null ? null : node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();

		static JsonObject Body(Request req)
		{
			try { return JsonNode.Parse(req.Text) as JsonObject ?? new JsonObject(); }
			catch (JsonException) { return new JsonObject(); }
		}

		// Signs in by username or email.
		public Response SignIn(Request req)
		{
			var body = Body(req);
			string name = Text(body["username"]), password = Text(body["password"]);
			lock (users)
			{
				var u = users.FirstOrDefault(x => x.Username == name || string.Equals(x.Email, name, StringComparison.OrdinalIgnoreCase));
				if (u == null) return Error(401, "username", "No account for " + name);
				if (u.Password != password) return Error(401, "password", "Wrong password for " + name);
				return Found(u);
			}
		}

		// Body: {"payload":{"username","email","password","password_repeat",...},"key":...}.
		public Response Create(Request req)
		{
			var p = Body(req)["payload"] as JsonObject ?? new JsonObject();
			string name = Text(p["username"]), email = Text(p["email"]), password = Text(p["password"]), repeat = Text(p["password_repeat"]);
			foreach (var (field, value) in new[] { ("username", name), ("email", email), ("password", password) })
				if (string.IsNullOrEmpty(value)) return Error(422, field, field + " is required");
			if (repeat != null && repeat != password) return Error(422, "password_repeat", "password_repeat does not match password");
			lock (users)
			{
				if (users.Any(x => x.Username == name)) return Error(409, "username", "Integrity constraint violation: duplicate username " + name);
				if (users.Any(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase))) return Error(409, "email", "Integrity constraint violation: duplicate email " + email);
				var u = new User { Id = users.Count + 1, Username = name, Email = email, Password = password, CreatedAt = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") };
				users.Add(u);
				return Found(u);
			}
		}

		// Body: {"payload":"<metadata JSON>"} or {"name":...,"metadata":"<metadata JSON>"}.
		public Response Update(Request req, string id)
		{
			var body = Body(req);
			lock (users)
			{
				var u = users.FirstOrDefault(x => x.Id.ToString() == id);
				if (u == null) return Error(404, "id", "No user " + id);
				if (body.ContainsKey("payload")) u.Metadata = Text(body["payload"]);
				if (body.ContainsKey("metadata")) u.Metadata = Text(body["metadata"]);
				if (body.ContainsKey("name")) u.Name = Text(body["name"]);
				return Found(u);
			}
		}

		// Body: form-encoded email=...
		public Response Forgot(Request req)
		{
			var email = req.Text.Split('&').Select(kv => kv.Split('=', 2)).Where(kv => kv.Length == 2 && kv[0] == "email").Select(kv => WebUtility.UrlDecode(kv[1])).FirstOrDefault();
			lock (users)
			{
				if (!users.Any(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase))) return Error(404, "email", "No account with email " + email);
			}
			return Response.Json(200, new JsonObject { ["message"] = "Reset link sent to " + email }.ToJsonString());
		}
	}
}
