/*
 * Supplies the sports preference table: one section with a fixed header and one 50-point row per
 * entry in DataManager.Manager.SAOPremiumSports. sportsList holds the user's chosen sports. Each
 * cell receives its sport and this same list, and AccountViewController sends this list on Update.
 */
using Foundation;
using UIKit;
using CoreGraphics;
using CoreAnimation;
using JallaTra.Core.Models;
using System.Collections.Generic;
using System;

namespace VelriDor
{
    public class SportsSettingsTableDataSource : UITableViewSource
    {
        /// <summary>
        /// The owner replaces this list before binding; it may be null when the user's metadata has
        /// no User section, and cells receive it as-is.
        /// </summary>
        public List<string> sportsList = new List<string>();
        public SportsSettingsTableDataSource()
        {
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return DataManager.Manager.SAOPremiumSports.Count;
        }

        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            UIView headerView = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, 40));

            headerView.BackgroundColor = UIColor.FromRGB(.9019608f, .9019608f, .9019608f);

            UILabel label = new UILabel(new CGRect(15, 0, tableView.Frame.Size.Width - 20, 40));
            label.Text = "Which sports are you interested in?";
            label.TextColor = UIColor.DarkText;
            label.Font = UIFont.SystemFontOfSize(15, UIFontWeight.Bold);
            UIView line = new UIView(new CGRect(0, 39.5, tableView.Frame.Size.Width, .5));
            line.BackgroundColor = UIColor.LightGray;
            // With only one section, the top hairline is always drawn; together with the bottom
            // line at 39.5, it frames the 40-point header.
            if (section == 0)
            {
                UIView topLine = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, .5));
                topLine.BackgroundColor = UIColor.LightGray;
                headerView.AddSubview(topLine);
            }
            headerView.AddSubview(line);
            headerView.AddSubview(label);

            return headerView;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return 1;
        }
        
        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            NSString cellIdentifier = new NSString("SportsSettingsContentTableCell");

                var cell = tableView.DequeueReusableCell(cellIdentifier) as SportsSettingsContentTableCell;

                if (cell == null)
                {
                    cell = new SportsSettingsContentTableCell(cellIdentifier);

                }

            // Each row gets the sport at its index plus the shared selection list, and a
            // back-reference to this source.
            cell.UpdateCell(DataManager.Manager.SAOPremiumSports[indexPath.Row],sportsList);
            cell.dataSource = this;
            cell.SelectionStyle = UITableViewCellSelectionStyle.None;

            // Table separators are turned off, so rows show no system dividing lines.
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;

            cell.BackgroundColor = UIColor.White;
            return cell;
        }

        /// <summary>
        /// Taps do nothing here, and with selection style None rows are not highlighted either.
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
