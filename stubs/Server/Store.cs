// Stand-in for the data feeds, stores, ad servers and the iTunes lookup: objects kept under host, path and query.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Server
{
	public class Store
	{
		readonly ConcurrentDictionary<string, byte[]> objects = new ConcurrentDictionary<string, byte[]>();

		static string Key(string host, string path, string query) => host + path + Uri.UnescapeDataString(query ?? "");

		// The data folder is laid out as host/path: the file data/HOST/a/b answers http(s)://HOST/a/b; a query
		// maps to the file name after an '@' (data/HOST/a/b@x=1&y=2 answers HOST/a/b?x=1&y=2), and a file
		// named "_" answers its folder's own path (data/HOST/a/_ answers HOST/a). Symbolic links are followed.
		public int Load(string folder)
		{
			var root = Path.GetFullPath(folder);
			int n = 0;
			foreach (var file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
			{
				var rel = Path.GetRelativePath(root, file).Replace(Path.DirectorySeparatorChar, '/');
				int slash = rel.IndexOf('/');
				if (slash < 0) continue;
				var rest = rel.Substring(slash);
				int at = rest.LastIndexOf('@');
				string path = at >= 0 ? rest.Substring(0, at) : rest, query = at >= 0 ? "?" + rest.Substring(at + 1) : "";
				if (path.EndsWith("/_")) path = path.Substring(0, path.Length - 2);
				objects[Key(rel.Substring(0, slash).ToLowerInvariant(), path, query)] = File.ReadAllBytes(file);
				n++;
			}
			return n;
		}

		public Response Handle(Request req)
		{
			var key = Key(req.Host, req.Path, req.Query);
			switch (req.Method)
			{
				case "PUT":
					objects[key] = req.Body;
					return Response.Json(200, "{}");
				case "GET":
				case "HEAD":
					// An object stored without a query also answers that path with any query (e.g. a slate for any ?date=);
					// a query asking for ids is first answered from the feeds held (ById).
					if (!objects.TryGetValue(key, out var body) && (body = ById(req)) == null && !objects.TryGetValue(Key(req.Host, req.Path, ""), out body))
						return Response.Json(404, "{\"errors\":{\"path\":\"not found\"}}");
					var etag = Convert.ToHexString(MD5.HashData(body)).ToLowerInvariant();
					if (req.Headers.TryGetValue("If-None-Match", out var match) && match.Trim('"', ' ') == etag)
						return new Response { Status = 304, ETag = etag };
					return new Response { ContentType = Guess(body), Body = body, ETag = etag };
				default:
					return Response.Json(405, "{\"errors\":{\"method\":\"" + req.Method + " is not served here\"}}");
			}
		}

		// The feeds each service's entries are held in: games in the sports' events and extended feeds, props in the props feeds.
		static readonly Dictionary<string, string[]> feeds = new Dictionary<string, string[]>
		{
			["/events"] = new[] { "/events", "/extended" },
			["/props"] = new[] { "/props" },
		};

		// events?...&ids=7101,7102 and props?ids=nfl.7101.0 (a user's saved games and props) answer, as the services do,
		// just the entries with those ids (in that order): taken from the feeds of that kind held under the host
		// (their data list, or the lists in data or data.props), the first copy in path order.
		byte[] ById(Request req)
		{
			var ids = (req.Query ?? "").TrimStart('?').Split('&').Where(q => q.StartsWith("ids=")).Select(q => Uri.UnescapeDataString(q.Substring(4))).FirstOrDefault();
			if (ids == null || !feeds.TryGetValue(req.Path, out var names))
				return null;
			var found = new Dictionary<string, JsonNode>();
			foreach (var held in objects.OrderBy(o => o.Key, StringComparer.Ordinal))
			{
				var path = held.Key.Split('?')[0];
				if (!held.Key.StartsWith(req.Host + "/") || !names.Any(n => path.EndsWith(n)))
					continue;
				JsonNode data;
				try { data = JsonNode.Parse(held.Value)?["data"]; }
				catch (Exception) { continue; }
				var lists = data is JsonObject o ? o.Select(m => m.Value).Concat((o["props"] as JsonObject ?? new JsonObject()).Select(m => m.Value)) : new[] { data };
				foreach (var entry in lists.OfType<JsonArray>().SelectMany(l => l).OfType<JsonObject>())
					if (entry["id"] != null && !found.ContainsKey(entry["id"].ToString()))
						found[entry["id"].ToString()] = entry;
			}
			var answer = new JsonArray(ids.Split(',').Where(found.ContainsKey).Select(id => found[id].DeepClone()).ToArray());
			return Encoding.UTF8.GetBytes(new JsonObject { ["status"] = 1, ["data"] = answer }.ToJsonString());
		}

		static string Guess(byte[] body)
		{
			if (body.Length >= 4 && body[0] == 0x89 && body[1] == 'P' && body[2] == 'N' && body[3] == 'G') return "image/png";
			if (body.Length >= 3 && body[0] == 0xFF && body[1] == 0xD8 && body[2] == 0xFF) return "image/jpeg";
			if (body.Length >= 4 && body[0] == 'G' && body[1] == 'I' && body[2] == 'F') return "image/gif";
			var text = Encoding.UTF8.GetString(body, 0, Math.Min(body.Length, 256)).TrimStart('\uFEFF', ' ', '\t', '\r', '\n');
			if (text.StartsWith("{") || text.StartsWith("[")) return "application/json";
			if (text.StartsWith("<?xml")) return "application/xml";
			if (text.StartsWith("<")) return "text/html";
			return "text/plain; charset=utf-8";
		}
	}
}
