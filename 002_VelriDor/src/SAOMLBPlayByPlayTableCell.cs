/*
 * Shows one play of a baseball possession as a table cell: the play description, the running away
 * and home scores, and the batting team's logo or a two-part colour shape. UpdateCell fills the
 * cell from the game and possession, makes scoring plays heavier, decides whether a pitcher banner
 * sits above the play, sizes the description and writes the row's height into
 * dataSource.rowHeights. LayoutSubviews then places the banner, shapes, scores and separator using
 * the hasPitcher flag and the description frame that UpdateCell set, so UpdateCell must run first
 * and dataSource must be assigned before it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
	public class SAOMLBPlayByPlayTableCell : UITableViewCell
	{
		public UILabel time;

		public UILabel this_play;

		public UILabel home_score;

		public UILabel away_score;

		UIView line;

		CustomShapeView this_left;

		CustomShapeView this_right;

		public UIImageView this_logo;

		UILabel awayTeam;

		UILabel homeTeam;

		NSIndexPath indexPath;

		private UIView pitcherView;

		UILabel pitcherLabel;

		bool hasPitcher = false;

		/// <summary>
		/// Corners of the quadrilateral drawn by this_left: a 20-high shape whose top is 16 wide
		/// and whose bottom is 8 wide.
		/// </summary>
		CGPoint topLeft = new CGPoint(0.0f, 0.0f);

		CGPoint topRight = new CGPoint(16.0f, 0.0f);

		CGPoint bottomRight = new CGPoint(8.0f, 20.0f);

		CGPoint bottomLeft = new CGPoint(0.0f, 20.0f);


		/// <summary>
		/// Corners of this_right's slanted stripe, running from x 18–24 at the top to x 10–16 at
		/// the bottom, so it sits beside the edge of the first shape.
		/// </summary>
		CGPoint topLeft2 = new CGPoint(18.0f, 0.0f);

		CGPoint topRight2 = new CGPoint(24.0f, 0.0f);

		CGPoint bottomRight2 = new CGPoint(16.0f, 20.0f);

		CGPoint bottomLeft2 = new CGPoint(10.0f, 20.0f);

		public float rowHeight = 50;
		public bool selected = false;

		public SAOMLBPlayByPlayTableDataSource dataSource;

		public SAOMLBPlayByPlayTableCell (NSString cellId) : base(UITableViewCellStyle.Default, cellId)
		{
			ContentView.BackgroundColor = UIColor.White;
			this_play = new UILabel();
			this_play.Text = "";
			this_play.TextAlignment = UITextAlignment.Left;
			this_play.TextColor = Constants.Color.EBDarkText;
			this_play.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
            this_play.Lines = 0;

            pitcherLabel = new UILabel();
			pitcherLabel.Text = "";
			pitcherLabel.TextAlignment = UITextAlignment.Left;
			pitcherLabel.TextColor = Constants.Color.EBDarkText;
			pitcherLabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
			pitcherLabel.Lines = 0;

			time = new UILabel();
			time.Text = "";
			time.TextAlignment = UITextAlignment.Left;
			time.TextColor = Constants.Color.EBDarkText;
			time.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
			time.Lines = 1;

			home_score = new UILabel();
			home_score.Text = "";
			home_score.TextAlignment = UITextAlignment.Center;
			home_score.TextColor = Constants.Color.EBDarkText;
			home_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
			home_score.Lines = 1;

			away_score = new UILabel();
			away_score.Text = "";
			away_score.TextAlignment = UITextAlignment.Center;
			away_score.TextColor = Constants.Color.EBDarkText;
			away_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
			away_score.Lines = 1;

			pitcherView = new UIView();

			pitcherView.AddSubview(pitcherLabel);

			awayTeam = new UILabel();
			awayTeam.TextAlignment = UITextAlignment.Center;
			awayTeam.TextColor = Constants.Color.EBDarkText;
			awayTeam.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
			awayTeam.Lines = 1;

			pitcherView.AddSubview(awayTeam);

			homeTeam = new UILabel();
			homeTeam.TextAlignment = UITextAlignment.Center;
			homeTeam.TextColor = Constants.Color.EBDarkText;
			homeTeam.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
			homeTeam.Lines = 1;

			pitcherView.AddSubview(homeTeam);

			line = new UIView();
			line.BackgroundColor = Constants.Color.SAOTableBG;

			this_logo = new UIImageView ();

			this_left = new CustomShapeView(topLeft, topRight, bottomRight, bottomLeft, Constants.Color.SAOTeam1, false, false);
			this_right = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam1Secondary, true, false);

			// Subviews added later draw on top, so this_right covers this_left where they overlap
			// and the scores sit above the description label.
			ContentView.AddSubviews(new UIView[] { line, time, this_logo, pitcherView, this_play, this_left, this_right, home_score, away_score });
		}

		public void UpdateCell(SAOGame game, SAOPossession possession, NSIndexPath row, UITableView tableView, bool scoringSummary = false)
		{
			// Cells are reused, so fonts are reset here; otherwise a Heavy font left by an earlier
			// scoring play would carry over.
			away_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
			home_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
            this_play.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);

            pitcherView.Hidden = true;
			hasPitcher = false;
			indexPath = row;
			rowHeight = 50;

			// The row number indexes possession.plays directly, so the section's row count has to
			// match the play count.
			SAOPlay play = possession.plays[indexPath.Row];
			this_play.Text = play.description;

			if (play.possession != null)
			{
				// Any possession value other than the away hashtag is treated as the home side. A
				// play with runs > 0 makes the scoring side's score heavy, and makes the
				// description heavy too unless this is the scoring summary.
				if (play.possession.Equals(game.away.hashtag))
				{
					if (play.runs != null)
					{
						if (play.runs > 0)
						{
                            away_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Heavy);
							if (!scoringSummary)
							{
								this_play.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Heavy);
							}
						}
					}
				}
				else
				{
					if (play.runs != null)
					{
						if (play.runs > 0)
						{
                            home_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Heavy);
							if (!scoringSummary)
							{
								this_play.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Heavy);
							}
						}
					}
				}
			}
			away_score.Text = play.score.away.ToString();
			home_score.Text = play.score.home.ToString ();

			SAOTeam thisTeam = null;
			// The batting team comes from the possession, not the play, so every row of a
			// possession shows the same team badge.
			if (possession.possession.Equals(game.away.hashtag))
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
				// The logo is looked up in the image manager's cache by URL. On a miss the view
				// gets an empty image and the manager is asked, on a background task, to load the
				// logo into this_logo.
				var images = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(thisTeam.logo)).ToList();
				if (images.Count > 0)
				{
					this_logo.Image = images[0].image;
				}
				else
				{
					this_logo.Image = new UIImage();
					Task.Run(() => {
						SAOImageManager.Instance.getTeamData(thisTeam.logo, this_logo);
					});
				}
			}
			else
			{
				this_logo.Hidden = true;
				this_left.Hidden = false;
				this_right.Hidden = false;

				UIColor firstColor = Constants.Color.SAOTeam1;
				UIColor secondColor = Constants.Color.SAOTeam1Secondary;

				// The null checks and the colours applied both come from the batting team.
				if (game != null)
				{
					if (thisTeam?.colors?.primary != null)
					{
						// Team colours are hex strings; when one is missing, the default SAOTeam1
						// colours stay.
						firstColor = UIColor.Clear.FromHexString(thisTeam?.colors?.primary);
					}
				}

				if (game != null)
				{
					if (thisTeam?.colors?.secondary != null)
					{
						secondColor = UIColor.Clear.FromHexString(thisTeam?.colors?.secondary);
					}
				}
				this_left.setColor(firstColor);
				this_right.setColor(secondColor);
			}

			if (!scoringSummary)
			{
				// The first play of a possession always gets the banner, with the team hashtags as
				// headers above the score columns.
				if (indexPath.Row == 0)
				{
					pitcherView.Hidden = false;
					pitcherView.BackgroundColor = UIColor.Clear.FromHexString("FFFAF7");
					pitcherView.Layer.BorderColor = UIColor.Clear.FromHexString("FFF0E3").CGColor;
					pitcherView.Layer.BorderWidth = 1;
					pitcherLabel.Text = "Pitcher: " + play?.status?.pitcher?.first_name + " " + play?.status?.pitcher?.last_name;
					hasPitcher = true;

					awayTeam.Text = game.away.hashtag;
					homeTeam.Text = game.home.hashtag;

					awayTeam.Hidden = false;
					homeTeam.Hidden = false;
				}
				else
				{
					// Walks back through earlier plays of the possession toward index 0, looking
					// for one whose status names a pitcher. It assumes each play's status is
					// non-null.
					int index = indexPath.Row - 1;
					SAOPlay last_play = possession.plays[index];
					for (; index >= 0 && last_play.status.pitcher == null; last_play = possession.plays[index], index--) ;
					if (last_play?.status?.pitcher != null)
					{
						if (play?.status?.pitcher != null)
						{
							// Later rows show the banner only when the pitcher's first or last
							// name differs from the most recent earlier pitcher. The team headers
							// are hidden in that case.
							if (last_play == null || !last_play.status.pitcher.last_name.Equals(play?.status?.pitcher.last_name) || last_play == null || !last_play.status.pitcher.first_name.Equals(play?.status?.pitcher.first_name))
							{
								pitcherView.Hidden = false;
								pitcherView.BackgroundColor = UIColor.Clear.FromHexString("FFFAF7");
								pitcherView.Layer.BorderColor = UIColor.Clear.FromHexString("FFF0E3").CGColor;
								pitcherView.Layer.BorderWidth = 1;
								pitcherLabel.Text = "Pitcher: " + play?.status?.pitcher?.first_name + " " + play?.status?.pitcher?.last_name;
								hasPitcher = true;

								awayTeam.Hidden = true;
								homeTeam.Hidden = true;
							}
						}
					}
				}
			}

			// 30 is the banner height set in LayoutSubviews, and it pushes the description down
			// below the banner.
			int offset = 0;
			if (hasPitcher && !scoringSummary)
			{
				offset = 30;
			}

			time.Hidden = true;
			this_logo.Hidden = true;

			// The width leaves 90 points for the two 35-wide score columns on the right plus
			// margins. SizeToFit then measures the text height.
			this_play.Frame = new CGRect(10, offset, tableView.Frame.Size.Width - 90, 50.0f);
			this_play.SizeToFit();
			// Short text keeps the standard 50-point height. Taller text gets 10 points of
			// padding, for example a measured 58 becomes 68.
			if (this_play.Frame.Size.Height < 40)
			{
				this_play.Frame = new CGRect(10, offset, tableView.Frame.Size.Width - 90, 50.0f);
			}
			else
			{
				this_play.Frame = new CGRect(10, offset, tableView.Frame.Size.Width - 90, this_play.Frame.Size.Height + 10);
			}

			// The table reads this to size the row. For example, a short play under a pitcher
			// banner stores 50 + 30 = 80.
			dataSource.rowHeights[indexPath.Section][indexPath.Row] = (float)this_play.Frame.Size.Height + offset;
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews();
			int offset = 0;
			if (hasPitcher)
			{
				offset = 30;
			}

			// The banner is pinned to the top. Its team labels use the same x positions as the
			// score labels below, so each hashtag heads its score column.
			pitcherView.Frame = new CGRect(0, 0, ContentView.Frame.Size.Width, 30);

			pitcherLabel.Frame = new CGRect(10, 0, ContentView.Frame.Size.Width - 20, 30);
			homeTeam.Frame = new CGRect(ContentView.Frame.Size.Width - 35, 0, 35, 30);
			awayTeam.Frame = new CGRect(ContentView.Frame.Size.Width - 70, 0, 35, 30);

			// Both shapes start at 30 + offset.
			this_left.Frame = new CGRect(0, 30 + offset, 25, 20);
			this_right.Frame = new CGRect(0, 30 + offset, 25, 20);

			// The separator sits on the row's last point, matching the height stored in
			// rowHeights.
			line.Frame = new CGRect(0, this_play.Frame.Size.Height + offset - 1, ContentView.Frame.Size.Width, 1);

			// Scores span the description's height, so they centre vertically against multi-line
			// plays.
			away_score.Frame = new CGRect(ContentView.Frame.Size.Width - 70, offset, 35, this_play.Frame.Size.Height);
			home_score.Frame = new CGRect(ContentView.Frame.Size.Width - 35, offset, 35, this_play.Frame.Size.Height);
		}

		public override void PrepareForReuse()
		{
			base.PrepareForReuse();
		}
	}
}
