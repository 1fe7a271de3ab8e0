/*
 * Displays one team prop-bet row in a table: a team logo and names, the current stat, the
 * over/under odds, the line, and a progress bar beneath them. UpdateCell copies an SAOOdds and an
 * optional SAOGame into the labels and colors and stores both. LayoutSubviews then places every
 * subview, using three equal columns to the right of x=165, and calls makeProgressView with the
 * stored pair to size the bar. Table cells are reused, so UpdateCell resets colors and visibility
 * before applying the new row.
 */
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    public class SAOMatchupsTeamPropsTableCell : UITableViewCell
    {
        public UILabel team_hashtag;
        public UILabel team_mascot;
        public UIView line;

        public UIView leftOddsBG;
        public UIView rightOddsBG;
        public UILabel under_odds;
        public UILabel over_odds;
        public UILabel under_label;
        public UILabel over_label;
        public UILabel prop_label;
        public UILabel actual;
        public UIImageView logo;

        public UIView progressView;
		public UIView total_box;
		public UIView current_total_box;
		public UIView difference_total_box;
		public UILabel closing_total;
		public UILabel start_label;
        public UILabel description;

		public string xml_id;
		/// <summary>
		/// Stored by UpdateCell so that LayoutSubviews can rebuild the progress bar, and so the
		/// logo download's check can tell whether the cell still shows the same prop.
		/// </summary>
		SAOOdds this_prop;
		SAOGame this_game;

        public SAOMatchupsTeamPropsTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
                        description = new UILabel()
			{
                Text = "",
                TextAlignment = UITextAlignment.Left,
                TextColor = Constants.Color.EBDarkText,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium),
                Lines = 1,
			};

            closing_total = new UILabel()
			{
				Text = "",
				TextAlignment = UITextAlignment.Center,
				TextColor = Constants.Color.EBDarkText,
				Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium),
				Lines = 1,
			};


			start_label = new UILabel()
			{
				Text = "0",
				TextAlignment = UITextAlignment.Left,
				TextColor = Constants.Color.EBDarkText,
				Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium),
				Lines = 1,
			};

            // The three boxes make up the progress bar: total_box is the full track, and
            // makeProgressView lays difference_total_box and current_total_box over it from the
            // same left edge, setting their widths and colors.
            total_box = new UIView();
            total_box.BackgroundColor = Constants.Color.SAOLosingScore;
			total_box.Layer.CornerRadius = 3;
			total_box.Layer.MasksToBounds = true;

			current_total_box = new UIView();
			 current_total_box.BackgroundColor = Constants.Color.SAOWinningBackground;
			current_total_box.Layer.CornerRadius = 3;
			current_total_box.Layer.MaskedCorners = CoreAnimation.CACornerMask.MinXMinYCorner | CoreAnimation.CACornerMask.MinXMaxYCorner;
			current_total_box.ClipsToBounds = true;

			difference_total_box = new UIView();
			difference_total_box.BackgroundColor = Constants.Color.SAOWinningBet;
			difference_total_box.Layer.CornerRadius = 3;
			difference_total_box.Layer.MaskedCorners = CoreAnimation.CACornerMask.MinXMinYCorner | CoreAnimation.CACornerMask.MinXMaxYCorner;
			difference_total_box.ClipsToBounds = true;


            progressView = new UIView();

  			team_hashtag = new UILabel()
			{
				Text = "",
				TextAlignment = UITextAlignment.Left,
				TextColor = Constants.Color.EBDarkText,
				Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium),
				Lines = 0,
			};

			team_mascot = new UILabel()
			{
				Text = "",
				TextAlignment = UITextAlignment.Left,
				TextColor = Constants.Color.EBDarkText,
				Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold),
				Lines = 1,
			};



            prop_label = new UILabel()
			{
				Text = "",
				TextAlignment = UITextAlignment.Center,
				TextColor = Constants.Color.EBDarkText,
				Font = UIFont.SystemFontOfSize(18, UIFontWeight.Semibold),
				Lines = 0,
			};

            actual = new UILabel()
			{
				Text = "",
				TextAlignment = UITextAlignment.Center,
				TextColor = Constants.Color.EBDarkText,
				Font = UIFont.SystemFontOfSize(18, UIFontWeight.Semibold),
				Lines = 0,
			};

            under_odds = new UILabel()
            {
                Text = "",
                TextAlignment = UITextAlignment.Right,
                TextColor = Constants.Color.EBDarkText,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium),
                Lines = 0,
            };

            over_odds = new UILabel()
            {
                Text = "",
                TextAlignment = UITextAlignment.Right,
                TextColor = Constants.Color.EBDarkText,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium),
                Lines = 0,
            };

			under_label = new UILabel()
			{
				Text = "U",
				TextAlignment = UITextAlignment.Left,
				TextColor = Constants.Color.EBDarkGray,
				Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium),
				Lines = 0,
			};

			over_label = new UILabel()
			{
				Text = "O",
				TextAlignment = UITextAlignment.Left,
				TextColor = Constants.Color.EBDarkGray,
				Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium),
				Lines = 0,
			};

			line = new UIView();
			line.BackgroundColor = Constants.Color.SAOLightGray;

			// A radius of 20 on the 40x40 frame set in LayoutSubviews makes the logo a circle.
			logo = new UIImageView();
			logo.Layer.CornerRadius = 20;
			logo.Layer.MasksToBounds = true;
			logo.Layer.ShouldRasterize = true;

            // Config UI
			ContentView.BackgroundColor = UIColor.White;

            ContentView.AddSubviews(logo, description, team_hashtag ,team_mascot, line, under_label, over_label, prop_label, actual, under_odds, over_odds, progressView); // set up custom elements to be within main elements
			// Views added later draw on top, so current_total_box covers difference_total_box,
			// which in turn covers total_box.
			progressView.AddSubviews(total_box, difference_total_box, current_total_box, start_label,closing_total); // set up custom elements to be within main elements
        }

		public void UpdateCell(SAOOdds prop, SAOGame game, string sport)
		{
			
			this_prop = prop;
			this_game = game;

			// A reused cell may have been hidden or recolored for an earlier row, so the defaults
			// are restored before the new prop is applied.
			progressView.Hidden = false;
			under_odds.TextColor = Constants.Color.EBDarkText;
			over_odds.TextColor = Constants.Color.EBDarkText;
			over_label.TextColor = Constants.Color.EBDarkGray;
			under_label.TextColor = Constants.Color.EBDarkGray;

            team_hashtag.Text = prop.team.hashtag;
            team_mascot.Text = prop.team.mascot;
            // For these two college sports the city replaces the mascot, based on the manager's
            // preferred sport.
            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
            {
                team_mascot.Text = prop?.team?.city;
            }

			if (prop.team.logo != null)
			{
				// Looks for an already-loaded image whose URL matches the team's logo; the first
				// match is used.
				var allLogos = SAOImageManager.Instance.allTeamImages.Where((arg) => arg.teamurl.Equals(prop.team.logo)).ToList();
				if (allLogos.Count > 0)
				{
					logo.Image = allLogos[0].image;
				}
                else
                {
					// On a miss the previous image is cleared at once and the fetch runs on a
					// background task. The lambda passed along compares the cell's current prop
					// with this one, so a result that arrives after the cell has been rebound to
					// another row can be recognised.
					logo.Image = new UIImage();
					var t = System.Threading.Tasks.Task.Run(() => SAOImageManager.Instance.getTeamData(prop.team.logo, logo, () => this_prop == prop));
				}
			}

			closing_total.Text = prop.value.ToString();
			prop_label.Text = prop.value.ToString();
			actual.Text = prop.current.ToString();
            if (prop.under != null)
            {
                // Positive prices get an explicit plus sign, so 150 becomes "+150" while -110
                // stays "-110"; a missing under price shows N/A.
                under_odds.Text = prop.under > 0 ? "+" + prop.under.ToString() : prop.under.ToString();
            }
            else
            {
                under_odds.Text = "N/A";
            }
            over_odds.Text = prop.over > 0 ? "+" + prop.over.ToString() : prop.over.ToString();

            // Over is marked as winning as soon as the current stat passes the line, whatever the
            // game state; a tie colors neither side.
            if (prop.current > prop.value)
            {
				
				over_label.TextColor = Constants.Color.SAOWinningBet;
				over_odds.TextColor = Constants.Color.SAOWinningBet;

			}

			// Under turns green only postgame and with the current value below the line. The
			// game's state is used when present, and prop.state is the fallback when the game or
			// its state is null.
			if (game?.state != null)
			{
				if (game.state.ToLower().Equals("postgame"))
				{
					
					if (prop.current < prop.value)
					{

						under_label.TextColor = Constants.Color.SAOWinningBet;
						under_odds.TextColor = Constants.Color.SAOWinningBet;
					}
				}
			} else {
				if (prop?.state != null && prop.state.ToLower().Equals("postgame"))
				{

					if (prop.current < prop.value)
					{

						under_label.TextColor = Constants.Color.SAOWinningBet;
						under_odds.TextColor = Constants.Color.SAOWinningBet;
					}
				}
			}



			description.Text = prop.description;

			// Pregame rows hide the bar. Here prop.state is consulted only when there is no game
			// at all, so a game with a null state keeps the bar visible.
			if (game != null)
			{
				if (game.state != null && game.state.ToLower().Equals("pregame"))
				{
					progressView.Hidden = true;
				}
            } else {
				if (prop?.state != null && prop.state.ToLower().Equals("pregame"))
				{
					progressView.Hidden = true;
				}
			}

		}

		/// <summary>
		/// Sizes the progress bar from the ContentView width. The track starts at x=70 and ends
		/// half a column plus 20 short of the right edge. For example, at a width of 375 the column
		/// width is 70, totalWidth is 375-35-20=320, and total_width is 250.
		/// </summary>
		void makeProgressView(SAOOdds prop, SAOGame game)
		{


			difference_total_box.Layer.MaskedCorners = CoreAnimation.CACornerMask.MinXMinYCorner | CoreAnimation.CACornerMask.MinXMaxYCorner;
			current_total_box.Layer.MaskedCorners = CoreAnimation.CACornerMask.MinXMinYCorner | CoreAnimation.CACornerMask.MinXMaxYCorner;
			// Uses the same column width as LayoutSubviews, so closing_total lines up under
			// prop_label.
			float width = (float)(ContentView.Frame.Size.Width - 165) / 3;

			closing_total.Frame = new CGRect(ContentView.Frame.Size.Width - width, 0, width, 30);
			start_label.Frame = new CGRect(55, 0, 20, 30);
            // Game progress takes precedence over the prop's own value. It is used as a fraction
            // of the track, so 0.5 fills half of it.
            double progress = 0;
            if (game != null) {
                progress = game.progress;
            } else {
                progress = prop.progress;
            }
            float padding = 70;

			float totalWidth = (float)(ContentView.Frame.Size.Width - (width/2) - 20);

            // A missing prop or current value counts as zero.
            long currentValue = 0;
            if (prop != null) {
				if (prop.current != null)
				{
					currentValue = prop.current.Value;
				}
            }
			float total_width = totalWidth - padding;
            total_box.Frame = new CGRect(padding, 12, total_width, 6);

			double current_percentage = 0;
			// A zero current value or a zero line leaves the stat bar empty, which also keeps the
			// division from running with a zero divisor.
			if (currentValue == 0 || prop.value == 0)
			{
                current_percentage = 0;
            } else {
                current_percentage = currentValue / prop.value * total_width;
            }

            double progressW = progress * total_width;
            // Both boxes start at the padding. The longer one becomes difference_total_box and the
            // shorter one current_total_box, which draws on top. With total_width 250 and progress
            // 0.4, progressW is 100; a stat bar of 150 takes the first branch, painting 100 in the
            // winning-total color and the 50 beyond it in the winning-bet color.
            if (current_percentage > progressW)
            {
				difference_total_box.Layer.MaskedCorners = CoreAnimation.CACornerMask.MaxXMinYCorner | CoreAnimation.CACornerMask.MaxXMaxYCorner;
				difference_total_box.Frame = new CGRect(padding, 12, current_percentage, 6);
				current_total_box.Frame = new CGRect(padding, 12, progressW, 6);
                current_total_box.BackgroundColor = Constants.Color.SAOWinningTotal;
				difference_total_box.BackgroundColor = Constants.Color.SAOWinningBet;
            } else {
				difference_total_box.Layer.MaskedCorners = CoreAnimation.CACornerMask.MaxXMinYCorner | CoreAnimation.CACornerMask.MaxXMaxYCorner;
				difference_total_box.Frame = new CGRect(padding, 12, progressW, 6);
				current_total_box.Frame = new CGRect(padding, 12, current_percentage, 6);
				current_total_box.BackgroundColor = Constants.Color.SAOLosingBackground;
				difference_total_box.BackgroundColor = Constants.Color.SAOLosingBetDifference;
            }

            // Once the stat has passed the line, the whole track turns the winning color and both
            // overlays are hidden. Otherwise they are shown again, which undoes an earlier hide on
            // a reused cell.
            if (currentValue > prop.value) {
                total_box.BackgroundColor = Constants.Color.SAOWinningBet;
                difference_total_box.Hidden = true;
                current_total_box.Hidden = true;
            } else {
				total_box.BackgroundColor = Constants.Color.SAOLosingScore;
				difference_total_box.Hidden = false;
				current_total_box.Hidden = false;
            }
			


		}




		/// <summary>
		/// Lays out the name labels at fixed positions beside the logo, then three equal columns
		/// after x=165 for actual, the odds and the line. At a width of 375 each column is 70 wide,
		/// so actual sits at 165, the odds at 245 and prop_label at 305.
		/// </summary>
		public override void LayoutSubviews()
		{
			base.LayoutSubviews();
            progressView.Frame = new CGRect(0,50, ContentView.Frame.Size.Width, 30);
			team_hashtag.Frame = new CGRect(55,15,100,30);
			team_mascot.Frame = new CGRect(55, 3, 120, 30);
			description.Frame = new CGRect(55, 27, 150, 30);
			logo.Frame = new CGRect(10, 10, 40, 40);
			line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1);

			float width = (float)(ContentView.Frame.Size.Width - 165) / 3;
			float startPosition = 165;
			actual.Frame = new CGRect(startPosition, 0, width, 60);
			startPosition += width;
			// Centers the 50-wide odds frames in the middle column. The letter labels share those
			// frames left-aligned while the odds are right-aligned, so both fit in one slot.
			float h = startPosition + (width / 2) - 25;
			under_label.Frame = new CGRect(h, 24, 50, 30);
			under_odds.Frame = new CGRect(h, 24, 50, 30);
			over_label.Frame = new CGRect(h, 6, 50, 30);
			over_odds.Frame = new CGRect(h, 6, 50, 30);
            startPosition += width;
			prop_label.Frame = new CGRect(startPosition, 0, width, 60);

			// Rebuilt on every layout pass from the stored prop and game, so UpdateCell must have
			// run first; with no game, prop.progress is read directly.
			makeProgressView(this_prop, this_game);
        }

		/// <summary>
		/// Adds nothing to the base reset; UpdateCell restores the per-row state instead.
		/// </summary>
		public override void PrepareForReuse()
		{
			base.PrepareForReuse();
		}
	}

}
