/*
 * Builds a scrollable betting-trends panel for one game with three white cards: moneyline, spread
 * and total. setupTrends lays out the cards and fills each one through getMoneylineView,
 * getSpreadView or getTotalView. Each builder draws paired bars for the share of bets and the
 * share of money on each side, then two "best odds" boxes with a book icon, built by
 * getBestMoneyline, getBestSpread or getBestTotal. Every best-odds box turns the best odds into a
 * parlay market, asks PIQManager whether that market is already in the betslip, and starts
 * highlighted if it is. Tapping a box hands the market to AppHelper.HandleBetClick, checks the
 * betslip again, and rebuilds the box's odds view so it shows the new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using ZenteTec;
using RestSharp;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;
using PIQManager = JallaTra.Core.Data.PIQManager;

namespace VelriDor
{
    /// <summary>
    /// Holds no per-game state between calls: each builder makes a fresh view tree from the game,
    /// book list and odds passed in, so calling setupTrends again for a new game gives a new panel
    /// rather than updating the old one.
    /// </summary>
    public class SAOMatchupsTrends
    {
        /// <summary>
        /// The view controller passed to the constructor. It is only stored; no method here reads
        /// it.
        /// </summary>
        readonly UIViewController parent;
		/// <summary>
		/// Each instance creates its own SettingsManager when it is constructed. No method here
		/// reads it.
		/// </summary>
		protected readonly ISettingsManager SettingsManager = new SettingsManager();
        /// <summary>
        /// Starts as an empty view and is replaced by the background view on each setupTrends call,
        /// so it always holds the most recently built panel.
        /// </summary>
        public UIView thisView = new UIView();
        /// <summary>
        /// Only stores the controller. Nothing is built until setupTrends is called.
        /// </summary>
        public SAOMatchupsTrends(UIViewController main)
        {
            parent = main;
        }

        /// <summary>
        /// Returns a full-size background view holding a scroll view with the three market cards
        /// stacked vertically. size sets the outer frame. The scroll view is inset 10 points on
        /// each side, so for a 375-point width the cards are 355 points wide. myBooks and
        /// oddsCompareGib are passed unchanged to all three card builders. The returned view is
        /// also kept in thisView.
        /// </summary>
        public UIView setupTrends(CGSize size,SAOGame game, List<SAOBookObject> myBooks, Dictionary<string,SAOGibObject> oddsCompareGib)
        {
            UIView bkgroundView = new UIView();
            bkgroundView.Frame = new CGRect(0, 0, size.Width, size.Height);
            bkgroundView.BackgroundColor = Constants.Color.SAOTableBG;

            // The 10-point x offset and 20-point width reduction give a 10-point gutter on both
            // sides of the card column.
            UIScrollView contentView = new UIScrollView();
            contentView.Frame = new CGRect(10, 0, size.Width - 20,size.Height);

            // The content height of 610 fits three 190-point cards at y 10, 210 and 410: the last
            // card ends at 600, leaving a 10-point bottom margin. Adding, removing or resizing a
            // card means changing this number as well, or the bottom card will be clipped or leave
            // extra scroll space.
            contentView.ContentSize = new CGSize(size.Width - 20, 610);

            UIView moneylineview = new UIView();
            moneylineview.BackgroundColor = UIColor.White;
            // Every card's corner radius is clipped by MasksToBounds, so children laid out past
            // the card edges are cut off rather than drawn outside it.
            moneylineview.Frame = new CGRect(0, 10, contentView.Frame.Size.Width, 190);
            moneylineview.Layer.MasksToBounds = true;
            moneylineview.Layer.CornerRadius = 5;

            UILabel moneylineTitleLabel = new UILabel();
            moneylineTitleLabel.Text = "MONEYLINE";
            moneylineTitleLabel.TextColor = Constants.Color.EBDarkText;
            // Each card has a 30-point title strip at the top, and the builder's content view is
            // placed at y 30 with a height of 150. That leaves 10 points of the 190-point card
            // unused at the bottom.
            moneylineTitleLabel.Frame = new CGRect(0, 0, contentView.Frame.Size.Width, 30);
            moneylineTitleLabel.TextAlignment = UITextAlignment.Center;
            moneylineTitleLabel.Font = UIFont.BoldSystemFontOfSize(13);

            moneylineview.AddSubview(moneylineTitleLabel);
            // The builder gets the scroll view's size, not the outer size, so its horizontal
            // positions (bar widths, right-aligned labels, box columns) are computed against the
            // card width. The content frame set on the next line uses the wider outer width, but
            // the card clips anything beyond its own edge.
            UIView moneylineContent = getMoneylineView(contentView.Frame.Size, game,myBooks, oddsCompareGib);
            moneylineContent.Frame = new CGRect(0, 30, size.Width, 150);
            moneylineview.AddSubview(moneylineContent);

            contentView.AddSubview(moneylineview);

            UIView spreadview = new UIView();
            spreadview.BackgroundColor = UIColor.White;
            // Same construction as the moneyline card, placed 200 points lower: a 190-point card
            // plus a 10-point gap.
            spreadview.Frame = new CGRect(0, 210, contentView.Frame.Size.Width, 190);
            spreadview.Layer.MasksToBounds = true;
            spreadview.Layer.CornerRadius = 5;

            UILabel spreadTitleLabel = new UILabel();
            spreadTitleLabel.Text = "SPREAD";
            spreadTitleLabel.TextColor = Constants.Color.EBDarkText;
            spreadTitleLabel.Frame = new CGRect(0, 0, contentView.Frame.Size.Width, 30);
            spreadTitleLabel.TextAlignment = UITextAlignment.Center;
            spreadTitleLabel.Font = UIFont.BoldSystemFontOfSize(13);

            spreadview.AddSubview(spreadTitleLabel);
            UIView spreadContent = getSpreadView(contentView.Frame.Size, game,myBooks,oddsCompareGib);
            spreadContent.Frame = new CGRect(0, 30, size.Width, 150);
            spreadview.AddSubview(spreadContent);

            contentView.AddSubview(spreadview);

            UIView totalview = new UIView();
            totalview.BackgroundColor = UIColor.White;
            // The third card starts at y 410 and ends at 600, which is why the scroll content
            // height is 610.
            totalview.Frame = new CGRect(0, 410, contentView.Frame.Size.Width, 190);
            totalview.Layer.MasksToBounds = true;
            totalview.Layer.CornerRadius = 5;

            UILabel totalTitleLabel = new UILabel();
            totalTitleLabel.Text = "TOTAL";
            totalTitleLabel.TextColor = Constants.Color.EBDarkText;
            totalTitleLabel.Frame = new CGRect(0, 0, contentView.Frame.Size.Width, 30);
            totalTitleLabel.TextAlignment = UITextAlignment.Center;
            totalTitleLabel.Font = UIFont.BoldSystemFontOfSize(13);

            totalview.AddSubview(totalTitleLabel);
            UIView totalContent = getTotalView(contentView.Frame.Size, game,myBooks,oddsCompareGib);
            totalContent.Frame = new CGRect(0, 30, size.Width, 150);
            totalview.AddSubview(totalContent);

            contentView.AddSubview(totalview);

            bkgroundView.AddSubview(contentView);
            // Keeps the newest panel reachable through the public field as well as through the
            // return value.
            thisView = bkgroundView;
            return bkgroundView;
        }

        /// <summary>
        /// Builds the total card: the over/under line in the header, bet and money percentages with
        /// bars for each side, and two best-odds boxes. The left box is the best under and the
        /// right box is the best over. In the pair returned by getBestOddsList, "top" feeds the
        /// over box and "bottom" feeds the under box. Every value from the game is read through
        /// null-conditional access, so a null game still produces a complete view: 0% labels,
        /// half-width bars and empty odds boxes.
        /// </summary>
        public UIView getTotalView(CGSize size, SAOGame game, List<SAOBookObject> myBooks, Dictionary<string, SAOGibObject> oddsCompareGib)
        {
            UIView returnView = new UIView();
            UILabel percentageUnder = new UILabel();
            UILabel percentageOver = new UILabel();
            UILabel percentageUnderMoney = new UILabel();
            UILabel percentageOverMoney = new UILabel();
            UIView topUnder = new UIView();
            UIView bottomUnder = new UIView();
            UIView topOver = new UIView();
            UIView bottomOver = new UIView();
            UILabel underHeaderLabel = new UILabel();
            UILabel overHeaderLabel = new UILabel();
            // Under bars (left) take the away colour and over bars (right) take the home colour.
            // Both start as Constants.Color.SAOTeam1 and are replaced only when a team has a
            // primary hex colour.
            UIColor team1Color = Constants.Color.SAOTeam1;
            UIColor team2Color = Constants.Color.SAOTeam1;

            // Two grey captions are centred over the full width: "% OF BETS" at y 0 above the
            // first bar row and "% OF MONEY" at y 60 above the second, which is drawn at y 45.
            UILabel percentBets = new UILabel();
            UILabel percentMoney = new UILabel();
            percentBets.Text = "% OF BETS";
            percentBets.TextColor = Constants.Color.SAOMediumGray;
            percentBets.Frame = new CGRect(0, 0, size.Width, 20);
            percentBets.TextAlignment = UITextAlignment.Center;
            percentBets.Font = UIFont.BoldSystemFontOfSize(10);
            returnView.AddSubview(percentBets);

            percentMoney.Text = "% OF MONEY";
            percentMoney.TextColor = Constants.Color.SAOMediumGray;
            percentMoney.Frame = new CGRect(0, 60, size.Width, 20);
            percentMoney.TextAlignment = UITextAlignment.Center;
            percentMoney.Font = UIFont.BoldSystemFontOfSize(10);
            returnView.AddSubview(percentMoney);

            if (game != null)
            {
                // FromHexString is called as an extension on UIColor.Clear with alpha 1. The null
                // check on primary means a team without colours keeps the default.
                if (game.away?.colors?.primary != null)
                {
                    team1Color = UIColorExtensions.FromHexString(UIColor.Clear, game?.away?.colors?.primary, 1);
                }	
            }

            if (game != null)
            {
                if (game.home?.colors?.primary != null)
                {
                    team2Color = UIColorExtensions.FromHexString(UIColor.Clear, game?.home?.colors?.primary, 1);
                }
            }

            // The header labels are added only when current odds exist. Without them, the top row
            // shows just the centred "% OF BETS" caption.
            if (game?.odds?.current != null)
            {
                // The total's value is appended as is. If total or its value is null, the label
                // reads "UNDER " with nothing after it.
                underHeaderLabel.Text = "UNDER " + game?.odds?.current?.total?.value;
                underHeaderLabel.TextColor = Constants.Color.EBDarkText;
                underHeaderLabel.Frame = new CGRect(10, 0, 100, 20);
                underHeaderLabel.TextAlignment = UITextAlignment.Left;
				underHeaderLabel.Font = UIFont.BoldSystemFontOfSize(12);
                returnView.AddSubview(underHeaderLabel);

                overHeaderLabel.Text = "OVER " + game?.odds?.current?.total?.value;
                overHeaderLabel.TextColor = Constants.Color.EBDarkText;
                // Places a 100-point label 10 points in from the right edge. With a 355-point
                // width it spans x 245 to 345, mirroring the under label at x 10.
                overHeaderLabel.Frame = new CGRect(size.Width - 110, 0, 100, 20);
                overHeaderLabel.TextAlignment = UITextAlignment.Right;
				overHeaderLabel.Font = UIFont.BoldSystemFontOfSize(12);
                returnView.AddSubview(overHeaderLabel);
            }

            // Rounds the parity fraction to the nearest whole percent by adding 0.5 and
            // truncating. For example, 0.634 becomes 63.4 + 0.5 = 63.9, shown as "63%", while
            // 0.635 becomes "64%". A missing value shows "0%". Values are treated as fractions of
            // one, so 1.0 reads "100%".
            percentageUnder.Text = ((int)(.5 + ((game?.odds?.current?.total?.parity?.under ?? 0.00) * 100))).ToString() + "%";
            percentageUnder.TextColor = Constants.Color.EBDarkText;
            // Left-side numbers sit at x 10 and right-side numbers in a 40-point right-aligned
            // label ending 10 points from the edge. Bet percentages use y 20 and money percentages
            // use y 40, one row above the matching bar.
            percentageUnder.Frame = new CGRect(10, 20, 85, 20);
            percentageUnder.TextAlignment = UITextAlignment.Left;
            percentageUnder.Font = UIFont.BoldSystemFontOfSize(11);
            returnView.AddSubview(percentageUnder);
            percentageOver.Text = ((int)(.5 + ((game?.odds?.current?.total?.parity?.over ?? 0.00) * 100))).ToString() + "%";
            percentageOver.TextColor = Constants.Color.EBDarkText;
            percentageOver.Frame = new CGRect(size.Width - 50, 20, 40, 20);
            percentageOver.TextAlignment = UITextAlignment.Right;
            percentageOver.Font = UIFont.BoldSystemFontOfSize(11);
            returnView.AddSubview(percentageOver);
            percentageUnderMoney.Text = ((int)(.5 + ((game?.odds?.current?.total?.parity?.under_money ?? 0.00) * 100))).ToString() + "%";
            percentageUnderMoney.TextColor = Constants.Color.EBDarkText;
            percentageUnderMoney.Frame = new CGRect(10, 40, 85, 20);
            percentageUnderMoney.TextAlignment = UITextAlignment.Left;
            percentageUnderMoney.Font = UIFont.BoldSystemFontOfSize(11);
            returnView.AddSubview(percentageUnderMoney);
            percentageOverMoney.Text = ((int)(.5 + ((game?.odds?.current?.total?.parity?.over_money ?? 0.00) * 100))).ToString() + "%";
            percentageOverMoney.TextColor = Constants.Color.EBDarkText;
            percentageOverMoney.Frame = new CGRect(size.Width - 50, 40, 40, 20);
            percentageOverMoney.TextAlignment = UITextAlignment.Right;
            percentageOverMoney.Font = UIFont.BoldSystemFontOfSize(11);
            returnView.AddSubview(percentageOverMoney);

            // The bars share the width left after a 50-point margin on each side. For a 355-point
            // card, fullWidth is 255.
            float fullWidth = (float)(size.Width - 100);
            // A missing parity draws a half-width bar (0.5 × 255 = 127.5), while the label above
            // it shows "0%". The bar and the text therefore use different defaults when data is
            // absent.
            float firstBarWidth = (float)((game?.odds?.current?.total?.parity?.under ?? .50) * fullWidth);
            topUnder.Frame = new CGRect(50, 25, firstBarWidth, 10);
            topUnder.BackgroundColor = team1Color;
			topUnder.Layer.CornerRadius = 5;
			// Only the two left corners are rounded on the under bar and only the two right
			// corners on the over bar, so the pair reads as one pill split at the point where the
			// shares meet.
			topUnder.Layer.MaskedCorners = CoreAnimation.CACornerMask.MinXMinYCorner | CoreAnimation.CACornerMask.MinXMaxYCorner;
			topUnder.ClipsToBounds = true;
            returnView.AddSubview(topUnder);

            float firstSecondBarWidth = (float)((game?.odds?.current?.total?.parity?.over ?? .50) * fullWidth);
            // The over bar is right-aligned to x = width − 50. With 0.6 under and 0.4 over on a
            // 255-point track, the under bar covers 50 to 203 and the over bar starts at 355 − 50
            // − 102 = 203, so the two meet exactly. If the two shares do not add up to one, the
            // bars overlap or leave a gap.
            topOver.Frame = new CGRect(size.Width - 50 - firstSecondBarWidth, 25, firstSecondBarWidth, 10);
            topOver.BackgroundColor = team2Color;
			topOver.Layer.CornerRadius = 5;
			topOver.Layer.MaskedCorners = CoreAnimation.CACornerMask.MaxXMinYCorner | CoreAnimation.CACornerMask.MaxXMaxYCorner;
			topOver.ClipsToBounds = true;
            returnView.AddSubview(topOver);

            UIImageView diag = new UIImageView();
            diag.Image = UIImage.FromBundle("diag");
            // The 15-point "diag" image is centred on the right end of the under bar (x = 50 +
            // width − 7.5). In the 0.6/0.4 example it spans 195.5 to 210.5, covering the junction.
            diag.Frame = new CGRect(firstBarWidth + 50 - 7.5, 25, 15, 10);
            returnView.AddSubview(diag);
            
            // Money bars repeat the bet-bar layout 20 points lower, using the money shares with
            // the same 0.5 default.
            float secondBarWidth = (float)((game?.odds?.current?.total?.parity?.under_money ?? .50) * fullWidth);
            bottomUnder.Frame = new CGRect(50, 45, secondBarWidth, 10);
            bottomUnder.BackgroundColor = team1Color;
			bottomUnder.Layer.CornerRadius = 5;
			bottomUnder.Layer.MaskedCorners = CoreAnimation.CACornerMask.MinXMinYCorner | CoreAnimation.CACornerMask.MinXMaxYCorner;
			bottomUnder.ClipsToBounds = true;
            returnView.AddSubview(bottomUnder);

            float secondSecondBarWidth = (float)((game?.odds?.current?.total?.parity?.over_money ?? .50) * fullWidth);
            bottomOver.Frame = new CGRect(size.Width - 50 - secondSecondBarWidth, 45, secondSecondBarWidth, 10);
            bottomOver.BackgroundColor = team2Color;
			bottomOver.Layer.CornerRadius = 5;
			bottomOver.Layer.MaskedCorners = CoreAnimation.CACornerMask.MaxXMinYCorner | CoreAnimation.CACornerMask.MaxXMaxYCorner;
			bottomOver.ClipsToBounds = true;
            returnView.AddSubview(bottomOver);

            UIImageView diag2 = new UIImageView();
            diag2.Image = UIImage.FromBundle("diag");
            diag2.Frame = new CGRect(secondBarWidth + 50 - 7.5, 45, 15, 10);
            returnView.AddSubview(diag2);

            //Odds
            UILabel overListItem = new UILabel();
            UILabel underListItem = new UILabel();
            // The captions are placed to match the boxes below them: "BEST UNDER" sits over the
            // left column at x 50 and "BEST OVER" over the right column at width / 2 + 15. Both
            // columns are width / 2 − 65 wide.
            overListItem.Text = "BEST UNDER";
            overListItem.TextColor = Constants.Color.SAOMediumGray;
            overListItem.Frame = new CGRect(50, 85, size.Width / 2 - 65, 20);
            overListItem.TextAlignment = UITextAlignment.Center;
            overListItem.Font = UIFont.BoldSystemFontOfSize(10);
            returnView.AddSubview(overListItem);
            underListItem.Text = "BEST OVER";
            underListItem.TextColor = Constants.Color.SAOMediumGray;
            underListItem.Frame = new CGRect(size.Width / 2 + 15, 85, size.Width / 2 - 65, 20);
            underListItem.TextAlignment = UITextAlignment.Center;
            underListItem.Font = UIFont.BoldSystemFontOfSize(10);
            returnView.AddSubview(underListItem);

            // Asks DataManager for the best total odds across the user's books. In the returned
            // pair, top/topBook are used for the over box and bottom/bottomBook for the under box.
            VIOddsPair bestOddsPair = DataManager.Manager.getBestOddsList(game?.odds?.current?.total,myBooks,"total");

            UIView bestUnderView = new UIView();
            // For a 355-point card each box is 112.5 points wide. The left box spans 50 to 162.5
            // and the right box 192.5 to 305, leaving a 30-point gap around the centre and
            // matching the 50-point bar margins on the outside.
            bestUnderView.Frame = new CGRect(50, 110, size.Width / 2 - 65, 40);
            bestUnderView.Layer.BorderColor = Constants.Color.SAOMediumGray.CGColor;
            bestUnderView.Layer.BorderWidth = 1;
            bestUnderView.Layer.CornerRadius = 3;
            bestUnderView.Layer.MasksToBounds = true;
            bestUnderView.BackgroundColor = UIColor.White;
            returnView.AddSubview(bestUnderView);

            UIView bestOverView = new UIView();
            bestOverView.Frame = new CGRect(size.Width / 2 + 15, 110, size.Width / 2 - 65, 40);
            bestOverView.Layer.BorderColor = Constants.Color.SAOMediumGray.CGColor;
            bestOverView.Layer.BorderWidth = 1;
            bestOverView.Layer.CornerRadius = 3;
            bestOverView.Layer.MasksToBounds = true;
            bestOverView.BackgroundColor = UIColor.White;
            returnView.AddSubview(bestOverView);

            UIImageView image1 = new UIImageView();
            // First looks for an already loaded icon whose icon key equals the book's icon and
            // uses the first match. A null icon key matches nothing, so the else branch runs.
            List<SAOBookIconImage> filteredValues = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(bestOddsPair?.topBook?.icon)).ToList();
            if (filteredValues.Count > 0)
            {
                image1.Image = filteredValues[0].book;
            }
            else
            {
                // When the icon is not loaded yet, the view gets an empty image and
                // SAOImageManager.getBookIcon is started on a background task with the view and
                // the icon key. The box is drawn right away with the book-colour backing rather
                // than waiting for the download.
                if (bestOddsPair.topBook?.icon != null)
                {
                    image1.Image = new UIImage();
                    Task.Run(() =>
                        SAOImageManager.Instance.getBookIcon(image1, bestOddsPair?.topBook?.icon)
                    );
                }
            }
            // The book's hex colour fills the icon view's background, so a transparent or
            // still-loading icon still shows the book's colour.
            image1.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, bestOddsPair?.topBook?.color, 1);
            // The icon takes the rightmost 40 × 40 square of the box. That leaves width − 40 for
            // the odds text on the left.
            image1.Frame = new CGRect(bestOverView.Frame.Size.Width - 40, 0, 40, 40);
            image1.Layer.CornerRadius = 3;
            image1.Layer.MasksToBounds = true;
            bestOverView.AddSubview(image1);

            UIImageView image2 = new UIImageView();
            filteredValues = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(bestOddsPair?.bottomBook?.icon)).ToList();
            if (filteredValues.Count > 0)
            {
                image2.Image = filteredValues[0].book;
            }
            else
            {
                if (bestOddsPair.bottomBook?.icon != null)
                {
                    image2.Image = new UIImage();
                    Task.Run(() =>
                        SAOImageManager.Instance.getBookIcon(image2, bestOddsPair?.bottomBook?.icon)
                    );
                }
            }
            image2.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, bestOddsPair?.bottomBook?.color, 1);
            image2.Frame = new CGRect(bestUnderView.Frame.Size.Width - 40, 0, 40, 40);
            image2.Layer.CornerRadius = 3;
            image2.Layer.MasksToBounds = true;
            bestUnderView.AddSubview(image2);

            // Before the over odds object is handed to CreateParlayMarket, its stat is set to
            // "total" and its id to the current total's id. This changes the shared object from
            // getBestOddsList, so anything else holding it sees the same stat and id.
            if (bestOddsPair?.top != null)
            {
                bestOddsPair.top.stat = "total";
                bestOddsPair.top.id = game?.odds?.current?.total?.id;
            }

            // Builds the over market from the preferred sport's lower-cased hashtag, the game, the
            // lower-cased name of the top book, the over odds and the side "over". The same market
            // object is captured by the tap handler below, so later betslip checks compare against
            // this instance.
            SAOParlayMarket totalOverParlayMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game, bestOddsPair?.topBook?.name.ToLower(), bestOddsPair?.top, "over");
            if (bestOddsPair?.bottom != null) 
            {
                bestOddsPair.bottom.stat = "total";
                bestOddsPair.bottom.id = game?.odds?.current?.total?.id;
            }
            SAOParlayMarket totalUnderParlayMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game, bestOddsPair?.bottomBook?.name.ToLower(), bestOddsPair?.bottom, "under");
            // DataManager's singleton is cast to the JallaTra PIQManager alias to reach CheckBet.
            // These two results set the starting highlight; each tap checks again.
            bool isOverInBetslip = ((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalOverParlayMarket);
            bool isUnderInBetslip = ((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalUnderParlayMarket);

            // The top (over) odds go into the right-hand box with top = true, and the bottom
            // (under) odds go into the left-hand box with top = false. The betslip state decides
            // the text colours inside.
            UIView top = getBestTotal(bestOverView.Frame, bestOddsPair?.top, true, isOverInBetslip);
            UIView bottom = getBestTotal(bestUnderView.Frame, bestOddsPair?.bottom, false, isUnderInBetslip);
            // getBestTotal does not size its own view, so the frame is set here to the box width
            // minus the 40-point icon strip.
            top.Frame = new CGRect(0, 0, bestOverView.Frame.Size.Width - 40, 40);
            bottom.Frame = new CGRect(0, 0, bestUnderView.Frame.Size.Width - 40, 40);

            UIImageView overTotalCheck = new UIImageView();
            overTotalCheck.UserInteractionEnabled = false;
            overTotalCheck.Image = UIImage.FromBundle("green_checkmark");
            // The 8-point checkmark sits 4 points from the top, with its right edge 44 points from
            // the box's right edge. In a 112.5-point box it spans x 60.5 to 68.5, just left of the
            // icon at 72.5.
            overTotalCheck.Frame = new CGRect(bestOverView.Frame.Size.Width - 52, 4, 8, 8);
            overTotalCheck.Hidden = true;
            // The starting highlight is applied to the odds view itself: dark background and a
            // visible checkmark when the market is already in the betslip.
            if(isOverInBetslip)
            {
                top.BackgroundColor = Constants.Color.SAODarkTabColor;
                overTotalCheck.Hidden = false;
            }
            else
            {
                top.BackgroundColor = UIColor.White;
                overTotalCheck.Hidden = true;
            }

            UIImageView totalUnderCheck = new UIImageView();
            totalUnderCheck.UserInteractionEnabled = false;
            totalUnderCheck.Image = UIImage.FromBundle("green_checkmark");
            totalUnderCheck.Frame = new CGRect(bestUnderView.Frame.Size.Width - 52, 4, 8, 8);
            totalUnderCheck.Hidden = true;
            if (isUnderInBetslip)
            {
                bottom.BackgroundColor = Constants.Color.SAODarkTabColor;
                totalUnderCheck.Hidden = false;
            }
            else
            {
                bottom.BackgroundColor = UIColor.White;
                totalUnderCheck.Hidden = true;
            }

            bestOverView.AddSubview(top);
            bestOverView.AddSubview(overTotalCheck);
            bestUnderView.AddSubview(bottom);
            bestUnderView.AddSubview(totalUnderCheck);

            // An invisible button covers the whole box, on top of the icon, odds view and
            // checkmark added before it, so a tap anywhere on the box reaches the handler.
            UIButton totalBetOverButton = new UIButton();
            totalBetOverButton.Frame = new CGRect(0, 0, bestOverView.Frame.Size.Width, bestOverView.Frame.Size.Height);
            bestOverView.AddSubview(totalBetOverButton);
            // The handler captures the local `top` variable, not the view object, so reassigning
            // it on each tap makes the next tap remove the latest odds view rather than an old
            // one.
            totalBetOverButton.TouchUpInside += (sender, e) =>
	        {
                AppHelper.HandleBetClick(totalOverParlayMarket);

                // After HandleBetClick, the highlight is read back from the betslip instead of
                // being toggled locally. If the click did not change the betslip, the box stays as
                // it was.
                bool isInBetslip = ((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalOverParlayMarket);

                // The odds view is rebuilt rather than recoloured because setOdds fixes the text
                // colour when the attributed string is created. The old view has to be removed
                // first, or the two would stack.
                top.RemoveFromSuperview();
                top = getBestTotal(bestOverView.Frame, bestOddsPair?.top, true, isInBetslip);
                bestOverView.AddSubview(top);
                if (isInBetslip)
                {
                    bestOverView.BackgroundColor = Constants.Color.SAODarkTabColor;
                    overTotalCheck.Hidden = false;
                }
                else
                {
                    bestOverView.BackgroundColor = UIColor.White;
                    overTotalCheck.Hidden = true;
                }
            };

            UIButton totalBetUnderButton = new UIButton();
            totalBetUnderButton.Frame = new CGRect(0, 0, bestUnderView.Frame.Size.Width, bestUnderView.Frame.Size.Height);
            bestUnderView.AddSubview(totalBetUnderButton);
            totalBetUnderButton.TouchUpInside += (sender, e) =>
	        {
                AppHelper.HandleBetClick(totalUnderParlayMarket);

                bool isInBetslip = ((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalUnderParlayMarket);

                bottom.RemoveFromSuperview();
                bottom = getBestTotal(bestUnderView.Frame, bestOddsPair?.bottom, false, isInBetslip);
                bestUnderView.AddSubview(bottom);
                if (isInBetslip)
                {
                    bestUnderView.BackgroundColor = Constants.Color.SAODarkTabColor;
                    totalUnderCheck.Hidden = false;
                }
                else
                {
                    bestUnderView.BackgroundColor = UIColor.White;
                    totalUnderCheck.Hidden = true;
                }
            };

            return returnView;
        }

        /// <summary>
        /// Joins two parts with two spaces and styles them separately. The first part uses 12-point
        /// semibold in the dark text colour, or white when the market is in the betslip. The rest,
        /// including the two spaces, uses 10-point regular in the compare-odds colour whatever the
        /// betslip state. Example: "o47.5" and "-110" give "o47.5  -110".
        /// </summary>
        public NSMutableAttributedString setOdds(string first, string second, bool isInBetSlip)
        {
            // A null argument is concatenated as an empty string. `first` still needs to be
            // non-null, because its Length sets the attribute ranges below.
            NSMutableAttributedString odds = new NSMutableAttributedString(first + "  " + second);

            UIColor color = Constants.Color.EBDarkText;
            if (isInBetSlip)
            {
                color = UIColor.White;
            }

            UIStringAttributes attributesFirstString = new UIStringAttributes
            {
                ForegroundColor = color,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold)
            };

            UIStringAttributes attributesSecondString = new UIStringAttributes
            {
                ForegroundColor = Constants.Color.SAOCompareOdds,
                BackgroundColor = UIColor.Clear,
			    Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular)
            };

            // The ranges are in UTF-16 units, which matches .NET string Length. For "o47.5  -110"
            // (length 11), the first range is 0 to 5 and the second covers the remaining 6
            // characters, from 5 to 11.
            odds.SetAttributes(attributesFirstString.Dictionary, new NSRange(0, first.Length));
            odds.SetAttributes(attributesSecondString.Dictionary, new NSRange(first.Length, odds.Length - first.Length));

            return odds;
        }

        /// <summary>
        /// Returns a plain view holding one label for the over or under side of a total. If
        /// theseOdds is null the label stays empty with no frame, so nothing shows. The caller sets
        /// the returned view's frame; the label is sized to the passed frame's width minus the
        /// 40-point icon strip.
        /// </summary>
        public UIView getBestTotal(CGRect frame, SAOOdds? theseOdds, bool top = true, bool isInBetSlip = false)
        {
            UIView overunder = new UIView();

            //Over/Under
            UILabel aboveBelow = new UILabel();
            aboveBelow.Text = "";
            aboveBelow.TextAlignment = UITextAlignment.Center;
            aboveBelow.TextColor = Constants.Color.EBDarkText;
            aboveBelow.Font = UIFont.SystemFontOfSize(12f, UIFontWeight.Semibold);
            aboveBelow.Lines = 1;

            string oddOne = "";
            if(theseOdds != null)
            {
                string oddTwo = "";
                if (top)
                {
                    // The over side shows "o" plus the line, and the over price follows. For
                    // example, a value of 47.5 and an over price of -110 give "o47.5" and "-110".
                    oddOne = "o" + theseOdds.value;
                    // Only positive prices get an explicit "+". Negative prices carry their own
                    // minus sign from ToString, and zero prints as "0".
                    oddTwo = theseOdds.over > 0 ? "+" + theseOdds.over : theseOdds.over.ToString();
                }
                else
                {
                    // The under side reads the same line with a "u" prefix and the under price.
                    oddOne = "u" + theseOdds.value;
                    oddTwo = theseOdds.under > 0 ? "+" + theseOdds.under : theseOdds.under.ToString();
                }

                aboveBelow.AttributedText = setOdds(oddOne, oddTwo, isInBetSlip);
                // The label fills the odds area at full box height, centring one line of text in
                // the 40-point box.
                aboveBelow.Frame = new CGRect(0, 0, frame.Size.Width - 40, 40);
            }


            overunder.AddSubviews(new[] { aboveBelow });

            return overunder;
        }



        /// <summary>
        /// Builds the spread card with the same layout as the total card. Away is on the left and
        /// home on the right, and the header shows each team's hashtag with a signed spread. In the
        /// pair from getBestOddsList, "top" feeds the away box (left) and "bottom" feeds the home
        /// box (right). oddsCompareGib is accepted but not read here.
        /// </summary>
        public UIView getSpreadView(CGSize size, SAOGame game, List<SAOBookObject> myBooks, Dictionary<string, SAOGibObject> oddsCompareGib = null)
        {
            UIView returnView = new UIView();
            UILabel percentageHome = new UILabel();
            UILabel percentageAway = new UILabel();
            UILabel percentageHomeMoney = new UILabel();
            UILabel percentageAwayMoney = new UILabel();
            UIView topAway = new UIView();
            UIView bottomAway = new UIView();
            UIView topHome = new UIView();
            UIView bottomHome = new UIView();
            UILabel awayHeaderLabel = new UILabel();
            UILabel homeHeaderLabel = new UILabel();
            UIColor team1Color = Constants.Color.SAOTeam1;
            UIColor team2Color = Constants.Color.SAOTeam1;

            UILabel percentBets = new UILabel();
            UILabel percentMoney = new UILabel();
            percentBets.Text = "% OF BETS";
            percentBets.TextColor = Constants.Color.SAOMediumGray;
            percentBets.Frame = new CGRect(0, 0, size.Width, 20);
            percentBets.TextAlignment = UITextAlignment.Center;
            percentBets.Font = UIFont.BoldSystemFontOfSize(10);
            returnView.AddSubview(percentBets);

            percentMoney.Text = "% OF MONEY";
            percentMoney.TextColor = Constants.Color.SAOMediumGray;
            percentMoney.Frame = new CGRect(0, 60, size.Width, 20);
            percentMoney.TextAlignment = UITextAlignment.Center;
            percentMoney.Font = UIFont.BoldSystemFontOfSize(10);
            returnView.AddSubview(percentMoney);

            if (game != null)
            {
                if (game.away?.colors?.primary != null)
                {
                    team1Color = UIColorExtensions.FromHexString(UIColor.Clear, game?.away?.colors?.primary, 1);
                }	
            }

            if (game != null)
            {
                if (game.home?.colors?.primary != null)
                {
                    team2Color = UIColorExtensions.FromHexString(UIColor.Clear, game?.home?.colors?.primary, 1);
                }
            }

            if (game?.odds?.current != null)
            {
                // The spread is read as a plain number and given a sign below based on which side
                // is the favourite. A missing spread becomes 0.
                double value = game?.odds?.current.spread?.value ?? 0;
                string spreadAway = "";
                string spreadHome = "";
                // If getFavorite returns null, both signed strings stay empty and each header
                // shows only the hashtag and a space. "away" makes the away side "-value" and the
                // home side "+value". Any other non-null result, including "home", does the
                // reverse. Example: a value of 3.5 with the away side favoured gives away "-3.5"
                // and home "+3.5".
                if (DataManager.Manager.getFavorite(game?.odds?.current?.spread) != null)
                {
                    if (DataManager.Manager.getFavorite(game?.odds?.current?.spread).Equals("away"))
                    {
                        spreadAway = "-" + value;
                        spreadHome = "+" + value;
                    }
                    else
                    {
                        spreadAway = "+" + value;
                        spreadHome = "-" + value;
                    }
                }

                // The header joins the hashtag and the signed spread with a space. A missing
                // hashtag leaves a leading space.
                awayHeaderLabel.Text = game?.away?.hashtag + " " + spreadAway;
                awayHeaderLabel.TextColor = Constants.Color.EBDarkText;
                awayHeaderLabel.Frame = new CGRect(10, 0, 100, 20);
                awayHeaderLabel.TextAlignment = UITextAlignment.Left;
				awayHeaderLabel.Font = UIFont.BoldSystemFontOfSize(12);
                returnView.AddSubview(awayHeaderLabel);

                homeHeaderLabel.Text = game?.home?.hashtag + " " + spreadHome;
                homeHeaderLabel.TextColor = Constants.Color.EBDarkText;
                homeHeaderLabel.Frame = new CGRect(size.Width - 110, 0, 100, 20);
                homeHeaderLabel.TextAlignment = UITextAlignment.Right;
				homeHeaderLabel.Font = UIFont.BoldSystemFontOfSize(12);
                returnView.AddSubview(homeHeaderLabel);
            }

            // Uses the same round-to-nearest percentage as the total card, reading the away/home
            // bet shares and the away_money/home_money money shares.
            percentageAway.Text = ((int)(.5 + ((game?.odds?.current?.spread?.parity?.away ?? 0.00) * 100))).ToString() + "%";
            percentageAway.TextColor = Constants.Color.EBDarkText;
            percentageAway.Frame = new CGRect(10, 20, 85, 20);
            percentageAway.TextAlignment = UITextAlignment.Left;
            percentageAway.Font = UIFont.BoldSystemFontOfSize(11);
            returnView.AddSubview(percentageAway);
            percentageHome.Text = ((int)(.5 + ((game?.odds?.current?.spread?.parity?.home ?? 0.00) * 100))).ToString() + "%";
            percentageHome.TextColor = Constants.Color.EBDarkText;
            percentageHome.Frame = new CGRect(size.Width - 50, 20, 40, 20);
            percentageHome.TextAlignment = UITextAlignment.Right;
            percentageHome.Font = UIFont.BoldSystemFontOfSize(11);
            returnView.AddSubview(percentageHome);
            percentageAwayMoney.Text = ((int)(.5 + ((game?.odds?.current?.spread?.parity?.away_money ?? 0.00) * 100))).ToString() + "%";
            percentageAwayMoney.TextColor = Constants.Color.EBDarkText;
            percentageAwayMoney.Frame = new CGRect(10, 40, 85, 20);
            percentageAwayMoney.TextAlignment = UITextAlignment.Left;
            percentageAwayMoney.Font = UIFont.BoldSystemFontOfSize(11);
            returnView.AddSubview(percentageAwayMoney);
            percentageHomeMoney.Text = ((int)(.5 + ((game?.odds?.current?.spread?.parity?.home_money ?? 0.00) * 100))).ToString() + "%";
            percentageHomeMoney.TextColor = Constants.Color.EBDarkText;
            percentageHomeMoney.Frame = new CGRect(size.Width - 50, 40, 40, 20);
            percentageHomeMoney.TextAlignment = UITextAlignment.Right;
            percentageHomeMoney.Font = UIFont.BoldSystemFontOfSize(11);
            returnView.AddSubview(percentageHomeMoney);

            // Same bar geometry as the total card: a 50-point margin on each side, away bars
            // growing from the left and home bars from the right, with a 0.5 default when a share
            // is missing.
            float fullWidth = (float)(size.Width - 100);
            float firstBarWidth = (float)((game?.odds?.current?.spread?.parity?.away ?? .50) * fullWidth);
            topAway.Frame = new CGRect(50, 25, firstBarWidth, 10);
            topAway.BackgroundColor = team1Color;
			topAway.Layer.CornerRadius = 5;
			topAway.Layer.MaskedCorners = CoreAnimation.CACornerMask.MinXMinYCorner | CoreAnimation.CACornerMask.MinXMaxYCorner;
			topAway.ClipsToBounds = true;
            returnView.AddSubview(topAway);

            float firstSecondBarWidth = (float)((game?.odds?.current?.spread?.parity?.home ?? .50) * fullWidth);
            topHome.Frame = new CGRect(size.Width - 50 - firstSecondBarWidth, 25, firstSecondBarWidth, 10);
            topHome.BackgroundColor = team2Color;
			topHome.Layer.CornerRadius = 5;
			topHome.Layer.MaskedCorners = CoreAnimation.CACornerMask.MaxXMinYCorner | CoreAnimation.CACornerMask.MaxXMaxYCorner;
			topHome.ClipsToBounds = true;
            returnView.AddSubview(topHome);

            UIImageView diag = new UIImageView();
            diag.Image = UIImage.FromBundle("diag");
            diag.Frame = new CGRect(firstBarWidth + 50 - 7.5, 25, 15, 10);
            returnView.AddSubview(diag);

            float secondBarWidth = (float)((game?.odds?.current?.spread?.parity?.away_money ?? .50) * fullWidth);
            bottomAway.Frame = new CGRect(50, 45, secondBarWidth, 10);
            bottomAway.BackgroundColor = team1Color;
			bottomAway.Layer.CornerRadius = 5;
			bottomAway.Layer.MaskedCorners = CoreAnimation.CACornerMask.MinXMinYCorner | CoreAnimation.CACornerMask.MinXMaxYCorner;
			bottomAway.ClipsToBounds = true;
            returnView.AddSubview(bottomAway);

            float secondSecondBarWidth = (float)((game?.odds?.current?.spread?.parity?.home_money ?? .50) * fullWidth);
            bottomHome.Frame = new CGRect(size.Width - 50 - secondSecondBarWidth, 45, secondSecondBarWidth, 10);
            bottomHome.BackgroundColor = team2Color;
			bottomHome.Layer.CornerRadius = 5;
			bottomHome.Layer.MaskedCorners = CoreAnimation.CACornerMask.MaxXMinYCorner | CoreAnimation.CACornerMask.MaxXMaxYCorner;
			bottomHome.ClipsToBounds = true;
            returnView.AddSubview(bottomHome);

            UIImageView diag2 = new UIImageView();
            diag2.Image = UIImage.FromBundle("diag");
            diag2.Frame = new CGRect(secondBarWidth + 50 - 7.5, 45, 15, 10);
            returnView.AddSubview(diag2);

            //Odds
            UILabel overListItem = new UILabel();
            UILabel underListItem = new UILabel();
            overListItem.Text = "BEST AWAY";
            overListItem.TextColor = Constants.Color.SAOMediumGray;
            overListItem.Frame = new CGRect(50, 85, size.Width / 2 - 65, 20);
            overListItem.TextAlignment = UITextAlignment.Center;
            overListItem.Font = UIFont.BoldSystemFontOfSize(10);
            returnView.AddSubview(overListItem);
            underListItem.Text = "BEST HOME";
            underListItem.TextColor = Constants.Color.SAOMediumGray;
            underListItem.Frame = new CGRect(size.Width / 2 + 15, 85, size.Width / 2 - 65, 20);
            underListItem.TextAlignment = UITextAlignment.Center;
            underListItem.Font = UIFont.BoldSystemFontOfSize(10);
            returnView.AddSubview(underListItem);

            // In the returned pair, top/topBook go to the away side and bottom/bottomBook to the
            // home side, as the icon and market code below shows.
            VIOddsPair bestOddsPair = DataManager.Manager.getBestOddsList(game?.odds?.current?.spread,myBooks,"spread");


            UIView bestAwayView = new UIView();
            bestAwayView.Frame = new CGRect(50, 110, size.Width / 2 - 65, 40);
            bestAwayView.Layer.BorderColor = Constants.Color.SAOMediumGray.CGColor;
            bestAwayView.Layer.BorderWidth = 1;
            bestAwayView.Layer.CornerRadius = 3;
            bestAwayView.Layer.MasksToBounds = true;
            returnView.AddSubview(bestAwayView);

            UIView bestHomeView = new UIView();
            bestHomeView.Frame = new CGRect(size.Width / 2 + 15, 110, size.Width / 2 - 65, 40);
            bestHomeView.Layer.BorderColor = Constants.Color.SAOMediumGray.CGColor;
            bestHomeView.Layer.BorderWidth = 1;
            bestHomeView.Layer.CornerRadius = 3;
            bestHomeView.Layer.MasksToBounds = true; 
            returnView.AddSubview(bestHomeView);

            UIImageView image1 = new UIImageView();
            // image1 holds the bottom (home) book's icon and goes into the right-hand home box.
            // This is the reverse of the total card, where image1 is the top book.
            List<SAOBookIconImage> filteredValues = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(bestOddsPair?.bottomBook?.icon)).ToList();
            if (filteredValues.Count > 0)
            {
                image1.Image = filteredValues[0].book;
            }
            else
            {
                if (bestOddsPair?.bottomBook?.icon != null)
                {
                    image1.Image = new UIImage();
                    Task.Run(() =>
                        SAOImageManager.Instance.getBookIcon(image1, bestOddsPair?.bottomBook?.icon)
                    );
                }
            }
            image1.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, bestOddsPair?.bottomBook?.color, 1);
            image1.Frame = new CGRect(bestHomeView.Frame.Size.Width - 40, 0, 40, 40);
            image1.Layer.CornerRadius = 3;
            image1.Layer.MasksToBounds = true;
            bestHomeView.AddSubview(image1);

            UIImageView image2 = new UIImageView();
            // image2 holds the top (away) book's icon for the left-hand away box. Its cache lookup
            // and background fetch work the same way as image1's.
            filteredValues = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(bestOddsPair?.topBook?.icon)).ToList();
            if (filteredValues.Count > 0)
            {
                image2.Image = filteredValues[0].book;
            }
            else
            {
                if (bestOddsPair.topBook?.icon != null)
                {
                    image2.Image = new UIImage();
                    Task.Run(() =>
                        SAOImageManager.Instance.getBookIcon(image2, bestOddsPair?.topBook?.icon)
                    );
                }
            }
            image2.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, bestOddsPair?.topBook?.color, 1);
            image2.Frame = new CGRect(bestAwayView.Frame.Size.Width - 40, 0, 40, 40);
            image2.Layer.CornerRadius = 3;
            image2.Layer.MasksToBounds = true;
            bestAwayView.AddSubview(image2);


            // As in the total card, the shared odds objects get their stat and the current spread
            // id before they go into the home and away markets.
            if (bestOddsPair?.bottom != null)
            {
                bestOddsPair.bottom.id = game?.odds?.current?.spread?.id;
                bestOddsPair.bottom.stat = "spread";
            }

            // The home market uses the bottom book and bottom odds with the side "home". The away
            // market on the next lines uses the top book and odds with the side "away".
            SAOParlayMarket homeSpreadParlayMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game, bestOddsPair?.bottomBook?.name.ToLower(), bestOddsPair?.bottom, "home");
            if (bestOddsPair?.top != null)
            {
                bestOddsPair.top.id = game?.odds?.current?.spread?.id;
                bestOddsPair.top.stat = "spread";
            }

            SAOParlayMarket spreadAwayParlayMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game, bestOddsPair?.topBook?.name.ToLower(), bestOddsPair?.top, "away");
            bool isHomeInBetslip = ((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(homeSpreadParlayMarket);
            bool isAwayInBetslip = ((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadAwayParlayMarket);

            // Unlike the total card, bestOddsPair is dereferenced directly here, so this line runs
            // only with a non-null pair. Away odds use top = true and home odds top = false.
            UIView left = getBestSpread(bestAwayView.Frame, bestOddsPair.top, true, isAwayInBetslip);
            UIView right = getBestSpread(bestHomeView.Frame, bestOddsPair.bottom, false, isHomeInBetslip);

            // Both boxes are the same width, so sizing each odds view from either box gives the
            // same 40-point-short width.
            left.Frame = new CGRect(0, 0, bestHomeView.Frame.Size.Width - 40, 40);
            right.Frame = new CGRect(0, 0, bestAwayView.Frame.Size.Width - 40, 40);


            // Both spread checkmarks take their x from the home box width. The two boxes are equal
            // in width, so each check sits 52 points in from its own box's right edge.
            UIImageView spreadAwayCheck = new UIImageView();
            spreadAwayCheck.UserInteractionEnabled = false;
            spreadAwayCheck.Image = UIImage.FromBundle("green_checkmark");
            spreadAwayCheck.Frame = new CGRect(bestHomeView.Frame.Size.Width - 52, 4, 8, 8);
            spreadAwayCheck.Hidden = true;
            bestAwayView.AddSubview(left);
            bestAwayView.AddSubview(spreadAwayCheck);

            UIImageView spreadHomeCheck = new UIImageView();
            spreadHomeCheck.UserInteractionEnabled = false;
            spreadHomeCheck.Image = UIImage.FromBundle("green_checkmark");
            spreadHomeCheck.Frame = new CGRect(bestHomeView.Frame.Size.Width - 52, 4, 8, 8);
            spreadHomeCheck.Hidden = true;
            bestHomeView.AddSubview(right);
            bestHomeView.AddSubview(spreadHomeCheck);

            // Here the starting highlight colours the whole box background, not the odds view as
            // in the total card. The rebuilt odds view in the tap handler colours the box the same
            // way.
            if (isAwayInBetslip)
            {
                bestAwayView.BackgroundColor = Constants.Color.SAODarkTabColor;
                spreadAwayCheck.Hidden = false;
            }
            else
            {
                bestAwayView.BackgroundColor = UIColor.White;
                spreadAwayCheck.Hidden = true;
            }

            if (isHomeInBetslip)
            {
                bestHomeView.BackgroundColor = Constants.Color.SAODarkTabColor;
                spreadHomeCheck.Hidden = false;
            }
            else
            {
                bestHomeView.BackgroundColor = UIColor.White;
                spreadHomeCheck.Hidden = true;
            }

            // The home button is added last to its box, so it sits above the icon, odds view and
            // checkmark and receives the taps.
            UIButton spreadBetHomeButton = new UIButton();
            spreadBetHomeButton.Frame = new CGRect(0, 0, bestHomeView.Frame.Size.Width, bestHomeView.Frame.Size.Height);
            bestHomeView.AddSubview(spreadBetHomeButton);
            // Follows the same sequence as the total handlers: register the click, read the
            // betslip state back, replace the captured `right` view with one rebuilt for that
            // state, then colour the box and show or hide the check to match.
            spreadBetHomeButton.TouchUpInside += (sender, e) =>
	        {
                AppHelper.HandleBetClick(homeSpreadParlayMarket);
                bool isInBetslip = ((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(homeSpreadParlayMarket);

                right.RemoveFromSuperview();
                right = getBestSpread(bestHomeView.Frame, bestOddsPair.bottom, false, isInBetslip);
                bestHomeView.AddSubview(right);
                if (isInBetslip)
                {
                    bestHomeView.BackgroundColor = Constants.Color.SAODarkTabColor;
                    spreadHomeCheck.Hidden = false;
                }
                else
                {
                    bestHomeView.BackgroundColor = UIColor.White;
                    spreadHomeCheck.Hidden = true;
                }
            };

            UIButton spreadBetAwayButton = new UIButton();
            spreadBetAwayButton.Frame = new CGRect(0, 0, bestAwayView.Frame.Size.Width, bestAwayView.Frame.Size.Height);
            bestAwayView.AddSubview(spreadBetAwayButton);
            spreadBetAwayButton.TouchUpInside += (sender, e) =>
	        {
                AppHelper.HandleBetClick(spreadAwayParlayMarket);
                bool isInBetslip = ((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadAwayParlayMarket);

                left.RemoveFromSuperview();
                left = getBestSpread(bestAwayView.Frame, bestOddsPair.top, true, isInBetslip);
                bestAwayView.AddSubview(left);
                if (isInBetslip)
                {
                    bestAwayView.BackgroundColor = Constants.Color.SAODarkTabColor;
                    spreadAwayCheck.Hidden = false;
                }
                else
                {
                    bestAwayView.BackgroundColor = UIColor.White;
                    spreadAwayCheck.Hidden = true;
                }
            };

            return returnView;
        }

        /// <summary>
        /// Returns a view with one label showing a signed spread and price for the away side (top =
        /// true) or the home side. Nothing is written unless theseOdds and the chosen side's price
        /// are non-null; in that case the label is empty but still gets a frame and is passed
        /// through setOdds with two empty strings. The caller sets the returned view's frame.
        /// </summary>
        public UIView getBestSpread(CGRect frame, SAOOdds? theseOdds, bool top, bool isInBetSlip)
        {
            UIView overunder = new UIView();

            UILabel aboveBelow;
            string oddOne = "";
            string oddTwo = "";

            // This colour sets the label's plain TextColor, but once AttributedText is assigned,
            // the colours from setOdds are what is drawn.
            UIColor color = Constants.Color.EBDarkText;
            if (isInBetSlip)
            {
                color = UIColor.White;
            }

            aboveBelow = new UILabel();
            aboveBelow.Text = "";
            aboveBelow.TextAlignment = UITextAlignment.Center;
            aboveBelow.TextColor = color;
            aboveBelow.Font = UIFont.SystemFontOfSize(12f, UIFontWeight.Semibold);
            aboveBelow.Lines = 1;

            if(theseOdds != null)
            {
                if (top)
                {
                    if (theseOdds != null)
                    {
                        if (theseOdds.away != null)
                        {
                            // The sign here depends on whether the side is the favourite of these
                            // particular odds, so the box can differ from the header if the best
                            // book's odds name another favourite. For example, with the away side
                            // favoured, a value of 7 and an away price of -105 give "-7" and
                            // "-105".
                            if ("away".Equals(DataManager.Manager.getFavorite(theseOdds)))
                            {
                                oddOne = "-" + theseOdds.value;
                                // The price follows the same sign rule as the total box: "+" only
                                // for positive numbers.
                                oddTwo = theseOdds.away > 0 ? "+" + theseOdds.away : theseOdds.away.ToString();
                            }
                            else
                            {
                                oddOne = "+" + theseOdds.value;
                                oddTwo = theseOdds.away > 0 ? "+" + theseOdds.away : theseOdds.away.ToString();
                            }
                        }
                    }
                }
                else
                {
                    if (theseOdds != null)
                    {
                        if (theseOdds.home != null)
                        {
                            // The home side mirrors the away logic: "-" plus the value when
                            // getFavorite names "home", otherwise "+".
                            if ("home".Equals(DataManager.Manager.getFavorite(theseOdds)))
                            {
                                oddOne = "-" + theseOdds.value;
                                oddTwo = theseOdds.home > 0 ? "+" + theseOdds.home : theseOdds.home.ToString();
                            }
                            else
                            {
                                oddOne = "+" + theseOdds.value;
                                oddTwo = theseOdds.home > 0 ? "+" + theseOdds.home : theseOdds.home.ToString();
                            }
                        }
                    }
                }
                // Formatting goes through setOdds, so the spread text takes the betslip-dependent
                // colour and the price takes the compare-odds colour.
                aboveBelow.AttributedText = setOdds(oddOne, oddTwo, isInBetSlip);
                aboveBelow.Frame = new CGRect(0, 0, frame.Size.Width - 40, 40);
            }
            overunder.AddSubviews(new[] { aboveBelow });
            return overunder;
        }


        /// <summary>
        /// Builds the moneyline card with the same bar and percentage layout as the spread card.
        /// The header shows each team's hashtag and its current moneyline price, and the best-odds
        /// boxes use buttons from getBestMoneyline. Checkmarks are placed inside the odds views
        /// rather than in the boxes, so each tap handler re-adds the check to the rebuilt view.
        /// oddsCompareGib is accepted but not read here.
        /// </summary>
        public UIView getMoneylineView(CGSize size, SAOGame game, List<SAOBookObject> myBooks, Dictionary<string, SAOGibObject> oddsCompareGib = null)
        {
            UIView returnView = new UIView();
            UILabel percentageHome = new UILabel();
            UILabel percentageAway = new UILabel();
            UILabel percentageHomeMoney = new UILabel();
            UILabel percentageAwayMoney = new UILabel();
            UIView topAway = new UIView();
            UIView bottomAway = new UIView();
            UIView topHome = new UIView();
            UIView bottomHome = new UIView();
            UILabel awayHeaderLabel = new UILabel();
            UILabel homeHeaderLabel = new UILabel();
            UIColor team1Color = Constants.Color.SAOTeam1;
            UIColor team2Color = Constants.Color.SAOTeam1;

            UILabel percentBets = new UILabel();
            UILabel percentMoney = new UILabel();
            percentBets.Text = "% OF BETS";
            percentBets.TextColor = Constants.Color.SAOMediumGray;
            percentBets.Frame = new CGRect(0, 0, size.Width, 20);
            percentBets.TextAlignment = UITextAlignment.Center;
            percentBets.Font = UIFont.BoldSystemFontOfSize(10);
            returnView.AddSubview(percentBets);

            percentMoney.Text = "% OF MONEY";
            percentMoney.TextColor = Constants.Color.SAOMediumGray;
            percentMoney.Frame = new CGRect(0, 60, size.Width, 20);
            percentMoney.TextAlignment = UITextAlignment.Center;
            percentMoney.Font = UIFont.BoldSystemFontOfSize(10);
            returnView.AddSubview(percentMoney);

            if (game != null)
            {
                if (game.away?.colors?.primary != null)
                {
                    team1Color = UIColorExtensions.FromHexString(UIColor.Clear, game?.away?.colors?.primary, 1);
                }
            }

            if (game != null)
            {
                if (game.home?.colors?.primary != null)
                {
                    team2Color = UIColorExtensions.FromHexString(UIColor.Clear, game?.home?.colors?.primary, 1);
                }
            }

            // The percentages are added before the headers. Unlike the other cards, they are laid
            // out whether or not current odds exist; missing values show "0%".
            percentageAway.Text = ((int)(.5 + ((game?.odds?.current?.moneyline?.parity?.away ?? 0.00) * 100))).ToString() + "%";
            percentageAway.TextColor = Constants.Color.EBDarkText;
            percentageAway.Frame = new CGRect(10, 20, 85, 20);
            percentageAway.TextAlignment = UITextAlignment.Left;
            percentageAway.Font = UIFont.BoldSystemFontOfSize(11);
            returnView.AddSubview(percentageAway);
            percentageHome.Text = ((int)(.5 + ((game?.odds?.current?.moneyline?.parity?.home ?? 0.00) * 100))).ToString() + "%";
            percentageHome.TextColor = Constants.Color.EBDarkText;
            percentageHome.Frame = new CGRect(size.Width - 50, 20, 40, 20);
            percentageHome.TextAlignment = UITextAlignment.Right;
            percentageHome.Font = UIFont.BoldSystemFontOfSize(11);
            returnView.AddSubview(percentageHome);
            percentageAwayMoney.Text = ((int)(.5 + ((game?.odds?.current?.moneyline?.parity?.away_money ?? 0.00) * 100))).ToString() + "%";
            percentageAwayMoney.TextColor = Constants.Color.EBDarkText;
            percentageAwayMoney.Frame = new CGRect(10, 40, 85, 20);
            percentageAwayMoney.TextAlignment = UITextAlignment.Left;
            percentageAwayMoney.Font = UIFont.BoldSystemFontOfSize(11);
            returnView.AddSubview(percentageAwayMoney);
            percentageHomeMoney.Text = ((int)(.5 + ((game?.odds?.current?.moneyline?.parity?.home_money ?? 0.00) * 100))).ToString() + "%";
            percentageHomeMoney.TextColor = Constants.Color.EBDarkText;
            percentageHomeMoney.Frame = new CGRect(size.Width - 50, 40, 40, 20);
            percentageHomeMoney.TextAlignment = UITextAlignment.Right;
            percentageHomeMoney.Font = UIFont.BoldSystemFontOfSize(11);
            returnView.AddSubview(percentageHomeMoney);


            // The headers are added only when current odds exist. A missing price becomes 0 and is
            // shown as "0".
            if (game?.odds?.current != null)
            {
                // Despite its name, homeNew holds the away price and feeds the away header. For
                // example, 150 becomes "+150", while -170 stays "-170" through ToString.
                long homeNew = game?.odds?.current?.moneyline?.away ?? 0;
                string home = homeNew.ToString();
                if (homeNew > 0)
                {
                    home = "+" + homeNew;
                }

                awayHeaderLabel.Text = game?.away?.hashtag + " " + home;
                awayHeaderLabel.TextColor = Constants.Color.EBDarkText;
                awayHeaderLabel.Frame = new CGRect(10, 0, 100, 20);
                awayHeaderLabel.TextAlignment = UITextAlignment.Left;
                awayHeaderLabel.Font = UIFont.BoldSystemFontOfSize(12);
                returnView.AddSubview(awayHeaderLabel);

                // The home price gets the same sign formatting and goes into the right-aligned
                // home header.
                long homeNew2 = game?.odds?.current?.moneyline?.home ?? 0;
                string thisHome2 = homeNew2.ToString();
                if (homeNew2 > 0)
                {
                    thisHome2 = "+" + homeNew2;
                }
                homeHeaderLabel.Text = game?.home?.hashtag + " " + thisHome2;
                homeHeaderLabel.TextColor = Constants.Color.EBDarkText;
                homeHeaderLabel.Frame = new CGRect(size.Width - 110, 0, 100, 20);
                homeHeaderLabel.TextAlignment = UITextAlignment.Right;
                homeHeaderLabel.Font = UIFont.BoldSystemFontOfSize(12);
                returnView.AddSubview(homeHeaderLabel);
            }
            // The bars use the moneyline bet and money shares with the same 50-point margins and
            // the same 0.5 default as the other cards.
            float fullWidth = (float)(size.Width - 100);
            float firstBarWidth = (float)((game?.odds?.current?.moneyline?.parity?.away ?? .50) * fullWidth);
            topAway.Frame = new CGRect(50, 25, firstBarWidth, 10);
            topAway.BackgroundColor = team1Color;
			topAway.Layer.CornerRadius = 5;
			topAway.Layer.MaskedCorners = CoreAnimation.CACornerMask.MinXMinYCorner | CoreAnimation.CACornerMask.MinXMaxYCorner;
			topAway.ClipsToBounds = true;
            returnView.AddSubview(topAway);

            float firstSecondBarWidth = (float)((game?.odds?.current?.moneyline?.parity?.home ?? .50) * fullWidth);
            topHome.Frame = new CGRect(size.Width - 50 - firstSecondBarWidth, 25, firstSecondBarWidth, 10);
            topHome.BackgroundColor = team2Color;
			topHome.Layer.CornerRadius = 5;
			topHome.Layer.MaskedCorners = CoreAnimation.CACornerMask.MaxXMinYCorner | CoreAnimation.CACornerMask.MaxXMaxYCorner;
			topHome.ClipsToBounds = true;
            returnView.AddSubview(topHome);

            UIImageView diag = new UIImageView();
            diag.Image = UIImage.FromBundle("diag");
            diag.Frame = new CGRect(firstBarWidth + 50 - 7.5, 25, 15, 10);
            returnView.AddSubview(diag);

            float secondBarWidth = (float)((game?.odds?.current?.moneyline?.parity?.away_money ?? .50) * fullWidth);
            bottomAway.Frame = new CGRect(50, 45, secondBarWidth, 10);
            bottomAway.BackgroundColor = team1Color;
			bottomAway.Layer.CornerRadius = 5;
			bottomAway.Layer.MaskedCorners = CoreAnimation.CACornerMask.MinXMinYCorner | CoreAnimation.CACornerMask.MinXMaxYCorner;
			bottomAway.ClipsToBounds = true;
            returnView.AddSubview(bottomAway);

            float secondSecondBarWidth = (float)((game?.odds?.current?.moneyline?.parity?.home_money ?? .50) * fullWidth);
            bottomHome.Frame = new CGRect(size.Width - 50 - secondSecondBarWidth, 45, secondSecondBarWidth, 10);
            bottomHome.BackgroundColor = team2Color;
			bottomHome.Layer.CornerRadius = 5;
			bottomHome.Layer.MaskedCorners = CoreAnimation.CACornerMask.MaxXMinYCorner | CoreAnimation.CACornerMask.MaxXMaxYCorner;
			bottomHome.ClipsToBounds = true;
            returnView.AddSubview(bottomHome);
            

            UIImageView diag2 = new UIImageView();
            diag2.Image = UIImage.FromBundle("diag");
            diag2.Frame = new CGRect(secondBarWidth + 50 - 7.5, 45, 15, 10);
            returnView.AddSubview(diag2);

            //Odds
            UILabel homeListItem = new UILabel();
            UILabel awayListItem = new UILabel();
            // homeListItem holds the "BEST AWAY" caption over the left column, and awayListItem
            // holds "BEST HOME" over the right. Their positions, not their names, match the boxes
            // below.
            homeListItem.Text = "BEST AWAY";
            homeListItem.TextColor = Constants.Color.SAOMediumGray;
            homeListItem.Frame = new CGRect(50, 85, size.Width / 2 - 65, 20);
            homeListItem.TextAlignment = UITextAlignment.Center;
            homeListItem.Font = UIFont.BoldSystemFontOfSize(10);
            returnView.AddSubview(homeListItem);
            awayListItem.Text = "BEST HOME";
            awayListItem.TextColor = Constants.Color.SAOMediumGray;
            awayListItem.Frame = new CGRect(size.Width / 2 + 15, 85, size.Width / 2 - 65, 20);
            awayListItem.TextAlignment = UITextAlignment.Center;
            awayListItem.Font = UIFont.BoldSystemFontOfSize(10);
            returnView.AddSubview(awayListItem);

            // As in the spread card, top/topBook are the away side (left box) and
            // bottom/bottomBook the home side (right box).
            VIOddsPair bestOddsPair = DataManager.Manager.getBestOddsList(game?.odds?.current?.moneyline,myBooks,"moneyline");

            UIView bestAwayView = new UIView();
            bestAwayView.Frame = new CGRect(50, 110, size.Width / 2 - 65, 40);
            bestAwayView.Layer.BorderColor = Constants.Color.SAOMediumGray.CGColor;
            bestAwayView.Layer.BorderWidth = 1;
            bestAwayView.Layer.CornerRadius = 3;
            bestAwayView.Layer.MasksToBounds = true;
            returnView.AddSubview(bestAwayView);

            UIView bestHomeView = new UIView();
            bestHomeView.Frame = new CGRect(size.Width / 2 + 15, 110, size.Width / 2 - 65, 40);
            bestHomeView.Layer.BorderColor = Constants.Color.SAOMediumGray.CGColor;
            bestHomeView.Layer.BorderWidth = 1;
            bestHomeView.Layer.CornerRadius = 3;
            bestHomeView.Layer.MasksToBounds = true;
            returnView.AddSubview(bestHomeView);

            UIImageView image1 = new UIImageView();
            // Unlike the total card, both icon branches check bestOddsPair with ?., so a null pair
            // just leaves the icons empty.
            List<SAOBookIconImage> filteredValues = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(bestOddsPair?.bottomBook?.icon)).ToList();
            if (filteredValues.Count > 0)
            {
                image1.Image = filteredValues[0].book;
            }
            else
            {
                if (bestOddsPair?.bottomBook?.icon != null)
                {
                    image1.Image = new UIImage();
                    Task.Run(() =>
                        SAOImageManager.Instance.getBookIcon(image1, bestOddsPair?.bottomBook?.icon)
                    );
                }
            }
            image1.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, bestOddsPair?.bottomBook?.color, 1);
            image1.Frame = new CGRect(bestHomeView.Frame.Size.Width - 40, 0, 40, 40);
            image1.Layer.CornerRadius = 3;
            image1.Layer.MasksToBounds = true;
            bestHomeView.AddSubview(image1);

            UIImageView image2 = new UIImageView();
            filteredValues = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(bestOddsPair?.topBook?.icon)).ToList();
            if (filteredValues.Count > 0)
            {
                image2.Image = filteredValues[0].book;
            }
            else
            {
                if (bestOddsPair?.topBook?.icon != null)
                {
                    image2.Image = new UIImage();
                    Task.Run(() =>
                        SAOImageManager.Instance.getBookIcon(image2, bestOddsPair?.topBook?.icon)
                    );
                }
            }
            image2.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, bestOddsPair?.topBook?.color, 1);
            image2.Frame = new CGRect(bestAwayView.Frame.Size.Width - 40, 0, 40, 40);
            image2.Layer.CornerRadius = 3;
            image2.Layer.MasksToBounds = true;
            bestAwayView.AddSubview(image2);

            // The moneyline odds objects get their stat and current id before market creation, in
            // the same home-then-away order as the spread card.
            if (bestOddsPair?.bottom != null)
            {
                bestOddsPair.bottom.stat = "moneyline";
                bestOddsPair.bottom.id = game?.odds?.current?.moneyline?.id;
            }

            SAOParlayMarket mlHomeParlayMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game, bestOddsPair?.bottomBook?.name.ToLower(), bestOddsPair?.bottom, "home");
            if (bestOddsPair?.top != null)
            {
                bestOddsPair.top.stat = "moneyline";
                bestOddsPair.top.id = game?.odds?.current?.moneyline?.id;
            }

            SAOParlayMarket mlAwayParlayMarket = PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game, bestOddsPair?.topBook?.name.ToLower(), bestOddsPair?.top, "away");
            bool isHomeInBetslip = ((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(mlHomeParlayMarket);
            bool isAwayInBetslip = ((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(mlAwayParlayMarket);

            // Builds the odds buttons for the current betslip state. Here, too, the caller sets
            // each view's frame, 40 points narrower than its box.
            UIView left = getBestMoneyline(bestAwayView.Frame, bestOddsPair?.top, true, isAwayInBetslip);
            UIView right = getBestMoneyline(bestHomeView.Frame, bestOddsPair?.bottom, false, isHomeInBetslip);
            left.Frame = new CGRect(0, 0, bestHomeView.Frame.Size.Width - 40, 40);
            right.Frame = new CGRect(0, 0, bestAwayView.Frame.Size.Width - 40, 40);

            // The checkmark x is measured from the box width, but the check is added inside the
            // odds view, which is 40 points narrower. In a 112.5-point box the odds view is 72.5
            // wide and the check spans 60.5 to 68.5, so it ends 4 points inside the view's right
            // edge.
            UIImageView moneylineAwayCheck = new UIImageView();
            moneylineAwayCheck.UserInteractionEnabled = false;
            moneylineAwayCheck.Image = UIImage.FromBundle("green_checkmark");
            moneylineAwayCheck.Frame = new CGRect(bestAwayView.Frame.Size.Width - 52, 4, 8, 8);
            moneylineAwayCheck.Hidden = true;

            UIImageView moneylineHomeCheck = new UIImageView();
            moneylineHomeCheck.UserInteractionEnabled = false;
            moneylineHomeCheck.Image = UIImage.FromBundle("green_checkmark");
            moneylineHomeCheck.Frame = new CGRect(bestHomeView.Frame.Size.Width - 52, 4, 8, 8);
            moneylineHomeCheck.Hidden = true;
            // When in the betslip, the odds view gets the dark background and the check is shown.
            // Unlike the other cards, the box background itself is not changed.
            if (isAwayInBetslip)
            {
                left.BackgroundColor = Constants.Color.SAODarkTabColor;
                moneylineAwayCheck.Hidden = false;
                left.BringSubviewToFront(moneylineAwayCheck);
            }
            else
            {
                left.BackgroundColor = UIColor.White;
                moneylineAwayCheck.Hidden = true;
            }

            if (isHomeInBetslip)
            {
                right.BackgroundColor = Constants.Color.SAODarkTabColor;
                moneylineHomeCheck.Hidden = false;
                right.BringSubviewToFront(moneylineHomeCheck);
            }
            else
            {
                right.BackgroundColor = UIColor.White;
                moneylineHomeCheck.Hidden = true;
            }

            // The check is attached to the odds view after that view is in its box. Because the
            // check belongs to the odds view, it is moved out when the view is removed in the tap
            // handler and must be added to the replacement.
            bestAwayView.AddSubview(left);
            left.AddSubview(moneylineAwayCheck);
            bestHomeView.AddSubview(right);
            right.AddSubview(moneylineHomeCheck);

            UIButton moneylineBetHomeButton = new UIButton();
            moneylineBetHomeButton.Frame = new CGRect(0,0,bestHomeView.Frame.Size.Width,bestHomeView.Frame.Size.Height);
            bestHomeView.AddSubview(moneylineBetHomeButton);
            // The handler does not set any background. The highlight after a tap comes from the
            // colours getBestMoneyline builds into the new button, plus the checkmark.
            moneylineBetHomeButton.TouchUpInside += (sender, e) =>
	        {
                AppHelper.HandleBetClick(mlHomeParlayMarket);
                bool isInBetslip = ((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(mlHomeParlayMarket);

                right.RemoveFromSuperview();
                right = getBestMoneyline(bestHomeView.Frame, bestOddsPair?.bottom, false, isInBetslip);
                bestHomeView.AddSubview(right);
                // Re-adding the check to the new view puts it on top of the rebuilt button.
                // Without this, the check would be lost along with the view removed above.
                right.AddSubview(moneylineHomeCheck);

                if (isInBetslip)
                {
                    moneylineHomeCheck.Hidden = false;
                }
                else
                {
                    moneylineHomeCheck.Hidden = true;
                }
            };

            UIButton moneylineBetAwayButton = new UIButton();
            moneylineBetAwayButton.Frame = new CGRect(0, 0, bestAwayView.Frame.Size.Width, bestAwayView.Frame.Size.Height);
            bestAwayView.AddSubview(moneylineBetAwayButton);
            // Mirrors the home handler for the away box, using the captured `left` variable and
            // the away market.
            moneylineBetAwayButton.TouchUpInside += (sender, e) =>
	        {
                AppHelper.HandleBetClick(mlAwayParlayMarket);

                bool isInBetslip = ((PIQManager)ZenteTec.PIQManager.Manager).CheckBet(mlAwayParlayMarket);

                left.RemoveFromSuperview();
                left = getBestMoneyline(bestAwayView.Frame, bestOddsPair?.top, true, isInBetslip);
                bestAwayView.AddSubview(left);
                left.AddSubview(moneylineAwayCheck);
                if (isInBetslip)
                {
                    moneylineAwayCheck.Hidden = false;
                }
                else
                {
                    moneylineAwayCheck.Hidden = true;
                }
            };
            return returnView;
        }

        /// <summary>
        /// Returns a view with a white, grey-bordered button showing only the over price of the
        /// given odds, with "+" added to positive values. It has no betslip state. A null theseOdds
        /// leaves the title empty and the button without a frame.
        /// </summary>
        public UIView getBestFuturesMoneyline(CGRect frame, SAOOdds? theseOdds)
        {
            UIView overunder = new UIView();

            UIButton aboveBelow;

            aboveBelow = new UIButton();
            aboveBelow.SetTitle("", UIControlState.Normal);
            aboveBelow.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            aboveBelow.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            aboveBelow.TitleLabel.Font = UIFont.SystemFontOfSize(12f, UIFontWeight.Semibold);
            aboveBelow.Layer.CornerRadius = 3;
            aboveBelow.Layer.MasksToBounds = true;
            aboveBelow.BackgroundColor = UIColor.White;
            aboveBelow.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            aboveBelow.Layer.BorderWidth = 1;

            if (theseOdds != null)
            {
                // Uses the over price for a single-price market. A positive price such as 500
                // shows as "+500"; zero or negative prices print as is.
                if (theseOdds.over > 0)
                {
                    aboveBelow.SetTitle("+" + theseOdds?.over, UIControlState.Normal);
                }
                else
                {
                    aboveBelow.SetTitle(theseOdds?.over.ToString() ?? "", UIControlState.Normal);
                }
                aboveBelow.Frame = new CGRect(0, 0, frame.Size.Width - 40, 40);
            }
            overunder.AddSubviews(new[] { aboveBelow });

            return overunder;
        }

        /// <summary>
        /// Returns a view holding a button with the away price (top = true) or the home price. The
        /// colours are inverted when the market is in the betslip. The caller sets the outer view's
        /// frame; the button is sized from the passed frame's width minus 40 points.
        /// </summary>
        public UIView getBestMoneyline(CGRect frame, SAOOdds? theseOdds, bool top, bool isInBetSlip)
        {
            UIView overunder = new UIView();

            UIButton aboveBelow;
            UIColor color = Constants.Color.EBDarkText;
            UIColor aboveBelowColor = Constants.Color.SAOLightGray;
            // Outside the betslip the button shows dark text on light grey; inside it, white text
            // on the dark text colour. This is why the handlers rebuild the button instead of
            // changing only the box.
            if (isInBetSlip)
            {
                color = UIColor.White;
                aboveBelowColor = Constants.Color.EBDarkText;
            }

            aboveBelow = new UIButton();
            aboveBelow.SetTitle("", UIControlState.Normal);
            aboveBelow.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            aboveBelow.SetTitleColor(color, UIControlState.Normal);
            aboveBelow.TitleLabel.Font = UIFont.SystemFontOfSize(12f, UIFontWeight.Semibold);
            aboveBelow.Layer.CornerRadius = 3;
            aboveBelow.Layer.MasksToBounds = true;
            aboveBelow.BackgroundColor = aboveBelowColor;
            aboveBelow.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            aboveBelow.Layer.BorderWidth = 1;

            if (theseOdds != null)
            {
                if (top)
                {
                    // The price is compared before formatting, so positive prices get an explicit
                    // "+". A null price fails the comparison, and `?? ""` then gives an empty
                    // title.
                    if (theseOdds.away > 0)
                    {
                        aboveBelow.SetTitle("+" + theseOdds?.away, UIControlState.Normal);
                    }
                    else
                    {
                        aboveBelow.SetTitle(theseOdds?.away.ToString() ?? "", UIControlState.Normal);
                    }
                }
                else
                {
                    if (theseOdds.home > 0)
                    {
                        aboveBelow.SetTitle("+" + theseOdds?.home, UIControlState.Normal);
                    }
                    else
                    {
                        aboveBelow.SetTitle(theseOdds?.home.ToString() ?? "", UIControlState.Normal);
                    }
                }
                // A frame is set only when odds exist. Without odds, the button stays at zero size
                // and the box shows just the icon and background.
                aboveBelow.Frame = new CGRect(0, 0, frame.Size.Width - 40, 40);
            }


            overunder.AddSubviews(new[] { aboveBelow });

            return overunder;
        }

        /// <summary>
        /// Creates a new SAOOddsCompareWidgetView and forwards the book name, comparison data, odds
        /// and side unchanged to its openAffiliatePage. No code in this class calls this method.
        /// </summary>
        private void openAffiliatePage(string bookname, Dictionary<string, SAOGibObject> oddsCompareGib, SAOOdds theseOdds = null, string side = null)
        {
            SAOOddsCompareWidgetView affiliatePage = new SAOOddsCompareWidgetView();
            affiliatePage.openAffiliatePage(bookname, oddsCompareGib,theseOdds,side);
        }
    }
}
