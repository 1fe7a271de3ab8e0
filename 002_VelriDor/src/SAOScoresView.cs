/*
 * Drives the home scores screen: sport tabs, a day or week navigator, and a table of games or golf
 * props with promotional views placed among them. Tab taps, arrow taps, notifications,
 * pull-to-refresh and a 20-second timer set currentSport and currentDate, then start getData on a
 * background task. getData fetches through DataManager, groups the games with setupGames and hands
 * the sections to a table data source on the main thread. Ad content is fetched with blocking
 * requests into fields that setupGames and getAdView read when rows are built.
 * ViewDidLayoutSubviews recomputes frames from the safe-area insets and from whether the bet slip,
 * its banner and topView are visible, and several methods call it directly after changing those.
 */
using System;
using System.Threading.Tasks;
using HtmlAgilityPack;
using JallaTra.Core.Push;
using UIKit;
using Newtonsoft.Json;
using System.Net;
using System.IO;
using Newtonsoft.Json.Serialization;
using CoreGraphics;
using JallaTra.Core.Models;
using JallaTra.Core.Data;
using System.Linq;
using System.Collections.Generic;
using Foundation;
using Firebase.Crashlytics;
using OneSignalSDK.DotNet;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Force.DeepCloner;

namespace VelriDor
{
    /// <summary>
    /// A root view controller. ViewDidLoad registers it as the app delegate's homeView, and ads and
    /// purchase flows reach back into it through that delegate.
    /// </summary>
    public class SAOScoresView : RGViewController
    {
        /// <summary>
        /// Persistent key-value store. This class reads and writes STATE, ROTATION,
        /// HIDEBETSLIPBANNER, OLD_USER, NUM_USES and PREMIUM_PUSH_SIGNUP, one flag per shown
        /// interstitial id, and one result per push topic identifier.
        /// </summary>
        protected readonly ISettingsManager SettingsManager = new SettingsManager();
        readonly UIView header = new UIView();
        readonly UIScrollView sportsScroll = new UIScrollView();
        /// <summary>
        /// Loading overlay. ShowHUD is given the previous instance each time, and every load path
        /// hides it once the table source has been replaced.
        /// </summary>
        MTMBProgressHUD hud;
        readonly UIView currentSportSelection = new UIView();
        readonly UIView currentDaySelection = new UIView();
        readonly List<UIButton> sportsButtons = new List<UIButton>();
        /// <summary>
        /// The sport being shown. The constructor, ViewDidLoad, ViewDidAppear and the sport-tab
        /// taps copy it from DataManager.Manager.PreferredSport, and getData uses its Id to choose
        /// between the golf path and the games path.
        /// </summary>
        public Sport currentSport;
        readonly UIView line = new UIView();
        /// <summary>
        /// Date sent to getData. For NFL and CFB it is any date inside the shown week. getData
        /// drops a result when its requested date no longer equals this field, so a quick second
        /// tap wins over a slow first load.
        /// </summary>
        public DateTime currentDate;
        UIButton filterButton = new UIButton();
        UIButton moreButton = new UIButton();
		UIButton search_button = new UIButton();
        /// <summary>
        /// Query passed to SearchGames when a search is cleared. It starts empty.
        /// </summary>
        string currentProp = "";
        /// <summary>
        /// Set by getBracketView. Once it is set, getData shows topView only while the sport is
        /// NCAAB and hides it for every other sport.
        /// </summary>
        private bool bracketShowing;
        string currentSearch = "";
        Task all_games_task;
        bool hasAd;
        /// <summary>
        /// True while a search filter is applied. The search button reads it to choose between
        /// opening the search prompt and clearing the search. The 20-second refresh timer is
        /// stopped for the whole search, so a refresh does not swap the filtered rows for the full
        /// list.
        /// </summary>
        bool searching;
        UILabel timer = new UILabel();
        UIActivityIndicatorView activityIndicator = new UIActivityIndicatorView();
		public UIButton myGamesButton = new UIButton();
		UILabel favoritesBadge = new UILabel();
        /// <summary>
        /// Optional promo view above the column headers, either the limited-time offer or the
        /// bracket view. While it is visible, ViewDidLayoutSubviews moves the headers, both lines
        /// and the table down by its height.
        /// </summary>
        UIView topView;
        /// <summary>
        /// Moment the limited-time countdown began. updateLimited subtracts it from now.
        /// </summary>
        DateTime limitedDateStart;
        /// <summary>
        /// State-keyed config from checkOddsCompareGib. It is passed to every games data source and
        /// to the golf odds widget. ViewDidLoad also hands it to AppHelper.isLegalState to decide
        /// whether the bet slip is added.
        /// </summary>
        Dictionary<string, SAOGibObject> oddsCompareGib;
        public SAOPremiumPickOdds oddsView;
		UIButton leftArrow = new UIButton();
		UIButton rightArrow = new UIButton();
		/// <summary>
		/// Latest extended-scores result. Filtering, searching, the conference list in the filter
		/// sheet, updateGames and getEventCards all rebuild their rows from it.
		/// </summary>
		private SAOScoresData myData = new SAOScoresData();
		/// <summary>
		/// Latest golf props result. getData replaces it on every golf load, and SearchGames and
		/// the prop picker read its props dictionary.
		/// </summary>
		private SAOGolfRootObject golfData = new SAOGolfRootObject();

        UILabel currentDay = new UILabel();
		UIImageView header_logo = new UIImageView();

		UILabel lastDay = new UILabel();
        UILabel nextDay = new UILabel();
        UIButton lastDayButton = new UIButton();
        UIButton nextDayButton = new UIButton();

        public UITableView scoresTable = new UITableView();
        bool firstSwipe;
        UIButton transparency = new UIButton();
        UIButton adButton = new UIButton();
        bool firstTime = true;
        UIView line2 = new UIView();
        public UILabel spread_label = new UILabel();
        public UILabel total_label = new UILabel();
        public UILabel moneyline_label = new UILabel();
		List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
        public UILabel player_label = new UILabel();
        public UILabel best_odds_label = new UILabel();
        public UILabel scoring_label = new UILabel();

		/// <summary>
		/// Token for the REFRESH observer. removeObserver unregisters it.
		/// </summary>
		NSObject observer2;
		/// <summary>
		/// Token for the FAVORITE observer, which updates the favourites badge.
		/// </summary>
		NSObject observer3 = null;
		/// <summary>
		/// Shared by every JSON download in this class, with a camel-case contract resolver.
		/// </summary>
		static readonly JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
		{ 
            ContractResolver = new CamelCasePropertyNamesContractResolver()
		};
		public UIView golf_view = new UIView();
		public UIView golf_selection_view = new UIView();
		UIButton golf_prop_selection = new UIButton();
		UILabel golf_tournament = new UILabel();

        System.Threading.CancellationTokenSource tokenSource;
        System.Threading.CancellationToken token;
        /// <summary>
        /// Home-page ad list from checkHomePageBanner. getHomePageBanner removes ineligible entries
        /// from it in place.
        /// </summary>
        public AdRoot homePageBanner;
        public Dictionary<string, SAOGibObject> homePageGib;
        public Dictionary<string, SAOGibObject> eventCardA;
        public Dictionary<string, SAOGibObject> eventCardB;
        public Dictionary<string, SAOGibObject> eventCardC;
        /// <summary>
        /// Prebuilt views for the four in-list ad slots (1, A, B, C). setupGames inserts a
        /// placeholder row for a slot only when its view is non-null, and getAdView returns the
        /// view by slot number 1 to 4.
        /// </summary>
        UIView eventGib;
        UIView eventA;
        UIView eventB;
        UIView eventC;
        /// <summary>
        /// Promotions whose impressions getAdView reports when the matching slot view is requested.
        /// </summary>
        public BAMPromotion promoGib;
        public BAMPromotion promoA;
        public BAMPromotion promoB;
        public BAMPromotion promoC;
        /// <summary>
        /// True while the interstitial overlay is up. ViewDidAppear then inserts the limited-time
        /// view beneath the dimming layer instead of on top of it.
        /// </summary>
        bool interstitial_showing;
        /// <summary>
        /// Filter picked from the filter sheet. setupGames applies rankedGames first and conference
        /// only when rankedGames is false. Sport-tab taps reset both.
        /// </summary>
        bool rankedGames;
        string conference;
        AdBanner current_banner;
        /// <summary>
        /// Bottom banner height scaled to screen width. getAdImage sets it and shrinks the table by
        /// it.
        /// </summary>
        float image_height;
        bool hasGib;
        Task dataTask;
        /// <summary>
        /// A sport-tab tap waits on this task, if there is one, before starting a new load.
        /// </summary>
        Task socketTask;
        bool isClosing;
        public SAOScoresTableDataSource dataSource;
        public SAOGolfPropsTableDataSource golfDataSource;
        /// <summary>
        /// Index into the golf props dictionary. It names the prop key used when getData or
        /// SearchGames has no key to use.
        /// </summary>
        int currentGolfProp;
        ZenteTec.PIQBetSlipView betslipView;
        /// <summary>
        /// Prop key last shown on the golf path. SearchGames filters the players of this prop.
        /// </summary>
        string golfkey;
        NSObject betListObserver;
        /// <summary>
        /// Cleared for the rest of the session when the bet slip banner is tapped.
        /// ViewDidLayoutSubviews then stops reserving room for the banner.
        /// </summary>
        bool showBetslipBanner = true;
        UIButton betslip_banner = new UIButton();

		/// <summary>
		/// Takes the starting sport from the app-wide preferred sport so that fields built before
		/// ViewDidLoad see a sport.
		/// </summary>
		public SAOScoresView()
		{
			currentSport = (Sport)DataManager.Manager.PreferredSport;
		}
		/// <summary>
		/// Unregisters the REFRESH observer only. The FAVORITE and BETSLIP_UPDATE observers stay
		/// registered.
		/// </summary>
		public void removeObserver()
		{
			if (observer2 != null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(observer2);
			}
		}
		/// <summary>
		/// Handler for the REFRESH notification. It may run off the main thread, so the overlay is
		/// shown through BeginInvokeOnMainThread and the reload runs on a background task.
		/// </summary>
		void readRefresh(NSNotification notification)
		{
			BeginInvokeOnMainThread(() =>
			{
				hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
			});
			dataTask = Task.Run(() =>
			{
				getData(currentDate);
			});
		}
		/// <summary>
		/// Subscribes the registered push device to one fixed location topic and sends the user id
		/// when a user is signed in. The boolean result is stored under the topic identifier.
		/// Nothing happens when there is no PushManager or no push device.
		/// </summary>
		void subToTest()
        {
            PushTopic location_push;
            string response = "alerts-sao-location-zz";
            PushManager pm = PushManager.Manager;
            if (pm != null && pm.getPushDevice() != null)
            {
                location_push = new PushTopic(response, "Location ZZ");
                pm.GetSubscriptionForTopic(location_push);
                string userId = null;
                if (DataManager.Manager.thisUser != null)
                {
                    userId = DataManager.Manager.thisUser.data.results.id.ToString();
                }
                pm.SubscribeToTopic(location_push.Identifier, userId).ContinueWith(task =>
                {
                    // ContinueWith runs only after the subscription task has finished, so reading
                    // Result here does not block.
                    var value = task.Result;
                    var one = SettingsManager.Read<bool?>(location_push.Identifier);
                    SettingsManager.Write(location_push.Identifier, value);
                    var two = SettingsManager.Read<bool?>(location_push.Identifier);
                });
            }
        }

        /// <summary>
        /// Lays out every piece of chrome relative to the window's top and bottom safe-area insets.
        /// It runs only on iOS 11 or later, so older systems keep the frames set in ViewDidLoad.
        /// Besides the system calls, dismiss, updateLimited and the bet slip banner tap call it
        /// directly after changing visibility.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                var window = UIApplication.SharedApplication.Windows.First();
                var padding = window.SafeAreaInsets;

                // The header band covers the status area plus 80 points: 40 for the logo row and
                // 40 for the sport tabs.
                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, padding.Top + 80);
                filterButton.Frame = new CGRect(50, padding.Top, 40, 40);
                moreButton.Frame = new CGRect(View.Frame.Size.Width - 50, padding.Top, 40, 40);
                myGamesButton.Frame = new CGRect(View.Frame.Size.Width - 90, padding.Top, 40, 40);
                search_button.Frame = new CGRect(10, padding.Top + 5, 30, 30);

                float width = 408;
                float ratio = 550 / width;
                if (width > View.Frame.Size.Width)
                {
                    width = (float)View.Frame.Size.Width - 20;
				}
				// The logo is a fixed 225 points wide, centered. On a 375-point screen x is 187.5
				// minus 112.5, which is 75.
				header_logo.Frame = new CGRect((View.Frame.Size.Width / 2) - 112.5, padding.Top + 2, 225, 36.33);
                line.Frame = new CGRect(0, (double)padding.Top+129.5, View.Frame.Size.Width, 0.5);
                line2.Frame = new CGRect(0, padding.Top + 149, View.Frame.Size.Width, 1);
                sportsScroll.Frame = new CGRect(0, padding.Top + 40, View.Frame.Size.Width, 40);
                currentDay.Frame = new CGRect(0, padding.Top + 85, View.Frame.Size.Width, 40);
                nextDay.Frame = new CGRect(View.Frame.Size.Width / 2, padding.Top + 85, View.Frame.Size.Width / 2, 40);
                lastDay.Frame = new CGRect(0, padding.Top + 85, View.Frame.Size.Width / 2, 40);
                // The invisible tap targets cover the left and right thirds of the date row, so
                // tapping either outer label acts like the matching arrow.
                nextDayButton.Frame = new CGRect(2 * (View.Frame.Size.Width / 3), padding.Top +85, View.Frame.Size.Width / 3, 40);
                lastDayButton.Frame = new CGRect(0, padding.Top + 85, View.Frame.Size.Width / 3, 40);
                rightArrow.Frame = new CGRect(View.Frame.Size.Width - 50, padding.Top + 90, 30, 30);
                leftArrow.Frame = new CGRect(10, padding.Top + 90, 30, 30);

