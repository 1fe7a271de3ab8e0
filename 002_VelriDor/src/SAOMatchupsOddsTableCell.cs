/*
 * Renders one sportsbook's odds for a single game as a table row: team hashtags on the left, a
 * book logo, and three columns of tappable cells for spread, total and moneyline, each with a top
 * (away or over) and bottom (home or under) entry. Binding happens in the data-taking constructor
 * or in UpdateCell; both store the game and the book's odds set, reset backgrounds, start the logo
 * download, and then paint each market. Painting and tap handlers share one rule: a market found
 * in the bet slip by CheckBet is drawn dark with white text, a market judged best by DataManager
 * is drawn in winning colors, and any other is gray. A checkmark appears on a selected market only
 * when the row's book key matches the user's primary book.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using JallaTra.Core;
using JallaTra.Core.Models;
using UIKit;
using System.Threading.Tasks;
using ObjCRuntime;
using JallaTra.Core.Data;
using PIQManager = JallaTra.Core.Data.PIQManager;
using Color = VelriDor.Constants.Color;

namespace VelriDor
{
	/// <summary>
	/// Row cell whose state lives in the fields below; the tap handlers created in SetupViews read
	/// those fields when fired, so a cell must be bound by the data constructor or UpdateCell
	/// before any tap.
	/// </summary>
	public class SAOMatchupsOddsTableCell : UITableViewCell
	{
        /// <summary>
        /// Team hashtag labels; the away team goes in the top row and the home team in the bottom
        /// row, matching the away/home order of every odds column.
        /// </summary>
        public UILabel home_name;
        public UILabel away_name;
        /// <summary>
        /// Each spread and total entry is a pair of labels: the line (for example "-3.5" or
        /// "o45.5") over the price. Both sit on top of a background button of the same frame that
        /// takes the tap.
        /// </summary>
        public UILabel spread_top;
		public UILabel spread_top_odds;
		public UILabel spread_bottom;
		public UILabel spread_bottom_odds;
		public UILabel total_top;
		public UILabel total_top_odds;
		public UILabel total_bottom;
		public UILabel total_bottom_odds;
		/// <summary>
		/// Moneyline entries are buttons showing the price as their own title, so unlike spread and
		/// total they need no separate background button.
		/// </summary>
		public UIButton moneyline_top;
		public UIButton moneyline_bottom;

		/// <summary>
		/// Tap targets behind the spread and total label pairs. UILabel ignores touches by default,
		/// so taps on the text fall through to these buttons.
		/// </summary>
		UIButton spread_top_bg;
		UIButton spread_bottom_bg;
		UIButton total_top_bg;
		UIButton total_bottom_bg;

		/// <summary>
		/// Checkmarks are not added to the view hierarchy in SetupViews; a paint or tap adds one as
		/// a subview only when its market is selected for the primary book, which puts it above
		/// every other subview.
		/// </summary>
		UIImageView spreadTopCheck;
		UIImageView spreadBottomCheck;
		UIImageView totalTopCheck;
		UIImageView totalBottomCheck;
		UIImageView moneylineTopCheck;
		UIImageView moneylineBottomCheck;

		/// <summary>
		/// Book logo, filled asynchronously by getImage.
		/// </summary>
		public UIImageView siteImage;

		/// <summary>
		/// Used only by openAffiliatePage, which forwards through its oddsCompareView, so it must
		/// be assigned before that method runs.
		/// </summary>
		public SAOMatchupsOddsTableDataSource dataSource;
		/// <summary>
		/// Lowercase key of the book for which checkmarks are shown. Each binding overwrites it
		/// with the user's primary book name, lowercased, when one is set, and it is compared with
		/// the lowercased row key.
		/// </summary>
		public string bookname = "betmgm";

		/// <summary>
		/// Game being shown; its odds.current or odds.live comparison data decides which prices
		/// count as best.
		/// </summary>
		SAOGame saoGame;
		/// <summary>
		/// Key is the book key used for market creation, the logo lookup and the checkmark test;
		/// theseOdds holds its Value for short access.
		/// </summary>
		KeyValuePair<string, SAOSet> myOddsSet;
		SAOSet theseOdds;
		/// <summary>
		/// Market objects are rebuilt on every paint and every tap, so these fields only hold the
		/// last one built for each entry.
		/// </summary>
		SAOParlayMarket moneylineBottomMarket;
		SAOParlayMarket spreadTopMarket;
		SAOParlayMarket spreadBottomMarket;
		SAOParlayMarket moneylineTopMarket;
		SAOParlayMarket totalTopMarket;
		SAOParlayMarket totalBottomMarket;
		/// <summary>
		/// Chooses between the live and current comparison data in every tap handler; set at the
		/// start of each binding.
		/// </summary>
		bool isLiveGame;
		/// <summary>
		/// URL of the logo this binding wants; getImage compares against it so a download started
		/// for an earlier binding cannot overwrite the logo of the current one.
		/// </summary>
		string logoUrl;

		/// <summary>
		/// Constructor used when the table creates cells from a reuse identifier; the cell has no
		/// data until UpdateCell is called.
		/// </summary>
		public SAOMatchupsOddsTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId) {

			// This constructor runs before any game is assigned, so saoGame is null and isLive is
			// false. The tap handlers read isLiveGame, which UpdateCell sets on each binding.
			bool isLive = saoGame?.state?.ToLower()?.Equals("live") == true;

			SetupViews(isLive);
		}

		/// <summary>
		/// Builds all subviews, adds them to ContentView and wires the six tap handlers. The isLive
		/// argument is not read here; the handlers consult isLiveGame at tap time instead.
		/// </summary>
		void SetupViews(bool isLive) {

			// Names use a 10pt bold font on a single line in a 30pt-wide frame, so longer hashtags
			// are truncated by the label.
			home_name = new UILabel();
			home_name.Text = "";
			home_name.TextAlignment = UITextAlignment.Left;
			home_name.TextColor = Color.EBDarkText;
			home_name.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			home_name.Lines = 1;

			away_name = new UILabel();
			away_name.Text = "";
			away_name.TextAlignment = UITextAlignment.Left;
			away_name.TextColor = Color.EBDarkText;
			away_name.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			away_name.Lines = 1;

			spread_top = new UILabel();
			spread_top.Text = "";
			spread_top.TextAlignment = UITextAlignment.Center;
			spread_top.TextColor = Color.EBDarkText;
			spread_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			spread_top.Lines = 1;

			// Price lines use a smaller 10pt font and a separate color from the 12pt line above
			// them.
			spread_top_odds = new UILabel();
			spread_top_odds.Text = "";
			spread_top_odds.TextAlignment = UITextAlignment.Center;
			spread_top_odds.TextColor = Color.SAOCompareOdds;
			spread_top_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			spread_top_odds.Lines = 1;

			spread_bottom = new UILabel();
			spread_bottom.Text = "";
			spread_bottom.TextAlignment = UITextAlignment.Center;
			spread_bottom.TextColor = Color.EBDarkText;
			spread_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			spread_bottom.Lines = 1;

			spread_bottom_odds = new UILabel();
			spread_bottom_odds.Text = "";
			spread_bottom_odds.TextAlignment = UITextAlignment.Center;
			spread_bottom_odds.TextColor = Color.SAOCompareOdds;
			spread_bottom_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			spread_bottom_odds.Lines = 1;

			// Rounded 3pt corners with a 1pt gray border; MasksToBounds clips the background color
			// to the rounded shape. The same styling is the gray state that painting falls back
			// to.
			spread_top_bg = new UIButton();
			spread_top_bg.Layer.CornerRadius = 3;
			spread_top_bg.Layer.MasksToBounds = true;
			spread_top_bg.BackgroundColor = Color.SAOLightGray;
			spread_top_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
			spread_top_bg.Layer.BorderWidth = 1;

			// Every checkmark starts hidden with interaction disabled, so it never blocks a tap on
			// the entry under it.
			spreadTopCheck = new UIImageView();
			spreadTopCheck.UserInteractionEnabled = false;
			spreadTopCheck.Image = UIImage.FromBundle("green_checkmark");
			spreadTopCheck.Hidden = true;

			spread_bottom_bg = new UIButton();
			spread_bottom_bg.Layer.CornerRadius = 3;
			spread_bottom_bg.Layer.MasksToBounds = true;
			spread_bottom_bg.BackgroundColor = Color.SAOLightGray;
			spread_bottom_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
			spread_bottom_bg.Layer.BorderWidth = 1;

			spreadBottomCheck = new UIImageView();
			spreadBottomCheck.UserInteractionEnabled = false;
			spreadBottomCheck.Image = UIImage.FromBundle("green_checkmark");
			spreadBottomCheck.Hidden = true;

			total_top = new UILabel();
			total_top.Text = "";
			total_top.TextAlignment = UITextAlignment.Center;
			total_top.TextColor = Color.EBDarkText;
			total_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			total_top.Lines = 1;

			total_top_odds = new UILabel();
			total_top_odds.Text = "";
			total_top_odds.TextAlignment = UITextAlignment.Center;
			total_top_odds.TextColor = Color.SAOCompareOdds;
			total_top_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			total_top_odds.Lines = 1;

			total_bottom = new UILabel();
			total_bottom.Text = "";
			total_bottom.TextAlignment = UITextAlignment.Center;
			total_bottom.TextColor = Color.EBDarkText;
			total_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			total_bottom.Lines = 1;

			total_bottom_odds = new UILabel();
			total_bottom_odds.Text = "";
			total_bottom_odds.TextAlignment = UITextAlignment.Center;
			total_bottom_odds.TextColor = Color.SAOCompareOdds;
			total_bottom_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			total_bottom_odds.Lines = 1;


			total_top_bg = new UIButton();
			total_top_bg.Layer.CornerRadius = 3;
			total_top_bg.Layer.MasksToBounds = true;
			total_top_bg.BackgroundColor = Color.SAOLightGray;
			total_top_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
			total_top_bg.Layer.BorderWidth = 1;

			totalTopCheck = new UIImageView();
			totalTopCheck.UserInteractionEnabled = false;
			totalTopCheck.Image = UIImage.FromBundle("green_checkmark");
			totalTopCheck.Hidden = true;

			total_bottom_bg = new UIButton();
			total_bottom_bg.Layer.CornerRadius = 3;
			total_bottom_bg.Layer.MasksToBounds = true;
			total_bottom_bg.BackgroundColor = Color.SAOLightGray;
			total_bottom_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
			total_bottom_bg.Layer.BorderWidth = 1;

			totalBottomCheck = new UIImageView();
			totalBottomCheck.UserInteractionEnabled = false;
			totalBottomCheck.Image = UIImage.FromBundle("green_checkmark");
			totalBottomCheck.Hidden = true;

			// Moneyline buttons use 2pt corners and set color through SetTitleColor for the Normal
			// state, since a button title is not styled through a label's TextColor.
			moneyline_top = new UIButton();
			moneyline_top.SetTitle("", UIControlState.Normal);
			moneyline_top.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			moneyline_top.SetTitleColor(Color.EBDarkText, UIControlState.Normal);
			moneyline_top.TitleLabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			moneyline_top.BackgroundColor = Color.SAOLightGray;
			moneyline_top.Layer.CornerRadius = 2;
			moneyline_top.Layer.MasksToBounds = true;
			moneyline_top.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
			moneyline_top.Layer.BorderWidth = 1;

			moneylineTopCheck = new UIImageView();
			moneylineTopCheck.UserInteractionEnabled = false;
			moneylineTopCheck.Image = UIImage.FromBundle("green_checkmark");
			moneylineTopCheck.Hidden = true;

			moneyline_bottom = new UIButton();
			moneyline_bottom.SetTitle("", UIControlState.Normal);
			moneyline_bottom.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			moneyline_bottom.SetTitleColor(Color.EBDarkText, UIControlState.Normal);
			moneyline_bottom.TitleLabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			moneyline_bottom.BackgroundColor = Color.SAOLightGray;
			moneyline_bottom.Layer.CornerRadius = 2;
			moneyline_bottom.Layer.MasksToBounds = true;
			moneyline_bottom.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
			moneyline_bottom.Layer.BorderWidth = 1;

			moneylineBottomCheck = new UIImageView();
			moneylineBottomCheck.UserInteractionEnabled = false;
			moneylineBottomCheck.Image = UIImage.FromBundle("green_checkmark");
			moneylineBottomCheck.Hidden = true;
			
			// No frame or content mode is set here; LayoutSubviews sets the frame and getImage
			// sets ScaleAspectFit once an image arrives.
			siteImage = new UIImageView();

			ContentView.BackgroundColor = UIColor.White;
			// Background buttons are added first so the label pairs drawn afterwards sit above
			// them; siteImage and the names come next, and the moneyline buttons last.
			ContentView.AddSubviews(total_bottom_bg, total_top_bg, spread_bottom_bg, spread_top_bg, siteImage, home_name, away_name, spread_top, spread_top_odds, spread_bottom, spread_bottom_odds, total_top, total_top_odds, total_bottom, total_bottom_odds, moneyline_top, moneyline_bottom);

			// The handlers read isLiveGame when tapped, so they use the same comparison as the
			// latest binding painted with.
			spread_top_bg.TouchUpInside += (sender, e) => 
			{
				// The away spread market is built from the preferred sport's lowercased hashtag,
				// the game, the book key, the spread odds and the side string; this market both
				// goes to the bet click and is checked afterwards.
				spreadTopMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, myOddsSet.Key, theseOdds.spread, "away");
				var isBest = DataManager.Manager.isBestSpread(saoGame.odds.current.spread.comparison, theseOdds.spread, false);
				if (isLiveGame) {
					isBest = DataManager.Manager.isBestSpread(saoGame.odds.live.spread.comparison, theseOdds.spread, false);
				}

				// The click is handed on before CheckBet runs, so the colors chosen below reflect
				// the bet slip as it stands after this tap.
				AppHelper.HandleBetClick(spreadTopMarket);

				if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadTopMarket)) {

					spread_top_bg.BackgroundColor = Color.SAODarkTabColor;
					spread_top_bg.Layer.BorderColor = Color.SAODarkTabColor.CGColor;
					spread_top.TextColor = UIColor.White;
					spread_top_odds.TextColor = Color.SAOLosingScore;

					// The checkmark appears only for the user's primary book; other books' rows
					// show the dark selected color without a mark.
					if (myOddsSet.Key.ToLower().Equals(bookname)) {
						ContentView.AddSubview(spreadTopCheck);
						spreadTopCheck.Hidden = false;
					}
				}
				else {
					// Unlike the other handlers, this one takes the checkmark out of the hierarchy
					// instead of hiding it; the next selection adds it back through AddSubview.
					spreadTopCheck.RemoveFromSuperview();
					spread_top.TextColor = Color.EBDarkText;
					
					// The gray state is applied first and then replaced by the winning or gold
					// colors when they apply, so a price that is neither ends up gray.
					spread_top_bg.BackgroundColor = Color.SAOLightGray;
					spread_top_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
					
					if (isBest) {
						spread_top_bg.BackgroundColor = Color.SAOWinningBackground;
						spread_top_bg.Layer.BorderColor = Color.SAOWinningBet.CGColor;
					}
					else {
						// Only this handler has a third, gold state for a price that is not the
						// overall best. It is decided by the overload that takes the book key.
						if (DataManager.Manager.isBestSpread((isLiveGame ? saoGame.odds.live : saoGame.odds.current).spread.comparison, theseOdds.spread, false, myOddsSet.Key, true)) {
	                    	spread_top_bg.BackgroundColor = Color.SAOGoldBG;
				            spread_top_bg.Layer.BorderColor = Color.SAOGoldBorder.CGColor;
		                }
					}
				}
			};

			// Bottom spread entry stands for the home side; the true flag passed to isBestSpread
			// selects that side, where the top entry passes false.
			spread_bottom_bg.TouchUpInside += (sender, e) =>
			{
				var isBest = DataManager.Manager.isBestSpread(saoGame.odds.current.spread.comparison, theseOdds.spread, true);
				if (isLiveGame) {
					isBest = DataManager.Manager.isBestSpread(saoGame.odds.live.spread.comparison, theseOdds.spread, true);
				}

				// The book key is lowercased here before building the market, while the top spread
				// handler passes the key as stored.
				spreadBottomMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, myOddsSet.Key.ToLower(), theseOdds.spread, "home");
				AppHelper.HandleBetClick(spreadBottomMarket);

				if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadBottomMarket)) {
						
					spread_bottom_bg.BackgroundColor = Color.SAODarkTabColor;
					spread_bottom_bg.Layer.BorderColor = Color.SAODarkTabColor.CGColor;
					spread_bottom.TextColor = UIColor.White;
					spread_bottom_odds.TextColor = Color.SAOLosingScore;

					if (myOddsSet.Key.ToLower().Equals(bookname)) {
						ContentView.AddSubview(spreadBottomCheck);
						spreadBottomCheck.Hidden = false;
					}
				}
				else {
					// Both unselected branches hide the checkmark and restore dark text; they
					// differ only in the winning versus gray background and border.
					if (isBest) {
						spreadBottomCheck.Hidden = true;
						spread_bottom.TextColor = Color.EBDarkText;
						spread_bottom_bg.BackgroundColor = Color.SAOWinningBackground;
						spread_bottom_bg.Layer.BorderColor = Color.SAOWinningBet.CGColor;
					}
					else {
						spreadBottomCheck.Hidden = true;
						spread_bottom.TextColor = Color.EBDarkText;
						spread_bottom_bg.BackgroundColor = Color.SAOLightGray;
						spread_bottom_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
					}
				}
			};

			// Away moneyline tap: same order as the spread handlers, with isBestMoneyline deciding
			// the winning state and false selecting the away side.
			moneyline_top.TouchUpInside += (sender, e) =>
			{
				var isBest = DataManager.Manager.isBestMoneyline(saoGame.odds.current.moneyline.comparison, theseOdds.moneyline, false);
				if (isLiveGame) {
					isBest = DataManager.Manager.isBestMoneyline(saoGame.odds.live.moneyline.comparison, theseOdds.moneyline, false);
				}

				moneylineTopMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, myOddsSet.Key, theseOdds.moneyline, "away");
				AppHelper.HandleBetClick(moneylineTopMarket);

				if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineTopMarket)) {

					moneyline_top.BackgroundColor = Color.SAODarkTabColor;
					moneyline_top.Layer.BorderColor = Color.SAODarkTabColor.CGColor;
					// Selected moneylines turn their title white; both unselected branches restore
					// the dark title color.
					moneyline_top.SetTitleColor(UIColor.White, UIControlState.Normal);

					if (myOddsSet.Key.ToLower().Equals(bookname)) {
						ContentView.AddSubview(moneylineTopCheck);
						moneylineTopCheck.Hidden = false;
					}
				}
				else {
					if (isBest) {
						moneylineTopCheck.Hidden = true;
						moneyline_top.SetTitleColor(Color.EBDarkText, UIControlState.Normal);
						moneyline_top.BackgroundColor = Color.SAOWinningBackground;
						moneyline_top.Layer.BorderColor = Color.SAOWinningBet.CGColor;
					}
					else {
						moneylineTopCheck.Hidden = true;
						moneyline_top.SetTitleColor(Color.EBDarkText, UIControlState.Normal);
						moneyline_top.BackgroundColor = Color.SAOLightGray;
						moneyline_top.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
					}
				}
			};

			// Home moneyline tap; the true flag and the "home" side string mirror the away
			// handler.
			moneyline_bottom.TouchUpInside += (sender, e) =>
			{
				var isBest = DataManager.Manager.isBestMoneyline(saoGame.odds.current.moneyline.comparison, theseOdds.moneyline, true);
				if (isLiveGame) {
					isBest = DataManager.Manager.isBestMoneyline(saoGame.odds.live.moneyline.comparison, theseOdds.moneyline, true);
				}

				moneylineBottomMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, myOddsSet.Key, theseOdds.moneyline, "home");
				AppHelper.HandleBetClick(moneylineBottomMarket);

				if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineBottomMarket)) {
						
					moneyline_bottom.BackgroundColor = Color.SAODarkTabColor;
					moneyline_bottom.Layer.BorderColor = Color.SAODarkTabColor.CGColor;
					moneyline_bottom.SetTitleColor(UIColor.White, UIControlState.Normal);

					if (myOddsSet.Key.ToLower().Equals(bookname)) {
						ContentView.AddSubview(moneylineBottomCheck);
						moneylineBottomCheck.Hidden = false;
					}
				}
				else {
					if (isBest) {
						moneylineBottomCheck.Hidden = true;
						moneyline_bottom.SetTitleColor(Color.EBDarkText, UIControlState.Normal);
						moneyline_bottom.BackgroundColor = Color.SAOWinningBackground;
						moneyline_bottom.Layer.BorderColor = Color.SAOWinningBet.CGColor;
					}
					else {
						moneylineBottomCheck.Hidden = true;
						moneyline_bottom.SetTitleColor(Color.EBDarkText, UIControlState.Normal);
						moneyline_bottom.BackgroundColor = Color.SAOLightGray;
						moneyline_bottom.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
					}
				}
			};

			// Over total tap. For totals the flag runs the other way from spread and moneyline:
			// true goes with "over" on the top entry and false with "under" on the bottom.
			total_top_bg.TouchUpInside += (sender, e) =>
			{
				var isBest = DataManager.Manager.isBestTotal(saoGame.odds.current.total.comparison, theseOdds.total, true);
				if (isLiveGame) {
					isBest = DataManager.Manager.isBestTotal(saoGame.odds.live.total.comparison, theseOdds.total, true);
				}

				totalTopMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, myOddsSet.Key.ToLower(), theseOdds.total, "over");
				AppHelper.HandleBetClick(totalTopMarket);

				if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalTopMarket)) {
						
					total_top_bg.BackgroundColor = Color.SAODarkTabColor;
					total_top_bg.Layer.BorderColor = Color.SAODarkTabColor.CGColor;
					total_top.TextColor = UIColor.White;
					total_top_odds.TextColor = Color.SAOLosingScore;

					if (myOddsSet.Key.ToLower().Equals(bookname)) {
						ContentView.AddSubview(totalTopCheck);
						totalTopCheck.Hidden = false;
					}
				}
				else {
					if (isBest) {
						totalTopCheck.Hidden = true;
						total_top.TextColor = Color.EBDarkText;
						total_top_bg.BackgroundColor = Color.SAOWinningBackground;
						total_top_bg.Layer.BorderColor = Color.SAOWinningBet.CGColor;
					}
					else {
						totalTopCheck.Hidden = true;
						total_top.TextColor = Color.EBDarkText;
						total_top_bg.BackgroundColor = Color.SAOLightGray;
						total_top_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
					}
				}
			};

			// Under total tap, pairing false with the "under" side string.
			total_bottom_bg.TouchUpInside += (sender, e) =>
			{
				var isBest = DataManager.Manager.isBestTotal(saoGame.odds.current.total.comparison, theseOdds.total, false);
				if (isLiveGame) {
					isBest = DataManager.Manager.isBestTotal(saoGame.odds.live.total.comparison, theseOdds.total, false);
				}

				totalBottomMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, myOddsSet.Key.ToLower(), theseOdds.total, "under");
				AppHelper.HandleBetClick(totalBottomMarket);

				if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalBottomMarket)) {
						
					total_bottom_bg.BackgroundColor = Color.SAODarkTabColor;
					total_bottom_bg.Layer.BorderColor = Color.SAODarkTabColor.CGColor;
					total_bottom.TextColor = UIColor.White;
					total_bottom_odds.TextColor = Color.SAOLosingScore;

					if (myOddsSet.Key.ToLower().Equals(bookname)) {
						ContentView.AddSubview(totalBottomCheck);
						totalBottomCheck.Hidden = false;
					}
				}
				else {
					if (isBest) {
						totalBottomCheck.Hidden = true;
						total_bottom.TextColor = Color.EBDarkText;
						total_bottom_bg.BackgroundColor = Color.SAOWinningBackground;
						total_bottom_bg.Layer.BorderColor = Color.SAOWinningBet.CGColor;
					}
					else {
						totalBottomCheck.Hidden = true;
						total_bottom.TextColor = Color.EBDarkText;
						total_bottom_bg.BackgroundColor = Color.SAOLightGray;
						total_bottom_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
					}
				}
			};
		}

		/// <summary>
		/// Builds a cell already bound to a book's odds for a game. Fields are assigned before
		/// SetupViews so the handlers and painting find them in place; this constructor repeats the
		/// binding steps of UpdateCell.
		/// </summary>
		public SAOMatchupsOddsTableCell(NSString reuseIdentifier, KeyValuePair<string, SAOSet> thisOddsSet, SAOGame game, Dictionary<string, SAOBookObject> books, bool isLive = false) {
			isLiveGame = isLive;
			
			saoGame = game;
			myOddsSet = thisOddsSet;
			theseOdds = thisOddsSet.Value;

			// Each link in the chain is null-checked, so without a stored primary book the
			// existing bookname value stays in use.
			if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null) {
				bookname = DataManager.Manager.userPreferenceData.primaryBook.name.ToLower();
			}

			SetupViews(isLive);

			// SetSpreadOdds leaves the spread backgrounds untouched when the book has no spread,
			// so they are reset to gray here first; total and moneyline reset their own in their
			// empty branches.
			spread_top_bg.BackgroundColor = Color.SAOLightGray;
			spread_top_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
			spread_bottom_bg.BackgroundColor = Color.SAOLightGray;
			spread_bottom_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;

			SAOBookObject thisBook = new SAOBookObject();
            // When the key is missing, TryGetValue sets the out variable to null, replacing the
            // object created above, so logoUrl becomes null.
            books.TryGetValue(thisOddsSet.Key, out thisBook);

			// logoUrl is recorded before the download starts so the staleness check in getImage
			// compares against this binding's value.
			logoUrl = thisBook?.logo;
			// The download runs on a thread-pool thread so the synchronous fetch inside getImage
			// does not block the main thread.
			Task.Run(() => {
                getImage(thisBook.logo);
            });

			away_name.Text = game.away.hashtag;
			home_name.Text = game.home.hashtag;

			// Team names are set before the three market painters; each painter reads theseOdds
			// and saoGame, which must already be assigned.
			SetSpreadOdds(isLive);
			SetTotalOdds(isLive);
			SetMoneylineOdds(isLive);
		}

		/// <summary>
		/// Fetches a logo and shows it on the main thread. Contains no await, so all of its work
		/// runs on the thread that calls it.
		/// </summary>
		private async void getImage(string url)
        {
			// Every ".svg" in the URL is replaced with ".png", so ".../logo.svg" is requested as
			// ".../logo.png".
			var imageURL = new NSUrl(url.Replace(".svg", ".png"));
            // NSData.FromUrl downloads synchronously and yields null on failure; in that case the
            // image view keeps whatever image it already had.
            var img = NSData.FromUrl(imageURL);

            BeginInvokeOnMainThread(() => {
                var image = new UIImage();
                var scale = UIScreen.MainScreen.Scale;
                // UIKit objects are touched only inside this main-thread block. The url == logoUrl
                // test drops the result when the cell has since been rebound to another book, for
                // example after reuse while scrolling.
                if (img != null && url == logoUrl) {
                    // Loading with the screen scale makes a bitmap drawn for a 2x or 3x screen
                    // display at its point size rather than enlarged.
                    image = UIImage.LoadFromData(img, scale);
                    siteImage.Image = image;
                    siteImage.ContentMode = UIViewContentMode.ScaleAspectFit;
                }
			});
        }

		/// <summary>
		/// Forwards to the odds comparison view held by dataSource, passing book name, odds and
		/// side unchanged.
		/// </summary>
		void openAffiliatePage(string bookname, SAOOdds theseOdds = null, string side = null)
        {        
			dataSource.oddsCompareView.openAffiliatePage(bookname, theseOdds, side);
		}

		/// <summary>
		/// Rebinds a reused cell to another book's odds and game; it runs the same steps as the
		/// data constructor except building the views.
		/// </summary>
		public void UpdateCell(KeyValuePair<string, SAOSet> thisOddsSet, SAOGame game, Dictionary<string, SAOBookObject> books, bool isLive = false) {
			isLiveGame = isLive;

			if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null) {
				bookname = DataManager.Manager.userPreferenceData.primaryBook.name.ToLower();
			}

			saoGame = game;
			myOddsSet = thisOddsSet;
			theseOdds = thisOddsSet.Value;

			// Clears spread colors left by the previous binding, since SetSpreadOdds does not
			// reset them when the new book has no spread.
			spread_top_bg.BackgroundColor = Color.SAOLightGray;
			spread_top_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
			spread_bottom_bg.BackgroundColor = Color.SAOLightGray;
			spread_bottom_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;

			SAOBookObject thisBook = new SAOBookObject();
			books.TryGetValue(thisOddsSet.Key, out thisBook);

			logoUrl = thisBook?.logo;
			Task.Run(() => {
				getImage(thisBook.logo);
			});

			away_name.Text = game.away.hashtag;
			home_name.Text = game.home.hashtag;

			SetSpreadOdds(isLive);
			SetTotalOdds(isLive);
			SetMoneylineOdds(isLive);
		}

		/// <summary>
		/// Moneyline prices are shown American-style with an explicit sign: 150 becomes "+150",
		/// -120 stays "-120", and 0 shows as "0". The prices are cleared when this book has no moneyline.
		/// </summary>
		void SetMoneylineOdds(bool isLive) {
			// A book with no moneyline gets empty titles and gray buttons. Checkmarks are not
			// touched here; PrepareForReuse hides them when a cell is recycled.
			if (theseOdds?.moneyline == null) {
				moneyline_top.SetTitle("", UIControlState.Normal);
				moneyline_bottom.SetTitle("", UIControlState.Normal);
				moneyline_top.BackgroundColor = Color.SAOLightGray;
				moneyline_top.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
				moneyline_bottom.BackgroundColor = Color.SAOLightGray;
				moneyline_bottom.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
			}
			if (theseOdds?.moneyline != null) {

				// Only strictly positive prices get a plus sign: away 150 shows "+150", -120 shows
				// "-120", and 0 shows "0". The home price follows the same rule.
				if (theseOdds.moneyline.away > 0) {
					moneyline_top.SetTitle("+" + theseOdds.moneyline.away, UIControlState.Normal);
				}
				else {
					moneyline_top.SetTitle(theseOdds.moneyline.away + "", UIControlState.Normal);
				}

				if (theseOdds.moneyline.home > 0) {
					moneyline_bottom.SetTitle("+" + theseOdds.moneyline.home, UIControlState.Normal);
				}
				else {
					moneyline_bottom.SetTitle(theseOdds.moneyline.home + "", UIControlState.Normal);
				}

				// The current comparison is computed first and replaced by the live one for live
				// games. The null-conditional chain here hands a null comparison on to
				// isBestMoneyline rather than throwing, unlike the total and spread painters.
				var isBest = DataManager.Manager.isBestMoneyline(saoGame?.odds?.current?.moneyline?.comparison, theseOdds?.moneyline, false);
				if (isLive) {
					isBest = DataManager.Manager.isBestMoneyline(saoGame?.odds?.live?.moneyline?.comparison, theseOdds?.moneyline, false);
				}

                // Same market construction as the tap handler, with no click; CheckBet then only
                // reports whether this market is already in the bet slip.
                moneylineTopMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, myOddsSet.Key, theseOdds?.moneyline, "away");

                if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineTopMarket)) {
						
						moneyline_top.BackgroundColor = Color.SAODarkTabColor;
						moneyline_top.Layer.BorderColor = Color.SAODarkTabColor.CGColor;
					moneyline_top.SetTitleColor(UIColor.White, UIControlState.Normal);

					if (myOddsSet.Key.ToLower().Equals(bookname)) {
						ContentView.AddSubview(moneylineTopCheck);
						moneylineTopCheck.Hidden = false;
						}
					}
				else {
					if (isBest) {
						
						moneylineTopCheck.Hidden = true;
						moneyline_top.BackgroundColor = Color.SAOWinningBackground;
							moneyline_top.Layer.BorderColor = Color.SAOWinningBet.CGColor;
						moneyline_top.SetTitleColor(Color.EBDarkText, UIControlState.Normal);
					}
					else {
						moneylineTopCheck.Hidden = true;
						moneyline_top.BackgroundColor = Color.SAOLightGray;
							moneyline_top.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
						moneyline_top.SetTitleColor(Color.EBDarkText, UIControlState.Normal);
					}
				}

				// Home moneyline best test, with the true flag selecting the home side.
				var isBottomBest = DataManager.Manager.isBestMoneyline(saoGame?.odds?.current?.moneyline?.comparison, theseOdds?.moneyline, true);
				if (isLive) {
					isBottomBest = DataManager.Manager.isBestMoneyline(saoGame?.odds?.live?.moneyline?.comparison, theseOdds?.moneyline, true);
				}

				moneylineBottomMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, myOddsSet.Key, theseOdds?.moneyline, "home");

				if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineBottomMarket)) {
						
					moneyline_bottom.BackgroundColor = Color.SAODarkTabColor;
					moneyline_bottom.Layer.BorderColor = Color.SAODarkTabColor.CGColor;
					moneyline_bottom.SetTitleColor(UIColor.White, UIControlState.Normal);

					if (myOddsSet.Key.ToLower().Equals(bookname)) {
						ContentView.AddSubview(moneylineBottomCheck);
						moneylineBottomCheck.Hidden = false;
					}
				}
				else {
					if (isBottomBest) {
						
						moneylineBottomCheck.Hidden = true;
						moneyline_bottom.BackgroundColor = Color.SAOWinningBackground;
						moneyline_bottom.Layer.BorderColor = Color.SAOWinningBet.CGColor;
						moneyline_bottom.SetTitleColor(Color.EBDarkText, UIControlState.Normal);
					}
					else {
						moneylineBottomCheck.Hidden = true;
						moneyline_bottom.BackgroundColor = Color.SAOLightGray;
						moneyline_bottom.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
						moneyline_bottom.SetTitleColor(Color.EBDarkText, UIControlState.Normal);
					}
				}
			}
		}

		/// <summary>
		/// Paints the over/under entries and their colors from theseOdds.total, following the same
		/// selected, best, gray order as the moneyline painter.
		/// </summary>
		void SetTotalOdds(bool isLive) {
			if (theseOdds?.total == null) {
				total_top.Text = "";
				total_top_odds.Text = "";
				total_bottom.Text = "";
				total_bottom_odds.Text = "";
				total_top_bg.BackgroundColor = Color.SAOLightGray;
				total_top_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
				total_bottom_bg.BackgroundColor = Color.SAOLightGray;
				total_bottom_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
			}
			if (theseOdds?.total != null) {
				// Line values get an "o" or "u" prefix, so a total of 45.5 shows "o45.5" over
				// "u45.5". Prices are shown as stored, with no plus sign added, so a positive
				// price of 110 shows as "110".
				total_top.Text = "o" + theseOdds.total.value;
				total_top_odds.Text = theseOdds.total.over + "";

				total_bottom.Text = "u" + theseOdds.total.value;
				total_bottom_odds.Text = theseOdds.total.under + "";

				// Over entry uses true and under uses false, matching the total tap handlers;
				// saoGame.odds and its chain are dereferenced without null checks here.
				var isTopBest = DataManager.Manager.isBestTotal(saoGame.odds.current.total.comparison, theseOdds.total, true);
				if (isLive) {
					isTopBest = DataManager.Manager.isBestTotal(saoGame.odds.live.total.comparison, theseOdds.total, true);
				}

				totalTopMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, myOddsSet.Key.ToLower(), theseOdds.total, "over");

				if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalTopMarket)) {
						
					total_top_bg.BackgroundColor = Color.SAODarkTabColor;
					total_top_bg.Layer.BorderColor = Color.SAODarkTabColor.CGColor;
					total_top.TextColor = UIColor.White;
					total_top_odds.TextColor = Color.SAOLosingScore;

					if (myOddsSet.Key.ToLower().Equals(bookname)) {
						ContentView.AddSubview(totalTopCheck);
						totalTopCheck.Hidden = false;
					}
				}
				else {
					if (isTopBest) {
						
						totalTopCheck.Hidden = true;
						total_top_bg.BackgroundColor = Color.SAOWinningBackground;
						total_top_bg.Layer.BorderColor = Color.SAOWinningBet.CGColor;
						total_top.TextColor = Color.EBDarkText;
					}
					else {
						totalTopCheck.Hidden = true;
						total_top_bg.BackgroundColor = Color.SAOLightGray;
						total_top_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
						total_top.TextColor = Color.EBDarkText;
					}
				}

				var isBottomBest = DataManager.Manager.isBestTotal(saoGame.odds.current.total.comparison, theseOdds.total, false);
				if (isLive) {
					isBottomBest = DataManager.Manager.isBestTotal(saoGame.odds.live.total.comparison, theseOdds.total, false);
				}

				totalBottomMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, myOddsSet.Key.ToLower(), theseOdds.total, "under");

				if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalBottomMarket)) {
					
					total_bottom_bg.BackgroundColor = Color.SAODarkTabColor;
					total_bottom_bg.Layer.BorderColor = Color.SAODarkTabColor.CGColor;
					total_bottom.TextColor = UIColor.White;
					total_bottom_odds.TextColor = Color.SAOLosingScore;

					if (myOddsSet.Key.ToLower().Equals(bookname)) {
						ContentView.AddSubview(totalBottomCheck);
						totalBottomCheck.Hidden = false;
					}
				}
				else {
					if (isBottomBest) {
						
						totalBottomCheck.Hidden = true;
						total_bottom_bg.BackgroundColor = Color.SAOWinningBackground;
						total_bottom_bg.Layer.BorderColor = Color.SAOWinningBet.CGColor;
						total_bottom.TextColor = Color.EBDarkText;
					}
					else {
						totalBottomCheck.Hidden = true;
						total_bottom_bg.BackgroundColor = Color.SAOLightGray;
						total_bottom_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
						total_bottom.TextColor = Color.EBDarkText;
					}
				}
			}
		}

		/// <summary>
		/// Paints the spread entries. In its empty branch only the text is cleared; binding code
		/// resets the spread backgrounds before calling it.
		/// </summary>
		void SetSpreadOdds(bool isLive) {
			if (theseOdds?.spread == null) {
				spread_top.Text = "";
				spread_top_odds.Text = "";
				spread_bottom.Text = "";
				spread_bottom_odds.Text = "";
			}

			if (theseOdds?.spread != null) {
				// The side getFavorite names decides which entry gets the minus sign: with value
				// 3.5 and "away", the top shows "-3.5" and the bottom "+3.5". Any other return,
				// null included, gives "+3.5" on top and "-3.5" below.
				if ("away".Equals(DataManager.Manager.getFavorite(theseOdds.spread))) {
					spread_top.Text = "-" + theseOdds.spread.value;
					spread_top_odds.Text = theseOdds.spread.away + "";

					spread_bottom.Text = "+" + theseOdds.spread.value;
					spread_bottom_odds.Text = theseOdds.spread.home + "";
				}
				else {
					// Prices under each line are shown as stored, with no sign added, in both
					// branches.
					spread_top.Text = "+" + theseOdds.spread.value;
					spread_top_odds.Text = theseOdds.spread.away + "";

					spread_bottom.Text = "-" + theseOdds.spread.value;
					spread_bottom_odds.Text = theseOdds.spread.home + "";
				}

				// Away spread best test uses false and home uses true, the same flags as the
				// spread tap handlers.
				var isTopBest = DataManager.Manager.isBestSpread(saoGame.odds.current.spread.comparison, theseOdds.spread, false);
				if (isLive) {
					isTopBest = DataManager.Manager.isBestSpread(saoGame.odds.live.spread.comparison, theseOdds.spread, false);
				}

				spreadTopMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, myOddsSet.Key, theseOdds.spread, "away");

				if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadTopMarket)) {
					
					spread_top_bg.BackgroundColor = Color.SAODarkTabColor;
					spread_top_bg.Layer.BorderColor = Color.SAODarkTabColor.CGColor;
					spread_top.TextColor = UIColor.White;
					spread_top_odds.TextColor = Color.SAOLosingScore;

					if (myOddsSet.Key.ToLower().Equals(bookname)) {
						ContentView.AddSubview(spreadTopCheck);
						spreadTopCheck.Hidden = false;
					}
				}
				else {
					if (isTopBest) {
						spread_top_bg.BackgroundColor = Color.SAOWinningBackground;
						spread_top_bg.Layer.BorderColor = Color.SAOWinningBet.CGColor;
						spread_top.TextColor = Color.EBDarkText;
					}
					else {
						spread_top_bg.BackgroundColor = Color.SAOLightGray;
						spread_top_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
						spread_top.TextColor = Color.EBDarkText;
					}
				}

				var isBottomBest = DataManager.Manager.isBestSpread(saoGame.odds.current.spread.comparison, theseOdds.spread, true);
				if (isLive) {
					isBottomBest = DataManager.Manager.isBestSpread(saoGame.odds.live.spread.comparison, theseOdds.spread, true);
				}

				spreadBottomMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, myOddsSet.Key.ToLower(), theseOdds.spread, "home");

				if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadBottomMarket)) {
					
					spread_bottom_bg.BackgroundColor = Color.SAODarkTabColor;
					spread_bottom_bg.Layer.BorderColor = Color.SAODarkTabColor.CGColor;
					spread_bottom.TextColor = UIColor.White;
					spread_bottom_odds.TextColor = Color.SAOLosingScore;

					if (myOddsSet.Key.ToLower().Equals(bookname)) {
						ContentView.AddSubview(spreadBottomCheck);
						spreadBottomCheck.Hidden = false;
					}
				}
				else {
					if (isBottomBest) {
						
						spread_bottom_bg.BackgroundColor = Color.SAOWinningBackground;
						spread_bottom_bg.Layer.BorderColor = Color.SAOWinningBet.CGColor;
						spread_bottom.TextColor = Color.EBDarkText;
					}
					else {
						spread_bottom_bg.BackgroundColor = Color.SAOLightGray;
						spread_bottom_bg.Layer.BorderColor = Color.SAOGrayBorder.CGColor;
						spread_bottom.TextColor = Color.EBDarkText;
					}
				}
			}
		}
		
		/// <summary>
		/// Splits the row in half: the left half holds the logo and team names, the right half
		/// three equal columns for spread, total and moneyline, each with a top row at y 0 to 30
		/// and a bottom row at y 32 to 62.
		/// </summary>
		public override void LayoutSubviews()
		{
			base.LayoutSubviews();

			// With a 375pt-wide content view, half is 187 after truncation and each column is (187
			// - 14) / 3 = 57 in integer division; the columns start at x 187, 246 and 305, and the
			// last ends at 362.
			int columnCompareWidth = (int)(ContentView.Frame.Size.Width / 2);
			int columnWidth = (columnCompareWidth - 14) / 3;

			// Names sit just left of the odds columns, 35pt back from the midpoint: x 152 in the
			// 375pt example, in the same two row bands as the odds.
			away_name.Frame = new CGRect(columnCompareWidth - 35, 0, 30, 30);
			home_name.Frame = new CGRect(columnCompareWidth - 35, 32, 30, 30);
			// The logo frame is fixed at 129 by 62 from x 10 whatever the row width.
			siteImage.Frame = new CGRect(10, 0, 129, 62);
            
            // Line labels take the upper 15pt of their band and price labels the lower 15pt,
            // together covering the 30pt background button laid out below.
            spread_top.Frame = new CGRect(columnCompareWidth, 0, columnWidth, 15);
			spread_top_odds.Frame = new CGRect(columnCompareWidth, 15, columnWidth, 15);

			spread_bottom.Frame = new CGRect(columnCompareWidth, 32, columnWidth, 15);
			spread_bottom_odds.Frame = new CGRect(columnCompareWidth, 47, columnWidth, 15);

			spread_top_bg.Frame = new CGRect(columnCompareWidth, 0, columnWidth, 30);
			// Checkmarks sit 48pt into their column and 4pt down in an 8pt square, which stays
			// inside the column while it is at least 56pt wide.
			spreadTopCheck.Frame = new CGRect(columnCompareWidth + 48, 4, 8, 8);
			spread_bottom_bg.Frame = new CGRect(columnCompareWidth, 32, columnWidth, 30);
			spreadBottomCheck.Frame = new CGRect(columnCompareWidth + 48, 36, 8, 8);

			// The total column starts one column width plus a 2pt gap after the spread column.
			total_top.Frame = new CGRect(columnCompareWidth + columnWidth + 2, 0, columnWidth, 15);
			total_top_odds.Frame = new CGRect(columnCompareWidth + columnWidth + 2, 15, columnWidth, 15);

			total_bottom.Frame = new CGRect(columnCompareWidth + columnWidth + 2, 32, columnWidth, 15);
			total_bottom_odds.Frame = new CGRect(columnCompareWidth + columnWidth + 2, 47, columnWidth, 15);

			total_top_bg.Frame = new CGRect(columnCompareWidth + columnWidth + 2, 0, columnWidth, 30);
			totalTopCheck.Frame = new CGRect(columnCompareWidth + columnWidth + 2 + 48, 4, 8, 8);
			total_bottom_bg.Frame = new CGRect(columnCompareWidth + columnWidth + 2, 32, columnWidth, 30);
			totalBottomCheck.Frame = new CGRect(columnCompareWidth + columnWidth + 2 + 48, 36, 8, 8);

			// The moneyline column starts two column-plus-gap steps (columnWidth + 2) past the
			// midpoint; the check offsets follow the same pattern as the other columns.
			moneyline_top.Frame = new CGRect(columnCompareWidth + ((columnWidth + 2) * 2), 0, columnWidth, 30);
			moneylineTopCheck.Frame = new CGRect(columnCompareWidth + ((columnWidth + 2) * 2) + 48, 4, 8, 8);
			moneyline_bottom.Frame = new CGRect(columnCompareWidth + ((columnWidth + 2) * 2), 32, columnWidth, 30);
			moneylineBottomCheck.Frame = new CGRect(columnCompareWidth + ((columnWidth + 2) * 2) + 48, 36, 8, 8);
		}

		/// <summary>
		/// Hides all six checkmarks before a recycled cell is rebound, since the painters do not
		/// hide the spread checkmarks when a market is not selected.
		/// </summary>
		public override void PrepareForReuse()
        {
            base.PrepareForReuse();
			moneylineBottomCheck.Hidden = true;
			moneylineTopCheck.Hidden = true;
			spreadTopCheck.Hidden = true;
			spreadBottomCheck.Hidden = true;
			totalTopCheck.Hidden = true;
			totalBottomCheck.Hidden = true;
        }
	}
}
