/*
 * Shows a tournament bracket in a table view, one section per entry in gamesList, with each row
 * pairing two consecutive games from that section and the matching nextRound game. Row heights
 * come from rowHeights, which RowsInSection fills with a default of 100 per row before UIKit asks
 * for heights. Each header carries the section's label and an untitled button at its right edge
 * that sends the owning controller to the next round.
 */
using System;
using UIKit;
using Foundation;
using System.Collections.Generic;
using JallaTra.Core.Models;
using Firebase.Core;
using System.Linq;
using JallaTra.Core.Data;
using CoreGraphics;

namespace VelriDor
{
    public class SAOBracketTableDataSource : UITableViewSource
    {

        /// <summary>
        /// Must be an SAOBracketView, because goToNextRound casts it to that type.
        /// </summary>
        public UIViewController myView;
        public int currentRound;
        /// <summary>
        /// Indexed like gamesList by section, with one game per row rather than one per game.
        /// </summary>
        public List<List<SAOGame>> nextRound = new List<List<SAOGame>>();
        public List<List<SAOGame>> gamesList = new List<List<SAOGame>>();
        /// <summary>
        /// Per-section, per-row heights; the constructor creates lists for sections 0 to 5 only.
        /// </summary>
        public List<List<float>> rowHeights = new List<List<float>>();
        public List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
        public SAOBracketTableDataSource(UIViewController view, List<List<SAOGame>> games, List<List<SAOGame>> next)
        {
            myView = view;
            nextRound = next;
            gamesList = games;
            rowHeights.Add(new List<float>());
            rowHeights.Add(new List<float>());
            rowHeights.Add(new List<float>());
            rowHeights.Add(new List<float>());
            rowHeights.Add(new List<float>());
            rowHeights.Add(new List<float>());
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            // With 8 games, the first call adds 8/2 = 4 heights of 100. Later calls still pass
            // this check, since 4 < 8, but add 8/2 - 4 = 0.
            if (rowHeights[(int)section].Count < gamesList[(int)section].Count)
            {
                rowHeights[(int)section].AddRange(Enumerable.Repeat((float)100, gamesList[(int)section].Count / 2 - rowHeights[(int)section].Count).ToList());
            }

            // Each row shows two games, so an odd last game gets no row.
            return gamesList[(int)section].Count / 2;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return gamesList.Count;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            NSString cellIdentifier = new NSString("SAOBracketTableCell");
            var cell = tableView.DequeueReusableCell(cellIdentifier) as SAOBracketTableCell;

            if (cell == null)
            {
                cell = new SAOBracketTableCell(cellIdentifier);
            }

            // Gives the cell a back-reference to this source and its public lists.
            cell.dataSource = this;
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;

            // Row r uses games 2r and 2r+1 and nextRound entry r.
            cell.UpdateCell(gamesList[(int)indexPath.Section][(int)indexPath.Row * 2], gamesList[(int)indexPath.Section][(int)indexPath.Row * 2 + 1], nextRound[(int)indexPath.Section][(int)indexPath.Row], (int)indexPath.Row, (int)indexPath.Section, tableView.Frame);

            return cell;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            tableView.DeselectRow(indexPath, false);
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            // An empty begin/end pair makes the table re-query row heights and animate them, so
            // changed rowHeights entries take effect.
            tableView.BeginUpdates();
            tableView.EndUpdates();
        }

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            return (nfloat)rowHeights[(int)indexPath.Section][(int)indexPath.Row];
        }

        public override nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath)
        {
            return (nfloat)rowHeights[(int)indexPath.Section][(int)indexPath.Row];
        }

        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            int height = 50;

            UIView sectionView = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, height));
            sectionView.BackgroundColor = UIColor.Clear.FromHexString("E8EBED");

            if (gamesList != null && gamesList.Count > section && gamesList[(int)section] != null && gamesList[(int)section].Count > 0 && gamesList[(int)section][0].spot != null)
            {
                // Keeps the text before the first '.', so a spot of "East.3" becomes "EAST".
                string text = gamesList[(int)section][0].spot.Split('.')[0];
                if (currentRound == 3)
                {
                    // In round 3 the section needs at least two games, since index 1 is read.
                    string text2 = gamesList[(int)section][1].spot.Split('.')[0];
                    text += " / " + text2;
                }
                if (currentRound == 4)
                {
                    // Round 4 replaces any spot-based text.
                    text = "FINAL FOUR";
                }
                UILabel label = AppHelper.getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), text.ToUpper(), UITextAlignment.Left, UIColor.Black, 1);
                label.Frame = new CGRect(10, 0, tableView.Frame.Size.Width - 20, height);
                sectionView.AddSubview(label);

            }

            UIButton button = new UIButton();
            // The button has no title, so it acts as an invisible 70-point tap area over the right
            // end of the 50-point header.
            button.Frame = new CGRect(tableView.Frame.Size.Width - 70, 0, 70, 50);
            button.TouchUpInside += (s, e) => { goToNextRound(); };
            sectionView.AddSubview(button);

            return sectionView;
        }

        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            // Matches the 50-point header view built in GetViewForHeader.
            return 50;
        }

        public void goToNextRound()
        {
            var controller = myView as SAOBracketView;
            controller.goToNextRound();
        }

    }
}
