// Stand-in for the iOS main run loop: work posted to the main thread runs here, one item at a time.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Foundation
{
	public static class MainLoop
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		static Thread mainThread;

		/// <summary>True on the thread that runs the loop (or on any thread before the loop has started).</summary>
		public static bool IsMainThread => mainThread == null || Thread.CurrentThread == mainThread;

		/// <summary>Queues an action for the main thread.</summary>
		public static void Post(Action action)
		{
			if (action != null)
				queue.Add(action);
		}

		/// <summary>Queues an action for the main thread after a delay.</summary>
		public static void PostDelayed(TimeSpan delay, Action action)
		{
			var timer = new System.Threading.Timer(_ => Post(action), null, delay < TimeSpan.Zero ? TimeSpan.Zero : delay, Timeout.InfiniteTimeSpan);
			GC.KeepAlive(timer);
			lock (timers) timers.Add(timer);
		}
		static readonly System.Collections.Generic.List<System.Threading.Timer> timers = new System.Collections.Generic.List<System.Threading.Timer>();

		/// <summary>Runs the action on the main thread and waits for it.</summary>
		public static void Invoke(Action action)
		{
			if (IsMainThread) { action(); return; }
			using (var done = new ManualResetEventSlim())
			{
				Exception error = null;
				Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
				done.Wait();
				if (error != null) throw error;
			}
		}

		/// <summary>Runs queued items until Stop is called; idle hands each wait of at most a tick to the caller's idle step.</summary>
		public static void Run(Func<bool> idle = null)
		{
			mainThread = Thread.CurrentThread;
			// As on iOS, an await begun on the main thread carries on there.
			SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
			while (!stopped)
			{
				if (queue.TryTake(out var action, 50))
				{
					try { action(); }
					catch (Exception e) { Console.Error.WriteLine("main loop: " + e); }
				}
				else if (idle != null && !idle())
					break;
			}
		}

		sealed class MainThreadContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));
			public override void Send(SendOrPostCallback d, object state) => MainLoop.Invoke(() => d(state));
			public override SynchronizationContext CreateCopy() => this;
		}

		static volatile bool stopped;
		public static void Stop() { stopped = true; }
	}
}
