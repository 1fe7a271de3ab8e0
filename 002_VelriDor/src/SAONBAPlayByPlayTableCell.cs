/*
 * Renders one play of a game's play-by-play as a table row. UpdateCell fills the labels from an
 * SAOPlay, works out which team the play belongs to, and shows either that team's logo or two
 * shapes in its colors. It then sizes the description label and writes that height into
 * dataSource.rowHeights for the row, so dataSource must be set before UpdateCell runs.
 * LayoutSubviews later places the separator and score columns using the description height that
 * UpdateCell left, so it depends on UpdateCell having run first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
	public class SAONBAPlayByPlayTableCell : UITableViewCell
	{
        public UILabel time;
		public UILabel this_play;
        public UILabel home_score;
        public UILabel away_score;
        UIView line;
        /// <summary>
        /// Two quadrilaterals drawn side by side in the team's primary and secondary colors, shown
        /// only when the team has no logo.
        /// </summary>
        CustomShapeView this_left, this_right;
        public UIImageView this_logo;
        UILabel awayTeam, homeTeam;
        NSIndexPath indexPath;
        UIView pitcherView;
        UILabel pitcherLabel;

        /// <summary>
        /// Corner points for the two shapes. The first spans x 0–16 at the top and 0–8 at the
        /// bottom. The second spans x 18–24 at the top and 10–16 at the bottom. Both are 20 tall,
        /// so they fit the 25 by 20 frames set in LayoutSubviews.
        /// </summary>
        CGPoint topLeft = new CGPoint(0, 0), topRight = new CGPoint(16, 0), bottomRight = new CGPoint(8, 20), bottomLeft = new CGPoint(0, 20),
            topLeft2 = new CGPoint(18, 0), topRight2 = new CGPoint(24, 0), bottomRight2 = new CGPoint(16, 20), bottomLeft2 = new CGPoint(10, 20);

        bool hasPitcher = false;
        public bool selected = false;
        public SAONBAPlayByPlayTableDataSource dataSource;
        /// <summary>
        /// Reset to 50 on every UpdateCell; the height the row actually gets is the one stored in
        /// dataSource.rowHeights.
        /// </summary>
        public float rowHeight = 50f;

        /// <summary>
        /// Creates every subview once per cell. Text, visibility and frames are filled in later by
        /// UpdateCell and LayoutSubviews. pitcherView groups pitcherLabel and the two team-name
        /// labels, and UpdateCell hides it on every call.
        /// </summary>
        public SAONBAPlayByPlayTableCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId) {

            ContentView.BackgroundColor = UIColor.White;

            this_play = new UILabel ();
            this_play.Text = "";
            this_play.TextAlignment = UITextAlignment.Left;
            this_play.TextColor = Constants.Color.EBDarkText;
            this_play.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Regular);
            this_play.Lines = 0;

            pitcherLabel = new UILabel();
            pitcherLabel.Text = "";
            pitcherLabel.TextAlignment = UITextAlignment.Left;
            pitcherLabel.TextColor = Constants.Color.EBDarkText;
            pitcherLabel.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Regular);
            pitcherLabel.Lines = 0;

            time = new UILabel ();
            time.Text = "";
            time.TextAlignment = UITextAlignment.Left;
            time.TextColor = Constants.Color.EBDarkText;
            time.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Regular);
            time.Lines = 1;

            home_score = new UILabel ();
            home_score.Text = "";
            home_score.TextAlignment = UITextAlignment.Center;
            home_score.TextColor = Constants.Color.EBDarkText;
            home_score.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Regular);
            home_score.Lines = 1;

            away_score = new UILabel ();
            away_score.Text = "";
            away_score.TextAlignment = UITextAlignment.Center;
            away_score.TextColor = Constants.Color.EBDarkText;
            away_score.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Regular);
            away_score.Lines = 1;


            pitcherView = new UIView();
            pitcherView.AddSubview(pitcherLabel);

            awayTeam = new UILabel ();
            awayTeam.TextAlignment = UITextAlignment.Center;
            awayTeam.TextColor = Constants.Color.EBDarkText;
            awayTeam.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Semibold);
            awayTeam.Lines = 1;
            pitcherView.AddSubview(awayTeam);

            homeTeam = new UILabel ();
            homeTeam.TextAlignment = UITextAlignment.Center;
            homeTeam.TextColor = Constants.Color.EBDarkText;
            homeTeam.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Semibold);
            homeTeam.Lines = 1;
            pitcherView.AddSubview(homeTeam);


            line = new UIView ();
            line.BackgroundColor = Constants.Color.SAOTableBG;

            this_logo = new UIImageView ();

            this_left = new CustomShapeView (topLeft, topRight, bottomRight, bottomLeft, Constants.Color.SAOTeam1, false, false);
            this_right = new CustomShapeView (topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam1Secondary, true, false);
            // Later entries in this array are drawn above earlier ones, so the separator sits at
            // the back and the two score labels are on top.
            ContentView.AddSubviews (new UIView[] { line, time, this_logo, pitcherView, this_play, this_left, this_right, home_score, away_score });

        }

        /// <summary>
        /// Called for each row that is shown. Because cells are reused, it starts by restoring
        /// regular fonts and hiding pitcherView, so bold text or visibility left over from an
        /// earlier play does not carry over.
        /// </summary>
        public void UpdateCell(SAOGame game, SAOPlay play, NSIndexPath row, UITableView tableView)
        {
                away_score.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Regular);
                home_score.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Regular);
                this_play.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Regular);

            pitcherView.Hidden = true;
            hasPitcher = false;
        
            indexPath = row;
            rowHeight = 50f;
			this_play.Text = play.description;
            away_score.Text = play.score.away.ToString();
            home_score.Text = play.score.home.ToString();
            SAOTeam thisTeam = null;

            // A play whose team equals the away key is shown as the away team's play. Any other
            // non-null team value is treated as the home team's. If play.team is null, thisTeam
            // stays null and the logo and both shapes are hidden.
            if(play?.team != null){
                if(play.team.Equals(game?.away?.key)){
                    thisTeam = game?.away;
                    if(play != null){
                        if(play.points != null){
                            // Only a play with points above zero bolds the scoring side's score
                            // and the description. Null or zero points leave the regular font in
                            // place.
                            if(play.points > 0){
                                away_score.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Bold);
                                this_play.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Bold);
                            }
                        }
                    }
                }else {
                    thisTeam = game?.home;
                    if(play != null){
                        if(play.points != null){
                            if(play.points > 0){
                                home_score.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Bold);
                                this_play.Font = UIFont.SystemFontOfSize (12f, UIFontWeight.Bold);
                            }
                        }
                    }
                }
            }

            if(thisTeam != null){
                if(thisTeam?.logo != null){
                    this_logo.Hidden = false;
                    this_left.Hidden = true;
                    this_right.Hidden = true;
                    // Looks up the logo URL in the shared image cache and uses the first match it
                    // finds.
                    var imagesFound = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(thisTeam?.logo)).ToList();
                    if (imagesFound.Count > 0)
                    {
                        this_logo.Image = imagesFound[0].image;
                    }
                    else
                    {
                        // Shows a blank image at once, then starts the fetch on a background task
                        // without waiting for it. The image view is passed to the fetch so the
                        // manager can put the downloaded image into it.
                        this_logo.Image = new UIImage();
                        var queue = Task.Run(() =>
                        {
                            SAOImageManager.Instance.getTeamData(thisTeam?.logo, this_logo);
                        });
                    }
                } else {
                    this_logo.Hidden = true;
                    this_left.Hidden = false;
                    this_right.Hidden = false;
                    // Fallback colors, kept when the game is null or the team has no primary or
                    // secondary color.
                    var teamColor = Constants.Color.SAOTeam1;
                    var teamSecondaryColor = Constants.Color.SAOTeam1Secondary;

                    if(game != null){
                        if(thisTeam?.colors?.primary != null){
                            // Turns the hex string into a color with alpha 1.
                            teamColor = UIColor.Clear.FromHexString(thisTeam?.colors?.primary, 1);
                        }
                    }

                    if(game != null){
                        if(thisTeam?.colors?.secondary != null){
                            teamSecondaryColor = UIColor.Clear.FromHexString(thisTeam?.colors?.secondary, 1);
                        }
                    }

                    this_left.setColor(teamColor);
                    this_right.setColor(teamSecondaryColor);
                }
            } else {
                this_logo.Hidden = true;
                this_left.Hidden = true;
                this_right.Hidden = true;
            }

            time.Hidden = false;
            time.Frame = new CGRect (10, 0, 40, 50);

            time.Text = play?.status?.time;

            this_logo.Frame = new CGRect (55, 15, 20, 20);

            // The label starts 90 points in and is 170 narrower than the table, which leaves 80
            // points on the right for the score columns. For example, a table 375 wide gives a
            // label 205 wide. SizeToFit then changes the height to fit the wrapped text.
            this_play.Frame = new CGRect (90, 0, tableView.Frame.Size.Width - 170, 50);
            this_play.SizeToFit ();

            // Text shorter than 40 points keeps the fixed 50-point row. Taller text gets 10 points
            // of padding, so a fitted height of 44 becomes 54.
            if (this_play.Frame.Size.Height < 40)
            {
                this_play.Frame = new CGRect(90, 0, tableView.Frame.Size.Width - 170, 50);
            }
            else
            {
                this_play.Frame = new CGRect(90, 0, tableView.Frame.Size.Width - 170, this_play.Frame.Size.Height + 10);
            }
            // Stores the final height under this row's index in the data source's rowHeights.
            dataSource.rowHeights[indexPath.Row] = (float)this_play.Frame.Size.Height;


        }

        /// <summary>
        /// Puts the away column 70 points from the right edge and the home column 35 points from
        /// it, each 35 wide, above the team labels' 30-point band. The score labels and separator
        /// take their height from the description label, so they match the row height UpdateCell
        /// recorded.
        /// </summary>
        public override void LayoutSubviews ()
        {
            base.LayoutSubviews ();
            homeTeam.Frame = new CGRect (ContentView.Frame.Size.Width - 35, 0, 35, 30);
            awayTeam.Frame = new CGRect (ContentView.Frame.Size.Width - 70, 0, 35, 30);
            this_left.Frame = new CGRect (0, 30, 25, 20);
            this_right.Frame = new CGRect (0, 30, 25, 20);
            // Draws a one-point separator along the bottom of the description's height.
            line.Frame = new CGRect (0, this_play.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1);
            away_score.Frame = new CGRect (ContentView.Frame.Size.Width - 70, 0, 35, (this_play.Frame.Size.Height));
            home_score.Frame = new CGRect (ContentView.Frame.Size.Width - 35, 0, 35, (this_play.Frame.Size.Height));
        }

        public override void PrepareForReuse ()
        {
            base.PrepareForReuse ();
        }
    }
}
