/*
 * Renders one futures row in a table: a player's headshot and name, or a team's logo, name or
 * color shapes, beside a box showing the best available odds and that book's icon. The owner calls
 * UpdateCell for each row it binds, which picks the best odds pair, fills the cached images or
 * starts background loads, and rebuilds the odds view. LayoutSubviews then places everything at
 * fixed frames. The stored odds pair is shared state: the tap handler and each background image
 * load read it later, so a reused cell acts on its current row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
	/// <summary>
	/// Cells are reused, so UpdateCell hides and resets the optional views on every call rather
	/// than relying on PrepareForReuse.
	/// </summary>
	public class SAOFuturesTableCell: UITableViewCell
	{

        public UILabel player_name, team_name;
        public UIImageView headshot, team_logo, arrow_down;
        public UIView line, bestOdds;
        UIView bestOddsView;
        UIImageView bestBookImage;
        UIButton bestOddsButton;
        /// <summary>
        /// Replaced on each UpdateCell call; its reference identity tells pending image loads
        /// whether the cell still shows the row that started them.
        /// </summary>
        VIOddsPair oddsPair;
        public SAOFuturesTableDataSource dataSource;
        /// <summary>
        /// Kept from the last UpdateCell so the button handler can pass it on when tapped.
        /// </summary>
        private Dictionary<string, SAOGibObject> oddsCompareGib;
        protected readonly ISettingsManager SettingsManager = new SettingsManager();
        
        //primary colors
        CGPoint topLeft = new CGPoint(0, 0);
        /// <summary>
        /// Four corner points for the primary team-color shape, in the shape's own coordinates,
        /// spanning 22 points wide and 44 tall.
        /// </summary>
        CGPoint topRight = new CGPoint(22, 0);
        CGPoint bottomRight = new CGPoint(0, 44);
        CGPoint bottomLeft = new CGPoint(0, 44);
        
        //secondary colors
        CGPoint topLeft2 = new CGPoint(24, 0);
        /// <summary>
        /// Corners of the secondary shape: a narrow slanted band, 3 points wide, whose top sits at
        /// x 24 to 27 and whose bottom sits at x 2 to 5.
        /// </summary>
        CGPoint topRight2 = new CGPoint(27, 0);
        CGPoint bottomRight2 = new CGPoint(5, 44);
        CGPoint bottomLeft2 = new CGPoint(2, 44);
        CustomShapeView team_primary, team_secondary;
        /// <summary>
        /// These persist across reuse, so a team with no primary or secondary hex gets the color
        /// this cell last applied.
        /// </summary>
        UIColor team_primary_color = Constants.Color.SAOTeam1;
        UIColor team_secondary_color = Constants.Color.SAOTeam1Secondary;

        public SAOFuturesTableCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId)
        {
            team_name = new UILabel ();
            team_name.Text = ("");
            team_name.TextAlignment = UITextAlignment.Left;
            team_name.TextColor = Constants.Color.EBDarkText;
            team_name.Font = UIFont.SystemFontOfSize (12, UIFontWeight.Bold);
            team_name.Lines = 2;

            player_name = new UILabel();
            player_name.Text = ("");
            player_name.TextAlignment = UITextAlignment.Left;
            player_name.TextColor = Constants.Color.EBDarkText;
            player_name.Font = UIFont.SystemFontOfSize (12, UIFontWeight.Bold);
            player_name.Lines = 2;

            bestOdds = new UIView ();

            headshot = new UIImageView ();
            headshot.Image = UIImage.FromBundle ("player_portrait_dark");
            headshot.Layer.CornerRadius = 20;
            headshot.Layer.MasksToBounds = true;
            headshot.Layer.ShouldRasterize = true;

            arrow_down = new UIImageView();
            arrow_down.Image = UIImage.FromBundle("golf_arrow_down");

            team_logo = new UIImageView();

            bestOddsView = new UIView();
            bestOddsView.Layer.BorderColor = Constants.Color.SAOMediumGray.CGColor;
            bestOddsView.Layer.BorderWidth = 1;
            bestOddsView.Layer.CornerRadius = 3;
            bestOddsView.Layer.MasksToBounds = true;

            team_primary = new CustomShapeView(topLeft, topRight, bottomRight, bottomLeft, team_primary_color, false, false);
            team_secondary = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, team_secondary_color, false, false);
            
            bestBookImage = new UIImageView();

            bestOddsButton = new UIButton();

            // bestOdds is only a placeholder here; UpdateCell removes it and adds a freshly built
            // view on top.
            bestOddsView.AddSubviews(bestOdds, bestBookImage, bestOddsButton);

            line = new UIView(); line.BackgroundColor = Constants.Color.SAOLightGray;

            ContentView.BackgroundColor = UIColor.White;
            ContentView.AddSubviews(player_name, headshot, bestOddsView, arrow_down, line, team_name, team_logo, team_primary, team_secondary);

            // oddsPair is read when the button is tapped, not when the handler is attached, so
            // each tap uses the pair from the most recent UpdateCell.
            bestOddsButton.TouchUpInside += (sender, e) =>
            {
                string bookname = oddsPair?.topBook?.name?.ToLower();
                openAffiliatePage(bookname, oddsCompareGib, oddsPair?.top);
            };
        }

        /// <summary>
        /// A new compare widget is created on every tap only to run its affiliate-opening logic
        /// with the chosen book, the gib map and the top odds.
        /// </summary>
        private void openAffiliatePage(string bookname, Dictionary<string, SAOGibObject> oddsCompareGib, SAOOdds theseOdds = null)
        {
            SAOOddsCompareWidgetView compareView = new SAOOddsCompareWidgetView();
            compareView.openAffiliatePage(bookname, oddsCompareGib, theseOdds, "over");
        }

        public void UpdateCell(UITableView tableview, SAOOdds prop, List<SAOBookObject> books, Dictionary<string, SAOGibObject> gib)
        {
            //save our gibs
            oddsCompareGib = gib;
            //hide all
            headshot.Hidden = true;
            player_name.Hidden = true;
            team_name.Hidden = true;
            team_logo.Hidden = true;
            team_primary.Hidden = true;
            team_secondary.Hidden = true;
            bestBookImage.BackgroundColor = UIColor.Clear;
            bestBookImage.Image = new UIImage();

            oddsPair = new VIOddsPair();
            // A prop value of 0 selects the moneyline market; any other value, such as 210.5,
            // selects the total market.
            if (prop.value == 0)
                oddsPair = DataManager.Manager.getBestFuturesOdds(prop, books, "moneyline");
            else oddsPair = DataManager.Manager.getBestFuturesOdds(prop, books, "total");
            // The loads below fill their view only while the cell still shows this row.
            var shownPair = oddsPair;
            
            // Player props take precedence; the team branch runs only when there is no player.
            if (prop?.player != null)
            {
                headshot.Hidden = false;
                player_name.Hidden = false;

                player_name.Text = (prop.player.first_name + "\n" + prop.player.last_name);
                headshot.Image = UIImage.FromBundle("player_portrait_dark");

                // Looks up the image cache by the player's xml_id and uses the first match; with
                // no match, the default portrait stays until the background load fills in.
                List<SAOPlayerImage> getImage = SAOImageManager.Instance.allPlayerImages.Where(arg => arg.xml_id.Equals(prop.player.xml_id)).ToList();
                if (getImage.Count > 0)
                    headshot.Image = getImage[0].headshot;
                else
                {
                    //load from network
                    headshot.Image = UIImage.FromBundle("player_portrait_dark"); //default player color
                    //load pregame image from network
                    Task.Run(() => {
                        // The closure compares the cell's current pair with the one captured for
                        // this row, so a headshot that arrives after reuse is not shown on a
                        // different row.
                        SAOImageManager.Instance.getPlayerData(prop.player.xml_id, DataManager.Manager.PreferredSport.Hashtag.ToLower(), headshot, null, () => oddsPair == shownPair);
                    });
                }
            }
            else if (prop?.team != null)
            {
                team_name.Hidden = false;
                team_name.Text = prop.team.city + "\n" + prop.team.mascot;

                // With a logo URL the logo is shown; without one, the two color shapes stand in
                // for it.
                if (prop.team?.logo != null)
                {
                    team_logo.Hidden = false;

                    // Logos are matched by URL; a miss blanks the view so a reused cell does not
                    // keep the previous team's logo while loading.
                    List<SAOTeamImage> getLogo = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(prop.team.logo)).ToList();
                    if (getLogo.Count > 0)
                        team_logo.Image = getLogo[0].image;
                    else
                    {
                        //load from network
                        team_logo.Image = new UIImage();

                        Task.Run(() => {
                            SAOImageManager.Instance.getTeamData(prop.team.logo, team_logo, () => oddsPair == shownPair);
                        });
                    }
                }
                else
                {
                    team_primary.Hidden = false;
                    team_secondary.Hidden = false;
                    if (prop.team?.colors?.primary != null)
                        team_primary_color =
                            UIColor.Clear.FromHexString(prop.team?.colors?.primary, 1.0f);
                    if (prop.team?.colors?.secondary != null)
                        team_secondary_color =
                            UIColor.Clear.FromHexString(prop.team?.colors?.secondary, 1.0f);

                    team_primary.setColor(team_primary_color);
                    team_secondary.setColor(team_secondary_color);
                }
            }
            
            //set book images
            bestBookImage.BackgroundColor = UIColor.Clear.FromHexString(oddsPair?.topBook?.color, 1.0f);
            bestBookImage.Layer.CornerRadius = 3;
            bestBookImage.Layer.MasksToBounds = true;
            // When topBook is null the icon argument is null, no cached entry matches, and the
            // else branch is skipped, so the icon stays blank.
            List<SAOBookIconImage> getBookIcon = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(oddsPair?.topBook?.icon)).ToList();
            if (getBookIcon.Count > 0)
                bestBookImage.Image = getBookIcon[0].book;
            else if (oddsPair?.topBook?.icon != null)
            {
                bestBookImage.Image = new UIImage();

                Task.Run(() => {
                    // Passes the captured pair's icon rather than the field, so the load requests
                    // the icon for the row it was started for.
                    SAOImageManager.Instance.getBookIcon(bestBookImage, shownPair?.topBook?.icon, () => oddsPair == shownPair);
                });
            }

            SAOMatchupsTrends trends = new SAOMatchupsTrends(null);
            // The old odds view is removed before a new one is built, so repeated updates do not
            // stack views.
            bestOdds.RemoveFromSuperview();
            // Uses the same value test as the odds lookup, so the displayed view matches the
            // market used to choose the pair.
            if (prop.value == 0) //moneyline
                bestOdds = trends.getBestFuturesMoneyline(new CGRect(0, 0, 120, 40), oddsPair.top);
            else
                bestOdds = trends.getBestTotal(new CGRect(0, 0, 120, 40), oddsPair.top);
            bestOddsView.AddSubview(bestOdds);
            // The new view is added above the button; with interaction off, touches fall through
            // to the button beneath it.
            bestOdds.UserInteractionEnabled = false;
        }

        public override void LayoutSubviews()
		{
			base.LayoutSubviews ();

            // Player and team labels share one frame because only one of them is visible at a
            // time.
            player_name.Frame = new CGRect(58, 0, 95, 60);
            team_name.Frame = new CGRect(58, 0, 95, 60);
            headshot.Frame = new CGRect(10, 10, 40, 40);
            team_logo.Frame = new CGRect(10, 10, 40, 40);

            // The 15-point arrow sits 25 points from the right edge; y 22.5 puts its center at 30,
            // the middle of the 60-point-tall labels.
            arrow_down.Frame = new CGRect(ContentView.Frame.Size.Width - 25, 22.5, 15, 15);

            line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1);
            // The odds box starts at the horizontal midpoint, for example at x 187.5 when the
            // content is 375 wide.
            bestOddsView.Frame = new CGRect(ContentView.Frame.Size.Width / 2, 10, 120, 40);

            // In the 120-wide box, the book icon takes the right 40 points (x 80 to 120) and the
            // odds view takes the left 80.
            bestBookImage.Frame = new CGRect(bestOddsView.Frame.Size.Width - 40, 0, 40, 40);
            bestOdds.Frame = new CGRect(0, 0, bestOddsView.Frame.Size.Width - 40, 40);

            if(team_primary != null && team_secondary != null)
            {
                team_primary.Frame = new CGRect(0, 8, 34, 44);
                team_secondary.Frame = new CGRect(0, 8, 47, 44);
            }

            // The button covers the whole 120 by 40 box, so a tap anywhere on the odds or the icon
            // opens the affiliate page.
            bestOddsButton.Frame = new CGRect(0, 0, 120, 40);
        }

        /// <summary>
        /// Adds nothing beyond the base call; all per-row reset happens at the start of UpdateCell.
        /// </summary>
        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }
}
