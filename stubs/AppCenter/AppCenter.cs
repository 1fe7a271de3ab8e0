// Stand-in for the App Center SDK (Analytics): sends nothing.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
	public static class Analytics
	{
		public static void TrackEvent(string name, IDictionary<string, string> properties = null) { }
	}
}
