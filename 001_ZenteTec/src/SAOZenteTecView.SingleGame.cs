/*
 * Builds the single-game screen inside singleGameView: a 67-point matchup header on top, then a
 * row of five equal tab slots, two divider lines, a 2-point selection bar, and an inset view below
 * y=111 where each tab draws its content. Every tab handler sets the shared currentTab field and
 * recolors the four text tabs so at most one shows the accent title on white. It then moves the
 * bar under its slot and passes the inset view, root and game to that tab's setup method. Because
 * currentTab outlives a rebuild, the closing switch reopens whichever tab was active before this
 * method ran.
 */
using System.Drawing;
using System.Threading.Tasks;
using System.Timers;
using CoreGraphics;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;

namespace ZenteTec
{
	public partial class SAOZenteTecView : RGViewController
	{
		/// <summary>
		/// Every width comes from View.Frame and the inset height from singleGameView.Frame, so
		/// both frames should already be laid out before this is called.
		/// </summary>
		private void setupSingleGame(SAOGame game, SAOZenteTecRoot root) {
			// Each slot is View width divided by 5; on a 375-point-wide view that gives 75-point
			// slots starting at x 0, 75, 150, 225 and 300.
			int tabs = 5;
			// Clearing the old subviews first keeps repeated calls from stacking a second header,
			// tab row and inset view on top of the old ones; the old buttons and their handlers go
			// with them.
			foreach (UIView v in singleGameView.Subviews) {
				v.RemoveFromSuperview();
			}
		
			SAOMatchupHeader mu = new SAOMatchupHeader();
			var matchupView = mu.getMatchupView(game, View.Frame);
			matchupView.BackgroundColor = UIColor.White;
			// The header's frame is forced to full width and 67 points high, and 67 is the y where
			// the tab row begins.
			matchupView.Frame = new CGRect(0, 0, View.Frame.Size.Width, 67);
			singleGameView.AddSubview(matchupView);
		
			singleGameView.BackgroundColor = UIColor.White;
			UIButton suggestions = new UIButton();
			UIButton dollarPicksButton = new UIButton();
			UIButton game_lines = new UIButton();
			UIButton team_props = new UIButton();
			UIButton player_props = new UIButton();
		
			// The selection bar is only added at the end, after both dividers, so it is drawn
			// above them.
			var currentSelection = new UIView();
			currentSelection.BackgroundColor = Constants.Color.SAOLightAccent;
		
			suggestions.SetTitle ("Suggestions", UIControlState.Normal);
			suggestions.TitleLabel.Font = UIFont.SystemFontOfSize (12);
			suggestions.Layer.CornerRadius = 15;
			suggestions.Layer.MasksToBounds = true;
			suggestions.SetTitleColor (Constants.Color.SAOLightAccent, UIControlState.Normal);
			suggestions.BackgroundColor = UIColor.White;
			singleGameView.AddSubview (suggestions);
		
			dollarPicksButton.SetTitle ("$ Picks", UIControlState.Normal);
			dollarPicksButton.TitleLabel.Font = UIFont.SystemFontOfSize (12);
			dollarPicksButton.Layer.CornerRadius = 15;
			dollarPicksButton.Layer.MasksToBounds = true;
			dollarPicksButton.SetTitleColor (UIColor.White, UIControlState.Normal);
			// Unlike the other four buttons, $ Picks gets a filled background and a white title,
			// and none of the handlers below change those colors.
			dollarPicksButton.BackgroundColor = UIColor.Clear.FromHexString("00b118");
			singleGameView.AddSubview (dollarPicksButton);
		
			// The three remaining tabs start in the unselected style; the switch at the end
			// applies the real selection.
			team_props.SetTitle ("Team Props", UIControlState.Normal);
			team_props.TitleLabel.Font = UIFont.SystemFontOfSize (12);
			team_props.Layer.CornerRadius = 15;
			team_props.Layer.MasksToBounds = true;
			team_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
			team_props.BackgroundColor = UIColor.Clear;
			singleGameView.AddSubview (team_props);
		
			game_lines.SetTitle ("Game Lines", UIControlState.Normal);
			game_lines.TitleLabel.Font = UIFont.SystemFontOfSize (12);
			game_lines.Layer.CornerRadius = 15;
			game_lines.Layer.MasksToBounds = true;
			game_lines.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
			game_lines.BackgroundColor = UIColor.Clear;
			singleGameView.AddSubview (game_lines);
		
			player_props.SetTitle ("Player Props", UIControlState.Normal);
			player_props.TitleLabel.Font = UIFont.SystemFontOfSize (12);
			player_props.Layer.CornerRadius = 15;
			player_props.Layer.MasksToBounds = true;
			player_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
			player_props.BackgroundColor = UIColor.Clear;
			singleGameView.AddSubview (player_props);
		
			// The tab row spans y 67 to 111 (44 points high), with the slot order Suggestions,
			// Game Lines, Team Props, Player Props, then $ Picks in slot 4.
			suggestions.Frame = new CGRect(0, 67, View.Frame.Size.Width / tabs, 44);
			game_lines.Frame = new CGRect(View.Frame.Size.Width / tabs, 67, View.Frame.Size.Width / tabs, 44);
			team_props.Frame = new CGRect((View.Frame.Size.Width / tabs) * 2, 67, View.Frame.Size.Width / tabs, 44);
			player_props.Frame = new CGRect((View.Frame.Size.Width / tabs) * 3, 67, View.Frame.Size.Width / tabs, 44);
			// $ Picks gets a 30-point height at y 74, which leaves 7 points above and below it
			// inside the 67 to 111 row.
			dollarPicksButton.Frame = new CGRect((View.Frame.Size.Width / tabs) * 4, 74, View.Frame.Size.Width / tabs, 30);
			// SizeToFit shrinks the button to its title, and the two lines after it pad and
			// re-center it inside its slot.
			dollarPicksButton.SizeToFit();
		
			var w = (float)dollarPicksButton.Frame.Width + 15;
			// With a 75-point slot starting at 300 and a fitted width of 40, w is 55 and x is 300
			// + 37.5 - 27.5 = 310, so the button spans 310 to 365 and is centered on 337.5, the
			// middle of the slot.
			var x = (float)dollarPicksButton.Frame.X + (View.Frame.Size.Width / tabs / 2) - (w / 2); 
		
			dollarPicksButton.Frame = new CGRect(x, 74, w, 30);
		
			// Every branch of the closing switch replaces this frame, so this width is only a
			// starting value.
			currentSelection.Frame = new CGRect(0, 109, (View.Frame.Size.Width - 22) / tabs, 2);
		
			var singleGameInsetView = new UIView();
			// The inset view starts right below the tab row and fills the rest of singleGameView's
			// height; each setup method receives it as the area to draw into.
			singleGameInsetView.Frame = new CGRect(0, 111, singleGameView.Frame.Size.Width, singleGameView.Frame.Size.Height - 111);
			singleGameView.AddSubview(singleGameInsetView);
		
			// Suggestions is the one tab whose handler also shows a loading HUD and reloads data,
			// besides rebuilding the inset view.
			suggestions.TouchUpInside += (sender, e) => {
				currentTab = 0;
				suggestions.SetTitleColor (Constants.Color.SAOLightAccent, UIControlState.Normal);
				suggestions.BackgroundColor = UIColor.White;
				game_lines.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				game_lines.BackgroundColor = UIColor.Clear;
				team_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				team_props.BackgroundColor = UIColor.Clear;
				player_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				player_props.BackgroundColor = UIColor.Clear;
				// 0 * 0 is 0, so the bar sits under the first slot.
				currentSelection.Frame = new CGRect (0 * 0, 109, View.Frame.Size.Width / tabs, 2);
				setupSuggestions(singleGameInsetView, root, game);
			
				// The HUD is queued onto the main thread, and the returned view is kept in the
				// class's hud field.
				BeginInvokeOnMainThread(() => {
					hud = ShowHUD (View, "Please Wait", "Loading");
				});
				// getData runs on a thread-pool task, so the tap handler returns at once. It reads
				// myData.data at the class's currentSelectedGame index when the task runs, not the
				// game passed into this method.
				Task.Run(() => {
					getData(myData.data[currentSelectedGame]);
				});
			};
		
			// Game Lines tab, slot 1: same restyling as the other tabs, then setupGameLines draws
			// into the inset view.
			game_lines.TouchUpInside += (sender, e) => {
				currentTab = 1;
				game_lines.SetTitleColor (Constants.Color.SAOLightAccent, UIControlState.Normal);
				game_lines.BackgroundColor = UIColor.White;
				team_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				team_props.BackgroundColor = UIColor.Clear;
				suggestions.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				suggestions.BackgroundColor = UIColor.Clear;
				player_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				player_props.BackgroundColor = UIColor.Clear;
				currentSelection.Frame = new CGRect ((View.Frame.Size.Width / tabs) * 1, 109, View.Frame.Size.Width / tabs, 2);
			
				setupGameLines (singleGameInsetView, root, game);
			};
		
			// Team Props tab, slot 2: the bar moves to 2 × slot width before setupTeamProps runs.
			team_props.TouchUpInside += (sender, e) => {
				currentTab = 2;
				team_props.SetTitleColor (Constants.Color.SAOLightAccent, UIControlState.Normal);
				team_props.BackgroundColor = UIColor.White;
				suggestions.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				suggestions.BackgroundColor = UIColor.Clear;
				game_lines.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				game_lines.BackgroundColor = UIColor.Clear;
				player_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				player_props.BackgroundColor = UIColor.Clear;
				currentSelection.Frame = new CGRect ((View.Frame.Size.Width / tabs) * 2, 109, View.Frame.Size.Width / tabs, 2);
				setupTeamProps(singleGameInsetView, root, game);
			};
		
			// Player Props tab, slot 3: the bar moves to 3 × slot width before setupPlayerProps
			// runs.
			player_props.TouchUpInside += (sender, e) => {
				currentTab = 3;
				player_props.SetTitleColor (Constants.Color.SAOLightAccent, UIControlState.Normal);
				player_props.BackgroundColor = UIColor.White;
				game_lines.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				game_lines.BackgroundColor = UIColor.Clear;
				team_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				team_props.BackgroundColor = UIColor.Clear;
				suggestions.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				suggestions.BackgroundColor = UIColor.Clear;
				currentSelection.Frame = new CGRect ((View.Frame.Size.Width / tabs) * 3, 109, View.Frame.Size.Width / tabs, 2);
			
				setupPlayerProps(singleGameInsetView, root, game);
			};
		
			// Picks tab, slot 4: all four text tabs go to the unselected style, so none of them is
			// highlighted while the picks content shows.
			dollarPicksButton.TouchUpInside += (sender, e) => {
				currentTab = 4;
				suggestions.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				suggestions.BackgroundColor = UIColor.Clear;
				game_lines.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				game_lines.BackgroundColor = UIColor.Clear;
				team_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				team_props.BackgroundColor = UIColor.Clear;
				player_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
				player_props.BackgroundColor = UIColor.Clear;
				currentSelection.Frame = new CGRect ((View.Frame.Size.Width / tabs) * 4, 109, View.Frame.Size.Width / tabs, 2);
				setupPicks(singleGameInsetView, root, game);
			};
		
			// This divider sits at y 67, the first point of the tab row, just under the header.
			var underline = new UIView();
			underline.BackgroundColor = Constants.Color.SAOLightGray;
			underline.Frame = new CGRect(0, 67, View.Frame.Size.Width, 1);
			singleGameView.AddSubview(underline);
		
			var underline2 = new UIView();
			underline2.BackgroundColor = Constants.Color.SAOLightGray;
			// The lower divider at y 110 lies under the bar (y 109 to 111), which is added after
			// it and so covers it in the active slot.
			underline2.Frame = new CGRect(0, 110, View.Frame.Size.Width, 1);
			singleGameView.AddSubview(underline2);
		
			singleGameView.AddSubview(currentSelection);
		
			// Suggestions content is built here before the switch runs. The switch then calls the
			// setup method for currentTab on the same inset view, so for tab 0 or an unknown value
			// setupSuggestions runs twice.
			setupSuggestions(singleGameInsetView, root, game);
		
			// The switch restores the saved tab's styling, bar position and content without the
			// HUD or getData call made by a Suggestions tap; cases 0 and default are identical.
			switch (currentTab) {
				case 0:
					suggestions.SetTitleColor (Constants.Color.SAOLightAccent, UIControlState.Normal);
					suggestions.BackgroundColor = UIColor.White;
					game_lines.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					game_lines.BackgroundColor = UIColor.Clear;
					team_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					team_props.BackgroundColor = UIColor.Clear;
					player_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					player_props.BackgroundColor = UIColor.Clear;
					currentSelection.Frame = new CGRect (0 * 0, 109, View.Frame.Size.Width / tabs, 2);
					setupSuggestions(singleGameInsetView, root, game);
				
					break;
				
				case 1:
					game_lines.SetTitleColor (Constants.Color.SAOLightAccent, UIControlState.Normal);
					game_lines.BackgroundColor = UIColor.White;
					team_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					team_props.BackgroundColor = UIColor.Clear;
					suggestions.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					suggestions.BackgroundColor = UIColor.Clear;
					player_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					player_props.BackgroundColor = UIColor.Clear;
					currentSelection.Frame = new CGRect ((View.Frame.Size.Width / tabs) * 1, 109, View.Frame.Size.Width / tabs, 2);
					setupGameLines (singleGameInsetView, root, game);
					break;
				
				case 2:
					team_props.SetTitleColor (Constants.Color.SAOLightAccent, UIControlState.Normal);
					team_props.BackgroundColor = UIColor.White;
					suggestions.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					suggestions.BackgroundColor = UIColor.Clear;
					game_lines.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					game_lines.BackgroundColor = UIColor.Clear;
					player_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					player_props.BackgroundColor = UIColor.Clear;
					currentSelection.Frame = new CGRect ((View.Frame.Size.Width / tabs) * 2, 109, View.Frame.Size.Width / tabs, 2);
					setupTeamProps(singleGameInsetView, root, game);
					break;
				
				case 3:
					player_props.SetTitleColor (Constants.Color.SAOLightAccent, UIControlState.Normal);
					player_props.BackgroundColor = UIColor.White;
					game_lines.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					game_lines.BackgroundColor = UIColor.Clear;
					team_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					team_props.BackgroundColor = UIColor.Clear;
					suggestions.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					suggestions.BackgroundColor = UIColor.Clear;
					currentSelection.Frame = new CGRect ((View.Frame.Size.Width / tabs) * 3, 109, View.Frame.Size.Width / tabs, 2);
				
					setupPlayerProps(singleGameInsetView, root, game);
					break;
				
				// Case 4 leaves every text tab unselected and puts the bar under the $ Picks slot,
				// matching that button's handler.
				case 4:
					suggestions.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					suggestions.BackgroundColor = UIColor.Clear;
					game_lines.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					game_lines.BackgroundColor = UIColor.Clear;
					team_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					team_props.BackgroundColor = UIColor.Clear;
					player_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					player_props.BackgroundColor = UIColor.Clear;
					currentSelection.Frame = new CGRect ((View.Frame.Size.Width / tabs) * 4, 109, View.Frame.Size.Width / tabs, 2);
					setupPicks(singleGameInsetView, root, game);
					break;
				// Any currentTab outside 0 to 4 falls back to the Suggestions tab.
				default:
					suggestions.SetTitleColor (Constants.Color.SAOLightAccent, UIControlState.Normal);
					suggestions.BackgroundColor = UIColor.White;
					game_lines.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					game_lines.BackgroundColor = UIColor.Clear;
					team_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					team_props.BackgroundColor = UIColor.Clear;
					player_props.SetTitleColor (Constants.Color.EBDarkText, UIControlState.Normal);
					player_props.BackgroundColor = UIColor.Clear;
					currentSelection.Frame = new CGRect (0 * 0, 109, View.Frame.Size.Width / tabs, 2);
					setupSuggestions(singleGameInsetView, root, game);
				
					break;
			}
		
		}
	}
}
