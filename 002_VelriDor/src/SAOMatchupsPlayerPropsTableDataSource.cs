	/*
	 * Feeds a UITableView with player prop odds grouped into sections, where each inner list of
	 * propList is one section and each element one row. Rows are drawn by a reused cell that
	 * receives its odds, the game and the hosting controller. Row heights and header labels depend
	 * on the "pregame" state of thisGame, or, when no game is set, of the props themselves. Header
	 * buttons re-sort one section in place and reload the table. Selecting a row finds that player
	 * in allProps and presents a player detail screen, so propList, allProps and thisGame must be
	 * filled before the table is shown.
	 */
	using CoreGraphics;
using Foundation;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;

namespace VelriDor {
	public class SAOMatchupsPlayerPropsTableDataSource : UITableViewSource {
		public SAOGame thisGame;
		public UIViewController myView;

		/// <summary>
		/// The constructor replaces this empty dictionary with its books argument, which defaults
		/// to null; the value is only handed on to the player detail screen.
		/// </summary>
		private Dictionary<string, SAOBookObject> myBooks = new Dictionary<string, SAOBookObject>();
		public Dictionary<string, SAOGibObject> oddsCompareGib;
		/// <summary>
		/// Set to true by the actual or projection sort and to false by the over sort; nothing in
		/// this class reads it.
		/// </summary>
		public bool sortActual;
		/// <summary>
		/// Flat list searched by player id when a row is selected, separate from the sectioned rows
		/// in propList.
		/// </summary>
		public List<SAOOdds> allProps = new List<SAOOdds>();
		public List<List<SAOOdds>> propList = new();

		public SAOMyGamesView myGamesView;

		public SAOMatchupsPlayerPropsTableDataSource(UIViewController view, Dictionary<string, SAOBookObject> books = null) {
			this.myView = view;

			myBooks = books;
		}

		public override nint RowsInSection(UITableView tableview, nint section) {
			// The section index is cast to int and used directly, so propList must hold an entry
			// for every section the table asks about.
			return this.propList[(int)section].Count;
		}

		public override nint NumberOfSections(UITableView tableView) {
			return this.propList.Count;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath) {
			NSString cellIdentifier = new NSString("SAOMatchupsPlayerPropsTableCell");
			SAOMatchupsPlayerPropsTableCell cell = tableView.DequeueReusableCell(cellIdentifier) as SAOMatchupsPlayerPropsTableCell;

			if (cell == null)
				cell = new SAOMatchupsPlayerPropsTableCell(cellIdentifier);

			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			// Gives the cell a back reference to this data source before it is filled.
			cell.dataSource = this;
			cell.UpdateCell(this.propList[indexPath.Section][indexPath.Row], thisGame, myView);

			return cell;
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath) {
			tableView.DeselectRow(indexPath, false);
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;

			tableView.BeginUpdates();
			tableView.EndUpdates();

			// Gathers every prop in allProps for the tapped row's player, across all sections;
			// only the first match is used, to supply the player id.
			var books = this.allProps.Where(arg => arg.player.id == this.propList[indexPath.Section][indexPath.Row].player.id).ToList();

			// ToList never returns null, so this test comes down to at least one match with a
			// non-null player id.
			if (books != null && books.Count > 0 && books[0]?.player?.id != null) {
				SAOPlayerDetailsView matchupsController = new SAOPlayerDetailsView(books[0].player.id.ToString(), myBooks, thisGame, oddsCompareGib);
				myView.PresentViewController(matchupsController, true, null);
			}
		}

		/// <summary>
		/// Pregame rows are 90 points and all others 115. When thisGame is set, its state decides
		/// for every row; otherwise each row's own state does, compared case-insensitively. For
		/// example, with no game and a row state of "PreGame", the lowered text "pregame" matches
		/// and the height is 90.
		/// </summary>
		public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath) {
			if (this.thisGame != null) {
				if (this.thisGame.state.ToLower().Equals("pregame")) {
					return new nfloat(90);
				}
			} else if (this.propList[indexPath.Section][indexPath.Row]?.state != null && this.propList[indexPath.Section][indexPath.Row].state.ToLower().Equals("pregame")) {
				return new nfloat(90);
			}

			// Return normal cell size:
			return new nfloat(115);
		}

