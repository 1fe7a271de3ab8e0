/*
 * Builds the game-lines card for a game summary and returns it for the caller to place: a white
 * view 211 points tall with a Spread/Total/Moneyline selector, one row per team, OPEN-or-LIVE and
 * CLOSING value boxes, and a See All Odds link. Horizontal positions come from the width of the
 * class's own thisView field, not from the new card's frame. The four value boxes are created once
 * and shared by the selector handlers and the initial selection. Each time the market changes,
 * those same boxes go to setupOdds with a market key of "spread", "total" or "moneyline". The "See
 * All Odds" link asks the parent to switch to its "ODDS" tab.
 */
using CoreGraphics;
using Foundation;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using UIKit;
using JallaTra.Core.Models;
using System.Linq;

namespace VelriDor
{
    public partial class SAOMatchupsGameSummary
    {
        /// <summary>
        /// Returns a new view each call; the game supplies logos, colors, names and state, while
        /// theseOdds is only passed through to setupOdds.
        /// </summary>
        UIView makeOddsView(SAOGame game, SAOAllOdds theseOdds)
        {
            // This local shadows the class field of the same name, so every "this.thisView" below
            // reads the field's width, while plain "thisView" is the card being built.
            UIView thisView = new UIView();
            thisView.BackgroundColor = UIColor.White;

            // The four value boxes are declared before the selector buttons so the tap handlers
            // can capture them; each handler then hands these same instances to setupOdds.
            UIView closing_away_bg = new UIView();
            UIView closing_home_bg = new UIView();
            UIView live_away_bg = new UIView();
            UIView live_home_bg = new UIView();

            UILabel gameLinesLabel = new UILabel();
            gameLinesLabel.Text = "Game Lines";
            gameLinesLabel.TextAlignment = UITextAlignment.Left;
            gameLinesLabel.TextColor = Constants.Color.EBDarkText;
            gameLinesLabel.Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold);
            gameLinesLabel.Lines = 1;
            gameLinesLabel.Frame = new CGRect(10, 0, 200, 30);
            thisView.AddSubview(gameLinesLabel);

            UIView segmentControl = new UIView();
            segmentControl.BackgroundColor = Constants.Color.SAOLightGray;
            
            // The selector track runs from x = 10 to width - 10, and its corner radius of 15 is
            // half its 30-point height, which gives it round ends.
            segmentControl.Frame = new CGRect(10, 38, this.thisView.Frame.Size.Width - 20, 30);
            segmentControl.Layer.CornerRadius = 15;
            segmentControl.Layer.MasksToBounds = true;
            
            thisView.AddSubview(segmentControl);
            
            // Each button takes a third of the width less the 11-point inset on each side. For a
            // width of 375, wid = (375 - 22) / 3 ≈ 117.67, so the buttons start at x = 11, 128.67
            // and 246.33 and end at 364, 11 points from the right edge.
            float wid = (float)(this.thisView.Frame.Size.Width - 22)/3;
            
            UIButton spread = new UIButton();
            // Buttons sit 1 point inside the 30-point track (y 39, height 28), so the gray track
            // shows as a thin border around the selected white button.
            spread.Frame = new CGRect(11, 39, wid, 28);
            spread.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            spread.BackgroundColor = UIColor.White;
            spread.SetTitle("Spread", UIControlState.Normal);
            spread.TitleLabel.Font = UIFont.SystemFontOfSize(13);
            spread.Layer.CornerRadius = 15;
            spread.Layer.MasksToBounds = true;
            thisView.AddSubview(spread);

            UIButton total = new UIButton();
            total.Frame = new CGRect(wid+11, 39, wid, 28);
            total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            total.BackgroundColor = UIColor.Clear;
            total.SetTitle("Total", UIControlState.Normal);
            total.TitleLabel.Font = UIFont.SystemFontOfSize(13);
            total.Layer.CornerRadius = 15;
            total.Layer.MasksToBounds = true;
            thisView.AddSubview(total);
            
            
            UIButton moneyline = new UIButton();
            moneyline.Frame = new CGRect((wid*2)+11, 39, wid, 28);
            moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            moneyline.SetTitle("Moneyline", UIControlState.Normal);
            moneyline.BackgroundColor = UIColor.Clear;
            moneyline.TitleLabel.Font = UIFont.SystemFontOfSize(13);
            moneyline.Layer.CornerRadius = 15;
            moneyline.Layer.MasksToBounds = true;
            thisView.AddSubview(moneyline);
            
            
            // In all three handlers the tapped button gets a white background and accent title,
            // and the other two get a clear background and dark title. Only the market key passed
            // to setupOdds differs, so a new market needs a new button, handler and key together.
            spread.TouchUpInside += (sender, e) =>
            {
                spread.BackgroundColor = UIColor.White;
                total.BackgroundColor = UIColor.Clear;
                moneyline.BackgroundColor = UIColor.Clear;
                spread.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);

