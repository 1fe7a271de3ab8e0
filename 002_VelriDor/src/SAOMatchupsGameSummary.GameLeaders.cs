/*
 * Builds two cards for the game summary screen, both laid out with explicit frames: a scoring
 * summary and a game leaders panel. makeScoringSummaryView chooses a play-by-play data source for
 * the preferred sport. It fills that source with scoring plays taken from a deep copy of the
 * game's possessions, sums the row heights so the table is tall enough for its full content, and
 * adds a button that switches the parent to the play-by-play tab. makeGameLeadersView adds a
 * header and calls setupGameLeadersForSport, which draws a pill-shaped tab bar of stat categories;
 * each tap swaps in a new panel from setupCurrentStats, which reads the away and home leaders from
 * thisGame's box score. Every width comes from thisView's frame, so that frame must already have
 * its final size when these run.
 */
using UIKit;
using CoreGraphics;
using Foundation;
using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Models;

namespace VelriDor
{
	public partial class SAOMatchupsGameSummary
	{
        /// <summary>
        /// Returns a card that grows with the scoring plays: a 30-point header, then the table at
        /// its full content height, then a 30-point button row.
        /// </summary>
        UIView makeScoringSummaryView(SAOGame game)
        {
            UIView scoringSummaryView = new UIView();
            scoringSummaryView.BackgroundColor = UIColor.White;
            UILabel scoringSummaryLabel = new UILabel();
            scoringSummaryLabel.Text = "Scoring Summary";
            scoringSummaryLabel.TextAlignment = UITextAlignment.Left;
            scoringSummaryLabel.TextColor = Constants.Color.EBDarkText;
            scoringSummaryLabel.Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold);
            scoringSummaryLabel.Lines = 1;
            scoringSummaryLabel.Frame = new CGRect(10, 0, 200, 30);
            scoringSummaryView.AddSubview(scoringSummaryLabel);

