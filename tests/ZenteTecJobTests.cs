/*
 * Drives the ZenteTec app through AppRun sessions: each test taps and types by the numbers printed
 * in the screen listing, then asserts on the listing's text. The static helpers pull those numbers
 * from the listing with regular expressions (Num, After, LastButton) or read table rows and
 * columns (Rows, Column). They therefore depend on the listing's indentation and on which line
 * follows which. Onboarding shows only on a fresh home, so PicksScreen comes first there. Tests
 * that check what persists pass app.Home into a second AppRun.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    // The ZenteTec app's screens, run from its Main on the stand-ins, with the sample data.
    public class ZenteTecJobTests
    {
        // The number of the first touchable thing whose listing line (from its type on) matches the pattern.
        static string Num(string listing, string pattern) => Regex.Match(listing, @"\[(\d+)\] " + pattern).Groups[1].Value;

        // The number of the touchable thing (0: the first, 1: the second, ...) after the text that matches the pattern.
        static string After(string listing, string pattern, int nth = 0) =>
            Regex.Matches(listing.Substring(Regex.Match(listing, pattern).Index + 1), @"\[(\d+)\] ")[nth].Groups[1].Value;

        // The last untitled button at the top level: the site (book) button of the picks screen, the login's close button.
        static string LastButton(string listing) => Regex.Matches(listing, @"^  \[(\d+)\] UIButton\r?$", RegexOptions.Multiline).Last().Groups[1].Value;

        // The rows of the table under the header, in order.
        static string[] Rows(string listing, string header) =>
            listing.Substring(listing.IndexOf("UILabel: " + header)).Split('\n').Skip(2)
                .TakeWhile(l => !l.Contains("UITableView") && !l.Contains("UIPageControl")).Where(l => l.Contains("SAOPicksTableCell")).ToArray();

        /// <summary>
        /// Takes the text after a row's first ": ", splits it at " | " and parses field i without a
        /// trailing %. For "+53.6% | 64 | % | +140 | …", field 0 gives 53.6 and field 1 gives 64.
        /// </summary>
        static double[] Column(string[] rows, int i) => rows.Select(r => double.Parse(r.Split(": ", 2)[1].Split(" | ")[i].TrimEnd('%'))).ToArray();

        // First start: onboarding, skipped, then the picks screen.
        static string PicksScreen(AppRun app)
        {
            // Onboarding appears only on a home's first start, so this helper suits a fresh home
            // only.
            app.Tap("Maybe Later");
            return app.Screen("Sort: EV");
        }

        /// <summary>
        /// A caller may pass a listing it has already read; otherwise the picks screen is reached
        /// first.
        /// </summary>
        static string OpenGame(AppRun app, string teams, string listing = null)
        {
            listing ??= PicksScreen(app);
            // A game's button is an untitled UIButton whose next line is the label with the teams,
            // so the pattern spans the line break.
            app.Send("tap " + Num(listing, @"UIButton\r?\n\s+UILabel: " + teams));
            return app.Screen("Player Props");
        }

        /// <summary>
        /// Polls the current screen up to 50 times, 100 ms apart. It returns the first listing
        /// without the text and throws if the text never goes.
        /// </summary>
        static string Gone(AppRun app, string text)
        {
            for (var i = 0; i < 50; i++)
            {
                var listing = app.Screen();
                if (!listing.Contains(text))
                    return listing;
                Thread.Sleep(100);
            }
            throw new Exception("the screen still shows " + text);
        }

        /// <summary>
        /// Runs the app twice on one home: the second start must skip onboarding, and the saved
        /// defaults must then count two opens.
        /// </summary>
        [Fact]
        public void StartShowsOnboardingOnceThenThePicksScreen()
        {
            string home;
            using (var app = new AppRun("ZenteTec"))
            {
                home = app.Home;
                Assert.Contains("Maybe Later", app.Screen("Continue"));
                PicksScreen(app);
            }
            using (var app = new AppRun("ZenteTec", home))
            {
                var listing = app.Screen("Sort: EV");
                Assert.DoesNotContain("Maybe Later", listing);
            }
            // The count is stored as a string, hence the quoted 2.
            Assert.Contains("OPENCOUNT\":\"2\"", File.ReadAllText(Path.Combine(home, "defaults.json")));
        }

        [Fact]
        public void PicksScreenRanksSuggestionsByEvOrPercentAndLocksExpertPicks()
        {
            using var app = new AppRun("ZenteTec");
            var listing = PicksScreen(app);
            Assert.Contains("UILabel: NYA @ BOS", listing);                 // the game strip
            Assert.Contains("Unlock Expert Picks", listing);                // the $ picks page, locked
            var rows = Rows(listing, "Suggestions");
            // There are six suggestion rows, and column 0 (EV) must run from best to worst.
            Assert.Equal(6, rows.Length);
            var ev = Column(rows, 0);
            Assert.Equal(ev.OrderByDescending(v => v), ev);
            Assert.Contains("+53.6% | 64 | % | +140 | BOS | MONEYLINE", rows[0]);

            // The sort button switches the order from EV to percent.
            app.Send("tap " + Num(listing, "UIButton: Sort: EV"));
            var percent = Column(Rows(app.Screen("Sort: %"), "Suggestions"), 1);
            // Under percent the second column descends; equal values such as 61 and 61 sit
            // together.
            Assert.Equal(new double[] { 64, 61, 61, 57, 57, 36 }, percent);
        }

        /// <summary>
        /// The book chosen here must still be selected after a restart on the same home.
        /// </summary>
        [Fact]
        public void SwitchingSportAndBookReloadsAndTheBookIsKept()
        {
            string home;
            using (var app = new AppRun("ZenteTec"))
            {
                home = app.Home;
                PicksScreen(app);
                app.Tap("NBA");
                var listing = app.Screen("Pts, Rebounds, Assists");
                Assert.Contains("UILabel: LAS @ MIA", listing);
                Assert.Contains("| LAS | SPREAD", listing);
                Assert.DoesNotContain("UILabel: NYA @ BOS", listing);
                Assert.DoesNotContain("Touchdowns", listing);                   // NFL's tables and roadblock are gone
                // After the switch only one roadblock remains, the NBA one.
                Assert.Single(Regex.Matches(listing, "Unlock Expert Picks"));

                // On the picks screen the last untitled top-level button opens the book choice.
                app.Send("tap " + LastButton(listing));
                app.Tap("Eastbook");
                // Waiting for an Eastbook price makes sure the reloaded, re-ranked rows are what
                // gets read.
                listing = app.Screen("| -180 | LAS | MONEYLINE");               // the book's own prices, ranked again
                Assert.Contains("UILabel: Eastbook", listing);
                Assert.Contains("+17.5% | 61 | % | -2.5 | -108 | SEA | SPREAD", Rows(listing, "Suggestions")[0]);
            }
            using (var app = new AppRun("ZenteTec", home))
                Assert.Contains("UILabel: Eastbook", app.Screen("| -180 | LAS | MONEYLINE"));
        }

        [Fact]
        public void SingleGameShowsItsOwnMarketsInEachTab()
        {
            using var app = new AppRun("ZenteTec");
            var listing = OpenGame(app, "NYA @ BOS");
            var rows = listing.Split('\n').Where(l => l.Contains("SAOPicksTableCell")).ToArray();
            // Every row names one of the game's teams, the game itself or its player.
            Assert.Equal(10, rows.Length);                                  // both sides of its lines and props
            Assert.All(rows, r => Assert.Matches(@"\| (NYA|BOS|NYA @ BOS|S. Reed) \| ", r));
            Assert.Equal(Column(rows, 0).OrderByDescending(v => v), Column(rows, 0));

            app.Tap("Game Lines");
            listing = app.Screen("GAME LINES");
            Assert.Contains("PIQGameLinesTableCell: 39 | % | +3.5 | -110 | 61 | % | -3.5 | -110 | NYA | BOS", listing);
        }

        [Fact]
        public void LegsTappedInTheLinesFillTheBetSlipAndSetTheParlayLine()
        {
            using var app = new AppRun("ZenteTec");
            var listing = PicksScreen(app);
            // After searches past the match, so the cell's own number is skipped and the first
            // touchable inside the cell is tapped.
            app.Send("tap " + After(listing, @"SAOPicksTableCell: \S+ \| 64 \| % \| \+140 \| BOS"));   // a pick cell of the picks screen: BOS +140
            // The slip count of 1 confirms the first leg, and that listing is handed to OpenGame.
            OpenGame(app, "NYA @ BOS", app.Screen("UILabel: 1\n"));      // the other legs come from the game's screen
            app.Tap("Game Lines");
            listing = app.Screen("GAME LINES");
            app.Send("tap " + Num(listing, @"UIButton\r?\n\s+UILabel: 57"));   // a line cell: over 44.5 -110
            app.Screen("UILabel: 2\n");
            app.Tap("Team Props");
            listing = app.Screen("SAOParlayLinesTableCell");
            // Each tapped leg raises the slip count, and waiting on it keeps the taps in order.
            app.Send("tap " + Num(listing, @"UIButton\r?\n\s+UILabel: 55"));   // a parlay-line cell: BOS team total over 23.5 -115
            listing = app.Screen("UILabel: 3\n");

            // The untitled button just above Clear is the slip header's expand toggle.
            app.Send("tap " + Num(listing, @"UIButton\r?\n\s+\[\d+\] UIButton: Clear"));   // the slip's header: expand
            listing = app.Screen("3 legs");
            // +757 agrees with multiplying the legs' decimal odds: +140 is 2.4, -110 is about
            // 1.909 and -115 about 1.870. The product is about 8.57, which is +757.
            Assert.Contains("UILabel: NORTHBOOK  3 legs\n        UILabel: +757", listing);
            Assert.Contains("SAOBetSlipCell: BOS | MONEYLINE | +140", listing);
            Assert.Contains("SAOBetSlipCell: BOS | TEAM TOTAL | o23.5 | -115", listing);

            app.Send("tap " + After(listing, "SAOBetSlipCell: NYA @ BOS", 0));   // bet now, this leg
            // Within the NYA @ BOS leg, the first touchable bets now and the second removes the
            // leg.
            app.Send("tap " + After(listing, "SAOBetSlipCell: NYA @ BOS", 1));   // take it off; the parlay line follows
            listing = app.Screen("NORTHBOOK  2 legs");
            // Without the -110 leg, 2.4 × 1.870 ≈ 4.49, giving +349.
            Assert.Contains("UILabel: NORTHBOOK  2 legs\n        UILabel: +349", listing);
            Assert.DoesNotContain("SAOBetSlipCell: NYA @ BOS", listing);
            // 6240 of 10000 is 62.4%, and 0.624 / 0.376 ≈ 1.66 gives the fair price of -166.
            listing = app.Screen("match 6240 of 10000 sims (62%)");               // the game's sims give the chance and fair price
            Assert.Contains("sportsbooks should offer -166 on this parlay.", listing);
            // Bet now opened the book's deeplink, recorded in the app's output.
            Assert.Contains("open url: https://switchboard.example/v2/deeplink?deeplinkId[0]=", app.Output);

            app.Tap("Clear");
            listing = app.Screen("UILabel: 0\n");
            Assert.DoesNotContain("SAOBetSlipCell", listing);
            // The same header button collapses the slip again.
            app.Send("tap " + Num(listing, @"UIButton\r?\n\s+\[\d+\] UIButton: Clear"));   // collapse; the game's first tab reads its sims again
            app.Tap("Suggestions");
            app.Screen("Choose a pick to add selections to your betslip.");
        }

        [Fact]
        public void ExpertPickRowStaysUnderTheRoadblockUnpaid()
        {
            // Unpaid, the roadblock lies over the game's picks (even a free one): a touch can't reach the row
            // that opens the expert pick popup (the popup opens only from rows shown with the product).
            using var app = new AppRun("ZenteTec");
            OpenGame(app, "NYA @ BOS");
            app.Tap("$ Picks");
            var listing = app.Screen("Unlock Expert Picks");
            Assert.Contains("SAOPicksTableCell: Read | 1 Expert Pick", listing);
            // The cell is listed without a number, so no touch can reach it.
            Assert.DoesNotMatch(@"\[\d+\] SAOPicksTableCell", listing);
            app.Send("tap Read");
            // Tapping Read by its text still opens no pick.
            Assert.DoesNotContain("PIQPickTableCell", app.Screen("Unlock Expert Picks"));
        }

        [Fact]
        public void TutorialOpensFromInfoAndClosesOnItsLastPage()
        {
            using var app = new AppRun("ZenteTec");
            var listing = PicksScreen(app);
            app.Send("tap " + Num(listing, "UIButton"));                    // the info button, first on the screen
            listing = app.Screen("page 1 of 3");
            // The button just before the page control (with any image views between) advances the
            // page; from page 1 it ends the tutorial.
            app.Send("tap " + Num(listing, @"UIButton(?:\r?\n\s+UIImageView)*\r?\n\s+\[\d+\] UIPageControl: page 1 of 3"));
            Gone(app, "page 1 of 3");
        }

        [Fact]
        public void PaywallPurchaseAndRestoreAnswerUnpaidAndThePicksStayLocked()
        {
            using var app = new AppRun("ZenteTec");
            app.Tap("Continue");
            app.Send("tap " + Num(app.Screen("MONTHLY PASS"), @"UIButton\r?\n\s+UILabel: MONTHLY PASS"));   // the offer's buy button
            // The loading indicator must go first; the offer is still shown afterwards.
            Assert.Contains("Maybe Later", Gone(app, "UIActivityIndicatorView: loading"));   // unpaid: the offer stays
            var listing = PicksScreen(app);

            app.Tap("Unlock Expert Picks");                                 // its HUD goes once StoreKit answers
            listing = Gone(app, "Purchasing...");
            Assert.Contains("Unlock Expert Picks", listing);

            // The more menu is the untitled button directly above the top-level scroll view.
            app.Send("tap " + Num(listing, @"UIButton\r?\n  UIScrollView"));  // the more menu
            app.Tap("Restore Subscriptions");
            app.Tap("Back");
            Assert.Contains("Unlock Expert Picks", app.Screen("Sort: EV"));
        }

        [Fact]
        public void MoreMenuRegistersLogsOutInAndResetsAndShowsItsPages()
        {
            using var app = new AppRun("ZenteTec");
            var listing = PicksScreen(app);
            // The number is kept so the menu can be reopened after the login screens close.
            var more = Num(listing, @"UIButton\r?\n  UIScrollView");
            app.Send("tap " + more);
            app.Tap("Login");
            app.Tap("have an account");
            listing = app.Screen("Create Account");
            // Each field is found by the lines after it, because the email and password fields
            // carry no unique text of their own.
            app.Send("type " + Num(listing, "UITextField: Username") + " ann");
            app.Send("type " + Num(listing, @"UITextField: Email\r?\n\s+\[\d+\] UITextField: Password\r?\n\s+\[\d+\] UIButton: Create") + " ann@mail.example");
            app.Send("type " + Num(listing, @"UITextField: Password\r?\n\s+\[\d+\] UIButton: Create") + " secret1");
            app.Send("tap Create Account");
            Assert.Contains("Registration was successful", app.Screen("UIAlertController: Success"));
            app.Tap("Ok");
            app.Tap("Back");
            app.Send("tap " + more);

            app.Tap("Logout");                                               // signs out and offers the login
            app.Screen("Log In To Your Account");
            app.Send("type 1 ann@mail.example");
            // A wrong password must be refused before the right one signs in.
            app.Send("type 2 wrong");
            app.Send("tap 3");
            Assert.Contains("Login error", app.Screen("UIAlertController: Error"));
            app.Tap("Ok");
            app.Send("type 2 secret1");
            app.Send("tap 3");
            app.Screen("MoreTableViewCell: Logout");

            app.Tap("Logout");
            app.Tap("Forgot password?");
            listing = app.Screen("Send Email");
            var email = Num(listing, @"UITextField: Email\r?\n\s+\[\d+\] UIButton: Send Email");
            // Resetting is tried first for an unknown address, which must fail, then for the
            // registered one.
            app.Send("type " + email + " nobody@mail.example");             // no such account: the service refuses
            app.Send("tap Send Email");
            Assert.Contains("Unable to send the email", app.Screen("UIAlertController: Error"));
            app.Tap("Ok");
            app.Send("type " + email + " ann@mail.example");
            app.Send("tap Send Email");
            Assert.Contains("Check your email", app.Screen("UIAlertController: Sent"));
            app.Tap("Ok");
            // The last top-level untitled button is the panel's back button here.
            app.Send("tap " + LastButton(app.Screen("Send Email")));          // back to the login panel
            // Once Send Email is gone, the last top-level untitled button is the login's close
            // button.
            app.Send("tap " + LastButton(Gone(app, "Send Email")));          // close

            app.Tap("Terms of Service");
            // The web view shows the fetched page's HTML rather than a URL.
            app.Screen("WKWebView: <link");                                 // the page's HTML, fetched
            app.Tap("Back");
            app.Tap("Support/Feedback");
            app.Screen("WKWebView: https://support.example/");
            app.Tap("Back");
            app.Tap("Manage Subscriptions");
            app.Tap("Delete Account");
            app.Tap("action: Delete");
            // Manage Subscriptions and Delete Account each open a URL, and both must appear in the
            // output.
            var output = app.OutputWith("open url: https://helpdesk.example/");
            Assert.Contains("open url: https://apps.apple.com/account/subscriptions", output);
            Assert.Contains("open url: https://helpdesk.example/", output);
        }
    }
}
