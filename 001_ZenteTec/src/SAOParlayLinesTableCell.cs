/*
 * Renders one prop or game line as a table row: a name, a description, a two-colour team stripe,
 * and two tappable odds boxes. The left box is the over or away side and the right box is the
 * under or home side. UpdateCell stores the prop, type and game in fields, clears old text, asks
 * dataSource which sides are already picked and fills the labels, so dataSource must be assigned
 * before it runs. LayoutSubviews reads thisProp.stat and thisType, so it relies on UpdateCell
 * having run first. Each tap builds a parlay market from the stored fields and the book name, adds
 * it to or removes it from the PIQManager bet slip, and restyles only the tapped box.
 */
using System;
using System.Linq;
using ZenteTec;
using UIKit;
using Foundation;
using CoreGraphics;
using JallaTra.Core.Data;
using static ZenteTec.Constants;
using JallaTra.Core.Models;
using ObjCRuntime;

namespace ZenteTec
{
    /// <summary>
    /// All subviews are created once in the constructor and kept for the cell's lifetime; each
    /// reuse only rebinds data through UpdateCell.
    /// </summary>
    public class SAOParlayLinesTableCell : UITableViewCell
    {
        /// <summary>
        /// The constructor overwrites this with its book argument, and each tap passes it to
        /// CreateParlayMarket.
        /// </summary>
        private string bookname = "betmgm";

        public UILabel player_name;
        public UILabel prop_name;
        public UIView team_color;
        public UIView team_secondary_color;
        public UIView bottom_line;
        /// <summary>
        /// Each odds box is a button that holds its own percent, percent sign, checkmark, line and
        /// odds labels, so those labels' frames are measured from the box, not from the cell.
        /// </summary>
        public UIButton odds_box;
        public UILabel line;
        public UILabel odds;
        public UILabel percent;

        public UIButton odds_box2;
        public UILabel line2;
        public UILabel odds2;
        public UILabel percent2;

        public UILabel percent_sign;
        public UILabel percent_sign2;

        public UIImageView checkmark;
        public UIImageView checkmark2;

        /// <summary>
        /// Set by UpdateCell and read later by LayoutSubviews and both tap handlers, so they always
        /// describe the row bound most recently.
        /// </summary>
        public SAOOdds thisProp;
        public SAOGame thisGame;
        public string thisType;
        /// <summary>
        /// Must be assigned by the owner before UpdateCell, which calls checkBet on it with no null
        /// check.
        /// </summary>
        public SAOParlayGameLinesTableDataSource dataSource;

        public SAOParlayLinesTableCell(NSString cellId, string book) : base(UITableViewCellStyle.Default, cellId)
        {
            bookname = book;

            player_name = new UILabel();
            player_name.Text = "";
            player_name.TextAlignment = UITextAlignment.Left;
            player_name.TextColor = Color.EBDarkText;
            player_name.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
            player_name.Lines = 1;

            prop_name = new UILabel();
            prop_name.Text = "";
            prop_name.TextAlignment = UITextAlignment.Left;
            prop_name.TextColor = Color.EBDarkText;
            prop_name.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Regular);
            prop_name.Lines = 1;

            line = new UILabel();
            line.Text = "";
            line.TextAlignment = UITextAlignment.Right;
            line.TextColor = Color.EBDarkText;
            line.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Regular);
            line.Lines = 1;

