using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JallaTra.Core.Models;

namespace JallaTra.Core.Data
{
    public abstract partial class DataManager
    {
        #region Best prices

        // American prices: a higher number is always the better price for the bettor.
        // A spread's value is its size and "favorite" names the side giving the points, so a side's
        // line is -value when it is the favourite and +value otherwise; more points is better.
        private static double SpreadLine(SAOOdds o, bool away) =>
            string.Equals(o.favorite, away ? "away" : "home", StringComparison.OrdinalIgnoreCase) ? -o.value : o.value;

        /// <summary>
        /// Orders the comparison's entries best first for one side of a market, or, with bookName
        /// and mine, only the user's books.
        /// </summary>
        private IEnumerable<KeyValuePair<string, SAOOdds>> Ranked(
            Dictionary<string, SAOOdds> comparison, string market, bool top, bool mine)
        {
            var entries = comparison.Where(kv => kv.Value != null && Price(kv.Value, market, top) != null);
            if (mine)
            {
                entries = entries.Where(kv => IsMyBook(kv.Key));
            }
            switch (market)
            {
                case "spread":
                    return entries.OrderByDescending(kv => SpreadLine(kv.Value, top))
                        .ThenByDescending(kv => Price(kv.Value, market, top));
                case "total":
                    return entries.OrderBy(kv => top ? kv.Value.value : -kv.Value.value)
                        .ThenByDescending(kv => Price(kv.Value, market, top));
                default:
                    return entries.OrderByDescending(kv => Price(kv.Value, market, top));
            }
        }

        private static long? Price(SAOOdds o, string market, bool top)
        {
            if (market == "total" || market == "futures")
            {
                return top ? o.over : o.under;
            }
            return top ? o.away : o.home;
        }

        private bool IsMyBook(string key)
        {
            var books = myBooksList != null && myBooksList.Count > 0
                ? myBooksList
                : new List<SAOBookObject> { userPreferenceData?.primaryBook };
            return books.Any(b => BookMatches(b, key));
        }

        private static bool BookMatches(SAOBookObject book, string key)
        {
            if (book == null || key == null)
            {
                return false;
            }
            return string.Equals(book.name, key, StringComparison.OrdinalIgnoreCase)
                || string.Equals(book.slug, key, StringComparison.OrdinalIgnoreCase)
                || book.id.ToString() == key;
        }

