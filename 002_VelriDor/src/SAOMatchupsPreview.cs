/*
 * Builds the scrollable preview for one game's matchup screen. setup stores the game, odds-compare
 * data, books and premium picks, then stacks a best-odds grid, a PropCast prop list, a picks
 * carousel and a splits panel into a vertical UIStackView inside a scroll view. Each section
 * builder returns a card with a fixed frame, or null to leave its section out. setup pins each
 * card's width and its current frame height with constraints, so a builder must finish sizing its
 * card before it returns. Odds cells link to PIQManager: each cell builds a parlay market and
 * restyles itself from CheckBet. refresh replays setup on the main thread with the stored
 * arguments.
 */
using System;
using System.ComponentModel.Design;
using UIKit;
using JallaTra.Core.Models;
using JallaTra.Core.Data;
using OneSignalSDK.DotNet;
using Foundation;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading.Tasks;
using CoreGraphics;
using ZenteTec;
namespace VelriDor
{
    /// <summary>
    /// Holds the state for one game's preview. Call setup before using thisView, because the
    /// constructor only records the parent controller.
    /// </summary>
    public class SAOMatchupsPreview
    {
        /// <summary>
        /// Owning matchup screen. It is used for main-thread dispatch, for tab switching from the
        /// "View All" buttons, and for presenting overlays and modals.
        /// </summary>
        public SAOMatchupsView parent;
        /// <summary>
        /// Root view of the preview. setup replaces it with a new instance every time it runs and
        /// does not detach the old one, so whoever displays it must read this field again after
        /// setup or refresh.
        /// </summary>
        public UIView thisView = new UIView();
        UIScrollView scrollView = new UIScrollView();
        UIStackView stackView = new UIStackView();
        /// <summary>
        /// Game passed to setup. The odds grid, logo view, splits and PropCast all read it
        /// directly.
        /// </summary>
        SAOGame thisGame;
        /// <summary>
        /// Progress HUD shown while a purchase runs. refresh hides it, which ends the purchase
        /// spinner.
        /// </summary>
        MTMBProgressHUD hud;
        /// <summary>
        /// Size from the last setup call, kept so refresh can rebuild with the same arguments.
        /// </summary>
        CGSize thisSize;
        Dictionary<string, SAOGibObject> oddsCompareGib;
        Dictionary<string, SAOBookObject> theseBooks;
        /// <summary>
        /// Last ad banner built by getBAMad. It is kept so the next call can remove the old banner
        /// from its superview before making a new one.
        /// </summary>
        UIView matchupsAdView;
        List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
        /// <summary>
        /// Set by getBAMad: true only when a banner was built and returned, false when none was.
        /// The exception path leaves it unchanged.
        /// </summary>
        bool hasAd;
        protected readonly ISettingsManager SettingsManager = new SettingsManager();
        /// <summary>
        /// Stores the parent only. No views are built until setup runs.
        /// </summary>
        public SAOMatchupsPreview(SAOMatchupsView main)
        {
            parent = main;
        }

        /// <summary>
        /// Rebuilds the whole preview from scratch. It stores every argument so refresh can replay
        /// it, makes new root, scroll and stack views, and adds the sections in a fixed order: a
        /// zero-height spacer, best odds, PropCast, picks, then splits. A section whose builder
        /// returns null is skipped. Finally it sizes the scroll content to the laid-out stack
        /// height.
        /// </summary>
        public void setup(CGSize size, SAOGame game, Dictionary<string, SAOGibObject> gib, Dictionary<string, SAOBookObject> books, List<SAOPremiumPick> mypicks)
        {
            oddsCompareGib = gib;
            theseBooks = books;
            thisSize = size;
            premiumPicks = mypicks;
            thisView = new UIView();
            scrollView = new UIScrollView();
            stackView = new UIStackView();
            thisGame = game;
			//Sets main view's frame
			thisView.Frame = new CGRect(0, 0, size.Width, size.Height);
            thisView.BackgroundColor = Constants.Color.SAOTableBG;

			//Sets up the UIScrollView that holds all the preview modules
			scrollView.Frame = new CGRect(0, 0, thisView.Frame.Size.Width, thisView.Frame.Size.Height);
			// This frame is only a starting value. With TranslatesAutoresizingMaskIntoConstraints
			// off, the stack's final size comes from the leading and top constraints plus the
			// width and height constraints on its arranged views.
			stackView.Frame = new CGRect(0, 0, scrollView.Frame.Size.Width, thisView.Frame.Size.Height);
            stackView.Axis = UILayoutConstraintAxis.Vertical;
            stackView.Alignment = UIStackViewAlignment.Leading;
            stackView.Distribution = UIStackViewDistribution.EqualSpacing;
            // Each arranged view is separated by 7 points, including the gap after the zero-height
            // spacer. So best odds starts 7 points below the top of the scroll content.
            stackView.Spacing = 7.0f;
            stackView.TranslatesAutoresizingMaskIntoConstraints = false;
            stackView.LayoutMarginsRelativeArrangement = true;
            stackView.DirectionalLayoutMargins = new NSDirectionalEdgeInsets(0.0f,0.0f,0.0f,0.0f);

            thisView.AddSubview(scrollView);
            scrollView.AddSubview(stackView);

            // Only the leading and top edges are pinned. The stack grows to fit its arranged
            // views, and its laid-out height drives the scroll view's ContentSize below.
            NSLayoutConstraint.ActivateConstraints(new[] {
                stackView.LeadingAnchor.ConstraintEqualTo(scrollView.LeadingAnchor),
                stackView.TopAnchor.ConstraintEqualTo(scrollView.TopAnchor),
            });

            // Zero-height spacer that takes the first slot of the stack. Its only visible effect
            // is the 7-point stack spacing it adds before the first real section.
            UIView addView2 = new UIView();
			addView2.Frame = new CGRect(0, 0, this.thisView.Frame.Size.Width, 0);
            NSLayoutConstraint.ActivateConstraints(new[] {
    		    addView2.WidthAnchor.ConstraintEqualTo(this.thisView.Frame.Size.Width),
                addView2.HeightAnchor.ConstraintEqualTo(addView2.Frame.Size.Height),
            });
            this.stackView.AddArrangedSubview(addView2);

            // UIStackView manages its arranged views with Auto Layout, so each card's frame size
            // is copied into explicit width and height constraints. Without them the stack cannot
            // size the card.
            UIView bestOddsView = this.getBestOdds(size);
            if(bestOddsView != null){
                this.stackView.AddArrangedSubview(bestOddsView);
                NSLayoutConstraint.ActivateConstraints(new[]{
                    bestOddsView.WidthAnchor.ConstraintEqualTo(size.Width),
                    bestOddsView.HeightAnchor.ConstraintEqualTo(bestOddsView.Frame.Size.Height),
                });
            }

            // Returns null when the preferred sport has no props or the game has no usable player
            // props. In that case no PropCast section or spacing is added.
            UIView propcastView = this.getPropcastView(size);
            if(propcastView != null){
                this.stackView.AddArrangedSubview(propcastView);
                NSLayoutConstraint.ActivateConstraints(new[]{
                    propcastView.WidthAnchor.ConstraintEqualTo(size.Width),
                    propcastView.HeightAnchor.ConstraintEqualTo(propcastView.Frame.Size.Height),
                });
            }

            // Returns null when there are no premium picks. Its height is 240, or 290 when the
            // unlock button is shown.
            UIView picksView = this.getPicksView(size);
			if(picksView != null)
			{
                this.stackView.AddArrangedSubview(picksView);
                NSLayoutConstraint.ActivateConstraints(new[] {
                    picksView.WidthAnchor.ConstraintEqualTo(size.Width),
                    picksView.HeightAnchor.ConstraintEqualTo(picksView.Frame.Size.Height),
                });
            }
			// Always returns a 220-point card, so the splits section is always present.
			UIView splitsView = this.getSplits(size);
            if(splitsView != null){
                this.stackView.AddArrangedSubview(splitsView);

                NSLayoutConstraint.ActivateConstraints(new[] {
                    splitsView.WidthAnchor.ConstraintEqualTo(size.Width),
                    splitsView.HeightAnchor.ConstraintEqualTo(splitsView.Frame.Size.Height),
                });
            }

			// Forces layout now so the stack's frame height is final before it is read. For
			// example, a stack that lays out to 700 points gives a content height of 710, which
			// leaves 10 points of bottom padding.
			stackView.LayoutIfNeeded();
			this.scrollView.ContentSize = new CGSize(this.thisView.Frame.Size.Width, this.stackView.Frame.Height + 10);
		}

