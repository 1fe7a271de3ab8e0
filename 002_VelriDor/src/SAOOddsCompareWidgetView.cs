/*
 * Builds the odds-comparison widget views: a player-prop, team-prop or game view with a toggle
 * header, a fixed left column (betScroll), a grid with one 44.5-pt column per book (oddsScroll), a
 * header row of book logos (sitesScroll) and a hidden best-odds panel (bestOdds). Each public
 * builder frames the shared instance fields, wires scroll syncing, picks the matching SAOOdds and
 * then calls setupBets or setupTeams, setupOdds and setupBestOdds on the calling thread. It then
 * calls setupSites through Task.Run, and setupSites hops back to the main thread. Cell taps either
 * toggle a parlay market through AppHelper.HandleBetClick and repaint from PIQManager.CheckBet, or
 * open an external link through openAffiliatePage.
 */
using System;
using Foundation;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using UIKit;
using CoreGraphics;
using Firebase.Analytics;
using JallaTra.Core.Data;
using PIQManager = JallaTra.Core.Data.PIQManager;
using JallaTra.Core.Models;

namespace VelriDor
{
	/// <summary>
	/// Scroll views, labels and banner views are created once per instance and only re-framed by
	/// each builder. Builder calls on one instance therefore share these child views, and UIKit
	/// moves a view that is added to a new content view, since a view has only one superview.
	/// </summary>
	public class SAOOddsCompareWidgetView
	{
		/// <summary>
		/// Set by every builder. setupBets uses it as fallback text, setupOdds passes it into each
		/// parlay market, and getGameOddsCompare uses its state to choose live or current odds.
		/// </summary>
		SAOGame thisGame;
		/// <summary>
		/// Book key to book; both setupOdds and setupSites walk this dictionary in its enumeration
		/// order and step 44.5 pt per entry, which is what keeps each logo above its own odds
		/// column.
		/// </summary>
		Dictionary<string, SAOBookObject> myBooks = new Dictionary<string, SAOBookObject>();
		/// <summary>
		/// Fixed-width left column holding the bet or team description; its vertical offset is
		/// mirrored to oddsScroll.
		/// </summary>
		UIScrollView betScroll = new UIScrollView();
		/// <summary>
		/// Grid of per-book odds cells; its vertical offset is copied to betScroll and its
		/// horizontal offset to sitesScroll.
		/// </summary>
		UIScrollView oddsScroll = new UIScrollView();
		/// <summary>
		/// Panel that sits exactly over oddsScroll's frame and shows only the best top and bottom
		/// prices; it starts hidden and addToggle swaps it in.
		/// </summary>
		UIView bestOdds = new UIView();
		/// <summary>
		/// One-row strip of 40-pt book logos above the grid, scrolled horizontally in step with
		/// oddsScroll.
		/// </summary>
		UIScrollView sitesScroll = new UIScrollView();
		/// <summary>
		/// Left column width: 200 for prop views. getGameOddsCompare sets it to 130, and nothing
		/// here sets it back, so later builder calls on the same instance keep 130.
		/// </summary>
		int betWidth = 200;
		/// <summary>
		/// Grid height: 92.5 fits two 40-pt cell rows (top at 3.5, bottom at 47). A golf call sets
		/// it to 45 for a single row, and nothing here restores it.
		/// </summary>
		float betHeight = 92.5f;

		/// <summary>
		/// Read only by openAffiliatePage, which takes the "STATE" setting and passes it on when
		/// building a link.
		/// </summary>
		protected readonly ISettingsManager SettingsManager = new SettingsManager();

		/// <summary>
		/// Empty by design of the class: nothing is laid out until one of the three
		/// get...OddsCompare builders runs.
		/// </summary>
		public SAOOddsCompareWidgetView ()
		{

		}

		/// <summary>
		/// Banner views that explain tap-to-send. They are added only when isLegalState passes and
		/// the allgames flag is set, which is also when the layout shifts down by 51 pt.
		/// </summary>
		UIImageView fanduel_export_bg = new UIImageView();
		UIImageView fanduel_export_new = new UIImageView();
		UILabel fanduel_export_label = new UILabel();
		UIImageView fanduel_export_arrow = new UIImageView();

		UIColor blue = UIColor.Clear.FromHexString("0C64B0", 1.0f);

		/// <summary>
		/// Header label over the best-odds panel; each builder creates it hidden and the toggle
		/// buttons show or hide it.
		/// </summary>
		UILabel oddsLabel = new UILabel();

		/// <summary>
		/// The gib dictionary from the last builder call, kept so tap handlers created later can
		/// pass it to openAffiliatePage.
		/// </summary>
		Dictionary<string, SAOGibObject> myOddsCompareGib;
		/// <summary>
		/// Adds a 150 x 25 pill centered at the top of content, holding two 75-pt buttons. Each
		/// button's handler repaints both buttons and flips visibility between the full grid
		/// (oddsScroll plus sitesScroll) and the best-odds view (bestOdds plus oddsLabel). It
		/// captures the shared fields, so it must run after those fields exist but can run before
		/// their frames are set.
		/// </summary>
		void addToggle(UIView content)
		{
			UIView toggle = new UIView();
			toggle.BackgroundColor = UIColor.Clear.FromHexString("91b7fc", 1.0f);
			// Centered horizontally: for a 375-pt content width the pill starts at 375/2 - 75 =
			// 112.5 and ends at 262.5.
			toggle.Frame = new CGRect((content.Frame.Size.Width/2)-75, 5, 150, 25);
			toggle.Layer.CornerRadius = 12.5f;
			toggle.ClipsToBounds = true;

			content.AddSubview(toggle);

			// We need to start with the appropriate color
			UIColor selected = Constants.Color.SAOLightAccent;

			// Starts in the selected colors, matching the starting state in which bestOdds and
			// oddsLabel are hidden and the full grid is visible.
			UIButton all_odds = new UIButton();
			all_odds.SetTitle("ALL ODDS", UIControlState.Normal);
			all_odds.SetBackgroundColor(selected);
			all_odds.SetTitleColor(UIColor.White, UIControlState.Normal);
			all_odds.TitleLabel.Font = UIFont.SystemFontOfSize (10, UIFontWeight.Semibold);
			all_odds.Frame = new CGRect (0, 0, 75, 25);
			all_odds.Layer.CornerRadius = 12.5f;
			all_odds.ClipsToBounds = true;  
			toggle.AddSubview(all_odds);

			UIButton best_odds = new UIButton();
			best_odds.SetTitle("BEST ODDS", UIControlState.Normal);
			best_odds.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
			best_odds.TitleLabel.Font = UIFont.SystemFontOfSize (10, UIFontWeight.Semibold);
			best_odds.SetBackgroundColor(UIColor.Clear);
			best_odds.Frame = new CGRect (75, 0, 75, 25);
			best_odds.Layer.CornerRadius = 12.5f;
			best_odds.ClipsToBounds = true;  
			toggle.AddSubview(best_odds);

			// All-odds mode: shows the per-book grid and its logo header and hides the best-odds
			// panel and its label.
			all_odds.TouchUpInside += (sender, e) => {
				all_odds.SetBackgroundColor(selected);
				best_odds.SetBackgroundColor(UIColor.Clear);

				all_odds.SetTitleColor(UIColor.White, UIControlState.Normal);
				best_odds.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);

				oddsLabel.Hidden = true;
				bestOdds.Hidden = true;
				oddsScroll.Hidden = false;
				sitesScroll.Hidden = false;
			};
			// Best-odds mode: the reverse of the all-odds handler, hiding the grid and logo row so
			// only the bestOdds panel built by setupBestOdds shows.
			best_odds.TouchUpInside += (sender, e) => {
				all_odds.SetBackgroundColor(UIColor.Clear);
				best_odds.SetBackgroundColor(selected);

				all_odds.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				best_odds.SetTitleColor(UIColor.White, UIControlState.Normal);

				oddsLabel.Hidden = false;
				oddsScroll.Hidden = true;
				sitesScroll.Hidden = true;
				bestOdds.Hidden = false;
			};
		}
		/// <summary>
		/// Builds the widget for one player prop and returns its root view, or null when the game
		/// has no player props. The match is the first prop whose stat equals oddsCompareData.type
		/// and whose "first last" player name equals oddsCompareData.player, both compared after
		/// lowercasing. A non-null golf object switches to a single 45-pt row, moneyline-style
		/// cells, no toggle and a blank projection header.
		/// </summary>
		public UIView getPlayerPropOddsCompare(Dictionary<string, SAOGibObject> gib, SAOGame game, SAOOddsCompareExpertPick oddsCompareData, float width, Dictionary<string,SAOBookObject> books, bool allgames = false, SAOGolfOddsObject golf = null)
		{
			// betHeight is an instance field, so this also shrinks frames and content sizes that
			// setupOdds computes later in this call.
			if (golf != null) {
				betHeight = 45;
			}
			// Vertical shift for the banner row. isLegalState returns true for any input, so the
			// shift is 51 whenever allgames is true and 0 otherwise.
			var extra = 0;
			if (isLegalState(gib)) {
				if (allgames) {
					extra = 51;
				}
			}
			// Height example: 85 + 92.5 + 51 = 228.5 with the banner, 177.5 without it, and 85 +
			// 45 = 130 for golf without the banner.
			CGSize total = new CGSize(width, 85+betHeight+extra);
			UIView content = new UIView();
			content.Frame = new CGRect (0, 0, total.Width, total.Height);
			if (isLegalState(gib)) {
				if (allgames) {
					fanduel_export_bg.Image = UIImage.FromBundle("fanduel_export_bg");
					fanduel_export_new.Image = UIImage.FromBundle("fanduel_new");
					fanduel_export_label.Text = "Click any FanDuel odds to send the bet directly to your bet slip in the FanDuel app!";
					fanduel_export_label.Font = UIFont.SystemFontOfSize(11);
					fanduel_export_label.TextColor = UIColor.White;
					fanduel_export_label.Lines = 0;
	
					fanduel_export_arrow.Image = UIImage.FromBundle("fd_arrow");
		
					content.AddSubview(fanduel_export_bg);
					content.AddSubview(fanduel_export_new);
					content.AddSubview(fanduel_export_label);
					content.AddSubview(fanduel_export_arrow);
					fanduel_export_bg.Frame = new CGRect (0, 40, total.Width, 45);
					fanduel_export_new.Frame = new CGRect (10, 52, 40, 25);
					fanduel_export_label.Frame = new CGRect (60, 40, total.Width-70, 45);
					// With betWidth 200 the arrow's x is 200 - 6.5 + 44.5 + 22.5 = 260.5, so the
					// 13-pt arrow is centered at 267, near the middle of the second 44.5-pt book
					// column, which starts at 244.5.
					fanduel_export_arrow.Frame = new CGRect(betWidth-6.5+44.5+22.5, 85, 13, 6);
				}
			}

			// Stored before any cells are built, because tap handlers created in setupOdds,
			// setupBestOdds and setupSites read this field when tapped.
			myOddsCompareGib = gib;

			// Vertical bands: toggle at 0 to 40, optional banner at 40 to 85, header row at
			// 40+extra to 85+extra, grid from 85+extra for betHeight points. The grid and bestOdds
			// share one frame so the toggle can swap them in place.
			betScroll.Frame = new CGRect (0, 85+extra, betWidth, betHeight);
			oddsScroll.Frame = new CGRect (betWidth, 85+extra, total.Width-betWidth, betHeight);
			sitesScroll.Frame = new CGRect (betWidth, 40+extra, total.Width-betWidth, 45);
			bestOdds.Frame = new CGRect (betWidth, 85+extra, total.Width-betWidth, betHeight);


			thisGame = game;
			myBooks = books;

			// Golf views get no toggle, so the best-odds panel cannot be reached there.
			if (golf == null) {
				addToggle (content);
			}

			content.AddSubview (betScroll);
			content.AddSubview (oddsScroll);
			content.AddSubview (sitesScroll);
			// For golf, bestOdds is not added, yet setupBestOdds still fills it below; the filled
			// panel is simply never displayed in this view.
			if (golf == null) {
				content.AddSubview (bestOdds);
			}
			bestOdds.Hidden = true;

			// With bouncing off, offsets stay inside the content bounds, so values mirrored to the
			// other scroll views stay in range too.
			betScroll.Bounces = false;
			oddsScroll.Bounces = false;
			sitesScroll.Bounces = false;
			// Each handler copies only the axis the two views share and keeps the target's other
			// axis, so vertical scrolling links the left column and the grid while horizontal
			// scrolling links the grid and the logo row.
			betScroll.Scrolled += (sender, e) => {
				oddsScroll.SetContentOffset(new CGPoint(oddsScroll.ContentOffset.X, betScroll.ContentOffset.Y), false);
			};
			oddsScroll.Scrolled += (sender, e) => {
				betScroll.SetContentOffset(new CGPoint(betScroll.ContentOffset.X, oddsScroll.ContentOffset.Y), false);
				sitesScroll.SetContentOffset(new CGPoint(oddsScroll.ContentOffset.X, sitesScroll.ContentOffset.Y), false);
			};
			sitesScroll.Scrolled += (sender, e) => {
				oddsScroll.SetContentOffset(new CGPoint(sitesScroll.ContentOffset.X, oddsScroll.ContentOffset.Y), false);
			};

			// Returns before any rows are built; the caller must treat null as nothing to show,
			// even though the shared scroll views are already framed and attached to the discarded
			// content view.
			if (game?.odds?.player_props == null){
				return null;
			}

			// Name match example: first_name "A" and last_name "B" give "a b" after lowercasing; a
			// null name part turns into an empty string, so a missing first name gives " b".
			var odds = game?.odds?.player_props?.Where(arg => arg?.stat != null && arg.stat.ToLower().Equals(oddsCompareData.type.ToLower()) && ((arg?.player?.first_name+" "+arg?.player?.last_name).ToLower().Equals(oddsCompareData.player.ToLower()))).ToList();
			// Only the first match is drawn; later matches with the same stat and player are
			// ignored.
			if (odds.Count > 0) {
				// Prop grids use the over/under "total" layout, and golf uses the moneyline
				// layout, which in golf mode shows only the top (over) price.
				setupBets(odds [0], golf);
				if (golf != null) {
					setupOdds(odds [0], "moneyline", golf);
				} else {
					setupOdds(odds [0], "total");
				}
				// setupBestOdds runs with its default type "total" here, so the best-odds panel
				// shows over/under cells even for a golf view.
				setupBestOdds(odds[0]);

				// setupSites queues its work to the main thread itself, so the logo row fills in
				// after this method has already returned content.
				Task.Run(() => {
					setupSites();
				});
			}

			UIView betDivider = new UIView();
			betDivider.BackgroundColor = Constants.Color.SAOTableBG;
			betDivider.Frame = new CGRect(0, 85+extra, total.Width, 1);
			UIView oddsDivider = new UIView();
			oddsDivider.BackgroundColor = Constants.Color.SAOTableBG;
			oddsDivider.Frame = new CGRect(0, 40+extra, total.Width, 1);
			UIView siteDivider = new UIView();
			siteDivider.BackgroundColor = Constants.Color.SAOTableBG;
			// Vertical line at the left column's right edge, spanning total.Height - 85 - extra,
			// which equals betHeight. UIKit keeps one superview per view, so after the second
			// AddSubview below it sits in content, not betScroll.
			siteDivider.Frame = new CGRect((betWidth)-1, 85+extra, 1, total.Height-85-extra);

			betScroll.AddSubview(siteDivider);
			content.AddSubview(betDivider);
			content.AddSubview(oddsDivider);
			content.AddSubview(siteDivider);

			UILabel proj = new UILabel ();
			proj.Text = "PROJ";
			proj.TextAlignment = UITextAlignment.Center;
			proj.TextColor = Constants.Color.EBDarkGray;
			proj.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			proj.Lines = 1;
			// Placed over the 50-pt projection column that setupBets draws at betWidth - 50.
			proj.Frame = new CGRect ((betWidth)-50, 40+extra, 50, 45);
			if (golf != null) {
				proj.Text = "";
			}
			content.AddSubview (proj);

			UILabel market = new UILabel ();
			market.Text = "PROP TYPE";
			market.TextAlignment = UITextAlignment.Left;
			market.TextColor = Constants.Color.EBDarkGray;
			market.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			market.Lines = 1;
			market.Frame = new CGRect (10, 40+extra, 100, 45);
			content.AddSubview (market);

			// oddsLabel is a shared field, so every builder resets its text, frame and hidden
			// state rather than creating a new label.
			oddsLabel.Text = "BEST ODDS";
			oddsLabel.TextAlignment = UITextAlignment.Right;
			oddsLabel.TextColor = Constants.Color.EBDarkGray;
			oddsLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			oddsLabel.Lines = 1;
			oddsLabel.Frame = new CGRect (total.Width-100, 40+extra, 90, 45);
			content.AddSubview (oddsLabel);
			oddsLabel.Hidden = true;

			return content;
		}