        /// <summary>
        /// True when odds match the best entry of the comparison for that side: same line and
        /// price. With bookName and mine, the best is taken among the user's books only, and the
        /// odds must be that book's.
        /// </summary>
        private bool IsBest(
            Dictionary<string, SAOOdds> comparison, SAOOdds odds, string market, bool top, string bookName, bool mine)
        {
            if (comparison == null || odds == null || Price(odds, market, top) == null)
            {
                return false;
            }
            var best = Ranked(comparison, market, top, mine).FirstOrDefault();
            if (best.Value == null)
            {
                return false;
            }
            if (bookName != null && mine && !comparison
                .Where(kv => kv.Value != null && Same(kv.Value, best.Value, market, top))
                .Any(kv => string.Equals(kv.Key, bookName, StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }
            return Same(odds, best.Value, market, top);
        }

        private static bool Same(SAOOdds a, SAOOdds b, string market, bool top)
        {
            if (Price(a, market, top) != Price(b, market, top))
            {
                return false;
            }
            if (market == "spread")
            {
                return SpreadLine(a, top) == SpreadLine(b, top);
            }
            if (market == "total")
            {
                return a.value == b.value;
            }
            return true;
        }

        /// <summary>
        /// The away side is the top of the pair, so home: true asks about the bottom (home) price.
        /// </summary>
        public bool isBestSpread(Dictionary<string, SAOOdds> comparison, SAOOdds odds,
            bool home = false, string book = null, bool current = false)
            => IsBest(comparison, odds, "spread", !home, book, current);

        public bool isBestTotal(Dictionary<string, SAOOdds> comparison, SAOOdds odds,
            bool over = true, string book = null, bool current = false)
            => IsBest(comparison, odds, "total", over, book, current);

        public bool isBestMoneyline(Dictionary<string, SAOOdds> comparison, SAOOdds odds,
            bool home = false, string book = null, bool current = false)
            => IsBest(comparison, odds, "moneyline", !home, book, current);

        /// <summary>
        /// A futures price is the "over" of the entry (the price to win).
        /// </summary>
        public bool isBestFuturesOdds(Dictionary<string, SAOOdds> comparison, SAOOdds odds,
            string bookName = null, bool mine = false)
            => IsBest(comparison, odds, "futures", true, bookName, mine);

        /// <summary>
        /// The best top and bottom prices of a market among the given books, each with its book.
        /// </summary>
        public VIOddsPair getBestOddsList(SAOOdds odds, List<SAOBookObject> books, string type)
            => BestAmong(odds?.comparison, books,
                type == "total" ? "total" : type == "spread" ? "spread" : "moneyline", true);

        /// <summary>
        /// The best top price of the comparison among the books (and, with bottom, the best bottom
        /// price), each with its book.
        /// </summary>
        private VIOddsPair BestAmong(
            Dictionary<string, SAOOdds> comparison, List<SAOBookObject> books, string market, bool bottom)
        {
            var pair = new VIOddsPair();
            if (comparison == null || books == null)
            {
                return pair;
            }
            var offered = comparison.Where(kv => books.Any(b => BookMatches(b, kv.Key)))
                .ToDictionary(kv => kv.Key, kv => kv.Value);
            var best = Ranked(offered, market, true, false).FirstOrDefault();
            var bestBottom = bottom ? Ranked(offered, market, false, false).FirstOrDefault() : default;
            pair.top = best.Value;
            pair.topBook = best.Key == null ? null : books.First(b => BookMatches(b, best.Key));
            pair.bottom = bestBottom.Value;
            pair.bottomBook = bestBottom.Key == null ? null : books.First(b => BookMatches(b, bestBottom.Key));
            return pair;
        }

        public SAOOddsPair getBestOdds(SAOOdds odds, Dictionary<string, SAOBookObject> books, string type)
        {
            var list = getBestOddsList(odds, books?.Values.ToList(), type);
            return new SAOOddsPair
            {
                top = list.top,
                topBook = books?.FirstOrDefault(kv => kv.Value == list.topBook && list.topBook != null) ?? default,
                bottom = list.bottom,
                bottomBook = books?.FirstOrDefault(kv => kv.Value == list.bottomBook && list.bottomBook != null)
                    ?? default,
            };
        }

        /// <summary>
        /// A futures prop is priced as a moneyline (the over is the price to win) or as a total.
        /// </summary>
        public VIOddsPair getBestFuturesOdds(SAOOdds prop, List<SAOBookObject> books, string type)
            => BestAmong(prop?.comparison, books, type == "total" ? "total" : "futures", type == "total");

        public SAOGolfOddsPair getBestGolfOdds(
            Dictionary<string, SAOOdds> comparison, Dictionary<string, SAOBookObject> books)
        {
            var pair = new SAOGolfOddsPair();
            if (comparison == null || books == null)
            {
                return pair;
            }
            var best = Ranked(
                comparison.Where(kv => books.ContainsKey(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value),
                "futures", true, false).FirstOrDefault();
            if (best.Key != null)
            {
                pair.bestodds = best.Value;
                pair.bestbook = new KeyValuePair<string, SAOBookObject>(best.Key, books[best.Key]);
            }
            return pair;
        }

        /// <summary>
        /// "away" or "home": the side the spread's favourite is; null without a spread.
        /// </summary>
        public string getFavorite(SAOOdds spread)
        {
            if (string.IsNullOrEmpty(spread?.favorite))
            {
                return null;
            }
            return spread.favorite.ToLower();
        }

        #endregion

        #region Expected value

        /// <summary>
        /// The payout per unit staked for an American price: +150 pays 1.5, -200 pays 0.5.
        /// </summary>
        private static double Payout(long americanOdds) =>
            americanOdds >= 0 ? americanOdds / 100.0 : 100.0 / -americanOdds;

        /// <summary>
        /// The expected value in percent of the stake of a bet at americanOdds that wins percent
        /// times in 100: p*payout - (1-p).
        /// </summary>
        public float getEVFloat(float americanOdds, long percent)
        {
            if (americanOdds == 0)
            {
                return 0;
            }
            var p = percent / 100.0;
            return (float)Math.Round((p * Payout((long)americanOdds) - (1 - p)) * 100, 1);
        }

        public string getEVPercent(long americanOdds, long percent)
        {
            var ev = getEVFloat(americanOdds, percent);
            return (ev > 0 ? "+" : "") + ev.ToString("0.0", CultureInfo.InvariantCulture) + "%";
        }

        #endregion

        #region Schedule and status

        /// <summary>
        /// The week of the season a date falls in, counted in 7-day steps from SeasonStart. For the
        /// NFL (1) index 0 is Week 1 and the four weeks before it are the preseason (-4..-1); for
        /// the others the first week is 1. A date before all of these gives 0.
        /// </summary>
        public int getSAOSportWeekFromDate(DateTime date, Sport sport)
        {
            if (sport == null)
            {
                return 0;
            }
            var days = (date.Date - sport.SeasonStart.Date).TotalDays;
            var week = (int)Math.Floor(days / 7);
            if (sport.Id == 1)
            {
                return week < -4 ? 0 : week;
            }
            return week < 0 ? 0 : week + 1;
        }

        /// <summary>
        /// The period text of a game under way: "Final" (or "Final/OT"), "Half", "Top 3rd" for
        /// baseball, else the period and clock ("3rd 4:12"; with detail, as the matchup header
        /// shows it, the clock on a second line). A delayed or suspended game keeps its period
        /// text; the callers put the state in front.
        /// </summary>
        public string getGameStatus(SAOStatus status, bool detail)
        {
            if (status == null)
            {
                return "";
            }
            var state = status.state?.ToLower();
            if (IsFinal(status))
            {
                return status.period != null && status.period.StartsWith("OT", StringComparison.OrdinalIgnoreCase)
                    ? "Final/" + status.period
                    : "Final";
            }
            if (state == "halftime")
            {
                return "Half";
            }
            if (status.inning != null)
            {
                return InningText(status);
            }
            if (string.IsNullOrEmpty(status.time))
            {
                return status.period ?? "";
            }
            return ((status.period ?? "") + (detail ? "\n" : " ") + status.time).Trim();
        }

        public string getDownDistance(SAOStatus status)
        {
            if (status?.down == null || status.down <= 0)
            {
                return "";
            }
            return getRankEnding(status.down.Value) + " & " + (status.distance?.ToString() ?? "");
        }

        public string getRankEnding(long rank)
        {
            if (rank % 100 >= 11 && rank % 100 <= 13)
            {
                return rank + "th";
            }
            switch (rank % 10)
            {
                case 1: return rank + "st";
                case 2: return rank + "nd";
                case 3: return rank + "rd";
                default: return rank + "th";
            }
        }

        #endregion
    }
}
