/*
 * Builds pieces of the game summary view, each as wide as thisView. These are a line score grid,
 * and recent-play tables for baseball and basketball that work on copies so the game's own play
 * lists keep their order. The file also holds the deep copy helper and the holder classes that
 * carry the live odds cells, book and odds to the spread handlers.
 */
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    public partial class SAOMatchupsGameSummary
    {
        /// <summary>
        /// Score by period: a header row with the periods and "T", then one row per team with its
        /// score in each period of the boxscore and its total.
        /// </summary>
        UIView makeLineScore(SAOGame game)
        {
            UIView lineScoreView = new UIView();
            lineScoreView.BackgroundColor = UIColor.White;

            List<SAOScoring> periods = game?.boxscore?.scoring ?? new List<SAOScoring>();
            // Each period and the total take 30 points, right-aligned with 10 points of margin,
            // and the names fill from 10 to firstColumn. With a 375-point view and 4 periods,
            // firstColumn is 375 - 10 - 150 = 215.
            float columnWidth = 30;
            float firstColumn = (float)thisView.Frame.Size.Width - 10 - columnWidth * (periods.Count + 1);

            // Row 0 is the header row, so its name column is blank.
            string[] rowNames = { "", game?.away?.hashtag, game?.home?.hashtag };
            for (int row = 0; row < 3; row++)
            {
                UILabel teamLabel = new UILabel();
                teamLabel.Text = rowNames[row];
                teamLabel.TextAlignment = UITextAlignment.Left;
                teamLabel.TextColor = Constants.Color.EBDarkText;
                teamLabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold);
                teamLabel.Frame = new CGRect(10, row * 30, firstColumn - 10, 30);
                lineScoreView.AddSubview(teamLabel);

                // The extra pass at i == periods.Count is the total column.
                for (int i = 0; i <= periods.Count; i++)
                {
                    string text;
                    if (i == periods.Count)
                    {
                        // The header row shows "T"; team rows show the team's score, or "-" when
                        // it has none.
                        text = row == 0 ? "T" : (row == 1 ? game?.away?.score : game?.home?.score)?.ToString() ?? "-";
                    }
                    else
                    {
                        // The "-" fallback binds only to the team rows, so a header period with no
                        // name stays blank.
                        text = row == 0 ? periods[i].period : (row == 1 ? periods[i].away : periods[i].home)?.ToString() ?? "-";
                    }
                    UILabel scoreLabel = new UILabel();
                    scoreLabel.Text = text;
                    scoreLabel.TextAlignment = UITextAlignment.Center;
                    scoreLabel.TextColor = row == 0 ? Constants.Color.SAOMediumGray : Constants.Color.EBDarkText;
                    scoreLabel.Font = UIFont.SystemFontOfSize(12, i == periods.Count ? UIFontWeight.Bold : UIFontWeight.Regular);
                    scoreLabel.Frame = new CGRect(firstColumn + i * columnWidth, row * 30, columnWidth, 30);
                    lineScoreView.AddSubview(scoreLabel);
                }
            }

            // Three 30-point rows take 90 points of the 95-point height.
            lineScoreView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, 95);
            return lineScoreView;
        }

        /// <summary>
        /// The latest half-inning, newest play first, in the play by play table.
        /// </summary>
        private UIView makeBaseballRecentPlays(UIView baseballView, SAOGame game)
        {
            baseballView.BackgroundColor = UIColor.White;

            UITableView tableView = new UITableView();
            tableView.Bounces = false;
            tableView.BackgroundColor = UIColor.White;
            // The 200 is only a starting height; the frame is set again from ContentSize after the
            // reload.
            tableView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, 200);
            baseballView.AddSubview(tableView);

            SAOMLBPlayByPlayTableDataSource dataSource = new SAOMLBPlayByPlayTableDataSource(game);
            dataSource.recentPlays = true;
            if (game?.possessions != null && game.possessions.Count > 0)
            {
                // Only the last possession is copied, deeply, so reversing its plays leaves
                // game.possessions untouched.
                List<SAOPossession> lastPossession = DeepClone(game.possessions.TakeLast(1).ToList());
                // plays can be null, in which case nothing is reversed.
                lastPossession[0].plays?.Reverse();
                dataSource.possessions = lastPossession;
            }
            tableView.Source = dataSource;
            tableView.ReloadData();

            // Table and container take the table's content height as read right after the reload,
            // so with Bounces off the half-inning shows at its full size.
            tableView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, tableView.ContentSize.Height);
            baseballView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, tableView.ContentSize.Height);
            return baseballView;
        }

        /// <summary>
        /// As makeHockeyRecentPlays: the last three plays of the latest quarter, newest first.
        /// </summary>
        private UIView makeBasketballRecentPlays(UIView basketballView, SAOGame game)
        {
            basketballView.BackgroundColor = UIColor.White;

            UITableView tableView = new UITableView();
            tableView.Bounces = false;
            tableView.BackgroundColor = UIColor.White;
            tableView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, 200);
            basketballView.AddSubview(tableView);

            SAONBAPlayByPlayTableDataSource dataSource = new SAONBAPlayByPlayTableDataSource(game);
            dataSource.recentPlays = true;
            List<List<SAOPlay>> playsByPeriod = DataManager.Manager.getNBAPlays(game);
            if (playsByPeriod.Count > 0)
            {
                // ToList copies the period's plays, so trimming and reversing do not touch the
                // list getNBAPlays returned.
                List<SAOPlay> lastPlays = playsByPeriod[playsByPeriod.Count - 1].ToList();
                if (lastPlays.Count > 3)
                {
                    // Keeps the last three: with 7 plays, the first 4 go and plays 5 to 7 remain,
                    // then show as 7, 6, 5.
                    lastPlays.RemoveRange(0, lastPlays.Count - 3);
                }
                lastPlays.Reverse();
                dataSource.plays = lastPlays;
                // The index of the last period, not the count, goes to getPeriodString.
                dataSource.quarter = DataManager.Manager.getPeriodString(playsByPeriod.Count - 1) + " Quarter";
                // Without any plays the table gets no source and stays empty.
                tableView.Source = dataSource;
                tableView.ReloadData();
            }

            // Unlike baseball, the height stays fixed at 200 whatever the table holds.
            basketballView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, 200);
            return basketballView;
        }

        /// <summary>
        /// Deep copy, so work on the plays never reorders the game's own possessions.
        /// </summary>
        public List<SAOPossession> DeepClone(List<SAOPossession> a)
        {
            // Force.DeepCloner's DeepClone copies the whole object graph, not just the list.
            return Force.DeepCloner.DeepClonerExtensions.DeepClone(a);
        }

        /// <summary>
        /// What the odds handlers share from setupOdds: the two live cells, the book and the odds.
        /// </summary>
        private sealed class LiveOddsScope
        {
            public UIView liveAway;
            public UIView liveHome;
            public string bookname;
            public SAOMatchupsGameSummary summary;
            public SAOAllOdds theseOdds;
        }

        private sealed partial class SpreadMarketHandlers
        {
            /// <summary>
            /// The live cells, book and odds reach these handlers through the shared scope.
            /// </summary>
            public LiveOddsScope scope;
            public SAOParlayMarket spreadTopMarket;
            public SAOParlayMarket spreadBottomMarket;
            public UILabel liveAwaySpread;
            public UILabel liveAwayOdds;
            public UILabel liveHomeSpread;
            public UILabel liveHomeOdds;
            public UIImageView spreadTopCheck;
            public UIImageView spreadBottomCheck;
            public bool best_away;
            public bool best_home;
        }
    }
}
