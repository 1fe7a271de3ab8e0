/*
 * Fills four odds cells for one matchup with a single bet type: spread, total or moneyline. The
 * closing pair shows the current line for away and home. The second pair shows live odds while the
 * game state is live, and the opening line in every other state. setupOdds clears and re-grays all
 * four cells, builds right-aligned labels from the SAOAllOdds snapshot, and colors cells by result
 * once the game is over. In live state it also lays a button over each live cell; the button
 * builds a parlay market through PIQManager, passes it to AppHelper.HandleBetClick, and restyles
 * the cell from CheckBet, using DataManager's best-line checks for highlights otherwise.
 */
using System;
using System.Linq;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using ZenteTec;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Newtonsoft.Json;
using OneSignalSDK.DotNet;
using UIKit;
using DataManager = JallaTra.Core.Data.DataManager;
using PIQManager = JallaTra.Core.Data.PIQManager;

namespace VelriDor
{
    public partial class SAOMatchupsGameSummary : UIView
    {
        /// <summary>
        /// Redraws the four cells from scratch on every call, so it can be called again on the same
        /// cells after odds or game state change. type picks the branch by exact, case-sensitive
        /// match on "spread", "total" or "moneyline". Any other value leaves the cells cleared and
        /// gray with nothing drawn. theseOdds may be null at any level; each label then falls back
        /// to empty text. thisGame, its state and both teams' scores are read without null checks.
        /// </summary>
        private void setupOdds(UIView closingAway, UIView closingHome, UIView liveAway, UIView liveHome, String type, SAOAllOdds theseOdds)
        {
            // Every cell starts from the plain gray fill and border before anything else runs, so
            // a winning, gold or selected color from an earlier call does not survive the redraw.
            // Later steps only overwrite these colors when their own condition holds.
            closingAway.BackgroundColor = Constants.Color.SAOLightGray;
            closingAway.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            liveAway.BackgroundColor = Constants.Color.SAOLightGray;
            liveAway.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            closingHome.BackgroundColor = Constants.Color.SAOLightGray;
            closingHome.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            liveHome.BackgroundColor = Constants.Color.SAOLightGray;
            liveHome.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            
            // bookname is the user's primary book, lowercased, or the built-in default when any
            // link in the preference chain is null. It is compared later against each market's
            // book to decide whether a checkmark appears. It is also passed to the best-line
            // checks that choose the gold highlight.
            string bookname = "betmgm";
            if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
            {
                bookname = DataManager.Manager.userPreferenceData.primaryBook.name.ToLower();
            }
            
            // Enumerating a UIView walks its subviews. These four loops strip every label, button
            // and checkmark left by an earlier call, so labels are not stacked on top of old ones
            // and stale tap handlers are dropped with their buttons.
            foreach (UIView item in closingAway)
            {
                item.RemoveFromSuperview();
            }

            foreach (UIView item in closingHome)
            {
                item.RemoveFromSuperview();
            }

            foreach (UIView item in liveAway)
            {
                item.RemoveFromSuperview();
            }
            
            foreach (UIView item in liveHome)
            {
                item.RemoveFromSuperview();
            }
            
            
            // Spread cells carry two rows. The top row holds the signed point value and the bottom
            // row holds the price. The same unsigned value is shown on both sides with opposite
            // signs, which are chosen from the favorite of each line.
            if (type.Equals("spread"))
            {
                // Each pair holds the sign prefixes for one line (current, live, open). TopSide
                // goes in front of the away value and BottomSide goes in front of the home value.
                var awayTopSide = "";
                var awayBottomSide = "";
                var liveAwayTopSide = "";
                var liveAwayBottomSide = "";
                var openAwayTopSide = "";
                var openAwayBottomSide = "";
                
                //set topSide and bottomSide properly
            
                //away closing insert favorite
                if (DataManager.Manager.getFavorite(theseOdds?.current?.spread) == null)
                {
                    // A null favorite for the current spread leaves both prefixes empty, so the
                    // value prints without a sign on either side.
                    awayTopSide = "";
                    awayBottomSide = "";
                }
                else if (DataManager.Manager.getFavorite(theseOdds?.current?.spread)!.Equals("away"))
                {
                    // Away is the favorite, so the away side takes the minus sign. For example, a
                    // value of 3.5 shows as -3.5 in the away cell and +3.5 in the home cell.
                    awayTopSide = "-";
                    awayBottomSide = "+";
                }
                else
                {
                    // Any favorite other than null or "away" is handled as the home side being
                    // favored, so the signs flip: +3.5 shows on away and -3.5 on home.
                    awayTopSide = "+";
                    awayBottomSide = "-";
                }
                //away live insert
                if (DataManager.Manager.getFavorite(theseOdds?.live?.spread) == null)
                {
                    // Same three-way rule as the current spread, applied on its own to the live
                    // spread, whose favorite can differ from the closing one.
                    liveAwayTopSide = "";
                    liveAwayBottomSide = "";
                }
                else if (DataManager.Manager.getFavorite(theseOdds?.live?.spread)!.Equals("away"))
                {
                    liveAwayTopSide = "-";
                    liveAwayBottomSide = "+";
                }
                else
                {
                    liveAwayTopSide = "+";
                    liveAwayBottomSide = "-";
                }
                //away open insert
                if (DataManager.Manager.getFavorite(theseOdds?.open?.spread) == null)
                {
                    // Same rule again for the opening spread. These prefixes are used only when
                    // the second pair shows opening odds and in the postgame result check.
                    openAwayTopSide = "";
                    openAwayBottomSide = "";
                }
                else if (DataManager.Manager.getFavorite(theseOdds?.open?.spread)!.Equals("away"))
                {
                    openAwayTopSide = "-";
                    openAwayBottomSide = "+";
                }
                else
                {
                    openAwayTopSide = "+";
                    openAwayBottomSide = "-";
                }
                // Result coloring for spreads runs only when the state is exactly "Postgame" with
                // this casing. Live and pregame cells keep their gray start color here.
                if (thisGame.state.Equals("Postgame"))
                {
                    
                    // Each amount is the spread value with its side's sign, parsed to a double; a
                    // missing value gives 0. With away favored at 3.5, awaysCoveredClosingAmount
                    // is +3.5 and homesCoveredClosingAmount is -3.5.
                    double awaysCoveredClosingAmount = theseOdds?.current?.spread?.value != null
                        ? double.Parse(awayBottomSide + theseOdds?.current?.spread?.value)
                        : 0;
                    double homesCoveredClosingAmount = theseOdds?.current?.spread?.value != null
                        ? double.Parse(awayTopSide + theseOdds?.current?.spread?.value)
                        : 0;
                    double awaysCoveredOpenAmount = theseOdds?.open?.spread?.value != null
                        ? double.Parse(openAwayBottomSide + theseOdds?.open?.spread?.value)
                        : 0;
                    double homesCoveredOpenAmount = theseOdds?.open?.spread?.value != null
                        ? double.Parse(openAwayTopSide + theseOdds?.open?.spread?.value)
                        : 0;
                    
                    
                    // Only one cell of the closing pair can turn green because of the else-if.
                    // Continuing the 3.5 example: home 20, away 22 gives 23.5 > 22, so closingHome
                    // is painted. Home 20, away 27 fails the first test (23.5 > 27) and passes the
                    // second (-3.5 + 27 = 23.5 > 20), so closingAway is painted.
                    if (awaysCoveredClosingAmount + thisGame.home.score > thisGame.away.score)
                    {
                        closingHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                        closingHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }
                    else if (homesCoveredClosingAmount + thisGame.away.score > thisGame.home.score)
                    {
                        closingAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                        closingAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }
                    // After the game the second pair shows opening odds, because the state is not
                    // live. So this test repeats the closing check with the opening amounts and
                    // paints liveHome or liveAway.
                    if (awaysCoveredOpenAmount + thisGame.home.score > thisGame.away.score)
                    {
                        liveHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                        liveHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }
                    else if (homesCoveredOpenAmount + thisGame.away.score > thisGame.home.score)
                    {
                        liveAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                        liveAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }
                }

                //draw closing spread away
                var closingAwaySpread = new UILabel();
                // The away cell's top row gets the away-side sign plus the current spread value,
                // or empty text when there is no value.
                closingAwaySpread.Text = (theseOdds?.current?.spread?.value != null) ? awayTopSide + theseOdds?.current?.spread?.value : "";
                
                
                closingAwaySpread.TextAlignment = UITextAlignment.Right;
                closingAwaySpread.TextColor = Constants.Color.EBDarkText;
                closingAwaySpread.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                // Labels sit in the right half of the cell. The point value fills the 15-point top
                // row at y 0, and the price fills the bottom row at y 15.
                closingAwaySpread.Frame = new CGRect(30, 0, 30, 15);
                closingAway.AddSubview(closingAwaySpread);

                //draw closing odds away
                var closingAwayOdds = new UILabel();
                // Positive prices get a leading plus and other values print as they are, so 150
                // shows as "+150" and -110 as "-110". With a null price, the concatenation with ""
                // yields empty text. The && keeps the > 0 test from running on null.
                closingAwayOdds.Text = (theseOdds?.current?.spread?.away != null && theseOdds.current.spread.away > 0) ? "+" + theseOdds.current.spread.away : theseOdds?.current?.spread?.away + "";
                closingAwayOdds.TextAlignment = UITextAlignment.Right;
                closingAwayOdds.TextColor = Constants.Color.EBDarkText;
                closingAwayOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Light);
                closingAwayOdds.Frame = new CGRect(30, 15, 30, 15);
                closingAway.AddSubview(closingAwayOdds);

                //draw closing spread home
                var closingHomeSpread = new UILabel();
                // The home cell uses the bottom-side sign on the same value, so the two cells
                // always show opposite signs when a favorite is known.
                closingHomeSpread.Text = (theseOdds?.current?.spread?.value != null) ? awayBottomSide + theseOdds?.current?.spread?.value : "";
                
                closingHomeSpread.TextAlignment = UITextAlignment.Right;
                closingHomeSpread.TextColor = Constants.Color.EBDarkText;
                closingHomeSpread.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                closingHomeSpread.Frame = new CGRect(30, 0, 30, 15);
                closingHome.AddSubview(closingHomeSpread);

                //draw closing odds home
                var closingHomeOdds = new UILabel();
                closingHomeOdds.Text = (theseOdds?.current?.spread?.home != null && theseOdds.current.spread.home > 0) ? "+" + theseOdds.current.spread.home : theseOdds?.current?.spread?.home + "";
                closingHomeOdds.TextAlignment = UITextAlignment.Right;
                closingHomeOdds.TextColor = Constants.Color.EBDarkText;
                closingHomeOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Light);
                closingHomeOdds.Frame = new CGRect(30, 15, 30, 15);
                closingHome.AddSubview(closingHomeOdds);
                
