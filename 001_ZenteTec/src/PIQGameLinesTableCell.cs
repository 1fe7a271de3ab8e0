/*
 * Shows one betting line for a game (a total, a spread or a moneyline) as two tappable boxes side
 * by side: the left one for over or away, the right one for under or home. Assign dataSource
 * before calling UpdateCell, which asks it whether each side is already picked. Call UpdateCell
 * before layout or any tap, because LayoutSubviews and both tap handlers read thisProp, thisType
 * and thisGame. A tap builds a parlay market through PIQManager, adds it to or removes it from the
 * bet slip, and flips that box between the selected style (black, checkmark) and the unselected
 * style (white, percent).
 */
using ZenteTec;

using UIKit;
using System;
using JallaTra.Core.Models;
using JallaTra.Core.Data;
using Foundation;
using Firebase.Analytics;
using System.Web;
using CoreGraphics;
using System.Net.Http;

namespace ZenteTec {
	/// <summary>
	/// A reusable row with the away side on the left and the home side on the right, and both odds
	/// boxes meeting at the horizontal center.
	/// </summary>
	public class PIQGameLinesTableCell : UITableViewCell {

		/// <summary>
		/// Name labels sit in the top corners and prop labels just below them; for totals the name
		/// labels read OVER and UNDER instead of team hashtags.
		/// </summary>
		public UILabel
			away_name,
			home_name,
			away_prop,
			home_prop;

		/// <summary>
		/// Colored strips along the outer edges that show each team's primary and secondary colors,
		/// plus a 1pt separator along the bottom of the row.
		/// </summary>
		public UIView
			team_home_primary_color,
			team_home_secondary_color,
			team_away_primary_color,
			team_away_secondary_color,
			bottom_line;

		/// <summary>
		/// The left box toggles the over or away pick and the right box toggles the under or home
		/// pick; both are buttons, so the whole box is the touch target.
		/// </summary>
		public UIButton
			odds_box,
			odds_box2;

		/// <summary>
		/// Contents of the boxes; labels ending in 2 belong to odds_box2, the others to odds_box.
		/// </summary>
		public UILabel
			line,
			odds,
			percent,
			line2,
			odds2,
			percent2,
			percent_sign,
			percent_sign2;

		/// <summary>
		/// Each checkmark takes the place of its box's percent while that side is on the bet slip.
		/// </summary>
		public UIImageView
			checkmark,
			checkmark2;

		/// <summary>
		/// Set only by UpdateCell and read later by the tap handlers and LayoutSubviews, so a
		/// reused cell always acts on the game it last displayed.
		/// </summary>
		public SAOOdds thisProp;
		public SAOGame thisGame;
		/// <summary>
		/// Only the value "game_line" lets spread and moneyline use the away/home keys; any other
		/// type always uses over/under.
		/// </summary>
		public string thisType;

		/// <summary>
		/// Used only for checkBet in UpdateCell to restore the selected state when a row is shown
		/// again.
		/// </summary>
		public SAOParlayGameLinesTableDataSource dataSource;

