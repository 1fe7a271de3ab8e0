// Stand-in for ModernHttpClient (the iOS-native HTTP handler): hands every request on to .NET's HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
	public class NativeMessageHandler : HttpClientHandler
	{
		public NativeMessageHandler() { }
	}
}
