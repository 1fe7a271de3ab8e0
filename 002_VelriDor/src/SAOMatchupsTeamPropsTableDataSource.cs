	/*
	 * Feeds a single-section UITableView with team prop odds held in propList. The constructor
	 * adds a hidden odds overlay to the parent controller's view. Selecting a row builds a
	 * one-market request and a team-level pick from thisGame and shows that overlay. The header
	 * splits the width right of the team column into ACTUAL, ODDS and PROP columns. Tapping ACTUAL
	 * or PROP re-sorts propList, moves a down arrow to that column and reloads. sortActual keeps
	 * the last choice so that rebuilt headers place the arrow again.
	 */
	using static VelriDor.Constants;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using System.Collections.Generic;
using System.Linq;
using UIKit;

namespace VelriDor {
	public class SAOMatchupsTeamPropsTableDataSource : UITableViewSource {
		public SAOGame thisGame;

		private Dictionary<string, SAOGibObject> oddsCompareGib;
		public bool sortActual;
		private Dictionary<string, SAOBookObject> mybooks;
		public UIViewController parent;
		public SAOPremiumPickOdds oddsView;

		public List<SAOOdds> propList = new List<SAOOdds>();

		public SAOMatchupsTeamPropsTableDataSource(UIViewController main, Dictionary<string, SAOGibObject> gib, Dictionary<string, SAOBookObject> books) {
			this.oddsCompareGib = gib;
			this.parent = main;
			this.mybooks = books;

			// Built once per data source from the parent's current frame, 90 points shorter than
			// the parent, so the parent view must already have its size when this runs.
			oddsView = new SAOPremiumPickOdds((float)this.parent.View.Frame.Size.Width, (float)this.parent.View.Frame.Size.Height - 90);
			oddsView.view.Frame = new CGRect(0, 0, this.parent.View.Frame.Size.Width, this.parent.View.Frame.Size.Height - 90);
			this.parent.View.AddSubview(oddsView.view);
			oddsView.view.Hidden = true;
		}

		public override nint RowsInSection(UITableView tableview, nint section) {
			return this.propList.Count;
		}

		public override nint NumberOfSections(UITableView tableView) {
			return 1;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath) {
			NSString cellIdentifier = new NSString("SAOMatchupsTeamPropsTableCell");
			SAOMatchupsTeamPropsTableCell cell = tableView.DequeueReusableCell(cellIdentifier) as SAOMatchupsTeamPropsTableCell;

			if (cell == null)
				cell = new SAOMatchupsTeamPropsTableCell(cellIdentifier);

			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			cell.UpdateCell(this.propList[indexPath.Row], thisGame, DataManager.Manager.PreferredSport.Hashtag.ToLower());

			return cell;
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath) {
			tableView.DeselectRow(indexPath, false);
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;

			tableView.BeginUpdates();
			tableView.EndUpdates();

			// Guards against a selection index beyond the current list, for example after the list
			// was replaced.
			if (this.propList.Count > indexPath.Row) {
				//When a Picks Odds dialog needs to be opened
				SAOOddsCompareExpertPick pick = setupExpertPick(this.propList[indexPath.Row]);

				// The overlay is given only the selected odds as its market, along with the game
				// and the book dictionary.
				SAOMarketOddsData marketData = new SAOMarketOddsData();
				marketData.this_event = this.thisGame;
				marketData.books = this.mybooks;
				marketData.markets = new List<SAOOdds>();
				marketData.markets.Add(this.propList[indexPath.Row]);
				oddsView.getWidgetUI(marketData, pick, this.oddsCompareGib, this.thisGame);
				this.oddsView.view.Hidden = false;
			}
		}

		/// <summary>
		/// Reads thisGame's id and sport, so thisGame must not be null here. The empty player and
		/// player_prop = false mark the pick as team level, and its type is the odds stat.
		/// </summary>
		private SAOOddsCompareExpertPick setupExpertPick(SAOOdds odds) {
			SAOOddsCompareExpertPick pick = new SAOOddsCompareExpertPick();
			pick.game_id = this.thisGame.id.ToString();
			pick.player = "";
			pick.player_prop = false;
			pick.sport = this.thisGame.sport;
			pick.type = odds.stat;
			return pick;
		}

