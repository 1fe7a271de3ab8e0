using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using JallaTra.Core.Push;
using Xunit;

namespace Tests
{
    // The VelriDor app's start, onboarding, accounts, settings, purchases and push settings,
    // run from its Main on the stand-ins.
    public class VelriDorStartTests
    {
        /// <summary>
        /// Takes "v" plus the first 12 of the 32 hex digits of a GUID in "N" format, so each
        /// sign-up or reset uses a new address rather than one an earlier test registered.
        /// </summary>
        static string NewEmail() => "v" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@b.example";

        static string Defaults(AppRun app) => File.ReadAllText(Path.Combine(app.Home, "defaults.json"));

        // On a favourite teams grid: NHL's teams, PUT here, have no logos; one is chosen, then dropped.
        static void ChooseAndDropATeamWithoutLogo(AppRun app)
        {
            // The PUT replaces the NHL team feed before NHL is tapped, so the grid shows just the
            // Tacoma Tides, a team with no logo field.
            using (var http = new HttpClient())
                http.PutAsync("http://api-p.sportsdata.example/sports/nhl/teams",
                    new StringContent("{\"data\":[{\"city\":\"Tacoma\",\"mascot\":\"Tides\",\"hashtag\":\"TAC\"}]}")).Result.EnsureSuccessStatusCode();
            app.Send("tap NHL");
            // The number of the button after the "TAC Tides" label; tapping it twice chooses then
            // drops the team, which lets callers assert "Tides" never reaches defaults.json.
            var tides = Regex.Match(app.Screen("TAC Tides"), @"TAC Tides\s+\[(\d+)\] UIButton").Groups[1].Value;
            app.Send("tap " + tides);
            app.Send("tap " + tides);
        }

        // Skips the onboarding's pages that are left (after sign-up: location, two book pages, teams,
        // notifications, upsell) and opens the settings from the Games tab's header.
        static void SkipToSettings(AppRun app, int pages)
        {
            // Waiting for "Skip" keeps taps from landing before the first page shows; callers pass
            // 7 straight after Get Started, where the sign-up page is skipped too, and 6 after
            // SignUpInOnboarding.
            app.Screen("Skip");
            for (int i = 0; i < pages; i++)
                app.Send("tap Skip");
            app.Screen("PropCast");
            // Control 1 in the Games tab's header opens settings; "Restore Subscriptions" confirms
            // they are showing.
            app.Send("tap 1");
            app.Screen("Restore Subscriptions");
        }

        // A first run that creates an account on the onboarding's first page.
        static AppRun SignUpInOnboarding()
        {
            // Called without a home, and the run is then driven from its Get Started page.
            var app = new AppRun("VelriDor");
            app.Tap("Get Started");
            app.Screen("Create Account");
            // Field 1 takes the email and field 2 the password; callers then wait on the page
            // after sign-up.
            app.Send("type 1 " + NewEmail());
            app.Send("type 2 pw1");
            app.Send("tap Create Account");
            return app;
        }

        [Fact]
        public void StartShowsOnboardingOnceThenTheTabBarWithItsSixTabs()
        {
            string home;
            using (var app = new AppRun("VelriDor"))
            {
                home = app.Home;
                app.Tap("Get Started");
                app.Screen("Skip");
                // Seven Skips pass every onboarding page, from sign-up through the upsell.
                for (int i = 0; i < 7; i++)
                    app.Send("tap Skip");
                var tabs = app.Screen("PropCast");
                // The [\s\S]* gaps require the six tab names in this order anywhere in the
                // listing; the "*" after Games is escaped as a literal.
                Assert.Matches("Games \\*[\\s\\S]*Hub[\\s\\S]*Parlays[\\s\\S]*Picks[\\s\\S]*ZenteTec[\\s\\S]*PropCast", tabs);
            }
            // Reuses the first run's home; the screen is read again after a second so an
            // onboarding or paywall page shown late is still caught.
            using (var again = new AppRun("VelriDor", home))
            {
                var screen = again.Screen("PropCast");
                Thread.Sleep(1000);
                screen = again.Screen("PropCast");
                Assert.DoesNotContain("Get Started", screen);
                Assert.DoesNotContain("Get Access", screen);
            }
        }

