/*
 * Builds a section that compares one game's odds across several sportsbooks, as a table with
 * spread, total and moneyline columns. setup sizes the container and places the header labels and
 * the table inside a scroll view, adding a top banner when isLegalState reports true, then starts
 * getData. getData returns to the main thread, builds one SAOSet per book from the game's live or
 * current odds, gives them to SAOMatchupsOddsTableDataSource, and resizes the table and scroll
 * content to fit the rows. Selecting a row calls back into this view, which hands the work to a
 * new SAOOddsCompareWidgetView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ZenteTec;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;
using Color = VelriDor.Constants.Color;

namespace VelriDor
{
    public class SAOMatchupsOddsCompareView
    {
        SAOOddsRootObject myData;
        SAOMatchupsOddsTableDataSource dataSource;
        UIViewController parent;
        SAOGame thisGame;
        /// <summary>
        /// Book objects from the event data; each book's name is lowercased and used as the key
        /// when looking up its odds in every market's comparison dictionary.
        /// </summary>
        Dictionary<string, SAOBookObject> books;
        /// <summary>
        /// Passed to SAOOddsCompareWidgetView by isLegalState and openAffiliatePage, so setup
        /// assigns it before it calls isLegalState.
        /// </summary>
        Dictionary<string, SAOGibObject> oddsCompareGib;
        PIQBetSlipView betSlipView;
        /// <summary>
        /// Root view that callers place on screen; getData reads its frame width to size the table
        /// and scroll content.
        /// </summary>
        public UIView thisView = new UIView();
        UILabel spread_label = new UILabel();
        UILabel total_label = new UILabel();
        UILabel moneyline_label = new UILabel();
        UITableView oddsTable = new UITableView();
        UIScrollView scrollView = new UIScrollView();
        protected readonly ISettingsManager SettingsManager = new SettingsManager();

        /// <summary>
        /// Its frame height is added below the table when getData computes the scroll view's
        /// content height.
        /// </summary>
        UIView trends = new UIView();
        UIImageView fanduel_export_bg = new UIImageView();
        UIImageView fanduel_export_new = new UIImageView();
        UILabel fanduel_export_label = new UILabel();

        UIColor blue = UIColor.Clear.FromHexString("0C64B0", 1.0f);
       /// <summary>
       /// parent is used only to run getData's work on the main thread.
       /// </summary>
       public SAOMatchupsOddsCompareView(UIViewController main)
       {
            parent = main;
        }

        /// <summary>
        /// data may be null, which leaves thisGame and books null so getData produces an empty
        /// table; live selects the event's live odds instead of its current odds.
        /// </summary>
        public void setup(CGSize size, SAOEventData data, Dictionary<string, SAOGibObject> gib, bool live = false)
        {
            oddsCompareGib = gib;
            thisGame = data?.@event;
            books = data?.books;
            thisView.Frame = new CGRect(0, 0, size.Width, size.Height);
            thisView.BackgroundColor = UIColor.White;

            fanduel_export_bg.Image = UIImage.FromBundle("fanduel_export_bg");
            fanduel_export_bg.Frame = new CGRect(0, 0, size.Width, 45);

            fanduel_export_new.Image = UIImage.FromBundle("fanduel_new");
            fanduel_export_new.Frame = new CGRect(10, 12, 40, 25);

            fanduel_export_label.Text = "Click any odds to send the bet directly to your bet slip in the app!";
            fanduel_export_label.Font = UIFont.SystemFontOfSize(11);
            fanduel_export_label.TextColor = UIColor.White;
            fanduel_export_label.Lines = 0;
            fanduel_export_label.Frame = new CGRect(60, 0, size.Width - 70, 45);

            spread_label.Text = "SPREAD";
            spread_label.TextAlignment = UITextAlignment.Center;
            spread_label.TextColor = Color.SAOLosingScore;
            spread_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
            spread_label.Lines = 1;

            total_label.Text = "TOTAL";
            total_label.TextAlignment = UITextAlignment.Center;
            total_label.TextColor = Color.SAOLosingScore;
            total_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
            total_label.Lines = 1;

            moneyline_label.Text = "ML";
            moneyline_label.TextAlignment = UITextAlignment.Center;
            moneyline_label.TextColor = Color.SAOLosingScore;
            moneyline_label.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
            moneyline_label.Lines = 1;

            // Odds columns begin at the horizontal midpoint. With a width of 375, the columns
            // start at 187.5 and colSize is (187.5 - 14) / 3 ≈ 57.83, so spread, total and ML
            // start at 187.5, 247.33 and 307.17, with 2-point gaps, and the last column ends at
            // 365.
            float seventyFourPercent = (float)(size.Width / 2);

            float colSize = ((seventyFourPercent - 14) / 3);

            oddsTable.BackgroundColor = UIColor.White;
            oddsTable.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            oddsTable.Bounces = false;

            UIView animationView = new UIView();
            animationView.BackgroundColor = UIColor.Clear;
            animationView.Layer.MasksToBounds = true;
            animationView.UserInteractionEnabled = false;

            // With the banner, the 45-point banner sits at the top, the headers are at y 60 and
            // the table at 75, under a clear, non-interactive 145-point overlay. Without it, the
            // headers are at 15 and the table at 30.
            if (isLegalState())
            {
                spread_label.Frame = new CGRect(seventyFourPercent, 60, colSize, 15);
                total_label.Frame = new CGRect(seventyFourPercent + colSize + 2, 60, colSize, 15);
                moneyline_label.Frame = new CGRect(seventyFourPercent + (colSize + 2) * 2, 60, colSize, 15);
                oddsTable.Frame = new CGRect(0, 75, size.Width, size.Height - 75);

                animationView.Frame = new CGRect(0, 0, size.Width, 145);
                scrollView.AddSubviews(spread_label, total_label, moneyline_label, oddsTable, animationView, fanduel_export_bg, fanduel_export_new, fanduel_export_label, fanduel_export_bg, fanduel_export_new, fanduel_export_label);
            }
            else
            {
                spread_label.Frame = new CGRect(seventyFourPercent, 15, colSize, 15);
                total_label.Frame = new CGRect(seventyFourPercent + colSize + 2, 15, colSize, 15);
                moneyline_label.Frame = new CGRect(seventyFourPercent + (colSize + 2) * 2, 15, colSize, 15);
                oddsTable.Frame = new CGRect(0, 30, size.Width, size.Height - 30);
                scrollView.AddSubviews(spread_label, total_label, moneyline_label, oddsTable);
            }

            // Content size starts equal to the frame; getData enlarges it once the rows are
            // loaded.
            scrollView.Frame = new CGRect(0, 0, size.Width, size.Height);
            scrollView.ContentSize = new CGSize(size.Width, size.Height);
            thisView.AddSubview(scrollView);

            // getData immediately posts its work back to the main thread, so the table is filled
            // some time after setup returns.
            Task.Run(() => { getData(live); });

        }

        /// <summary>
        /// Creates a fresh SAOOddsCompareWidgetView on each call and asks it, using oddsCompareGib;
        /// setup and getData both call this, and their vertical offsets depend on it giving the
        /// same answer.
        /// </summary>
        public bool isLegalState() {
            SAOOddsCompareWidgetView odds = new SAOOddsCompareWidgetView();
            return odds.isLegalState(oddsCompareGib);
        }

        /// <summary>
        /// theseOdds and side are passed through unchanged; row selection passes null for both.
        /// </summary>
        public void openAffiliatePage(string bookname, SAOOdds theseOdds = null, string side = null)
        {
            SAOOddsCompareWidgetView odds = new SAOOddsCompareWidgetView();
            odds.openAffiliatePage(bookname, oddsCompareGib, theseOdds, side);
        }

        void getData(bool live = false) {
            parent.BeginInvokeOnMainThread(() => {
                dataSource = new SAOMatchupsOddsTableDataSource();
                dataSource.isLive = live;
                dataSource.oddsCompareView = this;
                // Keyed by lowercased book name; only books with at least one market end up here.
                Dictionary<string, SAOSet> data = new Dictionary<string, SAOSet>();
                if (books != null)
                {
                    dataSource.books = books;
                    SAOSet s = new SAOSet();
                    if (live)
                    {
                        s = thisGame?.odds?.live;
                    }
                    else
                    {
                        s = thisGame?.odds?.current;
                    }
                    // For each book and each market, TryGetValue replaces the freshly created
                    // SAOOdds with the stored entry, or with null when that book has no price, so
                    // a missing book leaves that market null. Found odds are stamped with the
                    // market's id, its lowercased description and its side.
                    foreach (SAOBookObject book in books.Values.ToList())
                    {
                        SAOSet set = new SAOSet();
                        if (s?.moneyline?.comparison != null)
                        {
                            SAOOdds moneyline = new SAOOdds();
                            s?.moneyline?.comparison.TryGetValue(book.name.ToLower(), out moneyline);
                            if (moneyline != null)
                            {
                                moneyline.id = s.moneyline.id;
                                moneyline.stat = s.moneyline.description.ToLower();
                                moneyline.side = s.moneyline.side;
                            }
                            set.moneyline = moneyline;
                        }
                        else
                        {
                            set.moneyline = null;
                        }
                        if (s?.spread?.comparison != null)
                        {
                            SAOOdds spread = new SAOOdds();
                            s?.spread?.comparison.TryGetValue(book.name.ToLower(), out spread);
                            if (spread != null)
                            {
                                spread.id = s.spread.id;
                                spread.stat = s.spread.description.ToLower();
                                spread.side = s.spread.side;
                            }
                            set.spread = spread;
                        }
                        else
                        {
                            set.spread = null;
                        }
                        if (s?.total?.comparison != null)
                        {
                            SAOOdds total = new SAOOdds();
                            s?.total?.comparison.TryGetValue(book.name.ToLower(), out total);
                            if (total != null)
                            {
                                total.id = s.total.id;
                                total.stat = s.total.description.ToLower();
                                total.side = s.total.side;
                            }
                            set.total = total;
                        }
                        else
                        {
                            set.total = null;
                        }
                        // Books with no odds in any market are skipped, so there can be fewer rows
                        // than books. Two book names that are equal when lowercased would make Add
                        // throw ArgumentException.
                        if (set.total != null || set.spread != null || set.moneyline != null)
                        {
                            data.Add(book.name.ToLower(), set);
                        }

                    }
                    dataSource.oddsList = data;
                }
                else
                {
                    // With no books, both collections are empty and the table shows zero rows.
                    dataSource.books = new Dictionary<string, SAOBookObject>();
                    dataSource.oddsList = new Dictionary<string, SAOSet>();
                }
                dataSource.thisGame = thisGame;
                oddsTable.Source = dataSource;
                oddsTable.ReloadData();
                // Must match the table top chosen in setup: 75 with the banner, 30 without.
                int offset = 30;
                if (isLegalState()) {
                    offset = 75;
                }
                // The first frame lets the table lay out its rows so ContentSize reflects them,
                // and the second makes the table exactly as tall as all its rows, leaving
                // scrolling to the outer scroll view. For example, 4 rows of 75 give a table
                // height of 300 and a content height of 300 + trends height + 75 + 10 with the
                // banner.
                oddsTable.Frame = new CGRect(0, offset, this.thisView.Frame.Size.Width, oddsTable.ContentSize.Height);
                oddsTable.LayoutIfNeeded();
                oddsTable.Frame = new CGRect(0, offset, this.thisView.Frame.Size.Width, oddsTable.ContentSize.Height);
                trends.Frame = new CGRect(0, oddsTable.Frame.Height + offset, trends.Frame.Width, trends.Frame.Height);
                scrollView.ContentSize = new CGSize(this.thisView.Frame.Size.Width, oddsTable.Frame.Height + trends.Frame.Height + offset + 10);
            });
        }
       
        /// <summary>
        /// Reloads from the current data source without rebuilding oddsList.
        /// </summary>
        public  void UpdateTable()
        {
            oddsTable.ReloadData();
        }

        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };
    }

    

    /// <summary>
    /// Supplies one row per entry in oddsList and sends row taps back to the owning
    /// SAOMatchupsOddsCompareView.
    /// </summary>
    public class SAOMatchupsOddsTableDataSource : UITableViewSource
    {
        public SAOGame thisGame;
        public SAOMatchupsOddsCompareView oddsCompareView;
        public bool isLive;
        /// <summary>
        /// Rows are addressed by position in oddsList.ToList(), so row order follows the
        /// dictionary's enumeration order. GetCell and RowSelected agree only while the dictionary
        /// is not changed between calls.
        /// </summary>
        public Dictionary<string, SAOSet> oddsList =
            new Dictionary<string, SAOSet>();

        public Dictionary<string, SAOBookObject> books =
            new Dictionary<string, SAOBookObject>();

        public SAOMatchupsOddsTableDataSource()
        {
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return oddsList.Count;
        }

        // Customize the number of sections in the table view.
        public override nint NumberOfSections(UITableView tableView)
        {
            return 1;
        }

        /// <summary>
        /// Reuses a cell by identifier when one is available, otherwise creates one. Either way the
        /// cell receives this row's book-name/SAOSet pair plus the game, the books and the live
        /// flag, and keeps a reference back to this source.
        /// </summary>
        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            NSString cellIdentifier = new NSString("SAOMatchupsOddsTableCell");
            SAOMatchupsOddsTableCell cell = tableView.DequeueReusableCell(cellIdentifier) as SAOMatchupsOddsTableCell;
            if (cell == null)
            {
                cell = new SAOMatchupsOddsTableCell(cellIdentifier, oddsList.ToList()[indexPath.Row], thisGame, books, isLive);
            }
            else
            {
                cell.UpdateCell(oddsList.ToList()[indexPath.Row], thisGame, books, isLive);
            }
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            cell.dataSource = this;
            return cell;
        }

        /// <summary>
        /// The row's key, the lowercased book name, opens that book's affiliate page without
        /// specific odds. The empty BeginUpdates/EndUpdates pair makes the table recompute its row
        /// layout.
        /// </summary>
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            oddsCompareView.openAffiliatePage(oddsList.ToList()[indexPath.Row].Key, null, null);
            tableView.DeselectRow(indexPath, false);
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            tableView.BeginUpdates();
            tableView.EndUpdates();
        }

        /// <summary>
        /// Fixed row height, matching EstimatedHeight; getData relies on the resulting ContentSize
        /// to size the table.
        /// </summary>
        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            return 75;
        }

        public override nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath)
        {
            return 75;
        }
    }
}