		/// <summary>
		/// Pregame rows are 60 points and all others 80, decided by thisGame's state when set,
		/// otherwise by the row's own state.
		/// </summary>
		public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath) {
			if (this.thisGame != null) {
				if (this.thisGame.state.ToLower().Equals("pregame")) {
					return new nfloat(60);
				}
			} else {
				if (this.propList[(int)indexPath.Row]?.state != null && this.propList[(int)indexPath.Row].state.ToLower().Equals("pregame")) {
					return new nfloat(60);
				}
			}

			// Return normal cell size:
			return new nfloat(80);
		}

		public override nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath) {
			return new nfloat(60);
		}

		public override UIView GetViewForHeader(UITableView tableView, nint section) {
			var myview = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, 30)) { BackgroundColor = UIColor.White };
			UILabel teamLabel = new UILabel();

			UILabel overLabel = new UILabel();
			UILabel actualLabel = new UILabel();

			UILabel propLabel = new UILabel();
			UIImageView arrow = new UIImageView();
			arrow.Image = UIImage.FromBundle("arrow_down");
			myview.AddSubview(arrow);

			teamLabel = new UILabel() { Text = "TEAM", TextAlignment = UITextAlignment.Left, TextColor = Color.EBDarkGray, Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold), Lines = 0 };
			teamLabel.Frame = new CGRect(10, 0, 150, 30);
			myview.AddSubview(teamLabel);

			// Splits the space right of the first 165 points into three equal columns. For
			// example, a width of 375 gives (375 - 165) / 3 = 70, with columns at x 165, 235 and
			// 305.
			float buttonWidth = (float)(((tableView.Frame.Size.Width - 165) / 3) - 0);

			float currentX = 165;

			actualLabel = new UILabel() { Text = "ACTUAL", TextAlignment = UITextAlignment.Center, TextColor = Color.EBDarkGray, Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold), Lines = 0 };
			actualLabel.Frame = new CGRect(currentX, 0, buttonWidth, 30);
			myview.AddSubview(actualLabel);

			UIButton actualButton = new UIButton();
			actualButton.Frame = new CGRect(currentX, 0, buttonWidth, 30);
			myview.AddSubview(actualButton);
			actualButton.TouchUpInside += (sender, e) => {
				// The arrow sits 15 points in from the right edge of the ACTUAL column, but 20
				// points in for PROP.
				arrow.Frame = new CGRect(actualButton.Frame.X + buttonWidth - 15, 10, 10, 10);
				sortActual = true;
				// Sorts by the current figure descending, then by value descending, then by over
				// ascending.
				this.propList = this.propList.OrderByDescending(x => x.current).ThenByDescending(y => y.value).ThenBy(z => z.over).ToList();
				tableView.ReloadData();
			};

			// Each reload rebuilds this header, so the arrow's start position is restored from
			// sortActual.
			if (sortActual) {
				arrow.Frame = new CGRect(currentX + buttonWidth - 15, 10, 10, 10);
			}

			currentX += buttonWidth;

			overLabel = new UILabel() { Text = "ODDS", TextAlignment = UITextAlignment.Center, TextColor = Color.EBDarkGray, Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold), Lines = 0 };
			overLabel.Frame = new CGRect(currentX, 0, buttonWidth, 30);
			myview.AddSubview(overLabel);

			currentX += buttonWidth;

			propLabel = new UILabel() { Text = "PROP", TextAlignment = UITextAlignment.Center, TextColor = Color.EBDarkGray, Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold), Lines = 0 };
			propLabel.Frame = new CGRect(currentX, 0, buttonWidth, 30);
			myview.AddSubview(propLabel);

			if (!sortActual) {
				arrow.Frame = new CGRect(currentX + buttonWidth - 20, 10, 10, 10);
			}

			UIButton propButton = new UIButton();
			propButton.Frame = new CGRect(currentX, 0, buttonWidth, 30);
			myview.AddSubview(propButton);
			propButton.TouchUpInside += (sender, e) => {
				arrow.Frame = new CGRect(propButton.Frame.X + buttonWidth - 20, 10, 10, 10);
				sortActual = false;
				// Sorts by line value descending, then by over ascending, then by current
				// descending.
				this.propList = this.propList.OrderByDescending(x => x.value).ThenBy(y => y.over).ThenByDescending(z => z.current).ToList();
				tableView.ReloadData();
			};

			UIView borderBottom = new UIView();
			borderBottom.BackgroundColor = Color.SAOLightGray;
			borderBottom.Frame = new CGRect(0, 29, tableView.Frame.Size.Width, 1);
			myview.AddSubview(borderBottom);

			return myview;
		}

		public override nfloat GetHeightForHeader(UITableView tableView, nint section) {
			return new nfloat(30);
		}
	}
}