                // One checkmark per live spread cell. Each one is built on every draw but is
                // attached to a cell only when a bet in the user's own book is detected, so it
                // adds nothing visible otherwise.
                var spreadTopCheck = new UIImageView();
                var spreadBottomCheck = new UIImageView();
                
                spreadTopCheck.UserInteractionEnabled = false;
                // The image sits near the top-right corner of the cell. It has user interaction
                // disabled, so taps that land on it pass through to the bet button beneath.
                spreadTopCheck.Frame = new CGRect(48, 4, 8, 8);
                spreadTopCheck.Image = UIImage.FromBundle("green_checkmark");
                spreadTopCheck.Hidden = true;
                
                spreadBottomCheck.UserInteractionEnabled = false;
                spreadBottomCheck.Frame = new CGRect(48, 4, 8, 8);
                spreadBottomCheck.Image = UIImage.FromBundle("green_checkmark");
                spreadBottomCheck.Hidden = true;
                
                // The live comparison lowercases the state first, unlike the "Postgame" checks, so
                // any casing of "live" switches the second pair to live odds and bet buttons.
                if (thisGame.state.ToLower().Equals("live"))
                {
                    //draw live spread away
                    var liveAwaySpread = new UILabel();
                    // Live labels follow the same layout and sign rules as the closing ones, using
                    // the live spread and its own favorite prefixes.
                    liveAwaySpread.Text = (theseOdds?.live?.spread?.value != null) ? liveAwayTopSide + theseOdds?.live?.spread?.value : "";
                    
                    liveAwaySpread.TextAlignment = UITextAlignment.Right;
                    liveAwaySpread.TextColor = Constants.Color.EBDarkText;
                    liveAwaySpread.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                    liveAwaySpread.Frame = new CGRect(30, 0, 30, 15);
                    liveAway.AddSubview(liveAwaySpread);
                    
                    

                    //draw live odds away
                    var liveAwayOdds = new UILabel();
                    liveAwayOdds.Text = (theseOdds?.live?.spread?.away != null && theseOdds.live.spread.away > 0) ? "+" + theseOdds.live.spread.away : theseOdds?.live?.spread?.away + "";
                    liveAwayOdds.TextAlignment = UITextAlignment.Right;
                    liveAwayOdds.TextColor = Constants.Color.EBDarkText;
                    liveAwayOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Light);
                    liveAwayOdds.Frame = new CGRect(30, 15, 30, 15);
                    liveAway.AddSubview(liveAwayOdds);
                    //draw live spread home
                    var liveHomeSpread = new UILabel();
                    // The home live cell takes the live bottom-side sign, mirroring the away cell
                    // above it.
                    liveHomeSpread.Text = (theseOdds?.live?.spread?.value != null) ? liveAwayBottomSide + theseOdds?.live?.spread?.value : "";
                    
                    liveHomeSpread.TextAlignment = UITextAlignment.Right;
                    liveHomeSpread.TextColor = Constants.Color.EBDarkText;
                    liveHomeSpread.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                    liveHomeSpread.Frame = new CGRect(30, 0, 30, 15);
                    liveHome.AddSubview(liveHomeSpread);

                    //draw live odds home
                    var liveHomeOdds = new UILabel();
                    liveHomeOdds.Text = (theseOdds?.live?.spread?.home != null && theseOdds.live.spread.home > 0) ? "+" + theseOdds.live.spread.home : theseOdds?.live?.spread?.home + "";
                    liveHomeOdds.TextAlignment = UITextAlignment.Right;
                    liveHomeOdds.TextColor = Constants.Color.EBDarkText;
                    liveHomeOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Light);
                    liveHomeOdds.Frame = new CGRect(30, 15, 30, 15);
                    liveHome.AddSubview(liveHomeOdds);
                    
