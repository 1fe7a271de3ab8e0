// Stand-in for the iOS screen and touch: commands on standard input show the topmost controller and touch its views.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Foundation;

namespace UIKit
{
	/// <summary>
	/// Reads lines from standard input and runs each between main-loop items, when the loop is idle:
	/// `screen`, `tap N`, `tap TEXT`, `type N TEXT`, `quit`. The end of input ends the program.
	/// </summary>
	internal static class Screen
	{
		/// <summary>The lines of one screen: each with its depth, text, and what a touch or typing does.</summary>
		internal class Listing
		{
			internal readonly List<(int Depth, string Text, Action Touch, Action<string> Type)> Items = new List<(int, string, Action, Action<string>)>();

			public void Add(int depth, string text, Action touch, Action<string> type = null) => Items.Add((depth, text, touch, type));

			/// <summary>Adds the visible views of a tree, each indented by its depth.</summary>
			public void Walk(UIView view, int depth)
			{
				if (view == null || view.Hidden || view.Alpha <= 0)
					return;
				var text = view.ScreenText;
				Add(depth, view.GetType().Name + (text == null ? "" : ": " + text), view.ScreenTouchable && !Covered(view) ? view.ScreenTouch : null, view.ScreenType);
				foreach (var subview in view.Subviews)
					Walk(subview, depth + 1);
			}

			/// <summary>As iOS's hit-testing: a later sibling of the view or of one of its containers, shown, taking
			/// touches and not clear, that lies over the view's centre gets the touch instead.</summary>
			static bool Covered(UIView view)
			{
				var frame = Absolute(view);
				var centre = new CoreGraphics.CGPoint(frame.X + frame.Width / 2, frame.Y + frame.Height / 2);
				for (var child = view; child.Superview != null; child = child.Superview)
				{
					// A container that takes no touches keeps them from all it holds.
					if (!child.Superview.UserInteractionEnabled)
						return true;
					var siblings = child.Superview.Subviews;
					for (var i = Array.IndexOf(siblings, child) + 1; i < siblings.Length; i++)
					{
						var s = siblings[i];
						if (!s.Hidden && s.Alpha > 0 && s.UserInteractionEnabled && s.BackgroundColor != null && s.BackgroundColor.A > 0 && Inside(Absolute(s), centre))
							return true;
					}
				}
				return false;
			}

			static bool Inside(CoreGraphics.CGRect r, CoreGraphics.CGPoint p) => p.X >= r.X && p.X < r.X + r.Width && p.Y >= r.Y && p.Y < r.Y + r.Height;

			/// <summary>A view's frame in its window, less the scrolled offsets of the scroll views it lies in.</summary>
			static CoreGraphics.CGRect Absolute(UIView view)
			{
				var f = view.Frame;
				nfloat x = f.X, y = f.Y;
				for (var v = view.Superview; v != null; v = v.Superview)
				{
					x += v.Frame.X - (v is UIScrollView sv ? sv.ContentOffset.X : 0);
					y += v.Frame.Y - (v is UIScrollView sc ? sc.ContentOffset.Y : 0);
				}
				return new CoreGraphics.CGRect(x, y, f.Width, f.Height);
			}

			/// <summary>The touchable lines, numbered from 1 in the order they are shown.</summary>
			public List<(int Depth, string Text, Action Touch, Action<string> Type)> Touchables => Items.Where(i => i.Touch != null).ToList();
		}

		/// <summary>The system's own alert (a permission prompt), shown over the app until it is answered.</summary>
		internal static UIAlertController SystemAlert;

		internal static UIViewController TopController()
		{
			return SystemAlert ?? UIViewController.Presented.LastOrDefault() ?? UIApplication.SharedApplication.KeyWindow?.RootViewController;
		}

		static Listing Current()
		{
			var listing = new Listing();
			TopController()?.ScreenList(listing);
			return listing;
		}

		/// <summary>Runs the main loop, taking one command from standard input whenever the loop is idle.</summary>
		internal static void Run()
		{
			var commands = new BlockingCollection<string>();
			var reader = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
					commands.Add(line);
				commands.CompleteAdding();
			}) { IsBackground = true, Name = "stdin" };
			reader.Start();
			MainLoop.Run(() =>
			{
				if (commands.TryTake(out var line))
				{
					Command(line.Trim());
					return true;
				}
				return !commands.IsCompleted;
			});
		}

		internal static void Command(string line)
		{
			var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			var argument = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts.FirstOrDefault())
			{
				case null:
					return;
				case "screen":
					Print(Current());
					break;
				case "tap":
					var touchables = Current().Touchables;
					var thing = int.TryParse(argument, out var n) ? (n >= 1 && n <= touchables.Count ? touchables[n - 1] : default)
						: touchables.FirstOrDefault(t => argument.Length > 0 && t.Text.Contains(argument, StringComparison.OrdinalIgnoreCase));
					if (thing.Touch == null)
						Console.WriteLine("tap: nothing touchable is " + argument);
					else
						thing.Touch();
					break;
				case "type":
					var typeParts = argument.Split(' ', 2);
					var items = Current().Touchables;
					if (int.TryParse(typeParts[0], out var k) && k >= 1 && k <= items.Count && items[k - 1].Type != null)
						items[k - 1].Type(typeParts.Length > 1 ? typeParts[1] : "");
					else
						Console.WriteLine("type: no field numbered " + typeParts[0]);
					break;
				case "notify":
					// A push notification whose link (the push service's "custom"/"u") is the argument, opened by the user.
					UIApplication.SharedApplication.OpenNotification(new NSDictionary("custom", new NSDictionary("u", argument)));
					break;
				case "quit":
					MainLoop.Stop();
					break;
				default:
					Console.WriteLine("commands: screen | tap N | tap TEXT | type N TEXT | notify URL | quit");
					break;
			}
			Console.Out.Flush();
		}

		static void Print(Listing listing)
		{
			if (listing.Items.Count == 0)
				Console.WriteLine("(nothing on the screen)");
			var number = 0;
			foreach (var item in listing.Items)
				Console.WriteLine(new string(' ', item.Depth * 2) + (item.Touch != null ? "[" + ++number + "] " : "") + item.Text);
		}
	}
}