                setupOdds(closing_away_bg,closing_home_bg,live_away_bg,live_home_bg,"spread",theseOdds);
            };
                
            total.TouchUpInside += (sender, e) =>
            {
                total.BackgroundColor = UIColor.White;
                spread.BackgroundColor = UIColor.Clear;
                moneyline.BackgroundColor = UIColor.Clear;
                total.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                
                setupOdds(closing_away_bg,closing_home_bg,live_away_bg,live_home_bg,"total",theseOdds);
            };
            
            moneyline.TouchUpInside += (sender, e) =>
            {
                moneyline.BackgroundColor = UIColor.White;
                spread.BackgroundColor = UIColor.Clear;
                total.BackgroundColor = UIColor.Clear;
                moneyline.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                
                setupOdds(closing_away_bg,closing_home_bg,live_away_bg,live_home_bg,"moneyline",theseOdds);
            };
            
            var away_logo = new UIImageView();
            var home_logo = new UIImageView();

            // Primary and secondary shapes for each team use the same corner points and are later
            // given the same frame, so they stack. Only the boolean flag and color differ.
            var home_block_primary = new CustomShapeView(this.topLeft, this.topRight, this.bottomRight,this.bottomLeft,Constants.Color.SAOTeam1, false, false);
            var home_block_secondary = new CustomShapeView(this.topLeft2, this.topRight2, this.bottomRight2, this.bottomLeft2, Constants.Color.SAOTeam1Secondary, true, false);
            var away_block_primary = new CustomShapeView(this.topLeft, this.topRight, this.bottomRight, this.bottomLeft, Constants.Color.SAOTeam2, false, false);
            var away_block_secondary = new CustomShapeView(this.topLeft2, this.topRight2, this.bottomRight2, this.bottomLeft2, Constants.Color.SAOTeam2Secondary, true, false);

