/*
 * Shows a game's possessions as a single-section table in which each row's cell is built once and
 * cached. Three public lists (cellList, rowHeights, cellLoaded) run parallel to possessions, and
 * RowsInSection pads them to its length. GetCell and GetHeightForRow then index all three by row,
 * so RowsInSection must run before either one. RowSelected flips a cached cell's selected state
 * and refreshes the table, and the header shows the away and home hashtags as two right-aligned
 * columns.
 */
using static VelriDor.Constants;
using Foundation;
using ObjCRuntime;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

using UIKit;

namespace VelriDor
{
    public class SAONFLPlayByPlayTableDataSource : UITableViewSource
    {
        /// <summary>
        /// Filled from outside this class; its count sets the row count, and its index matches that
        /// of each parallel list.
        /// </summary>
        public List<SAOPossession> possessions = new List<SAOPossession>();
        SAOGame thisGame;
        /// <summary>
        /// Height per row, read by GetHeightForRow; new rows start at 50.
        /// </summary>
        public List<float> rowHeights = new List<float>();
        public List<SAONFLPlayByPlayTableCell> cellList = new List<SAONFLPlayByPlayTableCell>();
        /// <summary>
        /// True once GetCell has built and cached the real cell for that index.
        /// </summary>
        public List<bool> cellLoaded = new List<bool>();
        public bool recentPlays = false;
        bool isSelected = false;
        bool isScoringSummary = false;

        /// <summary>
        /// When selected is true, every cell starts selected and row taps only deselect the row.
        /// </summary>
        public SAONFLPlayByPlayTableDataSource(SAOGame game, bool selected = false, bool scoring_summary = false)
        {
            isSelected = selected;
            isScoringSummary = scoring_summary;
            thisGame = game;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            // Only rowHeights is compared, but each list is padded by its own shortfall. For
            // example, 5 possessions and 3 cached rows add 2 entries to each list.
            if (rowHeights.Count < possessions.Count)
            {
                // For a live game the padding goes in at index 0, so rows that were already cached
                // move down by the number added. Otherwise the padding is appended at the end.
                if (thisGame.state.Equals("Live"))
                {
                    // The padded entries are placeholders; GetCell replaces each one on first use,
                    // because cellLoaded is false for that row.
                    this.cellList.InsertRange(0, Enumerable.Repeat(new SAONFLPlayByPlayTableCell((NSString)"SAONFLPlayByPlayTableCell"), possessions.Count - cellList.Count).ToList());
                    rowHeights.InsertRange(0, Enumerable.Repeat((float)50, possessions.Count - rowHeights.Count).ToList());
                    cellLoaded.InsertRange(0, Enumerable.Repeat(false, possessions.Count - cellLoaded.Count).ToList());

                }
                else
                {
                    this.cellList.AddRange(Enumerable.Repeat(new SAONFLPlayByPlayTableCell((NSString)"SAONFLPlayByPlayTableCell"), possessions.Count - cellList.Count).ToList());
                    rowHeights.AddRange(Enumerable.Repeat((float)50, possessions.Count - rowHeights.Count).ToList());
                    cellLoaded.AddRange(Enumerable.Repeat(false, possessions.Count - cellLoaded.Count).ToList());
                }
            }
            return possessions.Count;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return 1;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            // The cell is built lazily, once per row, and the cached instance is returned after
            // that instead of a dequeued cell. Rows shifted by a live insert keep their cached
            // cell together with its flag.
            if(cellLoaded[indexPath.Row] == false)
            {
            // Setup cell
            SAONFLPlayByPlayTableCell cell = new SAONFLPlayByPlayTableCell((NSString)"SAONFLPlayByPlayTableCell");
                // Gives the cell a back-reference to this source and its lists.
                cell.dataSource = this;
                tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
                if (isSelected)
                {
                    cell.selected = true;
                }
                cell.UpdateCell(thisGame, possessions[indexPath.Row], indexPath, isSelected, isScoringSummary);
                // Replaces the placeholder so that RowSelected and later GetCell calls use this
                // instance.
                cellList[indexPath.Row] = cell;
                cellLoaded[indexPath.Row] = true;
                return cell;
            }
            else
            {
                return cellList[indexPath.Row];
            }

        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            // In selected mode a tap changes nothing and only clears the highlight.
            if (isSelected == true)
            {
                tableView.DeselectRow(indexPath, false);
                tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
                tableView.BeginUpdates();
                tableView.EndUpdates();
                return;
            }
            var cell = cellList[indexPath.Row];
            cell.selected = !cell.selected;
            // The cell is redrawn with both mode flags false, whatever the constructor was given.
            cell.UpdateCell(thisGame, possessions[indexPath.Row], indexPath, false, false);


            tableView.DeselectRow(indexPath, false);
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            // An empty BeginUpdates/EndUpdates pair makes UIKit query GetHeightForRow again and
            // animate any change in rowHeights.
            tableView.BeginUpdates();
            tableView.EndUpdates();
        }

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            return rowHeights[indexPath.Row];
        }

        public override nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath)
        {
            return 50;
        }

        /// <summary>
        /// Builds a 30-point header with a 1-point divider at y 29. The away label sits at width
        /// minus 70 and the home label at width minus 35, so a 375-wide table puts them at x 305
        /// and 340.
        /// </summary>
        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            var resultView = new UIView(new CoreGraphics.CGRect(0, 0, tableView.Frame.Size.Width, 30))
            {
                BackgroundColor = UIColor.White
            };
            var divider = new UIView()
            {
                BackgroundColor = Color.SAOTableBG,
                Frame = new CoreGraphics.CGRect(0, 29, tableView.Frame.Size.Width, 1)
            };
            resultView.AddSubview(divider);
            var timeIcon = new UILabel();
            timeIcon = new UILabel()
            {
                Text = thisGame.away.hashtag,
                TextAlignment = UITextAlignment.Center,
                TextColor = Color.EBDarkText,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium),
                Lines = 1
            };
            timeIcon.Frame = new CoreGraphics.CGRect(resultView.Frame.Size.Width - 70, 0, 35, 30);
            resultView.AddSubview(timeIcon);
            var playInfo = new UILabel();
            playInfo = new UILabel()
            {
                Text = thisGame.home.hashtag,
                TextAlignment = UITextAlignment.Center,
                TextColor = Color.EBDarkText,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium),
                Lines = 1
            };
            playInfo.Frame = new CoreGraphics.CGRect(resultView.Frame.Size.Width - 35, 0, 35, 30);
            resultView.AddSubview(playInfo);
            return resultView;
        }

        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            return 30;
        }
    }
}
