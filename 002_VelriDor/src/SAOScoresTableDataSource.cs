/*
 * Drives a sectioned scores table where each inner list of gamesList is one section and each
 * SAOGame is one row drawn by an SAOScoreTableCell. Row heights live in rowHeights, a parallel
 * list of lists. RowsInSection pads it with a 100-point default before the table asks for any
 * height, so GetHeightForRow and EstimatedHeight can index it directly. Each cell gets
 * accessibility identifiers built from its position counted across all sections. Selecting a row
 * whose eventCardAd is below 1 sets the preferred sport and presents a full-screen SAOMatchupsView
 * from myView.
 */
using CoreGraphics;
using Foundation;
using ZenteTec;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;

namespace VelriDor
{
    public class SAOScoresTableDataSource : UITableViewSource
    {
        public List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
        public UIViewController myView;
        public Dictionary<string, SAOGibObject> oddsCompareGib;
        public List<List<SAOGame>> gamesList = new List<List<SAOGame>>();

        /// <summary>
        /// Indexed [section][row]. The constructor creates lists for four sections, and this class
        /// only appends entries, never removes them.
        /// </summary>
        public List<List<float>> rowHeights = new List<List<float>>();
        /// <summary>
        /// Passed on to each SAOMatchupsView opened from a row.
        /// </summary>
        Boolean myHistory;
        public UITableView myTable = new UITableView();
        public SAOMyGamesView myGamesView;
        public SAOScoresView myScoresView;
        public SAOScoresTableDataSource(UIViewController view, Boolean history = false)
        {
            myHistory = history;
            myView = view;
            rowHeights.Add(new List<float>());
            rowHeights.Add(new List<float>());
            rowHeights.Add(new List<float>());
            rowHeights.Add(new List<float>());
        }
        public override nint RowsInSection(UITableView tableview, nint section)
        {
            // Only grows. If a section now has 3 games but 1 stored height, Enumerable.Repeat
            // appends two 100f entries, leaving 3; heights already stored, including any changed
            // ones, are kept.
            if (rowHeights[(int)section].Count < gamesList[(int)section].Count)
            {
                rowHeights[(int)section].AddRange(Enumerable.Repeat(100.0f, gamesList[(int)section].Count - rowHeights[(int)section].Count).ToList());
            }
            return gamesList[(int)section].Count;
        }
        public override nint NumberOfSections(UITableView tableView)
        {
            return gamesList.Count;
        }
        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var cellIdentifier = new NSString("SAOScoreTableCell");
            SAOScoreTableCell cell = tableView.DequeueReusableCell(cellIdentifier) as SAOScoreTableCell;
            if (cell == null)
            {
                cell = new SAOScoreTableCell(cellIdentifier);
            }
            cell.dataSource = this;
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            myTable = tableView;

            var globalIndex = CalculateIndexInTable(myTable, indexPath);
            cell.AccessibilityIdentifier = "gameTableCell" + globalIndex;
            cell.away_hashtag.AccessibilityIdentifier = "gameTableCell" + globalIndex + "_awayHashtag";
            cell.home_hashtag.AccessibilityIdentifier = "gameTableCell" + globalIndex + "_homeHashtag";
            cell.away_name.AccessibilityIdentifier = "gameTableCell" + globalIndex + "_awayName";
            cell.home_name.AccessibilityIdentifier = "gameTableCell" + globalIndex + "_homeName";
            cell.UpdateCell(gamesList[indexPath.Section][indexPath.Row], indexPath.Row, indexPath.Section, premiumPicks, false);
            return cell;
        }

        /// <summary>
        /// Adds the row counts of all earlier sections, as the table reports them, to the row. With
        /// 3 rows in section 0 and 4 in section 1, section 2 row 1 gives 3 + 4 + 1 = 8, so the cell
        /// is named gameTableCell8.
        /// </summary>
        private int CalculateIndexInTable(UITableView tableView, NSIndexPath indexPath)
        {
            int globalIndex = 0;
            for (int i = 0; i < indexPath.Section; i++)
            {
                globalIndex += (int)tableView.NumberOfRowsInSection((nint)i);
            }
            globalIndex += indexPath.Row;

            return globalIndex;
        }
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            Console.WriteLine("Row selected.");
            tableView.DeselectRow(indexPath, false);
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            // The empty update block makes the table re-read row heights and animate any change.
            tableView.BeginUpdates();
            tableView.EndUpdates();
            // Rows with eventCardAd of 1 or more open nothing; only rows below 1 lead to the
            // matchup screen.
            if (gamesList[indexPath.Section][indexPath.Row].eventCardAd < 1)
            {
                // Set before the matchup view is built, so the preferred sport already matches the
                // tapped game.
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(gamesList[indexPath.Section][indexPath.Row].sport);
                var vc = new SAOMatchupsView(gamesList[indexPath.Section][indexPath.Row], myHistory, premiumPicks, false);
                vc.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                myView.PresentViewController(vc, true, null);
            }          
        }
        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            return rowHeights[indexPath.Section][indexPath.Row];
        }
        public override nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath)
        {
            return rowHeights[indexPath.Section][indexPath.Row];
        }

        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            // Section 0 gets no spacer; each later section gets a 10-point clear gap, matching
            // GetHeightForHeader.
            int sectionHeight = 0;
            if (section > 0)
                sectionHeight = 10;
            var view = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, sectionHeight));
            view.BackgroundColor = UIColor.Clear;
            return view;
        }

        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            if (section > 0)
                return 10;
            return 0;
        }
    }
}