            UITableView scoringSummaryTable = new UITableView();
            scoringSummaryTable.Bounces = false;
            // Stays 0 for any sport other than MLB, NFL, CFB and NHL, which leaves the table with
            // no source and zero height, so the button sits right under the header.
            float scoringSummaryTableHeight = 0;

            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.MLB)
            {
                //Baseball
                SAOMLBPlayByPlayTableDataSource mlbPbpDataSource = new SAOMLBPlayByPlayTableDataSource(game, true);

                // Without possessions the data source keeps whatever list its constructor set, and
                // the loops below still read its Count.
                if (game?.possessions != null)
                {
                    // getScoringPlays receives the DeepClone result rather than game.possessions
                    // itself.
                    List<SAOPossession> possessionsCopy = DeepClone(game.possessions);
                    mlbPbpDataSource.possessions = DataManager.Manager.getScoringPlays(possessionsCopy);
                }

                scoringSummaryTable.BackgroundColor = UIColor.White;
                scoringSummaryTable.Source = mlbPbpDataSource;
                scoringSummaryTable.ReloadData();

                // MLB rows are grouped, with one section per scoring possession and one row per
                // play in it; each row adds 50 points and each section 30. Example: possessions
                // with 1 and 3 plays give 4 * 50 + 2 * 30 = 260.
                for (int i = 0; i < mlbPbpDataSource.possessions.Count; i++)
                {
                    for (int j = 0; j < mlbPbpDataSource.possessions[i].plays.Count; j++)
                    {
                        // The cell returned by GetCell is not kept; the call runs the data
                        // source's cell setup for every index path before the second ReloadData.
                        mlbPbpDataSource.GetCell(scoringSummaryTable, NSIndexPath.FromRowSection(j, i));
                        scoringSummaryTableHeight += 50;
                    }
                }
                scoringSummaryTableHeight += (mlbPbpDataSource.possessions.Count * 30);
                scoringSummaryTable.ReloadData();
            }
            else if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB)
            {
				//Football or NCAAF

                scoringSummaryTableHeight = 30;


				// Football starts the height at 30 rather than 0 and lists one row per scoring
				// possession, all in section 0.
				SAONFLPlayByPlayTableDataSource nflPbpDataSource = new SAONFLPlayByPlayTableDataSource(game, true, true);

                if (game?.possessions != null)
                {
                    List<SAOPossession> possessionsCopy = DeepClone(game.possessions);
                    nflPbpDataSource.possessions = DataManager.Manager.getScoringPlays(possessionsCopy);
                }

                scoringSummaryTable.BackgroundColor = UIColor.White;
                scoringSummaryTable.Source = nflPbpDataSource;
                scoringSummaryTable.ReloadData();

                for (int i = 0; i < nflPbpDataSource.possessions.Count; i++)
                {
                    // Each row's cell is requested before rowHeights[i] is read, and the height is
                    // 30 plus the sum of those entries; rows of 60 and 80 give 170.
                    nflPbpDataSource.GetCell(scoringSummaryTable, NSIndexPath.FromRowSection(i, 0));
                    scoringSummaryTableHeight += nflPbpDataSource.rowHeights[i];     
                }
            }
            else if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
            {
				//NHL

				scoringSummaryTableHeight = 30;

				// NHL reuses the NBA play-by-play data source and fills its plays list through
				// getNHLScoringPlays instead of possessions; the height is measured the same way
				// as for football.
				SAONBAPlayByPlayTableDataSource nhlPbpDataSource = new SAONBAPlayByPlayTableDataSource(game);

                if (game?.possessions != null)
                {
                    List<SAOPossession> possessionsCopy = DeepClone(game.possessions);
                    nhlPbpDataSource.plays = DataManager.Manager.getNHLScoringPlays(possessionsCopy);
                }
                scoringSummaryTable.BackgroundColor = UIColor.White;
                scoringSummaryTable.Source = nhlPbpDataSource;
                scoringSummaryTable.ReloadData();

                for (int i = 0; i < nhlPbpDataSource.plays.Count; i++)
                {
                    nhlPbpDataSource.GetCell(scoringSummaryTable, NSIndexPath.FromRowSection(i, 0));
                    scoringSummaryTableHeight += nhlPbpDataSource.rowHeights[i];
                }

                scoringSummaryTable.ReloadData();
            }

            // The table starts just below the 30-point header.
            scoringSummaryTable.Frame = new CGRect(0, 30, thisView.Frame.Size.Width, scoringSummaryTableHeight);
            scoringSummaryView.AddSubview(scoringSummaryTable);

			UIView splitterTop = new UIView();
            splitterTop.BackgroundColor = Constants.Color.EBLightGrayLine;
			// With a table height H of 100, the table spans y 30 to 130 and this 1-point line sits
			// at 129. The button covers 130 to 160, the lower line sits at 160, and the card's
			// height is H + 60 = 160.
			splitterTop.Frame = new CGRect(0, scoringSummaryTable.Frame.Size.Height + 29, thisView.Frame.Size.Width, 1);
            scoringSummaryView.AddSubview(splitterTop);

			UIView splitterBottom = new UIView();
			splitterBottom.BackgroundColor = Constants.Color.EBLightGrayLine;
			splitterBottom.Frame = new CGRect(0, scoringSummaryTable.Frame.Size.Height + 60, thisView.Frame.Size.Width, 1);
			scoringSummaryView.AddSubview(splitterBottom);

			UIButton seeAllPlayButton = new UIButton();
            seeAllPlayButton.Frame = new CGRect(0, scoringSummaryTable.Frame.Size.Height + 30, thisView.Frame.Size.Width, 30);
            seeAllPlayButton.SetTitle("See All Play by Play", UIControlState.Normal);
            seeAllPlayButton.SetTitleColor(Constants.Color.SAORightTrend, UIControlState.Normal);
            seeAllPlayButton.TitleLabel.Font = UIFont.SystemFontOfSize(14);
            scoringSummaryView.AddSubview(seeAllPlayButton);

            // The handler holds only this.parent and asks it to switch to the tab named "PLAY BY
            // PLAY".
            seeAllPlayButton.TouchUpInside += (sender, e) =>
            {
                this.parent.switchTab("PLAY BY PLAY");
            };


			scoringSummaryView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, scoringSummaryTable.Frame.Size.Height + 60);

            return scoringSummaryView;
        }

        /// <summary>
        /// Builds a Game Leaders card of fixed height 137: a 30-point header, the tab bar at y 38,
        /// and the stats panel at y 77 that setupGameLeadersForSport adds.
        /// </summary>
        UIView makeGameLeadersView(SAOGame game)
        {
            UIView gameLeadersView = new UIView();
            gameLeadersView.BackgroundColor = UIColor.White;
            UILabel gameLeadersLabel = new UILabel();
            gameLeadersLabel.Text = "Game Leaders";
            gameLeadersLabel.TextAlignment = UITextAlignment.Left;
            gameLeadersLabel.TextColor = Constants.Color.EBDarkText;
            gameLeadersLabel.Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold);
            gameLeadersLabel.Lines = 1;
            gameLeadersLabel.Frame = new CGRect(10, 0, 200, 30);
            gameLeadersView.AddSubview(gameLeadersLabel);

            setupGameLeadersForSport(gameLeadersView);

            gameLeadersView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, 137);

            return gameLeadersView;

        }

        /// <summary>
        /// Chooses the stat categories for the preferred sport, lays them out as equal-width tab
        /// buttons over a rounded gray track, and shows the first category's leaders. Selection
        /// state lives in local variables captured by the button handlers.
        /// </summary>
        void setupGameLeadersForSport(UIView gameLeadersView)
        {
            UIView statsView = new UIView();

            // A sport not matched below leaves this empty, and stats[0] at the end then throws
            // ArgumentOutOfRangeException, so the method needs a sport from one of these four
            // groups.
            List<string> stats = new List<string>();

            // Pull stats based on sport.
            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB)
            {
				//NFL or NCAAF
				stats.Add("Passing");
				stats.Add("Rushing");
                stats.Add("Receiving");
            }
            else if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.MLB)
            {
                //MLB
                stats.Add("Hitting");
                stats.Add("Pitching");
            }
            else if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NBA || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
            {
				//NBA and NCAAB
				stats.Add("Points");
                stats.Add("Rebounds");
                stats.Add("Assists");
            }
            else if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
            {
                //NHL
                stats.Add("Goals");
                stats.Add("Assists");
                stats.Add("Saves");
            }
            
            // UIView to hold buttons - tweak buttons to size and position
            UIView tabButtonsView = new UIView();
            tabButtonsView.BackgroundColor = Constants.Color.SAOLightGray;
			tabButtonsView.Frame = new CGRect(10, 38, thisView.Frame.Size.Width - 20, 30);
            tabButtonsView.Layer.CornerRadius = 15;
            gameLeadersView.AddSubview(tabButtonsView);


            // Makes 3 buttons evenly sized 

            float buttonWidth = (float)(thisView.Frame.Size.Width - 22) / 3;

            // Widths leave 11 points on each side, so the buttons sit 1 point inside the track (x
            // 10, width W - 20). With W = 375, three buttons are 353 / 3 ≈ 117.7 wide at x 11,
            // 128.7 and 246.3; two stats give buttons 176.5 wide.
            if (stats.Count == 2)
            {
                buttonWidth = (float)(thisView.Frame.Size.Width - 22) / 2;
            }

            // currentSelected and statsView are captured by every handler, so they are state
            // shared across taps, not per-button copies.
            int currentSelected = 0;
            List<UIButton> buttons = new List<UIButton>();
            for (int i = 0; i < stats.Count; i++)
            {
                string v = stats[i];

                UIButton tabButton = new UIButton();
                // Tag holds the index into stats and buttons; the handler reads it back from
                // sender to learn which tab was hit.
                tabButton.Tag = i;

                // Index 0 starts selected, matching the panel shown for stats[0] after the loop.
                if (i == 0)
                {
                    tabButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                    tabButton.BackgroundColor = UIColor.White;
                }
                else
                {
                    tabButton.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                    tabButton.BackgroundColor = UIColor.Clear;
                }

                tabButton.SetTitle(v, UIControlState.Normal);
                tabButton.TitleLabel.Font = UIFont.SystemFontOfSize(13);
                tabButton.Layer.CornerRadius = 15;
                tabButton.Layer.MasksToBounds = true;
                gameLeadersView.AddSubview(tabButton);
                // Height 28 at y 39 keeps each button 1 point inside the 30-point track at y 38,
                // and the matching corner radius of 15 makes the selected white button a pill.
                tabButton.Frame = new CGRect(11 + (buttonWidth * i), 39, buttonWidth, 28);
                buttons.Add(tabButton);

                tabButton.TouchUpInside += (sender, e) =>
                {
                    // Every button is restyled on each tap, and the panel is rebuilt only when the
                    // loop reaches the tapped index. The buttons list is complete by the time any
                    // tap arrives, so the closure sees all of them.
                    currentSelected = (int)((UIButton)sender).Tag;
                    for (int j = 0; j < buttons.Count; j++)
                    {
                        if (j == currentSelected)
                        {
                            buttons[j].SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                            buttons[j].BackgroundColor = UIColor.White;
                            // statsView is the captured local, so this removes whichever panel is
                            // current: first the one added after the loop, then each tap's
                            // replacement. Panels built here get height 123, while the first panel
                            // gets 60.
                            statsView.RemoveFromSuperview();
                            statsView = setupCurrentStats(stats[currentSelected]);
                            statsView.Frame = new CGRect(0, 77, thisView.Frame.Size.Width, 123);
                            gameLeadersView.AddSubview(statsView);
                        }
                        else 
                        {
                            buttons[j].SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                            buttons[j].BackgroundColor = UIColor.Clear;
                        }
                    }
                };
            }

			// This writes the same captured variable the handlers read, so the first tap removes
			// this initial panel.
			statsView = setupCurrentStats(stats[0]);
			statsView.Frame = new CGRect(0, 77, thisView.Frame.Size.Width, 60);
			gameLeadersView.AddSubview(statsView);
        }

        /// <summary>
        /// Returns a panel for one category, with the away leader on the left half and the home
        /// leader on the right: a bold name at y 15 and a 10-point stat line at y 35. Only Passing,
        /// Rushing and Receiving fill anything in; any other category, or a box score missing
        /// either team, leaves all four labels empty.
        /// </summary>
        UIView setupCurrentStats(string view)
        {
            UIView statsView = new UIView();

            List<Dictionary<string, object>> awayCurrentPlayers = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> homeCurrentPlayers = new List<Dictionary<string, object>>();
            string topStat = "";
            string bottomStat = "";
            string topName = "";
            string bottomName = "";

         
            if (thisGame?.boxscore?.stats?.away != null && thisGame?.boxscore?.stats?.home != null)
            {
                switch (view)
                {
                    case "Passing":
                        // TryGetValue sets the out list to null when the key is missing, and the
                        // ?? below turns that into an empty list, so that team's labels stay
                        // blank. Players are ranked by passing yards, a missing value counts as 0,
                        // and only the first player is shown.
                        thisGame.boxscore.stats.away.TryGetValue("passing", out awayCurrentPlayers);
                        thisGame.boxscore.stats.home.TryGetValue("passing", out homeCurrentPlayers);
                        awayCurrentPlayers = (awayCurrentPlayers ?? new List<Dictionary<string, object>>()).OrderByDescending(arg => arg.GetValueOrDefault("payds", 0)).ToList();
                        if(awayCurrentPlayers.Count > 0){
							topName = awayCurrentPlayers[0].GetValueOrDefault("name", "").ToString();
							// Example: cmp 20, att 31, payds 245, patd 2, int 1 gives "20/31 245
							// yds 2 td 1 int"; any missing key prints as 0 and a missing name as
							// empty.
							topStat = awayCurrentPlayers[0].GetValueOrDefault("cmp", 0) + "/" +
								awayCurrentPlayers[0].GetValueOrDefault("att", 0) + " " +
								awayCurrentPlayers[0].GetValueOrDefault("payds", 0) + " yds " +
								awayCurrentPlayers[0].GetValueOrDefault("patd", 0) + " td " +
								awayCurrentPlayers[0].GetValueOrDefault("int", 0) + " int";
                        }
						homeCurrentPlayers = (homeCurrentPlayers ?? new List<Dictionary<string, object>>()).OrderByDescending(arg => arg.GetValueOrDefault("payds", 0)).ToList();
						if (homeCurrentPlayers.Count > 0)
						{
							bottomName = homeCurrentPlayers[0].GetValueOrDefault("name", "").ToString();
							bottomStat = homeCurrentPlayers[0].GetValueOrDefault("cmp", 0) + "/" +
								homeCurrentPlayers[0].GetValueOrDefault("att", 0) + " " +
								homeCurrentPlayers[0].GetValueOrDefault("payds", 0) + " yds " +
								homeCurrentPlayers[0].GetValueOrDefault("patd", 0) + " td " +
								homeCurrentPlayers[0].GetValueOrDefault("int", 0) + " int"; 
						}
                        break;
					case "Rushing":
                        // Rushing ranks by ruyds; ruatt 18, ruyds 97, td 1 yields "18 att 97 yds 1
                        // td " with a trailing space.
                        thisGame.boxscore.stats.away.TryGetValue("rushing", out awayCurrentPlayers);
						thisGame.boxscore.stats.home.TryGetValue("rushing", out homeCurrentPlayers);
						awayCurrentPlayers = (awayCurrentPlayers ?? new List<Dictionary<string, object>>()).OrderByDescending(arg => arg.GetValueOrDefault("ruyds", 0)).ToList();
						if (awayCurrentPlayers.Count > 0)
						{
							topName = awayCurrentPlayers[0].GetValueOrDefault("name", "").ToString();
							topStat = awayCurrentPlayers[0].GetValueOrDefault("ruatt", 0) + " att " +
								awayCurrentPlayers[0].GetValueOrDefault("ruyds", 0) + " yds " +
								awayCurrentPlayers[0].GetValueOrDefault("td", 0) + " td ";
						}
						homeCurrentPlayers = (homeCurrentPlayers ?? new List<Dictionary<string, object>>()).OrderByDescending(arg => arg.GetValueOrDefault("ruyds", 0)).ToList();
						if (homeCurrentPlayers.Count > 0)
						{
							bottomName = homeCurrentPlayers[0].GetValueOrDefault("name", "").ToString();
							bottomStat = homeCurrentPlayers[0].GetValueOrDefault("ruatt", 0) + " att " +
								homeCurrentPlayers[0].GetValueOrDefault("ruyds", 0) + " yds " +
								homeCurrentPlayers[0].GetValueOrDefault("td", 0) + " td ";
						}
                        break;
					case "Receiving":
						// Receiving ranks by reyds and prints catches over targets; rec 7, tar 9,
						// reyds 112, td 1 gives "7/9 112 yds 1 td ".
						thisGame.boxscore.stats.away.TryGetValue("receiving", out awayCurrentPlayers);
						thisGame.boxscore.stats.home.TryGetValue("receiving", out homeCurrentPlayers);
						awayCurrentPlayers = (awayCurrentPlayers ?? new List<Dictionary<string, object>>()).OrderByDescending(arg => arg.GetValueOrDefault("reyds", 0)).ToList();
						if (awayCurrentPlayers.Count > 0)
						{
							topName = awayCurrentPlayers[0].GetValueOrDefault("name", "").ToString();
							topStat = awayCurrentPlayers[0].GetValueOrDefault("rec", 0) + "/" +
								awayCurrentPlayers[0].GetValueOrDefault("tar", 0) + " " +
								awayCurrentPlayers[0].GetValueOrDefault("reyds", 0) + " yds " +
								awayCurrentPlayers[0].GetValueOrDefault("td", 0) + " td ";
						}
						homeCurrentPlayers = (homeCurrentPlayers ?? new List<Dictionary<string, object>>()).OrderByDescending(arg => arg.GetValueOrDefault("reyds", 0)).ToList();
						if (homeCurrentPlayers.Count > 0)
						{
							bottomName = homeCurrentPlayers[0].GetValueOrDefault("name", "").ToString();
							bottomStat = homeCurrentPlayers[0].GetValueOrDefault("rec", 0) + "/" +
								homeCurrentPlayers[0].GetValueOrDefault("tar", 0) + " " +
								homeCurrentPlayers[0].GetValueOrDefault("reyds", 0) + " yds " +
								homeCurrentPlayers[0].GetValueOrDefault("td", 0) + " td ";
						}
                        break;
                }
            }
            

            UILabel topStatLabel = new UILabel();
			topStatLabel.Text = topStat;
			topStatLabel.TextAlignment = UITextAlignment.Center;
			topStatLabel.TextColor = Constants.Color.EBDarkText;
			topStatLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			topStatLabel.Lines = 1;
			topStatLabel.Frame = new CGRect(0, 35, thisView.Frame.Size.Width / 2, 20);
			statsView.AddSubview(topStatLabel);

			UILabel bottomStatLabel = new UILabel();
			bottomStatLabel.Text = bottomStat;
			bottomStatLabel.TextAlignment = UITextAlignment.Center;
			bottomStatLabel.TextColor = Constants.Color.EBDarkText;
			bottomStatLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			bottomStatLabel.Lines = 1;
			bottomStatLabel.Frame = new CGRect(thisView.Frame.Size.Width / 2, 35, thisView.Frame.Size.Width / 2, 20);
			statsView.AddSubview(bottomStatLabel);

			UILabel topNameLabel = new UILabel();
            topNameLabel.Text = topName;
            topNameLabel.TextAlignment = UITextAlignment.Center;
            topNameLabel.TextColor = Constants.Color.EBDarkText;
            topNameLabel.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
            topNameLabel.Lines = 1;
            topNameLabel.Frame = new CGRect(0, 15, thisView.Frame.Size.Width / 2, 20);
            statsView.AddSubview(topNameLabel);

			UILabel bottomNameLabel = new UILabel();
            bottomNameLabel.Text = bottomName;
            bottomNameLabel.TextAlignment = UITextAlignment.Center;
            bottomNameLabel.TextColor = Constants.Color.EBDarkText;
            bottomNameLabel.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
            bottomNameLabel.Lines = 1;
            bottomNameLabel.Frame = new CGRect(thisView.Frame.Size.Width / 2, 15, thisView.Frame.Size.Width / 2, 20);
            statsView.AddSubview(bottomNameLabel);

            UIView splitView = new UIView();
            splitView.BackgroundColor = Constants.Color.EBLightGrayLine;
            // x = W / 2 - 0.5 centres the 1-point line on the boundary between the halves; for W =
            // 375 it spans 187 to 188.
            splitView.Frame = new CGRect((thisView.Frame.Size.Width / 2) - 0.5, 0, 1, 60);
			statsView.AddSubview(splitView);

            // Callers replace this frame: the first panel gets height 60 and each panel built on a
            // tab tap gets 123.
            statsView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, 60);

            return statsView;
        }
	}
}