        [Fact]
        public void OnboardingSignsUpAndStoresStateBooksAndTeams()
        {
            using var app = SignUpInOnboarding();
            app.Tap("New Jersey");
            app.Send("tap Continue");
            app.Tap("Northbook");
            app.Screen("Primary Sportsbook");
            app.Send("tap Continue");
            app.Tap("Eastbook");
            app.Screen("Alternate Sportsbooks");
            app.Send("tap Continue");
            app.Screen("BOS Bears");
            app.Send("tap 3");
            ChooseAndDropATeamWithoutLogo(app);
            app.Send("tap Continue");
            app.Tap("Allow Notifications");
            app.Tap("action: Don't Allow");
            app.Screen("Get Access");
            app.Send("tap Skip");
            app.Screen("PropCast");
            var defaults = Defaults(app);
            Assert.Contains("STATE\":\"\\u0022NJ\\u0022", defaults);
            Assert.Matches("PrimaryBook\":\"[^\"]*Northbook", defaults);
            Assert.Matches("SecondaryBooks\":\"[^\"]*Eastbook", defaults);
            Assert.Matches("Teams\":\"[^\"]*Bears", defaults);
            Assert.DoesNotContain("Tides", defaults);
            // The app's output must carry no exception from the whole onboarding, including the
            // logo-less team.
            Assert.DoesNotContain("Exception", app.Output);
        }

        [Fact]
        public void LoginSignUpWrongPasswordForgotPasswordAndLogout()
        {
            var email = NewEmail();
            using var app = new AppRun("VelriDor");
            app.Tap("Get Started");
            SkipToSettings(app, 7);
            app.Tap("Login");
            app.SignUpOnLoginScreen(email);
            app.Screen("Restore Subscriptions");

            app.Tap("Log");
            app.Screen("Log In To Your Account");
            app.Send("tap Sign In"); // the same controller comes back with its sign-up pane over the login pane
            app.Send("type 1 " + email);
            app.Send("type 2 wrong");
            // Control 3 submits; the wrong password brings the "Login error" alert, and after Ok
            // just the password field is retyped.
            app.Send("tap 3");
            app.Screen("Login error");
            app.Send("tap Ok");
            app.Send("type 2 secret123");
            app.Send("tap 3");
            app.Screen("Restore Subscriptions");
            // The login is kept in the keychain under Username; the same check at the end proves
            // Logout removed it.
            Assert.Contains("Username", File.ReadAllText(Path.Combine(app.Home, "keychain.json")));

            // A new login screen (the settings build their rows on each appearance) signs out; the reset
            // answers for a known email, and an error for an unknown one.
            app.Send("tap Back");
            app.Screen("PropCast");
            app.Send("tap 1");
            app.Tap("Logout");
            app.Tap("Forgot password");
            app.Screen("Send Email");
            // An address never signed up comes first to reach the error path, then the registered
            // email gets the success message.
            app.Send("type 1 " + NewEmail());
            app.Send("tap Send Email");
            app.Screen("Unable to send the email");
            app.Send("tap Ok");
            app.Send("type 1 " + email);
            app.Send("tap Send Email");
            app.Screen("Please check your email");
            Assert.DoesNotContain("Username", File.ReadAllText(Path.Combine(app.Home, "keychain.json")));
        }

        [Fact]
        public void AccountKeepsNameAndSportsOfTheSignedInUser()
        {
            using var app = SignUpInOnboarding();
            app.Screen("Personalize");
            SkipToSettings(app, 6);
            app.Tap("Account Preferences");
            // "NFL | off" shows the sport switches have loaded; field 5 takes the name and control
            // 7 turns NFL on, and reopening the page shows both were saved.
            app.Screen("NFL | off");
            app.Send("type 5 Ann Lee");
            app.Send("tap 7");
            app.Send("tap Update");
            app.Screen("Restore Subscriptions");
            app.Tap("Account Preferences");
            var account = app.Screen("Ann Lee");
            Assert.Contains("NFL | on", account);
        }

        [Fact]
        public void SettingsStoreLocationAndBookShowPagesAndNeedAnAccount()
        {
            using var app = new AppRun("VelriDor");
            app.Tap("Get Started");
            SkipToSettings(app, 7);
            app.Tap("Location");
            app.Tap("Ohio");
            app.Tap("Back");
            app.Tap("Primary Book");
            app.Tap("Eastbook");
            app.Tap("Back");
            app.Tap("Favorite Teams");
            app.Screen("BOS Bears");
            app.Send("tap MLB");                                    // no MLB teams in the sample data: the grid empties
            // The grid empties asynchronously, so the listing is polled for up to 10 seconds until
            // the Bears row is gone.
            Assert.True(SpinWait.SpinUntil(() => !app.Screen().Contains("BOS Bears"), 10000));
            ChooseAndDropATeamWithoutLogo(app);
            app.Tap("Back");
            app.Tap("Privacy Policy");
            app.Screen("WKWebView: <link");
            app.Tap("Back");
            app.Tap("Account Preferences");
            // Without an account this page shows only a notice, which Cancel dismisses before the
            // delete confirmation is checked.
            app.Screen("only accessible with an account");
            app.Tap("Cancel");
            app.Tap("Delete Account");
            app.Screen("Are you sure you want to delete your account?");
            var defaults = Defaults(app);
            Assert.Contains("STATE\":\"\\u0022OH\\u0022", defaults);
            Assert.Matches("PrimaryBook\":\"[^\"]*Eastbook", defaults);
            Assert.DoesNotContain("Tides", defaults);
            Assert.DoesNotContain("Exception", app.Output);
        }

