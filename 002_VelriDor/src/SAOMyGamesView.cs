/*
 * Shows the user's saved games and favorite player props, for one sport or for all sports, with a
 * sport strip, a GAMES/PROPS switch, pull-to-refresh, an empty or log-in state and a one-time
 * panel that asks the user to enable notifications. ViewDidLoad builds the views and handlers
 * once. ViewDidAppear, and each sport, props or refresh action, shows a HUD and runs getData on a
 * pool thread. getData waits for all_games_task, then fetches scores, favorite props and premium
 * picks; on the main thread it hands setupGames' sections to a new SAOScoresTableDataSource and
 * calls setupProps for the props table. checkTutorial picks which table or the empty state is
 * visible from currentType, allGames and myPropsList, so setupGames and setupProps fill those
 * first. The sport choice is shared through DataManager.Manager.PreferredSport and is_all_sports,
 * which getData's requests read.
 */
using CoreGraphics;

using UIKit;
using JallaTra.Core.Data;
using System;
using JallaTra.Core.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using Force.DeepCloner;
using Newtonsoft.Json;
using OneSignalSDK.DotNet;

namespace VelriDor
{
    /// <summary>
    /// All view work runs from UIKit callbacks or button handlers. Data loads run on pool threads
    /// and post their results back with BeginInvokeOnMainThread.
    /// </summary>
    public class SAOMyGamesView : RGViewController
    {
        /// <summary>
        /// The day whose events are requested, set in ViewDidLoad. getData compares the date it was
        /// started with against this and drops its UI update if they differ.
        /// </summary>
        public DateTime currentDate; 

        UIView header = new UIView();
        UIImageView header_logo = new UIImageView();

        UIButton moreButton = new UIButton();
        UIButton notificationsButton = new UIButton();

        UIScrollView sportsScroll = new UIScrollView();
        /// <summary>
        /// White underline under the selected sport button inside sportsScroll. The sport handlers
        /// and changeSport move it.
        /// </summary>
        UIView currentSportSelection = new UIView();
        /// <summary>
        /// Sport buttons in the same order as DataManager.Manager.Sports, so index i of one is used
        /// for index i of the other. The ALL button is not in this list.
        /// </summary>
        List<UIButton> sportsButtons = new List<UIButton>();

        UIButton back = new UIButton();

        UIButton games = new UIButton();
        UIButton props = new UIButton();
        UIView buttonBG = new UIView();

        /// <summary>
        /// One refresh control for scoresTable and RefreshControl2 for playerPropsTable, because a
        /// refresh control is attached to a single table. Both stay null until AddRefreshControl
        /// runs, and useRefreshControl records that they exist.
        /// </summary>
        UIRefreshControl RefreshControl;
        UIRefreshControl RefreshControl2;
        bool useRefreshControl;

        /// <summary>
        /// Latest scores response. getData replaces it and updateGames rewrites its data list.
        /// </summary>
        SAOScoresData myData = new SAOScoresData();
        public SAOScoresTableDataSource dataSource;
        /// <summary>
        /// True while ALL is selected. It is passed to the scores and favorite-props requests
        /// alongside PreferredSport.
        /// </summary>
        bool is_all_sports = true;

        UIImageView emptyIcon = new UIImageView();
        UIButton loginButton = new UIButton();
        UILabel emptyLabel  = new UILabel();

        /// <summary>
        /// Loading overlay shared by every load. ShowHUD receives the previous instance, and the
        /// HUD it returns replaces it here.
        /// </summary>
        MTMBProgressHUD hud;

        /// <summary>
        /// Flat list of games rebuilt by setupGames. checkTutorial uses its count to decide whether
        /// the games tab is empty.
        /// </summary>
        List<SAOGame> allGames = new List<SAOGame>();
        /// <summary>
        /// Favorite props last placed in the props table. checkTutorial uses its count to decide
        /// whether the props tab is empty.
        /// </summary>
        List<SAOOdds> myPropsList = new List<SAOOdds>();
        /// <summary>
        /// Last favorite-props response, read by setupProps.
        /// </summary>
        SAOPropsFavRootObject favoritePropsData = new SAOPropsFavRootObject();
        /// <summary>
        /// Premium picks for the preferred sport, filled by getPremium and handed to each new
        /// scores data source.
        /// </summary>
        List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
        public UITableView scoresTable = new UITableView();
        private UITableView playerPropsTable = new UITableView();
        private Foundation.NSObject observer;
        /// <summary>
        /// Background read of my-games data started in ViewDidAppear. getData waits on it before it
        /// requests scores.
        /// </summary>
        private Task all_games_task;

        /// <summary>
        /// Props data source, created once by setupProps and reused after that.
        /// </summary>
        private SAOMatchupsPlayerPropsTableDataSource playerDataSource;
        /// <summary>
        /// Either "games" or "props": the tab that checkTutorial treats as visible.
        /// </summary>
        string currentType = "games";

        private UIView notificationsView = new UIView();
        /// <summary>
        /// Holds the persisted FAVORITES_NOTIFICATION_SHOWN and PUSH_TUTORIAL_SHOWN flags.
        /// </summary>
        protected readonly ISettingsManager SettingsManager = new SettingsManager();
        private UILabel titleLabel = new UILabel();
        private UILabel messageLabel = new UILabel();
        private UIButton enableButton = new UIButton();
        private UIButton notNowButton = new UIButton();
        /// <summary>
        /// Loaded from the FAVORITES_NOTIFICATION_SHOWN setting. Once true, ViewDidLayoutSubviews
        /// hides the prompt and gives the tables their full height.
        /// </summary>
        private bool hasShownPushMessage;
        /// <summary>
        /// Deep-link input from the constructor. getData acts on it after the first completed load
        /// and then clears comingFromPush, so it runs once.
        /// </summary>
        private bool comingFromPush;
        private string pushSport;
        private string pushId;
        /// <summary>
        /// Read once in ViewDidLoad. Together with hasShownPushMessage it decides whether the
        /// prompt panel is laid out.
        /// </summary>
        private UserNotifications.UNAuthorizationStatus pushStatus;
        private UIImageView pushTutorialBubble = new UIImageView();
        /// <summary>
        /// Transparent button sized to the whole view, so any tap dismisses the tutorial bubble.
        /// </summary>
        private UIButton dismissBubbleButton = new UIButton();
        private UIView tabBackground = new UIView();
        /// <summary>
        /// When the screen is opened from a push that carries no sport and id, getData switches to
        /// the props tab after loading.
        /// </summary>
        private bool goToProps;


