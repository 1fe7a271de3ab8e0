/*
 * Holds the matchup's expert picks page. setup keeps the game, books, odds-compare entries and
 * markets, sizes the container and its table to the given size, and calls refresh. refresh wraps
 * that stored state in a new SAOExpertPicksTableDataSource and reloads the table. Calling refresh
 * before setup would build a source with no game and no books.
 */
using System.Collections.Generic;
using CoreGraphics;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    /// <summary>
    /// The matchup's $ PICKS tab: the game's expert picks in the expert picks table, locked
    /// without premium. refresh rebuilds the table so a purchase is seen.
    /// </summary>
    public class SAOMatchupsExpertPicks
    {
        public SAOMatchupsView myView;
        public UIView thisView = new UIView();
        UITableView picksTable = new UITableView();
        List<SAOPremiumPick> premiumPicks;
        SAOGame thisGame;
        Dictionary<string, SAOBookObject> books;
        Dictionary<string, SAOGibObject> oddsCompareGib;
        List<SAOParlayMarket> parlayMarkets;

        public SAOMatchupsExpertPicks(List<SAOPremiumPick> picks, SAOMatchupsView view)
        {
            premiumPicks = picks;
            myView = view;
        }

        public void setup(CGSize size, SAOGame game, Dictionary<string, SAOBookObject> myBooks, Dictionary<string, SAOGibObject> gib, SAOMatchupsRootObject matchups, List<SAOParlayMarket> markets)
        {
            thisGame = game;
            books = myBooks;
            oddsCompareGib = gib;
            parlayMarkets = markets;

            thisView.Frame = new CGRect(0, 0, size.Width, size.Height);
            thisView.BackgroundColor = Constants.Color.SAOTableBG;
            picksTable.Frame = new CGRect(0, 0, size.Width, size.Height);
            picksTable.BackgroundColor = UIColor.Clear;
            thisView.AddSubview(picksTable);
            refresh();
        }

        public void refresh()
        {
            // A null game gives an empty game list rather than a list holding null.
            var dataSource = new SAOExpertPicksTableDataSource(premiumPicks, thisGame == null ? new List<SAOGame>() : new List<SAOGame> { thisGame }, false, parlayMarkets);
            dataSource.parentView = myView;
            // Missing books become an empty dictionary; the odds-compare entries pass through as
            // they are, null included.
            dataSource.books = books ?? new Dictionary<string, SAOBookObject>();
            dataSource.oddsCompareGib = oddsCompareGib;
            // A fresh source is built on each refresh, so nothing carries over from the last one.
            picksTable.Source = dataSource;
            picksTable.ReloadData();
        }
    }
}
