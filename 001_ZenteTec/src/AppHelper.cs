using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JallaTra.Core.Models;
using Microsoft.AppCenter.Analytics;
using UIKit;
using UserNotifications;

namespace ZenteTec
{
	/// <summary>
	/// Helpers shared by the screens of both apps: labels, dates, analytics and the bet slip toggle.
	/// The keychain helpers are in AppHelper.Keychain.cs.
	/// </summary>
	public static partial class AppHelper
	{
		public static UILabel getLabel(UIFont font, string text, UITextAlignment alignment, UIColor color,
			int lines = 1)
		{
			UILabel label = new UILabel();
			label.Font = font;
			label.Text = text;
			label.TextAlignment = alignment;
			label.TextColor = color;
			label.Lines = lines;
			return label;
		}

		/// <summary>
		/// The books the app knows, keyed by their slug as the feeds key them.
		/// </summary>
		public static Dictionary<string, SAOBookObject> getBooksDictionary()
		{
			var books = new Dictionary<string, SAOBookObject>();
			foreach (var book in DataManager.Manager.allBooksList)
			{
				if (book?.slug != null)
				{
					books[book.slug] = book;
				}
			}
			return books;
		}

		/// <summary>
		/// Feed dates are seconds since 1970 (UTC); the result is in the device's local time.
		/// </summary>
		public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
		{
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTimeStamp).ToLocalTime();
		}

		/// <summary>
		/// Logs a screen or event with the class that logged it; keys and values, when given, are
		/// paired by index into the event's properties.
		/// </summary>
		public static void LogEvent(string name, string screenClass,
			List<Foundation.NSString> keys = null, List<Foundation.NSString> values = null)
		{
			Dictionary<string, string> properties = new Dictionary<string, string> { { "ScreenClass", screenClass } };
			for (int i = 0; keys != null && values != null && i < keys.Count && i < values.Count; i++)
			{
				properties[keys[i].ToString()] = values[i].ToString();
			}
			Analytics.TrackEvent(name, properties);
		}

		/// <summary>
		/// Adds the market to the bet slip, or takes it off when it is already there.
		/// </summary>
		public static void HandleBetClick(SAOParlayMarket market)
		{
			if (PIQManager.Manager.CheckBet(market))
			{
				PIQManager.Manager.RemoveBetFromBetSlip(market);
			}
			else
			{
				PIQManager.Manager.AddBetToBetSlip(market);
			}
		}

		/// <summary>
		/// Betting links are offered only in a state whose entry in the odds provider's list is
		/// active; with no state or no list, none are.
		/// </summary>
		public static bool isLegalState(Dictionary<string, SAOGibObject> oddsCompareGib, string state)
		{
			if (oddsCompareGib == null || string.IsNullOrEmpty(state))
			{
				return false;
			}
			return oddsCompareGib.TryGetValue(state, out SAOGibObject gib) && gib != null && gib.active;
		}

		/// <summary>
		/// Seconds since 1970 (UTC), now.
		/// </summary>
		public static long GetCurrentUnixTimestamp()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>
		/// 1 gives "1st", 2 "2nd", 3 "3rd", 11 to 13 and the rest "th".
		/// </summary>
		public static string GetOrdinal(int number)
		{
			return DataManager.Manager.getRankEnding(number);
		}

		/// <summary>
		/// A coin toss, for showing one of two variants of a screen.
		/// </summary>
		public static bool IsRandomNumberEven()
		{
			return Random.Shared.Next() % 2 == 0;
		}

		public static void LogException(string name, string details)
		{
			Analytics.TrackEvent(name, new Dictionary<string, string> { { "Exception", details } });
		}

		/// <summary>
		/// The legs of a game's current lines, as the user's book offers them: the top row is the
		/// away side (the over for the total), the bottom row the home side (the under).
		/// </summary>
		public static SAOParlayMarket GetSpreadTopMarket(SAOGame game)
		{
			return GameLineMarket(game, game?.odds?.current?.spread, "away");
		}

		public static SAOParlayMarket GetSpreadBottomMarket(SAOGame game)
		{
			return GameLineMarket(game, game?.odds?.current?.spread, "home");
		}

		public static SAOParlayMarket GetTotalTopMarket(SAOGame game)
		{
			return GameLineMarket(game, game?.odds?.current?.total, "over");
		}

		public static SAOParlayMarket GetTotalBottomMarket(SAOGame game)
		{
			return GameLineMarket(game, game?.odds?.current?.total, "under");
		}

		public static SAOParlayMarket GetMoneyLineTopMarket(SAOGame game)
		{
			return GameLineMarket(game, game?.odds?.current?.moneyline, "away");
		}

		public static SAOParlayMarket GetMoneyLineBottomMarket(SAOGame game)
		{
			return GameLineMarket(game, game?.odds?.current?.moneyline, "home");
		}

		static SAOParlayMarket GameLineMarket(SAOGame game, SAOOdds odds, string side)
		{
			string book = DataManager.Manager?.userPreferenceData?.primaryBook?.name?.ToLower() ?? "fanduel";
			string sport = game?.sport?.ToLower() ?? DataManager.Manager.PreferredSport.Hashtag.ToLower();
			return PIQManager.CreateParlayMarket(sport, game, book, odds, side);
		}

		/// <summary>
		/// Whether the user allows notifications, as the system last recorded it.
		/// </summary>
		public static Task<UNAuthorizationStatus> CheckPushNotificationStatusAsync()
		{
			return UNUserNotificationCenter.Current.GetNotificationSettingsAsync()
				.ContinueWith(settings => settings.Result.AuthorizationStatus);
		}
	}
}