            // Logos are used only when both teams have one; if either is missing, both rows fall
            // back to the colored shapes, so the two rows never mix styles.
            if (game?.away?.logo != null && game?.home?.logo != null)
            {
                away_logo.Hidden = home_logo.Hidden = false;
                home_block_primary.Hidden = away_block_primary.Hidden = home_block_secondary.Hidden = away_block_secondary.Hidden = true;
                // Logos are looked up in the shared image cache by URL, and the first match is
                // used.
                List<SAOTeamImage> images = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.home.logo)).ToList();
                if (images.Count > 0)
                {
                    home_logo.Image = images[0].image;
                }
                else
                {
                    // On a cache miss the view gets an empty placeholder image, and the fetch runs
                    // on a background task that receives the image view itself, so this method
                    // returns without waiting for the download.
                    home_logo.Image = new UIImage();
                    Task.Run(() => {
                        SAOImageManager.Instance.getTeamData(game.home.logo, home_logo);
                    });
                }
                
                images = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.away.logo)).ToList();
                if (images.Count > 0)
                {
                    away_logo.Image = images[0].image;
                }
                else
                {
                    away_logo.Image = new UIImage();
                    Task.Run(() => {
                        SAOImageManager.Instance.getTeamData(game.away.logo, away_logo);
                    });
                }
            }
            else
            {
                away_logo.Hidden = home_logo.Hidden = true;
                home_block_primary.Hidden = away_block_primary.Hidden = home_block_secondary.Hidden = away_block_secondary.Hidden = false;
                
                //pull team colors instead
                var home_primary = Constants.Color.SAOTeam1;
                var home_secondary = Constants.Color.SAOTeam1Secondary;
                var away_primary = Constants.Color.SAOTeam1;
                var away_secondary = Constants.Color.SAOTeam1Secondary;
                
                if (game?.away?.colors?.primary != null)
                    home_primary = UIColor.Clear.FromHexString(game?.away?.colors?.primary, 1.0f);
                if (game?.away?.colors?.secondary != null)
                    home_secondary = UIColor.Clear.FromHexString(game?.away?.colors?.secondary, 1.0f);
                if (game?.home?.colors?.primary != null)
                    away_primary = UIColor.Clear.FromHexString(game?.home?.colors?.primary, 1.0f);
                if (game?.home?.colors?.secondary != null)
                    away_secondary = UIColor.Clear.FromHexString(game?.home?.colors?.secondary, 1.0f);
                
                home_block_primary.setColor(home_primary);
                home_block_secondary.setColor(home_secondary);
                away_block_primary.setColor(away_primary);
                away_block_secondary.setColor(away_secondary);
            }
            

            // The two rows are 31 points apart: the away row at y 110–115 and the home row at y
            // 141–146. Names, logos, shapes and value boxes all use these same offsets.
            home_block_primary.Frame  = new CGRect(0, 115, 25, 20);
            home_block_secondary.Frame  = new CGRect(0, 115, 25, 20);
            
            away_block_primary.Frame = new CGRect(0, 146, 25, 20);
            away_block_secondary.Frame = new CGRect(0, 146, 25, 20);

            
            away_logo.Frame = new CGRect(10, 115, 20, 20);
            home_logo.Frame = new CGRect(10, 146, 20, 20);
            
            UILabel homeName = new UILabel();
            homeName.Text = "";
            homeName.TextAlignment = UITextAlignment.Left;
            homeName.TextColor = Constants.Color.EBDarkText;
            homeName.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
            homeName.Lines = 1;
            
            UILabel awayName = new UILabel();
            awayName.Text = "";
            awayName.TextAlignment = UITextAlignment.Left;
            awayName.TextColor = Constants.Color.EBDarkText;
            awayName.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
            awayName.Lines = 1;
            
            awayName.Frame = new CGRect(35, 110, 110, 30);
            homeName.Frame = new CGRect(35, 141, 110, 30);
            
            // Views are added before their text is set; the labels start empty and are filled
            // below by sport.
            thisView.AddSubviews(home_block_primary, home_block_secondary, away_logo, away_block_primary,away_block_secondary,home_logo, homeName, awayName);
           
            // College football and basketball show the team's city, with a missing city shown as
            // an empty string. Every other sport shows the mascot.
            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
            {
                awayName.Text = (game?.away?.city == null?"":game?.away?.city);
                homeName.Text = (game?.home?.city == null?"":game?.home?.city);
            }else
            {
                awayName.Text = game.away.mascot;
                homeName.Text = game.home.mascot;
            }


            UILabel closingLabel = new UILabel();
            closingLabel.Text = "CLOSING";
            closingLabel.TextAlignment = UITextAlignment.Center;
            closingLabel.TextColor = Constants.Color.EBDarkText;
            closingLabel.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Semibold);
            closingLabel.Lines = 1;
            // Column headers are wid wide, and each value box below is 60 wide and centered under
            // its header. For wid ≈ 117.67 this header runs from 265.33 and its center is 265.33 +
            // 58.83 = 324.17.
            closingLabel.Frame = new CGRect((wid*2)+30, 80, wid, 30);
            thisView.AddSubview(closingLabel);
            

            UILabel openLabel = new UILabel();
            // Lowercasing the state makes the match case-insensitive, so "Live" or "LIVE" also
            // gives the LIVE header; any other state gives OPEN.
            if (game.state.ToLower().Equals("live")) {
                openLabel.Text = "LIVE";
            }else {
                openLabel.Text = "OPEN";
            }
            
            openLabel.TextAlignment = UITextAlignment.Center;
            openLabel.TextColor = Constants.Color.EBDarkText;
            openLabel.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Semibold);
            openLabel.Lines = 1;
            openLabel.Frame = new CGRect(wid+20, 80, wid, 30);
            thisView.AddSubview(openLabel);
            
            // c_left = 2.5 × wid places the closing boxes under the CLOSING header. For wid ≈
            // 117.67, c_left = 294.17 and the box center is 294.17 + 30 = 324.17, which is the
            // header's center.
            float c_left = (float)((wid*2)+(wid*0.5));
            closing_away_bg.Layer.CornerRadius = 3;
            closing_away_bg.Layer.MasksToBounds = true;
            closing_away_bg.BackgroundColor = Constants.Color.SAOLightGray;
            closing_away_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            closing_away_bg.Layer.BorderWidth = 1;
            thisView.AddSubview(closing_away_bg);
            closing_away_bg.Frame = new CGRect(c_left, 110, 60, 30);
            
            closing_home_bg.Layer.CornerRadius = 3;
            closing_home_bg.Layer.MasksToBounds = true;
            closing_home_bg.BackgroundColor = Constants.Color.SAOLightGray;
            closing_home_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            closing_home_bg.Layer.BorderWidth = 1;
            thisView.AddSubview(closing_home_bg);
            closing_home_bg.Frame = new CGRect(c_left, 141, 60, 30);


            // o_left = 1.5 × wid - 10 centers the open/live boxes under their header at x = wid +
            // 20. For wid ≈ 117.67, o_left = 166.5 and the box center is 196.5, matching the
            // header's center of 137.67 + 58.83.
            float o_left = (float)(wid+(wid*0.5)+20-30);
            live_away_bg.Layer.CornerRadius = 3;
            live_away_bg.Layer.MasksToBounds = true;
            live_away_bg.BackgroundColor = Constants.Color.SAOLightGray;
            live_away_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            live_away_bg.Layer.BorderWidth = 1;
            thisView.AddSubview(live_away_bg);
            live_away_bg.Frame = new CGRect(o_left, 110, 60, 30);
            
            live_home_bg.Layer.CornerRadius = 3;
            live_home_bg.Layer.MasksToBounds = true;
            live_home_bg.BackgroundColor = Constants.Color.SAOLightGray;
            live_home_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            live_home_bg.Layer.BorderWidth = 1;
            thisView.AddSubview(live_home_bg);
            live_home_bg.Frame = new CGRect(o_left, 141, 60, 30);
            
            // Baseball and hockey open on Moneyline, and every other sport opens on Spread. Each
            // branch repeats the matching tap handler's styling and setupOdds call, so the first
            // view matches what a tap would produce.
            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.MLB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
            {
                moneyline.BackgroundColor = UIColor.White;
                spread.BackgroundColor = UIColor.Clear;
                total.BackgroundColor = UIColor.Clear;
                moneyline.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                setupOdds(closing_away_bg,closing_home_bg,live_away_bg,live_home_bg,"moneyline",theseOdds);
            }else
            {
                spread.BackgroundColor = UIColor.White;
                total.BackgroundColor = UIColor.Clear;
                moneyline.BackgroundColor = UIColor.Clear;
                spread.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                setupOdds(closing_away_bg,closing_home_bg,live_away_bg,live_home_bg,"spread",theseOdds);
            }

            
            // The dividers at y 179 and 210 sit just above and below the 30-point See All Odds
            // button at y 180.
            UIView underline1 = new UIView();
            underline1.BackgroundColor = Constants.Color.EBLightGrayLine;
            underline1.Frame=new CGRect(0, 179, this.thisView.Frame.Size.Width, 1);
            thisView.AddSubview(underline1);
            
            UIView underline2 = new UIView();
            underline2.BackgroundColor = Constants.Color.EBLightGrayLine;
            underline2.Frame=new CGRect(0, 210, this.thisView.Frame.Size.Width, 1);
            thisView.AddSubview(underline2);
            
            UIButton seeOddsBut = new UIButton();
            seeOddsBut.Frame = new CGRect(0, 180, this.thisView.Frame.Size.Width, 30);
            seeOddsBut.SetTitle("See All Odds", UIControlState.Normal);
            seeOddsBut.SetTitleColor(Constants.Color.SAORightTrend, UIControlState.Normal);
            seeOddsBut.TitleLabel.Font = UIFont.SystemFontOfSize(14);
            thisView.AddSubview(seeOddsBut);
            seeOddsBut.TouchUpInside += (sender, e) =>
            {
                // The tap hands navigation to the parent by tab name; this card holds no reference
                // to the odds screen itself.
                this.parent.switchTab("ODDS");
            };
            
            // The height of 211 ends the card at the bottom of the second divider (210 + 1).
            // Moving any row down needs this value changed with it, or the lower content falls
            // outside the card's frame.
            thisView.Frame = new CGRect(0, 0, this.thisView.Frame.Size.Width, 211);
            return thisView;
        }

    }
}