        [Fact]
        public void PurchaseFailsAndRestoreFindsNothing()
        {
            using var app = new AppRun("VelriDor");
            app.Tap("Get Started");
            app.Screen("Skip");
            for (int i = 0; i < 6; i++)
                app.Send("tap Skip");
            app.Tap("Get Access $9.99 / mo");
            Assert.Contains("UpdatedTransactions Failed", app.OutputWith("UpdatedTransactions Failed"));
            app.Screen("Get Access");
            app.Send("tap Skip");
            app.Screen("PropCast");
            app.Send("tap 1");
            app.Tap("Restore Subscriptions");
            Assert.Contains("store: restore finished, nothing to restore", app.OutputWith("store: restore finished"));
            Assert.DoesNotContain("Restored", app.Output);
            // Neither the failed purchase nor the empty restore leaves "ANONYMOUS" in the stored
            // defaults.
            Assert.DoesNotContain("ANONYMOUS", Defaults(app));
        }

        /// <summary>
        /// Each named page is waited for before its Skip, so a tap never lands on the page before
        /// it.
        /// </summary>
        static void SkipPages(AppRun app, params string[] pages)
        {
            foreach (var page in pages)
            {
                app.Screen(page);
                app.Send("tap Skip");
            }
        }

        // Whether the push service holds the device's topic (waiting a while for it), asked as the app's push client asks.
        static bool PushServiceHolds(string device, string topic, bool holds)
        {
            var client = new PushApiClient("https://push.velridor.example/", new HttpClientHandler());
            for (int i = 0; i < 50; i++)
            {
                if (client.GetSubscriptions(device).Result.Any(t => t.topic == topic) == holds)
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        [Fact]
        public void PushTopicToggledInSettingsStaysOn()
        {
            // The push settings open from a promotion whose link is "notifications", PUT here for Wyoming alone.
            using (var http = new HttpClient())
                http.PutAsync("http://bam.actionnetwork.com/v1/affiliate/properties/4/placements/893/promotions?subscription_tier=0&league_id=NFL&location=WY",
                    new StringContent("{\"promotions\":[{\"id\":502,\"alternate_link\":\"notifications\",\"images\":[{\"image_url\":\"https://static.example/images/banner.png\",\"image_type\":{\"name\":\"App Game Page Ad\"}}],\"additional_attributes\":{}}]}")).Result.EnsureSuccessStatusCode();
            // The device id is taken from the app's "randomize---" output line and reused by the
            // later run's check.
            string home, device;
            using (var app = new AppRun("VelriDor"))
            {
                home = app.Home;
                app.Tap("Get Started");
                // This Skip passes the sign-up page; choosing Wyoming makes the app ask for the
                // location=WY promotion PUT above.
                app.Tap("Skip");
                app.Tap("Wyoming");
                app.Send("tap Continue");
                SkipPages(app, "Primary Sportsbook", "Alternate Sportsbooks", "Select Favorite Teams");
                app.Tap("Allow Notifications");
                // Allowing notifications is what registers the device, after which the push
                // service should hold the SAO-news topic.
                app.Tap("action: Allow");
                SkipPages(app, "Get Access");
                VelriDorGamesTests.TapPromotion(app);
                app.Tap("Premium Alerts");                          // the tab it opens on, with no location table to hide
                var s = app.Screen("PushNotificationTableCell: NFL Picks | off");
                device = Regex.Match(app.Output, "randomize--- (\\w+)").Groups[1].Value;
                Assert.True(PushServiceHolds(device, "SAO-news", true));   // the device is registered, then subscribed to the news
                // The switch's number follows its cell in the listing; turning it on should
                // subscribe the device to alerts-sao-picks-nfl.
                app.Send("tap " + Regex.Match(s, @"\[(\d+)\] UISwitch").Groups[1].Value);
                Assert.True(PushServiceHolds(device, "alerts-sao-picks-nfl", true));
                app.Tap("Back");

                // A notification opened from outside the app shows its link.
                app.Send("notify https://promo.example/news");
                app.Screen("WKWebView: https://promo.example/news");
            }
            // A later run registers the same device; turning the topic off unsubscribes it.
            using (var again = new AppRun("VelriDor", home))
            {
                // The later run starts past onboarding, so the same promotion opens the push
                // settings, where the topic reads on.
                VelriDorGamesTests.TapPromotion(again);
                var s = again.Screen("PushNotificationTableCell: NFL Picks | on");
                again.Send("tap " + Regex.Match(s, @"\[(\d+)\] UISwitch").Groups[1].Value);
                // Uses the first run's device id, since the later run registers the same device.
                Assert.True(PushServiceHolds(device, "alerts-sao-picks-nfl", false));
            }
        }
    }
}
