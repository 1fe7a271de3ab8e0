/*
 * Draws one pick as a bordered card view on the single-game parlay screen. It uses the same
 * type-driven fill as the bet-slip cell, with smaller fonts and frames sized from the view's own
 * width. UpdateCell stores the pick, clears the labels and hides both image views, then branches
 * on type and, for game lines, on whether the stat contains total, spread or moneyline. Cached
 * images from SAOImageManager are used when present; otherwise each background fetch gets a
 * predicate that stays true only while thisProp is still the pick it started for. LayoutSubviews
 * reads thisProp and isTotal, so UpdateCell needs to run before layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace ZenteTec
{
    public class SAOSingleGameProp : UIView
    {
		public UIView odds_box = new UIView();
		public UILabel player_name = new UILabel();
		public UILabel book_name = new UILabel();
		public UILabel prop_name = new UILabel();
		public UIImageView headshot = new UIImageView();
		public UIImageView book_icon = new UIImageView();
        public UIImageView logo = new UIImageView();
		public UILabel line = new UILabel();
		public UILabel odds = new UILabel();
        /// <summary>
        /// Gets an empty background image and rounded corners. LayoutSubviews places it at the same
        /// origin as the odds label.
        /// </summary>
        public UIButton bet_now = new UIButton();
    
		/// <summary>
		/// Tinted, rounded backdrop that LayoutSubviews stretches over the whole card. It is added
		/// first, so it sits behind the other subviews.
		/// </summary>
		public UIView view = new UIView();

        public SAOParlayMarket thisProp;
        public SAOGame thisGame;

        /// <summary>
        /// Set for game-line totals so LayoutSubviews can start the labels at the left edge instead
        /// of beside the icon.
        /// </summary>
        public bool isTotal = false;

        /// <summary>
        /// A 1-point light-gray border outlines the card; the labels and images are styled once
        /// here and filled by UpdateCell.
        /// </summary>
        public SAOSingleGameProp() : base()
        {
            Layer.BorderWidth = 1;
            Layer.BorderColor = SAOColors.SAOLightGray.CGColor;

            player_name.Text = "";
            player_name.TextAlignment = UITextAlignment.Left;
            player_name.TextColor = SAOColors.SAOLightBlack;
            player_name.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
            player_name.Lines = 1;

            prop_name.Text = "";
            prop_name.TextAlignment = UITextAlignment.Left;
            prop_name.TextColor = UIColor.Clear.FromHexString("A5A6A7");
            prop_name.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
            prop_name.Lines = 1;

            line.Text = "";
            line.TextAlignment = UITextAlignment.Center;
            line.TextColor = SAOColors.SAOLightBlack;
            line.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Bold);
            line.Lines = 1;

            odds.Text = "";
            odds.TextAlignment = UITextAlignment.Center;
            odds.TextColor = SAOColors.SAOLightBlack;
            odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
            odds.Lines = 1;

            book_name.TextColor = UIColor.Clear.FromHexString("A5A6A7");
            book_name.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Regular);

            headshot.Layer.CornerRadius = 20;
            headshot.Layer.MasksToBounds = true;

            logo.Layer.CornerRadius = 20;
			logo.Layer.MasksToBounds = true;
            
            bet_now.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            bet_now.SetBackgroundImage(new UIImage(), UIControlState.Normal);
            bet_now.Layer.CornerRadius = 15;
            bet_now.Layer.MasksToBounds = true;

            view.Layer.CornerRadius = 5;
            view.Layer.MasksToBounds = true;
            view.BackgroundColor = UIColor.Clear.FromHexString("#858A9D16");

            AddSubviews(new UIView[] {
                view,headshot,logo,player_name,prop_name,line,odds,bet_now
            });
		}

        /// <summary>
        /// Clears the text and hides both images so a reused card shows nothing from its last pick.
        /// Each over and home branch returns early, leaving the code after it for the under and
        /// away side.
        /// </summary>
        public void UpdateCell(SAOParlayMarket prop)
        {
            thisProp = prop;
            thisGame = prop.game;
            player_name.Text = "";
            prop_name.Text = "";
            isTotal = false;
            line.Text = "";
            odds.Text = "";

			headshot.Hidden = true;
			logo.Hidden = true;

            if (prop.type != null && prop.type.Equals("player_prop"))
            {
                // Shows the first initial and the last name, so Jane Doe becomes "J. Doe". A
                // missing player or first name leaves the initial out.
                var first_name = prop?.odds?.player?.first_name;
                player_name.Text = (string.IsNullOrEmpty(first_name) ? "" : first_name.ElementAt(0) + ". ") + prop?.odds?.player?.last_name;

                if (prop?.odds?.player?.xml_id != null)
                {
					headshot.Hidden = false;
					headshot.Image = UIImage.FromBundle("player_portrait_dark");
					// Cached headshots are matched by xml_id and only the first match is used; the
					// dark portrait stays when nothing is cached.
					List<SAOPlayerImage> player_img = SAOImageManager.Instance.allPlayerImages.Where(arg => arg.xml_id.Equals(prop?.odds?.player?.xml_id)).ToList();
                    if (player_img.Count > 0)
                    {
						headshot.Image = player_img[0].headshot;
                    }
                    else
                    {
						headshot.Image = UIImage.FromBundle("player_portrait_dark");
						// Runs the fetch off the main thread; it fills the image view only while
						// this card still shows this pick.
						Task.Run(() => SAOImageManager.Instance.getPlayerData(prop?.odds?.player?.xml_id, prop?.sport.ToLower(), headshot, () => thisProp == prop));
                    }
                }

                if (prop?.odds?.description != null)
                {
                    prop_name.Text = prop?.odds?.description.ToUpper();
                }
                else
                {
                    prop_name.Text = prop?.odds?.stat.ToUpper();
                }

                // Matches the raw, case-sensitive description, so the short label applies only to
                // this exact text.
                if (prop?.odds?.description != null && prop.odds.description.Equals("Points, Rebounds, & Assists"))
                {
                    prop_name.Text = "PTS + REB + AST";
                }

                // Positive prices get a plus sign: an under of 120 shows "+120", and an under of
                // -130 shows "-130".
                if (prop.side.Equals("over"))
                {
                    line.Text = "o" + prop?.odds?.value;
                    odds.Text = (prop?.odds?.over>0) ? "+"+prop?.odds?.over : prop?.odds?.over.ToString();

                    return;
                }
                line.Text = "u" + prop?.odds?.value;
                odds.Text = (prop?.odds?.under > 0) ? "+" + prop?.odds?.under : prop?.odds?.under.ToString();
            }
            else if (prop.type != null && prop.type.Equals("team_prop"))
            {
				// Team props show the team hashtag and logo. The logo is looked up by URL in the
				// cached team images before a fetch is started.
				logo.Hidden = false;

				if (prop?.odds?.team?.logo != null)
				{
					logo.Hidden = false;
					List<SAOTeamImage> team_img = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(prop?.odds?.team?.logo)).ToList();
					if (team_img.Count > 0)
					{
						logo.Image = team_img[0].image;
					}
					else
					{
						logo.Image = new UIImage();
						// The guard compares references, so a card given a new pick object, even
						// one equal in content, no longer counts as showing this one.
						Task.Run(() => SAOImageManager.Instance.getTeamData(prop?.odds?.team?.logo, logo, () => thisProp == prop));
					}
				}

				player_name.Text = prop?.odds?.team?.hashtag;

				if (prop?.odds?.description != null)
				{
                    prop_name.Text = prop?.odds?.description.ToUpper();
				}
				else
				{
					prop_name.Text = prop?.odds?.stat.ToUpper();
				}

				if (prop.side.Equals("over"))
				{
					line.Text = "o" + prop?.odds?.value;
					odds.Text = (prop?.odds?.over > 0) ? "+" + prop?.odds?.over : prop?.odds?.over.ToString();

					return;
				}
				line.Text = "u" + prop?.odds?.value;
				odds.Text = (prop?.odds?.under > 0) ? "+" + prop?.odds?.under : prop?.odds?.under.ToString();
			}
            else if(prop.type != null && prop.type.Equals("game_line"))
            {
				logo.Hidden = false;
                // Copies the lowercased description into the shared pick's stat when the stat is
                // absent, so the checks below and LayoutSubviews see it.
                if (prop?.odds?.stat == null)
                {
                    if (prop?.odds?.description != null)
                    {
                        prop.odds.stat = prop?.odds?.description.ToLower();
                    }
                }

                if (prop?.odds?.description !=null)
                {
					prop_name.Text = prop?.odds?.description.ToUpper();
				}
				else
				{
					prop_name.Text = prop?.odds?.stat?.ToUpper();
				}

				// Totals show "away @ home" with no logo. Because total is tested before spread
				// and moneyline, a stat naming more than one is treated as a total.
				if (prop?.odds?.stat != null && prop.odds.stat.ToLower().Contains("total"))
				{
                    isTotal = true;
					logo.Hidden = true;
					player_name.Text = prop?.game?.away?.hashtag + " @ " + prop?.game?.home?.hashtag;

					if (prop.side.Equals("over"))
					{
                        line.Text = "o"+prop?.odds?.value;
						odds.Text = (prop?.odds?.over > 0) ? "+" + prop?.odds?.over : prop?.odds?.over.ToString();

						return;
					}
                    line.Text = "u" + prop?.odds?.value;
					odds.Text = (prop?.odds?.under > 0) ? "+" + prop?.odds?.under : prop?.odds?.under.ToString();
				}
                else if (prop?.odds?.stat != null && prop.odds.stat.ToLower().Contains("spread"))
                {
					// The sign follows the favorite: with a value of 7 and away as favorite, the
					// away side shows "-7" and the home side "+7".
					if (prop.side.Equals("home"))
					{
						player_name.Text = prop?.game?.home?.hashtag;
						if(prop.odds.favorite.Equals("home"))
                        {
							line.Text = "-" + prop?.odds?.value;
						}
						else
						{
							line.Text = "+" + prop?.odds?.value;
						}

						odds.Text = (prop?.odds?.home > 0) ? "+" + prop?.odds?.home : prop?.odds?.home.ToString();

                        if (prop?.game?.home?.logo != null)
                        {
                            logo.Hidden = false;
							List<SAOTeamImage> team_img = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(prop?.game?.home?.logo)).ToList();
							if (team_img.Count > 0)
							{
								logo.Image = team_img[0].image;
							}
							else
							{
								logo.Image = new UIImage();
								Task.Run(() => SAOImageManager.Instance.getTeamData(prop?.game?.home?.logo, logo, () => thisProp == prop));
							}
						}
                        return;
					}
                    if(prop?.game?.away?.logo!= null)
					{
						logo.Hidden = false;
						List<SAOTeamImage> team_img = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(prop?.game?.away?.logo)).ToList();
						if (team_img.Count > 0)
						{
							logo.Image = team_img[0].image;
						}
						else
						{
							logo.Image = new UIImage();
							Task.Run(() => SAOImageManager.Instance.getTeamData(prop?.game?.away?.logo, logo, () => thisProp == prop));
						}
					}
					player_name.Text = prop?.game?.away?.hashtag;

					if (prop.odds.favorite.Equals("away"))
					{
						line.Text = "-" + prop?.odds?.value;
					}
					else
					{
						line.Text = "+" + prop?.odds?.value;
					}

					odds.Text = (prop?.odds?.away > 0) ? "+" + prop?.odds?.away : prop?.odds?.away.ToString();

				}
				else if (prop?.odds?.stat != null && prop.odds.stat.ToLower().Contains("moneyline"))
				{
					// Moneyline shows only the price and the chosen team, with no line text.
					if (prop.side.Equals("home"))
					{
						if (prop?.game?.home?.logo != null)
						{
							logo.Hidden = false;
							List<SAOTeamImage> team_img = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(prop?.game?.home?.logo)).ToList();
							if (team_img.Count > 0)
							{
								logo.Image = team_img[0].image;
							}
							else
							{
								logo.Image = new UIImage();
								Task.Run(() => SAOImageManager.Instance.getTeamData(prop?.game?.home?.logo, logo, () => thisProp == prop));
							}
						}
						player_name.Text = prop?.game?.home?.hashtag;
						odds.Text = (prop?.odds?.home > 0) ? "+" + prop?.odds?.home : prop?.odds?.home.ToString();
						return;
					}
					if (prop?.game?.away?.logo != null)
					{
						logo.Hidden = false;
						List<SAOTeamImage> team_img = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(prop?.game?.away?.logo)).ToList();
						if (team_img.Count > 0)
						{
							logo.Image = team_img[0].image;
						}
						else
						{
							logo.Image = new UIImage();
							Task.Run(() => SAOImageManager.Instance.getTeamData(prop?.game?.away?.logo, logo, () => thisProp == prop));
						}
					}
					player_name.Text = prop?.game?.away?.hashtag;
					odds.Text = (prop?.odds?.away > 0) ? "+" + prop?.odds?.away : prop?.odds?.away.ToString();
				}
			}
		}

        /// <summary>
        /// The label widths subtract half of line's width from the previous pass, which is 0 before
        /// the first layout and 75 after. On a 300-wide card that is 300-100-37.5 = 162.5, or
        /// 300-60-37.5-10 = 192.5 for a total.
        /// </summary>
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            headshot.Frame = new CoreGraphics.CGRect(4, 4, 40, 40);
			logo.Frame = new CoreGraphics.CGRect(4, 4, 40, 40);

            if(isTotal)
            {
				player_name.Frame = new CoreGraphics.CGRect(4, 4, Frame.Size.Width-60- (line.Frame.Size.Width / (nfloat)2) - 10, 20);
				prop_name.Frame = new CoreGraphics.CGRect(4, 20, Frame.Size.Width - 60 - (line.Frame.Size.Width / (nfloat)2) - 10, 20);
			}
			else
			{
				player_name.Frame = new CoreGraphics.CGRect(50, 4, Frame.Size.Width - 100 - (line.Frame.Size.Width / (nfloat)2), 20);
				prop_name.Frame = new CoreGraphics.CGRect(50, 20, Frame.Size.Width - 100 - (line.Frame.Size.Width / (nfloat)2), 20);
			}

			book_name.Frame = new CoreGraphics.CGRect(50, 35, 75, 20);

            // bet_now and odds share the origin x = width/2+10, which is 160 on a 300-wide card.
            // For an exact moneyline, odds takes the button's full 30-point height, since no line
            // is shown.
            if (thisProp.type != null && thisProp.type.Equals("game_line"))
            {
                if (thisProp?.odds?.stat != null && thisProp.odds.stat.Equals("moneyline"))
                {
                    bet_now.Frame = new CoreGraphics.CGRect((Frame.Size.Width / (nfloat)2) + 10, 35, 75, 30);
                    odds.Frame = new CoreGraphics.CGRect((Frame.Size.Width / (nfloat)2) + 10, 35, 75, 30);
                }
                else
                {
                    bet_now.Frame = new CoreGraphics.CGRect((Frame.Size.Width / (nfloat)2) + 10, 35, 75, 30);
                    odds.Frame = new CoreGraphics.CGRect((Frame.Size.Width / (nfloat)2) + 10, 35, 75, 15);
                }
			}
			else
            {
				bet_now.Frame = new CoreGraphics.CGRect((Frame.Size.Width / (nfloat)2) + 10, 35, 75, 30);
				odds.Frame = new CoreGraphics.CGRect((Frame.Size.Width / (nfloat)2) + 10, 35, 75, 15);
			}
            // Line sits left of center: on a 300-wide card, 150-(37.5+10) gives x 102.5.
            line.Frame = new CoreGraphics.CGRect((Frame.Size.Width/(nfloat)2)-((line.Frame.Size.Width/(nfloat)2)+10), 35, 75, 15);

            // Stretches the backdrop over the whole card on every layout pass.
            view.Frame = new CoreGraphics.CGRect(0, 0, Frame.Size.Width, Frame.Size.Height);
        }
    }
}
