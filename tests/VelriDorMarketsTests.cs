using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // The VelriDor app's compare odds, futures, premium picks, parlay, props and splits screens, run from its Main on the stand-ins with the sample data of
    // the network stand-in, each from a copy of the settings that one first run (its onboarding) made.
    public class VelriDorMarketsTests
    {
        /// <summary>The number of the last plain button inside the listed thing whose line holds the text (a card's footer).</summary>
        static string LastButtonIn(string listing, string text)
        {
            var lines = listing.Split('\n');
            int at = Array.FindIndex(lines, l => l.Contains(text));
            int depth = lines[at].Length - lines[at].TrimStart().Length;
            string number = null;
            // A text of several lines goes on unindented; the thing ends at the next line no deeper than it.
            for (int i = at + 1; i < lines.Length && (lines[i].Length - lines[i].TrimStart().Length is int d && (d > depth || d == 0)); i++)
            {
                var m = Regex.Match(lines[i], @"^\s*\[(\d+)\] UIButton\s*$");
                if (m.Success)
                    number = m.Groups[1].Value;
            }
            return number;
        }

        static string OpenHubCard(AppRun app, string footer, string expect)
        {
            app.Tap("Hub");
            // The cards arrive one by one; the futures card comes last.
            app.Screen("All Futures");
            app.Send("tap " + LastButtonIn(app.Screen(footer), footer));
            return app.Screen(expect);
        }

        [Fact]
        public void CompareOddsListsEveryBooksPricesPerGame()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                var s = OpenHubCard(app, "All Odds", "UIButton: 38%");
                Assert.Contains("UILabel: Anchors", s);
                // The spread of both books for both games (northbook -110/-110, eastbook -112/-108).
                foreach (var price in new[] { "+3.5", "-3.5", "-6.5", "+6.5", "-112", "-108" })
                    Assert.Contains("UILabel: " + price + "\n", s);
                // Each game's share of bets beside its prices.
                Assert.Contains("UIButton: 38%", s);
                Assert.Contains("UIButton: 62%", s);
                Assert.Contains("UIButton: 57%", s);
            }
        }

        [Fact]
        public void FuturesRowsShowTheBestPriceAndOpenItsBooksLink()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                var s = OpenHubCard(app, "All Futures", "SAOFuturesTableCell");
                // New York: northbook +350, eastbook +375; Boston +600 / +625.
                Assert.Contains("SAOFuturesTableCell: +375 | New York", s);
                Assert.Contains("SAOFuturesTableCell: +625 | Boston", s);
                Assert.DoesNotContain("+350", s);
                app.Send("tap " + LastButtonIn(s, "SAOFuturesTableCell: +375"));
                Assert.Contains("open url: https://www.site.example/eastbook/futures?team=NYA&side=over", app.OutputWith("open url: "));
                // The row opens the widget with every book's price; a price opens that book's link.
                app.Send("tap " + Regex.Match(s, @"\[(\d+)\] SAOFuturesTableCell: \+375").Groups[1].Value);
                app.Send("tap " + Regex.Match(app.Screen("UIButton: +350"), @"\[(\d+)\] UIButton: \+350").Groups[1].Value);
                Assert.Contains("open url: https://www.site.example/northbook/futures?team=NYA&side=over", app.OutputWith("open url: https://www.site.example/northbook/"));
            }
        }

        [Fact]
        public void PremiumPicksStayLockedAndTheirCellsCompareOddsAndSetAlerts()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                app.Tap("Picks");
                var s = app.Screen("MONTHLY");
                Assert.DoesNotContain("SAOExpertPickTableCell", s);
                // The purchase answers unpaid: the picks stay behind the roadblock.
                app.Send("tap MONTHLY");
                s = app.Screen("MONTHLY");
                Assert.DoesNotContain("SAOExpertPickTableCell", s);
                // The roadblock lies over the Picks/Futures switch too; a signed-in user with a free pick gets past it.
                app.Send("tap Login");
                app.SignUpOnLoginScreen();
                app.Screen("MONTHLY");
                app.Send("tap NFL");
                app.Screen("SAOExpertPickTableCell: BOS spread -3.5");
                // The futures list shows the sport's futures picks (none locked without the product) and a locked row after them.
                app.Send("tap Futures");
                s = app.Screen("SAOExpertPickTableCell: NYA to win the title +350 | Ana Pick");
                Assert.Contains("SAOExpertPickTableCell: DEN to win the title +1400 | Ben Line", s);
                Assert.DoesNotContain("CHI spread 6.5", s);
                Assert.Equal(3, Regex.Matches(s, "SAOExpertPickTableCell").Count);
                app.Send("tap UIButton: Picks");
                s = app.Screen("Filter Expert");
                // A pick's odds compare lists each book's price of its market.
                app.Send("tap Odds Compare");
                Assert.Contains("UILabel: -112\n", app.Screen("BEST ODDS"));
                // Best odds keeps the best book of each side: away -110 (northbook), home -108 (eastbook).
                app.Send("tap BEST ODDS");
                var best = app.Screen("UILabel: BEST ODDS");
                Assert.Contains("UILabel: -110\n", best);
                Assert.Contains("UILabel: -108\n", best);
                Assert.DoesNotContain("UILabel: -112\n", best);
                app.Send("tap Close");
                // Pick alerts: the expert's bell first warns about duplicate notifications.
                var cell = s.Split('\n').ToList().FindIndex(l => l.Contains("UILabel: BOS spread -3.5"));
                var bell = Regex.Match(string.Join("\n", s.Split('\n').Skip(cell + 1)), @"\[(\d+)\] UIButton\s*\n").Groups[1].Value;
                app.Send("tap " + bell);
                app.Screen("duplicate notifications");
                app.Send("tap Confirm");
                app.Screen("Ana Pick");
                // The sports' pick alerts (the menu behind the first button): a switch holds its topic after the menu is reopened.
                app.Send("tap 1");
                app.Tap("Notification Settings");
                s = app.Screen("NFL Picks | off");
                app.Send("tap " + Regex.Match(s, @"\[(\d+)\] UISwitch: off").Groups[1].Value);
                app.Screen("NFL Picks | on");
                app.Send("tap Back");
                app.Tap("Back");
                app.Screen("Ana Pick");
                app.Send("tap 1");
                app.Tap("Notification Settings");
                app.Screen("NFL Picks | on");
            }
        }

        [Fact]
        public void ParlayBuilderMakesASlipOfThreeOrFourPicksFromTheBookAndLocksEditsWithoutPurchase()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                app.Tap("Parlays");
                var s = app.Screen("Shuffle");
                Assert.Contains("Enter Now at Northbook", s);
                var rows = Regex.Matches(s, @"SAOParlayEditPickTableCell(: ([^|\n]*))?").Cast<Match>().ToList();
                Assert.InRange(rows.Count, 3, 4);
                // Without the product the first two picks show and the rest stay locked.
                Assert.True(rows.Take(2).All(r => r.Groups[2].Success), s);
                Assert.True(rows.Skip(2).All(r => !r.Groups[2].Success), s);
                // Another book gives a slip of that book's picks.
                app.Send("tap Filter Book");
                app.Tap("Eastbook");
                s = app.Screen("Enter Now at Eastbook");
                rows = Regex.Matches(s, @"SAOParlayEditPickTableCell(: ([^|\n]*))?").Cast<Match>().ToList();
                Assert.Equal(3, rows.Count);
                Assert.True(rows.Take(2).All(r => r.Groups[2].Value.EndsWith("(Eastbook) ")), s);
                app.Send("tap Shuffle");
                app.Screen("Unlock Custom Expert Parlays");
            }
        }

        [Fact]
        public void PropsFilterByBetType()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                app.Tap("PropCast");
                var s = app.Screen("S. Rivers");
                Assert.DoesNotContain("C. Hart", s);
                app.Send("tap RUSHING YARDS");
                s = app.Screen("C. Hart");
                Assert.DoesNotContain("S. Rivers", s);
            }
        }

        [Fact]
        public void SplitsShowEachGamesBetAndMoneyPercents()
        {
            using (var app = AppRun.VelriDorAfterFirstRun())
            {
                var s = OpenHubCard(app, "All Splits", "38%");
                // Spread splits: NYA @ BOS 38/62 of bets, 29/71 of money; CHI @ DEN 57/43 and 64/36.
                var percents = Regex.Matches(s, @"UILabel: (\d+)%").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                Assert.Equal(new[] { "38", "62", "29", "71", "57", "43", "64", "36" }, percents);
            }
        }
    }
}
