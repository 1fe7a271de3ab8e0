/*
 * Builds the home hub screen: a header, a horizontal row of sport buttons, a collection view, a
 * PropCast card and a bet slip, and loads each sport's data in the background. ViewDidLoad lays
 * out the fixed views, then off the main thread runs checkOddsCompareGib and applies server dates
 * to the sports, then builds the sport buttons and completes viewSetupDone. ViewDidAppear waits on
 * that signal, highlights the preferred sport, shows a loading HUD and runs getData on a worker
 * thread; a sport button tap does the same after changing the preferred sport. getData fetches
 * schedule, props, parlay, picks and futures in parallel, stores them in shared fields and hands
 * off to setupViews on the main thread.
 */
using System;
using System.Transactions;
using System.Net.NetworkInformation;
using UIKit;
using System.Drawing;
using CoreGraphics;
using JallaTra.Core.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZenteTec;
using Foundation;
using System.Reflection.Metadata;

namespace VelriDor
{
    public partial class SAOHomePage : RGViewController, IUICollectionViewDelegate, IUIScrollViewDelegate, IBetSlipChangeListener
    {
        /// <summary>
        /// Completed once, at the end of ViewDidLoad; TrySetResult makes any later completion a
        /// no-op, so on every later appearance the await in ViewDidAppear finishes at once.
        /// </summary>
        readonly TaskCompletionSource<bool> viewSetupDone = new TaskCompletionSource<bool>();

        /// <summary>
        /// Builds the PropCast card from the propsData that getData stored, or returns null when
        /// the preferred sport has no PropCast entry or propsData holds no prop keys. The card is a
        /// header label, a table of up to three props, and a tappable footer that opens tab 5.
        /// </summary>
        UIView getPropcastView()
        {
            // Only the count of this list matters: a preferred sport missing from SAOPropSports
            // means no card.
            List<Sport> matchedSports = DataManager.Manager.SAOPropSports.Where(arg => arg.Id == DataManager.Manager.PreferredSport.Id).ToList();

            if (matchedSports.Count == 0)
            {
                return null;
            }

            var reviewView = new UIView();
            // The starting height of 365 is replaced once the table's content height is known;
            // the footer icon, label and arrow are then placed again at the new bottom.
            reviewView.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, 365);
            reviewView.BackgroundColor = UIColor.White;
            reviewView.Layer.CornerRadius = 14;
            reviewView.Layer.MasksToBounds = true;

            var propcastIcon = new UIImageView();
            propcastIcon.TintColor = Constants.Color.SAOLightAccent;
            propcastIcon.Image = UIImage.FromBundle("propcast_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            // The footer items sit relative to the card's bottom (with 365 the icon is at y = 326)
            // and are placed again once the card's final height is known.
            propcastIcon.Frame = new CGRect(15, reviewView.Frame.Size.Height - 39, 28, 28);
            reviewView.AddSubview(propcastIcon);

            var propDescriptionLabel = getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Regular), "All PropCast", UITextAlignment.Left, UIColor.Black);
            propDescriptionLabel.Frame = new CGRect(55, reviewView.Frame.Size.Height - 50, 200, 50);
            reviewView.AddSubview(propDescriptionLabel);

