/*
 * Backs a single-section UIKit table for editing a parlay, with one row per pick in premiumPicks,
 * drawn by SAOParlayEditPickTableCell. Lock, unlock, replace-one, replace-all, add, remove and
 * undo all work on currentEditPicks. Every one of them except unlockPick first checks product 1000
 * through DataManager and otherwise shows myView.showNotPremium. After a change, premiumPicks is
 * rebuilt as a copy of currentEditPicks and an inverse closure is pushed on undoStack. Then
 * myView.parlayEditTable is reloaded. Replacement picks come from allPicks, skipping picks already
 * in the edit, removed picks and picks on a market already in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    public class SAOParlayEditTableDataSource: UITableViewSource 
    {
        /// <summary>
        /// Pool of candidate picks that addPick, shufflePick and shuffleAllPicks draw from.
        /// </summary>
        public List<SAOPremiumPick> allPicks = new List<SAOPremiumPick>();
        /// <summary>
        /// The rows the table shows; after each edit this is replaced by a new list copied from
        /// currentEditPicks, so it is never the same list object as the edit list.
        /// </summary>
        public List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
        public SAOParlayBuilder myView;
        public UIViewController parentView;
        public SAOGame thisGame;
        public List<SAOGame> theseGames;
        /// <summary>
        /// Per-row heights read by GetHeightForRow; RowsInSection pads it with 50 so every row has
        /// an entry.
        /// </summary>
        public List<float> rowHeights = new List<float>();
        public SAOBookObject currentBook = new SAOBookObject();
        /// <summary>
        /// Working list that all edits change; lock, unlock, shuffle and remove ignore a pick that
        /// is not in it.
        /// </summary>
        public List<SAOPremiumPick> currentEditPicks = new List<SAOPremiumPick>();
        public int currentEditStartingNumPicks = 0;
        public Sport thisSport;
        /// <summary>
        /// Last-in-first-out record of edits; each closure restores the state before one edit and
        /// reloads the table itself.
        /// </summary>
        private Stack<Action> undoStack = new Stack<Action>();
        /// <summary>
        /// Picks taken out by removePick, kept so that add and shuffle cannot bring them back;
        /// undoing the remove takes the pick out of this list again.
        /// </summary>
        private List<SAOPremiumPick> removedPicks = new List<SAOPremiumPick>();

        /// <summary>
        /// Normalizes each incoming pick in place: sets bettype from its market stat and fills an
        /// empty title.
        /// </summary>
        public SAOParlayEditTableDataSource(List<SAOPremiumPick> picks, Sport sport)
        {
            var approved = (UIApplication.SharedApplication.Delegate as AppDelegate).iapManager;
            thisSport = sport;
            this.premiumPicks = picks;
            foreach (SAOPremiumPick thisPick in this.premiumPicks)
            {
                // Contains is case-sensitive, so only lowercase "spread", "total" or "moneyline"
                // in the stat gives a title-cased bet type; any other stat, or a missing market or
                // stat, becomes "Player Prop".
                if (thisPick != null && thisPick.market?.stat != null && (thisPick.market.stat.Contains("spread") || thisPick.market.stat.Contains("total") || thisPick.market.stat.Contains("moneyline")))
                {
                    thisPick.bettype = thisPick.market.stat.ToTitleCase();
                }
                else
                {
                    thisPick.bettype = "Player Prop";
                }
        
                // For an untitled pick, the value is round-tripped through decimal with "G29",
                // which drops trailing zeros (for example "1.500" becomes "1.5"). The title is
                // then taken from @default.
                if (thisPick.title == null || thisPick.title.Equals(""))
                {
                    try
                    {
                        // If the value is null or not numeric, Parse throws before the title is
                        // set, and the empty catch leaves both fields unchanged.
                        thisPick.value = decimal.Parse(thisPick.value).ToString("G29");
                        thisPick.title = thisPick.@default;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        // Return the number of rows
        public override nint RowsInSection(UITableView tableview, nint section)
        {
            // Pads missing heights with 50 so every row index has an entry; for example, 3 stored
            // heights and 5 picks adds two 50s. Extra heights are never trimmed.
            if (rowHeights != null && rowHeights.Count < premiumPicks.Count) 
            {
                int missingCount = premiumPicks.Count - rowHeights.Count;
                rowHeights.AddRange(Enumerable.Repeat(50f, missingCount).ToList());
            }
            return premiumPicks.Count;

        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return 1;
        }

        // Link to the custom cell SAOParlayEditPickTableCell, then update cells properties
        public override UITableViewCell GetCell(UITableView tableView, Foundation.NSIndexPath indexPath)
        {

            // Set up the cell and pass it this data source
            var itemCell = new SAOParlayEditPickTableCell((Foundation.NSString)"SAOParlayPickTableCell")
            {
                dataSource = this
            };
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;

            // This local list hides the field of the same name; the field is only read, on the
            // next line.
            List<SAOGame> theseGames = new List<SAOGame>();
            if (this.theseGames != null)
            {
                // Matches the row's pick to a game by event_id; the first match is used, and a
                // missing match or a null game list gives a null game.
                theseGames = this.theseGames.Where(arg => arg.id == this.premiumPicks[indexPath.Row].market.event_id).ToList();
            }
            if (theseGames.Count > 0)
            {
                // thisGame is overwritten on each GetCell call, so between calls it holds the game
                // of the most recently built row.
                thisGame = theseGames[0];

            }
            else
            {
                thisGame = null;
            }

            // Update the rows
            itemCell.UpdateCell(this.premiumPicks[indexPath.Row], thisGame, indexPath, tableView);
            return itemCell;
        }

        public override void RowSelected(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            tableView.DeselectRow(indexPath, false);
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            // An empty BeginUpdates/EndUpdates pair makes the table recompute row heights without
            // reloading cells.
            tableView.BeginUpdates();
            tableView.EndUpdates();

            // A user without product 1000 is told locking is premium; for other users selecting a
            // row does nothing more.
            if (!DataManager.Manager.hasProductWithId(1000, null)) 
            {
                myView.showNotPremium("Locking a pick is a premium feature.");
                return;

            }

        }

        public override nfloat GetHeightForRow(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            // Uses the stored height when the row has one, otherwise the same 50 default used for
            // padding.
            if(rowHeights != null && rowHeights.Count > indexPath.Row)
            {
                return rowHeights[(int)indexPath.Row];
            }
            return 50;
        }

        public override nfloat EstimatedHeight(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            return 50;
        }
        public override UIView GetViewForFooter(UITableView tableView, nint section)
        {
            UIView view = new UIView(new CoreGraphics.CGRect(0, 0, tableView.Frame.Width, 60))
            {
                BackgroundColor = UIColor.White
            };
            UIButton button = new UIButton(UIButtonType.System);
            button.Frame = new CoreGraphics.CGRect(12, 5, (tableView.Frame.Width) - 24, 40);
            button.SetTitle("Add Another Expert Pick", UIControlState.Normal);
            button.BackgroundColor = UIColor.White;
            button.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            button.Layer.CornerRadius = 5;
            button.Layer.BorderColor = Constants.Color.SAOLightAccent.CGColor;
            button.Layer.BorderWidth = 1;
            // Tapping the footer button goes through addPick, so the premium check and the
            // no-candidate alert apply here too.
            button.TouchUpInside += (sender, e) =>  
            {
                 addPick();
            };
            view.AddSubview(button);
            return view;
        }
        public override nfloat GetHeightForFooter(UITableView tableView, nint section)
        {
            return 50;
        }

        public void lockPick(SAOPremiumPick thisPick)
        {
            if (!DataManager.Manager.hasProductWithId(1000, null))
            {
                myView.showNotPremium("Locking a pick is a premium feature.");
                return;
            }

            // The pick must be in the edit list and not already locked, so a repeated lock pushes
            // no extra undo entry. shuffleAllPicks skips locked picks.
            if (currentEditPicks.Contains(thisPick) && !thisPick.IsLocked)
            {
                thisPick.IsLocked = true;
                undoStack.Push(() => {
                    thisPick.IsLocked = false;
                    myView.parlayEditTable.ReloadData();
                });

                myView.parlayEditTable.ReloadData();
            } 
        }
        /// <summary>
        /// Mirrors lockPick but has no premium check, and it only acts on a pick that is currently
        /// locked.
        /// </summary>
        public void unlockPick(SAOPremiumPick thisPick)
        {
            if (currentEditPicks.Contains(thisPick) && thisPick.IsLocked)
            {
                thisPick.IsLocked = false;
                undoStack.Push(() => {
                    thisPick.IsLocked = true;
                    myView.parlayEditTable.ReloadData();
                });

                myView.parlayEditTable.ReloadData();
            } 
        }

        public void shufflePick(SAOPremiumPick thisPick)
        {
            if (!DataManager.Manager.hasProductWithId(1000, null))
            {
                myView.showNotPremium("Replacing a pick with a new pick is a premium feature.");
                return;
            }

            if (!currentEditPicks.Contains(thisPick))
            {
                return; // If the pick isn't in the picks, no need to shuffle
            }

            // This set includes the market of the pick being replaced, so the replacement is
            // always on a different market. Null ids are dropped, so candidates with no market id
            // pass the market test.
            var currentMarketIds = currentEditPicks
                .Select(p => p.market?.id)
                .Where(id => id != null)
                .ToHashSet();

            // Filter out picks already used, removed, or on a market already in use
            var availablePicks = allPicks
                .Where(pick => !currentEditPicks.Contains(pick) && !removedPicks.Contains(pick) && !currentMarketIds.Contains(pick.market?.id))
                .ToList();

            if (availablePicks.Count == 0)
            {
                var alert = UIAlertController.Create("No Available Picks", "There are no available picks to shuffle in. You can still remove this pick with X.", UIAlertControllerStyle.Alert);
                alert.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, null));
                myView.PresentViewController(alert, true, null);
                return;
            }

            // Picks one candidate uniformly at random with a new Random for each call.
            Random rand = new Random();
            SAOPremiumPick newPick = availablePicks[rand.Next(availablePicks.Count)];

            int index = currentEditPicks.IndexOf(thisPick);
            // The replaced pick is not added to removedPicks, so a later add or shuffle can pick
            // it again.
            currentEditPicks[index] = newPick; // Replace the pick at the found index
            premiumPicks = new List<SAOPremiumPick>(currentEditPicks);

            // Undo writes the old pick back at the saved index; because undo is last-in-first-out,
            // later edits that could move indexes are undone first.
            undoStack.Push(() => {
                currentEditPicks[index] = thisPick;
                premiumPicks = new List<SAOPremiumPick>(currentEditPicks);
                myView.parlayEditTable.ReloadData();
            });

            myView.parlayEditTable.ReloadData();
        }

        /// <summary>
        /// Replaces every unlocked pick at its own index with a random candidate, keeping any two
        /// picks off the same market, and records one undo entry for the whole batch.
        /// </summary>
        public void shuffleAllPicks()
        {
            if (!DataManager.Manager.hasProductWithId(1000, null))
            {
                myView.showNotPremium("Replacing all unlocked picks with new picks is a premium feature.");
                return;
            }

            var unlockedPicks = currentEditPicks.Where(pick => !pick.IsLocked).ToList();

            if (unlockedPicks.Count == 0)
            {
                var alert = UIAlertController.Create("No Unlocked Picks", "All picks are currently locked. Unlock some picks to shuffle.", UIAlertControllerStyle.Alert);
                alert.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, null));
                myView.PresentViewController(alert, true, null);
                return;
            }

            var currentMarketIds = currentEditPicks
                .Select(p => p.market?.id)
                .Where(id => id != null)
                .ToHashSet();

            // Filter out picks already used, removed, or on a market already in use
            var availablePicks = allPicks
                .Where(pick => !currentEditPicks.Contains(pick) && !removedPicks.Contains(pick) && !currentMarketIds.Contains(pick.market?.id))
                .ToList();

            // This count check runs before the market check below, so it can pass and still leave
            // some unlocked picks unreplaced.
            if (availablePicks.Count < unlockedPicks.Count)
            {
                var alert = UIAlertController.Create("Insufficient Picks", "There are not enough available picks to shuffle all unlocked picks.", UIAlertControllerStyle.Alert);
                alert.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, null));
                myView.PresentViewController(alert, true, null);
                return;
            }

            Random rand = new Random();
            Dictionary<int, SAOPremiumPick> oldPicks = new Dictionary<int, SAOPremiumPick>();

            // Track the market IDs of the current picks
            var shuffledMarketIds = new HashSet<string>(currentMarketIds);

            int iterations = 0; // Counter to prevent infinite loops
            // Each pass removes one candidate, so the loop also stops once the list is empty; the
            // limit of twice the candidate count is a second bound.
            int maxIterations = availablePicks.Count * 2; // Set a reasonable limit

            foreach (SAOPremiumPick pick in unlockedPicks)
            {
                int index = currentEditPicks.IndexOf(pick);
                // Every unlocked pick's index is saved, including picks that end up kept; undo
                // writes them all back.
                oldPicks[index] = pick;

                SAOPremiumPick newPick = null;
                iterations = 0;

                // Attempt to find a new pick with a different market ID
                while (newPick == null && iterations < maxIterations && availablePicks.Count > 0)
                {
                    int randomIndex = rand.Next(availablePicks.Count);
                    var candidatePick = availablePicks[randomIndex];

                    // A candidate with no market id, or whose market was already taken by an
                    // earlier replacement in this batch, is rejected. Accepted or rejected, it is
                    // then removed from the list. For example, with candidates A and B on market
                    // m1 and C on m2, once A is taken, drawing B discards it and C can still be
                    // chosen.
                    if (candidatePick.market?.id != null && !shuffledMarketIds.Contains(candidatePick.market.id))
                    {
                        newPick = candidatePick;
                        shuffledMarketIds.Add(newPick.market.id);
                        availablePicks.RemoveAt(randomIndex);
                    }
                    else
                    {
                        // Remove the pick from the available list to avoid reselecting it
                        availablePicks.RemoveAt(randomIndex);
                    }
                    iterations++;
                }

                // If no candidate was accepted, the old pick stays in place and its market is
                // recorded as used.
                if (newPick != null)
                {
                    currentEditPicks[index] = newPick; // Replace the pick at the found index
                }
                else
                {
                    // If no new pick is found, keep the old one
                    shuffledMarketIds.Add(pick.market?.id);
                }
            }

            // The rows are rebuilt once, after all replacements, and the whole batch shares one
            // undo entry.
            premiumPicks = new List<SAOPremiumPick>(currentEditPicks);

            undoStack.Push(() => {
                foreach (var entry in oldPicks)
                {
                    currentEditPicks[entry.Key] = entry.Value;
                }
                premiumPicks = new List<SAOPremiumPick>(currentEditPicks);
                myView.parlayEditTable.ReloadData();
            });

            myView.parlayEditTable.ReloadData();
        }
        /// <summary>
        /// Appends one random candidate to the end of the edit list; reached from the footer
        /// button.
        /// </summary>
        public void addPick()
        {
            if (!DataManager.Manager.hasProductWithId(1000, null))
            {
                myView.showNotPremium("Adding a pick is a premium feature.");
                return;
            }

            var currentMarketIds = currentEditPicks
                .Select(p => p.market?.id)
                .Where(id => id != null)
                .ToHashSet();

            // Filter out picks already used, removed, or on a market already in use
            var availablePicks = allPicks
                .Where(pick => !currentEditPicks.Contains(pick) && !removedPicks.Contains(pick) && !currentMarketIds.Contains(pick.market?.id))
                .ToList();

            if (availablePicks.Count == 0)
            {
                var alert = UIAlertController.Create("No Available Picks", "There are no available picks to add.", UIAlertControllerStyle.Alert);
                alert.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, null));
                myView.PresentViewController(alert, true, null);
                return;
            }

            Random rand = new Random();
            SAOPremiumPick newPick = availablePicks[rand.Next(availablePicks.Count)];

            currentEditPicks.Add(newPick);
            premiumPicks = new List<SAOPremiumPick>(currentEditPicks);

            undoStack.Push(() => {
                // Undo removes the added pick by reference, wherever it sits in the list at that
                // point.
                currentEditPicks.Remove(newPick);
                premiumPicks = new List<SAOPremiumPick>(currentEditPicks);
                myView.parlayEditTable.ReloadData();
            });

            myView.parlayEditTable.ReloadData();
        }
        public void removePick(SAOPremiumPick thisPick)
        {
            if (!DataManager.Manager.hasProductWithId(1000, null))
            {
                myView.showNotPremium("Removing a pick is a premium feature.");
                return;
            }

            // The position is saved before removing, so undo can reinsert the pick at the same
            // place.
            if (currentEditPicks.Contains(thisPick))
            {
                int index = currentEditPicks.IndexOf(thisPick);
                currentEditPicks.Remove(thisPick);
                removedPicks.Add(thisPick); // Track removed picks
                premiumPicks = new List<SAOPremiumPick>(currentEditPicks);

                undoStack.Push(() => {
                    currentEditPicks.Insert(index, thisPick);
                    removedPicks.Remove(thisPick); // Remove from removed picks list
                    premiumPicks = new List<SAOPremiumPick>(currentEditPicks);
                    myView.parlayEditTable.ReloadData();
                });

                myView.parlayEditTable.ReloadData();
            }
        }

        /// <summary>
        /// Reverts only the most recent edit and needs product 1000; with an empty stack it does
        /// nothing. The popped closure reloads the table itself.
        /// </summary>
        public void undoLastPickChange()
        {
            if (!DataManager.Manager.hasProductWithId(1000, null))
            {
                myView.showNotPremium("Undo a pick is a premium feature.");
                return;
            }

            if (undoStack.Count > 0)
            {
                var lastChange = undoStack.Pop();
                lastChange();
            }
        }
    }
}
