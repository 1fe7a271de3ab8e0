/*
 * Rebuilds the all-games suggestions screen: it clears the host views, lays out a paged scroll
 * view with one table per page for the preferred sport, and then fills each table from the
 * suggestions in allData. Every qualifying suggestion becomes an SAOParlayMarket tagged with a
 * market type, a favored side and a whole-number percent. It then splits that master list by stat,
 * ranks each slice two ways (by EV and by percent) and keeps the top 20 of each. A page control
 * and the scroll view are wired to follow each other. Page 1 shows either a purchase roadblock or
 * the picks list, depending on owned product 1000.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using Microsoft.AppCenter.Analytics;
using UIKit;
using JallaTra.Core;
using JallaTra.Core.Data;
using JallaTra.Core.Models;

namespace ZenteTec
{
    public partial class SAOZenteTecView : RGViewController
    {
        /// <summary>
        /// Builds the whole screen from scratch on each call, because both allView and
        /// homeScrollView are emptied first. When premium is true, it finishes by scrolling to page
        /// 1, the picks page.
        /// </summary>
        void setupAllSuggestions(bool premium = false)
        {
            // Every market built below is stamped with this book name.
            string book_text = book.name;
            // Page count: sport 3 has five pages (suggestions, picks, points, PRA, game lines).
            // Every other sport id gets four.
            int page_num = 4;
            if (DataManager.Manager.PreferredSport.Id == 3)
                page_num = 5;
            
            // Removes the previous layout, including whiteBG, no_sims and pageControl, so they can
            // be re-added below without being attached twice.
            foreach (UIView v in allView.Subviews)
            {
                v.RemoveFromSuperview();
            }
            foreach (UIView v in homeScrollView.Subviews)
            {
                v.RemoveFromSuperview();
            }
       
            whiteBG.BackgroundColor = UIColor.White;

            // The bottom 30 points of allView are left free for the page control, which is framed
            // at Height - 30 further down.
            whiteBG.Frame = new CoreGraphics.CGRect(0, 0, allView.Frame.Size.Width,
                allView.Frame.Size.Height - 30);
            allView.AddSubview(whiteBG);
           
            no_sims.Image = UIImage.FromBundle("no_sims");
            // Centers the 72-point empty-state icon horizontally: for example, a 375-wide view
            // gives x = 187.5 - 36 = 151.5.
            no_sims.Frame = new CoreGraphics.CGRect((View.Frame.Size.Width/2) - 36, 145, 72, 72);
            allView.AddSubview(no_sims);

            no_sims_label.Text = "ZenteTec is populating the simulations.\nCheck Back Soon!";
            no_sims_label.Font = UIFont.BoldSystemFontOfSize(14);
            no_sims_label.TextColor = UIColor.Black;
            no_sims_label.Frame = new CoreGraphics.CGRect(10, 225, View.Frame.Size.Width-20, 40);
            no_sims_label.Lines = 0;
            no_sims_label.TextAlignment = UITextAlignment.Center;
            allView.AddSubview(no_sims_label);

            // The scroll view is added after whiteBG and the empty-state views, so it sits above
            // them. Its tables have clear backgrounds, so the message shows through when there is
            // no data.
            homeScrollView.PagingEnabled = true;
            homeScrollView.Frame = new CoreGraphics.CGRect(0, 0, allView.Frame.Size.Width,
                    allView.Frame.Size.Height - 30);
            allView.AddSubview(homeScrollView);
            // Content is page_num screens wide, so paging snaps one full width at a time. With a
            // width of 375 and 4 pages, the content is 1500 wide.
            homeScrollView.ContentSize = new CoreGraphics.CGSize(allView.Frame.Size.Width * page_num, allView.Frame.Size.Height - 30);


            allSuggestionsTable.BackgroundColor = UIColor.Clear;
            allSuggestionsTable.Frame = new CoreGraphics.CGRect(0, 0, homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height);
            homeScrollView.AddSubview(allSuggestionsTable);

            // Each sport lays out its tables side by side at x = width * pageIndex. Page 0 is
            // always the all-suggestions table added just above. For a sport id other than 1, 2 or
            // 3, only page 0 receives a table, although the content is still four pages wide.
            if (DataManager.Manager.PreferredSport.Id == 1)
            {
                allPicksTable.BackgroundColor = UIColor.Clear;
                allPicksTable.Frame = new CoreGraphics.CGRect(homeScrollView.Frame.Size.Width, 0, homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height);
                homeScrollView.AddSubview(allPicksTable);

                allTouchdownsTable.BackgroundColor = UIColor.Clear;
                allTouchdownsTable.Frame = new CoreGraphics.CGRect(homeScrollView.Frame.Size.Width*2, 0, homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height);
                homeScrollView.AddSubview(allTouchdownsTable);

                allGameLinesTable.BackgroundColor = UIColor.Clear;
                allGameLinesTable.Frame = new CoreGraphics.CGRect(homeScrollView.Frame.Size.Width*3, 0, homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height);
                homeScrollView.AddSubview(allGameLinesTable);
            }
            else if (DataManager.Manager.PreferredSport.Id == 2)
            {
                allPicksTable.BackgroundColor = UIColor.Clear;
                allPicksTable.Frame = new CoreGraphics.CGRect(homeScrollView.Frame.Size.Width, 0, homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height);
                homeScrollView.AddSubview(allPicksTable);

                allStrikeoutsTable.BackgroundColor = UIColor.Clear;
                allStrikeoutsTable.Frame = new CoreGraphics.CGRect(homeScrollView.Frame.Size.Width*2, 0, homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height);
                homeScrollView.AddSubview(allStrikeoutsTable);

                allGameLinesTable.BackgroundColor = UIColor.Clear;
                allGameLinesTable.Frame = new CoreGraphics.CGRect(homeScrollView.Frame.Size.Width * 3, 0, homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height);
                homeScrollView.AddSubview(allGameLinesTable);

            } else if (DataManager.Manager.PreferredSport.Id == 3)
            {
                // For sport 3, game lines move to page 4 so that points and PRA can occupy pages 2
                // and 3. This matches page_num being 5 for this sport.
                allPicksTable.BackgroundColor = UIColor.Clear;
                allPicksTable.Frame = new CoreGraphics.CGRect(homeScrollView.Frame.Size.Width, 0, homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height);
                homeScrollView.AddSubview(allPicksTable);

                allPointsTable.BackgroundColor = UIColor.Clear;
                allPointsTable.Frame = new CoreGraphics.CGRect(homeScrollView.Frame.Size.Width * 2, 0, homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height);
                homeScrollView.AddSubview(allPointsTable);

                allPRATable.BackgroundColor = UIColor.Clear;
                allPRATable.Frame = new CoreGraphics.CGRect(homeScrollView.Frame.Size.Width * 3, 0, homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height);
                homeScrollView.AddSubview(allPRATable);

                allGameLinesTable.BackgroundColor = UIColor.Clear;
                allGameLinesTable.Frame = new CoreGraphics.CGRect(homeScrollView.Frame.Size.Width * 4, 0, homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height);
                homeScrollView.AddSubview(allGameLinesTable);
            }

            pageControl.CurrentPageIndicatorTintColor = Constants.Color.SAOLightAccent;
            pageControl.PageIndicatorTintColor = UIColorExtensions.FromHexString(UIColor.Clear, "A5A6A7", 1);
            // Tapping the page control scrolls to that page with animation. For example, page 2 at
            // a width of 375 scrolls to x = 750.
            pageControl.ValueChanged += (sender, e) =>
            {
                // set the content offset to the appropriate page
                homeScrollView.SetContentOffset(new CoreGraphics.CGPoint(((int)pageControl.CurrentPage * homeScrollView.Frame.Size.Width), 0), true);
            };
            pageControl.Pages = page_num;
            pageControl.Frame = new CoreGraphics.CGRect(0,
                    allView.Frame.Size.Height - 30, allView.Frame.Size.Width, 30);
            allView.AddSubview(pageControl);

            // Keeps the indicator in step with manual scrolling. The page is the floor of
            // offset/width, so an offset of 700 at a width of 375 gives 1.87, which shows as page
            // 1 until the page fully settles at 750.
            homeScrollView.Scrolled += (sender, e) =>
            {
                // update the Page Control to synchronize what we are seeing
                pageControl.CurrentPage = (int)Math.Floor((double)(homeScrollView.ContentOffset.X / homeScrollView.Frame.Size.Width ));

            };

            // The source for the all-suggestions page. Each category page below gets its own
            // source, and all of them share betslipView.
            SAOParlaySuggestionsTableDataSource tableData = new SAOParlaySuggestionsTableDataSource(betslipView);
            List<SAOParlayMarket> listMarket = new List<SAOParlayMarket>();
            List<SAOParlayMarket> listMarket_per = new List<SAOParlayMarket>();
            List<SAOParlayMarket> allPicksList = new List<SAOParlayMarket>();
            List<SAOParlayMarket> sortedTTD = new List<SAOParlayMarket>();
            List<SAOParlayMarket> sortedTTD_per = new List<SAOParlayMarket>();
            List<SAOParlayMarket> sortedPts = new List<SAOParlayMarket>();
            List<SAOParlayMarket> sortedPts_per = new List<SAOParlayMarket>();
            List<SAOParlayMarket> sortedPra = new List<SAOParlayMarket>();
            List<SAOParlayMarket> sortedPra_per = new List<SAOParlayMarket>();
            List<SAOParlayMarket> sortedGamelines = new List<SAOParlayMarket>();
            List<SAOParlayMarket> sortedGamelines_per = new List<SAOParlayMarket>();
            List<SAOParlayMarket> sortedKs = new List<SAOParlayMarket>();
            List<SAOParlayMarket> sortedKs_per = new List<SAOParlayMarket>();
            // Only suggestions with both a stat and a delta become markets. Games or suggestions
            // lacking either are skipped silently, so an empty or null allData leaves listMarket
            // empty.
            if (allData?.data != null && allData.data.Count > 0)
            {
                foreach (SAOGame g in allData.data)
                {

                    if (g?.suggestions != null && g.suggestions.Count > 0)
                    {
                        foreach (SAOOdds o in g.suggestions)
                        {
                            if (o?.stat != null)
                            {
                                if (o?.delta != null)
                                {
                                    // Classification is by stat. "total" is a game line with
                                    // over/under parity; "spread" and "moneyline" are game lines
                                    // with home/away parity; "team total" is a team prop with
                                    // over/under; any other stat is a player prop with over/under.
                                    if (o?.stat != null && o.stat.Equals("total"))
                                    {
                                        // The market is keyed by the preferred sport's hashtag in
                                        // lower case.
                                        SAOParlayMarket m = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                                        m.book = book_text;
                                        m.odds = o;
                                        m.type = "game_line";
                                        if (o != null) {
                                            if (o.delta?.favorite != null) { 
                                                m.side = o.delta.favorite;
                                                // Percent is the favored side's parity times 100,
                                                // truncated to a long: a parity of 0.637 becomes 63.
                                                // Any favorite other than "over" reads the under
                                                // parity. If the favorite is null, side and percent
                                                // keep their defaults.
                                                if (o.delta.favorite.Equals("over"))
                                                    m.percent = (long)(o?.parity?.over * 100);
                                                else
                                                    m.percent = (long)(o?.parity?.under * 100);
                                            }
                                    
                                        }
                                       
                                        m.game = g;
                                        listMarket.Add(m);
                                    } else if (o.stat != null && (o.stat.Equals("spread") || o.stat.Equals("moneyline"))) {
                                    
                                        // Spread and moneyline use home/away parity instead of
                                        // over/under. A favorite of "home" reads parity.home, and
                                        // any other value reads parity.away.
                                        SAOParlayMarket m = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                                        m.book = book_text;
                                        m.odds = o;
                                        m.type = "game_line";
                                        if (o != null)
                                        {
                                            if (o.delta?.favorite != null)
                                            {
                                                m.side = o.delta.favorite;
                                                // For example, a favorite of "away" with parity.away
                                                // = 0.58 gives a side of "away" and a percent of 58.
                                                if (o.delta.favorite.Equals("home"))
                                                    m.percent = (long)(o?.parity?.home * 100);
                                                else
                                                    m.percent = (long)(o?.parity?.away * 100);
                                            }
                                        }
                                        m.game = g;
                                        listMarket.Add(m); 
                                    }
                                    else if (o?.stat != null && o.stat.Equals("team total"))
                                    {
                                        // Team totals are tagged team_prop, so they are not part
                                        // of the game-lines page, whose filter accepts only total,
                                        // spread and moneyline.
                                        SAOParlayMarket m = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                                        m.book = book_text;
                                        m.odds = o;
                                        m.type = "team_prop";
                                        if (o != null)
                                        {
                                            if (o.delta?.favorite != null)
                                            {
                                                m.side = o.delta.favorite;
                                                if (o.delta.favorite.Equals("over"))
                                                    m.percent = (long)(o?.parity?.over * 100);
                                                else
                                                    m.percent = (long)(o?.parity?.under * 100);
                                            }
                                        }
                                        m.game = g;
                                        listMarket.Add(m);
                                    } else
                                    {
                                        // Everything not matched above, such as touchdowns,
                                        // points, PRA or strikeouts, is a player prop. The
                                        // category pages below filter these by their exact stat
                                        // string.
                                        SAOParlayMarket m = new SAOParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower());
                                        m.book = book_text;
                                        m.odds = o;
                                        m.type = "player_prop";
                                        if (o != null)
                                        {
                                            if (o.delta?.favorite != null)
                                            {
                                                m.side = o.delta.favorite;
                                                if (o.delta.favorite.Equals("over"))
                                                    m.percent = (long)(o?.parity?.over * 100);
                                                else
                                                    m.percent = (long)(o?.parity?.under * 100);
                                            }
                                        }
                                        m.game = g;
                                        listMarket.Add(m);
                                    }

                                }
                               
                            }

                        
                        }
                    }
                }
            }

            // The empty-state icon and message are visible only when no market was built at all.
            if (listMarket.Count > 0)
            {
                no_sims_label.Hidden = true;
                no_sims.Hidden = true;
            }
            else
            {
                no_sims_label.Hidden = false;
                no_sims.Hidden = false;
            }



            // Each ToList makes a separate list holding the same market objects. These copies are
            // taken before listMarket is sorted and cut to 20, so every category page and the
            // picks list draw on the full set rather than the overall top 20.
            allPicksList = listMarket.ToList<SAOParlayMarket>();
            sortedTTD_per = listMarket.ToList<SAOParlayMarket>();
            sortedTTD = listMarket.ToList<SAOParlayMarket>();
            sortedPts = listMarket.ToList<SAOParlayMarket>();
            sortedPra = listMarket.ToList<SAOParlayMarket>();
            sortedKs = listMarket.ToList<SAOParlayMarket>();
            sortedGamelines = listMarket.ToList<SAOParlayMarket>();
            sortedPts_per = listMarket.ToList<SAOParlayMarket>();
            sortedPra_per = listMarket.ToList<SAOParlayMarket>();
            sortedGamelines_per = listMarket.ToList<SAOParlayMarket>();
            sortedKs_per = listMarket.ToList<SAOParlayMarket>();

            listMarket_per = listMarket.ToList<SAOParlayMarket>();


            // Game lines are filtered here, before ranking. Their ranking happens later, with the
            // other categories.
            sortedGamelines = sortedGamelines.Where(arg => arg.odds.stat.Equals("total") || arg.odds.stat.Equals("spread") || arg.odds.stat.Equals("moneyline")).ToList();
            sortedGamelines_per = sortedGamelines_per.Where(arg => arg.odds.stat.Equals("total") || arg.odds.stat.Equals("spread") || arg.odds.stat.Equals("moneyline")).ToList();

            // The main list is ranked by expected value, computed from each market's odds and its
            // percent. The highest EV comes first.
            listMarket = listMarket.OrderByDescending(arg => DataManager.Manager.getEVFloat(PIQManager.getOdds(arg), arg.percent)).ToList();

            // Keeps only the top 20: RemoveRange(20, Count - 20) drops everything from index 20
            // on, so 35 markets become 20. Lists of 20 or fewer are left untouched.
            if (listMarket.Count > 20)
                listMarket.RemoveRange(20, listMarket.Count - 20);


            // A second ranking of the same markets by percent alone, also capped at 20. It can
            // contain different markets from the EV top 20.
            listMarket_per = listMarket_per.OrderByDescending(arg => arg.percent).ToList();
            if (listMarket_per.Count > 20)
                listMarket_per.RemoveRange(20, listMarket_per.Count - 20);

            //default to ev view/order
            tableData.sortedByPercent = false;
            // propsList and evList point to the same EV-ranked list, and percentList holds the
            // percent ranking. With sortedByPercent false, the table starts in EV order.
            tableData.isAllGames = true;
            tableData.propsList = listMarket;
            tableData.evList = listMarket;
            tableData.percentList = listMarket_per;
            allSuggestionsTable.Source = tableData;

            allSuggestionsTable.ReloadData();

            //td/ttd
            SAOParlaySuggestionsTableDataSource tableDataTTD = new SAOParlaySuggestionsTableDataSource(betslipView);

            // Each category follows the same steps: filter by the exact stat string, build an
            // EV-ranked and a percent-ranked top 20, and give a new data source those lists and a
            // header. Every category table gets a source whether or not its page is shown for the
            // current sport.
            sortedTTD = sortedTTD.Where(arg => arg.odds.stat.Equals("touchdowns")).OrderByDescending(arg => DataManager.Manager.getEVFloat(PIQManager.getOdds(arg), arg.percent)).ToList();
            if (sortedTTD.Count > 20)
                sortedTTD.RemoveRange(20, sortedTTD.Count - 20);
            sortedTTD_per = sortedTTD_per.Where(arg => arg.odds.stat.Equals("touchdowns")).OrderByDescending(arg => arg.percent).ToList();
            if (sortedTTD_per.Count > 20)
                sortedTTD_per.RemoveRange(20, sortedTTD_per.Count - 20);
            //default to ev view/order
            tableDataTTD.sortedByPercent = false;
            tableDataTTD.isAllGames = true;
            tableDataTTD.propsList = sortedTTD;
            tableDataTTD.evList = sortedTTD;
            tableDataTTD.percentList = sortedTTD_per;
            tableDataTTD.headerText = "Touchdowns";
            allTouchdownsTable.Source = tableDataTTD;

            allTouchdownsTable.ReloadData();

            //pts only/all
            SAOParlaySuggestionsTableDataSource tableDataPts = new SAOParlaySuggestionsTableDataSource(betslipView);
            // Points use the exact stat "points"; combined stats such as the PRA string do not
            // match it.
            sortedPts = sortedPts.Where(arg => arg.odds.stat.Equals("points")).OrderByDescending(arg => DataManager.Manager.getEVFloat(PIQManager.getOdds(arg), arg.percent)).ToList();
            if (sortedPts.Count > 20)
                sortedPts.RemoveRange(20, sortedPts.Count - 20);
            sortedPts_per = sortedPts_per.Where(arg => arg.odds.stat.Equals("points")).OrderByDescending(arg => arg.percent).ToList();
            if (sortedPts_per.Count > 20)
                sortedPts_per.RemoveRange(20, sortedPts_per.Count - 20);
            
            //default to ev view/order
            tableDataPts.sortedByPercent = false;
            tableDataPts.isAllGames = true;
            tableDataPts.propsList = sortedPts;
            tableDataPts.evList = sortedPts;
            tableDataPts.percentList = sortedPts_per;
            tableDataPts.headerText = "Points";
            allPointsTable.Source = tableDataPts;

            allPointsTable.ReloadData();

            //pra
            SAOParlaySuggestionsTableDataSource tableDataPra = new SAOParlaySuggestionsTableDataSource(betslipView);
            // The stat string has to match the PRA label exactly, including the comma, spaces and
            // ampersand.
            sortedPra = sortedPra.Where(arg => arg.odds.stat.Equals("points, rebounds, & assists")).OrderByDescending(arg => DataManager.Manager.getEVFloat(PIQManager.getOdds(arg), arg.percent)).ToList();
            if (sortedPra.Count > 20)
                sortedPra.RemoveRange(20, sortedPra.Count - 20);
            sortedPra_per = sortedPra_per.Where(arg => arg.odds.stat.Equals("points, rebounds, & assists")).OrderByDescending(arg => arg.percent).ToList();
            if (sortedPra_per.Count > 20)
                sortedPra_per.RemoveRange(20, sortedPra_per.Count - 20);
            
            //default to ev view/order
            tableDataPra.sortedByPercent = false;
            tableDataPra.isAllGames = true;
            tableDataPra.propsList = sortedPra;
            tableDataPra.evList = sortedPra;
            tableDataPra.percentList = sortedPra_per;
            tableDataPra.headerText = "Pts, Rebounds, Assists";
            allPRATable.Source = tableDataPra;

            allPRATable.ReloadData();

            //gamelines
            SAOParlaySuggestionsTableDataSource tableDataGamelines = new SAOParlaySuggestionsTableDataSource(betslipView);
            // The game lines were already filtered to total, spread and moneyline above, so only
            // ranking and the cap of 20 happen here.
            sortedGamelines = sortedGamelines.OrderByDescending(arg => DataManager.Manager.getEVFloat(PIQManager.getOdds(arg), arg.percent)).ToList();
            if (sortedGamelines.Count > 20)
                sortedGamelines.RemoveRange(20, sortedGamelines.Count - 20);
            sortedGamelines_per = sortedGamelines_per.OrderByDescending(arg => arg.percent).ToList();
            if (sortedGamelines_per.Count > 20)
                sortedGamelines_per.RemoveRange(20, sortedGamelines_per.Count - 20);
            
            //default to ev view/order
            tableDataGamelines.sortedByPercent = false;
            tableDataGamelines.isAllGames = true;
            tableDataGamelines.propsList = sortedGamelines;
            tableDataGamelines.evList = sortedGamelines;
            tableDataGamelines.percentList = sortedGamelines_per;
            tableDataGamelines.headerText = "Game Lines";
            allGameLinesTable.Source = tableDataGamelines;

            allGameLinesTable.ReloadData();

            //ks
            SAOParlaySuggestionsTableDataSource tableDataKs = new SAOParlaySuggestionsTableDataSource(betslipView);
            // Strikeouts fill the table placed on page 2 for sport 2.
            sortedKs = sortedKs.Where(arg => arg.odds.stat.Equals("strikeouts")).OrderByDescending(arg => DataManager.Manager.getEVFloat(PIQManager.getOdds(arg), arg.percent)).ToList();
            if (sortedKs.Count > 20)
                sortedKs.RemoveRange(20, sortedKs.Count - 20);
            sortedKs_per = sortedKs_per.Where(arg => arg.odds.stat.Equals("strikeouts")).OrderByDescending(arg => arg.percent).ToList();
           if (sortedKs_per.Count > 20)
                sortedKs_per.RemoveRange(20, sortedKs_per.Count - 20);
            
            //default to ev view/order
            tableDataKs.sortedByPercent = false;
            tableDataKs.isAllGames = true;
            tableDataKs.propsList = sortedKs;
            tableDataKs.evList = sortedKs;
            tableDataKs.percentList = sortedKs_per;
            tableDataKs.headerText = "Strikeouts";
            allStrikeoutsTable.Source = tableDataKs;

            allStrikeoutsTable.ReloadData();

            // Without product 1000, a roadblock view is laid over page 1, on top of the picks
            // table, and setupAllPicks is not called.
            if (!hasProductWithId(1000))
            {
                // The roadblock is built at the origin with one page's size, then moved to x =
                // width so that it covers exactly the second page.
                var roadBlock = getRoadblock(new CoreGraphics.CGRect(0, 0,
                homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height));
                roadBlock.Frame = new CoreGraphics.CGRect(homeScrollView.Frame.Size.Width, 0,
                    homeScrollView.Frame.Size.Width, homeScrollView.Frame.Size.Height);
                homeScrollView.AddSubview(roadBlock);
            }
            else
            {
                // Gets the full, unranked and uncapped market list taken before any sorting or
                // truncation.
                setupAllPicks(allPicksList);
            }

            if (premium)
            {
                // The current page is set first because the offset is computed from it: page 1
                // times the width.
                pageControl.CurrentPage = 1;
                homeScrollView.SetContentOffset(new CoreGraphics.CGPoint(((int)pageControl.CurrentPage * homeScrollView.Frame.Size.Width), 0), true);
            }
        }
    }
}
