/*
 * Builds the ZenteTec suggestions card for the home feed and assembles every card into the page's
 * collection view. getZenteTecView turns each game's suggestions in allData into SAOParlayMarket
 * items, ranks them twice (by getEVFloat and by percent), and hands the top three of each to the
 * table inside the card. getOdds supplies the price used in that ranking. setupViews collects the
 * non-null cards into myViews, which the collection view's data source and delegate share, and
 * appends the futures card later once task5 finishes. getBooks loads the books list into the
 * AppDelegate and DataManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Maui;
using ZenteTec;
using System.Threading.Tasks;
using HtmlAgilityPack;

namespace VelriDor
{
    public partial class SAOHomePage : RGViewController, IUICollectionViewDelegate, IBetSlipChangeListener
    {
        /// <summary>
        /// Runs getSAOBooks on the thread pool and then blocks on Result, so the caller waits for
        /// it. The response is stored on the AppDelegate, and its data replaces allBooksList only
        /// when data is non-null; a null response leaves the previous allBooksList in place.
        /// </summary>
        private void getBooks()
        {
            var task6 = System.Threading.Tasks.Task.Run(() => DataManager.Manager.getSAOBooks());
            (UIApplication.SharedApplication?.Delegate as AppDelegate).myBooksData = task6.Result;
            if ((UIApplication.SharedApplication?.Delegate as AppDelegate).myBooksData?.data != null)
            {
                DataManager.Manager.allBooksList = ((UIApplication.SharedApplication?.Delegate as AppDelegate).myBooksData).data;
            }
        }

        private UIView getZenteTecView()
        {

            // The card is shown only when the preferred sport is one of the ZenteTec sports;
            // otherwise null means no card is added.
            if(DataManager.Manager.ZenteTecSports.Where(arg => arg.Id == DataManager.Manager.PreferredSport.Id).ToList().Count == 0)
            {
                return null;
            }


            UIView myView = new UIView();
            // The card is 316 points tall. The title sits in the top 50 points, the table spans y
            // 36 to 266, and the bottom 50 points (266 to 316) hold the footer icon, label, arrow
            // and tap button.
            myView.Frame = new CGRect(0, 0, View.Frame.Size.Width, 316);
            myView.BackgroundColor = UIColor.White;
            myView.Layer.CornerRadius = 14;
            myView.Layer.MasksToBounds = true;


            UIImageView imageView = new UIImageView();
            imageView.TintColor = Constants.Color.SAOLightAccent;
            imageView.Image = UIImage.FromBundle("zentetec_tab_gray").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            // With a height of 316 the icon sits at y 277 and ends at 305, roughly centred in the
            // footer strip.
            imageView.Frame = new CGRect(15, myView.Frame.Size.Height - 39, 28, 28);
            myView.AddSubview(imageView);

            var subtext = getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Regular), "All Simulations", UITextAlignment.Left, UIColor.Black, 1);
            subtext.Frame = new CGRect(55, myView.Frame.Size.Height - 50, 200, 50);
            myView.AddSubview(subtext);

            var titletext = getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), "ZenteTec Suggestions", UITextAlignment.Left, UIColor.Black, 1);
            titletext.Frame = new CGRect(15, 0, 300, 50);
            myView.AddSubview(titletext);



            UIImageView imageView2 = new UIImageView();
            imageView2.Image = UIImage.FromBundle("arrow_right");
            // The 5×10 arrow is placed 20 points from the right edge at y 286, vertically centred
            // in the 50-point footer.
            imageView2.Frame = new CGRect(myView.Frame.Size.Width - 20, myView.Frame.Size.Height - 30, 5, 10);
            myView.AddSubview(imageView2);


            UITableView tableview = new UITableView();
            tableview.BackgroundColor = UIColor.Clear;
            tableview.Frame = new CGRect(0, 36, myView.Frame.Size.Width, 230);
            myView.AddSubview(tableview);

            SAOParlaySuggestionsTableDataSource dataSource2 = new SAOParlaySuggestionsTableDataSource(this);
            List<SAOParlayMarket> topByEv = new List<SAOParlayMarket>();
            List<SAOParlayMarket> topByPercent = new List<SAOParlayMarket>();

            // Only suggestions with both stat and delta set become markets; any others are
            // dropped. The stat string picks the type: "total", "spread" and "moneyline" give
            // game_line, "team total" gives team_prop, and every other stat gives player_prop.
            if (allData?.data != null && allData.data.Count > 0)
            {
                foreach (var game in allData.data)
                {
                    if(game?.suggestions != null && game.suggestions.Count > 0)
                    {
                        foreach(var odds in game.suggestions)
                        {
                            if(odds?.stat != null)
                            {
                                if (odds?.delta != null)
                                {


                                    if (odds?.stat != null && odds.stat.Equals("total"))
                                    {
                                        // Each market is tagged with the preferred sport's hashtag
                                        // in lower case, the same sport that passed the check at
                                        // the top.
                                        SAOParlayMarket suggestion = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                                        suggestion.odds = odds;
                                        suggestion.type = "game_line";
                                        suggestion.side = odds.delta.favorite;
                                        if (odds.delta.favorite.Equals("over"))
                                        {
                                            // Percent is the parity share of the favoured side
                                            // times 100, truncated by the long cast; for example,
                                            // an over share of 0.634 becomes 63.
                                            suggestion.percent = (long)(odds?.parity?.over * (double)100);
                                        }
                                        else
                                        {
                                            suggestion.percent = (long)(odds?.parity?.under * (double)100);
                                        }
                                        suggestion.game = game;
                                        topByEv.Add(suggestion);
                                    }
                                    else if (odds?.stat != null && (odds.stat.Equals("spread") || odds.stat.Equals("moneyline")))
                                    {
                                        SAOParlayMarket suggestion = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                                        suggestion.odds = odds;
                                        suggestion.type = "game_line";
                                        suggestion.side = odds.delta.favorite;
                                        // For spread and moneyline the favourite is compared with
                                        // "home"; any other value takes the away share.
                                        if (odds.delta.favorite.Equals("home"))
                                        {
                                            suggestion.percent = (long)(odds?.parity?.home * (double)100);
                                        }
                                        else
                                        {
                                            suggestion.percent = (long)(odds?.parity?.away * (double)100);
                                        }
                                        suggestion.game = game;
                                        topByEv.Add(suggestion);
                                    }
                                    else if (odds?.stat != null && odds.stat.Equals("team total"))
                                    {
                                        SAOParlayMarket suggestion = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                                        suggestion.odds = odds;
                                        suggestion.type = "team_prop";
                                        suggestion.side = odds.delta.favorite;
                                        if (odds.delta.favorite.Equals("over"))
                                        {
                                            suggestion.percent = (long)(odds?.parity?.over * (double)100);
                                        }
                                        else
                                        {
                                            suggestion.percent = (long)(odds?.parity?.under * (double)100);
                                        }
                                        suggestion.game = game;
                                        topByEv.Add(suggestion);
                                    }
                                    else
                                    {
                                        // Any stat not matched above is treated as a player prop
                                        // and priced on over/under.
                                        SAOParlayMarket suggestion = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                                        suggestion.odds = odds;
                                        suggestion.type = "player_prop";
                                        suggestion.side = odds.delta.favorite;
                                        if (odds.delta.favorite.Equals("over"))
                                        {
                                            suggestion.percent = (long)(odds?.parity?.over * (double)100);
                                        }
                                        else
                                        {
                                            suggestion.percent = (long)(odds?.parity?.under * (double)100);
                                        }
                                        suggestion.game = game;
                                        topByEv.Add(suggestion);
                                    }
                                }
                            }
                        }


                    }
                }
            }

            if (topByEv.Count() > 0)
            {
                // topByPercent is a copy made before sorting, so the two rankings below are independent.
                topByPercent = topByEv.ToList();
                // Ranks by the value getEVFloat returns for each market's price from getOdds and
                // its percent, highest first. ExpectedValueOf computes the same key.
                topByEv = topByEv.OrderByDescending(arg => DataManager.Manager.getEVFloat(this.getOdds(arg), arg.percent)).ToList();
                if (topByEv.Count() > 3)
                {
                    // Trims to the top three; with 7 markets, RemoveRange(3, 4) keeps indexes 0 to
                    // 2.
                    topByEv.RemoveRange(3, topByEv.Count() - 3);
                }

                topByPercent = topByPercent.OrderByDescending(arg => arg.percent).ToList();
                if (topByPercent.Count() > 3)
                {
                    topByPercent.RemoveRange(3, topByPercent.Count() - 3);
                }

                // propsList and evList are given the same trimmed list instance, and percentList
                // gets the separate percent ranking.
                dataSource2.sortedByPercent = false;
                dataSource2.isAllGames = true;
                dataSource2.propsList = topByEv;
                dataSource2.evList = topByEv;
                dataSource2.percentList = topByPercent;
                tableview.Source = dataSource2;
                tableview.ReloadData();

                // A transparent button covers the whole footer strip. Tapping it tells the tab bar
                // controller to switch to tab index 4.
                UIButton button = new UIButton();
                button.Frame = new CGRect(0, myView.Frame.Size.Height - 50, myView.Frame.Size.Width, 50);
                myView.AddSubview(button);
                button.TouchUpInside += delegate
                {
                    (UIApplication.SharedApplication?.Delegate as AppDelegate).tabBarController.switchTab(4);
                };


                return myView;
            }

            // Reached when no suggestion survived the filtering, so the card is left out even for
            // a ZenteTec sport.
            return null;
        }

        /// <summary>
        /// Returns the price on the market's chosen side. Spread and moneyline game lines read home
        /// or away, and totals, team props and player props read over or under. The long cast drops
        /// any fraction before widening to float, so -110.7 gives -110. A null side returns 0.
        /// </summary>
        public float getOdds(SAOParlayMarket prop)
        {
            if (prop?.side == null)
            {
                return 0;
            }
            else
            {
                // A "total" is typed game_line but its side is over or under, so it is sent to the
                // over/under branch, matching how getZenteTecView set its side.
                if (prop.type.Equals("game_line") && !prop.odds.stat.Equals("total"))
                {
                    if (prop.side.Equals("home"))
                    {
                        return (long)(prop?.odds?.home);
                    }
                    else
                    {
                        return (long)(prop?.odds?.away);
                    }
                }
                else
                {
                    // Any side other than "over" reads the under price.
                    if (prop.side.Equals("over"))
                    {
                        return (long)(prop?.odds?.over);
                    }
                    else
                    {
                        return (long)(prop?.odds?.under);
                    }
                }
            }
        }

        public void setupViews()
        {
            // The old collection view is detached before a new one is built below. myViews is only
            // appended to here and is not cleared.
            collectionView.RemoveFromSuperview();

            // Cards are appended in feed order: featured, picks, ZenteTec, props, odds compare,
            // splits. Builders that return null are skipped.
            UIView featuredView = getFeaturedGameView();
            if (featuredView != null)
            {
                myViews.Add(featuredView);
            }

            var picksView = getPicksView();
            if (picksView != null)
            {
                myViews.Add(picksView);
            }

            var zenteTecView = getZenteTecView();
            if (zenteTecView != null)
            {
                myViews.Add(zenteTecView);
            }
            var propCastView = getPropcastView();
            if (propCastView != null)
            {
                myViews.Add(propCastView);
            }

            var ocView = getOddsCompareView();
            if (ocView != null)
            {
                myViews.Add(ocView);
            }

            var splitsView = getSplitsView();
            if (splitsView != null)
            {
                myViews.Add(splitsView);
            }

            // The futures card waits for task5. The continuation may run off the main thread, so
            // the view work is queued with BeginInvokeOnMainThread. When setupViews itself runs on
            // the main thread, that block runs after this method returns, so collectionView then
            // refers to the view built below, and the futures card lands after all other cards.
            task5.ContinueWith((task) =>
            {
                futuresData = task.Result;

                BeginInvokeOnMainThread(() =>
                {
                    UIView myFutureView = getFuturesView();
                    if (myFutureView != null)
                    {
                        myViews.Add(myFutureView);
                        collectionView.ReloadData();
                    }
                });


            });


            // Every cell is given the page width and a height of 100, with 10 points between cells
            // and 10 points above and below the section.
            var flow = new UICollectionViewFlowLayout()
            {
                ItemSize = new CGSize(View.Frame.Width, 100),
                MinimumLineSpacing = 10,
                MinimumInteritemSpacing = 10,
                SectionInset = new UIEdgeInsets(10, 0, 10, 0)
            };
            collectionView = new UICollectionView(View.Frame, flow);
            collectionView.BackgroundColor = UIColor.Clear.FromHexString("e8ebed");
            collectionView.RegisterClassForCell(typeof(UICollectionViewCell), "HomePageCollectionViewCell");
            dataSource = new HomePageDataSource(this);
            View.AddSubview(collectionView);
            // The data source and delegate hold the same myViews list, so the futures card added
            // later is seen by both on the next ReloadData.
            dataSource.customViews = myViews;
            collectionView.DataSource = dataSource;
            collectionDelegate = new CustomViewDelegate();
            collectionDelegate.myViews = myViews;
            collectionView.Delegate = collectionDelegate;
            collectionView.ReloadData();

            // The collection view was just added on top, so the bet slip, if present, is raised
            // above it again.
            if(betSlipView?.View != null)
            {
                View.BringSubviewToFront(betSlipView.View);
            }

            // The progress HUD is hidden once the cards are in place; the null-conditional skips
            // this when no HUD exists.
            hud?.Hide(true);
        }

        /// <summary>
        /// Export binds this to the collection view delegate's selection selector; it only logs the
        /// selected row.
        /// </summary>
        [Export("collectionView:didSelectItemAtIndexPath:")]
        public void ItemSelected(UICollectionView collectionView, NSIndexPath indexPath)
        {
            Console.WriteLine("Item selected at index: " + indexPath.Row);
        }

        public void betClicked(SAOParlayMarket bet, string bet_expert = "false")
        {
        }

        public void betslipDataChanged()
        {
        }

        /// <summary>
        /// The signature matches an event handler. Each call presents a new SAOFuturesView full
        /// screen over this page.
        /// </summary>
        private void ShowFuturesView(System.Object sender, System.EventArgs e)
        {
            SAOFuturesView viewToShow = new SAOFuturesView();
            viewToShow.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
            PresentViewController(viewToShow, true, null);
        }

        /// <summary>
        /// Uses the same ranking key as the sort of topByEv: the price from getOdds combined with
        /// the market's percent.
        /// </summary>
        private float ExpectedValueOf(SAOParlayMarket arg)
        {
            return DataManager.Manager.getEVFloat(this.getOdds(arg), arg.percent);
        }
    }

}