                //current date selection
                CGSize tempsize = currentDay.SizeThatFits(currentDay.Frame.Size);
				// The underline under the date label is as wide as its fitted text and is
				// centered. Text 60 points wide on a 375-point screen gives x = 187.5 - 30 =
				// 157.5.
				currentDaySelection.Frame = new CGRect((View.Frame.Size.Width / 2) - (tempsize.Width / 2),
													   padding.Top + 125.5,
													   tempsize.Width, 4);
				// Bottom space starts at 60 and drops to 0 when there is no visible bet slip. The
				// banner branch adds the banner height to it.
				float bottomHeight = 60;
                if (betslipView == null || betslipView.View.Hidden)
                {
                    bottomHeight = 0;
                }
                // Column headers sit right of the team column. On a 375-point screen the width is
                // cast to int before dividing, so spreadWidth is 46 and middleWidth is 187 - 8 =
                // 179. SPREAD then starts at 226, TOTAL at 273 and ML at 320.
                int spreadWidth = (int)View.Frame.Size.Width / 8;
                int middleWidth = (int)View.Frame.Size.Width / 2 - 8;
                spread_label.Frame = new CGRect(middleWidth + spreadWidth + 1, padding.Top + 130, spreadWidth, 20);
                total_label.Frame = new CGRect(middleWidth + ((spreadWidth + 1) * 2), padding.Top + 130, spreadWidth, 20);
                moneyline_label.Frame = new CGRect(middleWidth + ((spreadWidth + 1) * 3), padding.Top + 130, spreadWidth, 20);
                #region Table positions
                // Without a visible bet slip the table runs from top+150 down to 50 points above
                // the bottom inset. With top 44, bottom 34 and height 812 it is 812 - 44 - 150 -
                // 34 - 50 = 534 points tall.
                if (betslipView?.View == null || (betslipView?.View?.Hidden ?? false))
                {
					scoresTable.Frame = new CGRect(0, padding.Top + 150, View.Frame.Size.Width, View.Frame.Size.Height - padding.Top - 150 - padding.Bottom - 50);
					// A visible topView takes the band at top+130. The headers, both lines and the
					// table move down by its height, and the table loses the same height.
					if (topView != null && !topView.Hidden)
					{
						topView.Frame = new CGRect(0, padding.Top + 130, topView.Frame.Size.Width, topView.Frame.Size.Height);
						scoresTable.Frame = new CGRect(0, padding.Top + 150 + topView.Frame.Size.Height, View.Frame.Size.Width, View.Frame.Size.Height - padding.Top - 150 - topView.Frame.Size.Height - padding.Bottom - 50);
						spread_label.Frame = new CGRect(middleWidth + spreadWidth + 1, padding.Top + 130 + topView.Frame.Size.Height, spreadWidth, 20);
						total_label.Frame = new CGRect(middleWidth + ((spreadWidth + 1) * 2), padding.Top + 130 + topView.Frame.Size.Height, spreadWidth, 20);
						moneyline_label.Frame = new CGRect(middleWidth + ((spreadWidth + 1) * 3), padding.Top + 130 + topView.Frame.Size.Height, spreadWidth, 20);
						line.Frame = new CGRect(0, (double)padding.Top + 129.5 + topView.Frame.Size.Height, View.Frame.Size.Width, 0.5);
						line2.Frame = new CGRect(0, padding.Top + 149 + topView.Frame.Size.Height, View.Frame.Size.Width, 1);
					}
                }
                #endregion
                else
                {
                    // The banner art is 375 by 69. It is scaled down on narrower screens and never
                    // scaled up: at width 320 its height is 320 × 69/375 ≈ 58.9. It sits above the
                    // bet slip, bottomHeight (60 plus the banner) points above the area kept clear
                    // at the bottom.
                    if (showBetslipBanner)
                    {
                        float width2 = 375;
                        float height = 69;
                        float ratio_ = height / width2;
                        if (width2 > View.Frame.Size.Width)
                        {
                            width2 = (float)View.Frame.Size.Width;
                        }
                        height = width2 * ratio_;
                        bottomHeight += height;
                        betslip_banner.Frame = new CGRect(0, View.Frame.Size.Height - padding.Bottom - 50 - bottomHeight, View.Frame.Size.Width, height);
					}
                    // Space kept below the table is 45 points, plus the banner height when the
                    // banner is visible, plus the bet slip view height when it is visible.
                    int betslipHeight = 45;

                    if (betslip_banner != null && !betslip_banner.Hidden)
                    {
						betslipHeight += (int)(betslip_banner?.Frame.Size.Height ?? 0);
					}
                    if (betslipView?.View != null && !betslipView.View.Hidden)
					{
						betslipHeight += (int)(betslipView?.View?.Frame.Size.Height ?? 0);
					}

					scoresTable.Frame = new CGRect(0, padding.Top + 150, View.Frame.Size.Width, View.Frame.Size.Height - padding.Top - 150 - padding.Bottom - betslipHeight);
					if (topView != null && !topView.Hidden)
					{
						topView.Frame = new CGRect(0, padding.Top + 130, topView.Frame.Size.Width, topView.Frame.Size.Height);
						scoresTable.Frame = new CGRect(0, padding.Top + 150 + topView.Frame.Size.Height, View.Frame.Size.Width, View.Frame.Size.Height - padding.Top - 150 - topView.Frame.Size.Height - padding.Bottom - betslipHeight);
						spread_label.Frame = new CGRect(middleWidth + spreadWidth + 1, padding.Top + 130 + topView.Frame.Size.Height, spreadWidth, 20);
						total_label.Frame = new CGRect(middleWidth + ((spreadWidth + 1) * 2), padding.Top + 130 + topView.Frame.Size.Height, spreadWidth, 20);
						moneyline_label.Frame = new CGRect(middleWidth + ((spreadWidth + 1) * 3), padding.Top + 130 + topView.Frame.Size.Height, spreadWidth, 20);
						line.Frame = new CGRect(0, (double)padding.Top + 129.5 + topView.Frame.Size.Height, View.Frame.Size.Width, 0.5);
						line2.Frame = new CGRect(0, padding.Top + 149 + topView.Frame.Size.Height, View.Frame.Size.Width, 1);
					}
                }
                // The golf prop selector takes over the date-navigator band (top+80, 50 tall). Its
                // column header strip replaces the odds headers at top+130.
                golf_selection_view.Frame = new CGRect(0, padding.Top + 80, View.Frame.Size.Width, 50);
				golf_prop_selection.Frame = new CGRect(View.Frame.Size.Width / 2 + 5, 0, (View.Frame.Size.Width / 2) - 15, 50);
				golf_tournament.Frame = new CGRect(10, 0, (View.Frame.Size.Width / 2) - 15, 50);
				golf_view.Frame = new CGRect(0, padding.Top + 130, View.Frame.Size.Width, 20);
                player_label.Frame = new CGRect(55, 0, 100, 20);
                best_odds_label.Frame = new CGRect(160, 0, 100, 20);
                scoring_label.Frame = new CGRect(265, 0, View.Frame.Size.Width - 295, 20);
            }
		}
        /// <summary>
        /// Blocking GET of the home-page ad list. A body containing the text "error" anywhere is
        /// ignored, and any exception leaves homePageBanner as it was. ViewDidLoad calls it before
        /// anything else, and getHomePageBanner reads the result on the first appearance.
        /// </summary>
        public void checkHomePageBanner()
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://static.example/json/SAOHomepageBanner.json");
			request.ContentType = "application/json";
			request.Method = "GET";

			try
			{
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					using (var streamReader = new StreamReader(response.GetResponseStream()))
					{
						var responseText = streamReader.ReadToEnd();
						if (!responseText.Contains("error"))
						{
                            homePageBanner = JsonConvert.DeserializeObject<AdRoot>(responseText, DefaultSerializerSettings);
                        }
                    }
				}
			}
			catch (Exception e) {
			}
		}

        /// <summary>
        /// Blocking GET of one banner creative as JSON. Any network or parse exception returns
        /// null. Unlike the other downloads, there is no "error" text check here.
        /// </summary>
        public SAOBannerObject getGibAdData(string path)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(path);
            request.ContentType = "application/json";
            request.Method = "GET";
            try
			{
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					using (var streamReader = new StreamReader(response.GetResponseStream()))
					{
						var responseText = streamReader.ReadToEnd();
                        return JsonConvert.DeserializeObject<SAOBannerObject>(responseText, DefaultSerializerSettings);
                    }
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a 125-point tappable card from a JSON creative. It has a coloured header band
        /// with the logo, a small caption, a large caption and a button label on the right. It
        /// returns null and clears hasGib when the creative has no urls or no non-empty "sao-app"
        /// destination. Otherwise it sets hasGib and returns the card inside a wrapper view 10
        /// points taller.
        /// </summary>
        public UIView setupGib(SAOBannerObject saoBanner, List<string> data, bool isPropcast=false)
        {
            var ad = new UIButton();
            ad.Layer.BorderColor = UIColor.Clear.FromHexString(saoBanner.bkgcolor).CGColor;
            ad.Layer.BorderWidth = 1;
            ad.Layer.CornerRadius = 4;
            ad.Layer.MasksToBounds = true;
            ad.Frame = new CGRect(5, 5, this.View.Frame.Size.Width - 10, 125);
            var destination = "";
            var sport = "";
            var game = "";
            var path = "";
            if (saoBanner?.urls == null)
            {
                hasGib = false;
                return null;
            }
            // TryGetValue leaves destination null when the key is missing, and the next check
            // treats that the same as an empty value.
            saoBanner.urls.TryGetValue("sao-app", out destination);
            if (destination == null || destination.Equals(""))
            {
                hasGib = false;
                return null;
            }
            // Destinations are colon-separated. "matchup:nfl:123" gives sport "nfl" and game
            // "123". A matchup destination with fewer than three parts leaves both empty.
            if (destination.ToLower().Contains("matchup"))
            {
                var arr = destination.Split(":").ToList();
                if (arr.Count > 2)
                {
                    sport = arr[1];
                    game = arr[2];
                }
            }
            if (destination.ToLower().Contains("premium"))
            {
                var arr = destination.Split(":").ToList();
                if (arr.Count > 1)
                {
                    sport = arr[1];
                }
            }
            // Only the prefix "browser:" is stripped, so "browser:X" gives the path X. The tap
            // handler opens the path only when it is non-empty.
            if (destination.ToLower().Contains("browser"))
            {
                path = destination.Replace("browser:", "");
            }

            hasGib = true;
            ad.BackgroundColor = UIColor.Clear.FromHexString(saoBanner.cntbkgcolor);
            float width = (float)ad.Frame.Size.Width;
            int id = (int)UIScreen.MainScreen.Scale;
            var header = new UIView();
            header.BackgroundColor = UIColor.Clear.FromHexString(saoBanner.bkgcolor);
            header.Frame = new CGRect(0, 0, width, 55);
            header.UserInteractionEnabled = false;
            ad.AddSubview(header);
			var logo = new UIImageView();
            // Uses a cached logo when there is one. Otherwise it loads the logo in the background,
            // and the frame below uses the empty (or missing) image's zero size.
            var thisarray = SAOImageManager.Instance.allAdImages.Where(arg => arg.icon.Equals(saoBanner.logo)).ToList();
            if (thisarray.Count > 0)
			{
                logo.Image = thisarray[0].ad;
			}
            else if (saoBanner?.logo != null)
            {
				logo.Image = new UIImage();
                Task.Run(() =>
                {
                    SAOImageManager.Instance.getAdIcon(logo, saoBanner.logo);
                });
            }
            var image = logo.Frame;
			var _width = (float)(logo.Image?.Size.Width ?? 0);
			var _height = (float)(logo.Image?.Size.Height ?? 0);
            // The logo is scaled to 40 points high at its own aspect. A 200×80 image gives ratio
            // 0.5 and a width of 100. With no usable size yet, as with the empty placeholder, a
            // 107×40 box is used instead.
            var ratio = (float)40 / _height;
            if (_width > 0 && _height > 0)
			{
				logo.Frame = new CGRect(10, 7.5, _width * ratio, 40);
			} else {
				logo.Frame = new CGRect(10, 7.5, 107, 40);
			}
			logo.ContentMode = UIViewContentMode.ScaleAspectFit;
			logo.Layer.MasksToBounds = true;
			logo.ClipsToBounds = true;
            ad.AddSubview(logo);

            var header_copy = new UILabel();
            header_copy = new UILabel();
            header_copy.Text = saoBanner.smtextval;

            header_copy.TextAlignment = UITextAlignment.Center;
            header_copy.TextColor = UIColor.Clear.FromHexString(saoBanner.smtext);
            header_copy.Font = UIFont.SystemFontOfSize(13,UIFontWeight.Bold);
            header_copy.Lines = 0;
            header_copy.Frame = new CGRect(10, 55, width - 20, 30);
            ad.AddSubview(header_copy);

            // Creative-level text can be overridden by "data-header=", "data-content=" and
            // "data-button=" entries from the gib content. A null or empty override keeps the
            // creative's own text.
            var _caption = DataManager.Manager.getSAOdata(data, "data-header=");
            if (_caption != null && !_caption.Equals("")) {
                header_copy.Text = _caption;
            }

            var ad_copy = new UILabel();
            ad_copy = new UILabel();
            ad_copy.Text = saoBanner.lgtextval;
            ad_copy.TextAlignment = UITextAlignment.Center;
            ad_copy.TextColor = UIColor.Clear.FromHexString(saoBanner.lgtext);
            ad_copy.Font = UIFont.SystemFontOfSize(16, UIFontWeight.Bold);
            ad_copy.Lines = 0;
            ad_copy.Frame = new CGRect(10, 80, width - 20, 45);
            ad.AddSubview(ad_copy);

            var caption = DataManager.Manager.getSAOdata(data, "data-content=");
            if (caption != null && !caption.Equals("")) {
                ad_copy.Text = caption;
            }

            var button_copy = new UILabel();
            button_copy = new UILabel();
            button_copy.Text = saoBanner.btntextval;
            button_copy.TextAlignment = UITextAlignment.Center;
            button_copy.TextColor = UIColor.Clear.FromHexString(saoBanner.btntext);
            button_copy.Font = UIFont.SystemFontOfSize(15,UIFontWeight.Bold);
            button_copy.Lines = 0;
            button_copy.BackgroundColor = UIColor.Clear.FromHexString(saoBanner.btncolor);
            button_copy.Layer.CornerRadius = 5;
            button_copy.Layer.MasksToBounds = true;
            // The button label fills the right third of the card, inset. With a card width of 365
            // it starts at about 248.3 and is about 106.7 points wide.
            button_copy.Frame = new CGRect((width / 3) * 2 + 5, 7.5, (width / 3) - 15, 40);
            ad.AddSubview(button_copy);

            var _button = DataManager.Manager.getSAOdata(data, "data-button=");
            if (_button != null && !_button.Equals("")) {
                button_copy.Text = _button;
            }
            // Routing uses substring tests in a fixed order: salesview, notifications, browser,
            // matchup, premium, zentetec. A destination containing several keywords takes the
            // first branch that matches, so "premium:matchup" opens a matchup.
            ad.TouchUpInside += (object sender, EventArgs e) =>
            {
                if (isPropcast)
				{
					Firebase.Analytics.Analytics.LogEvent("propcast_ad_clicked", null);
				} else {
					Firebase.Analytics.Analytics.LogEvent("homepage_ad_clicked", null);
                }
				if (destination.ToLower().Contains("salesview"))
				{
                    var vc = new SAOPremiumCore();
                    PresentModalViewController(vc, true);
				}
				else if (destination.ToLower().Contains("notifications"))
				{
                    var vc = new PushNotificationSettingsView();
                    PresentModalViewController(vc, true);
				} else if (destination.ToLower().Contains("browser"))
				{
                    if (!path.Equals(""))
                    {
						UIApplication.SharedApplication.OpenUrl(new NSUrl(path));
                    }
				}
				else if (destination.ToLower().Contains("matchup"))
                {
                // When the destination's sport differs from the preferred sport, it switches to
                // tab 3 and changes that tab's sport. Otherwise it looks for the game id in the
                // current table's sections and opens the first match full screen. With no match,
                // nothing happens.
                if (!DataManager.Manager.PreferredSport.Hashtag.ToLower().Equals(sport))
						{
                        var appDelegate = UIApplication.SharedApplication?.Delegate as AppDelegate;
                        appDelegate.tabBarController.switchTab(3);
                        ((SAOPremiumView)((UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.tab3)).changeSport(sport);
						}
						else
						{
                            if (game != null && !game.Equals(""))
                            {
                                foreach (var gameslist in dataSource.gamesList)
                                {
                                    foreach (var g in gameslist)
                                    {
                                        if (g.id == long.Parse(game))
                                        {
                                            var matchup = new SAOMatchupsView(g, false, dataSource.premiumPicks, true);
                                            matchup.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                                            PresentViewController(matchup, true, null);
                                            return;
                                        }
                                    }
                                }
                            }
						}
                } else if (destination.ToLower().Contains("premium")) { 
						var appDelegate = UIApplication.SharedApplication?.Delegate as AppDelegate;
                    appDelegate.tabBarController.switchTab(3);
						((SAOPremiumView)((UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.tab3)).changeSport(sport);
				} else if (destination.ToLower().Contains("zentetec")) {
					var appDelegate = UIApplication.SharedApplication?.Delegate as AppDelegate;
                    appDelegate.tabBarController.switchTab(4);
				}

			};
			// The card sits at (5, 5) inside the wrapper, which is 10 points taller than the card.
			// This leaves a 5-point margin above and below the card in the row.
			var adView = new UIView();
			adView.AddSubview(ad);
			adView.Frame = new CGRect(0, 0, View.Frame.Size.Width, ad.Frame.Size.Height + 10);

            return adView;
        }
        /// <summary>
        /// Picks the geo-targeted entry for the stored STATE. It falls back to the "XX" entry when
        /// the state is unset or its entry is missing or inactive. It then builds either a
        /// JSON-creative card or an HTML card and stores it in the slot named by adView: "1", "A",
        /// "B" or "C". It does nothing on iPad, for a null dictionary, or when the chosen entry is
        /// missing or inactive.
        /// </summary>
        public void getGib(Dictionary<string, SAOGibObject> thisGib, string adView)
        {
            SAOGibObject value;
            SAOBannerObject saoBanner = null;
            var idiom = UIDevice.CurrentDevice.UserInterfaceIdiom;
            if (thisGib != null && idiom != UIUserInterfaceIdiom.Pad)
            {
                var state = SettingsManager.Read<string>("STATE");
                if (state != null && !state.Equals(""))
                {
                    thisGib.TryGetValue(state, out value);
                    if (value == null || !value.active) {
                        thisGib.TryGetValue("XX", out value);
                    }
                } else {
					thisGib.TryGetValue("XX", out value);
                }
                if (value == null)
                {
                    return;
                }
                if (!value.active)
                {
                    return;
                }
                // Splits the content on spaces outside double quotes. a="x y" b becomes two items:
                // a="x y" and b.
                var data = Regex.Split(value.content, "(?<=^[^\"]*(?:\"[^\"]*\"[^\"]*)*) (?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)").ToList();
                // When the parsed content yields a creative path, the JSON creative is fetched and
                // used. Otherwise the raw content is treated as HTML. A path whose fetch returns
                // null leaves the slot unchanged.
                var returnVal = DataManager.Manager.getSAOAuthCreative(data);
                if (returnVal != null && returnVal.hasPath && returnVal.path != null)
                {
                    saoBanner = getGibAdData(returnVal.path);
                    if (saoBanner != null)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            // setupGib touches UIKit, so it and the slot assignment run on the
                            // main thread after the blocking fetch has finished on the calling
                            // thread.
                            var adViewback = setupGib(saoBanner, data);
                            if (adViewback != null)
                            {
                                if (adView.Equals("1"))
                                {
                                    eventGib = adViewback;
                                } else if (adView.Equals("A"))
                                {
									eventA = adViewback;
								} else if (adView.Equals("B"))
								{
									eventB = adViewback;
								} else if (adView.Equals("C"))
								{
									eventC = adViewback;
								}
							}
						});
                        return;
                    }
                }
                else
                {
                    BeginInvokeOnMainThread(() =>
					{
                        try
                        {
                            // Any exception while parsing or loading the HTML card is swallowed,
                            // and the slot keeps its previous value.
                            var adViewback = handleEventHtml(value.content);
                            if (adViewback != null)
                            {
								if (adView.Equals("1"))
								{
									eventGib = adViewback;
								}
								else if (adView.Equals("A"))
								{
									eventA = adViewback;
								}
								else if (adView.Equals("B"))
								{
									eventB = adViewback;
								}
								else if (adView.Equals("C"))
								{
									eventC = adViewback;
								}
							}
						}
						catch (Exception)
						{

						}
					});
				}
			}
		}
        /// <summary>
        /// Builds a tappable image card from HTML. The image comes from an img with class
        /// "toa-top-img", and a div's "data-appimage" attribute replaces it. The destination comes
        /// from the first div with "data-appurl". With no img elements, no divs, or a missing image
        /// or destination, it clears hasGib and returns null.
        /// </summary>
        public UIView handleEventHtml(string html, bool isPropcast =false)
        {
            string image = null;
            string destination = null;
            var sport = "";
            var game = "";
            var path = "";
            UIButton ad = new UIButton();
            ad.BackgroundColor = UIColor.White;
            ad.Layer.CornerRadius = 4;
            ad.Layer.MasksToBounds = true;
            ad.Frame = new CGRect(5, 5, this.View.Frame.Size.Width - 10, 145);
			HtmlDocument doc = new HtmlDocument();
			doc.LoadHtml(html);
			var allElements = doc.DocumentNode.SelectNodes("//img");
			if (allElements == null)
			{
				hasGib = false;
				return null;
			}
            var divs = allElements.Where(arg => arg.Attributes["class"]?.Value.Equals("toa-top-img") ?? false).ToList();
            if (divs != null && divs.Count > 0)
            {
                image = divs[0].Attributes["src"]?.Value;
            }
            var divs2 = doc.DocumentNode.SelectNodes("//div");
			if (divs2 == null)
			{
				hasGib = false;
				return null;
			}
			var divs_ = divs2.Where(arg => arg.Attributes["data-appurl"]?.Value != null).ToList();
			if (divs_ != null && divs_.Count > 0)
			{
                destination = divs_[0].Attributes["data-appurl"]?.Value;
			}
			// Of the divs that carry "data-appimage", only the first is used. Its value takes
			// precedence over the img tag.
			var divs3 = divs2.Where(arg => arg.Attributes["data-appimage"]?.Value != null).ToList();
			if (divs3 != null && divs3.Count > 0)
			{
				image = divs3[0].Attributes["data-appimage"]?.Value;
			}
			if (destination == null || destination.Equals("") || image == null || image.Equals(""))
			{
				hasGib = false;
				return null;
			}
			if (destination.ToLower().Contains("matchup"))
			{
                var arr = destination.Split(":").ToList();
                if (arr.Count > 2)
				{
                    sport = arr[1];
                    game = arr[2];
                }
			}
			if (destination.ToLower().Contains("premium"))
			{
                var arr = destination.Split(":").ToList();
                if (arr.Count > 1)
                {
                    sport = arr[1];
                }
			}
			if (destination.ToLower().Contains("browser"))
			{
                path = destination.Replace("browser:", "");
			}
			hasGib = true;

			var logo = new UIImageView();
			// The image is downloaded synchronously on the calling thread. getGib calls this from
			// a main-thread block.
			logo.Image = UIImage.LoadFromData(NSData.FromUrl(NSUrl.FromString(image)));
			var _image = logo.Frame;
			var _width = (float)logo.Image.Size.Width;
			var _height = (float)logo.Image.Size.Height;
			// The image is scaled to the card width. A 730×300 image on a 365-point card gives
			// ratio 0.5, and the card becomes 150 points tall.
			var ratio = (float)ad.Frame.Size.Width / _width;
			logo.Frame = new CGRect(0, 0, ad.Frame.Size.Width, _height * ratio);
			logo.ContentMode = UIViewContentMode.ScaleAspectFit;
			logo.Layer.MasksToBounds = true;
			logo.ClipsToBounds = true;
			ad.Frame = new CGRect(5, 5, this.View.Frame.Size.Width - 10, logo.Frame.Size.Height);
			ad.AddSubview(logo);
			// Same destination routing as the JSON card, but logs separate analytics events for
			// the HTML variant.
			ad.TouchUpInside += (object sender, EventArgs e) =>
			{
                if (isPropcast)
				{
					Firebase.Analytics.Analytics.LogEvent("propcast_html_ad_clicked", null);
				}
                else
                {
					Firebase.Analytics.Analytics.LogEvent("homepage_html_ad_clicked", null);
                }
				if (destination.ToLower().Contains("salesview"))
				{
					var vc = new SAOPremiumCore();
					PresentModalViewController(vc, true);
				}
				else if (destination.ToLower().Contains("notifications"))
				{
					var vc = new PushNotificationSettingsView();
					PresentModalViewController(vc, true);
				}
				else if (destination.ToLower().Contains("browser"))
				{
					if (!path.Equals(""))
					{
						UIApplication.SharedApplication.OpenUrl(new NSUrl(path));
					}
				}
				else if (destination.ToLower().Contains("matchup"))
				{
					if (!DataManager.Manager.PreferredSport.Hashtag.ToLower().Equals(sport))
					{
						var appDelegate = UIApplication.SharedApplication?.Delegate as AppDelegate;
						appDelegate.tabBarController.switchTab(3);
						((SAOPremiumView)((UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.tab3)).changeSport(sport);
					}
					else
					{
						if (game != null && !game.Equals(""))
						{
							foreach (var gameslist in dataSource.gamesList)
							{
								foreach (var g in gameslist)
								{
									if (g.id == long.Parse(game))
									{
										var matchup = new SAOMatchupsView(g, false, dataSource.premiumPicks, true);
										matchup.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
										PresentViewController(matchup, true, null);
										return;
									}
								}
							}
						}
					}
				}
				else if (destination.ToLower().Contains("premium"))
				{
					var appDelegate = UIApplication.SharedApplication?.Delegate as AppDelegate;
					appDelegate.tabBarController.switchTab(3);
					((SAOPremiumView)((UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.tab3)).changeSport(sport);
				}
				else if (destination.ToLower().Contains("zentetec"))
				{
					var appDelegate = UIApplication.SharedApplication?.Delegate as AppDelegate;
					appDelegate.tabBarController.switchTab(4);
				}
			};
			var adView = new UIView();
			adView.AddSubview(ad);
			adView.Frame = new CGRect(0, 0, View.Frame.Size.Width, ad.Frame.Size.Height + 10);

            return adView;
		}
        /// <summary>
        /// Blocking GET of a state-keyed card dictionary. It returns null for a body containing
        /// "error" and for any exception.
        /// </summary>
        public Dictionary<string, SAOGibObject> getEventCard(string path)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(path);
            request.ContentType = "application/json";
            request.Method = "GET";

            try
            {
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					using (var streamReader = new StreamReader(response.GetResponseStream()))
					{
						var responseText = streamReader.ReadToEnd();
                        if (!responseText.Contains("error"))
                        {
                            return JsonConvert.DeserializeObject<Dictionary<string, SAOGibObject>>(responseText, DefaultSerializerSettings);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Blocking fetch of the geo-targeted home gib config into homePageGib. Failures and
        /// "error" bodies leave the field unchanged.
        /// </summary>
        public void checkGib()
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://static.example/geotargets/sao-mobile-gib.json");
			request.ContentType = "application/json";
			request.Method = "GET";

			try
			{
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					using (var streamReader = new StreamReader(response.GetResponseStream()))
					{
						var responseText = streamReader.ReadToEnd();
                        if (!responseText.Contains("error"))
                        {
                            homePageGib = JsonConvert.DeserializeObject<Dictionary<string, SAOGibObject>>(responseText, DefaultSerializerSettings);
						}
					}
				}
			}
			catch (Exception e)
			{
            }
        }

        /// <summary>
        /// Blocking fetch of the odds-compare config. ViewDidLoad calls it before it builds the bet
        /// slip, so the legal-state check at the end of ViewDidLoad sees whatever this loaded.
        /// </summary>
        public void checkOddsCompareGib()
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://static.example/geotargets/odds-compare.json");
			request.ContentType = "application/json";
			request.Method = "GET";

			try
			{
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					using (var streamReader = new StreamReader(response.GetResponseStream()))
					{
						var responseText = streamReader.ReadToEnd();
                        if (!responseText.Contains("error"))
                        {
                            oddsCompareGib = JsonConvert.DeserializeObject<Dictionary<string, SAOGibObject>>(responseText, DefaultSerializerSettings);
						}
					}
				}
			}
			catch (Exception e)
			{
            }
        }
        /// <summary>
        /// For an interstitial, it records the interstitial id as seen, hands off to
        /// showInterstitial and returns null. For a banner, it downloads the image on the calling
        /// thread, then on the main thread places the banner under a shortened table and attaches
        /// the tap routing.
        /// </summary>
        public UIImage getAdImage(AdBanner show_banner)
        {
            UIImage image = null;
            if (show_banner.is_interstitial)
            {
                // The id is written as true. getHomePageBanner drops interstitials whose id reads
                // true, so each interstitial is chosen at most once per stored setting.
                SettingsManager.Write(show_banner.interstitial_id.ToString(), true);
                showInterstitial(show_banner);
                return null;
            }
            current_banner = show_banner;
            var url = new NSUrl(show_banner.ad_image_url);
            NSData img = NSData.FromUrl(url);
            // All view work runs in the queued main-thread block. The image variable is assigned
            // inside that block, not before the method returns.
            BeginInvokeOnMainThread(() =>
            {
                image = new UIImage();
                int height = (int)UIScreen.MainScreen.Scale;
                if (img != null)
                {
                    image = UIImage.LoadFromData(img, 3);
                    float width = (float)image.Size.Width;
                    float image_height = (float)image.Size.Height;
                    // The banner keeps the image's aspect at full screen width. A 750×100 image on
                    // a 375-point screen gives ratio 0.5 and a height of 50.
                    float ratio = (float)View.Frame.Size.Width / width;
                    this.image_height = image_height * ratio;
                    adButton.SetBackgroundImage(image, UIControlState.Normal);
                    View.AddSubview(adButton);
                    if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
                    {
                        var window = UIApplication.SharedApplication.Windows.First();
                        var padding = window.SafeAreaInsets;
                        // The table ends where the banner begins. The banner is placed directly
                        // under the table's bottom edge, so table and banner share the space that
                        // was the table's.
                        scoresTable.Frame = new CGRect(0, padding.Top + 150, View.Frame.Size.Width, View.Frame.Size.Height - padding.Top - 150 - padding.Bottom - 50 - this.image_height);
                        adButton.Frame = new CGRect(0, scoresTable.Frame.Y + scoresTable.Frame.Height, View.Frame.Size.Width, this.image_height);
                    }
                    adButton.TouchUpInside += (object sender, EventArgs e) =>
                    {
                        if (show_banner.destination.Equals("webview"))
                        {
                            var vc = new SAOWebViewPage(show_banner.url);
                            PresentModalViewController(vc, true);
                        }
                        else if (show_banner.destination.Equals("safari"))
                        {
                            if (show_banner.url != null && !show_banner.url.Equals(""))
                            {
                                // Tapping the banner with this one specific URL writes OLD_USER.
                                // ViewDidAppear then never asks for a store review.
                                if (show_banner.url.Equals("http://links.example/links/link.cgi?id=273"))
                                {
                                    SettingsManager.Write("OLD_USER", true);
                                }
                                UIApplication.SharedApplication.OpenUrl(new NSUrl(show_banner.url));
                            }
                        }
                        else if (show_banner.url != null && !show_banner.url.Equals(""))
                        {
                            var vc = new SAOWebViewPage(show_banner.url);
                            PresentModalViewController(vc, true);
                        }
                    };
                }
            });

            return image;
        }

        /// <summary>
        /// Shows a full-screen dimmed overlay with the ad image and a close button. A tap on the
        /// dim layer, the close button or the ad removes all three and clears interstitial_showing.
        /// An ad tap then also follows the banner's destination.
        /// </summary>
        public void showInterstitial(AdBanner show_banner)
        {
            BeginInvokeOnMainThread(() =>
            {
                interstitial_showing = true;
                UIImage image = new UIImage();
                int height = (int)UIScreen.MainScreen.Scale;
                // The image is downloaded inside the main-thread block. With no data, only the
                // dimming layer is added and the close button is not, so a tap on the dim layer is
                // the way out.
                NSData img = NSData.FromUrl(new NSUrl(show_banner.ad_image_url));
                AppHelper.LogEvent("showInterstitial", "showInterstitial", null, null); 
                var closeImage = new UIButton();
                closeImage.SetBackgroundImage(UIImage.FromBundle("ad_close"), UIControlState.Normal);
                if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
                {
                    var window = UIApplication.SharedApplication.Windows.First();
                    var padding = window.SafeAreaInsets;
                    closeImage.Frame = new CGRect(View.Frame.Size.Width - 60, padding.Top + 10, 30, 30);
                }
                else
                {
                    closeImage.Frame = new CGRect(View.Frame.Size.Width - 60, 30, 30, 30);
                }
                transparency.Frame = View.Frame;
                transparency.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 0.85f);
                View.AddSubview(transparency);
                transparency.TouchUpInside += (object sender, EventArgs e) =>
                {
                    adButton.RemoveFromSuperview();
                    transparency.RemoveFromSuperview();
                    closeImage.RemoveFromSuperview();
                    interstitial_showing = false;
                };
                closeImage.TouchUpInside += (object sender, EventArgs e) =>
                {
                    adButton.RemoveFromSuperview();
                    transparency.RemoveFromSuperview();
                    closeImage.RemoveFromSuperview();
                    interstitial_showing = false;
                };

                if (img != null)
                {
                    image = UIImage.LoadFromData(img, 3);
                    adButton.SetBackgroundImage(image, UIControlState.Normal);
                    View.AddSubview(adButton);
                    // The ad is 1.75 times as tall as it is wide and centered vertically. On a
                    // 375-point screen it is 355 wide and 621.25 tall.
                    float width = (float)(View.Frame.Size.Width-20) * 1.75f;
                    adButton.Frame = new CGRect(10, View.Frame.Size.Height/2 - (width/2), View.Frame.Size.Width-20, width);
                    View.AddSubview(closeImage);
                    adButton.TouchUpInside += (object sender, EventArgs e) =>
                    {
                        adButton.RemoveFromSuperview();
                        transparency.RemoveFromSuperview();
                        closeImage.RemoveFromSuperview();
                        interstitial_showing = false;
                        if (show_banner.destination.Equals("webview"))
                        {
                            var vc = new SAOWebViewPage(show_banner.url);
                            PresentModalViewController(vc, true);
                        }
                        else if (show_banner.destination.Equals("safari")) {
                            if (show_banner.url != null && !show_banner.url.Equals(""))
                            {
                                UIApplication.SharedApplication.OpenUrl(new NSUrl(show_banner.url));
                            }
                        }
                        else if (show_banner.destination.Equals("parlaybuilder"))
                        {
							var appDelegate = UIApplication.SharedApplication?.Delegate as AppDelegate;
                            appDelegate.tabBarController.switchTab(7);
                        }
                        else if (show_banner.url != null && !show_banner.url.Equals(""))
                        {
                            var vc = new SAOWebViewPage(show_banner.url);
                            PresentModalViewController(vc, true);
                        }
                    };
                }
            });
        }
        
        /// <summary>
        /// Filters homePageBanner.ads in place, then picks one survivor at random and loads it on a
        /// background task. An ad is dropped when it is an already-seen interstitial, outside its
        /// start or end date, not matching the premium condition, or not matching the account
        /// creation window or the geo states. It does nothing on iPad or when the list was never
        /// loaded.
        /// </summary>
        private void getHomePageBanner()
        {
            AdBanner thisBanner;
            var idiom = UIDevice.CurrentDevice.UserInterfaceIdiom;
            if (homePageBanner != null && idiom != UIUserInterfaceIdiom.Pad)
            {
                var hasPremium = DataManager.Manager.hasMainIncentives();
                // The loop runs backwards, so RemoveAt(i) does not shift the entries that are
                // still to be checked.
                for (var i = homePageBanner.ads.Count - 1; i >= 0; i--)
                {
                    var this_banner = homePageBanner.ads[i];
                    if (this_banner.is_interstitial)
                    {
                        var read = SettingsManager.Read<bool>(this_banner.interstitial_id.ToString());
                        if (read)
                        {
                            homePageBanner.ads.RemoveAt(i);
                            continue;
                        }
                    }
                    if (this_banner.start_date != null)
                    {
                        // Dates are parsed with DateTime.Parse. ViewDidAppear wraps this method in
                        // a try, so a parse failure just means no banner is shown.
                        if (DateTime.Now < DateTime.Parse(this_banner.start_date))
                        {
                            homePageBanner.ads.RemoveAt(i);
                            continue;
                        }
                    }
                    if (this_banner.end_date != null)
                    {
                        if (DateTime.Now > DateTime.Parse(this_banner.end_date))
                        {
                            homePageBanner.ads.RemoveAt(i);
                            continue;
                        }
                    }
                    if (this_banner.has_premium && !hasPremium)
                    {
                        homePageBanner.ads.RemoveAt(i);
                        continue;
                    }
                    // hasPremium comes from hasMainIncentives. Ads flagged has_premium need it
                    // true, and ads flagged does_not_have_premium need it false.
                    if (this_banner.does_not_have_premium && hasPremium != false)
                    {
                        homePageBanner.ads.RemoveAt(i);
                        continue;
                    }                  
                    if (this_banner.account_creation)
                    {
                        if (DataManager.Manager.thisUser != null)
                        {
                            // Applies only when a user is signed in. The account must have been
                            // created within the banner's window, both ends included.
                            if (DateTime.Parse(DataManager.Manager.thisUser.data.results.created_at) < DateTime.Parse(this_banner.account_creation_start) || 
                                DateTime.Parse(DataManager.Manager.thisUser.data.results.created_at) > DateTime.Parse(this_banner.account_creation_end)) {
                                homePageBanner.ads.RemoveAt(i);
                                continue;
                            }
                        }
                    }
                    // A geo-targeted ad survives only when its state list contains the stored
                    // STATE value.
                    if (this_banner.is_geo_targeted)
                    {
						var val = SettingsManager.Read<string>("STATE");
                        if (!this_banner.geo_states.Contains(val))
                        {
							homePageBanner.ads.RemoveAt(i);
                        }
                    }
                }
                var number = 0;
				if (homePageBanner.ads.Count > 1)
				{
                    var rand = new Random();
					// The upper bound of Random.Next is exclusive, so with 3 ads the index is 0, 1
					// or 2. With exactly one ad the index stays 0.
					number = rand.Next(0, homePageBanner.ads.Count);
                }
                if (homePageBanner.ads.Count > 0)
                {
					thisBanner = homePageBanner.ads[number];
                    Task.Run(() => getAdImage(thisBanner));
				}
                
            }
        }
        /// <summary>
        /// Builds the limited-time offer card: the bundled image, a countdown label starting at
        /// 10:00, and an invisible button over the whole card. Tapping the button starts a purchase
        /// of the limited product when the store has one. The countdown timer is scheduled only
        /// when the shared timer slot has none.
        /// </summary>
        private UIView getLimitedTimeView()
        {
            Firebase.Analytics.Analytics.LogEvent("showLimitedTimeView", null);
            UIView view = new UIView();
            view.BackgroundColor = UIColor.White;
            view.Layer.CornerRadius = 5;
            view.Layer.MasksToBounds = true;

            var header_logo = new UIImageView();
            header_logo.Image = UIImage.FromBundle("limited_ad");
            var image = header_logo.Frame;
            float width = (float)header_logo.Image.Size.Width;
            float height = (float)header_logo.Image.Size.Height;
            float ratio = (float)View.Frame.Size.Width / width;
            header_logo.Frame = new CGRect(0, 0, View.Frame.Size.Width,  height * ratio);
            header_logo.ContentMode = UIViewContentMode.ScaleAspectFit;
            header_logo.Layer.MasksToBounds = true;
            header_logo.ClipsToBounds = true;
            view.AddSubview(header_logo);
            view.Frame = new CGRect(0, 0, View.Frame.Size.Width, height);

			timer = AppHelper.getLabel(UIFont.SystemFontOfSize(13, UIFontWeight.Regular), "10:00", UITextAlignment.Center, Constants.Color.SAODarkAccent);
            timer.Layer.BorderColor = Constants.Color.SAODarkAccent.CGColor;
			timer.Layer.BorderWidth = 1;
			timer.Layer.CornerRadius = 5;
			timer.Layer.MasksToBounds = true;
            // The countdown and the call-to-action label sit 40 points above the bottom of the
            // card.
            timer.Frame = new CGRect((float)10, height-40, (float)55, 25);
            view.AddSubview(timer);

            UILabel watch = AppHelper.getLabel(UIFont.SystemFontOfSize(13, UIFontWeight.Regular), "Get Access Now", UITextAlignment.Center, UIColor.White);
            watch.BackgroundColor = Constants.Color.SAOLightAccent;
            watch.Layer.CornerRadius = 12.5f;
            watch.Layer.MasksToBounds = true;
            watch.Frame = new CGRect(80, height-40, (float)125, (float)25);
			view.AddSubview(watch);

            UIButton ad = new UIButton();
            ad.Frame = new CGRect(0, 0, view.Frame.Size.Width, height);
            view.AddSubview(ad);
            ad.TouchUpInside += (object sender, EventArgs e) =>
            {
                // The spinner started here is stopped by cancel or dismiss. Before buying, this
                // view is set on the delegate's observer.
                var store = (UIApplication.SharedApplication?.Delegate as AppDelegate).iapManager;
                if (store.sao_core_limited != null)
                {
                    activityIndicator.ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.Large;
                    activityIndicator.Color = UIColor.Gray;
                    activityIndicator.HidesWhenStopped = true;
                    activityIndicator.Center = View.Center;
                    View.AddSubview(activityIndicator);
                    activityIndicator.StartAnimating();
                    var the_delegate = (UIApplication.SharedApplication?.Delegate as AppDelegate);
                    the_delegate.observer.scoresView = this;
                    store.buyProduct(store.sao_core_limited);
                }
            };
            // The countdown restarts each time this card is built. The half-second timer calls
            // updateLimited, which recomputes the remaining time from this start.
            limitedDateStart = DateTime.Now;
            if (TimerSingleton.Instance.limitedTimer?.FireDate == null)
			{
                TimerSingleton.Instance.limitedTimer = NSTimer.CreateRepeatingScheduledTimer(.5,(timer) =>
				{
					updateLimited();
                }); 
            }
            return view;
        }



        /// <summary>
        /// Stops the purchase spinner on the main thread without changing the card.
        /// </summary>
        public void cancel() {
            BeginInvokeOnMainThread(() => {
                activityIndicator.StopAnimating();
            });
        }
        /// <summary>
        /// Stops the spinner, hides topView, reloads the table and lays out again. The table then
        /// moves up into the space the card occupied.
        /// </summary>
        public void dismiss()
        {
            BeginInvokeOnMainThread(() =>
            {
                activityIndicator.StopAnimating();
                topView.Hidden = true;
                scoresTable.ReloadData();
                ViewDidLayoutSubviews();
            });
        }
        /// <summary>
        /// Shows the remaining time as mm:ss. After 3 minutes 15 seconds it shows 06:45. TimeSpan
        /// parts turn negative past the limit, but Seconds stays 0 for the first fraction of a
        /// second, so 00:00 stays up until one full second past the limit. After that the card is
        /// hidden and the layout is redone.
        /// </summary>
        void updateLimited()
        {
            var timePassed = DateTime.Now - limitedDateStart;
            var limit = new TimeSpan(0, 10, 0);
            var current = limit - timePassed;
            if (current.Minutes > 0 || current.Seconds >= 0)
            {
                BeginInvokeOnMainThread(() =>
                {
                    timer.Text = current.Minutes.ToString("D2") + ":" + current.Seconds.ToString("D2");
                });
            }
            else
            {
                BeginInvokeOnMainThread(() =>
                {
                    topView.Hidden = true;
                    ViewDidLayoutSubviews();
                });
            }
        }

        /// <summary>
        /// Builds the bracket promo card from a bundled image with a full-size tap target. It sets
        /// bracketShowing, which lets getData show the card only for NCAAB.
        /// </summary>
        private UIView getBracketView()
        {
            UIView view = new UIView();
            bracketShowing = true;
            view.BackgroundColor = UIColor.White;
            view.Layer.CornerRadius = 5;
            view.Layer.MasksToBounds = true;

            var header_logo = new UIImageView();
            header_logo.Image = UIImage.FromBundle("betting_madness_ad");
            var frame_ = header_logo.Frame;
            float width = (float)header_logo.Image.Size.Width;
            float height = (float)header_logo.Image.Size.Height;
            float ratio = (float)View.Frame.Size.Width / width;
            header_logo.Frame = new CGRect(0, 0, View.Frame.Size.Width, height * ratio);
            header_logo.ContentMode = UIViewContentMode.ScaleAspectFit;
            header_logo.Layer.MasksToBounds = true;
            header_logo.ClipsToBounds = true;
            view.AddSubview(header_logo);
            view.Frame = new CGRect(0, 0, View.Frame.Size.Width, height);

            UIButton ad = new UIButton();
            ad.Frame = new CGRect(0, 0, view.Frame.Size.Width, height);
            view.AddSubview(ad);
            ad.TouchUpInside += (object sender, EventArgs e) =>
            {
                // A tap makes NCAAB the preferred sport before it presents the bracket screen full
                // screen.
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport((long)Constants.Sport.NCAAB);
                var bracketView = new SAOBracketView();
				bracketView.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                PresentViewController(bracketView, true, null);
            };

            return view;
        }
        /// <summary>
        /// Loads the sportsbook list and publishes it to the app delegate, DataManager and the
        /// ZenteTec DataManager. It then waits for the preference and book reads started in
        /// ViewDidLoad. If no primary book is set by then, the first book flagged default becomes
        /// the primary book and is saved.
        /// </summary>
        async void getBooks()
        {
            // Result blocks the calling thread until the book list arrives. ViewDidLoad runs this
            // method on a background task.
            Task<SAOBooksData> t = Task.Run(() => DataManager.Manager.getSAOBooks());
            (UIApplication.SharedApplication?.Delegate as AppDelegate).myBooksData = t.Result;
            if ((UIApplication.SharedApplication?.Delegate as AppDelegate).myBooksData?.data != null)
            {
                DataManager.Manager.allBooksList = (UIApplication.SharedApplication?.Delegate as AppDelegate).myBooksData.data;
                ZenteTec.DataManager.Manager.allBooksList = DataManager.Manager.allBooksList;
                if (prefTask != null)
				{
					await prefTask;
				}
				if (bookTask != null)
				{
					await bookTask;
				}
                if (DataManager.Manager?.userPreferenceData?.primaryBook?.name == null && DataManager.Manager.allBooksList != null && DataManager.Manager.allBooksList.Count > 0) {
                    var defaultBooks = DataManager.Manager.allBooksList.Where(arg => arg.@default).ToList();
                    if (defaultBooks != null && defaultBooks.Count > 0)
                    {
                        DataManager.Manager.userPreferenceData.primaryBook = defaultBooks[0];
                        DataManager.Manager.writeMyPrimaryBookData();
                    }
                }
            }
        }
        /// <summary>
        /// Runs once per install: if the user owns product 1000 and the flag is not yet set, it
        /// subscribes to every premium sport's picks topic. The flag is written before the
        /// subscriptions start, so later launches skip this even when a subscription fails.
        /// </summary>
        private void premiumPushSignUp()
        {
            var done = SettingsManager.Read<bool>("PREMIUM_PUSH_SIGNUP");
            if (DataManager.Manager.hasProductWithId(1000) && !done)
            {
                var pm_ = PushManager.Manager;
                if (pm_ != null && pm_.getPushDevice() != null)
                {
					SettingsManager.Write("PREMIUM_PUSH_SIGNUP", true);
                    foreach (var sport in DataManager.Manager.SAOPremiumSports)
                    {
                        subToSport(sport.Hashtag);
                    }
				}
            }
        }
        /// <summary>
        /// Topic ids are "alerts-sao-picks-" plus the lowercased hashtag. "NFL" becomes
        /// "alerts-sao-picks-nfl" with the title "NFL Picks". The boolean result is stored under
        /// that id.
        /// </summary>
        void subToSport(string sport)
		{
			PushTopic premium_push;
			string response = "alerts-sao-picks-" + sport.ToLower();
			PushManager pm = PushManager.Manager;
			if (pm != null && pm.getPushDevice() != null)
			{
				premium_push = new PushTopic(response, sport +" Picks");
		        string userId = null;
                if (DataManager.Manager.thisUser != null)
                {
                    userId = DataManager.Manager.thisUser.data.results.id.ToString();
                }
                pm.SubscribeToTopic(premium_push.Identifier, userId ).ContinueWith(task =>
                {
                    var value = task.Result;
                    var one = SettingsManager.Read<bool?>(premium_push.Identifier);
                    SettingsManager.Write(premium_push.Identifier, value);
                    var two = SettingsManager.Read<bool?>(premium_push.Identifier);
                });
			}
		}

        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        /// <summary>
        /// Sets the star badge to the number of favourite games and hides it at zero. The
        /// notification argument is not read, so ViewDidAppear passes null.
        /// </summary>
        void updateFavoritesButton(NSNotification notification)
        {
            var count = DataManager.Manager.getNumFavorites();
            BeginInvokeOnMainThread(() =>
            {
                if (count > 0)
                {
                    favoritesBadge.Text = count.ToString();
                    favoritesBadge.Hidden = false;
                }
                else
                {
                    favoritesBadge.Hidden = true;
                }
            });
        }

        /// <summary>
        /// Builds the whole screen once. The blocking ad downloads come first, then the observers
        /// and the shared 20-second refresh timer, the header, the search, favourites and filter
        /// controls, the sport tabs, the date navigator, the table and the golf selector. It ends
        /// by starting the preference and book reads and adding the bet slip when the state allows
        /// it. The table is added before RefreshAsync is awaited, and the refresh control is
        /// attached after.
        /// </summary>
        public override async void ViewDidLoad()
        {
            
			base.ViewDidLoad();
            

            // Runs on the main thread and blocks it until the ad list arrives or fails.
            checkHomePageBanner();
            observer2 = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"REFRESH", readRefresh);
            observer3 = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"FAVORITE", updateFavoritesButton);
            checkOddsCompareGib();
            currentSport = (Sport)DataManager.Manager.PreferredSport;
            // The refresh timer is stored in a shared slot and created only when no timer is
            // scheduled there. Its callback reloads the current date every 20 seconds.
            if (TimerSingleton.Instance.updatingTimer?.FireDate == null){
                TimerSingleton.Instance.updatingTimer = NSTimer.CreateRepeatingScheduledTimer(20,(timer) =>
				{
                    updateView();
                });
            }


            (UIApplication.SharedApplication?.Delegate as AppDelegate).homeView = this;
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();
            View.BackgroundColor = UIColor.White;
            tokenSource = new System.Threading.CancellationTokenSource();
            token = tokenSource.Token; 
            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 140);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);

			header_logo.Frame = new CGRect((float)(View.Frame.Size.Width / 2) - 71, (float)20, 142, (float)40);
			header_logo.Image = UIImage.FromBundle("header_logo_2");
			View.AddSubview(header_logo);


			moreButton.SetImage(UIImage.FromBundle("ic_account"), UIControlState.Normal);
			moreButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			moreButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			View.AddSubview(moreButton);
			moreButton.TouchUpInside += (object sender, EventArgs e) =>
			{
                var vc = new MoreViewController();
				vc.View.BackgroundColor = UIColor.White;
				vc.Title = "More";
                vc.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                PresentViewController(vc, true, null);
			};

			UIImage search = UIImage.FromBundle("icn-search");
            search_button.SetBackgroundImage(search, UIControlState.Normal);
    
			search_button.Frame = new CGRect(10, 25, 30, 30);
			View.AddSubview(search_button);
            search_button.TouchUpInside += (object sender, EventArgs e) =>
            {
                // Clearing a search restores the search icon and runs SearchGames with
                // currentProp. It also schedules a new 20-second refresh timer, because starting a
                // search invalidated the old one.
                if (searching)
                {
                    searching = false;
                    currentSearch = "";
                    search_button.SetBackgroundImage(UIImage.FromBundle("icn-search"), UIControlState.Normal);
                    SearchGames(currentProp);
                    TimerSingleton.Instance.updatingTimer = NSTimer.CreateRepeatingScheduledTimer(20, (timer) =>
                    {
                        updateView();
                    });
                }
                else
                {
					UIAlertController alert = UIAlertController.Create("Search", "You can search team city, abbreviation, or mascot i.e. Golden State, GS, or Warriors", UIAlertControllerStyle.Alert);
					alert.AddTextField((obj) =>
					{
						obj.Tag = 1;
						obj.Placeholder = "search";
					});
					alert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel,null));
					alert.AddAction(UIAlertAction.Create("Search", UIAlertActionStyle.Default, (action) =>
					{
						// Starting a search stores the typed text, swaps the icon to a close icon
						// and stops the refresh timer. It then filters the rows already loaded;
						// nothing is fetched again.
						if (alert.TextFields.Count() > 0)
						{
							var status = alert.TextFields[0];
							searching = true;
							currentSearch = status.Text;
							search_button.SetBackgroundImage(UIImage.FromBundle("close"), UIControlState.Normal);
							TimerSingleton.Instance.updatingTimer.Invalidate();
                            SearchGames(currentSearch);
						}
					}));

					PresentViewController(alert, true, null);
				}
            };
            setGamesImage();
            myGamesButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            myGamesButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            View.AddSubview(myGamesButton);
            myGamesButton.TouchUpInside += (object sender, EventArgs e) =>
            {
                var myGames = new SAOMyGamesView();
                myGames.View.BackgroundColor = UIColor.White;
                myGames.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                PresentViewController(myGames, true, null);
            };

            favoritesBadge.BackgroundColor = Constants.Color.SAOLightAccent;
            favoritesBadge.TextColor = UIColor.White;
            favoritesBadge.TextAlignment = UITextAlignment.Center;
            favoritesBadge.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
            favoritesBadge.Hidden = true;
            favoritesBadge.Layer.CornerRadius = 8;
            favoritesBadge.Layer.MasksToBounds = true;
            favoritesBadge.UserInteractionEnabled = false;
            // The badge is a 16-point circle on the star button's top-right corner, at y -1.
            favoritesBadge.Frame = new CGRect(25,-1,16,16);
            myGamesButton.AddSubview(favoritesBadge);

			filterButton.SetImage(UIImage.FromBundle("ic_filter"), UIControlState.Normal);
			filterButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			filterButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;
			View.AddSubview(filterButton);

            // The filter button is shown only for CFB and NCAAB. The sport-tab handler repeats
            // this rule after each switch.
            if (currentSport.Id == (long)Constants.Sport.CFB || currentSport.Id == (long)Constants.Sport.NCAAB)
            {
                filterButton.Hidden = false;
            } else {
                filterButton.Hidden = true;
            }
            filterButton.TouchUpInside += (object sender, EventArgs e) =>
            {
				UIAlertController alert = UIAlertController.Create("Sort games by", "", UIAlertControllerStyle.ActionSheet);
				alert.View.TintColor = Constants.Color.SAOLightAccent;
				alert.AddAction(UIAlertAction.Create("All Games", UIAlertActionStyle.Default, (action) =>
				{
					conference = null;
					rankedGames = false;
					filterGames();
				}));
				alert.AddAction(UIAlertAction.Create("Top 25", UIAlertActionStyle.Default, (action) =>
				{
					conference = null;
					rankedGames = true;
					filterGames();
				}));
                List<string> conferences = new List<string>();
                // The sheet lists every distinct home or away conference in the currently loaded
                // games. An empty load therefore offers only All Games, Top 25 and Cancel.
                foreach (var game in myData?.data ?? new List<SAOGame>())
                {
                    if (game?.away?.conference != null)
                    {
                        conferences.Add(game?.away?.conference);
                    }
                    if (game?.home?.conference != null)
                    {
                        conferences.Add(game?.home?.conference);
                    }
                }
                conferences = conferences.Distinct().ToList();
                foreach (var conf in conferences)
                {
					alert.AddAction(UIAlertAction.Create(conf, UIAlertActionStyle.Default, (action) =>
					{
                        conference = conf;
                        rankedGames = false;
                        filterGames();
					}));
                }
				

				alert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, (action) => Console.WriteLine("Cancel button pressed.")));
				// On iPad the action sheet is presented as a popover. It needs a source view, so
				// it is anchored to this view.
				var pop = alert.PopoverPresentationController;
                if (pop != null)
				{
					pop.SourceView = View;
					pop.PermittedArrowDirections = UIPopoverArrowDirection.Up;
				}
				PresentViewController(alert, true, null);
            };
            line.BackgroundColor = UIColor.LightGray;
            line.Frame = new CGRect(0, 99.5, View.Frame.Size.Width, 0.5);
            View.AddSubview(line);

            spread_label = new UILabel();
            spread_label.Text = "SPREAD";
            spread_label.TextAlignment = UITextAlignment.Center;
            spread_label.TextColor = Constants.Color.SAOLosingScore;
            spread_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            spread_label.Lines = 1;
            View.AddSubview(spread_label);

            total_label = new UILabel();
            total_label.Text = "TOTAL";
            total_label.TextAlignment = UITextAlignment.Center;
            total_label.TextColor = Constants.Color.SAOLosingScore;
            total_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            total_label.Lines = 1;
            View.AddSubview(total_label);

            moneyline_label = new UILabel();
            moneyline_label.Text = "ML";
            moneyline_label.TextAlignment = UITextAlignment.Center;
            moneyline_label.TextColor = Constants.Color.SAOLosingScore;
            moneyline_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            moneyline_label.Lines = 1;
            View.AddSubview(moneyline_label);

            golf_view.BackgroundColor = UIColor.White;
            player_label = new UILabel();
            player_label.Text = "PLAYER";
            player_label.TextAlignment = UITextAlignment.Left;
            player_label.TextColor = Constants.Color.SAOLosingScore;
            player_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            player_label.Lines = 1;
            golf_view.AddSubview(player_label);

            best_odds_label = new UILabel();
            best_odds_label.Text = "BEST ODDS";
            best_odds_label.TextAlignment = UITextAlignment.Center;
            best_odds_label.TextColor = Constants.Color.SAOLosingScore;
            best_odds_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            best_odds_label.Lines = 1;
            golf_view.AddSubview(best_odds_label);

            scoring_label = new UILabel();
            scoring_label.Text = "SCORE/THRU";
            scoring_label.TextAlignment = UITextAlignment.Center;
            scoring_label.TextColor = Constants.Color.SAOLosingScore;
            scoring_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            scoring_label.Lines = 1;
            golf_view.AddSubview(scoring_label);

            View.AddSubview(golf_view);

            golf_selection_view.Hidden = true;
            golf_view.Hidden = true;

            line2.BackgroundColor = Constants.Color.SAOTableBG;
            line2.Frame = new CGRect(0, 159, View.Frame.Size.Width, 1);
            View.AddSubview(line2);
            sportsScroll.Frame = new CGRect(0, 140 - 80, View.Frame.Size.Width, 40);
            View.AddSubview(sportsScroll);

			currentSportSelection.Frame = new CGRect(0, 36, 65, 4);
			currentSportSelection.BackgroundColor = UIColor.White;
            sportsScroll.AddSubview(currentSportSelection);
            float width = 0;

            // Sport tabs are laid out left to right. Each is sized to fit its title plus 20 points
            // and is 44 tall. A 30-point title gives a 50-point button, and the next one starts at
            // x 50. The running total becomes the scroll content width.
            for (var i = 0; i < DataManager.Manager.SAOHomeSports.Count; i++)
            {
                Sport sport = DataManager.Manager.SAOHomeSports[i];
                var sportButton = new UIButton();
                sportButton.SetTitle(sport.Hashtag, UIControlState.Normal);
                sportButton.Frame = new CGRect(width, 0, 65, 40);
                sportButton.SizeToFit();
                sportButton.Frame = new CGRect(width, 0, sportButton.Frame.Size.Width + 20, 44);
                width += (float)sportButton.Frame.Size.Width;
                sportsScroll.AddSubview(sportButton);

                sportsButtons.Add(sportButton);
                // The active tab gets white text and a 4-point underline inset 10 points from each
                // side. The others use 80 percent white.
                if (sport.Id == currentSport.Id)
                {
                    sportButton.SetTitleColor(UIColor.White, UIControlState.Normal);
                    currentSportSelection.Frame = new CGRect(sportButton.Frame.X + 10, 36, sportButton.Frame.Size.Width - 20, 4);
                }
                else
                {
                    sportButton.SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
                }
                // The handler resets the filter and sets the preferred sport. It recolours all
                // tabs, toggles the golf header for the two golf-path ids, chooses the starting
                // date and updates the navigator labels. It then waits on any socket task and
                // starts a load with the overlay shown and the table scrolled to the top.
                sportButton.TouchUpInside += (object sender, EventArgs e) =>
                {
                    rankedGames = false;
                    conference = null;
                    var new_sport = DataManager.Manager.GetSport(sport.Id);
                    if (new_sport != null)
                    {
                        DataManager.Manager.PreferredSport = new_sport;
                    }
                    AppHelper.LogEvent("games/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "games/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), null, null);
                    for (var j = 0; j < DataManager.Manager.SAOHomeSports.Count; j++)
                    {
                        if (DataManager.Manager.SAOHomeSports[j].Id == sport.Id)
                        {
                            sportsButtons[j].SetTitleColor(UIColor.White, UIControlState.Normal);
                            currentSportSelection.Frame = new CGRect(sportsButtons[j].Frame.X + 10, 36, sportsButtons[j].Frame.Size.Width - 20, 4);
                        }
                        else
                        {
                            sportsButtons[j].SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
                        }
                    }
                    currentSport = sport;
                    // Ids 5 and 6 are the sports that getData loads as golf props instead of
                    // games.
                    if (currentSport.Id == 6 || currentSport.Id == 5)
                    {
                        golf_view.Hidden = false;
                        golf_selection_view.Hidden = false;
                    }
                    else {
						golf_view.Hidden = true;
						golf_selection_view.Hidden = true;
					}
                    // The day boundary is taken as UTC minus 10 hours. At 08:00 UTC on the 5th,
                    // currentDate is 22:00 on the 4th, so the 4th is shown.
                    currentDate = DateTime.UtcNow.AddHours(-10);
                    // For sports other than NFL, a date earlier than the sport's override date
                    // jumps to it. For NFL, a computed week of 0 jumps to the season start
                    // instead.
                    if (currentDate < currentSport.OverrideDate && currentSport.Id != (long)Constants.Sport.NFL)
                    {
                        currentDate = currentSport.OverrideDate;
                    } else if (currentSport.Id == (long)Constants.Sport.NFL) {
                        if (DataManager.Manager.getSAOSportWeekFromDate(currentDate, currentSport) == 0)
                        {
                            currentDate = currentSport.SeasonStart;
						}
                    }
                    if (currentSport.Id == (long)Constants.Sport.NFL)
                    {
                        setNFLWeekDisplay();
                    }
                    else if (currentSport.Id == (long)Constants.Sport.CFB)
                    {
                        setNCAAFWeekDisplay();
                    } else {
                        setCurrentDateLabels();
                    }
					if (currentSport.Id == (long)Constants.Sport.CFB || currentSport.Id == (long)Constants.Sport.NCAAB)
					{
						filterButton.Hidden = false;
					}
					else
					{
						filterButton.Hidden = true;
					}
                    socketTask?.Wait();
                    BeginInvokeOnMainThread(() =>
                    {
                        hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
                        scoresTable.SetContentOffset(new CGPoint(0, 0), false);
                    });
                    dataTask = Task.Run(() =>
                    {
                        getData(currentDate);
                    });
                };
            }
            if (currentSport.Id == 5 || currentSport.Id == 6)
            {
                golf_view.Hidden = false;
                golf_selection_view.Hidden = false;
            } else {
				golf_view.Hidden = true;
				golf_selection_view.Hidden = true;
			}
            sportsScroll.ContentSize = new CGSize(width, 40);
            currentDay.TextColor = UIColor.Clear.FromHexString("191B36");
            currentDay.TextAlignment = UITextAlignment.Center;
            currentDay.Font = UIFont.BoldSystemFontOfSize(13);
            currentDay.Frame = new CGRect(0, 100, View.Frame.Size.Width, 40);
            currentDay.Lines = 2;
            View.AddSubview(currentDay);

			currentDaySelection.BackgroundColor = UIColor.Clear.FromHexString("191B36");
			View.AddSubview(currentDaySelection);


			lastDay.TextColor = UIColor.Clear.FromHexString("767679");
            lastDay.TextAlignment = UITextAlignment.Center;
            lastDay.Frame = new CGRect(0, 100, View.Frame.Size.Width / 2, 40);
            lastDay.Font = UIFont.SystemFontOfSize(12);
            lastDay.Lines = 2;
            View.AddSubview(lastDay);

			nextDay.TextColor = UIColor.Clear.FromHexString("767679");
			nextDay.TextAlignment = UITextAlignment.Center;
            nextDay.Frame = new CGRect(View.Frame.Size.Width / 2, 100, View.Frame.Size.Width / 2, 40);
			nextDay.Font = UIFont.SystemFontOfSize(12);
            nextDay.Lines = 2;
			View.AddSubview(nextDay);

            // setupSports runs to completion before the arrows are added. It fills each sport's
            // override date, season and season start, and sets currentDate, all of which the date
            // logic below relies on.
            Task.Run(() => setupSports()).Wait();

    
			leftArrow.SetBackgroundImage(UIImage.FromBundle("leftarrow_gray"), UIControlState.Normal);
			leftArrow.Frame = new CGRect(10, 105, 30, 30);
			View.AddSubview(leftArrow);

			rightArrow.SetBackgroundImage(UIImage.FromBundle("rightarrow_gray"), UIControlState.Normal);
			rightArrow.Frame = new CGRect(View.Frame.Size.Width - 50, 105, 30, 30);
			View.AddSubview(rightArrow);

            // Space kept at the bottom: 45 points, plus the banner height and the bet slip height
            // when they are visible.
            int betslipHeight = 45;
            if (betslip_banner != null && !betslip_banner.Hidden)
            {
                betslipHeight += (int)(betslip_banner?.Frame.Size.Height ?? 0);
            }
            if (betslipView?.View != null && !betslipView.View.Hidden)
            {
                betslipHeight += (int)(betslipView?.View?.Frame.Size.Height ?? 0);
            }

            scoresTable.Frame = new CGRect(0, 160, View.Frame.Size.Width, View.Frame.Size.Height - betslipHeight);
            scoresTable.BackgroundColor = Constants.Color.SAOTableBG;
            View.AddSubview(scoresTable);
			// RefreshAsync only reloads the table here. The games themselves arrive from the
			// getData call in ViewDidAppear.
			await RefreshAsync();
			AddRefreshControl();
            scoresTable.Add(RefreshControl);

			leftArrow.TouchUpInside += (object sender, EventArgs e) =>
			{
                leftArrowClicked();
			};
			rightArrow.TouchUpInside += (object sender, EventArgs e) =>
			{
                rightArrowClicked();
			};
            // The side tap targets are added after the arrows, so they sit above the arrows in the
            // view order.
            nextDayButton.Frame = new CGRect(2 * (View.Frame.Size.Width / 3), 100, View.Frame.Size.Width / 3, 40);
            View.AddSubview(nextDayButton);
            lastDayButton.Frame = new CGRect(0, 100, View.Frame.Size.Width / 3, 40);
            View.AddSubview(lastDayButton);
            lastDayButton.TouchUpInside += (object sender, EventArgs e) =>
            {
                leftArrowClicked();
            };
            nextDayButton.TouchUpInside += (object sender, EventArgs e) =>
            {
                rightArrowClicked();
			};

            golf_prop_selection.TitleLabel.Font = UIFont.SystemFontOfSize(13);
            golf_prop_selection.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;

            golf_selection_view.BackgroundColor = UIColor.FromRGB(39.0f / 255.0f, 47.0f / 255.0f, 62.0f / 255.0f);
            View.AddSubview(golf_selection_view);
            golf_prop_selection.SetTitle("Prop:", UIControlState.Normal);
            golf_prop_selection.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            // The picker lists every prop key of the current golf data. Choosing one reloads with
            // that key, and getData shows it when it exists in the new data.
            golf_prop_selection.TouchUpInside += (object sender, EventArgs e) =>
			{
				UIAlertController alert = UIAlertController.Create("Select Prop", "", UIAlertControllerStyle.ActionSheet);
				alert.View.TintColor = Constants.Color.SAOLightAccent;

                if (golfData?.data?.props != null)
                {
                    foreach (var prop in golfData.data.props.ToList())
                    {
                        alert.AddAction(UIAlertAction.Create(prop.Key, UIAlertActionStyle.Default, (action) =>
                        {
							BeginInvokeOnMainThread(() =>
							{
								hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
							});
							dataTask = Task.Run(() =>
							{
								getData(currentDate, prop.Key);
							});
                        }));
                    }
                }

				alert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, (action) => Console.WriteLine("Cancel button pressed.")));
                var pop = alert.PopoverPresentationController;
                if (pop != null)
                {
                    pop.SourceView = View;
                    pop.PermittedArrowDirections = UIPopoverArrowDirection.Up;
                }
                PresentViewController(alert, true, null);
            };
            golf_selection_view.AddSubview(golf_prop_selection);

            golf_tournament = new UILabel();
            golf_tournament.Text = "";
            golf_tournament.TextAlignment = UITextAlignment.Left;
            golf_tournament.TextColor = UIColor.White;
            golf_tournament.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Regular);
            golf_tournament.Lines = 0;
            golf_selection_view.AddSubview(golf_tournament);

			// These reads are only started here. ViewDidAppear awaits all three before its first
			// load, and getBooks awaits the preference and book reads.
			prefTask = DataManager.Manager.readAllPreferences();
			gameTask = DataManager.Manager.readMyGamesData();
			bookTask = DataManager.Manager.readMyBooksData();
			Task.Run(() => getBooks());

			// The bet slip is always created. When the stored state fails the legal-state check,
			// it stays hidden and is never added to the view, and the bet slip banner is not set
			// up.
			betslipView = new ZenteTec.PIQBetSlipView(true);
			if (!AppHelper.isLegalState(oddsCompareGib, SettingsManager.Read<string>("STATE")))
			{
				betslipView.View.Hidden = true;
			}
			else
			{

				AddChildViewController(betslipView);
				View.AddSubview(betslipView.View);
				betslipView.DidMoveToParentViewController(this);
				betslipView.updateBetslip();
				betslipView.SetupShadow();
                // Any bet slip change reloads the table on the main thread, so the rows can redraw
                // their selection state.
                betListObserver = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"BETSLIP_UPDATE", a =>
                {
                    this.BeginInvokeOnMainThread(() =>
                    {
                        scoresTable.ReloadData();
                    });
				});
                betslipView.View.Hidden = false;
                View.BringSubviewToFront(betslipView.View);
                SetBetSlipBanner();
            }
        }

        /// <summary>
        /// Shows the bet slip banner unless it was dismissed before. One tap hides it for good by
        /// writing HIDEBETSLIPBANNER, then clears showBetslipBanner and lays out again to give the
        /// space back to the table.
        /// </summary>
        private void SetBetSlipBanner()
        {
            var hasBanner = SettingsManager.Read<bool>("HIDEBETSLIPBANNER");
            if (!hasBanner)
            {
				betslip_banner.SetBackgroundImage(UIImage.FromBundle("betslip_banner"), UIControlState.Normal);
				View.AddSubview(betslip_banner);
                betslip_banner.TouchUpInside += (object sender, EventArgs e) =>
                {
                    betslip_banner.Hidden = true;
                    SettingsManager.Write("HIDEBETSLIPBANNER", true);
                    showBetslipBanner = false;
                    ViewDidLayoutSubviews();
                };
            } else {
                betslip_banner.Hidden = true;
            }
        }

        /// <summary>
        /// Plays a medium haptic and shows a toast below the header. After a 1-second delay the
        /// toast fades over 1 second and then removes itself.
        /// </summary>
        public void favoriteAdded()
        {
            UIImpactFeedbackGenerator feedbackGenerator = new UIImpactFeedbackGenerator(UIImpactFeedbackStyle.Medium);
            feedbackGenerator.Prepare();
            feedbackGenerator.ImpactOccurred();
            UILabel favoriteLabel = new UILabel()
            {
                Text = "Game Added to Favorites",
                TextColor = UIColor.White,
                BackgroundColor = UIColor.DarkGray,
                TextAlignment = UITextAlignment.Center,
                Alpha = 1,
                Frame = new CGRect(10, header.Frame.GetMaxY() + 5, View.Frame.Size.Width - 20, 40),
            };
            favoriteLabel.Layer.CornerRadius = 5;
            favoriteLabel.Layer.MasksToBounds = true;
            View.AddSubview(favoriteLabel);
            UIView.Animate(1, 1, UIViewAnimationOptions.TransitionNone, () =>
             {
                favoriteLabel.Alpha = 0;
            }, () =>
            {
                favoriteLabel.RemoveFromSuperview();
            }
            );
        }
        public void setGamesImage()
        {
            myGamesButton.SetImage(UIImage.FromBundle("star_icon"), UIControlState.Normal);
        }

        /// <summary>
        /// Pulls the server's sport dates. For each sport id it sets OverrideDate and
        /// CurrentSeason, and for NFL and CFB also SeasonStart, on both sport lists. It then
        /// refreshes PreferredSport from DataManager, picks the starting date and updates the
        /// navigator labels on the main thread. It blocks on the sports request, so ViewDidLoad
        /// runs it on a background task and waits.
        /// </summary>
        private void setupSports()
        {
            var sports = DataManager.Manager.getSportsList().Result;
            if (sports?.data != null)
			{
                for (var i = 0; i < sports.data.Count; i++)
				{
                    var thisData = sports.data[i];
                    foreach (var sport in DataManager.Manager.SAOHomeSports)
                    {
                        if (sport.Id == thisData.id)
						{
                            // The same values go into SAOHomeSports and Sports, so a sport looked
                            // up through either collection sees the same dates.
                            sport.OverrideDate = DateTime.Parse(thisData.date);
                            sport.CurrentSeason = DateTime.Parse(thisData.date).Year;
                            if (sport.Id == (long)Constants.Sport.NFL || sport.Id == (long)Constants.Sport.CFB)
                            {
                                sport.SeasonStart = DateTime.Parse(thisData.date);
                            }
						}
                    }
                    var tempsports = DataManager.Manager.Sports;
                    foreach (var sport in tempsports)
					{
						if (sport.Id == thisData.id)
						{
							sport.OverrideDate = DateTime.Parse(thisData.date);
							sport.CurrentSeason = DateTime.Parse(thisData.date).Year;
                            if (sport.Id == (long)Constants.Sport.NFL || sport.Id == (long)Constants.Sport.CFB)
							{
								sport.SeasonStart = DateTime.Parse(thisData.date);
							}
						}
					}
				}
			}
            // PreferredSport is looked up again by id from DataManager after the dates above have
            // been written.
            DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(DataManager.Manager.PreferredSport.Id);
            // Same UTC-minus-10 anchor and override-date clamp as the sport-tab handler. The NFL
            // week-0 rule is not applied here.
            currentDate = DateTime.UtcNow.AddHours(-10);
            var date = currentSport.OverrideDate;
            if (currentDate < currentSport.OverrideDate && currentSport.Id != (long)Constants.Sport.NFL)
            {
                currentDate = currentSport.OverrideDate;
            }
            BeginInvokeOnMainThread(() =>
            {
                if (currentSport.Id == (long)Constants.Sport.NFL)
				{
					setNFLWeekDisplay();
				}
				else if (currentSport.Id == (long)Constants.Sport.CFB)
				{
					setNCAAFWeekDisplay();
				}
				else
				{
					setCurrentDateLabels();
				}

			});
        }
        /// <summary>
        /// Turns the week number for currentDate into navigator labels. Negative weeks are
        /// preseason: adding 4 maps -4 to -1 onto 0 to 3, where 0 is "HOF". Other weeks are shifted
        /// to 1-based and capped at 22, with the date moved back 7 days per week over the cap.
        /// Weeks 1 to 18 are regular-season weeks, and 19 to 22 map to Wild Card, Divisional Rd.,
        /// Conf. Champ. and Super Bowl.
        /// </summary>
        private void setNFLWeekDisplay()
        {
            var week = DataManager.Manager.getSAOSportWeekFromDate(currentDate, currentSport);
            if (week < 0)
            {
                week += 4;
                currentDay.Text = "Pre " + week;
                if (week == 0)
                {
                    currentDay.Text = "HOF";
                    lastDay.Text = "";
                    nextDay.Text = " Pre " + (week + 1);
                } else if (week == 1) {
                    currentDay.Text = "Pre " + week;
                    lastDay.Text = "HOF";
                    nextDay.Text = "Pre " + (week + 1);
                } else if (week == 2) {
                    currentDay.Text = "Pre " + week;
                    lastDay.Text = "Pre " + (week - 1);
                    nextDay.Text = "Pre " + (week + 1);
                } else if (week == 3) {
                    currentDay.Text = "Pre " + week;
                    lastDay.Text = "Pre " + (week - 1);
                    nextDay.Text = "Week 1";
                }
            } else {
                week++;
                if (week > 22)
                {
                    // A raw week of 22 becomes 23 after the shift. The date then moves back 7 days
                    // and the labels show week 22.
                    currentDate = currentDate.AddDays((week - 22)*-7);
                    week = 22;
                }
                if (week <= 18)
                {
                    currentDay.Text = "Week " + week;
                }
                else
                {
                    var postseasonWeek = (week - 18);
                    if (postseasonWeek > 4)
                    {
                        postseasonWeek = 4;
                    }
                    switch (postseasonWeek)
                    {
                        case 1:
                            currentDay.Text = "Wild Card";
                            break;
                        case 2:
                            currentDay.Text = "Divisional Rd.";
                            break;
                        case 3:
                            currentDay.Text = "Conf. Champ.";
                            break;
                        case 4:
                            currentDay.Text = "Super Bowl";
                            break;
                    }
                }
                // The previous label is "Week n-1" for weeks 2 to 19, so week 19 (Wild Card) shows
                // "Week 18". Later weeks name the previous round, and week 1 points back to "Pre
                // 3".
                if (week > 1 && week <= 19)
				{
					lastDay.Text = "Week " + (week - 1);
				}
				else
                {
					if (week > 19)
					{
						var postseasonWeek = (week - 18) - 1;
						if (postseasonWeek > 4)
						{
							postseasonWeek = 4;
						}
						switch (postseasonWeek)
						{
							case 1:
								lastDay.Text = "Wild Card";
								break;
							case 2:
								lastDay.Text = "Divisional Rd.";
								break;
							case 3:
								lastDay.Text = "Conf. Champ.";
								break;
							case 4:
								lastDay.Text = "Super Bowl";
								break;
						}
					} else if (week == 1)
                    {
						lastDay.Text = "Pre 3";
					}
                }
                // The next label is "Week n+1" up to week 17. From 18 on it is the following
                // round: 18 gives Wild Card, 21 gives Super Bowl, and 22 gives an empty label.
                if (week < 18)
				{
					nextDay.Text = "Week " + (week + 1);
				}
				else
                {
					var postseasonWeek = (week - 18) + 1;
					switch (postseasonWeek)
					{
						case 1:
							nextDay.Text = "Wild Card";
							break;
						case 2:
							nextDay.Text = "Divisional Rd.";
							break;
						case 3:
							nextDay.Text = "Conf. Champ.";
							break;
						case 4:
							nextDay.Text = "Super Bowl";
							break;
                        default:
                            nextDay.Text = "";
                            break;
					}
                }
            }
        }
		/// <summary>
		/// College football navigator labels. The week is capped at 17, with the date moved back 7
		/// days per week over the cap. Weeks up to 16 show "Week n" and week 17 shows "Bowls". Week
		/// 16 has "Bowls" as its next label, week 17 has none, and week 1 has no previous label.
		/// </summary>
		private void setNCAAFWeekDisplay()
		{
			var week = DataManager.Manager.getSAOSportWeekFromDate(currentDate, currentSport);
            if (week > 17)
            {
                currentDate = currentDate.AddDays((week - 17) * -7);
                week = 17;
			}
			if (week <= 16)
			{
				currentDay.Text = "Week " + week;
			}
			else
            {
                currentDay.Text = "Bowls";
			}
			if (week > 1 && week <= 17)
			{
				lastDay.Text = "Week " + (week - 1);
			} else if (week > 17) {
                lastDay.Text = "Bowls";
			} else {
                lastDay.Text = "";
            }
			if (week < 16)
			{
				nextDay.Text = "Week " + (week + 1);
			}
            else if (week == 16) {
                nextDay.Text = "Bowls";
            }
            else
            {
                nextDay.Text = "";
            }
		}
        /// <summary>
        /// Day navigator labels for daily sports. Each of the current, next and previous days reads
        /// "TODAY" plus "MMM dd" when its date string equals the device's local date. Otherwise it
        /// reads the upper-case weekday plus "MMM dd", as in "TUE\nMAR 04".
        /// </summary>
        private void setCurrentDateLabels()
        {
			if (currentDate.ToString("yyyy-MM-dd").Equals(DateTime.Now.ToString("yyyy-MM-dd")))
			{
				currentDay.Text = "TODAY\n" + currentDate.ToString("MMM dd").ToUpper();
			}
			else
			{
				currentDay.Text = currentDate.ToString("ddd").ToUpper() + "\n" + currentDate.ToString("MMM dd").ToUpper();
			}
            if (currentDate.AddDays(1).ToString("yyyy-MM-dd").Equals(DateTime.Now.ToString("yyyy-MM-dd")))
			{
                nextDay.Text = "TODAY\n" + currentDate.AddDays(1).ToString("MMM dd").ToUpper();
			}
			else
			{
				nextDay.Text = currentDate.AddDays(1).ToString("ddd").ToUpper() + "\n" + currentDate.AddDays(1).ToString("MMM dd").ToUpper();
			}
			if (currentDate.AddDays(-1).ToString("yyyy-MM-dd").Equals(DateTime.Now.ToString("yyyy-MM-dd")))
			{
				lastDay.Text = "TODAY\n" + currentDate.AddDays(-1).ToString("MMM dd").ToUpper();
			}
			else
			{
				lastDay.Text = currentDate.AddDays(-1).ToString("ddd").ToUpper() + "\n" + currentDate.AddDays(-1).ToString("MMM dd").ToUpper();
			}
		}

        /// <summary>
        /// Steps back one period and reloads: 7 days for NFL and CFB, 1 day otherwise. Non-NFL
        /// sports cannot go before their season start. NFL stops at a raw week of -4, the earliest
        /// preseason label.
        /// </summary>
        private void leftArrowClicked()
        {
            if (currentSport.Id == (long)Constants.Sport.NFL)
            {
                var week = DataManager.Manager.getSAOSportWeekFromDate(currentDate, currentSport);
                if (week > -4)
                {
                    currentDate = currentDate.AddDays(-7);
                    var newWeek = DataManager.Manager.getSAOSportWeekFromDate(currentDate, currentSport);
                    // When a 7-day step leaves the computed NFL week number the same, it steps
                    // another 7 days, so each tap changes the week that is shown.
                    if (week == newWeek)
                    {
                        currentDate = currentDate.AddDays(-7);
                    }
                }
            } else if (currentSport.Id == (long)Constants.Sport.CFB) {
                currentDate = currentDate.AddDays(-7);

			}
			else
            {
                currentDate = currentDate.AddDays(-1);
            }
            if (currentDate < currentSport.SeasonStart && currentSport.Id != (long)Constants.Sport.NFL)
            {
                currentDate = currentSport.SeasonStart;
            }
            if (currentSport.Id == (long)Constants.Sport.NFL)
			{
				setNFLWeekDisplay();
			}
			else if (currentSport.Id == (long)Constants.Sport.CFB)
			{
				setNCAAFWeekDisplay();
			}
			else
			{
				setCurrentDateLabels();
			}
            BeginInvokeOnMainThread(() =>
            {
                hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
            });
			dataTask = Task.Run(() =>
			{
                getData(currentDate);
			});
        }
		/// <summary>
		/// Steps forward one period and reloads. NFL stops at a raw week of 22 or more and CFB at
		/// 17 or more, and both return before the labels or the load change. NFL uses the same
		/// extra-7-days rule as the left arrow.
		/// </summary>
		private void rightArrowClicked()
		{
            if (currentSport.Id == (long)Constants.Sport.NFL)
            {
                var week = DataManager.Manager.getSAOSportWeekFromDate(currentDate, currentSport);
                if (week >= 22)
                {
                    return;
                }
                currentDate = currentDate.AddDays(7);
                var newWeek = DataManager.Manager.getSAOSportWeekFromDate(currentDate, currentSport);
                if (week == newWeek)
                {
                    currentDate = currentDate.AddDays(7);
                }
            }
			else if (currentSport.Id == (long)Constants.Sport.CFB)
			{
                var week = DataManager.Manager.getSAOSportWeekFromDate(currentDate, currentSport);
                if (week >= 17) {
					return;
				}
				currentDate = currentDate.AddDays(7);

			}
			else
            {
                currentDate = currentDate.AddDays(1);
            }
            if (currentSport.Id == (long)Constants.Sport.NFL)
			{
				setNFLWeekDisplay();
			}
			else if (currentSport.Id == (long)Constants.Sport.CFB)
			{
				setNCAAFWeekDisplay();
			}
			else
			{
				setCurrentDateLabels();
			}
			BeginInvokeOnMainThread(() =>
			{
				hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
			});
			dataTask = Task.Run(() =>
			{
				getData(currentDate);
			});
		}

		/// <summary>
		/// Opens a new odds view over the screen for one golf prop and feeds it the odds-compare
		/// config and the book list. On iOS 11 and later its height leaves the bottom inset plus 50
		/// points, and 60 more when the bet slip is not shown. With a 34-point inset that is 84, or
		/// 144 without the bet slip.
		/// </summary>
		public void showOdds(SAOGolfOddsObject prop, Dictionary<string, SAOBookObject> books)
		{
            var height = 50f;
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
				var window = UIApplication.SharedApplication.Windows.First();
				var padding = window.SafeAreaInsets;
                height = (int)(50 + padding.Bottom);
                if (betslipView?.View == null || (betslipView?.View?.Hidden ?? false))
                {
					height += 60;
				}
            }
            oddsView = new SAOPremiumPickOdds((float)View.Frame.Size.Width, (float)View.Frame.Size.Height - height);
            oddsView.view.Frame = new CGRect(0, 0, View.Frame.Size.Width, View.Frame.Size.Height - height);
            View.AddSubview(oddsView.view);
            oddsView.getGolfWidgetUI(prop, oddsCompareGib, books);
            oddsView.view.Hidden = false;
		}
		/// <summary>
		/// Runs on every appearance. It refreshes favourites in the background, sets up premium
		/// push for owners of product 1000, and resyncs the sport tabs and the date with the
		/// preferred sport. It then waits for the startup reads and reloads. One-time work is
		/// guarded by firstTime: the push signup, the review prompt, a hidden odds view and the
		/// home banner.
		/// </summary>
		public override async void ViewDidAppear(bool animated)
		{
            
			base.ViewDidAppear(animated);
            // Auto-favouriting runs first. The favourites are then re-read and the badge is
            // updated, each step starting only after the previous one finishes.
            Task.Run(() => DataManager.Manager.AutoFavorite()).ContinueWith((t) =>
            {
                Task.Run(() => DataManager.Manager.readMyGamesData()).ContinueWith(task =>
                {
                    updateFavoritesButton(null);
                });
            });
            if (DataManager.Manager.hasProductWithId(1000))
            {
                Task.Run(() =>
                {
                    (UIApplication.SharedApplication?.Delegate as AppDelegate).setupPremiumPush();
                });
            }
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();

            AppHelper.LogEvent("games/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "games/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), null, null);

			currentSport = (Sport)DataManager.Manager.PreferredSport;

            if (firstTime)
            {
                firstTime = false;
                Task.Run(() => premiumPushSignUp());
                var old = SettingsManager.Read<bool>("OLD_USER");
                // The store review prompt is requested only after more than 4 recorded uses, for
                // users without OLD_USER, and on iOS 10.3 or later.
                if (SettingsManager.Read<int>("NUM_USES") > 4 && !old && UIDevice.CurrentDevice.CheckSystemVersion(10, 3))
                {
                    StoreKit.SKStoreReviewController.RequestReview();
                }
				var height = 50f;
				if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
				{
					var window = UIApplication.SharedApplication.Windows.First();
					var padding = window.SafeAreaInsets;
					height = (int)(50 + padding.Bottom);
                    if (betslipView?.View == null || (betslipView?.View?.Hidden ?? false))
                    {
						height += 60;
					}
				}
                // A hidden odds view is created once, with the same height rule as showOdds.
                oddsView = new SAOPremiumPickOdds((float)View.Frame.Size.Width, (float)View.Frame.Size.Height - height);
                oddsView.view.Frame = new CGRect(0, 0, View.Frame.Size.Width, View.Frame.Size.Height - height);
                View.AddSubview(oddsView.view);
                oddsView.view.Hidden = true;
                try
                {
                    // Any exception while filtering or choosing the home banner is swallowed, so a
                    // bad ad entry cannot stop the first appearance.
                    getHomePageBanner();
                }
                catch (System.Exception e) {
                    
                }
			}
			// The sport may have changed on another screen, so the tab colours and underline are
			// recomputed from currentSport.
			for (var i = 0; i < DataManager.Manager.SAOHomeSports.Count; i++)
			{
				if (DataManager.Manager.SAOHomeSports[i].Id == currentSport.Id)
				{
					sportsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
					currentSportSelection.Frame = new CGRect(sportsButtons[i].Frame.X + 10, 36, sportsButtons[i].Frame.Size.Width - 20, 4);
				}
				else
				{
					sportsButtons[i].SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
				}
			}


			if (currentDate < currentSport.SeasonStart && currentSport.Id != (long)Constants.Sport.NFL)
			{
				currentDate = currentSport.SeasonStart;
			} else if (currentSport.Id == (long)Constants.Sport.NFL) {
                if (DataManager.Manager.getSAOSportWeekFromDate(currentDate, currentSport) == 0)
                {
					currentDate = currentSport.SeasonStart;
				}
			}
			if (currentSport.Id == (long)Constants.Sport.NFL)
			{
				setNFLWeekDisplay();
			}
			else if (currentSport.Id == (long)Constants.Sport.CFB)
			{
				setNCAAFWeekDisplay();
			}
			else
			{
				setCurrentDateLabels();
			}
			BeginInvokeOnMainThread(() =>
		   {
			   hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
		   });

			// The first load waits for the preference, games and books reads started in
			// ViewDidLoad, so rows can use the user's books and favourites.
			if (prefTask != null)
			{
				await prefTask;
			}
			if (gameTask != null)
			{
				await gameTask;
			}
			if (bookTask != null)
			{
				await bookTask;
			}

			dataTask = Task.Run(() =>
			{
				getData(currentDate);
			});
            // The limited-time offer is shown at most once. The DataManager flag is cleared here,
            // and only users without product 1000 and with no topView yet see it. While an
            // interstitial is up, the card goes beneath its dimming layer.
            if (topView == null && DataManager.Manager.showLimited && !DataManager.Manager.hasProductWithId(1000))
            {
                DataManager.Manager.showLimited = false;
                topView = getLimitedTimeView();
                if (topView != null)
                {
                    if (interstitial_showing)
                    {
                        View.InsertSubviewBelow(topView, transparency);
                    }
                    else {
                        View.AddSubview(topView);
                    }
                }
            }
		}

		private UIRefreshControl RefreshControl;

        /// <summary>
        /// Starts and ends the refresh spinner at once, then reloads the table with the rows
        /// already present. New data arrives later through getData.
        /// </summary>
        async Task RefreshAsync()
        {
            if (useRefreshControl)
            {
                RefreshControl.BeginRefreshing();
            }
            if (useRefreshControl)
            {
                RefreshControl.EndRefreshing();
            }
            scoresTable.ReloadData();
        }

        private bool useRefreshControl;
        /// <summary>
        /// Creates the pull-to-refresh control. A pull shows the overlay, starts a load of
        /// currentDate in the background and calls RefreshAsync. It also sets useRefreshControl,
        /// which RefreshAsync checks before touching the control.
        /// </summary>
        void AddRefreshControl()
        {
            if (UIDevice.CurrentDevice.CheckSystemVersion(6, 0))
            {
                RefreshControl = new UIRefreshControl();
                RefreshControl.ValueChanged += async (sender, e) =>
                {
                    BeginInvokeOnMainThread(() =>
				    {
					    hud = ShowHUD(View, "Please Wait", "Loading Games", hud);
				    });
				    dataTask = Task.Run(() =>
				    {
					    getData(currentDate);
				    });
					await RefreshAsync();
                };
                useRefreshControl = true;
            }
        }

        Task prefTask;
        Task gameTask = null;
        Task bookTask = null;
        /// <summary>
        /// Copies the list and every game in it using the DeepCloner extension, so later edits to
        /// the copies do not reach myData.
        /// </summary>
        public List<SAOGame> DeepClone(List<SAOGame> a)
        {
            return a.DeepClone();
        }

        public SAOGame DeepCloneGame(SAOGame a) {
            return a.DeepClone();
        }

        /// <summary>
        /// Applies one pushed game update. It clones the current games and clears every change
        /// record, then swaps in the new game by id. The game's previous away, home and odds go
        /// into its changes record, so the row can compare old and new values. The result becomes
        /// myData and is regrouped into sections that replace the table source on the main thread.
        /// </summary>
        public void updateGames(SAOGame newGame)
        {
            var rotate = SettingsManager.Read<bool>("ROTATION");
			List<SAOGame> newGames = new List<SAOGame>();
            if (myData?.data != null)
            {
				newGames = DeepClone(myData.data);
                foreach (var game in newGames)
                {
                    game.changes = null;
                }
            }
            if (newGames != null)
			{
				for (var i = 0; i < newGames.Count; i++)
				{
					var thisgame = newGames[i];
					if (thisgame.id == newGame.id)
					{
						newGames[i] = newGame;
                        myData.data[i] = DeepCloneGame(newGame);
						newGames[i].changes = new SAOChanges();
						newGames[i].changes.away = thisgame.away;
						newGames[i].changes.home = thisgame.home;
						newGames[i].changes.odds = thisgame.odds;
					}
				}
			}
			if (myData != null)
			{
				myData.data = DeepClone(newGames);
			}
			List<List<SAOGame>> tmp_list = new List<List<SAOGame>>();
			if (newGames != null)
            {
				var games = newGames;
				tmp_list = setupGames(games);
			}
			BeginInvokeOnMainThread(() =>
			{
				if (dataSource == null)
				{
					dataSource = new SAOScoresTableDataSource(this);
				}
				dataSource.myScoresView = this;

				dataSource.gamesList = tmp_list;
				dataSource.oddsCompareGib = oddsCompareGib;
                dataSource.premiumPicks = premiumPicks;
				scoresTable.Source = dataSource;
				scoresTable.ReloadData();
                hud?.Hide(true);
            });
        }

        /// <summary>
        /// Entry point for the 20-second timer: reloads currentDate in the background without
        /// showing the overlay.
        /// </summary>
        public void updateView()
        {
            dataTask = Task.Run(() =>
            {
                getData(currentDate);
            });
        }
        /// <summary>
        /// Loads one date for the current sport and replaces the table source on the main thread.
        /// Golf-path sports load the props and select golfkey, or fall back to a default prop,
        /// before returning. Other sports load picks and extended scores, discard the result when
        /// currentDate has changed meanwhile, then rebuild the sections while keeping the scroll
        /// offset. It blocks on the requests, so callers run it on a background task.
        /// </summary>
        public void getData(DateTime thisDate, string golfkey = null)
        {
            if (currentSport != null)
            {
                Crashlytics.SharedInstance.SetCustomValue(NSObject.FromObject(currentSport.Hashtag), "sport");
            } else {
                Crashlytics.SharedInstance.SetCustomValue(NSObject.FromObject("null"), "sport");
            }
			if (currentSport != null && (currentSport.Id == 5 || currentSport.Id == 6))
			{
				Task<SAOGolfRootObject> golfTask = Task.Run(() => DataManager.Manager.getSAOGolfOdds("sports/" + currentSport.Hashtag.ToLower() + "/props"));
                golfData = golfTask.Result;

                BeginInvokeOnMainThread(() =>
                {
                    golfDataSource = new SAOGolfPropsTableDataSource(this);
                    List<SAOGolfOddsObject> props = new List<SAOGolfOddsObject>();
					if (golfData?.data?.props != null && golfData.data.props.Count > 0) {
						
						// A requested key that exists in the new data is shown and remembered in
						// this.golfkey. Otherwise the rows come from the first prop, and the key
						// shown comes from index currentGolfProp. The two match when
						// currentGolfProp is 0.
						if (golfkey != null && golfData?.data?.props.ContainsKey(golfkey) == true) {
							this.golfkey = golfkey;
							props = golfData.data.props[golfkey];
							golf_prop_selection.SetTitle("Prop: " + golfkey, UIControlState.Normal);
                            if (props != null && props.Count > 0)
                            {
								golf_tournament.Text = props[0].game;
                            } else {
								golf_tournament.Text = "";
                            }
						} else {
                            props = golfData.data.props.ToList()[0].Value;
                            this.golfkey = golfData.data.props.ToList()[currentGolfProp].Key;
                            golf_prop_selection.SetTitle("Prop: " + this.golfkey, UIControlState.Normal);
							if (props != null && props.Count > 0)
							{
								golf_tournament.Text = props[0].game;
							}
							else
							{
								golf_tournament.Text = "";
							}
						}
					}
					golfDataSource.currentSport = currentSport;
                    golfDataSource.propsList = props;
                    golfDataSource.books = golfData?.data?.books;
                    scoresTable.Source = golfDataSource;
                    scoresTable.ReloadData();
                    hud?.Hide(true);
                });
                return;
			}
            // Both requests are started before either result is read, so picks and scores load in
            // parallel. The picks result is read later inside the main-thread block.
            Task<SAOEventPicksRootObject> t = Task.Run(() => DataManager.Manager.getSAOPicks("sports/" + currentSport.Hashtag.ToLower() + "/picks"));
			var rotate = SettingsManager.Read<bool>("ROTATION");
            Task<SAOScoresData> t2 = Task.Run(() => DataManager.Manager.getSAOExtendedScores("sports/" + currentSport.Hashtag.ToLower() + "/extended", currentDate.ToString("yyyy-MM-dd"), currentSport.Id, true, false, false));
			myData = t2.Result;

			// Drops the result when the user has moved to another date during the load, so an
			// older request cannot overwrite a newer one.
			if (thisDate != currentDate) {
                return;
            }
                BeginInvokeOnMainThread(() =>
                {
                    // The offset is saved before the source is replaced and restored after the
                    // reload, so a timed refresh does not scroll the list back to the top.
                    float currentOffset = 0;
                    if (scoresTable != null) {
                        currentOffset = (float)scoresTable.ContentOffset.Y;
                    }
                    dataSource = new SAOScoresTableDataSource(this);
                    dataSource.myScoresView = this;
					List<List<SAOGame>> tmp_list = new List<List<SAOGame>>();
					if (myData?.data != null)
					{
						var games = myData.data;
						tmp_list = setupGames(games);
					}
					dataSource.gamesList = tmp_list;
					dataSource.oddsCompareGib = oddsCompareGib;
                    var thisData = t.Result;
                    premiumPicks = DataManager.Manager.getPremiumPicksList(thisData);
                    dataSource.premiumPicks = premiumPicks;
                    scoresTable.Source = dataSource;
                    scoresTable.ReloadData();
                    scoresTable.SetContentOffset(new CGPoint(0, currentOffset), false);
                    if (bracketShowing)
                    {
                        if (currentSport != null && currentSport.Id == (long)Constants.Sport.NCAAB) {
                            if (topView != null) {
                                topView.Hidden = false;
                            }
                        } else {
                            if (topView != null)
                            {
                                topView.Hidden = true;
                            }
                        }
                    }
                    setGamesImage();
                    hud?.Hide(true);
				});
        }

		/// <summary>
		/// Filters the loaded rows without fetching. For golf-path sports it matches players by
		/// first name, two spaces, last name, case-insensitively: "a" finds player A B, but "a b"
		/// does not. Otherwise it keeps games whose home or away hashtag, city or mascot contains
		/// the lowercased query.
		/// </summary>
		void SearchGames(string query)
		{
            if (currentSport != null && (currentSport.Id == 5 || currentSport.Id == 6))
			{
                var props_temp = new List<SAOGolfOddsObject>();
                if (!string.IsNullOrEmpty(golfkey))
                {
                    props_temp = golfData.data.props[golfkey];
                } else {
                    // With no prop key remembered yet, the key at index currentGolfProp becomes
                    // golfkey before filtering.
                    golfkey = golfData?.data?.props.ToList()[currentGolfProp].Key;
					props_temp = golfData.data.props[golfkey];
				}
				var props = props_temp.Where(arg => (arg.player.first_name + "  " + arg.player.last_name).ToLower().Contains(query.ToLower())).ToList();
				golfDataSource.propsList = props;
				golfDataSource.currentSport = currentSport;
				golfDataSource.books = golfData?.data?.books;
				scoresTable.Source = golfDataSource;
				scoresTable.ReloadData();
				return;
            }
			if (myData?.data != null)
			{
				query = query.ToLower();
				var games = myData.data;
				games = games.Where(arg => arg.home.hashtag.ToLower().Contains(query) || 
				                     arg.home.city.ToLower().Contains(query) || 
				                     arg.home.mascot.ToLower().Contains(query) || 
				                     arg.away.hashtag.ToLower().Contains(query) || 
				                     arg.away.city.ToLower().Contains(query) || 
				                     arg.away.mascot.ToLower().Contains(query)).ToList();
				var results = setupGames(games);
				dataSource.gamesList = results;
				scoresTable.ReloadData();
			}
		}

        /// <summary>
        /// Turns a flat game list into table sections. It drops canceled series games that one side
        /// has already won, then applies the Top 25 or conference filter. Games are bucketed into
        /// live, pregame, final and postponed sections, in that order, and empty buckets are left
        /// out. Each section is sorted by rotation when ROTATION is on, otherwise by date then
        /// rotation. Ad placeholder rows are then inserted.
        /// </summary>
        private List<List<SAOGame>> setupGames(List<SAOGame> games)
        {
            var rotate = SettingsManager.Read<bool>("ROTATION");
            List<SAOGame> preGamesList = new List<SAOGame>();
            List<SAOGame> postGamesList = new List<SAOGame>();
            List<SAOGame> liveGamesList = new List<SAOGame>();
			List<SAOGame> postponeGames = new List<SAOGame>();
            games = games.Where(arg =>
            {
                if (arg?.series != null)
                {
                    if (arg?.status?.state != null && arg.status.state.ToLower().Equals("canceled"))
                    {
                        // A canceled series game is hidden once either side has more than half of
                        // series.max wins. With max 7, a side at 4 hides it.
                        if (arg.series.home > arg.series.max / 2 || arg.series.away > arg.series.max / 2)
                        {
                            return false;
                        }
                    }
                }
				return true;
			}).ToList();
			// Top 25 keeps games where either team has a rank. The conference filter keeps games
			// where either team's conference equals the chosen one.
			if (rankedGames)
			{
				games = games.Where(arg => (arg?.away?.rank != null || arg?.home?.rank != null)).ToList();
			} else if (conference != null) {
                games = games.Where(arg => (arg?.away?.conference != null && arg?.away?.conference.Equals(conference) == true) || (arg?.home?.conference != null && arg?.home?.conference.Equals(conference) == true)).ToList();
			}
            List<List<SAOGame>> tmp_list = new List<List<SAOGame>>();
            foreach (var game in games)
            {
                // Bucketing uses the game's state: "postgame" is final, and "pregame" splits on
                // status.state "postponed". Any other state counts as live.
                if (game.state.ToLower().Equals("postgame"))
                {
                    postGamesList.Add(game);
                }
                else if (game.state.ToLower().Equals("pregame"))
                {
					if (game.status.state.ToLower().Equals("postponed"))
					{
                        postponeGames.Add(game);
					} else{
						preGamesList.Add(game);
					}
                }
                else {
                    liveGamesList.Add(game);
                }

            }
            if (liveGamesList.Count > 0)
            {
                if (rotate)
                {
                    liveGamesList = liveGamesList.OrderBy(arg => arg?.home?.rotation).ToList();
                }
                else
                {
                    liveGamesList = liveGamesList.OrderBy(arg => arg?.date).ThenBy(arg2 => arg2?.home?.rotation).ToList();
                }
                tmp_list.Add(liveGamesList);
            }
            if (preGamesList.Count > 0)
            {
                if (rotate)
                {
                    preGamesList = preGamesList.OrderBy(arg => arg?.home?.rotation).ToList();
                }
                else
                {
                    preGamesList = preGamesList.OrderBy(arg => arg?.date).ThenBy(arg2 => arg2?.home?.rotation).ToList();
                }
                tmp_list.Add(preGamesList);
            }
            if (postGamesList.Count > 0)
            {
                if (rotate)
                {
                    postGamesList = postGamesList.OrderBy(arg => arg?.home?.rotation).ToList();
                }
                else
                {
                    postGamesList = postGamesList.OrderBy(arg => arg?.date).ThenBy(arg2 => arg2?.home?.rotation).ToList();
                }
                tmp_list.Add(postGamesList);
            }
			if (postponeGames.Count > 0)
			{
				if (rotate)
				{
                    postponeGames = postponeGames.OrderBy(arg => arg?.home?.rotation).ToList();
				}
				else
				{
                    postponeGames = postponeGames.OrderBy(arg => arg?.date).ThenBy(arg2 => arg2?.home?.rotation).ToList();
				}
				tmp_list.Add(postponeGames);
			}

			// Ad slots are placed by a counter that runs across all sections and starts at 1, so
			// slots 1, A, B and C follow the 4th, 10th, 17th and 25th game overall. A slot's row
			// is added only when its view exists. index tracks the position in the cloned list, so
			// each placeholder lands directly after its game, and index is advanced past it so
			// later inserts stay aligned.
			var idx = 1;
            
			for (var i = 0; i < tmp_list.Count; i++) {
				var list = tmp_list[i];
                var data = DeepClone(tmp_list[i]);
                var index = 0;
                foreach (var game in list)
                {
					index++;
					idx++;
                    if (idx == 5)
                    {
						if (eventGib != null)
						{
							var newobj = new SAOGame();
							// Placeholder games carry only eventCardAd, 1 to 4, which getAdView
							// maps back to a slot view.
							newobj.eventCardAd = 1;
							data.Insert(index, newobj);
							index++;
						}
					} else if (idx == 11) {
						if (eventA != null)
						{
							var newobj = new SAOGame();
							newobj.eventCardAd = 2;
							data.Insert(index, newobj);
							index++;
						}
					} else if (idx == 18) {
						if (eventB != null)
						{
							var newobj = new SAOGame();
							newobj.eventCardAd = 3;
							data.Insert(index, newobj);
							index++;
						}
					} else if (idx == 26) {
						if (eventC != null)
						{
							var newobj = new SAOGame();
							newobj.eventCardAd = 4;
							data.Insert(index, newobj);
						}
					}
                }
                tmp_list[i] = data;
			}
			return tmp_list;
        }

        /// <summary>
        /// Returns the view for placeholder number 1 to 4 and reports an impression for that slot's
        /// promotion. Any other number returns null and reports nothing.
        /// </summary>
        public UIView getAdView(int ad)
        {
            var bamManager = new BAMManager();
            if (ad == 1)
			{
                bamManager.sendImpressionsForPromo(promoGib);
				return eventGib;
            } else if (ad == 2) {
				bamManager.sendImpressionsForPromo(promoA);
                return eventA;
			} else if (ad == 3) {
				bamManager.sendImpressionsForPromo(promoB);
				return eventB;
			} else if (ad == 4) {
				bamManager.sendImpressionsForPromo(promoC);
				return eventC;
			}
            return null;
        }

        /// <summary>
        /// Requests promotions for one placement in zone 4. The query carries subscription tier "1"
        /// for owners of product 1000 and "0" otherwise, the preferred sport's hashtag, and the
        /// stored state when there is one. When promotions come back, it builds a banner on the
        /// main thread and stores it in the slot named by adView.
        /// </summary>
        public void getBAMad(long placement_id, string adView)
        {
            var adManager = new BAMManager();
            var client = new HttpClient("https://ads.example/");
            var subscription_tier = "0";
            if (DataManager.Manager.hasProductWithId(1000))
			{
                subscription_tier = "1";
            }
            string query = "?subscription_tier=" + subscription_tier;
            query += "&league_id=" + DataManager.Manager.PreferredSport.Hashtag;
			var state = SettingsManager.Read<string>("STATE");
            if (state != null && !state.Equals(""))
            {
                query += "&location=" + state;
            }
            long zone = 4;
            var adRoot = adManager.getBAMads(zone, placement_id, query);
            if (adRoot?.promotions != null)
			{
                if (adRoot?.promotions.Count > 0) {
                    BeginInvokeOnMainThread(() =>
				    {
					    var bannerView = adManager.getBAMBanner(adRoot, "App Game Page Ad", View.Frame, this, "app-scoreboard", adView);
                        if (bannerView != null)
                        {
							if (adView.Equals("1"))
							{
                                eventGib = bannerView;
							} else if (adView.Equals("A"))
							{
								eventA = bannerView;
							} else if (adView.Equals("B"))
							{
								eventB = bannerView;
							} else if (adView.Equals("C"))
							{
								eventC = bannerView;
							}
                        }
					});
                }
			}

        }
        /// <summary>
        /// Clears all four slots, requests promotions for them, and rebuilds the sections from the
        /// current myData so the placeholders follow whichever slots are filled. Each getBAMad call
        /// queues its slot assignment on the main thread before returning, and the rebuild is
        /// queued after all four.
        /// </summary>
        private void getEventCards(string path)
        {
			eventA = null;
			eventB = null;
			eventC = null;
			eventGib = null;
            getBAMad(859, "1");
            getBAMad(892, "A");
            getBAMad(859, "B");
            getBAMad(892, "C");
			if (myData?.data != null)
			{
				BeginInvokeOnMainThread(() =>
				{
					var games = myData.data;
					List<List<SAOGame>> tmp_list = new List<List<SAOGame>>();
					tmp_list = setupGames(games);
					if (dataSource == null)
					{
						dataSource = new SAOScoresTableDataSource(this);
					}
					dataSource.myScoresView = this;
					dataSource.gamesList = tmp_list;
					dataSource.oddsCompareGib = oddsCompareGib;
					scoresTable.Source = dataSource;
					scoresTable.ReloadData();
                    hud?.Hide(true);
				});
			}
        }

		/// <summary>
		/// Rebuilds the sections from the loaded games with the current ranked or conference filter
		/// and reloads the table. It fetches nothing and reuses the existing data source.
		/// </summary>
		void filterGames()
		{
			var rotate = SettingsManager.Read<bool>("ROTATION");
			BeginInvokeOnMainThread(() =>
			{
				var newGames = new List<List<SAOGame>>();
				if (myData?.data != null)
				{
					newGames = setupGames(myData.data);
				}
				dataSource.gamesList = newGames;
				dataSource.oddsCompareGib = oddsCompareGib;
				scoresTable.Source = dataSource;
				scoresTable.ReloadData();
				hud?.Hide(true);
			});
		}

		/// <summary>
		/// Shows the overlay on a view, passing in any previous instance, and sets its title and
		/// message. It removes the overlay from its superview once it has hidden.
		/// </summary>
		private static MTMBProgressHUD ShowHUD(UIView view, string title, string message, MTMBProgressHUD myhud = null)
		{
			var hud = MTMBProgressHUD.ShowHUD(view, true, myhud);
			hud.LabelText = title;
			hud.DetailsLabelText = message;
			hud.DidHide += (sender, e) => hud.RemoveFromSuperview();
			return hud;
		}
    }
}
