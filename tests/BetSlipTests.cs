/*
 * Checks the bet slip through the manager's shared instance and its static helpers, and the parlay
 * price arithmetic on DataManager. The first test adds and removes legs on the app-wide slip, so
 * it empties that slip before it starts. The second builds single legs and reads back their type,
 * chance, price and change against a baseline list. The third multiplies leg chances into a parlay
 * chance, turns it into an American price string and joins legs into a condition string.
 */
using System.Collections.Generic;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using Xunit;

namespace Tests
{
    // The bet slip's rules (PIQManager).
    public class BetSlipTests
    {
        static SAOOdds Spread() => new SAOOdds { id = "m1", stat = "spread", home = -110, away = 120, parity = new SAOTrendData { home = 0.537, away = 0.463 } };

        [Fact]
        public void LegsAreMatchedByMarketAndSide()
        {
            // The slip belongs to the app rather than to each manager, so a bet left from an
            // earlier test would spoil the counts below unless it is cleared first.
            var slip = PIQManager.Manager;
            slip.currentBets.Clear();
            var game = new SAOGame { id = 7 };
            var home = PIQManager.CreateParlayMarket("nfl", game, "BetMGM", Spread(), "home");
            // Rebuilt on another tap, from a fresh copy of the market and another spelling of the book.
            var homeAgain = PIQManager.CreateParlayMarket("nfl", game, "betmgm", Spread(), "home");
            var away = PIQManager.CreateParlayMarket("nfl", game, "betmgm", Spread(), "away");

            // The second add is a duplicate: it is built from a separate odds object and a book
            // spelled in another case, and it still leaves one leg, so legs are matched by market
            // id and side.
            slip.AddBetToBetSlip(home);
            slip.AddBetToBetSlip(homeAgain);
            Assert.Single(slip.currentBets);
            Assert.True(slip.CheckBet(homeAgain));
            Assert.False(slip.CheckBet(away));
            Assert.False(slip.CheckBet(null));
            Assert.True(new PIQManager().CheckBet(home));              // every manager works on the app's one slip

            slip.AddBetToBetSlip(new SAOParlayMarket("nfl") { side = "home" }); // no market: not added
            Assert.Single(slip.currentBets);

            // Removing the copy removes the original too, because removal uses the same
            // market-and-side match.
            slip.RemoveBetFromBetSlip(homeAgain);
            Assert.Empty(slip.currentBets);
            Assert.False(slip.CheckBet(home));
        }

        [Fact]
        public void LegOddsPercentAndPercentChange()
        {
            var odds = Spread();
            var home = PIQManager.CreateParlayMarket("nfl", null, "betmgm", odds, "home");
            Assert.Equal("game_line", home.type);
            // With no chance passed, the home side takes its parity of 0.537, which becomes 53,
            // not 54.
            Assert.Equal(53, home.percent);           // parity 0.537, truncated
            Assert.Equal(-110, PIQManager.getOdds(home));
            Assert.Equal(120, PIQManager.getOdds(PIQManager.CreateParlayMarket("nfl", null, "betmgm", odds, "away", 46)));

            var prop = new SAOOdds { id = "p1", stat = "points", over = 105, under = -125, player = new SAOPlayer() };
            var under = PIQManager.CreateParlayMarket("nba", null, "betmgm", prop, "under", 58);
            Assert.Equal("player_prop", under.type);
            Assert.Equal(-125, PIQManager.getOdds(under));
            // A leg with odds but no side has no price and gives 0.
            Assert.Equal(0, PIQManager.getOdds(new SAOParlayMarket("nba") { odds = prop }));

            var baseline = new List<SAOParlayMarket> { PIQManager.CreateParlayMarket("nba", null, "betmgm", prop, "under", 52) };
            // The baseline holds the same under leg at 52, so its change is 58 - 52 = 6.
            Assert.Equal(6, PIQManager.getPercentChange(baseline, under));
            // The over side is not in the baseline, so the result is -1 rather than 42 - 52.
            Assert.Equal(-1, PIQManager.getPercentChange(baseline, PIQManager.CreateParlayMarket("nba", null, "betmgm", prop, "over", 42)));
        }

        /// <summary>
        /// A DataManager built from nulls, enough for the price arithmetic below, which reads no
        /// clients, settings, sites or sports.
        /// </summary>
        class Manager : DataManager
        {
            public Manager() : base(null, null, null, null, null, null, null, null, null, null, null, null, true) { }
            public override ISite PreferredSite { get; set; }
            public override ISport PreferredSport { get; set; }
        }

        [Fact]
        public void ParlayOddsAndGameFilters()
        {
            var dm = new Manager();
            var game = new SAOGame { id = 7 };
            var spread = new SAOOdds { id = "m1", stat = "spread", value = 3.5, home = -110, away = -110 };
            var total = new SAOOdds { id = "t1", stat = "total", value = 44.5, over = -110, under = -110 };
            var legs = new List<SAOParlayMarket> { PIQManager.CreateParlayMarket("nfl", game, "betmgm", spread, "home", 60), PIQManager.CreateParlayMarket("nfl", game, "betmgm", total, "over", 50) };

            // The chances 60 and 50 are read as 0.6 and 0.5, and their product is 0.3; as an
            // underdog price, (1 / 0.3 - 1) * 100 = 233.3, shown as +233.
            Assert.Equal("+233", dm.getImplied(dm.getPercent(legs)));     // 0.6 * 0.5 = 0.3
            legs.Add(PIQManager.CreateParlayMarket("nba", new SAOGame { id = 8 }, "betmgm", new SAOOdds { id = "p1", stat = "points", value = 20.5 }, "under", 50));
            // A third leg at 50 halves it to 0.15, and (1 / 0.15 - 1) * 100 = 566.7 rounds to
            // +567.
            Assert.Equal("+567", dm.getImplied(dm.getPercent(legs)));     // 0.15
            var favourite = PIQManager.CreateParlayMarket("nfl", game, "betmgm", spread, "home", 80);
            // The same leg twice is multiplied, not merged: 0.8 * 0.8 = 0.64, above one half, so
            // the price is negative: -0.64 / 0.36 * 100 = -177.8, shown as -178.
            Assert.Equal("-178", dm.getImplied(dm.getPercent(new List<SAOParlayMarket> { favourite, favourite })));  // 0.64

            // Each leg becomes odds id, side and line joined by colons, and the legs are joined by
            // commas in list order.
            Assert.Equal("m1:home:3.5,t1:over:44.5", dm.getConditionsFromList(legs.GetRange(0, 2)));
        }
    }
}
