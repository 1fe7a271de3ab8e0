/*
 * Drives an iOS screen of expert betting picks for a chosen sport. It has Picks, Futures and
 * Parlays tabs, a paywall roadblock and an optional bet slip. ViewDidLoad builds the controls and
 * picks the sportsbook; ViewDidAppear, the sport buttons and changeSport start getData on a worker
 * task. getData fetches picks, parlay markets and parlays, then on the main thread rebuilds the
 * table sources, chooses between picks and roadblock, and builds the parlay editor. Bet slip
 * visibility depends on owning product 1000, the legal-state check against oddsCompareGib and the
 * open tab, and is recomputed during layout, on appearance and in the tab handlers.
 */
using System;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using System.Collections.Generic;
using StoreKit;
using UIKit;
using Foundation;
using CoreGraphics;
using System.Threading.Tasks;
using ZenteTec;
using System.Net;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using UserNotifications;
using Force.DeepCloner;
using System.Collections.Concurrent;
using OneSignalSDK.DotNet;

namespace VelriDor
{
    /// <summary>
    /// Controller whose fields hold the views, data lists and filter state shared by layout,
    /// loading and button handlers; most views are created at field initialization and only sized
    /// later in ViewDidLayoutSubviews.
    /// </summary>
    public class SAOPremiumView : RGViewController
    {
        /// <summary>
        /// Persistent settings store, read for the saved STATE value in every legal-state check and
        /// for the FAVORITES_PICKS_NOTIFICATION_SHOWN flag that keeps the push prompt hidden once
        /// answered.
        /// </summary>
        protected readonly ISettingsManager SettingsManager = new SettingsManager(); 
        /// <summary>
        /// Most recent progress HUD; ShowHUD replaces it on each call, so every later Hide reaches
        /// only the latest one.
        /// </summary>
        private MTMBProgressHUD hud;
        UIView header = new UIView();
        /// <summary>
        /// Horizontal strip of sport buttons; its content width is the sum of the button widths
        /// computed in ViewDidLoad.
        /// </summary>
        UIScrollView sportsScroll = new UIScrollView();
        /// <summary>
        /// Underline under the selected sport button, moved whenever the selection changes.
        /// </summary>
        UIView currentSportSelection = new UIView();
        /// <summary>
        /// Buttons kept in the same order as DataManager.Manager.SAOPremiumSports, so index i in
        /// one matches index i in the other in every selection loop.
        /// </summary>
        List<UIButton> sportsButtons = new List<UIButton>();
        UIView line = new UIView();

        /// <summary>
        /// Main picks table; its source is replaced, not updated, by refresh, filterBets and
        /// getData.
        /// </summary>
        public UITableView picksTable;
        UITableView futuresTable;
        UITableView parlaysTable;
        /// <summary>
        /// Picks for the Picks tab, filled by getPremium from the request whose second argument is
        /// false; filtering and the free-only roadblock check always work on deep clones of it.
        /// </summary>
        List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
        /// <summary>
        /// Picks for the Futures tab, filled by getPremium from the request whose second argument
        /// is true.
        /// </summary>
        List<SAOPremiumPick> futuresPicks = new List<SAOPremiumPick>();
        SAOExpertPicksTableDataSource picksDataSource;
        SAOExpertPicksTableDataSource futuresDataSource;
        /// <summary>
        /// Games collection handed to each table source; getData appends the event of every loaded
        /// pick to myData.data.
        /// </summary>
        SAOScoresData myData = new SAOScoresData();
        /// <summary>
        /// Latest parlays response; its Data list seeds getAllPicks for the parlay editor.
        /// </summary>
        ParlayResponse parlayData = new ParlayResponse();
        /// <summary>
        /// Empty-state view shown inside mainPicks when the pick list built by getData has no
        /// entries.
        /// </summary>
        UIView no_picks_view = new UIView();

        /// <summary>
        /// Odds panel created lazily by the first showOdds call and reused afterwards.
        /// </summary>
        public SAOPremiumPickOdds oddsView;
        /// <summary>
        /// Editor table shared by every showEditView call, which gives it a new source and adds it
        /// to parlaysView again.
        /// </summary>
        public UITableView parlayEditTable = new UITableView();
        UIView editView = new UIView();

        UIButton loginButton = new UIButton();
        /// <summary>
        /// Paywall covering the picks area; setupRoadblock fills it once, and refresh and getData
        /// show or hide it.
        /// </summary>
        UIView roadBlock = new UIView();

        UIImageView header_logo = new UIImageView();

        UIStackView stackView = new UIStackView();
        UIScrollView scrollView = new UIScrollView();
        UIButton buyButton = new UIButton();
        /// <summary>
        /// Purchase manager taken from the app delegate when the controller is constructed;
        /// setupRoadblock reads the weekly, monthly and six-month products from it.
        /// </summary>
        SAOIAPManager iapManager = ((AppDelegate)UIApplication.SharedApplication.Delegate).iapManager;
        /// <summary>
        /// Monthly product bought by the middle roadblock button; when null that button starts no
        /// purchase.
        /// </summary>
        public StoreKit.SKProduct currentCTA;
        public StoreKit.SKProduct sixMonthCTA;
        public StoreKit.SKProduct weeklyCTA;
        UILabel price_label = new UILabel();
        UILabel get_access_label = new UILabel();
        UIView cta_background = new UIView();
        UIButton weeklyBuyButton = new UIButton();
        UIButton sixMonthBuyButton = new UIButton();
 
        /// <summary>
        /// Sportsbook used for parlays, the parlay editor and the export link; chosen in
        /// ViewDidLoad and changed from the book sheet.
        /// </summary>
        SAOBookObject currentBook = new SAOBookObject();
        UIButton parlayBookButton = new UIButton();

        UIView mainPicks = new UIView();
        UIView futuresPicksView = new UIView();
        UIView parlaysView = new UIView();
        UIView notificationsView = new UIView();
        UILabel titleLabel = new UILabel();
        UILabel messageLabel = new UILabel();
        UIButton enableButton = new UIButton();
        UIButton notNowButton = new UIButton();
        UIButton notificationsButton = new UIButton();
        UIImageView pushTutorialBubble = new UIImageView();
        UIButton dismissBubbleButton = new UIButton();
        /// <summary>
        /// Becomes true once the push prompt is answered, the bell is tapped, or the saved flag is
        /// read in ViewDidLoad; while false and push is not authorized, layout keeps the prompt
        /// visible.
        /// </summary>
        private bool hasShownPushMessage;
        /// <summary>
        /// Push authorization read once in ViewDidLoad; layout and the enable button branch on it.
        /// </summary>
        private UNAuthorizationStatus pushStatus;

        /// <summary>
        /// Makes ViewDidAppear call setupRoadblock only on the first appearance.
        /// </summary>
        bool needsSetup = true;
        bool firstTime = true;
        string scroll_id;
        /// <summary>
        /// Set by changeSport, which starts its own getData, so the next ViewDidAppear skips
        /// loading and then clears the flag.
        /// </summary>
        bool comingfromchange = false;
        UIButton filterButton = new UIButton();
        UIButton filterExpertButton = new UIButton();
        UIView filterBG = new UIView();
        UIButton moreButton = new UIButton();
        UIButton myGamesButton = new UIButton();
        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }
        /// <summary>
        /// Active bet-type and expert filters; "All" means no filtering, and refresh and getData
        /// reset both to "All".
        /// </summary>
        string currentBetType = "All";
        string currentExpert = "All";
        UILabel favoritesBadge = new UILabel(); 

