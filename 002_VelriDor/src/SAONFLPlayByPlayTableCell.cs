/*
 * A table cell for one possession in a play-by-play list. The header shows the result text, a
 * plays/yards/time line, away and home scores, and the possessing team's logo or a two-colour
 * shape fallback. When the public `selected` flag is set, it also lists every play underneath.
 * UpdateCell fills all of this and writes the row's height into dataSource.rowHeights at the row
 * index, so dataSource must be assigned, and its array must reach that row, before the call. It
 * also sets isSummary, which LayoutSubviews then reads to choose between two header layouts.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Foundation;
using Newtonsoft.Json.Linq;
using ObjCRuntime;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using UIKit;
using System.Threading.Tasks;
using CoreGraphics;

namespace VelriDor
{
    public class SAONFLPlayByPlayTableCell: UITableViewCell
    {
        public UILabel time;
        public UILabel this_play;
        public UILabel this_summary;
        public UILabel home_score;
        public UILabel away_score;

        UIView line;
        CustomShapeView this_left;
        CustomShapeView this_right;
        public UIImageView this_logo;

        UIView plays;

        UIImageView arrow;

        /// <summary>
        /// Set by each UpdateCell call; LayoutSubviews hides the arrow and shifts the header 30
        /// points left when it is true.
        /// </summary>
        public bool isSummary = false;
        /// <summary>
        /// Set from outside the cell; UpdateCell reads it to choose between the expanded layout
        /// with the play list and the 50-point collapsed row.
        /// </summary>
        public bool selected = false;

        /// <summary>
        /// Corners of the first fallback shape: 16 wide at the top, 8 at the bottom, 20 tall.
        /// </summary>
        CGPoint topLeft = new CGPoint(0, 0);
        CGPoint topRight = new CGPoint(16, 0);
        CGPoint bottomRight = new CGPoint(8, 20);
        CGPoint bottomLeft = new CGPoint(0, 20);

        /// <summary>
        /// Corners of the second shape, a slanted strip from x 10 to 24 that leaves a 2-point gap
        /// beside the first; both fit the 25×20 frames set in LayoutSubviews.
        /// </summary>
        CGPoint topLeft2 = new CGPoint(18, 0);
        CGPoint topRight2 = new CGPoint(24, 0);
        CGPoint bottomRight2 = new CGPoint(16, 20);
        CGPoint bottomLeft2 = new CGPoint(10, 20);

        /// <summary>
        /// UpdateCell writes rowHeights[indexPath.Row] through this reference.
        /// </summary>
        public SAONFLPlayByPlayTableDataSource dataSource;

        public SAONFLPlayByPlayTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            ContentView.BackgroundColor = UIColor.White;
            this_play = new UILabel();
            this_play.Text = "";
            this_play.TextAlignment = UITextAlignment.Left;
            this_play.TextColor = Constants.Color.EBDarkText;
            this_play.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
            this_play.Lines = 0;

            this_summary = new UILabel();
            this_summary.Text = "";
            this_summary.TextAlignment = UITextAlignment.Left;
            this_summary.TextColor = Constants.Color.EBDarkGray;
            this_summary.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
            this_summary.Lines = 0;

            time = new UILabel();
            time.Text = "";
            time.TextAlignment = UITextAlignment.Left;
            time.TextColor = Constants.Color.EBDarkText;
            time.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            time.Lines = 1;

            home_score = new UILabel();
            home_score.Text = "";
            home_score.TextAlignment = UITextAlignment.Center;
            home_score.TextColor = Constants.Color.EBDarkText;
            home_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            home_score.Lines = 1;

            away_score = new UILabel();
            away_score.Text = "";
            away_score.TextAlignment = UITextAlignment.Center;
            away_score.TextColor = Constants.Color.EBDarkText;
            away_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            away_score.Lines = 1;

            arrow = new UIImageView();
            arrow.Image = UIImage.FromBundle("arrow_down");

            line = new UIView();
            line.BackgroundColor = Constants.Color.SAOTableBG;

            this_logo = new UIImageView();

            plays = new UIView();

            // Both shapes start with the default team colours; UpdateCell recolours them when it
            // uses the fallback.
            this_left = new CustomShapeView(topLeft, topRight, bottomRight, bottomLeft, Constants.Color.SAOTeam1, false, false);
            this_right = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam1Secondary, true, false);

            // The plays container gets a frame only when the cell is expanded.
            ContentView.AddSubviews(new UIView[] { line, arrow, plays, this_summary, this_play, this_logo, this_left, this_right, home_score, away_score });
        }

        /// <summary>
        /// Maps downs 1–4 to ordinal text; any other value, including 0, falls back to "1st".
        /// </summary>
        string getDown(long down){
            var retVal = "1st";
            switch (down)
            {
                case 1:
                    retVal = "1st";
                    break;
                case 2:
                    retVal = "2nd";
                    break;
                case 3:
                    retVal = "3rd";
                    break;
                case 4:
                    retVal = "4th";
                    break;
                default:
                    retVal = "1st";
                    break;
            }
            return retVal;
        }

		public void UpdateCell(SAOGame game,SAOPossession possession, NSIndexPath indexPath,bool summary = false, bool scoring_summary = false)
		{
            isSummary = summary;

            // The cell is reused, so a bold score font left over from an earlier possession is
            // reset before the points check below.
            home_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            away_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);

            // Removes play rows built by an earlier call before new ones are added.
            foreach (var subview in plays.Subviews){
                subview.RemoveFromSuperview();
            }
            // Expanded: each play adds a status line and a wrapped description, stacked downward
            // from the offset val.
            if (selected) // selected
            {
                arrow.Image = UIImage.FromBundle("arrow_up");
                int val = 0;

                // A plain summary lists plays last-first; every other mode, scoring summaries
                // included, lists them in their stored order.
                if (isSummary && !scoring_summary)
                {
                    for (var v = possession.plays.Count - 1; v >= 0; v--)
                    {
                        var play = possession.plays[v];
                        var this_status = new UILabel();
                        // Example: down 3 and distance 7 give "3rd & 7 at " followed by the
                        // territory and the yard line.
                        this_status.Text = getDown((long)play.status.down) + " & " + play.status.distance + " at " + play.status.territory + " " + play.status.yardline;
                        this_status.TextAlignment = UITextAlignment.Left;
                        this_status.TextColor = Constants.Color.EBDarkText;
                        this_status.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
                        this_status.Lines = 1;
                        this_status.Frame = new CGRect(10, val, ContentView.Frame.Size.Width - 20, 20);
                        plays.AddSubview(this_status);


                        var this_des = new UILabel();
                        this_des.Text = "(" + play.status.state + ") " + play.description;
                        this_des.TextAlignment = UITextAlignment.Left;
                        this_des.TextColor = Constants.Color.EBDarkText;
                        this_des.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
                        // A play worth more than zero points gets a bold description; null or
                        // non-positive points stay regular.
                        if (play.points != null)
                        {
                            if (play.points > 0)
                            {
                                this_des.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                            }
                        }
                        
                        this_des.Lines = 0;
                        // The 20-point height is a placeholder; SizeToFit replaces it with the
                        // wrapped text size, and that height drives the next offset.
                        this_des.Frame = new CGRect(10, val + 20, ContentView.Frame.Size.Width - 20, 20);
                        this_des.SizeToFit();
                        plays.AddSubview(this_des);
                        // Each play takes 20 for the status line, the description's height and a
                        // 5-point gap: a 30-high description advances val by 55.
                        val += 25 + (int)this_des.Frame.Size.Height;
                    }
                }
                else
                {
                    for (var v = 0; v < possession.plays.Count; v++)
                    {
                        var play = possession.plays[v];
                        var this_status = new UILabel();
                        this_status.Text = getDown((long)play.status.down) + " & " + play.status.distance + " at " + play.status.territory + " " + play.status.yardline;
                        this_status.TextAlignment = UITextAlignment.Left;
                        this_status.TextColor = Constants.Color.EBDarkText;
                        this_status.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
                        this_status.Lines = 1;
                        this_status.Frame = new CGRect(10, val, ContentView.Frame.Size.Width - 20, 20);
                        plays.AddSubview(this_status);

                        var this_des = new UILabel();
                        this_des.Text = "(" + play.status.state + ") " + play.description;
                        this_des.TextAlignment = UITextAlignment.Left;
                        this_des.TextColor = Constants.Color.EBDarkText;
                        this_des.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
                        // Scoring summaries leave every description regular, even for plays that
                        // scored.
                        if (!scoring_summary)
                        {
                            if (play.points != null)
                            {
                                if (play.points > 0)
                                {
                                    this_des.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                }
                            }
                        }
                        
                        this_des.Lines = 0;
                        this_des.Frame = new CGRect(10, val + 20, ContentView.Frame.Size.Width - 20, 20);
                        this_des.SizeToFit();

                        plays.AddSubview(this_des);
                        val += 25 + (int)this_des.Frame.Size.Height;
                    }
                }

                // The play list starts 40 points down, under the header row.
                plays.Frame = new CGRect(0, 40, ContentView.Frame.Size.Width, val);

                // Height is the 50-point header plus the list: two plays with 15-high descriptions
                // give val 80 and a row height of 130.
                dataSource.rowHeights[indexPath.Row] = 50 + val;
            }
            else
            {
                arrow.Image = UIImage.FromBundle("arrow_down");
                // A collapsed row is the header only.
                dataSource.rowHeights[indexPath.Row] = 50;
            }

            if (possession.result != null)
            {
                this_play.Text = possession.result;
            }
            else
            {
                // A possession with no result is shown as still "In Progress".
                this_play.Text = "In Progress";
            }
            // Example: 8 plays, 75 yards and the time value give "8 PLAYS, 75 YARDS, " followed by
            // that time.
            this_summary.Text = possession.summary.plays + " PLAYS, " + possession.summary.yards + " YARDS, " + possession.summary.time;
            away_score.Text = "" + possession.score.away;
            home_score.Text = "" + possession.score.home;

            // Positive points bold the possessing team's score and negative points bold the other
            // team's; zero or null leaves both regular.
            if (possession.summary.points != null)
            {
                if (possession.summary.points > 0)
                {
                    if (possession.possession.Equals(game.home.key))
                    {
                        home_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                    }
                    else
                    {
                        away_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                    }
                }
                else
                {
                    if (possession.summary.points < 0)
                    {
                        if (possession.possession.Equals(game.home.key))
                        {
                            away_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                        }
                        else
                        {
                            home_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                        }
                    }
                }
            }
            // Both shapes start hidden; with no possessing team they stay hidden, and the logo
            // view is not changed.
            this_left.Hidden = true;
            this_right.Hidden = true;
            SAOTeam thisTeam = null;
            if (possession.possession != null)
            {
                // Any key that is not the away team's is treated as the home team.
                if (possession.possession.Equals(game.away.key))
                {
                    thisTeam = game.away;
                }
                else
                {
                    thisTeam = game.home;
                }

                if (thisTeam?.logo != null)
                {
                    this_logo.Hidden = false;
                    this_left.Hidden = true;
                    this_right.Hidden = true;
                    // Looks up cached team images by exact logo URL; the first match is used.
                    var vars = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(thisTeam.logo)).ToList();
                    var count = vars.Count;
                    if (count > 0)
                    {
                        this_logo.Image = vars[0].image;
                    }
                    else
                    {
                        // A blank image clears any logo left from reuse, then the image view
                        // itself is passed to SAOImageManager.getTeamData on a thread-pool task.
                        this_logo.Image = new UIImage();
                        Task.Run(() =>
                        {
                            SAOImageManager.Instance.getTeamData(thisTeam.logo, this_logo);
                        });
                    }
                }
                else
                {
                    this_logo.Hidden = true;
                    this_left.Hidden = false;
                    this_right.Hidden = false;
                    // Without a logo, the two shapes show the team's hex colours; each colour
                    // falls back to the default when missing.
                    var color1 = Constants.Color.SAOTeam1;
                    var color2 = Constants.Color.SAOTeam1Secondary;

                    if(game != null){
                        if(thisTeam?.colors?.primary != null){
                            color1 = UIColorExtensions.FromHexString(UIColor.Clear, thisTeam?.colors?.primary, 1f);
                        }
                    }
                    if (game != null)
                    {
                        if (thisTeam?.colors?.secondary != null)
                        {
                            color2 = UIColorExtensions.FromHexString(UIColor.Clear, thisTeam?.colors?.secondary, 1f);
                        }
                    }

                    this_left.setColor(color1);
                    this_right.setColor(color2);
                }
            }

		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews();
            // One-point separator along the bottom edge, laid out again for each new row height.
            line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1);

            // Summary rows have no expand arrow, so the logo and texts start 30 points further
            // left.
            if(isSummary){
                arrow.Hidden = true;

                this_logo.Frame = new CGRect(10,10, 30, 30);
                // Text width is the content width minus 180, which leaves room for the 70-point
                // score columns on the right.
                this_play.Frame = new CGRect(50, 5, ContentView.Frame.Size.Width - 180, 25);
                this_summary.Frame = new CGRect(50, 20, ContentView.Frame.Size.Width - 180, 25);

                // Both shapes share one frame; their point sets place them side by side inside it.
                this_left.Frame = new CGRect(0,10, 25, 20);
                this_right.Frame = new CGRect(0, 10, 25, 20);
            }else{
                arrow.Hidden = false;
                arrow.Frame = new CGRect(10, 15, 20, 20);
                this_logo.Frame = new CGRect(40, 10, 30, 30);
                this_play.Frame = new CGRect(80, 5, ContentView.Frame.Size.Width - 180, 25);
                this_summary.Frame = new CGRect(80, 20, ContentView.Frame.Size.Width - 180, 25);

                this_left.Frame = new CGRect(40, 10, 25, 20);
                this_right.Frame = new CGRect(40, 10, 25, 20);
            }

			// Scores take the rightmost 70 points, away then home, each 35 wide and 50 tall to
			// match the header row.
			away_score.Frame = new CGRect(ContentView.Frame.Size.Width - 70, 0, 35, 50);
            home_score.Frame = new CGRect(ContentView.Frame.Size.Width - 35, 0, 35, 50);
		}

		/// <summary>
		/// No reset happens here: UpdateCell resets fonts, play rows, arrow and row height on each
		/// call, but `selected` keeps its value.
		/// </summary>
		public override void PrepareForReuse()
		{
			base.PrepareForReuse();
            
		}
	}
}
