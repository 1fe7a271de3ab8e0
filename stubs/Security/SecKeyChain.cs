// Stand-in for Apple's Security (iOS): the keychain's generic passwords, kept in keychain.json beside the user defaults.
using System;
using System.Collections.Generic;
using System.IO;
using Foundation;

namespace Security
{
	public enum SecKind { GenericPassword, InternetPassword }

	public enum SecStatusCode { Success = 0, Param = -50, DuplicateItem = -25299, ItemNotFound = -25300 }

	public class SecRecord
	{
		public SecRecord(SecKind kind) { Kind = kind; }

		public SecKind Kind { get; }
		public string Service { get; set; }
		public string Account { get; set; }
		public NSData ValueData { get; set; }
	}

	/// <summary>Items are found by kind, service and account; their data is kept base64-encoded in StandInStore.Folder/keychain.json.</summary>
	public static class SecKeyChain
	{
		static readonly object gate = new object();

		static string File => Path.Combine(StandInStore.Folder, "keychain.json");
		/// <summary>
		/// A query without an Account matches only items stored without one here, while the real
		/// keychain treats an unset attribute as matching any value.
		/// </summary>
		static string Key(SecRecord r) => $"{r.Kind}/{r.Service}/{r.Account}";

		public static SecStatusCode Add(SecRecord record)
		{
			lock (gate)
			{
				var items = StandInStore.Load(File);
				if (items.ContainsKey(Key(record)))
					return SecStatusCode.DuplicateItem;
				items[Key(record)] = Convert.ToBase64String(record.ValueData?.ToArray() ?? new byte[0]);
				StandInStore.Save(File, items);
				return SecStatusCode.Success;
			}
		}

		public static SecRecord QueryAsRecord(SecRecord query, out SecStatusCode result)
		{
			lock (gate)
			{
				if (!StandInStore.Load(File).TryGetValue(Key(query), out var data))
				{
					result = SecStatusCode.ItemNotFound;
					return null;
				}
				result = SecStatusCode.Success;
				return new SecRecord(query.Kind) { Service = query.Service, Account = query.Account, ValueData = new NSData(Convert.FromBase64String(data)) };
			}
		}

		public static SecStatusCode Remove(SecRecord record)
		{
			lock (gate)
			{
				var items = StandInStore.Load(File);
				if (!items.Remove(Key(record)))
					return SecStatusCode.ItemNotFound;
				StandInStore.Save(File, items);
				return SecStatusCode.Success;
			}
		}
	}
}
