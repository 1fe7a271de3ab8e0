using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // The VelriDor app's games, Hub, My Games, matchup and ZenteTec tabs, its banner and promotion and the bracket the promotion opens, run from its Main on the stand-ins with the sample data.
    public class VelriDorGamesTests
    {
        static int IndexOf(string listing, string text)
        {
            var i = listing.IndexOf(text, StringComparison.Ordinal);
            Assert.True(i >= 0, "missing " + text + " in\n" + listing);
            return i;
        }

        [Fact]
        public void GamesTabListsASportsDayLiveThenUpcomingThenFinalWithSearchAndGolfOdds()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                app.Tap("NBA");
                app.Screen("Stars");
                app.Send("tap 14"); // the next day
                var day = app.Screen("Peaks");
                IndexOf(day, "DEC 16");
                Assert.True(IndexOf(day, "SAOScoreTableCell: O/U 221.5 | 135 | UTA | ORL") < IndexOf(day, "SAOScoreTableCell: ATL | DAL"));
                Assert.True(IndexOf(day, "SAOScoreTableCell: ATL | DAL") < IndexOf(day, "SAOScoreTableCell: DET | POR | Motors | Pines | 97 | 101"));
                Assert.DoesNotContain("Stars", day);

                app.Send("tap 2"); // search
                app.Screen("UITextField: search");
                app.Send("type 1 motors");
                app.Send("tap Search");
                Assert.DoesNotContain("Peaks", app.Screen("Motors"));

                // Golf lists each player's best price among the books; a player is found by the name as written, and the row opens each book's price.
                app.Tap("PGA");
                var golf = app.Screen("Holt");
                IndexOf(golf, "Holt | +500");
                IndexOf(golf, "Vey | +900");
                app.Send("tap 2"); // ends the search for motors
                app.Send("tap 2");
                app.Screen("UITextField: search");
                app.Send("type 1 Holt");
                app.Send("tap Search");
                Assert.DoesNotContain("Vey", app.Screen("Holt | +500"));
                app.Tap("Holt | +500");
                app.Screen("UIButton: +450");
            }
        }

        // College basketball has no games in the sample data; its sort button still opens.
        [Fact]
        public void CollegeSortButtonOpensWithoutGames()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                app.Tap("NCAAB");
                app.Screen("UILabel: TODAY");
                app.Send("tap 4");
                app.Screen("Sort games by");
            }
        }

        [Fact]
        public void StarredGameAndPropAreSavedAndMyGamesShowsThem()
        {
            // Saved games and props are asked for by id; the network stand-in answers just those from its feeds.
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                app.Tap("Anchors");
                app.Tap("PROPS");
                app.Screen("S. Rivers");
                app.Send("tap 16"); // the prop's star
                app.Send("tap 19"); // back
                var games = app.Screen("View Free Pick");
                var star = int.Parse(Regex.Match(games, @"\[(\d+)\] UIButton: View Free Pick").Groups[1].Value) + 1;
                app.Send("tap " + star);
                app.Send("tap 3"); // My Games
                app.Tap("Log In");
                app.SignUpOnLoginScreen();
                app.Screen("GAMES");
                app.Send("tap Back");
                app.Screen("Games *");
                app.Send("tap 3");
                var mine = app.Screen("SAOScoreTableCell: BOS | NYA");
                Assert.DoesNotContain("DEN", mine);
                app.Tap("UIButton: PROPS");
                app.Screen("SAOMatchupsPlayerPropsTableCell: Tue 12/15 6:00 PM · NYA @ BOS | BOS • PASSING YARDS | S. Rivers");
            }
        }

        [Fact]
        public void MatchupOpensFromTheRowWithEachBooksOddsAndPicks()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                app.Tap("Anchors");
                app.Screen("UILabel: u45\n-105"); // the best under
                app.Tap("ODDS");
                var odds = app.Screen("SAOMatchupsOddsTableCell");
                IndexOf(odds, "+3.5 | -110 | -3.5 | -110 | o44.5 | -110 | u44.5 | -110 | -165 | +140");
                IndexOf(odds, "+3.5 | -112 | -3.5 | -108 | o45 | -110 | u45 | -105 | -160 | +135");
                app.Tap("$ PICKS");
                app.Screen("BOS spread -3.5 | Ana Pick");
            }
        }

        [Fact]
        public void LiveMatchupShowsTheScorePlayByPlayAndBoxscore()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                app.Tap("NBA");
                app.Screen("Stars");
                app.Send("tap 14"); // the next day
                app.Tap("Peaks");
                IndexOf(app.Screen("See All Play by Play"), "UILabel: 3rd Quarter");
                app.Tap("PLAY BY PLAY");
                app.Screen("SAONBAPlayByPlayTableCell: 5:12 | K. Doyle makes a jump shot | 71 | 64");
                app.Tap("BOXSCORE");
                app.Screen("J. Marsh");
                app.Tap("UIButton: Peaks");
                app.Screen("K. Doyle");
            }
        }

        // The rows of the first suggestions table, sorted by EV, best first.
        static void AssertOrderedByEv(string listing)
        {
            var start = IndexOf(listing, "UIButton: Sort: EV");
            var end = listing.IndexOf("UITableView", start, StringComparison.Ordinal);
            var evs = Regex.Matches(listing.Substring(start, (end < 0 ? listing.Length : end) - start), @"SAOPicksTableCell: ([+-][\d.]+)%").Select(m => double.Parse(m.Groups[1].Value)).ToList();
            Assert.True(evs.Count >= 3, listing);
            Assert.Equal(evs.OrderByDescending(e => e), evs);
        }

        [Fact]
        public void HubShowsItsCardsWithSuggestionsByEv()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                app.Tap("Hub");
                var hub = app.Screen("Futures");
                foreach (var card in new[] { "Featured Game | NYA | BOS", "Today's Picks", "ZenteTec Suggestions", "PropCast", "Odds Comparison", "Splits" })
                    IndexOf(hub, card);
                Assert.Matches(@"UILabel: 38%\s+UILabel: 62%\s+UILabel: 29%\s+UILabel: 71%", hub); // the featured game's splits
                AssertOrderedByEv(hub);
            }
        }

        [Fact]
        public void ZenteTecTabShowsSuggestionsByEv()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                app.Tap("ZenteTec");
                AssertOrderedByEv(app.Screen("Game Lines"));
            }
        }

        // The store's homepage banner shows on the games tab as an image button and opens its page.
        [Fact]
        public void GamesTabShowsTheStoresBannerWhichOpensItsPage()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                var listing = app.Screen("SAOScoreTableCell");
                // The banner is added when its image arrives, so its number among the screen's image buttons varies.
                var buttons = Regex.Matches(listing, @"^      \[(\d+)\] UIButton\s*$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).Reverse().ToList();
                foreach (var number in buttons)
                {
                    app.Send("tap " + number);
                    if (app.Screen().Contains("WKWebView: https://promo.example/offer"))
                        return;
                }
                Assert.Fail("no image button opened the banner's page in\n" + listing);
            }
        }

        /// <summary>Opens PropCast and taps the ad server's promotion, the image button that its banner adds above the tab bar.</summary>
        internal static void TapPromotion(AppRun app)
        {
            app.Tap("PropCast");
            for (var deadline = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < deadline; Thread.Sleep(300))
            {
                var m = Regex.Match(app.Screen("SAOMatchupsPlayerPropsTableCell"), @"\[(\d+)\] UIButton\s*\n\s*UIImageView\s*\n  UITabBar");
                if (m.Success)
                {
                    app.Send("tap " + m.Groups[1].Value);
                    return;
                }
            }
            Assert.Fail("no promotion on PropCast");
        }

        // The ad server's promotion shows on PropCast, and its "bracket" link opens the bracket.
        [Fact]
        public void PropCastShowsTheAdServersPromotionWhoseLinkOpensTheBracket()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                TapPromotion(app);
                app.Screen("2024 NCAA Tournament Bracket");
                // A game opens its matchup.
                app.Send("tap " + Regex.Match(app.Screen("SAOBracketTableCell"), @"UILabel: 72\s+\[(\d+)\] UIButton").Groups[1].Value);
                app.Screen("UILabel: OWLS @ DUKE");
            }
        }

        // Each game goes to its region's cell in its round, beside the next round's game.
        [Fact]
        public void BracketPlacesEachGameInItsRegionAndRound()
        {
            // A feed without events shows the empty bracket; a play-in game (round 0) has no place in it.
            const string url = "http://api-p.sportsdata.example/sports/ncaab/tournament?season=2024";
            using var http = new HttpClient();
            var feed = JObject.Parse(http.GetStringAsync(url).Result);
            var events = (JArray)feed["data"]["events"];
            feed["data"]["events"] = null;
            http.PutAsync(url, new StringContent(feed.ToString())).Result.EnsureSuccessStatusCode();
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                TapPromotion(app);
                app.Screen("SAOBracketTableCell: TBD | TBD");
            }
            var playIn = (JObject)events[0].DeepClone();
            playIn["spot"] = "east.0.1";
            events.Add(playIn);
            feed["data"]["events"] = events;
            http.PutAsync(url, new StringContent(feed.ToString())).Result.EnsureSuccessStatusCode();
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                TapPromotion(app);
                var s = app.Screen("SAOBracketTableCell");
                Assert.Matches(@"UILabel: EAST\s+\[\d+\] UIButton\s+\[\d+\] SAOBracketTableCell: [^\n]*POSTGAME \| 1 \| DUK [^\n]* 80 \| 16 \| OWL [^\n]* 72 \| [^\n]* 8 \| HAW [^\n]* 9 \| RAM [^\n]* \| 1 \| DUK \| TBD", s);
                Assert.Matches(@"UILabel: WEST\s+\[\d+\] UIButton\s+\[\d+\] SAOBracketTableCell: [^\n]*\| 1 \| BEA [^\n]*\| 16 \| LIO ", s);
                app.Send("tap Round 2");
                s = app.Screen("SAOBracketTableCell: Thu 12/17 6:00 PM | 1 | DUK | TBD");
                Assert.DoesNotContain("OWL", s);
            }
        }
    }
}
