/*
 * Builds a UIKit screen for betting suggestions. The screen has a header with a site (book)
 * picker, sport controls, a horizontal game strip, and content containers that are sized around
 * the safe area and a bottom tab bar. Preferences, the book list and the preferred sport all live
 * on the shared DataManager.Manager instance. When the view appears, it lays itself out, waits on
 * pending book work, settles the sport and date, picks the book, blocks until premium data is
 * fetched, and then starts loading games without waiting. Picking a site reloads data in the
 * background and saves that book as the user's primary book.
 */
using CoreGraphics;
using Foundation;
using ModernHttpClient;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using StoreKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UIKit;
using static ZenteTec.Constants;

namespace ZenteTec
{
    public partial class SAOZenteTecView : RGViewController
    {
        UIPageControl pageControl = new UIPageControl();
        UIView roadBlock = new UIView();
        UIStackView stackView = new UIStackView();
        UIScrollView scrollView = new UIScrollView();
        SKProduct currentCTA;

        UIButton buyButton = new UIButton();
        UILabel price_label = new UILabel();
        UILabel get_access_label = new UILabel();
        UIView cta_background = new UIView();

        SKProduct seasonPassCTA;
        UIButton seasonBuyButton = new UIButton();
        UIButton moreButton = new UIButton();


        public List<SAOBookObject> myBookslist = new List<SAOBookObject>();
        private SAOBooksData myBooksData = new SAOBooksData();
        public SAOScoresData myData = new SAOScoresData();
        private SAOScoresData allData = new SAOScoresData();
        private UIView header = new UIView();
        private UIImageView header_logo = new UIImageView();
        public List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
        private UIView tutorialView = new UIView();

        List<UIButton> gameButtonsList = new List<UIButton>();
        List<UILabel> gameTeamsList = new List<UILabel>();
        List<UILabel> gameTimeList = new List<UILabel>();

        /// <summary>
        /// An index into myData.data, where -1 means no single game is selected; setSite uses it to
        /// choose between reloading one game and reloading everything.
        /// </summary>
        public int currentSelectedGame = -1;
        private UIScrollView gameScroll = new UIScrollView();

        protected readonly ISettingsManager SettingsManager = new SettingsManager();

        UIImageView sportMenu = new UIImageView();
        UILabel sportLabel = new UILabel();
        UIButton sportButton = new UIButton();

        private UIView allView = new UIView();
        public UIView singleGameView = new UIView();

        private bool betslip_is_collapsed = true;

        private UILabel betslip_numbets = new UILabel();
        private UIButton betslip_export = new UIButton();
        private UIButton betslip_share = new UIButton();
        /// <summary>
        /// These two are read through betslipView on every access rather than stored, so they
        /// always refer to the labels that view holds at that moment.
        /// </summary>
        private UILabel betslip_percent => betslipView.betslip_percent;
        private UILabel betslip_implied => betslipView.betslip_implied;

        private UIButton info_button = new UIButton();

        private UIButton siteButton = new UIButton();
        public UILabel siteLabel = new UILabel();
        public UIImageView siteLogo = new UIImageView();

        private UIScrollView sportsScroll = new UIScrollView();
        private UIView currentSportSelection = new UIView();

        private List<UIButton> sportsButtons = new List<UIButton>();

        private UIView whiteBG = new UIView();

        private UIImageView no_sims = new UIImageView();
        private UILabel no_sims_label = new UILabel();

        private UIScrollView homeScrollView = new UIScrollView();
        private UITableView allSuggestionsTable = new UITableView();
        private UITableView allTouchdownsTable = new UITableView();
        private UITableView allStrikeoutsTable = new UITableView();
        private UITableView allGameLinesTable = new UITableView();
        private UITableView allPointsTable = new UITableView();
        private UITableView allPRATable = new UITableView();
        private UITableView allPicksTable = new UITableView();
        private UITableView suggestionsTable = new UITableView();

        private UITableView betslipTable = new UITableView();
        private UIImageView arrow = new UIImageView();
        public SAOZenteTecRoot root = new SAOZenteTecRoot();

        private UIView down_arrow = new UIView();
        private UIButton shadowView = new UIButton();
        private UIButton clearBetslip = new UIButton();
        public SAOZenteTecRoot thisGameFirstRoot = new SAOZenteTecRoot();
        public List<SAOParlayMarket> thisGameFirstList = new List<SAOParlayMarket>();
        PIQIAPManager iapManager;

        private SAOParlaySuggestionsTableDataSource singleGameDatasource;

        public bool isSAOMain;
        public bool isStandalone;

