// Stand-in for Apple's Foundation (iOS): URLs, requests, data (read from files or fetched over HTTP), errors, locales and dates.
using System;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;

namespace Foundation
{
	public partial class NSUrl : NSObject
	{
		readonly Uri uri;

		public NSUrl(string urlString)
		{
			AbsoluteString = urlString;
			Uri.TryCreate(urlString, UriKind.Absolute, out uri);
		}

		/// <summary>Null where the text is no URL, as +[NSURL URLWithString:].</summary>
		public static NSUrl FromString(string s) => s != null && Uri.TryCreate(s, UriKind.Absolute, out _) ? new NSUrl(s) : null;

		public static NSUrl FromFilename(string path) => new NSUrl(new Uri(Path.GetFullPath(path)).AbsoluteUri);

		public string AbsoluteString { get; }
		public bool IsFileUrl => uri != null && uri.IsFile;

		public override string ToString() => AbsoluteString;
	}

	public partial class NSUrlRequest : NSObject
	{
		public NSUrlRequest(NSUrl url) { Url = url; }
		public NSUrl Url { get; }
	}

	public enum NSDataBase64EncodingOptions : ulong { None = 0 }

	public partial class NSData : NSObject
	{
		readonly byte[] bytes;
		IntPtr pinned;

		public NSData(byte[] bytes) { this.bytes = bytes ?? new byte[0]; }

		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		/// <summary>Reads a file URL, or fetches an http(s) URL and blocks until it is done; null on any failure.</summary>
		public static NSData FromUrl(NSUrl url)
		{
			try
			{
				if (url == null)
					return null;
				if (url.IsFileUrl)
					return FromFile(new Uri(url.AbsoluteString).LocalPath);
				using (var response = http.GetAsync(url.AbsoluteString).GetAwaiter().GetResult())
					return response.IsSuccessStatusCode ? new NSData(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult()) : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static NSData FromFile(string path) => path != null && File.Exists(path) ? new NSData(File.ReadAllBytes(path)) : null;

		public static NSData FromString(string s, NSStringEncoding encoding)
		{
			return new NSData(GetEncoding(encoding).GetBytes(s ?? ""));
		}

		internal static Encoding GetEncoding(NSStringEncoding encoding) =>
			encoding == NSStringEncoding.Unicode ? Encoding.Unicode : encoding == NSStringEncoding.ASCIIStringEncoding ? Encoding.ASCII : Encoding.UTF8;

		public nuint Length => (nuint)bytes.Length;

		/// <summary>The bytes in unmanaged memory, kept until the object is disposed.</summary>
		public IntPtr Bytes
		{
			get
			{
				if (pinned == IntPtr.Zero)
				{
					pinned = Marshal.AllocHGlobal(Math.Max(1, bytes.Length));
					Marshal.Copy(bytes, 0, pinned, bytes.Length);
				}
				return pinned;
			}
		}

		public byte[] ToArray() => (byte[])bytes.Clone();

		public string GetBase64EncodedString(NSDataBase64EncodingOptions options) => Convert.ToBase64String(bytes);

		public override string ToString() => Encoding.UTF8.GetString(bytes);

		public override void Dispose()
		{
			if (pinned != IntPtr.Zero)
				Marshal.FreeHGlobal(pinned);
			pinned = IntPtr.Zero;
		}

		~NSData() { Dispose(); }
	}

	public partial class NSError : NSObject
	{
		public NSError(NSString domain, nint code, NSDictionary userInfo = null)
		{
			Domain = domain;
			Code = code;
			UserInfo = userInfo ?? new NSDictionary();
		}

		public string Domain { get; }
		public nint Code { get; }
		public NSDictionary UserInfo { get; }
		public string LocalizedDescription => UserInfo["NSLocalizedDescription"]?.ToString() ?? $"The operation couldn’t be completed. ({Domain} error {Code}.)";

		public override string ToString() => LocalizedDescription;
	}

	public partial class NSLocale : NSObject
	{
		public NSLocale(string identifier) { Identifier = identifier; }

		public string Identifier { get; }

		public string CurrencyCode => new System.Globalization.RegionInfo(Identifier.Split('_', '-')[^1]).ISOCurrencySymbol;
	}

	/// <summary>A moment in time; converts to and from DateTime as .NET for iOS does (explicitly, in UTC).</summary>
	public partial class NSDate : NSObject
	{
		static readonly DateTime reference = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public NSDate(double secondsSinceReferenceDate) { SecondsSinceReferenceDate = secondsSinceReferenceDate; }

		public double SecondsSinceReferenceDate { get; }

		public static explicit operator DateTime(NSDate d) => reference.AddSeconds(d.SecondsSinceReferenceDate);
		public static explicit operator NSDate(DateTime dt) => new NSDate((dt.ToUniversalTime() - reference).TotalSeconds);

		public override string ToString() => ((DateTime)this).ToString("yyyy-MM-dd HH:mm:ss +0000");
	}

	public partial class NSBundle
	{
		public string BundleIdentifier => InfoDictionary["CFBundleIdentifier"]?.ToString();

		/// <summary>The App Store receipt in the app's own folder (StandInStore.Folder); there is none until a purchase completes.</summary>
		public NSUrl AppStoreReceiptUrl => NSUrl.FromFilename(System.IO.Path.Combine(StandInStore.Folder, "StoreKit", "receipt"));
	}
}
