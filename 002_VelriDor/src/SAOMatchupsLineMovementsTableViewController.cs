/*
 * Shows how one game's betting lines moved, as a one-section table with one 95-point row per
 * SAOSet in the data source's oddsList. The data source holds the list and the game shared by
 * every row, and it hands each row's set plus that game to the cell's UpdateCell. UpdateCell
 * chooses team logos or colored shapes, stamps the row with a time taken from the first market
 * that carries a date, and fills the spread, total and moneyline texts with away on top and home
 * below. LayoutSubviews then puts the teams in the left half and three odds columns in the right
 * half.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using CoreAnimation;
using Foundation;
using UIKit;

using Newtonsoft.Json;

using JallaTra.Core.Models;
using JallaTra.Core.Push;
using JallaTra.Core.Data;

using RestSharp;
using System.Threading.Tasks;

namespace VelriDor
{
	/// <summary>
	/// Feeds the table from oddsList and thisGame; it does no fetching itself, so callers fill both
	/// fields and then reload the table.
	/// </summary>
	public class SAOMatchupsLineMovementsTableDataSource : UITableViewSource
	{
		/// <summary>
		/// Passed unchanged to every cell; a null game still renders, with the default team colors
		/// and empty names and hashtags.
		/// </summary>
		public SAOGame thisGame;
		/// <summary>
		/// Row order is list order, and RowsInSection reads its Count, so changes appear only after
		/// the table reloads.
		/// </summary>
		public List<SAOSet> oddsList = new List<SAOSet>();
		public SAOMatchupsLineMovementsTableDataSource()
		{

		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			return oddsList.Count;
		}

		public override nint NumberOfSections(UITableView tableView)
		{

			return 1;
		}

		// Customize the appearance of table view cells.
		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			// The identifier must match the one the cell constructor registers, so that dequeued
			// cells can be reused; if the `as` cast gets null, a fresh cell is built.
			NSString cellIdentifier = new NSString("SAOMatchupsLineMovementsTableCell");
			SAOMatchupsLineMovementsTableCell cell = tableView.DequeueReusableCell(cellIdentifier) as SAOMatchupsLineMovementsTableCell;
			if (cell == null)
			{
				cell = new SAOMatchupsLineMovementsTableCell(cellIdentifier);
			}
			// Built-in separators stay off because each cell draws its own one-point line at y
			// 87.5.
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			// The row index goes straight into oddsList, so the list must not shrink between
			// RowsInSection and this call.
			cell.UpdateCell(oddsList[(int)indexPath.Row], thisGame);
			return cell;
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			
			// Deselects at once, so no selection highlight stays on the tapped row.
			tableView.DeselectRow(indexPath, false);
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			// An empty update pair makes the table re-query row heights; with the fixed 95 every
			// row keeps its size.
			tableView.BeginUpdates();
			tableView.EndUpdates();
		}

		public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{

			// 95 points fits the two 40-point odds boxes at y 0 and 42.5 and the separator at
			// 87.5, with a few points of gap below.
			return (nfloat)95;
		}

		public override nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath)
		{

			// Matches GetHeightForRow, so estimated and actual heights agree and scrolling needs
			// no height correction.
			return (nfloat)95;
		}

	}


	public class SAOMatchupsLineMovementsTableCell : UITableViewCell
	{

		/// <summary>
		/// One-point rule across the whole cell width that acts as the row separator.
		/// </summary>
		UIView line;

		/// <summary>
		/// Corner points for the larger quadrilateral in each team's color badge: (0,0), (16,0),
		/// (8,20), (0,20).
		/// </summary>
		CGPoint topLeft = new CGPoint(0, 0);
		CGPoint topRight = new CGPoint(16, 0);
		CGPoint bottomRight = new CGPoint(8, 20);
		CGPoint bottomLeft = new CGPoint(0, 20);

		/// <summary>
		/// Corner points for the narrower second quadrilateral, which begins 2 points to the right
		/// of the first shape's top edge at x 16.
		/// </summary>
		CGPoint topLeft2 = new CGPoint(18, 0);
		CGPoint topRight2 = new CGPoint(24, 0);
		CGPoint bottomRight2 = new CGPoint(16, 20);
		CGPoint bottomLeft2 = new CGPoint(10, 20);

		/// <summary>
		/// Away-team spread text sits in the top row and home-team spread text in the bottom row;
		/// UpdateCell clears both before each use.
		/// </summary>
		public UILabel spread_top;
		public UILabel spread_top_odds;
		public UILabel spread_bottom;
		public UILabel spread_bottom_odds;

		public UILabel total_top;
		public UILabel total_top_odds;
		public UILabel total_bottom;
		public UILabel total_bottom_odds;

		/// <summary>
		/// Moneylines show as button titles, not as labels, and each button draws its own gray box.
		/// </summary>
		public UIButton moneyline_top;
		public UIButton moneyline_bottom;

		/// <summary>
		/// Gray rounded boxes placed behind the spread and total labels; they carry no titles.
		/// </summary>
		UIButton spread_top_bg;
		UIButton spread_bottom_bg;

		UIButton total_top_bg;
		UIButton total_bottom_bg;

		/// <summary>
		/// Each team gets two shapes in the same 25x20 frame: the primary color on the left and the
		/// secondary on the right, shown when logos are not used.
		/// </summary>
		CustomShapeView home_left;
		CustomShapeView home_right;
		CustomShapeView away_left;
		CustomShapeView away_right;

		UILabel away_hashtag;
		UILabel home_hashtag;

		public UILabel home_name;
		public UILabel away_name;

		UIImageView away_logo;
		UIImageView home_logo;

		UILabel movement_time;

		/// <summary>
		/// Creates and styles every subview once per cell; text, images and colors come from
		/// UpdateCell, and positions come from LayoutSubviews.
		/// </summary>
		public SAOMatchupsLineMovementsTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
		{

			line = new UIView();
			line.BackgroundColor = Constants.Color.SAOTableBG;

			// Both away shapes and both home shapes share the same two point sets, so only their
			// colors and frames tell the teams apart.
			away_left = new CustomShapeView(topLeft, topRight, bottomRight, bottomLeft, Constants.Color.SAOTeam1, false, false);
			away_right = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam1Secondary, true, false);

			home_left = new CustomShapeView(topLeft, topRight, bottomRight, bottomLeft, Constants.Color.SAOTeam2, false, false);
			home_right = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam2Secondary, true, false);

			home_name = new UILabel();
			home_name.Text = "";
			home_name.TextAlignment = UITextAlignment.Left;
			home_name.TextColor = Constants.Color.EBDarkText;
			home_name.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Semibold);
			home_name.Lines = 1;

			away_name = new UILabel();
			away_name.Text = "";
			away_name.TextAlignment = UITextAlignment.Left;
			away_name.TextColor = Constants.Color.EBDarkText;
			away_name.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Semibold);
			away_name.Lines = 1;

			home_hashtag = new UILabel();
			home_hashtag.Text = "";
			home_hashtag.TextAlignment = UITextAlignment.Left;
			home_hashtag.TextColor = Constants.Color.EBDarkText;
			home_hashtag.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			home_hashtag.Lines = 1;

			away_hashtag = new UILabel();
			away_hashtag.Text = "";
			away_hashtag.TextAlignment = UITextAlignment.Left;
			away_hashtag.TextColor = Constants.Color.EBDarkText;
			away_hashtag.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			away_hashtag.Lines = 1;

			movement_time = new UILabel();
			movement_time.Text = "";
			movement_time.TextAlignment = UITextAlignment.Left;
			movement_time.TextColor = Constants.Color.SAOLosingScore;
			movement_time.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
			movement_time.Lines = 1;

			away_logo = new UIImageView();
			home_logo = new UIImageView();

			spread_top = new UILabel();
			spread_top.Text = "";
			spread_top.TextAlignment = UITextAlignment.Center;
			spread_top.TextColor = Constants.Color.EBDarkText;
			spread_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			spread_top.Lines = 1;

			spread_top_odds = new UILabel();
			spread_top_odds.Text = "";
			spread_top_odds.TextAlignment = UITextAlignment.Center;
			spread_top_odds.TextColor = Constants.Color.SAOCompareOdds;
			spread_top_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			spread_top_odds.Lines = 1;

			spread_bottom = new UILabel();
			spread_bottom.Text = "";
			spread_bottom.TextAlignment = UITextAlignment.Center;
			spread_bottom.TextColor = Constants.Color.EBDarkText;
			spread_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			spread_bottom.Lines = 1;

			spread_bottom_odds = new UILabel();
			spread_bottom_odds.Text = "";
			spread_bottom_odds.TextAlignment = UITextAlignment.Center;
			spread_bottom_odds.TextColor = Constants.Color.SAOCompareOdds;
			spread_bottom_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			spread_bottom_odds.Lines = 1;

			spread_top_bg = new UIButton();
			spread_top_bg.Layer.CornerRadius = 3f;
			spread_top_bg.Layer.MasksToBounds = true;
			spread_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
			spread_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
			spread_top_bg.Layer.BorderWidth = 1;

			spread_bottom_bg = new UIButton();
			spread_bottom_bg.Layer.CornerRadius = 3f;
			spread_bottom_bg.Layer.MasksToBounds = true;
			spread_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
			spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
			spread_bottom_bg.Layer.BorderWidth = 1;

			total_top = new UILabel();
			total_top.Text = "";
			total_top.TextAlignment = UITextAlignment.Center;
			total_top.TextColor = Constants.Color.EBDarkText;
			total_top.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			total_top.Lines = 1;

			total_top_odds = new UILabel();
			total_top_odds.Text = "";
			total_top_odds.TextAlignment = UITextAlignment.Center;
			total_top_odds.TextColor = Constants.Color.SAOCompareOdds;
			total_top_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			total_top_odds.Lines = 1;

			total_bottom = new UILabel();
			total_bottom.Text = "";
			total_bottom.TextAlignment = UITextAlignment.Center;
			total_bottom.TextColor = Constants.Color.EBDarkText;
			total_bottom.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			total_bottom.Lines = 1;

			total_bottom_odds = new UILabel();
			total_bottom_odds.Text = "";
			total_bottom_odds.TextAlignment = UITextAlignment.Center;
			total_bottom_odds.TextColor = Constants.Color.SAOCompareOdds;
			total_bottom_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			total_bottom_odds.Lines = 1;


			total_top_bg = new UIButton();
			total_top_bg.Layer.CornerRadius = 3f;
			total_top_bg.Layer.MasksToBounds = true;
			total_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
			total_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
			total_top_bg.Layer.BorderWidth = 1;

			total_bottom_bg = new UIButton();
			total_bottom_bg.Layer.CornerRadius = 3f;
			total_bottom_bg.Layer.MasksToBounds = true;
			total_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
			total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
			total_bottom_bg.Layer.BorderWidth = 1;

			// Radius 2 here, versus 3 on the spread and total boxes.
			moneyline_top = new UIButton();
			moneyline_top.SetTitle("", UIControlState.Normal);
			moneyline_top.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			moneyline_top.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
			moneyline_top.TitleLabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			moneyline_top.BackgroundColor = Constants.Color.SAOLightGray;
			moneyline_top.Layer.CornerRadius = 2f;
			moneyline_top.Layer.MasksToBounds = true;
			moneyline_top.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
			moneyline_top.Layer.BorderWidth = 1;


			moneyline_bottom = new UIButton();
			moneyline_bottom.SetTitle("", UIControlState.Normal);
			moneyline_bottom.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			moneyline_bottom.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
			moneyline_bottom.TitleLabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			moneyline_bottom.BackgroundColor = Constants.Color.SAOLightGray;
			moneyline_bottom.Layer.CornerRadius = 2f;
			moneyline_bottom.Layer.MasksToBounds = true;
			moneyline_bottom.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
			moneyline_bottom.Layer.BorderWidth = 1;

			ContentView.BackgroundColor = UIColor.White;
			// Subviews are stacked in the order added, so the gray boxes come before the labels
			// and the labels draw on top of them.
			ContentView.AddSubviews(new UIView[] { line, total_bottom_bg, total_top_bg, spread_bottom_bg, spread_top_bg, movement_time, away_left, away_right, home_left, home_right, away_logo, home_logo, away_hashtag, away_name, home_hashtag, home_name, spread_top, spread_top_odds, spread_bottom, spread_bottom_odds, total_top, total_top_odds, total_bottom, total_bottom_odds, moneyline_top, moneyline_bottom });

		}

		private void openAffiliatePage(string bookname, SAOBookObject book, SAOOdds theseOdds)
		{
			
		}

		/// <summary>
		/// Fills a cell, possibly reused, for one set. It resets every field that varies by row so
		/// no values stay from an earlier row, and it reads every value through null checks so a
		/// partial set leaves blanks.
		/// </summary>
		public void UpdateCell(SAOSet theseOdds, SAOGame game)
		{

			// Logos are used only when both teams have one; if either is missing, both teams fall
			// back to the colored shapes.
			if (game?.away?.logo != null && game?.home?.logo != null)
			{
				home_logo.Hidden = false;
				away_logo.Hidden = false;
				away_left.Hidden = true;
				away_right.Hidden = true;
				home_left.Hidden = true;
				home_right.Hidden = true;

				// Looks in the shared image cache by logo URL. For example, a cached URL sets the
				// image at once, while an uncached one shows a blank image until the background
				// load runs.
				List<SAOTeamImage> images = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.home.logo)).ToList();
				if (images.Count > 0)
				{
					home_logo.Image = images[0].image;
				}
				else
				{
					home_logo.Image = new UIImage();

					// Runs the load off the calling thread and passes the image view, so
					// getTeamData decides how the view gets its image.
					Task.Run(() =>
					{
						SAOImageManager.Instance.getTeamData(game.home.logo, home_logo);
					});
				}
				images = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.away.logo)).ToList();
				if (images.Count > 0)
				{
					away_logo.Image = images[0].image;
				}
				else
				{
					away_logo.Image = new UIImage();
					Task.Run(() =>
					{
						SAOImageManager.Instance.getTeamData(game.away.logo, away_logo);
					});
				}
			}
			else
			{
				home_logo.Hidden = true;
				away_logo.Hidden = true;
				away_left.Hidden = false;
				away_right.Hidden = false;
				home_left.Hidden = false;
				home_right.Hidden = false;

				// Default badge colors, replaced below for each color the game supplies as a hex
				// string.
				UIColor away_color = Constants.Color.SAOTeam1;
				UIColor away_color2 = Constants.Color.SAOTeam1Secondary;
				UIColor home_color = Constants.Color.SAOTeam2;
				UIColor home_color2 = Constants.Color.SAOTeam2Secondary;
				if (game?.away?.colors?.primary != null)
				{
					away_color = UIColor.Clear.FromHexString(game?.away?.colors?.primary);
				}
				if (game?.away?.colors?.secondary != null)
				{
					away_color2 = UIColor.Clear.FromHexString(game?.away?.colors?.secondary);
				}
				if (game?.home?.colors?.primary != null)
				{
					home_color = UIColor.Clear.FromHexString(game?.home?.colors?.primary);
				}
				if (game?.home?.colors?.secondary != null)
				{
					home_color2 = UIColor.Clear.FromHexString(game?.home?.colors?.secondary);
				}
				away_left.setColor(away_color);
				away_right.setColor(away_color2);
				home_left.setColor(home_color);
				home_right.setColor(home_color2);
			}
			// Resets the spread boxes to gray on each update so a reused cell starts from the
			// default look.
			spread_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
			spread_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;



			spread_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
			spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;

			// A missing team or mascot sets the label to null, which shows an empty label.
			away_name.Text = game?.away?.mascot;
			home_name.Text = game?.home?.mascot;

			away_hashtag.Text = game?.away?.hashtag;
			home_hashtag.Text = game?.home?.hashtag;

			// Stays 0 when no market has a date, and 0 is then passed to the conversion below.
			long timeStamp = 0;




			// Precedence is moneyline, then spread, then total. For example, a set with only
			// spread and total dates takes the spread date.
			if (theseOdds?.moneyline?.date != null)
			{
				timeStamp = (long)theseOdds.moneyline.date;
			}
			else if (theseOdds?.spread?.date != null)
			{
				timeStamp = (long)theseOdds.spread.date;
			}
			else if (theseOdds?.total?.date != null)
			{
				timeStamp = (long)theseOdds.total.date;
			}



			DateTime gameTime = AppHelper.UnixTimeStampToDateTime(timeStamp);
			// Prints month/day and a 12-hour time, for example "09/14 7:05 PM", using the current
			// culture's AM/PM text.
			movement_time.Text = gameTime.ToString("MM/dd h:mm tt");

			// Each market block only writes its labels when that market is present. Labels from a
			// previous row are cleared first, so a reused cell shows blank spread, total or
			// moneyline text when the new row lacks that market.
			spread_top.Text = "";
			spread_top_odds.Text = "";
			spread_bottom.Text = "";
			spread_bottom_odds.Text = "";
			total_top.Text = "";
			total_top_odds.Text = "";
			total_bottom.Text = "";
			total_bottom_odds.Text = "";
			moneyline_top.SetTitle("", UIControlState.Normal);
			moneyline_bottom.SetTitle("", UIControlState.Normal);
			if (theseOdds?.spread != null)
			{
				// The spread value gets the minus sign on the favored side. For example, value 3.5
				// with favorite "away" gives away "-3.5" and home "+3.5"; any other answer puts
				// the minus on home.
				String favorite = DataManager.Manager.getFavorite(theseOdds.spread);
				if ("away".Equals(favorite))
				{
					spread_top.Text = "-" + theseOdds.spread.value.ToString() ;
					// The odds under each line always come from that side's own price, whichever
					// team is favored.
					spread_top_odds.Text = theseOdds.spread.away.ToString() ;

					spread_bottom.Text = "+" + theseOdds.spread.value.ToString() ;
					spread_bottom_odds.Text = theseOdds.spread.home.ToString() ;
				}
				else
				{
					spread_top.Text = "+" + theseOdds.spread.value.ToString() ;
					spread_top_odds.Text = theseOdds.spread.away.ToString() ;

					spread_bottom.Text = "-" + theseOdds.spread.value.ToString() ;
					spread_bottom_odds.Text = theseOdds.spread.home.ToString() ;
				}
			}

			if (theseOdds?.total != null)
			{
				// One total value serves both rows with an "o" or "u" prefix. For example, 47.5
				// gives "o47.5" above and "u47.5" below, each with its over or under price.
				total_top.Text = "o" + theseOdds.total.value.ToString() ;
				total_top_odds.Text = theseOdds.total.over.ToString() ;

				total_bottom.Text = "u" + theseOdds.total.value.ToString() ;
				total_bottom_odds.Text = theseOdds.total.under.ToString() ;
			}

			if (theseOdds?.moneyline != null)
			{

				// Positive prices get an explicit "+", such as 150 giving "+150", while -170
				// prints as is. A null price fails the > 0 test and prints as an empty title,
				// because a null long? formats as "".
				long? odds = theseOdds.moneyline.away;
				if (odds > 0)
				{
					moneyline_top.SetTitle("+" + theseOdds.moneyline.away.ToString() , UIControlState.Normal);
				}
				else
				{
					moneyline_top.SetTitle(theseOdds.moneyline.away.ToString() , UIControlState.Normal);
				}

				odds = theseOdds.moneyline.home;
				if (odds > 0)
				{
					moneyline_bottom.SetTitle("+" + theseOdds.moneyline.home.ToString() , UIControlState.Normal);
				}
				else
				{
					moneyline_bottom.SetTitle(theseOdds.moneyline.home.ToString() , UIControlState.Normal);
				}


			}


		}

		public override void LayoutSubviews()
		{
			
			base.LayoutSubviews();

			// Splits the right half into three equal columns with 3-point gaps. For example, a
			// width of 375 gives oddsWidth 187 and column width (187-17)/3 = 56, so the columns
			// start at x 187, 246 and 305.
			int oddsWidth = (int)(ContentView.Frame.Size.Width / 2);
			int halfColLabel = (oddsWidth - 17) / 3;

			// Drawn at y 87.5, below the bottom boxes, which end at 82.5.
			line.Frame = new CGRect(0, 87.5, ContentView.Frame.Size.Width, 1);

			// Both shapes share one frame; their point sets place them side by side inside it.
			away_left.Frame = new CGRect(0, 5, 25, 20);
			away_right.Frame = new CGRect(0, 5, 25, 20);
			// The logo fits inside the badge area, inset 5 points, so logos and shapes sit in the
			// same spot.
			away_logo.Frame = new CGRect(5, 5, 20, 20);
			away_hashtag.Frame = new CGRect(32, 0, 150, 15);
			away_name.Frame = new CGRect(32, 14, 110, 15);

			// The time label sits between the away block, which ends near y 29, and the home
			// block, which starts at y 52.
			movement_time.Frame = new CGRect(5, 29, 150, 25);

			home_left.Frame = new CGRect(0, 56, 25, 20);
			home_right.Frame = new CGRect(0, 56, 25, 20);
			home_logo.Frame = new CGRect(5, 56, 20, 20);
			home_hashtag.Frame = new CGRect(32, 52, 150, 15);
			home_name.Frame = new CGRect(32, 65, 110, 15);

			// Each spread or total line label sits 2.5 points into its 40-point box, with the odds
			// label 15 points lower.
			spread_top.Frame = new CGRect(oddsWidth, 2.5, halfColLabel, 20);
			spread_top_odds.Frame = new CGRect(oddsWidth, 17.5, halfColLabel, 20);
			spread_bottom.Frame = new CGRect(oddsWidth, 45, halfColLabel, 20);
			spread_bottom_odds.Frame = new CGRect(oddsWidth, 60, halfColLabel, 20);
			spread_top_bg.Frame = new CGRect(oddsWidth, 0, halfColLabel, 40);
			spread_bottom_bg.Frame = new CGRect(oddsWidth, 42.5, halfColLabel, 40);

			// Shifted one column plus the 3-point gap past the spread column.
			total_top.Frame = new CGRect(oddsWidth+halfColLabel+3, 2.5, halfColLabel, 20);
			total_top_odds.Frame = new CGRect(oddsWidth+halfColLabel+3, 17.5, halfColLabel, 20);
			total_bottom.Frame = new CGRect(oddsWidth+halfColLabel+3, 45, halfColLabel, 20);
			total_bottom_odds.Frame = new CGRect(oddsWidth+halfColLabel+3, 60, halfColLabel, 20);
			total_top_bg.Frame = new CGRect(oddsWidth + halfColLabel + 3, 0, halfColLabel, 40);
			total_bottom_bg.Frame = new CGRect(oddsWidth + halfColLabel +3, 42.5, halfColLabel, 40);

			// Two columns plus two gaps past oddsWidth; the button fills the whole 40-point box
			// because the title sits centered in it.
			moneyline_top.Frame = new CGRect(oddsWidth+(halfColLabel+3)*2, 0, halfColLabel, 40);
			moneyline_bottom.Frame = new CGRect(oddsWidth+(halfColLabel+3)*2, 42.5, halfColLabel, 40);
		}

		/// <summary>
		/// Only the base reset runs here; UpdateCell restores every field that varies by row on the
		/// next bind.
		/// </summary>
		public override void PrepareForReuse()
		{
			base.PrepareForReuse();

		}


	}


}
