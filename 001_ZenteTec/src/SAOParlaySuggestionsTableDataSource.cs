/*
 * Extends the picks table with a sortable header and bet slip wiring. Rows and heights still come
 * from the base class, and GetCell hands each base-built cell the bet slip listener. The header's
 * sort button flips sortedByPercent, swaps propsList and reloads the table, which rebuilds the
 * header with the new label. With isBetslip set, the header is dropped entirely, at zero height.
 */
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace ZenteTec
{
	/// <summary>
	/// The suggestions lists: the same market rows as the picks table, under a header that names the
	/// list and switches its order between expected value (evList, the default) and win percent
	/// (percentList). Without those lists, as in a single game, propsList itself is reordered.
	/// </summary>
	public class SAOParlaySuggestionsTableDataSource : SAOParlayPicksTableDataSource
	{
		public IBetSlipChangeListener betSlipChangeListener;
		public List<SAOParlayMarket> evList;
		public List<SAOParlayMarket> percentList;
		public List<SAOParlayMarket> firstList;
		public string headerText = "Suggestions";
		public bool sortedByPercent = false;
		public bool isAllGames = false;
		public bool isBetslip = false;
		public bool isZenteTecSingleGame = false;
		public SAOZenteTecView singleParlayView;

		/// <summary>
		/// The base class gets the user's primary book name, or "fanduel" when no preference is
		/// loaded.
		/// </summary>
		public SAOParlaySuggestionsTableDataSource(IBetSlipChangeListener listener) : base(DataManager.Manager?.userPreferenceData?.primaryBook?.name ?? "fanduel")
		{
			betSlipChangeListener = listener;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			// The base class builds every cell as a SAOPicksTableCell, so this cast holds; the
			// listener is set after the base has already run UpdateCell.
			SAOPicksTableCell cell = (SAOPicksTableCell)base.GetCell(tableView, indexPath);
			cell.betslipChangeListener = betSlipChangeListener;
			return cell;
		}

		public override nfloat GetHeightForHeader(UITableView tableView, nint section)
		{
			// Height and view agree: in the bet slip the header gets no height and no view.
			return isBetslip ? 0 : 44;
		}

		public override UIView GetViewForHeader(UITableView tableView, nint section)
		{
			if (isBetslip)
			{
				return null;
			}

			UIView header = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, 44));
			header.BackgroundColor = UIColor.White;

			UILabel title = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Bold), headerText, UITextAlignment.Left, Constants.Color.EBDarkText, 1);
			title.Frame = new CGRect(20, 0, tableView.Frame.Size.Width - 150, 44);
			header.AddSubview(title);

			UIButton sort = new UIButton();
			// The label names the current order, so it starts as "Sort: EV" because
			// sortedByPercent starts false.
			sort.SetTitle(sortedByPercent ? "Sort: %" : "Sort: EV", UIControlState.Normal);
			sort.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			sort.TitleLabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
			sort.Frame = new CGRect(tableView.Frame.Size.Width - 120, 7, 110, 30);
			sort.TouchUpInside += (sender, e) =>
			{
				sortedByPercent = !sortedByPercent;
				if (sortedByPercent)
				{
					// A supplied percentList replaces propsList as it is; only without one is the
					// current list resorted, highest percent first.
					propsList = percentList ?? propsList.OrderByDescending(arg => arg.percent).ToList();
				}
				else
				{
					// EV ordering ranks each leg by getEVFloat of its price and percent; with
					// evList null, sorting starts from whatever order propsList holds now.
					propsList = evList ?? propsList.OrderByDescending(arg => DataManager.Manager.getEVFloat(PIQManager.getOdds(arg), arg.percent)).ToList();
				}
				// Reloading redraws the rows and the header, so the button title follows the
				// toggle.
				tableView.ReloadData();
			};
			header.AddSubview(sort);

			return header;
		}
	}
}