        /// <summary>
        /// Created only after checkGib finishes in ViewDidLoad, so it is null during earlier layout
        /// and appearance passes; every use checks for null first.
        /// </summary>
        PIQBetSlipView betSlipView;
        /// <summary>
        /// Serializer settings shared by both JSON reads, resolving property names in camel case.
        /// </summary>
        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };
        /// <summary>
        /// Token for the FAVORITE notification subscription added in ViewDidLoad.
        /// </summary>
        private Foundation.NSObject observer3;
        /// <summary>
        /// Set when a signed-out user has free picks but is shown the roadblock; cleared at the
        /// start of each getData.
        /// </summary>
        bool showingLogin;
        UIButton mainPicksButton = new UIButton();
        UIButton futuresButton = new UIButton();
        UIButton parlaysButton = new UIButton();
        UIView typeBG = new UIView();
        /// <summary>
        /// Blocking GET of the odds-compare configuration, so it is called off the main thread, as
        /// ViewDidLoad does with Task.Run. The body is parsed into oddsCompareGib only when it does
        /// not contain the text error, and any exception leaves the previous value, initially null,
        /// in place.
        /// </summary>
        public void checkGib() {
            var request = (HttpWebRequest)WebRequest.Create ("https://geotargets.example/odds-compare.json");

            request.ContentType = "application/json";
            request.Method = "GET";
           
            try
            {
                using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    var responseString = reader.ReadToEnd();
                    if (!responseString.Contains("error"))
                    {
                        oddsCompareGib = JsonConvert.DeserializeObject<global::System.Collections.Generic.Dictionary<string,JallaTra.Core.Models.SAOGibObject>>(responseString, DefaultSerializerSettings);
                    }
                }
            }catch(Exception) {
            }
        }
        /// <summary>
        /// Keyed configuration passed to AppHelper.isLegalState with the saved STATE; the result
        /// decides whether the bet slip is shown and how tall the odds panel is.
        /// </summary>
        Dictionary<string, SAOGibObject> oddsCompareGib;
        public SAOPremiumView() {
        }
        /// <summary>
        /// Sport resolved by the last ViewDidAppear or changeSport, reused by the book sheet when
        /// it reloads.
        /// </summary>
        Sport thisSport = new Sport();
        /// <summary>
        /// Id of the selected sport; ViewDidLoad replaces the initial 1 with the preferred sport's
        /// id, and the sport buttons and changeSport update it.
        /// </summary>
        public long current_sport = 1;

        /// <summary>
        /// Positions every view from the window's safe area; the body runs only on iOS 11 or later,
        /// so earlier systems keep the provisional frames set in ViewDidLoad.
        /// </summary>
        public override void ViewDidLayoutSubviews() 
        {
            base.ViewDidLayoutSubviews();

            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0)) 
            {
                var safeArea = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
                // Header height is the top inset plus 80: the logo and buttons use the first 40
                // points and the sport strip the next 40. With a top inset of 47 the header is 127
                // points tall and the hairline sits at 126.5.
                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, safeArea.Top + 80);
                line.Frame = new CGRect(0, safeArea.Top + 79.5, View.Frame.Size.Width, .5);

                sportsScroll.Frame = new CGRect(0, safeArea.Top + 40, View.Frame.Size.Width, 40);

                header_logo.Frame = new CGRect((View.Frame.Size.Width/2) - 112.5, (safeArea.Top + 2), 225, 36.33);

                moreButton.Frame = new CGRect(View.Frame.Size.Width - 50, safeArea.Top, 40, 40);
                myGamesButton.Frame = new CGRect(View.Frame.Size.Width - 90, safeArea.Top, 40, 40);
                loginButton.Frame = new CGRect(10, safeArea.Top, 100, 40);

                // The three tab containers start below the header and the 50-point type selector
                // (top + 130) and end 50 points above the bottom inset. With a height of 844, top
                // 47 and bottom 34, each is 844 - 47 - 130 - 34 - 50 = 583 points tall.
                mainPicks.Frame = new CGRect(0, safeArea.Top + 130, View.Frame.Size.Width, View.Frame.Size.Height - safeArea.Top - 130 - safeArea.Bottom - 50);
                parlaysView.Frame = new CGRect(0, safeArea.Top + 130, View.Frame.Size.Width, View.Frame.Size.Height - safeArea.Top - 130 - safeArea.Bottom - 50);
                futuresPicksView.Frame = new CGRect(0, safeArea.Top + 130, View.Frame.Size.Width, View.Frame.Size.Height - safeArea.Top - 130 - safeArea.Bottom - 50);
                futuresTable.Frame = new CGRect(0, 0, View.Frame.Size.Width, futuresPicksView.Frame.Size.Height);

                parlayBookButton.Frame = new CGRect(10, 0, View.Frame.Size.Width - 10, 40);
                typeBG.Frame = new CGRect(0, safeArea.Top + 80, View.Frame.Size.Width, 50);
                mainPicksButton.Frame = new CGRect(10, 10, View.Frame.Size.Width/2 - 10, 30);
                futuresButton.Frame= new CGRect(View.Frame.Size.Width/2, 10, View.Frame.Size.Width/2 - 10, 30);
                filterButton.Frame = new CGRect(10, 0, View.Frame.Size.Width/2 - 10, 40);
                filterExpertButton.Frame = new CGRect(View.Frame.Size.Width/2, 0, View.Frame.Size.Width/2 - 10, 40);
                filterBG.Frame = new CGRect(0, 0, View.Frame.Size.Width, 40);

                // A visible bet slip takes 60 points from the picks table, futures table and
                // roadblock; with the numbers above, the picks table becomes 583 - 40 - 60 = 483
                // instead of 543.
                int betslip_height = 60;
                if(betSlipView?.View==null || betSlipView?.View.Hidden == true ){
                    picksTable.Frame = new CGRect(0, 40, View.Frame.Size.Width, mainPicks.Frame.Size.Height - 40 );
                    roadBlock.Frame = new CGRect(0, safeArea.Top + 80, View.Frame.Size.Width, View.Frame.Size.Height - safeArea.Top - 80 - safeArea.Bottom - 50 );
                    futuresTable.Frame = new CGRect(0, 0, View.Frame.Size.Width, futuresPicksView.Frame.Size.Height);
                }else{
                    picksTable.Frame = new CGRect(0, 40, View.Frame.Size.Width, mainPicks.Frame.Size.Height - 40 - betslip_height);
                    futuresTable.Frame = new CGRect(0, 0, View.Frame.Size.Width, futuresPicksView.Frame.Size.Height - betslip_height);
                    roadBlock.Frame = new CGRect(0, safeArea.Top + 80, View.Frame.Size.Width, View.Frame.Size.Height - safeArea.Top - 80 - safeArea.Bottom - 50-betslip_height );
                }

                // Without product 1000 the slip is hidden; with it, the slip is shown only when
                // the legal-state check passes, and otherwise keeps its current visibility.
                if (! DataManager.Manager.hasProductWithId(1000))
                {
                    
                    if(betSlipView?.View!=null){
                        betSlipView.View.Hidden = true;
                    }
               
                }
                else
                {
                    if (betSlipView?.View != null && AppHelper.isLegalState(oddsCompareGib, this.SettingsManager.Read<string>("STATE")) == true )
                    {
                        betSlipView.View.Hidden = false;
                    }                 
                }
                // The Parlays tab overrides the entitlement rule above and hides the slip.
                if (parlaysView.Hidden == false)
                {
                    
                    if (betSlipView?.View != null)
                    {
                        betSlipView.View.Hidden = true;
                    }
                }
                notificationsButton.Frame = new CGRect(10, safeArea.Top, 40, 40);
                // While the push prompt is pending, the picks table loses 258 points, 253 for the
                // prompt plus a 5-point gap, and the prompt sits just below the table's new bottom
                // edge.
                if (hasShownPushMessage == false && pushStatus  != UNAuthorizationStatus.Authorized)
                {
                    picksTable.Frame = new CGRect(0, 40, View.Frame.Size.Width, picksTable.Frame.Height - 258);
                    notificationsView.Frame = new CGRect(0, picksTable.Frame.GetMaxY() + 5, View.Frame.Size.Width, 253);
                    notificationsView.Hidden = false;
                    titleLabel.Frame = new CGRect(10, 4, View.Frame.Size.Width-20, 54);
                    messageLabel.Frame = new CGRect(10, 70, View.Frame.Size.Width-20, 40);
                    enableButton.Frame = new CGRect(10, 134, View.Frame.Size.Width - 20, 48);
                    notNowButton.Frame = new CGRect(10, 187, View.Frame.Size.Width - 20, 48);
                }
                else
                {
                    notificationsView.Hidden = true;
                }
                // The empty-state view fills the whole picks container, covering the filter row
                // too.
                no_picks_view.Frame = new CGRect(0, 0, View.Frame.Size.Width, mainPicks.Frame.Size.Height);
            }
        }
        
        /// <summary>
        /// Builds the push prompt inside mainPicks; ViewDidLoad calls it only while the prompt is
        /// unanswered and push is not authorized. It replaces the label and button fields with new
        /// instances, which ViewDidLayoutSubviews then positions.
        /// </summary>
        void getPushMessageView()
        {
            notificationsView.BackgroundColor = UIColor.White;

            titleLabel = new UILabel()
            {
                Text = "Get Updates on Expert Picks",
                TextColor = UIColor.Black,
                TextAlignment = UITextAlignment.Center,
                Font = UIFont.BoldSystemFontOfSize(18),
                Lines=2
            };
            messageLabel = new UILabel()
            {
                Text = "Enable notifications to stay in the loop with\n picks from your favorite leagues.",
                TextColor = UIColor.Gray,
                TextAlignment = UITextAlignment.Center,
                Font = UIFont.SystemFontOfSize(16),
                Lines=0
            };
            enableButton = new UIButton();
            enableButton.SetTitle("Enable Notifications", UIControlState.Normal);
            enableButton.BackgroundColor = Constants.Color.SAOLightAccent;
            enableButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            enableButton.Layer.CornerRadius = 5;
            // Answering persists the shown flag first, so the prompt stays hidden on later
            // launches whichever branch below runs.
            enableButton.TouchUpInside += async delegate
            {
                this.hasShownPushMessage = true;
                SettingsManager.Write("FAVORITES_PICKS_NOTIFICATION_SHOWN", true);

                // Authorized goes straight to the favorites notification settings; Denied first
                // opens the system Settings page, where the permission can be changed; any other
                // status asks through OneSignal and waits for the answer before presenting.
                if(pushStatus == UNAuthorizationStatus.Authorized){
                    // show default notifications settings view controller
                    var notificationsController = new SAOPicksFavoritesNotificationsView();
                    PresentViewController(notificationsController, true, null);
                }else if(pushStatus == UNAuthorizationStatus.Denied){
                    OpenAppSettings();
                    var notificationsController = new SAOPicksFavoritesNotificationsView();
                    PresentViewController(notificationsController, true, null);
                }else{
                    await OneSignal.Notifications.RequestPermissionAsync(true);

                    var notificationsController = new SAOPicksFavoritesNotificationsView();
                    PresentViewController(notificationsController, true, null);
                }
                // Re-running layout hides the prompt now that hasShownPushMessage is true and
                // gives its space back to the picks table.
                ViewDidLayoutSubviews();
            };

            notNowButton = new UIButton();
            notNowButton.SetTitle("Not Now", UIControlState.Normal);
            notNowButton.BackgroundColor = UIColor.White;
            notNowButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            notNowButton.Layer.CornerRadius = 5;
            notNowButton.Layer.BorderColor = Constants.Color.SAOLightAccent.CGColor;
            notNowButton.Layer.BorderWidth = 1;
            notNowButton.TouchUpInside += delegate
            {
                // Declining also persists the flag, so the prompt does not return on later
                // launches.
                this.hasShownPushMessage = true;
                SettingsManager.Write("FAVORITES_PICKS_NOTIFICATION_SHOWN", true);
                ViewDidLayoutSubviews();
            };

            notificationsView.AddSubviews(titleLabel, messageLabel, enableButton, notNowButton);
            mainPicks.AddSubview(notificationsView);
        }

        /// <summary>
        /// Opens this app's page in the system Settings, but only when that URL can be opened.
        /// </summary>
        public void OpenAppSettings()
        {
            NSUrl settingsURL = new NSUrl(UIApplication.OpenSettingsUrlString);
            if (UIApplication.SharedApplication.CanOpenUrl(settingsURL))
                UIApplication.SharedApplication.OpenUrl(settingsURL, new NSDictionary(), null);
        }

        /// <summary>
        /// Shows the odds panel for a pick over the screen. On first use the panel is sized to the
        /// view height minus the bottom padding and, when the legal-state check passes, 60 more
        /// points for the bet slip; later calls reuse that size even if the check result has
        /// changed.
        /// </summary>
        public void showOdds(SAOPremiumPick pick, SAOGame game)
        {
            bool is_parlay = false;
            // Sport id 6 puts the widget in parlay mode.
            if (current_sport == 6)
            {
                is_parlay = true;
            }
            float buttonPadding = 50;

            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                var safeArea = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
                // Bottom padding is 50 points plus the bottom safe-area inset, e.g. 50 + 34 = 84.
                buttonPadding =(float)(50 + safeArea.Bottom);
            }
            int bet_slip_height = 60;

            if (AppHelper.isLegalState(oddsCompareGib, this.SettingsManager.Read<string>("STATE")) == false)
            {
                bet_slip_height = 0;
            }
            if (oddsView == null)
            {
                oddsView = new SAOPremiumPickOdds((float)View.Frame.Size.Width, (float)View.Frame.Size.Height - buttonPadding-bet_slip_height);
                oddsView.view.Frame = new CGRect(0, 0, View.Frame.Size.Width, View.Frame.Size.Height - buttonPadding-bet_slip_height);
                View.AddSubview(oddsView.view);
                oddsView.view.Hidden = true;

            }
            // The widget is rebuilt for each pick and made visible, then the bet slip is raised
            // above it so the slip stays on top.
            oddsView.makeWidget(oddsCompareGib, pick,null,is_parlay);
            oddsView.view.Hidden = false;
            if (betSlipView?.View != null)
            {
                View.BringSubviewToFront(betSlipView.View);
            }

        }
        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

        }
    
        /// <summary>
        /// On every appearance, refreshes the favorites badge and the sport selection, builds the
        /// roadblock the first time, and starts a data load unless changeSport already started one.
        /// </summary>
        public override void ViewDidAppear(bool animated) 
        {
            base.ViewDidAppear(animated);
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();

         
            // Reading my-games data runs on a worker task; the badge update moves back to the main
            // thread itself.
            Task.Run(() => DataManager.Manager.readMyGamesData()).ContinueWith((task) =>
            {
                updateFavoritesButton(null);
            });
            // roadBlock gets its frame only in ViewDidLayoutSubviews, so building the paywall
            // here, after the first layout, gives setupRoadblock a sized container.
            if (needsSetup == true)
            {
                needsSetup = false;
                setupRoadblock();
            }

            // Defaults to the first premium sport, then recolors every button: the one matching
            // current_sport turns white and gets the underline, and the rest are dimmed. If none
            // matches, the first sport is loaded and no button is highlighted.
            thisSport = DataManager.Manager.SAOPremiumSports[0];
            for (int i = 0; i < DataManager.Manager.SAOPremiumSports.Count; i++)
            {
                Sport sport = DataManager.Manager.SAOPremiumSports[i];
                if (sport.Id == current_sport)
                {
                    thisSport = sport;
                    sportsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
                    currentSportSelection.Frame = new CGRect(sportsButtons[i].Frame.X + 10, 36, sportsButtons[i].Frame.Size.Width - 20, 4);
                }
                else
                {
                    sportsButtons[i].SetTitleColor(UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 0.8f), UIControlState.Normal);
                }
            }
          
            // getData hides this HUD when it finishes or fails; when comingfromchange is set, the
            // load started by changeSport does the hiding instead.
            BeginInvokeOnMainThread(() => hud = ShowHUD(View, "Please Wait", "Loading"));
            if (comingfromchange == false)
            {
                Task.Run(() => getData(thisSport));
            }
            comingfromchange = false;

            // Looks up the selected sport again for the analytics screen name, falling back to the
            // first sport.
            var sport_name = DataManager.Manager.SAOPremiumSports[0];
            for (int i = 0; i < DataManager.Manager.SAOPremiumSports.Count; i++)
            {
                Sport sport = DataManager.Manager.SAOPremiumSports[i];
                if (sport.Id == current_sport)
                {
                    sport_name = sport;
                    break;
                }
            }
            AppHelper.LogEvent("premium/" + sport_name.Hashtag.ToLower(), "premium/" + sport_name.Hashtag.ToLower(), null, null);

            // Same bet slip rules as in layout, applied right away so the slip is correct before
            // the next layout pass.
            if (! DataManager.Manager.hasProductWithId(1000))
            {
                if (betSlipView?.View != null)
                {
                    betSlipView.View.Hidden = true;
                }
            }
            else
            {
                if (betSlipView?.View != null  && AppHelper.isLegalState(oddsCompareGib, this.SettingsManager.Read<string>("STATE")) == true)
                {
                    betSlipView.View.Hidden = false;
                }
            }
            if (parlaysView.Hidden == false)
            {
                if (betSlipView?.View != null)
                {
                    betSlipView.View.Hidden = true;
                }
            }
        }
        /// <summary>
        /// Handles the FAVORITE notification and the my-games read; counts favorites on the
        /// caller's thread and updates the badge on the main thread, hiding it at zero.
        /// </summary>
        void updateFavoritesButton(NSNotification notification){
             var count = DataManager.Manager.getNumFavorites();

             BeginInvokeOnMainThread(() =>
             {
                 if (count > 0) {
                     favoritesBadge.Text = count.ToString();
                     favoritesBadge.Hidden = false;
                 } else {
                     favoritesBadge.Hidden = true;
                 }
             });
         }
      /// <summary>
      /// Fetches the sportsbook list on a worker task and waits for it, stores it on the app
      /// delegate and in both DataManager singletons, then picks the first book flagged default, or
      /// the first book if none is.
      /// </summary>
      void getBooks(){
        var books_task = Task<SAOBooksData>.Run(() => DataManager.Manager.getSAOBooks());
        ((AppDelegate)UIApplication.SharedApplication.Delegate).myBooksData = books_task.Result;  
        if(((AppDelegate)UIApplication.SharedApplication.Delegate).myBooksData?.data!=null){
           DataManager.Manager.allBooksList = ((AppDelegate)UIApplication.SharedApplication.Delegate).myBooksData.data;
           ZenteTec.DataManager.Manager.allBooksList = DataManager.Manager.allBooksList;
           var first_default = DataManager.Manager.allBooksList.Where(arg => arg.@default == true).ToList();  
           if(first_default!=null && first_default.Count>0){
                 currentBook = first_default[0];
           }else{
                 currentBook = DataManager.Manager.allBooksList[0];
           }
        }
     
     }
        /// <summary>
        /// Builds the whole screen, then awaits the odds-compare configuration before creating the
        /// bet slip; because the method is async void, the view can appear while that load is still
        /// running.
        /// </summary>
        public override async void  ViewDidLoad()
        {
            base.ViewDidLoad();
 
            //override book of user preference data
            if(DataManager.Manager.userPreferenceData?.primaryBook!=null){
               // Book precedence: the user's saved primary book, then the first default in the
               // cached book list, then its first entry; only when no list is cached is the list
               // fetched.
               currentBook = DataManager.Manager.userPreferenceData?.primaryBook;
            }else if(DataManager.Manager.allBooksList!=null && DataManager.Manager.allBooksList.Count>0){
                var first_default = DataManager.Manager.allBooksList.Where(arg => arg.@default == true).ToList();  
                if(first_default!=null && first_default.Count>0){
                        currentBook = first_default[0];
                }else{
                        currentBook = DataManager.Manager.allBooksList[0];
                }
            }else{
               getBooks(); 
            }

          
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();
 
            View.BackgroundColor = UIColor.White;
            // Favorite changes posted under FAVORITE refresh the badge.
            observer3 = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("FAVORITE"),updateFavoritesButton);
            // currentDate starts 10 hours behind UTC and is raised to the preferred sport's season
            // start when it is earlier.
            currentDate = DateTime.UtcNow.AddHours(-10);
            if (currentDate < DataManager.Manager.PreferredSport.SeasonStart)
            {
                currentDate = DataManager.Manager.PreferredSport.SeasonStart;
            }
            // Provisional frames for systems before iOS 11; on later systems ViewDidLayoutSubviews
            // overwrites them.
            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 60);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);
            header_logo.Frame = new CGRect((View.Frame.Size.Width/2) - 71, 20, 142, 40);
            header_logo.Image = UIImage.FromBundle("header_logo_2");
            View.AddSubview(header_logo);

            moreButton.SetImage(UIImage.FromBundle("ic_account"), UIControlState.Normal);
            moreButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            moreButton.HorizontalAlignment = UIKit.UIControlContentHorizontalAlignment.Left;
            View.AddSubview(moreButton);
            moreButton.TouchUpInside += delegate(object sender, EventArgs e)
            {
                var future_controller = new MoreViewController();
                future_controller.View.BackgroundColor = UIColor.White;
                future_controller.Title = "More";
                future_controller.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                this.PresentViewController(future_controller, true, null);
            };

            myGamesButton.SetImage(UIImage.FromBundle("star_icon"), UIControlState.Normal);
            myGamesButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            myGamesButton.HorizontalAlignment = UIKit.UIControlContentHorizontalAlignment.Left;
            View.AddSubview(myGamesButton);
            myGamesButton.TouchUpInside += delegate(object sender, EventArgs e)
            {

                var future_controller = new SAOMyGamesView();
                future_controller.View.BackgroundColor = UIColor.White;
                future_controller.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                this.PresentViewController(future_controller, true, null);
            };

            favoritesBadge.BackgroundColor = Constants.Color.SAOLightAccent;
            favoritesBadge.TextColor = UIColor.White;
            favoritesBadge.TextAlignment = UITextAlignment.Center;
            favoritesBadge.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
            favoritesBadge.Hidden = true;
            favoritesBadge.Layer.CornerRadius = 8;
            favoritesBadge.Layer.MasksToBounds = true;
            favoritesBadge.UserInteractionEnabled = false;
            // The badge sits over the top-right corner of the 40-point star button; it is 16
            // points square with an 8-point radius, so it draws as a circle.
            favoritesBadge.Frame = new CGRect(25,-1,16,16);
            myGamesButton.AddSubview(favoritesBadge);

            loginButton.SetTitle("Login", UIControlState.Normal);
            loginButton.HorizontalAlignment = UIKit.UIControlContentHorizontalAlignment.Left;
            loginButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
         
  
            View.AddSubview(loginButton);
            loginButton.TouchUpInside += delegate (object sender, EventArgs e)
			{
				var loginController = new LoginViewController();
				loginController.View.BackgroundColor = Constants.Color.BlueBackground;
				loginController.Title = "Login";

				PresentModalViewController(loginController, true);
			};

            typeBG.BackgroundColor = UIColor.White;
            View.AddSubview(typeBG);

            var nav = new UIView();
            nav.BackgroundColor = Constants.Color.SAOLightGray;
            nav.Frame = new CGRect(9, 9, View.Frame.Size.Width-18, 32);
            nav.Layer.CornerRadius = 16;
            typeBG.AddSubview(nav);

            mainPicksButton.SetTitle("Picks", UIControlState.Normal);
            mainPicksButton.HorizontalAlignment = UIKit.UIControlContentHorizontalAlignment.Center;
            mainPicksButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            mainPicksButton.Layer.CornerRadius = 15;
            mainPicksButton.Layer.MasksToBounds = true;
            mainPicksButton.BackgroundColor = UIColor.White;
            mainPicksButton.TitleLabel.Font= UIFont.SystemFontOfSize(18);
            typeBG.AddSubview(mainPicksButton);

            parlaysButton.SetTitle("Parlays", UIControlState.Normal);
            parlaysButton.HorizontalAlignment = UIKit.UIControlContentHorizontalAlignment.Center;
            parlaysButton.SetTitleColor(UIColor.Black, UIControlState.Normal);
            parlaysButton.Layer.CornerRadius = 15;
            parlaysButton.Layer.MasksToBounds = true;
            parlaysButton.BackgroundColor = UIColor.Clear;
            parlaysButton.TitleLabel.Font= UIFont.SystemFontOfSize(18);

            futuresButton.SetTitle("Futures", UIControlState.Normal);
            futuresButton.HorizontalAlignment = UIKit.UIControlContentHorizontalAlignment.Center;
            futuresButton.SetTitleColor(UIColor.Black, UIControlState.Normal);
            futuresButton.Layer.CornerRadius = 15;
            futuresButton.Layer.MasksToBounds = true;
            futuresButton.BackgroundColor = UIColor.Clear;
            futuresButton.TitleLabel.Font= UIFont.SystemFontOfSize(18);
            typeBG.AddSubview(futuresButton);
            parlaysView.BackgroundColor = Constants.Color.SAOLightGray;

            parlayBookButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            parlayBookButton.SetTitle("Filter Book: " + currentBook.name, UIControlState.Normal);
            parlayBookButton.HorizontalAlignment = UIKit.UIControlContentHorizontalAlignment.Left;
            parlayBookButton.TitleLabel.Font = UIFont.SystemFontOfSize(14);
            parlaysView.AddSubview(parlayBookButton);

            // Each action captures its own book; choosing one updates the button title and reloads
            // all data for the current sport with that book behind a HUD.
            parlayBookButton.TouchUpInside += delegate(object sender, EventArgs e)
            {
                var alert = UIAlertController.Create("Change Book", "", UIAlertControllerStyle.ActionSheet);
                alert.View.TintColor = Constants.Color.SAOLightAccent;

                foreach (SAOBookObject book in DataManager.Manager.allBooksList)
                { 
                    alert.AddAction(UIAlertAction.Create(book.name, UIAlertActionStyle.Default, (action) => { 
                        currentBook = book;
                        parlayBookButton.SetTitle("Filter Book: " + currentBook.name, UIControlState.Normal);
                        BeginInvokeOnMainThread(() => hud = ShowHUD(View, "Please Wait", "Loading"));
                        Task.Run(() => getData(thisSport));
                    }));
                }

                alert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, (action) =>
                {
                    Console.WriteLine("Cancel button pressed.");
                }));
                // When the sheet is shown as a popover it is anchored to the whole view; otherwise
                // this controller is null and the step is skipped.
                var popoverController = alert.PopoverPresentationController;// ios PopoverPresentationController
                if (popoverController != null)
                {
                    popoverController.SourceView = View;
                    popoverController.PermittedArrowDirections = UIPopoverArrowDirection.Up;
                }

                PresentViewController(alert, true, null);
            };



            // Each tab handler restyles the segment buttons, shows one container and hides the
            // other two, then applies the bet slip rules; Picks and Futures use the same
            // entitlement and legal-state checks as layout.
            mainPicksButton.TouchUpInside += delegate(object sender, EventArgs e)
            {
                mainPicksButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                futuresButton.SetTitleColor(UIColor.Black, UIControlState.Normal);
                mainPicksButton.BackgroundColor = UIColor.White;
                futuresButton.BackgroundColor = UIColor.Clear;

                parlaysButton.SetTitleColor(UIColor.Black, UIControlState.Normal);
                parlaysButton.BackgroundColor = UIColor.Clear;

                parlaysView.Hidden = true;
                mainPicks.Hidden = false;
                futuresPicksView.Hidden = true;

                if (! DataManager.Manager.hasProductWithId(1000))
                {
                    
                    if(betSlipView?.View!=null){
                        betSlipView.View.Hidden = true;
                        return;
                    }
              
                }
                else
                {
                    if (betSlipView?.View != null && AppHelper.isLegalState(oddsCompareGib, this.SettingsManager.Read<string>("STATE")) == true)
                    {
                        betSlipView.View.Hidden = false;
                    }
                        return;

                }

            };

            futuresButton.TouchUpInside += delegate(object sender, EventArgs e)
            {
                mainPicksButton.SetTitleColor(UIColor.Black, UIControlState.Normal);
                futuresButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                mainPicksButton.BackgroundColor = UIColor.Clear;
                futuresButton.BackgroundColor = UIColor.White;

                parlaysButton.SetTitleColor(UIColor.Black, UIControlState.Normal);
                parlaysButton.BackgroundColor = UIColor.Clear;

                parlaysView.Hidden = true;
                mainPicks.Hidden = true;
                futuresPicksView.Hidden = false;

                if (! DataManager.Manager.hasProductWithId(1000))
                {
                    
                    if(betSlipView?.View!=null){
                        betSlipView.View.Hidden = true;
                        return;
                    }
              
                }
                else
                {
                    if (betSlipView?.View != null && AppHelper.isLegalState(oddsCompareGib, this.SettingsManager.Read<string>("STATE")) == true)
                    {
                        betSlipView.View.Hidden = false;
                    }
                        return;

                }


            };

            // The Parlays tab hides the bet slip without checking entitlement, matching the rule
            // in layout and ViewDidAppear.
            parlaysButton.TouchUpInside += delegate(object sender, EventArgs e)
            {
                mainPicksButton.SetTitleColor(UIColor.Black, UIControlState.Normal);
                futuresButton.SetTitleColor(UIColor.Black, UIControlState.Normal);
                mainPicksButton.BackgroundColor = UIColor.Clear;
                futuresButton.BackgroundColor = UIColor.Clear;

                parlaysButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                parlaysButton.BackgroundColor = UIColor.White;

                parlaysView.Hidden = false;
                mainPicks.Hidden = true;
                futuresPicksView.Hidden = true;

                if(betSlipView?.View!=null){
                    betSlipView.View.Hidden = true;
                    return;
                }
            };

            View.AddSubview(mainPicks);
            View.AddSubview(parlaysView);
            View.AddSubview(futuresPicksView);
            // Picks is the initial tab.
            parlaysView.Hidden = true;
            futuresPicksView.Hidden = true;

            filterBG.BackgroundColor = Constants.Color.SAOLightGray;
            mainPicks.AddSubview(filterBG);

            filterExpertButton.SetTitle("Filter Expert: All", UIControlState.Normal);
            filterExpertButton.HorizontalAlignment = UIKit.UIControlContentHorizontalAlignment.Right;
            filterExpertButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            filterExpertButton.TitleLabel.Font = UIFont.SystemFontOfSize(14);
            mainPicks.AddSubview(filterExpertButton);
      
            filterExpertButton.TouchUpInside += delegate(object sender, EventArgs e)
            {

                var alert = UIAlertController.Create("Filter picks", "", UIAlertControllerStyle.ActionSheet);
                alert.View.TintColor = Constants.Color.SAOLightAccent;
                // Keeping one pick per expert name yields the experts to offer; picks whose user
                // or name is null add no action.
                List<SAOPremiumPick> expertsList = (premiumPicks.GroupBy(o => o.user.name).Select(g => g.FirstOrDefault()).ToList());
                alert.AddAction(UIAlertAction.Create("All", UIAlertActionStyle.Default, (action) =>
                {
                    currentExpert = "All";
                    // Each choice keeps the other filter's value, so bet type and expert combine
                    // in filterBets.
                    filterBets(currentBetType, currentExpert);
                    filterExpertButton.SetTitle("Filter Expert: All", UIControlState.Normal);
                }));
                foreach (SAOPremiumPick pick in expertsList)
                {
                    if(pick?.user?.name!=null){
                        alert.AddAction(UIAlertAction.Create(pick?.user.name, UIAlertActionStyle.Default, (action) =>
                        {
                            currentExpert = pick.user.name;
                            filterBets(currentBetType, currentExpert);
                            filterExpertButton.SetTitle("Filter Expert: " + currentExpert, UIControlState.Normal);
                        }));
                    }
                }

                alert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, (action) =>
                {
                    Console.WriteLine("Cancel button pressed.");
                }));
                var popoverController = alert.PopoverPresentationController;// ios PopoverPresentationController
                if (popoverController != null)
                {
                    popoverController.SourceView = View;
                    popoverController.PermittedArrowDirections = UIPopoverArrowDirection.Up;
                }

                PresentViewController(alert, true, null);

            };
            filterButton.SetTitle("Filter Bet Type: All", UIControlState.Normal);
            filterButton.HorizontalAlignment = UIKit.UIControlContentHorizontalAlignment.Left;
            filterButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            filterButton.TitleLabel.Font = UIFont.SystemFontOfSize(14);
            mainPicks.AddSubview(filterButton);
       
            filterButton.TouchUpInside += delegate(object sender, EventArgs e)
            {

                var alert = UIAlertController.Create("Filter picks", "", UIAlertControllerStyle.ActionSheet);
                alert.View.TintColor = Constants.Color.SAOLightAccent;
                // Keeping one pick per bet type yields the bet-type choices, in the order each
                // type first appears.
                List<SAOPremiumPick> filterList = (premiumPicks.GroupBy(o => o.bettype).Select(g => g.FirstOrDefault()).ToList());
                alert.AddAction(UIAlertAction.Create("All", UIAlertActionStyle.Default, (action) =>
                {
                    currentBetType = "All";
                    filterBets(currentBetType, currentExpert);
                    filterButton.SetTitle("Filter Bet Type: All", UIControlState.Normal);
                }));
                foreach (SAOPremiumPick pick in filterList)
                {
                    alert.AddAction(UIAlertAction.Create(pick.bettype, UIAlertActionStyle.Default, (action) =>
                    {
                        currentBetType = pick.bettype;
                        filterBets(currentBetType, currentExpert);
                        filterButton.SetTitle("Filter Bet Type: " + currentBetType, UIControlState.Normal);
                    }));
                }


                alert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, (action) =>
                {
                    Console.WriteLine("Cancel button pressed.");
                }));
                var popoverController = alert.PopoverPresentationController;// ios PopoverPresentationController
                if (popoverController != null)
                {
                    popoverController.SourceView = View;
                    popoverController.PermittedArrowDirections = UIPopoverArrowDirection.Up;
                }

                PresentViewController(alert, true, null);

            };



            line.BackgroundColor = UIColor.LightGray;
            line.Frame = new CGRect(0, 59.5, View.Frame.Size.Width, .5);
            View.AddSubview(line);

            sportsScroll.Frame = new CGRect(0, 20, View.Frame.Size.Width, 40);

            View.AddSubview(sportsScroll);

            currentSportSelection.Frame = new CGRect(0, 38, 65, 2);
            currentSportSelection.BackgroundColor = UIColor.White;
            sportsScroll.AddSubview(currentSportSelection);
            // Sport buttons are laid out left to right starting at x = 0.
            float buttonX = 0;
            current_sport = DataManager.Manager.PreferredSport.Id;
            for (int i = 0; i < DataManager.Manager.SAOPremiumSports.Count; i++)
            {
                Sport sport = DataManager.Manager.SAOPremiumSports[i];
                UIButton button = new UIButton();
				
                button.SetTitle(sport.Hashtag, UIControlState.Normal);
                button.Frame = new CGRect(buttonX, 0, 65, 40);
                // Each sport button is sized to its title plus 20pt of padding. The buttons are
                // laid end to end, and buttonX becomes the total scroll width.
                button.SizeToFit();
                button.Frame = new CGRect(buttonX, 0, button.Frame.Size.Width + 20, 44);
                buttonX += (float)button.Frame.Size.Width;
                sportsScroll.AddSubview(button);
                sportsButtons.Add(button);
                if (sport.Id == current_sport)
                {
                    button.SetTitleColor(UIColor.White, UIControlState.Normal);
                    // The underline is inset 10 points on each side of the button, so it spans the
                    // title: a 40-point title gives a 60-point button and a 40-point line starting
                    // at x + 10.
                    currentSportSelection.Frame = new CGRect(button.Frame.X + 10,36 , button.Frame.Size.Width - 20, 4);
                }
                else
                {
                    button.SetTitleColor(UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 0.8f), UIControlState.Normal);
                }

                // Tapping a sport selects it, logs the screen event, recolors the strip, resets
                // currentDate for that sport's season, and reloads its data behind a HUD.
                button.TouchUpInside += delegate(object sender, EventArgs e)
                {
                    
                    current_sport = sport.Id;
                    AppHelper.LogEvent("premium/" + sport.Hashtag.ToLower(), "premium/" + sport.Hashtag.ToLower(), null, null);

                    //change selection
                    for (int j = 0; j < DataManager.Manager.SAOPremiumSports.Count; j++)
                    {
                        Sport foundSport = DataManager.Manager.SAOPremiumSports[j];
                        if (foundSport.Id == current_sport)
                        {
                            sportsButtons[j].SetTitleColor(UIColor.White, UIControlState.Normal);
                            currentSportSelection.Frame = new CGRect(sportsButtons[j].Frame.X + 10, 36, sportsButtons[j].Frame.Size.Width - 20, 4);
                        }
                        else
                        {
                            sportsButtons[j].SetTitleColor(UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 0.8f), UIControlState.Normal);
                        }
                    }
                    currentDate = DateTime.UtcNow.AddHours(-10);
                    if (currentDate < sport.SeasonStart)
                    {
                        currentDate = sport.SeasonStart;
                    }
                    BeginInvokeOnMainThread(() => hud = ShowHUD(View, "Please Wait", "Loading"));
                    Task.Run(() => getData(sport));

                };
            }
            // The scroll width equals the summed button widths, so the strip scrolls only when the
            // titles are wider than the screen.
            sportsScroll.ContentSize = new CGSize(buttonX, 40);

            picksTable = new UITableView();
            picksTable.BackgroundColor = UIColor.White;
            picksTable.Frame = new CGRect(0, 0, View.Frame.Size.Width, View.Frame.Size.Height);
            mainPicks.AddSubview(picksTable);

            var no_picks_image = new UIImageView();
            no_picks_image.Image = UIImage.FromBundle("gear_clock");
            no_picks_image.Frame = new CGRect(View.Frame.Size.Width / 2 - View.Frame.Size.Width / 6, 50, View.Frame.Size.Width / 3, View.Frame.Size.Width / 3);
            no_picks_view.AddSubview(no_picks_image);

            // The label is sized to its text and placed 30 points below the image, which is a
            // third of the view width square and starts 50 points down.
            var no_picks_label = AppHelper.getLabel(UIFont.SystemFontOfSize(15f, UIFontWeight.Regular), "", UITextAlignment.Center, UIColor.Black, 0);
            no_picks_label.Text = "No expert picks available at this time! But don't worry because we have picks available for nearly each slate of games.\n\nPicks are posted throughout the day/week all the way up to game time, so be sure opt in to push alerts with the bell icon to get notified when the newest picks are posted.";
            no_picks_label.Frame = new CGRect(10, no_picks_image.Frame.GetMaxY() + 30, View.Frame.Size.Width - 20, View.Frame.Size.Height);

            no_picks_label.SizeToFit();

            no_picks_view.AddSubview(no_picks_label);
            mainPicks.AddSubview(no_picks_view);
            no_picks_view.Hidden = true;

            futuresTable = new UITableView();
            futuresTable.BackgroundColor = UIColor.White;
            futuresTable.Frame = new CGRect(0, 0, View.Frame.Size.Width, View.Frame.Size.Height);
            futuresPicksView.AddSubview(futuresTable);

            var color = UIColorExtensions.FromHexString(UIColor.Clear, "1b203c", 1);
            roadBlock.BackgroundColor = color;

            // This refresh is queued to the main thread before this screen has started any load,
            // so it mainly sets the login, roadblock and bet slip state.
            refresh();

            // The bet slip depends on oddsCompareGib, so it is created only after this load ends.
            await Task.Run(() => checkGib());

            betSlipView = new PIQBetSlipView(true);
            // When the legal-state check fails, the slip is created hidden and not added to the
            // view hierarchy.
            if (AppHelper.isLegalState(oddsCompareGib, this.SettingsManager.Read<string>("STATE")) == false)
            {
                betSlipView.View.Hidden = true;
            }else{
                betSlipView.View.Hidden = false;
                // Child containment order: add the child controller, add its view, notify it, and
                // only then update its contents.
                AddChildViewController(betSlipView);
                View.AddSubview(betSlipView.View);
                //Tell it that it moved to the parent
                betSlipView.DidMoveToParentViewController(this);
                betSlipView.updateBetslip();
                betSlipView.SetupShadow();

            }

            //init push notifications button
            notificationsButton.SetImage(UIImage.FromBundle("fav_notifications"), UIControlState.Normal);
            View.AddSubview(notificationsButton);
            notificationsButton.TouchUpInside += delegate (object sender, EventArgs e)
            {
                this.hasShownPushMessage = true;
                SettingsManager.Write("FAVORITES_PICKS_NOTIFICATION_SHOWN", true);
				var notificationsController = new SAOPicksFavoritesNotificationsView();
				notificationsController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
				PresentViewController(notificationsController, true, null);
			};

            //push notifications button check on load
            if (DataManager.Manager.thisUser != null)
            {
                // Signed-in users get the bell; signed-out users get the Login button.
                loginButton.Hidden = true;
                notificationsButton.Hidden = false;
            }
            else
            {
                loginButton.SetTitle("Login", UIControlState.Normal);
                loginButton.Hidden = false;
                notificationsButton.Hidden = true;
            }
            // Waits synchronously for the push authorization status before deciding whether to
            // build the prompt.
            var statusTask = AppHelper.CheckPushNotificationStatusAsync();
            this.pushStatus = statusTask.Result;

            hasShownPushMessage = this.SettingsManager.Read<bool>("FAVORITES_PICKS_NOTIFICATION_SHOWN");

            if (hasShownPushMessage == false && this.pushStatus  != UNAuthorizationStatus.Authorized)
            {
                getPushMessageView();
            }
            // roadBlock is added last so it covers the tab containers, and the bet slip is then
            // raised above everything.
            View.AddSubview(roadBlock);
            View.BringSubviewToFront(betSlipView.View);
        }
        /// <summary>
        /// Date set to UTC minus 10 hours and raised to the sport's season start; updated in
        /// ViewDidLoad, the sport buttons and changeSport.
        /// </summary>
        public DateTime currentDate;
        /// <summary>
        /// Shows a HUD over the given view and removes it from its superview once hidden, so
        /// repeated loads do not leave hidden HUDs behind.
        /// </summary>
        private static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            var hud = MTMBProgressHUD.ShowHUD(view, true);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            hud.DidHide += delegate(object sender, EventArgs e)
            {
                hud.RemoveFromSuperview();
            };
            return hud;
        }

        /// <summary>
        /// Builds the paywall: a scrolling sales image above an 85-point bar of purchase buttons.
        /// Every size comes from roadBlock.Frame, so it must run after roadBlock has been laid out.
        /// </summary>
        void setupRoadblock()
        {
            scrollView.Frame = new CGRect(0, 0, roadBlock.Frame.Size.Width, roadBlock.Frame.Size.Height-85);
            cta_background.Frame = new CGRect(0, roadBlock.Frame.Size.Height-85, roadBlock.Frame.Size.Width, 85);

            cta_background.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "191b34", 1);

            cta_background.Layer.MasksToBounds = false;
            cta_background.Layer.ShadowOffset = new CGSize(0, -1f);
            cta_background.Layer.ShadowRadius = 3;
            cta_background.Layer.ShadowOpacity = 0.8f;

            // Three equal buttons share the width minus 40 points of margins and gaps: with a
            // width of 390 each is 350 / 3 ≈ 116.7 wide, placed at x = 10, 136.7 and 263.3, and
            // the last ends 10 points from the right edge.
            weeklyBuyButton.Frame = new CGRect(10, 15, (roadBlock.Frame.Size.Width-40)/3, 60);
            buyButton.Frame = new CGRect((roadBlock.Frame.Size.Width-40)/3+20, 15, (roadBlock.Frame.Size.Width-40)/3, 60);
            sixMonthBuyButton.Frame = new CGRect(((roadBlock.Frame.Size.Width-40)/3)*2+30, 15, (roadBlock.Frame.Size.Width-40)/3, 60);
            cta_background.AddSubview(buyButton);

            // Remote config strings fall back to fixed defaults when missing or empty.
            string custom_cta = ((AppDelegate)UIApplication.SharedApplication.Delegate).getRemoteConfig("SalesButtonCTA");
            string custom_cta1 = ((AppDelegate)UIApplication.SharedApplication.Delegate).getRemoteConfig("SalesButtonTrialCTA1");
            string custom_cta2 = ((AppDelegate)UIApplication.SharedApplication.Delegate).getRemoteConfig("SalesButtonTrialCTA2");
            UIColor color = Constants.Color.SAODarkAccent;
            UIColor bgcolor = UIColorExtensions.FromHexString(UIColor.Clear, "0b322d", 1);
            if(custom_cta==null || custom_cta.Equals("")){
                custom_cta = "GET ACCESS NOW";
            }
            if(custom_cta1==null || custom_cta1.Equals("")){
                custom_cta1 = "START YOUR";
            }
            if(custom_cta2==null || custom_cta2.Equals("")){
                custom_cta2 = "FREE TRIAL";
            }
            buyButton.BackgroundColor = bgcolor;
            buyButton.SetTitle("Buy Now", UIControlState.Normal);
            buyButton.TitleLabel.Font = UIFont.SystemFontOfSize(16f);
            buyButton.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
            buyButton.HorizontalAlignment = UIKit.UIControlContentHorizontalAlignment.Center;
            buyButton.TitleLabel.TextAlignment = UITextAlignment.Center;

            buyButton.Layer.CornerRadius = 3f;
            buyButton.SetTitleColor(color, UIControlState.Normal);
            buyButton.Layer.BorderWidth = 1;
            buyButton.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;

            // Products come from the purchase manager; a product that is not loaded is null, and
            // then the weekly or six-month button is not added at all.
            currentCTA = iapManager.sao_core_1month;
            //get price string
            weeklyCTA = iapManager.sao_core_weekly;
            sixMonthCTA = iapManager.sao_core_6months;
            var cta_description2 = "MONTHLY\n$69.99 / mo";
            // The monthly button shows the live price when its product is loaded, and the fixed
            // fallback text otherwise.
            if(currentCTA!=null){
                 cta_description2 = "MONTHLY\n$"+currentCTA.Price+" / mo";
                 buyButton.SetAttributedTitle(setAttributedString(cta_description2, "MONTHLY".Length, color), UIControlState.Normal);
            }else{
                 buyButton.SetAttributedTitle(setAttributedString(cta_description2, "MONTHLY".Length, color), UIControlState.Normal);
            }
            if(sixMonthCTA!=null){
                sixMonthBuyButton.BackgroundColor = bgcolor;
                sixMonthBuyButton.SetAttributedTitle(setAttributedString( "6 MONTHS\n$"+sixMonthCTA.Price+" / 6 mo","6 MONTHS".Length, color), UIControlState.Normal);
                sixMonthBuyButton.TitleLabel.Font = UIFont.SystemFontOfSize(16f);
                sixMonthBuyButton.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
                sixMonthBuyButton.HorizontalAlignment = UIKit.UIControlContentHorizontalAlignment.Center;
                sixMonthBuyButton.TitleLabel.TextAlignment = UITextAlignment.Center;

                sixMonthBuyButton.Layer.CornerRadius = 3f;
                sixMonthBuyButton.SetTitleColor(color, UIControlState.Normal);
                sixMonthBuyButton.Layer.BorderWidth = 1;
                sixMonthBuyButton.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;
                cta_background.AddSubview(sixMonthBuyButton);

                var best_value = new UILabel();
                best_value.Text = "BEST VALUE";
                best_value.Lines = 1;
                // Compares six monthly payments with the six-month price and rounds to the nearest
                // percent: monthly 10 and six-month 48 give (60 - 48) / 60 * 100 + 0.5 = 20.5,
                // shown as SAVE 20%. Without both products the label keeps BEST VALUE.
                if(currentCTA!=null && sixMonthCTA!=null){
                    var sixMonthValue = ((NSNumber)(currentCTA.Price)).DoubleValue*6;
                    int savePercent = (int)((sixMonthValue-((NSNumber)(sixMonthCTA.Price)).DoubleValue)/sixMonthValue*100+0.5);
                    best_value.Text = "SAVE "+savePercent+"%";
                }
                best_value.Frame = new CGRect(sixMonthBuyButton.Frame.GetMidX()-50,(float)5, 100, (float)20);
                best_value.TextColor = UIColor.White;
                best_value.BackgroundColor = Constants.Color.SAOLightAccent;
                best_value.TextAlignment = UITextAlignment.Center;
                best_value.Font = UIFont.SystemFontOfSize(12f, UIFontWeight.Bold);
                best_value.Layer.CornerRadius = 3;
                best_value.Layer.MasksToBounds = true;
                cta_background.AddSubview(best_value);
            }

            if(weeklyCTA!=null){
                weeklyBuyButton.BackgroundColor = bgcolor;
                weeklyBuyButton.SetAttributedTitle(setAttributedString("WEEKLY\n$"+weeklyCTA.Price+" / week", "WEEKLY".Length, color), UIControlState.Normal);
                weeklyBuyButton.TitleLabel.Font = UIFont.SystemFontOfSize(16f);
                weeklyBuyButton.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
                weeklyBuyButton.HorizontalAlignment = UIKit.UIControlContentHorizontalAlignment.Center;
                weeklyBuyButton.TitleLabel.TextAlignment = UITextAlignment.Center;

                weeklyBuyButton.Layer.CornerRadius = 3f;
                weeklyBuyButton.SetTitleColor(color, UIControlState.Normal);
                weeklyBuyButton.Layer.BorderWidth = 1;
                weeklyBuyButton.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;
                cta_background.AddSubview(weeklyBuyButton);
            }

          
            
            // Each button buys its own product; buyCTAProduct ignores a null product.
            buyButton.TouchUpInside += delegate(object sender, EventArgs e)
            {
                buyCTAProduct(currentCTA);
            };
            weeklyBuyButton.TouchUpInside += delegate(object sender, EventArgs e)
            {
                buyCTAProduct(weeklyCTA);
            };
            sixMonthBuyButton.TouchUpInside += delegate(object sender, EventArgs e)
            {
                buyCTAProduct(sixMonthCTA);
            };

            scrollView.Bounces = false;
            stackView.Axis = UILayoutConstraintAxis.Vertical;
            stackView.Alignment = UIStackViewAlignment.Leading;

            stackView.Distribution = UIStackViewDistribution.EqualSpacing;
            stackView.Spacing = 0;

            // Auto Layout positions the stack view inside the scroll view, while the scroll
            // content size is set by hand from the stack's height.
            stackView.TranslatesAutoresizingMaskIntoConstraints = false;
            // Add margins to the interior of the stack view.
            stackView.LayoutMarginsRelativeArrangement = true;
            stackView.DirectionalLayoutMargins = new NSDirectionalEdgeInsets(0, 0, 0, 0);
            scrollView.AddSubview(stackView);
            roadBlock.AddSubview(scrollView);

            roadBlock.AddSubview(cta_background);
            makeSalesView("sao_sales");
            // Forcing layout gives the stack view its final height, which becomes the scrollable
            // content height.
            stackView.LayoutIfNeeded();
            scrollView.ContentSize = new CGSize(roadBlock.Frame.Size.Width, stackView.Frame.Height);
        }
        /// <summary>
        /// Returns the text with the first length characters bold and the rest regular, both in the
        /// given color. For "MONTHLY\n$9.99 / mo" with length 7, MONTHLY is bold and the newline
        /// and price are regular; length must not exceed the text length.
        /// </summary>
        public NSMutableAttributedString setAttributedString(string description, int length, UIColor color){
           NSMutableAttributedString formattedString = new NSMutableAttributedString (description);
            UIStringAttributes prefixAttributes = new UIStringAttributes ()
            {
                ForegroundColor = color,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.BoldSystemFontOfSize(16f)
            };
            UIStringAttributes suffixAttributes = new UIStringAttributes ()
            {
                ForegroundColor = color,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(16f, UIFontWeight.Regular)
            };

            formattedString.SetAttributes (prefixAttributes.Dictionary, new NSRange (0, length));
            formattedString.SetAttributes (suffixAttributes.Dictionary, new NSRange (length, (int)formattedString.Length-length));
            return formattedString;
        }

        /// <summary>
        /// Adds a bundled image to the stack, scaled to the roadblock width with its aspect ratio
        /// kept: a 750 × 1500 image in a 375-point roadblock gets ratio 0.5 and a 375 × 750 frame,
        /// and the two constraints pin that size.
        /// </summary>
        private void makeSalesView(string image_name)
        {
            var salesImage = new UIImageView();
    		salesImage.Image = UIImage.FromBundle(image_name);
    		float newImageWidth = (float)(salesImage.Image.Size.Width);
    		float newImageHeight = (float)(salesImage.Image.Size.Height);

    		float ratio = (float)(roadBlock.Frame.Size.Width) / newImageWidth;
    		salesImage.Frame = new CGRect(0, 0, roadBlock.Frame.Size.Width, newImageHeight*ratio);

    		salesImage.ContentMode = UIViewContentMode.ScaleAspectFit;
    		salesImage.Layer.MasksToBounds = true;
    		salesImage.ClipsToBounds = true;
    		stackView.AddArrangedSubview(salesImage);

    		NSLayoutConstraint.ActivateConstraints(new[]
    		{
    			salesImage.WidthAnchor.ConstraintEqualTo(roadBlock.Frame.Size.Width),
    			salesImage.HeightAnchor.ConstraintEqualTo(newImageHeight*ratio)
    		});
        }
        /// <summary>
        /// Hides the current HUD on the main thread; public, so callers outside this controller can
        /// stop it.
        /// </summary>
        public void cancel()
        {
            BeginInvokeOnMainThread(() =>
            {
                if(hud!=null){
                    hud.Hide(true);
                }

            });
        }
        /// <summary>
        /// Rebuilds both tables from the current lists on the main thread, resetting the filters
        /// and re-evaluating the login, roadblock and bet slip state, then hides the HUD. It
        /// fetches nothing; getData loads data and applies the same roadblock rules.
        /// </summary>
        public void refresh()
        {
            BeginInvokeOnMainThread(() =>
            {
                currentBetType = "All";
                currentExpert = "All";
                filterButton.SetTitle("Filter Bet Type: All", UIControlState.Normal);
                filterExpertButton.SetTitle("Filter Expert: All", UIControlState.Normal);

                // Works on a deep clone, so the free-only filter below never alters premiumPicks.
                var finalList = this.DeepClone(premiumPicks);
                //roadblock check
                if (DataManager.Manager.thisUser != null)
                {
                    loginButton.Hidden = true;
                    notificationsButton.Hidden = false;
                }
                else
                {
                    loginButton.SetTitle("Login", UIControlState.Normal);
                    loginButton.Hidden = false;
                    notificationsButton.Hidden = true;
                }

                // Entitled users see all picks, and premium push is set up on a worker task.
                // Otherwise only free picks remain: with none, the roadblock shows; with some,
                // signed-in users see them while signed-out users get the roadblock and
                // showingLogin.
                if (DataManager.Manager.hasProductWithId(1000))
                {
                    loginButton.Hidden = true;
                    notificationsButton.Hidden = false;
                    mainPicks.Hidden = false;
                    roadBlock.Hidden = true;
                    if (betSlipView?.View != null && AppHelper.isLegalState(oddsCompareGib, this.SettingsManager.Read<string>("STATE")) == true)
                    {
                        betSlipView.View.Hidden = false;
                    }
                    //update push notification if on correct data
                    Task.Run(() =>
                    {
                        var settings = ((AppDelegate)UIApplication.SharedApplication.Delegate);
                        settings.setupPremiumPush();
                    });
                }
                else
                {
                    finalList = finalList.Where(arg => arg.free == true).ToList();
                    if (finalList.Count == 0)
                    {
                        mainPicks.Hidden = true;
                        roadBlock.Hidden = false;
                        if(betSlipView?.View!=null){
                            betSlipView.View.Hidden = true;
                        }
                    }
                    else
                    {
                        if (DataManager.Manager.thisUser != null)
                        {
                            mainPicks.Hidden = false;
                            roadBlock.Hidden = true;
                        }
                        else
                        {
                            mainPicks.Hidden = true;
                            roadBlock.Hidden = false;
                            if(betSlipView?.View!=null){
                                betSlipView.View.Hidden = true;
                            }
                            showingLogin = true;
                        }
                    }
                }
                // New table sources are built on every refresh; each gets this controller as its
                // view and parent, plus the current odds configuration.
                picksDataSource = new SAOExpertPicksTableDataSource(finalList, myData?.data, true, null);
                picksDataSource.myView = this;
                picksDataSource.parentView = this;
                picksDataSource.oddsCompareGib = oddsCompareGib;
                picksTable.Source = picksDataSource;
                picksTable.ReloadData();

                futuresDataSource = new SAOExpertPicksTableDataSource(futuresPicks, myData?.data, true, null);
                futuresDataSource.myView = this;
                futuresDataSource.parentView = this;
                futuresDataSource.oddsCompareGib = oddsCompareGib;
                futuresTable.Source = futuresDataSource;
                futuresTable.ReloadData();
                hud?.Hide(true);
            });
        }

        /// <summary>
        /// Registers this controller as the premiumMainView of the app delegate's purchase
        /// observer, then, only for a non-null product, shows a Purchasing HUD and starts the
        /// purchase.
        /// </summary>
        public void buyCTAProduct(StoreKit.SKProduct thisProduct)
        {
            var iapManager = ((AppDelegate)UIApplication.SharedApplication.Delegate).iapManager;
            ((AppDelegate)UIApplication.SharedApplication.Delegate).observer.premiumMainView = this;
            if(thisProduct!=null){
                 BeginInvokeOnMainThread(() => hud = ShowHUD(View, "Please Wait", "Purchasing..."));
                 iapManager.buyProduct(thisProduct);
            }

        }
        /// <summary>
        /// Maps a subscription period unit to its upper-case word; any other unit gives an empty
        /// string.
        /// </summary>
        string unitName(SKProductPeriodUnit units)
        {
            string cta_date = "";
            switch (units)
            {
                case SKProductPeriodUnit.Day:
                    cta_date = "DAY";
                    break;
                case SKProductPeriodUnit.Week:
                    cta_date = "WEEK";
                    break;
                case SKProductPeriodUnit.Month:
                    cta_date = "MONTH";
                    break;
                case SKProductPeriodUnit.Year:
                    cta_date = "YEAR";
                    break;
                default:
                    cta_date = "";
                    break;
            }
            return cta_date;
        }

        /// <summary>
        /// Selects a sport by hashtag, compared case-insensitively, and loads it, passing an
        /// optional pick id to scroll to afterwards. If no hashtag matches, the first sport is
        /// loaded but current_sport keeps its value. Setting comingfromchange stops the next
        /// ViewDidAppear from starting a second load.
        /// </summary>
        public void changeSport(string hashtag, string id = null)
        {
            thisSport = DataManager.Manager.SAOPremiumSports[0];

            for (int i = 0; i < DataManager.Manager.SAOPremiumSports.Count; i++)
            {
                Sport sport = DataManager.Manager.SAOPremiumSports[i];
                if (sport.Hashtag.ToLower().Equals(hashtag.ToLower()))
                {
                    thisSport = sport;
                    current_sport = sport.Id;
                    sportsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
                    currentSportSelection.Frame = new CGRect(sportsButtons[i].Frame.X + 10, 36, sportsButtons[i].Frame.Size.Width - 20, 4);
                }
                else
                {
                    sportsButtons[i].SetTitleColor(UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 0.8f), UIControlState.Normal);
                }
            }
            currentDate = DateTime.UtcNow.AddHours(-10);
            if (currentDate < thisSport.SeasonStart)
            {
                currentDate = thisSport.SeasonStart;
            }
            scroll_id = id;
            comingfromchange = true;

            Task.Run(() => getData(thisSport, id));
        }
        /// <summary>
        /// Runs both pick requests in parallel and waits for both: the one with second argument
        /// false fills premiumPicks for the Picks tab, the one with true fills futuresPicks for the
        /// Futures tab. It blocks its caller, so getData runs it on a worker task.
        /// </summary>
        public void getPremium(Sport sport)
        {
            var premium_task = Task<SAOEventPicksRootObject>.Run(() => DataManager.Manager.getSAOPicks("sports/" + sport.Hashtag.ToLower() + "/picks", true, true));            
            var normal_task = Task<SAOEventPicksRootObject>.Run(() => DataManager.Manager.getSAOPicks("sports/" + sport.Hashtag.ToLower() + "/picks", false, true));
            var normal_results = normal_task.Result;
            premiumPicks = DataManager.Manager.getPremiumPicksList(normal_results);
            var result = premium_task.Result;
            futuresPicks = DataManager.Manager.getPremiumPicksList(result);
        }

        /// <summary>
        /// Deep copy from Force.DeepCloner, so filtering and edits on the copy leave the source
        /// list unchanged.
        /// </summary>
        public List<SAOPremiumPick> DeepClone(List<SAOPremiumPick> obj)
        {
            return obj.DeepClone();
        }
        /// <summary>
        /// Applies the bet-type and expert filters to a fresh clone of premiumPicks, where "All"
        /// skips a filter, and swaps in a new picks source. Example: bet Spread with expert All
        /// keeps every pick whose bettype equals Spread exactly.
        /// </summary>
        private void filterBets(string bet, string expert)
        {
            var finalList = this.DeepClone(premiumPicks);
            if (!bet.Equals("All"))
            {
                finalList = finalList.Where(arg => arg.bettype.Equals(bet)).ToList();
            }
            if (!expert.Equals("All"))
            {
                finalList = finalList.Where(arg => arg.user.name.Equals(expert)).ToList();
            }
            picksDataSource = new SAOExpertPicksTableDataSource(finalList, myData?.data, true, null);
            picksDataSource.myView = this;
            picksDataSource.parentView = this;
            picksDataSource.oddsCompareGib = oddsCompareGib;
            picksTable.Source = picksDataSource;
            picksTable.ReloadData();

        }
        /// <summary>
        /// Main load for a sport, run off the main thread. It fetches picks and parlays in parallel
        /// and looks up a parlay market for each pick concurrently. On the main thread it then
        /// applies the roadblock rules, rebuilds both tables and the parlay editor, hides the HUD,
        /// and optionally scrolls to a pick. Any exception is logged and becomes an error alert
        /// with a retry.
        /// </summary>
        async void getData(Sport sport, string id = null)
        {
            try
            {
                DateTime totalStartTime = DateTime.UtcNow;
                this.showingLogin = false;

                // Parlays for the sport and the current book's lower-cased name start alongside
                // the picks; their result is read only after the market lookups.
                var premiumTask = Task.Run(() => getPremium(sport));

                var task1 = Task<ParlayResponse>.Run(() => DataManager.Manager.getSAOParlays(sport.Hashtag.ToLower(), currentBook.name.ToLower()));

                // The market lookups below need premiumPicks, so this waits for getPremium.
                premiumTask.Wait();
                
                var finalList = this.DeepClone(premiumPicks);
                // Create a ConcurrentBag to store the results
                var tempParlayMarketsForPicks = new ConcurrentBag<SAOParlayMarket>();
                // The ConcurrentBag is filled only after every lookup has finished, one result at
                // a time.
                List<Task<SAOParlayMarket>> tasks = new List<Task<SAOParlayMarket>>();

                // Iterate through your picks and add tasks to the list
                foreach (var pick in finalList)
                {
                    // Each pick's event is appended to myData.data so the table sources can show
                    // its game.
                    SAOGame foundGame = pick?.market?.meta?.@event;
                    if (foundGame != null)
                    {
                        myData.data.Add(foundGame);
                    }

                    // One lookup task per pick, all running at once; a null result means no parlay
                    // market, and such results are dropped below.
                    var task = Task.Run(() => DataManager.Manager.GetParlayMarket(pick, sport));
                    tasks.Add(task);

                }

                // Wait for all tasks to complete asynchronously
                var results = await Task.WhenAll(tasks);

                // Add non-null results to the ConcurrentBag
                foreach (var result in results)
                {
                    if (result != null)
                    {
                        tempParlayMarketsForPicks.Add(result);
                    }
                }

                var parlayMarketsForPicks = tempParlayMarketsForPicks.ToList();

                // Blocks on the parlay request if it is still running.
                parlayData = task1.Result;

                var theseGames = new List<SAOGame>();
                foreach (var game in parlayData.Data)
                {
                    SAOGame foundGame = game?.market?.meta?.@event;
                    if (foundGame != null)
                    {
                        theseGames.Add(foundGame);
                    }
                }

                BeginInvokeOnMainThread(() =>
                {
                    currentBetType = "All";
                    currentExpert = "All";
           
                    filterButton.SetTitle("Filter Bet Type: All", UIControlState.Normal);
                    filterExpertButton.SetTitle("Filter Expert: All", UIControlState.Normal);
                    //roadblock check
                    if (DataManager.Manager.thisUser != null)
                    {
                        loginButton.Hidden = true;
                        notificationsButton.Hidden = false;
                    }
                    else
                    {
                        loginButton.SetTitle("Login", UIControlState.Normal);
                        loginButton.Hidden = false;
                        notificationsButton.Hidden = true;
                    }

                            // Same roadblock rules as refresh; here finalList is narrowed to free
                            // picks when not entitled, and that narrowed list feeds both the table
                            // and the empty-state check.
                            if (DataManager.Manager.hasProductWithId(1000))
                            {
                                loginButton.Hidden = true;
                                notificationsButton.Hidden = false;
                                mainPicks.Hidden = false;
                                roadBlock.Hidden = true;
                            }
                            else
                            {
                                finalList = finalList.Where(arg => arg.free == true).ToList();
                                if (finalList.Count == 0)
                                {
                                    mainPicks.Hidden = true;
                                    roadBlock.Hidden = false;
                                }
                                else
                                {
                                    if (DataManager.Manager.thisUser != null)
                                    {
                                        mainPicks.Hidden = false;
                                        roadBlock.Hidden = true;
                                    }
                                    else
                                    {
                                        mainPicks.Hidden = true;
                                        roadBlock.Hidden = false;
                                        this.showingLogin = true;
                                    }
                                }
                            }
                           
                            // The picks source also receives the parlay markets found above, which
                            // refresh does not pass.
                            picksDataSource = new SAOExpertPicksTableDataSource(finalList, myData?.data, true, parlayMarketsForPicks);
                            picksDataSource.myView = this;
                            picksDataSource.parentView = this;
                            picksDataSource.oddsCompareGib = oddsCompareGib;
                            picksTable.Source = picksDataSource;
                            picksTable.ReloadData();

                            // The empty-state view appears whenever the list shown has no picks,
                            // including when only the free picks are kept and none are free.
                            if (finalList.Count > 0)
                            {
                                no_picks_view.Hidden = true;
                            }
                            else
                            {
                                no_picks_view.Hidden = false;
                            }

                            futuresDataSource = new SAOExpertPicksTableDataSource(futuresPicks, myData?.data, true, null);
                            futuresDataSource.myView = this;
                            futuresDataSource.parentView = this;
                            futuresDataSource.oddsCompareGib = oddsCompareGib;
                            futuresTable.Source = futuresDataSource;
                            futuresTable.ReloadData();

                            // The parlay editor draws from the parlays plus the premium picks
                            // usable at the current book.
                            var editPicks = this.getAllPicks(parlayData.Data, premiumPicks, currentBook);
                            showEditView(editPicks, currentBook, sport);

                            var endTime = DateTime.UtcNow.Subtract(totalStartTime);

                            hud?.Hide(true);

                            // Scrolling starts on a worker task; scrollToId moves back to the main
                            // thread itself.
                            Task.Run(() => {
                                scrollToId(finalList, id);
                            });

                        });

            }
            catch (Exception ex)
            {
                // Handle the exception here
                AppHelper.LogException("exception", ex.ToString());
                // On failure the HUD is hidden and the alert offers a retry for the same sport.
                BeginInvokeOnMainThread(() =>
                {
                    hud?.Hide(true);
                    ShowErrorMessage("An error occurred while fetching the data. Please try again later.", sport);
                });
            }

        }

        /// <summary>
        /// Merges the parlay picks with premium picks usable at the given book: unlocked, listed in
        /// the pick's comparison under the lower-cased book name with metadata, and not already
        /// present by id. The book's metadata is copied onto the pick itself, which is the shared
        /// object from premiumPicks, not a clone.
        /// </summary>
        List<SAOPremiumPick> getAllPicks(List<SAOPremiumPick> parlayData, List<SAOPremiumPick> premiumPicks, SAOBookObject currentBook)
        {
            List<SAOPremiumPick> allPicks = new List<SAOPremiumPick>(parlayData);

            foreach (var pick in premiumPicks.Where(pick => pick?.market?.comparison != null &&
               pick.market.comparison.ContainsKey(currentBook.name.ToLower()) && !pick.IsLocked).ToList())
            {
                if (!allPicks.Any(p => p.id == pick.id))
                {

                    if (pick.market.comparison.TryGetValue(currentBook.name.ToLower(), out var newnew) && newnew?.metadata != null)
                    {
                        pick.metadata = newnew?.metadata;
                        allPicks.Add(pick);
                    }
                }
            }
            return allPicks;
        }

        /// <summary>
        /// Scrolls the picks table so the pick with the given id is at the top. The offset is the
        /// sum of the row heights before it, so rows of 120, 80 and 100 put the fourth pick at 300.
        /// Index 0 needs no scroll and -1 means not found, so both are skipped.
        /// </summary>
        private void scrollToId(List<SAOPremiumPick> picks, string id)
        {
            if (id != null && !id.Equals(""))
            {
                var index = FindPickIndexById(picks, long.Parse(id));
                if (index > 0)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        float totalHeightAdded = 0;
                        for (int i = 0; i < index; i++)
                        {
                            picksTable.CellAt(NSIndexPath.FromRowSection(i, 0));
                            picksDataSource.GetCell(picksTable, NSIndexPath.FromRowSection(i, 0));
                            var height = picksDataSource.GetHeightForRow(picksTable, NSIndexPath.FromRowSection(i, 0));
                            totalHeightAdded += (float)height;
                        }
                        picksTable.ReloadData();
                        picksTable.LayoutIfNeeded();
                        picksTable.SetContentOffset(new CoreGraphics.CGPoint(0, totalHeightAdded), true);
                    });
                }

            }
        }

        /// <summary>
        /// Linear search by id, returning the first match.
        /// </summary>
        private int FindPickIndexById(List<SAOPremiumPick> picks, long pickId)
        {
            for (int i = 0; i < picks.Count; i++)
            {
                if (picks[i].id == pickId)
                {
                    return i;
                }
            }
            return -1;  // Return -1 if no match is found
        }
        /// <summary>
        /// Error alert whose Try Again action shows a HUD and reruns getData for the same sport;
        /// Cancel does nothing further.
        /// </summary>
        private void ShowErrorMessage(string alertMessage, JallaTra.Core.Models.Sport sport)
        {
            var alert = UIAlertController.Create("Error", alertMessage, UIAlertControllerStyle.Alert);

            alert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, (action) =>
            {
                return;
            }));

            alert.AddAction(UIAlertAction.Create("Try Again", UIAlertActionStyle.Default, (action) =>
            {
                BeginInvokeOnMainThread(() => hud = ShowHUD(View, "Please Wait", "Loading"));
                Task.Run(() => getData(sport));
            }));

            PresentViewController(alert, true, null);
        }

        /// <summary>
        /// Blocking GET of a market odds document from the given URL, read with the shared
        /// serializer settings; any failure, bad JSON included, returns null.
        /// </summary>
        public SAOMarketOddsData getThisMarket(string path)
        {
            var request = (HttpWebRequest)WebRequest.Create (path);
            request.ContentType = "application/json";
            request.Method = "GET";

            try
            {
                using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    var responseString = reader.ReadToEnd();
                    return JsonConvert.DeserializeObject<SAOMarketOddsData>(responseString, DefaultSerializerSettings);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        //grab up to 4 picks for random play from multiple games
        public List<SAOPremiumPick> getFirstShuffle(List<SAOPremiumPick> pickslist)
        {
            // Draws random picks without replacement until it has 4, the list is empty, or it has
            // made twice the original count of draws. A pick is kept only if its market id is
            // non-null and unused. It returns null when given fewer than 3 picks or keeping fewer
            // than 3. Five picks with market ids A, A, B, C, D always yield 4 picks: one A pick
            // plus B, C and D.
            List<SAOPremiumPick> parlayPicks = new List<SAOPremiumPick>();

            List<SAOPremiumPick> pickList = new List<SAOPremiumPick>(pickslist);
            HashSet<string> usedGameIds = new HashSet<string>();

            Random random = new Random();

            if (pickList.Count < 3)
            {
                return null; 
            }

            for (int iteration = 0, maxIterations = pickList.Count * 2; parlayPicks.Count < 4 && iteration < maxIterations; iteration++)
            {
                if (pickList.Count == 0)
                {
                    break;
                }

                // Every draw removes the chosen entry whether it is kept or not, so no pick is
                // drawn twice.
                int randomIndex = random.Next(pickList.Count);
                SAOPremiumPick pick = pickList[randomIndex];

                if (pick != null && pick.market?.id != null && !usedGameIds.Contains(pick.market.id))
                {
                    parlayPicks.Add(pick);
                    usedGameIds.Add(pick.market.id);
                    pickList.RemoveAt(randomIndex);
                }
                else
                {
                    pickList.RemoveAt(randomIndex);
                }
            }

            if (parlayPicks.Count < 3)
            {
                return null; 
            }

            return parlayPicks;
        }

        void showNotAvailable()
        {
            
        }
        /// <summary>
        /// Prepares the picks for the parlay editor and, when a shuffle of at least 3 picks exists,
        /// builds the editor inside parlaysView. Each call adds a new background, buttons and
        /// table, and wires Undo, Shuffle and Enter to the new editor source.
        /// </summary>
        public void showEditView(List<SAOPremiumPick> pickslist, SAOBookObject thisBook, Sport mySport)
        {
            foreach (SAOPremiumPick pick in pickslist)
            {
                if (pick != null)
                {
                    // Bet type becomes the title-cased stat for spread, total and moneyline
                    // markets, and Player Prop for anything else, including a missing stat.
                    if (pick.market?.stat != null && (pick.market.stat.Contains("spread") || pick.market.stat.Contains("total") || pick.market.stat.Contains("moneyline")))
                    {
                        pick.bettype = pick.market.stat.ToTitleCase();
                    }
                    else
                    {
                        pick.bettype = "Player Prop";
                    }
                }
                // For untitled picks the value goes through decimal with G29, which drops trailing
                // zeros (1.500 becomes 1.5), and the title becomes the pick's default text; a
                // value that does not parse leaves the pick unchanged.
                if (pick.title == null || pick.title.Equals(""))
                {
                    try
                    {
                        pick.value = decimal.Parse(pick.value).ToString("G29");
                        pick.title = pick.@default;
                    }
                    catch (Exception)
                    { }
                }
            }



            //GET ONLY ONE PLAY TYPE PER EVENT
            var surplusList = getFirstShuffle(pickslist);

            // With fewer than 3 usable picks no editor is built; showNotAvailable has an empty
            // body, so the Parlays tab keeps whatever it already shows.
            if (surplusList == null)
            {
                showNotAvailable();
                return;
            }

            // From the top, parlaysView holds the book filter row (0 to 40), the edit table from
            // 40 down to 132 points above the bottom, Undo and Shuffle 122 points above the
            // bottom, a divider, and the full-width Enter button 50 points above the bottom.
            var bg = new UIView();
            bg.BackgroundColor = UIColor.White;
            bg.Frame = new CGRect(0, 40, View.Frame.Size.Width, parlaysView.Frame.Size.Height-40);
            parlaysView.AddSubview(bg);

            UIButton saveButton = new UIButton();
            saveButton.Frame = new CGRect(12, parlaysView.Frame.Size.Height-50, View.Frame.Size.Width-24, 40);
            // The Enter button takes its background from the book's color string.
            saveButton.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, thisBook.color, 1);
            saveButton.Layer.CornerRadius = 5;
            saveButton.Layer.MasksToBounds = true;
            saveButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            saveButton.SetTitle("Enter Now at "+thisBook.name, UIControlState.Normal);
            parlaysView.AddSubview(saveButton);

            var line2 = new UIView();
            line2.BackgroundColor = Constants.Color.SAOLightGray;
            line2.Frame = new CGRect(12, saveButton.Frame.GetMinY() - 16.5, View.Frame.Size.Width-24, 1.0);
            parlaysView.AddSubview(line2);


            UIButton undoButton = new UIButton();
            undoButton.Frame = new CGRect(12, parlaysView.Frame.Size.Height-122, 100, 40);
            undoButton.BackgroundColor = UIColor.White;
            undoButton.Layer.CornerRadius = 5;
            undoButton.Layer.MasksToBounds = true;
            undoButton.Layer.BorderColor = Constants.Color.SAOLightAccent.CGColor;
            undoButton.Layer.BorderWidth = 1;
            undoButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            undoButton.SetTitle("Undo", UIControlState.Normal);
            parlaysView.AddSubview(undoButton);

            UIButton shuffleButton = new UIButton();
            shuffleButton.Frame = new CGRect(120, parlaysView.Frame.Size.Height-122, View.Frame.Size.Width-132, 40);
            shuffleButton.BackgroundColor = Constants.Color.SAOLightAccent;
            shuffleButton.Layer.CornerRadius = 5;
            shuffleButton.Layer.MasksToBounds = true;
            shuffleButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            shuffleButton.SetTitle("Shuffle", UIControlState.Normal);
            parlaysView.AddSubview(shuffleButton);

            List<SAOGame> theseGames = new List<SAOGame>();
            foreach (var game in pickslist)
            {
                SAOGame foundGame = game?.market?.meta?.@event;
                if (foundGame != null)
                {
                    theseGames.Add(foundGame);
                }
            }

            // The editor starts from the shuffled picks and also receives the full pick list, the
            // games, the book and the starting count.
            var parlayEditDataSource = new SAOParlayEditTableDataSource(surplusList, mySport);

            parlayEditDataSource.allPicks = pickslist;

            parlayEditDataSource.parentView = this;
            parlayEditDataSource.theseGames = theseGames;
            parlayEditDataSource.currentBook = thisBook;
            parlayEditDataSource.currentEditStartingNumPicks = surplusList.Count;
            parlayEditDataSource.currentEditPicks = surplusList;

            parlayEditTable.BackgroundColor = UIColor.White;
            parlayEditTable.Source = parlayEditDataSource;
            parlayEditTable.Frame = new CGRect(0, 40, View.Frame.Size.Width, parlaysView.Frame.Size.Height-132-40);
            parlayEditTable.ReloadData();
            parlaysView.AddSubview(parlayEditTable);

            undoButton.TouchUpInside += delegate(object sender, EventArgs e)
            {
                parlayEditDataSource.undoLastPickChange();
            };

            shuffleButton.TouchUpInside += delegate(object sender, EventArgs e)
            {
                parlayEditDataSource.shuffleAllPicks();
            };

            // Enter exports the picks currently held by the editor source.
            saveButton.TouchUpInside += delegate(object sender, EventArgs e)
            {
                exportBetslip(parlayEditDataSource.premiumPicks);
            };

            View.AddSubview(editView);
            editView.Hidden = false;
        }

        /// <summary>
        /// Builds a deep-link URL from each pick's book-specific id, logs a Firebase event and an
        /// AppsFlyer purchase event, and opens the URL. Nothing happens when the list is null or
        /// empty.
        /// </summary>
        public void exportBetslip(List<SAOPremiumPick> theseBets)
        {
            var domain = "https://switchboard.example/v2/deeplink?";
            var bookUnique = "context=sao-qs-app";
            var markets = getBetslipMarkets(theseBets);
            if (markets != null)
            {
                Firebase.Analytics.Analytics.LogEvent("ParlaysExportClicked", (NSDictionary<NSString, NSObject>)null);
                // The markets part already ends with an ampersand, so the context parameter
                // follows directly: two picks give deeplinkId[0]=x&deeplinkId[1]=y& followed by
                // the context.
                domain = domain + markets + bookUnique;

                NSDictionary parameters = new NSDictionary("af_content_id", "id2", "af_content_type", "betslipclick", "af_currency", "USD", "af_projected_revenue",
                                                           "0.03", "af_description", "BetSlip Clicked");

                AppsFlyerXamarinBinding.AppsFlyerLib.Shared.LogEvent("af_purchase", parameters);
                UIKit.UIApplication.SharedApplication.OpenUrl(NSUrl.FromString(domain));
            }
        }
        /// <summary>
        /// Turns each pick's side into the matching metadata id (over, under, away or home) and
        /// emits deeplinkId[i]=id&amp; in list order. An unknown or missing side, or missing
        /// metadata, gives an empty id but keeps its index. Appending to the initial null string
        /// works because C# string concatenation treats null as empty.
        /// </summary>
        private string getBetslipMarkets(List<SAOPremiumPick> theseBets)
        {
            string markets = null;
            if (theseBets != null && theseBets.Count > 0)
            {
                for (int i = 0; i < theseBets.Count; i++)
                {
                    var thisPick = theseBets[i];
                    string side = "";
                    if (thisPick?.side != null)
                    {
                        if (thisPick.side.Equals("over"))
                        {
                            side = thisPick?.metadata?.over;
                        }
                        else if (thisPick.side.Equals("under"))
                        {
                            side = thisPick?.metadata?.under;
                        }
                        else if (thisPick.side.Equals("away"))
                        {
                            side = thisPick?.metadata?.away;
                        }
                        else if (thisPick.side.Equals("home"))
                        {
                            side = thisPick?.metadata?.home;
                        }
                    }

                    markets = markets + "deeplinkId[" + i + "]=" + side + "&";
                }
                return markets;
            }
            else
            {
                return null;
            }
        }
    } 
}
