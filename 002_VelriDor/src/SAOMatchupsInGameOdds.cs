/*
 * Builds a white, scrollable card listing up to three betting markets for one game: moneyline,
 * total and spread. setup creates the container views, then calls makeOddsView once per market, in
 * an order that depends on the preferred sport, and stacks the returned rows vertically.
 * makeOddsView draws the fixed parts of a row: title, team logos or colour shapes, column headers
 * and four empty odds boxes. It then hands those boxes to setupOdds, which fills them with text
 * and highlights the winning side. setup stores the game in thisGame, and setupOdds reads the
 * game's state and scores from that field rather than from a parameter, so setup must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    /// <summary>
    /// Each instance owns one card; calling setup again replaces every view it holds.
    /// </summary>
    public class SAOMatchupsInGameOdds
    {
        //local variables
        UIViewController parent;
        /// <summary>
        /// Set by setup and read by setupOdds for the game state ("live", "Postgame") and the final
        /// scores; it is null until setup runs.
        /// </summary>
        SAOGame thisGame;
        /// <summary>
        /// The card's root view, the one a caller adds to its own hierarchy. setup assigns a new
        /// instance each time, so a reference taken before setup no longer shows the card.
        /// </summary>
        public UIView thisView = new UIView();
        UIView trends = new UIView();
        UIScrollView scrollView = new UIScrollView();
        UIStackView stackView = new UIStackView();

        //polygon points
        CGPoint topLeft = new CGPoint(0,0);
        /// <summary>
        /// The first fallback shape is a 16×20 quad whose right edge slants from x=16 at the top to
        /// x=8 at the bottom. It is drawn in a team's primary colour.
        /// </summary>
        CGPoint topRight = new CGPoint(16, 0);
        CGPoint bottomRight = new CGPoint(8, 20);
        CGPoint bottomLeft = new CGPoint(0,20);
        /// <summary>
        /// The second fallback shape is a parallelogram 6 points wide, slanting the same way and
        /// starting 2 points to the right of the first shape's top edge. With the first shape it
        /// forms a two-tone badge in a 25×20 frame.
        /// </summary>
        CGPoint topLeft2 = new CGPoint(18, 0);
        CGPoint topRight2 = new CGPoint(24, 0);
        CGPoint bottomRight2 = new CGPoint(16, 20);
        CGPoint bottomLeft2 = new CGPoint(10, 20);

        /// <summary>
        /// Only keeps the controller reference; no views exist until setup is called.
        /// </summary>
        public SAOMatchupsInGameOdds(UIViewController main)
        {
            parent = main;
        }

        /// <summary>
        /// Rebuilds the card at the given size. The pattern is a zero-height spacer followed by
        /// three market rows, each pinned to the full width and to its own frame height. Once the
        /// rows are laid out, the scroll content height is set from the stack's height.
        /// </summary>
        public void setup(CGSize size, SAOGame game, SAOAllOdds theseOdds)
        {
            // Fresh views on every call, so a second setup does not stack rows on top of those
            // from the first call.
            thisView = new UIView();
            scrollView = new UIScrollView();
            stackView = new UIStackView();

            thisView.Frame = new CGRect(0, 0, size.Width, size.Height);
            thisView.BackgroundColor = UIColor.White;

            thisGame = game;

            scrollView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, thisView.Frame.Size.Height);
            // The stack is positioned by constraints below, so this frame is only a starting size;
            // its final height comes from the arranged rows.
            stackView.Frame = new CGRect(0, 0, scrollView.Frame.Size.Width, thisView.Frame.Size.Height);
            stackView.Axis = UILayoutConstraintAxis.Vertical;
            stackView.Alignment = UIStackViewAlignment.Leading;
            stackView.Distribution = UIStackViewDistribution.EqualSpacing;
            stackView.Spacing = 7;
            // Turned off so the leading and top anchors below decide the stack's position inside
            // the scroll view instead of its frame.
            stackView.TranslatesAutoresizingMaskIntoConstraints = false;
            stackView.LayoutMarginsRelativeArrangement = true;
            stackView.DirectionalLayoutMargins = new NSDirectionalEdgeInsets(0, 0, 0, 0);

            thisView.AddSubview(scrollView);
            scrollView.AddSubview(stackView);
            // Only the leading and top edges are pinned. The stack's width and height come from
            // its arranged subviews, and the scroll view's content size is set by hand at the end.
            NSLayoutConstraint.ActivateConstraints(new[]
            {
                stackView.LeadingAnchor.ConstraintEqualTo(scrollView.LeadingAnchor), stackView.TopAnchor.ConstraintEqualTo(scrollView.TopAnchor)
            });

            // A zero-height first row. With the stack spacing of 7 it pushes the first market card
            // 7 points below the top edge.
            UIView emptyView = new UIView();
            emptyView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, 0);
            NSLayoutConstraint.ActivateConstraints(new[]
            {
                emptyView.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                emptyView.HeightAnchor.ConstraintEqualTo(emptyView.Frame.Size.Height)
            });
            stackView.AddArrangedSubview(emptyView);

            // Baseball and hockey lead with the moneyline and end with the spread; every other
            // sport leads with the spread and ends with the moneyline. The total always sits in
            // the middle.
            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.MLB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
            {
                // makeOddsView sets the row's frame to height 101 before returning, and the height
                // constraint below reads that frame. Without that frame the row would be
                // constrained to zero height.
                UIView moneyline = makeOddsView(game, theseOdds, "moneyline");
                moneyline.Layer.CornerRadius = 5;
                moneyline.Layer.MasksToBounds = true;

                NSLayoutConstraint.ActivateConstraints(new[]{
                    moneyline.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                    moneyline.HeightAnchor.ConstraintEqualTo(moneyline.Frame.Size.Height)});
                stackView.AddArrangedSubview(moneyline);
            }
            else
            {
                UIView spread = makeOddsView(game, theseOdds, "spread");
                spread.Layer.CornerRadius = 5;
                spread.Layer.MasksToBounds = true;
                NSLayoutConstraint.ActivateConstraints(new[]{
                    spread.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                    spread.HeightAnchor.ConstraintEqualTo(spread.Frame.Size.Height)});
                stackView.AddArrangedSubview(spread);
            }

            // The total row goes between the two sport-dependent rows.
            UIView total = makeOddsView(game, theseOdds, "total");
            total.Layer.CornerRadius = 5;
            total.Layer.MasksToBounds = true;
            NSLayoutConstraint.ActivateConstraints(new[]{
                total.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                total.HeightAnchor.ConstraintEqualTo(total.Frame.Size.Height)});
            stackView.AddArrangedSubview(total);

            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.MLB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
            {
                UIView spread = makeOddsView(game, theseOdds, "spread");
                spread.Layer.CornerRadius = 5;
                spread.Layer.MasksToBounds = true;
                NSLayoutConstraint.ActivateConstraints(new[]{
                    spread.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                    spread.HeightAnchor.ConstraintEqualTo(spread.Frame.Size.Height)});
                stackView.AddArrangedSubview(spread);
            }
            else
            {
                UIView moneyline = makeOddsView(game, theseOdds, "moneyline");
                moneyline.Layer.CornerRadius = 5;
                moneyline.Layer.MasksToBounds = true;
                NSLayoutConstraint.ActivateConstraints(new[]{
                    moneyline.WidthAnchor.ConstraintEqualTo(thisView.Frame.Size.Width),
                    moneyline.HeightAnchor.ConstraintEqualTo(moneyline.Frame.Size.Height)});
                stackView.AddArrangedSubview(moneyline);
            }

            // Forces layout now so the stack's frame reflects its rows before that frame is read.
            // Example: rows of 0, 101, 101 and 101 with three 7-point gaps give 324, so the
            // content height becomes 334.
            stackView.LayoutIfNeeded();
            scrollView.ContentSize = new CGSize(thisView.Frame.Size.Width, stackView.Frame.Height+10);
        }

        /// <summary>
        /// Builds one 101-point-high row for the market named by type ("spread", "total" or
        /// "moneyline"). It lays out a title, two side labels with optional team badges, a "live or
        /// open" header and a "closing" header, and four odds boxes. setupOdds then fills the
        /// boxes. All horizontal positions are derived from the width of thisView, so setup must
        /// have sized thisView first.
        /// </summary>
        UIView makeOddsView(SAOGame game, SAOAllOdds theseOdds, String type)
        {
            UIView row = new UIView();
            
            row.BackgroundColor = UIColor.White;
            UIView closingAway = new UIView();
            UIView closingHome = new UIView();
            UIView liveAway = new UIView();
            UIView liveHome = new UIView();
            // A 1-point divider 4.5 points below the row's top, inset 10 points on each side,
            // separating this card from the one above.
            UIView line = new UIView();
            line.BackgroundColor = Constants.Color.SAOLightGray;
            line.Frame = new CGRect(10, 4.5, thisView.Frame.Size.Width-20, 1);
            row.AddSubview(line);
            UIImageView away_logo;
            UIImageView home_logo;
            UILabel oddslabel = new UILabel();

            oddslabel = new UILabel();
            // The market name in upper case, for example "spread" becomes "SPREAD".
            oddslabel.Text = type.ToUpper();
            oddslabel.TextAlignment = UITextAlignment.Left;
            oddslabel.TextColor = Constants.Color.EBDarkText;
            oddslabel.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Semibold);
            oddslabel.Lines = 1;
            
            oddslabel.Frame = new CGRect(10, 10, thisView.Frame.Size.Width - 20, 30);
            row.AddSubview(oddslabel);

            // Splits the width left after 40 points of margin into three equal columns. Example: a
            // 375-point width gives (375 − 40) / 3 ≈ 111.67 per column.
            nfloat boxWidth = (thisView.Frame.Size.Width - 40) / 3;
            boxWidth = (float)boxWidth;

            // Spread and moneyline rows show the two teams; the total row shows "Over" and "Under"
            // instead.
            if (!type.Equals("total"))
            {
                away_logo = new UIImageView();
                home_logo = new UIImageView();
                // Both teams' fallback badges start in the default team colours. They are
                // recoloured below only when a logo is missing.
                CustomShapeView away_logo_bg = new CustomShapeView(topLeft, topRight, bottomRight, bottomLeft, Constants.Color.SAOTeam1, false, false);
                CustomShapeView away_logo_bg2 = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam1Secondary, true, false);
                CustomShapeView home_logo_bg = new CustomShapeView(topLeft, topRight, bottomRight, bottomLeft, Constants.Color.SAOTeam2, false, false);
                CustomShapeView home_logo_bg2 = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam2Secondary, true, false);

                // Team logos are used only when both teams have one. If either is missing, both
                // teams get colour badges, so the two rows always match in style.
                if (game?.away?.logo != null && game?.home?.logo != null)
                {
                    home_logo.Hidden = false;
                    away_logo.Hidden = false;
                    away_logo_bg.Hidden = true;
                    away_logo_bg2.Hidden = true;
                    home_logo_bg.Hidden = true;
                    home_logo_bg2.Hidden = true;
                    // Looks for a cached image whose teamurl equals the logo string. The first
                    // match is used, and no match sends the request to getTeamData.
                    List<SAOTeamImage> tempList = SAOImageManager.Instance.allTeamImages
                    .Where(arg => arg.teamurl.Equals(game.home.logo))
                    .ToList();
                    if (tempList.Count > 0)
                    {
                        home_logo.Image = tempList[0].image;
                    }
                    else
                    {
                        // A blank image holds the slot while getTeamData is called on a background
                        // task with this image view and the logo string.
                        home_logo.Image = new UIImage();
                        Task.Run(() =>
                        {
                            SAOImageManager.Instance.getTeamData(game.home.logo, home_logo);
                        });
                    }

                    tempList = SAOImageManager.Instance.allTeamImages
                    .Where(arg => arg.teamurl.Equals(game.away.logo))
                    .ToList();
                    if (tempList.Count > 0)
                    {
                        away_logo.Image = tempList[0].image;
                    }
                    else
                    {
                        away_logo.Image = new UIImage();
                        Task.Run(() =>
                        {
                            SAOImageManager.Instance.getTeamData(game.away.logo, away_logo);
                        });
                    }
                }
                else
                {
                    // The badge branch hides both image views and shows the four polygon shapes
                    // instead.
                    home_logo.Hidden = true;
                    away_logo.Hidden = true;
                    away_logo_bg.Hidden = false;
                    away_logo_bg2.Hidden = false;
                    home_logo_bg.Hidden = false;
                    home_logo_bg2.Hidden = false;
                    // Defaults for all four colours come from the SAOTeam1 pair. Each colour is
                    // replaced only when the game supplies that hex string.
                    UIColor away_primary = Constants.Color.SAOTeam1;
                    UIColor away_secondary = Constants.Color.SAOTeam1Secondary;
                    UIColor home_primary = Constants.Color.SAOTeam1;
                    UIColor home_secondary = Constants.Color.SAOTeam1Secondary;
                    if (game?.away?.colors?.primary != null)
                    {
                        // Parses the team's hex colour at full opacity; UIColor.Clear is passed as
                        // the receiver the extension method expects.
                        away_primary = UIColorExtensions.FromHexString(UIColor.Clear, game?.away?.colors?.primary, 1);
                    }
                    if (game?.away?.colors?.secondary != null)
                    {
                        away_secondary = UIColorExtensions.FromHexString(UIColor.Clear, game?.away?.colors?.secondary, 1);
                    }
                    if (game?.home?.colors?.primary != null)
                    {
                        home_primary = UIColorExtensions.FromHexString(UIColor.Clear, game?.home?.colors?.primary, 1);
                    }
                    if (game?.home?.colors?.secondary != null)
                    {
                        home_secondary = UIColorExtensions.FromHexString(UIColor.Clear, game?.home?.colors?.secondary, 1);
                    }
                    away_logo_bg.setColor(away_primary);
                    away_logo_bg2.setColor(away_secondary);
                    home_logo_bg.setColor(home_primary);
                    home_logo_bg2.setColor(home_secondary);
                }

                // The two shapes of a badge share one frame, so the stripe shape is drawn over the
                // primary shape. The away badge sits at y=45 and the home badge at y=76, matching
                // the two odds-box rows at y=40 and y=71.
                away_logo_bg.Frame = new CGRect(0, 45, 25, 20);
                away_logo_bg2.Frame = new CGRect(0, 45, 25, 20);
                home_logo_bg.Frame = new CGRect(0, 76, 25, 20);
                home_logo_bg2.Frame = new CGRect(0, 76, 25, 20);
                // Logos are 20×20 and start at x=10, leaving the text labels at x=35 clear of
                // them.
                away_logo.Frame = new CGRect(10, 45, 20, 20);
                home_logo.Frame = new CGRect(10, 76, 20, 20);

                UILabel awayAbb = new UILabel();
                awayAbb.Text = "";
                awayAbb.TextAlignment = UITextAlignment.Left;
                awayAbb.TextColor = Constants.Color.EBDarkText;
                awayAbb.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
                awayAbb.Lines = 1;

                UILabel homeAbb = new UILabel();
                homeAbb.Text = "";
                homeAbb.TextAlignment = UITextAlignment.Left;
                homeAbb.TextColor = Constants.Color.EBDarkText;
                homeAbb.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
                homeAbb.Lines = 1;
                // The label named homeAbb sits on the top row (y=40), beside the away logo, and
                // awayAbb sits on the bottom row (y=71). The texts assigned below follow that
                // layout: away team on top, home team below.
                homeAbb.Frame = new CGRect(35, 40, 110, 30);
                awayAbb.Frame = new CGRect(35, 71, 110, 30);

                // Subviews added later draw on top, so each logo covers its badge shapes. Only one
                // of the two is visible in any case.
                row.AddSubviews(new UIView[] { away_logo_bg, away_logo_bg2, away_logo, home_logo_bg, home_logo_bg2, home_logo, awayAbb, homeAbb });

                // College football and college basketball rows show the team's city, and an empty
                // string when it is null. Other sports show the mascot.
                if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB) {
                    homeAbb.Text = (game?.away?.city == null) ? "" : game?.away?.city;
                    awayAbb.Text = (game?.home?.city == null) ? "" : game?.home?.city;
                }
                else
                {
                    homeAbb.Text = game.away.mascot;
                    awayAbb.Text = game.home.mascot;
                }
            }
            else
            {
               
                // In the total row, the top row reads "Over" and the bottom row "Under", starting
                // at x=10 because there are no logos.
                UILabel awayAbb = new UILabel();
                awayAbb.Text = "Under";
                awayAbb.TextAlignment = UITextAlignment.Left;
                awayAbb.TextColor = Constants.Color.EBDarkText;
                awayAbb.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
                awayAbb.Lines = 1;

                UILabel homeAbb = new UILabel();
                homeAbb.Text = "Over";
                homeAbb.TextAlignment = UITextAlignment.Left;
                homeAbb.TextColor = Constants.Color.EBDarkText;
                homeAbb.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
                homeAbb.Lines = 1;
                homeAbb.Frame = new CGRect(10, 40, 110, 30);
                awayAbb.Frame = new CGRect(10, 71, 110, 30);

                row.AddSubviews(new UIView[] { awayAbb, homeAbb});
            }

            // Header for the right-hand column, centred over the closing boxes.
            UILabel closingHeaderLabel = new UILabel();
            closingHeaderLabel.Text = "CLOSING";
            closingHeaderLabel.TextAlignment = UITextAlignment.Center;
            closingHeaderLabel.TextColor = Constants.Color.EBDarkText;
            closingHeaderLabel.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Semibold);
            closingHeaderLabel.Lines = 1;
            // The header starts at 2 × boxWidth + 30, so its centre is 2.5 × boxWidth + 30. That
            // equals betLeft + 30, the centre of the 60-point closing boxes. Example: with
            // boxWidth 111.67, the header runs from 253.33 and both centres fall at 309.17.
            nfloat middle = (float)boxWidth * 2;
            closingHeaderLabel.Frame = new CGRect(middle + 30, 10, boxWidth, 30);
            row.AddSubview(closingHeaderLabel);

            UILabel liveText = new UILabel();
            // The middle column reads "LIVE" when the game state is "live" in any letter case, and
            // "OPEN" otherwise. setupOdds makes the same test to choose between live and open odds
            // for that column.
            if (game.state.ToLower().Equals("live")) {
                liveText.Text = "LIVE";
            }
            else
            {
                liveText.Text = "OPEN";
            }
            liveText.TextAlignment = UITextAlignment.Center;
            liveText.TextColor = Constants.Color.EBDarkText;
            liveText.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Semibold);
            liveText.Lines = 1;
            // Starts at boxWidth + 20, so its centre is 1.5 × boxWidth + 20. That matches the
            // centre of the live boxes at betRight + 30. Example: with boxWidth 111.67, both
            // centres are at 187.5.
            liveText.Frame = new CGRect(boxWidth + 20, 10, boxWidth, 30);
            row.AddSubview(liveText);

            // Left edge of the closing boxes. Example: 111.67 × 2.5 ≈ 279.17, so a 60-point box
            // ends at 339.17 on a 375-point card.
            float betLeft = (float)(boxWidth * 2.5);
            closingAway.Layer.CornerRadius = 3;
            closingAway.Layer.MasksToBounds = true;
            closingAway.BackgroundColor = Constants.Color.SAOLightGray;
            closingAway.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            closingAway.Layer.BorderWidth = 1;
            row.AddSubview(closingAway);
            // Top box (y=40) holds the away or over side; the bottom box (y=71) holds the home or
            // under side.
            closingAway.Frame = new CGRect(betLeft, 40, 60, 30);

            closingHome.Layer.CornerRadius = 3;
            closingHome.Layer.MasksToBounds = true;
            closingHome.BackgroundColor = Constants.Color.SAOLightGray;
            closingHome.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            closingHome.Layer.BorderWidth = 1;
            row.AddSubview(closingHome);
            closingHome.Frame = new CGRect(betLeft, 71, 60, 30);

            // Left edge of the live or open boxes: 1.5 × boxWidth + 20 − 30. Example: 111.67 × 1.5
            // − 10 = 157.5.
            float betRight = (float)(boxWidth * 1.5 + 20 - 30);

            liveAway.Layer.CornerRadius = 3;
            liveAway.Layer.MasksToBounds = true;
            liveAway.BackgroundColor = Constants.Color.SAOLightGray;
            liveAway.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            liveAway.Layer.BorderWidth = 1;
            row.AddSubview(liveAway);
            liveAway.Frame = new CGRect(betRight, 40, 60, 30);

            liveHome.Layer.CornerRadius = 3;
            liveHome.Layer.MasksToBounds = true;
            liveHome.BackgroundColor = Constants.Color.SAOLightGray;
            liveHome.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            liveHome.Layer.BorderWidth = 1;
            row.AddSubview(liveHome);
            liveHome.Frame = new CGRect(betRight, 71, 60, 30);
            // The boxes are styled here, but their text and highlight colours come from setupOdds.
            // setupOdds also resets the colours it sets.
            setupOdds(closingAway, closingHome, liveAway, liveHome, type, theseOdds);
            // Height 101 is the bottom of the lower odds boxes (71 + 30). setup uses this frame
            // height for the row's height constraint.
            row.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, 101);

            return row;
        }

        /// <summary>
        /// Fills the four odds boxes of one row for the given market. It first resets colours and
        /// clears old labels, so it can be called again on the same boxes. Each box gets a bold
        /// line label on top and a regular price label below; the moneyline boxes get one label
        /// filling the box. The game's state and scores are read from thisGame.
        /// </summary>
        void setupOdds (UIView closingAway, UIView closingHome, UIView liveAway, UIView liveHome, String type, SAOAllOdds theseOdds){

            // Each box returns to gray first, so a highlight from an earlier call does not survive
            // when the outcome changes.
            closingAway.BackgroundColor = Constants.Color.SAOLightGray;
            closingAway.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            liveAway.BackgroundColor = Constants.Color.SAOLightGray;
            liveAway.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;

            closingHome.BackgroundColor = Constants.Color.SAOLightGray;
            closingHome.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
            liveHome.BackgroundColor = Constants.Color.SAOLightGray;
            liveHome.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
           
            // Iterating a UIView walks its subviews. Every label from a previous fill is removed
            // before new ones are added.
            foreach (var data in closingAway)
            {
                ((UIView)data).RemoveFromSuperview();
            }
            foreach (var data in closingHome)
            {
                ((UIView)data).RemoveFromSuperview();
            }
            foreach (var data in liveAway)
            {
                ((UIView)data).RemoveFromSuperview();
            }
            foreach (var data in liveHome)
            {
                ((UIView)data).RemoveFromSuperview();
            }
            // Spread boxes show the handicap with a sign taken from the favourite, plus the price
            // for that side.
            if (type.Equals("spread"))
            {
                  
                String curAway_symbol = "";
                String curHome_symbol = "";
                String liveAway_symbol = "";
                String liveHome_symbol = "";
                String openAway_symbol = "";
                String openHome_symbol = "";
                // getFavorite returning null leaves both signs empty. "away" makes the away line
                // negative and the home line positive; any other value makes the home side the
                // favourite. Example: away favoured at 3.5 shows "-3.5" for away and "+3.5" for
                // home.
                if (DataManager.Manager.getFavorite(theseOdds.current.spread) == null)
                {
                    curAway_symbol = "";
                    curHome_symbol = "";
                }
                else if (DataManager.Manager.getFavorite(theseOdds.current.spread).Equals("away"))
                {
                    curAway_symbol = "-";
                    curHome_symbol = "+";
                }
                else
                {
                    curAway_symbol = "+";
                    curHome_symbol = "-";
                }
                // The same sign rule applied to the live spread, used only when the game state is
                // "live".
                if (DataManager.Manager.getFavorite(theseOdds.live.spread) == null)
                {
                    liveAway_symbol = "";
                    liveHome_symbol = "";
                }
                else if (DataManager.Manager.getFavorite(theseOdds.live.spread).Equals("away"))
                {
                    liveAway_symbol = "-";
                    liveHome_symbol = "+";
                }
                else
                {
                    liveAway_symbol = "+";
                    liveHome_symbol = "-";
                }
                // The same sign rule applied to the open spread, used for the middle column
                // whenever the game is not live.
                if (DataManager.Manager.getFavorite(theseOdds.open.spread) == null)
                {
                    openAway_symbol = "";
                    openHome_symbol = "";
                }
                else if (DataManager.Manager.getFavorite(theseOdds.open.spread).Equals("away"))
                {
                    openAway_symbol = "-";
                    openHome_symbol = "+";
                }
                else
                {
                    openAway_symbol = "+";
                    openHome_symbol = "-";
                }

                //game end checks
                if (thisGame.state.Equals("Postgame"))
                {
                    // A missing current or open spread value leaves that column unhighlighted. The
                    // values are rebuilt as signed numbers from the
                    // favourite symbols, so -3.5 and +3.5 come from a single unsigned value.
                    double? currawayvalue = (theseOdds?.current?.spread?.value == null) ? (double?)null : Double.Parse(curAway_symbol + theseOdds?.current?.spread?.value);
                    double? currhomevalue = (theseOdds?.current?.spread?.value == null) ? (double?)null : Double.Parse(curHome_symbol + theseOdds?.current?.spread?.value);
                    double? openawayvalue = (theseOdds?.open?.spread?.value == null) ? (double?)null : Double.Parse(openAway_symbol + theseOdds?.open?.spread?.value);
                    double? openhomevalue = (theseOdds?.open?.spread?.value == null) ? (double?)null : Double.Parse(openHome_symbol + theseOdds?.open?.spread?.value);
                    // If a score or a spread value is null, the nullable sums below are null and
                    // every comparison is false, so no box is highlighted.
                    double? awayscore = thisGame.away.score;
                    double? homescore = thisGame.home.score;

                    // The home side covers when its score plus its signed spread beats the away
                    // score; only if it does not is the away side tested. Example: away favoured
                    // by 3.5, final away 20, home 18: 18 + 3.5 = 21.5 > 20, so the home closing
                    // box turns green. An exact push highlights neither box.
                    if ((currhomevalue + homescore) > (awayscore) ){
                        closingHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                        closingHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }
                    else if ((currawayvalue + awayscore) > (homescore) ){
                        closingAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                        closingAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }
                    // The middle column is judged against the open spread, using the same cover
                    // rule as the closing column.
                    if ((openhomevalue + homescore) > (awayscore) ){
                        liveHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                        liveHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }
                    else if ((openawayvalue + awayscore) > (homescore) ){
                        liveAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                        liveAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }
                }


                UILabel curHome = new UILabel();
                // Top line of the away closing box: the away sign and the unsigned current spread,
                // or empty when the current spread has no value.
                curHome.Text = (theseOdds?.current?.spread?.value == null) ? "" : curAway_symbol + theseOdds?.current?.spread?.value;
                curHome.TextAlignment = UITextAlignment.Center;
                curHome.TextColor = Constants.Color.EBDarkText;
                curHome.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                curHome.Frame = new CGRect(0, 0, 60, 15);
                closingAway.AddSubview(curHome);

                UILabel curAway = new UILabel();
                // Prices above zero get an explicit "+"; zero and negative prices use their own
                // text. Example: 120 shows "+120", −110 shows "-110", and a null price shows
                // nothing.
                curAway.Text = (theseOdds?.current?.spread?.away == null) ? "" : ((theseOdds?.current?.spread?.away > 0) ? ("+" + theseOdds?.current?.spread?.away) : theseOdds?.current?.spread?.away.ToString());
                curAway.TextAlignment = UITextAlignment.Center;
                curAway.TextColor = Constants.Color.EBDarkText;
                curAway.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
                curAway.Frame = new CGRect(0, 15, 60, 15);
                closingAway.AddSubview(curAway);


                UILabel openHome = new UILabel();
                // The home closing box uses the same spread value with the home sign, so the two
                // boxes always show opposite signs of one number.
                openHome.Text = (theseOdds?.current?.spread?.value == null) ? "" : curHome_symbol + theseOdds?.current?.spread?.value;
                openHome.TextAlignment = UITextAlignment.Center;
                openHome.TextColor = Constants.Color.EBDarkText;
                openHome.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                openHome.Frame = new CGRect(0, 0, 60, 15);
                closingHome.AddSubview(openHome);

                UILabel openAway = new UILabel();
                openAway.Text = (theseOdds?.current?.spread?.home == null) ? "" : ((theseOdds?.current?.spread?.home > 0) ? ("+" + theseOdds?.current?.spread?.home) : theseOdds?.current?.spread?.home.ToString());
                openAway.TextAlignment = UITextAlignment.Center;
                openAway.TextColor = Constants.Color.EBDarkText;
                openAway.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
                openAway.Frame = new CGRect(0, 15, 60, 15);
                closingHome.AddSubview(openAway);

                // For a live game the middle boxes show the live spread; for any other state they
                // show the open spread, matching the "LIVE"/"OPEN" header.
                if (thisGame.state.ToLower().Equals("live")) {

                    UILabel liveAwayLine = new UILabel();
                    liveAwayLine.Text = (theseOdds?.live?.spread?.value == null) ? "" : liveAway_symbol + theseOdds?.live?.spread?.value;
                    liveAwayLine.TextAlignment = UITextAlignment.Center;
                    liveAwayLine.TextColor = Constants.Color.EBDarkText;
                    liveAwayLine.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                    liveAwayLine.Frame = new CGRect(0, 0, 60, 15);
                    liveAway.AddSubview(liveAwayLine);

                    UILabel liveAwayNum = new UILabel();
                    liveAwayNum.Text = (theseOdds?.live?.spread?.away == null) ? "" : ((theseOdds?.live?.spread?.away > 0) ? ("+" + theseOdds?.live?.spread?.away) : theseOdds?.live?.spread?.away.ToString());
                    liveAwayNum.TextAlignment = UITextAlignment.Center;
                    liveAwayNum.TextColor = Constants.Color.EBDarkText;
                    liveAwayNum.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
                    liveAwayNum.Frame = new CGRect(0, 15, 60, 15);
                    liveAway.AddSubview(liveAwayNum);

                    UILabel liveAway1 = new UILabel();
                    liveAway1.Text = (theseOdds?.live?.spread?.value == null) ? "" : liveHome_symbol + theseOdds?.live?.spread?.value;
                    liveAway1.TextAlignment = UITextAlignment.Center;
                    liveAway1.TextColor = Constants.Color.EBDarkText;
                    liveAway1.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                    liveAway1.Frame = new CGRect(0, 0, 60, 15);
                    liveHome.AddSubview(liveAway1);

                    UILabel liveHomeNum = new UILabel();
                    liveHomeNum.Text = (theseOdds?.live?.spread?.home == null) ? "" : ((theseOdds?.live?.spread?.home > 0) ? ("+" + theseOdds?.live?.spread?.home) : theseOdds?.live?.spread?.home.ToString());
                    liveHomeNum.TextAlignment = UITextAlignment.Center;
                    liveHomeNum.TextColor = Constants.Color.EBDarkText;
                    liveHomeNum.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
                    liveHomeNum.Frame = new CGRect(0, 15, 60, 15);
                    liveHome.AddSubview(liveHomeNum);
                }
                else
                {

                    // The open-spread branch fills the middle boxes with the same away-then-home
                    // layout as the live branch.
                    UILabel openAwayLine = new UILabel();
                    openAwayLine.Text = (theseOdds?.open?.spread?.value == null) ? "" : openAway_symbol + theseOdds?.open?.spread?.value;
                    openAwayLine.TextAlignment = UITextAlignment.Center;
                    openAwayLine.TextColor = Constants.Color.EBDarkText;
                    openAwayLine.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                    openAwayLine.Frame = new CGRect(0, 0, 60, 15);
                    liveAway.AddSubview(openAwayLine);

                    UILabel liveHomeNum = new UILabel();
                    liveHomeNum.Text = (theseOdds?.open?.spread?.away == null) ? "" : ((theseOdds?.open?.spread?.away > 0) ? ("+" + theseOdds?.open?.spread?.away) : theseOdds?.open?.spread?.away.ToString());
                    liveHomeNum.TextAlignment = UITextAlignment.Center;
                    liveHomeNum.TextColor = Constants.Color.EBDarkText;
                    liveHomeNum.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
                    liveHomeNum.Frame = new CGRect(0, 15, 60, 15);
                    liveAway.AddSubview(liveHomeNum);

                    UILabel liveAwayHome = new UILabel();
                    liveAwayHome.Text = (theseOdds?.open?.spread?.value == null) ? "" : openHome_symbol + theseOdds?.open?.spread?.value;
                    liveAwayHome.TextAlignment = UITextAlignment.Center;
                    liveAwayHome.TextColor = Constants.Color.EBDarkText;
                    liveAwayHome.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                    liveAwayHome.Frame = new CGRect(0, 0, 60, 15);
                    liveHome.AddSubview(liveAwayHome);

                    UILabel liveAwayNum = new UILabel();
                    liveAwayNum.Text = (theseOdds?.open?.spread?.home == null) ? "" : ((theseOdds?.open?.spread?.home > 0) ? ("+" + theseOdds?.open?.spread?.home) : theseOdds?.open?.spread?.home.ToString());
                    liveAwayNum.TextAlignment = UITextAlignment.Center;
                    liveAwayNum.TextColor = Constants.Color.EBDarkText;
                    liveAwayNum.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
                    liveAwayNum.Frame = new CGRect(0, 15, 60, 15);
                    liveHome.AddSubview(liveAwayNum);
                }


            }
            else if (type.Equals("total"))
            {
                // Total boxes put the over in the top box and the under in the bottom box. Both
                // show the same total value, prefixed "o" or "u", with that side's price below.
                UILabel curHome = new UILabel();
                curHome.Text = (theseOdds?.current?.total?.value == null) ? "" : "o"+ theseOdds?.current?.total?.value;
                curHome.TextAlignment = UITextAlignment.Center;
                curHome.TextColor = Constants.Color.EBDarkText;
                curHome.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                curHome.Frame = new CGRect(0, 0, 60, 15);
                closingAway.AddSubview(curHome);

                UILabel curAway = new UILabel();
                curAway.Text = (theseOdds?.current?.total?.over == null) ? "" : ((theseOdds?.current?.total?.over > 0) ? ("+" + theseOdds?.current?.total?.over) : theseOdds?.current?.total?.over.ToString());
                curAway.TextAlignment = UITextAlignment.Center;
                curAway.TextColor = Constants.Color.EBDarkText;
                curAway.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
                curAway.Frame = new CGRect(0, 15, 60, 15);
                closingAway.AddSubview(curAway);

                UILabel openaway1 = new UILabel();
                // The bottom closing box repeats the current total with a "u" prefix and shows the
                // under price.
                openaway1.Text = (theseOdds?.current?.total?.value == null) ? "" : "u"+ theseOdds?.current?.total?.value;
                openaway1.TextAlignment = UITextAlignment.Center;
                openaway1.TextColor = Constants.Color.EBDarkText;
                openaway1.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                openaway1.Frame = new CGRect(0, 0, 60, 15);
                closingHome.AddSubview(openaway1);

                UILabel openHome = new UILabel();
                openHome.Text = (theseOdds?.current?.total?.under == null) ? "" : ((theseOdds?.current?.total?.under > 0) ? ("+" + theseOdds?.current?.total?.under) : theseOdds?.current?.total?.under.ToString());
                openHome.TextAlignment = UITextAlignment.Center;
                openHome.TextColor = Constants.Color.EBDarkText;
                openHome.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
                openHome.Frame = new CGRect(0, 15, 60, 15);
                closingHome.AddSubview(openHome);

                // The middle column switches between live and open totals in the same way as the
                // spread.
                if (thisGame.state.ToLower().Equals("live"))
                {
                    UILabel liveHome1 = new UILabel();
                    // Each label in this branch is shown only when the live over price is present.
                    // That includes the under labels and the lines built from the total value.
                    liveHome1.Text = (theseOdds?.live?.total?.over == null) ? "" : "o" + theseOdds?.live?.total?.value;
                    liveHome1.TextAlignment = UITextAlignment.Center;
                    liveHome1.TextColor = Constants.Color.EBDarkText;
                    liveHome1.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                    liveHome1.Frame = new CGRect(0, 0, 60, 15);
                    liveAway.AddSubview(liveHome1);


                    UILabel liveHome2 = new UILabel();
                    liveHome2.Text = (theseOdds?.live?.total?.over == null) ? "" : ((theseOdds?.live?.total?.over > 0) ? ("+" + theseOdds?.live?.total?.over) : theseOdds?.live?.total?.over.ToString());
                    liveHome2.TextAlignment = UITextAlignment.Center;
                    liveHome2.TextColor = Constants.Color.EBDarkText;
                    liveHome2.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
                    liveHome2.Frame = new CGRect(0, 15, 60, 15);
                    liveAway.AddSubview(liveHome2);

                    UILabel liveHome3 = new UILabel();
                    liveHome3.Text = (theseOdds?.live?.total?.over == null) ? "" : "u" + theseOdds?.live?.total?.value;
                    liveHome3.TextAlignment = UITextAlignment.Center;
                    liveHome3.TextColor = Constants.Color.EBDarkText;
                    liveHome3.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                    liveHome3.Frame = new CGRect(0, 0, 60, 15);
                    liveHome.AddSubview(liveHome3);

                    UILabel liveHome4 = new UILabel();
                    liveHome4.Text = (theseOdds?.live?.total?.over == null) ? "" : ((theseOdds?.live?.total?.under > 0) ? ("+" + theseOdds?.live?.total?.under) : theseOdds?.live?.total?.under.ToString());
                    liveHome4.TextAlignment = UITextAlignment.Center;
                    liveHome4.TextColor = Constants.Color.EBDarkText;
                    liveHome4.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
                    liveHome4.Frame = new CGRect(0, 15, 60, 15);
                    liveHome.AddSubview(liveHome4);
                }
                else
                {
                    UILabel liveAway2 = new UILabel();
                    // The open-total labels are likewise gated on the open over price.
                    liveAway2.Text = (theseOdds?.open?.total?.over == null) ? "" : "o" + theseOdds?.open?.total?.value;
                    liveAway2.TextAlignment = UITextAlignment.Center;
                    liveAway2.TextColor = Constants.Color.EBDarkText;
                    liveAway2.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                    liveAway2.Frame = new CGRect(0, 0, 60, 15);
                    liveAway.AddSubview(liveAway2);


                    UILabel liveAwayHome = new UILabel();
                    liveAwayHome.Text = (theseOdds?.open?.total?.over == null) ? "" : ((theseOdds?.open?.total?.over > 0) ? ("+" + theseOdds?.open?.total?.over) : theseOdds?.open?.total?.over.ToString());
                    liveAwayHome.TextAlignment = UITextAlignment.Center;
                    liveAwayHome.TextColor = Constants.Color.EBDarkText;
                    liveAwayHome.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
                    liveAwayHome.Frame = new CGRect(0, 15, 60, 15);
                    liveAway.AddSubview(liveAwayHome);

                    UILabel liveAway3 = new UILabel();
                    liveAway3.Text = (theseOdds?.open?.total?.over == null) ? "" : "u" + theseOdds?.open?.total?.value;
                    liveAway3.TextAlignment = UITextAlignment.Center;
                    liveAway3.TextColor = Constants.Color.EBDarkText;
                    liveAway3.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                    liveAway3.Frame = new CGRect(0, 0, 60, 15);
                    liveHome.AddSubview(liveAway3);

                    UILabel liveHome4 = new UILabel();
                    liveHome4.Text = (theseOdds?.open?.total?.over == null) ? "" : ((theseOdds?.open?.total?.under > 0) ? ("+" + theseOdds?.open?.total?.under) : theseOdds?.open?.total?.under.ToString());
                    liveHome4.TextAlignment = UITextAlignment.Center;
                    liveHome4.TextColor = Constants.Color.EBDarkText;
                    liveHome4.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
                    liveHome4.Frame = new CGRect(0, 15, 60, 15);
                    liveHome.AddSubview(liveHome4);
                }

                // The over side is highlighted whenever the combined score already exceeds the
                // total, at any game state. A null total counts as 0. Example: total 44.5 with
                // scores 24 and 21 gives 45 > 44.5, so the top closing box turns green.
                double? curTotal = thisGame.home.score + thisGame.away.score;
                double? totalvalue = (theseOdds?.current?.total?.value == null) ? 0 : theseOdds?.current?.total?.value;
                if (curTotal > totalvalue)
                {
                    closingAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                    closingAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                }
                // The middle column's over test always uses the open total, in both the live and
                // open cases.
                double? openTotal = thisGame.home.score + thisGame.away.score;
                double? opentotalvalue = (theseOdds?.open?.total?.value == null) ? 0 : theseOdds?.open?.total?.value;
                if (openTotal > opentotalvalue)
                {
                    liveAway.BackgroundColor = Constants.Color.SAOWinningBackground;
                    liveAway.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;

                }

                //game end checks
                if (thisGame.state.Equals("Postgame"))
                {
                    // Under boxes light up only after the game ends, when the combined score is
                    // below the total. A null total counts as 0, so the under is then never
                    // highlighted; an exact tie highlights neither side.
                    double? curtotal = thisGame.home.score + thisGame.away.score;
                    double? currawayvalue = (theseOdds?.current?.total?.value == null) ? 0 : theseOdds?.current?.total?.value;

                    if (curtotal < (currawayvalue)) {
                        closingHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                        closingHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }
                    double? opentotal = thisGame.home.score + thisGame.away.score;
                    double? openvalue = (theseOdds?.open?.total?.value == null) ? 0 : theseOdds?.open?.total?.value;
                    if (opentotal < openvalue) {
                        liveHome.BackgroundColor = Constants.Color.SAOWinningBackground;
                        liveHome.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
                    }
                }
            }
            else if (type.Equals("moneyline"))
            {
                // Each moneyline box holds one 30-point label with the team's price, using the
                // same "+" rule as the other prices. The home price goes in the bottom box.
                UILabel curHome = new UILabel();
                curHome.Text = (theseOdds?.current?.moneyline?.home == null) ? "" : ((theseOdds?.current?.moneyline?.home > 0) ? ("+" + theseOdds?.current?.moneyline?.home) : theseOdds?.current?.moneyline?.home.ToString());
                curHome.TextAlignment = UITextAlignment.Center;
                curHome.TextColor = Constants.Color.EBDarkText;
                curHome.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                curHome.Frame = new CGRect(0, 0, 60, 30);
                closingHome.AddSubview(curHome);

                UILabel curAway = new UILabel();
                curAway.Text = (theseOdds?.current?.moneyline?.away == null) ? "" : ((theseOdds?.current?.moneyline?.away > 0) ? ("+" + theseOdds?.current?.moneyline?.away) : theseOdds?.current?.moneyline?.away.ToString());
                curAway.TextAlignment = UITextAlignment.Center;
                curAway.TextColor = Constants.Color.EBDarkText;
                curAway.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                curAway.Frame = new CGRect(0, 00, 60, 30);
                closingAway.AddSubview(curAway);

                // A live game shows live moneylines in the middle boxes; any other state shows the
                // open moneylines.
                if (thisGame.state.ToLower().Equals("live"))
                {
                    UILabel liveHomeLine = new UILabel();
                    liveHomeLine.Text = (theseOdds?.live?.moneyline?.home == null) ? "" : ((theseOdds?.live?.moneyline?.home > 0) ? ("+" + theseOdds?.live?.moneyline?.home) : theseOdds?.live?.moneyline?.home.ToString());
                    liveHomeLine.TextAlignment = UITextAlignment.Center;
                    liveHomeLine.TextColor = Constants.Color.EBDarkText;
                    liveHomeLine.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                    liveHomeLine.Frame = new CGRect(0, 0, 60, 30);
                    liveHome.AddSubview(liveHomeLine);

                    UILabel liveAwayLine = new UILabel();
                    liveAwayLine.Text = (theseOdds?.live?.moneyline?.away == null) ? "" : ((theseOdds?.live?.moneyline?.away > 0) ? ("+" + theseOdds?.live?.moneyline?.away) : theseOdds?.live?.moneyline?.away.ToString());
                    liveAwayLine.TextAlignment = UITextAlignment.Center;
                    liveAwayLine.TextColor = Constants.Color.EBDarkText;
                    liveAwayLine.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                    liveAwayLine.Frame = new CGRect(0, 0, 60, 30);
                    liveAway.AddSubview(liveAwayLine);
                }
                else
                {
                    UILabel liveHomeLine = new UILabel();
                    liveHomeLine.Text = (theseOdds?.open?.moneyline?.home == null) ? "" : ((theseOdds?.open?.moneyline?.home > 0) ? ("+" + theseOdds?.open?.moneyline?.home) : theseOdds?.open?.moneyline?.home.ToString());
                    liveHomeLine.TextAlignment = UITextAlignment.Center;
                    liveHomeLine.TextColor = Constants.Color.EBDarkText;
                    liveHomeLine.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                    liveHomeLine.Frame = new CGRect(0, 0, 60, 30);
                    liveHome.AddSubview(liveHomeLine);

                    UILabel liveAwayLine = new UILabel();
                    liveAwayLine.Text = (theseOdds?.open?.moneyline?.away == null) ? "" : ((theseOdds?.open?.moneyline?.away > 0) ? ("+" + theseOdds?.open?.moneyline?.away) : theseOdds?.open?.moneyline?.away.ToString());
                    liveAwayLine.TextAlignment = UITextAlignment.Center;
                    liveAwayLine.TextColor = Constants.Color.EBDarkText;
                    liveAwayLine.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
                    liveAwayLine.Frame = new CGRect(0, 0, 60, 30);
                    liveAway.AddSubview(liveAwayLine);
                }


                // After the game, the team with the higher score gets both of its boxes
                // highlighted. A tie, or a null score, leaves all four boxes gray.
                if (thisGame.state.Equals("Postgame"))
                {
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
