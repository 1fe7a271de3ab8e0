/*
 * Builds one header view for a game: slanted shapes in each team's colours at both edges, logos,
 * mascot names and a centred two-line date and time. Positions are computed from the caller's
 * frame width, so home elements mirror away ones from the right edge. Logos come from
 * SAOImageManager's cached team images when present; otherwise a blank image is shown and the
 * fetch is handed to a background task. The returned view is the instance's own matchupView field.
 */
using CoreGraphics;
using Foundation;
using System;
using System.Linq;
using System.Threading.Tasks;
using UIKit;
using JallaTra.Core.Models;

namespace ZenteTec
{
    public class SAOMatchupHeader
    {
        private CustomShapeView home_primary;
        private CustomShapeView home_secondary;
        private CustomShapeView away_primary;
        private CustomShapeView away_secondary;
        UIView matchupView = new UIView();
        UILabel away_hashtag = new UILabel();
        UILabel away_mascot = new UILabel();
        UILabel away_record = new UILabel();
        UILabel home_hashtag = new UILabel();
        UILabel home_mascot = new UILabel();
        UILabel home_record = new UILabel();
        UIImageView away_logo = new UIImageView();
        UIImageView home_logo = new UIImageView();
        UILabel gamedate = new UILabel();
        UILabel channel = new UILabel();

        public SAOMatchupHeader()
        {

        }

        /// <summary>
        /// Cuts to the first maxLength characters, e.g. ("Patriots", 3) gives "Pat"; shorter
        /// strings come back unchanged, and a null input throws.
        /// </summary>
        public static string Truncate(string input, int maxLength)
        {
            if (input.Length > maxLength) return input.Substring(0, maxLength);
            return input;
        }

