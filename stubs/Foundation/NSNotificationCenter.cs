// Stand-in for Apple's Foundation (iOS): the notification centre (delivery on the posting thread) and timers on the main loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public partial class NSNotification : NSObject
	{
		public NSNotification(NSString name, NSObject obj, NSDictionary userInfo) { Name = name; Object = obj; UserInfo = userInfo; }

		public NSString Name { get; }
		public NSObject Object { get; }
		public NSDictionary UserInfo { get; }
	}

	public partial class NSNotificationCenter : NSObject
	{
		/// <summary>The token AddObserver hands back; RemoveObserver takes it.</summary>
		class Observer : NSObject
		{
			public string Name;
			public NSObject Sender;
			public Action<NSNotification> Handler;
		}

		readonly List<Observer> observers = new List<Observer>();

		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

		/// <summary>Observes notifications of the name (any name when null) from the object (any when null).</summary>
		public NSObject AddObserver(NSString aName, Action<NSNotification> notify, NSObject fromObject = null)
		{
			var observer = new Observer { Name = aName?.ToString(), Sender = fromObject, Handler = notify };
			lock (observers)
				observers.Add(observer);
			return observer;
		}

		public NSObject AddObserver(string aName, Action<NSNotification> notify, NSObject fromObject = null) => AddObserver(aName == null ? null : new NSString(aName), notify, fromObject);

		public void RemoveObserver(NSObject observer)
		{
			lock (observers)
				observers.RemoveAll(o => o == observer);
		}

		public void PostNotificationName(NSString aName, NSObject anObject) => PostNotificationName(aName, anObject, null);

		public void PostNotificationName(string aName, NSObject anObject) => PostNotificationName(new NSString(aName), anObject, null);

		public void PostNotificationName(string aName, NSObject anObject, NSDictionary aUserInfo) => PostNotificationName(new NSString(aName), anObject, aUserInfo);

		/// <summary>Calls each matching observer at once, on the posting thread, in the order they were added.</summary>
		public void PostNotificationName(NSString aName, NSObject anObject, NSDictionary aUserInfo)
		{
			var notification = new NSNotification(aName, anObject, aUserInfo);
			Observer[] matching;
			lock (observers)
				matching = observers.Where(o => (o.Name == null || o.Name == aName?.ToString()) && (o.Sender == null || o.Sender == anObject)).ToArray();
			foreach (var observer in matching)
				observer.Handler?.Invoke(notification);
		}
	}

	/// <summary>A timer scheduled on the main loop: it fires there after its interval, again and again when it repeats.</summary>
	public partial class NSTimer : NSObject
	{
		readonly TimeSpan interval;
		readonly bool repeats;
		readonly Action<NSTimer> block;
		DateTime fireDate;

		NSTimer(TimeSpan interval, bool repeats, Action<NSTimer> block)
		{
			this.interval = interval;
			this.repeats = repeats;
			this.block = block;
			IsValid = true;
			Schedule();
		}

		void Schedule()
		{
			fireDate = DateTime.UtcNow + interval;
			MainLoop.PostDelayed(interval, Fire);
		}

		void Fire()
		{
			if (!IsValid)
				return;
			if (!repeats)
				IsValid = false;
			block?.Invoke(this);
			if (repeats && IsValid)
				Schedule();
		}

		public static NSTimer CreateScheduledTimer(double seconds, Action<NSTimer> block) => new NSTimer(TimeSpan.FromSeconds(seconds), false, block);
		public static NSTimer CreateScheduledTimer(TimeSpan when, Action<NSTimer> block) => new NSTimer(when, false, block);
		public static NSTimer CreateRepeatingScheduledTimer(double seconds, Action<NSTimer> block) => new NSTimer(TimeSpan.FromSeconds(seconds), true, block);
		public static NSTimer CreateRepeatingScheduledTimer(TimeSpan when, Action<NSTimer> block) => new NSTimer(when, true, block);

		public bool IsValid { get; private set; }

		/// <summary>When the timer fires next; null once it is invalidated or has fired its only time.</summary>
		public NSDate FireDate => IsValid ? (NSDate)fireDate : null;

		public void Invalidate() { IsValid = false; }
	}
}
