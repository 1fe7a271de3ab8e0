/*
 * Shows a betting-splits screen: a row of sport tabs, a spread/total/moneyline selector, and a
 * scrolling list of game cards. Each card has team colors, logos, names and kickoff time, plus a
 * market view for the chosen bet type. ViewDidLoad builds the controls and starts two background
 * tasks. getData fetches the chosen sport's events and then calls updateData, which rebuilds the
 * cards on the main thread. checkGib reads a remote region map; if the saved state is allowed, a
 * bet slip is attached whose update notifications also redraw the cards. Sport taps refetch data;
 * market taps only redraw from the cached data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Foundation;
using Newtonsoft.Json;
using ObjCRuntime;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    public partial class SAOSplitsView : RGViewController
    {
        public SAOSplitsView()
        {
        }

        /// <summary>
        /// Shared by every instance and used only by checkGib to deserialize the region map with a
        /// camel-case contract resolver.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings =
            new JsonSerializerSettings
            {
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
            };

        /// <summary>
        /// Stays null until checkGib parses the region map. It is passed as-is to the market views
        /// and to openAffiliatePage, so those get null when the map could not be read.
        /// </summary>
        private Dictionary<string, SAOGibObject> oddsCompareGib;

        /// <summary>
        /// Read for the saved "STATE" value and the "SPLITS" visit counter.
        /// </summary>
        protected readonly ISettingsManager SettingsManager = new SettingsManager();

        private UIView header = new UIView();
        private UIImageView header_logo = new UIImageView();
        private UIButton moreButton = new UIButton();
        private UIButton myGamesButton = new UIButton();
        private UIScrollView sportsScroll = new UIScrollView();
        private UIView currentSportSelection = new UIView();
        private List<UIButton> sportsButtons = new List<UIButton>();
        private UIButton closeButton = new UIButton();
        /// <summary>
        /// Created in ViewDidLoad but added to the view hierarchy only when isLegalState is true
        /// after checkGib.
        /// </summary>
        private ZenteTec.PIQBetSlipView betSlipView;
        /// <summary>
        /// Replaced wholesale by getData under dataLock, never mutated in place, and never null
        /// after getData runs.
        /// </summary>
        private List<SAOBookObject> myBookslist = new List<SAOBookObject>();
        private SAOScoresData myData = new SAOScoresData();
        /// <summary>
        /// Guards the swap of myData and myBookslist together with the version check in getData.
        /// </summary>
        private readonly object dataLock = new object();
        /// <summary>
        /// Incremented once per getData call, so only the most recently started fetch may publish
        /// its result.
        /// </summary>
        private int dataRequestVersion;

        private UIButton total = new UIButton();
        private UIButton moneyline = new UIButton();
        private UIButton spread = new UIButton();
        private UIView buttonBG = new UIView();
        /// <summary>
        /// One of "spread", "total" or "moneyline"; updateData picks the market view by exact
        /// string match, and any other value would draw only headers.
        /// </summary>
        private string currentType = "spread";

        private UIScrollView scrollView = new UIScrollView();
        /// <summary>
        /// Token returned by AddObserver; set only when the bet slip is shown, and removed when the
        /// close button is tapped.
        /// </summary>
        private NSObject betListObserver;
        /// <summary>
        /// Written by checkGib on a background task and read on the main thread after it returns;
        /// also decides the 60-point bottom reserve in layout.
        /// </summary>
        private bool isLegalState;

        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        /// <summary>
        /// Repositions everything below the device's safe-area top inset, but only on iOS 11 or
        /// later; earlier systems keep the frames set in ViewDidLoad. Example with width 375 and
        /// top inset 44: the header is 124 high and each segment is (375-22)/3 ≈ 117.67 wide.
        /// Spread sits at x 11, total at ≈128.67 and moneyline at ≈246.33, so total is the middle
        /// segment.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                // Insets come from the first application window, not from this controller's own
                // view.
                UIEdgeInsets insets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
                header.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, insets.Top + 80);
                closeButton.Frame = new CoreGraphics.CGRect(10, insets.Top, 40, 40);
                header_logo.Frame = new CoreGraphics.CGRect(View.Frame.Size.Width / 2 - 225 / 2.0, insets.Top + 2, 225, 36.33);
                moreButton.Frame = new CoreGraphics.CGRect(View.Frame.Size.Width - 50, insets.Top, 40, 40);
                myGamesButton.Frame = new CoreGraphics.CGRect(View.Frame.Size.Width - 90, insets.Top, 40, 40);
                sportsScroll.Frame = new CoreGraphics.CGRect(0, insets.Top + 40, View.Frame.Size.Width, 40);

                buttonBG.Frame = new CoreGraphics.CGRect(10, insets.Top + 88, View.Frame.Size.Width - 20, 30);
                spread.Frame = new CoreGraphics.CGRect(11, insets.Top + 89, (View.Frame.Size.Width - 22) / 3, 28);
                moneyline.Frame = new CoreGraphics.CGRect(11 + ((View.Frame.Size.Width - 22) / 3 * 2), insets.Top + 89, (View.Frame.Size.Width - 20) / 3, 28);
                total.Frame = new CoreGraphics.CGRect(11 + ((View.Frame.Size.Width - 22) / 3), insets.Top + 89, (View.Frame.Size.Width - 20) / 3, 28);

                if (isLegalState)
                {
                    // When the bet slip is shown, 60 extra points at the bottom are left uncovered
                    // by the card list so the slip stays visible.
                    scrollView.Frame = new CoreGraphics.CGRect(0, insets.Top + 126, View.Frame.Size.Width, View.Frame.Size.Height - 126 - insets.Top - insets.Bottom - 60);
                }
                else
                {
                    scrollView.Frame = new CoreGraphics.CGRect(0, insets.Top + 126, View.Frame.Size.Width, View.Frame.Size.Height - 126 - insets.Top - insets.Bottom);
                }
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            // The status bar is set to light again on every appearance, so returning from the
            // presented More or My Games screens restores it.
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();


            // Logs the current sport's lowercase hashtag under a "splits/" path each time the
            // screen becomes visible.
            AppHelper.LogEvent("splits/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "splits/" + DataManager.Manager.PreferredSport.Hashtag.ToLower());
        }

        /// <summary>
        /// Selects a sport by hashtag, case-insensitively, and falls back to the first sport when
        /// nothing matches. It then recolors the tabs and starts a fresh fetch, following the same
        /// steps as a tab tap but without logging.
        /// </summary>
        public void changeSport(String hashtag)
        {
            JallaTra.Core.Models.ISport prevSport = DataManager.Manager.Sports[0];
            for (int i = 0; i < DataManager.Manager.Sports.Count; i++)
            {
                if (DataManager.Manager.Sports[i].Hashtag.ToLower().Equals(hashtag.ToLower()))
                {
                    prevSport = DataManager.Manager.Sports[i];
                    break;
                }
            }
            // The preferred sport is re-fetched by Id through GetSport rather than using the list
            // entry directly.
            DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(prevSport.Id);
            for (int i = 0; i < DataManager.Manager.Sports.Count; i++)
            {
                if ((DataManager.Manager.Sports[i] as Sport).Id == DataManager.Manager.PreferredSport.Id)
                {
                    // The index guard skips sports that have no tab button, such as when this runs
                    // before ViewDidLoad has built them.
                    if (i < sportsButtons.Count)
                    {
                        sportsButtons[i].SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
                        currentSportSelection.Frame = new CoreGraphics.CGRect(sportsButtons[i].Frame.X + 10, 38, sportsButtons[i].Frame.Size.Width - 20, 2);
                    }
                }
                else
                {
                    if (i < sportsButtons.Count)
                    {
                        sportsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
                    }
                }
            }
            // getData blocks while the network call runs, so it is kept off the main thread.
            Task.Run(() =>
            {
                getData();
            });
        }

        /// <summary>
        /// On success this sets both oddsCompareGib and isLegalState. A body containing "error"
        /// anywhere, or any exception during the request or parse, leaves both unchanged.
        /// </summary>
        public void checkGib()
        {

            // This request blocks the calling thread until the remote region file answers or
            // fails. ViewDidLoad calls it from a background task, so the screen is not held up
            // while it waits.
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://assets.example/geotargets/odds-compare.json");
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "GET";
            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (StreamReader streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                {
                    String result = streamReader.ReadToEnd();
                    // The whole response text is searched, so any occurrence of the word "error"
                    // makes the body count as a failure.
                    if (!result.Contains("error"))
                    {
                        oddsCompareGib =
                            JsonConvert.DeserializeObject<Dictionary<string, SAOGibObject>>(result,
                                DefaultSerializerSettings);
                        // The decision combines the downloaded region map with the "STATE" value
                        // stored in settings.
                        isLegalState = AppHelper.isLegalState(oddsCompareGib, SettingsManager.Read<string>("STATE"));
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds every control with provisional frames, which ViewDidLayoutSubviews later replaces
        /// on iOS 11 or later. It then starts the first data fetch and, in parallel, the region
        /// check that decides whether the bet slip appears.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();
            // Counts visits to this screen. For example, a stored 4 becomes 5, is written back and
            // is sent as the "splits" tag value "5".
            Int64 PrevSplitsCount = SettingsManager.Read<Int64>("SPLITS");
            PrevSplitsCount++;
            SettingsManager.Write<Int64>("SPLITS", PrevSplitsCount);
            OneSignalSDK.DotNet.OneSignal.User.AddTag("splits", PrevSplitsCount.ToString());

            View.BackgroundColor = UIColor.White;
            header.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, 60);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);
            // Replaces the button created by the field initializer, so only this instance is wired
            // up and added to the view.
            closeButton = new UIButton();
            closeButton.Frame = new CoreGraphics.CGRect(10, 70, 40, 40);
            closeButton.SetImage(UIImage.FromBundle("back_arrow_white"), UIControlState.Normal);
            closeButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            closeButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            closeButton.TouchUpInside += delegate
            {
                // Each visit builds a new screen, so its bet slip observer goes with it.
                if (betListObserver != null)
                {
                    NSNotificationCenter.DefaultCenter.RemoveObserver(betListObserver);
                }
                DismissModalViewController(true);
            };
            View.AddSubview(closeButton);

            header_logo.Frame = new CoreGraphics.CGRect(View.Frame.Size.Width / 2 - 71, 20, 142, 40);
            header_logo.Image = UIImage.FromBundle("header_logo_2");
            View.AddSubview(header_logo);

            moreButton.SetImage(UIImage.FromBundle("ic_account"), UIControlState.Normal);
            moreButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            moreButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            View.AddSubview(moreButton);
            // More and My Games are presented full screen on top of this controller, so this
            // screen and its observer remain alive underneath.
            moreButton.TouchUpInside += delegate
            {
                MoreViewController moreViewController = new MoreViewController();
                moreViewController.View.BackgroundColor = UIColor.White;
                moreViewController.Title = "More";
                moreViewController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                PresentViewController(moreViewController, true, null);
            };

            myGamesButton.SetImage(UIImage.FromBundle("star_icon"), UIControlState.Normal);
            myGamesButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            myGamesButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            View.AddSubview(myGamesButton);
            myGamesButton.TouchUpInside += delegate
            {
                SAOMyGamesView myGamesViewController = new SAOMyGamesView();
                myGamesViewController.View.BackgroundColor = UIColor.White;
                myGamesViewController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                PresentViewController(myGamesViewController, true, null);
            };

            sportsScroll.Frame = new CoreGraphics.CGRect(0, 20, View.Frame.Size.Width, 40);
            View.AddSubview(sportsScroll);

            currentSportSelection.Frame = new CoreGraphics.CGRect(0, 38, 65, 2);
            currentSportSelection.BackgroundColor = Constants.Color.SAODarkAccent;
            sportsScroll.AddSubview(currentSportSelection);

            // Running x offset for the sport tabs; after the loop it equals the total width of all
            // tabs.
            float i = 0;
            for (int a = 0; a < DataManager.Manager.Sports.Count; a++)
            {
                var sport = (Sport)DataManager.Manager.Sports[a];
                var sportsButton = new UIButton();
                sportsButton.SetTitle(sport.Hashtag, UIControlState.Normal);
                sportsButton.Frame = new CoreGraphics.CGRect(i, 0, 65, 40);
                // Each tab is sized to fit its title and then widened by 20 points. For example, a
                // title that fits in 45 points gives a 65-wide tab, and the next tab starts at x
                // 65.
                sportsButton.SizeToFit();
                sportsButton.Frame = new CoreGraphics.CGRect(i, 0, sportsButton.Frame.Size.Width + 20, 44);
                i += (float)sportsButton.Frame.Size.Width;
                sportsScroll.AddSubview(sportsButton);
                sportsButtons.Add(sportsButton);
                // The preferred sport gets the accent color and a 2-point underline at y 38, inset
                // 10 points from each side of its tab.
                if (sport.Id == DataManager.Manager.PreferredSport.Id)
                {
                    sportsButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
                    currentSportSelection.Frame = new CoreGraphics.CGRect(sportsButton.Frame.X + 10, 38, sportsButton.Frame.Size.Width - 20, 2);
                }
                else
                {
                    sportsButton.SetTitleColor(UIColor.White, UIControlState.Normal);
                }

                // The closure captures this iteration's sport. The recoloring loop indexes
                // sportsButtons by j, which relies on the buttons having been added in the same
                // order as the Sports list.
                sportsButton.TouchUpInside += delegate
                {
                    DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sport.Id);
                    AppHelper.LogEvent("splits/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "splits/" + DataManager.Manager.PreferredSport.Hashtag.ToLower());
                    for (int j = 0; j < DataManager.Manager.Sports.Count; j++)
                    {
                        if ((DataManager.Manager.Sports[j] as Sport).Id == DataManager.Manager.PreferredSport.Id)
                        {
                            sportsButtons[j].SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
                            currentSportSelection.Frame = new CoreGraphics.CGRect(sportsButtons[j].Frame.X + 10, 38, sportsButtons[j].Frame.Size.Width - 20, 2);
                        }
                        else
                        {
                            sportsButtons[j].SetTitleColor(UIColor.White, UIControlState.Normal);
                        }
                    }

                    Task.Run(() =>
                    {
                        getData();
                    });
                };
            }

            // Scrollable width equals the summed tab widths, so tabs beyond the screen edge can be
            // scrolled to.
            sportsScroll.ContentSize = new CoreGraphics.CGSize(i, 40);

            buttonBG.BackgroundColor = Constants.Color.SAOLightGray;
            buttonBG.Frame = new CoreGraphics.CGRect(10, 8, View.Frame.Size.Width - 20, 30);
            buttonBG.Layer.CornerRadius = 15;
            View.AddSubview(buttonBG);

            spread.SetTitle("SPREAD", UIControlState.Normal);
            spread.TitleLabel.Font = UIFont.SystemFontOfSize(13);
            spread.Layer.CornerRadius = 15;
            spread.Layer.MasksToBounds = true;
            spread.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            spread.BackgroundColor = UIColor.White;
            spread.Frame = new CoreGraphics.CGRect(11, 45, (View.Frame.Size.Width - 22) / 3, 30);
            View.AddSubview(spread);

            moneyline.SetTitle("MONEYLINE", UIControlState.Normal);
            moneyline.TitleLabel.Font = UIFont.SystemFontOfSize(13);
            moneyline.Layer.CornerRadius = 15;
            moneyline.Layer.MasksToBounds = true;
            moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            moneyline.BackgroundColor = UIColor.Clear;
            moneyline.Frame = new CoreGraphics.CGRect(11 + (((View.Frame.Size.Width - 22) / 3) * 2), 45, (View.Frame.Size.Width - 20) / 3, 30);
            View.AddSubview(moneyline);

            total.SetTitle("TOTAL", UIControlState.Normal);
            total.TitleLabel.Font = UIFont.SystemFontOfSize(13);
            total.Layer.CornerRadius = 15;
            total.Layer.MasksToBounds = true;
            total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            total.BackgroundColor = UIColor.Clear;
            total.Frame = new CoreGraphics.CGRect(11 + (((View.Frame.Size.Width - 22) / 3)), 45, (View.Frame.Size.Width - 20) / 3, 30);
            View.AddSubview(total);

            // The three market taps only switch the highlight and currentType and redraw from the
            // cached myData; no new fetch is made.
            spread.TouchUpInside += delegate
            {
                spread.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                spread.BackgroundColor = UIColor.White;
                moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                moneyline.BackgroundColor = UIColor.Clear;
                total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                total.BackgroundColor = UIColor.Clear;
                currentType = "spread";
                updateData();
            };

            total.TouchUpInside += delegate
            {
                total.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                total.BackgroundColor = UIColor.White;
                moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                moneyline.BackgroundColor = UIColor.Clear;
                spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                spread.BackgroundColor = UIColor.Clear;
                currentType = "total";
                updateData();
            };
            moneyline.TouchUpInside += delegate
            {
                moneyline.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                moneyline.BackgroundColor = UIColor.White;
                spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                spread.BackgroundColor = UIColor.Clear;
                total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                total.BackgroundColor = UIColor.Clear;
                currentType = "moneyline";
                updateData();
            };

            scrollView.BackgroundColor = Constants.Color.SAOTableBG;
            View.AddSubview(scrollView);
            // Initial fetch for the preferred sport, run off the main thread because getData waits
            // on the network.
            Task.Run(() =>
            {
                getData();
            });

            betSlipView = new ZenteTec.PIQBetSlipView(false);
            // isLegalState is set by checkGib, which runs on a background task; the bet slip is
            // set up on the main thread once it returns. If the region file could not be read, the flag
            // stays false, so the bet slip is hidden and no BETSLIP_UPDATE observer is registered.
            Task.Run(() =>
            {
                checkGib();
                // UIKit changes must happen on the main thread, so the bet slip setup is posted
                // there once the blocking region check has finished.
                BeginInvokeOnMainThread(() =>
                {
                    if (!isLegalState)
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

                        // Any BETSLIP_UPDATE notification triggers a full card redraw.
                        betListObserver = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("BETSLIP_UPDATE"),
                            (NSNotification obj) =>
                            {
                                BeginInvokeOnMainThread(() =>
                                {
                                    updateData();
                                });
                            });
                    }
                    // Re-runs layout so the card list picks up the 60-point bottom reserve now
                    // that isLegalState is known.
                    ViewDidLayoutSubviews();
                });
            });
        }

        /// <summary>
        /// Delegates to a newly created odds-compare widget, passing the current region map along
        /// with the book name, odds and side.
        /// </summary>
        private void openAffiliatePage(string bookname, SAOOdds theseOdds = null, String side = null)
        {
            SAOOddsCompareWidgetView oddsCompareWidgetView = new SAOOddsCompareWidgetView();
            oddsCompareWidgetView.openAffiliatePage(bookname, oddsCompareGib, theseOdds, side);
        }

        /// <summary>
        /// Redraws the whole card list on the main thread from myData, myBookslist and currentType.
        /// If myData or its data list is null, the existing cards stay as they are. Each card is
        /// 238 high: a 68-point header, a 10-point white strip and a 160-point market view. Cards
        /// are spaced 248 apart starting at 10, so three games sit at 10, 258 and 506, and the
        /// content height ends at 754.
        /// </summary>
        public void updateData()
        {
            BeginInvokeOnMainThread(() =>
            {
                // Used only as a builder for the market views; it is constructed with null.
                SAOMatchupsTrends saoMatchupsTrends = new SAOMatchupsTrends(null);
                float startoffset = 10;
                if (myData != null && myData.data != null && myData.data != null)
                {
                    // All old cards are removed first, so repeated calls never stack duplicates.
                    foreach (var view in scrollView.Subviews)
                    {
                        view.RemoveFromSuperview();
                    }

                    // Cards are 20 points narrower than the list, giving the 10-point side
                    // margins; the list's full height is passed to the market builders.
                    var thisSize = new CoreGraphics.CGSize(scrollView.Frame.Size.Width - 20, scrollView.Frame.Size.Height);
                    foreach (var thisGame in myData.data)
                    {
                        UIView newView = new UIView();
                        UIView gameHeader = getGameHeader(thisGame, thisSize);
                        gameHeader.Frame = new CoreGraphics.CGRect(0, 0, thisSize.Width, 68);
                        newView.AddSubview(gameHeader);
                        UIView HeaderSeparator = new UIView();
                        HeaderSeparator.Frame = new CoreGraphics.CGRect(0, 68, thisSize.Width, 10);
                        HeaderSeparator.BackgroundColor = UIColor.White;
                        newView.AddSubview(HeaderSeparator);

                        UIView topSeparator = new UIView();
                        // A half-point gray line drawn over the top edge of the white strip,
                        // separating header from market view.
                        topSeparator.Frame = new CoreGraphics.CGRect(0, 68, thisSize.Width, 0.5);
                        topSeparator.BackgroundColor = Constants.Color.SAOMediumGray;
                        newView.AddSubview(topSeparator);
                        if (currentType.Equals("spread"))
                        {
                            var spreadView = saoMatchupsTrends.getSpreadView(thisSize, thisGame, myBookslist, oddsCompareGib);
                            spreadView.Frame = new CoreGraphics.CGRect(0, 78, thisSize.Width, 160);
                            spreadView.BackgroundColor = UIColor.White;
                            newView.AddSubview(spreadView);
                        }
                        else if (currentType.Equals("total"))
                        {
                            var totalView = saoMatchupsTrends.getTotalView(thisSize, thisGame, myBookslist, oddsCompareGib);
                            totalView.Frame = new CoreGraphics.CGRect(0, 78, thisSize.Width, 160);
                            totalView.BackgroundColor = UIColor.White;
                            newView.AddSubview(totalView);
                        }
                        else if (currentType.Equals("moneyline"))
                        {
                            var moneylineView = saoMatchupsTrends.getMoneylineView(thisSize, thisGame, myBookslist, oddsCompareGib);
                            moneylineView.Frame = new CoreGraphics.CGRect(0, 78, thisSize.Width, 160);
                            moneylineView.BackgroundColor = UIColor.White;
                            newView.AddSubview(moneylineView);
                        }
                        newView.Frame = new CoreGraphics.CGRect(10, startoffset, thisSize.Width, 238);
                        newView.Layer.MasksToBounds = true;
                        newView.Layer.CornerRadius = 5;

                        scrollView.AddSubview(newView);
                        startoffset += 248;
                    }
                    // Content height ends 10 points below the last card, since startoffset already
                    // includes the 10-point gap.
                    scrollView.ContentSize = new CoreGraphics.CGSize(scrollView.Frame.Size.Width, startoffset);
                }
            });
        }

        /// <summary>
        /// Builds the 68-point card header. Slanted color shapes from the away team's colors sit at
        /// the left edge and from the home team's colors at the right. Logos and team names are
        /// placed inward from those, and the kickoff date and time are centered. Any missing team,
        /// color, logo or date falls back to defaults or blanks instead of failing.
        /// </summary>
        public UIView getGameHeader(SAOGame thisGame, CoreGraphics.CGSize size)
        {
            UIImageView away_logo = new UIImageView();
            UIImageView home_logo = new UIImageView();
            UILabel homeTeamText = new UILabel();
            UILabel awayTeamText = new UILabel();
            UILabel vsText = new UILabel();
            UIView gameView = new UIView();
            gameView.BackgroundColor = UIColor.White;
            gameView.Frame = new CoreGraphics.CGRect(0, 0, size.Width, 68);

            CoreGraphics.CGPoint firstPointFirstPath = new CoreGraphics.CGPoint(0, 0);
            CoreGraphics.CGPoint secondPointFirstPath = new CoreGraphics.CGPoint(46, 0);
            CoreGraphics.CGPoint thirdPointFirstPath = new CoreGraphics.CGPoint(0, 88);
            CoreGraphics.CGPoint fourthPointFirstPath = new CoreGraphics.CGPoint(0, 88);
            // Team colors are hex strings; a null primary falls back to SAOTeam1 and a null
            // secondary to SAOTeam1Secondary, for both teams.
            var firstShape = new CustomShapeView(firstPointFirstPath, secondPointFirstPath, thirdPointFirstPath, fourthPointFirstPath, thisGame?.away?.colors?.primary != null ? UIColor.Clear.FromHexString(thisGame?.away?.colors?.primary) : Constants.Color.SAOTeam1, false);

            CoreGraphics.CGPoint firstPointSecondPath = new CoreGraphics.CGPoint(48, 0);
            CoreGraphics.CGPoint secondPointSecondPath = new CoreGraphics.CGPoint(54, 0);
            CoreGraphics.CGPoint thirdPointSecondPath = new CoreGraphics.CGPoint(8, 88);
            CoreGraphics.CGPoint fourthPointSecondPath = new CoreGraphics.CGPoint(2, 88);
            var secondShape = new CustomShapeView(firstPointSecondPath, secondPointSecondPath, thirdPointSecondPath, fourthPointSecondPath, thisGame?.away?.colors?.secondary != null ? UIColor.Clear.FromHexString(thisGame?.away?.colors?.secondary) : Constants.Color.SAOTeam1Secondary);

            firstShape.Frame = new CoreGraphics.CGRect(0, 0, 34, 44);
            secondShape.Frame = new CoreGraphics.CGRect(0, 0, 47, 44);
            gameView.AddSubview(firstShape);
            gameView.AddSubview(secondShape);

            CoreGraphics.CGPoint firstPointhirdPath = new CoreGraphics.CGPoint(0, 0);
            CoreGraphics.CGPoint secondPointhirdPath = new CoreGraphics.CGPoint(46, 0);
            CoreGraphics.CGPoint thirdPointhirdPath = new CoreGraphics.CGPoint(46, 88);
            CoreGraphics.CGPoint fourthPointhirdPath = new CoreGraphics.CGPoint(46, 88);
            var firstShape2 = new CustomShapeView(firstPointhirdPath, secondPointhirdPath, thirdPointhirdPath, fourthPointhirdPath, thisGame?.home?.colors?.primary != null ? UIColor.Clear.FromHexString(thisGame?.home?.colors?.primary) : Constants.Color.SAOTeam1, false);

            CoreGraphics.CGPoint firstPointFourthPath = new CoreGraphics.CGPoint(0, 0);
            CoreGraphics.CGPoint secondPointFourthPath = new CoreGraphics.CGPoint(6, 0);
            CoreGraphics.CGPoint thirdPointFourthPath = new CoreGraphics.CGPoint(52, 88);
            CoreGraphics.CGPoint fourthPointFourthPath = new CoreGraphics.CGPoint(46, 88);
            var secondShape2 = new CustomShapeView(firstPointFourthPath, secondPointFourthPath, thirdPointFourthPath, fourthPointFourthPath, thisGame?.home?.colors?.secondary != null ? UIColor.Clear.FromHexString(thisGame?.home?.colors?.secondary) : Constants.Color.SAOTeam1Secondary, false, true);

            // The home shapes are placed from the right edge, mirroring the away shapes on the
            // left.
            firstShape2.Frame = new CoreGraphics.CGRect(gameView.Frame.Size.Width - 46, 0, 34, 44);
            secondShape2.Frame = new CoreGraphics.CGRect(gameView.Frame.Size.Width - 54, 0, 47, 44);
            gameView.AddSubview(firstShape2);
            gameView.AddSubview(secondShape2);

            // Logos are added only when both teams have a logo URL; if either is missing, neither
            // logo is shown.
            if (thisGame?.away?.logo != null)
            {
                if (thisGame?.home?.logo != null)
                {
                    // Looks up a cached image by exact URL match. On a miss the view gets an empty
                    // image and getTeamData is started in the background with the image view, so
                    // the logo can appear later.
                    var teamdata = SAOImageManager.Instance.allTeamImages.Where(tu => tu.teamurl.Equals(thisGame.home.logo)).ToList();
                    if (teamdata.Count > 0)
                    {
                        home_logo.Image = teamdata[0].image;
                    }
                    else
                    {
                        home_logo.Image = new UIImage();
                        Task.Run(() =>
                        {
                            SAOImageManager.Instance.getTeamData(thisGame.home.logo, home_logo);
                        });
                    }
                    teamdata = SAOImageManager.Instance.allTeamImages.Where(tu => tu.teamurl.Equals(thisGame.away.logo)).ToList();
                    if (teamdata.Count > 0)
                    {
                        away_logo.Image = teamdata[0].image;
                    }
                    else
                    {
                        away_logo.Image = new UIImage();
                        Task.Run(() =>
                        {
                            SAOImageManager.Instance.getTeamData(thisGame.away.logo, away_logo);
                        });
                    }

                    away_logo.Frame = new CoreGraphics.CGRect(15, 16, 36, 36);
                    home_logo.Frame = new CoreGraphics.CGRect(gameView.Frame.Size.Width - 51, 16, 36, 36);
                    gameView.AddSubview(home_logo);
                    gameView.AddSubview(away_logo);
                }
            }

            awayTeamText.Text = thisGame?.away?.mascot;
            awayTeamText.TextColor = Constants.Color.EBDarkText;
            awayTeamText.TextAlignment = UITextAlignment.Left;
            awayTeamText.Font = UIFont.BoldSystemFontOfSize(14);
            awayTeamText.Lines = 2;
            gameView.AddSubview(awayTeamText);

            homeTeamText.Text = thisGame?.home?.mascot;
            homeTeamText.TextColor = Constants.Color.EBDarkText;
            homeTeamText.TextAlignment = UITextAlignment.Right;
            homeTeamText.Font = UIFont.BoldSystemFontOfSize(14);
            homeTeamText.Lines = 2;
            gameView.AddSubview(homeTeamText);

            // College football and college basketball show the city instead of the mascot; every
            // other sport shows the mascot.
            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
            {
                awayTeamText.Text = thisGame?.away?.city == null ? "" : thisGame?.away?.city;
                homeTeamText.Text = thisGame?.home?.city == null ? "" : thisGame?.home?.city;
            }
            else
            {
                awayTeamText.Text = thisGame?.away?.mascot;
                homeTeamText.Text = thisGame?.home?.mascot;
            }

            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
            {

                // For college sports a rank is prefixed in parentheses, so rank 5 gives "(5) "
                // before the city. When the city is null the label is empty even if a rank exists.
                var awayrank = thisGame?.away?.rank != null ? "(" + thisGame?.away?.rank + ") " : "";
                var homerank = thisGame?.home?.rank != null ? "(" + thisGame?.home?.rank + ") " : "";
                awayTeamText.Text = thisGame?.away?.city == null ? "" : awayrank + thisGame?.away?.city;
                homeTeamText.Text = thisGame?.home?.city == null ? "" : homerank + thisGame?.home?.city;
            }

            awayTeamText.Frame = new CoreGraphics.CGRect(61, 14, 100, 40);
            homeTeamText.Frame = new CoreGraphics.CGRect(gameView.Frame.Size.Width - 161, 14, 100, 40);
            vsText.Text = "";
            vsText.Frame = new CoreGraphics.CGRect(gameView.Frame.Size.Width / 2 - 30, 20, 60, 30);
            vsText.TextColor = Constants.Color.EBDarkText;
            vsText.TextAlignment = UITextAlignment.Center;
            vsText.Font = UIFont.SystemFontOfSize(12);
            vsText.Lines = 2;
            gameView.AddSubview(vsText);

            // The date is a Unix timestamp. It is shown on two lines: the month and a two-digit
            // day, then the hour and minutes with AM or PM.
            if (thisGame?.date != null)
            {
                var gameStart = AppHelper.UnixTimeStampToDateTime(thisGame.date);
                vsText.Text = gameStart.ToString("M/dd") + "\n" + gameStart.ToString("h:mm tt");
            }
            else
            {
                vsText.Text = "";
            }

            return gameView;
        }

        /// <summary>
        /// Fetches events for the preferred sport and blocks the calling thread until they arrive,
        /// so it must not run on the main thread. Each call takes a new version number, and a
        /// result is kept only if no newer call has started. For example, tapping one sport and
        /// then another quickly yields versions 1 and 2; if version 1 finishes last, it is dropped.
        /// </summary>
        private void getData()
        {
            // The request date is UTC shifted back 10 hours, so the day changes at 10:00 UTC; at
            // 05:00 UTC the previous day's events are requested.
            DateTime currentDate = DateTime.UtcNow.AddHours(-10);
            int version = System.Threading.Interlocked.Increment(ref dataRequestVersion);
            Task<SAOScoresData> doTheScoresTask = Task.Run(() =>
            {
                return DataManager.Manager.getSAOScores("sports/" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/events", currentDate.ToString("yyyy-MM-dd"), DataManager.Manager.PreferredSport.Id);
            });
            // Waiting on Result blocks this thread, and a failure in getSAOScores is rethrown here
            // as an AggregateException.
            SAOScoresData result = doTheScoresTask.Result;
            lock (dataLock)
            {
                if (version != dataRequestVersion)
                {
                    return;
                }
                myData = result;
                // Books come from the app delegate's loaded data; a missing list becomes an empty
                // one, so market builders never receive null.
                myBookslist = (UIApplication.SharedApplication?.Delegate as AppDelegate).myBooksData?.data;
                if (myBookslist == null)
                {
                    myBookslist = new List<SAOBookObject>();
                }
            }
            // Called outside the lock; updateData posts its own work to the main thread and reads
            // whatever data is current when it runs.
            updateData();
        }
    }
}
