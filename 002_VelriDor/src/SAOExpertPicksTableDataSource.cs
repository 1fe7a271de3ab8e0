/*
 * Supplies the rows of a single-section UIKit table of expert picks: one row per pick, plus a
 * trailing row when the user lacks premium access. RowsInSection grows three parallel lists
 * (rowHeights, cellList and cellLoaded) to the row count. GetCell builds each row's cell once and
 * caches it, so later calls return the same instance. Each pick is matched to its game by event id
 * and to a parlay market by game and odds id before its cell is filled. Tapping a pick row opens
 * its odds, tapping the trailing row opens a purchase screen, and row heights are read from
 * rowHeights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{

    public class SAOExpertPicksTableDataSource : UITableViewSource
    {
        /// <summary>
        /// Shared across GetCell calls and overwritten on each build, so it holds the game of the
        /// most recently built pick cell.
        /// </summary>
        SAOGame thisGame;
        List<SAOGame> theseGames;
        bool isAllGames;
        public SAOPremiumView myView;
        public UIViewController parentView;
        public List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
        /// <summary>
        /// Indexed by row and read by both height methods; new entries start at 50.
        /// </summary>
        public List<float> rowHeights = new List<float>();
        public Dictionary<string, SAOBookObject> books = new Dictionary<string, SAOBookObject>();
        List<SAOParlayMarket> parlayMarketsForPicks = new List<SAOParlayMarket>();
        public bool hasPremium;
        public bool hasTrial;
        public List<SAOExpertPickTableCell> cellList = new List<SAOExpertPickTableCell>();
        /// <summary>
        /// Once cellLoaded[i] is true, GetCell returns cellList[i] instead of building a new cell.
        /// </summary>
        public List<bool> cellLoaded = new List<bool>();
        /// <summary>
        /// Passed unchanged into every cell's UpdateCell; it stays null unless assigned from
        /// outside.
        /// </summary>
        public Dictionary<string, SAOGibObject> oddsCompareGib = null;

        public SAOExpertPicksTableDataSource(List<SAOPremiumPick> picks, List<SAOGame> games, bool isAllGames = false, List<SAOParlayMarket> parlayMarketsForPicks = null, string access_id = null)
        {
            var iap = (UIApplication.SharedApplication?.Delegate as AppDelegate).iapManager;
            // Computed once here; it decides whether RowsInSection adds the trailing row.
            hasPremium = DataManager.Manager.hasProductWithId(1000, access_id);
            theseGames = games;
            premiumPicks = picks;
            this.isAllGames = isAllGames;
            this.parlayMarketsForPicks = parlayMarketsForPicks;
            // If the app delegate's purchase manager or its one-month product is missing, the
            // null-conditional chain yields null and hasTrial is false.
            if (iap?.sao_core_1month?.IntroductoryPrice != null)
            {
                hasTrial = true;
            }
            else
            {
                hasTrial = false;
            }
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            if (hasPremium)
            {
                // The lists only grow. Example: with 3 picks and empty lists, diff is 3 and each
                // list gains 3 entries; if the picks later shrink, the extra entries stay.
                if (rowHeights.Count < premiumPicks.Count)
                {
                    int diff = premiumPicks.Count - rowHeights.Count;
                    rowHeights.AddRange(Enumerable.Repeat(50f, diff).ToList());
                    cellList.AddRange(Enumerable.Repeat(new SAOExpertPickTableCell((NSString)"SAOExpertPickTableCell"), premiumPicks.Count - cellList.Count).ToList());
                    cellLoaded.AddRange(Enumerable.Repeat(false, premiumPicks.Count - cellLoaded.Count).ToList());
                }
                return premiumPicks.Count;
            }
            else
            {
                // Without premium, one extra row follows the picks. Example: 3 picks give 4
                // entries, and row index 3 is the extra row.
                if (rowHeights.Count < premiumPicks.Count + 1)
                {
                    int diff = premiumPicks.Count + 1 - rowHeights.Count;
                    rowHeights.AddRange(Enumerable.Repeat(50f, diff).ToList());
                    cellList.AddRange(Enumerable.Repeat(new SAOExpertPickTableCell((NSString)"SAOExpertPickTableCell"), premiumPicks.Count + 1 - cellList.Count).ToList());
                    cellLoaded.AddRange(Enumerable.Repeat(false, premiumPicks.Count + 1 - cellLoaded.Count).ToList());
                }
                return premiumPicks.Count + 1;
            }
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return 1;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            // Indexes cellLoaded directly, so it depends on RowsInSection having already sized the
            // lists to the current row count.
            if (cellLoaded[indexPath.Row] == false)
            {
                NSString cellIdentifier = new NSString("SAOExpertPickTableCell");
                var newCell = new SAOExpertPickTableCell(cellIdentifier);
                newCell.dataSource = this;

                tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
                if (indexPath.Row < premiumPicks.Count)
                {
                    List<SAOGame> thisGames = new List<SAOGame>();
                    if (theseGames != null)
                    {
                        // Takes the first game whose id equals the pick's market event_id; if
                        // there is none, or theseGames is null, thisGame becomes null.
                        thisGames = theseGames.Where(arg => arg.id == premiumPicks[indexPath.Row].market.event_id).ToList();
                    }
                    if (thisGames.Count > 0)
                        thisGame = thisGames[0];
                    else
                        thisGame = null;

                    SAOParlayMarket thisParlayMarket = null;
                    var thisPick = premiumPicks[indexPath.Row];

                    // The length check only gates the lookup; the match itself is not by position
                    // but by game id equal to thisGame's id and odds id equal to the pick's market
                    // id, taking the first hit. A null thisGame means no match.
                    if (parlayMarketsForPicks != null && parlayMarketsForPicks.Count > indexPath.Row)
                    {
                        var filtered = parlayMarketsForPicks.Where(arg => arg != null).ToList().Where(arg => arg.game != null && thisGame != null && arg.game.id.Equals(thisGame.id)).ToList().Where(arg => arg.odds?.id != null && arg.odds.id.Equals(thisPick?.market?.id)).ToList();
                        if (filtered.Count > 0)
                        {
                            thisParlayMarket = filtered[0];
                        }
                    }

                    newCell.UpdateCell(oddsCompareGib, books, thisGame, thisPick, thisParlayMarket, indexPath, tableView, isAllGames);
                }
                else
                {
                    // The trailing non-premium row gets no game, pick or parlay market.
                    newCell.UpdateCell(oddsCompareGib, books, null, null, null, indexPath, tableView, isAllGames);
                }

                // Handlers are attached only when a cell is first built, so cached cells do not
                // gain duplicate handlers. The matchup view opens only when the cell has a game
                // and myView is set, and PreferredSport is updated before it is presented.
                newCell.showMatchupButton.TouchUpInside += (sender, e) =>
                {
                    if (newCell.thisGame != null && myView != null)
                    {
                        DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(myView.current_sport);
                        SAOMatchupsView bc = new SAOMatchupsView(newCell.thisGame, false, premiumPicks, false);
                        bc.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                        myView.PresentViewController(bc, true, null);
                    }
                };

                newCell.showOddsButton.TouchUpInside += (sender, e) =>
                {
                    // Uses the row index captured when this cell was built to pick the pick.
                    myView.showOdds(premiumPicks[indexPath.Row], newCell.thisGame);
                };
                cellList[indexPath.Row] = newCell;
                cellLoaded[indexPath.Row] = true;
                return newCell;
            }
            else
            {
                return cellList[indexPath.Row];
            }
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            // Repeats GetCell's game lookup by event id, but into a local rather than the shared
            // field.
            if (indexPath.Row < premiumPicks.Count)
            {
                SAOGame thisGame = null;
                List<SAOGame> thisGames = new List<SAOGame>();
                if (theseGames != null)
                {
                    thisGames = theseGames.Where(arg => arg.id == premiumPicks[indexPath.Row].market.event_id).ToList();
                }
                if (thisGames.Count > 0)
                    thisGame = thisGames[0];

                SAOExpertPickTableCell newCell = (SAOExpertPickTableCell)tableView.CellAt(indexPath);
                // Odds open only when a game was found, myView is set and the visible cell's odds
                // button is shown.
                if (thisGame != null && myView != null && !newCell.showOddsButton.Hidden)
                {
                    myView.showOdds(premiumPicks[indexPath.Row], thisGame);
                }
            }
            else
            {
                // The trailing row presents the purchase screen from parentView when it is set.
                if (parentView != null)
                {
                    SAOPremiumCore iapview = new SAOPremiumCore();
                    parentView.PresentModalViewController(iapview, true);
                }
            }

            tableView.DeselectRow(indexPath, false);

            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            // An empty update block makes the table re-query row heights, so new values in
            // rowHeights take effect with animation.
            tableView.BeginUpdates();
            tableView.EndUpdates();
        }

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            // Rows beyond the rowHeights list fall back to a height of 100.
            if (rowHeights != null && rowHeights.Count > indexPath.Row)
            {
                return rowHeights[indexPath.Row];
            }
            else
            {
                return 100;
            }
        }

        public override nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath)
        {
            // Uses the same lookup as GetHeightForRow, so the estimate equals the final height.
            if (rowHeights != null && rowHeights.Count > indexPath.Row)
            {
                return rowHeights[indexPath.Row];
            }
            else
            {
                return 100;
            }
        }
    }
}