        /// <summary>
        /// The bottom space kept free for the tab bar; both layout methods subtract it from the
        /// content height, and the constructor can override it.
        /// </summary>
        long tabBarHeight = 50;

        /// <summary>
        /// ViewDidAppear blocks on this task, when it is set, before checking whether a primary
        /// book exists.
        /// </summary>
        System.Threading.Tasks.Task booktask;

        MTMBProgressHUD hud;

        int currentTab = 0;

        public SAOBookObject book = new SAOBookObject();

        /// <summary>
        /// If this is never assigned it holds DateTime.MinValue, which is earlier than any season
        /// start, so ViewDidAppear moves it forward for sports other than id 1.
        /// </summary>
        public DateTime currentDate;

        NSObject betListObserver;

        /// <summary>
        /// This default is replaced by the constructor's share argument, which has the same default
        /// value.
        /// </summary>
        string shareBet = "shareBetId=10014_-443033149";

        PIQBetSlipView betslipView;

        public IBetSlipChangeListener betSlipChangeListener;

        /// <summary>
        /// In standalone mode the IAP manager is taken from the app delegate, and a store review is
        /// requested once the stored OPENCOUNT reaches 3 or more. StoreKit itself decides whether
        /// the prompt is actually shown.
        /// </summary>
        public SAOZenteTecView(long height = 50, string share = "shareBetId=10014_-443033149", bool standalone = false)
        {
            isStandalone = standalone;
            if (standalone)
            {
                iapManager = (UIApplication.SharedApplication?.Delegate as AppDelegate).iapManager;
                if (SettingsManager.Read<int>("OPENCOUNT") >= 3)
                {
                    StoreKit.SKStoreReviewController.RequestReview();
                }
            }
            shareBet = share;
            tabBarHeight = height;
        }

        /// <summary>
        /// Replaces the shared preference object as a whole and persists it straight away through
        /// writeMyPrimaryBookData.
        /// </summary>
        public void setupPreferences(SAOUserPreferenceObject prefs)
        {



            DataManager.Manager.userPreferenceData = prefs;
            DataManager.Manager.writeMyPrimaryBookData();
        }




        /// <summary>
        /// On iOS 11 and later this applies a taller layout than setLayout. The header is
        /// insets.Top + 90 because it holds the sports row at +50 with height 40. Content starts at
        /// +167, which is 90 plus the 77-point game strip. For example, with top 47, bottom 34,
        /// view height 844 and tabBarHeight 50, the content height is 844-47-167-50-60-34 = 486.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                // Insets come from the first application window, not from this view, so they match
                // that window's safe area.
                UIEdgeInsets insets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;

                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, insets.Top + 90);
                siteLabel.Frame = new CGRect(15, insets.Top, 95, 40);
                siteLabel.TextAlignment = UITextAlignment.Center;
                siteLabel.Text = book.name;
                siteLogo.Frame = new CGRect(105, insets.Top + 5, 30, 30);
                SetSiteLogo();
                siteButton.Frame = new CGRect(10, insets.Top, 130, 40);
                siteButton.Layer.BorderColor = Constants.Color.EBWhiteWithAlpha.CGColor;
                siteButton.Layer.CornerRadius = 4;
                siteButton.Layer.BorderWidth = 2;
                // This assignment comes after the Center assignment above, so the label ends up
                // left-aligned.
                siteLabel.TextAlignment = UITextAlignment.Left;
                info_button.Frame = new CGRect(View.Frame.Size.Width - 40, insets.Top + 7.5, 30, 30);
                moreButton.Frame = new CGRect(View.Frame.Size.Width - 90, insets.Top + 5, 40, 40);
                header_logo.Frame = new CGRect(View.Frame.Size.Width / 2 - 47, insets.Top + 7.5, 94, 25);

                gameScroll.Frame = new CGRect(0, insets.Top + 90, View.Frame.Size.Width, 77);

                allView.Frame = new CGRect(0, insets.Top + 167, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - 167 - tabBarHeight - 60 - insets.Bottom);
                singleGameView.Frame = new CGRect(0, insets.Top + 167, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - 167 - tabBarHeight - 60 - insets.Bottom);
                tutorialView.Frame = View.Frame;

