/*
 * Fills a single-section UITableView with one row per entry in DataManager.Manager.allBooksList,
 * which is read afresh on each RowsInSection and GetCell call. Each row is a reused or new
 * BookSettingsContentTableCell that is filled by UpdateCell and given a reference back to this
 * source. The section header is built in code to a 40-point height that matches
 * GetHeightForHeader.
 */
using System;
using UIKit;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Data;
using static System.Net.Mime.MediaTypeNames;

namespace VelriDor
{
    public class BookSettingsTableDataSource : UITableViewSource
    {
        public BookSettingsTableDataSource() : base()
        {
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            // The shared list is counted on every call, so reloading the table after the list
            // changes keeps the rows in step with it.
            return DataManager.Manager.allBooksList.Count;
        }


        /// <summary>
        /// Returns a view for a specific header in a specific section.
        /// </summary>
        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            var headerView = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, 40));
            headerView.BackgroundColor = UIColor.FromRGB(0.9019608f, 0.9019608f, 0.9019608f);

            var headerLabel = new UILabel(new CGRect(15, 0, tableView.Frame.Size.Width - 20, 40));
            headerLabel.Text = "Which books are you interested in?";
            headerLabel.TextColor = UIColor.DarkText;
            headerLabel.Font = UIFont.SystemFontOfSize(15, UIFontWeight.Bold);

            // At y 39.5 with height 0.5, the border fills the last half point of the 40-point
            // header.
            var headerBottomBorderView = new UIView(new CGRect(0, 39.5, tableView.Frame.Size.Width, 0.5));
            headerBottomBorderView.BackgroundColor = UIColor.LightGray;

            // NumberOfSections returns 1, so the one header always gets this top border.
            if (section == 0)
            {
                var headerTopBorderView = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, 0.5));
                headerTopBorderView.BackgroundColor = UIColor.LightGray;
                headerView.AddSubview(headerTopBorderView);
            }

            headerView.AddSubview(headerBottomBorderView);
            headerView.AddSubview(headerLabel);
            return headerView;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return 1;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {

            var cellIdentifier = new NSString("BookSettingsContentTableCell");
            // The as cast gives null if the dequeued cell has another type, and that case falls
            // through to creating a new cell.
            var cell = tableView.DequeueReusableCell(cellIdentifier) as BookSettingsContentTableCell;

            if (cell == null)
            {
                cell = new BookSettingsContentTableCell(cellIdentifier);
            }


            // The row is cast to int to index the list; a row at or beyond Count throws.
            cell.UpdateCell(DataManager.Manager.allBooksList[(int)indexPath.Row]);
            cell.dataSource = this;
            cell.SelectionStyle = UITableViewCellSelectionStyle.None;
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            cell.BackgroundColor = UIColor.White;

            return cell;
        }

        /// <summary>
        /// Tapping a row does nothing here, and SelectionStyle None also hides the highlight.
        /// </summary>
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {

        }
        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            return 50;
        }


        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            return 40;
        }

    }
}
