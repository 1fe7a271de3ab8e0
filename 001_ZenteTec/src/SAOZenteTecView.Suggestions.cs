/*
 * Builds and refreshes the betting tables of the single-game parlay screen: it turns a game's
 * market data into two-sided pick rows, filters and ranks them, and gives them to table data
 * sources. setupSuggestions expands game lines, team props and player props into rows, keeps a
 * snapshot of the first list for a root so later refreshes can rank by percent change, and sorts
 * by percent, change or expected value. setupAllPicks narrows a candidate list to premium picks.
 * The betslip methods rebuild the betslip table from the shared current bets and turn those bets
 * into a query string for sharing or export. showPremiumPick overlays an expert-picks table sized
 * to its content. UI work is posted to the main thread, and the data refresh runs on a background
 * task.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Newtonsoft.Json;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;
using CoreGraphics;
using Microsoft.AppCenter.Analytics;
using System.Runtime.CompilerServices;

namespace ZenteTec
{
    public partial class SAOZenteTecView : RGViewController
    {
        /// <summary>
        /// Keeps only entries in list whose odds id and side match a premium pick, then keeps those
        /// with positive expected value. If list or premiumPicks is null, no data source is
        /// attached and the table is left as it was.
        /// </summary>
        void setupAllPicks(List<SAOParlayMarket> list)
        {
            // The data source gets the user's primary book name. The fallback name is used when
            // any link in the preference chain is null.
            var datasource = new SAOParlayPicksTableDataSource(DataManager.Manager?.userPreferenceData?.primaryBook?.name ?? "fanduel");
            if (list != null)
            {
                if (premiumPicks != null)
                {
                    
                    // Matching runs against the result of DeepClonePremium, and that result is
                    // also what the data source receives as its picks.
                    var picks = DeepClonePremium(premiumPicks);
                    var reduced = list.Where(arg1 => picks.Any(arg2 => arg1.odds.id.Equals(arg2.market.id) && arg1.side.Equals(arg2.side))).ToList();
                    reduced = reduced.Where(arg => DataManager.Manager.getEVFloat(PIQManager.getOdds(arg), arg.percent) > 0).ToList();
                    
                    // Fallback when no matching entry has positive expected value: the matches are
                    // ranked by expected value regardless of sign and cut to ten. For example, 14
                    // matches that all have expected value at or below zero become the top 10 of
                    // those. The table is empty only when nothing matched at all.
                    if (reduced.Count == 0)
                    {
                        reduced = list.Where(arg1 => picks.Any(arg2 => arg1.odds.id.Equals(arg2.market.id) && arg1.side.Equals(arg2.side))).ToList();
                        reduced = reduced.OrderByDescending(arg => DataManager.Manager.getEVFloat(PIQManager.getOdds(arg), arg.percent)).ToList();
                        if (reduced.Count > 10)
                        {
                            reduced = reduced.GetRange(0, 10);
                        }

                    }
                    datasource.picks = picks;
                        // The final order is by percent. The expected-value ordering above only
                        // decided which ten entries survived.
                        datasource.propsList = reduced.OrderByDescending(arg => arg.percent).ToList();
                        datasource.thisView = this;
                        allPicksTable.Source = datasource;
                        allPicksTable.ReloadData();
                }
            }
        }
        /// <summary>
        /// Copies the list by a JSON round trip, so the result holds new objects that carry only
        /// the members Newtonsoft serializes. A null input deserializes to null, and AddRange(null)
        /// then throws ArgumentNullException.
        /// </summary>
        public List<SAOParlayMarket> DeepClone(List<SAOParlayMarket> a)
        {
            var res = JsonConvert.DeserializeObject<List<SAOParlayMarket>>(JsonConvert.SerializeObject(a));
            List<SAOParlayMarket> clones = new List<SAOParlayMarket>();
            clones.AddRange(res);
            return clones;

        }

        /// <summary>
        /// Rebuilds the suggestions table inside singleGameInsetView from root's markets for game,
        /// then sorts the rows and reloads the table.
        /// </summary>
        void setupSuggestions(UIView singleGameInsetView, SAOZenteTecRoot root, SAOGame game)
        {
            // The preferred book is lowercased here. When no preference exists, the fixed default
            // is used.
            string mybook = "betmgm";
            if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
            {
                mybook = DataManager.Manager.userPreferenceData.primaryBook.name.ToLower();
            }
            // The inset view is emptied first so that repeated calls do not stack tables, and
            // suggestionsTable is then placed 5 points below its top.
            foreach (UIView view in singleGameInsetView.Subviews)
            {
                view.RemoveFromSuperview();
            }
            suggestionsTable.BackgroundColor = UIColor.White;
            suggestionsTable.Frame = new CGRect(0, 5, singleGameInsetView.Frame.Size.Width, singleGameInsetView.Frame.Size.Height - 5);
            singleGameInsetView.AddSubview(suggestionsTable);


            // The data source is created once and reused, so sortedByPercent and firstList persist
            // across refreshes.
            if (singleGameDatasource == null)
            {
                singleGameDatasource = new SAOParlaySuggestionsTableDataSource(betslipView);
                singleGameDatasource.isZenteTecSingleGame = true;
                singleGameDatasource.singleParlayView = this;
            }

            List<SAOParlayMarket> propsList = new List<SAOParlayMarket>();
            if (root?.markets?.current != null && root?.markets?.current.Count > 0)
            {
                // A "total" line yields an over row and an under row, a "spread" or "moneyline"
                // line yields a home row and an away row, and any other stat adds nothing. Percent
                // is the parity fraction times 100, truncated to an integer: for example 0.537
                // becomes 53. A null parity makes the nullable result null, and the explicit cast
                // to long throws InvalidOperationException.
                foreach (var lines in root?.markets?.current)
                {
                    if(lines.stat.Equals("total")){
                        var over = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                        var under = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                        over.book = mybook;
                        over.odds = lines;
                        over.type = "game_line";
                        over.side = "over";
                        over.percent = (long)(lines?.parity?.over * 100);
                        over.game = game;
                        propsList.Add(over);

                        under.book = mybook;
                        under.odds = lines;
                        under.type = "game_line";
                        under.side = "under";
                        under.percent = (long)(lines?.parity?.under * 100);
                        under.game = game;
                        propsList.Add(under);
                    }else if (lines.stat.Equals("spread")){
                        var home = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                        var away = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                        home.book = mybook;
                        home.odds = lines;
                        home.type = "game_line";
                        home.side = "home";
                        home.percent = (long)(lines?.parity?.home * 100);
                        home.game = game;
                        propsList.Add(home);

                        away.book = mybook;
                        away.odds = lines;
                        away.type = "game_line";
                        away.side = "away";
                        away.percent = (long)(lines?.parity?.away * 100);
                        away.game = game;
                        propsList.Add(away);
                    }else if (lines.stat.Equals("moneyline")){
                        var home = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                        var away = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                        home.book = mybook;
                        home.odds = lines;
                        home.type = "game_line";
                        home.side = "home";
                        home.percent = (long)(lines?.parity?.home * 100);
                        home.game = game;
                        propsList.Add(home);

                        away.book = mybook;
                        away.odds = lines;
                        away.type = "game_line";
                        away.side = "away";
                        away.percent = (long)(lines?.parity?.away * 100);
                        away.game = game;
                        propsList.Add(away);
                    }
                    
                }
            }
            // Each team prop always yields an over row. The under row is added only when
            // lines.under is non-null.
            if (root?.markets?.teamProps != null && root?.markets?.teamProps.Count > 0)
            {
                foreach (var lines in root?.markets?.teamProps)
                {
                    var over = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                    var under = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                    over.book = mybook;
                    over.odds = lines;
                    over.type = "team_prop";
                    over.side = "over";
                    over.percent = (long)(lines?.parity?.over * 100);
                    over.game = game;
                    propsList.Add(over);

                    if (lines.under != null)
                    {
                        under.book = mybook;
                        under.odds = lines;
                        under.type = "team_prop";
                        under.side = "under";
                        under.percent = (long)(lines?.parity?.under * 100);
                        under.game = game;
                        propsList.Add(under);
                    }
                }
            }
            // Player props follow the same rule as team props: an over row always, and an under
            // row only when lines.under exists.
            if (root?.markets?.playerProps != null && root?.markets?.playerProps.Count > 0)
            {
                foreach (var lines in root?.markets?.playerProps)
                {
                    var over = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                    var under = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                    over.book = mybook;
                    over.odds = lines;
                    over.type = "player_prop";
                    over.side = "over";
                    over.percent = (long)(lines?.parity?.over * 100);
                    over.game = game;
                    propsList.Add(over);
                    if (lines.under != null)
                    {
                        under.book = mybook;
                        under.odds = lines;
                        under.type = "player_prop";
                        under.side = "under";
                        under.percent = (long)(lines?.parity?.under * 100);
                        under.game = game;
                        propsList.Add(under);
                    }
                }
            }
            // When this root is the game's first root, a copy of the unfiltered list becomes the
            // baseline for percent-change ranking. The copy holds the same market objects. It is
            // taken before the 100-percent filter, so the baseline keeps those rows.
            if (thisGameFirstRoot == root)
            {
                thisGameFirstList = propsList.ToList();
                singleGameDatasource.firstList = thisGameFirstList;
            }
            // Drops rows at exactly 100 percent unless PIQManager.Manager.CheckBet returns true
            // for them.
            propsList.RemoveAll(arg => arg.percent == 100 && !PIQManager.Manager.CheckBet(arg));
            // Sort priority: by percent if the user chose it. Otherwise by change against the
            // baseline when a baseline exists and at least one bet is on the slip. Otherwise by
            // expected value from the row's odds and percent.
            if (singleGameDatasource.sortedByPercent)
            {
                propsList = propsList.OrderByDescending(arg => arg.percent).ToList();
            }
            else if (singleGameDatasource.firstList != null && singleGameDatasource.firstList.Count > 0 && PIQManager.Manager.currentBets.Count > 0)
            {
                propsList = propsList.OrderByDescending(arg => PIQManager.getPercentChange(singleGameDatasource.firstList, arg)).ToList();
            }
            else
            {
                propsList = propsList.OrderByDescending(arg => DataManager.Manager.getEVFloat(PIQManager.getOdds(arg), arg.percent)).ToList();
            }

            singleGameDatasource.propsList = propsList;
            suggestionsTable.Source = singleGameDatasource;
            suggestionsTable.ReloadData();
        }

        /// <summary>
        /// Finds the first baseline row with the same odds id and side, and returns the current
        /// percent minus the baseline percent: 62 now against 55 at first gives 7. If no baseline
        /// row matches, it returns -1.
        /// </summary>
        public long getPercentChange(SAOParlayMarket prop)
        {
            var markets = singleGameDatasource.firstList.Where(arg => arg.odds.id == prop.odds.id && arg.side.Equals(prop.side)).ToList();
            if (markets != null && markets.Count > 0)
            {
                return prop.percent - markets[0].percent;
            }
            return -1;
        }

        /// <summary>
        /// Returns the HUD so the caller can keep it and dismiss it later.
        /// </summary>
        static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            MTMBProgressHUD hud = MTMBProgressHUD.ShowHUD(view, true);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            return hud;
        }

        /// <summary>
        /// Sends the event with its properties to App Center Analytics. Firebase receives only the
        /// event name, because a null parameter dictionary is passed.
        /// </summary>
        public virtual void logEvent(string this_event, Dictionary<string, string> keyValues = null)
        {
            Analytics.TrackEvent(this_event, keyValues);
            Firebase.Analytics.Analytics.LogEvent(this_event, (NSDictionary<NSString, NSObject>)null);
        }
        /// <summary>
        /// Records a screen view as an App Center "ScreenView" event carrying the screen name, then
        /// passes both the name and the class to AppHelper.LogEvent.
        /// </summary>
        public virtual void setScreen(string screen_name, string screen_class)
        {
            Analytics.TrackEvent("ScreenView", new Dictionary<string, string> { { "Name", screen_name } });
            AppHelper.LogEvent(screen_name, screen_class);
        }

        /// <summary>
        /// Refreshes the bet count label and attaches a new betslip data source that holds the
        /// shared currentBets list itself. When allView is hidden, a loading HUD is shown and
        /// getData runs on a background task for the game at currentSelectedGame. Otherwise every
        /// table is reloaded on the main thread.
        /// </summary>
        public void updateBetslip()
        {
            betslip_numbets.Text = PIQManager.Manager.currentBets.Count + "";
            var datasource = new SAOParlaySuggestionsTableDataSource(betslipView);
            datasource.propsList = PIQManager.Manager.currentBets;
            datasource.isBetslip = true;
            betslipTable.Source = datasource;
            betslipTable.ReloadData();
            if (allView.Hidden)
            {
                // The HUD is created on the main thread because UIKit views may only be changed
                // there. The data request is queued separately and does not wait for the HUD.
                this.BeginInvokeOnMainThread(delegate
                {
                    hud = ShowHUD(this.View, "Please Wait", "Loading");

                });
                Task.Run(() =>
                {
                    getData(myData.data[currentSelectedGame]);
                });
            }
            else
            {
                this.BeginInvokeOnMainThread(delegate
                {
                    setupBetslip(null);
                    betslipTable.ReloadData();
                    allSuggestionsTable.ReloadData();
                    allGameLinesTable.ReloadData();
                    allPicksTable.ReloadData();
                });
            }
        }
        /// <summary>
        /// Captures the whole main screen, not only this controller's view.
        /// </summary>
        UIImage takeScreenshot()
        {
            var resultView = UIScreen.MainScreen;

            return resultView.Capture();
        }

        /// <summary>
        /// Does nothing when the slip is empty, because getFanduelMarkets returns null in that
        /// case. Otherwise it logs the click, appends the market query and a fixed share parameter
        /// to the link, and offers the text and a screenshot in the system share sheet.
        /// </summary>
        void shareBetslip()
        {
            string shareWebsite = "https://www.parlaysite.example/nfl/parlay?quickslip=true&";
            var markets = getFanduelMarkets();

            if (markets != null)
            {
                var attributess = new Dictionary<string, string>
                {
                    {"Sport", DataManager.Manager.PreferredSport.Hashtag }
                };
                logEvent("ShareBetClick/" + DataManager.Manager.PreferredSport.Hashtag, attributess);
                string share_str = "shareBetId=10019_-443033149";
                shareWebsite += markets;
                shareWebsite += share_str;
                var screenshot = takeScreenshot();
                var text = new NSString($"I built this parlay with #ZenteTec and bet it on #FanDuel. Check it out! " + shareWebsite);

                UIActivityViewController activityViewController = new UIActivityViewController(new NSObject[] { text, screenshot }, null);

                // A popover controller exists only where the share sheet is shown as a popover.
                // There it is anchored to the share button with a downward arrow.
                var pController = activityViewController.PopoverPresentationController;
                if (pController != null)
                {
                    pController.SourceView = betslip_share;
                    pController.PermittedArrowDirections = UIPopoverArrowDirection.Down;
                }
                PresentViewController(activityViewController, true, null);
            }
        }

        /// <summary>
        /// Builds one market/selection query pair per bet, indexed by the bet's position. Two bets
        /// give "marketId[0]=…&amp;selectionId[0]=…&amp;marketId[1]=…&amp;selectionId[1]=…&amp;".
        /// The trailing "&amp;" lets a caller append further parameters directly.
        /// </summary>
        string getFanduelMarkets()
        {
            string markets = null;
            if (PIQManager.Manager.currentBets != null && PIQManager.Manager.currentBets.Count > 0)
            {
                for (int i = 0; i < PIQManager.Manager.currentBets.Count; i++)
                {
                    var myBet = PIQManager.Manager.currentBets[i];
                    string odds_id = "";
                    // The selection id is taken from the meta field that matches the side. A side
                    // other than over, under, away or home leaves it empty.
                    if (myBet.side.Equals("over"))
                    {
                        odds_id = myBet.odds.meta.over;
                    }
                    else if (myBet.side.Equals("under"))
                    {
                        odds_id = myBet.odds.meta.under;
                    }
                    else if (myBet.side.Equals("away"))
                    {
                        odds_id = myBet.odds.meta.away;
                    }
                    else if (myBet.side.Equals("home"))
                    {
                        odds_id = myBet.odds.meta.home;
                    }
                    // markets starts as null, but string concatenation treats null as empty, so
                    // the first pair still begins the string cleanly.
                    markets += "marketId[" + i + "]=42." + myBet.odds.meta.xid + "&selectionId[" + i + "]=" + odds_id + "&";
                }

                return markets;
            }
            return null;
        }

        /// <summary>
        /// Appends the slip's market query and the shareBet value to the sportsbook link and logs
        /// the click. It also sends a purchase-style attribution event, then opens the link outside
        /// the app. It does nothing when the slip is empty.
        /// </summary>
        void exportBetslip()
        {

            string shareWebsite = "https://account.sportsbook.fanduel.com/sportsbook/addToBetslip?";
            var markets = getFanduelMarkets();

            if (markets != null)
            {

                var attributess = new Dictionary<string, string>
                {
                    {"Sport", DataManager.Manager.PreferredSport.Hashtag }
                };
                logEvent("ExportClicked", attributess);


                shareWebsite += markets;
                shareWebsite += shareBet;
                var attributes = new NSDictionary(
                            "af_content_id", "id2",
                            "af_content_type", "betslipclick",
                            "af_currency", "USD",
                            "af_projected_revenue", "0.03",
                            "af_description", "BetSlip Clicked"
                        );
                AppsFlyerXamarinBinding.AppsFlyerLib.Shared.LogEvent("af_purchase", attributes);

                UIApplication.SharedApplication.OpenUrl(NSUrl.FromString(shareWebsite));

            }
        }

        /// <summary>
        /// Shows a dimmed full-screen overlay that holds an expert-picks table for the premium
        /// picks whose market id matches pick's odds id. All view work runs on the main thread.
        /// </summary>
        public void showPremiumPick(SAOParlayMarket pick)
        {
            this.BeginInvokeOnMainThread(delegate
            {
                var bg_view = new UIButton();
                bg_view.Frame = this.View.Frame;

                // The alpha value 120 out of 255 gives a semi-transparent dark backdrop.
                bg_view.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 120);
                // Tapping the backdrop only hides it, and the overlay stays in the view hierarchy.
                bg_view.TouchUpInside += (sender, e) =>
                {
                    bg_view.Hidden = true;
                };

                // When there are no premium picks or none match, the overlay is never added, so
                // nothing appears.
                if (premiumPicks != null)
                {
                    var picks = DeepClonePremium(premiumPicks);
                    picks = picks.Where(arg => pick.odds.id.Equals(arg.market.id)).ToList();
                    if (picks != null && picks.Count > 0)
                    {
                        var expertPicksTable = new UITableView();
                        var games = new List<SAOGame>();
                        games.Add(pick.game);
                        var dataSource = new PIQExpertPicksTableDataSource(picks, games, false);
                        dataSource.parentView = this;
                        expertPicksTable.Source = dataSource;
                        expertPicksTable.ReloadData();
                        bg_view.AddSubview(expertPicksTable);
                        View.AddSubview(bg_view);
                        expertPicksTable.Frame = new CGRect(10, 100, View.Frame.Size.Width - 20, View.Frame.Size.Height - 200);
                        expertPicksTable.Layer.CornerRadius = 5;
                        expertPicksTable.Layer.MasksToBounds = true;


                        // Calls GetCell on every row before the second reload and the height
                        // measurement. This lets whatever the data source records while it builds
                        // cells, such as the rowHeights checked below, exist before the size is
                        // read.
                        for (int i = 0; i < picks.Count; i++)
                        {
                            dataSource.GetCell(expertPicksTable, NSIndexPath.FromRowSection(i, 0));
                        }

                        expertPicksTable.ReloadData();
                        // Height starts at 300. If row heights were recorded, it becomes the
                        // content height minus 10. Below 100 it is set to 250. If it exceeds the
                        // screen height minus 300, the table is pinned at y 150 with that maximum
                        // height. Otherwise it is centered vertically. On an 800-point screen, 410
                        // of content gives height 400 at y 200, while 610 gives a 500-point table
                        // at y 150.
                        var height = 300f;
                        if (dataSource.rowHeights != null && dataSource.rowHeights.Count > 0)
                        {
                            height = (float)expertPicksTable.ContentSize.Height - 10f;
                        }
                        if (height < 100)
                        {
                            height = 250;
                        }
                        if (height > View.Frame.Size.Height - 300)
                        {
                            expertPicksTable.Frame = new CGRect(10, 150, View.Frame.Size.Width - 20, View.Frame.Size.Height - 300);
                            
                            return;
                        }
                        expertPicksTable.Frame = new CGRect(10, View.Frame.Size.Height / 2 - height / 2f, View.Frame.Size.Width - 20, height);
                    }
                }
            });
        }

    }
}