                sportsScroll.Frame = new CGRect(0, insets.Top + 50, View.Frame.Size.Width, 40);

            }
        }

        /// <summary>
        /// Applies the compact layout: a 50-point header with no sports row, the game strip at +50,
        /// and content at +127 (50 + 77). Unlike ViewDidLayoutSubviews, it also places the sport
        /// menu, label and button. On iOS 11 and later, any later layout pass reapplies the +90
        /// frames, so whichever of the two methods runs last decides the final frames.
        /// </summary>
        public void setLayout()
        {
            var insets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;

            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, insets.Top + 50);
            info_button.Frame = new CGRect(View.Frame.Size.Width - 40, insets.Top + 7.5, 30, 30);
            siteLabel.Frame = new CGRect(15, insets.Top, 95, 40);
            siteLabel.TextAlignment = UITextAlignment.Center;
            siteLabel.Text = book.name;
            siteLogo.Frame = new CGRect(105, insets.Top + 5, 30, 30);
            SetSiteLogo();
            siteButton.Frame = new CGRect(10, insets.Top, 130, 40);
            siteButton.Layer.BorderColor = Constants.Color.EBWhiteWithAlpha.CGColor;
            siteButton.Layer.CornerRadius = 4;
            siteButton.Layer.BorderWidth = 2;
            moreButton.Frame = new CGRect(View.Frame.Size.Width - 90, insets.Top + 5, 40, 40);
            header_logo.Frame = new CGRect(View.Frame.Size.Width / 2 - 47, insets.Top + 7.5, 94, 25);

            gameScroll.Frame = new CGRect(0, insets.Top + 50, View.Frame.Size.Width, 77);
            allView.Frame = new CGRect(0, insets.Top + 127, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - 127 - tabBarHeight - 60 - insets.Bottom);
            singleGameView.Frame = new CGRect(0, insets.Top + 127, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - 127 - tabBarHeight - 60 - insets.Bottom);
            tutorialView.Frame = View.Frame;

            sportMenu.Frame = new CGRect(10, insets.Top + 10, 20, 20);
            sportLabel.Frame = new CGRect(35, insets.Top, 70, 40);
            sportButton.Frame = new CGRect(10, insets.Top, 105, 40);

        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
        }

        /// <summary>
        /// Builds an action sheet with one action per entry in allBooksList, plus a Cancel action
        /// that does nothing. The book variable is declared inside the loop body, so each closure
        /// captures its own book and passes that one to setSite.
        /// </summary>
        public void changeCurrentSite(UIButton thisButton)
        {

            var actionSheetAlert = UIAlertController.Create("ZenteTec", "Select site", UIAlertControllerStyle.ActionSheet);

            for (var i = 0; i < DataManager.Manager.allBooksList.Count; i++)
            {
                SAOBookObject book = DataManager.Manager.allBooksList[i];
                UIAlertAction action = UIAlertAction.Create(book.name, UIAlertActionStyle.Default, (action2) => setSite(book));
                actionSheetAlert.AddAction(action);
            }

            actionSheetAlert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, (action) => { }));

            // Required for iPad
            UIPopoverPresentationController presentationPopover = actionSheetAlert.PopoverPresentationController;
            if (presentationPopover != null)
            {
                // The sheet is anchored to the button that was tapped, with its arrow pointing up.
                presentationPopover.SourceView = thisButton;
                presentationPopover.PermittedArrowDirections = UIPopoverArrowDirection.Up;
            }

            // Display the alert
            this.PresentViewController(actionSheetAlert, true, null);

        }

        /// <summary>
        /// Updates the label, then reloads data on a background task that is not awaited. If a game
        /// is selected, only that game's entry in myData.data is reloaded; otherwise
        /// getAllData(false) runs. The chosen book is then saved as the primary book. The method is
        /// virtual, so subclasses can change this behaviour.
        /// </summary>
        public virtual void setSite(SAOBookObject book)
        {
            this.book = book;
            string name = this.book.name;
            siteLabel.Text = name;

            if (currentSelectedGame > -1)
            {
                Task.Run(() => { getData(myData.data[currentSelectedGame]); });
            }
            else
            {
                Task.Run(() => { getAllData(false); });
            }

            DataManager.Manager.userPreferenceData.primaryBook = book;
            DataManager.Manager.writeMyPrimaryBookData();

        }

        /// <summary>
        /// Uses the first cached image whose icon equals the book's icon. If there is no match and
        /// the book has an icon, it shows an empty image and fetches the icon into siteLogo in the
        /// background. If the book has no icon, the current logo is left as it is.
        /// </summary>
        private void SetSiteLogo()
        {
            var images = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(book.icon)).ToList();

            if (images.Count > 0)
            {
                siteLogo.Image = images[0].book;
            }
            else
            {
                if (book.icon != null)
                {
                    siteLogo.Image = new UIImage();
                    Task.Run(() => { SAOImageManager.Instance.getBookIcon(siteLogo, book.icon); });
                }
            }
        }

        /// <summary>
        /// Stores the sport that GetSport returns for this id as the shared preferred sport. It is
        /// virtual, so subclasses can intercept sport changes.
        /// </summary>
        public virtual void setSport(long id)
        {
            DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(id);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            // The compact frames are applied on every appearance before any data work starts.
            setLayout();

            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);

            // If you call this inside a UIViewController subclass, it will call preferredStatusBarStyle
            SetNeedsStatusBarAppearanceUpdate();

            // Once booktask has finished, if the saved preferences have no named primary book, the
            // first book flagged as default becomes primary and is written out.
            if (booktask != null)
            {
                booktask.Wait();
                if (DataManager.Manager?.userPreferenceData?.primaryBook?.name == null)
                {
                    if (DataManager.Manager.allBooksList != null && DataManager.Manager.allBooksList.Count > 0)
                    {
                        List<SAOBookObject> defaultBook = DataManager.Manager.allBooksList.Where(arg => arg.@default).ToList<SAOBookObject>();
                        if (defaultBook != null && defaultBook.Count > 0)
                        {

                            DataManager.Manager.userPreferenceData.primaryBook = defaultBook[0];
                            DataManager.Manager.writeMyPrimaryBookData();
                        }
                    }


                }
            }

            // Only sport ids 1, 2 and 3 are accepted. A null sport or any other id, such as 5, is
            // replaced with sport 2 before the date and screen checks below read PreferredSport.
            if (DataManager.Manager.PreferredSport == null || (DataManager.Manager.PreferredSport.Id != 1 && DataManager.Manager.PreferredSport.Id != 2 && DataManager.Manager.PreferredSport.Id != 3))
            {
                setSport(2);
            }
            // For sports other than id 1, a date before the season start is moved to the season
            // start. For sport 1, the date is moved to the season start when
            // getSAOSportWeekFromDate returns 0 for it.
            if (currentDate < DataManager.Manager.PreferredSport.SeasonStart && DataManager.Manager.PreferredSport.Id != 1)
            {
                currentDate = DataManager.Manager.PreferredSport.SeasonStart;
            }
            else if (DataManager.Manager.PreferredSport.Id == 1 && DataManager.Manager.getSAOSportWeekFromDate(currentDate, (Sport)DataManager.Manager.PreferredSport) == 0)
            {
                currentDate = DataManager.Manager.PreferredSport.SeasonStart;
            }


            // The same screen identifier, "zentetec/" followed by the sport's lowercased hashtag,
            // is passed as both arguments.
            setScreen("zentetec/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "zentetec/" + DataManager.Manager.PreferredSport.Hashtag.ToLower());

            // The book is chosen in this order: the saved primary book; otherwise the first book
            // whose lowercased name equals the fixed literal below; otherwise the first book in
            // allBooksList.
            if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
            {

                book = DataManager.Manager.userPreferenceData.primaryBook;

            }
            else
            {
                var fanduelBooks = DataManager.Manager.allBooksList.Where(arg => arg.name.ToLower().Equals("fanduel")).ToList<SAOBookObject>();
                if (fanduelBooks != null && fanduelBooks.Count > 0)
                {
                    book = fanduelBooks[0];
                }
                else
                {
                    book = DataManager.Manager.allBooksList[0];
                }
            }


            sportLabel.Text = DataManager.Manager.PreferredSport.Name;
            siteLabel.Text = book.name;
            siteLabel.TextColor = UIColor.White;
            siteButton.BackgroundColor = UIColor.Clear;
            View.BringSubviewToFront(siteButton);
            // Tapping the site button opens the site picker anchored to that button. A handler is
            // added each time the view appears.
            siteButton.TouchUpInside += (object sender, EventArgs args) => { changeCurrentSite(sender as UIButton); };

            // Premium data is fetched on a background task, and the main flow blocks until it
            // finishes. getGames then starts for currentDate without being awaited.
            Task.Run(() => { getPremiumData((Sport)DataManager.Manager.PreferredSport); }).Wait();

            Task.Run(() => { getGames(currentDate); });
            // In standalone mode the onboarding screen is shown only when HAS_SHOWN_ONBOARDING is
            // unset and product 1000 is not owned. The local timestamp is stored as LAST_UPSELL
            // and the flag is set before presenting, so later appearances skip it.
            if (isStandalone)
            {
                var hasShownUpsell = SettingsManager.Read<Boolean>("HAS_SHOWN_ONBOARDING");
                if (!hasShownUpsell && !DataManager.Manager.hasProductWithId(1000))
                {
                    SettingsManager.Write("LAST_UPSELL", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    SettingsManager.Write("HAS_SHOWN_ONBOARDING", true);
                    PIQOnboarding modalVC = new PIQOnboarding();
                    PresentModalViewController(modalVC, true);
                }
            }
        }
    }
}
