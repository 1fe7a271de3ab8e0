/*
 * Renders one pick on a parlay bet slip as a table cell and routes its two buttons back to the
 * owning data source. UpdateCell stores the pick, clears every label and hides the image views,
 * then fills them by the pick's type string: player prop, team prop or game line. For game lines
 * it branches again on whether the stat contains total, spread or moneyline. Images come from
 * SAOImageManager's in-memory lists when a match exists; otherwise a placeholder is shown and a
 * background Task is given the image view to fetch into. UpdateCell sets thisProp and isTotal, and
 * LayoutSubviews reads both to place the views, so a pick has to be set before the cell is laid
 * out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace ZenteTec
{
    public class SAOBetSlipCell : UITableViewCell
    {
		public UIView odds_box = new UIView();
		public UILabel player_name = new UILabel();
        public UILabel prop_name = new UILabel();
        public UIImageView book_name = new UIImageView();
		public UIImageView headshot = new UIImageView();
        public UIImageView team_logo = new UIImageView();
		public UILabel line = new UILabel();
		public UILabel odds = new UILabel();
		public UIView box = new UIView();

		public UIButton remove_bet = new UIButton();
		public UIButton bet_now = new UIButton();

		/// <summary>
		/// The pick this cell shows, set by UpdateCell. Both button handlers act on it, and
		/// LayoutSubviews reads its type and stat.
		/// </summary>
		public SAOParlayMarket thisProp;
		public SAOGame thisGame;

        /// <summary>
        /// Assigned from outside the cell. Both button handlers dereference it, so it has to be set
        /// before either button can be tapped.
        /// </summary>
        public SAOParlayBetSlipTableDataSource dataSource;

		/// <summary>
		/// Styles the labels and image views once and adds them to ContentView. The order of the
		/// array sets the stacking, so box, added first, sits beneath everything else; frames are
		/// set later in LayoutSubviews.
		/// </summary>
		public SAOBetSlipCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            player_name.Text = "";
            player_name.TextAlignment = UITextAlignment.Left;
            player_name.TextColor = Constants.Color.EBDarkText;
            player_name.Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold);
            player_name.Lines = 1;

            prop_name.Text = "";
            prop_name.TextAlignment = UITextAlignment.Left;
            prop_name.TextColor = UIColor.Clear.FromHexString("A5A6A7");
            prop_name.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Regular);
            prop_name.Lines = 1;

            line.Text = "";
            line.TextAlignment = UITextAlignment.Center;
            line.TextColor = Constants.Color.EBDarkText;
            line.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
            line.Lines = 1;


            odds.Text = "";
            odds.TextAlignment = UITextAlignment.Center;
            odds.TextColor = Constants.Color.EBDarkText;
            odds.Font = UIFont.SystemFontOfSize(11, UIFontWeight.Regular);
            odds.Lines = 1;

            box.Layer.BorderColor = Constants.Color.SAOLightGray.CGColor;
            box.Layer.BorderWidth = 1;
            box.Layer.CornerRadius = 15;
			box.Layer.MasksToBounds = true;

            book_name.Layer.CornerRadius = 5;
            book_name.Layer.MasksToBounds = true;

			headshot.Layer.CornerRadius = 16;
			headshot.Layer.MasksToBounds = true;

			team_logo.Layer.CornerRadius = 16;
			team_logo.Layer.MasksToBounds = true;

            remove_bet.SetBackgroundImage(UIImage.FromBundle("remove_button"), UIControlState.Normal);
            // Default button image; UpdateCell swaps it per book on every update.
            bet_now.SetBackgroundImage(UIImage.FromBundle("bet_now"), UIControlState.Normal);

            ContentView.AddSubviews(new UIView[]
            {
                box,
                team_logo,
                bet_now,
                headshot,
                remove_bet,
                player_name,
                prop_name,
                book_name,
                line,
                odds
            });

            // Removing a pick reports it to the listener with the string "false", then refreshes
            // whichever view shows the slip: the whole table in all-games mode, and the
            // single-game parlay view when one is attached.
            remove_bet.TouchUpInside += (sender, e) => 
            {
                dataSource.betSlipChangeListener.betClicked(thisProp,"false");
                if(dataSource.isAllGames){
                    dataSource.myTable.ReloadData();
                }

                if (dataSource.isZenteTecSingleGame && dataSource.singleParlayView != null)
                {
                    dataSource.singleParlayView.updateBetslip();
                }
            };

            // Exports a one-item list that holds only this cell's pick.
            bet_now.TouchUpInside += (sender, e) => {
                var props = new List<SAOParlayMarket>();
                props.Add(thisProp);
                dataSource.exportBetslip(props);
            };
            
		}

		/// <summary>
		/// Cells are reused, so every field is reset first; without this, a cell that showed a
		/// player prop would keep its headshot and text when reused for a game line. Each branch
		/// that handles the over or home side returns early, so the lines after it serve the under
		/// or away side.
		/// </summary>
		public void UpdateCell(SAOParlayMarket prop)
		{
			thisProp = prop;
			thisGame = prop?.game;
			player_name.Text = "";
			prop_name.Text = "";

			line.Text = "";
			odds.Text = "";
            isTotal = false;

			headshot.Hidden = true;
			team_logo.Hidden = true;
			book_name.Hidden = true;

            // Matches the pick's book against the known books by lowercased name, and only the
            // first match is used. Count decides whether a book was found.
            List<SAOBookObject> thisbook_list = DataManager.Manager.allBooksList.Where(arg => arg.name.ToLower().Equals(prop?.book.ToLower())).ToList();
			if (thisbook_list != null && thisbook_list.Count > 0)
			{
				var thisbook = thisbook_list[0];
				// Looks for a cached icon under the book's logo key. With none cached but a logo
				// present, it shows an empty image and hands book_name to a background fetch.
				List<SAOBookIconImage> book_img = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(thisbook?.logo)).ToList();
				if (book_img.Count > 0)
				{
					book_name.Image = book_img[0].book;
					book_name.Hidden = false;
				}
				else if (thisbook?.logo != null)
				{
					book_name.Image = new UIImage();
					Task.Run(() => SAOImageManager.Instance.getBookIcon(book_name, thisbook?.logo));
					book_name.Hidden = false;
				}

				// A book whose lowercased name equals one particular value gets the enter_now
				// image. Every other matched book is set back to bet_now, so a reused cell does
				// not keep the other image.
				if(thisbook.name.ToLower().Equals("prizepicks")){
					bet_now.SetBackgroundImage(UIImage.FromBundle("enter_now"), UIControlState.Normal);
				}
				else
				{
					bet_now.SetBackgroundImage(UIImage.FromBundle("bet_now"), UIControlState.Normal);
				}

				book_name.ContentMode = UIViewContentMode.ScaleAspectFit;
			}

            

			if (prop.type != null && prop.type.Equals("player_prop"))
			{
				// Builds "J. Doe" from the first initial; a missing player or first name leaves the
				// initial out.
				var first_name = prop?.odds?.player?.first_name;
				player_name.Text = (string.IsNullOrEmpty(first_name) ? "" : first_name.ElementAt(0) + ". ") + prop?.odds?.player?.last_name;

				// The headshot is shown only when the player has an xml_id. The dark portrait
				// stays as the placeholder until a cached or fetched image replaces it.
				if (prop?.odds?.player?.xml_id != null)
				{
					headshot.Hidden = false;
					headshot.Image = UIImage.FromBundle("player_portrait_dark");
                    List<SAOPlayerImage> player_img = SAOImageManager.Instance.allPlayerImages.Where(arg => arg.xml_id.Equals(prop?.odds?.player?.xml_id)).ToList();
					if (player_img.Count > 0)
					{
						headshot.Image = player_img[0].headshot;
					}
					else
					{
						headshot.Image = UIImage.FromBundle("player_portrait_dark");
						Task.Run(() => SAOImageManager.Instance.getPlayerData(prop?.odds?.player?.xml_id, prop?.sport.ToLower(), headshot));
					}
				}

				// The subtitle uses the description when there is one and falls back to the stat,
				// uppercased in both cases.
				if (prop?.odds?.description != null)
				{
					prop_name.Text = prop?.odds?.description.ToUpper();
				}
				else
				{
					prop_name.Text = prop?.odds?.stat.ToUpper();
				}

				// Compares the raw description, not the uppercased label, so the short form
				// replaces it only on this exact, case-sensitive text.
				if(prop?.odds?.description != null && prop.odds.description.Equals("Points, Rebounds, & Assists")){
                    prop_name.Text = "PTS + REB + AST";
                }

				// Over shows "o" plus the line with the over price; any other side is shown as
				// under. Positive prices get a plus sign, so an over of 150 shows "+150" and an
				// over of -110 shows "-110".
				if (prop.side.Equals("over"))
				{
					line.Text = "o" + prop?.odds?.value;
					odds.Text = (prop?.odds?.over > 0) ? "+" + prop?.odds?.over : prop?.odds?.over.ToString();

					return;
				}
                line.Text = "u" + prop?.odds?.value;
				odds.Text = (prop?.odds?.under > 0) ? "+" + prop?.odds?.under : prop?.odds?.under.ToString();
			}
			else if (prop.type != null && prop.type.Equals("team_prop"))
			{
				// Team props put the team hashtag in the name label and show the team logo beside
				// it.
				team_logo.Hidden = false;
                if (prop?.odds?.team?.logo != null)
				{
					team_logo.Hidden = false;
					List<SAOTeamImage> team_img = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(prop?.odds?.team?.logo)).ToList();
					if (team_img.Count > 0)
					{
						team_logo.Image = team_img[0].image;
					}
					else
					{
						team_logo.Image = new UIImage();
						Task.Run(() => SAOImageManager.Instance.getTeamData(prop?.odds?.team?.logo, team_logo));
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
			else if (prop.type != null && prop.type.Equals("game_line"))
			{
				// When the stat is absent, the lowercased description is written back into
				// prop.odds.stat. The shared pick object then carries that stat into the checks
				// below and into LayoutSubviews.
				team_logo.Hidden = false;
				if (prop?.odds?.stat == null)
				{
					if (prop?.odds?.description != null)
					{
						prop.odds.stat = prop?.odds?.description.ToLower();
					}
				}

				if (prop?.odds?.description != null)
				{
					prop_name.Text = prop?.odds?.description.ToUpper();
				}
				else
				{
					prop_name.Text = prop?.odds?.stat?.ToUpper();
				}

				// A total shows both teams as "away @ home" with no logo, and isTotal moves the
				// labels left in LayoutSubviews. The checks run in the order total, spread,
				// moneyline, so a stat containing both "total" and "spread" is treated as a total.
				if (prop?.odds?.stat !=null && prop.odds.stat.ToLower().Contains("total"))
				{
                    isTotal = true;
					team_logo.Hidden = true;
					player_name.Text = prop?.game?.away?.hashtag+ " @ " + prop?.game?.home?.hashtag;

					if (prop.side.Equals("over"))
					{
						line.Text = "o" + prop?.odds?.value;
						odds.Text = (prop?.odds?.over > 0) ? "+" + prop?.odds?.over : prop?.odds?.over.ToString();

						return;
					}
                    line.Text = "u" + prop?.odds?.value;
					odds.Text = (prop?.odds?.under > 0) ? "+" + prop?.odds?.under : prop?.odds?.under.ToString();
				}
				else if (prop?.odds?.stat != null && prop.odds.stat.ToLower().Contains("spread"))
				{
					// The line gets a minus when the chosen side is the favorite and a plus
					// otherwise. With a value of 3.5 and home as favorite, the home side shows
					// "-3.5" and the away side "+3.5".
					if (prop.side.Equals("home"))
					{
						player_name.Text = prop?.game?.home?.hashtag;
						if (prop.odds.favorite.Equals("home"))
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
							team_logo.Hidden = false;
							List<SAOTeamImage> team_img = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(prop?.game?.home?.logo)).ToList();
							if (team_img.Count > 0)
							{
								team_logo.Image = team_img[0].image;
							}
							else
							{
								team_logo.Image = new UIImage();
								Task.Run(() => SAOImageManager.Instance.getTeamData(prop?.game?.home?.logo, team_logo));
							}
						}
						return;
					}
					// Away side of the spread: the same logo lookup and sign rule, keyed to the
					// away team.
					if (prop?.game?.away?.logo != null)
					{
						team_logo.Hidden = false;
						List<SAOTeamImage> team_img = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(prop?.game?.away?.logo)).ToList();
						if (team_img.Count > 0)
						{
							team_logo.Image = team_img[0].image;
						}
						else
						{
							team_logo.Image = new UIImage();
							Task.Run(() => SAOImageManager.Instance.getTeamData(prop?.game?.away?.logo, team_logo));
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
					// Moneyline picks set no line text, only the price. LayoutSubviews gives odds
					// the full 36-point height when the stat is exactly "moneyline".
					if (prop.side.Equals("home"))
					{
						if (prop?.game?.home?.logo != null)
						{
							team_logo.Hidden = false;
							List<SAOTeamImage> team_img = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(prop?.game?.home?.logo)).ToList();
							if (team_img.Count > 0)
							{
								team_logo.Image = team_img[0].image;
							}
							else
							{
								team_logo.Image = new UIImage();
								Task.Run(() => SAOImageManager.Instance.getTeamData(prop?.game?.home?.logo, team_logo));
							}
						}
						player_name.Text = prop?.game?.home?.hashtag;
						odds.Text = (prop?.odds?.home > 0) ? "+" + prop?.odds?.home : prop?.odds?.home.ToString();
						return;
					}
					if (prop?.game?.away?.logo != null)
					{
						team_logo.Hidden = false;
						List<SAOTeamImage> team_img = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(prop?.game?.away?.logo)).ToList();
						if (team_img.Count > 0)
						{
							team_logo.Image = team_img[0].image;
						}
						else
						{
							team_logo.Image = new UIImage();
							Task.Run(() => SAOImageManager.Instance.getTeamData(prop?.game?.away?.logo, team_logo));
						}
					}
					player_name.Text = prop?.game?.away?.hashtag;
					odds.Text = (prop?.odds?.away > 0) ? "+" + prop?.odds?.away : prop?.odds?.away.ToString();
				}
			}
		}

        /// <summary>
        /// Set by UpdateCell for game-line totals. LayoutSubviews reads it to drop the left inset
        /// that is kept for the headshot or logo.
        /// </summary>
        public bool isTotal = false;

		/// <summary>
		/// Icons sit at x 25 and labels at x 65 beside them, or at x 25 for totals. Right-side
		/// controls are placed from ContentView's width: on a 375-wide cell, remove_bet sits at x
		/// 318 (375-32-25) and bet_now at x 230 (375-120-25).
		/// </summary>
		public override void LayoutSubviews()
		{
			base.LayoutSubviews();

            headshot.Frame = new CoreGraphics.CGRect(25, 20, 32, 32);
            team_logo.Frame = new CoreGraphics.CGRect(25, 20, 32, 32);

            if(isTotal)
            {
				player_name.Frame = new CoreGraphics.CGRect(25, 22, 200, 20);
				prop_name.Frame = new CoreGraphics.CGRect(25, 38, 200, 20);
			}
			else
			{
				player_name.Frame = new CoreGraphics.CGRect(65, 22, 200, 20);
				prop_name.Frame = new CoreGraphics.CGRect(65, 38, 200, 20);
			}

			remove_bet.Frame = new CoreGraphics.CGRect(ContentView.Frame.Size.Width- 32-25, 20, 32, 32);

			book_name.Frame = new CoreGraphics.CGRect(25,65,120, 36);
            bet_now.Frame = new CoreGraphics.CGRect(ContentView.Frame.Size.Width-120-25, 65, 120, 36);

            // Odds and line share a 90-wide center column, at x 142.5 on a 375-wide cell, with
            // odds at y 65 and line at y 79. Moneyline has no line text, so odds takes the whole
            // 36-point height.
            if (thisProp.type != null && thisProp.type.Equals("game_line"))
            {
                if (thisProp?.odds?.stat != null && thisProp.odds.stat.Equals("moneyline"))
                {
                    odds.Frame = new CoreGraphics.CGRect((ContentView.Frame.Size.Width / 2) - 45, 65, 90, 36);
                }
                else
                {
                    odds.Frame = new CoreGraphics.CGRect((ContentView.Frame.Size.Width / 2) - 45, 65, 90, 18);
                }
            }
            else
            {
                odds.Frame = new CoreGraphics.CGRect((ContentView.Frame.Size.Width / 2) - 45, 65, 90, 18);
            }
			line.Frame = new CoreGraphics.CGRect((ContentView.Frame.Size.Width/2)-45, 79, 90, 18);

			// The box starts 10 points down and ends at the cell's bottom edge, leaving a 10-point
			// gap above each card.
			box.Frame = new CoreGraphics.CGRect(10, 10, ContentView.Frame.Size.Width - 20, ContentView.Frame.Size.Height - 10);
		}

		/// <summary>
		/// Nothing is cleared here; UpdateCell resets every field when a pick is assigned.
		/// </summary>
		public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
	}
}