        /// <summary>
        /// Only stores the deep-link arguments. The views are built later, in ViewDidLoad.
        /// </summary>
        public SAOMyGamesView(bool push = false, string sport = null, string id = null, bool props = false)
        {
            comingFromPush = push;
            goToProps = props;
            pushSport = sport;
            pushId = id;
        }

        /// <summary>
        /// On iOS 11 and later, recomputes every frame from the safe area. On older systems the
        /// fixed frames set in ViewDidLoad stay in place.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                // Insets are read from the application's first window rather than from View.
                var window = UIApplication.SharedApplication.Windows.First(); 
                var safeAreaInsets = window.SafeAreaInsets;

                // The header covers the safe top plus two 40-point rows: logo and buttons first,
                // then sportsScroll at Top + 40.
                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, safeAreaInsets.Top + 80);
                header_logo.Frame = new CGRect( (View.Frame.Size.Width / 2) - 112.5, safeAreaInsets.Top + 2, 225, 36.33 );

                moreButton.Frame = new CGRect(View.Frame.Size.Width - 50, safeAreaInsets.Top, 40, 40);
                notificationsButton.Frame = new CGRect(View.Frame.Size.Width - 100, safeAreaInsets.Top, 40, 40);

                back.Frame = new CGRect(10, safeAreaInsets.Top, 100, 40); 

                sportsScroll.Frame = new CGRect(0, safeAreaInsets.Top + 40, View.Frame.Size.Width, 40);
                // Below the header sits a 46-point white band holding the GAMES/PROPS pill. The
                // pill is inset 10 points at the sides and 8 from the top, each button sits 1
                // point inside it, and the tables start just below the band at Top + 127.
                tabBackground.Frame = new CGRect(0, safeAreaInsets.Top + 80, View.Frame.Size.Width, 46);
                buttonBG.Frame = new CGRect(10, safeAreaInsets.Top + 88, View.Frame.Size.Width - 20, 30);
                games.Frame = new CGRect(11, safeAreaInsets.Top + 89, (View.Frame.Size.Width - 22) / 2, 28);
                props.Frame = new CGRect(11 + (View.Frame.Size.Width - 22) / 2, safeAreaInsets.Top + 89, (View.Frame.Size.Width - 20) / 2, 28);

                // Empty-state views use fixed y positions, not the safe area.
                emptyIcon.Frame = new CGRect((View.Frame.Size.Width / 2) - 60, 250, 120,120);
                emptyLabel.Frame = new CGRect(20,350,View.Frame.Size.Width - 40,100);
                loginButton.Frame = new CGRect((View.Frame.Size.Width / 2) - 100, 480, 200, 40);


                // While the prompt is pending, the tables lose 283 points: 278 for the panel plus
                // a 5-point gap. Example with height 812, top inset 44 and bottom inset 34: the
                // tables get 812 - 44 - 127 - 34 - 283 = 324 points, and the panel starts at 44 +
                // 127 + 324 + 5 = 500 and ends at 778, right at the bottom inset.
                if (!hasShownPushMessage && pushStatus != UserNotifications.UNAuthorizationStatus.Authorized)
                {
                    scoresTable.Frame = new CGRect(0, safeAreaInsets.Top + 127, View.Frame.Size.Width, View.Frame.Size.Height - (safeAreaInsets.Top) - 127 - safeAreaInsets.Bottom - 283);
                    playerPropsTable.Frame = new CGRect(0, safeAreaInsets.Top + 127, View.Frame.Size.Width, View.Frame.Size.Height - (safeAreaInsets.Top) - 127 - safeAreaInsets.Bottom - 283);
                    notificationsView.Frame = new CGRect(0, scoresTable.Frame.GetMaxY() + 5, View.Frame.Size.Width, 278);
                    notificationsView.Hidden = false;

                    // These frames are relative to notificationsView, not to View.
                    titleLabel.Frame = new CGRect(10, 24, View.Frame.Size.Width - 20, 54);
                    messageLabel.Frame = new CGRect(10, 90, View.Frame.Size.Width - 20, 40);
                    enableButton.Frame = new CGRect(10, 154, View.Frame.Size.Width - 20, 48);
                    notNowButton.Frame = new CGRect(10, 207, View.Frame.Size.Width - 20, 48);
                }
                else
                {
                    // Prompt dismissed or permission already granted: both tables fill down to the
                    // bottom safe inset, and the panel is hidden whether or not it was ever added.
                    scoresTable.Frame = new CGRect(0, safeAreaInsets.Top + 127, View.Frame.Size.Width, View.Frame.Size.Height - (safeAreaInsets.Top) - 127 - safeAreaInsets.Bottom);
                    playerPropsTable.Frame = new CGRect(0, safeAreaInsets.Top + 127, View.Frame.Size.Width, View.Frame.Size.Height - (safeAreaInsets.Top) - 127 - safeAreaInsets.Bottom);
                    notificationsView.Hidden = true;
                }