		public override nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath) {
			return new nfloat(90);
		}

		public override UIView GetViewForHeader(UITableView tableView, nint section) {
			var myview = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, 30)) { BackgroundColor = UIColor.White };

			UILabel rowHeader = new UILabel();
			// Stays empty when the state matches none of pregame, postgame or live.
			rowHeader = new UILabel() { Text = "", TextAlignment = UITextAlignment.Left, TextColor = Constants.Color.EBDarkGray, Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold), Lines = 0 };
			rowHeader.Frame = new CGRect(10, 0, 150, 30);
			myview.AddSubview(rowHeader);

			UILabel actual = new UILabel();
			actual = new UILabel() { Text = "ACTUAL", TextAlignment = UITextAlignment.Center, TextColor = Constants.Color.EBDarkGray, Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold), Lines = 0 };
			// Defaults to pregame, so an unknown state or an empty section keeps the pregame
			// layout with the under column visible, while the label still reads "ACTUAL".
			string gameStatus = "pregame";
			if (thisGame != null) {
				if (thisGame.state.ToLower().Equals("pregame")) {
					gameStatus = "pregame";
					actual.Text = "PROJ";
					rowHeader.Text = "PREGAME";
				} else if (thisGame.state.ToLower().Equals("postgame")) {
					gameStatus = "postgame";
					rowHeader.Text = "POSTGAME";
				} else if (thisGame.state.ToLower().Equals("live")) {
					gameStatus = "live";
					rowHeader.Text = "LIVE";
				}
			} else {
				// With no game, the first prop of the section decides the header; an empty section
				// keeps the defaults.
				if (this.propList[(int)section].Count > 0) {
					if (this.propList[(int)section][0]?.state != null && this.propList[(int)section][0].state.ToLower().Equals("pregame")) {
						gameStatus = "pregame";
						actual.Text = "PROJ";
						rowHeader.Text = "PREGAME";
					} else if (this.propList[(int)section][0]?.state != null && this.propList[(int)section][0].state.ToLower().Equals("postgame")) {
						gameStatus = "postgame";
						rowHeader.Text = "POSTGAME";
					} else if (this.propList[(int)section][0]?.state != null && this.propList[(int)section][0].state.ToLower().Equals("live")) {
						gameStatus = "live";
						rowHeader.Text = "LIVE";
					}
				}
			}

			actual.Frame = new CGRect(tableView.Frame.Size.Width - 195, 0, 60, 30);
			myview.AddSubview(actual);

			UIButton actualButton = new UIButton();
			actualButton.Frame = new CGRect(tableView.Frame.Size.Width - 195, 0, 60, 30);
			myview.AddSubview(actualButton);
			actualButton.TouchUpInside += (sender, e) => {
				// The projection sort only runs when the user holds the product identified by the
				// lowered sport hashtag, "/" and the game id; otherwise the tap is ignored.
				if (actual.Text.Equals("PROJ")) {
					if (!DataManager.Manager.hasProductWithId((int)Constants.ProductType.SAO,
						DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/" + this.thisGame?.id
					)) {
						return;
					}
				}

				sortActual = true;
				if (actual.Text.Equals("PROJ")) {
					// Orders by the distance between projection and line, largest first; a missing
					// projection counts as a distance of 0. For example, a projection of 25.5
					// against a value of 22.5 gives 3. Ties are broken by value descending, then
					// by over ascending.
					this.propList[(int)section] = this.propList[(int)section].OrderByDescending(x => Math.Abs((x.projection.HasValue ? x.projection.Value : x.value) - x.value)).ThenByDescending(y => y.value).ThenBy(z => z.over).ToList();
				} else {
					// Outside pregame the button sorts by the current figure, highest first.
					this.propList[(int)section] = this.propList[(int)section].OrderByDescending(x => x.current).ThenByDescending(y => y.value).ThenBy(z => z.over).ToList();
				}
				// Reloading rebuilds the header views, so each new header gets fresh handlers
				// bound to its section.
				tableView.ReloadData();
			};

			UILabel underLbl = new UILabel();
			underLbl = new UILabel() { Text = "UNDER", TextAlignment = UITextAlignment.Center, TextColor = Constants.Color.EBDarkGray, Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold), Lines = 0 };
			underLbl.Frame = new CGRect(tableView.Frame.Size.Width - 132.5, 0, 60, 30);
			myview.AddSubview(underLbl);

			UILabel overLbl = new UILabel();
			overLbl = new UILabel() { Text = "OVER", TextAlignment = UITextAlignment.Center, TextColor = Constants.Color.EBDarkGray, Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold), Lines = 0 };
			overLbl.Frame = new CGRect(tableView.Frame.Size.Width - 70, 0, 60, 30);
			myview.AddSubview(overLbl);

			UIButton overButton = new UIButton();
			overButton.Frame = new CGRect(tableView.Frame.Size.Width - 70, 0, 60, 30);
			myview.AddSubview(overButton);
			overButton.TouchUpInside += (sender, e) => {
				sortActual = false;
				// Orders by line value descending, then by over ascending, then by current
				// descending.
				this.propList[(int)section] = this.propList[(int)section].OrderByDescending(x => x.value).ThenBy(y => y.over).ThenByDescending(z => z.current).ToList();
				tableView.ReloadData();
			};

			UIView borderBottom = new UIView();
			borderBottom.BackgroundColor = Constants.Color.SAOLightGray;
			borderBottom.Frame = new CGRect(0, 29, tableView.Frame.Size.Width, 1);
			myview.AddSubview(borderBottom);

			// Outside pregame the under column is dropped. The actual label and its sort button
			// move into its slot, and "OVER" is renamed "CLOSING". The over button stays on the
			// closing column.
			if (!gameStatus.Equals("pregame")) {
				actualButton.Frame = new CGRect(tableView.Frame.Size.Width - 132.5, 0, 60, 30);
				actual.Frame = new CGRect(tableView.Frame.Size.Width - 132.5, 0, 60, 30);
				underLbl.Hidden = true;
				overLbl.Text = "CLOSING";
			}

			return myview;
		}

		public override nfloat GetHeightForHeader(UITableView tableView, nint section) {
			return new nfloat(30);
		}
	}
}
