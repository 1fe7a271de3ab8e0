/*
 * Shows one parlay market (a player prop, team prop or game line) as a table row: coloured team
 * strips, a title and stat label, a tappable box with the line and odds, an EV figure and a row of
 * expert avatars. The constructor builds every subview once and wires the box tap to add or remove
 * the market from the bet slip kept by PIQManager.Manager. UpdateCell rebinds the row and must run
 * before layout, because LayoutSubviews reads the stored market to choose frames. UpdateCell also
 * reads dataSource.picks, so dataSource has to be assigned first.
 */
using System;
using UIKit;
using CoreGraphics;
using Foundation;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using static ZenteTec.Constants;
using Newtonsoft.Json;
using JallaTra.Core.Models;
using JallaTra.Core.Data;
using System.Threading.Tasks;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;

namespace ZenteTec
{
    public class SAOPicksTableCell : UITableViewCell
    {
        /// <summary>
        /// A button that also acts as the container for percent, percent_sign, checkmark, line and
        /// odds. Tapping it toggles the bound market in the bet slip.
        /// </summary>
        public UIButton odds_box;
        public UIView team_color;
        public UIView team_secondary_color;
        public UILabel player_name;
        public UILabel prop_name;
        public UIImageView checkmark;
        public UILabel line;
        public UILabel odds;
        public UIView bottom_line;
        public UILabel ev_percent;
        public UILabel read_more;
        /// <summary>
        /// A container whose children (avatars, the count label and read_more) are torn down and
        /// rebuilt on every UpdateCell.
        /// </summary>
        public UIView experts;
        public UIView box;
        /// <summary>
        /// Shows the market's percent while the market is not in the bet slip. The checkmark takes
        /// its place once the market is selected.
        /// </summary>
        public UILabel percent;
        public UILabel percent_sign;

        /// <summary>
        /// Set by UpdateCell. The tap handler passes it to the bet slip, and LayoutSubviews reads
        /// its type and odds.stat, so a cell must be updated before it is laid out.
        /// </summary>
        public SAOParlayMarket thisProp;
        public SAOGame thisGame;
        /// <summary>
        /// Supplies the expert picks list that UpdateCell filters by market id.
        /// </summary>
        public SAOParlayPicksTableDataSource dataSource;
        public IBetSlipChangeListener betslipChangeListener;

        public SAOPicksTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            // This label is not added to ContentView here. UpdateCell puts it inside experts only
            // when matching expert picks exist.
            read_more = new UILabel();
            read_more.Text = "";
            read_more.TextAlignment = UITextAlignment.Right;
            read_more.TextColor = Color.EBDarkText;
            read_more.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
            // The attributed "Read" with a single underline replaces the empty Text set above. The
            // attributes span the whole string, from 0 to text.Length.
            NSMutableAttributedString text = new NSMutableAttributedString("Read");
            UIStringAttributes attributes = new UIStringAttributes() { Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold), UnderlineStyle = NSUnderlineStyle.Single };
            text.SetAttributes(attributes.Dictionary, new NSRange(0, text.Length));
            read_more.AttributedText = text;
            
