using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using JallaTra.Core.Models;

namespace JallaTra.Core.Data
{
    public abstract partial class DataManager
    {
        #region Bet slip

        /// <summary>
        /// True when every leg is on this game, so the game's simulation can be narrowed by them;
        /// false without a game or legs, or when one leg is on another game.
        /// </summary>
        public bool checkForSameGame(SAOGame game, List<SAOParlayMarket> bets)
        {
            if (game == null || bets == null || bets.Count == 0)
            {
                return false;
            }
            return bets.All(b => b?.game != null && b.game.id == game.id);
        }

        /// <summary>
        /// The legs as the game's filters, unencoded (the caller URL-encodes them): one
        /// "market:side:line" a leg, in slip order, joined by commas. The market is the odds id, or
        /// its stat when it has none; a leg without odds or side is left out.
        /// </summary>
        public string getConditionsFromList(List<SAOParlayMarket> bets)
        {
            if (bets == null)
            {
                return "";
            }
            return string.Join(",", bets.Where(b => b?.odds != null && b.side != null)
                .Select(b => (b.odds.id ?? b.odds.stat) + ":" + b.side + ":"
                    + b.odds.value.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// The parlay's chance, ignoring correlation: the product of the legs' percents as a
        /// fraction (60 and 50 give 0.3). 0 without legs.
        /// </summary>
        public float getPercent(List<SAOParlayMarket> bets)
        {
            if (bets == null || bets.Count == 0)
            {
                return 0;
            }
            return (float)bets.Aggregate(1.0, (p, b) => p * ((b?.percent ?? 0) / 100.0));
        }

        /// <summary>
        /// A leg for an expert's pick: its market's comparison at the user's primary book (or
        /// "betmgm"), on the pick's game (pick.market.meta.event) and side. A market without meta
        /// takes the book's. Null when the pick names no market or the comparison has none.
        /// </summary>
        public async Task<SAOParlayMarket> GetParlayMarket(SAOPremiumPick pick, Sport sport)
        {
            var bookname = userPreferenceData?.primaryBook?.name?.ToLower() ?? "betmgm";
            var compare = getOddsCompareData(pick);
            if (compare == null)
            {
                return null;
            }
            var path = "https://market-api.example/prod/market-comparison?event="
                + compare.sport + "/" + compare.game_id
                + "&market=" + Uri.EscapeDataString(compare.type ?? "");
            if (compare.player_prop)
            {
                path += "&filter=" + Uri.EscapeDataString(compare.player);
            }
            var marketData = await Fetch<SAOMarketOddsData>(JallaTraApiClient, path).ConfigureAwait(false);
            var odds = marketData?.markets?.FirstOrDefault();
            if (odds == null)
            {
                return null;
            }
            if (odds.stat == null)
            {
                odds.stat = pick.market.stat;
            }
            if (odds.meta == null && odds.comparison != null && odds.comparison.ContainsKey(bookname))
            {
                odds.meta = odds.comparison[bookname]?.meta;
            }
            return PIQManager.CreateParlayMarket(
                sport?.Hashtag?.ToLower(), pick.market.meta?.@event, bookname, odds, pick.side);
        }

        #endregion
    }
}
