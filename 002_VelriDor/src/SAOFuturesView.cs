/*
 * Shows futures odds for the preferred sport on one screen. The screen has a header with close,
 * account and favorites buttons, a horizontally scrolling row of sport buttons, a bet type
 * selector and a table. ViewDidLoad starts two background jobs. checkGib fetches region data into
 * oddsCompareGib. getData fetches futures, keeps only the newest answer and hands it to
 * setupFutures, which rebuilds the table source on the main thread. A sport tap, changeSport or a
 * bet type choice runs getData again. The bet slip is added only after checkGib ends and the
 * region check passes. showOdds relies on oddsView, which ViewDidAppear creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZenteTec;
using JallaTra.Core.Models;
using JallaTra.Core.Data;
using UIKit;

namespace VelriDor
{
    /// <summary>
    /// Builds its subviews in code. Fixed frames are set in ViewDidLoad, and ViewDidLayoutSubviews
    /// moves them below the safe area on iOS 11 and later.
    /// </summary>
    public class SAOFuturesView : RGViewController
    {
	    UIView header = new UIView();
	    UIView futures_header = new UIView();
        UIButton closeButton = new UIButton();
	    UIImageView header_logo = new UIImageView();
	    UIButton moreButton = new UIButton();
        UIScrollView sportsScroll = new UIScrollView();
        UIView currentSportSelection = new UIView();
        List<UIButton> sportsButtons = new List<UIButton>();
	    UIView line = new UIView();
        UIView horizontal_line = new UIView();
        UIView horizontal_line2 = new UIView();
        UIView horizontal_line3 = new UIView();
        /// <summary>
        /// Replaced by each getData call whose request is still the newest. The bet type sheet
        /// reads its keys to build its actions, and setupFutures reads its groups.
        /// </summary>
        SAOFuturesRootObject futuresData = new SAOFuturesRootObject();
        /// <summary>
        /// Request counter that getData increments atomically. A fetch stores its result only if
        /// its number still equals this value when the fetch returns.
        /// </summary>
        int dataRequest;
	    UILabel betpercent = new UILabel();
	    UILabel games_label = new UILabel();
	    UIView vertline3 = new UIView();
	    UIView vertline4 = new UIView();
	    UIButton myGamesButton = new UIButton();
	    UIImageView arrow_down = new UIImageView();
        /// <summary>
        /// Falls back to an empty list when the app delegate has no book data.
        /// </summary>
        List<SAOBookObject> myBookslist = new List<SAOBookObject>();
        UIButton futures_selection = new UIButton();
	    UIView futuresView = new UIView();
        protected readonly ISettingsManager SettingsManager = new SettingsManager();
        /// <summary>
        /// checkGib assigns true here when the fetched dictionary passes the widget's region check.
        /// The bet slip decision in ViewDidLoad calls AppHelper.isLegalState instead.
        /// </summary>
        bool isLegalState = true;
        /// <summary>
        /// Stays null until checkGib deserializes a response. It is passed to the odds widget, to
        /// the affiliate page helper and to the region check that decides whether the bet slip is
        /// shown.
        /// </summary>
        public Dictionary<string, SAOGibObject> oddsCompareGib;
        /// <summary>
        /// Shared by every instance. It resolves property names in camel case when checkGib
        /// deserializes the region JSON.
        /// </summary>
        static Newtonsoft.Json.JsonSerializerSettings DefaultSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        public SAOFuturesView()
        {
        }

	    UITableView futuresTable = new UITableView();
        /// <summary>
        /// Null until ViewDidAppear first runs, so showOdds must not be called before then.
        /// </summary>
        public SAOFuturesWidgetView oddsView;
        private SAOFuturesTableDataSource dataSource;
        private PIQBetSlipView betSlipView;
        private Foundation.NSObject betListObserver;

	    public override UIStatusBarStyle PreferredStatusBarStyle()
	    {
		    return (UIStatusBarStyle.LightContent);
	    }

	    /// <summary>
	    /// Runs only on iOS 11 and later. Earlier systems keep the frames from ViewDidLoad. With a
	    /// top inset of 44, the header becomes 124 tall, the sport row sits at y 84 and futuresView
	    /// starts at y 124. futuresView's height subtracts both insets and the 80-point header. The
	    /// table starts 40 points down so futures_header and the bet type button stay visible above
	    /// it.
	    /// </summary>
	    public override void ViewDidLayoutSubviews()
	    {
		    base.ViewDidLayoutSubviews();
		    if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
		    {
			    // Insets come from the application's first window, not from this view.
			    UIEdgeInsets padding = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
			    header.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, padding.Top + 80);
			    header_logo.Frame = new CoreGraphics.CGRect(View.Frame.Size.Width / 2 - 225f / 2, padding.Top + 2, 225f, 36.33f);
			    moreButton.Frame = new CoreGraphics.CGRect(View.Frame.Size.Width - 50, padding.Top, 40, 40);
			    myGamesButton.Frame = new CoreGraphics.CGRect(View.Frame.Size.Width - 90, padding.Top, 40, 40);
			    closeButton.Frame = new CoreGraphics.CGRect(10, padding.Top, 40, 40);
			    sportsScroll.Frame = new CoreGraphics.CGRect(0, padding.Top + 40, View.Frame.Size.Width, 40);
			    horizontal_line3.Frame = new CoreGraphics.CGRect(0, padding.Top + 40 + 40 + 45, View.Frame.Size.Width, 1);
			    futuresView.Frame = new CoreGraphics.CGRect(0, padding.Top + 80, View.Frame.Size.Width, View.Frame.Size.Height - padding.Top - padding.Bottom - 80);
			    futuresTable.Frame = new CoreGraphics.CGRect(0, 40, futuresView.Frame.Size.Width, futuresView.Frame.Size.Height - 40);
		    }
	    }
        /// <summary>
        /// Fills the widget with one future and the user's books, then reveals it. The height
        /// passed is the view height minus 70, while the widget's frame is 90 shorter than the
        /// view.
        /// </summary>
        public void showOdds(SAOOdds future, List<SAOBookObject> books)
        {
            oddsView.getFuturesWidgetUI(future, books, (float)View.Frame.Size.Width, (float)View.Frame.Size.Height -70, oddsCompareGib);
            oddsView.view.Hidden = false;
        }
	    public override void ViewDidAppear(bool animated)
	    {
		    base.ViewDidAppear(animated);
		    UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
		    SetNeedsStatusBarAppearanceUpdate();
            AppHelper.LogEvent("oddscompare/"+DataManager.Manager.PreferredSport.Hashtag.ToLower(), "oddscompare/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), null, null);
            // A new widget is built, framed and added hidden on every appearance. showOdds fills
            // and reveals the most recently created one.
            oddsView = new SAOFuturesWidgetView((float)View.Frame.Size.Width, (float)View.Frame.Size.Height - 90);
            oddsView.view.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, View.Frame.Size.Height - 90);
            View.AddSubview(oddsView.view);
            oddsView.view.Hidden = true;
            
	    }
        /// <summary>
        /// Hashtags are matched case-insensitively, so "NFL" selects a sport whose hashtag is
        /// "nfl". If nothing matches, the first sport in the list is used, so the list must not be
        /// empty. The chosen sport is then looked up again by Id before it becomes the preferred
        /// sport.
        /// </summary>
        public void changeSport(string hashtag)
        {
	        ISport sport = DataManager.Manager.Sports[0];
            for (int i = 0; i < DataManager.Manager.Sports.Count; i++)
            {
				ISport candidate = DataManager.Manager.Sports[i];
				if(candidate.Hashtag.ToLower().Equals(hashtag.ToLower())){
					sport = candidate;
					break;
				}
            }
            DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sport.Id);
	        // Buttons are paired with sports by index, which holds because ViewDidLoad adds one
	        // button per sport in list order. The bound on both counts stops indexing past the
	        // buttons if there are more sports.
	        for (int i = 0; i < DataManager.Manager.Sports.Count && i < sportsButtons.Count; i++)
	        {
		        if (DataManager.Manager.Sports[i].Id == DataManager.Manager.PreferredSport.Id)
		        {
			        sportsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
			        // This places the indicator at y 36 with height 4 under the selected button,
			        // inset 10 points on each side. ViewDidLoad first draws it at y 38 with height
			        // 2.
			        currentSportSelection.Frame = new CoreGraphics.CGRect(sportsButtons[i].Frame.X + 10, 36,
				        sportsButtons[i].Frame.Size.Width - 20, 4);
		        }
		        else
		        {
			        sportsButtons[i].SetTitleColor(UIColor.Clear.FromHexString("ffffff", .8f), UIControlState.Normal);
		        }
	        }

	        BeginInvokeOnMainThread(() =>
	        {
	        });
	        // getData waits on its fetch, so it runs on a worker thread to keep the main thread
	        // free.
	        Task.Run(() =>
	        {
		        getData();
	        });
        }

        /// <summary>
        /// Performs a synchronous GET and blocks its thread until the whole body is read. A body
        /// containing "error" anywhere is ignored. Any thrown exception is caught, which leaves
        /// oddsCompareGib as it was, null on the first run. ViewDidLoad runs this on a background
        /// task.
        /// </summary>
        public void checkGib()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://geotargets.example/odds-compare.json");
            request.ContentType = "application/json";
            request.Method = "GET";
            try
            {
                using (System.IO.StreamReader reader = new System.IO.StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
                {
                    var result = reader.ReadToEnd();
                    // A plain substring test, so the word "error" appearing inside any value also
                    // skips deserialization.
                    if (!result.Contains("error"))
                    {
                        oddsCompareGib = JsonConvert.DeserializeObject<Dictionary<string, SAOGibObject>>(result, DefaultSerializerSettings);
                        if (oddsCompareGib != null && new SAOOddsCompareWidgetView().isLegalState(oddsCompareGib))
                        {
                            isLegalState = true;
                        }
                    }
                }
            }
            catch (Exception exp)
            {

            }
        }

	    public override void ViewDidLoad()
	    {
		    base.ViewDidLoad();
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();

            // Runs on a background task; the region check further down waits for it, because it
            // depends on the oddsCompareGib it fills.
            Task gibTask = Task.Run(() => checkGib());
            View.BackgroundColor = UIColor.White;

            // Initial frames assume a 20-point status bar. ViewDidLayoutSubviews replaces them on
            // iOS 11 and later.
            header.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, 60);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
		    View.AddSubview(header);
            closeButton = new UIButton();
            closeButton.Frame = new CoreGraphics.CGRect(10, 70, 40, 40);
            closeButton.SetImage(UIImage.FromBundle("back_arrow_white"), UIControlState.Normal);
            closeButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            closeButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            closeButton.TouchUpInside += (sender, e) =>
            {
                // Closes this screen as a modal, which assumes it was presented that way.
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
		    moreButton.TouchUpInside += (sender, e) =>
		    {
			    MoreViewController viewController = new MoreViewController();
			    viewController.View.BackgroundColor = UIColor.White;
			    viewController.Title = "More";
			    viewController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
			    PresentViewController(viewController, true, null);
		    };
		    myGamesButton.SetImage(UIImage.FromBundle("star_icon"), UIControlState.Normal);
		    myGamesButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
		    myGamesButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
		    View.AddSubview(myGamesButton);
		    myGamesButton.TouchUpInside += (sender, e) =>
		    {
			    SAOMyGamesView viewController = new SAOMyGamesView(false, null, null, false);
			    viewController.View.BackgroundColor = UIColor.White;
			    viewController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
			    PresentViewController(viewController, true, null);
		    };
            sportsScroll.Frame = new CoreGraphics.CGRect(0, 20, View.Frame.Size.Width, 40);
            View.AddSubview(sportsScroll);
            currentSportSelection.Frame = new CoreGraphics.CGRect(0, 36, 65, 4);
            currentSportSelection.BackgroundColor = UIColor.White;
            sportsScroll.AddSubview(currentSportSelection);
            // Running x position where the next sport button starts. After the loop it equals the
            // total button width and becomes the scroll content width. Widths of 60 and 75 place
            // the second button at x 60 and give a content width of 135.
            float x = 0;
            for (int i = 0; i < DataManager.Manager.Sports.Count; i++)
            {
                // Each iteration has its own sport variable, so each tap handler below captures
                // the sport of its own button.
                Sport sport = DataManager.Manager.Sports[i] as Sport;

                UIButton sportButton = new UIButton();
                sportButton.SetTitle(sport.Hashtag, UIControlState.Normal);
                sportButton.Frame = new CoreGraphics.CGRect(x, 0, 65, 40);
                // The button is sized to fit its title, then widened by 20 points of padding and
                // made 44 tall inside the 40-point row.
                sportButton.SizeToFit();
                sportButton.Frame = new CoreGraphics.CGRect(x, 0, sportButton.Frame.Size.Width + 20, 44);
                x += (float)sportButton.Frame.Size.Width;
                sportsScroll.AddSubview(sportButton);
                sportsButtons.Add(sportButton);
                if (sport.Id == DataManager.Manager.PreferredSport.Id)
                {
                    sportButton.SetTitleColor(UIColor.White, UIControlState.Normal);
                    currentSportSelection.Frame = new CoreGraphics.CGRect(sportButton.Frame.X + 10, 38,
                        sportButton.Frame.Size.Width - 20, 2);
                }
                else
                {
                    sportButton.SetTitleColor(UIColor.Clear.FromHexString("ffffff", .8f), UIControlState.Normal);
                }

                // Makes this sport the preferred one, logs the view and recolors every button,
                // with the matching one white and the others 80% white. It then moves the
                // indicator and refetches futures in the background.
                sportButton.TouchUpInside += (sender, e) =>
                {
                    DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sport.Id);
                    AppHelper.LogEvent("oddscompare/"+DataManager.Manager.PreferredSport.Hashtag.ToLower(), "oddscompare/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), null, null);
                    for (int b = 0; b < DataManager.Manager.Sports.Count; b++)
                    {
                        if (DataManager.Manager.Sports[b].Id == DataManager.Manager.PreferredSport.Id)
                        {
                            sportsButtons[b].SetTitleColor(UIColor.White, UIControlState.Normal);
                            currentSportSelection.Frame = new CoreGraphics.CGRect(sportsButtons[b].Frame.X + 10, 36,
                                sportsButtons[b].Frame.Size.Width - 20, 4);
                        }
                        else
                        {
                            sportsButtons[b].SetTitleColor(UIColor.Clear.FromHexString("ffffff", .8f), UIControlState.Normal);
                        }
                    }

                    BeginInvokeOnMainThread(() =>
                    {
                    });
                    Task.Run(() =>
                    {
                        getData();
                    });
                };
            }
		    // Content width is the summed button widths, so the row scrolls horizontally when the
		    // buttons are wider than the screen.
		    sportsScroll.ContentSize = new CoreGraphics.CGSize(x, 40);
            futures_header.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, 40);
            futures_header.BackgroundColor = Constants.Color.SAOHeaderBG;
            futuresView.AddSubview(futures_header);
            futuresView.BackgroundColor = UIColor.White;
            View.AddSubview(futuresView);
            futuresTable.BackgroundColor = UIColor.White;
            futuresView.AddSubview(futuresTable);
            arrow_down = new UIImageView();
            arrow_down.Image = UIImage.FromBundle("arrow_down_green");
            arrow_down.Frame = new CoreGraphics.CGRect(View.Frame.Size.Width - 30, 10, 20, 20);
            futuresView.AddSubview(arrow_down);
            futures_selection.TitleLabel.Font = UIFont.SystemFontOfSize(13);
            futures_selection.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            futures_selection.SetTitle("Bet Type:", UIControlState.Normal);
            futures_selection.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            futures_selection.Frame = new CoreGraphics.CGRect(10, 0, View.Frame.Size.Width - 20, 40);
            futuresView.AddSubview(futures_selection);
            // Adds one action per futures group, titled with the key in upper case. Choosing one
            // fetches again and shows that group. When no futures are loaded, only Cancel is
            // offered.
            futures_selection.TouchUpInside += (sender, e) =>
            {
                UIAlertController actionSheetAlert = UIAlertController.Create("Select Bet Type", "", UIAlertControllerStyle.ActionSheet);
                actionSheetAlert.View.TintColor = Constants.Color.SAOLightAccent;
                if (futuresData?.data?.futures?.ToList() != null)
                {
                    foreach (var prop in futuresData.data.futures.ToList())
                    {
                        actionSheetAlert.AddAction(UIAlertAction.Create(prop.Key.ToUpper(), UIAlertActionStyle.Default, (action) =>
                        {
                            BeginInvokeOnMainThread(() =>
                            {
                            });
                            Task.Run(() =>
                            {
                                // The key is captured per action and passed through getData to
                                // setupFutures, which keeps it only if the new data still contains
                                // it.
                                getData(prop.Key);
                            });
                        }));
                    }
                }
                actionSheetAlert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, (action) => Console.WriteLine("Cancel button pressed.")));

                // On iPad an action sheet is shown as a popover and needs an anchor, so it is
                // attached to the root view.
                var popPresenter = actionSheetAlert.PopoverPresentationController;
                if (popPresenter != null)
                {
                    popPresenter.SourceView = View;
                    popPresenter.PermittedArrowDirections = UIPopoverArrowDirection.Up;
                }
                PresentViewController(actionSheetAlert, true, null);
            };

            BeginInvokeOnMainThread(() =>
            {
            });
            // First fetch for the preferred sport. It starts after the buttons exist so
            // setupFutures has the table to fill.
            Task.Run(() =>
            {
                getData();
            });
	        // This check reads oddsCompareGib, so checkGib must have finished first; that is why
	        // it runs on the main thread once the background checkGib task completes. If the request failed, the
	        // dictionary is still null at this point. When the region is not allowed, the callback
	        // returns here, betSlipView stays null and no bet slip is added.
	        gibTask.ContinueWith(t => BeginInvokeOnMainThread(() =>
	        {
	        // Compares the fetched region data with the state stored under "STATE" in settings.
	        // The bet slip is built only when this passes.
	        if (!AppHelper.isLegalState(oddsCompareGib, SettingsManager.Read<string>("STATE")))
	        {
		        return;
	        }
            // Child controller containment in order: add the child, add its view, then notify it.
            // The bet slip is then refreshed, given a shadow and raised above the table.
            betSlipView = new PIQBetSlipView(false);
            this.AddChildViewController(betSlipView);
            this.View.AddSubview(betSlipView.View);
            betSlipView.DidMoveToParentViewController(this);
            betSlipView.updateBetslip();
            betSlipView.SetupShadow();
            this.View.BringSubviewToFront(betSlipView.View);
	        }));

        }
	    /// <summary>
	    /// A fresh widget instance does the work, so only the bet name, oddsCompareGib and the
	    /// optional odds and side are passed along.
	    /// </summary>
	    void openAffiliatePage(string bookname, SAOOdds theseOdds = null, string side = null)
	    {
		    SAOOddsCompareWidgetView widget = new SAOOddsCompareWidgetView();
		    widget.openAffiliatePage(bookname, oddsCompareGib, theseOdds, side);
	    }
        /// <summary>
        /// Blocks on the fetch's result, so callers run it off the main thread. The path is built
        /// from the lower-cased hashtag of the preferred sport at fetch time, for example
        /// "sports/nfl/futures". futuresKey is passed through untouched to setupFutures.
        /// </summary>
        private void getData(string futuresKey = null)
        {
            // Only the latest request keeps its answer, so a slower earlier one cannot show the
            // futures of a sport that is no longer selected.
            int request = System.Threading.Interlocked.Increment(ref dataRequest);
            Task<SAOFuturesRootObject> task = Task.Run(() => DataManager.Manager.getSAOFuturesOdds("sports/" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/futures"));
            SAOFuturesRootObject result = task.Result;
            // A newer call has incremented the counter in the meantime, so this older result is
            // dropped and the table is left for the newer call.
            if (request != dataRequest)
            {
                return;
            }
            futuresData = result;
            myBookslist = ((UIApplication.SharedApplication?.Delegate as AppDelegate).myBooksData?.data);
            if (myBookslist == null)
            {
                myBookslist = new List<SAOBookObject>();
            }
            setupFutures(futuresKey);
        }

        /// <summary>
        /// Builds a new data source each time and assigns it on the main thread. With a matching
        /// futuresKey, that group is shown. Otherwise the first group in the dictionary's
        /// enumeration order is shown. With no groups, the table is empty and the bet type title is
        /// left unchanged.
        /// </summary>
        private void setupFutures(string futuresKey = null)
        {
            try
            {
                BeginInvokeOnMainThread(() =>
                {
                    dataSource = new SAOFuturesTableDataSource(this);
                    var futuresList = new List<SAOOdds>();
                    if (futuresData?.data?.futures != null && futuresData.data.futures.Count > 0)
                    {
						if (futuresKey != null && futuresData?.data?.futures?.ContainsKey(futuresKey) == true)
						{
							futuresList = futuresData.data.futures[futuresKey];
							futures_selection.SetTitle("Bet Type: " + futuresKey.ToUpper(), UIControlState.Normal);
						}
						else
						{
							// Fallback when no key was given or the new data lacks it. The first
							// group's key is also written into the bet type title.
							futuresList = futuresData?.data?.futures?.ToList()[0].Value;
						    futures_selection.SetTitle("Bet Type: " + futuresData?.data?.futures?.ToList()[0].Key.ToUpper(), UIControlState.Normal);
                        }
                    }
                    dataSource.futuresList = futuresList;
                    // Read directly from the app delegate, so unlike myBookslist this can be null.
                    dataSource.books = (UIApplication.SharedApplication?.Delegate as AppDelegate).myBooksData?.data;
                    futuresTable.Source = dataSource;
                    futuresTable.ReloadData();
                });
            }
            catch (Exception exp)
            {
                BeginInvokeOnMainThread(() =>
                {
                    dataSource = new SAOFuturesTableDataSource(this);
                    dataSource.futuresList = new List<SAOOdds>();
                    dataSource.books = (UIApplication.SharedApplication?.Delegate as AppDelegate).myBooksData?.data;
                    futuresTable.Source = dataSource;
                    futuresTable.ReloadData();
                });
            }
        }
	}
}