            player_name = new UILabel();
            player_name.Text = "";
            player_name.TextAlignment = UITextAlignment.Left;
            player_name.TextColor = Color.EBDarkText;
            player_name.Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold);
            player_name.Lines = 1;

            prop_name = new UILabel();
            prop_name.Text = "";
            prop_name.TextAlignment = UITextAlignment.Left;
            prop_name.TextColor = UIColor.Clear.FromHexString("A5A6A7");
            prop_name.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Regular);
            prop_name.Lines = 1;

            ev_percent = new UILabel();
            ev_percent.Text = "";
            ev_percent.TextAlignment = UITextAlignment.Left;
            ev_percent.TextColor = Color.SAOEVGreen;
            ev_percent.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
            ev_percent.Lines = 1;

            experts = new UIView();

            // A light rounded panel placed at y 60 under the top row. It is added to ContentView
            // first, so it draws beneath every other subview.
            box = new UIView();
            box.BackgroundColor = UIColor.Clear.FromHexString("f5fcf0");
            box.Layer.CornerRadius = 5;
            box.Layer.MasksToBounds = true;

            line = new UILabel();
            line.Text = "";
            line.TextAlignment = UITextAlignment.Right;
            line.TextColor = Color.EBDarkText;
            line.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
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
            // A fixed "%" that LayoutSubviews positions immediately after the measured width of
            // percent.
            percent_sign.Text = "%";
            percent_sign.TextAlignment = UITextAlignment.Left;
            percent_sign.TextColor = Color.EBDarkText;
            percent_sign.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Bold);
            percent_sign.Lines = 1;

            // Hidden until the market is in the bet slip. While shown, it replaces percent and
            // percent_sign inside odds_box.
            checkmark = new UIImageView();
            checkmark.Image = UIImage.FromBundle("checkmark");

            bottom_line = new UIView();
            bottom_line.BackgroundColor = Color.SAOLightGray;

            // The two colour views stack into one strip on the left edge. MaskedCorners limits the
            // 5pt rounding to the top-right corner here and to the bottom-right corner below, so
            // the pair reads as a single tab rounded on its right side.
            team_color = new UIView();
            team_color.Layer.CornerRadius = 5;
            team_color.Layer.MaskedCorners = CACornerMask.MaxXMinYCorner;

            team_secondary_color = new UIView();
            team_secondary_color.Layer.CornerRadius = 5;
            team_secondary_color.Layer.MaskedCorners = CACornerMask.MaxXMaxYCorner;

            odds_box = new UIButton();
            odds_box.BackgroundColor = UIColor.White;
            odds_box.Layer.CornerRadius = 5;
            odds_box.Layer.MasksToBounds = true;
            odds_box.Layer.BorderColor = UIColor.Clear.FromHexString("EDEDED").CGColor;
            odds_box.Layer.BorderWidth = 1;
            // These labels are children of odds_box, so their frames in LayoutSubviews are
            // relative to the box, not to ContentView.
            odds_box.AddSubviews(percent, percent_sign, checkmark, line, odds);

            // The order here sets the z-order: box is lowest and the name labels are highest.
            ContentView.AddSubviews(box, experts, bottom_line, ev_percent, odds_box, team_color, team_secondary_color, player_name, prop_name);

            ContentView.BackgroundColor = UIColor.White;

            // CheckBet decides the direction of the toggle. Removing restores the white box with
            // dark text and the percent; adding gives a black box with white text and the
            // checkmark. UpdateCell applies the same two styles, so any change to them must be
            // made in both places.
            odds_box.TouchUpInside += (object sender, EventArgs e) =>
            {
                if (PIQManager.Manager.CheckBet(thisProp))
                {
                    PIQManager.Manager.RemoveBetFromBetSlip(thisProp);
                    odds_box.BackgroundColor = UIColor.White;
                    checkmark.Hidden = true;
                    percent_sign.Hidden = false;
                    percent.Hidden = false;
                    line.TextColor = Color.EBDarkText;
                    odds.TextColor = Color.EBDarkText;
                }
                else
                {
                    PIQManager.Manager.AddBetToBetSlip(thisProp);
                    odds_box.BackgroundColor = UIColor.Black;
                    percent.Hidden = true;
                    percent_sign.Hidden = true;
                    checkmark.Hidden = false;
                    line.TextColor = UIColor.White;
                    odds.TextColor = UIColor.White;
                }
            };
        }

        /// <summary>
        /// Copies the list by serialising it to JSON and deserialising it with Json.NET, so the
        /// result shares no objects with the input. Only members that Json.NET round-trips survive
        /// the copy. The deserialised items are then moved into a fresh list. UpdateCell
        /// null-checks dataSource.picks before calling this.
        /// </summary>
        public List<SAOPremiumPick> DeepClonePremium(List<SAOPremiumPick> props2)
        {
            List<SAOPremiumPick> backup = JsonConvert.DeserializeObject<List<SAOPremiumPick>>(JsonConvert.SerializeObject(props2));
            List<SAOPremiumPick> backup2 = new List<SAOPremiumPick>();
            backup2.AddRange(backup);
            return backup2;
        }

        /// <summary>
        /// Rebinds a reused cell to prop. myTable is used only for its width, which places the
        /// read_more label.
        /// </summary>
        public void UpdateCell(SAOParlayMarket prop, UITableView myTable)
        {
            // Cells are reused, so the avatars, count label and read_more left from the previous
            // market are removed before any new ones are added.
            foreach (UIView view in experts.Subviews)
            {
                view.RemoveFromSuperview();
            }

            thisProp = prop;
            thisGame = prop?.game;

            // Every text and colour is cleared up front because no branch below sets all of them.
            // For example, a moneyline never sets line.Text, and a type other than the three
            // handled leaves every field blank.
            player_name.Text = "";
            prop_name.Text = "";
            ev_percent.Text = "";
            line.Text = "";
            odds.Text = "";
            percent.Text = "";
            team_color.BackgroundColor = UIColor.Clear;
            team_secondary_color.BackgroundColor = UIColor.Clear;

      


            if (dataSource.picks != null)
            {
                List<SAOPremiumPick> picks2 = DeepClonePremium(dataSource.picks);
                // Keeps only the expert picks whose market id equals this market's odds id.
                picks2 = picks2.Where(arg => prop.odds.id.Equals(arg.market.id)).ToList();
                if (picks2 != null && picks2.Count > 0)
                {
                    experts.AddSubview(read_more);
                    // Placed 125pt in from the table's right edge, 100pt wide and 60pt tall, which
                    // matches the height of experts.
                    read_more.Frame = new CGRect(myTable.Frame.Size.Width - 125, 0, 100, 60);
                    // Each avatar is 30pt wide, but x advances by only 23pt, so neighbouring
                    // avatars overlap by 7pt and their white borders separate them. With 3 picks
                    // the avatars sit at x 20, 43 and 66, x ends at 89, and the count label starts
                    // at 104.
                    float x = 20;

                    foreach (SAOPremiumPick myPick in picks2)
                    {
                        UIImageView avatar = new UIImageView();
                        avatar.Layer.CornerRadius = 15f;
                        avatar.Layer.MasksToBounds = true;
                        avatar.Layer.ShouldRasterize = true;
                        avatar.Layer.BorderColor = UIColor.White.CGColor;
                        avatar.Layer.BorderWidth = 1;
                        avatar.Image = UIImage.FromBundle("img_avatar");
                        // Looks for a cached image by the pick's avatar key. The first match is
                        // used if there is one.
                        List<SAOProfileImage> sao_profile_images = SAOImageManager.Instance.allProfileImages.Where(arg => arg.avatar.Equals(myPick?.user?.avatar)).ToList();
                        
                        if(sao_profile_images.Count > 0)
                        {
                            avatar.Image = sao_profile_images[0].image;
                        }
                        else
                        {
                            avatar.Image = UIImage.FromBundle("img_avatar");
                            // Runs on a thread-pool task so UpdateCell does not wait for it. Until
                            // that call does anything further, the bundled placeholder set above
                            // stays in view.
                            Task.Run(() => SAOImageManager.Instance.getProfileData(myPick?.user?.avatar, avatar));
                        }

                        avatar.Frame = new CGRect(x, 15, 30, 30);
                        experts.AddSubview(avatar);
                        x += 23;
                    }

                    UILabel num_picks = new UILabel();
                    // Adds an "s" for more than one pick, so 1 gives "1 Expert Pick" and 2 gives
                    // "2 Expert Picks".
                    num_picks.Text = picks2.Count.ToString() + " Expert Pick";
                    if(picks2.Count > 1)
                    {
                        num_picks.Text += "s";
                    }
                    num_picks.TextAlignment = UITextAlignment.Left;
                    num_picks.TextColor = Color.EBDarkText;
                    num_picks.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
                    num_picks.Lines = 0;
                    num_picks.Frame = new CGRect(x + 15, 0, 200, 60);
                    experts.AddSubview(num_picks);
                }
            }



            // Reapplies the selection style from the current bet slip state, because the reused
            // cell may still show the style of a different market.
            if (PIQManager.Manager.CheckBet(prop))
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

            // Dispatches on the market type: "player_prop", "team_prop" or "game_line". Within
            // each type, side and stat choose which odds field is shown.
            if (prop.type.Equals("player_prop"))
            {
                // Player name is shown as the first character of the first name, a period and a
                // space, then the full last name. A missing player or first name leaves the
                // initial out.
                var first_name = prop?.odds?.player?.first_name;
                player_name.Text = (string.IsNullOrEmpty(first_name) ? "" : first_name.ElementAt(0) + ". ") + prop?.odds?.player?.last_name;

                // Only the sides "away" and "home" colour the strip. Any other side leaves it
                // clear, as reset above.
                if (prop.odds.side.Equals("away"))
                {
                    team_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.away?.colors?.primary);
                    team_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.away?.colors?.secondary);
                }
                else if (prop.odds.side.Equals("home"))
                {
                    team_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.home?.colors?.primary);
                    team_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.home?.colors?.secondary);
                }




                if (prop?.odds?.description != null)
                {
                    prop_name.Text = prop?.odds?.description.ToUpper();
                }
                else
                {
                    prop_name.Text = prop?.odds?.stat.ToUpper();
                }
                // This runs after the description has been copied in, so it overrides that one
                // long description with a short abbreviation.
                if (prop?.odds?.description != null && prop.odds.description.Equals("Points, Rebounds, & Assists"))
                {
                    prop_name.Text = "PTS + REB + AST";
                }
                percent.Text = prop.percent + "";

                // Any side other than "over" is treated as under and shown with a "u" prefix.
                if (prop.side.Equals("over"))
                {
   
                    line.Text = "o" + prop?.odds?.value;
                    // Formats American odds with an explicit plus sign when positive, so 150 shows
                    // "+150" and -110 shows "-110". If over is null, the comparison is false and
                    // null + "" gives an empty label.
                    odds.Text = prop?.odds?.over > 0 ? "+" + prop?.odds?.over : prop?.odds?.over + "";
                    if (prop?.odds?.over != null)
                    {
                        // EV is computed from the chosen side's odds and the market percent. It is
                        // only computed when those odds exist; otherwise ev_percent stays blank.
                        ev_percent.Text = DataManager.Manager.getEVPercent(prop.odds.over.Value, prop.percent);
                    }
                }
                else
                {
                    line.Text = "u" + prop?.odds?.value;
                    odds.Text = prop?.odds?.under > 0 ? "+" + prop?.odds?.under : prop?.odds?.under + "";
                    if (prop?.odds?.under != null)
                    {
                        ev_percent.Text = DataManager.Manager.getEVPercent(prop.odds.under.Value, prop.percent);
                    }
                    else
                    {
                        ev_percent.Text = "";
                    }

                }
            }
            else if (prop.type.Equals("team_prop"))
            {
                // Team props take both the title and the colours from odds.team, not from the
                // game's home or away entries.
                player_name.Text = prop?.odds?.team?.hashtag;


                team_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.odds?.team?.colors?.primary);
                team_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.odds?.team?.colors?.secondary);


                if (prop?.odds?.description != null)
                {
                    prop_name.Text = prop?.odds?.description.ToUpper();
                }
                else
                {
                    prop_name.Text = prop?.odds?.stat.ToUpper();
                }



                percent.Text = prop.percent + "";

                if (prop.side.Equals("over"))
                {
                   
              
                    line.Text = "o" + prop?.odds?.value;
                    odds.Text = prop?.odds?.over > 0 ? "+" + prop?.odds?.over : prop?.odds?.over + "";
                    if (prop?.odds?.over != null)
                    {
                        ev_percent.Text = DataManager.Manager.getEVPercent(prop.odds.over.Value, prop.percent);
                    }
                }
                else
                {
                    line.Text = "u" + prop?.odds?.value;
                    odds.Text = prop?.odds?.under > 0 ? "+" + prop?.odds?.under : prop?.odds?.under + "";
                    if (prop?.odds?.under != null)
                    {
                        ev_percent.Text = DataManager.Manager.getEVPercent(prop.odds.under.Value, prop.percent);
                    }
                }
            }
            else if (prop.type.Equals("game_line"))
            {
                if (prop?.odds?.description != null)
                {
                    prop_name.Text = prop?.odds?.description.ToUpper();
                }
                else
                {
                    prop_name.Text = prop?.odds?.stat.ToUpper();
                }

                percent.Text = prop.percent + "";

                // Game lines split into total, spread and moneyline by odds.stat. Any other stat
                // leaves only prop_name and percent filled in.
                if (prop.odds.stat.Equals("total"))
                {
                    // A total belongs to both teams, so the top strip takes the away primary
                    // colour and the bottom strip the home primary. LayoutSubviews gives this case
                    // two equal 20pt halves.
                    team_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.away?.colors?.primary);
                    team_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.home?.colors?.primary);
                    // The title joins the away hashtag, " @ " and the home hashtag.
                    player_name.Text = prop?.game?.away?.hashtag + " @ " + prop?.game?.home?.hashtag;
                    if (prop.side.Equals("over"))
                    {

                        line.Text = "o" + prop?.odds?.value;
                        odds.Text = prop?.odds?.over > 0 ? "+" + prop?.odds?.over : prop?.odds?.over + "";
                        if (prop?.odds?.over != null)
                        {
                            ev_percent.Text = DataManager.Manager.getEVPercent(prop.odds.over.Value, prop.percent);
                        }
                    }
                    else
                    {
                        line.Text = "u" + prop?.odds?.value;
                        odds.Text = prop?.odds?.under > 0 ? "+" + prop?.odds?.under : prop?.odds?.under + "";
                        if (prop?.odds?.under != null)
                        {
                            ev_percent.Text = DataManager.Manager.getEVPercent(prop.odds.under.Value, prop.percent);
                        }
                    }
                }
                else if (prop.odds.stat.Equals("spread"))
                {
                    if (prop.side.Equals("home"))
                    {
                        player_name.Text = prop?.game?.home?.hashtag;

                        team_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.home?.colors?.primary);
                        team_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.home?.colors?.secondary);

                        // The favoured team's spread gets a minus sign and the other team's gets a
                        // plus. With a value of 3.5 and a home favourite, the home row shows
                        // "-3.5" and the away row "+3.5".
                        if (prop.odds.favorite.Equals("home"))
                        {
                            line.Text = "-" + prop?.odds?.value;
                        }
                        else
                        {
                            line.Text = "+" + prop?.odds?.value;
                        }

                        odds.Text = prop?.odds?.home > 0 ? "+" + prop?.odds?.home : prop?.odds?.home + "";
                        if (prop?.odds?.home != null)
                        {
                            ev_percent.Text = DataManager.Manager.getEVPercent(prop.odds.home.Value, prop.percent);
                        }


                    }
                    else
                    {
                        player_name.Text = prop?.game?.away?.hashtag;

                        team_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.away?.colors?.primary);
                        team_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.away?.colors?.secondary);

                        if (prop.odds.favorite.Equals("away"))
                        {
                            line.Text = "-" + prop?.odds?.value;
                        }
                        else
                        {
                            line.Text = "+" + prop?.odds?.value;
                        }
                        odds.Text = prop?.odds?.away > 0 ? "+" + prop?.odds?.away : prop?.odds?.away + "";

                        if (prop?.odds?.away != null)
                        {
                            ev_percent.Text = DataManager.Manager.getEVPercent(prop.odds.away.Value, prop.percent);
                        }
                    }
                }
                else if (prop.odds.stat.Equals("moneyline"))
                {
                    // A moneyline has no line value, so line stays empty. LayoutSubviews instead
                    // gives odds the full height of the box for this stat.
                    if (prop.side.Equals("home"))
                    {
                        player_name.Text = prop?.game?.home?.hashtag;

                        team_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.home?.colors?.primary);
                        team_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.home?.colors?.secondary);
                        odds.Text = prop?.odds?.home > 0 ? "+" + prop?.odds?.home : prop?.odds?.home + "";
                        if (prop?.odds?.home != null)
                        {
                            ev_percent.Text = DataManager.Manager.getEVPercent(prop.odds.home.Value, prop.percent);
                        }
                    }
                    else
                    {
                        player_name.Text = prop?.game?.away?.hashtag;

                        team_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.away?.colors?.primary);
                        team_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(prop?.game?.away?.colors?.secondary);

                        odds.Text = prop?.odds?.away > 0 ? "+" + prop?.odds?.away : prop?.odds?.away + "";
                        if (prop?.odds?.away != null)
                        {
                            ev_percent.Text = DataManager.Manager.getEVPercent(prop.odds.away.Value, prop.percent);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Frames are fixed numbers apart from widths taken from ContentView. Two branches depend
        /// on thisProp, so UpdateCell must already have run.
        /// </summary>
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            if (thisProp.type.Equals("game_line") && thisProp.odds.stat.Equals("total"))
            {
                // Both variants span y 10 to 50. A total splits the strip into 20pt and 20pt;
                // every other case uses 30pt of primary colour and 10pt of secondary.
                team_color.Frame = new CGRect(0, 10, 10, 20);
                team_secondary_color.Frame = new CGRect(0, 30, 10, 20);
            }
            else
            {

                team_color.Frame = new CGRect(0, 10, 10, 30);
                team_secondary_color.Frame = new CGRect(0, 40, 10, 10);
            }

            player_name.Frame = new CGRect(20, 12, 200, 20);
            prop_name.Frame = new CGRect(20, 28, 200, 20);
            odds_box.Frame = new CGRect(ContentView.Frame.Size.Width - 120, 10, 110, 40);
            // percent is sized to fit its text and then stretched back to the box height. This
            // keeps the text vertically centred while giving it an exact width. For example, a
            // fitted width of 28 places percent_sign at x 38.
            percent.Frame = new CGRect(10, 0, 100, odds_box.Frame.Size.Height);
            percent.SizeToFit();
            percent.Frame = new CGRect(10, 0, percent.Frame.Size.Width, odds_box.Frame.Size.Height);
            percent_sign.Frame = new CGRect(percent.Frame.X + percent.Frame.Size.Width, 8, 20, 15);
            // line and odds sit in a 90pt right-aligned column starting at x 10 inside the 110pt
            // box, so they overlap the area of percent and the checkmark. Those are hidden or
            // shown in turn by the selection state.
            line.Frame = new CGRect(odds_box.Frame.Size.Width - 100, 5, 90, 15);
            if (thisProp.type.Equals("game_line") && thisProp.odds.stat.Equals("moneyline"))
            {
                odds.Frame = new CGRect(odds_box.Frame.Size.Width - 100, 0, 90, odds_box.Frame.Size.Height);
            }
            else
            {
                odds.Frame = new CGRect(odds_box.Frame.Size.Width - 100, 20, 90, 15);
            }
            checkmark.Frame = new CGRect(16, 10, 20, 20);

            // The EV label starts 7.5pt right of the cell's midpoint and spans the top 60pt.
            ev_percent.Frame = new CGRect(ContentView.Frame.Size.Width / 2 + 7.5, 0, 100, 60);
            // experts is the 60pt band below the top row. box sits 10pt lower inside that band,
            // inset by 10pt on each side.
            experts.Frame = new CGRect(0, 50, ContentView.Frame.Size.Width, 60);
            box.Frame = new CGRect(10, 60, ContentView.Frame.Size.Width - 20, 40);
            // A 1pt separator along the cell's bottom edge.
            bottom_line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1);
        }

        /// <summary>
        /// Adds nothing to the base reset. The cell's stale content is cleared instead at the start
        /// of UpdateCell.
        /// </summary>
        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }
}
