// Stand-in for Apple's Foundation (iOS): NSObject's calls onto the main thread, run by the main loop.
using System;

namespace Foundation
{
	public partial class NSObject
	{
		/// <summary>Runs the action on the main thread and returns when it has run.</summary>
		public void InvokeOnMainThread(Action action) => MainLoop.Invoke(action);

		/// <summary>Queues the action for the main thread and returns at once.</summary>
		public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);
	}
}
