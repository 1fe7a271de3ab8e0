// Stand-in for every remote host the apps call (feeds, stores, accounts, receipt checks, push, ads): a local HTTP(S) proxy.
// Start: dotnet run --project stubs/Server -- --port 8899 --ca /tmp/jallatra-ca.pem --data stubs/data (prints "ready: ...").
// A program points at it with HTTP_PROXY=HTTPS_PROXY=http://127.0.0.1:8899 and SSL_CERT_FILE=/tmp/jallatra-ca.pem.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace Server
{
	public class Request
	{
		public string Method, Host, Path, Query;
		public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public byte[] Body = new byte[0];
		public string Text => Encoding.UTF8.GetString(Body);
	}

	public class Response
	{
		public int Status = 200;
		public string ContentType;
		public byte[] Body = new byte[0];
		public string ETag;

		public static Response Json(int status, string json) => new Response { Status = status, ContentType = "application/json", Body = Encoding.UTF8.GetBytes(json) };
	}

	public static class Program
	{
		static X509Certificate2 ca;
		static readonly ConcurrentDictionary<string, X509Certificate2> hostCerts = new ConcurrentDictionary<string, X509Certificate2>();
		static readonly Store store = new Store();
		static readonly Accounts accounts = new Accounts();
		static readonly Push push = new Push();

		public static int Main(string[] args)
		{
			int port = 8899;
			string caPath = null, dataPath = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--ca") caPath = args[i + 1];
				else if (args[i] == "--data") dataPath = args[i + 1];
			}
			if (caPath == null)
			{
				Console.Error.WriteLine("usage: Server --port PORT --ca CA.pem [--data FOLDER]");
				return 2;
			}

			using (var key = RSA.Create(2048))
			{
				var req = new CertificateRequest("CN=JallaTra stand-in CA", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				req.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
				req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
				req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
				ca = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(caPath)));
			File.WriteAllText(caPath, ca.ExportCertificatePem() + "\n");

			int loaded = dataPath != null ? store.Load(dataPath) : 0;
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine($"ready: proxy http://127.0.0.1:{port} ca {Path.GetFullPath(caPath)} objects {loaded}");
			while (true)
			{
				var client = listener.AcceptTcpClient();
				Task.Run(() => Serve(client));
			}
		}

		static X509Certificate2 CertFor(string host) => hostCerts.GetOrAdd(host, h =>
		{
			using (var key = RSA.Create(2048))
			{
				var req = new CertificateRequest("CN=" + h, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				var san = new SubjectAlternativeNameBuilder();
				if (IPAddress.TryParse(h, out var ip)) san.AddIpAddress(ip); else san.AddDnsName(h);
				req.CertificateExtensions.Add(san.Build());
				req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
				req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
				req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
				var serial = new byte[12];
				RandomNumberGenerator.Fill(serial);
				serial[0] &= 0x7f;
				using (var cert = req.Create(ca, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1), serial))
				using (var withKey = cert.CopyWithPrivateKey(key))
					return X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pkcs12), null);
			}
		});

		static async Task Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					Stream stream = client.GetStream();
					string tunnelHost = null;
					while (true)
					{
						var req = await ReadRequest(stream, tunnelHost);
						if (req == null) return;
						if (req.Method == "CONNECT")
						{
							await Write(stream, "HTTP/1.1 200 Connection Established\r\n\r\n");
							int colon = req.Path.LastIndexOf(':');
							tunnelHost = (colon > 0 ? req.Path.Substring(0, colon) : req.Path).ToLowerInvariant();
							var ssl = new SslStream(stream, false);
							await ssl.AuthenticateAsServerAsync(CertFor(tunnelHost), false, SslProtocols.None, false);
							stream = ssl;
							continue;
						}
						Response resp;
						try { resp = Handle(req); }
						catch (Exception e) { resp = Response.Json(500, "{\"errors\":{\"server\":" + System.Text.Json.JsonSerializer.Serialize(e.Message) + "}}"); }
						Console.WriteLine($"{req.Method} {req.Host}{req.Path}{req.Query} -> {resp.Status}");
						await WriteResponse(stream, req, resp);
						if (req.Headers.TryGetValue("Connection", out var conn) && conn.Equals("close", StringComparison.OrdinalIgnoreCase)) return;
					}
				}
				catch (Exception e) when (e is IOException || e is AuthenticationException || e is SocketException || e is ObjectDisposedException)
				{
				}
			}
		}

		// Routes by path: the accounts, receipt and push paths are services; everything else is the store.
		static Response Handle(Request req)
		{
			string p = req.Path;
			if (req.Method == "POST")
			{
				if (p == "/auth-external") return accounts.SignIn(req);
				if (p == "/users") return accounts.Create(req);
				if (p.StartsWith("/users/")) return accounts.Update(req, p.Substring("/users/".Length));
				if (p == "/forgot-password") return accounts.Forgot(req);
				if (p == "/verifyReceipt" || p == "/iapverify" || p.StartsWith("/partners/")) return Receipts.Check(req);
			}
			var pushed = push.Handle(req);
			if (pushed != null) return pushed;
			return store.Handle(req);
		}

		static async Task<Request> ReadRequest(Stream s, string tunnelHost)
		{
			string line = await ReadLine(s);
			while (line == "") line = await ReadLine(s);
			if (line == null) return null;
			var parts = line.Split(' ');
			if (parts.Length < 3) return null;
			var req = new Request { Method = parts[0].ToUpperInvariant() };
			string h;
			while (!string.IsNullOrEmpty(h = await ReadLine(s)))
			{
				int c = h.IndexOf(':');
				if (c > 0) req.Headers[h.Substring(0, c).Trim()] = h.Substring(c + 1).Trim();
			}
			string target = parts[1];
			if (req.Method == "CONNECT")
			{
				req.Path = target;
				return req;
			}
			if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				var uri = new Uri(target);
				req.Host = uri.Host.ToLowerInvariant();
				target = uri.PathAndQuery;
			}
			else
			{
				req.Host = tunnelHost ?? (req.Headers.TryGetValue("Host", out var hh) ? hh.Split(':')[0].ToLowerInvariant() : "");
			}
			int q = target.IndexOf('?');
			req.Path = Uri.UnescapeDataString(q >= 0 ? target.Substring(0, q) : target);
			req.Query = q >= 0 ? target.Substring(q) : "";

			if (req.Headers.TryGetValue("Expect", out var expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
				await Write(s, "HTTP/1.1 100 Continue\r\n\r\n");
			var body = new MemoryStream();
			if (req.Headers.TryGetValue("Transfer-Encoding", out var te) && te.Contains("chunked", StringComparison.OrdinalIgnoreCase))
			{
				while (true)
				{
					var size = Convert.ToInt32((await ReadLine(s)).Split(';')[0].Trim(), 16);
					if (size == 0)
					{
						while (!string.IsNullOrEmpty(await ReadLine(s))) { }
						break;
					}
					await Copy(s, body, size);
					await ReadLine(s);
				}
			}
			else if (req.Headers.TryGetValue("Content-Length", out var cl))
				await Copy(s, body, long.Parse(cl));
			req.Body = body.ToArray();
			return req;
		}

		static async Task Copy(Stream s, Stream to, long n)
		{
			var buf = new byte[8192];
			while (n > 0)
			{
				int r = await s.ReadAsync(buf, 0, (int)Math.Min(buf.Length, n));
				if (r <= 0) throw new IOException("body cut short");
				to.Write(buf, 0, r);
				n -= r;
			}
		}

		static async Task<string> ReadLine(Stream s)
		{
			var sb = new StringBuilder();
			var one = new byte[1];
			while (true)
			{
				if (await s.ReadAsync(one, 0, 1) <= 0) return sb.Length > 0 ? sb.ToString() : null;
				if (one[0] == '\n') return sb.ToString().TrimEnd('\r');
				sb.Append((char)one[0]);
			}
		}

		static Task Write(Stream s, string text)
		{
			var b = Encoding.ASCII.GetBytes(text);
			return s.WriteAsync(b, 0, b.Length);
		}

		static async Task WriteResponse(Stream s, Request req, Response resp)
		{
			var head = new StringBuilder();
			// The reason phrase is the HttpStatusCode name, such as "NotFound" for 404, where
			// servers usually send "Not Found".
			head.Append("HTTP/1.1 ").Append(resp.Status).Append(' ').Append(((HttpStatusCode)resp.Status).ToString()).Append("\r\n");
			if (resp.ContentType != null) head.Append("Content-Type: ").Append(resp.ContentType).Append("\r\n");
			if (resp.ETag != null) head.Append("ETag: \"").Append(resp.ETag).Append("\"\r\n");
			head.Append("Content-Length: ").Append(resp.Body.Length).Append("\r\n\r\n");
			await Write(s, head.ToString());
			if (req.Method != "HEAD" && resp.Status != 304) await s.WriteAsync(resp.Body, 0, resp.Body.Length);
			await s.FlushAsync();
		}
	}
}
