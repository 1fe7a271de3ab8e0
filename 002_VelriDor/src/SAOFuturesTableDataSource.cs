/*
 * Shows futures odds in a single-section table, one 60-point row per entry in futuresList, and
 * passes a tapped entry with the books list to the owning view's showOdds. Each row reuses or
 * creates a cell, links it back to this source, and fills it with its entry, the books and a value
 * taken from the view. Section 0 gets a 20-point white header with three column captions.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;
using JallaTra.Core.Models;

namespace VelriDor
{
	public class SAOFuturesTableDataSource : UITableViewSource
	{
		public SAOFuturesView myView;
		public UITableView myTable = new UITableView();
		public List<SAOBookObject> books;
		/// <summary>
		/// Rows index straight into this list by indexPath.Row, so its count must be current before
		/// the table reloads.
		/// </summary>
		public List<SAOOdds> futuresList = new List<SAOOdds>();

		public SAOFuturesTableDataSource(SAOFuturesView view)
		{
			myView = view;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			int rowCount = 0;
			rowCount = futuresList.Count;
			return rowCount;
		}

		public override nint NumberOfSections(UITableView tableView)
		{
			int sectionCount = 0;
			sectionCount = 1;

			return sectionCount;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			NSString cellIdentifier = new NSString("SAOFuturesTableCell");
			// The "as" cast yields null when nothing is dequeued or the cell is another type, and
			// a fresh cell is then built.
			var cell = tableView.DequeueReusableCell(cellIdentifier) as SAOFuturesTableCell;

			if (cell == null)
			{
				cell = new SAOFuturesTableCell(cellIdentifier);
			}

			cell.dataSource = this;
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;

			this.myTable = tableView;
			// Requires myView to be non-null.
			cell.UpdateCell(tableView, futuresList[indexPath.Row], books, myView.oddsCompareGib);
			return cell;
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			tableView.DeselectRow(indexPath, false);
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			// An empty update pair makes the table recompute row heights without reloading any
			// cells.
			tableView.BeginUpdates();
			tableView.EndUpdates();
			if (myView != null)
			{
				myView.showOdds(futuresList[indexPath.Row], books);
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
			int height = 0;
			// Only section 0 gets a header; other sections get an empty view, which
			// GetHeightForHeader sizes to zero.
			if (section == 0)
			{
				height = 20;
			}
			else
			{
				return new UIView();
			}
			var view = new UIView(new CoreGraphics.CGRect(0, 0, tableView.Frame.Size.Width, height))
			{
				BackgroundColor = UIColor.White,
			};
			var grayLineView = new UIView();
			grayLineView.BackgroundColor = Constants.Color.SAOLightGray;
			// With height 20 the line sits at y = 19, forming a 1-point bottom border.
			grayLineView.Frame = new CoreGraphics.CGRect(0, height - 1, tableView.Frame.Size.Width, 1);
			view.AddSubview(grayLineView);

			UILabel lblView = new UILabel();
			lblView.Text = "";
			lblView.TextAlignment = UITextAlignment.Left;
			lblView.TextColor = Constants.Color.SAOLosingScore;
			lblView.Font = UIFont.SystemFontOfSize(10f, UIFontWeight.Bold);
			lblView.Lines = 1;
			view.AddSubview(lblView);
			// The caption follows the first entry only: PLAYER if it has a player, otherwise TEAM
			// if it has a team, otherwise empty.
			if (futuresList != null && futuresList.Count > 0)
			{
				if (futuresList[0].player != null)
				{
					lblView.Text = "PLAYER";
				}
				else if (futuresList[0].team != null)
				{
					lblView.Text = "TEAM";
				}
			}

			UILabel middleLblView = new UILabel();
			middleLblView.Text = "BEST ODDS";
			middleLblView.TextAlignment = UITextAlignment.Center;
			middleLblView.TextColor = Constants.Color.SAOLosingScore;
			middleLblView.Font = UIFont.SystemFontOfSize(10f, UIFontWeight.Bold);
			middleLblView.Lines = 1;
			view.AddSubview(middleLblView);
			UILabel rightLblView = new UILabel();
			rightLblView.Text = "COMPARE";
			rightLblView.TextAlignment = UITextAlignment.Right;
			rightLblView.TextColor = Constants.Color.SAOLosingScore;
			rightLblView.Font = UIFont.SystemFontOfSize(10f, UIFontWeight.Bold);
			rightLblView.Lines = 1;
			view.AddSubview(rightLblView);

			lblView.Frame = new CoreGraphics.CGRect(58, 0, 100, 20);
			// For a 320-point table, the middle label starts at x 160 and the right label spans x
			// 240 to 310.
			middleLblView.Frame = new CoreGraphics.CGRect(tableView.Frame.Size.Width / 2, 0, 120, 20);
			rightLblView.Frame = new CoreGraphics.CGRect(tableView.Frame.Size.Width - 80, 0, 70, 20);

			return view;
		}

		public override nfloat GetHeightForHeader(UITableView tableView, nint section)
		{
			// Must match the 20-point header built in GetViewForHeader.
			if (section == 0) { return 20; }
			return 0;

		}
	}
}
