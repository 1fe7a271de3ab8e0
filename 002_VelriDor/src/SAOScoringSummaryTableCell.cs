/*
 * A table cell that shows one scoring play's text beside away and home score labels, with the home
 * team's logo or a two-colour shape fallback. UpdateCell writes the text and the literal scores,
 * then picks the logo or the shapes. LayoutSubviews sizes everything from the current content
 * height.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Foundation;
using ObjCRuntime;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using UIKit;
using System.Threading.Tasks;
using CoreGraphics;

namespace VelriDor
{
    public class SAOScoringSummaryTableCell: UITableViewCell
    {
        public UILabel this_play;
        public UILabel home_score;
        public UILabel away_score;

        UIView line;
        CustomShapeView this_left;
        CustomShapeView this_right;
        public UIImageView this_logo;

        /// <summary>
        /// Same corner points as the play-by-play cell's fallback shapes; together they fill a
        /// 25×20 frame.
        /// </summary>
        CGPoint topLeft = new CGPoint(0, 0);
        CGPoint topRight = new CGPoint(16, 0);
        CGPoint bottomRight = new CGPoint(8, 20);
        CGPoint bottomLeft = new CGPoint(0, 20);

        CGPoint topLeft2 = new CGPoint(18, 0);
        CGPoint topRight2 = new CGPoint(24, 0);
        CGPoint bottomRight2 = new CGPoint(16, 20);
        CGPoint bottomLeft2 = new CGPoint(10, 20);

        public SAOScoringSummaryTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            ContentView.BackgroundColor = UIColor.White;
            this_play = new UILabel();
            this_play.Text = "";
            this_play.TextAlignment = UITextAlignment.Left;
            this_play.TextColor = Constants.Color.EBDarkText;
            this_play.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Regular);
            this_play.Lines = 2;

            home_score = new UILabel();
            home_score.Text = "";
            home_score.TextAlignment = UITextAlignment.Center;
            home_score.TextColor = Constants.Color.EBDarkText;
            home_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
            home_score.Lines = 1;

            away_score = new UILabel();
            away_score.Text = "";
            away_score.TextAlignment = UITextAlignment.Center;
            away_score.TextColor = Constants.Color.EBDarkText;
            away_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            away_score.Lines = 1;

            line = new UIView();
            line.BackgroundColor = Constants.Color.SAOTableBG;

            this_logo = new UIImageView();

            this_left = new CustomShapeView(topLeft, topRight, bottomRight, bottomLeft, Constants.Color.SAOTeam1, false, false);
            // The shapes start in the default team colours and are recoloured when UpdateCell
            // falls back to them.
            this_right = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam1Secondary, true, false);

            ContentView.AddSubviews(new UIView[] { line, this_play, this_logo, this_left, this_right, home_score, away_score });
        }

        /// <summary>
        /// The logo path needs logo URLs for both teams but only shows the home team's; a null game
        /// or a missing logo falls back to the shapes.
        /// </summary>
        public void UpdateCell(SAOGame game, string play)
        {
            this_play.Text = play;
            away_score.Text = "0";
            home_score.Text = "5";

            if (game?.away?.logo != null && game?.home?.logo != null)
            {
                this_logo.Hidden = false;
                this_left.Hidden = true;
                this_right.Hidden = true;
                // Cache lookup by exact URL; the first match is used.
                var vars = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.home.logo)).ToList();
                var count = vars.Count;
                if (count > 0)
                {
                    this_logo.Image = vars[0].image;
                }
                else
                {
                    // A blank image clears a reused cell's old logo, then the image view is passed
                    // to SAOImageManager.getTeamData on a thread-pool task.
                    this_logo.Image = new UIImage();
                    Task.Run(() =>
                    {
                        SAOImageManager.Instance.getTeamData(game.home.logo, this_logo);
                    });
                }
            }
            else
            {
                this_logo.Hidden = true;
                this_left.Hidden = false;
                this_right.Hidden = false;
                var color1 = Constants.Color.SAOTeam1;
                var color2 = Constants.Color.SAOTeam1Secondary;

                // Null-conditional access keeps the default colours when the game, team, colours
                // or value is missing.
                if (game?.home?.colors?.primary != null)
                {
                    color1 = UIColorExtensions.FromHexString(UIColor.Clear, game?.home?.colors?.primary, 1f);
                }

                if (game?.home?.colors?.secondary != null)
                {
                    color2 = UIColorExtensions.FromHexString(UIColor.Clear, game?.home?.colors?.secondary, 1f);
                }

                this_left.setColor(color1);
                this_right.setColor(color2);
            }

        }

        /// <summary>
        /// Example: for a 320×50 content view, the play text spans x 40–240 at full height, away
        /// sits at x 250 and home at x 285, both full height.
        /// </summary>
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1);

            // Shapes sit below the 20×20 logo slot at y 30; only one of the two is visible at a
            // time.
            this_left.Frame = new CGRect(0, 30, 25, 20);
            this_right.Frame = new CGRect(0, 30, 25, 20);

            this_logo.Frame = new CGRect(10, 15, 20, 20);
            this_play.Frame = new CGRect(40, 0, ContentView.Frame.Size.Width - 120, ContentView.Frame.Size.Height);

            away_score.Frame = new CGRect(ContentView.Frame.Size.Width - 70, 0, 35, ContentView.Frame.Size.Height);
            home_score.Frame = new CGRect(ContentView.Frame.Size.Width - 35, 0, 35, ContentView.Frame.Size.Height);
        }

        /// <summary>
        /// Nothing is reset here; UpdateCell sets text, scores and logo state on every call.
        /// </summary>
        public override void PrepareForReuse()
        {
            base.PrepareForReuse();

        }
    }
}