                    // thisBook picks the book the parlay market is built for. It checks only that
                    // primaryBook exists before lowercasing its name, and uses the built-in
                    // default otherwise.
                    var thisBook = DataManager.Manager.userPreferenceData.primaryBook != null ? DataManager.Manager.userPreferenceData.primaryBook.name.ToLower() : "betmgm";
                    
                    // The market is built from the preferred sport's lowercased hashtag, the game,
                    // the book, the live spread and the side "away". The same market object is
                    // captured by the tap handler below, so taps always refer to the odds as they
                    // were at draw time.
                    var spreadTopMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, thisBook, theseOdds?.live?.spread, "away");
                    // best_away is computed once here with no book and current set to false, and
                    // the handler captures it. A tap therefore restyles using the best-line answer
                    // from draw time, not a fresh one.
                    var best_away = DataManager.Manager.isBestSpread(thisGame?.odds?.live?.spread?.comparison, theseOdds?.live?.spread, false, null, false);
                    var awayTopButton = new UIButton();
                    // The button spans the full 60-point width of the bottom row, so tapping
                    // anywhere on the price row places or toggles the bet.
                    awayTopButton.Frame = new CGRect(0, 15, 60, 15);
                    awayTopButton.TouchUpInside += (sender, args) =>
                    {
                        // HandleBetClick runs first and CheckBet is read afterwards, so the
                        // styling below follows whatever bet state that call leaves behind.
                        AppHelper.HandleBetClick(spreadTopMarket);
                        if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadTopMarket))
                        {
                            // Selected style: dark cell, white point value, and the price in the
                            // losing-score color.
                            liveAway.BackgroundColor = Constants.Color.SAODarkTabColor;
                            liveAway.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                            liveAwaySpread.TextColor = UIColor.White;
                            liveAwayOdds.TextColor = Constants.Color.SAOLosingScore;
                            //happens if the bet is valid and made from the market that was selected
                            if (spreadTopMarket.book.Equals(bookname))
                            {
                                // The checkmark appears only when the market's book matches the
                                // user's lowercased primary book. A bet detected from another book
                                // keeps the dark style without the mark.
                                liveAway.AddSubview(spreadTopCheck);
                                spreadTopCheck.Hidden = false;
                            }
                        }
                        else
                        {
                            // Not selected: the checkmark is detached and the cell goes back to
                            // gray with dark text before any highlight is chosen.
                            spreadTopCheck.RemoveFromSuperview();
                            liveAway.BackgroundColor = Constants.Color.SAOLightGray;
                            liveAway.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
                            liveAwaySpread.TextColor = Constants.Color.EBDarkText;
                            liveAwayOdds.TextColor = Constants.Color.EBDarkText;
                            
                            if (!best_away)
                            {
                                // When this line is not the overall best, the cell may still turn
                                // gold if isBestSpread reports the user's own book as best for the
                                // away side. If neither check holds, the cell stays gray.
                                bool isBest = DataManager.Manager.isBestSpread(
                                    comparison: thisGame?.odds?.current?.spread?.comparison,
                                    odds: theseOdds?.live?.spread, 
                                    home: false, 
                                    book: bookname,
                                    current: true);
                                if (isBest)
                                {
                                    liveAway.BackgroundColor = Constants.Color.SAOGoldBG;
                                    liveAway.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
                                }
                            }
                            else
                            {
                                // The overall best line wins over the gold book highlight and
                                // shows the winning colors instead.
                                liveAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                                liveAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                            }
                        }

                    };
                    // Initial styling repeats the handler's decision without calling
                    // HandleBetClick, so a bet placed earlier shows as selected as soon as the
                    // cell is redrawn.
                    if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadTopMarket))
                    {
                        liveAway.BackgroundColor = Constants.Color.SAODarkTabColor;
                        liveAway.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                        liveAwaySpread.TextColor = UIColor.White;
                        liveAwayOdds.TextColor = Constants.Color.SAOLosingScore;
                        //happens if the bet is valid and made from the market that was selected
                        if (spreadTopMarket.book.Equals(bookname))
                        {
                            liveAway.AddSubview(spreadTopCheck);
                            spreadTopCheck.Hidden = false;
                        }
                    }
                    else
                    {
                        liveAway.BackgroundColor = Constants.Color.SAOLightGray;
                        liveAway.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
                        liveAwaySpread.TextColor = Constants.Color.EBDarkText;
                        liveAwayOdds.TextColor = Constants.Color.EBDarkText;
                        
                        // Precedence when no bet is detected: best line (green), then the user's
                        // book being best (gold), then plain gray.
                        if (best_away)
                        {
                            liveAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                            liveAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                        }
                        else
                        {
                            bool isBook = DataManager.Manager.isBestSpread(
                                comparison: thisGame?.odds?.current?.spread?.comparison,
                                odds: theseOdds?.live?.spread, 
                                home: false, 
                                book: bookname,
                                current: true);
                            if (isBook)
                            {
                                liveAway.BackgroundColor = Constants.Color.SAOGoldBG;
                                liveAway.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
                            }
                        }
                    }
                    // The button is added after the labels and the checkmark, so it sits on top
                    // and receives touches on the bottom row.
                    liveAway.AddSubview(awayTopButton);
                    
                    // Home-side mirror of the away market, built with side "home". The best-line
                    // checks use home set to true.
                    var spreadBottomMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, thisBook, theseOdds?.live?.spread, "home");
                    var best_home = DataManager.Manager.isBestSpread(thisGame?.odds?.live?.spread?.comparison, theseOdds?.live?.spread, true, null, false);
                    var homeBottomButton = new UIButton();
                    homeBottomButton.Frame = new CGRect(0, 15, 60, 15);
                    homeBottomButton.TouchUpInside += (sender, args) =>
                    {
                        // Same order as the away handler: HandleBetClick first, then CheckBet
                        // decides between the selected and unselected styles.
                        AppHelper.HandleBetClick(spreadBottomMarket);
                        if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadBottomMarket))
                        {
                            liveHome.BackgroundColor = Constants.Color.SAODarkTabColor;
                            liveHome.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                            liveHomeSpread.TextColor = UIColor.White;
                            liveHomeOdds.TextColor = Constants.Color.SAOLosingScore;
                            //happens if the bet is valid and made from the market that was selected
                            if (spreadBottomMarket.book.Equals(bookname))
                            {
                                // The bottom checkmark is attached only for a bet in the user's
                                // primary book, as on the away side.
                                liveHome.AddSubview(spreadBottomCheck);
                                spreadBottomCheck.Hidden = false;
                            }
                        }
                        else
                        {
                            spreadBottomCheck.RemoveFromSuperview();
                            liveHome.BackgroundColor = Constants.Color.SAOLightGray;
                            liveHome.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
                            liveHomeSpread.TextColor = Constants.Color.EBDarkText;
                            liveHomeOdds.TextColor = Constants.Color.EBDarkText;
                            
                            // Same fallback as the away side: gold only when the overall best
                            // check failed and the user's book is reported best for home.
                            if (!best_home)
                            {
                                bool isBest = DataManager.Manager.isBestSpread(
                                    comparison: thisGame?.odds?.current?.spread?.comparison,
                                    odds: theseOdds?.live?.spread, 
                                    home: true, 
                                    book: bookname,
                                    current: true);
                                if (isBest)
                                {
                                    liveHome.BackgroundColor = Constants.Color.SAOGoldBG;
                                    liveHome.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
                                }
                            }
                            else
                            {
                                liveHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                                liveHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                            }
                        }

                    };
                    // Draw-time styling for the home live cell, decided from the current CheckBet
                    // answer.
                    if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadBottomMarket))
                    {
                        liveHome.BackgroundColor = Constants.Color.SAODarkTabColor;
                        liveHome.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                        liveHomeSpread.TextColor = UIColor.White;
                        liveHomeOdds.TextColor = Constants.Color.SAOLosingScore;
                        //happens if the bet is valid and made from the market that was selected
                        if (spreadBottomMarket.book.Equals(bookname))
                        {
                            liveHome.AddSubview(spreadBottomCheck);
                            spreadBottomCheck.Hidden = false;
                        }
                    }
                    else
                    {
                        // The checkmark is detached even though a new one was only just built.
                        // This keeps the unselected path identical to the handler's.
                        spreadBottomCheck.RemoveFromSuperview();
                        liveHome.BackgroundColor = Constants.Color.SAOLightGray;
                        liveHome.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
                        liveHomeSpread.TextColor = Constants.Color.EBDarkText;
                        liveHomeOdds.TextColor = Constants.Color.EBDarkText;
                        
                        if (best_home)
                        {
                            liveHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                            liveHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                        }
                        else
                        {
                            bool isBook = DataManager.Manager.isBestSpread(
                                comparison: thisGame?.odds?.current?.spread?.comparison,
                                odds: theseOdds?.live?.spread, 
                                home: true, 
                                book: bookname,
                                current: true);
                            if (isBook)
                            {
                                liveHome.BackgroundColor = Constants.Color.SAOGoldBG;
                                liveHome.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
                            }
                        }
                    }
                    // Added last so it is the topmost view over the home cell's price row.
                    liveHome.AddSubview(homeBottomButton);
                }
                else
                {
                    //draw open spread away
                    var liveAwayCurrentSpread = new UILabel();
                    // Outside the live state the second pair shows the opening spread with its own
                    // favorite signs. It has no button, so these cells cannot be tapped.
                    liveAwayCurrentSpread.Text = (theseOdds?.open?.spread?.value != null) ? openAwayTopSide + theseOdds?.open?.spread?.value : "";
                    liveAwayCurrentSpread.TextAlignment = UITextAlignment.Right;
                    liveAwayCurrentSpread.TextColor = Constants.Color.EBDarkText;
                    liveAwayCurrentSpread.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                    liveAwayCurrentSpread.Frame = new CGRect(30, 0, 30, 15);
                    liveAway.AddSubview(liveAwayCurrentSpread);

                    //draw open odds away
                    var liveAwayCurrentOdds = new UILabel();
                    liveAwayCurrentOdds.Text = (theseOdds?.open?.spread?.away != null && theseOdds.open.spread.away > 0) ? "+" + theseOdds.open.spread.away : theseOdds?.open?.spread?.away + "";
                    liveAwayCurrentOdds.TextAlignment = UITextAlignment.Right;
                    liveAwayCurrentOdds.TextColor = Constants.Color.EBDarkText;
                    liveAwayCurrentOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Light);
                    liveAwayCurrentOdds.Frame = new CGRect(30, 15, 30, 15);
                    liveAway.AddSubview(liveAwayCurrentOdds);

                    //draw open spread home
                    var liveHomeCurrentSpread = new UILabel();
                    // Opening home value with the opening bottom-side sign, opposite to the away
                    // cell.
                    liveHomeCurrentSpread.Text = (theseOdds?.open?.spread?.value != null) ? openAwayBottomSide + theseOdds?.open?.spread?.value : "";
                    liveHomeCurrentSpread.TextAlignment = UITextAlignment.Right;
                    liveHomeCurrentSpread.TextColor = Constants.Color.EBDarkText;
                    liveHomeCurrentSpread.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                    liveHomeCurrentSpread.Frame = new CGRect(30, 0, 30, 15);
                    liveHome.AddSubview(liveHomeCurrentSpread);

                    //draw open odds home
                    var liveHomeCurrentOdds = new UILabel();
                    liveHomeCurrentOdds.Text = (theseOdds?.open?.spread?.home != null && theseOdds.open.spread.home > 0) ? "+" + theseOdds.open.spread.home : theseOdds?.open?.spread?.home + "";
                    liveHomeCurrentOdds.TextAlignment = UITextAlignment.Right;
                    liveHomeCurrentOdds.TextColor = Constants.Color.EBDarkText;
                    liveHomeCurrentOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Light);
                    liveHomeCurrentOdds.Frame = new CGRect(30, 15, 30, 15);
                    liveHome.AddSubview(liveHomeCurrentOdds);
                }

            }
            else if (type.Equals("total"))
            {
                // Totals place the over in the away cells and the under in the home cells. These
                // checkmarks are attached only by the live-state code further down.
                var totalTopCheck = new UIImageView();
                var totalBottomCheck = new UIImageView();
                
                //closing total away draw
                var closingOver = new UILabel();
                // The current total value is prefixed with "o" in the away cell and "u" in the
                // home cell. For example, 47.5 shows as o47.5 and u47.5.
                closingOver.Text = (theseOdds?.current?.total?.value != null) ? "o" + theseOdds?.current?.total?.value : "";
                closingOver.TextAlignment = UITextAlignment.Right;
                closingOver.TextColor = Constants.Color.EBDarkText;
                closingOver.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                closingOver.Frame = new CGRect(30, 0, 30, 15);
                closingAway.AddSubview(closingOver);

                //closing odds away draw
                var closingOverOddsLabel = new UILabel();
                // Over price formatting: a leading plus for positive prices, the raw number
                // otherwise, and empty text for null.
                closingOverOddsLabel.Text = (theseOdds?.current?.total?.over != null && theseOdds.current.total.over > 0) ? "+" + theseOdds.current.total.over : theseOdds?.current?.total?.over + "";
                closingOverOddsLabel.TextAlignment = UITextAlignment.Right;
                closingOverOddsLabel.TextColor = Constants.Color.EBDarkText;
                closingOverOddsLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Light);
                closingOverOddsLabel.Frame = new CGRect(30, 15, 30, 15);
                closingAway.AddSubview(closingOverOddsLabel);

                //closing cover total home draw
                var closingUnder = new UILabel();
                // The under label uses the same current total value as the over label, prefixed
                // with "u".
                closingUnder.Text = (theseOdds?.current?.total?.value != null) ? "u" + theseOdds.current.total.value : "";
                closingUnder.TextAlignment = UITextAlignment.Right;
                closingUnder.TextColor = Constants.Color.EBDarkText;
                closingUnder.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                closingUnder.Frame = new CGRect(30, 0, 30, 15);
                closingHome.AddSubview(closingUnder);

                //closing odds home draw
                var closingUnderOddsLabel = new UILabel();
                // Under price, with the same formatting rule as the over price.
                closingUnderOddsLabel.Text = (theseOdds?.current?.total?.under != null && theseOdds.current.total.under > 0) ? "+" + theseOdds.current.total.under : theseOdds?.current?.total?.under + "";
                closingUnderOddsLabel.TextAlignment = UITextAlignment.Right;
                closingUnderOddsLabel.TextColor = Constants.Color.EBDarkText;
                closingUnderOddsLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Light);
                closingUnderOddsLabel.Frame = new CGRect(30, 15, 30, 15);
                closingHome.AddSubview(closingUnderOddsLabel);
                
                
                
                
                // Same corner position and pass-through behavior as the spread checkmarks, hidden
                // until a bet in the user's book is detected.
                totalTopCheck.UserInteractionEnabled = false;
                totalTopCheck.Frame = new CGRect(48, 4, 8, 8);
                totalTopCheck.Image = UIImage.FromBundle("green_checkmark");
                totalTopCheck.Hidden = true;
                
                totalBottomCheck.UserInteractionEnabled = false;
                totalBottomCheck.Frame = new CGRect(48, 4, 8, 8);
                totalBottomCheck.Image = UIImage.FromBundle("green_checkmark");
                totalBottomCheck.Hidden = true;
                
                
                
                
                

                //live is different in that we can bet the numbers
                if (thisGame.state.ToLower().Equals("live"))
                {
                    //live over away draw
                    var liveOver = new UILabel();
                    // Live over label in the away cell, showing the live total value after "o".
                    liveOver.Text = theseOdds?.live?.total?.over != null ? ("o" + theseOdds?.live?.total?.value) : "";
                    liveOver.TextAlignment = UITextAlignment.Right;
                    liveOver.TextColor = Constants.Color.EBDarkText;
                    liveOver.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                    liveOver.Frame = new CGRect(30, 0, 30, 15);
                    liveAway.AddSubview(liveOver);

                    //live odds away draw
                    var liveOverOdds = new UILabel();
                    // Live over price with the usual plus-for-positive formatting.
                    liveOverOdds.Text = (theseOdds?.live?.total?.over != null && theseOdds.live.total.over > 0) ? "+" + theseOdds.live?.total?.over : theseOdds?.live?.total?.over + "";
                    liveOverOdds.TextAlignment = UITextAlignment.Right;
                    liveOverOdds.TextColor = Constants.Color.EBDarkText;
                    liveOverOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Light);
                    liveOverOdds.Frame = new CGRect(30, 15, 30, 15);
                    liveAway.AddSubview(liveOverOdds);
                    
                    //live total home draw
                    var liveUnder = new UILabel();
                    // Live under label in the home cell.
                    liveUnder.Text = theseOdds?.live?.total?.over != null ? ("u" + theseOdds?.live?.total?.value) : "";
                    liveUnder.TextAlignment = UITextAlignment.Right;
                    liveUnder.TextColor = Constants.Color.EBDarkText;
                    liveUnder.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                    liveUnder.Frame = new CGRect(30, 0, 30, 15);
                    liveHome.AddSubview(liveUnder);

                    //live under odds home draw
                    var liveUnderOdds = new UILabel();
                    // Live under price with the same formatting as the over price.
                    liveUnderOdds.Text = (theseOdds?.live?.total?.under != null && theseOdds.live.total.under > 0) ? "+" + theseOdds.live.total.under : theseOdds?.live?.total?.under + "";
                    liveUnderOdds.TextAlignment = UITextAlignment.Right;
                    liveUnderOdds.TextColor = Constants.Color.EBDarkText;
                    liveUnderOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Light);
                    liveUnderOdds.Frame = new CGRect(30, 15, 30, 15);
                    liveHome.AddSubview(liveUnderOdds);

                    //button for live over away
                    var liveOverButton = new UIButton();
                    // Unlike the spread buttons, the total buttons cover only the right half of
                    // the bottom row, which is where the price label sits.
                    liveOverButton.Frame = new CGRect(30, 15, 30, 15);
                    var thisBook = DataManager.Manager.userPreferenceData.primaryBook != null ? DataManager.Manager.userPreferenceData.primaryBook.name.ToLower() : "betmgm";
                    // The over market is built for the live total with side "over". It is captured
                    // by the handler, so taps use the totals from draw time.
                    var liveOverMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, thisBook, theseOdds?.live?.total,"over");
                    // isBestTotal takes over set to true for the over side. With no book and
                    // current set to false, it gives the overall best-line flag used for the green
                    // highlight.
                    var best_over = DataManager.Manager.isBestTotal(thisGame?.odds?.live?.total?.comparison, theseOdds?.live?.total, true, null, false);
                    liveOverButton.TouchUpInside += (sender, args) =>
                    {
                        // Same order as the spread handlers: the click is handled, then CheckBet
                        // decides the style.
                        AppHelper.HandleBetClick(liveOverMarket);
                        if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(liveOverMarket))
                        {
                            liveAway.BackgroundColor = Constants.Color.SAODarkTabColor;
                            liveAway.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                            liveOver.TextColor = UIColor.White;
                            liveOverOdds.TextColor = Constants.Color.SAOLosingScore;
                            //happens if the bet is valid and made from the market that was selected
                            if (liveOverMarket.book.Equals(bookname))
                            {
                                // The checkmark is added only for a bet in the user's primary
                                // book.
                                liveAway.AddSubview(totalTopCheck);
                                totalTopCheck.Hidden = false;
                            }
                        }
                        else
                        {
                            // Unselected path: detach the checkmark, reset to gray, then choose
                            // the best-line green or the user-book gold.
                            totalTopCheck.RemoveFromSuperview();
                            liveAway.BackgroundColor = Constants.Color.SAOLightGray;
                            liveAway.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
                            liveOver.TextColor = Constants.Color.EBDarkText;
                            liveOverOdds.TextColor = Constants.Color.EBDarkText;
                            
                            if (!best_over)
                            {
                                // Gold fallback for the over side, asking isBestTotal about the
                                // user's book.
                                bool isBest = DataManager.Manager.isBestTotal(
                                    comparison: thisGame?.odds?.live?.total?.comparison,
                                    odds: theseOdds?.live?.total, 
                                    over: true, 
                                    book: bookname,
                                    current: true);
                                if (isBest)
                                {
                                    liveAway.BackgroundColor = Constants.Color.SAOGoldBG;
                                    liveAway.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
                                }
                            }
                            else
                            {
                                liveAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                                liveAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                            }
                        }
                    };
                    // Draw-time styling, so an existing over bet shows as selected without a tap.
                    if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(liveOverMarket))
                    {
                        liveAway.BackgroundColor = Constants.Color.SAODarkTabColor;
                        liveAway.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                        liveOver.TextColor = UIColor.White;
                        liveOverOdds.TextColor = Constants.Color.SAOLosingScore;
                        //happens if the bet is valid and made from the market that was selected
                        if (liveOverMarket.book.Equals(bookname))
                        {
                            liveAway.AddSubview(totalTopCheck);
                            totalTopCheck.Hidden = false;
                        }
                    }
                    else
                    {
                        totalTopCheck.RemoveFromSuperview();
                        liveAway.BackgroundColor = Constants.Color.SAOLightGray;
                        liveAway.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
                        liveOver.TextColor = Constants.Color.EBDarkText;
                        liveOverOdds.TextColor = Constants.Color.EBDarkText;
                        
                        // The best line takes precedence over the gold book check, as in the
                        // handler.
                        if (best_over)
                        {
                            liveAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                            liveAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                        }
                        else
                        {
                            bool isBook = DataManager.Manager.isBestTotal(
                                comparison: thisGame?.odds?.live?.total?.comparison,
                                odds: theseOdds?.live?.total, 
                                over: true, 
                                book: bookname,
                                current: true);
                            if (isBook)
                            {
                                liveAway.BackgroundColor = Constants.Color.SAOGoldBG;
                                liveAway.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
                            }
                        }
                    }
                    // Added after the labels so the button is on top of the price label.
                    liveAway.AddSubview(liveOverButton);

                    //button for live under home
                    var liveUnderButton = new UIButton();
                    liveUnderButton.Frame = new CGRect(30, 15, 30, 15);
                    // Under market and best-line flag. over is false throughout this block, which
                    // points every check at the under side.
                    var liveUnderMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, thisBook, theseOdds?.live?.total,"under");
                    var best_under = DataManager.Manager.isBestTotal(thisGame?.odds?.live?.total?.comparison, theseOdds?.live?.total, false, null, false);
                    liveUnderButton.TouchUpInside += (sender, args) =>
                    {
                        // Handler for the under side, in the same order as the over handler.
                        AppHelper.HandleBetClick(liveUnderMarket);
                        if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(liveUnderMarket))
                        {
                            liveHome.BackgroundColor = Constants.Color.SAODarkTabColor;
                            liveHome.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                            liveUnder.TextColor = UIColor.White;
                            liveUnderOdds.TextColor = Constants.Color.SAOLosingScore;
                            //happens if the bet is valid and made from the market that was selected
                            if (liveUnderMarket.book.Equals(bookname))
                            {
                                // Checkmark only for a bet in the user's primary book.
                                liveHome.AddSubview(totalBottomCheck);
                                totalBottomCheck.Hidden = false;
                            }
                        }
                        else
                        {
                            totalBottomCheck.RemoveFromSuperview();
                            liveHome.BackgroundColor = Constants.Color.SAOLightGray;
                            liveHome.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
                            liveUnder.TextColor = Constants.Color.EBDarkText;
                            liveUnderOdds.TextColor = Constants.Color.EBDarkText;
                            
                            if (!best_under)
                            {
                                // Gold fallback for the under side when it is not the overall
                                // best.
                                bool isBest = DataManager.Manager.isBestTotal(
                                    comparison: thisGame?.odds?.live?.total?.comparison,
                                    odds: theseOdds?.live?.total, 
                                    over: false,
                                    book: bookname,
                                    current: true);
                                if (isBest)
                                {
                                    liveHome.BackgroundColor = Constants.Color.SAOGoldBG;
                                    liveHome.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
                                }
                            }
                            else
                            {
                                liveHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                                liveHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                            }
                        }
                    };
                    // Draw-time styling for the under cell.
                    if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(liveUnderMarket))
                    {
                        liveHome.BackgroundColor = Constants.Color.SAODarkTabColor;
                        liveHome.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                        liveUnder.TextColor = UIColor.White;
                        liveUnderOdds.TextColor = Constants.Color.SAOLosingScore;
                        //happens if the bet is valid and made from the market that was selected
                        if (liveUnderMarket.book.Equals(bookname))
                        {
                            liveHome.AddSubview(totalBottomCheck);
                            totalBottomCheck.Hidden = false;
                        }
                    }
                    else
                    {
                        totalBottomCheck.RemoveFromSuperview();
                        liveHome.BackgroundColor = Constants.Color.SAOLightGray;
                        liveHome.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
                        liveUnder.TextColor = Constants.Color.EBDarkText;
                        liveUnderOdds.TextColor = Constants.Color.EBDarkText;
                        
                        // Green for the best under line; otherwise the gold check runs.
                        if (best_under)
                        {
                            liveHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                            liveHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                        }
                        else
                        {
                            bool isBook = DataManager.Manager.isBestTotal(
                                comparison: thisGame?.odds?.live?.total?.comparison,
                                odds: theseOdds?.live?.total, 
                                over: false,
                                book: bookname,
                                current: true);
                            if (isBook)
                            {
                                liveHome.BackgroundColor = Constants.Color.SAOGoldBG;
                                liveHome.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
                            }
                        }
                    }
                    // Topmost view over the home cell's price area.
                    liveHome.AddSubview(liveUnderButton);
                }
                else
                {
                    //open over away draw
                    var liveOver = new UILabel();
                    // Opening totals for every state other than live. These cells get no buttons.
                    liveOver.Text = (theseOdds?.open?.total?.over != null) ? "o" + theseOdds?.open?.total?.value : "";
                    liveOver.TextAlignment = UITextAlignment.Right;
                    liveOver.TextColor = Constants.Color.EBDarkText;
                    liveOver.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                    liveOver.Frame = new CGRect(30, 0, 30, 15);
                    liveAway.AddSubview(liveOver);

                    //open odds away draw
                    var liveOverOddsLabel = new UILabel();
                    liveOverOddsLabel.Text = (theseOdds?.open?.total?.over != null && theseOdds.open.total.over > 0) ? "+" + theseOdds.open.total.over : theseOdds?.open?.total?.over + "";
                    liveOverOddsLabel.TextAlignment = UITextAlignment.Right;
                    liveOverOddsLabel.TextColor = Constants.Color.EBDarkText;
                    liveOverOddsLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Light);
                    liveOverOddsLabel.Frame = new CGRect(30, 15, 30, 15);
                    liveAway.AddSubview(liveOverOddsLabel);
                    
                    //open total home draw
                    var liveUnder = new UILabel();
                    // Opening under label, prefixed with "u", or empty when the opening value is
                    // missing.
                    liveUnder.Text = (theseOdds?.open?.total?.value != null) ? "u" + theseOdds.open.total.value : "";
                    liveUnder.TextAlignment = UITextAlignment.Right;
                    liveUnder.TextColor = Constants.Color.EBDarkText;
                    liveUnder.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                    liveUnder.Frame = new CGRect(30, 0, 30, 15);
                    liveHome.AddSubview(liveUnder);

                    //open under odds home draw
                    var liveUnderOddsLabel = new UILabel();
                    // Opening under price, using the same formatting rule.
                    liveUnderOddsLabel.Text = (theseOdds?.open?.total?.under != null && theseOdds.open.total.under > 0) ? "+" + theseOdds.open.total.under : theseOdds?.open?.total?.under + "";
                    liveUnderOddsLabel.TextAlignment = UITextAlignment.Right;
                    liveUnderOddsLabel.TextColor = Constants.Color.EBDarkText;
                    liveUnderOddsLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Light);
                    liveUnderOddsLabel.Frame = new CGRect(30, 15, 30, 15);
                    liveHome.AddSubview(liveUnderOddsLabel);
                    
                }
                //populate the totals
                if (thisGame.home.score + thisGame.away.score >
                    (theseOdds?.current?.total?.value != null ? theseOdds?.current?.total?.value : 0))
                {
                    // The over result is tested in every state, so the closing over cell turns
                    // green mid-game once the combined score passes the closing total. The test is
                    // strict, so a score equal to the total paints nothing. With no closing total
                    // the bound is 0, so any combined score above zero passes.
                    closingAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                    closingAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                }
                // The same over test against the opening total, painted on the second pair of
                // cells when they show the opening line, that is in every state but live.
                if (!thisGame.state.ToLower().Equals("live") && thisGame.home.score + thisGame.away.score >
                    (theseOdds?.open?.total?.value != null ? theseOdds?.open?.total?.value : 0))
                {
                    // The second pair is painted here only outside the live state, where it holds
                    // opening totals, so live over cells keep their bet styling.
                    liveAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                    liveAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                }
                //possibly populate the unders
                if (thisGame.state.Equals("Postgame"))
                {
                    // Under results are painted only after the game, because a combined score can
                    // still rise while play continues. The test is strict, so a push equal to the
                    // total paints neither cell.
                    if (thisGame.home.score + thisGame.away.score < (theseOdds?.current?.total?.value != null ? theseOdds?.current?.total?.value : 0))
                    {
                        closingHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                        closingHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }

                    if (thisGame.home.score + thisGame.away.score <
                        (theseOdds?.open?.total?.value != null ? theseOdds?.open?.total?.value : 0))
                    {
                        // The opening under is painted on the second home cell, which shows the
                        // opening line after the game.
                        liveHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                        liveHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }
                }
            }
            else if (type.Equals("moneyline"))
            {
                //closing home ml draw
                var closingHomeMoney = new UILabel();
                // Moneyline cells hold a single price, so each label fills the whole cell and uses
                // the medium weight.
                closingHomeMoney.Text = (theseOdds?.current?.moneyline?.home != null && theseOdds.current.moneyline.home > 0) ? "+" + theseOdds.current.moneyline.home : theseOdds?.current?.moneyline?.home + "";
                closingHomeMoney.TextAlignment = UITextAlignment.Right;
                closingHomeMoney.TextColor = Constants.Color.EBDarkText;
                closingHomeMoney.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                closingHomeMoney.Frame = new CGRect(0, 0, 60, 30);
                closingHome.AddSubview(closingHomeMoney);

                //closing away ml draw
                var closingAwayMoney = new UILabel();
                // Closing away price, with a leading plus when positive and empty text when null.
                closingAwayMoney.Text = (theseOdds?.current?.moneyline?.away != null && theseOdds.current.moneyline.away > 0) ? "+" + theseOdds.current.moneyline.away : theseOdds?.current?.moneyline?.away + "";
                closingAwayMoney.TextAlignment = UITextAlignment.Right;
                closingAwayMoney.TextColor = Constants.Color.EBDarkText;
                closingAwayMoney.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                closingAwayMoney.Frame = new CGRect(0, 0, 60, 30);
                closingAway.AddSubview(closingAwayMoney);
                
                // Only the live moneyline gets bet buttons. Every other state draws the opening
                // prices below.
                if (thisGame.state.ToLower().Equals("live"))
                {
                    // Checkmarks for the two live moneyline cells, placed in the same corner with
                    // pass-through touches as in the other bet types.
                    var moneylineTopCheck = new UIImageView();
                    var moneylineBottomCheck = new UIImageView();
                    
                    moneylineTopCheck.UserInteractionEnabled = false;
                    moneylineTopCheck.Frame = new CGRect(48, 4, 8, 8);
                    moneylineTopCheck.Image = UIImage.FromBundle("green_checkmark");
                    moneylineTopCheck.Hidden = true;
                    
                    moneylineBottomCheck.UserInteractionEnabled = false;
                    moneylineBottomCheck.Frame = new CGRect(48, 4, 8, 8);
                    moneylineBottomCheck.Image = UIImage.FromBundle("green_checkmark");
                    moneylineBottomCheck.Hidden = true;
                    
                    //live away ml draw
                    var liveAwayMoney = new UILabel();
                    // A null live price gives empty text. Otherwise positive prices get a plus, so
                    // 120 shows as "+120" and -140 as "-140".
                    liveAwayMoney.Text = theseOdds?.live?.moneyline?.away != null ? ((theseOdds.live.moneyline.away > 0) ? "+" + theseOdds.live.moneyline.away : theseOdds?.live?.moneyline?.away + "") : "";
                    liveAwayMoney.TextAlignment = UITextAlignment.Right;
                    liveAwayMoney.TextColor = Constants.Color.EBDarkText;
                    liveAwayMoney.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                    liveAwayMoney.Frame = new CGRect(0, 0, 60, 30);
                    liveAway.AddSubview(liveAwayMoney);
                    
                    //create the markets
                    var thisBook = DataManager.Manager.userPreferenceData.primaryBook != null ? DataManager.Manager.userPreferenceData.primaryBook.name.ToLower() : "betmgm";
                    // The best flag for the away side is computed once and captured by the
                    // handler. isBestMoneyline is called with no book and current set to false.
                    var best_away = DataManager.Manager.isBestMoneyline(thisGame?.odds?.current?.moneyline?.comparison, theseOdds?.live?.moneyline, false, null, false);
                    var moneylineTopMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, thisBook, theseOdds?.live?.moneyline, "away");
                    // Moneyline styling colors the label, which fills the cell, rather than the
                    // cell view. The cell keeps its gray reset color behind it, and the postgame
                    // result colors apply only to the cells.
                    if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineTopMarket))
                    {
                        liveAwayMoney.BackgroundColor = Constants.Color.SAODarkTabColor;
                        liveAwayMoney.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                        liveAwayMoney.TextColor = UIColor.White;
                        //happens if the bet is valid and made from the market that was selected
                        if (moneylineTopMarket.book.ToLower().Equals(bookname))
                        {
                            // Checkmark only when the market's book, lowercased here, matches the
                            // user's primary book.
                            liveAway.AddSubview(moneylineTopCheck);
                            moneylineTopCheck.Hidden = false;
                        }
                    }
                    else if (best_away)
                    {
                        // Moneylines have no gold branch. The choice is only selected, best
                        // (green), or gray.
                        moneylineTopCheck.Hidden = true;
                        liveAwayMoney.BackgroundColor = Constants.Color.SAOWinningBackground;
                        liveAwayMoney.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                        liveAwayMoney.TextColor = Constants.Color.EBDarkText;
                    }
                    else
                    {
                        moneylineTopCheck.Hidden = true;
                        liveAwayMoney.BackgroundColor = Constants.Color.SAOLightGray;
                        liveAwayMoney.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
                        liveAwayMoney.TextColor = Constants.Color.EBDarkText;
                    }
                    // The button covers the whole cell and is added after the label, so any tap on
                    // the cell reaches it.
                    var liveAwayButton = new UIButton();
                    liveAwayButton.Frame = new CGRect(0, 0, 60, 30);
                    liveAwayButton.TouchUpInside += (sender, args) =>
                    {
                        // The click is handled before CheckBet is read, so the restyle below
                        // matches the bet state after the tap.
                        AppHelper.HandleBetClick(moneylineTopMarket);
                        if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineTopMarket))
                        {
                            liveAwayMoney.BackgroundColor = Constants.Color.SAODarkTabColor;
                            liveAwayMoney.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                            liveAwayMoney.TextColor = UIColor.White;
                            //happens if the bet is valid and made from the market that was selected
                            if (moneylineTopMarket.book.ToLower().Equals(bookname))
                            {
                                liveAway.AddSubview(moneylineTopCheck);
                                moneylineTopCheck.Hidden = false;
                            }
                        }
                        else if (best_away)
                        {
                            moneylineTopCheck.Hidden = true;
                            liveAwayMoney.BackgroundColor = Constants.Color.SAOWinningBackground;
                            liveAwayMoney.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                            liveAwayMoney.TextColor = Constants.Color.EBDarkText;
                        }
                        else
                        {
                            moneylineTopCheck.Hidden = true;
                            liveAwayMoney.BackgroundColor = Constants.Color.SAOLightGray;
                            liveAwayMoney.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
                            liveAwayMoney.TextColor = Constants.Color.EBDarkText;
                        }
                    };
                    liveAway.AddSubview(liveAwayButton);

                    //live home ml draw
                    var liveHomeMoney = new UILabel();
                    // Live home price, formatted the same way as the away price.
                    liveHomeMoney.Text = theseOdds?.live?.moneyline?.home != null ? ((theseOdds.live.moneyline.home > 0) ? "+" + theseOdds.live.moneyline.home : theseOdds?.live?.moneyline?.home + "") : "";
                    liveHomeMoney.TextAlignment = UITextAlignment.Right;
                    liveHomeMoney.TextColor = Constants.Color.EBDarkText;
                    liveHomeMoney.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                    liveHomeMoney.Frame = new CGRect(0, 0, 60, 30);
                    liveHome.AddSubview(liveHomeMoney);

                    //create the market
                    var best_home = DataManager.Manager.isBestMoneyline(thisGame?.odds?.live?.moneyline?.comparison, theseOdds?.live?.moneyline, true, null, false);
                    // Home market built with side "home". It is captured, with best_home, by the
                    // home button's handler.
                    var moneylineBottomMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, thisBook, theseOdds?.live?.moneyline, "home");
                    if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineBottomMarket))
                    {
                        liveHomeMoney.BackgroundColor = Constants.Color.SAODarkTabColor;
                        liveHomeMoney.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                        liveHomeMoney.TextColor = UIColor.White;
                        //happens if the bet is valid and made from the market that was selected
                        if (moneylineBottomMarket.book.ToLower().Equals(bookname))
                        {
                            // Checkmark only when the market's book matches the user's primary
                            // book.
                            liveHome.AddSubview(moneylineBottomCheck);
                            moneylineBottomCheck.Hidden = false;
                        }
                    }
                    else if (best_home)
                    {
                        // Best line without a bet: green label, dark text, no checkmark.
                        moneylineBottomCheck.Hidden = true;
                        liveHomeMoney.BackgroundColor = Constants.Color.SAOWinningBackground;
                        liveHomeMoney.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                        liveHomeMoney.TextColor = Constants.Color.EBDarkText;
                    }
                    else
                    {
                        moneylineBottomCheck.Hidden = true;
                        liveHomeMoney.BackgroundColor = Constants.Color.SAOLightGray;
                        liveHomeMoney.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
                        liveHomeMoney.TextColor = Constants.Color.EBDarkText;
                    }
                    // Full-cell button over the home price label.
                    var liveHomeButton = new UIButton();
                    liveHomeButton.Frame = new CGRect(0, 0, 60, 30);
                    liveHomeButton.TouchUpInside += (sender, args) =>
                    {
                        // Home handler, using the same order and the same three-way style choice
                        // as the away handler.
                        AppHelper.HandleBetClick(moneylineBottomMarket);
                        if (((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineBottomMarket))
                        {
                            liveHomeMoney.BackgroundColor = Constants.Color.SAODarkTabColor;
                            liveHomeMoney.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                            liveHomeMoney.TextColor = UIColor.White;
                            //happens if the bet is valid and made from the market that was selected
                            if (moneylineBottomMarket.book.ToLower().Equals(bookname))
                            {
                                liveHome.AddSubview(moneylineBottomCheck);
                                moneylineBottomCheck.Hidden = false;
                            }
                        }
                        else if (best_home)
                        {
                            moneylineBottomCheck.Hidden = true;
                            liveHomeMoney.BackgroundColor = Constants.Color.SAOWinningBackground;
                            liveHomeMoney.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                            liveHomeMoney.TextColor = Constants.Color.EBDarkText;
                        }
                        else
                        {
                            moneylineBottomCheck.Hidden = true;
                            liveHomeMoney.BackgroundColor = Constants.Color.SAOLightGray;
                            liveHomeMoney.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
                            liveHomeMoney.TextColor = Constants.Color.EBDarkText;
                        }
                    };
                    liveHome.AddSubview(liveHomeButton);
                }
                else
                {
                    //open home ml draw
                    var liveHomeMoney = new UILabel();
                    // Opening moneylines fill the second pair outside the live state. They have no
                    // buttons and no highlights apart from the postgame result.
                    liveHomeMoney.Text = (theseOdds?.open?.moneyline?.home != null && theseOdds.open.moneyline.home > 0) ? "+" + theseOdds.open.moneyline.home : theseOdds?.open?.moneyline?.home + "";
                    liveHomeMoney.TextAlignment = UITextAlignment.Right;
                    liveHomeMoney.TextColor = Constants.Color.EBDarkText;
                    liveHomeMoney.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                    liveHomeMoney.Frame = new CGRect(0, 0, 60, 30);
                    liveHome.AddSubview(liveHomeMoney);

                    //open away ml draw
                    var liveAwayMoney = new UILabel();
                    // Opening away price, using the usual formatting.
                    liveAwayMoney.Text = (theseOdds?.open?.moneyline?.away != null && theseOdds.open.moneyline.away > 0) ? "+" + theseOdds.open.moneyline.away : theseOdds?.open?.moneyline?.away + "";
                    liveAwayMoney.TextAlignment = UITextAlignment.Right;
                    liveAwayMoney.TextColor = Constants.Color.EBDarkText;
                    liveAwayMoney.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium);
                    liveAwayMoney.Frame = new CGRect(0, 0, 60, 30);
                    liveAway.AddSubview(liveAwayMoney);
                }

                //figure out if need to color scores
                if (thisGame.state.Equals("Postgame"))
                {
                    // After the game both cells of the winning side, closing and opening, turn
                    // green. A tie matches neither branch and leaves all four cells gray.
                    if (thisGame.home.score < thisGame.away.score)
                    {
                        closingAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                        closingAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                        liveAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                        liveAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                        
                    }
                    else if (thisGame.home.score > thisGame.away.score)
                    {
                        closingHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                        closingHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                        liveHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                        liveHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }
                }
            }
        }
    }
}
