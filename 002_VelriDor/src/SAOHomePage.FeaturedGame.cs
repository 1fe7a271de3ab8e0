/*
 * Builds two cards for the home page from the featured game, which
 * `DataManager.Manager.getFeaturedGame` picks from `myData?.data`. One card shows splits and the
 * other shows a featured-game scoreboard. Each method returns null when there is no featured game,
 * so the caller must check before adding the card. Otherwise it returns a white, rounded container
 * of fixed height, with a footer row in the bottom 50 points: divider, tinted icon, label and
 * arrow. The scoreboard card picks a postgame, pregame or live layout from `game.state`. It hands
 * logos, records and odds to `setupLogos`, `setupRecords` and `setupOdds`. Tapping a card presents
 * a full-screen controller or switches tab.
 */
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    public partial class SAOHomePage : RGViewController, IUICollectionViewDelegate, IUIScrollViewDelegate, ZenteTec.IBetSlipChangeListener
    {
        private UIView getSplitsView()
        {
            // `splitsView` is used only to build the game header; tapping the card presents a
            // different `SAOSplitsView` instance.
            SAOSplitsView splitsView = new SAOSplitsView();
            SAOMatchupsTrends matchupsTrends = new SAOMatchupsTrends(null);

            UIView containerView = new UIView();
            // The card spans the full view width and is 350 points tall, so the footer row covers
            // y 300 to 350.
            containerView.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, 350);
            containerView.BackgroundColor = UIColor.White;
            containerView.Layer.CornerRadius = 14;
            containerView.Layer.MasksToBounds = true;

            UIView boxDivider = new UIView();
            boxDivider.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "EDEDED", 1f);
            // The footer divider sits at height minus 50 (y 300), inset 15 points on each side.
            boxDivider.Frame = new CoreGraphics.CGRect(15, containerView.Frame.Size.Height - 50, containerView.Frame.Size.Width - 30, 1);
            containerView.AddSubview(boxDivider);

            UIImageView iconImageView = new UIImageView();
            iconImageView.TintColor = Constants.Color.SAOLightAccent;
            iconImageView.Image = UIImage.FromBundle("splits_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            // The 28-point icon at height minus 39 (y 311) is centred in the 50-point footer,
            // since 311 + 14 = 325 = 300 + 25.
            iconImageView.Frame = new CoreGraphics.CGRect(15, containerView.Frame.Size.Height - 39, 28, 28);
            containerView.AddSubview(iconImageView);

            var allSplitsLabel = getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Regular), "All Splits", UITextAlignment.Left, UIColor.Black, 1);
            allSplitsLabel.Frame = new CoreGraphics.CGRect(55, containerView.Frame.Size.Height - 50, 200, 50);
            containerView.AddSubview(allSplitsLabel);

            var featuredGameLabel = getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), "Splits", UITextAlignment.Left, UIColor.Black, 1);
            featuredGameLabel.Frame = new CoreGraphics.CGRect(15, 0, 200, 50);
            containerView.AddSubview(featuredGameLabel);

            UIImageView imageView = new UIImageView();
            imageView.Image = UIImage.FromBundle("arrow_right");
            // The 10-point arrow at height minus 30 (y 320) also centres on y 325, 20 points in
            // from the right edge.
            imageView.Frame = new CoreGraphics.CGRect(containerView.Frame.Size.Width - 20, containerView.Frame.Size.Height - 30, 5, 10);
            containerView.AddSubview(imageView);

            // `viewSize` is the whole card size and is passed to both section builders and used
            // for the divider widths.
            CoreGraphics.CGSize viewSize = new CoreGraphics.CGSize(containerView.Frame.Size.Width, containerView.Frame.Size.Height);

            // The footer and title are built before this lookup, so when no featured game exists
            // they are thrown away along with the container.
            var featuredGame = DataManager.Manager.getFeaturedGame(myData?.data);

            if(featuredGame == null)
            {
                return null;
            }

            UIView gameHeader = splitsView.getGameHeader(featuredGame, viewSize);
            // Header frame: y 48 to 116, just under the 50-point title row.
            gameHeader.Frame = new CoreGraphics.CGRect(0, 48, containerView.Frame.Size.Width, 68);
            containerView.AddSubview(gameHeader);

            UIView gameDividerTop = new UIView();
            // The white 10-point strip from y 126 to 136 spaces the header from the spread view.
            // The grey line is added after it at the same y, so the line draws on top.
            gameDividerTop.Frame = new CoreGraphics.CGRect(0, 126, viewSize.Width, 10);
            gameDividerTop.BackgroundColor = UIColor.White;
            containerView.AddSubview(gameDividerTop);

            UIView gameDivider = new UIView();
            gameDivider.Frame = new CoreGraphics.CGRect(0, 126, viewSize.Width, 1);
            gameDivider.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "EDEDED", 1f);
            containerView.AddSubview(gameDivider);

            UIView spreadView = matchupsTrends.getSpreadView(viewSize, featuredGame, DataManager.Manager.allBooksList, null);
            // Spread view: y 136 to 296, ending 4 points above the footer divider at 300.
            spreadView.Frame = new CoreGraphics.CGRect(0, 136, viewSize.Width, 160);
            spreadView.BackgroundColor = UIColor.White;
            containerView.AddSubview(spreadView);

            UIButton touchAreaButton = new UIButton();
            // This invisible button covers only the footer row, so taps on the header and spread
            // area do not open the splits screen.
            touchAreaButton.Frame = new CoreGraphics.CGRect(0, containerView.Frame.Size.Height - 50, containerView.Frame.Size.Width, 50);
            containerView.AddSubview(touchAreaButton);
            touchAreaButton.TouchUpInside += delegate
            {
                SAOSplitsView splitViewController = new SAOSplitsView();
                splitViewController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                PresentViewController(splitViewController, true, null);
            };

            return containerView;
        }

        private UIView getFeaturedGameView()
        {
            UIView containerView = new UIView();
            // The scoreboard card is 308 points tall, so its footer row covers y 258 to 308. The
            // footer layout is the same as the splits card's.
            containerView.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, 308);
            containerView.BackgroundColor = UIColor.White;
            containerView.Layer.CornerRadius = 14;
            containerView.Layer.MasksToBounds = true;

            UIView boxDivider = new UIView();
            boxDivider.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "EDEDED", 1f);
            boxDivider.Frame = new CoreGraphics.CGRect(15, containerView.Frame.Size.Height - 50, containerView.Frame.Size.Width - 30, 1);
            containerView.AddSubview(boxDivider);

            UIImageView iconImageView = new UIImageView();
            iconImageView.TintColor = Constants.Color.SAOLightAccent;
            iconImageView.Image = UIImage.FromBundle("scores_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            iconImageView.Frame = new CoreGraphics.CGRect(15, containerView.Frame.Size.Height - 39, 28, 28);
            containerView.AddSubview(iconImageView);

            var allGamesLabel = getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Regular), "All Games", UITextAlignment.Left, UIColor.Black, 1);
            allGamesLabel.Frame = new CoreGraphics.CGRect(55, containerView.Frame.Size.Height - 50, 200, 50);
            containerView.AddSubview(allGamesLabel);

            var featuredGameLabel = getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), "Featured Game", UITextAlignment.Left, UIColor.Black, 1);
            featuredGameLabel.Frame = new CoreGraphics.CGRect(15, 0, 200, 50);
            containerView.AddSubview(featuredGameLabel);

            UIImageView imageView = new UIImageView();
            imageView.Image = UIImage.FromBundle("arrow_right");
            imageView.Frame = new CoreGraphics.CGRect(containerView.Frame.Size.Width - 20, containerView.Frame.Size.Height - 30, 5, 10);
            containerView.AddSubview(imageView);

            // The same featured-game lookup as in `getSplitsView`. `setupLogos` is called with the
            // result before the null check.
            var game = DataManager.Manager.getFeaturedGame(myData?.data);

            setupLogos(game, containerView);

            if (game != null)
            {
                // Team hashtags sit at the card's outer edges. The away one is left-aligned at x
                // 15; the home one is right-aligned and ends 15 points from the right edge.
                var awayAcronymLabel = getLabel(UIFont.SystemFontOfSize(23, UIFontWeight.Bold), game?.away?.hashtag, UITextAlignment.Left, UIColor.Black, 1);
                awayAcronymLabel.Frame = new CoreGraphics.CGRect(15, 102, 100, 28);
                containerView.AddSubview(awayAcronymLabel);

                var homeAcronymLabel = getLabel(UIFont.SystemFontOfSize(23, UIFontWeight.Bold), game?.home?.hashtag, UITextAlignment.Right, UIColor.Black, 1);
                homeAcronymLabel.Frame = new CoreGraphics.CGRect(containerView.Frame.Size.Width - 115, 102, 100, 28);
                containerView.AddSubview(homeAcronymLabel);

                var awayNameLabel = getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Bold), game?.away?.mascot, UITextAlignment.Left, UIColor.Black, 1);
                awayNameLabel.Frame = new CoreGraphics.CGRect(15, 130, 100, 17);
                containerView.AddSubview(awayNameLabel);

                var homeNameLabel = getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Bold), game?.home?.mascot, UITextAlignment.Right, UIColor.Black, 1);
                homeNameLabel.Frame = new CoreGraphics.CGRect(containerView.Frame.Size.Width - 115, 130, 100, 17);
                containerView.AddSubview(homeNameLabel);

                // Any state other than "postgame" or "pregame" (case-insensitive) falls to the
                // live layout.
                if (game.state.ToLower().Equals("postgame"))
                {
                    UIView boxDivider2 = new UIView();
                    boxDivider2.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "EDEDED", 1f);
                    // Both the postgame and pregame layouts draw this second divider at y 179,
                    // which splits the scoreboard from the odds area.
                    boxDivider2.Frame = new CoreGraphics.CGRect(15, 179, containerView.Frame.Size.Width - 30, 1);
                    containerView.AddSubview(boxDivider2);

                    setupRecords(game, containerView);

                    // This label shows the uppercased `status.state`, not `game.state`, in the
                    // centre column between the two score labels.
                    var postgameLabel = getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), game.status.state.ToUpper(), UITextAlignment.Center, UIColor.Black, 2);
                    postgameLabel.Frame = new CoreGraphics.CGRect(containerView.Frame.Size.Width / 2 - 50, 138, 100, 12);
                    containerView.AddSubview(postgameLabel);

                    // Scores that are null are set to 0 on the shared game object itself, so the
                    // labels below show 0. The live layout does not do this.
                    if (game != null && game.home != null && (game?.home?.score is null))
                    {
                        game.home.score = 0;
                    }

                    if (game != null && game.away != null && (game?.away?.score is null))
                    {
                        game.away.score = 0;
                    }

                    var homeScore = game?.home?.score.ToString();
                    var awayScore = game?.away?.score.ToString();

                    var awayScoreLabel = getLabel(UIFont.SystemFontOfSize(23, UIFontWeight.Bold), homeScore, UITextAlignment.Left, UIColor.Black, 1);
                    // The two score labels flank the centre with a 15-point gap. On a
                    // 375-point-wide card the centre is 187.5, so one label spans 195 to 295 and
                    // the other spans 80 to 180 (187.5 − 107.5 to that plus 100).
                    awayScoreLabel.Frame = new CoreGraphics.CGRect((containerView.Frame.Size.Width / 2) + 7.5, 102, 100, 28);
                    containerView.AddSubview(awayScoreLabel);

                    var homeScoreLabel = getLabel(UIFont.SystemFontOfSize(23, UIFontWeight.Bold), awayScore, UITextAlignment.Right, UIColor.Black, 1);
                    homeScoreLabel.Frame = new CoreGraphics.CGRect((containerView.Frame.Size.Width / 2) - 107.5, 102, 100, 28);
                    containerView.AddSubview(homeScoreLabel);

                    setupOdds(game, containerView, "postgame");
                }
                else if (game.state.ToLower().Equals("pregame"))
                {
                    UIView boxDivider2 = new UIView();
                    boxDivider2.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "EDEDED", 1f);
                    boxDivider2.Frame = new CoreGraphics.CGRect(15, 179, containerView.Frame.Size.Width - 30, 1);
                    containerView.AddSubview(boxDivider2);

                    setupRecords(game, containerView);

                    // `game.date` is a Unix timestamp. It is turned into two lines, the day as
                    // "M/dd" and the time as "h:mm tt", so a date label two lines and 32 points
                    // tall fits both.
                    var dateString = AppHelper.UnixTimeStampToDateTime(game.date);
                    var formattedDateString = dateString.ToString("M/dd") + "\n" + dateString.ToString("h:mm tt");

                    var dateLabel = getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), formattedDateString, UITextAlignment.Center, UIColor.Black, 2);
                    dateLabel.Frame = new CoreGraphics.CGRect(containerView.Frame.Size.Width / 2 - 50, 105, 100, 32);
                    containerView.AddSubview(dateLabel);

                    // The channel sits under the date at y 151. The live layout reuses this
                    // position.
                    var channelLabel = getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), game?.channel, UITextAlignment.Center, UIColor.Black, 1);
                    channelLabel.Frame = new CoreGraphics.CGRect(containerView.Frame.Size.Width / 2 - 50, 151, 100, 16);
                    containerView.AddSubview(channelLabel);

                    // The layout name passed here is the only thing that tells `setupOdds` which
                    // of the three layouts is in use.
                    setupOdds(game, containerView, "pregame");
                }
                else
                {
                    // The live layout draws a bordered box from y 182 to 252 for the odds, instead
                    // of the plain divider the other two layouts use.
                    UIView postgameMWBoxView = new UIView();
                    postgameMWBoxView.BackgroundColor = UIColor.Clear;
                    postgameMWBoxView.Layer.BorderColor = Constants.Color.SAOLiveBox.CGColor;
                    postgameMWBoxView.Layer.BorderWidth = 1;
                    postgameMWBoxView.Layer.CornerRadius = 4;
                    postgameMWBoxView.Layer.MasksToBounds = true;

                    postgameMWBoxView.Frame = new CoreGraphics.CGRect(15, 182, containerView.Frame.Size.Width - 30, 70);
                    containerView.AddSubview(postgameMWBoxView);

                    var postgameMWLabel = getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Bold), "LIVE ODDS", UITextAlignment.Center, Constants.Color.SAOLiveBox, 1);
                    postgameMWLabel.BackgroundColor = UIColor.White;
                    // The label spans y 176 to 188 and has a white background, so it covers the
                    // box's top border at y 182. The title then seems to sit in a gap in the
                    // border.
                    postgameMWLabel.Frame = new CoreGraphics.CGRect(containerView.Frame.Size.Width / 2 - 30, 176, 60, 12);
                    containerView.AddSubview(postgameMWLabel);

                    // `getGameStatus` builds the status text for the centre column from
                    // `game.status`, with false as its second argument.
                    var scoreString = DataManager.Manager.getGameStatus(game.status, false);

                    if(game?.status?.state != null)
                    {
                        // Delayed or suspended games get the uppercased state in front, so a
                        // "delayed" game shows "DELAYED " followed by the status text.
                        if( game.status.state.ToLower().Equals("delayed") || game.status.state.ToLower().Equals("suspended"))
                        {
                            scoreString = game.status.state.ToUpper() + " " + scoreString;
                        }
                    }

                    IModelObject preferredSport = DataManager.Manager.PreferredSport;

                    // Only when the preferred sport's Id matches NFL or CFB does the text gain the
                    // territory and yardline, each followed by a space.
                    if(preferredSport.Id == (long)Constants.Sport.NFL || preferredSport.Id == (long)Constants.Sport.CFB)
                    {
                        scoreString = scoreString + " " + game.status.territory + " " + game.status.yardline + " ";
                    }

                    var scoreLabel = getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), scoreString, UITextAlignment.Center, UIColor.Black, 2);
                    
                    // Any non-null `redzone` value turns the status text `SAOLive`, whatever that
                    // value is.
                    if(game?.status?.redzone != null)
                    {
                        scoreLabel.TextColor = Constants.Color.SAOLive;
                    }

                    scoreLabel.Frame = new CoreGraphics.CGRect(containerView.Frame.Size.Width / 2 - 50, 138, 100, 12);
                    containerView.AddSubview(scoreLabel);

                    var channelLabel = getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), game?.channel, UITextAlignment.Center, UIColor.Black, 1);
                    channelLabel.Frame = new CoreGraphics.CGRect(containerView.Frame.Size.Width / 2 - 50, 151, 100, 16);
                    containerView.AddSubview(channelLabel);

                    // These scores are not defaulted to 0, unlike in the postgame branch.
                    var homeScore = game?.home?.score.ToString();
                    var awayScore = game?.away?.score.ToString();

                    var awayScoreLabel = getLabel(UIFont.SystemFontOfSize(23, UIFontWeight.Bold), homeScore, UITextAlignment.Left, UIColor.Black, 1);
                    awayScoreLabel.Frame = new CoreGraphics.CGRect((containerView.Frame.Size.Width / 2) + 7.5, 102, 100, 28);
                    containerView.AddSubview(awayScoreLabel);

                    var homeScoreLabel = getLabel(UIFont.SystemFontOfSize(23, UIFontWeight.Bold), awayScore, UITextAlignment.Right, UIColor.Black, 1);
                    homeScoreLabel.Frame = new CoreGraphics.CGRect((containerView.Frame.Size.Width / 2) - 107.5, 102, 100, 28);
                    containerView.AddSubview(homeScoreLabel);

                    // "live" tells `setupOdds` to lay out the odds for this branch, inside the
                    // bordered box.
                    setupOdds(game, containerView, "live");
                }

                UIButton touchAreaButton = new UIButton();
                // This button covers y 0 to 180, the whole scoreboard above the odds area. Any
                // views added later in that area, such as by `setupOdds`, would sit on top of it
                // and take those taps.
                touchAreaButton.Frame = new CoreGraphics.CGRect(0, 0, containerView.Frame.Size.Width, 180);
                containerView.AddSubview(touchAreaButton);
                touchAreaButton.TouchUpInside += delegate
                {
                    // The game and `premiumPicks` are captured when the card is built, so a tap
                    // opens matchups for that game even if the data has changed since.
                    SAOMatchupsView matchupsViewController = new SAOMatchupsView(game, false, premiumPicks, false);
                    matchupsViewController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                    PresentViewController(matchupsViewController, true, null);
                };
            }
            else
            {
                // With no featured game, the already-built container is dropped and null is
                // returned, as in `getSplitsView`.
                return null;
            }

            UIButton allGamesTouchButton = new UIButton();
            // The bottom 50-point footer button is added last, so it sits above all other subviews
            // in that strip.
            allGamesTouchButton.Frame = new CoreGraphics.CGRect(0, containerView.Frame.Size.Height - 50, containerView.Frame.Size.Width, 50);
            containerView.AddSubview(allGamesTouchButton);
            allGamesTouchButton.TouchUpInside += delegate
            {
                AppDelegate appDelegate = UIApplication.SharedApplication?.Delegate as AppDelegate;
                // Tab index 1 is chosen by position in the app delegate's `tabBarController`.
                // Reordering the tabs changes where "All Games" goes.
                appDelegate.tabBarController.switchTab(1);
            };

            return containerView;
        }
    }
}
