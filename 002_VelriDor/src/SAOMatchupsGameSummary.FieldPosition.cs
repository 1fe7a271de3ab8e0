/*
 * Builds a white card summarising a game's field position. The card has a possession marker, a
 * down-and-distance line, and a horizontal field drawn from team-colored end zones, a green
 * playing area with yard lines, and ball and distance markers. The possessing team and the
 * territory side are found by comparing game.status values with the home team's hashtag, or with
 * its key when the preferred sport is CFB or NCAAB. Positions are placed on a 0–100 scale that
 * runs from the away end on the left to the home end on the right. That scale is then stretched
 * over the green area, and the card is returned with a fixed height of 160.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    public partial class SAOMatchupsGameSummary
    {
        UIView makeFieldPositionSummary (SAOGame game)
        {
            UIView thisView = new UIView();
            thisView.BackgroundColor = UIColor.White;
            
            UIImageView possessionTeamLogo = new UIImageView();
            UILabel situationSummary = new UILabel();
            situationSummary.TextAlignment = UITextAlignment.Left;
            
            // When status is null, the possession marker and summary text are left empty, and the
            // yard values below all fall back to 0.
            var status = game.status;

            if (status != null) {
                // Possession defaults to the away team and switches to home only on a match, so
                // any unmatched or null possession value shows the away side.
                var team = game.away;
                if (status?.possession != null && status.possession.Equals(game.home.hashtag))
                {
                    team = game.home;
                }
                
                // For these two sports the home team's key is checked as well, because there
                // possession may be reported by key rather than by hashtag.
                if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
                {
                    if (status?.possession != null && status.possession.Equals(game.home.key))
                    {
                        team = game.home;
                    }
                }

                if (team?.logo != null) {
                    // Cached team images are matched by URL, and the first match is used.
                    var teamImage = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(team?.logo)).ToList();
                    if (teamImage.Count > 0) {
                        possessionTeamLogo.Image = teamImage[0].image;
                    }
                    else
                    {
                        // On a cache miss the view starts with a blank image, and the download
                        // runs off the main thread; getTeamData receives the image view so the
                        // fetched picture can be applied to it.
                        possessionTeamLogo.Image = new UIImage();
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            SAOImageManager.Instance.getTeamData(team.logo, possessionTeamLogo);
                        });
                    }
                } else {
                    // Without a logo, the marker is two nested circles instead: a 30-point
                    // secondary-color disc holding a 20-point primary-color disc inset by 5. Each
                    // corner radius is half its side, which makes the squares round.
                    UIView primaryColor = new UIView();
                    UIView secondaryColor = new UIView();
                    
                    UIColor colorA = Constants.Color.SAOTeam1;
                    UIColor colorB = Constants.Color.SAOTeam1Secondary;
                    
                    if (team?.colors?.primary != null) {
                        colorA = UIColor.Clear.FromHexString(team?.colors?.primary);
                    }
                    if (team?.colors?.secondary != null) {
                        colorB = UIColor.Clear.FromHexString(team?.colors?.secondary);
                    }
                            
                    primaryColor.BackgroundColor = colorA;
                    secondaryColor.BackgroundColor = colorB;
                            
                    primaryColor.Frame = new CGRect(5, 5, 20, 20);
                    secondaryColor.Frame = new CGRect(10, 10, 30, 30);
                    
                    primaryColor.Layer.CornerRadius = 10;
                    primaryColor.Layer.MasksToBounds = true;
                    secondaryColor.Layer.CornerRadius = 15;
                    secondaryColor.Layer.MasksToBounds = true;
                    secondaryColor.AddSubview(primaryColor);
                    thisView.AddSubview(secondaryColor);
                }

                // Text is set only when all four values are present; down is turned into its
                // ordinal form by AppHelper.GetOrdinal.
                if (status is { down: not null, distance: not null, territory: not null, yardline: not null }) {
                    situationSummary.Text = $"{AppHelper.GetOrdinal((int)status.down)} and {status.distance} @ {status.territory} {status.yardline}";
                }
                else
                {
                    situationSummary.Text = "";
                }
            }
            
            UIImageView awaySideColored = new UIImageView();
            UIImageView awaySideMidColored = new UIImageView();
            UIImageView fieldViewRedZone = new UIImageView();
            UIImageView homeSideReZone = new UIImageView();
            UIImageView homeSideColored = new UIImageView();
            
            // Each team color falls back to the shared default pair unless the team supplies a hex
            // string.
            UIColor awayPrimary = Constants.Color.SAOTeam1;
            UIColor awaySecondary = Constants.Color.SAOTeam1Secondary;
            if (game != null) {
                if (game.away?.colors?.primary != null)
                {
                    awayPrimary = UIColor.Clear.FromHexString(game?.away?.colors?.primary);
                }
            }
            if (game != null) {
                if (game.away?.colors?.secondary != null) {
                    awaySecondary = UIColor.Clear.FromHexString(game?.away?.colors?.secondary);
                }
            }
            
            UIColor homePrimary = Constants.Color.SAOTeam1;
            UIColor homeSecondary = Constants.Color.SAOTeam1Secondary;
            if (game != null) {
                if (game.home?.colors?.primary != null) {
                    homePrimary = UIColor.Clear.FromHexString(game?.home?.colors?.primary);
                }
            }
            if (game != null) {
                if (game.home?.colors?.secondary != null) {
                    homeSecondary = UIColor.Clear.FromHexString(game?.home?.colors?.secondary);
                }
            }
           
            // The fixed layout puts the logo at 10,10 (30 square) with the summary label 5 points
            // to its right, so the field strip starts at y = 10 + 30 + 10 = 50.
            possessionTeamLogo.Frame = new CGRect(10, 10, 30, 30);
            situationSummary.Frame = new CGRect(possessionTeamLogo.Frame.Right + 5, possessionTeamLogo.Frame.Y, 200, possessionTeamLogo.Frame.Height);
            
            nfloat heightOfView = 100;
            nfloat yOfFieldView = possessionTeamLogo.Frame.Y + possessionTeamLogo.Frame.Height + 10;
            
            awaySideColored.Frame = new CGRect(10, yOfFieldView, 20, heightOfView);
            awaySideColored.BackgroundColor = awayPrimary;
            awaySideColored.Layer.CornerRadius = 5;
            awaySideColored.Layer.MaskedCorners = CACornerMask.MinXMinYCorner | CACornerMask.MinXMaxYCorner;

            awaySideMidColored.Frame = new CGRect(awaySideColored.Frame.X + awaySideColored.Frame.Width, yOfFieldView, 5, heightOfView);
            awaySideMidColored.BackgroundColor = awaySecondary;

            // The right edge is taken from the class's thisView member, not the local view under
            // construction, whose frame is still empty. For a width of 375 the home end zone sits
            // at 345.
            homeSideColored.Frame = new CGRect(this.thisView.Frame.Width - 30, yOfFieldView, 20, heightOfView);
            homeSideColored.BackgroundColor = homePrimary;
            homeSideColored.Layer.CornerRadius = 5;
            homeSideColored.Layer.MaskedCorners = CACornerMask.MaxXMinYCorner | CACornerMask.MaxXMaxYCorner;
            
            homeSideReZone.Frame = new CGRect(homeSideColored.Frame.X - 5, yOfFieldView, 5, heightOfView);
            homeSideReZone.BackgroundColor = homeSecondary;
            
            // The green area fills the space between the two 5-point stripes. For width 375 it
            // runs from x 35 to 340, so it is 305 wide.
            fieldViewRedZone.Frame = new CGRect(awaySideMidColored.Frame.X + awaySideMidColored.Frame.Width, yOfFieldView, homeSideReZone.Frame.X - awaySideMidColored.Frame.Right, heightOfView);
            fieldViewRedZone.BackgroundColor = UIColor.Clear.FromHexString("03B768");

            UIView fullView = new UIView();
            nfloat fieldWidth = awaySideColored.Frame.Width + awaySideMidColored.Frame.Width + fieldViewRedZone.Frame.Width + homeSideColored.Frame.Width + homeSideReZone.Frame.Width;
            
            fullView.Frame = new CGRect(10, yOfFieldView, fieldWidth, heightOfView);
            
            UILabel awayShortName = new UILabel();
            // The label is built 100 wide and 20 tall, and its centre is placed on the end zone's
            // centre: x = 10 - 50 + 10 = -30, so the centre is at 20; y = 50 + 50 - 10 = 90, so
            // the centre is at 100. After rotating about that centre, the label fits upright in
            // the 20 by 100 end zone.
            awayShortName.Frame = new CGRect(awaySideColored.Frame.X - awaySideColored.Frame.Height/2  + 10, awaySideColored.Frame.Y + awaySideColored.Frame.Height/2 - 10, heightOfView, 20);
            awayShortName.Text = game.away.hashtag;
            awayShortName.TextColor = UIColor.White;
            awayShortName.Transform = CGAffineTransform.MakeRotation((float)-Math.PI/2);
            awayShortName.TextAlignment = UITextAlignment.Center;
            
            UILabel homeShortName = new UILabel();
            homeShortName.Frame = new CGRect(homeSideColored.Frame.X - homeSideColored.Frame.Height/2 + 10, homeSideColored.Frame.Y + homeSideColored.Frame.Height/2 - 10, heightOfView, 20);
            homeShortName.Text = game.home.hashtag;
            homeShortName.TextColor = UIColor.White;
            // The home label turns the opposite way from the away label, so each reads from its
            // own side of the field.
            homeShortName.Transform = CGAffineTransform.MakeRotation((float)(Math.PI / 2));
            homeShortName.TextAlignment = UITextAlignment.Center;
            
            thisView.AddSubviews(situationSummary, possessionTeamLogo, awaySideColored, awaySideMidColored, homeSideColored, homeSideReZone, fieldViewRedZone, homeShortName, awayShortName);
            // Nine lines split the green area into tenths, so no line is drawn on either goal
            // edge.
            for(int i = 1; i < 10; i++) {
                // let's skip the first one
                
                var tenth = fieldViewRedZone.Frame.Width / 10;
                
                UIImageView lineImageView = new UIImageView();
                // Lines are 1 point wide and inset 1 point at the top and bottom of the strip.
                lineImageView.Frame = new CGRect(fieldViewRedZone.Frame.X + tenth*i, yOfFieldView + 1, 1, heightOfView - 2);
                lineImageView.BackgroundColor = UIColor.White;
                
                thisView.AddSubview(lineImageView);
                
                UILabel label = new UILabel();
                // The 60-wide label starts 28 points left of the line, which roughly centres the
                // number on it near the bottom of the field.
                label.Frame = new CGRect(lineImageView.Frame.X - 28, fieldViewRedZone.Frame.Bottom - 23, 60, 30);
                label.TextColor = UIColor.White;
                label.BackgroundColor = UIColor.Clear;
                label.TextAlignment = UITextAlignment.Center;
                
                var yardline = 10*i;
                // Numbers count up toward midfield and then back down. For i = 1…9 this gives 10,
                // 20, 30, 40, 50, 40, 30, 20, 10.
                if (yardline > 50) {
                    yardline = 10*(10-i);
                }
                
                var attString = new NSMutableAttributedString($"{yardline}");
                nfloat adjustment = 1.8f;
                var attributes =  new UIStringAttributes() {
                    ForegroundColor = UIColor.White,
                    BackgroundColor = UIColor.Clear,
                    Font = UIFont.SystemFontOfSize(14f, UIFontWeight.Light),
                    KerningAdjustment = (float) adjustment,
                };
                attString.SetAttributes(attributes.Dictionary, new NSRange(0, attString.Length));
                label.AttributedText = attString;
                thisView.AddSubview(label);
            }
            
            // ballsPoss means the home team has the ball, and ballsTerrgory means the ball is on
            // the home team's side. string.Equals(null) is false, so a missing status counts as
            // away for both.
            bool ballsPoss = game.home.hashtag.Equals(status?.possession);
            bool ballsTerrgory = game.home.hashtag.Equals(status?.territory);
            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
            {
                ballsPoss = game.home.key.Equals(status?.possession);
                ballsTerrgory = game.home.key.Equals(status?.territory);
            }
            
            float yardLine = status?.yardline ?? 0;
            nfloat ballone = 0;
            nfloat firstdown = 0;
            
            UIImageView ballsView = new UIImageView();
            
            // The blue line sits at yardLine on the 0–100 scale, and the yellow line sits distance
            // yards from it at ballone. On the home side the reported yardline is flipped:
            // yardline 30 with distance 10 gives yardLine 70 and ballone 60. firstdown only
            // decides which side of the line the football icon goes.
            if (ballsTerrgory && ballsPoss) {
                yardLine = 100 - (status?.yardline ?? 0);
                ballone = yardLine - (status?.distance ?? 0);
                firstdown = yardLine + 2;
            }
            else if (!ballsTerrgory && !ballsPoss) {
                yardLine = status?.yardline ?? 0;
                ballone = yardLine + (float)(status?.distance ?? 0);
                firstdown = yardLine - 5;
            }
            else if (!ballsTerrgory && ballsPoss) {
                yardLine = status?.yardline ?? 0;
                ballone = yardLine - (float)(status?.distance ?? 0);
                // If the distance reaches past the left goal (for example yardline 5 with distance
                // 10 gives -5), the yellow line is hidden instead of being drawn off the field.
                if (ballone <= 0) {
                    ballsView.Hidden = true;
                }
                else
                {
                    ballsView.Hidden = false;
                }
                firstdown = yardLine + 2;
            }
            else {
                yardLine = 100 - (status?.yardline ?? 0);
                ballone = yardLine + (status?.distance ?? 0);
                firstdown = yardLine - 1;
                // Mirror case: on the home side, yardline 5 becomes 95, and distance 10 gives 105,
                // so the yellow line is hidden.
                if (ballone >= 100) {
                    ballsView.Hidden = true;
                }
                else
                {
                    ballsView.Hidden = false;
                }

            }
            
            UIImageView ballview = new UIImageView();
            // A scale value is turned into a position as green x plus green width times value/100.
            // With x 35 and width 305, yardLine 70 lands at 248.5.
            ballview.Frame = new CGRect(fieldViewRedZone.Frame.X + fieldViewRedZone.Frame.Width * (yardLine/100), yOfFieldView, 4, heightOfView);
            ballview.BackgroundColor = UIColor.Blue;
            thisView.AddSubview(ballview);
            
            ballsView.Frame = new CGRect(fieldViewRedZone.Frame.X + fieldViewRedZone.Frame.Width * ((float)ballone/100), yOfFieldView, 4, heightOfView);
            ballsView.BackgroundColor = UIColor.Yellow;
            thisView.AddSubview(ballsView);
            
            UIImageView footIconView = new UIImageView();
            footIconView.Image = UIImage.FromBundle("football");
            // The 16-point football icon is centred vertically in the strip (50 + 50 - 8 = 92) and
            // placed just left or just right of the blue line.
            if (firstdown < yardLine)
            {
                footIconView.Frame = new CGRect(ballview.Frame.X - 16, fieldViewRedZone.Frame.Height/2 + fieldViewRedZone.Frame.Y - 8, 16, 16);
            }
            else
            {
                footIconView.Frame = new CGRect(ballview.Frame.X + ballview.Frame.Width, fieldViewRedZone.Frame.Height/2 + fieldViewRedZone.Frame.Y - 8, 16, 16);
            }

            thisView.AddSubview(footIconView);
            
            // Only the height is fixed here; the width again comes from the class's thisView
            // member.
            thisView.Frame = new CGRect(0,0, this.thisView.Frame.Size.Width, 160);
            return thisView;
        }
    }
}
