/*
 * Fills a single-section table with one 50-point row per push topic in the list. Each row is a
 * reused FavoritesNotificationCell that receives its topic, the shared tag dictionary and the
 * hosting controller. The header is hidden by a zero-height view and a zero header height, and
 * selecting a row does nothing.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;
using CoreGraphics;
using JallaTra.Core.Push;

namespace VelriDor
{
	public class FavoritesPushTableDataSource : UITableViewSource
	{
		/// <summary>
		/// Assigned to each cell in GetCell, giving cells access to the hosting view controller.
		/// </summary>
		public UIViewController controller;
		
		public List<FavoritesPushTopic> root = new List<FavoritesPushTopic>();
		
		public IDictionary<string, string> mytags = new Dictionary<string, string>();
		
		
		public FavoritesPushTableDataSource (List<FavoritesPushTopic> pushItems, IDictionary<string, string> tags, UIViewController view)
        {
            // The list is stored by reference, so the row count follows its current Count whenever
            // the table reloads.
            root = pushItems;
			mytags = tags;
			controller = view;
		}
        
        public override nint RowsInSection (UITableView tableview, nint section) 
		{
            return root.Count;
        }


		public override UIView GetViewForHeader(UITableView tableView, nint section) 
		{
			return new UIView (new CGRect (0f, 0f, tableView.Frame.Size.Width, 0f));
		}
        
		public override nint NumberOfSections(UITableView tableView)
		{
			return 1;
		}
		
        public override UITableViewCell GetCell (UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            var cellIdentifier = new NSString ("FavoritesNotificationCell");
            FavoritesNotificationCell cell = tableView.DequeueReusableCell (cellIdentifier) as FavoritesNotificationCell;
                if(cell == null)
            {
				cell = new FavoritesNotificationCell (cellIdentifier);
			}

			// Reused cells are refilled here, so UpdateCell must overwrite everything left from
			// the previous row.
			cell.UpdateCell (root [indexPath.Row], mytags);

			cell.SelectionStyle = UITableViewCellSelectionStyle.None;

			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			cell.controller = controller;
			cell.BackgroundColor = UIColor.White;
            return cell;
        }
		
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath )
        {
        }


		public override nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
        {
			return 50;
		}

		public override nfloat GetHeightForHeader (UITableView tableView, nint section) 
		{
			return 0;
		}
    }
    
}
