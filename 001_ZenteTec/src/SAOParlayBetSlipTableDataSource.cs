using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace ZenteTec
{
	/// <summary>
	/// The bet slip: a section per book (propsList holds each book's legs), headed by the book, its
	/// number of legs and the parlay odds of those legs; each leg is a SAOBetSlipCell with its
	/// remove and bet now buttons.
	/// </summary>
	public class SAOParlayBetSlipTableDataSource : UITableViewSource
	{
		public IBetSlipChangeListener betSlipChangeListener;
		public List<List<SAOParlayMarket>> propsList = new List<List<SAOParlayMarket>>();
		public bool isBetslip = false;
		public bool isAllGames = false;
		public bool isZenteTecSingleGame = false;
		public SAOZenteTecView singleParlayView;
		public UITableView myTable;

		public SAOParlayBetSlipTableDataSource(IBetSlipChangeListener listener) : base()
		{
			betSlipChangeListener = listener;
		}

		public override nint NumberOfSections(UITableView tableView)
		{
			return propsList?.Count ?? 0;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			return propsList[(int)section]?.Count ?? 0;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			myTable = tableView;
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			SAOBetSlipCell cell = new SAOBetSlipCell(new NSString("SAOBetSlipCell")) { dataSource = this };
			cell.UpdateCell(propsList[(int)indexPath.Section][(int)indexPath.Row]);
			return cell;
		}

		public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
			return 110;
		}

		public override nfloat GetHeightForHeader(UITableView tableView, nint section)
		{
			return 44;
		}

		public override UIView GetViewForHeader(UITableView tableView, nint section)
		{
			List<SAOParlayMarket> legs = propsList[(int)section];
			UIView header = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, 44));
			header.BackgroundColor = UIColor.White;

			string legsText = legs.Count == 1 ? "1 leg" : legs.Count + " legs";
			UILabel book = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Bold), legs[0]?.book?.ToUpper() + "  " + legsText, UITextAlignment.Left, Constants.Color.EBDarkText, 1);
			book.Frame = new CGRect(20, 0, tableView.Frame.Size.Width - 140, 44);
			header.AddSubview(book);

			UILabel odds = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Bold), parlayOdds(legs), UITextAlignment.Right, Constants.Color.SAOLightAccent, 1);
			odds.Frame = new CGRect(tableView.Frame.Size.Width - 120, 0, 100, 44);
			header.AddSubview(odds);

			return header;
		}

		/// <summary>
		/// The American odds of the legs played together: each leg's price as a decimal
		/// multiplier, multiplied. Two -110 legs give +264; a leg without a price counts as none.
		/// </summary>
		public static string parlayOdds(List<SAOParlayMarket> legs)
		{
			double multiplier = 1;
			foreach (SAOParlayMarket leg in legs)
			{
				double american = (double)PIQManager.getOdds(leg);
				if (american > 0)
				{
					multiplier *= 1 + american / 100;
				}
				else if (american < 0)
				{
					multiplier *= 1 + 100 / -american;
				}
			}
			if (multiplier <= 1)
			{
				return "";
			}
			long parlay = (long)Math.Round(multiplier >= 2 ? (multiplier - 1) * 100 : -100 / (multiplier - 1));
			return parlay > 0 ? "+" + parlay : parlay.ToString();
		}

		/// <summary>
		/// Bet now: opens the sportsbook's bet slip with these legs, through the same deeplink as
		/// the bet slip's export, and logs the click.
		/// </summary>
		public void exportBetslip(List<SAOParlayMarket> props)
		{
			Dictionary<string, string> props2 = new Dictionary<string, string> { { "Sport", DataManager.Manager.PreferredSport.Hashtag } };
			Microsoft.AppCenter.Analytics.Analytics.TrackEvent("BetNowClicked", props2);
			UIApplication.SharedApplication.OpenUrl(NSUrl.FromString("https://switchboard.example/v2/deeplink?" + PIQBetSlipView.getBetslipMarkets(props) + "context=sao-qs-app"));
		}
	}
}