        /// <summary>
        /// Runs on the parent's main thread because it touches views. It hides any purchase HUD and
        /// then replays setup with the last stored arguments, which produces a new thisView.
        /// </summary>
        public void refresh()
        {
            parent.BeginInvokeOnMainThread(() => {
			    hud?.Hide(true);
                setup(thisSize, thisGame, oddsCompareGib, theseBooks, premiumPicks);
            });
        }

        /// <summary>
        /// Requests ads for fixed publisher and zone values and returns a banner view, or null. The
        /// query string is built as "?subscription_tier=0" or "=1" depending on
        /// hasProductWithId(1000), then "&amp;league_id=" plus the preferred sport's hashtag, then
        /// "&amp;location=" plus the stored STATE setting when that setting is non-empty. Ads are
        /// shown only when that product is absent and the response has at least one promotion. Only
        /// NullReferenceException is caught; it is logged and turned into null.
        /// </summary>
        public UIView getBAMad(){
            try{
                BAMManager thisBAM = new BAMManager();
                HttpClient httpClient = new HttpClient("https://bam.ads.example/");

                var subscriptionTier = "0";
                if (DataManager.Manager.hasProductWithId(1000))
                {
                    subscriptionTier = "1";
                }
                var options = "?subscription_tier=" + subscriptionTier;
                options = options + "&league_id=" + DataManager.Manager.PreferredSport.Hashtag;
                string state = SettingsManager.Read<string>("STATE");
                if(state != null && !state.Equals("")){
                    options = options + "&location=" + state;
                }
                long pub_id = 4;
                long zone = 893;
                var bam = thisBAM.getBAMads(pub_id, zone, options);
                // Ads are requested for every user, but a banner is built only when the product
                // check fails. Users who have the product always get null and hasAd false.
                if (!DataManager.Manager.hasProductWithId(1000))
                {
                    if (bam != null && bam.promotions != null && bam.promotions.Count > 0)
                    {
                        if (matchupsAdView != null)
                        {
                            // Detaches the previous banner so repeated calls do not leave stacked
                            // banners in whatever view showed them.
                            matchupsAdView.RemoveFromSuperview();
                        }
                        matchupsAdView = thisBAM.getBAMBanner(bam, "App Game Page Ad", thisView.Frame, parent, "app-matchup", null);
                        if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
                        {
                            // iOS 11 (or newer)
                            var delegateWindow = UIApplication.SharedApplication.Windows.First();
                            var insets = delegateWindow.SafeAreaInsets;
                            // Keeps the banner's size but moves its origin to 0,0, so whoever
                            // inserts it positions it.
                            matchupsAdView.Frame = new CGRect(0, 0, matchupsAdView.Frame.Size.Width, matchupsAdView.Frame.Size.Height);
                        }
                        hasAd = true;
                        return matchupsAdView;
                    }
                }
                hasAd = false;
                return null;
            }
            catch (NullReferenceException ex)
            {
                Console.WriteLine("NullReferenceException occurred:");
                Console.WriteLine(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Starts a purchase of the one-month product. It does nothing, shows no HUD and starts no
        /// purchase, when that product is not loaded in the IAP manager.
        /// </summary>
        public void buyCTAProduct()
        {
            // The app delegate's IAP manager is cast to SAOIAPManager. The delegate's purchase
            // observer gets a reference to this preview before the purchase begins.
            SAOIAPManager sao_iap = (SAOIAPManager)((AppDelegate)UIApplication.SharedApplication?.Delegate).iapManager;
            ((AppDelegate)UIApplication.SharedApplication?.Delegate).observer.previewPicks = this;
            if (sao_iap.sao_core_1month != null)
            {
                // The HUD is queued to the main thread while buyProduct is called straight away,
                // so the purchase can start before the HUD appears. The HUD is stored in the field
                // so refresh can hide it.
                parent.BeginInvokeOnMainThread(() =>
                {
                    hud = ShowHUD(thisView, "Please Wait", "Purchasing...");
                });
                sao_iap.buyProduct(sao_iap.sao_core_1month);
            }
        }

        /// <summary>
        /// Shows an animated HUD over the given view with a title and detail text. The DidHide
        /// handler removes the HUD from its superview, so hiding it also detaches it and callers
        /// need no separate cleanup.
        /// </summary>
        static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            MTMBProgressHUD hud = MTMBProgressHUD.ShowHUD(view, true, null);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            hud.DidHide += (sender, e) => {
                hud.RemoveFromSuperview();
            };
            return hud;
        }

        /// <summary>
        /// Builds a 180-point card with a "Line Movements" title, a "View All" button and the
        /// two-team logo block at 15,64, using the same layout as the best-odds card.
        /// </summary>
        UIView getLineMovements(CGSize size){
            UIView myview = new UIView
            {
                Frame = new CGRect(0, 0, size.Width, 180),
                BackgroundColor = UIColor.White
            };

            UILabel linemovementslabel = AppHelper.getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), "Line Movements", UITextAlignment.Left, UIColor.Black,1);
            linemovementslabel.Frame = new CGRect(15, 0, 200, 50);
            myview.AddSubview(linemovementslabel);

            UIButton viewallbutton = new UIButton();
            viewallbutton.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
            viewallbutton.SetTitle("View All", UIControlState.Normal);
            viewallbutton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            viewallbutton.TitleLabel.Font = UIFont.SystemFontOfSize(12);
            viewallbutton.Frame = new CGRect(size.Width - 125, 9, 110, 32);
            viewallbutton.Layer.CornerRadius = 8;
            viewallbutton.Layer.MasksToBounds = true;
            myview.AddSubview(viewallbutton);

            UIView logoview = this.getLogoView();
            logoview.Frame = new CGRect(15, 64, 150, 98);
            myview.AddSubview(logoview);
            return myview;
        }

