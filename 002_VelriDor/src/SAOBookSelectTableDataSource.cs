/*
 * Feeds a single-section table with one row per book in currentBooks, each row drawn by a reused
 * SAOBookTableCell at a fixed height of 50. The owning view controller passes itself in and
 * assigns currentBooks before reloading the table. The list is read again on every row request, so
 * it has to match what the table last loaded.
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics; 
using JallaTra.Core.Models;
using System.Collections.Generic;

namespace VelriDor
{
    public class SAOBookSelectTableDataSource : UITableViewSource
    {
        public SAOBookSelectView myView;
        public List<SAOBookObject> currentBooks = new List<SAOBookObject>();

        public SAOBookSelectTableDataSource(SAOBookSelectView view)
        {
            myView = view;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return currentBooks.Count;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return 1;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            NSString cellIdentifier = new NSString("SAOBookTableCell");

            SAOBookTableCell cell = tableView.DequeueReusableCell(cellIdentifier) as SAOBookTableCell;
            if (cell == null)
            {
                cell = new SAOBookTableCell(cellIdentifier);
            }

            // indexPath.Row indexes currentBooks directly, which relies on RowsInSection having
            // reported this same list's count.
            cell.UpdateCell(currentBooks[indexPath.Row]);

            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            // The divider starts at y 49.5 and is 1 point tall, so its bottom edge sits at 50.5,
            // just past the 50-point height from GetHeightForRow. It is inset 20 points on each
            // side of the table width.
            cell.line.Frame = new CoreGraphics.CGRect(20, 49.5, tableView.Frame.Size.Width - 40, 1.0);
            cell.line.BackgroundColor = UIColor.FromRGBA(1f, 1f, 1f, 38 / 255f);

            cell.BackgroundColor = UIColor.Clear;
            return cell;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            tableView.DeselectRow(indexPath, false);

            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            // An empty BeginUpdates/EndUpdates pair makes the table re-query row heights and
            // relayout without reloading any cells.
            tableView.BeginUpdates();
            tableView.EndUpdates();
        }

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            return 50;
        }
    }
}