		/// <summary>
		/// Builds every subview once with empty text; content arrives later through UpdateCell, and
		/// the frames are set in LayoutSubviews.
		/// </summary>
		public PIQGameLinesTableCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId)
		{
			away_name = new UILabel ();
			away_name.Text = "";
			away_name.TextAlignment = UITextAlignment.Left;
			away_name.TextColor = Constants.Color.EBDarkText;
			away_name.Font = UIFont.SystemFontOfSize ((nfloat)13, UIFontWeight.Bold);
			away_name.Lines = 1;

			home_name = new UILabel ();
			home_name.Text = "";
			home_name.TextAlignment = UITextAlignment.Right;
			home_name.TextColor = Constants.Color.EBDarkText;
			home_name.Font = UIFont.SystemFontOfSize ((nfloat)13, UIFontWeight.Bold);
			home_name.Lines = 1;

			away_prop = new UILabel ();
			away_prop.Text = "";
			away_prop.TextAlignment = UITextAlignment.Left;
			away_prop.TextColor = Constants.Color.EBDarkText;
			away_prop.Font = UIFont.SystemFontOfSize ((nfloat)11, UIFontWeight.Regular);
			away_prop.Lines = 1;

			home_prop = new UILabel ();
			home_prop.Text = "";
			home_prop.TextAlignment = UITextAlignment.Right;
			home_prop.TextColor = Constants.Color.EBDarkText;
			home_prop.Font = UIFont.SystemFontOfSize ((nfloat)11, UIFontWeight.Regular);
			home_prop.Lines = 1;

			line = new UILabel ();
			line.Text = "";
			line.TextAlignment = UITextAlignment.Right;
			line.TextColor = Constants.Color.EBDarkText;
			line.Font = UIFont.SystemFontOfSize ((nfloat)11, UIFontWeight.Regular);
			line.Lines = 1;

			odds = new UILabel ();
			odds.Text = "";
			odds.TextAlignment = UITextAlignment.Right;
			odds.TextColor = Constants.Color.EBDarkText;
			odds.Font = UIFont.SystemFontOfSize ((nfloat)11, UIFontWeight.Regular);
			odds.Lines = 1;

			percent = new UILabel ();
			percent.Text = "";
			percent.TextAlignment = UITextAlignment.Left;
			percent.TextColor = Constants.Color.EBDarkText;
			percent.Font = UIFont.SystemFontOfSize ((nfloat)25, UIFontWeight.Bold);
			percent.Lines = 1;

			percent_sign = new UILabel ();
			percent_sign.Text = "%";
			percent_sign.TextAlignment = UITextAlignment.Left;
			percent_sign.TextColor = Constants.Color.EBDarkText;
			percent_sign.Font = UIFont.SystemFontOfSize ((nfloat)11, UIFontWeight.Bold);
			percent_sign.Lines = 1;

			percent_sign2 = new UILabel ();
			percent_sign2.Text = "%";
			percent_sign2.TextAlignment = UITextAlignment.Left;
			percent_sign2.TextColor = Constants.Color.EBDarkText;
			percent_sign2.Font = UIFont.SystemFontOfSize ((nfloat)11, UIFontWeight.Bold);
			percent_sign2.Lines = 1;

			line2 = new UILabel ();
			line2.Text = "";
			line2.TextAlignment = UITextAlignment.Right;
			line2.TextColor = Constants.Color.EBDarkText;
			line2.Font = UIFont.SystemFontOfSize ((nfloat)11, UIFontWeight.Regular);
			line2.Lines = 1;

			odds2 = new UILabel ();
			odds2.Text = "";
			odds2.TextAlignment = UITextAlignment.Right;
			odds2.TextColor = Constants.Color.EBDarkText;
			odds2.Font = UIFont.SystemFontOfSize ((nfloat)11, UIFontWeight.Regular);
			odds2.Lines = 1;

			percent2 = new UILabel ();
			percent2.Text = "";
			percent2.TextAlignment = UITextAlignment.Left;
			percent2.TextColor = Constants.Color.EBDarkText;
			percent2.Font = UIFont.SystemFontOfSize ((nfloat)25, UIFontWeight.Bold);
			percent2.Lines = 1;

			bottom_line = new UIView ();
			bottom_line.BackgroundColor = Constants.Color.SAOLightGray;

			// Home strips sit at the right edge, so only their left-side corners are rounded (top
			// for primary, bottom for secondary); the away strips below round their right-side
			// corners because they sit at the left edge.
			team_home_primary_color = new UIView ();
			team_home_primary_color.BackgroundColor = Constants.Color.SAOBoxOutline;
			team_home_primary_color.Layer.CornerRadius = 5;
			team_home_primary_color.Layer.MaskedCorners = CoreAnimation.CACornerMask.MinXMinYCorner;

			team_home_secondary_color = new UIView ();
			team_home_secondary_color.BackgroundColor = Constants.Color.SAOBoxOutline;
			team_home_secondary_color.Layer.CornerRadius = 5;
			team_home_secondary_color.Layer.MaskedCorners = CoreAnimation.CACornerMask.MinXMaxYCorner;

			team_away_primary_color = new UIView ();
			team_away_primary_color.BackgroundColor = Constants.Color.SAOBoxOutline;
			team_away_primary_color.Layer.CornerRadius = 5;
			team_away_primary_color.Layer.MaskedCorners = CoreAnimation.CACornerMask.MaxXMinYCorner;

			team_away_secondary_color = new UIView ();
			team_away_secondary_color.BackgroundColor = Constants.Color.SAOBoxOutline;
			team_away_secondary_color.Layer.CornerRadius = 5;
			team_away_secondary_color.Layer.MaskedCorners = CoreAnimation.CACornerMask.MaxXMaxYCorner;

			odds_box = new UIButton ();
			odds_box.BackgroundColor = UIColor.White;
			odds_box.Layer.CornerRadius = 3;
			// Clips the child labels and the checkmark to the box's rounded corners.
			odds_box.Layer.MasksToBounds = true;
			odds_box.Layer.BorderColor = Constants.Color.SAOBoxOutline.CGColor;
			odds_box.Layer.BorderWidth = 0.5f;

			odds_box2 = new UIButton ();
			odds_box2.BackgroundColor = UIColor.White;
			odds_box2.Layer.CornerRadius = 3;
			odds_box2.Layer.MasksToBounds = true;
			odds_box2.Layer.BorderColor = Constants.Color.SAOBoxOutline.CGColor;
			odds_box2.Layer.BorderWidth = 0.5f;

			checkmark = new UIImageView();
			checkmark.Image = UIImage.FromBundle ("checkmark");

			checkmark2 = new UIImageView();
			checkmark2.Image = UIImage.FromBundle ("checkmark");

			// Left-box tap. The key is "away" only for a game_line spread or moneyline, otherwise
			// "over". sortOrder is the matching parity times 100, cut down to a whole number:
			// parity 0.537 gives 53.7, which becomes 53. A null parity gives 0. thisType and
			// thisProp.stat must be non-null, because Equals is called on them directly.
			odds_box.TouchUpInside += (sender, e) => {
				var key = "over";
				long sortOrder = 0;
				if(thisType.Equals("game_line")){
					if(thisProp.stat.Equals("spread") || thisProp.stat.Equals("moneyline")){
						key = "away";
						sortOrder = (long)(thisProp?.parity?.away * 100 ?? 0);
					}else {
						sortOrder = (long)(thisProp?.parity?.over * 100 ?? 0);
					}
				} else {
					sortOrder = (long)(thisProp?.parity?.over * 100 ?? 0);
				}


				// Falls back to "betmgm" when the user has no primary book name; any stored name
				// is lowercased before use.
				var bookName = "betmgm";
				if(DataManager.Manager?.userPreferenceData?.primaryBook?.name != null){
					bookName = DataManager.Manager.userPreferenceData.primaryBook.name.ToLower();
				}

				// The sport hashtag is lowercased. PreferredSport and its Hashtag are dereferenced
				// without null checks, so they must be set.
				var newMarket = PIQManager.CreateParlayMarket(DataManager.Manager
				                                              .PreferredSport.Hashtag.ToLower(),
				                                              thisGame,
				                                              bookName,
				                                              thisProp,
				                                              key,
				                                              sortOrder);

				// CheckBet decides the toggle: a market already on the slip is removed and the box
				// returns to the unselected style, otherwise it is added and shown as selected.
				// These styles must stay identical to the ones UpdateCell applies.
				if(PIQManager.Manager.CheckBet(newMarket)) {
					PIQManager.Manager.RemoveBetFromBetSlip(newMarket);
					odds_box.BackgroundColor = UIColor.White;

					checkmark.Hidden = true;
					percent_sign.Hidden = false;
					percent.Hidden = false;

					line.TextColor = Constants.Color.EBDarkText;
					odds.TextColor = Constants.Color.EBDarkText;
				} else {
					PIQManager.Manager.AddBetToBetSlip(newMarket);
					odds_box.BackgroundColor = UIColor.Black;

					percent.Hidden = true;
					percent_sign.Hidden = true;
					checkmark.Hidden = false;

					line.TextColor = UIColor.White;
					odds.TextColor = UIColor.White;
				}
			};

			// Mirror of the left handler for the right box, using "under" or "home" and the
			// matching parity values.
			odds_box2.TouchUpInside += (sender, e) => {
				var key = "under";
				long sortOrder = 0;
				if(thisType.Equals("game_line")){
					if(thisProp.stat.Equals("spread") || thisProp.stat.Equals("moneyline")){
						key = "home";
						sortOrder = (long)(thisProp?.parity?.home * 100 ?? 0);
					}else {
						sortOrder = (long)(thisProp?.parity?.under * 100 ?? 0);
					}
				} else {
					sortOrder = (long)(thisProp?.parity?.under * 100 ?? 0);
				}

				var bookName = "betmgm";
				if(DataManager.Manager?.userPreferenceData?.primaryBook?.name != null){
					bookName = DataManager.Manager.userPreferenceData.primaryBook.name.ToLower();
				}

				var newMarket = PIQManager.CreateParlayMarket(DataManager.Manager
				                                              .PreferredSport.Hashtag.ToLower(),
				                                              thisGame,
				                                              bookName,
				                                              thisProp,
				                                              key,
				                                              sortOrder);

				if(PIQManager.Manager.CheckBet(newMarket)) {
					PIQManager.Manager.RemoveBetFromBetSlip(newMarket);

					odds_box2.BackgroundColor = UIColor.White;
					checkmark2.Hidden = true;
					percent2.Hidden = false;
					percent_sign2.Hidden = false;

					line2.TextColor = Constants.Color.EBDarkText;
					odds2.TextColor = Constants.Color.EBDarkText;
				} else {
					PIQManager.Manager.AddBetToBetSlip(newMarket);

					odds_box2.BackgroundColor = UIColor.Black;
					percent2.Hidden = true;
					percent_sign2.Hidden = true;
					checkmark2.Hidden = false;

					line2.TextColor = UIColor.White;
					odds2.TextColor = UIColor.White;
				}
			};

			// The checkmark is added after the percent labels, so where their frames overlap it
			// draws on top while visible.
			odds_box2.AddSubviews (new UIView [] {
				percent2,
				percent_sign2,
				checkmark2,
				line2,
				odds2,
			});
			odds_box.AddSubviews (new UIView [] {
				percent,
				percent_sign,
				checkmark,
				line,
				odds,
			});
			// The strips and team labels are added after the boxes, so they draw above them if
			// they overlap.
			ContentView.AddSubviews (new UIView [] {
				bottom_line,
				odds_box,
				odds_box2,
				team_home_primary_color,
				team_home_secondary_color,
				team_away_primary_color,
				team_away_secondary_color,
				away_name,
				home_name,
				away_prop,
				home_prop,
			});
		}