        /// <summary>
        /// Builds a 220-point splits card. The 50-point header holds the title and a button that
        /// switches the parent to the SPLITS tab, and below it a 160-point chart starts at y 50,
        /// leaving 10 points of bottom padding.
        /// </summary>
        UIView getSplits(CGSize size)
        {
            UIView splitsview = new UIView();
			splitsview.Frame = new CGRect(0, 0, size.Width, 220);
			splitsview.BackgroundColor = UIColor.White;

            UILabel splitsviewlabel = AppHelper.getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), "Splits", UITextAlignment.Left, UIColor.Black, 1);
			splitsviewlabel.Frame = new CGRect(15, 0, 200, 50);
			splitsview.AddSubview(splitsviewlabel);

			UIButton viewallbutton = new UIButton();
			viewallbutton.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
			viewallbutton.SetTitle("View All Splits", UIControlState.Normal);
			viewallbutton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			viewallbutton.TitleLabel.Font = UIFont.SystemFontOfSize(12);
			viewallbutton.Frame = new CGRect(size.Width - 125, 9, 110, 32);
			viewallbutton.Layer.CornerRadius = 8;
			viewallbutton.Layer.MasksToBounds = true;
			splitsview.AddSubview(viewallbutton);
            viewallbutton.TouchUpInside += (sender, e) => {
                this.parent.switchTab("SPLITS");
            };
            // The trends helper is constructed with null and used only for its chart-building
            // methods, which are given size, game and book list directly.
            SAOMatchupsTrends trends = new SAOMatchupsTrends(null);
            // MLB and NHL show the moneyline chart. Every other sport shows the spread chart in
            // the same frame.
            if(DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.MLB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
            {
				UIView moneylineView = trends.getMoneylineView(size, thisGame, DataManager.Manager.allBooksList);
				moneylineView.Frame = new CGRect(0, 50, size.Width, 160);
				moneylineView.BackgroundColor = UIColor.White;
				splitsview.AddSubview(moneylineView);
            }
            else
            {
				UIView spreadView = trends.getSpreadView(size, thisGame, DataManager.Manager.allBooksList);
				spreadView.Frame = new CGRect(0, 50, size.Width, 160);
				spreadView.BackgroundColor = UIColor.White;
				splitsview.AddSubview(spreadView);
            }
            return splitsview;
        }

