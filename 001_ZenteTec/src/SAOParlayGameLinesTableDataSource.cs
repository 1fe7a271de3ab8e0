using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace ZenteTec
{
	/// <summary>
	/// One game's lines or props, a section per group (propsList) under a header that opens and
	/// closes it (isCollapsed). Game lines show both sides in a PIQGameLinesTableCell, props their
	/// over and under in a SAOParlayLinesTableCell; either side adds a leg to the bet slip.
	/// </summary>
	public class SAOParlayGameLinesTableDataSource : UITableViewSource
	{
		public IBetSlipChangeListener betSlipChangeListener;
		public string bookname;
		public List<List<SAOOdds>> propsList = new List<List<SAOOdds>>();
		public List<bool> isCollapsed = new List<bool>();
		public SAOGame thisGame;
		public string type;

		public SAOParlayGameLinesTableDataSource(IBetSlipChangeListener listener, string book) : base()
		{
			betSlipChangeListener = listener;
			bookname = book;
		}

		/// <summary>
		/// True when the bet slip holds this market on this side ("over", "under", "away" or "home").
		/// </summary>
		public bool checkBet(SAOOdds odds, string side)
		{
			return PIQManager.Manager.CheckBet(PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, bookname, odds, side));
		}

		public override nint NumberOfSections(UITableView tableView)
		{
			return propsList?.Count ?? 0;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			if (propsList[(int)section] == null || (section < isCollapsed.Count && isCollapsed[(int)section]))
			{
				return 0;
			}
			return propsList[(int)section].Count;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			SAOOdds odds = propsList[(int)indexPath.Section][(int)indexPath.Row];
			if (type.Equals("game_line"))
			{
				PIQGameLinesTableCell lineCell = new PIQGameLinesTableCell(new NSString("PIQGameLinesTableCell")) { dataSource = this };
				lineCell.UpdateCell(odds, type, thisGame);
				return lineCell;
			}

			SAOParlayLinesTableCell cell = new SAOParlayLinesTableCell(new NSString("SAOParlayLinesTableCell"), bookname) { dataSource = this };
			cell.UpdateCell(odds, type, thisGame);
			return cell;
		}

		public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
			return 60;
		}

		public override nfloat GetHeightForHeader(UITableView tableView, nint section)
		{
			return 44;
		}

		/// <summary>
		/// The group's name: a player prop group by its description, the others by their kind.
		/// Tapping it opens or closes the group.
		/// </summary>
		public override UIView GetViewForHeader(UITableView tableView, nint section)
		{
			string title = "Game Lines";
			if (type.Equals("team_prop"))
			{
				title = "Team Props";
			}
			else if (type.Equals("player_prop"))
			{
				title = propsList[(int)section]?.FirstOrDefault()?.description ?? "Player Props";
			}

			UIButton header = new UIButton();
			header.Frame = new CGRect(0, 0, tableView.Frame.Size.Width, 44);
			header.BackgroundColor = UIColor.White;
			header.SetTitle(title.ToUpper(), UIControlState.Normal);
			header.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
			header.TitleLabel.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
			header.TouchUpInside += (sender, e) =>
			{
				if (section < isCollapsed.Count)
				{
					isCollapsed[(int)section] = !isCollapsed[(int)section];
					tableView.ReloadData();
				}
			};
			return header;
		}
	}
}
