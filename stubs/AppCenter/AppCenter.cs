// Stand-in for the App Center SDK (Analytics): keeps the events tracked, sends nothing.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
	public static class Analytics
	{
		static readonly List<KeyValuePair<string, IDictionary<string, string>>> events = new List<KeyValuePair<string, IDictionary<string, string>>>();

		/// <summary>The events tracked, in order, each with its properties.</summary>
		public static IReadOnlyList<KeyValuePair<string, IDictionary<string, string>>> TrackedEvents { get { lock (events) return events.ToArray(); } }

		public static void TrackEvent(string name, IDictionary<string, string> properties = null)
		{
			lock (events) events.Add(new KeyValuePair<string, IDictionary<string, string>>(name, properties == null ? null : new Dictionary<string, string>(properties)));
		}
	}
}
