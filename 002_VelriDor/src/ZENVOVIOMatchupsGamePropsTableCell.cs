/*
 * Shows one betting line of a game in a table row, either a moneyline, a spread or a total, as two
 * stacked rows with a side tag and its odds. The constructor builds all labels once. UpdateCell
 * resets visibility and colors, fills the labels for the prop's stat, and highlights the winning
 * side by comparing prop.current with prop.value. The side picked by
 * DataManager.Manager.getFavorite decides which way that comparison points. UpdateCell also stores
 * the prop, which LayoutSubviews reads to place the tag and spread labels, so it must run before
 * layout.
 */
using System;
using UIKit;
using Foundation;
using CoreGraphics;
using JallaTra.Core.Models;
using static VelriDor.Constants;
using System.Globalization;

namespace VelriDor
{	
	public class SAOMatchupsGamePropsTableCell : UITableViewCell
	{
		public UILabel prop_name;
		public UIView line;
		public UIView leftOddsBG;
		public UIView rightOddsBG;

		public UILabel away_odds;
		public UILabel home_odds;
		public UILabel total;
		public UILabel away_spread;
		public UILabel home_spread;

		public UILabel home_hashtag;
		public UILabel away_hashtag;

		/// <summary>
		/// Set by UpdateCell and read by LayoutSubviews to choose the label positions, so a cell
		/// must be updated before its first layout pass.
		/// </summary>
		SAOOdds thisProp;

		/// <summary>
		/// Builds every label once with empty text; afterwards only text, color and visibility
		/// change, so reused cells keep the same subviews.
		/// </summary>
		public SAOMatchupsGamePropsTableCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId)
		{
			prop_name = new UILabel();
			prop_name.Text = "";
			prop_name.TextAlignment = UITextAlignment.Left;
			prop_name.TextColor = Color.EBDarkText;
			prop_name.Font = UIFont.SystemFontOfSize (16, UIFontWeight.Semibold);
			prop_name.Lines = 0;

			away_odds = new UILabel();
			away_odds.Text = "";
			away_odds.TextAlignment = UITextAlignment.Right;
			away_odds.TextColor = Color.EBDarkText;
			away_odds.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Medium);
			away_odds.Lines = 0;

