/*
 * Handles taps on the live-odds cells of a game summary and renders its scoring table. Each market
 * handler first passes its market to AppHelper.HandleBetClick, then asks the PIQManager whether
 * that market is now a bet, and restyles the cell from the answer. A selected cell turns dark with
 * white text and may get a check mark. A deselected cell falls back to gray, or to gold or winning
 * colours when it holds the best price. The logo loaders pair a test that matches a SAOTeamImage
 * to a team logo URL with a call that loads that logo into an image view. The table source turns a
 * list of sections of string rows into cells, with headers that show either an inning ordinal or
 * "Recent Plays" beside both team hashtags.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using UIKit;

using JallaTra.Core.Data;
using JallaTra.Core.Models;
using Foundation;
using ZenteTec;
using VelriDor;

namespace VelriDor
{
    public partial class SAOMatchupsGameSummary
    {
		private sealed partial class SpreadMarketHandlers
		{
			/// <summary>
			/// Toggles the away spread cell (scope.liveAway) after a tap and restyles it to match
			/// the resulting bet state.
			/// </summary>
			internal void OnSpreadTopClick(object sender, EventArgs args)
			{
				// The click is handled before the check below, so the styling follows whatever
				// state this call leaves.
				AppHelper.HandleBetClick(spreadTopMarket);

				// The shared manager is cast to the JallaTra PIQManager to reach CheckBet; the
				// cast throws if the instance is of another type.
				if (((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadTopMarket)) {
					scope.liveAway.BackgroundColor = Constants.Color.SAODarkTabColor;
					scope.liveAway.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
					liveAwaySpread.TextColor = UIColor.White;
					liveAwayOdds.TextColor = Constants.Color.SAOLosingScore;

					// The check mark is shown only when the market's book equals scope.bookname.
					// Markets from other books highlight without a check.
					if (spreadTopMarket.book.Equals(scope.bookname))
					{
						// Adding the check as a subview again on each selecting tap re-parents the
						// same view rather than duplicating it.
						scope.liveAway.AddSubview(spreadTopCheck);
						spreadTopCheck.Hidden = false;
					}
				} else {
					// The check is removed first, whether or not it was shown, so a deselected
					// cell never keeps it.
					spreadTopCheck.RemoveFromSuperview();
					scope.liveAway.BackgroundColor = Constants.Color.SAOLightGray;
					scope.liveAway.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					liveAwaySpread.TextColor = Constants.Color.EBDarkText;
					liveAwayOdds.TextColor = Constants.Color.EBDarkText;

					// When the cell is not flagged best, DataManager decides whether it still
					// earns the gold highlight; if that call returns false, the cell stays gray.
					if (!best_away) {
						// Compares against the current-odds spread comparison; the top handler
						// passes false in the third argument and the bottom handler passes true.
						if (DataManager.Manager.isBestSpread(scope.summary.thisGame?.odds?.current?.spread?.comparison,
						                                     scope.theseOdds?.live?.spread,
						                                     false,
						                                     scope.bookname,
						                                     true)) {
							scope.liveAway.BackgroundColor = Constants.Color.SAOGoldBG;
							scope.liveAway.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
						}
					} else {
						// A cell flagged best always gets the winning colours, and no isBestSpread
						// lookup is made.
						scope.liveAway.BackgroundColor = Constants.Color.SAOWinningBackground;
						scope.liveAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
					}
				}
			}

			/// <summary>
			/// Mirrors OnSpreadTopClick for the home spread cell (scope.liveHome) and uses the
			/// best_home flag.
			/// </summary>
			internal void OnSpreadBottomClick(object sender, EventArgs args)
			{
				AppHelper.HandleBetClick(spreadBottomMarket);

				if (((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadBottomMarket)) {
					scope.liveHome.BackgroundColor = Constants.Color.SAODarkTabColor;
					scope.liveHome.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
					liveHomeSpread.TextColor = UIColor.White;
					liveHomeOdds.TextColor = Constants.Color.SAOLosingScore;

					if (spreadBottomMarket.book.Equals(scope.bookname))
					{
						scope.liveHome.AddSubview(spreadBottomCheck);
						spreadBottomCheck.Hidden = false;
					}
				} else {
					spreadBottomCheck.RemoveFromSuperview();
					scope.liveHome.BackgroundColor = Constants.Color.SAOLightGray;
					scope.liveHome.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					liveHomeSpread.TextColor = Constants.Color.EBDarkText;
					liveHomeOdds.TextColor = Constants.Color.EBDarkText;

					if (!best_home) {
						if (DataManager.Manager.isBestSpread(scope.summary.thisGame?.odds?.current?.spread?.comparison,
						                                     scope.theseOdds?.live?.spread,
						                                     true,
						                                     scope.bookname,
						                                     true)) {
							scope.liveHome.BackgroundColor = Constants.Color.SAOGoldBG;
							scope.liveHome.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
						}
					} else {
						scope.liveHome.BackgroundColor = Constants.Color.SAOWinningBackground;
						scope.liveHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
					}
				}
			}
		}

		/// <summary>
		/// Holds the views, markets and flags for the over/under taps. These restyle the same
		/// scope.liveAway and scope.liveHome containers that the spread handlers use.
		/// </summary>
		private sealed class TotalMarketHandlers
		{
			public UIImageView totalTopCheck;
			public UIImageView totalBottomCheck;
			public SAOParlayMarket overMarket;
			public UILabel liveOver;
			public UILabel liveOverOdds;
			public bool best_over;
			public SAOParlayMarket underMarket;
			public UILabel liveUnder;
			public UILabel liveUnderOdds;
			public bool best_under;
			/// <summary>
			/// Shared context that supplies the containers, the book name and the game odds used by
			/// both handlers.
			/// </summary>
			public LiveOddsScope scope;

			/// <summary>
			/// The over tap drives the away-side container, and its check is compared against the
			/// market's book as-is.
			/// </summary>
			internal void OnOverClick(object sender, EventArgs args)
			{
				AppHelper.HandleBetClick(overMarket);

				if (((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(overMarket))
				{
					scope.liveAway.BackgroundColor = Constants.Color.SAODarkTabColor;
					scope.liveAway.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
					liveOver.TextColor = UIColor.White;
					liveOverOdds.TextColor = Constants.Color.SAOLosingScore;

					if (overMarket.book.Equals(scope.bookname))
					{
						scope.liveAway.AddSubview(totalTopCheck);
						totalTopCheck.Hidden = false;
					}
				} else {
					totalTopCheck.RemoveFromSuperview();
					scope.liveAway.BackgroundColor = Constants.Color.SAOLightGray;
					scope.liveAway.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					liveOver.TextColor = Constants.Color.EBDarkText;
					liveOverOdds.TextColor = Constants.Color.EBDarkText;

					if (!best_over) {
						// Totals read the live-odds comparison (odds.live.total), while the spread
						// handlers read current odds; over passes true here and under passes
						// false.
						if (DataManager.Manager.isBestTotal(scope.summary.thisGame?.odds?.live?.total?.comparison,
						                                    scope.theseOdds?.live?.total,
						                                    true,
						                                    scope.bookname,
						                                    true)) {
							scope.liveAway.BackgroundColor = Constants.Color.SAOGoldBG;
							scope.liveAway.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
						}
					} else {
						scope.liveAway.BackgroundColor = Constants.Color.SAOWinningBackground;
						scope.liveAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
					}
				}
			}

			/// <summary>
			/// Same flow as OnOverClick, applied to the home container, the under labels and
			/// best_under.
			/// </summary>
			internal void OnUnderClick(object sender, EventArgs args)
			{
				AppHelper.HandleBetClick(underMarket);

				if (((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(underMarket))
				{
					scope.liveHome.BackgroundColor = Constants.Color.SAODarkTabColor;
					scope.liveHome.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
					liveUnder.TextColor = UIColor.White;
					liveUnderOdds.TextColor = Constants.Color.SAOLosingScore;

					if (underMarket.book.Equals(scope.bookname))
					{
						scope.liveHome.AddSubview(totalBottomCheck);
						totalBottomCheck.Hidden = false;
					}
				} else {
					totalBottomCheck.RemoveFromSuperview();
					scope.liveHome.BackgroundColor = Constants.Color.SAOLightGray;
					scope.liveHome.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					liveUnder.TextColor = Constants.Color.EBDarkText;
					liveUnderOdds.TextColor = Constants.Color.EBDarkText;

					if (!best_under) {
						if (DataManager.Manager.isBestTotal(scope.summary.thisGame?.odds?.live?.total?.comparison,
						                                    scope.theseOdds?.live?.total,
						                                    false,
						                                    scope.bookname,
						                                    true)) {
							scope.liveHome.BackgroundColor = Constants.Color.SAOGoldBG;
							scope.liveHome.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
						}
					} else {
						scope.liveHome.BackgroundColor = Constants.Color.SAOWinningBackground;
						scope.liveHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
					}
				}
			}
		}

		/// <summary>
		/// The moneyline handlers restyle the odds label itself rather than the scope container,
		/// but they still attach the check to the container.
		/// </summary>
		private sealed class MoneylineMarketHandlers
		{
			public SAOParlayMarket moneylineTopMarket;
			public UILabel liveAwayMoney;
			public UIImageView moneylineTopCheck;
			public bool best_away;
			public SAOParlayMarket moneylineBottomMarket;
			public UILabel liveHomeMoney;
			public UIImageView moneylineBottomCheck;
			public bool best_home;
			public LiveOddsScope scope;

			/// <summary>
			/// On deselect no best-price lookup is made; only the best_away flag picks gray or
			/// winning colours.
			/// </summary>
			internal void OnMoneylineTopClick(object sender, EventArgs args)
			{
				AppHelper.HandleBetClick(moneylineTopMarket);

				if (((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineTopMarket))
				{
					liveAwayMoney.BackgroundColor = Constants.Color.SAODarkTabColor;
					liveAwayMoney.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
					liveAwayMoney.TextColor = UIColor.White;

					// The book name is lowercased before comparing, unlike the spread and total
					// handlers. A null book throws here.
					if (moneylineTopMarket.book.ToLower().Equals(scope.bookname))
					{
						scope.liveAway.AddSubview(moneylineTopCheck);
						moneylineTopCheck.Hidden = false;
					}
				}
				else {
					// Both branches hide the check instead of removing it, so it stays a subview
					// of scope.liveAway.
					if (!best_away) {
						moneylineTopCheck.Hidden = true;
						liveAwayMoney.BackgroundColor = Constants.Color.SAOLightGray;
						liveAwayMoney.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
						liveAwayMoney.TextColor = Constants.Color.EBDarkText;
					} else {
						moneylineTopCheck.Hidden = true;
						liveAwayMoney.BackgroundColor = Constants.Color.SAOWinningBackground;
						liveAwayMoney.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						liveAwayMoney.TextColor = Constants.Color.EBDarkText;
					}
				}
			}

			/// <summary>
			/// Mirrors OnMoneylineTopClick for the home label, its check and best_home.
			/// </summary>
			internal void OnMoneylineBottomClick(object sender, EventArgs args)
			{
				AppHelper.HandleBetClick(moneylineBottomMarket);

				if (((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineBottomMarket))
				{
					liveHomeMoney.BackgroundColor = Constants.Color.SAODarkTabColor;
					liveHomeMoney.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
					liveHomeMoney.TextColor = UIColor.White;

					if (moneylineBottomMarket.book.ToLower().Equals(scope.bookname))
					{
						scope.liveHome.AddSubview(moneylineBottomCheck);
						moneylineBottomCheck.Hidden = false;
					}
				}
				else {
					if (!best_home) {
						moneylineBottomCheck.Hidden = true;
						liveHomeMoney.BackgroundColor = Constants.Color.SAOLightGray;
						liveHomeMoney.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
						liveHomeMoney.TextColor = Constants.Color.EBDarkText;
					} else {
						moneylineBottomCheck.Hidden = true;
						liveHomeMoney.BackgroundColor = Constants.Color.SAOWinningBackground;
						liveHomeMoney.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						liveHomeMoney.TextColor = Constants.Color.EBDarkText;
					}
				}
			}
		}

		/// <summary>
		/// Pairs a possession logo view with its team, so an arriving image can be matched and
		/// loaded.
		/// </summary>
		private sealed class PossessionLogoLoader
		{
			public UIImageView possessionTeamLogo;
			public SAOTeam team;

			/// <summary>
			/// Returns true only when the image URL equals the team logo. A null team compares
			/// against null and gives false, and a null teamurl throws.
			/// </summary>
			internal bool MatchesTeamLogo(SAOTeamImage image)
			{
				return image.teamurl.Equals(team?.logo);
			}

			/// <summary>
			/// Unlike MatchesTeamLogo, this dereferences team directly and throws when it is null.
			/// </summary>
			internal void LoadTeamLogo()
			{
				SAOImageManager.Instance.getTeamData(team.logo, possessionTeamLogo);
			}
		}

		/// <summary>
		/// Does the same job for the game's home and away logos; every member here assumes that
		/// game and both teams are non-null.
		/// </summary>
		private sealed class GameLogoLoader
		{
			public SAOGame game;
			public UIImageView home_logo;
			public UIImageView away_logo;

			/// <summary>
			/// Compares by string equality, so the URLs must match exactly, including case.
			/// </summary>
			internal bool MatchesHomeLogo(SAOTeamImage image)
			{
				return image.teamurl.Equals(game.home.logo);
			}

			internal void LoadHomeLogo()
			{
				SAOImageManager.Instance.getTeamData(game.home.logo, home_logo);
			}

			internal bool MatchesAwayLogo(SAOTeamImage image)
			{
				return image.teamurl.Equals(game.away.logo);
			}

			internal void LoadAwayLogo()
			{
				SAOImageManager.Instance.getTeamData(game.away.logo, away_logo);
			}
		}
    }

	/// <summary>
	/// The outer list holds the sections and each inner list holds the row strings for that
	/// section. The data is filled in from outside through the public field.
	/// </summary>
	public class SAOScoringSummaryTableDataSource : UITableViewSource
	{
		private SAOGame thisGame;
		/// <summary>
		/// When true, every section header reads "Recent Plays" instead of an inning label.
		/// </summary>
		public bool recentPlays = false;
		public List<List<string>> scoringList = new List<List<string>>();

        public SAOScoringSummaryTableDataSource(SAOGame game){
			thisGame = game;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			// Throws if the table asks for a section beyond scoringList; the section count and the
			// list must stay in step.
			return scoringList[(int)section].Count;
		}

		public override nint NumberOfSections(UITableView tableView)
		{
			return scoringList.Count;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			// Cells are reused under one identifier and created only when the queue returns none.
			var cellId = new NSString("SAOScoringSummaryTableCell");
			var cell = tableView.DequeueReusableCell(cellId) as SAOScoringSummaryTableCell;

			if (cell == null)
			{
				cell = new SAOScoringSummaryTableCell(cellId);
			}

            // Set on every cell request, so the table shows no separators whatever style it
            // started with.
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;

			// Each cell receives the whole game plus the one string for its row.
			cell.UpdateCell(thisGame, scoringList[indexPath.Section][indexPath.Row]);

			return cell;
		}

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			// The row is deselected without animation, so taps leave no highlight.
			tableView.DeselectRow(indexPath, false);
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			// An empty update block makes the table re-query row heights; with the fixed height of
			// 50, nothing resizes.
			tableView.BeginUpdates();
			tableView.EndUpdates();
		}

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
            return 50;
		}

        public override nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath) {
            return 50;
		}

		public override UIView GetViewForHeader(UITableView tableView, nint section)
		{
			// A 30-point header whose last point row holds a 1-point border line (y = 29).
			var HeaderView = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, 30));
			HeaderView.BackgroundColor = UIColor.White;

			var border = new UIView();
			border.BackgroundColor = Constants.Color.SAOTableBG;
			border.Frame = new CGRect(0, 29, tableView.Frame.Size.Width, 1);
			HeaderView.AddSubview(border);

			// The first label's text depends on recentPlays; its frame is 100 wide at x = 10 in
			// both branches.
			var headerLabelOne = new UILabel();
            if (recentPlays) {
                headerLabelOne = new UILabel();
				headerLabelOne.Text = "Recent Plays";
                headerLabelOne.TextAlignment = UITextAlignment.Left;
                headerLabelOne.TextColor = Constants.Color.EBDarkText;
                headerLabelOne.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
                headerLabelOne.Lines = 1;
                headerLabelOne.Frame = new CGRect(10, 0, 100, 30);
                HeaderView.AddSubview(headerLabelOne);
            } else {
                headerLabelOne = new UILabel();
                headerLabelOne.Text = InningLabel(section);
                headerLabelOne.TextAlignment = UITextAlignment.Left;
                headerLabelOne.TextColor = Constants.Color.EBDarkText;
                headerLabelOne.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
                headerLabelOne.Lines = 1;
                headerLabelOne.Frame = new CGRect(10, 0, 100, 30);
                HeaderView.AddSubview(headerLabelOne);
            }

			var headerLabel = new UILabel();
			headerLabel = new UILabel();
            headerLabel.Text = thisGame.away.hashtag;
            headerLabel.TextAlignment = UITextAlignment.Center;
            headerLabel.TextColor = Constants.Color.EBDarkText;
			headerLabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
			headerLabel.Lines = 1;
            // The two 35-point hashtag columns sit flush right. On a 320-wide table the away label
            // starts at 250 and the home label at 285.
            headerLabel.Frame = new CGRect(HeaderView.Frame.Size.Width - 70, 0, 35, 30);
			HeaderView.AddSubview(headerLabel);

			var headerLabelTwo = new UILabel();
            headerLabelTwo = new UILabel();
            headerLabelTwo.Text = thisGame.home.hashtag;
            headerLabelTwo.TextAlignment = UITextAlignment.Center;
            headerLabelTwo.TextColor = Constants.Color.EBDarkText;
            headerLabelTwo.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
            headerLabelTwo.Lines = 1;
            headerLabelTwo.Frame = new CGRect(HeaderView.Frame.Size.Width - 35, 0, 35, 30);
            HeaderView.AddSubview(headerLabelTwo);

			return HeaderView;
		}

		/// <summary>
		/// Matches the 30-point frame built in GetViewForHeader.
		/// </summary>
		public override nfloat GetHeightForHeader(UITableView tableView, nint section)
		{
            return 30;
		}

		/// <summary>
		/// Builds an ordinal from the zero-based section. Section 0 gives "1st Inning" and section
		/// 21 gives n = 22, "22nd Inning".
		/// </summary>
		private static string InningLabel(nint section)
		{
			int n = (int)section + 1;
			// Endings 11 to 13 take "th" before the last digit is checked, so section 10 gives
			// "11th" and section 111 gives "112th".
			string suffix = (n % 100 >= 11 && n % 100 <= 13) ? "th"
				: n % 10 == 1 ? "st"
				: n % 10 == 2 ? "nd"
				: n % 10 == 3 ? "rd"
				: "th";
			return n + suffix + " Inning";
		}
	}
}