            odds = new UILabel();
            odds.Text = "";
            odds.TextAlignment = UITextAlignment.Right;
            odds.TextColor = Color.EBDarkText;
            odds.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Regular);
            odds.Lines = 1;

            percent = new UILabel();
            percent.Text = "";
            percent.TextAlignment = UITextAlignment.Left;
            percent.TextColor = Color.EBDarkText;
            percent.Font = UIFont.SystemFontOfSize(25, UIFontWeight.Bold);
            percent.Lines = 1;

            percent_sign = new UILabel();
            percent_sign.Text = "%";
            percent_sign.TextAlignment = UITextAlignment.Left;
            percent_sign.TextColor = Color.EBDarkText;
            percent_sign.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Bold);
            percent_sign.Lines = 1;

            percent_sign2 = new UILabel();
            percent_sign2.Text = "%";
            percent_sign2.TextAlignment = UITextAlignment.Left;
            percent_sign2.TextColor = Color.EBDarkText;
            percent_sign2.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Bold);
            percent_sign2.Lines = 1;

            line2 = new UILabel();
            line2.Text = "";
            line2.TextAlignment = UITextAlignment.Right;
            line2.TextColor = Color.EBDarkText;
            line2.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Regular);
            line2.Lines = 1;

            odds2 = new UILabel();
            odds2.Text = "";
            odds2.TextAlignment = UITextAlignment.Right;
            odds2.TextColor = Color.EBDarkText;
            odds2.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Regular);
            odds2.Lines = 1;

            percent2 = new UILabel();
            percent2.Text = "";
            percent2.TextAlignment = UITextAlignment.Left;
            percent2.TextColor = Color.EBDarkText;
            percent2.Font = UIFont.SystemFontOfSize(25, UIFontWeight.Bold);
            percent2.Lines = 1;

            bottom_line = new UIView();
            bottom_line.BackgroundColor = Color.SAOLightGray;

            team_color = new UIView();
            team_color.BackgroundColor = Color.SAOBoxOutline;
            // Only the top-right corner of the primary stripe and the bottom-right corner of the
            // secondary stripe are rounded, so the two stacked views read as one tab with a
            // rounded right edge.
            team_color.Layer.CornerRadius = 5;
            team_color.Layer.MaskedCorners = CoreAnimation.CACornerMask.MaxXMinYCorner;

            team_secondary_color = new UIView();
            team_secondary_color.BackgroundColor = Color.SAOBoxOutline;
            team_secondary_color.Layer.CornerRadius = 5;
            team_secondary_color.Layer.MaskedCorners = CoreAnimation.CACornerMask.MaxXMaxYCorner;

            odds_box = new UIButton();
            odds_box.BackgroundColor = UIColor.White;
            odds_box.Layer.CornerRadius = 3;
            odds_box.Layer.MasksToBounds = true;
            odds_box.Layer.BorderColor = Color.SAOBoxOutline.CGColor;
            odds_box.Layer.BorderWidth = 0.5f;

            odds_box2 = new UIButton();
            odds_box2.BackgroundColor = UIColor.White;
            odds_box2.Layer.CornerRadius = 3;
            odds_box2.Layer.MasksToBounds = true;
            odds_box2.Layer.BorderColor = Color.SAOBoxOutline.CGColor;
            odds_box2.Layer.BorderWidth = 0.5f;

            checkmark = new UIImageView();
            checkmark.Image = UIImage.FromBundle("checkmark");

            checkmark2 = new UIImageView();
            checkmark2.Image = UIImage.FromBundle("checkmark");

            // Handlers are attached once; because the cell is reused, they read thisProp, thisType
            // and thisGame at tap time instead of capturing values here.
            odds_box.TouchUpInside += handleTapOdds1;
            odds_box2.TouchUpInside += handleTapOdds2;

            // Checkmark and percent share a spot inside each box; the selected state hides one and
            // shows the other.
            odds_box2.AddSubviews(percent2, percent_sign2, checkmark2, line2, odds2);
            odds_box.AddSubviews(percent, percent_sign, checkmark, line, odds);
            ContentView.AddSubviews(bottom_line, odds_box, odds_box2, team_color, team_secondary_color, player_name, prop_name);
        }
		
		/// <summary>
		/// Binds a row and restores the selected look of both boxes from dataSource, so a reused
		/// cell does not keep another row's selection.
		/// </summary>
		public void UpdateCell(SAOOdds prop, string type, SAOGame game)
        {
            thisType = type;
            thisProp = prop;
            thisGame = game;
            // Clears the text from the previous binding.
            player_name.Text = "";
            prop_name.Text = "";
            line.Text = "";
            odds.Text = "";
            percent.Text = "";
            line2.Text = "";
            odds2.Text = "";
            percent2.Text = "";
            team_color.BackgroundColor = Color.SAOBoxOutline;
            team_secondary_color.BackgroundColor = Color.SAOBoxOutline;
            // The left box maps to "over", except for spread and moneyline game lines, where it
            // maps to "away"; handleTapOdds1 uses the same mapping, so the lookup here and the bet
            // a tap creates agree.
            string betOption = "over";
            if (thisType.Equals("game_line"))
            {
                if (thisProp.stat.Equals("spread") || thisProp.stat.Equals("moneyline"))
                {
                    betOption = "away";
                }
            }
            bool over_bet = dataSource.checkBet(thisProp, betOption);
            // Mirror of the left-box mapping: "under", or "home" for spread and moneyline game
            // lines, matching handleTapOdds2.
            string betOption2 = "under";

            if (thisType.Equals("game_line"))
            {
                if (thisProp.stat.Equals("spread") || thisProp.stat.Equals("moneyline"))
                {
                    betOption2 = "home";
                }
            }
            bool under_bet = dataSource.checkBet(thisProp, betOption2);

            // Both branches set every styling property, because a reused cell may arrive in either
            // state.
            if (over_bet)
            {
                odds_box.BackgroundColor = UIColor.Black;
                percent.Hidden = true;
                percent_sign.Hidden = true;
                checkmark.Hidden = false;
                line.TextColor = UIColor.White;
                odds.TextColor = UIColor.White;
            }
            else
            {
                odds_box.BackgroundColor = UIColor.White;
                checkmark.Hidden = true;
                percent_sign.Hidden = false;
                percent.Hidden = false;
                line.TextColor = Color.EBDarkText;
                odds.TextColor = Color.EBDarkText;
            }

            if (under_bet)
            {
                odds_box2.BackgroundColor = UIColor.Black;
                percent2.Hidden = true;
                percent_sign2.Hidden = true;
                checkmark2.Hidden = false;
                line2.TextColor = UIColor.White;
                odds2.TextColor = UIColor.White;
            }
            else
            {
                odds_box2.BackgroundColor = UIColor.White;
                checkmark2.Hidden = true;
                percent2.Hidden = false;
                percent_sign2.Hidden = false;
                line2.TextColor = Color.EBDarkText;
                odds2.TextColor = Color.EBDarkText;
            }

            // Only "team_prop" and "player_prop" fill the remaining labels and stripe colours; any
            // other type keeps the blanks and outline colours set above.
            prop_name.Text = prop?.description;
            if (type.Equals("team_prop"))
            {
                player_name.Text = prop?.team?.hashtag;
                team_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.team?.colors?.primary);
                team_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.team?.colors?.secondary);

                line.Text = "o" + prop?.value;
                // Positive odds get a leading plus sign and others print as is: 150 becomes
                // "+150", -110 stays "-110" and 0 prints "0".
                odds.Text = (prop?.over > 0) ? "+" + prop?.over : prop?.over.ToString();
                // parity is a fraction shown as a whole percent and truncated, not rounded: 0.537
                // becomes "53". If parity or over is null, the label ends up blank.
                percent.Text = (long?)(prop?.parity?.over * 100) + "";

                line2.Text = "u" + prop?.value;
                odds2.Text = (prop?.under > 0) ? "+" + prop?.under : prop?.under.ToString();
                percent2.Text = (long?)(prop?.parity?.under * 100) + "";
            }
            else if (type.Equals("player_prop"))
            {
                // First initial plus last name, e.g. "J. Smith". A missing first name leaves the
                // initial out.
                var first_name = prop?.player?.first_name;
                player_name.Text = (string.IsNullOrEmpty(first_name) ? "" : first_name.ElementAt(0) + ". ") + prop?.player?.last_name;

                line.Text = "o" + prop?.value;
                odds.Text = (prop?.over > 0) ? "+" + prop?.over : prop?.over.ToString();
                percent.Text = (long?)(prop?.parity?.over * 100) + "";

                line2.Text = "u" + prop?.value;
                odds2.Text = (prop?.under > 0) ? "+" + prop?.under : prop?.under.ToString();
                percent2.Text = (long?)(prop?.parity?.under * 100) + "";

                // Stripe colours come from the game's away or home team depending on the prop's
                // side; side must be non-null, and any other value leaves the outline colour.
                if (prop.side.Equals("away"))
                {
                    team_color.BackgroundColor = UIColor.Clear.FromHexString(game?.away?.colors?.primary);
                    team_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(game?.away?.colors?.secondary);
                }
                else if (prop.side.Equals("home"))
                {
                    team_color.BackgroundColor = UIColor.Clear.FromHexString(game?.home?.colors?.primary);
                    team_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(game?.home?.colors?.secondary);
                }
            }
        }
		
		/// <summary>
		/// Uses fixed offsets inside the content view and reads thisProp.stat and thisType, so a
		/// cell laid out before its first UpdateCell would dereference null.
		/// </summary>
		public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            player_name.Frame = new CGRect(20, 12, 200, 20);
            prop_name.Frame = new CGRect(20, 28, 200, 20);

            // The two 100pt boxes sit 220pt and 110pt from the right edge, leaving a 10pt gap and
            // a 10pt right margin; with a 375pt content view they start at x 155 and x 265, inset
            // 10pt top and bottom.
            odds_box.Frame = new CGRect(ContentView.Frame.Size.Width - 220, 10, 100, ContentView.Frame.Size.Height - 20);
            percent.Frame = new CGRect(10, 0, 100, odds_box.Frame.Size.Height);
            // SizeToFit shrinks the label to its text width, and the frame is then rebuilt at full
            // box height so the number stays vertically centred while the percent sign sits right
            // after it.
            percent.SizeToFit();
            percent.Frame = new CGRect(10, 0, percent.Frame.Size.Width, odds_box.Frame.Size.Height);
            percent_sign.Frame = new CGRect(percent.Frame.X + percent.Frame.Size.Width, 8, 20, 15);
            // x is box width minus 100, which is 0 for a 100pt box; the 90pt right-aligned label
            // ends 10pt before the box's right edge.
            line.Frame = new CGRect((odds_box.Frame.Size.Width - 100), 5, 90f, 15);

            odds_box2.Frame = new CGRect(ContentView.Frame.Size.Width - 110, 10, 100, ContentView.Frame.Size.Height - 20);
            percent2.Frame = new CGRect(10, 0, 100, odds_box2.Frame.Size.Height);
            percent2.SizeToFit();
            percent2.Frame = new CGRect(10, 0, percent2.Frame.Size.Width, odds_box2.Frame.Size.Height);
            percent_sign2.Frame = new CGRect(percent2.Frame.X + percent2.Frame.Size.Width, 8, 20, 15);
            line2.Frame = new CGRect((odds_box2.Frame.Size.Width - 100), 5, 90f, 15);

            // For moneyline the odds label takes the whole box height so its text is centred;
            // other stats put it in a 15pt row under the line label.
            if (thisProp.stat.Equals("moneyline"))
            {
                odds.Frame = new CGRect(odds_box.Frame.Size.Width - 100, 0, 90f, odds_box.Frame.Size.Height);
                odds2.Frame = new CGRect(odds_box2.Frame.Size.Width - 100, 0, 90f, odds_box2.Frame.Size.Height);
            }
            else
            {
                odds.Frame = new CGRect(odds_box.Frame.Size.Width - 100, 20, 90f, 15);
                odds2.Frame = new CGRect(odds_box2.Frame.Size.Width - 100, 20, 90f, 15);
            }

            // Game lines split the 40pt stripe into two equal 20pt halves; other rows give 30pt to
            // the primary colour and 10pt to the secondary.
            if (thisType.Equals("game_line"))
            {
                team_color.Frame = new CGRect(0, 10, 10, 20);
                team_secondary_color.Frame = new CGRect(0, 30, 10, 20);
            }
            else
            {
                team_color.Frame = new CGRect(0, 10, 10, 30);
                team_secondary_color.Frame = new CGRect(0, 40, 10, 10);
            }

            checkmark.Frame = new CGRect(16, 10, 20, 20);
            checkmark2.Frame = new CGRect(16, 10, 20, 20);

            // A 1pt separator along the bottom of the content view.
            bottom_line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1f);
        }
		
		/// <summary>
		/// Reset work is done in UpdateCell, which clears every label and restyles both boxes on
		/// each bind.
		/// </summary>
		public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
		
        /// <summary>
        /// Toggles the left box's bet in the bet slip, using the same over/away mapping as
        /// UpdateCell.
        /// </summary>
        private void handleTapOdds1(object sender, EventArgs e)
        {
            string betOption = "over";
            long odds_long = 0;
            if (thisType.Equals("game_line"))
            {
				if (thisProp.stat.Equals("spread") || thisProp.stat.Equals("moneyline"))
				{
                    // Returns before any market is built when that side has no odds, so the tap
                    // changes neither the slip nor the styling.
                    if (thisProp?.away == null)
                    {
                        return;
                    }
					betOption = "away";
                    // The value passed as odds_long is the parity hit rate times 100 (0.62 becomes
                    // 62), not the American odds shown in the label. A null parity gives 0.
                    odds_long = (long)(thisProp?.parity?.away * 100 ?? 0);
				}
				else
				{
                    if (thisProp?.over == null)
                    {
                        return;
                    }
                    // Game lines other than spread and moneyline keep the "over" option set above.
                    odds_long = (long)(thisProp?.parity?.over * 100 ?? 0);
				}
			}
			else
            {
                if (thisProp?.over == null)
                {
                    return;
                }
                odds_long = (long)(thisProp?.parity?.over * 100 ?? 0);
			}
            // The sport key is the preferred sport's hashtag in lower case; the market pairs it
            // with the stored game, the cell's book, the prop, the side and the parity-based
            // number.
            SAOParlayMarket m = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, bookname, thisProp, betOption, odds_long);


            // CheckBet decides the direction of the toggle: a market already in the slip is
            // removed and the box returns to the unselected look, otherwise it is added and drawn
            // selected. The styling matches UpdateCell's two branches and must stay in step with
            // them.
            if (PIQManager.Manager.CheckBet(m))
            {
                PIQManager.Manager.RemoveBetFromBetSlip(m);
                odds_box.BackgroundColor = UIColor.White;
                checkmark.Hidden = true;
                percent_sign.Hidden = false;
                percent.Hidden = false;
                line.TextColor = Color.EBDarkText;
                odds.TextColor = Color.EBDarkText;
            }
            else
            {
                PIQManager.Manager.AddBetToBetSlip(m);
                odds_box.BackgroundColor = UIColor.Black;
                percent.Hidden = true;
                percent_sign.Hidden = true;
                checkmark.Hidden = false;
                line.TextColor = UIColor.White;
                odds.TextColor = UIColor.White;
            }
        }

        /// <summary>
        /// Mirror of handleTapOdds1 for the right box, using under, or home for spread and
        /// moneyline game lines.
        /// </summary>
        private void handleTapOdds2(object sender, EventArgs e)
        {
            string betOption2 = "under";
            long odds_long = 0;
            if (thisType.Equals("game_line"))
            {
				if (thisProp.stat.Equals("spread") || thisProp.stat.Equals("moneyline"))
				{
                    if (thisProp?.home == null)
                    {
                        return;
                    }
					betOption2 = "home";
                    // Same scaling as the left box: a home parity of 0.48 passes 48, and a null
                    // parity passes 0.
                    odds_long = (long)(thisProp?.parity?.home * 100 ?? 0);
				}
				else
				{
                    if (thisProp?.under == null)
                    {
                        return;
                    }
                    odds_long = (long)(thisProp?.parity?.under * 100 ?? 0);
				}
			}
			else
            {
                if (thisProp?.under == null)
                {
                    return;
                }
                odds_long = (long)(thisProp?.parity?.under * 100 ?? 0);
			}
            SAOParlayMarket m = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, bookname, thisProp, betOption2, odds_long);

            // Only the right box is restyled here; the left box keeps whatever state it already
            // had.
            if (PIQManager.Manager.CheckBet(m))
            {
                PIQManager.Manager.RemoveBetFromBetSlip(m);
                odds_box2.BackgroundColor = UIColor.White;
                checkmark2.Hidden = true;
                percent2.Hidden = false;
                percent_sign2.Hidden = false;
                line2.TextColor = Color.EBDarkText;
                odds2.TextColor = Color.EBDarkText;
            }
            else
            {
                PIQManager.Manager.AddBetToBetSlip(m);
                odds_box2.BackgroundColor = UIColor.Black;
                percent2.Hidden = true;
                percent_sign2.Hidden = true;
                checkmark2.Hidden = false;
                line2.TextColor = UIColor.White;
                odds2.TextColor = UIColor.White;
            }
        }
    }
}