		/// <summary>
		/// Resets the labels and strip colors, restores each box's selected state from dataSource,
		/// and then fills in the text according to prop.stat. Any stat other than total, spread or
		/// moneyline leaves the cleared labels empty.
		/// </summary>
		public void UpdateCell(SAOOdds prop, string type, SAOGame game) {
			thisType = type;
			thisProp = prop;
			thisGame = game;
			away_name.Text = "";
			home_name.Text = "";
			away_prop.Text = "";
			home_prop.Text = "";
			line.Text = "";
			odds.Text = "";
			percent.Text = "";

			team_home_primary_color.Hidden = false;
			team_home_secondary_color.Hidden = false;
			team_away_primary_color.Hidden = false;
			team_away_secondary_color.Hidden = false;

			team_home_primary_color.BackgroundColor = Constants.Color.SAOBoxOutline;
			team_home_secondary_color.BackgroundColor = Constants.Color.SAOBoxOutline;
			team_away_primary_color.BackgroundColor = Constants.Color.SAOBoxOutline;
			team_away_secondary_color.BackgroundColor = Constants.Color.SAOBoxOutline;

			// The same key rule as the tap handlers; if the two differ, the shown selection would
			// not match what a tap toggles.
			var key = "over";
			if(thisType.Equals("game_line")){
				if(thisProp.stat.Equals("spread") || thisProp.stat.Equals("moneyline")){
					key = "away";
				}
			} 
			if(dataSource.checkBet(thisProp, key)) {
				odds_box.BackgroundColor = UIColor.Black;

				percent.Hidden = true;
				percent_sign.Hidden = true;
				checkmark.Hidden = false;

				line.TextColor = UIColor.White;
				odds.TextColor = UIColor.White;
			} else {
				odds_box.BackgroundColor = UIColor.White;

				checkmark.Hidden = true;
				percent_sign.Hidden = false;
				percent.Hidden = false;

				line.TextColor = Constants.Color.EBDarkText;
				odds.TextColor = Constants.Color.EBDarkText;
			}

			key = "under";
			if(thisType.Equals("game_line")){
				if(thisProp.stat.Equals("spread") || thisProp.stat.Equals("moneyline")){
					key = "home";
				}
			} 
			if(dataSource.checkBet(thisProp, key)) {
				odds_box2.BackgroundColor = UIColor.Black;

				percent2.Hidden = true;
				percent_sign2.Hidden = true;
				checkmark2.Hidden = false;

				line2.TextColor = UIColor.White;
				odds2.TextColor = UIColor.White;
			} else {
				odds_box2.BackgroundColor = UIColor.White;
				checkmark2.Hidden = true;
				percent2.Hidden = false;
				percent_sign2.Hidden = false;

				line2.TextColor = Constants.Color.EBDarkText;
				odds2.TextColor = Constants.Color.EBDarkText;
			}

			// The description appears on both sides; a moneyline later replaces it with "ML".
			away_prop.Text = prop?.description;
			home_prop.Text = prop?.description;
			// Each strip gets its team's hex color, replacing the SAOBoxOutline default set above;
			// for totals the strips are hidden further down.
			team_home_primary_color.BackgroundColor = UIColor.Clear.FromHexString(game?.home?.colors?.primary);
			team_home_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(game?.home?.colors?.secondary);
			team_away_primary_color.BackgroundColor = UIColor.Clear.FromHexString(game?.away?.colors?.primary);
			team_away_secondary_color.BackgroundColor = UIColor.Clear.FromHexString(game?.away?.colors?.secondary);

			// Total: the value gets an "o" or "u" prefix, and positive odds gain a "+" while
			// negative ones keep their own "-". For example, value 47.5 with over -110, under 105
			// and over parity 0.52 gives "o47.5", "-110", "+105" and "52". The team strips are
			// hidden because a total has no team sides.
			if(prop.stat.Equals("total")){
				line.Hidden = false;
				line2.Hidden = false;

				away_name.Text = "OVER";
				home_name.Text = "UNDER";

				line.Text = "o" + prop?.value.ToString();
				odds.Text = prop?.over > 0 ? "+" + prop?.over.ToString() : prop?.over.ToString();
				percent.Text = ((long?)(prop?.parity?.over * 100))?.ToString() ?? "";

				line2.Text = "u" + prop?.value.ToString();
				odds2.Text = prop?.under > 0 ? "+" + prop?.under.ToString() : prop?.under.ToString();
				percent2.Text = ((long?)(prop?.parity?.under * 100))?.ToString() ?? "";

				team_home_primary_color.Hidden = true;
				team_home_secondary_color.Hidden = true;
				team_away_primary_color.Hidden = true;
				team_away_secondary_color.Hidden = true;

			} else if(prop.stat.Equals("spread")){
				line.Hidden = false;
				line2.Hidden = false;

				away_name.Text = game?.away?.hashtag;
				home_name.Text = game?.home?.hashtag;

				line2.Text = prop.favorite.Equals("home") ? "-" + prop?.value.ToString() : "+" + prop?.value.ToString();
				odds2.Text = prop?.home > 0 ? "+" + prop?.home.ToString() : prop?.home.ToString();
				percent2.Text = ((long?)(prop?.parity?.home * 100))?.ToString() ?? "";

				line.Text = prop.favorite.Equals("away") ? "-" + prop?.value.ToString() : "+" + prop?.value.ToString();
				odds.Text = prop?.away > 0 ? "+" + prop?.away.ToString() : prop?.away.ToString();
				percent.Text = ((long?)(prop?.parity?.away * 100))?.ToString() ?? "";

			} else if(prop.stat.Equals("moneyline")) {
				line.Hidden = true;
				line2.Hidden = true;

				away_prop.Text = "ML";
				home_prop.Text = "ML";

				away_name.Text = game?.away?.hashtag;
				home_name.Text = game?.home?.hashtag;

				odds2.Text = prop?.home > 0 ? "+" + prop?.home.ToString() : prop?.home.ToString();
				percent2.Text = ((long?)(prop?.parity?.home * 100))?.ToString() ?? "";

				odds.Text = prop?.away > 0 ? "+" + prop?.away.ToString() : prop?.away.ToString();
				percent.Text = ((long?)(prop?.parity?.away * 100))?.ToString() ?? "";

			}
		}

