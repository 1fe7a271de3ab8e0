using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Models;

namespace JallaTra.Core.Data
{
    /// <summary>
    /// The bet slip. Markets are rebuilt on every tap, so a leg is found by value: two legs are the
    /// same bet when they price the same market (odds id) on the same side; book, sport and percent
    /// do not matter.
    /// </summary>
    public class PIQManager
    {
        static readonly List<SAOParlayMarket> __Slip = new List<SAOParlayMarket>();

        /// <summary>
        /// Files that import only this namespace reach the slip here; the app's subclass has its own
        /// Manager (which posts BETSLIP_UPDATE). Both work on the one slip of the app.
        /// </summary>
        public static PIQManager Manager { get; } = new PIQManager();

        /// <summary>
        /// The legs on the slip, in the order they were added; shared by every PIQManager.
        /// </summary>
        public List<SAOParlayMarket> currentBets => __Slip;

        /// <summary>
        /// Adds the leg unless it has no market or the same bet is already on the slip.
        /// </summary>
        public virtual void AddBetToBetSlip(SAOParlayMarket bet)
        {
            if (bet?.odds == null || CheckBet(bet))
            {
                return;
            }
            currentBets.Add(bet);
        }

        public virtual void RemoveBetFromBetSlip(SAOParlayMarket bet)
        {
            currentBets.RemoveAll(arg => IsSameBet(arg, bet));
        }

        /// <summary>
        /// True when the same bet is on the slip; false for a leg off the slip, a null leg or one
        /// without a market.
        /// </summary>
        public bool CheckBet(SAOParlayMarket bet)
        {
            return currentBets.Any(arg => IsSameBet(arg, bet));
        }

        /// <summary>
        /// Same market and side. Markets without an id (some line sets) only match the same odds
        /// object.
        /// </summary>
        static bool IsSameBet(SAOParlayMarket a, SAOParlayMarket b)
        {
            if (a?.odds == null || b?.odds == null || a.side != b.side)
            {
                return false;
            }
            return a.odds.id != null ? a.odds.id == b.odds.id : ReferenceEquals(a.odds, b.odds);
        }

        /// <summary>
        /// Builds a leg for one side of a market. Sides "home" and "away" (spread, moneyline), the
        /// stats "total", "spread" and "moneyline" and a line without stat, player or team are game
        /// lines; "team total" or a market of a team alone is a team prop; any other is a player
        /// prop. Without a percent, it is the side's simulated hit rate (parity) as a whole percent,
        /// truncated: 0.537 is 53.
        /// </summary>
        public static SAOParlayMarket CreateParlayMarket(string sport, SAOGame game, string book, SAOOdds odds, string side, long? percent = null)
        {
            var market = new SAOParlayMarket(sport);
            market.game = game;
            // Callers pass the book's name or its lower-case slug; the slip groups its legs by this.
            market.book = book?.ToLower();
            market.odds = odds;
            market.side = side;
            market.type = MarketType(odds, side);
            market.percent = percent ?? (long)((ParityFor(odds, side) ?? 0) * 100);
            return market;
        }

        static string MarketType(SAOOdds odds, string side)
        {
            var stat = odds?.stat?.ToLower();
            if (side == "home" || side == "away" || stat == "total" || stat == "spread" || stat == "moneyline"
                || (stat == null && odds?.player == null && odds?.team == null))
            {
                return "game_line";
            }
            if (stat == "team total" || (odds?.player == null && odds?.team != null))
            {
                return "team_prop";
            }
            return "player_prop";
        }

        static double? ParityFor(SAOOdds odds, string side)
        {
            switch (side)
            {
                case "home": return odds?.parity?.home;
                case "away": return odds?.parity?.away;
                case "over": return odds?.parity?.over;
                case "under": return odds?.parity?.under;
                default: return null;
            }
        }

        /// <summary>
        /// The leg's American price: spreads and moneylines are priced by home/away, totals and
        /// props by over/under. No side, no market or no price gives 0.
        /// </summary>
        public static float getOdds(SAOParlayMarket prop)
        {
            if (prop?.side == null || prop.odds == null)
            {
                return 0;
            }
            switch (prop.side)
            {
                case "home": return prop.odds.home ?? 0;
                case "away": return prop.odds.away ?? 0;
                case "over": return prop.odds.over ?? 0;
                default: return prop.odds.under ?? 0;
            }
        }

        /// <summary>
        /// How far the leg's percent moved from the same bet in the baseline list: 58 now against
        /// 52 before gives 6. -1 when the baseline does not hold the bet.
        /// </summary>
        public static long getPercentChange(List<SAOParlayMarket> firstList, SAOParlayMarket prop)
        {
            var first = firstList?.FirstOrDefault(arg => IsSameBet(arg, prop));
            return first != null ? prop.percent - first.percent : -1;
        }
    }
}