        public UIView getMatchupView(SAOGame thisGame, CGRect Frame)
        {
            UIView separator = new UIView();
            separator.BackgroundColor = Constants.Color.SAOLightGray;
            separator.Frame = new CGRect(0, 0, Frame.Size.Width, 1);
            matchupView.AddSubview(separator);

            // Corner points for the away shapes, in a space 67 points tall.
            CGPoint p00 = new CGPoint(0, 0);
            CGPoint p10 = new CGPoint(46, 0);
            CGPoint p11 = new CGPoint(0, 67);
            CGPoint p01 = new CGPoint(0, 67);
            CGPoint p20 = new CGPoint(48, 0);
            CGPoint p30 = new CGPoint(54, 0);
            CGPoint p21 = new CGPoint(8, 67);
            CGPoint p31 = new CGPoint(2, 67);
            // Both sides default to the same SAOTeam1 colours; each hex string present in a team's
            // colours overrides its own slot independently.
            UIColor awayPrimary = Constants.Color.SAOTeam1;
            UIColor awaySecondary = Constants.Color.SAOTeam1Secondary;
            UIColor homePrimary = Constants.Color.SAOTeam1;
            UIColor homeSecondary = Constants.Color.SAOTeam1Secondary;
            if (thisGame?.away?.colors?.primary != null)
             awayPrimary = UIColorExtensions.FromHexString(UIColor.Clear, thisGame?.away?.colors?.primary, 1);
             if (thisGame?.away?.colors?.secondary != null)
                awaySecondary = UIColorExtensions.FromHexString(UIColor.Clear, thisGame?.away?.colors?.secondary, 1);
             if (thisGame?.home?.colors?.primary != null)
                homePrimary = UIColorExtensions.FromHexString(UIColor.Clear, thisGame?.home?.colors?.primary, 1);
             if (thisGame?.home?.colors?.secondary != null)
                homeSecondary = UIColorExtensions.FromHexString(UIColor.Clear, thisGame?.home?.colors?.secondary, 1);
            // Home points mirror the away set left to right, so the diagonal edges on the two
            // sides slope in opposite directions.
            CGPoint o00 = new CGPoint(0, 0);
            CGPoint o10 = new CGPoint(46, 0);
            CGPoint o11 = new CGPoint(46, 67);
            CGPoint o01 = new CGPoint(46, 67);
            CGPoint o20 = new CGPoint(0, 0);
            CGPoint o30 = new CGPoint(6, 0);
            CGPoint o21 = new CGPoint(52, 67);
            CGPoint o31 = new CGPoint(46, 67);
            home_primary = new CustomShapeView(o00, o10, o11, o01, homePrimary, false, false);
            home_secondary = new CustomShapeView(o20, o30, o21, o31, homeSecondary, false, true);
            // Anchored to the right edge: with a width of 375, the primary shape starts at x 329
            // and the secondary at x 321.
            home_primary.Frame = new CGRect(Frame.Size.Width - 46, 0, 46, 88); //define width of home team shape (CustomShapeView)
            home_secondary.Frame = new CGRect(Frame.Size.Width - 54, 0, 52, 88); //define width of home team shape (CustomShapeView)
            matchupView.AddSubview(home_primary);
            matchupView.AddSubview(home_secondary);

            away_primary = new CustomShapeView(p00, p10, p11, p01, awayPrimary, false, false);
            away_secondary = new CustomShapeView(p20, p30, p21, p31, awaySecondary, false, false);
            away_primary.Frame = new CGRect(0, 0, 46, 88); //define width of away team shape (CustomShapeView)
            away_secondary.Frame = new CGRect(0, 0, 54, 88); //define width of away team shape (CustomShapeView)
            matchupView.AddSubview(away_primary);
            matchupView.AddSubview(away_secondary);

            // Away text sits at x 56, just past the 54-point shapes; home text uses Width minus
            // 156, so its 100-point box ends 56 points from the right, e.g. x 219 to 319 for width
            // 375.
            away_hashtag.Frame = new CGRect(56, 16, 100, 28);
            home_hashtag.Frame = new CGRect(Frame.Size.Width - 156, 16, 100, 28);
            away_mascot.Frame = new CGRect(56, 0, 100, 67);
            home_mascot.Frame = new CGRect(Frame.Size.Width - 156, 0, 100, 67);
            away_record.Frame = new CGRect(56, 65, 100, 12);
            home_record.Frame = new CGRect(Frame.Size.Width - 156, 65, 100, 12);
            // Centred 60-point box: x is half the width minus 30.
            gamedate.Frame = new CGRect((Frame.Size.Width/2)-30, 20, 60, 30);

            away_mascot.Text = thisGame?.away?.mascot;
            away_mascot.TextColor = Constants.Color.EBDarkText;
            away_mascot.TextAlignment = UITextAlignment.Left;
            away_mascot.Font = UIFont.BoldSystemFontOfSize(15);
            matchupView.AddSubview(away_mascot);

            home_mascot.Text = thisGame?.home?.mascot;
            home_mascot.TextColor = Constants.Color.EBDarkText;
            home_mascot.TextAlignment = UITextAlignment.Right;
            home_mascot.Font = UIFont.BoldSystemFontOfSize(15);
            matchupView.AddSubview(home_mascot);

            // Starts empty and stays empty unless the game has a state; two lines hold the date
            // and the time.
            gamedate.Text = "";
            gamedate.TextColor = Constants.Color.EBDarkText;
            gamedate.TextAlignment = UITextAlignment.Center;
            gamedate.Font = UIFont.SystemFontOfSize(12);
            gamedate.Lines = 2;
            matchupView.AddSubview(gamedate);

            // Logos are added only when both teams have one; otherwise neither image view is
            // placed.
            if (thisGame?.away?.logo != null)
            {
                if (thisGame?.home?.logo != null)
                {
                    // Cache lookup by exact teamurl match; the first hit is used.
                    var selectedObject = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(thisGame.home.logo)).ToList();
                    if (selectedObject.Count > 0)
                    {
                        home_logo.Image = selectedObject[0].image;
                    }
                    else
                    {
                        // On a miss, an empty placeholder image is shown at once and getTeamData
                        // receives the image view on a thread-pool task, so this method returns
                        // without waiting.
                        home_logo.Image = new UIImage();
                        Task.Run(() =>
                        {
                            SAOImageManager.Instance.getTeamData(thisGame.home.logo, home_logo);
                        });
                    }

                    selectedObject = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(thisGame.away.logo)).ToList();
                    if (selectedObject.Count > 0)
                    {
                        away_logo.Image = selectedObject[0].image;
                    }
                    else
                    {
                        away_logo.Image = new UIImage();
                        Task.Run(() =>
                        {
                            SAOImageManager.Instance.getTeamData(thisGame.away.logo, away_logo);
                        });
                    }

                    // A y of 15.5 centres the 36-point logo in the 67-point band: (67 - 36) / 2.
                    away_logo.Frame = new CGRect(10, 15.5, 36, 36);
                    home_logo.Frame = new CGRect(Frame.Size.Width - 46, 15.5, 36, 36);
                    matchupView.AddSubview(home_logo);
                    matchupView.AddSubview(away_logo);
                }
            }

            if (thisGame?.state != null)
            {
                // The game date is a Unix timestamp, formatted as month/day over the 12-hour time,
                // e.g. 9/07 above 1:05 PM.
                DateTime dt = AppHelper.UnixTimeStampToDateTime(thisGame.date);
                gamedate.Text = dt.ToString("M/dd") + "\n" + dt.ToString("h:mm tt");
            }
            return matchupView;
        }
    }
}
