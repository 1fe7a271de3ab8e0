/*
 * Renders one game as a reusable table cell in a scores list: team identities, scores, game clock,
 * and a three-column grid of spread, total and moneyline prices. In that grid the top row is the
 * away side (or the over) and the bottom row is the home side (or the under). The constructor
 * builds every view once and wires the tap handlers. UpdateCell restyles them for one SAOGame,
 * records the row height in dataSource.rowHeights, caches the six betting markets and stores the
 * live totals. LayoutSubviews positions everything from the content width and draws the live total
 * meter from that stored state. dataSource must be set, and UpdateCell must run, before layout or
 * any tap, because both read thisGame, currentSport and the cached markets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Data;
using PIQManager = JallaTra.Core.Data.PIQManager;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    /// <summary>
    /// The views are public fields so the data source and other screens can reach them. Reuse is
    /// handled by UpdateCell resetting each piece of state it touches, since PrepareForReuse only
    /// calls the base.
    /// </summary>
    public class SAOScoreTableCell : UITableViewCell
    {
        public UILabel swipeRight;
        public UILabel swipeAdd;
        public UIView mainView;
        public UIView bottomView;
        /// <summary>
        /// swipeView holds leftView, mainView and rightView side by side. LayoutSubviews places
        /// leftView one full width to the left and rightView one width to the right, so shifting
        /// swipeView sideways reveals the save panel or the delete panel.
        /// </summary>
        public UIView swipeView;
        public UIView leftView;
        public UIView rightView;
        public UIImageView saveImage;
        public UIImageView deleteImage;
        /// <summary>
        /// Container for a sponsored card. UpdateCell empties and refills it when game.eventCardAd
        /// is positive, and hides it for ordinary game rows.
        /// </summary>
        public UIView adView;

        public UILabel home_name;
        public UILabel away_name;
        public UILabel home_score;
        public UILabel away_score;
        public UILabel away_closing_line;
        public UILabel home_closing_line;
        public UILabel spread_top;
        public UILabel spread_bottom;
        public UILabel total_top;
        public UILabel total_bottom;
        public UILabel moneyline_top;
        public UILabel moneyline_bottom;
        /// <summary>
        /// Checkmarks drawn inside each odds label. They are shown, together with a dark
        /// background, while PIQManager reports that label's market as on the betslip.
        /// </summary>
        UIImageView spread_top_betslip_check;
        UIImageView spread_bottom_betslip_check;
        UIImageView total_top_betslip_check;
        UIImageView total_bottom_betslip_check;
        UIImageView moneyline_top_betslip_check;
        UIImageView moneyline_bottom_betslip_check;
        /// <summary>
        /// Transparent buttons given the same frames as the odds labels in LayoutSubviews. They
        /// receive the taps, which is why they are added to bottomView after the labels.
        /// </summary>
        public UIButton spread_top_button;
        public UIButton spread_bottom_button;
        public UIButton total_top_button;
        public UIButton total_bottom_button;
        public UIButton moneyline_top_button;
        public UIButton moneyline_bottom_button;
        public UILabel spread_label;
        public UILabel total_label;
        public UILabel moneyline_label;
        public UILabel type_label;
        /// <summary>
        /// Side tags passed to setSpreadWithOdds so it knows which spread market to check against
        /// the betslip: top (away) or bottom (home).
        /// </summary>
        readonly string TOP = "top";
        readonly string BOTTOM = "bottom";
        /// <summary>
        /// Corner points of the left team-colour shape. It is 16 points wide at the top and narrows
        /// to 8 at the bottom over a height of 20, giving it a slanted right edge.
        /// </summary>
        CGPoint topLeft = new CGPoint(0, 0);
        CGPoint topRight = new CGPoint(16, 0);
        CGPoint bottomRight = new CGPoint(8, 20);
        CGPoint bottomLeft = new CGPoint(0, 20);
        /// <summary>
        /// Corner points of the right shape: a 6-point band from x 18 to 24 at the top, shifted to
        /// x 10 to 16 at the bottom. It runs parallel to the left shape's slanted edge.
        /// </summary>
        CGPoint topLeft2 = new CGPoint(18, 0);
        CGPoint topRight2 = new CGPoint(24, 0);
        CGPoint bottomRight2 = new CGPoint(16, 20);
        CGPoint bottomLeft2 = new CGPoint(10, 20);
        public UILabel game_time;
        public UILabel channel;
        public UILabel special_pick;
        public UILabel home_hashtag;
        public UILabel away_hashtag;
        public UIView home_secondary;
        public UIView away_secondary;
        /// <summary>
        /// Team-colour shapes drawn in place of logos. UpdateCell shows them only when at least one
        /// team lacks a logo URL, and recolours them from the teams' hex colours.
        /// </summary>
        CustomShapeView home_left;
        CustomShapeView home_right;
        CustomShapeView away_left;
        CustomShapeView away_right;
        public UIImageView away_logo;
        public UIImageView home_logo;
        public UIImageView possession;
        public UILabel redzone_label;
        public UILabel live;
        public UIButton favorite;
        public UIButton favorite_click;
        public UILabel away_pitcher;
        public UILabel home_pitcher;
        /// <summary>
        /// Set by UpdateCell and read by LayoutSubviews, which uses it to decide whether to place
        /// the possession icon and size the live total meter. Each update sets it to false before
        /// the live branch may set it to true.
        /// </summary>
        public bool isLive;
        public UIButton pick_button;
        public UIView box;
        UIColor blue_color = UIColor.Clear.FromHexString("2696DF");
        public UIView type_box;
        public UILabel closing_total;
        public UILabel current_total;
        public UILabel last_play;
        public UIView total_box;
        public UIView current_total_box;
        public UIView difference_total_box;
        /// <summary>
        /// Live-game values stored by UpdateCell for LayoutSubviews: the current combined score,
        /// the closing over/under line, and game.progress, which scales the meter width.
        /// </summary>
        int current_total_score;
        double closing_total_score;
        double game_progress;
        public UIImageView pickIcon;
        /// <summary>
        /// Owner that supplies the presenting view controller, premium picks, the row-height table
        /// and sibling screens. It must be assigned before UpdateCell or any tap, because those
        /// paths dereference it.
        /// </summary>
        public SAOScoresTableDataSource dataSource;

        public UIView bases;


        /// <summary>
        /// Sport resolved from thisGame.sport on each update. Its Id selects the college, football
        /// and baseball variants here and in LayoutSubviews.
        /// </summary>
        public Sport currentSport;
        /// <summary>
        /// Game currently bound to the cell. Tap handlers, market builders and logo loaders all
        /// read it, and only UpdateCell assigns it.
        /// </summary>
        SAOGame thisGame;

        UIPanGestureRecognizer panRecognizer;
        CGPoint panStartPoint;
        public CGRect startFrame;


        /// <summary>
        /// Builds every subview once per cell instance and wires all tap handlers. The handlers
        /// read thisGame and the cached markets only when tapped, so nothing here depends on a game
        /// yet.
        /// </summary>
        public SAOScoreTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            
            isLive = false;
            game_time = new UILabel();
            game_time.Text = "";
            game_time.TextAlignment = UITextAlignment.Left;
            game_time.TextColor = Constants.Color.EBDarkText;
            game_time.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium);
            game_time.Lines = 1;

            // channel is made through AppHelper.getLabel with the same 12-point medium font and
            // dark colour as game_time, but right-aligned.
            channel = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Medium), "", UITextAlignment.Right, Constants.Color.EBDarkText, 1);

            special_pick = new UILabel();
            special_pick.Text = "";
            special_pick.TextAlignment = UITextAlignment.Center;
            special_pick.TextColor = Constants.Color.EBDarkText;
            special_pick.Font = UIFont.SystemFontOfSize(8, UIFontWeight.Bold);
            special_pick.Lines = 1;


            // Small badge shown only for live games whose status reports the red zone. While it is
            // visible, LayoutSubviews shifts game_time 25 points right to make room.
            redzone_label = new UILabel();
            redzone_label.Text = "RZ";
            redzone_label.TextAlignment = UITextAlignment.Center;
            redzone_label.TextColor = UIColor.White;
            redzone_label.BackgroundColor = Constants.Color.SAOLive;
            redzone_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            redzone_label.Lines = 1;
            redzone_label.Layer.CornerRadius = 3;
            redzone_label.Layer.MasksToBounds = true;

            closing_total = new UILabel();
            closing_total.Text = "";
            closing_total.TextAlignment = UITextAlignment.Right;
            closing_total.TextColor = Constants.Color.EBDarkText;
            closing_total.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            closing_total.Lines = 1;

            current_total = new UILabel();
            current_total.Text = "";
            current_total.TextAlignment = UITextAlignment.Right;
            current_total.TextColor = Constants.Color.EBDarkText;
            current_total.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            current_total.Lines = 1;


            last_play = new UILabel();
            last_play.Text = "";
            last_play.TextAlignment = UITextAlignment.Left;
            last_play.TextColor = Constants.Color.EBDarkText;
            last_play.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
            last_play.Lines = 2;


            // Three stacked bars form the live total meter. total_box is the full track;
            // difference_total_box and current_total_box, added later to bottomView, draw over it
            // and are resized in LayoutSubviews.
            total_box = new UIView();
            total_box.BackgroundColor = Constants.Color.SAOLosingScore;
            total_box.Layer.CornerRadius = 3;
            total_box.Layer.MasksToBounds = true;


            current_total_box = new UIView();
            current_total_box.BackgroundColor = Constants.Color.SAOWinningBackground;
            current_total_box.Layer.CornerRadius = 3;
            // Only the left corners are rounded, so the inner bars share the track's rounded start
            // while their right ends stay square at whatever length they get.
            current_total_box.Layer.MaskedCorners = CACornerMask.MinXMinYCorner | CACornerMask.MinXMaxYCorner;
            current_total_box.ClipsToBounds = true;

            difference_total_box = new UIView();
            difference_total_box.BackgroundColor = Constants.Color.SAOWinningBet;
            difference_total_box.Layer.CornerRadius = 3;
            difference_total_box.Layer.MaskedCorners = CACornerMask.MinXMinYCorner | CACornerMask.MinXMaxYCorner;
            difference_total_box.ClipsToBounds = true;


            // Container for the three base squares. It is hidden by default and shown only for
            // live baseball, where makeBases refills it.
            bases = new UIView();
            bases.Hidden = true;

            live = new UILabel();
            live.Text = "LIVE";
            live.TextAlignment = UITextAlignment.Center;
            live.TextColor = UIColor.White;
            live.BackgroundColor = Constants.Color.SAOLive;
            live.Font = UIFont.SystemFontOfSize(8, UIFontWeight.Bold);
            live.Lines = 1;
            live.Layer.CornerRadius = 3;
            live.Layer.MasksToBounds = true;


            spread_label = new UILabel();
            spread_label.Text = "SPREAD";
            spread_label.TextAlignment = UITextAlignment.Center;
            spread_label.TextColor = Constants.Color.SAOLosingScore;
            spread_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            spread_label.Lines = 1;

            total_label = new UILabel();
            total_label.Text = "TOTAL";
            total_label.TextAlignment = UITextAlignment.Center;
            total_label.TextColor = Constants.Color.SAOLosingScore;
            total_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            total_label.Lines = 1;

            moneyline_label = new UILabel();
            moneyline_label.Text = "ML";
            moneyline_label.TextAlignment = UITextAlignment.Center;
            moneyline_label.TextColor = Constants.Color.SAOLosingScore;
            moneyline_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            moneyline_label.Lines = 1;

            // Header over the odds grid, which UpdateCell sets to LIVE ODDS for live games.
            // type_box draws the thin rounded border around the grid behind it.
            type_label = new UILabel();
            type_label.Text = "";
            type_label.TextAlignment = UITextAlignment.Center;
            type_label.TextColor = Constants.Color.SAOLiveBox;
            type_label.BackgroundColor = UIColor.White;
            type_label.Font = UIFont.SystemFontOfSize(8, UIFontWeight.Bold);
            type_label.Lines = 1;

            type_box = new UIView();
            type_box.BackgroundColor = UIColor.White;
            type_box.Layer.BorderColor = Constants.Color.SAOLiveBox.CGColor;
            type_box.Layer.BorderWidth = 0.5f;
            type_box.Layer.CornerRadius = 2;
            type_box.Layer.MasksToBounds = true;

            home_name = new UILabel();
            home_name.Text = "";
            home_name.TextAlignment = UITextAlignment.Left;
            home_name.TextColor = Constants.Color.EBDarkText;
            home_name.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
            home_name.Lines = 1;

            away_name = new UILabel();
            away_name.Text = "";
            away_name.TextAlignment = UITextAlignment.Left;
            away_name.TextColor = Constants.Color.EBDarkText;
            away_name.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
            away_name.Lines = 1;

            home_score = new UILabel();
            home_score.Text = "";
            home_score.TextAlignment = UITextAlignment.Right;
            home_score.TextColor = Constants.Color.EBDarkText;
            home_score.Font = UIFont.SystemFontOfSize(16, UIFontWeight.Bold);
            home_score.Lines = 1;

            away_score = new UILabel();
            away_score.Text = "";
            away_score.TextAlignment = UITextAlignment.Right;
            away_score.TextColor = Constants.Color.EBDarkText;
            away_score.Font = UIFont.SystemFontOfSize(16, UIFontWeight.Bold);
            away_score.Lines = 1;




            // Rounded badges showing the spread next to each team in live games. Their border
            // stays at 0 until UpdateCell marks the side currently covering.
            away_closing_line = new UILabel();
            away_closing_line.Text = "";
            away_closing_line.TextAlignment = UITextAlignment.Center;
            away_closing_line.TextColor = Constants.Color.SAOLosingScore;
            away_closing_line.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);

            away_closing_line.Lines = 1;
            away_closing_line.BackgroundColor = Constants.Color.SAOLightGray;
            away_closing_line.Layer.CornerRadius = 4;
            away_closing_line.Layer.MasksToBounds = true;
            away_closing_line.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
            away_closing_line.Layer.BorderWidth = 0;

            home_closing_line = new UILabel();
            home_closing_line.Text = "";
            home_closing_line.TextAlignment = UITextAlignment.Center;
            home_closing_line.TextColor = Constants.Color.SAOLosingScore;
            home_closing_line.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);

            home_closing_line.Lines = 1;
            home_closing_line.BackgroundColor = Constants.Color.SAOLightGray;
            home_closing_line.Layer.CornerRadius = 4;
            home_closing_line.Layer.MasksToBounds = true;
            home_closing_line.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
            home_closing_line.Layer.BorderWidth = 0;


            // Spread labels allow two lines because baseball shows the run line and its price
            // stacked, built by setSpreadWithOdds.
            spread_top = new UILabel();
            spread_top.Text = "";
            spread_top.TextAlignment = UITextAlignment.Center;
            spread_top.TextColor = Constants.Color.EBDarkText;
            spread_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            spread_top.Lines = 2;
            spread_top.BackgroundColor = Constants.Color.SAOLightGray;
            spread_top.Layer.CornerRadius = 2;
            spread_top.Layer.MasksToBounds = true;




            spread_bottom = new UILabel();
            spread_bottom.Text = "";
            spread_bottom.TextAlignment = UITextAlignment.Center;
            spread_bottom.TextColor = Constants.Color.EBDarkText;
            spread_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            spread_bottom.Lines = 2;
            spread_bottom.BackgroundColor = Constants.Color.SAOLightGray;
            spread_bottom.Layer.CornerRadius = 2;
            spread_bottom.Layer.MasksToBounds = true;

            total_top = new UILabel();
            total_top.Text = "";
            total_top.TextAlignment = UITextAlignment.Center;
            total_top.TextColor = Constants.Color.EBDarkText;
            total_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            total_top.Lines = 1;
            total_top.BackgroundColor = Constants.Color.SAOLightGray;
            total_top.Layer.CornerRadius = 2;
            total_top.Layer.MasksToBounds = true;


            total_bottom = new UILabel();
            total_bottom.Text = "";
            total_bottom.TextAlignment = UITextAlignment.Center;
            total_bottom.TextColor = Constants.Color.EBDarkText;
            total_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            total_bottom.Lines = 1;
            total_bottom.BackgroundColor = Constants.Color.SAOLightGray;
            total_bottom.Layer.CornerRadius = 2;
            total_bottom.Layer.MasksToBounds = true;

            moneyline_top = new UILabel();
            moneyline_top.Text = "";
            moneyline_top.TextAlignment = UITextAlignment.Center;
            moneyline_top.TextColor = Constants.Color.EBDarkText;
            moneyline_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            moneyline_top.Lines = 1;
            moneyline_top.BackgroundColor = Constants.Color.SAOLightGray;
            moneyline_top.Layer.CornerRadius = 2;
            moneyline_top.Layer.MasksToBounds = true;

            moneyline_bottom = new UILabel();
            moneyline_bottom.Text = "";
            moneyline_bottom.TextAlignment = UITextAlignment.Center;
            moneyline_bottom.TextColor = Constants.Color.EBDarkText;
            moneyline_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            moneyline_bottom.Lines = 1;
            moneyline_bottom.BackgroundColor = Constants.Color.SAOLightGray;
            moneyline_bottom.Layer.CornerRadius = 2;
            moneyline_bottom.Layer.MasksToBounds = true;

            // Every odds cell starts with a 1-point border in the winning colour. UpdateCell sets
            // these widths to 0 on each bind and restores them only to mark a settled winning
            // side.
            spread_top.Layer.BorderWidth = 1;
            spread_bottom.Layer.BorderWidth = 1;
            total_top.Layer.BorderWidth = 1;
            total_bottom.Layer.BorderWidth = 1;
            moneyline_top.Layer.BorderWidth = 1;
            moneyline_bottom.Layer.BorderWidth = 1;

            spread_top.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
            spread_bottom.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
            total_top.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
            total_bottom.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
            moneyline_top.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
            moneyline_bottom.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;

            // Each checkmark is a subview of its odds label, so LayoutSubviews positions it in
            // label coordinates near the top-right corner.
            spread_top_betslip_check = new UIImageView();
            spread_top_betslip_check.Image = UIImage.FromBundle("green_checkmark");
            spread_top_betslip_check.Hidden = true;

            spread_top.AddSubview(spread_top_betslip_check);

            spread_bottom_betslip_check = new UIImageView();
            spread_bottom_betslip_check.Image = UIImage.FromBundle("green_checkmark");
            spread_bottom_betslip_check.Hidden = true;

            spread_bottom.AddSubview(spread_bottom_betslip_check);

            total_top_betslip_check = new UIImageView();
            total_top_betslip_check.Image = UIImage.FromBundle("green_checkmark");
            total_top_betslip_check.Hidden = true;

            total_top.AddSubview(total_top_betslip_check);

            total_bottom_betslip_check = new UIImageView();
            total_bottom_betslip_check.Image = UIImage.FromBundle("green_checkmark");
            total_bottom_betslip_check.Hidden = true;

            total_bottom.AddSubview(total_bottom_betslip_check);

            moneyline_top_betslip_check = new UIImageView();
            moneyline_top_betslip_check.Image = UIImage.FromBundle("green_checkmark");
            moneyline_top_betslip_check.Hidden = true;

            moneyline_top.AddSubview(moneyline_top_betslip_check);

            moneyline_bottom_betslip_check = new UIImageView();
            moneyline_bottom_betslip_check.Image = UIImage.FromBundle("green_checkmark");
            moneyline_bottom_betslip_check.Hidden = true;

            moneyline_bottom.AddSubview(moneyline_bottom_betslip_check);


            spread_top_button = new UIButton();
            spread_bottom_button = new UIButton();
            total_top_button = new UIButton();
            total_bottom_button = new UIButton();
            moneyline_top_button = new UIButton();
            moneyline_bottom_button = new UIButton();

            // Team hashtags sit above the names. UpdateCell hides them for college sports and may
            // append a starting pitcher's name to them before a game.
            home_hashtag = new UILabel();
            home_hashtag.Text = "";
            home_hashtag.TextAlignment = UITextAlignment.Left;
            home_hashtag.TextColor = Constants.Color.EBDarkText;
            home_hashtag.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
            home_hashtag.Lines = 1;

            away_hashtag = new UILabel();
            away_hashtag.Text = "";
            away_hashtag.TextAlignment = UITextAlignment.Left;
            away_hashtag.TextColor = Constants.Color.EBDarkText;
            away_hashtag.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
            away_hashtag.Lines = 1;

            home_pitcher = new UILabel();
            home_pitcher.Text = "";
            home_pitcher.TextAlignment = UITextAlignment.Left;
            home_pitcher.TextColor = Constants.Color.EBDarkText;
            home_pitcher.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
            home_pitcher.Lines = 1;

            away_pitcher = new UILabel();
            away_pitcher.Text = "";
            away_pitcher.TextAlignment = UITextAlignment.Left;
            away_pitcher.TextColor = Constants.Color.EBDarkText;
            away_pitcher.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
            away_pitcher.Lines = 1;

            // The possession image is a football icon. LayoutSubviews places it beside the
            // closing-line badge of the team whose key matches status.possession.
            away_logo = new UIImageView();
            home_logo = new UIImageView();
            possession = new UIImageView();
            possession.Image = UIImage.FromBundle("football");


            // favorite only shows the star state. Taps go to favorite_click, an invisible 50-by-50
            // button laid over the 20-by-20 star in LayoutSubviews.
            favorite = new UIButton();
            favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_blue"), UIControlState.Normal);

            favorite_click = new UIButton();
            // ExclusiveTouch stops this button from tracking a touch at the same moment as another
            // view in the window, so the toggle does not fire alongside another touch.
            favorite_click.ExclusiveTouch = true;

            // Rounded white card behind everything in mainView. Its live-colour border width is
            // set to 0 on every update.
            box = new UIView();
            box.BackgroundColor = UIColor.White;
            box.Layer.CornerRadius = 5;
            box.Layer.MasksToBounds = true;
            box.Layer.BorderColor = Constants.Color.SAOLive.CGColor;
            box.Layer.BorderWidth = 0;

            adView = new UIView();
            adView.BackgroundColor = UIColor.White;
            adView.Layer.CornerRadius = 5;
            adView.Layer.MasksToBounds = true;

            pickIcon = new UIImageView();
            pick_button = new UIButton();
            // The lock image with 5-point insets on each side leaves a gap between icon and title.
            // UpdateCell reapplies this styling on each bind because the pregame branch may remove
            // the image or switch to the free-pick colours.
            pick_button.BackgroundColor = UIColor.Clear.FromHexString("2064fa", 0.15f);
            pick_button.Layer.CornerRadius = 8;
            pick_button.Layer.MasksToBounds = true;
            pick_button.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal) ;
            
            pick_button.TitleLabel.Font = UIFont.BoldSystemFontOfSize(12);

            pick_button.SetImage(UIImage.FromBundle("lock"), UIControlState.Normal);
            pick_button.SemanticContentAttribute = UISemanticContentAttribute.ForceLeftToRight;
            
            pick_button.ImageEdgeInsets = new UIEdgeInsets(0, 0, 0, 5);
            pick_button.TitleEdgeInsets = new UIEdgeInsets(0, 5, 0, 0);



            // Presents the matchups screen for the bound game full screen, passing the data
            // source's premium picks. thisGame is read at tap time, so the screen targets the
            // current binding.
            pick_button.TouchUpInside += delegate {
                SAOMatchupsView matchupsView = new SAOMatchupsView(thisGame, false, dataSource.premiumPicks, true);
                matchupsView.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                dataSource.myView.PresentViewController(matchupsView, true, null);
            };


            // Both teams' shapes reuse the same two point sets and differ only in starting colour.
            // setColor replaces those colours during UpdateCell.
            away_left = new CustomShapeView(topLeft, topRight, bottomRight, bottomLeft, Constants.Color.SAOTeam1, false);

            away_right = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam1Secondary, true);

            home_left = new CustomShapeView(topLeft, topRight, bottomRight, bottomLeft, Constants.Color.SAOTeam2, false);

            home_right = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam2Secondary, true);

            this.ContentView.BackgroundColor = Constants.Color.SAOTableBG;


            // Icons for the swipe panels: the save icon sits in leftView and the delete icon in
            // rightView. UpdateCell swaps the save icon and panel colour to show whether the game
            // is saved.
            saveImage = new UIImageView();
            saveImage.Image = UIImage.FromBundle("save_icon");

            deleteImage = new UIImageView();
            deleteImage.Image = UIImage.FromBundle("delete");
         

            swipeView = new UIView();
            mainView = new UIView();
            leftView = new UIView();
            bottomView = new UIView();


            leftView.BackgroundColor = Constants.Color.EBDarkGray;
            leftView.AddSubview(saveImage);

            rightView = new UIView();
            rightView.BackgroundColor = Constants.Color.EBDarkGray;
            rightView.AddSubview(deleteImage);

            // Order matters for drawing and hit-testing. In bottomView later views sit on top, so
            // the transparent odds buttons added last get taps over the labels, and type_box,
            // added first, sits behind the grid.
            swipeView.AddSubviews(leftView, mainView,rightView);

            bottomView.AddSubviews(type_box, away_logo, home_logo, last_play, away_pitcher, home_pitcher, live, closing_total, current_total, total_box, difference_total_box, current_total_box, home_left, home_right, away_left, away_right, home_hashtag, away_hashtag,home_closing_line,away_closing_line,type_label, spread_label, total_label, moneyline_label, home_name,away_name, home_score,away_score,possession,pick_button,moneyline_top, moneyline_bottom,total_top,total_bottom, spread_top, spread_bottom, spread_top_button, spread_bottom_button, total_top_button, total_bottom_button, moneyline_top_button, moneyline_bottom_button);
            // pick_button was already added to bottomView; adding it here moves it, since a view
            // has one superview, so it ends up in mainView above bottomView. favorite_click is
            // added after favorite so its enlarged tap area covers the star.
            mainView.AddSubviews(box, bottomView, bases, favorite,pick_button, game_time,redzone_label , channel, adView, favorite_click);
            ContentView.AddSubviews(swipeView);








            // Toggles the bound game in the saved-games map, keyed by the lower-cased sport
            // hashtag and matched by game id. Each branch updates the map, the push tag, the saved
            // file and the visible icons together.
            favorite_click.TouchUpInside += (object sender, EventArgs e) => {

                Console.WriteLine("Button tapped.");


                List<SAOSavedGame> myGames = new List<SAOSavedGame>();
                // TryGetValue leaves myGames null when the sport has no entry yet, so the next
                // check replaces it with an empty list. Both branches write the list back under
                // the same key.
                DataManager.Manager.myGamesData.games.TryGetValue(currentSport.Hashtag.ToLower(), out myGames);
                if (myGames == null) {
                    myGames = new List<SAOSavedGame>();
                }
                // The count decides whether this tap unsaves or saves. If duplicates exist, only
                // the first match is removed.
                List<SAOSavedGame> games = myGames.Where(arg => arg.gameid == thisGame.id).ToList();
                if (games.Count > 0)
                {
                    myGames.Remove(games[0]);
                    DataManager.Manager.myGamesData.games[currentSport.Hashtag.ToLower()] = myGames;
                    // The tag name is event_ followed by the lower-cased hashtag, an underscore
                    // and the game id; for hashtag Xyz and game 123 that is event_xyz_123. Adding
                    // and removing build it the same way, so the pair stays consistent.
                    OneSignalSDK.DotNet.OneSignal.User.RemoveTag("event_"+currentSport.Hashtag.ToLower()+"_"+thisGame.id.ToString());
                    // The saved file is written on a background task. FAVORITE is posted in the
                    // continuation, so it follows the write instead of racing it.
                    Task.Run(() => {
                        return DataManager.Manager.writeMyGamesData();
                    }).ContinueWith(task => {
                        NSNotificationCenter.DefaultCenter.PostNotificationName("FAVORITE", FromObject(this));

            });


                    // Sibling screens are optional. The null-conditional checks let the cell work
                    // in lists that have no saved-games or scores screen attached.
                    if (dataSource?.myGamesView != null)
                    {
                        dataSource.myGamesView.refreshData();
                    }
                    favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_blue"), UIControlState.Normal);
                    if (dataSource?.myScoresView != null)
                    {
                        dataSource.myScoresView.setGamesImage();
                    }
                } else {
                    // A new saved entry stores the game's date alongside its id.
                    SAOSavedGame savedGame = new SAOSavedGame();
                    savedGame.date = thisGame.date;
                    savedGame.gameid = thisGame.id;
                    myGames.Add(savedGame);
                    DataManager.Manager.myGamesData.games[currentSport.Hashtag.ToLower()] = myGames;
                    OneSignalSDK.DotNet.OneSignal.User.AddTag("event_" + currentSport.Hashtag.ToLower() + "_" + thisGame.id.ToString(), "1");
                    Task.Run(() => {
                        return DataManager.Manager.writeMyGamesData();
                    }).ContinueWith( task => {
                        NSNotificationCenter.DefaultCenter.PostNotificationName("FAVORITE",FromObject(this));
                    });


                    // The save panel and star switch to their saved look at once, without waiting
                    // for the background write.
                    saveImage.Image = UIImage.FromBundle("saved_icon");
                    leftView.BackgroundColor = Constants.Color.SAOWinningBet;
                    favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_full"), UIControlState.Normal);


                    if (dataSource?.myScoresView != null)
                    {
                        dataSource.myScoresView.setGamesImage();
                    }
                    // animateStar forwards to the scores screen when one is attached, so the
                    // favorite-added effect plays only there.
                    animateStar();
                    List<NSString> keys = new List<NSString>();
                    List<NSString> values = new List<NSString>();
                    // Preferences.Get returns true when the key was never stored, and then the
                    // event gets an IS_FIRST_FAVORITE pair. keys and values are parallel lists
                    // that LogEvent reads by position.
                    if(Microsoft.Maui.Storage.Preferences.Get("IS_FIRST_FAVORITE", true)) {
                        keys.Add(new NSString("IS_FIRST_FAVORITE"));
                        values.Add(new NSString("true"));
                        Microsoft.Maui.Storage.Preferences.Set("IS_FIRST_FAVORITE", true);
                    }
                    // LEAGUE is taken from DataManager's preferred sport, and EVENT from the bound
                    // game's id.
                    keys.Add(new NSString("LEAGUE"));
                    values.Add(new NSString(DataManager.Manager.PreferredSport.Hashtag));
                    keys.Add(new NSString("EVENT"));
                    values.Add(new NSString(thisGame.id.ToString()));

                    AppHelper.LogEvent("EVENT_FAVORITED", this.Class.Name, keys, values);
                }

            };

            // All six odds buttons follow the same pattern. Settled games ignore taps; otherwise
            // the cached market goes to AppHelper.HandleBetClick and the row's text is redrawn
            // from live or current odds to match the game state. The label is then restyled from
            // PIQManager.CheckBet.
            moneyline_top_button.TouchUpInside += delegate
            {
                if (thisGame.state.ToLower().Equals("postgame"))
                {
                    return;
                }
                // Submits the market cached by SetMoneyLineTop during UpdateCell, so it reflects
                // the odds as of the last bind.
                AppHelper.HandleBetClick(moneyLineTopMarket);
                if (thisGame.state.ToLower().Equals("live"))
                {
                    SetLiveMoneylineOddsText(thisGame);
                }
                else
                {
                    SetMoneylineOddsText(thisGame);
                }

                // CheckBet runs after HandleBetClick, so the style follows whatever the betslip
                // holds after the click.
                if (PIQManager.Manager.CheckBet(moneyLineTopMarket))
                {
                    moneyline_top_betslip_check.Hidden = false;
                    moneyline_top.BackgroundColor = Constants.Color.EBDarkText;
                    moneyline_top.TextColor = UIColor.White;
                }
                else
                {
                    moneyline_top_betslip_check.Hidden = true;
                    moneyline_top.BackgroundColor = Constants.Color.SAOLightGray;
                    moneyline_top.TextColor = Constants.Color.EBDarkText;
                }
            };

            // Home moneyline button: the same flow as the away one, using the market cached by
            // SetMoneyLineBottom.
            moneyline_bottom_button.TouchUpInside += delegate
            {
                if (thisGame.state.ToLower().Equals("postgame"))
                {
                    return;
                }
                AppHelper.HandleBetClick(moneyLineBottomMarket);

                if (thisGame.state.ToLower().Equals("live"))
                {
                    SetLiveMoneylineOddsText(thisGame);
                }
                else
                {
                    SetMoneylineOddsText(thisGame);
                }
                if (PIQManager.Manager.CheckBet(moneyLineBottomMarket))
                {
                    moneyline_bottom_betslip_check.Hidden = false;
                    moneyline_bottom.BackgroundColor = Constants.Color.EBDarkText;
                    moneyline_bottom.TextColor = UIColor.White;
                }
                else
                {
                    moneyline_bottom_betslip_check.Hidden = true;
                    moneyline_bottom.BackgroundColor = Constants.Color.SAOLightGray;
                    moneyline_bottom.TextColor = Constants.Color.EBDarkText;
                }
            };

            // Over button. Totals redraw both o and u labels from live or current odds before the
            // over cell is restyled.
            total_top_button.TouchUpInside += delegate
            {
                if (thisGame.state.ToLower().Equals("postgame"))
                {
                    return;
                }
                AppHelper.HandleBetClick(totalTopMarket);
                if (thisGame.state.ToLower().Equals("live"))
                {
                    SetLiveTotalOddsText(thisGame);
                }
                else
                {
                    SetTotalOddsText(thisGame);

                }


                if (PIQManager.Manager.CheckBet(totalTopMarket))
                {
                    total_top_betslip_check.Hidden = false;
                    total_top.BackgroundColor = Constants.Color.EBDarkText;
                    total_top.TextColor = UIColor.White;
                }
                else
                {
                    total_top_betslip_check.Hidden = true;
                    total_top.BackgroundColor = Constants.Color.SAOLightGray;
                    total_top.TextColor = Constants.Color.EBDarkText;
                }
            };

            // Under button: the same flow as the over, using the market cached by SetTotalBottom.
            total_bottom_button.TouchUpInside += delegate
            {
                if (thisGame.state.ToLower().Equals("postgame"))
                {
                    return;
                }
                AppHelper.HandleBetClick(totalBottomMarket);
                if (thisGame.state.ToLower().Equals("live"))
                {
                    SetLiveTotalOddsText(thisGame);
                }
                else
                {
                    SetTotalOddsText(thisGame);

                }

                if (PIQManager.Manager.CheckBet(totalBottomMarket))
                {
                    total_bottom_betslip_check.Hidden = false;
                    total_bottom.BackgroundColor = Constants.Color.EBDarkText;
                    total_bottom.TextColor = UIColor.White;
                }
                else
                {
                    total_bottom_betslip_check.Hidden = true;
                    total_bottom.BackgroundColor = Constants.Color.SAOLightGray;
                    total_bottom.TextColor = Constants.Color.EBDarkText;
                }
            };

            // Away spread button. Its text redraw also recolours the spread text from the betslip,
            // because the spread text methods consult CheckBet themselves.
            spread_top_button.TouchUpInside += delegate
            {
                if (thisGame.state.ToLower().Equals("postgame"))
                {
                    return;
                }
                AppHelper.HandleBetClick(spreadTopMarket);
                if (thisGame.state.ToLower().Equals("live"))
                {
                    SetLiveSpreadOddsText(thisGame);
                }
                else
                {
                    SetSpreadOddsText(thisGame);

                }
                // Spread cells change only their background here. Their text colour is set inside
                // SetSpreadOddsText or setSpreadWithOdds, which also check the betslip.
                if (PIQManager.Manager.CheckBet(spreadTopMarket))
                {
                    spread_top_betslip_check.Hidden = false;
                    spread_top.BackgroundColor = Constants.Color.EBDarkText;

                }
                else
                {
                    spread_top_betslip_check.Hidden = true;
                    spread_top.BackgroundColor = Constants.Color.SAOLightGray;
                }
            };

            // Home spread button: the same flow as the away one, using the market cached by
            // SetSpreadBottom.
            spread_bottom_button.TouchUpInside += delegate
            {
                if (thisGame.state.ToLower().Equals("postgame"))
                {
                    return;
                }
                AppHelper.HandleBetClick(spreadBottomMarket);
                if (thisGame.state.ToLower().Equals("live"))
                {
                    SetLiveSpreadOddsText(thisGame);
                }
                else
                {
                    SetSpreadOddsText(thisGame);

                }

                if (PIQManager.Manager.CheckBet(spreadBottomMarket))
                {
                    spread_bottom_betslip_check.Hidden = false;
                    spread_bottom.BackgroundColor = Constants.Color.EBDarkText;
                }
                else
                {
                    spread_bottom_betslip_check.Hidden = true;
                    spread_bottom.BackgroundColor = Constants.Color.SAOLightGray;
                }
            };
        }



        /// <summary>
        /// Lets the scores screen play its favorite-added effect. Lists without a scores screen
        /// return early; dataSource itself must be set.
        /// </summary>
        void animateStar()
        {

            if (dataSource.myScoresView == null)
            {
                return;
            }
            dataSource.myScoresView.favoriteAdded();
        }

        /// <summary>
        /// Rebuilds and caches the away moneyline market, which the tap handler submits. On the
        /// betslip the cell gets the checkmark, dark background and white text; otherwise light
        /// grey with dark text.
        /// </summary>
        void SetMoneyLineTop()
        {
            moneyLineTopMarket = GetMoneyLineTopMarket();
            if (PIQManager.Manager.CheckBet(moneyLineTopMarket))
            {
                moneyline_top_betslip_check.Hidden = false;
                moneyline_top.BackgroundColor = Constants.Color.EBDarkText;
                moneyline_top.TextColor = UIColor.White;
            }
            else
            {
                moneyline_top_betslip_check.Hidden = true;
                moneyline_top.BackgroundColor = Constants.Color.SAOLightGray;
                moneyline_top.TextColor = Constants.Color.EBDarkText;
            }
        }
        /// <summary>
        /// Home moneyline counterpart: caches the market the bottom button submits and applies the
        /// same on/off betslip styling.
        /// </summary>
        void SetMoneyLineBottom()
        {
            moneyLineBottomMarket = GetMoneyLineBottomMarket();
            if (PIQManager.Manager.CheckBet(moneyLineBottomMarket))
            {
                moneyline_bottom_betslip_check.Hidden = false;
                moneyline_bottom.BackgroundColor = Constants.Color.EBDarkText;
                moneyline_bottom.TextColor = UIColor.White;
            }
            else
            {
                moneyline_bottom_betslip_check.Hidden = true;
                moneyline_bottom.BackgroundColor = Constants.Color.SAOLightGray;
                moneyline_bottom.TextColor = Constants.Color.EBDarkText;
            }
        }

        /// <summary>
        /// Over counterpart. Caching here keeps total_top_button tied to the game bound in the
        /// latest UpdateCell.
        /// </summary>
        void SetTotalTop()
        {
            totalTopMarket = GetTotalTopMarket();

            if (PIQManager.Manager.CheckBet(totalTopMarket))
            {
                total_top_betslip_check.Hidden = false;
                total_top.BackgroundColor = Constants.Color.EBDarkText;
                total_top.TextColor = UIColor.White;
            }
            else
            {
                total_top_betslip_check.Hidden = true;
                total_top.BackgroundColor = Constants.Color.SAOLightGray;
                total_top.TextColor = Constants.Color.EBDarkText;
            }
        }
        /// <summary>
        /// Under counterpart: caches the market and styles the bottom total cell from the betslip.
        /// </summary>
        void SetTotalBottom()
        {
            totalBottomMarket = GetTotalBottomMarket();
            if (PIQManager.Manager.CheckBet(totalBottomMarket))
            {
                total_bottom_betslip_check.Hidden = false;
                total_bottom.BackgroundColor = Constants.Color.EBDarkText;
                total_bottom.TextColor = UIColor.White;
            }
            else
            {
                total_bottom_betslip_check.Hidden = true;
                total_bottom.BackgroundColor = Constants.Color.SAOLightGray;
                total_bottom.TextColor = Constants.Color.EBDarkText;
            }

        }
        /// <summary>
        /// Away spread counterpart. It sets only the checkmark and background, leaving text colour
        /// to the spread text methods.
        /// </summary>
        void SetSpreadTop()
        {
            spreadTopMarket = GetSpreadTopMarket();
            if (PIQManager.Manager.CheckBet(spreadTopMarket))
            {
                spread_top_betslip_check.Hidden = false;
                spread_top.BackgroundColor = Constants.Color.EBDarkText;

            }
            else
            {
                spread_top_betslip_check.Hidden = true;
                spread_top.BackgroundColor = Constants.Color.SAOLightGray;
            }
        }
        /// <summary>
        /// Home spread counterpart, with the same split between background here and text colour in
        /// the spread text methods.
        /// </summary>
        void SetSpreadBottom()
        {

            spreadBottomMarket = GetSpreadBottomMarket();

            if (PIQManager.Manager.CheckBet(spreadBottomMarket))
            {
                spread_bottom_betslip_check.Hidden = false;
                spread_bottom.BackgroundColor = Constants.Color.EBDarkText;
            }
            else
            {
                spread_bottom_betslip_check.Hidden = true;
                spread_bottom.BackgroundColor = Constants.Color.SAOLightGray;
            }

        }


        /// <summary>
        /// Markets cached per bind by the Set* methods and submitted by the tap handlers. Top
        /// spread and moneyline are the away side, bottom ones the home side; the top total is the
        /// over and the bottom total is the under.
        /// </summary>
        SAOParlayMarket totalBottomMarket;
        SAOParlayMarket totalTopMarket;
        SAOParlayMarket moneyLineBottomMarket;
        SAOParlayMarket moneyLineTopMarket;
        SAOParlayMarket spreadBottomMarket;
        SAOParlayMarket spreadTopMarket;

        /// <summary>
        /// Builds the under market. The book is the user's primary book name lower-cased, or a
        /// hard-coded default when none is set. Live odds are used when the state is live,
        /// otherwise current odds. The side is stamped on the odds and passed to
        /// PIQManager.CreateParlayMarket with the preferred sport's lower-cased hashtag.
        /// </summary>
        SAOParlayMarket GetTotalBottomMarket()
        {
            string bookName = "betmgm";
            // The condition null-checks each link of the chain, so a missing preferences object,
            // book or name keeps the default.
            if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
            {
                bookName = DataManager.Manager?.userPreferenceData.primaryBook.name.ToLower();
            }

            SAOOdds odds = null;
            // Any state other than live, including pregame, postgame or a null state, uses current
            // odds. When those odds are missing, CreateParlayMarket receives null odds but still
            // gets the side string.
            if (thisGame?.state != null && thisGame.state.ToLower().Equals("live"))
            {
                odds = thisGame?.odds?.live?.total;
            }
            else
            {
                odds = thisGame?.odds?.current?.total;
            }
            if (odds != null)
            {
                odds.side = "under";
            }
            // The sport key comes from DataManager.PreferredSport, not from currentSport.
            return PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, bookName, odds, "under");
        }

        /// <summary>
        /// Over market: the same book and odds selection as the under, with side over.
        /// </summary>
        SAOParlayMarket GetTotalTopMarket()
        {
            string bookName = "betmgm";
            if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
            {
                bookName = DataManager.Manager?.userPreferenceData.primaryBook.name.ToLower();
            }

            SAOOdds odds = null;
            if (thisGame?.state != null && thisGame.state.ToLower().Equals("live"))
            {
                odds = thisGame?.odds?.live?.total;
            }
            else
            {
                odds = thisGame?.odds?.current?.total;
            }
            if (odds != null)
            {
                odds.side = "over";
            }

            return PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, bookName, odds, "over");
        }

        /// <summary>
        /// Home spread market: spread odds, live or current by state, with side home.
        /// </summary>
        SAOParlayMarket GetSpreadBottomMarket()
        {
            string bookName = "betmgm";
            if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
            {
                bookName = DataManager.Manager?.userPreferenceData.primaryBook.name.ToLower();
            }

            SAOOdds odds = null;
            if (thisGame?.state != null && thisGame.state.ToLower().Equals("live"))
            {
                odds = thisGame?.odds?.live?.spread;
            }
            else
            {
                odds = thisGame?.odds?.current?.spread;
            }
            if (odds != null)
            {
                odds.side = "home";
            }

            return PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, bookName, odds, "home");
        }
        /// <summary>
        /// Away spread market: the same selection as the home spread, with side away.
        /// </summary>
        SAOParlayMarket GetSpreadTopMarket()
        {
            string bookName = "betmgm";
            if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
            {
                bookName = DataManager.Manager?.userPreferenceData.primaryBook.name.ToLower();
            }

            SAOOdds odds = null;
            if (thisGame?.state != null && thisGame.state.ToLower().Equals("live"))
            {
                odds = thisGame?.odds?.live?.spread;
            }
            else
            {
                odds = thisGame?.odds?.current?.spread;
            }
            if (odds != null)
            {
                odds.side = "away";
            }

            return PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, bookName, odds, "away");
        }

        /// <summary>
        /// Home moneyline market: moneyline odds, live or current by state, with side home.
        /// </summary>
        SAOParlayMarket GetMoneyLineBottomMarket()
        {
            string bookName = "betmgm";
            if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
            {
                bookName = DataManager.Manager?.userPreferenceData.primaryBook.name.ToLower();
            }

            SAOOdds odds = null;
            if (thisGame?.state != null && thisGame.state.ToLower().Equals("live"))
            {
                odds = thisGame?.odds?.live?.moneyline;
            }
            else
            {
                odds = thisGame?.odds?.current?.moneyline;
            }
            if (odds != null)
            {
                odds.side = "home";
            }

            return PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, bookName, odds, "home");
        }

        /// <summary>
        /// Away moneyline market: the same selection as the home moneyline, with side away.
        /// </summary>
        SAOParlayMarket GetMoneyLineTopMarket()
        {
            string bookName = "betmgm";
            if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
            {
                bookName = DataManager.Manager?.userPreferenceData.primaryBook.name.ToLower();
            }

            SAOOdds odds = null;
            if (thisGame?.state != null && thisGame.state.ToLower().Equals("live"))
            {
                odds = thisGame?.odds?.live?.moneyline;
            }
            else
            {
                odds = thisGame?.odds?.current?.moneyline;
            }
            if (odds != null)
            {
                odds.side = "away";
            }

            return PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, bookName, odds, "away");
        }
        /// <summary>
        /// Creates a new SAOOddsCompareWidgetView and uses it to open the affiliate page for a
        /// book, passing the data source's oddsCompareGib plus the optional odds and side.
        /// </summary>
        void openAffiliatePage(string bookname, SAOOdds theseOdds = null, string side = null)
        {
            SAOOddsCompareWidgetView widgetView = new SAOOddsCompareWidgetView();
            widgetView.openAffiliatePage(bookname, dataSource.oddsCompareGib, theseOdds, side);
        }

        /// <summary>
        /// Same lookup as the favorite tap: a missing sport entry becomes an empty list. Any saved
        /// entry with this game's id shows the full star; otherwise the outline star is shown.
        /// </summary>
        void setFavoriteImage()

        {
            List<SAOSavedGame> myGames = new List<SAOSavedGame>();
            DataManager.Manager.myGamesData.games.TryGetValue(currentSport.Hashtag.ToLower(), out myGames);
            if (myGames == null) {
                myGames = new List<SAOSavedGame>();
            }
            List<SAOSavedGame> games = myGames.Where(arg => arg.gameid == thisGame.id).ToList();
            if (games.Count > 0)
            {
                favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_full"), UIControlState.Normal);
            }
            else
            {
                favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_blue"), UIControlState.Normal);
            }
        }


        /// <summary>
        /// Binds a game to the cell. It first resets the view state a previous binding could have
        /// changed, then draws either an ad card (game.eventCardAd positive) or a game card. Game
        /// cards split into postgame, pregame, and every other state drawn as live. row and section
        /// index dataSource.rowHeights, which this fills; bracket makes college prefixes use the
        /// seed instead of the rank.
        /// </summary>
        public void UpdateCell(SAOGame game, int row, int section, List<SAOPremiumPick> premiumPicks,bool bracket = false)
        {
            thisGame = game;
            // Resolved first because later checks in this method and in LayoutSubviews read
            // currentSport.Id.
            currentSport = getSportFromHashtag();
            bases.Hidden = true;

            // The delete icon shows only when the data source has a saved-games screen attached.
            if (dataSource.myGamesView != null)
            {
                deleteImage.Hidden = false;
            }
            else
            {
                deleteImage.Hidden = true;
            }
                // Ad rows hide the game UI and the favorite controls, and borrow an ad view from
                // the scores screen.
                if (game.eventCardAd > 0)
            {
                // Cells are reused, so any ad view from an earlier binding is removed before a new
                // one is attached.
                foreach (UIView view in adView.Subviews)
                {
                    view.RemoveFromSuperview();
                }
                
                adView.Hidden = false;
                pick_button.Hidden = true;
                pickIcon.Hidden = true;
                special_pick.Hidden = true;

                favorite.Hidden = true;
                favorite_click.Hidden = true;
                bottomView.Hidden = true;

                home_closing_line.Layer.BorderWidth = 0;
                away_closing_line.Layer.BorderWidth = 0;
                redzone_label.Hidden = true;
                
                box.Layer.BorderWidth = 0;

                game_time.BackgroundColor = UIColor.Clear;
                game_time.TextColor = Constants.Color.EBDarkText;

                channel.Hidden = true;
                closing_total.Hidden = true;
                current_total.Hidden = true;
                last_play.Hidden = true;
                game_time.Hidden = true;
                total_box.Hidden = true;
                current_total_box.Hidden = true;
                difference_total_box.Hidden = true;
                
                
                
                home_closing_line.Hidden = true;
                away_closing_line.Hidden = true;

                type_label.Hidden = true;
                type_box.Hidden = true;
                possession.Hidden = true;

                // Markets are rebuilt even for ads, so the cached fields reflect this row's game
                // rather than a previous one.
                SetSpreadTop();
                SetSpreadBottom();
                SetTotalTop();
                SetTotalBottom();
                SetMoneyLineTop();
                SetMoneyLineBottom();

              

                // The cast requires dataSource.myView to be a SAOScoresView. It returns the ad
                // view for this ad number, or null.
                var thisAdview = ((SAOScoresView)dataSource.myView).getAdView(game.eventCardAd);
                
                if (thisAdview != null)
                {
                    adView.AddSubview(thisAdview);
                    adView.BackgroundColor = Constants.Color.SAOTableBG;
                    
                    // The row height becomes the ad's own frame height, or 0 when no ad view is
                    // available, which collapses the row.
                    dataSource.rowHeights[section][row] = (float)thisAdview.Frame.Size.Height;
                }
                else
                {
                    adView.BackgroundColor = Constants.Color.SAOTableBG;
                    dataSource.rowHeights[section][row] = 0;
                }
            }
            else
            {
                // Game rows: bottomView comes back and adView hides, undoing the ad path.
                bottomView.Hidden = false;
                adView.Hidden = true;

                game_time.Hidden = false;
                SAOOddsCompareWidgetView oddsWidget = new SAOOddsCompareWidgetView();
                // Odds buttons are shown only when isLegalState accepts the data source's
                // oddsCompareGib. Otherwise the labels still show prices but have no tap target
                // above them.
                if (oddsWidget.isLegalState(dataSource.oddsCompareGib))
                {
                    spread_top_button.Hidden = false;
                    spread_bottom_button.Hidden = false;
                    total_top_button.Hidden = false;
                    total_bottom_button.Hidden = false;
                    moneyline_top_button.Hidden = false;
                    moneyline_bottom_button.Hidden = false;

                }
                else
                {
                    spread_top_button.Hidden = true;
                    spread_bottom_button.Hidden = true;
                    total_top_button.Hidden = true;
                    total_bottom_button.Hidden = true;
                    moneyline_top_button.Hidden = true;
                    moneyline_bottom_button.Hidden = true;
                }


                // The swipe save panel mirrors saved status: the saved icon on the winning colour,
                // or the plain save icon on dark grey when the sport has no list or the game is
                // not in it.
                if (DataManager.Manager.myGamesData.games.ContainsKey(currentSport.Hashtag.ToLower()))
                {
                    if (DataManager.Manager.myGamesData.games[currentSport.Hashtag.ToLower()].Where(arg => arg.gameid == game.id).ToList().Count > 0)
                    {
                        saveImage.Image = UIImage.FromBundle("saved_icon");
                        leftView.BackgroundColor = Constants.Color.SAOWinningBet;
                    }
                    else
                    {
                        saveImage.Image = UIImage.FromBundle("save_icon");
                        leftView.BackgroundColor = Constants.Color.EBDarkGray;
                    }

                }
                else
                {
                    saveImage.Image = UIImage.FromBundle("save_icon");
                    leftView.BackgroundColor = Constants.Color.EBDarkGray;
                }

                // Restores the default locked style in case the pregame branch changed it for an
                // earlier game.
                pick_button.BackgroundColor = UIColor.Clear.FromHexString("2064fa",0.15f);
                pick_button.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);

                pick_button.SetImage(UIImage.FromBundle("lock"), UIControlState.Normal);
                pick_button.SemanticContentAttribute = UISemanticContentAttribute.ForceLeftToRight;

                pick_button.ImageEdgeInsets = new UIEdgeInsets(0, 0, 0, 5);
                pick_button.TitleEdgeInsets = new UIEdgeInsets(0, 5, 0, 0);

                // Pick UI starts hidden; only the pregame branch can reveal pick_button.
                pick_button.Hidden = true;
                pickIcon.Hidden = true;
                special_pick.Hidden = true;



                    favorite.Hidden = false;
                    favorite_click.Hidden = false;
                






                    channel.Hidden = true;
                
                home_closing_line.Layer.BorderWidth = 0;
                away_closing_line.Layer.BorderWidth = 0;
                    redzone_label.Hidden = true;
                
                    box.Layer.BorderWidth = 0;

                    game_time.BackgroundColor = UIColor.Clear;
                    game_time.TextColor = Constants.Color.EBDarkText;
                // Stored for the live total meter in LayoutSubviews.
                game_progress = game.progress;

                // Live-only views start hidden; the live branch turns them back on.
                closing_total.Hidden = true;
                current_total.Hidden = true;
                last_play.Hidden = true;
                total_box.Hidden = true;
                current_total_box.Hidden = true;
                difference_total_box.Hidden = true;



                home_closing_line.Hidden = true;
                away_closing_line.Hidden = true;
                type_label.Hidden = true;
                type_box.Hidden = true;
                possession.Hidden = true;
                
                    // Resets the text and background colours that postgame highlighting or betslip
                    // styling may have changed, so the Set* calls below start from neutral.
                    home_score.TextColor = Constants.Color.EBDarkText;
                    away_score.TextColor = Constants.Color.EBDarkText;
                    moneyline_top.TextColor = Constants.Color.EBDarkText;
                    moneyline_bottom.TextColor = Constants.Color.EBDarkText;
                    spread_top.TextColor = Constants.Color.EBDarkText;
                    spread_bottom.TextColor = Constants.Color.EBDarkText;
                    total_top.TextColor = Constants.Color.EBDarkText;
                    total_bottom.TextColor = Constants.Color.EBDarkText;
                
                    total_top.BackgroundColor = Constants.Color.SAOLightGray;
                    total_bottom.BackgroundColor = Constants.Color.SAOLightGray;
                    moneyline_top.BackgroundColor = Constants.Color.SAOLightGray;
                    moneyline_bottom.BackgroundColor = Constants.Color.SAOLightGray;
                    spread_top.BackgroundColor = Constants.Color.SAOLightGray;
                    spread_bottom.BackgroundColor = Constants.Color.SAOLightGray;

                // Caches the six markets and applies betslip styling before the state branches.
                // Postgame highlighting below may then override these backgrounds.
                SetSpreadTop();
                SetSpreadBottom();
                SetTotalTop();
                SetTotalBottom();
                SetMoneyLineTop();
                SetMoneyLineBottom();

                setFavoriteImage();

                // College rows hide hashtags and use the taller name frames set in LayoutSubviews.
                if (currentSport.Id == (long)Constants.Sport.CFB || currentSport.Id == (long)Constants.Sport.NCAAB)
                {
                    away_hashtag.Hidden = true;
                    home_hashtag.Hidden = true;
                }
                else
                {
                    away_hashtag.Hidden = false;
                    home_hashtag.Hidden = false;
                }

                    // Logos are used only when both teams have a logo URL. Otherwise both rows
                    // fall back to colour shapes, so the two rows use the same style.
                    if (game?.away?.logo != null && game?.home?.logo != null)
                    {
                    home_logo.Hidden = false;
                    away_logo.Hidden = false;
                    away_left.Hidden = true;
                    away_right.Hidden = true;
                    home_left.Hidden = true;
                    home_right.Hidden = true;
                        // SAOImageManager's in-memory list is searched by exact URL; a hit is
                        // shown at once.
                        List<SAOTeamImage> teamImages = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.home.logo)).ToList();
                        if (teamImages.Count > 0)
                        {
                            home_logo.Image = teamImages[0].image;
                        }
                        else
                        {
                            home_logo.Image = UIImage.FromBundle("placeholder_image");
                            // On a miss a placeholder shows immediately and the download runs in
                            // the background. The predicate is true only while this cell is still
                            // bound to the same game object, so getTeamData can tell whether the
                            // cell still wants this image.
                            Task.Run( () => {
                                SAOImageManager.Instance.getTeamData(game.home.logo, home_logo, () => thisGame == game);
                                                        });
                        }
                        teamImages = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.away.logo)).ToList();
                        if (teamImages.Count > 0)
                        {
                            away_logo.Image = teamImages[0].image;
                        }
                        else
                        {
                            away_logo.Image = UIImage.FromBundle("placeholder_image");
                            Task.Run(() => {
                                SAOImageManager.Instance.getTeamData(game.away.logo, away_logo, () => thisGame == game);
                                                            });
                        }
                    } else {
                        home_logo.Hidden = true;
                        away_logo.Hidden = true;

                        away_left.Hidden = false;
                        away_right.Hidden = false;
                        home_left.Hidden = false;
                        home_right.Hidden = false;

                        // Each colour falls back to its default when the team omits it; any given
                        // hex string replaces that default.
                        UIColor awayPrimary = Constants.Color.SAOTeam1;
                        UIColor awaySecondary = Constants.Color.SAOTeam1Secondary;
                        UIColor homePrimary = Constants.Color.SAOTeam1;
                        UIColor homeSecondary = Constants.Color.SAOTeam1Secondary;

                        if(game?.away?.colors?.primary != null) {
                            awayPrimary = UIColor.Clear.FromHexString(game?.away?.colors?.primary);
                        }
                        if(game?.away?.colors?.secondary != null) {
                            awaySecondary = UIColor.Clear.FromHexString(game?.away?.colors?.secondary, 1.0f);
                        }
                        if(game?.home?.colors?.primary != null) {
                            homePrimary = UIColor.Clear.FromHexString(game?.home?.colors?.primary);
                        }
                        if(game?.home?.colors?.secondary != null) {
                            homeSecondary = UIColor.Clear.FromHexString(game?.home?.colors?.secondary, 1.0f);
                        }
                        away_left.setColor(awayPrimary);

                        away_right.setColor(awaySecondary);

                        home_left.setColor(homePrimary);

                        home_right.setColor(homeSecondary);

                    }

                    // Restores regular fonts, zero borders and empty text, because postgame
                    // highlighting bolds and borders winning cells and earlier bindings left their
                    // text behind.
                    total_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
                    total_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
                    moneyline_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
                    moneyline_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
                    spread_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
                    spread_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
                    
                        spread_top.Layer.BorderWidth = 0;
                        spread_bottom.Layer.BorderWidth = 0;
                        total_top.Layer.BorderWidth = 0;
                        total_bottom.Layer.BorderWidth = 0;
                        moneyline_top.Layer.BorderWidth = 0;
                        moneyline_bottom.Layer.BorderWidth = 0;
                    
                        last_play.Text = "";
                        total_top.Text = "";
                        total_bottom.Text = "";
                        moneyline_top.Text = "";
                        moneyline_bottom.Text = "";
                        spread_top.Text = "";
                        spread_bottom.Text = "";
                away_pitcher.Text = "";
                        home_pitcher.Text = "";
                    
                        // total holds the final combined score for the postgame over/under check
                        // and stays 0 otherwise.
                        isLive = false;
                        long total = 0;
                    // game.date is a Unix timestamp converted by AppHelper. 130 is the row height
                    // for non-live games; the live branch raises it to 155.
                    DateTime date = AppHelper.UnixTimeStampToDateTime(game.date);
                    dataSource.rowHeights[section][row] = 130;
                    // College rows show the city name and other sports the mascot. College names
                    // are rebuilt just below with a rank or seed prefix.
                    if (currentSport.Id == (long)Constants.Sport.CFB || currentSport.Id == (long)Constants.Sport.NCAAB)
                    {
                        away_name.Text = game?.away?.city == null ? "" : game?.away?.city;
                        home_name.Text = game?.home?.city == null ? "" : game?.home?.city;
                    }
                    else
                    {
                        away_name.Text = game?.away?.mascot;
                        home_name.Text = game?.home?.mascot;
                    }

                    away_hashtag.Text = game?.away?.hashtag == null ? "" : game?.away?.hashtag;
                    home_hashtag.Text = game?.home?.hashtag == null ? "" : game?.home?.hashtag;

                    if (currentSport.Id == (long)Constants.Sport.CFB || currentSport.Id == (long)Constants.Sport.NCAAB)
                    {
                        // Example: rank 5 and city X give "(5) X". With bracket set the seed
                        // replaces the rank, a missing value drops the prefix, and a null city
                        // leaves the name empty.
                        string awayseed = game?.away?.rank != null ? ("(" + game?.away?.rank + ") ") : "";
                        string homeseed = game?.home?.rank != null ? ("(" + game?.home?.rank + ") ") : "";
                        if (bracket)
                        {
                            awayseed = game?.away?.seed != null ? ("(" + game?.away?.seed + ") ") : "";
                            homeseed = game?.home?.seed != null ? ("(" + game?.home?.seed + ") ") : "";
                        }
                        away_name.Text = game?.away?.city == null ? "" : awayseed + game?.away?.city;
                        home_name.Text = game?.home?.city == null ? "" : homeseed + game?.home?.city;
                    }

                    // States are compared lower-cased. Only postgame and pregame have their own
                    // branches; any other state is drawn as live.
                    if (game.state.ToLower().Equals("postgame"))
                    {

                        live.Hidden = true;
                        // Settled games show the scheduled time followed by the status state in
                        // upper case, instead of the channel.
                        game_time.Text = date.ToString("ddd M/dd h:mm tt") + " · " + game.status.state.ToUpper();
                        game_time.TextColor = Constants.Color.EBDarkText;
                        home_score.Hidden = false;
                        away_score.Hidden = false;
                        channel.Text = "";
                        // Missing scores become 0 on the model itself, so the comparisons and sums
                        // below work on numbers.
                        if (game != null && game.home != null && game.home.score == null)
                        {
                            game.home.score = 0;
                        }
                        if (game != null && game.away != null && game.away.score == null)
                        {
                            game.away.score = 0;
                        }
                        home_score.Text = game?.home?.score.ToString();
                        away_score.Text = game?.away?.score.ToString();

                        if (game?.home?.score != null)
                        {

                            total = game.home.score.Value + game.away.score.Value;
                        }


                        // The loser's score, name and hashtag fade to the losing colour. A tie
                        // keeps both teams dark.
                        if (game?.home?.score != null && game?.home?.score > game?.away?.score)
                        {
                            home_score.TextColor = Constants.Color.EBDarkText;
                            away_score.TextColor = Constants.Color.SAOLosingScore;

                            home_name.TextColor = Constants.Color.EBDarkText;
                            away_name.TextColor = Constants.Color.SAOLosingScore;

                            home_hashtag.TextColor = Constants.Color.EBDarkText;
                            away_hashtag.TextColor = Constants.Color.SAOLosingScore;

                        }
                        else if (game?.home?.score != null && (game?.home?.score == game?.away?.score))
                        {
                            home_score.TextColor = Constants.Color.EBDarkText;
                            away_score.TextColor = Constants.Color.EBDarkText;

                            home_name.TextColor = Constants.Color.EBDarkText;

                            away_name.TextColor = Constants.Color.EBDarkText;

                            home_hashtag.TextColor = Constants.Color.EBDarkText;
                            away_hashtag.TextColor = Constants.Color.EBDarkText;
                        }
                        else
                        {
                            home_score.TextColor = Constants.Color.SAOLosingScore;
                            away_score.TextColor = Constants.Color.EBDarkText;


                            home_name.TextColor = Constants.Color.SAOLosingScore;
                            away_name.TextColor = Constants.Color.EBDarkText;
                            home_hashtag.TextColor = Constants.Color.SAOLosingScore;
                            away_hashtag.TextColor = Constants.Color.EBDarkText;
                        }









                        if (game?.odds?.current?.spread != null)
                        {
                            // getFavorite returns the favoured side as a string. Only "away"
                            // selects this branch; any other value, or null, goes to the home-side
                            // branch.
                            if (DataManager.Manager.getFavorite(game?.odds?.current.spread) != null && DataManager.Manager.getFavorite(game?.odds?.current.spread).Equals("away"))
                            {
                                double? finalScore = (game.away.score ?? null) - game.odds.current.spread.value;
                                double? loseScore = (game.home.score ?? null);

                                if (finalScore > loseScore)
                                {


                                    spread_top.Layer.BorderWidth = 1;
                                    spread_top.BackgroundColor = Constants.Color.SAOWinningBackground;
                                    spread_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                    spread_bottom.TextColor = Constants.Color.SAOLosingBet;
                                }
                                else
                                {


                                    finalScore = (game.away.score ?? null) - game.odds.current.spread.value;
                                    loseScore = (game.home.score ?? null);


                                    if (finalScore == loseScore)
                                    {

                                    }
                                    else
                                    {
                                        spread_top.TextColor = Constants.Color.SAOLosingBet;
                                        spread_bottom.BackgroundColor = Constants.Color.SAOWinningBackground;
                                        spread_bottom.Layer.BorderWidth = 1;
                                        spread_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                    }
                                }

                                // Baseball shows the run line and its price on two lines, e.g.
                                // "-1.5" above "+120", adding a plus to positive prices. Other
                                // sports show only the line, with the minus on the favourite.
                                if (currentSport.Id == (long)Constants.Sport.MLB)
                                {
                                    spread_top.AttributedText = setSpreadWithOdds("-" + game.odds.current.spread.value.ToString() + "\n" + (game.odds.current.spread.away > 0 ? ("+" + game.odds.current.spread.away.ToString()) : game.odds.current.spread.away.ToString() ?? ""), TOP);
                                    spread_bottom.AttributedText = setSpreadWithOdds("+" + game.odds.current.spread.value.ToString() + "\n" + (game.odds.current.spread.home > 0 ? ("+" + game.odds.current.spread.home.ToString()) : game.odds.current.spread.home.ToString() ?? ""), BOTTOM);
                                }
                                else
                                {
                                    spread_top.Text = "-" + game.odds.current.spread.value.ToString();
                                    spread_bottom.Text = "+" + game.odds.current.spread.value.ToString();
                                }
                            }
                            else
                            {
                                double? finalScore = (game.home.score ?? null) - game.odds.current.spread.value;
                                double? loseScore = (game.away.score ?? null);
                                if (finalScore > loseScore)
                                {
                                    spread_top.TextColor = Constants.Color.SAOLosingBet;
                                    spread_bottom.BackgroundColor = Constants.Color.SAOWinningBackground;
                                    spread_bottom.Layer.BorderWidth = 1;
                                    spread_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                }
                                else
                                {

                                    finalScore = (game.home.score ?? null) - game.odds.current.spread.value;
                                    loseScore = (game.away.score ?? null);


                                    if (finalScore == loseScore)
                                    {

                                    }
                                    else
                                    {
                                        spread_top.BackgroundColor = Constants.Color.SAOWinningBackground;
                                        spread_top.Layer.BorderWidth = 1;
                                        spread_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);

                                        spread_bottom.TextColor = Constants.Color.SAOLosingBet;
                                    }


                                }

                                if (currentSport.Id == (long)Constants.Sport.MLB)
                                {
                                    spread_top.AttributedText = setSpreadWithOdds("+" + game.odds.current.spread.value.ToString() + "\n" + (game.odds.current.spread.away > 0 ? ("+" + game.odds.current.spread.away.ToString()) : game.odds.current.spread.away.ToString() ?? ""), TOP);
                                    spread_bottom.AttributedText = setSpreadWithOdds("-" + game.odds.current.spread.value.ToString() + "\n" + (game.odds.current.spread.home > 0 ? ("+" + game.odds.current.spread.home.ToString()) : game.odds.current.spread.home.ToString() ?? ""), BOTTOM);
                                }
                                else
                                {
                                    spread_top.Text = "+" + game.odds.current.spread.value.ToString();
                                    spread_bottom.Text = "-" + game.odds.current.spread.value.ToString();
                                }

                            }

                        }


                        // A final total above the line highlights the over. Anything else,
                        // including landing exactly on the line, highlights the under: 45 against
                        // 44.5 marks the over, 44 marks the under.
                        if (game?.odds?.current?.total != null)
                        {
                            total_top.Text = "o" + game.odds.current.total.value.ToString();
                            total_bottom.Text = "u" + game.odds.current.total.value.ToString();
                            if (total > game.odds.current.total.value)
                            {
                                total_top.BackgroundColor = Constants.Color.SAOWinningBackground;
                                total_top.Layer.BorderWidth = 1;
                                total_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                total_bottom.TextColor = Constants.Color.SAOLosingBet;
                            }
                            else
                            {
                                total_top.TextColor = Constants.Color.SAOLosingBet;
                                total_bottom.BackgroundColor = Constants.Color.SAOWinningBackground;
                                total_bottom.Layer.BorderWidth = 1;
                                total_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                            }


                        }

                        // The winner's price cell is highlighted and the loser's text dimmed; a
                        // tied score highlights neither. Prices are written with the same sign
                        // rule as SetMoneylineOddsText.
                        if (game?.odds?.current?.moneyline != null)
                        {

                            if (game.home.score > game.away.score)
                            {
                                moneyline_top.TextColor = Constants.Color.SAOLosingBet;
                                moneyline_bottom.BackgroundColor = Constants.Color.SAOWinningBackground;
                                moneyline_bottom.Layer.BorderWidth = 1;
                                moneyline_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                            }
                            else if (game.away.score > game.home.score)
                            {
                                moneyline_top.BackgroundColor = Constants.Color.SAOWinningBackground;
                                moneyline_top.Layer.BorderWidth = 1;
                                moneyline_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                moneyline_bottom.TextColor = Constants.Color.SAOLosingBet;
                            }



                            if (game.odds.current.moneyline.away > 0)
                            {
                                moneyline_top.Text = "+" + game.odds.current.moneyline.away.ToString();
                            }
                            else
                            {
                                moneyline_top.Text = game.odds.current.moneyline.away.ToString() ?? "";
                            }
                            if (game.odds.current.moneyline.home > 0)
                            {
                                moneyline_bottom.Text = "+" + game.odds.current.moneyline.home.ToString();
                            }
                            else
                            {
                                moneyline_bottom.Text = game.odds.current.moneyline.home.ToString() ?? "";
                            }
                        }


                    } else if (game.state.ToLower().Equals("pregame"))
                    {

                        live.Hidden = true;
                        // Counts premium picks whose market event_id matches this game, and the
                        // title pluralises: one pick reads "View 1 Pick", three read "View 3
                        // Picks". With no matches the button stays hidden.
                        var myPicks = premiumPicks.Where(arg => arg.market.event_id == game.id).ToList();
                        if (myPicks.Count > 0)
                        {
                            string title = "View " + myPicks.Count + " Pick";
                            if (myPicks.Count > 1)
                            {
                                title += "s";
                            }
                            pick_button.SetTitle(title, UIControlState.Normal);
                            pick_button.Hidden = false;
                            // If hasProductWithId(1000) is true, the lock image and its insets are
                            // removed. Otherwise, when any matching pick is marked free, the
                            // button switches to a filled accent style reading View Free Pick.
                            // When none are free, the lock stays.
                            if (DataManager.Manager.hasProductWithId(1000))
                            {
                                pick_button.SetImage(new UIImage(), UIControlState.Normal);
                                pick_button.ImageEdgeInsets = new UIEdgeInsets(0, 0, 0, 0);
                                pick_button.TitleEdgeInsets = new UIEdgeInsets(0, 0, 0, 0);
                                
                            }
                            else
                            {
                                List<SAOPremiumPick> newPicks = premiumPicks.Where(arg => arg.market.event_id == game.id && arg != null && arg.free != null && arg.free == true).ToList();
                                if (newPicks.Count > 0)
                                {
                                    pick_button.SetImage(new UIImage(), UIControlState.Normal);
                                    pick_button.ImageEdgeInsets = new UIEdgeInsets(0, 0, 0, 0);
                                    pick_button.TitleEdgeInsets = new UIEdgeInsets(0, 0, 0, 0);
                                    pick_button.BackgroundColor = Constants.Color.SAOLightAccent;
                                    pick_button.SetTitleColor(UIColor.White, UIControlState.Normal);
                                    pick_button.SetTitle("View Free Pick", UIControlState.Normal);
                                }
                            }


                        }
                        else
                        {
                            pick_button.Hidden = true;

                        }
                        // Postponed and delayed games show that status after the time; other games
                        // show the time, " · ", and the game's channel.
                        if (game?.status?.state != null && game.status.state.ToLower().Equals("postponed"))
                        {
                            game_time.Text = date.ToString("ddd M/dd h:mm tt") + " · " + game.status.state.ToUpper();

                        }
                        else if (game?.status?.state != null && game.status.state.ToLower().Equals("delayed"))
                        {
                            game_time.Text = date.ToString("ddd M/dd h:mm tt") + " · " + game.status.state.ToUpper();

                        }
                        else
                        {
                            game_time.Text = date.ToString("ddd M/dd h:mm tt") + " · " + game?.channel;

                        }
                        channel.Text = "";
                        game_time.TextColor = Constants.Color.EBDarkText;
                        // Scores are hidden before kickoff and every colour is reset to the
                        // neutral dark text.
                        home_score.Hidden = true;
                        away_score.Hidden = true;
                        home_score.TextColor = Constants.Color.EBDarkText;
                        away_score.TextColor = Constants.Color.EBDarkText;
                        home_name.TextColor = Constants.Color.EBDarkText;
                        away_name.TextColor = Constants.Color.EBDarkText;
                        home_hashtag.TextColor = Constants.Color.EBDarkText;
                        away_hashtag.TextColor = Constants.Color.EBDarkText;

                        // A known starting pitcher's last name is appended to the hashtag in
                        // parentheses; hashtag ABC with last name Name gives "ABC (Name)".
                        if (game?.away?.starting_pitcher?.last_name != null)
                        {
                            away_hashtag.Text = game.away.hashtag + " ("+game.away.starting_pitcher.last_name+")";
                        }
                        if (game?.home?.starting_pitcher?.last_name != null)
                        {
                            home_hashtag.Text = game.home.hashtag + " (" + game.home.starting_pitcher.last_name + ")";
                        }


                        // Pregame cells show current odds. These calls also recolour spread text
                        // from the betslip.
                        SetSpreadOddsText(game);
                        SetTotalOddsText(game);
                        SetMoneylineOddsText(game);
                    }
                    else
                    {
                        // Live branch. Football shows the possession icon; baseball redraws the
                        // bases.
                        if (currentSport.Id == (long)Constants.Sport.NFL || currentSport.Id == (long)Constants.Sport.CFB)
                        {
                            possession.Hidden = false;
                        }
                        if (currentSport.Id == (long)Constants.Sport.MLB)
                        {
                            bases.Hidden = false;
                            // Bases use 8-point squares inside the 16-by-16 container, rotated by
                            // minus 45 degrees so the square grid becomes a diamond.
                            makeBases(game?.status?.first, game?.status?.second, game?.status?.third, 8, bases);
                            bases.Frame = new CGRect(4, 137, 16, 16);
                            bases.Transform = CGAffineTransform.MakeRotation((float)(System.Math.PI / -4));

                        }


                        // Missing live scores become 0 on the model so the total and the cover
                        // margin below can be computed.
                        if (game != null && game.home != null && game.home.score == null)
                        {
                            game.home.score = 0;
                        }
                        if (game != null && game.away != null && game.away.score == null)
                        {
                            game.away.score = 0;
                        }

                        // Live rows are taller to fit the last-play text and the total meter.
                        dataSource.rowHeights[section][row] = 155;



                        closing_total.Hidden = false;
                        current_total.Hidden = false;
                        last_play.Hidden = false;
                        last_play.Text = game?.last;
                        total_box.Hidden = false;
                        current_total_box.Hidden = false;
                        difference_total_box.Hidden = false;









                        type_box.Hidden = false;
                        type_label.Hidden = false;
                        type_label.Text = "LIVE ODDS";
                        isLive = true;
                        live.Hidden = false;

                        // The time string is built in stages. For status text S on channel C, a
                        // delayed football game reads "DELAYED S", then the territory and
                        // yardline, then " · C".
                        string timeString = DataManager.Manager.getGameStatus(game.status, false);
                        string channelString = game.channel == null ? "" : game.channel;
                        if (game?.status?.state != null)
                        {
                            if (game.status.state.ToLower().Equals("delayed") || game.status.state.ToLower().Equals("suspended"))
                            {
                                timeString = game.status.state.ToUpper() + " " + timeString;
                            }
                        }
                        if (currentSport.Id == (long)Constants.Sport.NFL || currentSport.Id == (long)Constants.Sport.CFB)
                        {
                            timeString = timeString + " " + game.status.territory + " " + game.status.yardline.ToString();


                        }

                        timeString = timeString + " · " + channelString;

                        // redzone is a string compared case-insensitively with true. When it
                        // matches, the RZ badge appears and the whole time string takes the live
                        // colour.
                        if (game?.status?.redzone != null && game.status.redzone.ToLower().Equals("true"))
                        {
                            redzone_label.Hidden = false;
                            game_time.AttributedText = setGameTime(timeString, "", true);
                        }
                        else
                        {
                            game_time.AttributedText = setGameTime(timeString, "", false);
                        }

                        home_score.Text = game?.home?.score.ToString();
                        away_score.Text = game?.away?.score.ToString();

                        home_score.Hidden = false;
                        away_score.Hidden = false;
                        home_score.TextColor = Constants.Color.EBDarkText;
                        away_score.TextColor = Constants.Color.EBDarkText;
                        home_name.TextColor = Constants.Color.EBDarkText;
                        away_name.TextColor = Constants.Color.EBDarkText;
                        home_hashtag.TextColor = Constants.Color.EBDarkText;
                        away_hashtag.TextColor = Constants.Color.EBDarkText;
                        home_closing_line.Hidden = false;
                        away_closing_line.Hidden = false;
                        // Badges show the pregame spread beside each team and light the side
                        // currently covering, using the same margin test as the postgame grid. A
                        // tie fails the favourite's strict greater-than test, so the underdog's
                        // badge lights.
                        if (game?.odds?.current?.spread != null)
                        {
                            if (DataManager.Manager.getFavorite(game?.odds?.current.spread) != null) {
                                if (DataManager.Manager.getFavorite(game?.odds?.current.spread).Equals("away"))
                                {
                                    away_closing_line.Text = "-" + game.odds.current.spread.value.ToString();
                                    home_closing_line.Text = "+" + game.odds.current.spread.value.ToString();
                                    double? finalScore = (game.away.score ?? null) - game.odds.current.spread.value;
                                    double? loseScore = (game.home.score ?? null);

                                    if (finalScore > loseScore)
                                    {
                                        away_closing_line.TextColor = Constants.Color.EBDarkText;
                                        home_closing_line.TextColor = Constants.Color.EBDarkText;

                                        away_closing_line.BackgroundColor = Constants.Color.SAOWinningTotal;
                                        home_closing_line.BackgroundColor = Constants.Color.SAOLightGray;
                                        away_closing_line.Layer.BorderWidth = 1;
                                    }
                                    else
                                    {
                                        away_closing_line.TextColor = Constants.Color.EBDarkText;
                                        home_closing_line.TextColor = Constants.Color.EBDarkText;

                                        away_closing_line.BackgroundColor = Constants.Color.SAOLightGray;
                                        home_closing_line.BackgroundColor = Constants.Color.SAOWinningTotal;
                                        home_closing_line.Layer.BorderWidth = 1;
                                    }
                                }
                                else
                                {
                                    away_closing_line.Text = "+" + game.odds.current.spread.value.ToString();
                                    home_closing_line.Text = "-" + game.odds.current.spread.value.ToString();
                                    double? finalScore = (game.home.score ?? null) - game.odds.current.spread.value;
                                    double? loseScore = (game.away.score ?? null);

                                    if (finalScore > loseScore)
                                    {
                                        away_closing_line.TextColor = Constants.Color.EBDarkText;
                                        home_closing_line.TextColor = Constants.Color.EBDarkText;

                                        away_closing_line.BackgroundColor = Constants.Color.SAOLightGray;
                                        home_closing_line.BackgroundColor = Constants.Color.SAOWinningTotal;
                                        home_closing_line.Layer.BorderWidth = 1;
                                    }
                                    else
                                    {
                                        away_closing_line.TextColor = Constants.Color.EBDarkText;
                                        home_closing_line.TextColor = Constants.Color.EBDarkText;

                                        away_closing_line.BackgroundColor = Constants.Color.SAOWinningTotal;
                                        home_closing_line.BackgroundColor = Constants.Color.SAOLightGray;
                                        away_closing_line.Layer.BorderWidth = 1;
                                    }
                                  
                                }
                            }
                            else
                            {
                                // With no favourite reported, the badges are laid out as if the
                                // home side were favoured.
                                away_closing_line.Text = "+" + game.odds.current.spread.value.ToString();
                                home_closing_line.Text = "-" + game.odds.current.spread.value.ToString();
                                double? finalScore = (game.home.score ?? null) - game.odds.current.spread.value;
                                double? loseScore = (game.away.score ?? null);

                                if (finalScore > loseScore)
                                {
                                    away_closing_line.TextColor = Constants.Color.EBDarkText;
                                    home_closing_line.TextColor = Constants.Color.EBDarkText;
                                    away_closing_line.BackgroundColor = Constants.Color.SAOLightGray;
                                    home_closing_line.BackgroundColor = Constants.Color.SAOWinningTotal;
                                    home_closing_line.Layer.BorderWidth = 1;
                                    
                                }
                                else
                                {
                                    away_closing_line.TextColor = Constants.Color.EBDarkText;
                                    home_closing_line.TextColor = Constants.Color.EBDarkText;
                                    away_closing_line.BackgroundColor = Constants.Color.SAOWinningTotal;
                                    home_closing_line.BackgroundColor = Constants.Color.SAOLightGray;
                                    away_closing_line.Layer.BorderWidth = 1;
                                }
                            }
                        }




                        // Stores the closing line and current combined score for the meter in
                        // LayoutSubviews and fills both labels. Scores 21 and 17 against 44.5 show
                        // 38 and "O/U 44.5".
                        if (game?.odds?.current?.total != null)
                        {
                            closing_total_score = game.odds.current.total.value;
                            current_total_score =(int)(game.home.score + game.away.score);
                            current_total.Text = current_total_score.ToString();
                            closing_total.Text = "O/U " + closing_total_score.ToString();
                        }

                        // Live odds replace the current prices in the grid, but only for the
                        // markets the feed provides. The moneyline needs a home price before it is
                        // redrawn.
                        if (game?.odds?.live?.spread != null)
                        {
                            SetLiveSpreadOddsText(game);
                        }
                        if (game?.odds?.live?.total != null)
                        {
                            SetLiveTotalOddsText(game);
                        }



                        if (game?.odds?.live?.moneyline?.home != null)
                        {
                            SetLiveMoneylineOddsText(game);
                        }

                    }


            }
        }


        /// <summary>
        /// Replaces the container's children with three squares of side size-1 separated by 1-point
        /// gaps: third top-left, second top-right, first bottom-right, with bottom-left left empty.
        /// With size 8 the squares are 7 points at offsets 0 and 9, filling 16 by 16. After the
        /// minus-45-degree rotation, second sits on top, third on the left and first on the right.
        /// </summary>
        public void makeBases(bool? first, bool? second, bool? third, int size,UIView bases)
        {
            foreach (UIView view in bases.Subviews)
            {
                view.RemoveFromSuperview();
            }

            UIView third_base = new UIView();
            third_base.Frame = new CGRect(0, 0, size - 1, size - 1);
            // Occupied bases take the trend colour; empty or unknown ones use the table
            // background, so they blend in.
            if (third != null && third == true)
            {
                third_base.BackgroundColor = Constants.Color.SAORightTrend;
            }
            else
            {
                third_base.BackgroundColor = Constants.Color.SAOTableBG;
            }
            bases.AddSubview(third_base);

            UIView second_base = new UIView();
            second_base.Frame = new CGRect(size + 1, 0, size - 1, size - 1);
            if (second != null && second == true)
            {
                second_base.BackgroundColor = Constants.Color.SAORightTrend;
            }
            else
            {
                second_base.BackgroundColor = Constants.Color.SAOTableBG;
            }
            bases.AddSubview(second_base);

            UIView first_base = new UIView();
            first_base.Frame = new CGRect(size + 1, size + 1, size - 1, size - 1);
            if (first != null && first == true)
            {
                first_base.BackgroundColor = Constants.Color.SAORightTrend;
            }
            else
            {
                first_base.BackgroundColor = Constants.Color.SAOTableBG;
            }
            bases.AddSubview(first_base);




        }


        /// <summary>
        /// American prices get an explicit plus when positive; zero and negatives print as they
        /// are, so 150 becomes +150 and -110 stays -110. Nothing changes when the current moneyline
        /// is missing.
        /// </summary>
        void SetMoneylineOddsText(SAOGame game)
        {
            if (game?.odds?.current?.moneyline != null)
            {
                if (game.odds.current.moneyline.away > 0)
                {
                    moneyline_top.Text = "+" + game.odds.current.moneyline.away.ToString();
                }
                else
                {
                    moneyline_top.Text = game.odds.current.moneyline.away.ToString() ?? "";
                }
                if (game.odds.current.moneyline.home > 0)
                {
                    moneyline_bottom.Text = "+" + game.odds.current.moneyline.home.ToString();
                }
                else
                {
                    moneyline_bottom.Text = game.odds.current.moneyline.home.ToString() ?? "";
                }
            }
        }

        /// <summary>
        /// Live version of the same sign rule, reading odds.live.moneyline; it leaves the labels
        /// untouched when no live moneyline exists.
        /// </summary>
        void SetLiveMoneylineOddsText(SAOGame game)
        {
            if (game?.odds?.live?.moneyline != null)
            {
                if (game.odds.live.moneyline.away > 0)
                {
                    moneyline_top.Text = "+" + game.odds.live.moneyline.away.ToString();
                }
                else
                {
                    moneyline_top.Text = game.odds.live.moneyline.away.ToString() ?? "";
                }
                if (game.odds.live.moneyline.home > 0)
                {
                    moneyline_bottom.Text = "+" + game.odds.live.moneyline.home.ToString();
                }
                else
                {
                    moneyline_bottom.Text = game.odds.live.moneyline.home.ToString() ?? "";
                }
            }
        }

        /// <summary>
        /// The over and under labels prefix o and u to the same line, so 44.5 gives o44.5 and
        /// u44.5.
        /// </summary>
        void SetTotalOddsText(SAOGame game)
        {
            if (game?.odds?.current?.total != null)
            {
                total_top.Text = "o" + game.odds.current.total.value.ToString();
                total_bottom.Text = "u" + game.odds.current.total.value.ToString();
            }
        }

        /// <summary>
        /// Live version, reading the total line from odds.live instead of current.
        /// </summary>
        void SetLiveTotalOddsText(SAOGame game)
        {
            if (game?.odds?.live?.total != null)
            {
                total_top.Text = "o" + game.odds.live.total.value.ToString();
                total_bottom.Text = "u" + game.odds.live.total.value.ToString();
            }
        }

        /// <summary>
        /// Writes the current spread with the minus on the favourite. Away favoured puts -line on
        /// top and +line on the bottom; a home favourite, or none reported, reverses them. Baseball
        /// uses setSpreadWithOdds for two-line text. Other sports turn a cell's text white while
        /// its market is on the betslip, matching the dark background set by the Set* methods.
        /// </summary>
        void SetSpreadOddsText(SAOGame game)
        {
            if (game?.odds?.current?.spread != null)
            {
                if (DataManager.Manager.getFavorite(game?.odds?.current.spread) != null)
                {
                    if (DataManager.Manager.getFavorite(game?.odds?.current.spread).Equals("away"))
                    {
                        if (currentSport.Id == (long)Constants.Sport.MLB)
                        {
                            spread_top.AttributedText = setSpreadWithOdds("-" + game.odds.current.spread.value.ToString() + "\n" + (game.odds.current.spread.away > 0 ? ("+" + game.odds.current.spread.away.ToString()) : game.odds.current.spread.away.ToString() ?? ""), TOP);
                            spread_bottom.AttributedText = setSpreadWithOdds("+" + game.odds.current.spread.value.ToString() + "\n" + (game.odds.current.spread.home > 0 ? ("+" + game.odds.current.spread.home.ToString()) : game.odds.current.spread.home.ToString() ?? ""), BOTTOM);
                            // Returning here keeps the away-favourite layout from falling through
                            // to the default home-favourite layout below.
                            return;



                        }
                        else
                        {
                            // Markets are rebuilt from thisGame here rather than read from the
                            // cached fields.
                            var top = GetSpreadTopMarket();
                            if (PIQManager.Manager.CheckBet(top))
                            {
                                spread_top.TextColor = UIColor.White;
                            }
                            else
                            {
                                spread_top.TextColor = Constants.Color.EBDarkText;
                            }
                            var bottom = GetSpreadBottomMarket();
                            if (PIQManager.Manager.CheckBet(bottom))
                            {
                                spread_bottom.TextColor = UIColor.White;
                            }
                            else
                            {
                                spread_bottom.TextColor = Constants.Color.EBDarkText;
                            }
                            spread_bottom.Text = "+" + game.odds.current.spread.value.ToString();
                            spread_top.Text = "-" + game.odds.current.spread.value.ToString();
                            return;
                        }


                    }
                }


                // Default layout for a home favourite or a missing favourite: +line on top for the
                // away side, -line on the bottom.
                if (currentSport.Id == (long)Constants.Sport.MLB)
                {
                    spread_top.AttributedText = setSpreadWithOdds("+" + game.odds.current.spread.value.ToString() + "\n" + (game.odds.current.spread.away > 0 ? ("+" + game.odds.current.spread.away.ToString()) : game.odds.current.spread.away.ToString() ?? ""), TOP);
                    spread_bottom.AttributedText = setSpreadWithOdds("-" + game.odds.current.spread.value.ToString() + "\n" + (game.odds.current.spread.home > 0 ? ("+" + game.odds.current.spread.home.ToString()) : game.odds.current.spread.home.ToString() ?? ""), BOTTOM);
                }
                else
                {
                    var top = GetSpreadTopMarket();
                    if (PIQManager.Manager.CheckBet(top))
                    {
                        spread_top.TextColor = UIColor.White;
                    }
                    else
                    {
                        spread_top.TextColor = Constants.Color.EBDarkText;
                    }
                    var bottom = GetSpreadBottomMarket();
                    if (PIQManager.Manager.CheckBet(bottom))
                    {
                        spread_bottom.TextColor = UIColor.White;
                    }
                    else
                    {
                        spread_bottom.TextColor = Constants.Color.EBDarkText;
                    }
                    spread_top.Text = "+" + game.odds.current.spread.value.ToString();
                    spread_bottom.Text = "-" + game.odds.current.spread.value.ToString();
                }
            }
        }

        /// <summary>
        /// Same layout as SetSpreadOddsText but using live odds. The betslip check goes through
        /// GetSpread*Market, which picks live odds itself when the state is live.
        /// </summary>
        void SetLiveSpreadOddsText(SAOGame game)
        {
            if (game?.odds?.live?.spread != null)
            {
                if (DataManager.Manager.getFavorite(game?.odds?.live.spread) != null)
                {
                    if (DataManager.Manager.getFavorite(game?.odds?.live.spread).Equals("away"))
                    {
                        if (currentSport.Id == (long)Constants.Sport.MLB)
                        {
                            spread_top.AttributedText = setSpreadWithOdds("-" + game.odds.live.spread.value.ToString() + "\n" + (game.odds.live.spread.away > 0 ? ("+" + game.odds.live.spread.away.ToString()) : game.odds.live.spread.away.ToString() ?? ""), TOP);
                            spread_bottom.AttributedText = setSpreadWithOdds("+" + game.odds.live.spread.value.ToString() + "\n" + (game.odds.live.spread.home > 0 ? ("+" + game.odds.live.spread.home.ToString()) : game.odds.live.spread.home.ToString() ?? ""), BOTTOM);
                            return;



                        }
                        else
                        {
                            var top = GetSpreadTopMarket();
                            if (PIQManager.Manager.CheckBet(top))
                            {
                                spread_top.TextColor = UIColor.White;
                            }
                            else
                            {
                                spread_top.TextColor = Constants.Color.EBDarkText;
                            }
                            var bottom = GetSpreadBottomMarket();
                            if (PIQManager.Manager.CheckBet(bottom))
                            {
                                spread_bottom.TextColor = UIColor.White;
                            }
                            else
                            {
                                spread_bottom.TextColor = Constants.Color.EBDarkText;
                            }
                            spread_bottom.Text = "+" + game.odds.live.spread.value.ToString();
                            spread_top.Text = "-" + game.odds.live.spread.value.ToString();
                            return;
                        }


                    }
                }


                if (currentSport.Id == (long)Constants.Sport.MLB)
                {
                    spread_top.AttributedText = setSpreadWithOdds("+" + game.odds.live.spread.value.ToString() + "\n" + (game.odds.live.spread.away > 0 ? ("+" + game.odds.live.spread.away.ToString()) : game.odds.live.spread.away.ToString() ?? ""), TOP);
                    spread_bottom.AttributedText = setSpreadWithOdds("-" + game.odds.live.spread.value.ToString() + "\n" + (game.odds.live.spread.home > 0 ? ("+" + game.odds.live.spread.home.ToString()) : game.odds.live.spread.home.ToString() ?? ""), BOTTOM);
                }
                else
                {
                    var top = GetSpreadTopMarket();
                    if (PIQManager.Manager.CheckBet(top))
                    {
                        spread_top.TextColor = UIColor.White;
                    }
                    else
                    {
                        spread_top.TextColor = Constants.Color.EBDarkText;
                    }
                    var bottom = GetSpreadBottomMarket();
                    if (PIQManager.Manager.CheckBet(bottom))
                    {
                        spread_bottom.TextColor = UIColor.White;
                    }
                    else
                    {
                        spread_bottom.TextColor = Constants.Color.EBDarkText;
                    }
                    spread_top.Text = "+" + game.odds.live.spread.value.ToString();
                    spread_bottom.Text = "-" + game.odds.live.spread.value.ToString();
                }
            }
        }


        /// <summary>
        /// Synchronously fetches an icon by name from a remote asset path, scales it for the
        /// screen, and reveals the pick icon, pick button and special-pick label. The icon ends up
        /// null when no data arrives, or an empty image if an exception is thrown first.
        /// </summary>
        void loadImage(string icon)
        {
            string url = "https://static-assets.example/img/icons/icon-" + icon + ".png";
            UIImage img = new UIImage();
            try
            {
                var imageData = NSData.FromUrl(new NSUrl(url));

                var imgScale = UIScreen.MainScreen.Scale;
                if (imageData != null)
                {
                    img = UIImage.LoadFromData(imageData, imgScale);
                }
                else
                {
                    img = null;
                }
            }
            catch (Exception ignored) { }

            pickIcon.Image = img;
            pickIcon.Hidden = false;
            pick_button.Hidden = false;
            special_pick.Hidden = false;

        }

        /// <summary>
        /// Bundle version: loads the named image locally and reveals the same three pick views.
        /// </summary>
        void loadLocalImage(string icon)
        {
            pickIcon.Image = UIImage.FromBundle(icon);
            pick_button.Hidden = false;
            pickIcon.Hidden = false;
            special_pick.Hidden = false;

        }


        /// <summary>
        /// Styles a two-line spread string. The first four characters use 12-point regular text,
        /// white when that side's market is on the betslip and dark otherwise. The rest uses
        /// 10-point grey. For "-1.5" plus a newline plus "+120", the line takes the first style and
        /// the newline and price the second.
        /// </summary>
        public NSMutableAttributedString setSpreadWithOdds(string spread, string side)
        {
            UIColor odds_color = Constants.Color.EBDarkText;
            if (side.Equals(TOP))
            {
                var top = GetSpreadTopMarket();
                if (PIQManager.Manager.CheckBet(top))
                {
                    odds_color = UIColor.White;
                }
            }
            if (side.Equals(BOTTOM))
            {
                var bottom = GetSpreadBottomMarket();
                if (PIQManager.Manager.CheckBet(bottom))
                {
                    odds_color = UIColor.White;
                }
            }
            NSMutableAttributedString attrSpread = new NSMutableAttributedString(spread);
            var address1Attributes = new UIStringAttributes
            {
                ForegroundColor = odds_color,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular)
            };
            var address2Attributes = new UIStringAttributes
            {
                ForegroundColor = Constants.Color.EBLightGray,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium)
            };
            // Strings of four characters or fewer get no attributes from this method.
            if (spread.Length > 4)
            {
                attrSpread.SetAttributes(address1Attributes.Dictionary, new NSRange(0, 4));
                attrSpread.SetAttributes(address2Attributes.Dictionary, new NSRange(4, attrSpread.Length - 4));
            }
            return attrSpread;
        }

        /// <summary>
        /// Colours the whole status-plus-channel string one way, 12-point medium either way: the
        /// live colour in the red zone and dark text otherwise. Callers pass an empty channel
        /// because it is already part of status.
        /// </summary>
        public NSMutableAttributedString setGameTime(string status, string channel,bool redzone)
        {
            NSMutableAttributedString attrSpread = new NSMutableAttributedString(status+channel);
            var address1Attributes = new UIStringAttributes
            {
                ForegroundColor = Constants.Color.EBDarkText,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium)
            };

            var address2Attributes = new UIStringAttributes
            {
                ForegroundColor = Constants.Color.SAOLive,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium)
            };
            //if redzone is true, make whole string red
            if (redzone)
            {
                attrSpread.SetAttributes(address2Attributes.Dictionary, new NSRange(0, attrSpread.Length));
                
            }
            else
            {
                attrSpread.SetAttributes(address1Attributes.Dictionary, new NSRange(0, attrSpread.Length));

            }

            return attrSpread;
        }

        /// <summary>
        /// Looks up the sport from the bound game's sport field through DataManager. It runs before
        /// thisGame's other data is used.
        /// </summary>
        Sport getSportFromHashtag()
        {
            return DataManager.Manager.GetSport(thisGame?.sport);
        }

        /// <summary>
        /// Positions everything from the content view size on each layout pass and draws the live
        /// total meter from the values UpdateCell stored. It also flashes scores and odds that
        /// differ from thisGame.changes, so those animations start during layout rather than at
        /// bind time.
        /// </summary>
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            if (adView == null)
            {
                adView = new UIView();
                adView.BackgroundColor = UIColor.White;
            }
            // Like box, adView stops 2 points short of the bottom, leaving a strip of table
            // background between rows.
            adView.Frame = new CoreGraphics.CGRect(0, 0, this.ContentView.Frame.Size.Width, this.ContentView.Frame.Size.Height-2);


            // saveImage sits 55 points from leftView's right edge, so it appears first as the left
            // panel slides in. deleteImage sits 15 points from rightView's left edge for the same
            // reason; both are centred vertically.
            this.saveImage.Frame = new CoreGraphics.CGRect(this.ContentView.Frame.Size.Width - 55, (this.ContentView.Frame.Size.Height / 2) - 30, 40, 60);
            this.deleteImage.Frame = new CoreGraphics.CGRect(15, (this.ContentView.Frame.Size.Height / 2) - 30, 40, 60);


            box.Frame = new CoreGraphics.CGRect(0, 0, this.ContentView.Frame.Size.Width, this.ContentView.Frame.Size.Height -2);
            away_left.Frame = new CGRect(0, 22, 25, 20);
            away_right.Frame = new CGRect(0, 22, 25, 20);
            away_logo.Frame = new CGRect(5, 24, 20, 20);


            away_hashtag.Frame = new CGRect(32,19 , 140, 15);
            away_name.Frame = new CGRect(32, 32, 110,15);

            home_left.Frame = new CGRect(0, 66, 25, 20);
            home_right.Frame = new CGRect(0, 66, 25, 20);
            home_logo.Frame = new CGRect(5, 64, 20, 20);
            home_hashtag.Frame = new CGRect(32, 59, 140, 15);
            home_name.Frame = new CGRect(32, 72, 110, 15);


            // College names have no hashtag line above them, so they move up and widen to 130
            // points.
            if (currentSport.Id == (long)Constants.Sport.CFB || currentSport.Id == (long)Constants.Sport.NCAAB)
            {

                away_name.Frame = new CGRect(32, 24, 130, 20);
                home_name.Frame = new CGRect(32, 64, 130, 20);
            }

            // mainView fills the cell, and the save and delete panels sit exactly one content
            // width off each side.
            swipeView.Frame = new CGRect(0, 0, this.ContentView.Frame.Size.Width, this.ContentView.Frame.Size.Height);
            leftView.Frame = new CGRect(-1 * this.ContentView.Frame.Size.Width, 0, this.ContentView.Frame.Size.Width, this.ContentView.Frame.Size.Height);
            mainView.Frame = new CGRect(0, 0, this.ContentView.Frame.Size.Width, this.ContentView.Frame.Size.Height);
            // bottomView starts 5 points above the top and is 5 taller, shifting its contents up
            // without changing their own frames.
            bottomView.Frame = new CGRect(0, -5, this.ContentView.Frame.Size.Width, this.ContentView.Frame.Size.Height + 5);
            rightView.Frame = new CGRect(this.ContentView.Frame.Size.Width, 0, this.ContentView.Frame.Size.Width, this.ContentView.Frame.Size.Height);

            live.Hidden = true;
            game_time.Frame = new CGRect(32, 91.5,200, 30);
           


            // SizeToFit measures the text width, which is then kept while the height is forced
            // back to 30.
            game_time.SizeToFit();
      
            game_time.Frame = new CGRect(32, 91.5, game_time.Frame.Width, 30);
            // A visible red-zone badge takes x 32 to 52, so the time text starts at 57.
            if (!redzone_label.Hidden)
            {
                game_time.Frame = new CGRect(57, 91.5, game_time.Frame.Width, 30);
                redzone_label.Frame = new CGRect(32, 99, 20, 15);
            }
            channel.Frame = new CGRect(this.ContentView.Frame.Size.Width - 100, 0, 90, 30);
            favorite.Frame = new CGRect((5), 94.5, 20, 20);
            // The 50-by-50 click area at (0, 80) covers the 20-by-20 star at (5, 94.5) with margin
            // on every side.
            favorite_click.Frame = new CGRect(0, 80, 50, 50);

            bases.Frame = new CGRect(4, 137, 16, 16);


            // The odds grid comes from two truncated integers: size is an eighth of the width, and
            // width is half the width less 8. For a 375-point content view, size is 46 and width
            // is 179 (187 minus 8). The spread, total and moneyline columns then start at 226,
            // 273.5 and 321, each 42 points wide.
            int size = (int)(this.ContentView.Frame.Size.Width / 8);
            int width = (int)(this.ContentView.Frame.Size.Width / 2) - 8;

            pick_button.Frame = new CGRect((this.ContentView.Frame.Size.Width - 136), 91.5, 125, 30);

            spread_top.Frame = new CGRect((nfloat)(width + size+1), 17, (nfloat)(size - 4), 34);
            spread_bottom.Frame = new CGRect((nfloat)(width + size + 1), 57, (nfloat)(size - 4), 34);


            total_top.Frame = new CGRect(width + ((size + 1) * 2)+0.5f, 17, (nfloat)(size - 4), 34);
            total_bottom.Frame = new CGRect(width + ((size + 1) * 2)+0.5f, 57, (nfloat)(size - 4), 34);


            moneyline_top.Frame = new CGRect((nfloat)(width + ((size + 1) * 3)+1), 17, (nfloat)(size - 4), 34);
            moneyline_bottom.Frame = new CGRect((nfloat)(width + ((size + 1) * 3)+1), 57, (nfloat)(size - 4), 34);

            // In a label size-4 wide, an 8-point checkmark at x size-14 ends 2 points inside the
            // right edge.
            spread_top_betslip_check.Frame = new CGRect(size - 14, 2, 8, 8);
            spread_bottom_betslip_check.Frame = new CGRect(size - 14, 2, 8, 8);
            total_top_betslip_check.Frame = new CGRect(size - 14, 2, 8, 8);
            total_bottom_betslip_check.Frame = new CGRect(size - 14, 2, 8, 8);
            moneyline_top_betslip_check.Frame = new CGRect(size - 14, 2, 8, 8);
            moneyline_bottom_betslip_check.Frame = new CGRect(size - 14, 2, 8, 8);

            // Buttons copy the label frames just computed, so they must be assigned after those
            // frames.
            spread_top_button.Frame = spread_top.Frame;
            spread_bottom_button.Frame = spread_bottom.Frame;

            total_top_button.Frame = total_top.Frame;
            total_bottom_button.Frame = total_bottom.Frame;

            moneyline_top_button.Frame = moneyline_top.Frame;
            moneyline_bottom_button.Frame = moneyline_bottom.Frame;



            // Scores sit just left of the spread column; at 375 points they span 176 to 216,
            // before the column at 226.
            away_score.Frame = new CGRect((width + ((size + 1) - 50)), 17, 40, 35);
            home_score.Frame = new CGRect((nfloat)(width + ((size + 1) - 50)), 56, 40, 35);
            




            last_play.Frame = new CGRect(32, 160 - 35, width - 40, 30);
            // The LIVE ODDS box spans all three columns. With size 46 and width 179 it starts at
            // 221 and is 147 wide, ending at 368, and the 50-point type_label centred on it starts
            // at 269.
            int type_start = width + size - 4;
            int type_end = type_start + (size * 3) +9;
            int type_width = (size * 3) + 9;
            int type_x = (type_width / 2);
            int type_coord = type_start + type_x -25;
            type_label.Frame = new CGRect(type_coord, 5, 50, 12);
            type_box.Frame = new CGRect(type_start, 11, (size*3) + 9, 85);

                // closing_total is sized to its text and right-aligned 5 points from the edge; its
                // width feeds the meter width below.
                current_total.Frame = new CGRect((nfloat)(width + ((size + 1) - 50)), 160 - 35, 40, 30);
                closing_total.Frame = new CGRect((this.ContentView.Frame.Size.Width - 50), 125, 45, 30);
                closing_total.SizeToFit();
                closing_total.Frame = new CGRect((this.ContentView.Frame.Size.Width - closing_total.Frame.Width - 5), 125, closing_total.Frame.Width, 30);

            // The meter track fills the box width minus the closing-total label and a 7-point gap:
            // 147 - 60 - 7 = 80 for a 60-point label.
            int boxWidth = type_end - type_start - (int)closing_total.Frame.Width - 7;
            total_box.Frame = new CGRect(type_start, 137, boxWidth, 6);
            
            // Badges sit 80 points left of the spread column start, i.e. at 146 for a 375-point
            // view.
            away_closing_line.Frame = new CGRect((nfloat)(width + ((size + 1) - 80)), 27, 35, 16);
            home_closing_line.Frame = new CGRect((nfloat)(width + ((size + 1) - 80)), 65, 35, 16);
            if (currentSport.Id == (long)Constants.Sport.NFL || currentSport.Id == (long)Constants.Sport.CFB)
            {
                // Possession is shown only for live football games whose possession key matches
                // one team's key. The icon goes 21 points left of that team's badge; any other
                // case hides it.
                if (thisGame?.status?.possession != null && isLive)
                {
                    if (thisGame.status.possession.Equals(thisGame?.away?.key))
                    {
                        possession.Frame = new CGRect((away_closing_line.Frame.X - 21), 26, 16, 16);

                    }
                    else if (thisGame.status.possession.Equals(thisGame?.home?.key))
                    {
                        possession.Frame = new CGRect((home_closing_line.Frame.X - 21), 66, 16, 16);
                    }
                    else
                    {
                        possession.Hidden = true;
                    }
                }
                else {
                    possession.Hidden = true;
                }



            }






            // The meter is sized only for live games; the other views it uses are hidden
            // otherwise.
            if (isLive)
            {




                // currentLength scales the current total against the closing line: 30 points
                // against 45.5 on an 80-point track gives about 52.7. The int score divided by the
                // double line keeps the fraction. A closing line of 0 makes the division
                // non-finite, so it is reset to 0 just after.
                float currentLength = (float)(((current_total_score / closing_total_score) * boxWidth));


                if (closing_total_score == 0)
                {
                    currentLength = 0;
                }
                // progressLength is game_progress times the track width, so 0.5 gives 40 on an
                // 80-point track.
                float progressLength = (float)(((game_progress) * boxWidth) );
                // Both bars start at the same x. current_total_box was added after
                // difference_total_box, so it draws on top and the other shows only beyond its
                // end. Ahead of pace the winning colours show the gap up to the current total;
                // behind pace the losing colours show the gap up to the progress mark.
                if (currentLength > progressLength)
                {
                    difference_total_box.Frame = new CGRect(type_start, 137, currentLength, 6);
                    current_total_box.Frame = new CGRect(type_start, 137, progressLength, 6);
                    current_total_box.BackgroundColor = Constants.Color.SAOWinningTotal;
                    difference_total_box.BackgroundColor = Constants.Color.SAOWinningBet;

                }
                else
                {
                    difference_total_box.Frame = new CGRect(type_start, 137, progressLength, 6);
                    current_total_box.Frame = new CGRect(type_start, 137, currentLength, 6);
                    current_total_box.BackgroundColor = Constants.Color.SAOLosingBackground;
                    difference_total_box.BackgroundColor = Constants.Color.SAOLosingBetDifference;
                }


                // Once the combined score passes the closing line the over has hit: the whole
                // track turns the winning colour and the inner bars hide.
                if (current_total_score > closing_total_score)
                {
                    closing_total.TextColor = Constants.Color.SAOWinningBet;
                    total_box.BackgroundColor = Constants.Color.SAOWinningBet;
                    difference_total_box.Hidden = true;
                    current_total_box.Hidden = true;
                }
                else
                {
                    closing_total.TextColor = Constants.Color.EBDarkText;
                    total_box.BackgroundColor = Constants.Color.SAOLosingScore;
                    difference_total_box.Hidden = false;
                    current_total_box.Hidden = false;
                }


            }

            spread_label.Hidden = true;
            total_label.Hidden = true;
            moneyline_label.Hidden = true;
            // thisGame.changes holds the previous values. Live games compare live odds; pregame
            // and postgame games compare current odds.
            if (thisGame?.changes != null)
            {
                var liveOdds = thisGame?.odds?.live;
                var chgOdds = thisGame?.changes?.odds?.live;
                if (thisGame.state.ToLower().Equals("postgame") || thisGame.state.ToLower().Equals("pregame"))
                {
                    liveOdds = thisGame?.odds?.current;
                    chgOdds = thisGame?.changes?.odds?.current;
                }

                // A changed score flashes in the accent colour, and a background task hands it to
                // transitionView to fade back.
                if (thisGame?.home?.score != thisGame?.changes?.home?.score)
                {
                    UIColor toColor = home_score.TextColor;
                    home_score.TextColor = Constants.Color.SAOLightAccent;
                    Task.Run(() =>
                    {
                        transitionView(home_score, toColor);
                    });
                }
                if (thisGame?.away?.score != thisGame?.changes?.away?.score)
                {
                    UIColor toColor = away_score.TextColor;
                    away_score.TextColor = Constants.Color.SAOLightAccent;
                    Task.Run(() =>
                        {
                            transitionView(away_score, toColor);
                        });
                }


                // Each pair stores the previous odds under "old" and the new odds under "new" for
                // DataManager's best-price checks.
                Dictionary<string, SAOOdds>  spreadPairs = new Dictionary<string, SAOOdds>();
                spreadPairs.Add("old", chgOdds?.spread);
                spreadPairs.Add("new", liveOdds?.spread);

                Dictionary<string, SAOOdds> moneyLinePairs = new Dictionary<string, SAOOdds>();
                moneyLinePairs.Add("old", chgOdds?.moneyline);
                moneyLinePairs.Add("new", liveOdds?.moneyline);

                Dictionary<string, SAOOdds> totalPairs = new Dictionary<string, SAOOdds>();
                totalPairs.Add("old", chgOdds?.total);
                totalPairs.Add("new", liveOdds?.total);

                // A moved spread line re-evaluates both sides, since one line change affects both
                // cells.
                if (liveOdds?.spread != null && liveOdds?.spread?.value != chgOdds?.spread?.value)
                {

                    getSpreadColors(spreadPairs, liveOdds.spread, true);
                    getSpreadColors(spreadPairs, liveOdds.spread, false);
                }

                // Moneyline prices are compared per side, so only the cell whose price moved
                // flashes.
                if (liveOdds?.moneyline != null && liveOdds?.moneyline?.home != chgOdds?.moneyline?.home)
                {
                    getMoneyLineColors(moneyLinePairs, liveOdds.moneyline, true);
                }

                if (liveOdds?.moneyline != null && liveOdds?.moneyline?.away != chgOdds?.moneyline?.away)
                {
                    getMoneyLineColors(moneyLinePairs, liveOdds.moneyline, false);
                }
                
                // A moved total line re-evaluates both the over and the under.
                if (liveOdds?.total != null && liveOdds?.total?.value != chgOdds?.total?.value)
                {

                    getTotalColors(totalPairs, liveOdds.total, true);
                    getTotalColors(totalPairs, liveOdds.total, false);
                }

            }
        }

        /// <summary>
        /// Flashes a moved over (top) or under (bottom) price: the winning colour when
        /// DataManager.isBestTotal rates the new odds best for that side, the live colour
        /// otherwise. A background task then hands the label to transitionView.
        /// </summary>
        void getTotalColors(Dictionary<string, SAOOdds> oddsSet, SAOOdds newodds, bool over)
        {

            if (over)
            {
                if (DataManager.Manager.isBestTotal(oddsSet, newodds, true))
                {
                    UIColor toColor = total_top.TextColor;
                    total_top.TextColor = Constants.Color.SAOWinningBet;
                  
                  
                    Task.Run(() =>
                    {
                        transitionView(total_top,  toColor);
                    });
                }
                else
                {

                    UIColor toColor = total_top.TextColor;
                    total_top.TextColor = Constants.Color.SAOLive;
                
                    Task.Run(() =>
                    {
                        transitionView(total_top,  toColor);
                    });
                }
            }
            else
            {
                if (DataManager.Manager.isBestTotal(oddsSet, newodds, false))
                {
                    UIColor toColor = total_bottom.TextColor;
                    total_bottom.TextColor = Constants.Color.SAOWinningBet;
                   
                
                    Task.Run(() =>
                    {
                        transitionView(total_bottom,  toColor);
                    });
                }
                else
                {

                    UIColor toColor = total_bottom.TextColor;
                    total_bottom.TextColor = Constants.Color.SAOLive;
                 
                
                    Task.Run(() =>
                    {
                        transitionView(total_bottom, toColor);
                    });
                }
                
            }
        }


        /// <summary>
        /// Moneyline version: home maps to the bottom cell and away to the top, coloured by
        /// DataManager.isBestMoneyline before fading.
        /// </summary>
        void getMoneyLineColors(Dictionary<string, SAOOdds> oddsSet, SAOOdds newodds, bool home)
        {
            if (home)
            {
                if (DataManager.Manager.isBestMoneyline(oddsSet, newodds, true))
                {
                    UIColor toColor = moneyline_bottom.TextColor;
                    moneyline_bottom.TextColor = Constants.Color.SAOWinningBet;
                   
                    
                    Task.Run(() =>
                    {
                        transitionView(moneyline_bottom, toColor);
                    });
                }
                else
                {

                    UIColor toColor = moneyline_bottom.TextColor;
                    moneyline_bottom.TextColor = Constants.Color.SAOLive;
                    
                    
                    Task.Run(() =>
                   {
                        transitionView(moneyline_bottom, toColor);
                   });
                }
            }
            else
            {
                if (DataManager.Manager.isBestMoneyline(oddsSet, newodds, false))
                {
                    UIColor toColor = moneyline_top.TextColor;
                    moneyline_top.TextColor = Constants.Color.SAOWinningBet;
                   
                 
                    Task.Run(() =>
                    {
                        transitionView(moneyline_top, toColor);
                    });
                }
                else
                {

                   
                    UIColor toColor = moneyline_top.TextColor;
                    moneyline_top.TextColor = Constants.Color.SAOLive;
                    
                
                    Task.Run(() =>
                    {
                        transitionView(moneyline_top, toColor);
                    });
                }
            }
        }


        /// <summary>
        /// Spread version with the same mapping, home to the bottom cell and away to the top,
        /// judged by DataManager.isBestSpread.
        /// </summary>
        void getSpreadColors(Dictionary<string, SAOOdds> oddsSet, SAOOdds newodds, bool home)
        {
            if (home)
            {
                if (DataManager.Manager.isBestSpread(oddsSet, newodds, true))
                {
                    UIColor toColor = spread_bottom.TextColor;
                    spread_bottom.TextColor = Constants.Color.SAOWinningBet;
                   
                 
                    Task.Run(() =>
                    {
                        transitionView(spread_bottom, toColor);
                    });
                }
                else
                {

                    UIColor toColor = spread_bottom.TextColor;
                    spread_bottom.TextColor = Constants.Color.SAOLive;
                    
                    
                    Task.Run(() =>
                    {
                        transitionView(spread_bottom, toColor);
                    });
                }
            }
            else
            {
                if (DataManager.Manager.isBestSpread(oddsSet, newodds, false))
                {
                    UIColor toColor = spread_top.TextColor;
                    spread_top.TextColor = Constants.Color.SAOWinningBet;
                
                
                    Task.Run(() =>
                    {
                        transitionView(spread_top, toColor);
                    });
                }
                else
                {
                    UIColor toColor = spread_top.TextColor;
                    spread_top.TextColor = Constants.Color.SAOLive;
                   
                
                    Task.Run(() =>
                    {
                        transitionView(spread_top, toColor);
                    });
                }
            }
        }

        /// <summary>
        /// Cross-dissolves the label's text colour to the dark text colour over 1.25 seconds. The
        /// UIKit call is sent to the main thread because the callers run this from Task.Run.
        /// </summary>
        void transitionView(UILabel trans, UIColor toColor)
        {
            
            toColor = Constants.Color.EBDarkText;
            Task.Delay(3);
            BeginInvokeOnMainThread(() => {
                UIView.Transition(trans, 1.25, UIViewAnimationOptions.TransitionCrossDissolve,
                () => trans.TextColor = toColor, () => trans.TextColor = toColor);



            });

        }

        /// <summary>
        /// Only defers to the base class; UpdateCell resets the state for the next game.
        /// </summary>
        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }


    
}
