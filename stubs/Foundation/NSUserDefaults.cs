// Stand-in for Apple's Foundation (iOS): user defaults kept in a JSON file of the app's own folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Foundation
{
	public partial class NSUserDefaults : NSObject
	{
		static NSUserDefaults standard;
		readonly Dictionary<string, string> values;
		readonly string file;

		NSUserDefaults(string file)
		{
			this.file = file;
			values = StandInStore.Load(file);
		}

		/// <summary>The app's defaults, in defaults.json of StandInStore.Folder (read anew when the folder changes).</summary>
		public static NSUserDefaults StandardUserDefaults
		{
			get
			{
				var path = Path.Combine(StandInStore.Folder, "defaults.json");
				if (standard?.file != path)
					standard = new NSUserDefaults(path);
				return standard;
			}
		}

		public string StringForKey(string defaultName)
		{
			lock (values)
				return values.TryGetValue(defaultName, out var value) ? value : null;
		}

		public void SetString(string value, string defaultName)
		{
			lock (values)
			{
				if (value == null)
					values.Remove(defaultName);
				else
					values[defaultName] = value;
			}
			Synchronize();
		}

		public bool Synchronize()
		{
			lock (values)
				StandInStore.Save(file, values);
			return true;
		}
	}

	/// <summary>
	/// The folder where the stand-ins keep an app's stored state (defaults, keychain): $JALLATRA_STUB_HOME when set
	/// (tests point it at a folder of their own), else $HOME/.jallatra-stub/&lt;CFBundleIdentifier&gt;.
	/// </summary>
	public static class StandInStore
	{
		public static string Folder
		{
			get
			{
				var home = Environment.GetEnvironmentVariable("JALLATRA_STUB_HOME");
				if (string.IsNullOrEmpty(home))
				{
					var id = NSBundle.MainBundle.InfoDictionary["CFBundleIdentifier"]?.ToString()
						?? System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "app";
					home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jallatra-stub", id);
				}
				Directory.CreateDirectory(home);
				return home;
			}
		}

		internal static Dictionary<string, string> Load(string file)
		{
			try { return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>(); }
			catch (JsonException) { return new Dictionary<string, string>(); }
		}

		internal static void Save(string file, Dictionary<string, string> values)
		{
			var temp = file + ".tmp";
			File.WriteAllText(temp, JsonSerializer.Serialize(values));
			File.Move(temp, file, true);
		}
	}
}