		/// <summary>
		/// Frames are fixed offsets from ContentView's size. Each box is 100 wide with a 5pt gap
		/// around the center: for a width of 375, odds_box starts at x = 85 and odds_box2 at x =
		/// 190. Box height is the row height minus 20, with a top margin of 10. thisProp must be
		/// set before the first layout pass.
		/// </summary>
		public override void LayoutSubviews () {
			base.LayoutSubviews ();

			away_prop.Frame = new CoreGraphics.CGRect (20, 28, 100, 20);
			home_prop.Frame = new CoreGraphics.CGRect (ContentView.Frame.Size.Width - 120, 28, 100, 20);

			odds_box.Frame = new CoreGraphics.CGRect ((ContentView.Frame.Size.Width / 2) - 102.5, 10 , 100 , ContentView.Frame.Size.Height - 20);
			// The percent label is sized to fit its text, then stretched back to the full box
			// height so the number stays vertically centered; its sign is placed right after the
			// measured width.
			percent.Frame = new CGRect (10, 0, 100, odds_box.Frame.Size.Height);
			percent.SizeToFit ();
			percent.Frame = new CGRect (10, 0, percent.Frame.Size.Width, odds_box.Frame.Size.Height);
			percent_sign.Frame = new CGRect (percent.Frame.X + percent.Frame.Size.Width, 8, 20, 15);
			// Box-relative: x is 0 and the width is 90, so the right-aligned line text ends 10pt
			// inside the box's right edge.
			line.Frame = new CGRect (odds_box.Frame.Size.Width - 100, 5, 90, 15); 

			odds_box2.Frame = new CoreGraphics.CGRect (ContentView.Frame.Size.Width/2 + 2.5, 10 , 100 , ContentView.Frame.Size.Height - 20);
			percent2.Frame = new CGRect (10, 0, 100, odds_box2.Frame.Size.Height);
			percent2.SizeToFit ();
			percent2.Frame = new CGRect (10, 0, percent2.Frame.Size.Width, odds_box2.Frame.Size.Height);
			percent_sign2.Frame = new CGRect (percent2.Frame.X + percent2.Frame.Size.Width, 8, 20, 15);
			line2.Frame = new CGRect (odds_box2.Frame.Size.Width - 100, 5, 90, 15); 

			// With no line label on a moneyline, the odds fill the box height; otherwise they sit
			// under the line at y = 20.
			if(thisProp.stat.Equals("moneyline")){
				odds.Frame = new CGRect (odds_box.Frame.Size.Width - 100, 0, 90, odds_box.Frame.Size.Height); 
				odds2.Frame = new CGRect (odds_box2.Frame.Size.Width - 100, 0, 90, odds_box2.Frame.Size.Height); 
			} else {
				odds.Frame = new CGRect (odds_box.Frame.Size.Width - 100, 20, 90, 15); 
				odds2.Frame = new CGRect (odds_box2.Frame.Size.Width - 100, 20, 90, 15); 
			}

			away_name.Frame = new CoreGraphics.CGRect (20, 12, 200, 20);
			home_name.Frame = new CoreGraphics.CGRect (ContentView.Frame.Size.Width - 120, 12, 100, 20);

			// The away strips hug the left edge and the home strips the right edge, with each
			// primary strip 30 tall above a 10-tall secondary strip.
			team_away_primary_color.Frame = new CGRect (0, 10, 10, 30);
			team_away_secondary_color.Frame = new CGRect (0, 40, 10, 10);
			team_home_primary_color.Frame = new CGRect (ContentView.Frame.Size.Width - 10, 10, 10 , 30);
			team_home_secondary_color.Frame = new CGRect (ContentView.Frame.Size.Width - 10 , 40, 10, 10);

			// These are box-relative coordinates, so both checkmarks appear at the same spot
			// within their own box, over the percent area.
			checkmark.Frame = new CGRect (16, 10, 20, 20);
			checkmark2.Frame = new CGRect (16, 10, 20, 20);
			// A 1pt separator across the full width at the bottom of the row.
			bottom_line.Frame = new CGRect (0, ContentView.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1);
		}

		/// <summary>
		/// Nothing is cleared here; a reused cell gets its text, colors and selection state reset
		/// by the next UpdateCell call.
		/// </summary>
		public override void PrepareForReuse() {
			base.PrepareForReuse(); 
		}
	}
}
