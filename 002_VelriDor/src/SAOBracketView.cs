/*
 * Shows a six-round tournament bracket screen. On load it fetches picks and bracket data in the
 * background and fills a fixed six-round template of game slots keyed by "region.round.slot" spot
 * strings. The first five round tabs are shown in a table through SAOBracketTableDataSource, which
 * gets the chosen round's games grouped by region or in pairs plus the next round's games. The
 * Championship tab instead shows a hand-built card for the single final game. The round buttons,
 * goToNextRound and the data fetch all end in updateData, which reads the shared currentRound,
 * games_by_round and premiumPicks on the main thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    /// <summary>
    /// View controller for the bracket screen; it creates its views in ViewDidLoad, sizes them in
    /// ViewDidLayoutSubviews and fills them once getData has finished.
    /// </summary>
    public class SAOBracketView : RGViewController
    {
        /// <summary>
        /// Colored band behind the close button, title and round strip; its height becomes the top
        /// safe-area inset plus 100 in ViewDidLayoutSubviews.
        /// </summary>
        UIView header = new UIView();
        /// <summary>
        /// Replaced by a new button in ViewDidLoad, so this initial instance is never shown.
        /// </summary>
        UIButton closeButton = new UIButton();
        /// <summary>
        /// Replaced in ViewDidLoad by the label from AppHelper.getLabel; ViewDidLayoutSubviews then
        /// gives that instance its frame.
        /// </summary>
        UILabel topLabel = new UILabel();

        /// <summary>
        /// Last bracket response: data.events holds the feed games and data.bracket the four region
        /// names used to build slot spots.
        /// </summary>
        SAOBracketRootObject myData = new SAOBracketRootObject();
        /// <summary>
        /// Last picks response, turned into premiumPicks by DataManager in getData.
        /// </summary>
        SAOEventPicksRootObject picksData = new SAOEventPicksRootObject();

        UIScrollView roundsScroll = new UIScrollView();
        /// <summary>
        /// Round buttons in creation order; each Tag equals its round index 0 to 5, which is how
        /// the selection highlight is matched to currentRound.
        /// </summary>
        List<UIButton> roundsButtons = new List<UIButton>();
        /// <summary>
        /// Six lists, one per round index 0 to 5, built in getData on a background task and read on
        /// the main thread in updateData; null until the first fetch completes, which updateData
        /// checks.
        /// </summary>
        List<List<SAOGame>> games_by_round;

        UITableView bracketTable = new UITableView();

        /// <summary>
        /// Odds-comparison map filled by checkGib; stays null until a usable response arrives and
        /// is passed as is to openAffiliatePage.
        /// </summary>
        Dictionary<string, SAOGibObject> oddsCompareGib;

        /// <summary>
        /// Premium picks for all games, replaced on each getData; matched to the final by event id
        /// in setupChampView and handed to every table source.
        /// </summary>
        List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
        /// <summary>
        /// Holds the "BRACKET" load counter that ViewDidLoad increments.
        /// </summary>
        protected readonly ISettingsManager SettingsManager = new SettingsManager();

        /// <summary>
        /// Notification token; removeObserver skips removal while it is null.
        /// </summary>
        Foundation.NSObject observer;
        /// <summary>
        /// Time the last getData started; readMessage compares against it to skip refetches less
        /// than two minutes apart.
        /// </summary>
        DateTime lastPull = DateTime.Now;

        /// <summary>
        /// Championship card container laid over the table area; visible only when currentRound is
        /// 5.
        /// </summary>
        UIView champ_view = new UIView();

        /// <summary>
        /// Selected round index, 0 for Round 1 up to 5 for Championship; set by the round buttons
        /// and goToNextRound and read by updateData and getButton.
        /// </summary>
        int currentRound;

        public SAOBracketView()
        {
        }

        public override UIStatusBarStyle PreferredStatusBarStyle() => UIStatusBarStyle.LightContent;

        public void removeObserver()
        {
            if (observer != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(observer);
            }
        }

        /// <summary>
        /// Drops the notification observer whenever the view is about to leave the screen.
        /// </summary>
        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
            this.removeObserver();
        }

        /// <summary>
        /// Recomputes the frames from the window's safe-area insets on iOS 11 and later; older
        /// systems skip this block and keep the frames set in ViewDidLoad.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {

                // Insets come from the first window; with a 47-point top inset the header ends at
                // 147 and the table starts at 147.
                var insets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;

                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, insets.Top + 100);
                closeButton.Frame = new CGRect(10, insets.Top, 40, 40);

                topLabel.Frame = new CGRect(50, insets.Top, View.Frame.Size.Width - 100, 40);
                topLabel.AccessibilityIdentifier = "HEADER_LABEL";

                // The strip starts 54 points below the inset and is 36 tall, so it ends at inset +
                // 90, leaving 10 points above the content area at inset + 100.
                roundsScroll.Frame = new CGRect(0, insets.Top + 54, View.Frame.Size.Width, 36);

                // The championship view runs down to the screen bottom, while the table also
                // subtracts the bottom inset so its last rows stay clear of the home indicator.
                champ_view.Frame = new CGRect(0, insets.Top + 100, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - 100);

                bracketTable.Frame = new CGRect(0, insets.Top + 100, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - 100 - insets.Bottom);

            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            this.SetNeedsStatusBarAppearanceUpdate();

            // Logs the screen under the preferred sport's lowercased hashtag; a hashtag "NCAAB"
            // gives "bracket/ncaab" for both arguments.
            AppHelper.LogEvent("bracket/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "bracket/" + DataManager.Manager.PreferredSport.Hashtag.ToLower());

        }

        /// <summary>
        /// Fetches the odds-comparison JSON synchronously, blocking the calling thread until the
        /// body is read; ViewDidLoad calls it through Task.Run. Any exception, network failure
        /// included, is caught and ignored, leaving oddsCompareGib as it was.
        /// </summary>
        public void checkGib()
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://geotargets.example/odds-compare.json");
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "GET";

            try
            {
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var result = streamReader.ReadToEnd();

                    // A body containing "error" anywhere is not parsed, so any map from an earlier
                    // call is kept.
                    if (!result.Contains("error"))
                    {
                        oddsCompareGib = JsonConvert.DeserializeObject<Dictionary<string, SAOGibObject>>(result, DefaultSerializerSettings);
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Shared Json.NET settings with a camel-case contract resolver, used when deserializing
        /// the odds-comparison map.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Builds the static views in a fixed order and starts the two background loads. Data
        /// display is left to getData, which ends by calling updateData.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            this.SetNeedsStatusBarAppearanceUpdate();

            // Counts how often the screen has loaded: a stored 4 becomes 5, is written back, and
            // is sent as the "bracket" user tag "5".
            long update_bracket = SettingsManager.Read<long>("BRACKET");
            update_bracket++;

            SettingsManager.Write<long>("BRACKET", update_bracket);

            OneSignalSDK.DotNet.OneSignal.User.AddTag("bracket", "" + update_bracket);

            // Runs off the main thread, so the load does not wait for it; oddsCompareGib is read
            // only when a price is tapped. A failure or a body containing "error" leaves it null.
            Task.Run(() => checkGib());

            View.BackgroundColor = UIColor.Clear.FromHexString("E8EBED", 1);

            // Provisional header frame; ViewDidLayoutSubviews replaces it on iOS 11 and later.
            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 60);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);

            closeButton = new UIButton();
            closeButton.AccessibilityIdentifier = "backButton";
            closeButton.Frame = new CGRect(10, 70, 40, 40);
            closeButton.SetImage(UIImage.FromBundle("orange_back"), UIControlState.Normal);
            closeButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            closeButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            closeButton.TouchUpInside += (sender, e) =>
            {
                // Closes the screen by dismissing it as a modal.
                DismissModalViewController(true);
            };
            View.AddSubview(closeButton);


            // This label gets its frame only in ViewDidLayoutSubviews.
            topLabel = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Semibold), "2024 NCAA Tournament Bracket", UITextAlignment.Center, UIColor.White, 1);
            View.AddSubview(topLabel);

            View.AddSubview(roundsScroll);
            // The buttons are built after roundsScroll joins the view and style themselves from
            // currentRound, which is still 0, so Round 1 starts selected.
            setupRoundButtons();

            bracketTable.BackgroundColor = UIColor.Clear.FromHexString("E8EBED", 1);
            View.AddSubview(bracketTable);

            // Added after the table so that, once shown for the Championship round, it draws on
            // top of the table.
            View.AddSubview(champ_view);
            champ_view.Hidden = true;

            // getData blocks on network results, so it runs off the main thread; the views are
            // then changed through BeginInvokeOnMainThread.
            Task.Run(() =>
            {

                getData();

            });
        }

        /// <summary>
        /// Refetches only if at least two minutes have passed since the last getData began: a
        /// notification 90 seconds after a pull does nothing, while one at 2.5 minutes starts a new
        /// fetch.
        /// </summary>
        void readMessage(NSNotification notification)
        {
            var diff = DateTime.Now.Subtract(lastPull);

            if (diff.TotalMinutes >= 2)
            {
                Task.Run(() =>
                {

                    getData();

                });
            }
        }

        /// <summary>
        /// Lays out the six round buttons left to right from x 10, with each getButton call
        /// returning the x for the next button.
        /// </summary>
        void setupRoundButtons()
        {

            float nextX = 10;

            nextX = getButton("Round 1", nextX, 0);
            nextX = getButton("Round 2", nextX, 1);
            nextX = getButton("Sweet 16", nextX, 2);
            nextX = getButton("Elite Eight", nextX, 3);
            nextX = getButton("Final Four", nextX, 4);
            nextX = getButton("Championship", nextX, 5);

            // Content width is the last returned x plus 6, so the 4-point gap after the last
            // button becomes a 10-point trailing margin that matches the leading 10.
            roundsScroll.ContentSize = new CGSize(nextX + 6, 36);
            roundsScroll.ShowsHorizontalScrollIndicator = false;

        }

        /// <summary>
        /// Creates one round button at currentX, adds it to roundsScroll and roundsButtons, and
        /// returns currentX moved past the button plus a 4-point gap.
        /// </summary>
        float getButton(string round, float currentX, int roundNum)
        {

            UIButton topButton = new UIButton();
            topButton.SetTitle(round, UIControlState.Normal);

            topButton.TitleLabel.Font = UIFont.SystemFontOfSize(13);

            topButton.Frame = new CGRect(currentX, 0, 65, 36);
            // The width is fitted to the title and then padded by 20: a title measuring 52 gives a
            // 72-wide button, and the next x is currentX + 76.
            topButton.SizeToFit();
            topButton.Frame = new CGRect(currentX, 0, topButton.Frame.Size.Width + 20, 36);
            // The tag carries the round index that the tap handler and goToNextRound compare with
            // currentRound.
            topButton.Tag = roundNum;

            topButton.Layer.CornerRadius = 13;
            topButton.Layer.MasksToBounds = true;


            // Initial style: white with accent text for the selected round, the darker fill with
            // white text for the others.
            if (roundNum == currentRound)
            {
                topButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                topButton.BackgroundColor = UIColor.White;
            }
            else
            {
                topButton.SetTitleColor(UIColor.White, UIControlState.Normal);
                topButton.BackgroundColor = UIColor.Clear.FromHexString("263155", 1);
            }

            currentX += (float)(topButton.Frame.Size.Width + 4);

            roundsScroll.AddSubview(topButton);
            roundsButtons.Add(topButton);

            topButton.TouchUpInside += (sender, e) =>
            {
                // A tap selects the tapped round and restyles every button, so only the one whose
                // tag matches currentRound is white.
                currentRound = (int)((UIButton)sender).Tag;

                for (int i = 0; i < roundsButtons.Count; i++)
                {
                    if (roundsButtons[i].Tag == currentRound)
                    {
                        roundsButtons[i].SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                        roundsButtons[i].BackgroundColor = UIColor.White;
                    }
                    else
                    {
                        roundsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
                        roundsButtons[i].BackgroundColor = UIColor.Clear.FromHexString("263155", 1);
                    }
                }

                // updateData dispatches its own work to the main thread, so it can be started from
                // this background task.
                Task.Run(() =>
                {
                    updateData();
                });


            };

            return currentX;

        }

        /// <summary>
        /// Passes the book name, the optional odds and side, and the current oddsCompareGib to a
        /// new SAOOddsCompareWidgetView's openAffiliatePage. oddsCompareGib is null if checkGib has
        /// not succeeded yet.
        /// </summary>
        void openAffiliatePage(string bookname, SAOOdds theseOdds = null, string side = null)
        {

            SAOOddsCompareWidgetView controller = new SAOOddsCompareWidgetView();

            controller.openAffiliatePage(bookname, oddsCompareGib, theseOdds, side);

        }


        /// <summary>
        /// Builds the empty six-round template of game slots whose spot strings the feed games are
        /// matched against; returns null when regions is null.
        /// </summary>
        public static List<List<SAOGame>> GenerateEmptyBracketGames(SAOBracketRegionsObject regions)
        {
            if (regions == null) return null;

            List<List<SAOGame>> output = new List<List<SAOGame>>();

            // i is the round number 1 to 6, while its list lands at output index i - 1.
            for (int i = 1; i <= 6; i++)
            {
                List<SAOGame> key = new List<SAOGame>();

                if (i < 5)
                {
                    // The region order lefttop, leftbottom, righttop, rightbottom fixes the order
                    // of games in every round, and updateData's grouping and pairing rely on it.
                    // Each of the four names must be non-null, because ToLower is called on it.
                    List<string> regionList = new List<string>();
                    regionList.Add(regions.lefttop.ToLower());
                    regionList.Add(regions.leftbottom.ToLower());
                    regionList.Add(regions.righttop.ToLower());
                    regionList.Add(regions.rightbottom.ToLower());

                    // Games per region per round are 8, 4, 2 and 1 for rounds 1 to 4, which gives
                    // 32, 16, 8 and 4 slots across the four regions.
                    int count = 8 / (int)Math.Pow(2, i - 1);

                    foreach (var region in regionList)
                    {
                        for (int j = 1; j <= count; j++)
                        {
                            // The spot is region.round.slot with only the region lowercased;
                            // region "East", round 2, slot 3 gives "east.2.3".
                            SAOGame game = new SAOGame { spot = $"{region}.{i}.{j}" };
                            key.Add(game);
                        }
                    }
                }
                else if (i == 5)
                {
                    // Round 5 has one slot per bracket half, named after its two regions, for
                    // example "east-south.5.1"; here the whole string is lowercased.
                    SAOGame game1 = new SAOGame { spot = $"{regions.lefttop}-{regions.leftbottom}.{i}.1".ToLower() };
                    SAOGame game2 = new SAOGame { spot = $"{regions.righttop}-{regions.rightbottom}.{i}.1".ToLower() };
                    key.Add(game1);
                    key.Add(game2);
                }
                else
                {
                    // Round 6 has the single slot "final.6.1".
                    SAOGame game = new SAOGame { spot = $"final.{i}.1" };
                    key.Add(game);
                }

                output.Add(key);
            }


            return output;
        }

        /// <summary>
        /// Starts from the empty template and swaps in each feed game whose spot equals a template
        /// spot. A slot with no matching game keeps its placeholder, which has only its spot set.
        /// When regions is null it returns an empty list rather than null.
        /// </summary>
        public static List<List<SAOGame>> UpdateBracketGames(List<SAOGame> games, SAOBracketRegionsObject regions)
        {
            var bracketGroup = GenerateEmptyBracketGames(regions);

            if (bracketGroup == null)
            {
                return new List<List<SAOGame>>();
            }

            // getData passes the feed event list, which is null when the feed has no events.
            foreach (var game in games ?? new List<SAOGame>())
            {
                // Every game needs a non-null spot, since Split is called on it directly.
                var parts = game.spot.Split('.');
                // The second dotted part is the round number, 1 to 6. A game of another round
                // (a play-in game's 0) has no slot and is dropped.
                if (parts.Length >= 2 && int.TryParse(parts[1], out int position) && position >= 1 && position <= bracketGroup.Count)
                {
                    position--; // Convert to zero-based index

                    // Update the existing game in the bracket group with the same spot
                    var existingGame = bracketGroup[position].FirstOrDefault(g => g.spot == game.spot);
                    // Matching is an exact, case-sensitive string comparison, so feed spots must
                    // use the same lowercase form; a spot missing from the template is dropped. If
                    // two feed games share a spot, the later one replaces the earlier one.
                    if (existingGame != null)
                    {
                        var index = bracketGroup[position].IndexOf(existingGame);
                        // For example, "east.2.3" parses to round 2, index 1, and replaces the
                        // placeholder with that spot in the second list.
                        bracketGroup[position][index] = game;
                    }
                }
            }

            return bracketGroup;
        }

        /// <summary>
        /// Loads picks and bracket in parallel, rebuilds games_by_round and premiumPicks, refreshes
        /// the championship card and then the current round view. It blocks until both results are
        /// in, so it is only called from background tasks.
        /// </summary>
        void getData()
        {

            // Stamped before the requests, so readMessage's two-minute window counts from the
            // start of this fetch.
            lastPull = DateTime.Now;

            var tasks = new Task[]
            {
                Task.Run(() => DataManager.Manager.getSAOPicks("sports/ncaab/picks", false, true)),
                Task.Run(() => DataManager.Manager.getSAOBracket("sports/ncaab/tournament", "2024")),
            };

            // tasks[1] is the bracket request and tasks[0] the picks. Both are already running, so
            // waiting on each Result in turn lets the two network calls overlap.
            var task1 = tasks[1] as Task<SAOBracketRootObject>;

            myData = task1.Result;

            var task2 = tasks[0] as Task<SAOEventPicksRootObject>;

            picksData = task2.Result;

            premiumPicks = DataManager.Manager.getPremiumPicksList(picksData);

            // Null-conditional access lets a missing response reach UpdateBracketGames as null
            // events and null regions, which gives an empty list.
            var gameList = myData?.data?.events;

            games_by_round = UpdateBracketGames(gameList, myData?.data?.bracket);

            // A full template has six lists, and the last holds the final game. A shorter list, as
            // after null regions, clears the card through a null game.
            if (games_by_round != null && games_by_round.Count > 5 && games_by_round[5].Count > 0)
            {
                setupChampView(games_by_round[5][0]);
            }
            else
            {
                setupChampView(null);
            }

            updateData();

        }

        /// <summary>
        /// On the main thread, builds a new table source for the selected round, or shows the
        /// championship card when the round is 5. For any other value it only hides the card.
        /// </summary>
        void updateData()
        {
            BeginInvokeOnMainThread(() =>
            {

                // Hidden first, so rounds 0 to 4 never show the card; only the round-5 branch
                // turns it back on.
                champ_view.Hidden = true;

                if (currentRound < 3)
                {
                    if (games_by_round != null && games_by_round.Count > currentRound)
                    {
                        // Groups games by the region part of the spot, in first-seen order: Round
                        // 1 gives four groups of 8 (lefttop, leftbottom, righttop, rightbottom),
                        // Round 2 four groups of 4, and Sweet 16 four groups of 2.
                        List<List<SAOGame>> gamesGroupedBySpot = games_by_round[currentRound]
                                .GroupBy(arg => arg.spot.Split('.')[0])
                                .Select(grp => grp.ToList()) // Convert each group to a list of games
                                .ToList();

                        List<List<SAOGame>> gamesGroupedBySpot2 = new List<List<SAOGame>>();

                        // The next round's games, grouped the same way, also go to the data
                        // source; Round 1 is paired with the four groups of 4 Round 2 games.
                        if (games_by_round.Count > currentRound + 1)
                        {
                            gamesGroupedBySpot2 = games_by_round[currentRound + 1]
                                                  .GroupBy(arg => arg.spot.Split('.')[0])
                                                  .Select(grp => grp.ToList()) // Convert each group to a list of games
                                                  .ToList();
                        }

                        // A new source is built on every call and replaces the old one before
                        // ReloadData.
                        var source = new SAOBracketTableDataSource(this, gamesGroupedBySpot, gamesGroupedBySpot2);

                        source.premiumPicks = premiumPicks;

                        source.currentRound = currentRound;

                        bracketTable.Source = source;
                        bracketTable.ReloadData();
                    }
                }
                else if (currentRound == 3 || currentRound == 4)
                {
                    if (games_by_round != null && games_by_round.Count > currentRound)
                    {
                        // Elite Eight has one game per region, so pairing by index gives [lefttop,
                        // leftbottom] and [righttop, rightbottom], the halves that meet in the
                        // Final Four. The two Final Four games pair into one group of two.
                        List<List<SAOGame>> gamesGroupedBySpot = games_by_round[currentRound].Select((game, index) => new { game, index }) // Project each game with its index
                                  .GroupBy(x => x.index / 2) // Group by index divided by 2, which effectively groups the games in pairs
                                  .Select(grp => grp.Select(x => x.game).ToList()) // Select back the games from the project
                                  .ToList();

                        List<List<SAOGame>> gamesGroupedBySpot2 = new List<List<SAOGame>>();

                        if (games_by_round.Count > currentRound + 1)
                        {
                            // For Elite Eight, the next round groups into two one-game groups
                            // keyed by the joined region names; for Final Four, it gives one group
                            // keyed "final".
                            gamesGroupedBySpot2 = games_by_round[currentRound + 1]
                                                  .GroupBy(arg => arg.spot.Split('.')[0])
                                                  .Select(grp => grp.ToList()) // Convert each group to a list of games
                                                  .ToList();
                        }

                        var source = new SAOBracketTableDataSource(this, gamesGroupedBySpot, gamesGroupedBySpot2);

                        source.premiumPicks = premiumPicks;

                        source.currentRound = currentRound;

                        bracketTable.Source = source;
                        bracketTable.ReloadData();
                    }
                }
                else if (currentRound == 5)
                {
                    // The table keeps its previous source, and the card, which sits above it,
                    // covers it.
                    champ_view.Hidden = false;
                }


            });
        }

        /// <summary>
        /// Rebuilds the championship card from scratch on the main thread: it clears champ_view,
        /// then adds a background, a white card, the logos and team names, and a middle section
        /// chosen by game.state (postgame, pregame, live, or anything else). A null game leaves
        /// only the title and background.
        /// </summary>
        void setupChampView(SAOGame game)
        {
            BeginInvokeOnMainThread(() =>
            {
                // Clears the previous card so that repeated fetches do not stack views.
                foreach (UIView v in champ_view.Subviews)
                {
                    v.RemoveFromSuperview();
                }

                UIImageView bg = new UIImageView();
                bg.Image = UIImage.FromBundle("champ_background");
                // The background takes champ_view's frame as it is at this moment, which
                // ViewDidLayoutSubviews sets.
                bg.Frame = new CGRect(0, 0, champ_view.Frame.Size.Width, champ_view.Frame.Size.Height);
                champ_view.AddSubview(bg);

                UIView featured_view = new UIView();
                // The card is 275 tall; further down it grows to 335 when the final is pregame and
                // has premium picks.
                featured_view.Frame = new CGRect(20, 110, View.Frame.Size.Width - 40, 275);
                featured_view.BackgroundColor = UIColor.White;
                featured_view.Layer.CornerRadius = 14;
                featured_view.Layer.MasksToBounds = true;

                UILabel topLabel = AppHelper.getLabel(UIFont.SystemFontOfSize(25, UIFontWeight.Semibold), ("Championship Game"), UITextAlignment.Center, UIColor.Black, 1);
                topLabel.Frame = new CGRect(0, 0, View.Frame.Size.Width - 40, 60);
                featured_view.AddSubview(topLabel);

                champ_view.AddSubview(featured_view);

                setupLogos(game, featured_view);

                if (game != null)
                {

                    var awayBrief = "TBD";

                    if (game?.away?.hashtag != null)
                    {
                        // The short label is the first three characters at most of the hashtag:
                        // "DUKE" gives "DUK" and "UK" stays "UK"; "TBD" is shown when there is no
                        // hashtag.
                        awayBrief = game?.away?.hashtag?.Substring(0, Math.Min(3, game.away.hashtag.Length));
                    }

                    UILabel away_short = AppHelper.getLabel(UIFont.SystemFontOfSize(23, UIFontWeight.Semibold), (awayBrief), UITextAlignment.Left, UIColor.Black, 1);
                    away_short.Frame = new CGRect(15, 102, 100, 28);
                    featured_view.AddSubview(away_short);

                    var homeBrief = "TBD";

                    if (game?.home?.hashtag != null)
                    {
                        homeBrief = game?.home?.hashtag?.Substring(0, Math.Min(3, game.home.hashtag.Length));
                    }

                    UILabel home_short = AppHelper.getLabel(UIFont.SystemFontOfSize(23, UIFontWeight.Semibold), (homeBrief), UITextAlignment.Right, UIColor.Black, 1);
                    home_short.Frame = new CGRect(featured_view.Frame.Size.Width - 115, 102, 100, 28);
                    featured_view.AddSubview(home_short);

                    UILabel away_long = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Semibold), (game?.away?.mascot), UITextAlignment.Left, UIColor.Black, 1);
                    away_long.Frame = new CGRect(15, 130, 100, 17);
                    featured_view.AddSubview(away_long);

                    UILabel home_long = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Semibold), (game?.home?.mascot), UITextAlignment.Right, UIColor.Black, 1);
                    home_long.Frame = new CGRect(featured_view.Frame.Size.Width - 115, 130, 100, 17);
                    featured_view.AddSubview(home_long);



                    // State comparison ignores case; a null or unknown state falls to the last
                    // branch, which draws only the odds.
                    if (game?.state != null && game.state.ToLower().Equals("postgame"))
                    {
                        UIView line_divider = new UIView();
                        line_divider.BackgroundColor = UIColor.Clear.FromHexString("EDEDED", 1);
                        line_divider.Frame = new CGRect(15, 179, featured_view.Frame.Size.Width - 30, 1);
                        featured_view.AddSubview(line_divider);

                        setupRecords(game, featured_view);

                        // In this branch game.status must be non-null, since its state is used
                        // directly.
                        UILabel status = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), game.status.state.ToUpper(), UITextAlignment.Center, UIColor.Black, 2);
                        status.Frame = new CGRect(featured_view.Frame.Size.Width / 2 - 50, 138, 100, 12);
                        featured_view.AddSubview(status);

                        // Missing scores are written as 0 into the game object itself, which is
                        // the same object held in games_by_round.
                        if (game?.home != null && game?.home?.score == null)
                        {
                            game.home.score = 0;
                        }

                        if (game?.away != null && game?.away?.score == null)
                        {
                            game.away.score = 0;
                        }

                        var home_str = game?.home?.score.ToString();
                        var away_str = game?.away?.score.ToString();

                        // The label right of center shows the home score on the home side, and the
                        // one left of center the away score; each is 100 wide and sits 7.5 points
                        // from the center.
                        UILabel away_score = AppHelper.getLabel(UIFont.SystemFontOfSize(23, UIFontWeight.Semibold), (home_str), UITextAlignment.Left, UIColor.Black, 1);
                        away_score.Frame = new CGRect((double)(featured_view.Frame.Size.Width / 2) + 7.5, 102, 100, 28);
                        featured_view.AddSubview(away_score);

                        UILabel home_score = AppHelper.getLabel(UIFont.SystemFontOfSize(23, UIFontWeight.Semibold), (away_str), UITextAlignment.Right, UIColor.Black, 1);
                        home_score.Frame = new CGRect((double)(featured_view.Frame.Size.Width / 2) - 107.5, 102, 100, 28);
                        featured_view.AddSubview(home_score);

                        setupOdds(game, featured_view, "postgame");

                    }
                    else if (game?.state != null && game.state.ToLower().Equals("pregame"))
                    {
                        UIView line_divider = new UIView();
                        line_divider.BackgroundColor = UIColor.Clear.FromHexString("EDEDED", 1);
                        line_divider.Frame = new CGRect(15, 179, featured_view.Frame.Size.Width - 30, 1);
                        featured_view.AddSubview(line_divider);

                        setupRecords(game, featured_view);

                        // The Unix timestamp is shown as month/day and time on two lines; March 5
                        // at 7:10 PM gives "3/05" and "7:10 PM".
                        var date = AppHelper.UnixTimeStampToDateTime(game.date);

                        var date_str = date.ToString("M/dd") + "\n" + date.ToString("h:mm tt");

                        UILabel pregame_date = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), (date_str), UITextAlignment.Center, UIColor.Black, 2);
                        pregame_date.Frame = new CGRect(featured_view.Frame.Size.Width / 2 - 50, 105, 100, 32);
                        featured_view.AddSubview(pregame_date);

                        UILabel channel = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), (game?.channel), UITextAlignment.Center, UIColor.Black, 1);
                        channel.Frame = new CGRect(featured_view.Frame.Size.Width / 2 - 50, 151, 100, 16);
                        featured_view.AddSubview(channel);

                        setupOdds(game, featured_view, "pregame");

                    }
                    else if (game?.state != null && game.state.ToLower().Equals("live"))
                    {
                        UIView line_divider = new UIView();
                        line_divider.BackgroundColor = UIColor.Clear;
                        line_divider.Layer.BorderColor = Constants.Color.SAOLiveBox.CGColor;
                        line_divider.Layer.BorderWidth = 1;
                        line_divider.Layer.CornerRadius = 4;
                        // Bordered box around the odds rows; in live mode setupOdds moves its side
                        // labels 10 points inward so they fit inside it.
                        line_divider.Frame = new CGRect(15, 182, featured_view.Frame.Size.Width - 30, 70);
                        line_divider.Layer.MasksToBounds = true;
                        featured_view.AddSubview(line_divider);

                        // This label overlaps the box's top edge at y 176 and has a white
                        // background, so it reads as a caption set into the border.
                        UILabel live_box = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Semibold), ("LIVE ODDS"), UITextAlignment.Center, Constants.Color.SAOLiveBox, 1);
                        live_box.Frame = new CGRect(featured_view.Frame.Size.Width / 2 - 30, 176, 60, 12);
                        live_box.BackgroundColor = UIColor.White;
                        featured_view.AddSubview(live_box);

                        var lowerStr = DataManager.Manager.getGameStatus(game.status, false);

                        if (game?.status?.state != null)
                        {
                            // Delayed or suspended games get the state as a prefix, for example
                            // "DELAYED " followed by the status text.
                            if (game.status.state.ToLower().Equals("delayed") || game.status.state.ToLower().Equals("suspended"))
                            {
                                lowerStr = game.status.state.ToUpper() + " " + lowerStr;
                            }
                        }

                        // Football sports append territory and yard line; this reads game.status
                        // without a null check.
                        if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB)
                        {
                            lowerStr = lowerStr + " " + game.status.territory + " " + game.status.yardline + " ";
                        }

                        UILabel status = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), (lowerStr), UITextAlignment.Center, UIColor.Black, 2);

                        if (game?.status?.redzone != null)
                        {
                            status.TextColor = Constants.Color.SAOLive;
                        }

                        status.Frame = new CGRect(featured_view.Frame.Size.Width / 2 - 50, 138, 100, 12);
                        featured_view.AddSubview(status);

                        UILabel channel = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), (game?.channel), UITextAlignment.Center, UIColor.Black, 1);
                        channel.Frame = new CGRect(featured_view.Frame.Size.Width / 2 - 50, 151, 100, 16);
                        featured_view.AddSubview(channel);


                        string home_str = game?.home?.score.ToString();
                        string away_str = game?.away?.score.ToString();

                        UILabel away_score = AppHelper.getLabel(UIFont.SystemFontOfSize(23, UIFontWeight.Semibold), (home_str), UITextAlignment.Left, UIColor.Black, 1);
                        away_score.Frame = new CGRect((double)(featured_view.Frame.Size.Width / 2) + 7.5, 102, 100, 28);
                        featured_view.AddSubview(away_score);

                        UILabel home_score = AppHelper.getLabel(UIFont.SystemFontOfSize(23, UIFontWeight.Semibold), (away_str), UITextAlignment.Right, UIColor.Black, 1);
                        home_score.Frame = new CGRect((double)(featured_view.Frame.Size.Width / 2) - 107.5, 102, 100, 28);
                        featured_view.AddSubview(home_score);

                        setupOdds(game, featured_view, "live");
                    }
                    else
                    {
                        setupOdds(game, featured_view, "pregame");
                    }
                }

                // A transparent button over the card's original 275-point area opens the matchup
                // screen; with a null game or state the tap does nothing.
                var matchup_btn = new UIButton();
                matchup_btn.Frame = new CGRect(0, 0, featured_view.Frame.Size.Width, featured_view.Frame.Size.Height);
                matchup_btn.BackgroundColor = UIColor.Clear;
                matchup_btn.Layer.CornerRadius = 14;
                matchup_btn.Layer.MasksToBounds = true;
                matchup_btn.TouchUpInside += (object sender, EventArgs e) =>
                {

                    if (game?.state != null)
                    {
                        var controller = new SAOMatchupsView(game, false, premiumPicks, false);
                        controller.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                        PresentViewController(controller, true, null);
                    }
                };
                featured_view.AddSubview(matchup_btn);


                if (game?.state != null && game.state.ToLower().Equals("pregame"))
                {
                    // A pick belongs to this final when its market event id equals the game id.
                    var matchup_premium_picks = premiumPicks.Where(arg => arg.market.event_id == game.id).ToList();

                    if (matchup_premium_picks.Count > 0)
                    {
                        // The card grows by 60 points. The premium button at y 275 lies below the
                        // matchup button's area, so taps there reach it.
                        featured_view.Frame = new CGRect(20, 110, View.Frame.Size.Width - 40, 335);


                        var premium_btn = new UIButton();
                        premium_btn.BackgroundColor = UIColor.Clear.FromHexString("CEF1B2", 1);
                        premium_btn.Frame = new CGRect(10, 275, featured_view.Frame.Size.Width - 20, 50);
                        premium_btn.Layer.CornerRadius = 6;
                        premium_btn.Layer.MasksToBounds = true;

                        premium_btn.TouchUpInside += (object sender, EventArgs e) =>
                        {

                            if (game?.state != null)
                            {
                                var controller = new SAOMatchupsView(game, false, premiumPicks, true);
                                controller.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                                PresentViewController(controller, true, null);
                            }
                        };

                        var premiumIconBg = new UIImageView();
                        premiumIconBg.Image = UIImage.FromBundle("icon-pick");
                        premiumIconBg.Frame = new CGRect(10, 12.5, 25, 25);
                        premiumIconBg.UserInteractionEnabled = false;
                        premium_btn.AddSubview(premiumIconBg);

                        // The text reads "1 Expert Pick" for a single pick and adds an "s"
                        // otherwise, as in "3 Expert Picks".
                        int count = matchup_premium_picks.Count;

                        var tempString = count + " Expert Pick";

                        if (matchup_premium_picks.Count > 1)
                        {
                            tempString += "s";
                        }

                        var premiumStr = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Regular), (tempString), UITextAlignment.Left, UIColor.Black, 1);
                        premiumStr.Frame = new CGRect(45, 12.5, 200, 25);
                        premiumStr.UserInteractionEnabled = false;
                        premium_btn.AddSubview(premiumStr);

                        var premium_btn_Str = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Regular), ("Read"), UITextAlignment.Right, UIColor.Black, 1);
                        premium_btn_Str.Frame = new CGRect(premium_btn.Frame.Size.Width - 150, 12.5, 140, 25);
                        premium_btn_Str.UserInteractionEnabled = false;
                        premium_btn.AddSubview(premium_btn_Str);

                        featured_view.AddSubview(premium_btn);
                    }
                }


            });
        }

        /// <summary>
        /// Adds spread, total and moneyline labels in two rows to the card. When type is not
        /// "pregame", it uses the scores to highlight the side currently winning each bet.
        /// </summary>
        void setupOdds(SAOGame game, UIView featured_view, string type)
        {

            UILabel home_spread = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Semibold), "", UITextAlignment.Center, UIColor.Black, 1);


            UILabel away_spread = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Semibold), "", UITextAlignment.Center, UIColor.Black, 1);

            UILabel over_total = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Semibold), "", UITextAlignment.Center, UIColor.Black, 1);

            UILabel under_total = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Semibold), "", UITextAlignment.Center, UIColor.Black, 1);

            UILabel home_ml = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Semibold), "", UITextAlignment.Center, UIColor.Black, 1);

            UILabel away_ml = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Semibold), "", UITextAlignment.Center, UIColor.Black, 1);


            if (game?.odds?.current?.spread != null)
            {

                // getFavorite decides which side gets the minus sign; any result other than
                // "away", null included, treats home as the favorite.
                if (DataManager.Manager.getFavorite(game?.odds?.current?.spread) != null && DataManager.Manager.getFavorite(game?.odds?.current?.spread).Equals("away"))
                {
                    // With a value of 4.5 and an away favorite, away shows "-4.5" and home "+4.5".
                    away_spread.Text = "-" + game.odds.current.spread.value;
                    home_spread.Text = "+" + game.odds.current.spread.value;

                    if (type.Equals("pregame"))
                    {
                        setupOddsBGandRadius(away_spread, false);
                        setupOddsBGandRadius(home_spread, false);

                    }
                    else if ((game?.away?.score - game.odds.current.spread.value) > game?.home?.score)
                    {
                        // Away covers when its score minus the spread beats home: 70 to 64 with
                        // 4.5 gives 65.5 > 64, so away is highlighted; an exact push highlights
                        // neither side.
                        setupOddsBGandRadius(away_spread, true);
                        setupOddsBGandRadius(home_spread, false);
                    }
                    else if ((game?.away?.score - game.odds.current.spread.value) == game?.home?.score)
                    {
                        setupOddsBGandRadius(away_spread, false);
                        setupOddsBGandRadius(home_spread, false);
                    }
                    else
                    {
                        setupOddsBGandRadius(away_spread, false);
                        setupOddsBGandRadius(home_spread, true);

                    }
                }
                else
                {
                    away_spread.Text = "+" + game.odds.current.spread.value;
                    home_spread.Text = "-" + game.odds.current.spread.value;

                    if (type.Equals("pregame"))
                    {
                        setupOddsBGandRadius(away_spread, false);
                        setupOddsBGandRadius(home_spread, false);

                    }
                    else if ((game?.home?.score - game.odds.current.spread.value) > game?.away?.score)
                    {
                        setupOddsBGandRadius(away_spread, false);
                        setupOddsBGandRadius(home_spread, true);
                    }
                    else if ((game?.home?.score - game.odds.current.spread.value) == game?.away?.score)
                    {
                        setupOddsBGandRadius(away_spread, false);
                        setupOddsBGandRadius(home_spread, false);
                    }
                    else
                    {
                        setupOddsBGandRadius(away_spread, true);
                        setupOddsBGandRadius(home_spread, false);

                    }
                }
            }
            else
            {
                setupOddsBGandRadius(away_spread, false);
                setupOddsBGandRadius(home_spread, false);
            }


            if (game?.odds?.current?.total != null)
            {
                over_total.Text = "o" + game.odds.current.total.value;
                under_total.Text = "u" + game.odds.current.total.value;

                var scoreCheck = 0;

                if (game?.home?.score != null && game?.away?.score != null)
                {
                    scoreCheck = (int)(game?.home?.score) + (int)(game?.away?.score);
                }

                if (type.Equals("pregame"))
                {
                    setupOddsBGandRadius(over_total, false);
                    setupOddsBGandRadius(under_total, false);

                }
                else if (scoreCheck > game.odds.current.total.value)
                {
                    // Over wins only when the combined score is strictly above the line, as 75 +
                    // 70 = 145 against 140.5. An equal or lower sum, or a missing score that
                    // leaves scoreCheck at 0, highlights the under.
                    setupOddsBGandRadius(over_total, true);
                    setupOddsBGandRadius(under_total, false);
                }
                else
                {
                    setupOddsBGandRadius(over_total, false);
                    setupOddsBGandRadius(under_total, true);
                }
            }
            else
            {
                setupOddsBGandRadius(over_total, false);
                setupOddsBGandRadius(under_total, false);
            }


            if (game?.odds?.current?.moneyline != null)
            {

                // Positive prices get a plus sign, so 150 becomes "+150"; negative and zero prices
                // print as they are, as in "-180".
                if (game.odds.current.moneyline.away > 0)
                {
                    away_ml.Text = "+" + game.odds.current.moneyline.away;
                }
                else
                {
                    away_ml.Text = game.odds.current.moneyline.away + "";
                }


                if (game.odds.current.moneyline.home > 0)
                {
                    home_ml.Text = "+" + game.odds.current.moneyline.home;
                }
                else
                {
                    home_ml.Text = game.odds.current.moneyline.home + "";
                }


                // The side with the higher score gets its moneyline highlighted, and a tie
                // highlights neither. This reads game.home and game.away directly, so both must be
                // non-null here.
                if (type.Equals("pregame"))
                {
                    setupOddsBGandRadius(away_ml, false);
                    setupOddsBGandRadius(home_ml, false);

                }
                else if (game.home.score > game.away.score)
                {
                    setupOddsBGandRadius(away_ml, false);
                    setupOddsBGandRadius(home_ml, true);
                }
                else if (game.away.score > game.home.score)
                {
                    setupOddsBGandRadius(away_ml, true);
                    setupOddsBGandRadius(home_ml, false);
                }
                else
                {
                    setupOddsBGandRadius(away_ml, false);
                    setupOddsBGandRadius(home_ml, false);
                }

            }
            else
            {
                setupOddsBGandRadius(away_ml, false);
                setupOddsBGandRadius(home_ml, false);
            }

            // Live mode moves the side columns 10 points inward so they sit inside the bordered
            // box drawn at x 15.
            var liveAdd = 0;

            if (type.Equals("live"))
            {
                liveAdd = 10;
            }

            away_spread.Frame = new CGRect(15 + liveAdd, 192, 65, 25);
            away_ml.Frame = new CGRect(15 + liveAdd, 219, 65, 25);

            home_spread.Frame = new CGRect((featured_view.Frame.Size.Width - 80 - liveAdd), 192, 65, 25);
            home_ml.Frame = new CGRect((featured_view.Frame.Size.Width - 80 - liveAdd), 219, 65, 25);

            // The totals column is 75 wide and centered, with x at half the card width minus 37.
            over_total.Frame = new CGRect((featured_view.Frame.Size.Width / 2) - 37, 192, 75, 25);
            under_total.Frame = new CGRect((featured_view.Frame.Size.Width / 2) - 37, 219, 75, 25);

            featured_view.AddSubviews(away_spread, home_spread, over_total, under_total, away_ml, home_ml);

        }

        /// <summary>
        /// Rounds the label's corners and applies either the winning style, a highlight background
        /// with a 1-point border, or the neutral light background with no border.
        /// </summary>
        void setupOddsBGandRadius(UILabel label, bool winning = false)
        {

            label.Layer.CornerRadius = 8;
            label.Layer.MasksToBounds = true;

            if (winning)
            {
                label.BackgroundColor = Constants.Color.SAOWinningBackground;
                label.Layer.BorderWidth = 1;
                label.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
            }
            else
            {
                label.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
                label.Layer.BorderWidth = 0;
            }
        }

        /// <summary>
        /// Writes each team's moneyline record as wins-losses and adds ties only when the preferred
        /// sport is NFL or NHL; a missing count prints 0. 25 wins and 8 losses give "25-8", or
        /// "25-8-3" with 3 ties in NHL.
        /// </summary>
        void setupRecords(SAOGame game, UIView featured_view)
        {

            var record = "";
            var away_won = "";

            if (game?.away?.records?.moneyline?.wins != null)
            {
                away_won = game?.away?.records?.moneyline?.wins + "";
            }
            else
            {
                away_won = "0";
            }

            var away_loss = "";

            if (game?.away?.records?.moneyline?.losses != null)
            {
                away_loss = game?.away?.records?.moneyline?.losses + "";
            }
            else
            {
                away_loss = "0";
            }

            var away_tie = "";

            if (game?.away?.records?.moneyline?.ties != null)
            {
                away_tie = game?.away?.records?.moneyline?.ties + "";
            }
            else
            {
                away_tie = "0";
            }

            record = away_won + "-" + away_loss;

            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
            {
                record = record + "-" + away_tie;
            }

            UILabel away_record = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Medium), (record), UITextAlignment.Left, UIColor.Clear.FromHexString("A5A6A7", 1), 1);
            away_record.Frame = new CGRect(15, 151, 100, 16);
            featured_view.AddSubview(away_record);

            record = "";
            var home_won = "";

            if (game?.home?.records?.moneyline?.wins != null)
            {
                home_won = game?.home?.records?.moneyline?.wins + "";
            }
            else
            {
                home_won = "0";
            }

            var home_loss = "";

            if (game?.home?.records?.moneyline?.losses != null)
            {
                home_loss = game?.home?.records?.moneyline?.losses + "";
            }
            else
            {
                home_loss = "0";
            }

            var home_tie = "";

            if (game?.home?.records?.moneyline?.ties != null)
            {
                home_tie = game?.home?.records?.moneyline?.ties + "";
            }
            else
            {
                home_tie = "0";
            }

            record = home_won + "-" + home_loss;

            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
            {
                record = record + "-" + home_tie;
            }

            UILabel home_record = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Medium), (record), UITextAlignment.Right, UIColor.Clear.FromHexString("A5A6A7", 1), 1);
            home_record.Frame = new CGRect(featured_view.Frame.Size.Width - 115, 151, 100, 16);
            featured_view.AddSubview(home_record);
        }

        /// <summary>
        /// Draws both team logos when both URLs are present and otherwise two-tone color circles
        /// for both teams; draws nothing for a null game.
        /// </summary>
        void setupLogos(SAOGame game, UIView featured_view)
        {
            if (game != null)
            {

                UIImageView away_logo = new UIImageView();
                UIImageView home_logo = new UIImageView();

                if (game?.away?.logo != null && game?.home?.logo != null)
                {

                    home_logo.Hidden = false;
                    away_logo.Hidden = false;

                    // Cached images are found by exact URL in SAOImageManager's list. On a miss
                    // the view shows an empty image, and the URL and image view are handed to
                    // getTeamData on a background task.
                    List<SAOTeamImage> matches1 = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.home.logo)).ToList();

                    if (matches1.Count > 0)
                    {
                        home_logo.Image = matches1[0].image;
                    }
                    else
                    {
                        home_logo.Image = new UIImage();

                        Task.Run(() =>
                        {

                            SAOImageManager.Instance.getTeamData(game.home.logo, home_logo);
                        });
                    }

                    List<SAOTeamImage> matches2 = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.away.logo)).ToList();

                    if (matches2.Count > 0)
                    {
                        away_logo.Image = matches2[0].image;
                    }
                    else
                    {
                        away_logo.Image = new UIImage();
                        Task.Run(() =>
                        {

                            SAOImageManager.Instance.getTeamData(game.away.logo, away_logo);
                        });
                    }


                    away_logo.Frame = new CGRect(15, 56, 36, 36);
                    home_logo.Frame = new CGRect(featured_view.Frame.Size.Width - 51, 56, 36, 36);

                    featured_view.AddSubview(home_logo);
                    featured_view.AddSubview(away_logo);
                }
                else
                {

                    // Fallback badge: an outer 36-point circle in the secondary color holds a
                    // 26-point circle in the primary color, inset 5 points, so a 5-point ring of
                    // the secondary color shows around it.
                    var away1 = new UIView();
                    var away2 = new UIView();

                    var home1 = new UIView();
                    var home2 = new UIView();

                    // Both teams start from the same SAOTeam1 colors, which are replaced by any
                    // hex color the team provides.
                    var away_color1 = Constants.Color.SAOTeam1;
                    var away_color2 = Constants.Color.SAOTeam1Secondary;

                    var home_color1 = Constants.Color.SAOTeam1;
                    var home_color2 = Constants.Color.SAOTeam1Secondary;

                    if (game?.away?.colors?.primary != null)
                    {
                        away_color1 = UIColor.Clear.FromHexString(game?.away?.colors?.primary, 1);
                    }

                    if (game?.away?.colors?.secondary != null)
                    {
                        away_color2 = UIColor.Clear.FromHexString(game?.away?.colors?.secondary, 1);
                    }

                    if (game?.home?.colors?.primary != null)
                    {
                        home_color1 = UIColor.Clear.FromHexString(game?.home?.colors?.primary, 1);
                    }

                    if (game?.home?.colors?.secondary != null)
                    {
                        home_color2 = UIColor.Clear.FromHexString(game?.home?.colors?.secondary, 1);
                    }

                    away1.BackgroundColor = away_color1;
                    away2.BackgroundColor = away_color2;

                    home1.BackgroundColor = home_color1;
                    home2.BackgroundColor = home_color2;

                    away1.Frame = new CGRect(5, 5, 26, 26);
                    home1.Frame = new CGRect(5, 5, 26, 26);

                    away2.Frame = new CGRect(15, 56, 36, 36);
                    home2.Frame = new CGRect(featured_view.Frame.Size.Width - 51, 56, 36, 36);

                    away1.Layer.CornerRadius = 13;
                    away1.Layer.MasksToBounds = true;

                    home1.Layer.CornerRadius = 13;
                    home1.Layer.MasksToBounds = true;

                    away2.Layer.CornerRadius = 18;
                    away2.Layer.MasksToBounds = true;

                    home2.Layer.CornerRadius = 18;
                    home2.Layer.MasksToBounds = true;

                    away2.AddSubview(away1);
                    home2.AddSubview(home1);

                    featured_view.AddSubview(away2);
                    featured_view.AddSubview(home2);
                }
            }
        }

        /// <summary>
        /// Moves the selection forward one round, restyles the buttons to match, and refreshes the
        /// view. From round 5 it reaches 6, where no button tag matches and updateData only hides
        /// the card.
        /// </summary>
        public void goToNextRound()
        {
            currentRound++;

            for (int i = 0; i < roundsButtons.Count; i++)
            {
                if (roundsButtons[i].Tag == currentRound)
                {
                    roundsButtons[i].SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                    roundsButtons[i].BackgroundColor = UIColor.White;
                }
                else
                {
                    roundsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
                    roundsButtons[i].BackgroundColor = UIColor.Clear.FromHexString("263155", 1);
                }
            }

            Task.Run(() =>
            {
                updateData();

            });
        }
    }
}