		/// <summary>
		/// Builds the same layout as getPlayerPropOddsCompare but picks from team_props. The first
		/// entry whose team hashtag matches oddsCompareData.team.hashtag (case-insensitive) and
		/// whose period equals oddsCompareData.period is used. It returns null when the game has no
		/// team props at all.
		/// </summary>
		public UIView getTeamPropOddsCompare(Dictionary<string, SAOGibObject> gib, SAOGame game, SAOOddsCompareExpertPick oddsCompareData, float width, Dictionary<string,SAOBookObject> books, bool allgames = false, SAOGolfOddsObject golf = null)
		{
			if (golf != null) {
				betHeight = 45;
			}
			var extra = 0;
			if (isLegalState(gib)) {
				if (allgames) {
					extra = 51;
				}
			}
			CGSize total = new CGSize(width, 85+betHeight+extra);
			UIView content = new UIView();
			content.Frame = new CGRect (0, 0, total.Width, total.Height);

			if (isLegalState(gib)) {
				if (allgames) {
					fanduel_export_bg.Image = UIImage.FromBundle("fanduel_export_bg");
					fanduel_export_new.Image = UIImage.FromBundle("fanduel_new");
					fanduel_export_label.Text = "Click any FanDuel odds to send the bet directly to your bet slip in the FanDuel app!";
					fanduel_export_label.Font = UIFont.SystemFontOfSize(11);
					fanduel_export_label.TextColor = UIColor.White;
					fanduel_export_label.Lines = 0;
		
					fanduel_export_arrow.Image = UIImage.FromBundle("fd_arrow");
		
					content.AddSubview(fanduel_export_bg);
					content.AddSubview(fanduel_export_new);
					content.AddSubview(fanduel_export_label);
					content.AddSubview(fanduel_export_arrow);
					fanduel_export_bg.Frame = new CGRect (0, 40, total.Width, 45);
					fanduel_export_new.Frame = new CGRect (10, 52, 40, 25);
					fanduel_export_label.Frame = new CGRect (60, 40, total.Width-70, 45);
					fanduel_export_arrow.Frame = new CGRect(betWidth-6.5+44.5+22.5, 85, 13, 6);
				}
			}

			myOddsCompareGib = gib;
			betScroll.Frame = new CGRect (0, 85+extra, betWidth, betHeight);
			oddsScroll.Frame = new CGRect (betWidth, 85+extra, total.Width-betWidth, betHeight);
			sitesScroll.Frame = new CGRect (betWidth, 40+extra, total.Width-betWidth, 45);
			bestOdds.Frame = new CGRect (betWidth, 85+extra, total.Width-betWidth, betHeight);
			thisGame = game;
			myBooks = books;

			if (golf == null) {
				addToggle (content);
			}

			content.AddSubview (betScroll);
			content.AddSubview (oddsScroll);
			content.AddSubview (sitesScroll);
			if (golf == null) {
				content.AddSubview (bestOdds);
			}
			bestOdds.Hidden = true;
			betScroll.Bounces = false;
			oddsScroll.Bounces = false;
			sitesScroll.Bounces = false;
			betScroll.Scrolled += (sender, e) => {
				oddsScroll.SetContentOffset(new CGPoint(oddsScroll.ContentOffset.X, betScroll.ContentOffset.Y), false);
			};
			oddsScroll.Scrolled += (sender, e) => {
				betScroll.SetContentOffset(new CGPoint(betScroll.ContentOffset.X, oddsScroll.ContentOffset.Y), false);
				sitesScroll.SetContentOffset(new CGPoint(oddsScroll.ContentOffset.X, sitesScroll.ContentOffset.Y), false);
			};
			sitesScroll.Scrolled += (sender, e) => {
				oddsScroll.SetContentOffset(new CGPoint(sitesScroll.ContentOffset.X, oddsScroll.ContentOffset.Y), false);
			};

			if (game?.odds?.team_props == null){
				return null;
			}

			// Object.Equals treats two null periods as equal, so a null period in the pick matches
			// a team prop with no period.
			var odds = game?.odds?.team_props?.Where(arg => arg.team.hashtag.ToLower().Equals(oddsCompareData.team.hashtag.ToLower()) && Object.Equals(arg.period, oddsCompareData.period)).ToList();
			if (odds.Count > 0) {
				setupBets(odds [0], golf);
				if (golf != null) {
					setupOdds(odds [0], "moneyline", golf);
				} else {
					// Team props use the over/under "total" layout unless a golf object is passed.
					setupOdds(odds [0], "total");
				}
				setupBestOdds(odds[0]);

				Task.Run(() => {
					setupSites();
				});
			}

			UIView betDivider = new UIView();
			betDivider.BackgroundColor = Constants.Color.SAOTableBG;
			betDivider.Frame = new CGRect(0, 85+extra, total.Width, 1);
			UIView oddsDivider = new UIView();
			oddsDivider.BackgroundColor = Constants.Color.SAOTableBG;
			oddsDivider.Frame = new CGRect(0, 40+extra, total.Width, 1);
			UIView siteDivider = new UIView();
			siteDivider.BackgroundColor = Constants.Color.SAOTableBG;
			siteDivider.Frame = new CGRect((betWidth)-1, 85+extra, 1, total.Height-85-extra);

			betScroll.AddSubview(siteDivider);
			content.AddSubview(betDivider);
			content.AddSubview(oddsDivider);
			content.AddSubview(siteDivider);

			UILabel proj = new UILabel ();
			proj.Text = "PROJ";
			proj.TextAlignment = UITextAlignment.Center;
			proj.TextColor = Constants.Color.EBDarkGray;
			proj.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			proj.Lines = 1;
			proj.Frame = new CGRect ((betWidth)-50, 40+extra, 50, 45);
			if (golf != null) {
				proj.Text = "";
			}
			content.AddSubview (proj);

			UILabel market = new UILabel ();
			market.Text = "PROP TYPE";
			market.TextAlignment = UITextAlignment.Left;
			market.TextColor = Constants.Color.EBDarkGray;
			market.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			market.Lines = 1;
			market.Frame = new CGRect (10, 40+extra, 100, 45);
			content.AddSubview (market);

			oddsLabel.Text = "BEST ODDS";
			oddsLabel.TextAlignment = UITextAlignment.Right;
			oddsLabel.TextColor = Constants.Color.EBDarkGray;
			oddsLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			oddsLabel.Lines = 1;
			oddsLabel.Frame = new CGRect (total.Width-100, 40+extra, 90, 45);
			content.AddSubview (oddsLabel);
			oddsLabel.Hidden = true;

			return content;
		}

