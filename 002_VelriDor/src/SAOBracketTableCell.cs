/*
 * Draws one row of a tournament bracket: the current round's two games are stacked on the left,
 * and the game their winners feed into sits in a box on the right. UpdateCell is the entry point
 * for each row. It clears the three reused boxes, then fills each box through getGameView.
 * getGameView builds the status line, two team rows and, for each team, a strip of spread, total
 * and moneyline odds from getOddsViews. Taps open a matchup screen through the shared dataSource,
 * and the cell writes its required height back into dataSource.rowHeights. For finished games, the
 * views write zero into null team scores on the shared SAOGame objects, so those zeros persist
 * after the cell is drawn.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;
using System.Linq;
using System.Threading.Tasks;
using Force.DeepCloner;
using JallaTra.Core.Models;
using CoreGraphics;
using OneSignalSDK.DotNet;

namespace VelriDor
{
    /// <summary>
    /// A table cell whose three boxes and next-round button are created once in the constructor and
    /// reused; only their contents and frames change on each UpdateCell call.
    /// </summary>
    public class SAOBracketTableCell : UITableViewCell
    {
        /// <summary>
        /// Has no title or image, so it is an invisible tap target; UpdateCell lays it over the
        /// right-hand strip that holds the next-round box.
        /// </summary>
        UIButton nextbutton;
        /// <summary>
        /// Rounded white containers for the first game, the second game and the next-round game;
        /// their subviews are rebuilt on every UpdateCell call.
        /// </summary>
        UIView game_one_box;
        UIView game_two_box;
        UIView next_game_box;
        /// <summary>
        /// Must be assigned before UpdateCell runs or any button is tapped: it supplies
        /// premiumPicks, the presenting controller myView, the rowHeights table and goToNextRound.
        /// </summary>
        public SAOBracketTableDataSource dataSource;

        /// <summary>
        /// Heights of the three boxes in points; UpdateCell also uses the first two to derive the
        /// row height, 90 + 90 + 20 = 200.
        /// </summary>
        float box_one_height = 90.0f;
        float box_two_height = 90.0f;
        float next_box_height = 90.0f;

        /// <summary>
        /// Builds the three boxes and the invisible next-round button; frames stay unset until
        /// UpdateCell sizes everything to the table's width.
        /// </summary>
        public SAOBracketTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            game_one_box = new UIView();
            game_one_box.BackgroundColor = UIColor.White;
            game_one_box.Layer.CornerRadius = 4;
            game_one_box.Layer.MasksToBounds = true;

            game_two_box = new UIView();
            game_two_box.BackgroundColor = UIColor.White;
            game_two_box.Layer.CornerRadius = 4;
            game_two_box.Layer.MasksToBounds = true;

            next_game_box = new UIView();
            next_game_box.BackgroundColor = UIColor.White;
            next_game_box.Layer.CornerRadius = 4;
            next_game_box.Layer.MasksToBounds = true;

            // The tap handler reads dataSource when the tap happens, not when the cell is built,
            // so the data source can be assigned after construction.
            nextbutton = new UIButton();
            nextbutton.TouchUpInside += (object sender, EventArgs e) =>
            {
                // Moves the bracket to the following round; what that does to the table is handled
                // by the data source.
                dataSource.goToNextRound();
            };

            // The content view's background is a fixed hex colour; the white boxes stand out
            // against it.
            this.ContentView.BackgroundColor = UIColor.Clear.FromHexString("E8EBED");
            // nextbutton is added last, so it sits above next_game_box, and taps in the right-hand
            // strip go to goToNextRound rather than to the game in that box.
            this.ContentView.AddSubviews(game_one_box, game_two_box, next_game_box, nextbutton);
        }

        /// <summary>
        /// Returns a 153x23 strip with three labels: spread, total and moneyline. Pregame and
        /// postgame games are filled from current odds. Postgame games also grade each bet: the
        /// winning side gets a bold font, a tinted background and a border, and the losing side
        /// gets losing-coloured text. Any live odds present are applied afterwards and replace the
        /// label text. home selects the home or away figures. top picks "o" or "u" for the total
        /// and tells which side wins that bet.
        /// </summary>
        UIView getOddsViews(SAOGame game, bool home, bool top)
        {
      
            UIView oddsView = new UIView();

            UILabel spreadlabel = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), "", UITextAlignment.Center, Constants.Color.EBDarkText);
            UILabel totallabel = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), "", UITextAlignment.Center, Constants.Color.EBDarkText);
            UILabel moneylinelabel = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), "", UITextAlignment.Center, Constants.Color.EBDarkText);

            spreadlabel.BackgroundColor = Constants.Color.SAOLightGray;
            spreadlabel.Layer.CornerRadius = 2;
            spreadlabel.Layer.MasksToBounds = true;
            totallabel.BackgroundColor = Constants.Color.SAOLightGray;
            totallabel.Layer.CornerRadius = 2;
            totallabel.Layer.MasksToBounds = true;
            moneylinelabel.BackgroundColor = Constants.Color.SAOLightGray;
            moneylinelabel.Layer.CornerRadius = 2;
            moneylinelabel.Layer.MasksToBounds = true;

            // Each border colour is set to the winning colour with width 0, so the grading
            // branches below only have to set BorderWidth to 1 to show a winning outline.
            spreadlabel.Layer.BorderWidth = 0;
            totallabel.Layer.BorderWidth = 0;
            moneylinelabel.Layer.BorderWidth = 0;

            spreadlabel.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
            totallabel.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
            moneylinelabel.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;

            // Only games whose state, compared case-insensitively, is "postgame" or "pregame" use
            // current odds; other states skip straight to the live-odds block.
            if (game?.state != null)
            {
                if (game.state.ToLower().Equals("postgame") || game.state.ToLower().Equals("pregame"))
                {
                    if (game?.odds?.current?.spread != null)
                    {
                        // getFavorite returns the favoured side for the spread; only the exact
                        // string "away" takes the first branch, and any other non-null answer is
                        // handled as a home favourite.
                        if (DataManager.Manager.getFavorite(game.odds?.current.spread) != null)
                        {
                            if (DataManager.Manager.getFavorite(game?.odds?.current.spread).Equals("away"))
                            {
                                if (game.state.ToLower().Equals("postgame"))
                                {
                                    // The away team is favoured, so its score minus the spread is
                                    // compared with the home score. Example: away 24, home 20,
                                    // spread 3 gives 21 > 20, so the away label is marked as the
                                    // winner and the home label as the loser. A null score makes
                                    // the subtraction null and the comparison false.
                                    double? s = (double?)game.away.score; double? t = game.odds.current.spread.value;

                                    double? a1 = s - t;
                                    double? a2 = (double?)game.home.score;

                                    if (a1 > a2)
                                    {
                                        if (home)
                                        {
                                            spreadlabel.TextColor = Constants.Color.SAOLosingBet;
                                        }
                                        else
                                        {
                                            spreadlabel.Layer.BorderWidth = 1;
                                            spreadlabel.BackgroundColor = Constants.Color.SAOWinningBackground;
                                            spreadlabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                        }
                                    }
                                    else
                                    {
                                        // Re-reads the same spread value, so b1 is the same figure
                                        // as a1; the branch only separates a tie from an away
                                        // loss.
                                        t = game.odds.current.spread.value;

                                        double? b1 = s - t;
                                        double? b2 = (double?)game.home.score;

                                        // Example: away 23, home 20, spread 3 gives 20 == 20, a
                                        // push, so neither label is styled. If either score is
                                        // null the equality is also false, so it falls to the
                                        // losing branch.
                                        if (b1 == b2)
                                        {
                                            // Do nothing, it is a push
                                        }
                                        else
                                        {
                                            if (!home)
                                            {
                                                spreadlabel.TextColor = Constants.Color.SAOLosingBet;
                                            }
                                            else
                                            {
                                                spreadlabel.Layer.BorderWidth = 1;
                                                spreadlabel.BackgroundColor = Constants.Color.SAOWinningBackground;
                                                spreadlabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                            }
                                        }
                                    }
                                }

                                // When away is favoured, the away label shows the spread with a
                                // minus sign and the home label with a plus sign. The value is
                                // printed as it is stored, so a value that is already negative
                                // would show two signs.
                                if (!home)
                                {
                                    spreadlabel.Text = "-" + game.odds.current.spread.value;
                                }
                                else
                                {
                                    spreadlabel.Text = "+" + game.odds.current.spread.value;
                                }
                            }
                            else
                            {
                                if (game.state.ToLower().Equals("postgame"))
                                {
                                    // Mirror of the away case: the home score minus the spread is
                                    // compared with the away score. Example: home 31, away 17,
                                    // spread 7 gives 24 > 17, so home covers.
                                    double? s = (double?)game.home.score; double? t = game.odds.current.spread.value;

                                    double? a1 = s - t;
                                    double? a2 = (double?)game.away.score;

                                    if (a1 > a2)
                                    {
                                        if (!home)
                                        {
                                            spreadlabel.TextColor = Constants.Color.SAOLosingBet;
                                        }
                                        else
                                        {
                                            spreadlabel.Layer.BorderWidth = 1;
                                            spreadlabel.BackgroundColor = Constants.Color.SAOWinningBackground;
                                            spreadlabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                        }
                                    }
                                    else
                                    {
                                        t = game.odds.current.spread.value;

                                        double? b1 = s - t;
                                        double? b2 = (double?)game.away.score;

                                        if (b1 == b2)
                                        {
                                            //Do nothing, its a push
                                        }
                                        else
                                        {
                                            if (home)
                                            {
                                                spreadlabel.TextColor = Constants.Color.SAOLosingBet;
                                            }
                                            else
                                            {
                                                spreadlabel.Layer.BorderWidth = 1;
                                                spreadlabel.BackgroundColor = Constants.Color.SAOWinningBackground;
                                                spreadlabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                            }
                                        }
                                    }
                                }


                                // When home is favoured, home shows "-" and away shows "+" before
                                // the same stored value.
                                if (home)
                                {
                                    spreadlabel.Text = "-" + game.odds.current.spread.value;
                                }
                                else
                                {
                                    spreadlabel.Text = "+" + game.odds.current.spread.value;
                                }
                            }
                        }
                    }

                    // The label of the team drawn in the upper row (top true) carries the over and
                    // the other label the under, both with the same total value.
                    if (game?.odds?.current?.total != null)
                    {
                        if (top)
                        {
                            totallabel.Text = "o" + game.odds.current.total.value;
                        }
                        else
                        {
                            totallabel.Text = "u" + game.odds.current.total.value;
                        }

                        if (game.state.ToLower().Equals("postgame"))
                        {
                            // Missing scores are set to 0 on the shared game model itself, so
                            // later reads of this game, here and in getGameView, see 0 rather than
                            // null.
                            long total = 0;

                            if (game != null)
                            {
                                if (game?.home != null)
                                {
                                    if (game == null || game?.home == null || game?.home?.score == null)
                                    {
                                        game.home.score = 0;
                                    }
                                }
                            }
                            if (game != null)
                            {
                                if (game?.away != null)
                                {
                                    if (game == null || game?.away == null || game?.away?.score == null)
                                    {
                                        game.away.score = 0;
                                    }
                                }
                            }
                            if (game != null)
                            {
                                if (game?.home?.score != null)
                                {
                                    // Example: home 27 and away 24 give a total of 51.
                                    total = (long)game.home.score + (long)game.away.score;
                                }
                            }

                            // With a total line of 47.5, 51 > 47.5 makes the over (top label) the
                            // winner. A combined score equal to the line fails the strict test, so
                            // it is graded as an under win, not a push.
                            if (total > game.odds.current.total.value)
                            {
                                if (top)
                                {
                                    totallabel.BackgroundColor = Constants.Color.SAOWinningBackground;
                                    totallabel.Layer.BorderWidth = 1;
                                    totallabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                }
                                else
                                {
                                    totallabel.TextColor = Constants.Color.SAOLosingBet;
                                }
                            }
                            else
                            {
                                if (top)
                                {
                                    totallabel.TextColor = Constants.Color.SAOLosingBet;
                                }
                                else
                                {
                                    totallabel.BackgroundColor = Constants.Color.SAOWinningBackground;
                                    totallabel.Layer.BorderWidth = 1;
                                    totallabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                }
                            }
                        }
                    }

                    // The moneyline is graded only for postgame games; its text is set for both
                    // pregame and postgame.
                    if (game?.odds?.current?.moneyline != null)
                    {
                        if (game.state.ToLower().Equals("postgame"))
                        {
                            long? homescore = game.home.score;
                            long? awayscore = game.away.score;

                            // Nullable comparisons are false when either score is null, so a null
                            // score styles neither label here.
                            if (homescore > awayscore)
                            {
                                if (home)
                                {
                                    moneylinelabel.BackgroundColor = Constants.Color.SAOWinningBackground;
                                    moneylinelabel.Layer.BorderWidth = 1;
                                    moneylinelabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                }
                                else
                                {
                                    moneylinelabel.TextColor = Constants.Color.SAOLosingBet;
                                }
                            }
                            else
                            {
                                // Swaps the two scores so the same greater-than test checks for an
                                // away win. When the scores are equal both tests fail and neither
                                // label is styled.
                                homescore = game.away.score;
                                awayscore = game.home.score;

                                if (homescore > awayscore)
                                {
                                    if (!home)
                                    {
                                        moneylinelabel.BackgroundColor = Constants.Color.SAOWinningBackground;
                                        moneylinelabel.Layer.BorderWidth = 1;
                                        moneylinelabel.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
                                    }
                                    else
                                    {
                                        moneylinelabel.TextColor = Constants.Color.SAOLosingBet;
                                    }
                                }
                            }
                        }

                        // Positive American odds get an explicit plus sign; negative values
                        // already carry their minus sign, and zero shows as "0".
                        if (!home)
                        {
                            if (game.odds.current.moneyline.away > 0)
                            {
                                moneylinelabel.Text = "+" + game.odds.current.moneyline.away;
                            }
                            else
                            {
                                moneylinelabel.Text = "" + game.odds.current.moneyline.away;
                            }
                        }
                        else
                        {
                            if (game.odds.current.moneyline.home > 0)
                            {
                                moneylinelabel.Text = "+" + game.odds.current.moneyline.home;
                            }
                            else
                            {
                                moneylinelabel.Text = "" + game.odds.current.moneyline.home;
                            }
                        }
                    }
                }
            }

            // Runs for any game with a state, including postgame. Whenever live odds exist it
            // replaces the label text set above but keeps any grading colours already applied.
            if (game?.state != null)
            {
                // The spread sign follows the same rule as the current odds: the favoured side
                // gets "-" and the other side "+".
                if (game?.odds?.live?.spread != null)
                {
                    if (DataManager.Manager.getFavorite(game.odds?.live.spread) != null)
                    {
                        if (DataManager.Manager.getFavorite(game?.odds?.live.spread).Equals("away"))
                        {
                            if (!home)
                            {
                                spreadlabel.Text = "-" + game.odds.live.spread.value;
                            }
                            else
                            {
                                spreadlabel.Text = "+" + game.odds.live.spread.value;
                            }
                        }
                        else
                        {
                            if (home)
                            {
                                spreadlabel.Text = "-" + game.odds.live.spread.value;
                            }
                            else
                            {
                                spreadlabel.Text = "+" + game.odds.live.spread.value;
                            }
                        }
                    }
                }

                // Live total uses the same over-on-top, under-below layout as the current total.
                if (game?.odds?.live?.total != null)
                {
                    if (top)
                    {
                        totallabel.Text = "o" + game.odds.live.total.value;
                    }
                    else
                    {
                        totallabel.Text = "u" + game.odds.live.total.value;
                    }
                }

                // Live moneyline text uses the same sign rule as the current moneyline.
                if (game?.odds?.live?.moneyline != null)
                {
                    if (!home)
                    {
                        if (game.odds.live.moneyline.away > 0)
                        {
                            moneylinelabel.Text = "+" + game.odds.live.moneyline.away;
                        }
                        else
                        {
                            moneylinelabel.Text = "" + game.odds.live.moneyline.away;
                        }
                    }
                    else
                    {
                        if (game.odds.live.moneyline.home > 0)
                        {
                            moneylinelabel.Text = "+" + game.odds.live.moneyline.home;
                        }
                        else
                        {
                            moneylinelabel.Text = "" + game.odds.live.moneyline.home;
                        }
                    }
                }
            }

            // Fixed widths 44, 55 and 50 with 2-point gaps add up to the 153-point strip width,
            // which getGameView relies on when it places the strip 163 points from the right edge.
            spreadlabel.Frame = new CGRect(0, 0, 44, 23);
            totallabel.Frame = new CGRect(46, 0, 55, 23);
            moneylinelabel.Frame = new CGRect(103, 0, 50, 23);

            oddsView.Frame = new CGRect(0, 0, 153, 23);
            oddsView.AddSubviews(spreadlabel, totallabel, moneylinelabel);

            return oddsView;
        }

        /// <summary>
        /// Uses Force.DeepCloner, so the returned list and its picks are separate objects from the
        /// source list.
        /// </summary>
        public List<SAOPremiumPick> DeepClonePremium(List<SAOPremiumPick> a) 
        {
            return a.DeepClone(); 
        }

        /// <summary>
        /// Builds a row of overlapping avatars for the experts who made premium picks on this game,
        /// followed by a "Read" link and a pick count. Picks are matched by comparing their
        /// market's event_id with the game's id.
        /// </summary>
        UIView getExperts(SAOGame game, CoreGraphics.CGRect frame)
        {
            UIView content = new UIView();

            UILabel readLabel = new UILabel();
            UIView expertsView = new UIView();

            readLabel.TextAlignment = UITextAlignment.Right;
            readLabel.TextColor = Constants.Color.EBDarkText;

            NSMutableAttributedString attributedString = new NSMutableAttributedString("Read");
            var stringAttributes = new UIStringAttributes
            {
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold),
                UnderlineStyle = NSUnderlineStyle.Single
            };
            attributedString.SetAttributes(stringAttributes.Dictionary, new NSRange(0, attributedString.Length));
            readLabel.AttributedText = attributedString;

            if (dataSource.premiumPicks != null)
            {
                // Works on a cloned copy of the data source's picks and keeps only those whose
                // market event_id matches this game's id.
                List<SAOPremiumPick> allpicks = DeepClonePremium(dataSource.premiumPicks);
                allpicks = (from p in allpicks where (game.id == p.market.event_id) select p).ToList();

                if (allpicks != null && allpicks.Count > 0)
                {
                    expertsView.AddSubview(readLabel);
                    // The "Read" label is right-aligned in a 100-point box ending 25 points short
                    // of the frame's right edge.
                    readLabel.Frame = new CoreGraphics.CGRect(frame.Size.Width - 125, 0, 100, 60);

                    float x = 20;

                    // Each avatar starts from the bundled placeholder and is then replaced from
                    // the profile-image cache, or fetched in the background.
                    foreach (SAOPremiumPick myPick in allpicks)
                    {
                        UIImageView avatar = new UIImageView();
                        avatar.Layer.CornerRadius = 15;
                        avatar.Layer.MasksToBounds = true;
                        avatar.Layer.ShouldRasterize = true;
                        avatar.Layer.BorderColor = UIColor.White.CGColor;
                        avatar.Layer.BorderWidth = 1;
                        avatar.Image = UIImage.FromBundle("img_avatar");

                        // Looks up an already-loaded image whose avatar key equals the pick's user
                        // avatar; if several match, the first is used.
                        List<SAOProfileImage> list = SAOImageManager.Instance.allProfileImages.Where((arg) => { return arg.avatar.Equals(myPick?.user?.avatar); }).ToList();

                        if (list.Count > 0)
                        {
                            avatar.Image = list[0].image;
                        }
                        else
                        {
                            avatar.Image = UIImage.FromBundle("img_avatar");
                            // On a cache miss, the fetch runs on a background task and is handed
                            // the image view itself, so getProfileData is responsible for updating
                            // the view when the image arrives.
                            Task.Run(() =>
                            {
                                SAOImageManager.Instance.getProfileData(myPick?.user?.avatar, avatar);
                            });
                        }
                        avatar.Frame = new CoreGraphics.CGRect(x, 15, 30, 30);
                        expertsView.AddSubview(avatar);

                        // x advances by 23 while each avatar is 30 wide, so neighbours overlap by
                        // 7 points. After three avatars x is 89, and the counter starts 15 points
                        // further on.
                        x += 23;
                    }

                    UILabel expertCounter = new UILabel();
                    // Example: one pick reads "1 Expert Pick" and three picks read "3 Expert
                    // Picks".
                    expertCounter.Text = allpicks.Count + " Expert Pick";

                    if (allpicks.Count > 1)
                    {
                        expertCounter.Text = expertCounter.Text + "s";
                    }

                    expertCounter.TextAlignment = UITextAlignment.Left;
                    expertCounter.TextColor = Constants.Color.EBDarkText;
                    expertCounter.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
                    expertCounter.Lines = 0;
                    expertCounter.Frame = new CoreGraphics.CGRect(x + 15, 0, 200, 60);
                    expertsView.AddSubview(expertCounter);

                }
            }

            return content;
        }

        /// <summary>
        /// Builds the contents of one game box. A status line and channel label sit at the top,
        /// followed by two 23-point team rows at y 30 and 55. game.order decides which team is
        /// drawn first. Each row has a logo, seed, a three-letter name, the score and an odds strip
        /// aligned to frame's right edge. The frame is used only for its width.
        /// </summary>
        UIView getGameView(SAOGame game, CoreGraphics.CGRect frame)
        {
            UIView view = new UIView();
            UIView topinfo = new UIView();
            UIView botinfo = new UIView();
            UIView odds_top = new UIView();
            UIView odds_bot = new UIView();

            UIImageView away_logo = new UIImageView();
            UIImageView home_logo = new UIImageView();
            away_logo.Image = UIImage.FromBundle("tbd_logo");
            home_logo.Image = UIImage.FromBundle("tbd_logo");

            // A null logo keeps the bundled "tbd_logo"; otherwise the team-image cache is searched
            // by URL.
            if (game?.away?.logo != null)
            {
                List<SAOTeamImage> list = SAOImageManager.Instance.allTeamImages.Where((arg) => { return arg.teamurl.Equals(game.away.logo); }).ToList();

                if (list.Count > 0)
                {
                    away_logo.Image = list[0].image;
                }
                else
                {
                    // On a cache miss the placeholder is swapped for an empty image, so nothing
                    // shows until the background getTeamData call fills this image view.
                    away_logo.Image = new UIImage();
                    Task.Run(() =>
                    {
                        SAOImageManager.Instance.getTeamData(game.away.logo, away_logo);
                    });
                }
            }

            if (game?.home?.logo != null)
            {
                List<SAOTeamImage> list = SAOImageManager.Instance.allTeamImages.Where((arg) => { return arg.teamurl.Equals(game.home.logo); }).ToList();

                if (list.Count > 0)
                {
                    home_logo.Image = list[0].image;
                }
                else
                {
                    home_logo.Image = new UIImage();
                    Task.Run(() =>
                    {
                        SAOImageManager.Instance.getTeamData(game.home.logo, home_logo);
                    });
                }
            }

            // A 16-point logo at y 3.5 is vertically centred in a 23-point row, since (23 - 16) /
            // 2 = 3.5.
            away_logo.Frame = new CGRect(10, 3.5, 16, 16);
            home_logo.Frame = new CGRect(10, 3.5, 16, 16);


            // Seeds are drawn as plain numbers; a missing seed leaves the label text null.
            UILabel teamseedone = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Bold), game?.home?.seed?.ToString(), UITextAlignment.Left, UIColor.Clear.FromHexString("A5A6A7"));
            UILabel teamseedtwo = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Bold), game?.away?.seed?.ToString(), UITextAlignment.Left, UIColor.Clear.FromHexString("A5A6A7"));

            string team1name = "TBD";

            if (game?.home?.hashtag != null)
            {
                // Uses up to the first three characters of the hashtag: a six-letter hashtag shows
                // its first three letters, and a two-letter one shows whole. A null hashtag keeps
                // "TBD".
                team1name = game?.home?.hashtag?.Substring(0, Math.Min(3, game.home.hashtag.Length));
            }

            string team2name = "TBD";

            if (game?.away?.hashtag != null)
            {
                team2name = game?.away?.hashtag?.Substring(0, Math.Min(3, game.away.hashtag.Length));
            }

            UILabel team1 = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Bold), team1name, UITextAlignment.Left, UIColor.Black);
            UILabel team2 = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Bold), team2name, UITextAlignment.Left, UIColor.Black);

            // SizeToFit measures the seed text, then the frame is reset to that width at a fixed
            // height of 23, so the team name can start 5 points after the seed. For example, a
            // seed 10 points wide puts the name at x 49.
            teamseedone.Frame = new CGRect(34, 0, 100, 23);
            teamseedone.SizeToFit();
            teamseedone.Frame = new CGRect(34, 0, teamseedone.Frame.Size.Width, 23);

            team1.Frame = new CGRect(34 + teamseedone.Frame.Size.Width + 5, 0, 70, 23);

            teamseedtwo.Frame = new CGRect(34, 0, 100, 23);
            teamseedtwo.SizeToFit();
            teamseedtwo.Frame = new CGRect(34, 0, teamseedtwo.Frame.Size.Width, 23);

            team2.Frame = new CGRect(34 + teamseedtwo.Frame.Size.Width + 5, 0, 70, 23);

            UILabel score1 = AppHelper.getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), "", UITextAlignment.Right, UIColor.Black);
            UILabel score2 = AppHelper.getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), "", UITextAlignment.Right, UIColor.Black);

            // Scores appear for every state except pregame; a null state shows no score.
            if (game?.state != null && !game.state.ToLower().Equals("pregame"))
            {
                if (game != null)
                {
                    if (game?.home != null)
                    {
                        // As in getOddsViews, a null score is written back to the shared model as
                        // 0, so the label shows "0" and later comparisons see a number.
                        if (game == null || game?.home == null || game?.home?.score == null)
                        {
                            game.home.score = 0;
                        }
                    }
                }

                if (game != null)
                {
                    if (game?.away != null)
                    {
                        if (game == null || game?.away == null || game?.away?.score == null)
                        {
                            game.away.score = 0;
                        }
                    }
                }

                score1.Text = game?.home?.score.ToString();
                score2.Text = game?.away?.score.ToString();

                // Only finished games dim the loser; the higher score stays dark, and both teams
                // stay dark on a tie.
                if (game.state.ToLower().Equals("postgame"))
                {
                    if (game?.home?.score != null)
                    {
                        if (game?.home?.score > game?.away?.score)
                        {
                            score1.TextColor = Constants.Color.EBDarkText;
                            score2.TextColor = Constants.Color.SAOLosingScore;

                            team1.TextColor = Constants.Color.EBDarkText;
                            team2.TextColor = Constants.Color.SAOLosingScore;
                        }
                        else if (game?.home?.score == game?.away?.score)
                        {
                            score1.TextColor = Constants.Color.EBDarkText;
                            score2.TextColor = Constants.Color.EBDarkText;

                            team2.TextColor = Constants.Color.EBDarkText;
                            team1.TextColor = Constants.Color.EBDarkText;
                        }
                        else
                        {
                            score1.TextColor = Constants.Color.SAOLosingScore;
                            score2.TextColor = Constants.Color.EBDarkText;

                            team1.TextColor = Constants.Color.SAOLosingScore;
                            team2.TextColor = Constants.Color.EBDarkText;
                        }
                    }
                }

                // The 40-point score label ends 10 points before the odds strip, which starts at
                // width - 163.
                score1.Frame = new CGRect(frame.Size.Width - 163 - 50, 0, 40, 23);
                score2.Frame = new CGRect(frame.Size.Width - 163 - 50, 0, 40, 23);
            }

            // When order starts with "away", the away row (topinfo) sits at y 30 and the home row
            // (botinfo) at y 55; otherwise the rows swap. The top argument is true for whichever
            // team is drawn first, so the first row always carries the over.
            if (game?.order != null && game.order.Count > 0 && game.order[0].ToLower().Equals("away"))
            {
                odds_top = getOddsViews(game, true, false);
                odds_bot = getOddsViews(game, false, true);

                botinfo.Frame = new CGRect(0, 55, frame.Size.Width, 23);
                topinfo.Frame = new CGRect(0, 30, frame.Size.Width, 23);
            }
            else
            {
                odds_top = getOddsViews(game, true, true);
                odds_bot = getOddsViews(game, false, false);

                botinfo.Frame = new CGRect(0, 30, frame.Size.Width, 23);
                topinfo.Frame = new CGRect(0, 55, frame.Size.Width, 23);
            }

            // The strips sit 163 points from the right edge and, being 153 wide, leave a 10-point
            // margin.
            odds_top.Frame = new CGRect(frame.Size.Width - 163, 0, 153, 23);
            odds_bot.Frame = new CGRect(frame.Size.Width - 163, 0, 153, 23);

            // botinfo always holds the home team and topinfo the away team; only their y positions
            // change with the order.
            botinfo.AddSubviews(home_logo, teamseedone, team1, odds_top, score1);
            topinfo.AddSubviews(away_logo, teamseedtwo, team2, odds_bot, score2);

            // game.date and, later, game.channel are read without a null check, so every path into
            // this method passes a game object, even for undecided matchups.
            DateTime date = AppHelper.UnixTimeStampToDateTime(game.date);
            string dateString = "";

            UILabel state;
            // The pattern "ddd M/dd h:mm tt" gives, for example, "3/05 7:30 PM" after the weekday.
            // A finished game appends " · " and its upper-cased status state.
            if (game?.state != null && game.state.ToLower().Equals("postgame"))
            {
                dateString = date.ToString("ddd M/dd h:mm tt") + " · " + game.status.state.ToUpper();
                state = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Bold), dateString, UITextAlignment.Left, Constants.Color.SAOLosingScore);
            }
            else if (game?.state != null && game.state.ToLower().Equals("pregame"))
            {
                if (game?.status?.state != null && game.status.state.ToLower().Equals("postponed"))
                {
                    dateString = date.ToString("ddd M/dd h:mm tt") + " · " + game.status.state.ToUpper();
                }
                else if (game?.status?.state != null && game.status.state.ToLower().Equals("delayed"))
                {
                    dateString = date.ToString("ddd M/dd h:mm tt") + " · " + game.status.state.ToUpper();
                }
                else
                {
                    dateString = date.ToString("ddd M/dd h:mm tt");
                }

                state = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Bold), dateString, UITextAlignment.Left, Constants.Color.SAOLosingScore);
            }
            else
            {
                // Live and any other non-pre or post state shows a period string from DataManager;
                // a delay or suspension is prefixed in upper case, for example "DELAYED " plus the
                // period.
                string period = DataManager.Manager.getGameStatus(game.status, false);

                if (game?.status?.state != null)
                {
                    if (game.status.state.ToLower().Equals("delayed") || game.status.state.ToLower().Equals("suspended"))
                    {
                        period = game.status.state.ToUpper() + " " + period;
                    }
                }

                string tempString = "";
                // Only the exact state "live" gets the "LIVE: " prefix; other in-progress states
                // show just the period.
                if (game?.state != null && game.state.ToLower().Equals("live"))
                {
                    tempString = "LIVE: ";
                }

                state = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Bold), tempString + period, UITextAlignment.Left, Constants.Color.SAOLiveBox);
            }

            state.Frame = new CGRect(10, 10, 200, 12);

            // A null channel becomes an empty label; the label is right-aligned in the 90 points
            // ending 10 points from the right edge.
            string channelString = (game.channel == null) ? "" : game.channel;
            UILabel channel = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Bold), channelString, UITextAlignment.Right, Constants.Color.SAOLosingScore);
            channel.Frame = new CGRect(frame.Size.Width - 100, 10, 90, 12);

            view.AddSubviews(state, channel, botinfo, topinfo);

            return view;
        }

        /// <summary>
        /// Returns one attributed string made by joining status and channel with no separator
        /// between them. The whole range gets a single style: the live colour when redzone is true,
        /// light gray otherwise, both bold 10-point on a clear background.
        /// </summary>
        public NSMutableAttributedString setGameTime(String status, String channel, bool redzone)
        {

            // Any separator between the status and the channel has to come from the caller's
            // strings.
            NSMutableAttributedString attributedString = new NSMutableAttributedString(status + channel);
            var stringAttributes = new UIStringAttributes
            {
                ForegroundColor = Constants.Color.EBLightGray,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold)
            };

            var redzoneAttributes = new UIStringAttributes
            {
                ForegroundColor = Constants.Color.SAOLive,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold)
            };

            // SetAttributes replaces all attributes over the full length, so only one of the two
            // styles ever applies.
            if (redzone)
            {
                attributedString.SetAttributes(redzoneAttributes.Dictionary, new NSRange(0, attributedString.Length));
            }
            else
            {
                attributedString.SetAttributes(stringAttributes.Dictionary, new NSRange(0, attributedString.Length));
            }


            return attributedString;
        }


        /// <summary>
        /// Refreshes the cell for one bracket row. It clears and sizes the three boxes, then draws
        /// game1, game2 and nextRound into them. It marks live games with a border, adds tap
        /// targets that open the matchup screen, and records the row's height. The frame supplies
        /// the width everything is laid out against; row and section only index rowHeights.
        /// </summary>
        public void UpdateCell(SAOGame game1, SAOGame game2, SAOGame nextRound, int row, int section, CoreGraphics.CGRect frame)
        {
            // Reused cells still hold the previous row's game views and buttons, so each box is
            // emptied first; without this, views from earlier rows would pile up under the new
            // ones.
            foreach (UIView v in game_one_box.Subviews)
            {
                v.RemoveFromSuperview();
            }

            foreach (UIView v in game_two_box.Subviews)
            {
                v.RemoveFromSuperview();
            }

            foreach (UIView v in next_game_box.Subviews)
            {
                v.RemoveFromSuperview();
            }

            // Both game boxes are width - 90 wide and start at x 10, separated by a 10-point gap,
            // so the second box starts at y 100.
            game_one_box.Frame = new CGRect(10, 0, frame.Size.Width - 90, box_one_height);
            game_two_box.Frame = new CGRect(10, box_one_height + 10, frame.Size.Width - 90, box_two_height);
            // The next-round box is centred on the gap between the two game boxes: 90 + 5 - 45
            // gives y 50, whose centre, 95, is the middle of the gap from 90 to 100. Its x of
            // width - 70 puts it in the strip covered by nextbutton.
            next_game_box.Frame = new CGRect(frame.Size.Width - 70, box_one_height + 5 - (next_box_height / 2), frame.Size.Width - 90, next_box_height);

            // Each box's own frame is passed in so the game view lays out its right-aligned odds
            // and scores to that box's width.
            game_one_box.AddSubview(getGameView(game1, game_one_box.Frame));
            game_two_box.AddSubview(getGameView(game2, game_two_box.Frame));
            next_game_box.AddSubview(getGameView(nextRound, next_game_box.Frame));

            // The border is reset to 0 for non-live games because a reused cell's layer keeps its
            // previous border.
            if (game1?.state != null && game1.state.ToLower().Equals("live"))
            {
                game_one_box.Layer.BorderColor = Constants.Color.SAOLiveBox.CGColor;
                game_one_box.Layer.BorderWidth = 1;
            }
            else
            {
                game_one_box.Layer.BorderWidth = 0;
            }

            if (game2?.state != null && game2.state.ToLower().Equals("live"))
            {
                game_two_box.Layer.BorderColor = Constants.Color.SAOLiveBox.CGColor;
                game_two_box.Layer.BorderWidth = 1;
            }
            else
            {
                game_two_box.Layer.BorderWidth = 0;
            }

            if (nextRound?.state != null && nextRound.state.ToLower().Equals("live"))
            {
                next_game_box.Layer.BorderColor = Constants.Color.SAOLiveBox.CGColor;
                next_game_box.Layer.BorderWidth = 1;
            }
            else
            {
                next_game_box.Layer.BorderWidth = 0;
            }

            // Added after the game view, so this full-size transparent button sits on top of it
            // and receives taps anywhere in the box.
            UIButton buttonOne = new UIButton();
            buttonOne.Frame = new CGRect(0, 0, game_one_box.Frame.Size.Width, game_one_box.Frame.Size.Height);
            buttonOne.TouchUpInside += (object sender, EventArgs e) =>
            {
                // Games with no state, such as undecided matchups, ignore taps; otherwise a
                // full-screen matchup view is presented from the data source's controller.
                if (game1?.state != null)
                {
                    var matchups = new SAOMatchupsView(game1, false, dataSource.premiumPicks, false);
                    matchups.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;

                    dataSource.myView.PresentViewController(matchups, true, null);
                }

            };
            game_one_box.AddSubview(buttonOne);

            UIButton buttonTwo = new UIButton();
            buttonTwo.Frame = new CGRect(0, 0, game_two_box.Frame.Size.Width, game_two_box.Frame.Size.Height);
            buttonTwo.TouchUpInside += (object sender, EventArgs e) =>
            {
                if (game2?.state != null)
                {
                    var matchups = new SAOMatchupsView(game2, false, dataSource.premiumPicks, false);
                    matchups.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;

                    dataSource.myView.PresentViewController(matchups, true, null);
                }
            };
            game_two_box.AddSubview(buttonTwo);

            // A pick icon is added only for pregame games with at least one premium pick whose
            // market event_id equals the game id. Here premiumPicks is read without a null check.
            if (game1?.state != null && game1.state.ToLower().Equals("pregame") && dataSource.premiumPicks.Where(p => p.market.event_id == game1.id).ToList().Count > 0)
            {
                UIButton picksButton = new UIButton();
                picksButton.SetBackgroundImage(UIImage.FromBundle("icon-pick"), UIControlState.Normal);
                // Placed 35 points left of the odds strip and vertically at 41.5, roughly the
                // level of the team rows. Added after buttonOne, so it takes taps in its own
                // square.
                picksButton.Frame = new CGRect(game_one_box.Frame.Size.Width - 163 - 35, 41.5, 25, 25);
                picksButton.TouchUpInside += (object sender, EventArgs e) =>
                {
                    if (game1?.state != null)
                    {
                        // The last argument is true here and false for the box-wide button, so the
                        // same matchup screen is opened with that flag set.
                        var matchups = new SAOMatchupsView(game1, false, dataSource.premiumPicks, true);
                        matchups.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;

                        dataSource.myView.PresentViewController(matchups, true, null);
                    }
                };
                game_one_box.AddSubview(picksButton);
            }

            if (game2?.state != null && game2.state.ToLower().Equals("pregame") && dataSource.premiumPicks.Where(p => p.market.event_id == game2.id).ToList().Count > 0)
            {
                UIButton picksButton = new UIButton();
                picksButton.SetBackgroundImage(UIImage.FromBundle("icon-pick"), UIControlState.Normal);
                // Uses game_one_box's width for the second box; both boxes are width - 90 wide, so
                // the icon lands at the same x.
                picksButton.Frame = new CGRect(game_one_box.Frame.Size.Width - 163 - 35, 41.5, 25, 25);
                picksButton.TouchUpInside += (object sender, EventArgs e) =>
                {
                    if (game2?.state != null)
                    {
                        var matchups = new SAOMatchupsView(game2, false, dataSource.premiumPicks, true);
                        matchups.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;

                        dataSource.myView.PresentViewController(matchups, true, null);
                    }
                };
                game_two_box.AddSubview(picksButton);
            }

            // Stores the 200-point height (90 + 90 + 20) in the data source's table, indexed by
            // section and then row.
            dataSource.rowHeights[section][row] = box_one_height + box_two_height + 20;

            // The button spans the full 200-point height of the right 70-point strip, covering the
            // whole next-round area.
            nextbutton.Frame = new CGRect(frame.Size.Width - 70, 0, 70, box_one_height + box_two_height + 20);
        }

        /// <summary>
        /// Only defers to the base layout; all frames are set explicitly in UpdateCell.
        /// </summary>
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
        }

        /// <summary>
        /// Nothing extra is reset here, so clearing old content depends on UpdateCell running for
        /// every reused cell.
        /// </summary>
        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }
}
