using System.Collections.Generic;
using System.Linq;
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace ZenteTec
{
	/// <summary>
	/// One row a market (SAOPicksTableCell). A market that experts picked shows their avatars under
	/// it, and selecting its row opens those picks (SAOZenteTecView.showPremiumPick).
	/// </summary>
	public class SAOParlayPicksTableDataSource : UITableViewSource
	{
		public string bookname;
		public List<SAOPremiumPick> picks;
		public List<SAOParlayMarket> propsList = new List<SAOParlayMarket>();
		public SAOZenteTecView thisView;

		public SAOParlayPicksTableDataSource(string book) : base()
		{
			bookname = book;
		}

		public override nint NumberOfSections(UITableView tableView)
		{
			return 1;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			return propsList?.Count ?? 0;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			SAOPicksTableCell cell = new SAOPicksTableCell(new NSString("SAOPicksTableCell")) { dataSource = this };
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			cell.UpdateCell(propsList[(int)indexPath.Row], tableView);
			return cell;
		}

		/// <summary>
		/// 60 points for the market, and 50 more for the experts strip when experts picked it.
		/// </summary>
		public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
			return hasExpertPick(propsList[(int)indexPath.Row]) ? 110 : 60;
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			tableView.DeselectRow(indexPath, false);
			if (thisView != null && hasExpertPick(propsList[(int)indexPath.Row]))
			{
				thisView.showPremiumPick(propsList[(int)indexPath.Row]);
			}
		}

		bool hasExpertPick(SAOParlayMarket market)
		{
			return picks != null && market?.odds?.id != null && picks.Any(arg => market.odds.id.Equals(arg?.market?.id));
		}
	}
}
