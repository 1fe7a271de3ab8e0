/*
 * Supplies a one-section UIKit table with one row per premium pick. Each cell is paired with the
 * first game whose id matches its pick's market event id. Row heights come from the public
 * rowHeights list, which RowsInSection pads to the pick count with 200-point defaults. Each cell
 * gets a reference to this source through dataSource.
 */
using System;
using System.Collections.Generic;
using UIKit;
using System.Linq;
using Foundation;
using JallaTra.Core.Models;
using ObjCRuntime;
using JallaTra.Core.Data;

namespace ZenteTec
{
	public class PIQExpertPicksTableDataSource : UITableViewSource {
		private SAOGame thisGame;
		private List<SAOGame> theseGames;
		private bool allGames;
		public SAOZenteTecView parentView;
        public List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
        public List<float> rowHeights = new List<float>();
		public PIQExpertPicksTableDataSource(List<SAOPremiumPick> picks, List<SAOGame> games, bool all_games = false)
			: base()
		{
			this.theseGames = games;
			premiumPicks = picks;
			this.allGames = all_games;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
            if (rowHeights.Count < premiumPicks.Count)
            {
                // Existing heights are kept and only the shortfall is appended; with 3 picks and 1
                // stored height, two 200f entries are added.
                rowHeights.AddRange(Enumerable.Repeat(200f, premiumPicks.Count - rowHeights.Count).ToList());
            }
            return premiumPicks.Count;
		}

		public override nint NumberOfSections (UITableView tableView)
		{
			return 1;
		}

		public override UITableViewCell GetCell (UITableView tableView, Foundation.NSIndexPath indexPath)
		{
            // A new cell is built on every call instead of dequeuing a reused one.
            PIQPickTableCell cell = new PIQPickTableCell(new NSString("PIQPickTableCell")) { dataSource = this };
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            List<SAOGame> games = new List<SAOGame>();
            if (this.theseGames != null)
            {
				// Only the first match is used below.
				games = this.theseGames.Where(arg => arg.id == premiumPicks[indexPath.Row].market.event_id).ToList();
			}
			// With no matching game, the cell gets null.
			this.thisGame = games.Count > 0 ? games[0] : null;
            cell.UpdateCell(thisGame, premiumPicks[indexPath.Row], indexPath, tableView, this.allGames);
            return cell;
        }

		public override void RowSelected(UITableView tableView, Foundation.NSIndexPath indexPath)
		{
			tableView.DeselectRow(indexPath,false);
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			// The empty update pair makes the table query row heights again, so changed rowHeights
			// values take effect.
			tableView.BeginUpdates();
			tableView.EndUpdates();
		}

		public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
			// Indexes past the list fall back to the same 200-point default.
			if(this.rowHeights != null && this.rowHeights.Count > (int)indexPath.Row)
			{
				return this.rowHeights[indexPath.Row];
			}

			return 200;
		}
    }

}