                // The bubble sits near the top right under the notifications button. The dismiss
                // button takes the view's frame, so it covers the whole screen.
                pushTutorialBubble.Frame = new CGRect(View.Frame.Size.Width - 300, safeAreaInsets.Top + 35, 247, 147);
                dismissBubbleButton.Frame = View.Frame;
            }
        


        }

        /// <summary>
        /// Builds the notifications prompt and adds it to View. ViewDidLoad calls it while the
        /// prompt is pending. It sets no frames; ViewDidLayoutSubviews sizes the panel and its
        /// subviews.
        /// </summary>
        private void getPushMessageView()
        {
            notificationsView.BackgroundColor = UIColor.White;

            // The labels and buttons are replaced with new instances here, so the objects that
            // ViewDidLayoutSubviews sizes are the ones added below.
            titleLabel = new UILabel()
            {
                Text = "Get Personalized Updates on\nYour Favorites",
                TextColor = UIColor.Black,
                TextAlignment = UITextAlignment.Center,
                Font = UIFont.BoldSystemFontOfSize(18),
                Lines = 2
            };
            messageLabel = new UILabel()
            {
                Text = "Enable notifications to stay in the loop with\nyour favorite teams & leagues.",
                TextColor = UIColor.Gray,
                TextAlignment = UITextAlignment.Center,
                Font = UIFont.SystemFontOfSize(16),
                Lines = 0
            };
            enableButton = new UIButton();
            enableButton.SetTitle("Enable Notifications", UIControlState.Normal);
            enableButton.BackgroundColor = Constants.Color.SAOLightAccent;
            enableButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            enableButton.Layer.CornerRadius = 5;
            // Marks the prompt as shown and persists that, then acts on the permission status read
            // at load time. Authorized opens the favorites notification screen directly; Denied
            // opens the system Settings first. Any other status asks for permission through
            // OneSignal and waits for the answer before opening that screen.
            enableButton.TouchUpInside += async (sender, e) =>
            {
                hasShownPushMessage = true;

                this.SettingsManager.Write("FAVORITES_NOTIFICATION_SHOWN", true);
                if(pushStatus == UserNotifications.UNAuthorizationStatus.Authorized)
                {
                    var view = new SAOFavoritesNotificationsView();
                    PresentViewController(view, true, null);
                }
                else if(pushStatus == UserNotifications.UNAuthorizationStatus.Denied)
                {
                    OpenAppSettings();
                    var view = new SAOFavoritesNotificationsView();
                    PresentViewController(view, true, null);
                }
                else
                {
                    // The true argument is OneSignal's fallback-to-settings flag, used for a user
                    // who has already declined.
                    await OneSignal.Notifications.RequestPermissionAsync(true);
                    var view = new SAOFavoritesNotificationsView();
                    PresentViewController(view, true, null);
                }

                // Calling layout directly applies the new hasShownPushMessage at once: the panel
                // is hidden and the tables grow back.
                ViewDidLayoutSubviews();
            };

            notNowButton = new UIButton();
            notNowButton.SetTitle("Not Now", UIControlState.Normal);
            notNowButton.BackgroundColor = UIColor.White;
            notNowButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            notNowButton.Layer.CornerRadius = 5;
            notNowButton.Layer.BorderColor = Constants.Color.SAOLightAccent.CGColor;
            notNowButton.Layer.BorderWidth = 1;
            // Dismisses the prompt without asking for permission. The persisted flag keeps the
            // prompt from returning on later loads.
            notNowButton.TouchUpInside += (sender, e) =>
            {
                hasShownPushMessage = true;
                this.SettingsManager.Write("FAVORITES_NOTIFICATION_SHOWN", true);
                ViewDidLayoutSubviews();
            };

            notificationsView.AddSubviews(titleLabel, messageLabel, enableButton, notNowButton);
            View.AddSubview(notificationsView);
        }

        /// <summary>
        /// Opens this app's page in the system Settings when the system reports that the URL can be
        /// opened. Otherwise it does nothing.
        /// </summary>
        public void OpenAppSettings()
        {
            var url = new NSUrl(UIApplication.OpenSettingsUrlString);
            if (UIApplication.SharedApplication.CanOpenUrl(url))
            {
                var options = new NSDictionary();
                UIApplication.SharedApplication.OpenUrl(url, options, null);
            }
        }
        /// <summary>
        /// Starts and stops both refresh spinners in the same pass, then reloads the tables with
        /// whatever sources they hold. It does not wait for data, which arrives through getData.
        /// The useRefreshControl checks matter because ViewDidLoad calls this before
        /// AddRefreshControl, while both controls are still null.
        /// </summary>
        private async Task RefreshAsync()
        {
            if (useRefreshControl)
            {
                RefreshControl2.BeginRefreshing();
                RefreshControl.BeginRefreshing();
            }

            if (useRefreshControl)
            {
                RefreshControl2.EndRefreshing();
                RefreshControl.EndRefreshing();
            }
            scoresTable.ReloadData();
            playerPropsTable.ReloadData();
        }

        /// <summary>
        /// Creates one refresh control per table. A pull shows the HUD, starts getData for
        /// currentDate on a pool thread without awaiting it, and runs RefreshAsync. The spinner
        /// therefore closes at once, and the HUD stays until getData hides it.
        /// </summary>
        void AddRefreshControl()
        {
            if (UIDevice.CurrentDevice.CheckSystemVersion(6, 0))
            {
                RefreshControl = new UIRefreshControl();
                RefreshControl.ValueChanged += async (object sender, EventArgs e) =>
                {
                    this.BeginInvokeOnMainThread(() => {
                        hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
                    });
                    Task.Run(() => { this.getData(currentDate); });
                    await RefreshAsync();
                };
                RefreshControl2 = new UIRefreshControl();
                RefreshControl2.ValueChanged += async (object sender, EventArgs e) =>
                {
                    this.BeginInvokeOnMainThread(() => {
                        hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
                    });
                    Task.Run(() => { this.getData(currentDate); });
                    await RefreshAsync();
                };
                useRefreshControl = true;
            }
        }

        /// <summary>
        /// Runs on every appearance, so returning to this screen reloads everything. The my-games
        /// read is kept in all_games_task so getData can wait for it. The HUD is posted to the main
        /// queue, and getData runs on a pool thread.
        /// </summary>
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            this.SetNeedsStatusBarAppearanceUpdate();
            
            View.BackgroundColor = Constants.Color.SAOTableBG;
            // The event name uses the lowercased hashtag of the current preferred sport.
            AppHelper.LogEvent("mygames/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "mygames/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), null, null);
            all_games_task = Task.Run(() => { return DataManager.Manager.readMyGamesData(); });

            this.BeginInvokeOnMainThread(() => {
                hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
            });
            Task.Run(() => { this.getData(currentDate); });
        }

        /// <summary>
        /// Shows the HUD on the given view, passing the previous instance to
        /// MTMBProgressHUD.ShowHUD, and sets its title and detail text. Each returned HUD removes
        /// itself from its superview once hidden.
        /// </summary>
        private static MTMBProgressHUD ShowHUD(UIView view, string title, string message, MTMBProgressHUD myhud = null)
        {
            var hud = MTMBProgressHUD.ShowHUD(view, true, myhud);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            hud.DidHide += (sender, e) => hud.RemoveFromSuperview();

            return hud;
        }

        /// <summary>
        /// Deep copies through Force.DeepCloner, so edits to the copy do not reach the source list
        /// or its games.
        /// </summary>
        public List<SAOGame> DeepClone(List<SAOGame> a)
        {
            return a.DeepClone<List<SAOGame>>();
        }
        
        public SAOGame DeepCloneGame(SAOGame a)
        {
            return a.DeepClone<SAOGame>();
        }
        /// <summary>
        /// Applies one updated game and redraws the games table. The working list is a deep copy of
        /// myData.data with every changes field cleared, so only this update is marked. The game
        /// with the same id is replaced by newGame itself, which then gets a SAOChanges holding the
        /// previous away, home and odds for the data source to compare. Finally, myData.data is
        /// replaced by a copy of the working list.
        /// </summary>
        private void updateGames(SAOGame newGame)
        {
            List<SAOGame> games = new List<SAOGame>();
            // With no data the working list stays empty, the loop matches nothing, and the table
            // is redrawn with no sections.
            if (myData?.data != null)
            {
                games = DeepClone(myData.data);
                foreach (SAOGame game in games)
                {
                    game.changes = null;
                }
            }

            if (games != null)
            {
                for (int i = 0; i < games.Count; i++)
                {
                    var game = games[i];
                    // Index i is also valid in myData.data, because the working list is a copy of
                    // it with the same order and length.
                    if (game.id == newGame.id)
                    {
                        games[i] = newGame;
                        myData.data[i] = DeepCloneGame(newGame);
                        games[i].changes = new SAOChanges();
                        games[i].changes.away = game.away;
                        games[i].changes.home = game.home;
                        games[i].changes.odds = game.odds;
                    }
                }
            }

            if (myData != null) myData.data = DeepClone(games);

            List<List<SAOGame>> tmp_list = new List<List<SAOGame>>();


            if (games != null)
            {
                tmp_list = setupGames(games);
            }

            // Unlike getData, this reuses an existing data source and replaces only its lists.
            this.BeginInvokeOnMainThread(() => {
                if (dataSource == null) dataSource = new SAOScoresTableDataSource(this, false);
                dataSource.gamesList = tmp_list;
                dataSource.premiumPicks = premiumPicks;
                dataSource.myGamesView = this;
                scoresTable.Source = dataSource;
                scoresTable.ReloadData();

                hud?.Hide(true);
            });
        }

        /// <summary>
        /// Builds every view and handler once. The frames set here serve systems before iOS 11;
        /// from iOS 11 on, ViewDidLayoutSubviews overrides them. The method is async void so it can
        /// await RefreshAsync.
        /// </summary>
        public override async void ViewDidLoad()
        {
            base.ViewDidLoad();
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            this.SetNeedsStatusBarAppearanceUpdate();

            tabBackground.BackgroundColor = UIColor.White;     
            
            View.BackgroundColor = Constants.Color.SAOTableBG;
            // Requests use UTC shifted back 10 hours, so the day rolls over at 10:00 UTC. At 07:00
            // UTC, the date that getData formats is still the previous day.
            currentDate = DateTime.UtcNow.AddHours(-10);

            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 60);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);

            header_logo.Frame = new CGRect( (View.Frame.Size.Width / 2) - 71, 20, 142, 40 );
            header_logo.Image = UIImage.FromBundle("header_logo_2");
            View.AddSubview(header_logo);

            moreButton.SetImage(UIImage.FromBundle("ic_account"), UIControlState.Normal);
           
            
            View.AddSubview(moreButton);
            // Presents MoreViewController full screen, titled More.
            moreButton.TouchUpInside += (object sender, EventArgs e) =>
            {
                var vc = new MoreViewController();
                vc.View.BackgroundColor = UIColor.White;
                vc.Title = "More";
                vc.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                PresentViewController(vc, true, null);
            };

            View.AddSubview(tabBackground);

            notificationsButton.SetImage(UIImage.FromBundle("fav_notifications"), UIControlState.Normal);
            View.AddSubview(notificationsButton);
            notificationsButton.TouchUpInside += (object sender, EventArgs e) =>
            {
                // Opening the notification settings also counts as having seen the prompt. The
                // flag changes the layout on the next layout pass.
                hasShownPushMessage = true;
                this.SettingsManager.Write("FAVORITES_NOTIFICATION_SHOWN", true);
                var thisview = new SAOFavoritesNotificationsView();
                thisview.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                PresentViewController(thisview, true, null);
            };

            back.SetTitle("Back", UIControlState.Normal);
            back.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            back.SetTitleColor(UIColor.White, UIControlState.Normal);
            back.TouchUpInside += (sender, e) =>
            {
                DismissModalViewController(true);
            };
            View.AddSubview(back);

            sportsScroll.Frame = new CGRect(0,20,View.Frame.Size.Width,40);

            View.AddSubview(sportsScroll);

            currentSportSelection.BackgroundColor = UIColor.White;
            sportsScroll.AddSubview(currentSportSelection);

            // The ALL button is sized to its title plus 20 points and is 44 high. The underline is
            // inset 10 points on each side, at y 36 and 4 high. For a 30-point title the button is
            // 50 wide, and the underline spans x 10 to 40.
            UIButton allButton = new UIButton();
            allButton.SetTitle("ALL", UIControlState.Normal);
            allButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            allButton.Frame = new CGRect(0, 0, 65, 40);
            allButton.SizeToFit();
            allButton.Frame = new CGRect(0, 0, allButton.Frame.Size.Width + 20, 44);
            sportsScroll.AddSubview(allButton);

            currentSportSelection.Frame = new CGRect(10,36, allButton.Frame.Size.Width - 20,4);

            // Selecting ALL sets is_all_sports, dims every sport button and leaves PreferredSport
            // unchanged, then reloads.
            allButton.TouchUpInside += (sender, e) =>
            {
                allButton.SetTitleColor(UIColor.White, UIControlState.Normal);
                is_all_sports = true;

                currentSportSelection.Frame = new CGRect(10,36, allButton.Frame.Size.Width - 20,4);

                // Indexes sportsButtons by the Sports index, which relies on both lists having the
                // same length and order, as they are built below.
                for (var i = 0; i < DataManager.Manager.Sports.Count; i++)
                {
                    Sport sport = (Sport) DataManager.Manager.Sports[i];
                    sportsButtons[i].SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
                }

                this.BeginInvokeOnMainThread(() => {
                    hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
                });
                Task.Run(() => { this.getData(currentDate); });
            };

            // pos is the running x offset: each sport button starts where the previous one ends,
            // and the final value becomes the scroll width.
            var pos = (float) allButton.Frame.Size.Width;

            for (var i = 0; i < DataManager.Manager.Sports.Count; i++)
            {
                Sport sport = (Sport) DataManager.Manager.Sports[i];
                UIButton x = new UIButton();
                x.SetTitle(sport.Hashtag, UIControlState.Normal);
                x.Frame = new CGRect(pos, 0, 65, 40);
                x.SizeToFit();
                x.Frame = new CGRect(pos, 0, x.Frame.Size.Width + 20, 44);
                pos += (float) x.Frame.Size.Width;
                sportsScroll.AddSubview(x);
                sportsButtons.Add(x);
                x.SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
                // The closure captures this iteration's sport. A tap dims ALL, makes this sport
                // preferred, highlights the matching button, moves the underline under it and
                // reloads.
                x.TouchUpInside += (sender, e) =>
                {
                    allButton.SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
                    is_all_sports = false;
                    DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sport.Id);

                    for (var i = 0; i < DataManager.Manager.Sports.Count; i++)
                    {
                        if (((Sport)DataManager.Manager.Sports[i]).Id == DataManager.Manager.PreferredSport.Id)
                        {
                            sportsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
                            currentSportSelection.Frame = new CGRect(sportsButtons[i].Frame.X + 10,36, sportsButtons[i].Frame.Size.Width - 20,4);
                        }
                        else
                        {
                            sportsButtons[i].SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
                        }
                    }

                    this.BeginInvokeOnMainThread(() => {
                        hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
                    });
                    Task.Run(() => { this.getData(currentDate); });
                };
            }

            // The content width equals the total button width, so the strip scrolls when the
            // buttons are wider than the screen.
            sportsScroll.ContentSize = new CGSize(pos,40);

            buttonBG.BackgroundColor = Constants.Color.SAOLightGray;
            buttonBG.Frame = new CGRect(10,8,View.Frame.Size.Width - 20,30);
            buttonBG.Layer.CornerRadius = 15;
            View.AddSubview(buttonBG);

            games.SetTitle("GAMES", UIControlState.Normal);
            games.Layer.CornerRadius = 15;
            games.Layer.MasksToBounds = true;
            games.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            games.BackgroundColor = UIColor.White;
            games.Frame = new CGRect(11,45,(View.Frame.Size.Width - 22) / 2,30);
            View.AddSubview(games);

            props.SetTitle("PROPS", UIControlState.Normal);
            props.Layer.CornerRadius = 15;
            props.Layer.MasksToBounds = true;
            props.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            props.BackgroundColor = UIColor.Clear;
            props.Frame = new CGRect(11 + (View.Frame.Size.Width - 22) / 2,45,(View.Frame.Size.Width - 20) / 2,30);
            View.AddSubview(props);

            // Switching to games only swaps table visibility and colors. It does not fetch,
            // because scoresTable already holds the last load.
            games.TouchUpInside += (sender, e) =>
            {
                scoresTable.Hidden = false;
                playerPropsTable.Hidden = true;
                games.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                games.BackgroundColor = UIColor.White;
                props.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                props.BackgroundColor = UIColor.Clear;
                currentType = "games";
                checkTutorial();
            };

            // Switching to props also starts a full getData, which rebuilds both tables.
            props.TouchUpInside += (sender, e) =>
            {
                scoresTable.Hidden = true;
                playerPropsTable.Hidden = false;
                props.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                props.BackgroundColor = UIColor.White;
                games.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                games.BackgroundColor = UIColor.Clear;
                currentType = "props";

                this.BeginInvokeOnMainThread(() => {
                    hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
                });
                Task.Run(() => { this.getData(currentDate); });

            };            

            // Initial table frames for systems before iOS 11. ViewDidLayoutSubviews replaces them
            // otherwise.
            scoresTable.Frame = new CGRect(0,160,View.Frame.Size.Width,View.Frame.Size.Height - 160 - 50);
            scoresTable.BackgroundColor = Constants.Color.SAOTableBG;
            View.AddSubview(scoresTable);

            playerPropsTable.Frame = new CGRect(0,80,View.Frame.Size.Width,View.Frame.Size.Height - 130);
            View.AddSubview(playerPropsTable);
            playerPropsTable.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            playerPropsTable.BackgroundColor = Constants.Color.SAOTableBG;
            playerPropsTable.Hidden = true;

            // Runs before AddRefreshControl, so useRefreshControl is still false and only the
            // table reloads happen.
            await RefreshAsync();
            AddRefreshControl();
            // Each table gets its own control; the props table's is RefreshControl2.
            scoresTable.Add(RefreshControl);
            playerPropsTable.Add(RefreshControl2);

            emptyIcon.Image = UIImage.FromBundle("big_star_icon");
            View.AddSubview(emptyIcon);
            
            loginButton.SetTitle("Log In", UIControlState.Normal);
            loginButton.BackgroundColor = UIColor.Black;
            loginButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            loginButton.Layer.CornerRadius = 5;
            loginButton.Layer.MasksToBounds = true;
            View.AddSubview(loginButton);
            // Presents the login screen modally.
            loginButton.TouchUpInside += (sender, e) =>
            {
                LoginViewController thisViewController = new LoginViewController();
                thisViewController.View.BackgroundColor = Constants.Color.BlueBackground;
                thisViewController.Title = "Login";
                this.PresentModalViewController(thisViewController, true);
            };

            emptyLabel.Text = "Saved games and props will show here. You must be logged in.";
            emptyLabel.TextAlignment = UITextAlignment.Center;
            emptyLabel.TextColor = Constants.Color.EBDarkText;
            emptyLabel.Font = UIFont.SystemFontOfSize(14f, UIFontWeight.Semibold);
            emptyLabel.Lines = 0;

            View.AddSubview(emptyLabel);
            // The empty-state views start hidden. checkTutorial shows them when needed.
            emptyIcon.Hidden = true;
            emptyLabel.Hidden = true;
            loginButton.Hidden = true;

            // Blocks the main thread until the push authorization status is known.
            pushStatus = AppHelper.CheckPushNotificationStatusAsync().Result;
            hasShownPushMessage = this.SettingsManager.Read<bool>("FAVORITES_NOTIFICATION_SHOWN");
            // The prompt appears while it has not been dismissed and notifications are not
            // authorized. Otherwise the tutorial bubble is offered until PUSH_TUTORIAL_SHOWN is
            // written.
            if (!hasShownPushMessage && pushStatus != UserNotifications.UNAuthorizationStatus.Authorized)
            {
                this.getPushMessageView();
            }
            else
            {
                if(!this.SettingsManager.Read<bool>("PUSH_TUTORIAL_SHOWN"))
                {
                    pushTutorialBubble.Image = UIImage.FromBundle("push_hint");
                    // The bubble passes touches through. The transparent full-view button, added
                    // after it, sits on top and catches them.
                    pushTutorialBubble.UserInteractionEnabled = false;
                    View.AddSubview(pushTutorialBubble);
                    var str = "Edit your alert settings here at any time.";

                    UILabel l = AppHelper.getLabel(UIFont.SystemFontOfSize(15), str, UITextAlignment.Center, UIColor.White, 0);
                    l.Frame = new CGRect(20, 10, 207, 95);
                    pushTutorialBubble.AddSubview(l);

                    dismissBubbleButton.BackgroundColor = UIColor.Clear;
                    // Any tap on the screen hides both views and persists the flag, so the bubble
                    // is not shown again.
                    dismissBubbleButton.TouchUpInside += (sender, e) =>
                    {
                        this.SettingsManager.Write("PUSH_TUTORIAL_SHOWN", true);
                        dismissBubbleButton.Hidden = true;
                        pushTutorialBubble.Hidden = true;
                    };
                    View.AddSubview(dismissBubbleButton);
                }

            }

            
        }

        /// <summary>
        /// Loads premium picks using the preferred sport's hashtag in the path and stores them in
        /// premiumPicks. It blocks on .Result, so it has to run off the main thread; getData starts
        /// it on a pool thread.
        /// </summary>
        public void getPremium()
        {
            var picksRoot = Task.Run(async () =>
            {
                return await DataManager.Manager.getSAOPicks("sports/" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/picks", false, true);
            }).Result;

            premiumPicks = DataManager.Manager.getPremiumPicksList(picksRoot);
        }

        /// <summary>
        /// Called on a pool thread. Premium picks load in parallel while this waits for
        /// all_games_task; then the scores and favorite-props requests start together. Both read
        /// currentDate, PreferredSport and is_all_sports at the moment they run. The UI part is
        /// posted to the main thread.
        /// </summary>
        public void getData(DateTime thisDate)
        {
            var t = Task.Run(() => { this.getPremium(); });
            if (all_games_task != null) all_games_task.Wait();
            var scoresTask = Task.Run(async () =>
            {
                return await DataManager.Manager.getSAOExtendedScores("events", currentDate.ToString("yyyy-MM-dd"), DataManager.Manager.PreferredSport.Id, true, true, is_all_sports);
            });

            var favoritePropsTask = Task.Run(async () =>
            {
                return await DataManager.Manager.getSAOPropsFavorites("props", DataManager.Manager.PreferredSport.Id, is_all_sports);
            });

            // myData is replaced before the date check below, so a response for another day still
            // becomes the stored data. The check only skips the UI update.
            myData = scoresTask.Result;

            // A load started for a different day than the one currentDate now holds stops here,
            // leaving the HUD and the tables as they are.
            if (thisDate != currentDate) return;

            favoritePropsData = favoritePropsTask.Result;

            // A new data source is built on each load, so no state carries over from the previous
            // one.
            this.BeginInvokeOnMainThread(() => {
                dataSource = new SAOScoresTableDataSource(this, false);
                List<List<SAOGame>> tmp_list = new List<List<SAOGame>>();
                if (myData?.data != null)
                {
                    var games = myData.data;
                    tmp_list = setupGames(games);
                }

                dataSource.gamesList = tmp_list;
                // Blocks the main thread until getPremium finishes, so the data source gets the
                // newly loaded picks rather than the previous ones.
                t.Wait();
                dataSource.premiumPicks = premiumPicks;
                dataSource.myGamesView = this;
                scoresTable.Source = dataSource;
                scoresTable.ReloadData();


                // setupProps fills the props table and then calls checkTutorial. checkTutorial
                // posts its work, so it runs after this block and sees any tab change made below.
                hud?.Hide(true);
                setupProps();

                // Deep-link handling runs once, after the first completed load.
                if(comingFromPush)
                {
                    comingFromPush = false;
                    if(pushSport != null && pushId != null)
                    {
                        DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(pushSport);

                        // pushId must parse as an Int64, or Int64.Parse throws. The sport match
                        // ignores case, and the search covers the games in myData.data.
                        List<SAOGame> g = myData.data.Where(arg => arg.id == Int64.Parse(pushId) && arg.sport.ToLower().Equals(pushSport.ToLower())).ToList();
                        if (g != null && g.Count > 0)
                        {
                            var view = new SAOMatchupsView(g[0], false, premiumPicks, false);
                            view.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                            this.PresentViewController(view, true, null);
                        }
                    }
                    else if(goToProps)
                    {
                        goToProps = false;
                        scoresTable.Hidden = true;
                        playerPropsTable.Hidden = false;
                        props.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                        props.BackgroundColor = UIColor.White;
                        games.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                        games.BackgroundColor = UIColor.Clear;
                        currentType = "props";
                    }
                }
            });
        }

        /// <summary>
        /// Fills the props table from favoritePropsData. Props are split by state into live,
        /// pregame and postgame sections, shown in that order with empty sections left out. Props
        /// in any other state stay in allProps but appear in no section. With no favorites, the
        /// table gets one empty section. It ends with checkTutorial.
        /// </summary>
        private void setupProps()
        {
            if (favoritePropsData?.data != null && favoritePropsData?.data.Count > 0)
            {
                if (playerDataSource == null)
                {
                    playerDataSource = new SAOMatchupsPlayerPropsTableDataSource(this, AppHelper.getBooksDictionary());
                    playerDataSource.myGamesView = this;
                }

                List<List<SAOOdds>> temp_propList = new List<List<SAOOdds>>();
                List<SAOOdds> allProps = new List<SAOOdds>();
                List<SAOOdds> preList = new List<SAOOdds>();
                List<SAOOdds> liveList = new List<SAOOdds>();
                List<SAOOdds> postList = new List<SAOOdds>();

                allProps = favoritePropsData.data;
                // checkTutorial reads myPropsList. The no-favorites branch below leaves it
                // unchanged.
                myPropsList = allProps;

                if (allProps != null && allProps.Count > 0)
                {
                    postList = allProps.Where(arg => arg.state.ToLower().Equals("postgame")).ToList();
                    liveList = allProps.Where(arg => arg.state.ToLower().Equals("live")).ToList();
                    preList = allProps.Where(arg => arg.state.ToLower().Equals("pregame")).ToList();

                    // With sortActual, live and postgame props are ordered by current value
                    // descending, then by line descending, then by over ascending.
                    if (playerDataSource.sortActual)
                    {
                        postList = postList.OrderByDescending(x => x.current).ThenByDescending(y => y.value).ThenBy(z => z.over).ToList();
                        liveList = liveList.OrderByDescending(x => x.current).ThenByDescending(y => y.value).ThenBy(z => z.over).ToList();

                        // When hasProductWithId(1000) is true, pregame props are ordered by the
                        // gap between projection and line. Value 20.5 with projection 24 gives
                        // 3.5. A missing projection counts as the line, giving a gap of 0, so
                        // those props come after any nonzero gap.
                        if (DataManager.Manager.hasProductWithId(1000))
                        {
                            preList = preList.OrderByDescending(x => Math.Abs((x.projection ?? x.value) - x.value)).ThenByDescending(y => y.value).ThenBy(z => z.over).ToList();
                        }
                        else
                        {
                            preList = preList.OrderByDescending(x => x.value).ThenBy(z => z.over).ThenByDescending(y => y.projection).ToList();
                        }

                    }
                    else
                    {
                        // Default order for every section: line descending, then over ascending,
                        // then current or projection descending.
                        postList = postList.OrderByDescending(x => x.value).ThenBy(z => z.over).ThenByDescending(z => z.current).ToList();
                        liveList = liveList.OrderByDescending(x => x.value).ThenBy(z => z.over).ThenByDescending(z => z.current).ToList();
                        preList = preList.OrderByDescending(x => x.value).ThenBy(z => z.over).ThenByDescending(y => y.projection).ToList();
                    }


                    if (liveList.Count > 0) temp_propList.Add(liveList);
                    if (preList.Count > 0) temp_propList.Add(preList);
                    if (postList.Count > 0) temp_propList.Add(postList);

                    playerDataSource.allProps = allProps;
                }
                else
                {
                    playerDataSource.allProps = new List<SAOOdds>();
                }

                playerDataSource.propList = temp_propList;
                playerPropsTable.Source = playerDataSource;
                playerPropsTable.ReloadData();
            }
            else
            {
                // No favorites: the data source gets no props and a single empty section.
                if (playerDataSource == null)
                {
                    playerDataSource = new SAOMatchupsPlayerPropsTableDataSource(this, AppHelper.getBooksDictionary());
                    playerDataSource.myGamesView = this;
                }

                List<List<SAOOdds>> temp_propList = new List<List<SAOOdds>>();
                temp_propList.Add(new List<SAOOdds>());

                playerDataSource.allProps = new List<SAOOdds>();
                playerDataSource.propList = temp_propList;

                playerPropsTable.Source = playerDataSource;
                playerPropsTable.ReloadData();
            }

            checkTutorial();
        }

        /// <summary>
        /// Rebuilds both tables from the stored myData, premiumPicks and favoritePropsData without
        /// fetching. All of its work is posted to the main thread.
        /// </summary>
        public void refreshData()
        {
            this.BeginInvokeOnMainThread(() => {
                dataSource = new SAOScoresTableDataSource(this, false);
                List<List<SAOGame>> tmp_list = new List<List<SAOGame>>();
                if (myData?.data != null)
                {
                    var games = myData.data;
                    tmp_list = setupGames(games);
                }

                dataSource.gamesList = tmp_list;
                dataSource.myGamesView = this;
                dataSource.premiumPicks = premiumPicks;

                scoresTable.Source = dataSource;
                scoresTable.ReloadData();
                
                setupProps();
            });
        }

        /// <summary>
        /// Splits games into sections ordered live, pregame, postgame, postponed, leaving out empty
        /// sections. postgame and pregame are matched on state without regard to case. A pregame
        /// game whose status.state is postponed goes to the postponed section, and every other
        /// state counts as live. It also refills allGames for checkTutorial.
        /// </summary>
        private List<List<SAOGame>> setupGames(List<SAOGame> games)
        {
            // Stays false, so every section is ordered by date and then by the home team's
            // rotation.
            bool sort_by_real = false;

            List<SAOGame> preList = new List<SAOGame>();
            List<SAOGame> liveList = new List<SAOGame>();
            List<SAOGame> postList = new List<SAOGame>();
            List<SAOGame> postponedList = new List<SAOGame>();
            List<List<SAOGame>> gamesList = new List<List<SAOGame>>();
            allGames.Clear();
            foreach (SAOGame x in games)
            {
                if (x.state.ToLower().Equals("postgame"))
                {
                    postList.Add(x);
                }
                else if (x.state.ToLower().Equals("pregame"))
                {
                    if (x.status.state.ToLower().Equals("postponed"))
                    {
                        postponedList.Add(x);
                    }
                    else
                    {
                        preList.Add(x);
                    }
                }
                else
                {
                    liveList.Add(x);
                }
                allGames.Add(x);
            }

            if (liveList.Count > 0)
            {
                if (sort_by_real)
                {
                    liveList = liveList.OrderBy(arg => arg?.home?.rotation).ToList();
                }
                else
                {
                    // OrderBy is stable, so games with equal date and rotation keep the order they
                    // had in the response.
                    liveList = liveList.OrderBy(arg => arg?.date).ThenBy(arg2 => arg2?.home?.rotation).ToList();
                }

                gamesList.Add(liveList);
            }
            if (preList.Count > 0)
            {
                if (sort_by_real)
                {
                    preList = preList.OrderBy(arg => arg?.home?.rotation).ToList();
                }
                else
                {
                    preList = preList.OrderBy(arg => arg?.date).ThenBy(arg2 => arg2?.home?.rotation).ToList();
                }

                gamesList.Add(preList);
            }
            if (postList.Count > 0)
            {
                if (sort_by_real)
                {
                    postList = postList.OrderBy(arg => arg?.home?.rotation).ToList();
                }
                else
                {
                    postList = postList.OrderBy(arg => arg?.date).ThenBy(arg2 => arg2?.home?.rotation).ToList();
                }
                gamesList.Add(postList);
            }
            if (postponedList.Count > 0)
            {
                if (sort_by_real)
                {
                    postponedList = postponedList.OrderBy(arg => arg?.home?.rotation).ToList();
                }
                else
                {
                    postponedList = postponedList.OrderBy(arg => arg?.date).ThenBy(arg2 => arg2?.home?.rotation).ToList();
                }
                gamesList.Add(postponedList);
            }

            // Queued to the main thread, so visibility is set after the caller has handed these
            // sections to its data source.
            checkTutorial();

            return gamesList;
        }

        /// <summary>
        /// Sets visibility on the main thread. Logged out: the empty state and login button show
        /// and both tables are hidden, whatever the data. Logged in: the active tab shows its
        /// table, unless its list (allGames or myPropsList) is empty, in which case the empty icon
        /// and text replace both tables.
        /// </summary>
        private void checkTutorial()
        {
            this.BeginInvokeOnMainThread(() => {
                if (DataManager.Manager.thisUser != null)
                {
                    loginButton.Hidden = true;
                    emptyLabel.Text = "Saved games and props will show here.";
                    if((currentType.Equals("games") && allGames.Count <= 0) || (currentType.Equals("props") && myPropsList.Count <= 0))
                    {
                        emptyIcon.Hidden = false;
                        emptyLabel.Hidden = false;
                        scoresTable.Hidden = true;
                        playerPropsTable.Hidden = true;
                    }
                    else
                    {
                        emptyIcon.Hidden = true;
                        emptyLabel.Hidden = true;
                        if(currentType.Equals("games"))
                        {
                            scoresTable.Hidden = false;
                            playerPropsTable.Hidden = true;
                        }
                        else
                        {
                            scoresTable.Hidden = true;
                            playerPropsTable.Hidden = false;
                        }
                    }
                    
                }
                else
                {
                    emptyLabel.Text = "Saved games and props will show here. You must be logged in.";
                    emptyIcon.Hidden = false;
                    emptyLabel.Hidden = false;
                    loginButton.Hidden = false;
                    scoresTable.Hidden = true;
                    playerPropsTable.Hidden = true;
                }
            });
            
            

        }

        /// <summary>
        /// Json.NET settings that map property names to camel case.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Selects a sport by hashtag, compared without regard to case, falling back to the first
        /// sport when none matches, so Sports must not be empty. It updates the strip the same way
        /// a sport button does and reloads, but leaves is_all_sports and the ALL button as they
        /// are.
        /// </summary>
        public void changeSport(string hashtag)
        {
            ISport sportToSet = DataManager.Manager.Sports[0];
            for (int i = 0; i < DataManager.Manager.Sports.Count; i++)
            {
                var sport = DataManager.Manager.Sports[i];
                if (sport.Hashtag.ToLower().Equals(hashtag.ToLower()))
                {
                    sportToSet = sport;
                    break;
                }
            }

            DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sportToSet.Id);

            // Bounded by both counts, so the loop is skipped if this runs before ViewDidLoad has
            // built the buttons.
            for (var i = 0; i < DataManager.Manager.Sports.Count && i < sportsButtons.Count; i++)
            {
                if (((Sport)DataManager.Manager.Sports[i]).Id == DataManager.Manager.PreferredSport.Id)
                {
                    sportsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
                    currentSportSelection.Frame = new CGRect(sportsButtons[i].Frame.X + 10, 36,sportsButtons[i].Frame.Size.Width - 20, 4);
                }
                else
                {
                    sportsButtons[i].SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
                }
            }

            this.BeginInvokeOnMainThread(() => {
                hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
            });
            Task.Run(() => { this.getData(currentDate); });
        }
    }
}