		/// <summary>
		/// Builds the game-level view (moneyline, spread, team total or any total) with a two-team
		/// left column and returns null when no SAOOdds can be found. Its height is fixed at 177.5
		/// + extra and does not use betHeight, and the toggle is always added.
		/// </summary>
		public UIView getGameOddsCompare(Dictionary<string, SAOGibObject> gib, SAOGame game, SAOOddsCompareExpertPick oddsCompareData, float width, Dictionary<string,SAOBookObject> books, bool allgames = false)
		{
			var extra = 0;
			// Narrows the left column for the team layout; because this writes the shared field,
			// later prop builders on this instance also use 130.
			betWidth = 130;
			if (isLegalState(gib)) {
				if (allgames) {
					extra = 51;
				}
			}
			// 177.5 is 85 for the toggle and header bands plus 92.5 for the two grid rows.
			CGSize total = new CGSize(width, 177.5f+extra);
			UIView content = new UIView();
			content.Frame = new CGRect (0, 0, total.Width, total.Height);
			if (isLegalState(gib)) {
				if (allgames) {
					fanduel_export_bg.Image = UIImage.FromBundle("fanduel_export_bg");
					fanduel_export_new.Image = UIImage.FromBundle("fanduel_new");
					fanduel_export_label.Text = "Click any odds to send the bet directly to your bet slip in the app!";
					fanduel_export_label.Font = UIFont.SystemFontOfSize(11);
					fanduel_export_label.TextColor = UIColor.White;
					fanduel_export_label.Lines = 0;
		
					fanduel_export_arrow.Image = UIImage.FromBundle("fd_arrow");
		
					content.AddSubview(fanduel_export_bg);
					content.AddSubview(fanduel_export_new);
					content.AddSubview(fanduel_export_label);
					content.AddSubview(fanduel_export_arrow);
					fanduel_export_bg.Frame = new CGRect (0, 40, total.Width, 45);
					fanduel_export_new.Frame = new CGRect (10, 52, 40, 25);
					fanduel_export_label.Frame = new CGRect (60, 40, total.Width-70, 45);
					// With betWidth 130 the arrow's x is 130 - 6.5 + 22.5 = 146, so the 13-pt
					// arrow is centered at 152.5, the middle of the first book column (130 to
					// 174.5).
					fanduel_export_arrow.Frame = new CGRect(betWidth-6.5+22.5, 85, 13, 6);
				}
			}

			myOddsCompareGib = gib;
			// Grid frames use a literal 92.5 here instead of betHeight, so a golf call earlier on
			// this instance does not shrink them.
			betScroll.Frame = new CGRect (0, 85+extra, betWidth, 92.5);
			oddsScroll.Frame = new CGRect (betWidth, 85+extra, total.Width-betWidth, 92.5);
			sitesScroll.Frame = new CGRect (betWidth, 40+extra, total.Width-betWidth, 45);
			bestOdds.Frame = new CGRect (betWidth, 85+extra, total.Width-betWidth, 92.5);

			thisGame = game;
			myBooks = books;

			addToggle(content);

			content.AddSubview(betScroll);
			content.AddSubview(oddsScroll);
			content.AddSubview(sitesScroll);
			content.AddSubview(bestOdds);
			bestOdds.Hidden = true;

			betScroll.Bounces = false;
			oddsScroll.Bounces = false;
			sitesScroll.Bounces = false;
			betScroll.Scrolled += (sender, e) => {
				oddsScroll.SetContentOffset(new CGPoint(oddsScroll.ContentOffset.X, betScroll.ContentOffset.Y), false);
			};
			oddsScroll.Scrolled += (sender, e) => {
				betScroll.SetContentOffset(new CGPoint(betScroll.ContentOffset.X, oddsScroll.ContentOffset.Y), false);
				sitesScroll.SetContentOffset(new CGPoint(oddsScroll.ContentOffset.X, sitesScroll.ContentOffset.Y), false);
			};
			sitesScroll.Scrolled += (sender, e) => {
				oddsScroll.SetContentOffset(new CGPoint(sitesScroll.ContentOffset.X, oddsScroll.ContentOffset.Y), false);
			};
		
			// Starts as a non-null empty SAOOdds. If the type matches none of the branches below,
			// odds stays non-null and the layout continues with an empty object rather than
			// returning null.
			SAOOdds odds = new SAOOdds();

			// Two lookups per type: with a period, take the game_props entry whose stat and period
			// match (or entry 0 when there are fewer than two); without a period, read the type's
			// field from the live set for live games, else from the current set.
			if (oddsCompareData.type.ToLower().Equals("moneyline")) {
				if (oddsCompareData.period != null) {
					if (game?.odds?.game_props?.Count > 1) {
						// Here the stat comparison is case-sensitive, unlike the lowercased type
						// check that selected this branch.
						odds = game?.odds?.game_props?.Where(arg => arg.stat != null && arg.stat.Equals(oddsCompareData.type) && arg.period.Equals(oddsCompareData.period)).ToList () [0];
					} else {
						odds = game?.odds?.game_props [0];
					}
				} else {
					SAOSet period = null;
					// For a live game the live set is preferred and current is the fallback when
					// live is null; state is read through thisGame, which was assigned from game
					// above.
					if (thisGame.state.ToLower().Equals("live")) {
						period = thisGame?.odds?.live ?? thisGame?.odds?.current;
					} else {
						period = thisGame?.odds?.current;
					}
					odds = period?.moneyline;
				} 
			} else if (oddsCompareData.type.ToLower().Equals("spread")) {
				if (oddsCompareData.period != null) {
					if (game?.odds?.game_props?.Count > 1) {
						odds = game?.odds?.game_props?.Where(arg => arg.stat.Equals(oddsCompareData.type) && arg.period.Equals(oddsCompareData.period)).ToList () [0];
					} else {
						odds = game?.odds?.game_props?[0];
					}
				} else {
					SAOSet period = null;
					if (thisGame.state.ToLower().Equals("live")) {
						period = thisGame?.odds?.live ?? thisGame?.odds?.current;
					} else {
						period = thisGame?.odds?.current;
					}
					// Same selection as moneyline, but reads the spread field of the chosen set.
					odds = period?.spread;
				} 
			} else if (oddsCompareData.type.ToLower().Equals("team total")) {
				if (oddsCompareData.period != null) {
					if (game?.odds?.game_props?.Count > 1) {
						odds = game?.odds?.game_props?.Where(arg => arg.stat.Equals(oddsCompareData.type) && arg.period.Equals(oddsCompareData.period)).ToList () [0];
					} else {
						odds = game?.odds?.game_props [0];
					}
				} else {
					// Without a period a team total comes from team_props, filtered by stat only,
					// with no team or period check.
					if (game?.odds?.team_props?.Count > 1) {
						odds = game?.odds?.team_props?.Where(arg => arg.stat.Equals(oddsCompareData.type)).ToList () [0];
					} else {
						odds = game?.odds?.team_props [0];
					}
				}
			} else if (oddsCompareData.type.ToLower().Contains("total")) {
				if (oddsCompareData.period != null) {
					if (game?.odds?.game_props?.Count > 1) {
						odds = game?.odds?.game_props?.Where(arg => arg.stat.Equals(oddsCompareData.type) && arg.period.Equals(oddsCompareData.period)).ToList () [0];
					} else {
						odds = game?.odds?.game_props?[0];
					}
				} else {
					SAOSet period = null;
					if (thisGame.state.ToLower().Equals("live")) {
						period = thisGame?.odds?.live ?? thisGame?.odds?.current;
					} else {
						period = thisGame?.odds?.current;
					}
					odds = period?.total;
				} 
			}

			// odds becomes null when the chosen set or its field is missing, and then no view is
			// returned.
			if (odds != null) {
				setupTeams(game);
				// Passes the lowercased type through. setupOdds draws cells only for exactly
				// "spread", "total", "team total" or "moneyline"; any other text gives a grid with
				// no cells and zero content width.
				setupOdds(odds, oddsCompareData.type.ToLower());
				// setupBestOdds draws value cells only for "total", "spread" and "moneyline"; a
				// team total gets only the two book logos in the best-odds panel.
				setupBestOdds(odds, oddsCompareData.type.ToLower());
				Task.Run(() => {
					setupSites();
				});
			} else {
				return null;
			}

			UIView oddsDivider = new UIView();
			oddsDivider.BackgroundColor = Constants.Color.SAOTableBG;
			oddsDivider.Frame = new CGRect(0, 85+extra, total.Width, 1);
			UIView siteDivider = new UIView();
			siteDivider.BackgroundColor = Constants.Color.SAOTableBG;
			siteDivider.Frame = new CGRect(0, 40+extra, total.Width, 1);
			UIView bookmakerDivider = new UIView();
			bookmakerDivider.BackgroundColor = Constants.Color.SAOTableBG;
			bookmakerDivider.Frame = new CGRect((betWidth)-1, 85+extra, 1, total.Height-85-extra);

			betScroll.AddSubview(bookmakerDivider);
			content.AddSubview(oddsDivider);
			content.AddSubview(siteDivider);
			content.AddSubview(bookmakerDivider);

			UILabel market = new UILabel ();
			// Header shows the pick type itself, for example "team-total" becomes "TEAM TOTAL".
			market.Text = oddsCompareData.type.Replace("-", " ").ToUpper();
			market.TextAlignment = UITextAlignment.Left;
			market.TextColor = Constants.Color.EBDarkGray;
			market.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			market.Lines = 1;
			market.Frame = new CGRect (10, 40+extra, betWidth-10, 45);
			content.AddSubview (market);

			oddsLabel.Text = "BEST ODDS";
			oddsLabel.TextAlignment = UITextAlignment.Right;
			oddsLabel.TextColor = Constants.Color.EBDarkGray;
			oddsLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			oddsLabel.Lines = 1;
			oddsLabel.Frame = new CGRect (total.Width-100, 40+extra, 90, 45);
			content.AddSubview (oddsLabel);
			oddsLabel.Hidden = true;

			return content;
		}

