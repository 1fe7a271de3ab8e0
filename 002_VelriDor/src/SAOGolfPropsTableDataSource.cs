/*
 * Feeds a single-section table of golf prop odds from propsList, drawing each row with an
 * SAOGolfTableCell that gets the row's item plus the shared books dictionary and currentSport.
 * Tapping a row hands that same item and books to the owning SAOScoresView through showOdds. Rows
 * are a fixed 60 points tall. The header logic only adds a gap for sections after the first, so
 * with one section there is no header.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ZenteTec;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    public class SAOGolfPropsTableDataSource : UITableViewSource
    {
        public List<SAOGolfOddsObject> propsList = new List<SAOGolfOddsObject>();
        public Dictionary<string, SAOBookObject> books;
        /// <summary>
        /// Receives row taps; RowSelected skips the handoff when it is null.
        /// </summary>
        public SAOScoresView myView;
        public Sport currentSport;

        public UITableView myTable = new UITableView();
        public SAOGolfPropsTableDataSource(SAOScoresView view)
        {
            myView = view;
        }
        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return propsList.Count;
        }
        public override nint NumberOfSections(UITableView tableView)
        {
            return 1;
        }
        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var cellIdentifier = new NSString("SAOGolfTableCell");
            // Reuses a cell with the same identifier when one is available and builds a new one
            // only otherwise.
            SAOGolfTableCell cell = tableView.DequeueReusableCell(cellIdentifier) as SAOGolfTableCell;
            if (cell == null)
            {
                cell = new SAOGolfTableCell(cellIdentifier);
            }
            cell.dataSource = this;
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            // Remembers the last table that asked for a cell, replacing the placeholder
            // UITableView created with the field.
            myTable = tableView;

            cell.UpdateCell(propsList[indexPath.Row], books, currentSport);
            return cell;
        }
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            tableView.DeselectRow(indexPath, false);
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            // An empty BeginUpdates/EndUpdates pair makes the table re-read row heights and
            // animate any change without reloading cells.
            tableView.BeginUpdates();
            tableView.EndUpdates();

            if (myView != null)
            {
                myView.showOdds(propsList[indexPath.Row], books);
            }
        }
        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            return 60;
        }
        public override nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath)
        {
            return 60;
        }

        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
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