            var propDescription = getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), "PropCast", UITextAlignment.Left, UIColor.Black);
            propDescription.Frame = new CGRect(15, 0, 300, 50);
            reviewView.AddSubview(propDescription);

            var arrow_right_view = new UIImageView();
            arrow_right_view.Image = UIImage.FromBundle("arrow_right");
            arrow_right_view.Frame = new CGRect(reviewView.Frame.Size.Width - 20, reviewView.Frame.Size.Height - 30, 5, 10);
            reviewView.AddSubview(arrow_right_view);

            // propList holds one group per table section: first the pregame props, then the rest,
            // and only those groups that are non-empty.
            var propList = new List<List<SAOOdds>>();

            var big5Props = new List<SAOOdds>();
            var moreProps = new List<SAOOdds>();
            var upNextProps = new List<SAOOdds>();
            SAOMatchupsPlayerPropsTableDataSource playerPopDataSource = null;

            // The pattern chain copies the dictionary keys into list and requires at least one
            // key; any null along the path or an empty dictionary goes to the else branch and
            // returns null.
            if (propsData?.data?.props is not null &&
               propsData.data.props.Keys is not null &&
               propsData.data.props.Keys.ToList() is var list &&
               list is not null &&
               list.Count > 0)
            {
                // Only the first key's props are shown, looked up again in lower case; if no entry
                // has that lower-cased key, TryGetValue leaves big5Props null and both groups stay
                // empty.
                var morePropKey = list[0];
                if (playerPopDataSource == null)
                {
                    playerPopDataSource = new SAOMatchupsPlayerPropsTableDataSource(this, propsData?.data?.books);
                }

                propsData.data.props.TryGetValue(morePropKey.ToLower(), out big5Props);

                if (big5Props != null)
                {
                    if (big5Props.Count > 3)
                    {
                        // Keeps the first three entries in their stored order, so a list of 5
                        // props becomes its first 3 before being split and sorted.
                        big5Props = big5Props.GetRange(0, 3).ToList();
                    }

                    // The state is matched case-insensitively through ToLower: with states "live",
                    // "Pregame" and "final", moreProps gets "live" and "final" and upNextProps
                    // gets "Pregame".
                    moreProps = big5Props.Where(arg => !arg.state.ToLower().Equals("pregame")).ToList();
                    upNextProps = big5Props.Where(x => x.state.ToLower().Equals("pregame")).ToList();
                }

                // sortActual on the data source picks the ordering; each ordering breaks ties by
                // the next key in its chain.
                if (playerPopDataSource.sortActual)
                {
                    moreProps = moreProps.OrderByDescending(x => x.current).ThenByDescending(y => y.value).ThenByDescending(z => z.over).ToList();

                    if (DataManager.Manager.hasProductWithId(1000))
                    {
                        // For product id 1000, pregame props are ranked by how far the projection
                        // is from the line: projection 12.5 against value 10 gives 2.5, and a null
                        // projection falls back to value, giving 0, so those sort last.
                        upNextProps = upNextProps.OrderByDescending(x => System.Math.Abs((x.projection ?? x.value) - x.value)).ThenByDescending(y => y.value).ThenByDescending(z => z.over).ToList();
                    }
                    else
                    {
                        upNextProps = upNextProps.OrderByDescending(x => x.value).ThenByDescending(y => y.over).ThenByDescending(z => z.projection).ToList();
                    }
                }
                else
                {
                    // Without sortActual, both groups lead with the line value; they differ only
                    // in their last tie-break key.
                    moreProps = moreProps.OrderByDescending(x => x.value).ThenByDescending(y => y.over).ThenByDescending(z => z.current).ToList();
                    upNextProps = upNextProps.OrderByDescending(x => x.value).ThenByDescending(y => y.over).ThenByDescending(z => z.projection).ToList();
                }

                if (upNextProps.Count > 0)
                {
                    propList.Add(upNextProps);
                }

                if (moreProps.Count > 0)
                {
                    propList.Add(moreProps);
                }
            }
            else
            {
                return null;
            }

            // allProps gathers the props of every key, not just the first one shown, and is handed
            // to the data source together with propList.
            var allProps = new List<SAOOdds>();
            if (propsData?.data?.props?.Values is not null)
            {
                foreach (var properties in propsData?.data?.props?.Values?.ToList())
                {
                    allProps.AddRange(properties);
                }
            }

            // The table starts at y = 44, under the 50-point header label; its 270 height is only
            // a first guess before the rows are loaded.
            var placeholderView = new UITableView();
            placeholderView.Frame = new CGRect(0, 44, View.Frame.Size.Width, 270);
            playerPopDataSource.allProps = allProps;
            playerPopDataSource.propList = propList;
            placeholderView.Source = playerPopDataSource;
            placeholderView.ReloadData();
            // ReloadData runs before the frame is set so ContentSize reflects every row; the table
            // is then sized to that content height.
            placeholderView.Frame = new CGRect(0, 44, View.Frame.Size.Width, placeholderView.ContentSize.Height);
            // The card is the table plus 95 points for header and footer: a content height of 270
            // gives the 365 the card started with.
            reviewView.Frame = new CGRect(0, 0, View.Frame.Size.Width, 95 + placeholderView.Frame.Size.Height);
            propcastIcon.Frame = new CGRect(15, reviewView.Frame.Size.Height - 39, 28, 28);
            propDescriptionLabel.Frame = new CGRect(55, reviewView.Frame.Size.Height - 50, 200, 50);
            arrow_right_view.Frame = new CGRect(reviewView.Frame.Size.Width - 20, reviewView.Frame.Size.Height - 30, 5, 10);
            reviewView.AddSubview(placeholderView);

            // An invisible button laid over the bottom 50 points makes the whole footer tappable.
            var outcomeButton = new UIButton();
            outcomeButton.Frame = new CGRect(0, reviewView.Frame.Size.Height - 50, reviewView.Frame.Size.Width, 50);
            reviewView.AddSubview(outcomeButton);

            outcomeButton.TouchUpInside += delegate
            {
                var appDelegate = UIApplication.SharedApplication.Delegate as AppDelegate;
                // The delegate cast assumes the app delegate is an AppDelegate with a tab bar
                // controller; index 5 is the tab this footer opens.
                appDelegate.tabBarController.switchTab(5);
            };

            return reviewView;
        }

        /// <summary>
        /// Builds one button per dashboard sport, left to right, into sportsScroll. sportsButtons
        /// is filled in the same order as SAODashboardSports, so index i of one matches index i of
        /// the other; the tap handler here and ViewDidAppear both rely on that.
        /// </summary>
        void setupSportsButtons()
        {
            // Running x position of the next button; the row starts with a 15-point inset.
            float button_pos = 15;
            
            for(int i = 0; i < DataManager.Manager.SAODashboardSports.Count; i++)
            {
                var sport = DataManager.Manager.SAODashboardSports[i];
                var button = new UIButton();
                button.SetTitle(sport.Hashtag, UIControlState.Normal);
                button.Frame = new CGRect(button_pos, 0, 65, 40);
                button.SizeToFit();
                // SizeToFit measures the title, then 20 points of padding are added and the height
                // set to 44: a title 45 wide gives a 65-wide button, and the next button starts 65
                // further right.
                button.Frame = new CGRect(button_pos, 0, button.Frame.Size.Width + 20, 44);
                button_pos += (float)button.Frame.Size.Width;
                sportsScroll.AddSubview(button);
                sportsButtons.Add(button);
                
                // The preferred sport's button gets a white title and the underline, inset 10
                // points on each side at y = 36; the rest use white at 0.8 alpha.
                if(sport.Id == DataManager.Manager.PreferredSport.Id)
                {
                    button.SetTitleColor(UIColor.White, UIControlState.Normal);
                    currentSportSelection.Frame = new CGRect(button.Frame.X + 10, 36, button.Frame.Size.Width - 20, 4);
                }
                else
                {
                    button.SetTitleColor(UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 0.8f), UIControlState.Normal);
                }

                
                button.TouchUpInside += delegate (object sender, EventArgs e)
                {
                    // The preferred sport only changes if GetSport finds the id; otherwise the old
                    // preference stays and the reload below uses it.
                    ISport selectedSport = DataManager.Manager.GetSport(sport.Id);
                    if (selectedSport != null)
                    {
                        DataManager.Manager.PreferredSport = selectedSport;
                    }

                    // Every button is recoloured by index, and the underline moves under the
                    // tapped one.
                    for (int j = 0; j < DataManager.Manager.SAODashboardSports.Count; j++)
                    {
                        if (DataManager.Manager.SAODashboardSports[j].Id == sport.Id)
                        {
                            sportsButtons[j].SetTitleColor(UIColor.White, UIControlState.Normal);
                            currentSportSelection.Frame = new CGRect(sportsButtons[j].Frame.X + 10, 36, sportsButtons[j].Frame.Size.Width - 20, 4);
                        }
                        else
                        {
                            sportsButtons[j].SetTitleColor(UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 0.8f), UIControlState.Normal);
                        }
                    }

                    // The day to load is the current UTC time moved back 10 hours, so a UTC time
                    // of 04:00 still counts as the previous day; sports other than NFL are held at
                    // their OverrideDate when that is later.
                    currentDate = DateTime.UtcNow.AddHours(-10);
                    if (currentDate < DataManager.Manager.PreferredSport.OverrideDate && DataManager.Manager.PreferredSport.Id != (long)Constants.Sport.NFL)
                        currentDate = DataManager.Manager.PreferredSport.OverrideDate;

                    // The HUD is shown on the main thread while getData runs on a worker thread,
                    // because getData blocks on its network results.
                    this.BeginInvokeOnMainThread(() =>
                    {
                        hud = VelriDor.SAOHomePage.ShowHUD(View, "Please Wait", "Loading");
                    });

                    Task.Run(() =>
                    {
                        getData();
                    });
                };
            }

            // The content width is the end of the last button plus 7 points, which lets the row
            // scroll horizontally when it is wider than the screen.
            sportsScroll.ContentSize = new CGSize(button_pos + 7, 37);
            sportsScroll.ShowsHorizontalScrollIndicator = false;
        }

        void setupSports()
        {
            // Blocks on the sports list. ViewDidLoad awaits this inside Task.Run(...), so
            // the UI thread stays free until the list arrives.
            EBSportDataObject allResponse = DataManager.Manager.getSportsList().Result;
            // Each returned entry is matched by id against both SAOHomeSports and Sports, so the
            // two collections get the same dates.
            if (allResponse?.data is not null)
            {
                for (int i = 0; i < allResponse.data.Count; i++)
                {
                    EBSportData data = allResponse.data[i];
                    foreach (ISport sport in DataManager.Manager.SAOHomeSports)
                    {
                        if (sport.Id == data.id)
                        {
                            // The server date sets the sport's OverrideDate and its CurrentSeason
                            // year; DateTime.Parse throws if data.date is not a parseable date.
                            sport.OverrideDate = DateTime.Parse(data.date);
                            sport.CurrentSeason = DateTime.Parse(data.date).Year;
                            // Only NFL and CFB also take the date as their season start.
                            if (sport.Id == (long)Constants.Sport.NFL || sport.Id == (long)Constants.Sport.CFB)
                                sport.SeasonStart = DateTime.Parse(data.date);
                        }
                    }

                    foreach (ISport sport in DataManager.Manager.Sports)
                    {
                        if (sport.Id == data.id)
                        {
                            sport.OverrideDate = DateTime.Parse(data.date);
                            sport.CurrentSeason = DateTime.Parse(data.date).Year;
                            if (sport.Id == (long)Constants.Sport.NFL || sport.Id == (long)Constants.Sport.CFB)
                                sport.SeasonStart = DateTime.Parse(data.date);
                        }
                    }
                }
            }
            // The preferred sport is looked up again by id, so it refers to the object GetSport
            // returns for that id after the dates were applied.
            DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(DataManager.Manager.PreferredSport.Id);

            // Same day rule as in the sport button tap: UTC minus 10 hours, raised to OverrideDate
            // for sports other than NFL.
            currentDate = DateTime.UtcNow.AddHours(-10);
            if (currentDate < DataManager.Manager.PreferredSport.OverrideDate && DataManager.Manager.PreferredSport.Id != (long)Constants.Sport.NFL)
                currentDate = DataManager.Manager.PreferredSport.OverrideDate;

        }

        /// <summary>
        /// Sets up the static chrome synchronously, then awaits background loading before building
        /// the sport buttons, which need the server sport data.
        /// </summary>
        public override async void ViewDidLoad()
        {
            base.ViewDidLoad();
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);

            View.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "e8ebed", 1f);

            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);

            header_logo.Image = UIImage.FromBundle("header_logo_2");
            View.AddSubview(header_logo);

            moreButton.SetImage(UIImage.FromBundle("ic_account"), UIControlState.Normal);
            moreButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            moreButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            View.AddSubview(moreButton);

            // The account button opens MoreViewController full screen each time it is tapped,
            // creating a new instance per tap.
            moreButton.TouchUpInside += delegate
            {
                var moreView = new MoreViewController();
                moreView.View.BackgroundColor = UIColor.White;
                moreView.Title = "More";
                moreView.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                PresentViewController(moreView, true, null);
            };

            // The underline starts at x = 0 under where the first button would be; it is moved
            // under the preferred sport's button once the buttons exist.
            currentSportSelection.Frame = new CGRect(0, 36, 65, 4);
            currentSportSelection.BackgroundColor = UIColor.White;
            sportsScroll.AddSubview(currentSportSelection);

            View.AddSubview(sportsScroll);
           
            // Each cell spans the full view width and is 100 points tall, with 10-point gaps
            // between cells and above and below the section.
            UICollectionViewFlowLayout layout = new UICollectionViewFlowLayout
            {
                ItemSize = new CGSize(View.Frame.Width, 100),
                MinimumLineSpacing = 10,
                MinimumInteritemSpacing = 10,
                SectionInset = new UIEdgeInsets(10, 0, 10, 0)
            };

            collectionView = new UICollectionView(View.Frame, layout);
            collectionView.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "e8ebed", 1f);
            collectionView.RegisterClassForCell(typeof(UICollectionViewCell), "HomePageCollectionViewCell");

            // The data source is created here but not attached to the collection view in this
            // method.
            dataSource = new HomePageDataSource(this);
            View.AddSubview(collectionView);

            // The odds check, and the sports with their override dates, load off the main thread
            // once the collection view exists, which the first layout needs. The buttons are built
            // after, and ViewDidAppear waits for viewSetupDone before it reads oddsCompareGib and
            // the buttons.
            await Task.Run(() =>
            {
                checkOddsCompareGib().Wait();
                setupSports();
            });

            // Back on the main thread after the await, so the buttons are created on the UI
            // thread.
            setupSportsButtons();
            viewSetupDone.TrySetResult(true);
        }

        /// <summary>
        /// Runs on every appearance: it waits until the buttons exist, reselects the preferred
        /// sport, reloads its data and rebuilds the bet slip.
        /// </summary>
        public override async void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            // The preferred sport's lower-cased hashtag is used as both arguments of the logged
            // event.
            AppHelper.LogEvent("hub/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "hub/" + DataManager.Manager.PreferredSport.Hashtag.ToLower());

            try
            {
                await viewSetupDone.Task;

                // If the preferred sport is not on the dashboard, NFL becomes the preferred sport,
                // so the loop below always has a button to highlight when NFL is a dashboard
                // sport.
                if (DataManager.Manager.SAODashboardSports.Where(arg => arg.Id == DataManager.Manager.PreferredSport.Id).ToList().Count == 0)
                {
                    DataManager.Manager.PreferredSport = DataManager.Manager.GetSport((long)Constants.Sport.NFL);
                }

                for (int i = 0; i < DataManager.Manager.SAODashboardSports.Count; i++)
                {
                    if (DataManager.Manager.SAODashboardSports[i].Id == DataManager.Manager.PreferredSport.Id)
                    {
                        sportsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
                        currentSportSelection.Frame = new CGRect(sportsButtons[i].Frame.X + 10, 36, sportsButtons[i].Frame.Size.Width - 20, 4);
                    }
                    else
                    {
                        sportsButtons[i].SetTitleColor(UIColorExtensions.FromHexString(UIColor.Clear, "ffffff", 0.8f), UIControlState.Normal);
                    }
                }

                // As with a sport tap, the HUD goes up on the main thread and getData runs on a
                // worker thread.
                BeginInvokeOnMainThread(() =>
                {
                    hud = VelriDor.SAOHomePage.ShowHUD(View, "Please Wait", "Loading");
                });

                Task.Run(() =>
                {
                    getData();
                });

                // A new bet slip view is created on each appearance.
                betSlipView = new PIQBetSlipView(true);

                // When the odds check and the stored STATE setting do not allow a legal state, the
                // bet slip is hidden and the method returns before it is attached or the
                // notification observer is added.
                if (!AppHelper.isLegalState(oddsCompareGib, SettingsManager.Read<string>("STATE")))
                {
                    betSlipView.View.Hidden = true;
                    return;
                }

                // Standard child view controller order: add the child, add its view, then tell it
                // the move finished.
                AddChildViewController(betSlipView);
                View.AddSubview(betSlipView.View);
                betSlipView.DidMoveToParentViewController(this);

                betSlipView.updateBetslip();
                betSlipView.SetupShadow();

                // Each BETSLIP_UPDATE notification refreshes the labels on the main thread, since
                // the notification may arrive on any thread.
                betListObserver = NSNotificationCenter.DefaultCenter.AddObserver(new Foundation.NSString("BETSLIP_UPDATE"), delegate (NSNotification a)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        updateLabels();
                    });
                });
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Shows a progress HUD with a title and detail text on the given view; the caller keeps it
        /// in the hud field.
        /// </summary>
        static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            var hud = MTMBProgressHUD.ShowHUD(view, true);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            // Removing the HUD from its superview when it hides keeps hidden HUDs from building up
            // on the view.
            hud.DidHide += delegate
            {
                hud.RemoveFromSuperview();
            };

            return hud;
        }

        /// <summary>
        /// Must run off the main thread: it blocks on four network results, then schedules
        /// setupViews on the main thread to rebuild the screen from the shared fields it sets.
        /// </summary>
        public void getData()
        {
            // myViews is emptied before the new data arrives, so setupViews starts from no views.
            myViews.Clear();
            getBooks();

            // All five requests start at once for the preferred sport; the schedule request asks
            // for currentDate in yyyy-MM-dd form.
            var schedule = Task.Run(() => DataManager.Manager.getSAOExtendedScores("sports/" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/extended", currentDate.ToString("yyyy-MM-dd"), DataManager.Manager.PreferredSport.Id, false, false, false));
            var props = Task.Run(() => DataManager.Manager.getSAOProps("sports/" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/props"));
            var parlay = Task.Run(() => DataManager.Manager.getAllZenteTec("sports/" +  DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/parlay", DataManager.Manager.PreferredSite.Name.ToLower()));
            var picks = Task.Run(() => DataManager.Manager.getSAOPicks("sports/" +  DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/picks"));
            // The futures task is kept in task5 and is not waited for here, unlike the other four.
            task5 = Task.Run(() => DataManager.Manager.getSAOFuturesOdds("sports/" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/futures"));
            // Each Result blocks until its request finishes; the total wait is set by the slowest
            // of the four.
            myData = schedule.Result;
            propsData = props.Result;
            allData = parlay.Result;

            var pickData = picks.Result;

            // Premium picks are derived from the raw picks response before the views are built.
            premiumPicks = DataManager.Manager.getPremiumPicksList(pickData);

            // setupViews touches UIKit, so it is sent to the main thread after every field above
            // is set.
            this.BeginInvokeOnMainThread(() =>
            {
                setupViews();
            });
        }
    }
}