		/// <summary>
		/// Rebuilds the logo row from myBooks, one 40-pt logo every 44.5 pt, with an invisible
		/// button over each logo that opens that book's link without specific odds.
		/// </summary>
		void setupSites()
		{
			// Builders call this through Task.Run, so all UIKit work is queued back to the main
			// thread.
			UIApplication.SharedApplication.BeginInvokeOnMainThread(() => {
				// Clears earlier logos so a repeated call does not stack a second row on top.
				foreach (UIView theView in sitesScroll.Subviews)
				{
					theView.RemoveFromSuperview();
				}

				// Logo x positions run 2.5, 47, 91.5, and so on, matching the xPos + 2.5 cell
				// positions in setupOdds so each logo lines up over its column.
				float xPos = 2.5f;

				if (myBooks == null) {
					myBooks = new Dictionary<string, SAOBookObject>();
				}

				// ToList takes a snapshot, so the loop enumerates a copy of the entries rather
				// than the dictionary itself.
				foreach (KeyValuePair<string, SAOBookObject> book in myBooks.ToList()) {
					UIImageView image = new UIImageView();
					// Uses a cached image whose icon matches; otherwise it shows a blank image and
					// lets getBookIcon fill the view in the background. A book with a null icon
					// gets no image, only its background color.
					var book1 = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(book.Value.icon)).ToList();
					if (book1.Count > 0) {
						image.Image = book1 [0].book;
					} else if (book.Value?.icon != null) {
						image.Image = new UIImage();
						Task.Run(() => {
							SAOImageManager.Instance.getBookIcon(image, book.Value?.icon);
						});
					}
					image.BackgroundColor = UIColor.Clear.FromHexString(book.Value.color, 1.0f);
					image.Frame = new CGRect (xPos, 2.5f, 40, 40);
					image.Layer.CornerRadius = 3;
					image.Layer.MasksToBounds = true;
					sitesScroll.AddSubview(image);

					// Transparent button with the logo's frame, added after the logo so it
					// receives the tap.
					UIButton bookButton = new UIButton();
					bookButton.Frame = image.Frame;
					sitesScroll.AddSubview(bookButton);
					bookButton.TouchUpInside += (sender, e) => {
						// Null odds and side mean openAffiliatePage gets no bet details; it can
						// still open whatever link DataManager builds from the book name and
						// state.
						openAffiliatePage(book.Value.name.ToLower(), myOddsCompareGib, null, null);
					};
					xPos += 44.5f;
				}
			});
		}

		/// <summary>
		/// Fills the prop left column: a bold description line, a smaller subtitle and a
		/// right-aligned two-line projection block built by setProjection. It adds to betScroll
		/// without clearing it first.
		/// </summary>
		void setupBets(SAOOdds odds, SAOGolfOddsObject golf = null)
		{
			UILabel name = new UILabel ();
			name.Text = "";
			name.TextAlignment = UITextAlignment.Left;
			name.TextColor = Constants.Color.EBDarkText;
			name.Font = UIFont.SystemFontOfSize(15, UIFontWeight.Bold);
			name.Lines = 1;

			UILabel team = new UILabel ();
			team.Text = "";
			team.TextAlignment = UITextAlignment.Left;
			team.TextColor = Constants.Color.EBDarkText;
			team.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			team.Lines = 0;

			UILabel proj = new UILabel ();
			proj.Text = "";
			proj.TextAlignment = UITextAlignment.Center;
			proj.TextColor = Constants.Color.EBDarkText;
			proj.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Semibold);
			proj.Lines = 0;

			// Subtitle precedence: the golf stat, else the odds' game text, else "city mascot" of
			// the odds' team, else "AWAY @ HOME" built from thisGame's hashtags, else empty.
			if (golf != null) {
				team.Text = golf?.stat;
			} else {
				if (odds?.game != null){
					team.Text = odds?.game;
				} else if(odds?.team != null)
				{
					team.Text = odds.team.city + " " + odds.team.mascot;
				} else if(thisGame != null){
					team.Text = thisGame?.away?.hashtag + " @ " + thisGame?.home?.hashtag;

				}
			}

			// Difference between projection and line. For example, projection 24.5 and value 22.5
			// give "24.50" over "2.00" in the winning color, while projection 20 gives "-2.50" in
			// the losing color because the difference is below zero.
			var projection = odds.projection - odds.value;
			proj.AttributedText = setProjection (string.Format("{0:0.00}",odds.projection), string.Format("{0:0.00}",projection), projection < 0);

			name.Text = odds?.description;
			// The 130-pt label width fits inside both left column widths this class uses (130 and
			// 200).
			name.Frame = new CGRect (10, 25, 130, 30);
			team.Frame = new CGRect (10, 41, 130, 30);
			if (golf != null) {
				// Golf uses a single row, so the subtitle gets the whole 44.5-pt height and the
				// left column width minus 10-pt margins on each side.
				team.Frame = new CGRect (10, 0, betWidth-20, 44.5);
			}
			// The projection block keeps the two-row height of 92.5 even for golf; in that case
			// betScroll's 45-pt frame clips it.
			proj.Frame = new CGRect (betWidth-50, 0, 50, 92.5);

			betScroll.AddSubviews (team, name, proj);
		}

		/// <summary>
		/// Fills the best-odds panel with two rows: the best top-side and bottom-side prices from
		/// DataManager.getBestOdds, each as a value cell plus its book logo. Both the logo and the
		/// value cell open that book's link with that specific odds object and side. type picks the
		/// cell style and must be "total", "spread" or "moneyline" for value cells to appear.
		/// </summary>
		void setupBestOdds(SAOOdds odds, string type = "total")
		{
			var bestOddsPair = DataManager.Manager.getBestOdds(odds, myBooks, type);

			// Clears the panel first so a rebuild does not stack old cells under new ones.
			if (bestOdds?.Subviews != null) {
				foreach (UIView theView in bestOdds.Subviews)
				{
					theView.RemoveFromSuperview();
				}
			}
			
			// top setup
			UIImageView topBox = new UIImageView();
			// Same cache-or-download logo lookup as setupSites, applied to the top book.
			var book1 = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(bestOddsPair?.topBook.Value?.icon)).ToList();
			if (book1.Count > 0) {
				topBox.Image = book1 [0].book;
			} else if (bestOddsPair?.topBook.Value?.icon != null) {
				topBox.Image = new UIImage();
				Task.Run(() => {
					SAOImageManager.Instance.getBookIcon(topBox, bestOddsPair?.topBook.Value?.icon);
				});
			}
			topBox.BackgroundColor = UIColor.Clear.FromHexString(bestOddsPair?.topBook.Value?.color, 1.0f);
			// Logos sit in the rightmost 50 pt of the panel, and value cells sit just left of them
			// at width - 97.
			topBox.Frame = new CGRect (bestOdds.Frame.Size.Width-50, 3.5, 40, 40);
			topBox.Layer.CornerRadius = 3;
			topBox.Layer.MasksToBounds = true;
			bestOdds.AddSubview(topBox);

			UIButton topButt = new UIButton();
			topButt.Frame = topBox.Frame;
			bestOdds.AddSubview(topButt);
			topButt.TouchUpInside += (sender, e) => {
				// bestOddsPair.top is dereferenced here without a null check, while the lines
				// above use ?. on the same object.
				openAffiliatePage(bestOddsPair?.topBook.Value?.name.ToLower(), myOddsCompareGib, bestOddsPair.top, bestOddsPair.top.side);
			};

			// bottom setup
			UIImageView bottomBox = new UIImageView();
			// Same logo lookup and tap wiring as the top row, applied to the bottom book.
			var bookBottom = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(bestOddsPair?.bottomBook.Value?.icon)).ToList();
			if (bookBottom.Count > 0) {
				bottomBox.Image = bookBottom [0].book;
			} else if (bestOddsPair?.bottomBook.Value?.icon != null) {
				bottomBox.Image = new UIImage();
				Task.Run(() => {
					SAOImageManager.Instance.getBookIcon(bottomBox, bestOddsPair?.bottomBook.Value?.icon);
				});
			}
			bottomBox.BackgroundColor = UIColor.Clear.FromHexString(bestOddsPair?.bottomBook.Value?.color, 1.0f);
			bottomBox.Frame = new CGRect (bestOdds.Frame.Size.Width-50, 47, 40, 40);
			bottomBox.Layer.CornerRadius = 3;
			bottomBox.Layer.MasksToBounds = true;
			bestOdds.AddSubview(bottomBox);

			UIButton bottomButt = new UIButton();
			bottomButt.Frame = bottomBox.Frame;
			bestOdds.AddSubview(bottomButt);
			bottomButt.TouchUpInside += (sender, e) => {
				openAffiliatePage(bestOddsPair?.bottomBook.Value?.name.ToLower(), myOddsCompareGib, bestOddsPair.bottom, bestOddsPair.bottom.side);
			};

			// Only these three exact type strings draw value cells; any other type leaves the
			// panel with just the two logos.
			if (type.Equals ("total")) {
				// top odds
				UIView topView = getTotalView (bestOddsPair?.top, bestOddsPair.topBook, true);
		
				// bottom odds
				UIView botView = getTotalView (bestOddsPair?.bottom, bestOddsPair.bottomBook, false);
			
				// The top cell starts at y 0 and the bottom one at 43.5, matching the two 40-pt
				// rows of the full grid.
				topView.Frame = new CGRect (bestOdds.Frame.Size.Width-97, 0, 44.5, 44.5);
				botView.Frame = new CGRect (bestOdds.Frame.Size.Width-97, 43.5, 44.5, 44.5);
				bestOdds.AddSubview (topView);
				bestOdds.AddSubview (botView);
			} else if (type.Equals ("spread")) {

				
				// top odds
				UIView topView = getSpreadView (bestOddsPair?.top, bestOddsPair.topBook, true);
		
				// bottom odds
				UIView botView = getSpreadView (bestOddsPair?.bottom, bestOddsPair.bottomBook, false);
			
		
				topView.Frame = new CGRect (bestOdds.Frame.Size.Width-97, 0, 44.5, 44.5);
				botView.Frame = new CGRect (bestOdds.Frame.Size.Width-97, 43.5, 44.5, 44.5);
				bestOdds.AddSubview (topView);
				bestOdds.AddSubview (botView);
			} else if (type.Equals ("moneyline")) {
		
				// top odds
				UIView topView = getMoneylineView (bestOddsPair?.top, bestOddsPair.topBook, true);
		
				// bottom odds
				UIView botView = getMoneylineView (bestOddsPair?.bottom, bestOddsPair.bottomBook, false);


				topView.Frame = new CGRect (bestOdds.Frame.Size.Width-97, 0, 44.5, 44.5);
				botView.Frame = new CGRect (bestOdds.Frame.Size.Width-97, 43.5, 44.5, 44.5);
				bestOdds.AddSubview (topView);
				bestOdds.AddSubview (botView);
			}
		}

		/// <summary>
		/// Builds one 44.5-pt best-odds cell for an over/under price. The top cell shows "o" plus
		/// the line and the over price; the bottom cell shows "u" plus the line and the under
		/// price. It tints green and links to book.Key only when odds exist; with null odds it is
		/// an empty gray box with no tap handler.
		/// </summary>
		UIView getTotalView(SAOOdds theseOdds, KeyValuePair<string, SAOBookObject> book, bool top)
		{
			UIView odds = new UIView();

			UILabel max_name = new UILabel ();
			max_name.Text = "";
			max_name.TextAlignment = UITextAlignment.Center;
			max_name.TextColor = Constants.Color.EBDarkText;
			max_name.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
			max_name.Lines = 1;

			UILabel max_value = new UILabel ();
			max_value.Text = "";
			max_value.TextAlignment = UITextAlignment.Center;
			max_value.TextColor = Constants.Color.SAOCompareOdds;
			max_value.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			max_value.Lines = 1;

			UIButton back = new UIButton();
			back.Layer.CornerRadius = 3;
			back.Layer.MasksToBounds = true;
			back.BackgroundColor = Constants.Color.SAOLightGray;
			back.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
			back.Layer.BorderWidth = 1;

			if (theseOdds != null) {
				if (top) {
					// Example: value 8.5 with over 120 gives "o8.5" and "+120"; with over -110 it
					// gives "o8.5" and "-110", since only positive prices get a plus sign.
					max_name.Text = "o"+theseOdds.value.ToString();
					max_value.Text = theseOdds.over > 0 ? "+"+ theseOdds.over.ToString() : theseOdds.over.ToString();
				} else {
					max_name.Text = "u"+theseOdds.value.ToString();
					max_value.Text = theseOdds.under > 0 ? "+"+ theseOdds.under.ToString() : theseOdds.under.ToString();
				}

				max_name.Frame = new CGRect (2.5, 7, 40, 20);
				max_value.Frame = new CGRect (2.5, 21, 40, 20);

				back.BackgroundColor = Constants.Color.SAOWinningBackground;
				back.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
				// The side passed on is fixed by the row: "over" for the top cell, "under" for the
				// bottom.
				back.TouchUpInside += (sender, e) => {
					var side = "over";
					if (!top) {
						side = "under";
					}
					openAffiliatePage(book.Key, myOddsCompareGib, theseOdds, side);
				};
			}
			// The background frame is set outside the null check, so even an empty cell keeps its
			// 40-pt box.
			back.Frame = new CGRect (2.5, 3.5, 40, 40);

            odds.AddSubviews(back,max_name,max_value);
			return odds;
		}

		/// <summary>
		/// Moneyline best-odds cell: a single button whose title is the away price on the top row
		/// and the home price on the bottom row. Its tap passes "away" or "home" with the odds to
		/// openAffiliatePage.
		/// </summary>
		UIView getMoneylineView(SAOOdds theseOdds, KeyValuePair<string, SAOBookObject> book, bool top)
		{
			UIView odds = new UIView();

			UIButton max_value = new UIButton();
			max_value.SetTitle("", UIControlState.Normal);
			max_value.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			max_value.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);


			max_value.Layer.CornerRadius = 3;
			max_value.Layer.MasksToBounds = true;
			max_value.BackgroundColor = Constants.Color.SAOLightGray;
			max_value.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
			max_value.Layer.BorderWidth = 1;

			if (theseOdds != null) {
				if (top) {
					if (theseOdds.away > 0) {
						max_value.SetTitle ("+" + theseOdds.away.ToString (), UIControlState.Normal);
					} else {
						max_value.SetTitle (theseOdds.away.ToString (), UIControlState.Normal);
					}
				} else {
					if (theseOdds.home > 0) {
						max_value.SetTitle ("+" + theseOdds.home.ToString (), UIControlState.Normal);
					} else {
						max_value.SetTitle (theseOdds.home.ToString (), UIControlState.Normal);
					}
				}

				// The frame is only set when odds exist, so with null odds the button keeps a zero
				// frame and does not appear.
				max_value.Frame = new CGRect (2.5, 3.5, 40, 40);
				max_value.BackgroundColor = Constants.Color.SAOWinningBackground;
				max_value.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
				max_value.TouchUpInside += (sender, e) => {
					var side = "away";
					if (!top) {
						side = "home";
					}				
					openAffiliatePage(book.Key, myOddsCompareGib, theseOdds, side);
				};	
			}
	
            odds.AddSubviews(max_value);
			return odds;
		}


		/// <summary>
		/// Spread best-odds cell. The line's sign comes from DataManager.getFavorite, and the price
		/// is the away price on top and the home price on the bottom. The tap opens book.Key with
		/// side "away" or "home".
		/// </summary>
		UIView getSpreadView(SAOOdds theseOdds, KeyValuePair<string, SAOBookObject> book, bool top)
		{
			UIView odds = new UIView();

			UILabel max_name = new UILabel ();
			max_name.Text = "";
			max_name.TextAlignment = UITextAlignment.Center;
			max_name.TextColor = Constants.Color.EBDarkText;
			max_name.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
			max_name.Lines = 1;

			UILabel max_value = new UILabel ();
			max_value.Text = "";
			max_value.TextAlignment = UITextAlignment.Center;
			max_value.TextColor = Constants.Color.SAOCompareOdds;
			max_value.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			max_value.Lines = 1;

			UIButton back = new UIButton();
			back.Layer.CornerRadius = 3;
			back.Layer.MasksToBounds = true;
			back.BackgroundColor = Constants.Color.SAOLightGray;
			back.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
			back.Layer.BorderWidth = 1;

			if (theseOdds != null) {
				if (top) {
					// Sign rule: the favored side shows "-value" and the other "+value". For a
					// 3.5-point line with the home side favored, the top cell reads "+3.5" and the
					// bottom "-3.5".
					if ("away".Equals (DataManager.Manager.getFavorite (theseOdds))) {
						max_name.Text = "-" + theseOdds.value.ToString ();
						max_value.Text = theseOdds.away.Value > 0 ? "+" + theseOdds.away.ToString () : theseOdds.away.ToString ();
					} else {
						max_name.Text = "+" + theseOdds.value.ToString ();
						max_value.Text = theseOdds.away.Value > 0 ? "+" + theseOdds.away.ToString () : theseOdds.away.ToString ();
					}
				} else {
					if ("home".Equals (DataManager.Manager.getFavorite (theseOdds))) {
						max_name.Text = "-" + theseOdds.value.ToString ();
						max_value.Text = theseOdds.home.Value > 0 ? "+" + theseOdds.home.ToString () : theseOdds.home.ToString ();
					} else {
						max_name.Text = "+" + theseOdds.value.ToString ();
						max_value.Text = theseOdds.home.Value > 0 ? "+" + theseOdds.home.ToString () : theseOdds.home.ToString ();
					}
				}

				max_name.Frame = new CGRect (2.5, 7, 40, 20);
				max_value.Frame = new CGRect (2.5, 21, 40, 20);


				back.BackgroundColor = Constants.Color.SAOWinningBackground;
				back.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
				back.TouchUpInside += (sender, e) => {
					var side = "away";
					if (!top) {
						side = "home";
					}
					openAffiliatePage(book.Key, myOddsCompareGib, theseOdds, side);
				};
			}
			back.Frame = new CGRect (2.5, 3.5, 40, 40);
	
            odds.AddSubviews(back,max_name,max_value);
			return odds;
		}


		/// <summary>
		/// Builds one grid column per book in myBooks order. It fetches that book's SAOOdds from
		/// odds.comparison, draws two cells in the style named by type, and colors each cell from
		/// the bet-slip state and the best-price checks. It also sets the content widths that keep
		/// oddsScroll and sitesScroll scrolling together. golf only changes the moneyline style.
		/// </summary>
		void setupOdds(SAOOdds odds, string type = "total", SAOGolfOddsObject golf = null)
		{
			// Vertical inset: top cells start at 5 - 1.5 = 3.5 and bottom cells at 5 + 42 = 47.
			var extra = 5;
			float longest = 0;
			float xPos = 0;
			// Hard-coded default book name, replaced by the user's primary book name when one is
			// set. It only decides which columns get the green checkmark on slipped bets.
			var bookname = "betmgm";
			if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null) {
				bookname = DataManager.Manager.userPreferenceData.primaryBook.name.ToLower();
			}

			foreach (KeyValuePair<string, SAOBookObject> book in myBooks.ToList()) {
				SAOOdds theseOdds = null;
				// Tries the exact key first and then the lowercased key, so comparison data keyed
				// in either case is found.
				if (odds?.comparison != null && (type.Equals ("spread") || type.Equals ("total") || type.Equals ("team total") || type.Equals ("moneyline"))) {
					odds.comparison.TryGetValue(book.Key, out theseOdds);
					if (theseOdds == null) {
						odds.comparison.TryGetValue(book.Key.ToLower(), out theseOdds);
					}
					// A book with no odds still consumes a column width, so later columns stay
					// aligned with their logos in sitesScroll.
					if (theseOdds == null) {
						xPos += 44.5f;
						if (xPos > longest) {
							longest = xPos;
						}
						continue;
					}

					// Copies the parent's description, side, player, team and id onto the per-book
					// object held in odds.comparison. The parlay markets and links built from
					// theseOdds need these fields.
					theseOdds.stat = odds.description;
					theseOdds.side = odds.side;
					theseOdds.player = odds.player;
					theseOdds.team = odds.team;
					theseOdds.id = odds.id;
				}

				// Spread columns: top row is the away side, bottom row the home side.
				if (type.Equals ("spread")) {
					UILabel spread_top = new UILabel ();
					spread_top.Text = "";
					spread_top.TextAlignment = UITextAlignment.Center;
					spread_top.TextColor = Constants.Color.EBDarkText;
					spread_top.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					spread_top.Lines = 1;

					UILabel spread_top_odds = new UILabel ();
					spread_top_odds.Text = "";
					spread_top_odds.TextAlignment = UITextAlignment.Center;
					spread_top_odds.TextColor = Constants.Color.SAOCompareOdds;
					spread_top_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
					spread_top_odds.Lines = 1;

					UILabel spread_bottom = new UILabel ();
					spread_bottom.Text = "";
					spread_bottom.TextAlignment = UITextAlignment.Center;
					spread_bottom.TextColor = Constants.Color.EBDarkText;
					spread_bottom.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					spread_bottom.Lines = 1;

					UILabel spread_bottom_odds = new UILabel ();
					spread_bottom_odds.Text = "";
					spread_bottom_odds.TextAlignment = UITextAlignment.Center;
					spread_bottom_odds.TextColor = Constants.Color.SAOCompareOdds;
					spread_bottom_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
					spread_bottom_odds.Lines = 1;

					// Any changes inside should also be changed at the bottom.
					UIButton spread_top_bg = new UIButton();
					spread_top_bg.Layer.CornerRadius = 3;
					spread_top_bg.Layer.MasksToBounds = true;
					spread_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
					spread_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					spread_top_bg.Layer.BorderWidth = 1;

					UIButton spread_bottom_bg = new UIButton();
					spread_bottom_bg.Layer.CornerRadius = 3;
					spread_bottom_bg.Layer.MasksToBounds = true;
					spread_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
					spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					spread_bottom_bg.Layer.BorderWidth = 1;

					// Labels are added after the two background buttons so they draw on top;
					// UILabel ignores touches by default, so taps pass through to the buttons.
					oddsScroll.AddSubviews(spread_top_bg, spread_bottom_bg, spread_top, spread_top_odds, spread_bottom, spread_bottom_odds);

					if (theseOdds != null) {
						

						// Same favorite-sign rule as getSpreadView: the favored side gets the
						// minus sign and the other gets the plus sign, both using the same value.
						if ("away".Equals (DataManager.Manager.getFavorite (theseOdds))) {
							spread_top.Text = "-" + theseOdds.value.ToString ();
							spread_top_odds.Text = theseOdds.away.Value > 0 ? "+" + theseOdds.away.ToString () : theseOdds.away.ToString ();
							spread_bottom.Text = "+" + theseOdds.value.ToString ();
							spread_bottom_odds.Text = theseOdds.home.Value > 0 ? "+" + theseOdds.home.ToString () : theseOdds.home.ToString ();
						} else {
							spread_top.Text = "+" + theseOdds.value.ToString ();
							spread_top_odds.Text = theseOdds.away.Value > 0 ? "+" + theseOdds.away.ToString () : theseOdds.away.ToString ();
							spread_bottom.Text = "-" + theseOdds.value.ToString ();
							spread_bottom_odds.Text = theseOdds.home.Value > 0 ? "+" + theseOdds.home.ToString () : theseOdds.home.ToString ();
						}

						spread_top.Frame = new CGRect (xPos+2.5, extra+2, 40, 20);
						spread_top_odds.Frame = new CGRect (xPos+2.5, extra+16, 40, 20);
						spread_bottom.Frame = new CGRect (xPos+2.5, extra+45.5, 40, 20);
						spread_bottom_odds.Frame = new CGRect (xPos+2.5, extra+59.5, 40, 20);

						// Cell color precedence: in the bet slip (CheckBet) gives the dark tab
						// colors; otherwise, if isBestSpread without a book name is true, the
						// winning colors; otherwise, if the book-name check returns true, gold;
						// otherwise gray. The false flag asks about the away side and true about
						// the home side.
						var best_away = DataManager.Manager.isBestSpread (odds.comparison, theseOdds, false);
						UIImageView spreadTopCheck = new UIImageView();
						spreadTopCheck.UserInteractionEnabled = false;
						spreadTopCheck.Image = UIImage.FromBundle("green_checkmark");
						spreadTopCheck.Frame = new CGRect(31, 28, 8, 8);
						spreadTopCheck.Hidden = true;

						var spreadTopMarket = PIQManager.CreateParlayMarket(thisGame?.sport.ToLower(), thisGame, book.Key, theseOdds, "away");
						if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadTopMarket))
						{
							spread_top_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
							spread_top_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
							spread_top.TextColor = UIColor.White;
							spread_top_odds.TextColor = Constants.Color.SAOLosingScore;
							// The checkmark is shown only on the column whose key matches the
							// primary book name chosen above.
							if (book.Key.ToLower().Equals(bookname)) {
								spread_top_bg.AddSubview(spreadTopCheck);
								spreadTopCheck.Hidden = false;
							}
						}
						else if (!best_away) {
							if (DataManager.Manager.isBestSpread (odds.comparison, theseOdds, false, book.Value.name, true)) {

								spread_top_bg.BackgroundColor = Constants.Color.SAOGoldBG;
								spread_top_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
							} else {
								spread_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
								spread_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
							}
						} else {
							spread_top_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
							spread_top_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;

						}


						var best_home = DataManager.Manager.isBestSpread (odds.comparison, theseOdds, true);
						UIImageView spreadBottomCheck = new UIImageView();
						spreadBottomCheck.UserInteractionEnabled = false;
						spreadBottomCheck.Image = UIImage.FromBundle("green_checkmark");
						spreadBottomCheck.Frame = new CGRect(31, 28, 8, 8);
						spreadBottomCheck.Hidden = true;

						var spreadBottomMarket = PIQManager.CreateParlayMarket(thisGame?.sport.ToLower(), thisGame, book.Key.ToLower(), theseOdds, "home");
						if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadBottomMarket))
						{
							spread_bottom_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
							spread_bottom_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
							spread_bottom.TextColor = UIColor.White;
							spread_bottom_odds.TextColor = Constants.Color.SAOLosingScore;
							if (book.Key.ToLower().Equals(bookname)) {
								spread_bottom.AddSubview(spreadBottomCheck);
								spreadBottomCheck.Hidden = false;
							}
						}
						else if (!best_home) {
							spreadBottomCheck.RemoveFromSuperview();
							if (DataManager.Manager.isBestSpread (odds.comparison, theseOdds, true, book.Value.name, true)) {
								spread_bottom_bg.BackgroundColor = Constants.Color.SAOGoldBG;
								spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
							} else {
								spread_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
								spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
							}
						} else {
							spreadBottomCheck.RemoveFromSuperview();
							spread_bottom_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
							spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						}
		

						// HandleBetClick adds or removes the market from the slip, and CheckBet is
						// read again afterward to decide the new color. That way the cell follows
						// the slip's actual state rather than assuming the tap toggled it.
						spread_top_bg.TouchUpInside += (sender, e) => {
							AppHelper.HandleBetClick(spreadTopMarket);

							if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadTopMarket))
							{
								spread_top_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
								spread_top_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								spread_top.TextColor = UIColor.White;
								spread_top_odds.TextColor = Constants.Color.SAOLosingScore;
								if (book.Key.ToLower().Equals(bookname)) {
									spread_top.AddSubview(spreadTopCheck);
									spreadTopCheck.Hidden = false;
								}
							}
							else {
								// Leaving the slip resets text and background to the plain state,
								// then applies the winning or gold colors again using best_away,
								// which was computed when the column was built.
								spreadTopCheck.RemoveFromSuperview();
								spread_top.TextColor = Constants.Color.EBDarkText;
								spread_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
								spread_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
								if (!best_away) {
                                    if (DataManager.Manager.isBestSpread(odds?.comparison, theseOdds, false, book.Key, true))
									{
										spread_top_bg.BackgroundColor = Constants.Color.SAOGoldBG;
										spread_top_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else {
									spread_top_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
									spread_top_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}
						};

						spread_bottom_bg.TouchUpInside += (sender, e) => {
							AppHelper.HandleBetClick(spreadBottomMarket);

							if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadBottomMarket))
							{
								spread_bottom_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
								spread_bottom_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								spread_bottom.TextColor = UIColor.White;
								spread_bottom_odds.TextColor = Constants.Color.SAOLosingScore;
								if (book.Key.ToLower().Equals(bookname)) {
									spread_bottom.AddSubview(spreadBottomCheck);
									spreadBottomCheck.Hidden = false;
								}
							}
							else {
								spreadBottomCheck.RemoveFromSuperview();
								spread_bottom.TextColor = Constants.Color.EBDarkText;
								spread_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
								spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
								if (!best_home) {
									if (DataManager.Manager.isBestSpread (odds?.comparison, theseOdds, true, book.Key, true)) {
										spread_bottom_bg.BackgroundColor = Constants.Color.SAOGoldBG;
										spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								} else {
									spread_bottom_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
									spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}
						};
					}
					// Backgrounds are framed even when this book has no odds here, so an empty
					// gray cell still fills the column.
					spread_top_bg.Frame = new CGRect (xPos+2.5, extra-1.5, 40, 40);
					spread_bottom_bg.Frame = new CGRect (xPos+2.5, extra+42, 40, 40);
					xPos += 44.5f;
				
					if (xPos > longest) {
						longest = xPos;
					}
				} else if (type.Equals ("total")) {
					UILabel total_top = new UILabel ();
					total_top.Text = "";
					total_top.TextAlignment = UITextAlignment.Center;
					total_top.TextColor = Constants.Color.EBDarkText;
					total_top.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					total_top.Lines = 1;

					UILabel total_top_odds = new UILabel ();
					total_top_odds.Text = "";
					total_top_odds.TextAlignment = UITextAlignment.Center;
					total_top_odds.TextColor = Constants.Color.SAOCompareOdds;
					total_top_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
					total_top_odds.Lines = 1;

					UILabel total_bottom = new UILabel ();
					total_bottom.Text = "";
					total_bottom.TextAlignment = UITextAlignment.Center;
					total_bottom.TextColor = Constants.Color.EBDarkText;
					total_bottom.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					total_bottom.Lines = 1;

					UILabel total_bottom_odds = new UILabel ();
					total_bottom_odds.Text = "";
					total_bottom_odds.TextAlignment = UITextAlignment.Center;
					total_bottom_odds.TextColor = Constants.Color.SAOCompareOdds;
					total_bottom_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
					total_bottom_odds.Lines = 1;

					// Any changes inside should also be changed at the bottom.
					UIButton total_top_bg = new UIButton();
					total_top_bg.Layer.CornerRadius = 3;
					total_top_bg.Layer.MasksToBounds = true;
					total_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
					total_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					total_top_bg.Layer.BorderWidth = 1;

					UIButton total_bottom_bg = new UIButton();
					total_bottom_bg.Layer.CornerRadius = 3;
					total_bottom_bg.Layer.MasksToBounds = true;
					total_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
					total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					total_bottom_bg.Layer.BorderWidth = 1;

					oddsScroll.AddSubviews(total_top_bg, total_bottom_bg, total_top, total_top_odds, total_bottom, total_bottom_odds);

					if (theseOdds != null) {
						// When a book gives neither an over nor an under price, both rows show the
						// bare line with "More" and "Less" instead of prices.
						if (theseOdds?.over == null && theseOdds?.under == null) {
							total_top.Text = theseOdds.value.ToString ();
							total_bottom.Text = theseOdds.value.ToString ();
							total_top_odds.Text = "More";
							total_bottom_odds.Text = "Less";
						} else {
							total_top.Text = "o" + theseOdds.value.ToString ();
							total_bottom.Text = "u" + theseOdds.value.ToString ();
							total_top_odds.Text = theseOdds.over > 0 ? "+" + theseOdds.over.ToString () : theseOdds.over.ToString ();
							total_bottom_odds.Text = theseOdds.under > 0 ? "+" + theseOdds.under.ToString () : theseOdds.under.ToString ();
						}

						total_top.Frame = new CGRect (xPos+2.5, extra+2, 40, 20);
						total_top_odds.Frame = new CGRect (xPos+2.5, extra+16, 40, 20);
						total_bottom.Frame = new CGRect (xPos+2.5, extra+45.5, 40, 20);
						total_bottom_odds.Frame = new CGRect (xPos+2.5, extra+59.5, 40, 20);

						// The true flag asks whether this book's over price is best; the under
						// check below passes false.
						var best_over = DataManager.Manager.isBestTotal(odds?.comparison, theseOdds, true);

						var totalTopMarket = PIQManager.CreateParlayMarket(thisGame?.sport.ToLower(), thisGame, book.Key.ToLower(), theseOdds, "over");
						UIImageView totalTopCheck = new UIImageView();
						totalTopCheck.UserInteractionEnabled = false;
						totalTopCheck.Image = UIImage.FromBundle("green_checkmark");
						totalTopCheck.Frame = new CGRect(31, 28, 8, 8);
						totalTopCheck.Hidden = true;
						// Same precedence as the spread cells: slip state first, then best price
						// (winning colors), then the book-name check (gold), then gray.
						if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalTopMarket))
						{
							total_top_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
							total_top_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
							total_top.TextColor = UIColor.White;
							total_top_odds.TextColor = Constants.Color.SAOLosingScore;
							if (book.Key.ToLower().Equals(bookname)) {
								total_top.AddSubview(totalTopCheck);
								totalTopCheck.Hidden = false;
							}
						}
						else if (!best_over) {
							totalTopCheck.RemoveFromSuperview();
							if (DataManager.Manager.isBestTotal (odds?.comparison, theseOdds, true, book.Value.name, true)) {
								total_top_bg.BackgroundColor = Constants.Color.SAOGoldBG;
								total_top_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
							} else {
								total_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
								total_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
							}
						} else {
							totalTopCheck.RemoveFromSuperview();
							total_top_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
							total_top_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;

						}


						var best_under = DataManager.Manager.isBestTotal(odds?.comparison, theseOdds, false);

						var totalBottomMarket = PIQManager.CreateParlayMarket(thisGame?.sport.ToLower(), thisGame, book.Key.ToLower(), theseOdds, "under");
						UIImageView totalBottomCheck = new UIImageView();
						totalBottomCheck.UserInteractionEnabled = false;
						totalBottomCheck.Image = UIImage.FromBundle("green_checkmark");
						totalBottomCheck.Frame = new CGRect(31, 28, 8, 8);
						totalBottomCheck.Hidden = true;
						if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalBottomMarket))
						{
							total_bottom_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
							total_bottom_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
							total_bottom.TextColor = UIColor.White;
							total_bottom_odds.TextColor = Constants.Color.SAOLosingScore;
							if (book.Key.ToLower().Equals(bookname)) {
								total_bottom.AddSubview(totalBottomCheck);
								totalBottomCheck.Hidden = false;
							}
						}
						else if (!best_under) {
							totalBottomCheck.RemoveFromSuperview();
							if (DataManager.Manager.isBestTotal (odds?.comparison, theseOdds, false, book.Value.name,true)) {
								total_bottom_bg.BackgroundColor = Constants.Color.SAOGoldBG;
								total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
							} else {
								total_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
								total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
							}
						} else {
							totalBottomCheck.RemoveFromSuperview();
							total_bottom_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
							total_bottom_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						}

						// Tap handler for the over cell: toggle through the slip, then repaint
						// from CheckBet and the best_over value captured at build time.
						total_top_bg.TouchUpInside += (sender, e) => {
							AppHelper.HandleBetClick(totalTopMarket);

							if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalTopMarket))
							{
								total_top_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
								total_top_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								total_top.TextColor = UIColor.White;
								total_top_odds.TextColor = Constants.Color.SAOLosingScore;
								if (book.Key.ToLower().Equals(bookname)) {
									total_top.AddSubview(totalTopCheck);
									totalTopCheck.Hidden = false;
								}
							}
							else {
								totalTopCheck.RemoveFromSuperview();
								total_top.TextColor = Constants.Color.EBDarkText;
								total_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
								total_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
								if (!best_over) {
									if (DataManager.Manager.isBestTotal(odds?.comparison, theseOdds, true, book.Key, true))
									{
										total_top_bg.BackgroundColor = Constants.Color.SAOGoldBG;
										total_top_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else {
									total_top_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
									total_top_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}
						};

						total_bottom_bg.TouchUpInside += (sender, e) => {
							AppHelper.HandleBetClick(totalBottomMarket);

							if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalBottomMarket))
							{
								total_bottom_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
								total_bottom_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								total_bottom.TextColor = UIColor.White;
								total_bottom_odds.TextColor = Constants.Color.SAOLosingScore;
								if (book.Key.ToLower().Equals(bookname)) {
									total_bottom.AddSubview(totalBottomCheck);
									totalBottomCheck.Hidden = false;
								}
							}
							else {
								totalBottomCheck.RemoveFromSuperview();
								total_bottom.TextColor = Constants.Color.EBDarkText;
								total_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
								total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
								if (!best_under) {
									if (DataManager.Manager.isBestTotal(odds?.comparison, theseOdds, false, book.Key, true))
									{
										total_bottom_bg.BackgroundColor = Constants.Color.SAOGoldBG;
										total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else {
									total_bottom_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
									total_bottom_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}
						};
					}
					total_top_bg.Frame = new CGRect (xPos+2.5, extra-1.5, 40, 40);
					total_bottom_bg.Frame = new CGRect (xPos+2.5, extra+42, 40, 40);

					xPos += 44.5f;

					if (xPos > longest) {
						longest = xPos;
					}
				} else if (type.Equals ("team total")) {
					UILabel total_top = new UILabel ();
					total_top.Text = "";
					total_top.TextAlignment = UITextAlignment.Center;
					total_top.TextColor = Constants.Color.EBDarkText;
					total_top.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					total_top.Lines = 1;

					UILabel total_top_odds = new UILabel ();
					total_top_odds.Text = "";
					total_top_odds.TextAlignment = UITextAlignment.Center;
					total_top_odds.TextColor = Constants.Color.SAOCompareOdds;
					total_top_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
					total_top_odds.Lines = 1;

					UILabel total_bottom = new UILabel ();
					total_bottom.Text = "";
					total_bottom.TextAlignment = UITextAlignment.Center;
					total_bottom.TextColor = Constants.Color.EBDarkText;
					total_bottom.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					total_bottom.Lines = 1;

					UILabel total_bottom_odds = new UILabel ();
					total_bottom_odds.Text = "";
					total_bottom_odds.TextAlignment = UITextAlignment.Center;
					total_bottom_odds.TextColor = Constants.Color.SAOCompareOdds;
					total_bottom_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
					total_bottom_odds.Lines = 1;

					// Any changes inside should also be changed at the bottom.
					UIButton total_top_bg = new UIButton();
					total_top_bg.Layer.CornerRadius = 3;
					total_top_bg.Layer.MasksToBounds = true;
					total_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
					total_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					total_top_bg.Layer.BorderWidth = 1;

					UIButton total_bottom_bg = new UIButton();
					total_bottom_bg.Layer.CornerRadius = 3;
					total_bottom_bg.Layer.MasksToBounds = true;
					total_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
					total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					total_bottom_bg.Layer.BorderWidth = 1;

					oddsScroll.AddSubviews(total_top_bg, total_bottom_bg, total_top, total_top_odds, total_bottom, total_bottom_odds);

					if (theseOdds != null) {
						if (theseOdds?.over == null && theseOdds?.under == null) {
							total_top.Text = theseOdds.value.ToString ();
							total_bottom.Text = theseOdds.value.ToString ();
							total_top_odds.Text = "More";
							total_bottom_odds.Text = "Less";
						} else {
							total_top.Text = "o" + theseOdds.value.ToString ();
							total_bottom.Text = "u" + theseOdds.value.ToString ();
							total_top_odds.Text = theseOdds.over > 0 ? "+" + theseOdds.over.ToString () : theseOdds.over.ToString ();
							total_bottom_odds.Text = theseOdds.under > 0 ? "+" + theseOdds.under.ToString () : theseOdds.under.ToString ();
						}

						total_top.Frame = new CGRect (xPos+2.5, extra+2, 40, 20);
						total_top_odds.Frame = new CGRect (xPos+2.5, extra+16, 40, 20);
						total_bottom.Frame = new CGRect (xPos+2.5, extra+45.5, 40, 20);
						total_bottom_odds.Frame = new CGRect (xPos+2.5, extra+59.5, 40, 20);

						// Best-price checks use odds.comparison, so a team total is compared only
						// with other books' entries for the same team-total odds object.
						var best_over = DataManager.Manager.isBestTotal(odds?.comparison, theseOdds, true);

						var totalTopMarket = PIQManager.CreateParlayMarket(thisGame?.sport.ToLower(), thisGame, book.Key.ToLower(), theseOdds, "over");
						UIImageView totalTopCheck = new UIImageView();
						totalTopCheck.UserInteractionEnabled = false;
						totalTopCheck.Image = UIImage.FromBundle("green_checkmark");
						totalTopCheck.Frame = new CGRect(31, 28, 8, 8);
						totalTopCheck.Hidden = true;
						if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalTopMarket))
						{
							total_top_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
							total_top_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
							total_top.TextColor = UIColor.White;
							total_top_odds.TextColor = Constants.Color.SAOLosingScore;
							if (book.Key.ToLower().Equals(bookname)) {
								total_top.AddSubview(totalTopCheck);
								totalTopCheck.Hidden = false;
							}
						}
						else if (!best_over) {
							totalTopCheck.RemoveFromSuperview();
							if (DataManager.Manager.isBestTotal (odds?.comparison, theseOdds, true, book.Value.name,true)) {
								total_top_bg.BackgroundColor = Constants.Color.SAOGoldBG;
								total_top_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
							} else {
								total_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
								total_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
							}
						} else {
							totalTopCheck.RemoveFromSuperview();
							total_top_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
							total_top_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;

						}


						var best_under = DataManager.Manager.isBestTotal(odds?.comparison, theseOdds, false);

						var totalBottomMarket = PIQManager.CreateParlayMarket(thisGame?.sport.ToLower(), thisGame, book.Key.ToLower(), theseOdds, "under");
						UIImageView totalBottomCheck = new UIImageView();
						totalBottomCheck.UserInteractionEnabled = false;
						totalBottomCheck.Image = UIImage.FromBundle("green_checkmark");
						totalBottomCheck.Frame = new CGRect(31, 28, 8, 8);
						totalBottomCheck.Hidden = true;
						if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalBottomMarket))
						{
							total_bottom_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
							total_bottom_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
							total_bottom.TextColor = UIColor.White;
							total_bottom_odds.TextColor = Constants.Color.SAOLosingScore;
							if (book.Key.ToLower().Equals(bookname)) {
								total_bottom.AddSubview(totalBottomCheck);
								totalBottomCheck.Hidden = false;
							}
						}
						else if (!best_under) {
							totalBottomCheck.RemoveFromSuperview();
							if (DataManager.Manager.isBestTotal (odds?.comparison, theseOdds, false, book.Value.name,true)) {
								total_bottom_bg.BackgroundColor = Constants.Color.SAOGoldBG;
								total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
							} else {
								total_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
								total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
							}
						} else {
							totalBottomCheck.RemoveFromSuperview();
							total_bottom_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
							total_bottom_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						}

						total_top_bg.TouchUpInside += (sender, e) => {
							AppHelper.HandleBetClick(totalTopMarket);

							if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalTopMarket))
							{
								total_top_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
								total_top_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								total_top.TextColor = UIColor.White;
								total_top_odds.TextColor = Constants.Color.SAOLosingScore;
								if (book.Key.ToLower().Equals(bookname)) {
									total_top.AddSubview(totalTopCheck);
									totalTopCheck.Hidden = false;
								}
							}
							else {
								totalTopCheck.RemoveFromSuperview();
								total_top.TextColor = Constants.Color.EBDarkText;
								total_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
								total_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
								if (!best_over) {
									if (DataManager.Manager.isBestTotal(odds?.comparison, theseOdds, true, book.Key, true))
									{
										total_top_bg.BackgroundColor = Constants.Color.SAOGoldBG;
										total_top_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else {
									total_top_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
									total_top_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}
						};

						total_bottom_bg.TouchUpInside += (sender, e) => {
							AppHelper.HandleBetClick(totalBottomMarket);

							if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalBottomMarket))
							{
								total_bottom_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
								total_bottom_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								total_bottom.TextColor = UIColor.White;
								total_bottom_odds.TextColor = Constants.Color.SAOLosingScore;
								if (book.Key.ToLower().Equals(bookname)) {
									total_bottom.AddSubview(totalBottomCheck);
									totalBottomCheck.Hidden = false;
								}
							}
							else {
								totalBottomCheck.RemoveFromSuperview();
								total_bottom.TextColor = Constants.Color.EBDarkText;
								total_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
								total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
								if (!best_under) {
									if (DataManager.Manager.isBestTotal(odds?.comparison, theseOdds, false, book.Key, true))
									{
										total_bottom_bg.BackgroundColor = Constants.Color.SAOGoldBG;
										total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else {
									total_bottom_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
									total_bottom_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}
						};
					}
					total_top_bg.Frame = new CGRect (xPos+2.5, extra-1.5, 40, 40);
					total_bottom_bg.Frame = new CGRect (xPos+2.5, extra+42, 40, 40);

					xPos += 44.5f;

					if (xPos > longest) {
						longest = xPos;
					}
				} else if (type.Equals ("moneyline")) {
					UIButton moneyline_top = new UIButton();
					moneyline_top.SetTitle("", UIControlState.Normal);
					moneyline_top.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
					moneyline_top.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
					moneyline_top.TitleLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);

					UIButton moneyline_bottom = new UIButton();
					moneyline_bottom.SetTitle("", UIControlState.Normal);
					moneyline_bottom.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
					moneyline_bottom.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
					moneyline_bottom.TitleLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);

					// Any changes inside should also be changed at the bottom.
					moneyline_top.Layer.CornerRadius = 3;
					moneyline_top.Layer.MasksToBounds = true;
					moneyline_top.BackgroundColor = Constants.Color.SAOLightGray;
					moneyline_top.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					moneyline_top.Layer.BorderWidth = 1;

					moneyline_bottom.Layer.CornerRadius = 3;
					moneyline_bottom.Layer.MasksToBounds = true;
					moneyline_bottom.BackgroundColor = Constants.Color.SAOLightGray;
					moneyline_bottom.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					moneyline_bottom.Layer.BorderWidth = 1;

					if (theseOdds != null) {
						// Golf shows one price per book. The bottom button keeps an empty title
						// but is still framed and added below.
						if (golf != null) {
							if (theseOdds.over > 0) {
								moneyline_top.SetTitle ("+" + theseOdds.over.ToString (), UIControlState.Normal);
							} else {
								moneyline_top.SetTitle(theseOdds.over?.ToString() ?? "", UIControlState.Normal);
							}
							
							moneyline_bottom.SetTitle ("", UIControlState.Normal);

							// An explicit false availability grays the price text; a null
							// availability leaves it dark.
							if (theseOdds.available != null) {
								if (theseOdds.available == false) {
									moneyline_top.SetTitleColor (Constants.Color.SAOMediumGray, UIControlState.Normal);
								}
							} 

						} else {
							if (theseOdds.away > 0) {
								moneyline_top.SetTitle ("+" + theseOdds.away.ToString (), UIControlState.Normal);
							} else {
								moneyline_top.SetTitle(theseOdds.away?.ToString() ?? "", UIControlState.Normal);
							}
							if (theseOdds.home > 0) {
								moneyline_bottom.SetTitle ("+" + theseOdds.home.ToString (), UIControlState.Normal);
							} else {
								moneyline_bottom.SetTitle(theseOdds.home?.ToString() ?? "", UIControlState.Normal);
							}
						}

						// Golf asks isBestFuturesOdds, with no side flag; other sports ask
						// isBestMoneyline for the away side (false).
						bool best_away = false;
						var check = false;
						if (golf != null){
							best_away = DataManager.Manager.isBestFuturesOdds (odds?.comparison, theseOdds);
						} else {
							best_away = DataManager.Manager.isBestMoneyline (odds?.comparison, theseOdds, false);
						}

						UIImageView moneylineTopCheck = new UIImageView();
						moneylineTopCheck.UserInteractionEnabled = false;
						moneylineTopCheck.Image = UIImage.FromBundle("green_checkmark");
						moneylineTopCheck.Frame = new CGRect(31, 31, 8, 8);
						moneylineTopCheck.Hidden = true;

						var moneylineTopMarket = PIQManager.CreateParlayMarket(thisGame?.sport.ToLower(), thisGame, book.Key, theseOdds, "away");
						if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineTopMarket))
						{
							moneyline_top.BackgroundColor = Constants.Color.SAODarkTabColor;
							moneyline_top.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
							moneyline_top.SetTitleColor(UIColor.White, UIControlState.Normal);
							if (book.Key.ToLower().Equals(bookname)) {
								moneyline_top.AddSubview(moneylineTopCheck);
								moneylineTopCheck.Hidden = false;
							}
						}
						else if (!best_away) {
							if(golf != null){
								check = DataManager.Manager.isBestFuturesOdds(odds?.comparison, theseOdds, book.Value.name, true);
							} else {
								check = DataManager.Manager.isBestMoneyline(odds?.comparison, theseOdds, false, book.Value.name, true);
							}
						
							if (check) {
								moneyline_top.BackgroundColor = Constants.Color.SAOGoldBG;
								moneyline_top.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
							} else {
								moneyline_top.BackgroundColor = Constants.Color.SAOLightGray;
								moneyline_top.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
							}
						} else {
							moneyline_top.BackgroundColor = Constants.Color.SAOWinningBackground;
							moneyline_top.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						}

						UIImageView moneylineBottomCheck = new UIImageView();
						moneylineBottomCheck.UserInteractionEnabled = false;
						moneylineBottomCheck.Image = UIImage.FromBundle("green_checkmark");
						moneylineBottomCheck.Frame = new CGRect(31, 31, 8, 8);
						moneylineBottomCheck.Hidden = true;

						var moneylineBottomMarket = PIQManager.CreateParlayMarket(thisGame?.sport.ToLower(), thisGame, book.Key, theseOdds, "home");
						if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineBottomMarket))
						{
							moneyline_bottom.BackgroundColor = Constants.Color.SAODarkTabColor;
							moneyline_bottom.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
							moneyline_bottom.SetTitleColor(UIColor.White, UIControlState.Normal);
							if (book.Key.ToLower().Equals(bookname)) {
								moneyline_bottom.AddSubview(moneylineBottomCheck);
								moneylineBottomCheck.Hidden = false;
							}
						}
						else if(golf == null){
							if (!DataManager.Manager.isBestMoneyline (odds?.comparison, theseOdds, true)) {
								if (DataManager.Manager.isBestMoneyline (odds?.comparison, theseOdds, true, book.Value.name, true)) {
									moneyline_bottom.BackgroundColor = Constants.Color.SAOGoldBG;
									moneyline_bottom.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
								} else {
									moneyline_bottom.BackgroundColor = Constants.Color.SAOLightGray;
									moneyline_bottom.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
								}
							} else {
								moneyline_bottom.BackgroundColor = Constants.Color.SAOWinningBackground;
								moneyline_bottom.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
							}
						}

						// Golf taps skip the bet slip and open the book's link with side "over",
						// matching the over price shown in the top cell.
						moneyline_top.TouchUpInside += (sender, e) => {
							if(golf != null){
								openAffiliatePage(book.Key, myOddsCompareGib, theseOdds, "over");
								return;
							}
							AppHelper.HandleBetClick(moneylineTopMarket);

							if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineTopMarket))
							{
								moneyline_top.BackgroundColor = Constants.Color.SAODarkTabColor;
								moneyline_top.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								moneyline_top.SetTitleColor(UIColor.White, UIControlState.Normal);
								if (book.Key.ToLower().Equals(bookname)) {
									moneyline_top.AddSubview(moneylineTopCheck);
									moneylineTopCheck.Hidden = false;
								}
							}
							else {
								// Hides and detaches the checkmark before repainting, so a removed
								// bet does not keep its mark.
								moneylineTopCheck.Hidden = true;
								moneylineTopCheck.RemoveFromSuperview();
								moneyline_top.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
								moneyline_top.BackgroundColor = Constants.Color.SAOLightGray;
								moneyline_top.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
								if (!DataManager.Manager.isBestMoneyline(odds?.comparison, theseOdds, false)) {
									if (DataManager.Manager.isBestMoneyline(odds?.comparison, theseOdds, false, book.Key, true))
									{
										moneyline_top.BackgroundColor = Constants.Color.SAOGoldBG;
										moneyline_top.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else {
									moneyline_top.BackgroundColor = Constants.Color.SAOWinningBackground;
									moneyline_top.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}
						};

						moneyline_bottom.TouchUpInside += (sender, e) => {
							if(golf != null){
								openAffiliatePage(book.Key, myOddsCompareGib, theseOdds, "over");
								return;
							}
							AppHelper.HandleBetClick(moneylineBottomMarket);

							if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineBottomMarket))
							{
								moneyline_bottom.BackgroundColor = Constants.Color.SAODarkTabColor;
								moneyline_bottom.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								moneyline_bottom.SetTitleColor(UIColor.White, UIControlState.Normal);
								if (book.Key.ToLower().Equals(bookname)) {
									moneyline_bottom.AddSubview(moneylineBottomCheck);
									moneylineBottomCheck.Hidden = false;
								}
							}
							else {
								moneylineBottomCheck.Hidden = true;
								moneylineBottomCheck.RemoveFromSuperview();
								moneyline_bottom.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
								moneyline_bottom.BackgroundColor = Constants.Color.SAOLightGray;
								moneyline_bottom.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
								if (!DataManager.Manager.isBestMoneyline(odds?.comparison, theseOdds, true)) {
									if (DataManager.Manager.isBestMoneyline(odds?.comparison, theseOdds, true, book.Key, true))
									{
										moneyline_bottom.BackgroundColor = Constants.Color.SAOGoldBG;
										moneyline_bottom.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else {
									moneyline_bottom.BackgroundColor = Constants.Color.SAOWinningBackground;
									moneyline_bottom.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}
						};
					}

					// Unlike the label-based layouts, the price is the button's own title, so
					// nothing needs to sit on top of these buttons.
					oddsScroll.AddSubviews(moneyline_bottom, moneyline_top);
					moneyline_top.Frame = new CGRect (xPos+2.5, extra-1.5, 40, 40);
					moneyline_bottom.Frame = new CGRect (xPos+2.5, extra+42, 40, 40);

					xPos += 44.5f;
				
					if (xPos > longest) {
						longest = xPos;
					}
				}
			}

			// Each of the four handled types adds 44.5 per book, so for 6 books longest is 267 and
			// both the grid and the logo row get a 267-pt content width. Any other type leaves
			// longest at 0.
			betScroll.ContentSize = new CGSize (betWidth, betHeight);
			oddsScroll.ContentSize = new CGSize (longest, betHeight);
			sitesScroll.ContentSize = new CGSize (longest, 45);
		}

		/// <summary>
		/// Replaces the left column with a two-team block: away logo or color shapes, away tag and
		/// name, kickoff time, then the same rows for the home team. It clears betScroll first and
		/// fixes its content height at 92.5.
		/// </summary>
		void setupTeams(SAOGame game)
		{
			foreach (UIView theView in betScroll.Subviews)
			{
				theView.RemoveFromSuperview();
			}

			// Top margin for the whole block; every row below is positioned as an offset from x.
			var x = 5;

			//draw the two team shapes
			CGPoint near_corner1 = new CGPoint (0, 0);
			CGPoint far_corner1 = new CGPoint (16, 0);
			CGPoint lower_left_corner1 = new CGPoint (8, 20);
			CGPoint lower_right_corner1 = new CGPoint (0, 20);

			CGPoint near_corner2 = new CGPoint (18, 0);
			CGPoint far_corner2 = new CGPoint (24, 0);
			CGPoint lower_left_corner2 = new CGPoint (16, 20);
			CGPoint lower_right_corner2 = new CGPoint (10, 20);

			UIView outBorder = new UIView();
			outBorder.BackgroundColor = Constants.Color.SAOTableBG;
			// shape3 and shape4 are drawn in the away row and shape1 and shape2 in the home row;
			// each pair uses the same two corner sets, one shape per team color.
			CustomShapeView shape3 = new CustomShapeView(near_corner1, far_corner1, lower_left_corner1, lower_right_corner1, Constants.Color.SAOTeam1, false, false);
			CustomShapeView shape4 = new CustomShapeView(near_corner2, far_corner2, lower_left_corner2, lower_right_corner2, Constants.Color.SAOTeam1Secondary, true, false);
			CustomShapeView shape1 = new CustomShapeView(near_corner1, far_corner1, lower_left_corner1, lower_right_corner1, Constants.Color.SAOTeam2, false, false);
			CustomShapeView shape2 = new CustomShapeView(near_corner2, far_corner2, lower_left_corner2, lower_right_corner2, Constants.Color.SAOTeam2Secondary, true, false);

			UILabel away_proj = new UILabel ();
			away_proj.Text = "";
			away_proj.TextAlignment = UITextAlignment.Left;
			away_proj.TextColor = Constants.Color.EBDarkText;
			away_proj.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
			away_proj.Lines = 1;
			UILabel home_proj = new UILabel ();
			home_proj.Text = "";
			home_proj.TextAlignment = UITextAlignment.Left;
			home_proj.TextColor = Constants.Color.EBDarkText;
			home_proj.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
			home_proj.Lines = 1;

			UILabel away = new UILabel ();
			away.Text = "";
			away.TextAlignment = UITextAlignment.Left;
			away.TextColor = Constants.Color.EBDarkText;
			away.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			away.Lines = 1;

			UILabel home = new UILabel ();
			home.Text = "";
			home.TextAlignment = UITextAlignment.Left;
			home.TextColor = Constants.Color.EBDarkText;
			home.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			home.Lines = 1;

			UILabel gameTime = new UILabel ();
			gameTime.Text = "";
			gameTime.TextAlignment = UITextAlignment.Left;
			gameTime.TextColor = Constants.Color.SAOLosingScore;
			gameTime.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			gameTime.Lines = 1;

			UIImageView away_logo = new UIImageView ();
			UIImageView home_logo = new UIImageView ();
			// Logos are used only when both teams have one; if either is missing, both rows fall
			// back to the colored shapes so the two rows match.
			if (game?.away?.logo != null && game?.home?.logo != null) {
				home_logo.Hidden = false;
				away_logo.Hidden = false;

				shape1.Hidden = true;
				shape2.Hidden = true;
				shape3.Hidden = true;
				shape4.Hidden = true;

				// Cached team images are matched by URL; a miss shows a blank image while
				// getTeamData fills the image view in the background.
				var list = SAOImageManager.Instance.allTeamImages.Where (arg => arg.teamurl.Equals (game.home.logo)).ToList ();
				if (list.Count > 0) {
					home_logo.Image = list [0].image;
				} else {
					home_logo.Image = new UIImage ();
					Task.Run (() => {
						SAOImageManager.Instance.getTeamData (game.home.logo, home_logo);
					});
				}

				list = SAOImageManager.Instance.allTeamImages.Where (arg => arg.teamurl.Equals (game.away.logo)).ToList ();
				if (list.Count > 0) {
					away_logo.Image = list [0].image;
				} else {
					away_logo.Image = new UIImage ();
					Task.Run (() => {
						SAOImageManager.Instance.getTeamData (game.away.logo, away_logo);
					});
				}
			} else {
				home_logo.Hidden = true;
				away_logo.Hidden = true;

				shape1.Hidden = false;
				shape2.Hidden = false;
				shape3.Hidden = false;
				shape4.Hidden = false;

				// Defaults apply when a team has no hex colors; setColor then overrides whatever
				// colors the shapes were constructed with.
				UIColor away1 = Constants.Color.SAOTeam1;
				UIColor away2 = Constants.Color.SAOTeam1Secondary;
				UIColor home1 = Constants.Color.SAOTeam1;
				UIColor home2 = Constants.Color.SAOTeam1Secondary;

				if (game?.away?.colors?.primary != null) {
					away1 = UIColor.Clear.FromHexString(game?.away?.colors?.primary, 1.0f);
				}
				if (game?.away?.colors?.secondary != null) {
					away2 = UIColor.Clear.FromHexString(game?.away?.colors?.secondary, 1.0f);
				}
				if (game?.home?.colors?.primary != null) {
					home1 = UIColor.Clear.FromHexString(game?.home?.colors?.primary, 1.0f);
				}
				if (game?.home?.colors?.secondary != null) {
					home2 = UIColor.Clear.FromHexString(game?.home?.colors?.secondary, 1.0f);
				}

				shape3.setColor(away1);
				shape4.setColor(away2);
				shape1.setColor(home1);
				shape2.setColor(home2);
			}

			// For the two college sports checked here the second line shows the city, which
			// becomes an empty string when null; other sports show the mascot.
			if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB) {
				away_proj.Text = game?.away?.city == null ? "" : game?.away?.city;
				home_proj.Text = game?.home?.city == null ? "" : game?.home?.city;
			} else {
				away_proj.Text = game?.away?.mascot;
				home_proj.Text = game?.home?.mascot;
			}
			// game.away and game.home are dereferenced without ?. here, while the lines above
			// allow them to be null.
			away.Text = game.away.hashtag;
			home.Text = game.home.hashtag;
			var dateTime = AppHelper.UnixTimeStampToDateTime (game.date);
			// Formats the converted timestamp as month/day and 12-hour time, for example "09/07
			// 7:30 PM".
			gameTime.Text = dateTime.ToString ("MM/dd h:mm tt");

			// Rows: away at y 10, time at 34, home at 61, each offset from x = 5; logos sit at x 5
			// and text at x 32.
			shape3.Frame = new CGRect (0, x+5, 25, 20);
			shape4.Frame = new CGRect (0, x+5, 25, 20);
			away_logo.Frame = new CGRect (5, x+5, 20, 20);
			away.Frame = new CGRect (32, x, betWidth, 15);
			away_proj.Frame = new CGRect (32, x+14, 110, 15);
			gameTime.Frame = new CGRect (5, x+29, 150, 25);
			shape1.Frame = new CGRect (0, x+56, 25, 20);
			shape2.Frame = new CGRect (0, x+56, 25, 20);
			home_logo.Frame = new CGRect (5, x+56, 20, 20);
			home.Frame = new CGRect (32, x+52, betWidth, 15);
			home_proj.Frame = new CGRect (32, x+65, 110, 15);

			betScroll.AddSubviews(gameTime, shape3, shape4, shape1, shape2, away_logo, home_logo, away, away_proj, home, home_proj);

			// getGameOddsCompare runs setupOdds right after this, and setupOdds sets oddsScroll's
			// content size again, so only the 92.5 height set here for betScroll lasts.
			betScroll.ContentSize = new CGSize ((double)betWidth, 92.5);
			oddsScroll.ContentSize = new CGSize (oddsScroll.ContentSize.Width, 92.5);
		}

		/// <summary>
		/// Returns true for every input, including null, so every branch gated on it runs: the
		/// banner shows whenever allgames is set, and openAffiliatePage always goes on to build a
		/// link.
		/// </summary>
		public bool isLegalState(Dictionary<string, SAOGibObject> oddsCompareGib)
		{
			return true;
		}

		/// <summary>
		/// Opens an external link for a book, optionally for one specific odds object and side
		/// ("over", "under", "away" or "home"). One book name first tries a single-bet URL and logs
		/// a Firebase Analytics event; if that URL is null, or for any other book, it falls back to
		/// DataManager.getSwitchboardLink with the saved state. Nothing is opened when that link is
		/// null or empty.
		/// </summary>
		public void openAffiliatePage(string bookname, Dictionary<string, SAOGibObject> oddsCompareGib, SAOOdds odds, string side)
		{
			var isLegal = isLegalState(oddsCompareGib);
			// The saved state is read before the legality check and is used only by the
			// switchboard link.
			String state = SettingsManager.Read<String>("STATE");
			if (isLegal) {
				// bookname must be non-null here; logo taps pass the book's lowercased name, while
				// grid cells pass the comparison dictionary key.
				if (bookname.ToLower().Equals("fanduel")) {
					String fdLinkForSingleBet = DataManager.Manager.getFanduelUrlForSingleBet(odds, side, "shareBetId=SHARE_BET_ID_PLACEHOLDER");
					if (fdLinkForSingleBet != null) {
						Analytics.LogEvent("fanduel_compare_odds_clicked", null);
						// The single-bet URL is parsed with NSUrl.FromString, while switchboard
						// links below go through the NSUrl constructor.
						UIApplication.SharedApplication.OpenUrl(NSUrl.FromString(fdLinkForSingleBet));
					} else {
						var link = DataManager.Manager.getSwitchboardLink(odds, side, state);
						if (link != null && !link.Equals ("")) {
							UIApplication.SharedApplication.OpenUrl (new NSUrl (link));
						}
					}
				} else {
					var link = DataManager.Manager.getSwitchboardLink(odds, side, state);
					if (link != null && !link.Equals ("")) {
						UIApplication.SharedApplication.OpenUrl (new NSUrl (link));
					}
				}
			}
		}

		/// <summary>
		/// Builds a two-line attributed string: the projection in 15-pt bold dark text, then the
		/// difference in 12-pt semibold, in the winning color or, when negative is set, the losing
		/// color.
		/// </summary>
		public NSMutableAttributedString setProjection(string proj, string diff, bool negative)
		{
			NSMutableAttributedString attString = new NSMutableAttributedString (proj+"\n"+diff);
			var other = new UIStringAttributes {
				ForegroundColor = Constants.Color.EBDarkText,
				BackgroundColor = UIColor.Clear,
				Font = UIFont.SystemFontOfSize (15, UIFontWeight.Bold)
			};
			var langFont = new UIStringAttributes {
				ForegroundColor = Constants.Color.SAOWinningBet,
				BackgroundColor = UIColor.Clear,
				Font = UIFont.SystemFontOfSize (12, UIFontWeight.Semibold)
			};
			if (negative) {
				langFont.ForegroundColor = Constants.Color.SAOLosingBetDifference;
			}
			// Ranges use proj.Length. For proj "24.50" and diff "2.00", the first style covers
			// positions 0 to 4, and the second covers the remaining 5 characters, including the
			// newline.
			attString.SetAttributes (other.Dictionary, new NSRange (0, proj.Length));
			attString.SetAttributes (langFont.Dictionary, new NSRange (proj.Length, attString.Length - proj.Length));

			return attString;
		}
	}
}
