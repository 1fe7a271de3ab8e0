/*
 * Builds a scrollable game summary as a vertical stack of rounded sections, choosing which
 * sections appear from the live flag and the sport in DataManager's preferred sport. setup must
 * run before thisView is used, and each call replaces the root view, scroll view and stack while
 * keeping the previous vertical scroll offset. Every section sets its own frame first; setup then
 * pins its width to the view width and its height to that frame height. The recent-plays section
 * hands a blank view to a sport-specific builder, which fills that same view and returns it;
 * football and hockey show their plays in a table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    public partial class SAOMatchupsGameSummary
    {
        SAOMatchupsView parent;
        public UIView thisView;
        UIScrollView scrollView;
        SAOGame thisGame;
        /// <summary>
        /// Vertical scroll offset read from the old scroll view before a rebuild and applied to the
        /// new one; it is 0 on the first setup.
        /// </summary>
        float currentScrollY;
        UIStackView stackView = new UIStackView();

        /// <summary>
        /// Corners of a four-sided outline 20 points tall whose right edge slants 8 points left
        /// from top to bottom.
        /// </summary>
        CGPoint topLeft = new CGPoint(0, 0);
        CGPoint topRight = new CGPoint(16, 0);
        CGPoint bottomRight = new CGPoint(8, 20);
        CGPoint bottomLeft = new CGPoint(0, 20);

        /// <summary>
        /// A second outline whose slanted edges run parallel to the first one's right edge,
        /// starting 2 points to the right of it at the top.
        /// </summary>
        CGPoint topLeft2 = new CGPoint(18, 0);
        CGPoint topRight2 = new CGPoint(24, 0);
        CGPoint bottomRight2 = new CGPoint(16, 20);
        CGPoint bottomLeft2 = new CGPoint(10, 20);

        public SAOMatchupsGameSummary(SAOMatchupsView main)
        {
            parent = main;
        }

        /// <summary>
        /// Rebuilds the whole summary for the given size and game, adds sections in a fixed order,
        /// then sizes the scroll content from the laid-out stack. Callers must read thisView again
        /// afterwards because a new instance is created on every call.
        /// </summary>
        public void setup (CGSize size, SAOGame game, SAOAllOdds theseOdds, bool live = true)
        {
            if (scrollView != null) {
                currentScrollY = (float) scrollView.ContentOffset.Y;
			}
            thisView = new UIView();
            scrollView = new UIScrollView();
            stackView = new UIStackView();
            thisGame = game;
		   
            thisView.Frame = new CGRect(0, 0, size.Width, size.Height);
            thisView.BackgroundColor = Constants.Color.SAOTableBG;

            scrollView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, thisView.Frame.Size.Height);
            stackView.Frame = new CGRect(0, 0, scrollView.Frame.Size.Width, thisView.Frame.Size.Height);
            stackView.Axis = UILayoutConstraintAxis.Vertical;
            stackView.Alignment = UIStackViewAlignment.Center;
            // With Fill every arranged view keeps its own height. Each section also
            // carries an explicit height constraint taken from its own frame.
            stackView.Distribution = UIStackViewDistribution.Fill;
            stackView.Spacing = 7;

            // The stack is placed only by its leading and top anchors. Its size comes from its
            // arranged views' width and height constraints, so the scroll view's content size has
            // to be set by hand at the end.
            stackView.TranslatesAutoresizingMaskIntoConstraints = false;
            stackView.LayoutMarginsRelativeArrangement = true;
            stackView.DirectionalLayoutMargins = new NSDirectionalEdgeInsets(0, 0, 0, 0);

            thisView.AddSubview(scrollView);
            scrollView.AddSubview(stackView);

            NSLayoutConstraint.ActivateConstraints(new[] {
                stackView.LeadingAnchor.ConstraintEqualTo(scrollView.LeadingAnchor),
      				stackView.TopAnchor.ConstraintEqualTo(scrollView.TopAnchor)
            });

            // A zero-height first entry lets the 7-point spacing apply above the first real
            // section, so that section starts at y = 7 instead of y = 0.
            var topSpacingView = new UIView();
            topSpacingView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, 0);
            NSLayoutConstraint.ActivateConstraints(new[] {
                topSpacingView.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                topSpacingView.HeightAnchor.ConstraintEqualTo(topSpacingView.Frame.Size.Height)
            });
            stackView.AddArrangedSubview(topSpacingView);

            if (live)
            {
                // Field position is shown for live football games only, and always ahead of the
                // line score.
                if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB)
                {
                    // Add field possession 

                    var fieldView = makeFieldPositionSummary(game);
                    fieldView.Layer.CornerRadius = 5;
                    fieldView.Layer.MasksToBounds = true;
                    NSLayoutConstraint.ActivateConstraints(new[] {
                        fieldView.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                        fieldView.HeightAnchor.ConstraintEqualTo(fieldView.Frame.Size.Height)
                    });
                    stackView.AddArrangedSubview(fieldView);
                }


                // Add scores summary
                var scoresView = makeLineScore(game);
                scoresView.Layer.CornerRadius = 5;
                scoresView.Layer.MasksToBounds = true;
                NSLayoutConstraint.ActivateConstraints(new[] {
                    scoresView.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                    scoresView.HeightAnchor.ConstraintEqualTo(scoresView.Frame.Size.Height)
                });
                stackView.AddArrangedSubview(scoresView);
            }
            else
            {
                var scoresView = makeLineScore(game);
                scoresView.Layer.CornerRadius = 5;
                scoresView.Layer.MasksToBounds = true;
                NSLayoutConstraint.ActivateConstraints(new[] {
                    scoresView.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                    scoresView.HeightAnchor.ConstraintEqualTo(scoresView.Frame.Size.Height)
                });
                stackView.AddArrangedSubview(scoresView);
            }
          
            if (live)
            {
                // Add play view
                var playView = new UIView();
                // The view is added to the stack before it is built. makeRecentPlaysView fills and
                // returns this same instance, so the constraints below use the frame set during
                // that build.
                stackView.AddArrangedSubview(playView);
                playView = makeRecentPlaysView(playView, game);
                playView.Layer.CornerRadius = 5;
                playView.Layer.MasksToBounds = true;
                NSLayoutConstraint.ActivateConstraints(new[] {
                    playView.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                    playView.HeightAnchor.ConstraintEqualTo(playView.Frame.Size.Height)
                });
			}
          

            // Add odds
            var oddsView = makeOddsView(game, theseOdds);
            oddsView.Layer.CornerRadius = 5;
            oddsView.Layer.MasksToBounds = true;
            NSLayoutConstraint.ActivateConstraints(new[] {
                oddsView.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                    oddsView.HeightAnchor.ConstraintEqualTo(oddsView.Frame.Size.Height)
            });
            stackView.AddArrangedSubview(oddsView);

            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL)
            {
                // Any exception while building or constraining the leaders section skips that
                // section; sections already added stay in place.
                try
                {
                    var leadersView = makeGameLeadersView(game);
                    leadersView.Layer.CornerRadius = 5;
                    leadersView.Layer.MasksToBounds = true;
                    NSLayoutConstraint.ActivateConstraints(new[] {
                        leadersView.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                        leadersView.HeightAnchor.ConstraintEqualTo(leadersView.Frame.Size.Height)
                    });
                    stackView.AddArrangedSubview(leadersView);
                } catch(Exception) {

                }
            }


            // Scoring summary
            if (DataManager.Manager.PreferredSport.Id != (long)Constants.Sport.NBA && DataManager.Manager.PreferredSport.Id != (long)Constants.Sport.NCAAB)
            {
                var gameStatusView = makeScoringSummaryView(game);
                gameStatusView.Layer.CornerRadius = 5;
                gameStatusView.Layer.MasksToBounds = true;
                NSLayoutConstraint.ActivateConstraints(new[] {
                    gameStatusView.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                    gameStatusView.HeightAnchor.ConstraintEqualTo(gameStatusView.Frame.Size.Height)
                });

                stackView.AddArrangedSubview(gameStatusView);
            }

            // Layout
            stackView.LayoutIfNeeded();

            // Content height is the stack's laid-out height plus 10 points of bottom padding, for
            // example a 600-point stack gives 610.
            scrollView.ContentSize = new CGSize(thisView.Frame.Size.Width, stackView.Frame.Height + 10);
            // Restores the saved offset without animation so a refresh does not visibly jump back
            // to the top.
            scrollView.SetContentOffset(new CGPoint(0, currentScrollY), false);
        }

        /// <summary>
        /// Wraps the sport's recent plays in a white card: the plays sit 15 points down and a
        /// 30-point button sits below them. The card height is the plays height plus 45; for
        /// 200-point plays the button sits at y = 215 and the card is 245 tall.
        /// </summary>
        private UIView makeRecentPlaysView (UIView recentView, SAOGame game)
        {
            recentView.BackgroundColor = UIColor.White;

            var playsView = new UIView();
            recentView.AddSubview(playsView);

            switch(DataManager.Manager.PreferredSport.Id)
            {
                // For a sport that matches no case, playsView stays an empty view with a zero
                // frame, so the card holds just the button and is 45 points tall.
                case (long) Constants.Sport.MLB:
                    playsView = makeBaseballRecentPlays(playsView, game);
                    break;
                case (long)Constants.Sport.NBA:
                case (long)Constants.Sport.NCAAB:
                case 13:
                    playsView = makeBasketballRecentPlays(playsView, game);
                    break;
                case (long)Constants.Sport.NHL:
                    playsView = makeHockeyRecentPlays(playsView, game);
                    break;
                case (long)Constants.Sport.NFL:
                case (long)Constants.Sport.CFB:
                    playsView = makeFootballRecentPlays(playsView, game);
                    break;
			}

            playsView.Frame = new CGRect(0, 15, thisView.Frame.Size.Width, playsView.Frame.Size.Height);

            var button = new UIButton();
            button.Frame = new CGRect(0, playsView.Frame.Size.Height + 15, thisView.Frame.Size.Width, 30);
            button.SetTitle("See All Play by Play", UIControlState.Normal);
            button.SetTitleColor(Constants.Color.SAORightTrend, UIControlState.Normal);
            button.TitleLabel.Font = UIFont.SystemFontOfSize(14);
            recentView.AddSubview(button);
            button.TouchUpInside += (sender, e) =>
            {
                // Tapping the button asks the parent to switch to its play-by-play tab by that
                // tab's title.
                parent.switchTab("PLAY BY PLAY");
            };

            recentView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, playsView.Frame.Size.Height + 45);
            return recentView;
        }

        /// <summary>
        /// Shows the game's last possession in a non-bouncing table and sizes both the table and
        /// the container to the table's content height.
        /// </summary>
        private UIView makeFootballRecentPlays (UIView footballView, SAOGame game)
        {
            footballView.BackgroundColor = UIColor.White;

            UITableView tableView = new UITableView();
            tableView.BackgroundColor = UIColor.White;
            tableView.Bounces = false;

            tableView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, 200);

            footballView.AddSubview(tableView);

            SAONFLPlayByPlayTableDataSource dataSource = new SAONFLPlayByPlayTableDataSource(game, true, false);
            // When possessions are null or empty, the data source keeps whatever possessions its
            // constructor set.
            if (game?.possessions != null && game.possessions.Count > 0)
            {
                dataSource.possessions = game.possessions.TakeLast(1).ToList();
            }
            // Fresh height, cell and loaded-flag lists for each build, so nothing is carried over
            // from an earlier table.
            dataSource.rowHeights = new List<float>();
            dataSource.cellList = new List<SAONFLPlayByPlayTableCell>();
            dataSource.cellLoaded = new List<bool>();
            tableView.Source = dataSource;
            tableView.ReloadData();

            // The first resize uses the content height reported after ReloadData. The second
            // resize, after the layout pass, picks up the content height once the table has laid
            // out its rows.
            tableView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, tableView.ContentSize.Height);
            tableView.LayoutIfNeeded();

            tableView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, tableView.ContentSize.Height);
            footballView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, tableView.ContentSize.Height);
            return footballView;
        }

        /// <summary>
        /// Shows at most the three last plays of the latest period in a table built with the
        /// basketball data source. The container is always 200 points tall.
        /// </summary>
        private UIView makeHockeyRecentPlays(UIView hockeyView, SAOGame game)
        {
            hockeyView.BackgroundColor = UIColor.White;

            UITableView tableView = new UITableView();
            tableView.Bounces = false;
            tableView.BackgroundColor = UIColor.White;

            tableView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, 200);

            hockeyView.AddSubview(tableView);

            SAONBAPlayByPlayTableDataSource dataSource = new SAONBAPlayByPlayTableDataSource(game);
            List<SAOPlay> lastPlays = new List<SAOPlay>();

            List<List<SAOPlay>> playsByPeriod = DataManager.Manager.getNBAPlays(game);
            // With no periods, no source is attached and the table stays empty at its 200-point
            // height.
            if (playsByPeriod.Count > 0)
            {
                lastPlays = playsByPeriod[playsByPeriod.Count - 1].ToList();
                // Keeps the tail of the list: for plays [a, b, c, d, e] the first two are removed,
                // leaving [c, d, e], and the reverse below gives [e, d, c].
                if (lastPlays.Count > 3)
                {
                    lastPlays.RemoveRange(0, lastPlays.Count - 3);
                }
                lastPlays.Reverse();
                dataSource.plays = lastPlays;
                // The argument is the zero-based index of the last period in the list, and "
                // Period" is appended to the string it returns.
                dataSource.quarter = DataManager.Manager.getPeriodString(playsByPeriod.Count - 1) + " Period";
                tableView.Source = dataSource;
                tableView.ReloadData();
            }

            hockeyView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, 200);
            return hockeyView;
        }
    }
}