			home_odds = new UILabel();
			home_odds.Text = "";
			home_odds.TextAlignment = UITextAlignment.Right;
			home_odds.TextColor = Color.EBDarkText;
			home_odds.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Medium);
			home_odds.Lines = 0;

			away_spread = new UILabel();
			away_spread.Text = "";
			away_spread.TextAlignment = UITextAlignment.Right;
			away_spread.TextColor = Color.EBDarkText;
			away_spread.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Medium);
			away_spread.Lines = 0;

			home_spread = new UILabel();
			home_spread.Text = "";
			home_spread.TextAlignment = UITextAlignment.Right;
			home_spread.TextColor = Color.EBDarkText;
			home_spread.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Medium);
			home_spread.Lines = 0;

			total = new UILabel();
			total.Text = "";
			total.TextAlignment = UITextAlignment.Right;
			total.TextColor = Color.EBDarkText;
			total.Font = UIFont.SystemFontOfSize(18, UIFontWeight.Medium);
			total.Lines = 0;

			home_hashtag = new UILabel();
			home_hashtag.Text = "";
			home_hashtag.TextAlignment = UITextAlignment.Left;
			home_hashtag.TextColor = Color.SAOLosingScore;
			home_hashtag.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Medium);
			home_hashtag.Lines = 0;

			away_hashtag = new UILabel();
			away_hashtag.Text = "";
			away_hashtag.TextAlignment = UITextAlignment.Left;
			away_hashtag.TextColor = Color.SAOLosingScore;
			away_hashtag.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Medium);
			away_hashtag.Lines = 0;

			line = new UIView();
			line.BackgroundColor = Color.SAOLightGray;

            ContentView.BackgroundColor = UIColor.White;

			ContentView.AddSubviews(new UIView[] { prop_name, line, away_odds, home_odds, home_hashtag, away_hashtag, away_spread, home_spread, total });
		}

		/// <summary>
		/// Lowercases first so that all-caps input such as "POINT SPREAD" comes out as "Point
		/// Spread"; CurrentCulture makes the casing follow the device locale.
		/// </summary>
		public static string ToTitleCase(string title)
		{
			return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(title.ToLower());
		}

		public void UpdateCell(SAOOdds prop, SAOGame game)
		{
			thisProp = prop;
            // Optional labels are hidden and colors reset because a reused cell may still show an
            // earlier prop; each branch below re-enables only the labels its stat uses.
            away_hashtag.Hidden = true;
			home_hashtag.Hidden = true;
			away_spread.Hidden = true;
			home_spread.Hidden = true;
			total.Hidden = true;

			away_odds.TextColor = Color.EBDarkText;
			home_odds.TextColor = Color.EBDarkText;
			away_spread.TextColor = Color.EBDarkText;
			home_spread.TextColor = Color.EBDarkText;

			// Strips the stat word from the title: description "Point Spread" with stat "spread"
			// becomes "point " and then "Point ". Replace is case-sensitive against the lowered
			// text, so only a lowercase stat is removed.
			prop_name.Text = ToTitleCase(prop.description.ToLower().Replace(prop.stat, ""));

			if(prop.stat.Equals("moneyline"))
			{
                away_hashtag.Hidden = false;
                home_hashtag.Hidden = false;
				away_odds.Hidden = false;
				home_odds.Hidden = false;

                away_hashtag.Text = game.away.hashtag;
				home_hashtag.Text = game.home.hashtag;

				// Positive odds get an explicit plus: 150 shows "+150", -120 shows "-120" and 0
				// shows "0".
				away_odds.Text = (prop.away > 0 ? "+" : "") + prop.away;
				home_odds.Text = (prop.home > 0 ? "+" : "") + prop.home;

				// The favorite decides which row wins. With away favored, current 7 against value
				// 3.5 colors the away odds, and current 2 colors the home odds. Equal values leave
				// both dark from the reset above.
				if ("away".Equals(DataManager.Manager.getFavorite(prop)))
				{
					if (prop.current > prop.value)
					{
						away_odds.TextColor = Color.SAOWinningBet;
						home_odds.TextColor = Color.EBDarkText;
					}
					else if ((prop.current - prop.value) < 0)
					{
						away_odds.TextColor = Color.EBDarkText;
						home_odds.TextColor = Color.SAOWinningBet;
					}
				}
				else
				{
					if (prop.current > prop.value)
					{
						away_odds.TextColor = Color.EBDarkText;
						home_odds.TextColor = Color.SAOWinningBet;
					}
					else if ((prop.current - prop.value) < 0)
					{
						away_odds.TextColor = Color.SAOWinningBet;
						home_odds.TextColor = Color.EBDarkText;
					}
				}
			}
			else if(prop.stat.Equals("spread"))
			{
                away_hashtag.Hidden = false;
                home_hashtag.Hidden = false;
				away_odds.Hidden = false;
				home_odds.Hidden = false;
				away_spread.Hidden = false;
				home_spread.Hidden = false;
				
                away_hashtag.Text = game.away.hashtag;
				home_hashtag.Text = game.home.hashtag;

				if ("away".Equals(DataManager.Manager.getFavorite(prop)))
				{
					// The favored side shows the negative line: value 3.5 with away favored gives
					// away "-3.5" and home "+3.5".
					away_spread.Text = "-" + prop.value;
					home_spread.Text = "+" + prop.value;
					// Before the game starts no spread is highlighted, though the spread texts
					// still show.
					if (!game.state.Equals("Pregame"))
					{
						if (prop.current > prop.value)
						{
							away_spread.TextColor = Color.SAOWinningBet;
							home_spread.TextColor = Color.EBDarkText;
						}
						else if ((prop.current - prop.value) < 0)
						{
							away_spread.TextColor = Color.EBDarkText;
							home_spread.TextColor = Color.SAOWinningBet;
						}
					}
				}
				else
				{
					away_spread.Text = "+" + prop.value;
					home_spread.Text = "-" + prop.value;
					if (!game.state.Equals("Pregame"))
					{
						if (prop.current > prop.value)
						{
							away_spread.TextColor = Color.EBDarkText;
							home_spread.TextColor = Color.SAOWinningBet;
						}
						else if ((prop.current - prop.value) < 0)
						{
							away_spread.TextColor = Color.SAOWinningBet;
							home_spread.TextColor = Color.EBDarkText;
						}
					}
				}
				
				away_odds.Text = (prop.away > 0? "+":"") + prop.away;
				home_odds.Text = (prop.home > 0 ? "+" : "") + prop.home;
			}
			else if (prop.stat.Equals("total"))
			{
				total.Hidden = false;
                away_hashtag.Hidden = false;
				home_hashtag.Hidden = false;
				
                // The odds labels carry over (top row) and under (bottom row) here, tagged "O" and
                // "U".
                away_odds.Text = (prop.over > 0 ? "+" : "") + prop.over;
				home_odds.Text = (prop.under > 0 ? "+" : "") + prop.under;

                away_hashtag.Text = "O";
				home_hashtag.Text = "U";

				// Over is colored as soon as current passes the line, but under only once the game
				// state is "Postgame". With value 45.5 and current 30 mid-game, neither is
				// colored.
				if (prop.current > prop.value)
				{
					away_odds.TextColor = Color.SAOWinningBet;
					home_odds.TextColor = Color.EBDarkText;
				}
				else if (prop.current < prop.value && game.state.Equals("Postgame"))
				{
					away_odds.TextColor = Color.EBDarkText;
					home_odds.TextColor = Color.SAOWinningBet;
				}

				total.Text = ""+prop.value;
			}
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews();
			// Frames are fixed offsets from the right edge. On a 375-point-wide cell both odds
			// labels start at x 275, the top row at y 10 and the bottom at y 30.
			prop_name.Frame = new CGRect(10f, 0, 200, 60);
			line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1);

			away_odds.Frame = new CGRect(ContentView.Frame.Size.Width - 100, 10, 90, 20);
			home_odds.Frame = new CGRect(ContentView.Frame.Size.Width - 100, 30, 90, 20);
			// Only the tag and spread frames depend on the stat. For a spread, tags start at width
			// minus 150 and the spread numbers end at width minus 65, left of the odds column.
			if (thisProp.stat.Equals("spread"))
			{
				away_hashtag.Frame = new CGRect(ContentView.Frame.Size.Width - 150, 10, 100, 20);
				home_hashtag.Frame = new CGRect(ContentView.Frame.Size.Width - 150, 30, 100, 20);
				away_spread.Frame = new CGRect(ContentView.Frame.Size.Width - 115, 10, 50, 20);
				home_spread.Frame = new CGRect(ContentView.Frame.Size.Width - 115, 30, 50, 20);
			}
			else if (thisProp.stat.Equals("moneyline"))
			{
				away_hashtag.Frame = new CGRect(ContentView.Frame.Size.Width - 90, 10, 60, 20);
				home_hashtag.Frame = new CGRect(ContentView.Frame.Size.Width - 90, 30, 60, 20);
			}
			else if (thisProp.stat.Equals("total"))
			{
				away_hashtag.Frame = new CGRect(ContentView.Frame.Size.Width - 55, 10, 60, 20);
				home_hashtag.Frame = new CGRect(ContentView.Frame.Size.Width - 55, 30, 60, 20);
			}
			// The total label fills the 60-point row height to the left of the odds; UpdateCell
			// shows it only for the total stat.
			total.Frame = new CGRect(ContentView.Frame.Size.Width - 140, 0, 60, 60);
		}

		public override void PrepareForReuse()
		{
			base.PrepareForReuse();
		}
	}
}