        /// <summary>
        /// Builds the 180-point best-odds card. The left side holds the team logo block, and the
        /// right side is a 3×2 grid of tappable odds cells: spread, total and moneyline columns,
        /// with the away (or over) side in the top row and the home (or under) side in the bottom
        /// row.
        /// </summary>
        UIView getBestOdds(CGSize size){
            UIView myview = new UIView
            {
                Frame = new CGRect(0, 0, size.Width, 180),
                BackgroundColor = UIColor.White
            };

            UILabel bestoddslabel = AppHelper.getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), "Best Odds", UITextAlignment.Left, UIColor.Black, 1);
            bestoddslabel.Frame = new CGRect(15, 0, 200, 50);
            myview.AddSubview(bestoddslabel);

            UIButton viewallbutton = new UIButton();
            viewallbutton.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
            viewallbutton.SetTitle("View All Odds", UIControlState.Normal);
            viewallbutton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            viewallbutton.TitleLabel.Font = UIFont.SystemFontOfSize(12);
            // The button sits 15 points from the right edge: 125 points in, 110 points wide.
            viewallbutton.Frame = new CGRect(size.Width - 125, 9, 110, 32);
            viewallbutton.Layer.CornerRadius = 8;
            viewallbutton.Layer.MasksToBounds = true;
            myview.AddSubview(viewallbutton);
            viewallbutton.TouchUpInside += (sender, e) => {
                this.parent.switchTab("ODDS");
            };
            UILabel bestodds_team_label = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Regular), "TEAMS", UITextAlignment.Left, UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1), 1);
            bestodds_team_label.Frame = new CGRect(15, 50, 200, 14);
            myview.AddSubview(bestodds_team_label);

            UILabel spreadlabel = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Regular), "SPREAD", UITextAlignment.Center, UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1), 1);
            // The three columns are 56 points wide at Width-191, Width-131 and Width-71, with
            // 4-point gaps, so the last column ends 15 points from the right edge. For a 375-point
            // width they start at 184, 244 and 304 and end at 360.
            spreadlabel.Frame = new CGRect(size.Width - 191, 50, 56, 14);
            myview.AddSubview(spreadlabel);

            UILabel totallabel = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Regular), "TOTAL", UITextAlignment.Center, UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1), 1);
			totallabel.Frame = new CGRect(size.Width - 131, 50, 56, 14);
            myview.AddSubview(totallabel);

            UILabel mllabel = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Regular), "ML", UITextAlignment.Center, UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1), 1);
			mllabel.Frame = new CGRect(size.Width - 71, 50, 56, 14);
			myview.AddSubview(mllabel);

            // Each odds cell is a two-line label, with the line in the first row and the price or
            // caption in the second. It starts empty, and setupOdds fills and styles it.
            UILabel spreadtopodds = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Regular), "", UITextAlignment.Center, UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1), 2);
			// Row one of the grid is at y 76 and row two at y 122, both 40 points tall, level with
			// the away and home rows of the logo block placed at y 64.
			spreadtopodds.Frame = new CGRect(size.Width - 191, 76, 56, 40);
			spreadtopodds.Layer.CornerRadius = 8;
			spreadtopodds.Layer.MasksToBounds = true;
			spreadtopodds.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
			myview.AddSubview(spreadtopodds);

            UILabel spreadbotodds = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Regular), "", UITextAlignment.Center, UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1), 2);
			spreadbotodds.Frame = new CGRect(size.Width - 191, 122, 56, 40);
			spreadbotodds.Layer.CornerRadius = 8;
			spreadbotodds.Layer.MasksToBounds = true;
			spreadbotodds.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
			myview.AddSubview(spreadbotodds);

            UILabel totaltopodds = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Regular), "", UITextAlignment.Center, UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1), 2);
			totaltopodds.Frame = new CGRect(size.Width - 131, 76, 56, 40);
			totaltopodds.Layer.CornerRadius = 8;
			totaltopodds.Layer.MasksToBounds = true;
			totaltopodds.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
			myview.AddSubview(totaltopodds);

			UILabel totalbotodds = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Regular), "", UITextAlignment.Center, UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1), 2);
			totalbotodds.Frame = new CGRect(size.Width - 131, 122, 56, 40);
			totalbotodds.Layer.CornerRadius = 8;
			totalbotodds.Layer.MasksToBounds = true;
			totalbotodds.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
			myview.AddSubview(totalbotodds);

			UILabel mltopodds = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Regular), "", UITextAlignment.Center, UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1), 2);
			mltopodds.Frame = new CGRect(size.Width - 71, 76, 56, 40);
			mltopodds.Layer.CornerRadius = 8;
			mltopodds.Layer.MasksToBounds = true;
			mltopodds.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
			myview.AddSubview(mltopodds);

			UILabel mlbotodds = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Regular), "", UITextAlignment.Center, UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1), 2);
			mlbotodds.Frame = new CGRect(size.Width - 71, 122, 56, 40);
			mlbotodds.Layer.CornerRadius = 8;
			mlbotodds.Layer.MasksToBounds = true;
			mlbotodds.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
			myview.AddSubview(mlbotodds);

			UIView logoView = this.getLogoView();
			logoView.Frame = new CGRect(15, 64, 150, 98);
			myview.AddSubview(logoView);

            // One best-odds pair is fetched per market. Each pair feeds two cells: top is true for
            // the away/over side and false for the home/under side.
            VIOddsPair top_spreadbets = getBestOdds(this.thisGame, "spread");
            VIOddsPair top_totalbets = getBestOdds(this.thisGame, "total");
            VIOddsPair top_mlbets = getBestOdds(this.thisGame, "moneyline");

            setupOdds(spreadtopodds, "spread", top_spreadbets, true);
            setupOdds(spreadbotodds, "spread", top_spreadbets, false);
            setupOdds(totaltopodds, "total", top_totalbets, true);
            setupOdds(totalbotodds, "total", top_totalbets, false);
            setupOdds(mltopodds, "moneyline", top_mlbets, true);
            setupOdds(mlbotodds, "moneyline", top_mlbets, false);
            return myview;
        }

        /// <summary>
        /// Fills one odds cell from a best-odds pair. The top flag chooses the top or bottom odds
        /// and their book. From them it builds the two text lines and a PIQManager parlay market
        /// for the side shown. It then styles the cell as selected or not according to CheckBet,
        /// adds a checkmark and a book icon, and covers the cell with a button that places the bet
        /// and restyles the cell. A null pair reaches here safely through the conditional accesses:
        /// comparisons with null are false, and ToString of a null nullable gives empty text.
        /// </summary>
        void setupOdds(UILabel label, string type, VIOddsPair best_odds, bool top)
        {  
            string top_label = "";
            string bottom_label = "";
            SAOBookObject thisbook = new SAOBookObject();
            SAOOdds theseOdds = new SAOOdds();
            SAOParlayMarket thisMarket = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
            if(top){
                thisbook = best_odds?.topBook;
                theseOdds = best_odds?.top;
                // This default text is replaced in each branch for the three known types. It
                // remains only for a type not listed below.
                top_label = best_odds?.top?.value.ToString() ?? "";

                // Moneyline shows the price with an explicit plus when it is positive, and "ML" as
                // the caption. For example, an away price of 150 gives "+150" over "ML", and -120
                // stays "-120".
                if (type.Equals("moneyline"))
                {
                    if (best_odds?.top?.away > 0)
                    {
                        top_label = "+" + (best_odds?.top?.away).ToString();
                    }
                    else
                    {
                        top_label = (best_odds?.top?.away).ToString();
                    }
                    bottom_label = "ML";
                    thisMarket = ZenteTec.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, thisbook?.name, best_odds?.top, "away");
                }
                else if (type.Equals("spread"))
                {
                    // Spread shows the line, signed by which side is favored, with the side's
                    // price as the caption. A zero line shows "Even". For example, a value of 3.5
                    // with favorite "away" gives "-3.5" in the top cell.
                    if (best_odds?.top?.value == 0)
                    {
                        top_label = "Even";
                    }
                    else if (best_odds?.top?.favorite.Equals("away") == true)
                        top_label = "-" + best_odds?.top?.value;
                    else
                        top_label = "+" + best_odds?.top?.value;

                    bottom_label = (best_odds?.top?.away).ToString() ?? "";
                    thisMarket = ZenteTec.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, thisbook?.name, best_odds?.top, "away");
                }
                else if (type.Equals("total"))
                {
                    // Total shows "o" and the line, with the over price as the caption, and a plus
                    // is added for positive prices. For example, value 45.5 with over price -110
                    // gives "o45.5" over "-110".
                    if (best_odds?.top?.value == 0)
                    {
                        top_label = "Even";
                    }
                    else
                    {
                        top_label = "o" + best_odds?.top?.value;
                    }
                    if (best_odds?.top?.over > 0)
                    {
                        bottom_label = "+" + best_odds?.top?.over;
                    }
                    else
                    {
                        bottom_label = (best_odds?.top?.over).ToString() ?? "";
                    }
                    thisMarket = ZenteTec.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, thisbook?.name, best_odds?.top, "over");
                }
            }
            else
            {
                // The bottom row mirrors the top branch using the bottom odds and book, with home
                // instead of away and under instead of over. Its markets are created for the
                // "home" or "under" side.
                theseOdds = best_odds?.bottom;
                thisbook = best_odds?.bottomBook;

                if (type.Equals("moneyline"))
                {
                    if (best_odds?.bottom?.home > 0)
                    {
                        top_label = "+" + (best_odds?.bottom?.home).ToString();
                    }
                    else
                        top_label = (best_odds?.bottom?.home).ToString() ?? "";

                    bottom_label = "ML";
                    thisMarket = ZenteTec.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, thisbook?.name, best_odds?.bottom, "home");
                }
                else if (type.Equals("spread"))
                {
                    if (best_odds?.bottom?.value == 0)
                    {
                        top_label = "Even";
                    }
                    else if (best_odds?.bottom?.favorite.Equals("home") == true)
                        top_label = "-" + best_odds?.bottom?.value;
                    else
                        top_label = "+" + best_odds?.bottom?.value;
                    bottom_label = (best_odds?.bottom?.home).ToString() ?? "";
                    thisMarket = ZenteTec.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, thisbook?.name, best_odds?.bottom, "home");
                }
                else if (type.Equals("total"))
                {
                    if (best_odds?.bottom?.value == 0)
                    {
                        top_label = "Even";
                    }
                    else
                    {
                        top_label = "u" + best_odds?.bottom?.value;
                    }
                    if (best_odds?.bottom?.under > 0)
                    {
                        bottom_label = "+" + best_odds?.bottom?.under;
                    }
                    else
                    {
                        bottom_label = (best_odds?.bottom?.under).ToString() ?? "";
                    }
                    thisMarket = ZenteTec.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), thisGame, thisbook?.name, best_odds?.bottom, "under");
                }
            }
            // An 8×8 checkmark in the top-right corner of the 56×40 cell, visible only while the
            // market is in the bet slip.
            UIImageView totalTopCheck = new UIImageView();
            totalTopCheck.UserInteractionEnabled = false;
            totalTopCheck.Image = UIImage.FromBundle("green_checkmark");
    		totalTopCheck.Frame = new CGRect(46, 2, 8, 8);
    		totalTopCheck.Hidden = true;
    		label.AddSubview(totalTopCheck);


            // Styling follows PIQManager's current bet state for this market, so a rebuilt cell
            // shows markets that were already added as selected.
            if(ZenteTec.PIQManager.Manager.CheckBet(thisMarket)){
                label.BackgroundColor = Constants.Color.SAODarkTabColor;
                label.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
    			label.Layer.BorderWidth = 1;
                label.AttributedText = GetAttributedOddsString(top_label, bottom_label, true);
    			totalTopCheck.Hidden = false;
            }
            else{
			    label.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
				label.Layer.BorderColor = UIColor.Clear.CGColor;
				label.Layer.BorderWidth = 0;
                label.AttributedText = GetAttributedOddsString(top_label, bottom_label);
    			totalTopCheck.Hidden = true;
            }
            UIImageView image1 = new UIImageView();
			// The book icon comes from the image cache by the book's icon key, taking the first
			// match. On a miss with a non-null key, a blank image is shown and the real icon is
			// loaded on a background task into the same image view. A null book gives no match and
			// no load.
			List<SAOBookIconImage> allBookImages = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(thisbook?.icon)).ToList<SAOBookIconImage>();
			if (allBookImages.Count > 0)
			{
				image1.Image = allBookImages[0].book;
			}
			else
			{
				if (thisbook?.icon != null)
				{
					image1.Image = new UIImage();
					Task.Run(() =>
					{
						SAOImageManager.Instance.getBookIcon(image1, thisbook?.icon);
					});
				}
			}
            image1.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, thisbook?.color, 1);
            // A 14×14 icon in the bottom-right of the cell, below the checkmark.
            image1.Frame = new CoreGraphics.CGRect(42, 26, 14, 14);
            label.AddSubview(image1);
            UIButton button = new UIButton();
            // UILabel ignores touches by default. Enabling interaction lets the full-size button
            // added below receive taps.
            label.UserInteractionEnabled = true;
            button.Frame = new CGRect(0, 0, 56, 40);
            // After HandleBetClick, the bet state is read again and the cell is restyled from the
            // result. The cell therefore shows what the manager holds, rather than assuming the
            // click toggled it. The text lines captured here are the ones built when the cell was
            // created.
            button.TouchUpInside += (sender, e) => {
                AppHelper.HandleBetClick(thisMarket);
                if(ZenteTec.PIQManager.Manager.CheckBet(thisMarket)){
                    label.BackgroundColor = Constants.Color.SAODarkTabColor;
                    label.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
                    label.Layer.BorderWidth = 1;
                    label.AttributedText = GetAttributedOddsString(top_label, bottom_label, true);
                    totalTopCheck.Hidden = false;
                    return;
                }
			    label.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
				label.Layer.BorderColor = UIColor.Clear.CGColor;
				label.Layer.BorderWidth = 0;
                label.AttributedText = GetAttributedOddsString(top_label, bottom_label);
                totalTopCheck.Hidden = true;
            };
            label.AddSubview(button);
        }

        /// <summary>
        /// Opens the affiliate page for a book by passing the stored odds-compare dictionary, and
        /// the optional odds and side, to a new odds-compare widget view.
        /// </summary>
        void openAffiliatePage(string bookname, SAOOdds theseOdds = null, string side = null)
        {
            SAOOddsCompareWidgetView view = new SAOOddsCompareWidgetView();
            view.openAffiliatePage(bookname, oddsCompareGib, theseOdds, side);
        }

		/// <summary>
		/// Joins the two lines with a newline. The first line is 12-point semibold and the second,
		/// including the newline, is 10-point regular. Selected cells switch the colors to white
		/// and the losing-score color. For example, top "+150" and bottom "ML" make a 7-character
		/// string, with the first style on range (0,4) and the second on (4,3).
		/// </summary>
		public NSMutableAttributedString GetAttributedOddsString(string top, string bottom, bool selected = false)
		{
            NSMutableAttributedString myString3 = new NSMutableAttributedString(top + "\n" + bottom);
            UIStringAttributes firstAttributes = new UIStringAttributes
            {
                ForegroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "191B36", 1),
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold),
            };
            UIStringAttributes secondAttributes = new UIStringAttributes
            {
                ForegroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1),
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular),
            };
            if(selected){
                firstAttributes.ForegroundColor = UIColor.White;
                secondAttributes.ForegroundColor = Constants.Color.SAOLosingScore;
            }

            // SetAttributes replaces rather than merges, so each range gets exactly one of the two
            // attribute sets.
            myString3.SetAttributes(
                firstAttributes.Dictionary,
                new NSRange(0, top.Length));
            myString3.SetAttributes(
                secondAttributes.Dictionary,
                new NSRange(top.Length, myString3.Length - top.Length));
            return myString3;
		}

		/// <summary>
		/// Chooses the current odds list for the market type and asks DataManager for the best pair
		/// across all books. Any type other than the three names gives an empty new VIOddsPair.
		/// </summary>
		VIOddsPair getBestOdds(SAOGame game, string type)
		{
            VIOddsPair bestOdds = new VIOddsPair();
            if (type.Equals("moneyline"))
			{
				bestOdds = DataManager.Manager.getBestOddsList(game?.odds?.current?.moneyline,DataManager.Manager.allBooksList,"moneyline");
			}
			if (type.Equals("spread"))
			{
                bestOdds = DataManager.Manager.getBestOddsList(game?.odds?.current?.spread, DataManager.Manager.allBooksList, "spread");
			}
			if (type.Equals("total"))
			{
                bestOdds = DataManager.Manager.getBestOddsList(game?.odds?.current?.total, DataManager.Manager.allBooksList, "total");
            }
            return bestOdds;
		}

		/// <summary>
		/// Builds a 150×98 block with the away team on the top row and the home team on the bottom
		/// row, 46 points apart. Each row has a 32-point logo at the left, then a small hashtag
		/// line and a bold mascot line starting at x 40.
		/// </summary>
		UIView getLogoView()
		{
			UIView myview = new UIView();
			myview.Frame = new CGRect(0, 0, 150, 98);
			myview.BackgroundColor = UIColor.Clear;
            UIImageView away_logo = new UIImageView();
            UIImageView home_logo = new UIImageView();
			// A logo is added only when its URL is set. It comes from the cache when a team image
			// with the same URL exists. Otherwise a blank image is shown and filled by a
			// background load.
			if (thisGame?.away?.logo != null)
			{
                List<SAOTeamImage> allTeamImages = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(thisGame.away.logo)).ToList<SAOTeamImage>();
                if (allTeamImages.Count > 0)
                {
                    away_logo.Image = allTeamImages[0].image;
                }
                else
                {
                    away_logo.Image = new UIImage();
                    Task.Run(() =>
                    {
                        SAOImageManager.Instance.getTeamData(thisGame.away.logo, away_logo);
                    });
                }
                away_logo.Frame = new CGRect(0, 16, 32, 32);
                myview.AddSubview(away_logo);
			}

            if (thisGame?.home?.logo != null)
            {
                List<SAOTeamImage> allTeamImages = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(thisGame.home.logo)).ToList<SAOTeamImage>();
                if (allTeamImages.Count > 0)
                {
                    home_logo.Image = allTeamImages[0].image;
                }
                else
                {
                    home_logo.Image = new UIImage();
                    Task.Run(() =>
                    {
                        SAOImageManager.Instance.getTeamData(thisGame.home.logo, home_logo);
                    });
                }
                home_logo.Frame = new CGRect(0, 16 + 46, 32, 32);
                myview.AddSubview(home_logo);
            }

            UILabel hashtag1label = new UILabel();
            hashtag1label.Text = thisGame?.away?.hashtag;
			hashtag1label.Frame = new CGRect(40, 15, 100, 14);
			hashtag1label.TextColor = Constants.Color.EBDarkText;
			hashtag1label.TextAlignment = UITextAlignment.Left;
			hashtag1label.TextColor = UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1);
			hashtag1label.Font = UIFont.SystemFontOfSize(10);
			myview.AddSubview(hashtag1label);

			UILabel mascot1label = new UILabel();
			mascot1label.Text = thisGame?.away?.mascot;
			mascot1label.Frame = new CGRect(40, 15 + 14, 100, 20);
            mascot1label.TextColor = Constants.Color.EBDarkText;
            mascot1label.TextAlignment = UITextAlignment.Left;
			mascot1label.Font = UIFont.BoldSystemFontOfSize(14);
			mascot1label.TextColor = UIColorExtensions.FromHexString(UIColor.Clear, "191B36", 1);
			myview.AddSubview(mascot1label);

			UILabel hashtag1label_copy = new UILabel();
			hashtag1label_copy.Text = thisGame?.home?.hashtag;
			hashtag1label_copy.Frame = new CGRect(40, 61, 100, 14);
			hashtag1label_copy.TextColor = Constants.Color.EBDarkText;
			hashtag1label_copy.TextAlignment = UITextAlignment.Left;
			hashtag1label_copy.TextColor = UIColorExtensions.FromHexString(UIColor.Clear, "767679", 1);
			hashtag1label_copy.Font = UIFont.SystemFontOfSize(10);
			myview.AddSubview(hashtag1label_copy);

			UILabel mascot1label_copy = new UILabel();
			mascot1label_copy.Text = thisGame?.home?.mascot;
			mascot1label_copy.Frame = new CGRect(40, 15 + 14 + 46, 100, 20);
			mascot1label_copy.TextColor = Constants.Color.EBDarkText;
			mascot1label_copy.TextAlignment = UITextAlignment.Left;
			mascot1label_copy.Font = UIFont.BoldSystemFontOfSize(14);
			mascot1label_copy.TextColor = UIColorExtensions.FromHexString(UIColor.Clear, "191B36", 1);
			myview.AddSubview(mascot1label_copy);

			return myview;
		}

		/// <summary>
		/// Builds the picks card, or returns null when there are no premium picks. It has a header,
		/// a horizontal carousel of 150×170 pick cards and a full-width tap area that switches the
		/// tab bar to index 3. Users without product 1000 also get an unlock button, which makes
		/// the card 290 points tall instead of 240 and moves the carousel down.
		/// </summary>
		UIView getPicksView(CGSize size)
		{
            if(premiumPicks == null || premiumPicks.Count == 0){
                return null;
            }
            UIView picksView = new UIView();
            picksView.Frame = new CGRect(0, 0, size.Width, 240);
            picksView.BackgroundColor = UIColor.White;
            UIButton viewallbutton = new UIButton();
            viewallbutton.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
            viewallbutton.SetTitle("View All Picks", UIControlState.Normal);
            viewallbutton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            viewallbutton.TitleLabel.Font = UIFont.SystemFontOfSize(12);
            viewallbutton.Frame = new CGRect(size.Width - 125, 9, 110, 32);
            viewallbutton.Layer.CornerRadius = 8;
            viewallbutton.Layer.MasksToBounds = true;
            picksView.AddSubview(viewallbutton);
            viewallbutton.TouchUpInside += (sender, e) => {
                this.parent.switchTab("$ PICKS");
            };
			UILabel picksviewlabel = AppHelper.getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), "Picks", UITextAlignment.Left, UIColor.Black, 1);
			picksviewlabel.Frame = new CGRect(15, 0, 200, 50);
			picksView.AddSubview(picksviewlabel);

			UIScrollView scrollView = new UIScrollView();
			scrollView.Frame = new CGRect(0, 48, picksView.Frame.Size.Width, 170);
			scrollView.ShowsHorizontalScrollIndicator = false;
			picksView.AddSubview(scrollView);
            // Cards start 15 points in and advance by 150 plus a 12-point gap. With three picks, x
            // goes 15, 177, 339 and ends at 501.
            float x = 15;
			foreach (var pick in premiumPicks)
			{
				UIView pickView = this.getPremiumPickView(pick);
				pickView.Frame = new CGRect(x, 0, 150, 170);

				scrollView.AddSubview(pickView);
                x = x + 150 + 12;
			}
            // Adding 3 to the final x turns the last 12-point gap into a 15-point trailing margin.
            // For three picks, the content width is 504 and the last card ends at 489.
            scrollView.ContentSize = new CGSize(x + 3, 170);
            UIButton seemorebutton = new UIButton();
			// Placed against the 240-point height because the unsubscribed branch enlarges the
			// card only after this point.
			seemorebutton.Frame = new CGRect(0, picksView.Frame.Size.Height - 50, picksView.Frame.Size.Width, 50);
			picksView.AddSubview(seemorebutton);
            seemorebutton.TouchUpInside += (sender, e) => {
                ((AppDelegate)UIApplication.SharedApplication?.Delegate).tabBarController.switchTab(3);
            };
            if(!DataManager.Manager.hasProductWithId(1000))
            {
                // The extra 50 points fit a 40-point unlock button at y 48. The carousel then
                // moves to y 100 and ends at 270.
                picksView.Frame = new CGRect(0, 0, size.Width, 290);
                SAOIAPManager sao_iap = (SAOIAPManager)((AppDelegate)UIApplication.SharedApplication?.Delegate).iapManager;
                UIButton buyButton = new UIButton();
                buyButton.SetBackgroundColor(UIColorExtensions.FromHexString(UIColor.Clear, "58BD57", 1));
                // Fallback text used when the monthly product is not loaded. Once it is loaded,
                // the product's own Price is shown instead.
                var unlockString = "UNLOCK FOR $69.99/MONTH";
                if (sao_iap?.sao_core_1month != null)
                {
                    unlockString = "UNLOCK FOR $" + sao_iap.sao_core_1month.Price?.ToString() + "/MONTH";
                }
                buyButton.SetTitle(unlockString, UIControlState.Normal);
                buyButton.SetTitleColor(UIColor.White, UIControlState.Normal);
		        buyButton.Layer.CornerRadius = 8;
		        buyButton.Layer.MasksToBounds = true;
                buyButton.Frame = new CGRect(15, 48, picksView.Frame.Size.Width - 30, 40);
                picksView.AddSubview(buyButton);
                buyButton.TouchUpInside += (sender, e) => {
                    buyCTAProduct();
                };
                scrollView.Frame = new CGRect(0, 100, picksView.Frame.Size.Width, 170);
            }
            return picksView;
		}

		/// <summary>
		/// Builds one 150×170 pick card with an avatar, the author name on two lines and the event
		/// line at the bottom. Users with product 1000 see the pick title and can tap the card to
		/// open it with showPremiumPick. Others see a blurred placeholder with a lock image, and a
		/// tap presents the premium screen modally.
		/// </summary>
		UIView getPremiumPickView(SAOPremiumPick pick)
		{
			UIView myview = new UIView();
			myview.Frame = new CGRect(0, 0, 150, 170);
			myview.BackgroundColor = UIColor.White;
            myview.Layer.BorderWidth = 1;
			myview.Layer.BorderColor = UIColorExtensions.FromHexString(UIColor.Clear, "f0f0f0", 1).CGColor;
			myview.Layer.CornerRadius = 5;
			myview.Layer.ShadowColor = UIColorExtensions.FromHexString(UIColor.Clear, "001D3E", 1).CGColor;
			myview.Layer.ShadowOffset = new CGSize(0, -3);
			myview.Layer.ShadowOpacity = 0.1f;
			myview.Layer.ShadowRadius = 3.0f;

            UIButton viewbutton = new UIButton();
            // The card's frame origin is still 0,0 here, so this button covers the whole card in
            // the card's own coordinates. It is added only in the subscribed branch.
            viewbutton.Frame = myview.Frame;
            viewbutton.TouchUpInside += (sender, e) => {
                showPremiumPick(pick);
            };

            UIImageView sendericon = new UIImageView();
			// A corner radius of half the 42-point size makes the avatar a circle.
			sendericon.Layer.CornerRadius = 21; sendericon.Layer.MasksToBounds = true; sendericon.Layer.ShouldRasterize = true;
			sendericon.Image = UIImage.FromBundle("img_avatar");
			sendericon.Frame = new CGRect(12, 12, 42, 42);
			myview.AddSubview(sendericon);
			// The avatar comes from the cache by URL. On a miss the bundled placeholder stays
			// while a background load fills the image view.
			List<SAOProfileImage> allProfileImages = SAOImageManager.Instance.allProfileImages.Where(arg => arg.avatar.Equals(pick?.user?.avatar)).ToList<SAOProfileImage>();
			if (allProfileImages.Count > 0)
			{
				sendericon.Image = allProfileImages[0].image;
			}
			else
			{
				sendericon.Image = UIImage.FromBundle("img_avatar");
				Task.Run(() =>
				{
					SAOImageManager.Instance.getProfileData(pick?.user?.avatar,sendericon);
				});
			}
			string myname = pick?.user?.name;
			// Spaces become line breaks so a two-word name fills the two-line label, for example
			// "A B" becomes "A" and "B" on separate lines. A missing name shows empty text.
			myname = myname?.Replace(" ","\n") ?? "";
			UILabel senderNameLabel = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), myname, UITextAlignment.Left, UIColor.Black, 2);
			senderNameLabel.Frame = new CGRect(64, 18, 76, 30);
			myview.AddSubview(senderNameLabel);

            if (DataManager.Manager.hasProductWithId(1000))
            {
                UILabel pickslabel = AppHelper.getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Bold), pick.title, UITextAlignment.Left, UIColor.Black, 4);
                // The title is parsed as HTML and then restyled as 14-point bold. SizeToFit then
                // shrinks the label to the text, within the given 126-point width.
                pickslabel.AttributedText = GetAttributedTitleStringFromHtml(pick.title);
                pickslabel.Frame = new CGRect(12, 66, 126, 70);
                pickslabel.SizeToFit();
                myview.AddSubview(pickslabel);
                // Added after the title so the button is on top and receives taps across the whole
                // card.
                myview.AddSubview(viewbutton);
            }
            else
			{
				var blurredImageView = new UIImageView();
				blurredImageView.Image = UIImage.FromBundle("blurred_content");
				blurredImageView.Frame = new CGRect(12, 66, 126, 70);
				myview.AddSubview(blurredImageView);

                var lockedImageView = new UIImageView();
                lockedImageView.Image = UIImage.FromBundle("locked_pick");
                // A 71-point lock image at x 39.5 is centered in the 150-point card.
                lockedImageView.Frame = new CGRect(39.5, 76, 71, 50);
                myview.AddSubview(lockedImageView);

                UIButton lockedbutton = new UIButton();
                lockedbutton.Frame = myview.Frame;
                myview.AddSubview(lockedbutton);
				lockedbutton.TouchUpInside += (sender, e) => {
					SAOPremiumCore vc = new SAOPremiumCore();
					parent.PresentModalViewController(vc, true);
				};
			}

            var eventstring = "";
            // The "away @ home" line is built only when both teams exist. It uses mascots, except
            // for CFB and NCAAB, which use city names. A missing name becomes empty text.
            if(pick?.market?.meta?.@event?.away != null && pick?.market?.meta?.@event?.home != null){
                var awaymascot = pick?.market?.meta?.@event?.away?.mascot == null ? "" : pick?.market?.meta?.@event?.away?.mascot;
                var homemascot = pick?.market?.meta?.@event?.home?.mascot == null ? "" : pick?.market?.meta?.@event?.home?.mascot;
                if(DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB){
                    awaymascot = pick?.market?.meta?.@event?.away?.city == null ? "" : pick?.market?.meta?.@event?.away?.city;
                    homemascot = pick?.market?.meta?.@event?.home?.city == null ? "" : pick?.market?.meta?.@event?.home?.city;
                }
				eventstring = awaymascot + " @ " + homemascot;
			}

			UILabel categorylabel = AppHelper.getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), eventstring, UITextAlignment.Left, UIColor.Black, 4);
			categorylabel.Frame = new CGRect(12, 140, 126, 20);
			myview.AddSubview(categorylabel);

			return myview;
		}

        /// <summary>
        /// Shows one pick in a popup on the main thread. A full-screen translucent button is laid
        /// over the parent view, and tapping it only hides it. On that button sits a rounded table
        /// holding just this pick. The table is first laid out as tall as the screen allows, then
        /// resized to its content and centered.
        /// </summary>
        public void showPremiumPick(SAOPremiumPick thispick)
        {
            parent.BeginInvokeOnMainThread(() => {
                UIButton bg_view = new UIButton();
                bg_view.Frame = parent.View.Frame;
                bg_view.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 120);
                // The overlay is hidden, not removed, so it stays in the parent's view tree after
                // dismissal.
                bg_view.TouchUpInside += (sender, e) => {
                    bg_view.Hidden = true;
                };
                if (premiumPicks != null)
                {
                    List<SAOPremiumPick> myPicks = new List<SAOPremiumPick>();
                    myPicks.Add(thispick);
                    if (myPicks != null && myPicks.Count > 0)
                    {
                        var uitableview = new UITableView();
                        var datasource = new PIQExpertPicksTableDataSource(myPicks, null,false);
                        uitableview.Source = datasource;
                        uitableview.ReloadData();
                        bg_view.AddSubview(uitableview);
                        parent.View.AddSubview(bg_view);
                        uitableview.Frame = new CGRect(10, 100, parent.View.Frame.Size.Width - 20, parent.View.Frame.Size.Height - 200);
                        uitableview.Layer.CornerRadius = 5;
                        uitableview.Layer.MasksToBounds = true;
                        // Each row's cell is requested once before the second reload, so the
                        // table's ContentSize and the data source's rowHeights can be read right
                        // after.
                        for (int i = 0; i < myPicks.Count; i++)
                        {
                            uitableview.Source.GetCell(uitableview, NSIndexPath.FromRowSection(i, 0));
                        }
                        uitableview.ReloadData();
                        // Height rules: the default is 300. When rowHeights has entries, the
                        // content height minus 10 is used. Anything under 100 becomes 250.
                        float height = 300;
                        if (datasource.rowHeights != null && datasource.rowHeights.Count > 0)
                        {
                            height = (float)uitableview.ContentSize.Height - 10;
                        }
                        if (height < 100)
                        {
                            height = 250;
                        }
                        // Tall content is capped at the parent height minus 300 and placed at y
                        // 150. Anything shorter is centered. For example, in an 800-point parent
                        // the cap is 500, and a 420-point table is placed at y 190.
                        if (height > parent.View.Frame.Size.Height - 300)
                        {
                            uitableview.Frame = new CGRect(10, 150, parent.View.Frame.Size.Width - 20, parent.View.Frame.Size.Height - 300);
                        }
                        else
                        {
                            uitableview.Frame = new CGRect(10, (parent.View.Frame.Size.Height / 2) - (height / 2), parent.View.Frame.Size.Width - 20, height);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Builds the PropCast card. It returns null when the preferred sport is not among the prop
        /// sports, the game has no player props, or the first stat group is empty. Props are
        /// grouped by stat and only the first group is shown, trimmed to 3 entries, while the data
        /// source still receives the full prop list.
        /// </summary>
        UIView getPropcastView(CGSize size){
            List<Sport> selectedSports = DataManager.Manager.SAOPropSports.Where(arg => arg.Id == DataManager.Manager.PreferredSport.Id).ToList<Sport>();
            if (selectedSports.Count == 0)
            {
                return null;
            }
            UIView myview = new UIView
			{
				Frame = new CGRect(0, 0, size.Width, 365),
				BackgroundColor = UIColor.White,
                Layer =
                {
                    CornerRadius = 14,
                    MasksToBounds = true,
                },
            };
            UIButton viewallbutton = new UIButton();
			viewallbutton.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "A4A4AA", 0.15f);
			viewallbutton.SetTitle("View All Props", UIControlState.Normal);
			viewallbutton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			viewallbutton.TitleLabel.Font = UIFont.SystemFontOfSize(12);
			viewallbutton.Frame = new CGRect(size.Width - 125, 9, 110, 32);
			viewallbutton.Layer.CornerRadius = 8;
			viewallbutton.Layer.MasksToBounds = true;
			myview.AddSubview(viewallbutton);
			viewallbutton.TouchUpInside += (sender, e) => {
				this.parent.switchTab("PROPS");
			};
            var propcastImageView = new UIImageView();
            propcastImageView.TintColor = Constants.Color.SAOLightAccent;
            propcastImageView.Image = UIImage.FromBundle("propcast_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            // The icon and arrow are positioned against the initial 365-point height. The card is
            // resized to fit its table later, and with MasksToBounds they show only where the card
            // stays that tall.
            propcastImageView.Frame = new CGRect(15, myview.Frame.Size.Height - 39, 28, 28);
            myview.AddSubview(propcastImageView);

            UILabel pclabel = AppHelper.getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), "PropCast", UITextAlignment.Left, UIColor.Black,1);
            pclabel.Frame = new CGRect(15, 0, 300, 50);
            myview.AddSubview(pclabel);

			var viewseemoreimageview = new UIImageView();
			viewseemoreimageview.Image = UIImage.FromBundle("arrow_right");
			viewseemoreimageview.Frame = new CGRect(myview.Frame.Size.Width - 20, myview.Frame.Size.Height - 30, 5, 10);
			myview.AddSubview(viewseemoreimageview);

			var sentProps = new List<List<SAOOdds>>();
            var allSentProps = new List<List<SAOOdds>>();
            var propList = new List<SAOOdds>();
			SAOMatchupsPlayerPropsTableDataSource ds = null;

			if (thisGame?.odds?.player_props != null)
			{
                propList = thisGame?.odds?.player_props;
                // GroupBy keeps the order in which each stat first appears, so the group shown
                // belongs to the first prop's stat.
                allSentProps = propList.GroupBy(p => p.stat)
									   .Select(grp => grp.ToList())
									   .ToList();
				if (ds == null)
				{
                    ds = new SAOMatchupsPlayerPropsTableDataSource(this.parent, theseBooks);
				}
                if(allSentProps != null && allSentProps.Count > 0){
                    if(allSentProps[0] != null && allSentProps[0].Count > 0){
                        var firstGroup = allSentProps[0];
                        // Only the first three props of that group are kept, both in the list
                        // shown and in allSentProps.
                        if(firstGroup.Count > 3){
                            firstGroup = firstGroup.GetRange(0,3).ToList();
                            allSentProps[0] = firstGroup;
                        }
                        sentProps.Add(firstGroup);
                    }
                    else{
                        return null;
                    }
                }
                else{
                    return null;
                }
			}
            else{
                return null;
            }
			var tableview = new UITableView();
			tableview.Frame = new CGRect(0, 44, size.Width, 270);
			ds.thisGame = thisGame;
            ds.allProps = propList;
			ds.propList = sentProps;
			tableview.Source = ds;
			tableview.ReloadData();
            // After ReloadData the table is resized to its content height, and the card becomes
            // that height plus the 44-point header. setup then pins this final frame height.
            tableview.Frame = new CGRect(0, 44, size.Width, tableview.ContentSize.Height);
            myview.Frame = new CoreGraphics.CGRect(0, 0, size.Width, 44 + tableview.Frame.Size.Height);
            myview.AddSubview(tableview);
            return myview;
        }

        /// <summary>
        /// Parses an HTML string into attributed text, with null treated as empty. It then
        /// overwrites the attributes on the whole range with 14-point bold, so only the HTML's text
        /// and line structure remain, not its colors, fonts or links.
        /// </summary>
        public static NSAttributedString GetAttributedTitleStringFromHtml(string html)
        {
            NSError err = null;
            if (html == null)
            {
                html = "";
            }
            // The string is encoded as Unicode data so the HTML reader gets bytes in a known
            // encoding.
            NSMutableAttributedString myString3 = new NSMutableAttributedString(new NSAttributedString(NSData.FromString(html, NSStringEncoding.Unicode),
                                                        new NSAttributedStringDocumentAttributes
                                                        {
                                                            DocumentType = NSDocumentType.HTML
                                                        }, ref err));
            UIStringAttributes attributes = new UIStringAttributes
            {
                Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold),
            };
            myString3.SetAttributes(
                attributes.Dictionary,
                new NSRange(0, myString3.Length));
            return myString3;
        }
    }
}
