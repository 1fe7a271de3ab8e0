/*
 * Shows a portrait-only screen of betting props for the preferred sport: a header with account,
 * favorites and search buttons, a scrollable row of sport tabs, a row of pill buttons for the prop
 * types, and a table fed by SAOMatchupsPlayerPropsTableDataSource. ViewDidLoad builds the views
 * once. ViewDidAppear, sport taps and pull-to-refresh call getData on a worker thread; getData
 * stores the response in myData and posts setupProps to the main thread. setupProps rebuilds the
 * pills and calls switchProps, which filters and sorts the chosen type and gives the result to the
 * table. getBAMad and getGib may add an ad view under the table and set hasAd, which
 * ViewDidLayoutSubviews reads together with the bet slip's visibility to size the table.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using ZenteTec;
using System.Net;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using UIKit;
using JallaTra.Core.Networking;
using System.Text.RegularExpressions;
using JallaTra.Core.Push;

namespace VelriDor
{
	public class SAOPropsView : RGViewController
	{
        /// <summary>
        /// Most recent props response accepted by getData; setupProps, switchProps and selectProp
        /// read it, and it is null until the first fetch is accepted.
        /// </summary>
        SAOPropsRootObject myData;
        /// <summary>
        /// Incremented by each getData call; a response is kept only if its number still equals
        /// this value when it arrives.
        /// </summary>
        int dataRequest;
        NSObject observer3 = null;
        /// <summary>
        /// Created on first use by setupProps or switchProps and then reused; each switchProps call
        /// replaces its allProps, propList and oddsCompareGib.
        /// </summary>
        SAOMatchupsPlayerPropsTableDataSource playerDataSource = null;
        UIView buttonView = new UIView();
        UIScrollView buttonBG = new UIScrollView();
        /// <summary>
        /// Index of the highlighted pill within the current prop-type keys; a sport tap resets it
        /// to 0, and setupProps clamps it when the new data has fewer types.
        /// </summary>
        int currentSelection = 0;
        float buttonWidth;

        UIView header = new UIView();
        UIButton search_button = new UIButton();
        UIImageView header_logo = new UIImageView();
        UIButton moreButton = new UIButton();
        UIButton myGamesButton = new UIButton();

        UIScrollView sportsScroll = new UIScrollView();
        /// <summary>
        /// Underline under the selected sport tab, kept 10 points inside each edge of that tab at y
        /// 36 with height 4.
        /// </summary>
        UIView currentSportSelection = new UIView();
        /// <summary>
        /// One button per entry of DataManager.Manager.SAOPropSports, in the same order, so index i
        /// here must match index i there.
        /// </summary>
        List<UIButton> sportsButtons = new List<UIButton>();

        UIView line = new UIView();

        UIRefreshControl RefreshControl;
        /// <summary>
        /// True only after AddRefreshControl has created the control; RefreshAsync checks it before
        /// touching RefreshControl.
        /// </summary>
        Boolean useRefreshControl;

        UILabel favoritesBadge = new UILabel();

        UITableView playerPropsTable = new UITableView();

        /// <summary>
        /// Pill buttons inside buttonBG, indexed like the prop keys; setupProps removes and
        /// rebuilds them each time it runs.
        /// </summary>
        List<UIButton> propButtons = new List<UIButton>();
        UIButton propButton = new UIButton();
        /// <summary>
        /// Last type passed to switchProps, so that starting or clearing a search can run the same
        /// selection again.
        /// </summary>
        string currentProp = "";
        string currentSearch = "";
        /// <summary>
        /// When true, switchProps keeps only props whose player name or game contains
        /// currentSearch.
        /// </summary>
        Boolean searching = false;
        public Dictionary<string, SAOGibObject> propcastGib;

        /// <summary>
        /// Static, so it is shared by every instance; checkGib passes it when it deserializes the
        /// odds-compare map.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Map from a state key to config, filled only by checkGib and null until it succeeds;
        /// AppHelper.isLegalState reads it with the stored state to decide bet-slip visibility, and
        /// the data source receives it.
        /// </summary>
        Dictionary<string, SAOGibObject> oddsCompareGib;

        /// <summary>
        /// Set once an ad view has been added below the table; ViewDidLayoutSubviews then subtracts
        /// propcastAdView's height from the table.
        /// </summary>
        Boolean hasAd;
        UIView propcastAdView;

        ZenteTec.PIQBetSlipView betSlipView;

        /// <summary>
        /// Supplies the stored "STATE" value used for bet-slip visibility, the ad query and the
        /// config lookup in getGib.
        /// </summary>
        protected readonly ISettingsManager SettingsManager = new SettingsManager();
        NSObject betListObserver;

        public SAOPropsView () : base ()
		{
		}

        /// <summary>
        /// Together with the next two overrides and the orientation push in ViewWillAppear, keeps
        /// this screen in portrait.
        /// </summary>
        public override bool ShouldAutorotate()
        {
            return false;
        }

        public override UIInterfaceOrientationMask GetSupportedInterfaceOrientations()
        {
            return UIInterfaceOrientationMask.Portrait;
        }

        public override UIInterfaceOrientation PreferredInterfaceOrientationForPresentation()
        {
            return UIInterfaceOrientation.Portrait;
        }

        /// <summary>
        /// Fetches the odds-compare map synchronously, so the calling thread waits for the whole
        /// response. A body containing "error" anywhere leaves oddsCompareGib as it was, and any
        /// exception, whether from the network or from JSON parsing, is swallowed with the same
        /// result.
        /// </summary>
        public void checkGib()
        {
            var request = WebRequest.Create("https://geotargets.example/odds-compare.json") as HttpWebRequest;
            request.ContentType = "application/json";
            request.Method = "GET";
            try
            {
                using (var response = request.GetResponse())
                {
                    using (var stream = new StreamReader(response.GetResponseStream()))
                    {
                        var returnString = stream.ReadToEnd();
                        if (!returnString.Contains("error"))
                        {
                          oddsCompareGib = JsonConvert.DeserializeObject<Dictionary<string, SAOGibObject>>(returnString, DefaultSerializerSettings);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reloads the table from whatever the data source holds now. The spinner is started and
        /// stopped before that reload, and the method has no await, so it completes synchronously.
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

            playerPropsTable.ReloadData();
        }

        private void AddRefreshControl()
        {
            // The control is created only on system version 6.0 or later; on older systems
            // RefreshControl stays null and useRefreshControl stays false.
            if (UIDevice.CurrentDevice.CheckSystemVersion(6, 0))
            {
                RefreshControl = new UIRefreshControl();
                // getData runs on a worker thread and is awaited, so the main thread stays free
                // while the props request is in flight.
                RefreshControl.ValueChanged += async (sender, e) =>
                {
                    await Task.Run(() =>
                    {
                        getData();
                    });
                    // Runs once getData has returned, after getData has posted setupProps for the
                    // new data, and reloads the table on the awaiting context.
                    await RefreshAsync();
                };
                useRefreshControl = true;
            }
        }

        /// <summary>
        /// Lays the screen out against the first window's safe-area insets, but only on iOS 11 or
        /// later; older systems keep the fixed frames set in ViewDidLoad.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                var window = UIApplication.SharedApplication.Windows.First();
                var f = window.SafeAreaInsets;
                // The header covers the top inset plus 80 points: a 40-point row for the logo and
                // buttons, then the 40-point sports scroller at f.Top + 40.
                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, f.Top + 80);
                header_logo.Frame = new CGRect((View.Frame.Size.Width / 2) - 112.5, f.Top + 2, 225, 36.33);
                moreButton.Frame = new CGRect(View.Frame.Size.Width - 50, f.Top, 40, 40);
                myGamesButton.Frame = new CGRect(View.Frame.Size.Width - 90, f.Top, 40, 40);
                search_button.Frame = new CGRect(10, f.Top + 5, 30, 30);
                sportsScroll.Frame = new CGRect(0, f.Top + 40, View.Frame.Size.Width, 40);

                // Visibility is decided again on every layout pass from oddsCompareGib and the
                // stored state; when the slip is allowed, it is attached as a child, refreshed and
                // moved to the front each time.
                if (!AppHelper.isLegalState(oddsCompareGib, SettingsManager.Read<string>("STATE")))
                {
                    betSlipView.View.Hidden = true;
                }
                else
                {
                    betSlipView.View.Hidden = false;
                    AddChildViewController(betSlipView);
                    View.AddSubview(betSlipView.View);
                    betSlipView.DidMoveToParentViewController(this);
                    betSlipView.updateBetslip();
                    View.BringSubviewToFront(betSlipView.View);
                }

                // The table starts at f.Top + 126 (header 80 plus pill row 46) and leaves 50
                // points at the bottom. Example with height 844, top 47, bottom 34: 844 - 47 - 34
                // - 80 - 46 - 50 = 587, then 527 with the bet slip (minus 60), and 477 with a
                // 50-point ad as well.
                if (!hasAd)
                {
                    if (betSlipView?.View == null || betSlipView?.View.Hidden != false)
                    {
                        playerPropsTable.Frame = new CGRect(0, f.Top + 80 + 46, View.Frame.Size.Width, View.Frame.Size.Height - f.Top - f.Bottom - 80 - 46 - 50);
                    }
                    else
                    {
                        playerPropsTable.Frame = new CGRect(0, f.Top + 80 + 46, View.Frame.Size.Width, View.Frame.Size.Height - f.Top - f.Bottom - 80 - 46 - 50 - 60);
                        View.BringSubviewToFront(betSlipView.View);
                    }
                }
                else
                {
                    if (betSlipView?.View == null || betSlipView?.View.Hidden != false)
                    {
                        playerPropsTable.Frame = new CGRect(0, f.Top + 80 + 46, View.Frame.Size.Width, View.Frame.Size.Height - f.Top - f.Bottom - 80 - 46 - 50 - propcastAdView.Frame.Size.Height);
                        // The ad keeps its own size and sits directly under the table, at the
                        // table's y plus its height.
                        propcastAdView.Frame = new CGRect(0, playerPropsTable.Frame.Size.Height + playerPropsTable.Frame.Y, propcastAdView.Frame.Size.Width, propcastAdView.Frame.Size.Height);
                    }
                    else
                    {
                        playerPropsTable.Frame = new CGRect(0, f.Top + 80 + 46, View.Frame.Size.Width, View.Frame.Size.Height - f.Top - f.Bottom - 80 - 46 - 50 - propcastAdView.Frame.Size.Height - 60);
                        propcastAdView.Frame = new CGRect(0, playerPropsTable.Frame.Size.Height + playerPropsTable.Frame.Y, propcastAdView.Frame.Size.Width, propcastAdView.Frame.Size.Height);
                        View.BringSubviewToFront(betSlipView.View);
                    }
                }
                // The pill row sits just under the header, at the same offset where the table's
                // 126-point top margin begins.
                buttonView.Frame = new CGRect(0, f.Top + 80, View.Frame.Size.Width, 46);
            }
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            // Sets the device's "orientation" value through key-value coding so that the screen
            // turns back to portrait when it appears.
            UIDevice.CurrentDevice.SetValueForKey(new NSNumber((int)UIInterfaceOrientation.Portrait), new NSString("orientation"));
        }

        /// <summary>
        /// The notification argument is not read, so ViewDidAppear can call this with null. The
        /// count is read on the calling thread and only the label change is posted to the main
        /// thread; a count of 0 or less hides the badge.
        /// </summary>
        private void updateFavoritesButton(NSNotification notification)
        {
            var count = DataManager.Manager.getNumFavorites();
            this.BeginInvokeOnMainThread(() =>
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

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            // ContinueWith runs whether readMyGamesData succeeds or throws, so the badge is
            // updated in both cases.
            Task.Run(async () =>
            {
                await DataManager.Manager.readMyGamesData();
            }).ContinueWith((task) =>
            {
                updateFavoritesButton(null);
            });

            // CFB and NHL are switched to NFL, and NCAAB to the sport with id 3, before the tab
            // highlight, the analytics event and the fetch use PreferredSport.
            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
            {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport((long)Constants.Sport.NFL);
            }

            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
            {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(3);
            }

            // Indexes sportsButtons with the SAOPropSports index. If PreferredSport is not in that
            // list, every tab is dimmed and the underline stays where it was.
            for (int i = 0; i < DataManager.Manager.SAOPropSports.Count; i++)
            {
                if (DataManager.Manager.SAOPropSports[i].Id == DataManager.Manager.PreferredSport.Id)
                {
                    sportsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
                    currentSportSelection.Frame = new CGRect(sportsButtons[i].Frame.X + 10, 36, sportsButtons[i].Frame.Size.Width - 20, 4);
                }
                else
                {
                    sportsButtons[i].SetTitleColor(UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 0.8f), UIControlState.Normal);
                }
            }

            AppHelper.LogEvent("propcast/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "propcast/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), null, null);
            // Both run off the main thread; each posts its view changes back to the main thread
            // itself.
            Task.Run(() =>
                     {
                         getData();
                         getBAMad();
                     });
        }

        /// <summary>
        /// Picks the sport whose hashtag matches case-insensitively, falling back to the first
        /// entry of SAOPropSports, so that list must not be empty; if several match, the last wins.
        /// Unlike a tab tap, this keeps currentSelection and any active search, and setupProps
        /// clamps the selection if the new sport has fewer types.
        /// </summary>
        public void changeSport(string hashtag)
        {
            var thisSport = DataManager.Manager.SAOPropSports[0];
            for (int i = 0; i < DataManager.Manager.SAOPropSports.Count; i++)
            {
                var sport = DataManager.Manager.SAOPropSports[i];
                if (sport.Hashtag.ToLower().Equals(hashtag.ToLower()))
                {
                    thisSport = sport;
                }
            }
            DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(thisSport.Id);
            for (int i = 0; i < DataManager.Manager.SAOPropSports.Count; i++)
            {
                if (DataManager.Manager.SAOPropSports[i].Id == DataManager.Manager.PreferredSport.Id)
                {
                    sportsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
                    currentSportSelection.Frame = new CGRect(sportsButtons[i].Frame.X + 10, 36, sportsButtons[i].Frame.Size.Width - 20, 4);
                }
                else
                {
                    sportsButtons[i].SetTitleColor(UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 0.8f), UIControlState.Normal);
                }
            }

            // getData blocks while it fetches, so it runs on a worker thread.
            Task.Run(() =>
                     {
                         getData();
                     });
        }

        public void getGib(Dictionary<string, SAOGibObject> thisGib)
        {
            SAOGibObject gib;
            SAOBannerObject banner = null;
            var device = UIDevice.CurrentDevice.UserInterfaceIdiom;
            // Does nothing when the map is null or when the device is an iPad.
            if (thisGib != null && device != UIUserInterfaceIdiom.Pad)
            {
                var state = SettingsManager.Read<string>("STATE");
                // The config for the stored state is used only if it exists and is not marked
                // inactive; a missing state, a missing entry or an inactive one all fall back to
                // the "XX" entry.
                if (state != null && !state.Equals(""))
                {
                    thisGib.TryGetValue(state, out gib);
                    if (gib != null)
                    {
                        if (gib?.active == false)
                        {
                            thisGib.TryGetValue("XX", out gib);
                        }
                    }
                    else
                    {
                        thisGib.TryGetValue("XX", out gib);
                    }
                }
                else
                {
                    thisGib.TryGetValue("XX", out gib);
                }
                if (gib != null)
                {
                    // When the chosen entry, possibly the "XX" fallback, is inactive, no ad is
                    // built and hasAd is left unchanged.
                    if (gib?.active == false)
                    {
                        return;
                    }
                    // Splits the content on spaces that have an even number of double quotes after
                    // them, so quoted phrases stay whole: a "b c" d gives a, "b c" and d.
                    var data = Regex.Split(gib.content, "(?<=^[^\"]*(?:\"[^\"]*\"[^\"]*)*) (?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)").ToList();
                    var creative = DataManager.Manager.getSAOAuthCreative(data);
                    // A banner is fetched only when the creative exists, reports hasPath and has a
                    // non-null path.
                    if (creative != null && creative.hasPath && creative.path != null)
                    {
                        banner = ((AppDelegate)UIApplication.SharedApplication?.Delegate)?.homeView.getGibAdData(creative.path);
                    }
                    // With banner data the ad is built by setupGib; otherwise handleEventHtml
                    // renders the raw content. Both branches size the table and ad the same way as
                    // ViewDidLayoutSubviews does when hasAd is set.
                    if (banner != null)
                    {
                        BeginInvokeOnMainThread(() =>
                                                {
                            propcastAdView = ((AppDelegate)UIApplication.SharedApplication?.Delegate)?.homeView.setupGib(banner, data, true);
                            propcastAdView.BackgroundColor = Constants.Color.SAOTableBG;
                            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
                            {
                                var window = UIApplication.SharedApplication.Windows.First();
                                var f = window.SafeAreaInsets;
                                playerPropsTable.Frame = new CGRect(0, f.Top + 80 + 46, View.Frame.Size.Width, View.Frame.Size.Height - f.Top - f.Bottom - 80 - 46 - 50 - propcastAdView.Frame.Size.Height);
                                propcastAdView.Frame = new CGRect(0, playerPropsTable.Frame.Size.Height + playerPropsTable.Frame.Y, propcastAdView.Frame.Size.Width, propcastAdView.Frame.Size.Height);
                            }
                            hasAd = true;
                            View.AddSubview(propcastAdView);
                        });
                    }
                    else
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            propcastAdView = ((AppDelegate)UIApplication.SharedApplication?.Delegate)?.homeView.handleEventHtml(gib.content, true);
                            propcastAdView.BackgroundColor = Constants.Color.SAOTableBG;
                            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
                            {
                                var window = UIApplication.SharedApplication.Windows.First();
                                var f = window.SafeAreaInsets;
                                playerPropsTable.Frame = new CGRect(0, f.Top + 80 + 46, View.Frame.Size.Width, View.Frame.Size.Height - f.Top - f.Bottom - 80 - 46 - 50 - propcastAdView.Frame.Size.Height);
                                propcastAdView.Frame = new CGRect(0, playerPropsTable.Frame.Size.Height + playerPropsTable.Frame.Y, propcastAdView.Frame.Size.Width, propcastAdView.Frame.Size.Height);
                            }
                            hasAd = true;
                            View.AddSubview(propcastAdView);
                        });
                    }
                }
            }
        }

        public void getBAMad()
        {
            BAMManager adManager = new BAMManager();
            HttpClient client = new HttpClient("https://ads.example/", null);
            var subTier = "0";
            // Product 1000 selects subscription tier 1; everyone else gets tier 0.
            if (DataManager.Manager.hasProductWithId(1000, null))
            {
                subTier = "1";
            }
            // Builds the query string, for example ?subscription_tier=0&league_id=ABC&location=NJ
            // for a non-subscriber in NJ, given a sport hashtag of ABC. The location part is left
            // out when no state is stored.
            var tPath = "?subscription_tier=" + subTier;
            tPath += "&league_id=" + DataManager.Manager.PreferredSport.Hashtag;
            var state = SettingsManager.Read<string>("STATE");
            if (state != null && !state.Equals(""))
            {
                tPath += "&location=" + state;
            }
            long gibPlacementId = 4;
            long gibPlacementType = 893;
            var adRoot = adManager.getBAMads(gibPlacementId, gibPlacementType, tPath);
            // Ads are shown only to users without product 1000, and only when the response has at
            // least one promotion.
            if (!DataManager.Manager.hasProductWithId(1000, null))
            {
                if (adRoot?.promotions != null)
                {
                    if (adRoot?.promotions.Count > 0)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            // Any ad already on screen is removed first, so only one ad view stays
                            // under the table.
                            if (propcastAdView != null)
                            {
                                propcastAdView.RemoveFromSuperview();
                            }
                            propcastAdView = adManager.getBAMBanner(adRoot, "App Game Page Ad", View.Frame, this, "app-propcast", null);
                            // When getBAMBanner returns no view, hasAd is cleared and the layout
                            // stays without an ad.
                            if (propcastAdView == null)
                            {
                                hasAd = false;
                                return;
                            }
                            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
                            {
                                var window = UIApplication.SharedApplication.Windows.First();
                                var f = window.SafeAreaInsets;
                                playerPropsTable.Frame = new CGRect(0, f.Top + 80 + 46, View.Frame.Size.Width, View.Frame.Size.Height - f.Top - f.Bottom - 80 - 46 - 50 - propcastAdView.Frame.Size.Height);
                                propcastAdView.Frame = new CGRect(0, playerPropsTable.Frame.Size.Height + playerPropsTable.Frame.Y, propcastAdView.Frame.Size.Width, propcastAdView.Frame.Size.Height);
                            }
                            hasAd = true;
                            View.AddSubview(propcastAdView);
                        });
                        // Returns right after posting, so the hasAd = false below runs only when
                        // no ad will be shown.
                        return;
                    }
                }
            }
            hasAd = false;
        }

        public override async void ViewDidLoad()
		{
			base.ViewDidLoad();

            // The "FAVORITE" notification refreshes the badge on the star button; the returned
            // token is kept in observer3.
            observer3 = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"FAVORITE", updateFavoritesButton);

            playerPropsTable = new UITableView();

            View.BackgroundColor = UIColor.White;

            // These frames assume a 20-point status bar; on iOS 11 or later ViewDidLayoutSubviews
            // replaces them with safe-area-based ones.
            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 60);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);

            header_logo.Frame = new CGRect((View.Frame.Size.Width / 2) - 71, 20, 142, 40);
            header_logo.Image = UIImage.FromBundle("header_logo_2");

            View.AddSubview(header_logo);

            moreButton.SetImage(UIImage.FromBundle("ic_account"), UIControlState.Normal);
            moreButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            moreButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            View.AddSubview(moreButton);
            moreButton.TouchUpInside += ((object sender, EventArgs e) =>
            {
                MoreViewController viewController = new MoreViewController();
                viewController.View.BackgroundColor = UIColor.White;
                viewController.Title = "More";

                viewController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                PresentViewController(viewController, true, null);
            });
            myGamesButton.SetImage(UIImage.FromBundle("star_icon"), UIControlState.Normal);
            myGamesButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            myGamesButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            View.AddSubview(myGamesButton);
            myGamesButton.TouchUpInside += ((object sender, EventArgs e) =>
            {
                SAOMyGamesView viewController = new SAOMyGamesView(false, null, null, false);
                viewController.View.BackgroundColor = UIColor.White;

                viewController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                PresentViewController(viewController, true, null);
            });

            favoritesBadge.BackgroundColor = Constants.Color.SAOLightAccent;
            favoritesBadge.TextColor = UIColor.White;
            favoritesBadge.TextAlignment = UITextAlignment.Center;
            favoritesBadge.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
            favoritesBadge.Hidden = true;
            favoritesBadge.Layer.CornerRadius = 8;
            favoritesBadge.Layer.MasksToBounds = true;
            favoritesBadge.UserInteractionEnabled = false;
            favoritesBadge.Frame = new CGRect(25, -1, 16, 16);
            myGamesButton.AddSubview(favoritesBadge);

            UIImage searchImage = UIImage.FromBundle("icn-search");
            search_button.SetBackgroundImage(searchImage, UIControlState.Normal);
            search_button.Frame = new CGRect(10, 25, 30, 30);
            View.AddSubview(search_button);

            // The search button works as a toggle: while a search is active it shows a close icon,
            // and tapping it clears the filter; otherwise it asks for text.
            search_button.TouchUpInside += ((object sender, EventArgs e) =>
            {
                if (searching)
                {
                    searching = false;
                    currentSearch = "";
                    search_button.SetBackgroundImage(UIImage.FromBundle("icn-search"), UIControlState.Normal);
                    switchProps(currentProp);
                }
                else
                {
                    var alert = UIAlertController.Create("Search", "You can search by player or team abbreviation, i.e. Curry or GS", UIAlertControllerStyle.Alert);
                    alert.AddTextField(obj =>
                    {
                        obj.Tag = 1;
                        obj.Placeholder = "search";
                    });
                    alert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, null));
                    alert.AddAction(UIAlertAction.Create("Search", UIAlertActionStyle.Default, action =>
                    {
                        // One text field was added above, so this check always passes. The entered
                        // text becomes currentSearch, and switchProps re-filters the current prop
                        // type.
                        if (alert.TextFields.Count() > 0)
                        {
                            var searchText = alert.TextFields[0];
                            searching = true;
                            currentSearch = searchText.Text;
                            search_button.SetBackgroundImage(UIImage.FromBundle("close"), UIControlState.Normal);
                            switchProps(currentProp);
                        }
                    }));

                    PresentViewController(alert, true, null);
                }
            });

            sportsScroll.Frame = new CGRect(0, 20, View.Frame.Size.Width, 40);
            View.AddSubview(sportsScroll);

            currentSportSelection.Frame = new CGRect(0, 36, 65, 4);
            currentSportSelection.BackgroundColor = UIColor.White;
            sportsScroll.AddSubview(currentSportSelection);

            float xOffset = 0;
            // Builds one tab per sport, laid side by side; xOffset adds up their widths and
            // becomes the scroller's content width.
            for (int i = 0; i < DataManager.Manager.SAOPropSports.Count; i++)
            {
                var sport = DataManager.Manager.SAOPropSports[i];

                UIButton sportButton = new UIButton();
                sportButton.SetTitle(sport.Hashtag, UIControlState.Normal);
                sportButton.Frame = new CGRect(xOffset, 0, 65, 40);
                sportButton.SizeToFit();
                // Each tab is its title's natural width plus 20 points of padding, 44 high.
                // Example: a 40-point title gives a 60-point tab, and its underline starts 10
                // points in with width 40.
                sportButton.Frame = new CGRect(xOffset, 0, sportButton.Frame.Size.Width + 20, 44);
                xOffset = xOffset + (float)sportButton.Frame.Size.Width;
                sportsScroll.AddSubview(sportButton);
                sportsButtons.Add(sportButton);
                if (sport.Id == DataManager.Manager.PreferredSport.Id)
                {
                    sportButton.SetTitleColor(UIColor.White, UIControlState.Normal);
                    currentSportSelection.Frame = new CGRect(sportButton.Frame.X + 10, 36, sportButton.Frame.Size.Width - 20, 4);
                }
                else
                {
                    sportButton.SetTitleColor(UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 0.8f), UIControlState.Normal);
                }
                sportButton.TouchUpInside += ((object sender, EventArgs e) =>
                {
                    // Tapping a tab resets the pill selection and clears any search, then fetches
                    // that sport's props; getData then rebuilds the pills and the table.
                    currentSelection = 0;
                    DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sport.Id);
                    AppHelper.LogEvent("propcast/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "propcast/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), null, null);
                    for (int j = 0; j < DataManager.Manager.SAOPropSports.Count; j++)
                    {
                        if (DataManager.Manager.SAOPropSports[j].Id == DataManager.Manager.PreferredSport.Id)
                        {
                            sportsButtons[j].SetTitleColor(UIColor.White, UIControlState.Normal);
                            currentSportSelection.Frame = new CGRect(sportsButtons[j].Frame.X + 10, 36, sportsButtons[j].Frame.Size.Width - 20, 4);
                        }
                        else
                        {
                            sportsButtons[j].SetTitleColor(UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 0.8f), UIControlState.Normal);
                        }
                    }
                    searching = false;
                    currentSearch = "";
                    search_button.SetBackgroundImage(UIImage.FromBundle("icn-search"), UIControlState.Normal);
                    Task.Run(() =>
                    {
                        getData();
                    });
                });
            }
            sportsScroll.ContentSize = new CGSize(xOffset, 40);

            buttonView.BackgroundColor = UIColor.White;
            buttonView.Frame = new CGRect(0, 0, View.Frame.Size.Width, 46);
            View.AddSubview(buttonView);
            buttonBG.BackgroundColor = Constants.Color.SAOLightGray;
            buttonBG.Frame = new CGRect(10, 8, View.Frame.Size.Width - 20, 30);
            buttonBG.Layer.CornerRadius = 15;
            buttonBG.ShowsHorizontalScrollIndicator = false;
            buttonBG.Bounces = false;
            buttonView.AddSubview(buttonBG);

            // This reload happens before any data source is attached; props appear only after
            // getData and setupProps run from ViewDidAppear.
            await RefreshAsync();

            AddRefreshControl();

            playerPropsTable.Add(RefreshControl);

            currentSelection = 0;

            View.AddSubview(playerPropsTable);

            betSlipView = new ZenteTec.PIQBetSlipView(true);

            // The bet slip is attached as a child controller only when AppHelper.isLegalState
            // accepts oddsCompareGib and the stored state; otherwise its view is loaded and hidden
            // but never added.
            if (!AppHelper.isLegalState(oddsCompareGib, SettingsManager.Read<string>("STATE")))
            {
                betSlipView.View.Hidden = true;
            }
            else
            {
                AddChildViewController(betSlipView);
                View.AddSubview(betSlipView.View);
                betSlipView.DidMoveToParentViewController(this);
                betSlipView.updateBetslip();
                betSlipView.SetupShadow();
                View.BringSubviewToFront(betSlipView.View);
            }

            // Pre-iOS 11 layout: the table starts at y 80 and leaves 50 points below it, plus 60
            // more when the bet slip shows. Example: a 667-point view gives 537, or 477 with the
            // slip.
            if (betSlipView?.View == null || betSlipView?.View.Hidden != false)
            {
                playerPropsTable.Frame = new CGRect(0, 80, View.Frame.Size.Width, View.Frame.Size.Height - 130);
            }
            else
            {
                playerPropsTable.Frame = new CGRect(0, 80, View.Frame.Size.Width, View.Frame.Size.Height - 130 - 60);
            }

            // Bet-slip changes can arrive on any thread, so the reload is posted to the main
            // thread.
            betListObserver = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"BETSLIP_UPDATE", (NSNotification obj) =>
            {
                BeginInvokeOnMainThread(() =>
                {
                    playerPropsTable.ReloadData();
                });
            });
        }

		/// <summary>
		/// Shows an action sheet with one entry per prop key, capitalized, for example points
		/// becomes Points. Each key must be non-empty, because First() throws on an empty string.
		/// </summary>
		void selectProp()
		{
			if (myData?.data?.props?.Keys != null)
			{
				List<string> propTypes = myData.data.props.Keys.ToList();

				var alertController = UIAlertController.Create ("Select Bet Type", "", UIAlertControllerStyle.ActionSheet);

	            alertController.View.TintColor = Constants.Color.SAOLightAccent;

				for (int i = 0; i < propTypes.Count; i++)
				{
					// Copies the loop index for the closure; the closures would otherwise all read
					// the loop variable after the loop ends, equal to propTypes.Count, which is
					// out of range.
					var i1 = i;
					alertController.AddAction (UIAlertAction.Create (propTypes [i1].First ().ToString ().ToUpper () + propTypes [i1].Substring (1), UIAlertActionStyle.Default, (action) => {
						propButton.SetTitle("Bet Type: " + propTypes[i1].First().ToString().ToUpper() + propTypes[i1].Substring (1), UIControlState.Normal);
	                    switchProps(propTypes[i1]);
					}));
				}

				alertController.AddAction (UIAlertAction.Create ("Cancel", UIAlertActionStyle.Cancel, (action) => {
					Console.WriteLine ("Cancel button pressed.");
				}));

				// The popover controller is non-null on iPad, where an action sheet needs a source
				// view to anchor to.
				var presentationPopover = alertController.PopoverPresentationController;
				if (presentationPopover != null) {
					presentationPopover.SourceView = this.View;
					presentationPopover.PermittedArrowDirections = UIPopoverArrowDirection.Up;
				}

				PresentViewController (alertController, true, null);
			}
		}

        void getData()
        {
            // This runs on a worker thread, and .Result blocks that thread until the props arrive.
            // setupProps touches UIKit, so it must be posted to the main thread. Only the latest
            // request keeps its answer, so a slower earlier one cannot show another sport's props.
            int request = System.Threading.Interlocked.Increment(ref dataRequest);
            // The path is built from the sport's hashtag in lower case: a hashtag of ABC requests
            // sports/abc/props.
            Task<SAOPropsRootObject> data1 = Task.Run(() =>
            {
                return DataManager.Manager.getSAOProps("sports/" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/props");
            });
            // If the fetch throws, Result throws an AggregateException on this worker thread, and
            // myData and the screen stay as they were.
            SAOPropsRootObject result = data1.Result;
            // Example: two quick sport taps take numbers 1 and 2; if the first response arrives
            // last, 1 no longer equals 2 and it is dropped.
            if (request != dataRequest)
            {
                return;
            }
            myData = result;

            BeginInvokeOnMainThread(() =>
            {
                setupProps();
            });
        }

        void setupProps()
        {
            // Removes the previous response's pills before building new ones, so propButtons
            // always matches the current keys.
            foreach (UIButton button in propButtons)
            {
                button.RemoveFromSuperview();
            }
            propButtons.Clear();
            if (myData?.data?.props?.Keys != null)
            {
                List<string> propTypes = myData.data.props.Keys.ToList();
                // Keeps the pill index valid when the new data has fewer types than the old, so
                // propTypes[currentSelection] below cannot go out of range.
                if (currentSelection >= propTypes.Count)
                {
                    currentSelection = 0;
                }
                float xOffset = 0;
                // First pass: adds up the natural widths of all titles at 13 points to find the
                // space they need together.
                foreach (var type in propTypes) {
                    UIButton measureButton = new UIButton();
                    measureButton.SetTitle(type.ToUpper(), UIControlState.Normal);
                    measureButton.TitleLabel.Font = UIFont.SystemFontOfSize(13);
                    measureButton.Layer.CornerRadius = 15.0F;
                    measureButton.Layer.MasksToBounds = true;
                    measureButton.Frame = new CGRect(0, 0, 65, 30);
                    measureButton.SizeToFit();
                    xOffset = (float)(xOffset + measureButton.Frame.Size.Width);
                }

                // The space left across the row, less 22 points, is shared evenly as extra width
                // per pill, with at least 20 each. Example: width 375 and titles of 60, 70 and 50
                // give (375 - 180 - 22) / 3, about 57.7 points per pill.
                float buttonWidth = (float)((View.Frame.Size.Width - xOffset - 22) / propTypes.Count);
                if (buttonWidth < 20)
                {
                    buttonWidth = 20;
                }

                float xOffset1 = 1;
                for (int i = 0; i < propTypes.Count; i++)
                {
                    var prop = propTypes[i];
                    UIButton leftButton = new UIButton();
                    if (i == currentSelection)
                    {
                        leftButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                        leftButton.BackgroundColor = UIColor.White;

                    }
                    else
                    {
                        leftButton.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                        leftButton.BackgroundColor = UIColor.Clear;
                    }

                    leftButton.SetTitle(prop.ToUpper(), UIControlState.Normal);
                    leftButton.TitleLabel.Font = UIFont.SystemFontOfSize(13);
                    // The tag holds the pill's index, which its tap handler reads back as the new
                    // currentSelection.
                    leftButton.Tag = i;
                    leftButton.Layer.CornerRadius = 15.0F;
                    leftButton.Layer.MasksToBounds = true;
                    leftButton.Frame = new CGRect(xOffset1, 1, 65, 28);
                    leftButton.SizeToFit();
                    xOffset = (float)(xOffset + leftButton.Frame.Size.Width);
                    // Each pill is its natural width plus the shared extra, placed end to end from
                    // x 1; xOffset1 ends as the total width.
                    leftButton.Frame = new CGRect(xOffset1, 1, leftButton.Frame.Size.Width + buttonWidth, 28);
                    xOffset1 = (float)(xOffset1 + leftButton.Frame.Size.Width);
                    buttonBG.AddSubview(leftButton);

                    leftButton.TouchUpInside += ((object sender, EventArgs e) =>
                    {
                        // Recolors every pill so that only the tapped one is white with accent
                        // text, then shows that type using the key list captured when this pill
                        // was built.
                        currentSelection = (int)(sender as UIButton).Tag;
                        for (int i2 = 0; i2 < propButtons.Count; i2++)
                        {
                            if (i2 == currentSelection)
                            {
                                propButtons[i2].SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                                propButtons[i2].BackgroundColor = UIColor.White;
                            }
                            else
                            {
                                propButtons[i2].SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                                propButtons[i2].BackgroundColor = UIColor.Clear;
                            }
                        }
                        switchProps(propTypes[currentSelection]);
                    });

                    propButtons.Add(leftButton);
                }

                // If the pills are wider than buttonBG, the row scrolls sideways, because its
                // content width is their total width.
                buttonBG.ContentSize = new CGSize(xOffset1, 30);

                // Shows the selected type at once, so the table matches the highlighted pill after
                // each response.
                if (propTypes.Count > 0)
                {
                    switchProps(propTypes[currentSelection]);
                }
            }
            else
            {
                // With no prop keys the table is given a single empty section, and the previous
                // rows are cleared.
                if (playerDataSource == null)
                {
                    playerDataSource = new SAOMatchupsPlayerPropsTableDataSource(this, myData?.data?.books);
                }
                playerDataSource.allProps = new List<SAOOdds>();
                playerDataSource.propList = new List<List<SAOOdds>> { new List<SAOOdds>() };
                playerDataSource.oddsCompareGib = oddsCompareGib;
                playerPropsTable.Source = playerDataSource;
                playerPropsTable.ReloadData();
            }
        }

        /// <summary>
        /// Keeps only props whose available compares equal to true, in their original order; the
        /// input list is left unchanged.
        /// </summary>
        List<SAOOdds> removeInactiveProps(List<SAOOdds> thisList)
        {
            List<SAOOdds> returnList = new List<SAOOdds>();
            foreach (var prop in thisList)
            {
                if (prop.available == true)
                {
                    returnList.Add(prop);
                }
            }
            return returnList;
        }

        /// <summary>
        /// Case-insensitive substring match on first name, last name, "first last" and game; for
        /// example "e d" matches Jane Doe only through the combined name. Each of these fields must
        /// be non-null.
        /// </summary>
        bool matchesSearch(SAOOdds proj)
        {
           return proj.player.first_name.ToLower().Contains(currentSearch.ToLower()) || proj.player.last_name.ToLower().Contains(currentSearch.ToLower()) || (proj.player.first_name.ToLower() + " " + proj.player.last_name.ToLower()).Contains(currentSearch.ToLower()) || proj.game.ToLower().Contains(currentSearch.ToLower());
        }

        void switchProps(string selection)
        {
            currentProp = selection;
            if (playerDataSource == null)
            {
                playerDataSource = new SAOMatchupsPlayerPropsTableDataSource(this, myData?.data?.books);
            }
            List<List<SAOOdds>> sortedList = new List<List<SAOOdds>>();
            List<SAOOdds> tempList = new List<SAOOdds> ();
            if (myData?.data?.props != null)
            {
                // Keys are looked up in lower case. A missed lookup sets tempList to null, which
                // leaves sortedList empty and the table with no sections.
                myData.data.props.TryGetValue(selection.ToLower(), out tempList);
            }
            if (tempList != null)
            {
                tempList = removeInactiveProps(tempList);
            }
            if (tempList != null)
            {
                if (searching)
                {
                    // Uses the same test as matchesSearch, so a search for a player or a game
                    // abbreviation narrows the list.
                    tempList = tempList.Where(proj => proj.player.first_name.ToLower().Contains(currentSearch.ToLower()) || proj.player.last_name.ToLower().Contains(currentSearch.ToLower()) || (proj.player.first_name.ToLower()+" "+proj.player.last_name.ToLower()).Contains(currentSearch.ToLower()) || proj.game.ToLower().Contains(currentSearch.ToLower())).ToList();
                }

                // Splits the props by state: pregame ones go to tempProjections, and all others go
                // to underdogList.
                List<SAOOdds> underdogList = tempList.Where(arg => !arg.state.ToLower ().Equals ("pregame")).ToList();

                List<SAOOdds> tempProjections = tempList.Where(arg => arg.state.ToLower().Equals("pregame")).ToList();
                // With sortActual, non-pregame props are ordered by current, highest first, then
                // by value and over. Pregame props for product-1000 users are ordered by the gap
                // between projection and value, for example 20.5 against 24 (3.5) before 20.5
                // against 18.5 (2); a missing projection counts as no gap.
                if (playerDataSource.sortActual)
                {
                    underdogList = underdogList.OrderByDescending(x => x.current).ThenByDescending(y => y.value).ThenBy(z => z.over).ToList();
                    if (DataManager.Manager.hasProductWithId(1000, null))
                    {
                        tempProjections = tempProjections.OrderByDescending(x => Math.Abs((x.projection.HasValue ? x.projection.Value : x.value) - x.value)).ThenByDescending(y => y.value).ThenBy(z => z.over).ToList();
                    }
                    else
                    {
                        tempProjections = tempProjections.OrderByDescending(x => x.value).ThenBy(y => y.over).ThenByDescending(z => z.projection).ToList();
                    }
                }
                else
                {
                    // Otherwise both lists are ordered by value, highest first, then over
                    // ascending, with current or projection highest first as the last tie-break.
                    underdogList = underdogList.OrderByDescending(x => x.value).ThenBy(y => y.over).ThenByDescending(z => z.current).ToList();
                    tempProjections = tempProjections.OrderByDescending(x => x.value).ThenBy(y => y.over).ThenByDescending(z => z.projection).ToList();
                }

                // Pregame props form the first section and the rest the second; empty groups are
                // left out, so there are zero, one or two sections.
                if (tempProjections.Count > 0)
                {
                    sortedList.Add(tempProjections);
                }
                if (underdogList.Count > 0)
                {
                    sortedList.Add(underdogList);
                }
            }
            List<SAOOdds> output = new List<SAOOdds>();
            List<List<SAOOdds>> gamePropList = new List<List<SAOOdds>>();
            // allProps is gathered from every prop type without the availability or search
            // filters, while propList holds only the filtered and sorted sections.
            if (myData?.data?.props?.Values != null)
            {
                gamePropList = myData?.data?.props?.Values.ToList();
            }
            foreach (var gameList in gamePropList)
            {
                output.AddRange(gameList);
            }
            playerDataSource.allProps = output;
            playerDataSource.propList = sortedList;
            playerDataSource.oddsCompareGib = oddsCompareGib;
            playerPropsTable.Source = playerDataSource;
            playerPropsTable.ReloadData();
        }
	}
}
