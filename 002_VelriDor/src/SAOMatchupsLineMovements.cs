/*
 * Builds an iOS line-movement panel for one game. setup lays out the TIME, SPREAD, TOTAL and ML
 * headers in a scroll view and fills a table from the game's odds movements through
 * SAOMatchupsLineMovementsTableDataSource. It sizes the table to its full content so the scroll
 * view does the scrolling. Five private plot builders each sort the same movement sets by the date
 * of one market, turn them into date/value series for an SAOMovementPlot model, and write the
 * first and last entries into shared open/current string fields. setup reads only the away spread
 * pair of those fields, so its labels show values only if makeAwaySpreadPlot ran before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using CoreGraphics;
using Microsoft.Maui;
using UIKit;

namespace VelriDor
{
    public class SAOMatchupsLineMovements
    {
        UIView awaySpreadPlot;
        UIView homeSpreadPlot;
        UIView totalPlot;
        UIView awayMoneylinePlot;
        UIView homeMoneylinePlot;
        /// <summary>
        /// openValue and currentValue get their text from the away spread strings in setup.
        /// </summary>
        UILabel openLabel = new UILabel();
        UILabel currentLabel = new UILabel();
        UILabel openValue = new UILabel();
        UILabel currentValue = new UILabel();

        /// <summary>
        /// Open (first) and current (last) display strings per market, written only by the matching
        /// make…Plot method. They start empty. A spread builder that finds no favorite keeps the
        /// previous string. The total and moneyline strings become null when the chosen set lacks
        /// that market.
        /// </summary>
        string openAwaySpread = "";
        string openHomeSpread = "";
        string openAwayMoneyline = "";
        string openHomeMoneyline = "";
        string openTotal = "";
        string currentAwaySpread = "";
        string currentHomeSpread = "";
        string currentAwayMoneyline = "";
        string currentHomeMoneyline = "";
        string currentTotal = "";

        /// <summary>
        /// Replaced on every setup call, and always handed a non-null oddsList there.
        /// </summary>
        SAOMatchupsLineMovementsTableDataSource dataSource;

        int spreadTotalMoneyline = 0;

        Microsoft.Maui.MauiContext mauiContext;

        /// <summary>
        /// thisView is the view callers place. setup puts scrollView inside it at the same size,
        /// and the headers, divider and table go inside scrollView.
        /// </summary>
        public UIView thisView = new UIView();
        public UIScrollView scrollView = new UIScrollView();
        UITableView lineMovementsTable = new UITableView();
        bool awayTeamShowing = true;

        public SAOMatchupsLineMovements()
        {
            // The application delegate must be an AppDelegate. Otherwise the as-cast yields null
            // and reading _mauiContext throws during construction.
            mauiContext = (UIKit.UIApplication.SharedApplication?.Delegate as AppDelegate)._mauiContext;
        }

        /// <summary>
        /// Sizes both views to size, adds the column headers, a divider and the movements table to
        /// scrollView, then sets the scroll content height from the table. Header columns are
        /// derived from size.Width.
        /// </summary>
        public void setup(CGSize size, SAOGame game)
        {
            thisView.Frame = new CGRect(0, 0, size.Width, size.Height);
            scrollView.Frame = new CGRect(0, 0, size.Width, size.Height);
            thisView.BackgroundColor = UIColor.White;

            // Copies the away spread strings as they stand now. setup does not call
            // makeAwaySpreadPlot, so on a fresh instance both labels get empty text.
            openValue.Text = openAwaySpread;
            currentValue.Text = currentAwaySpread;

            // All four headers share one small bold style. Only TIME is left-aligned at the
            // margin; the three market headers are centered in equal slots across the right half.
            UILabel timeHeader = new UILabel();
            UILabel spreadHeader = new UILabel();
            UILabel totalHeader = new UILabel();
            UILabel moneylineHeader = new UILabel();
            timeHeader.Text = "TIME";
            timeHeader.TextAlignment = UITextAlignment.Left;
            timeHeader.TextColor = Constants.Color.SAOLosingScore;
            timeHeader.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            timeHeader.Lines = 1;

            spreadHeader.Text = "SPREAD";
            spreadHeader.TextAlignment = UITextAlignment.Center;
            spreadHeader.TextColor = Constants.Color.SAOLosingScore;
            spreadHeader.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            spreadHeader.Lines = 1;
            
            totalHeader.Text = "TOTAL";
            totalHeader.TextAlignment = UITextAlignment.Center;
            totalHeader.TextColor = Constants.Color.SAOLosingScore;
            totalHeader.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            totalHeader.Lines = 1;
            
            moneylineHeader.Text = "ML";
            moneylineHeader.TextAlignment = UITextAlignment.Center;
            moneylineHeader.TextColor = Constants.Color.SAOLosingScore;
            moneylineHeader.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
            moneylineHeader.Lines = 1;
            
            
            // Right half split into three slots with 3-point gaps. Example for a 375-point width:
            // spreadWidth = 187 (truncated), piece = (187 - 17) / 3 = 56. SPREAD sits at x 187,
            // TOTAL at 246 and ML at 305, ending at 361.
            int spreadWidth = (int)(size.Width / 2);
            int spreadPieceWidth = (spreadWidth - 17) / 3;
            spreadHeader.Frame = new CGRect(spreadWidth, 5, spreadPieceWidth, 15);
            totalHeader.Frame = new CGRect(spreadWidth + spreadPieceWidth + 3, 5, spreadPieceWidth, 15);
            moneylineHeader.Frame = new CGRect(spreadWidth + (spreadPieceWidth + 3) * 2, 5, spreadPieceWidth, 15);
            
            // TIME has a fixed 100-point slot that does not depend on size.
            timeHeader.Frame = new CGRect(5, 5, 100, 15);
            

            scrollView.AddSubviews(spreadHeader, totalHeader, moneylineHeader, timeHeader);

            // One-point divider at a fixed y of 380, not tied to size or to the table's height.
            var tableBorder = new UIView();
            tableBorder.BackgroundColor = Constants.Color.SAOTableBG;
            tableBorder.Frame = new CGRect(0, 380, size.Width, 1);
            scrollView.AddSubview(tableBorder);

            scrollView.AddSubview(lineMovementsTable);

            dataSource = new SAOMatchupsLineMovementsTableDataSource();
            dataSource.thisGame = game;
            // A missing game, odds or movements, or an empty movements list, all give the data
            // source a fresh empty list, so it never sees null. A non-empty list is shared with
            // the game, not copied.
            if (game?.odds?.movements != null && game != null)
            {
                if (game.odds?.movements.Count > 0)
                {
                    dataSource.oddsList = game.odds.movements;
                }
                else
                {
                    dataSource.oddsList = new List<SAOSet>();
                }
            }
            else
            {
                dataSource.oddsList = new List<SAOSet>();
            }
            lineMovementsTable.Source = dataSource;
            lineMovementsTable.ReloadData();
            // The table first gets the full height minus the 20-point header strip so
            // LayoutIfNeeded can compute ContentSize. It is then resized to exactly that content
            // height, leaving the table nothing to scroll and handing scrolling to scrollView.
            lineMovementsTable.Frame = new CGRect(0, 20, size.Width, size.Height-20);
            lineMovementsTable.LayoutIfNeeded();
            lineMovementsTable.Frame = new CGRect(0, 20, size.Width, lineMovementsTable.ContentSize.Height);
            // The table is already a subview here. Adding it again moves it to the front rather
            // than adding a second copy.
            scrollView.AddSubview(lineMovementsTable);
            
            
            // Content height is the table content plus 30: the 20-point header offset above it and
            // 10 points below. A 600-point table gives 630.
            scrollView.ContentSize = new CGSize(size.Width, lineMovementsTable.ContentSize.Height + 30);

            thisView.AddSubview(scrollView);
        }

        /// <summary>
        /// Builds the total series and the openTotal/currentTotal strings from the game's
        /// movements, ordered by total date. It returns early, leaving both strings unchanged, when
        /// movements is missing.
        /// </summary>
        void makeTotalPlot(SAOGame game)
        {
            SAOMovementPlot plot = new SAOMovementPlot();

            List<double> dVals = new List<double>();
            List<DateTime> dateVals = new List<DateTime>();

            if (game?.odds?.movements == null)
            {
                return;
            }
            // Sets with no total or no total date get a null key, and null sorts before any date.
            // So index 0 can be such a set.
            List<SAOSet> orderedMovements = game.odds.movements.OrderBy(arg => arg?.total?.date).ToList();
            

            foreach (SAOSet thisSet in orderedMovements)
            {
                if (thisSet != null)
                {
                    // value goes straight into a double list, so this test only rules out a
                    // missing total. The date test below keeps dVals and dateVals the same length,
                    // index for index.
                    if (thisSet.total?.value != null && thisSet != null)
                    {
                        if (thisSet.total?.date != null)
                        {
                            dVals.Add(thisSet.total.value);
                            // The date is cast to long and converted from a Unix timestamp by
                            // AppHelper.
                            DateTime theTime = AppHelper.UnixTimeStampToDateTime((long)thisSet.total.date);
                            dateVals.Add(theTime);
                        }
                    }
                }
            }

            // Taken from the first and last sorted sets whether or not they passed the filters
            // above. If that set has no total, the string becomes null.
            if (orderedMovements.Count > 0)
            {
                openTotal = orderedMovements[0].total?.value.ToString();
                currentTotal = orderedMovements[orderedMovements.Count - 1].total?.value.ToString();
            }

            // With no usable points, the model gets a single point: value 0 at the current time,
            // instead of empty lists.
            if (dateVals.Count == 0 && dVals.Count == 0)
            {
                dVals.Add(0);
                dateVals.Add(DateTime.Now);
            }
            var model = plot.CreatePlotModel("", dateVals, dVals);

            // Add border on the bottom and left side of plot
            model.PlotAreaBorderThickness = new OxyPlot.OxyThickness(1, 0, 0, 1);

            // Parses to RGB (0, 133, 255).
            byte red1 = byte.Parse("00");
            byte green1 = byte.Parse("133");
            byte blue1 = byte.Parse("255");
            List<OxyPlot.OxyColor> borderColor = new List<OxyPlot.OxyColor>
            {
                OxyPlot.OxyColor.FromRgb(red1, green1, blue1)
            };
            // OxyPlot cycles DefaultColors for series without their own colour. With one entry,
            // every such series uses this colour.
            model.DefaultColors = borderColor;

            CGRect plotFrame = new CGRect(0, 110, scrollView.Frame.Size.Width, 200);
        }

        /// <summary>
        /// Builds the away spread series and openAwaySpread/currentAwaySpread, ordering the sets by
        /// spread date. Null handling, the empty fallback and styling match makeTotalPlot.
        /// </summary>
        void makeAwaySpreadPlot(SAOGame game)
        {
            SAOMovementPlot plot = new SAOMovementPlot();

            List<double> dVals = new List<double>();
            List<DateTime> dateVals = new List<DateTime>();

            if (game?.odds?.movements == null) 
            {
                return;
            }
            List<SAOSet> orderedMovements = game?.odds?.movements?.OrderBy(arg => arg?.spread?.date).ToList();

            foreach (SAOSet thisSet in orderedMovements)
            {
                if (thisSet != null)
                {
                    if (thisSet.spread?.value != null && thisSet != null)
                    {
                        if (thisSet.spread?.date != null)
                        {
                            // When getFavorite reports away for this set, the sign is flipped. A
                            // 3.5 spread with the away side favored plots as -3.5 for away;
                            // otherwise it plots as 3.5. A null favorite takes the unflipped
                            // branch.
                            if ("away".Equals(DataManager.Manager.getFavorite(thisSet.spread)))
                            {
                                dVals.Add(thisSet.spread.value * -1);
                            }
                            else
                            {
                                dVals.Add(thisSet.spread.value);
                            }
                            
                            DateTime theTime = AppHelper.UnixTimeStampToDateTime((long)thisSet.spread.date);
                            dateVals.Add(theTime);
                        }
                    }
                }
            }

            if (orderedMovements.Count > 0)
            {
                // The open string is set only when the first set has a favorite. A favored away
                // side reads as the negated value, e.g. 3.5 gives "-3.5".
                if (DataManager.Manager.getFavorite(orderedMovements[0].spread) != null)
                {
                    if (DataManager.Manager.getFavorite(orderedMovements[0].spread).Equals("away"))
                    {
                        openAwaySpread = (orderedMovements[0].spread?.value * -1).ToString();
                    }
                    else
                    {
                        // Any non-null favorite other than away gets a '+' prefix on the raw
                        // value, so 3.5 reads "+3.5".
                        openAwaySpread = "+" + orderedMovements[0].spread?.value.ToString();
                    }
                }
                
                // Same rule for the last set, giving the current string. A null favorite leaves
                // the earlier currentAwaySpread in place.
                if (DataManager.Manager.getFavorite(orderedMovements[orderedMovements.Count-1].spread) != null)
                {
                    if (DataManager.Manager.getFavorite(orderedMovements[orderedMovements.Count - 1].spread).Equals("away"))
                    {
                        currentAwaySpread = (orderedMovements[orderedMovements.Count - 1].spread?.value * -1).ToString();
                    }
                    else
                    {
                        currentAwaySpread = "+" + orderedMovements[orderedMovements.Count - 1].spread?.value.ToString();
                    }
                }
                
            }

            if (dateVals.Count == 0 && dVals.Count == 0)
            {
                dVals.Add(0);
                dateVals.Add(DateTime.Now);
            }
            // Same single-point fallback and plot styling as the total plot.
            var model = plot.CreatePlotModel("", dateVals, dVals);

            // Add border on the bottom and left side of plot
            model.PlotAreaBorderThickness = new OxyPlot.OxyThickness(1, 0, 0, 1);

            byte red1 = byte.Parse("00");
            byte green1 = byte.Parse("133");
            byte blue1 = byte.Parse("255");
            List<OxyPlot.OxyColor> borderColor = new List<OxyPlot.OxyColor>
            {
                OxyPlot.OxyColor.FromRgb(red1, green1, blue1)
            };
            model.DefaultColors = borderColor;

            CGRect plotFrame = new CGRect(0, 140, scrollView.Frame.Size.Width, 200);
        }

        /// <summary>
        /// Mirror of makeAwaySpreadPlot for the home side, writing openHomeSpread/currentHomeSpread
        /// from the same spread data.
        /// </summary>
        void makeHomeSpreadPlot(SAOGame game)
        {
            SAOMovementPlot plot = new SAOMovementPlot();

            List<double> dVals = new List<double>();
            List<DateTime> dateVals = new List<DateTime>();

            if (game?.odds?.movements == null)
            {
                return;
            }
            List<SAOSet> orderedSpreadMovements = game?.odds?.movements?.OrderBy(arg => arg?.spread?.date).ToList();

            foreach (SAOSet thisSet in orderedSpreadMovements)
            {
                if (thisSet != null)
                {
                    if (thisSet.spread?.value != null && thisSet != null)
                    {
                        if (thisSet.spread?.date != null)
                        {
                            // Home side favored flips the sign. For a 3.5 spread with home
                            // favored, home plots -3.5 while the away plot shows 3.5, so the two
                            // series are opposite.
                            if ("home".Equals(DataManager.Manager.getFavorite(thisSet.spread)))
                            {
                                dVals.Add(thisSet.spread.value * -1);
                            }
                            else
                            {
                                dVals.Add(thisSet.spread.value);
                            }
                            
                            DateTime theTime = AppHelper.UnixTimeStampToDateTime((long)thisSet.spread.date);
                            dateVals.Add(theTime);
                        }
                    }
                }
            }

            // Open/current strings follow the away builder's rule with "home" as the favored
            // value. If getFavorite returns null, the earlier string is kept.
            if (orderedSpreadMovements.Count > 0)
            {
                if (DataManager.Manager.getFavorite(orderedSpreadMovements[0].spread) != null)
                {
                    if (DataManager.Manager.getFavorite(orderedSpreadMovements[0].spread).Equals("home"))
                    {
                        openHomeSpread = (orderedSpreadMovements[0].spread?.value * -1).ToString();
                    }
                    else
                    {
                        openHomeSpread = "+" + orderedSpreadMovements[0].spread?.value.ToString();
                    }
                }
                if (DataManager.Manager.getFavorite(orderedSpreadMovements[orderedSpreadMovements.Count - 1].spread) != null)
                {
                    if (DataManager.Manager.getFavorite(orderedSpreadMovements[orderedSpreadMovements.Count - 1].spread).Equals("home"))
                    {
                        currentHomeSpread = (orderedSpreadMovements[orderedSpreadMovements.Count - 1].spread?.value * -1).ToString();
                    }
                    else
                    {
                        currentHomeSpread = "+" + orderedSpreadMovements[orderedSpreadMovements.Count - 1].spread?.value.ToString();
                    }
                }
                
            }

            // Empty-series fallback, as in the other builders.
            if (dateVals.Count == 0 && dVals.Count == 0)
            {
                dVals.Add(0);
                dateVals.Add(DateTime.Now);
            }
            var model = plot.CreatePlotModel("", dateVals, dVals);

            // Add border on the bottom and left side of plot
            model.PlotAreaBorderThickness = new OxyPlot.OxyThickness(1, 0, 0, 1);

            byte red1 = byte.Parse("00");
            byte green1 = byte.Parse("133");
            byte blue1 = byte.Parse("255");
            List<OxyPlot.OxyColor> borderColor = new List<OxyPlot.OxyColor>
            {
                OxyPlot.OxyColor.FromRgb(red1, green1, blue1)
            };
            model.DefaultColors = borderColor;

            CGRect plotFrame = new CGRect(0, 140, scrollView.Frame.Size.Width, 200);
        }

        /// <summary>
        /// Builds the away moneyline series and openAwayMoneyline/currentAwayMoneyline, ordering
        /// the sets by moneyline date rather than spread or total date.
        /// </summary>
        void makeAwayMoneylinePlot(SAOGame game)
        {
            SAOMovementPlot plot = new SAOMovementPlot();

            List<double> mVals = new List<double>();
            List<DateTime> moneylineDateVals = new List<DateTime>();

            if (game?.odds?.movements == null)
            {
                return;
            }
            List<SAOSet> orderedMoneylineMovements = game?.odds?.movements?.OrderBy(arg => arg?.moneyline?.date).ToList();

            foreach (var thisSet in orderedMoneylineMovements)
            {
                if (thisSet != null)
                {
                    // Skips sets with no moneyline or no away price, and then sets with no
                    // moneyline date.
                    if (thisSet.moneyline?.away != null && thisSet != null)
                    {
                        if (thisSet.moneyline?.date != null)
                        {
                            // The away price is cast to double for the shared value list.
                            mVals.Add((double)thisSet.moneyline.away);
                            DateTime theTime = AppHelper.UnixTimeStampToDateTime((long)thisSet.moneyline.date);
                            moneylineDateVals.Add(theTime);
                        }
                    }
                }
            }

            if (orderedMoneylineMovements.Count > 0)
            {
                // Positive prices get a '+' prefix: 150 reads "+150", -170 stays "-170", and 0
                // reads "0". If the set has no moneyline, the comparison is false and the string
                // becomes null.
                if (orderedMoneylineMovements[0].moneyline?.away > 0)
                {
                    openAwayMoneyline = "+" + orderedMoneylineMovements[0].moneyline?.away.ToString();
                } else
                {
                    openAwayMoneyline = orderedMoneylineMovements[0].moneyline?.away.ToString();
                }
                
                
                if (orderedMoneylineMovements[orderedMoneylineMovements.Count - 1].moneyline?.away > 0)
                {
                    currentAwayMoneyline = "+" + orderedMoneylineMovements[orderedMoneylineMovements.Count - 1].moneyline?.away.ToString();
                } else
                {
                    currentAwayMoneyline = orderedMoneylineMovements[orderedMoneylineMovements.Count - 1].moneyline?.away.ToString();
                }
                
            }

            // Single-point fallback keeps the model from receiving empty series.
            if (moneylineDateVals.Count == 0 && mVals.Count == 0)
            {
                mVals.Add(0);
                moneylineDateVals.Add(DateTime.Now);
            }

            // The moneyline plots pass true as the extra CreatePlotModel argument; the total and
            // spread plots omit it.
            var model = plot.CreatePlotModel("", moneylineDateVals, mVals, true);

            // Add border on the bottom and left side of plot
            model.PlotAreaBorderThickness = new OxyPlot.OxyThickness(1, 0, 0, 1);

            byte red1 = byte.Parse("00");
            byte green1 = byte.Parse("133");
            byte blue1 = byte.Parse("255");
            List<OxyPlot.OxyColor> borderColor = new List<OxyPlot.OxyColor>
            {
                OxyPlot.OxyColor.FromRgb(red1, green1, blue1)
            };
            model.DefaultColors = borderColor;

            CGRect plotFrame = new CGRect(0, 140, scrollView.Frame.Size.Width, 200);
        }

        /// <summary>
        /// Mirror of makeAwayMoneylinePlot using the home price, writing
        /// openHomeMoneyline/currentHomeMoneyline.
        /// </summary>
        void makeHomeMoneylinePlot(SAOGame game)
        {
            SAOMovementPlot plot = new SAOMovementPlot();

            List<double> mVals = new List<double>();
            List<DateTime> moneylineDateVals = new List<DateTime>();

            if (game?.odds?.movements == null)
            {
                return;
            }
            List<SAOSet> orderedMoneylineMovements = game?.odds?.movements?.OrderBy(arg => arg?.moneyline?.date).ToList();

            foreach (SAOSet thisSet in orderedMoneylineMovements)
            {
                if (thisSet != null)
                {
                    // Requires both a moneyline and a home price, then a moneyline date, so mVals
                    // and moneylineDateVals stay aligned.
                    if (thisSet.moneyline?.home != null && thisSet != null)
                    {
                        if (thisSet.moneyline?.date != null)
                        {
                            mVals.Add((double)thisSet.moneyline.home);
                            DateTime theTime = AppHelper.UnixTimeStampToDateTime((long)thisSet.moneyline.date);
                            moneylineDateVals.Add(theTime);
                        }
                    }
                }
            }

            if (orderedMoneylineMovements.Count > 0)
            {
                // Same sign formatting as the away moneyline: -120 reads "-120" and 110 reads
                // "+110". A missing moneyline on the first or last set gives null.
                if (orderedMoneylineMovements[0].moneyline?.home > 0)
                {
                    openHomeMoneyline = "+" + orderedMoneylineMovements[0].moneyline?.home.ToString();
                } else
                {
                    openHomeMoneyline = orderedMoneylineMovements[0].moneyline?.home.ToString();
                }
                
                
                if (orderedMoneylineMovements[orderedMoneylineMovements.Count - 1].moneyline?.home > 0)
                {
                    currentHomeMoneyline = "+" + orderedMoneylineMovements[orderedMoneylineMovements.Count - 1].moneyline?.home.ToString();
                } else
                {
                    currentHomeMoneyline = orderedMoneylineMovements[orderedMoneylineMovements.Count - 1].moneyline?.home.ToString();
                }
            }
            
            // Empty-series fallback, matching the other four builders.
            if (moneylineDateVals.Count == 0 && mVals.Count == 0)
            {
                mVals.Add(0);
                moneylineDateVals.Add(DateTime.Now);
            }

            // The true argument matches the away moneyline plot.
            var model = plot.CreatePlotModel("", moneylineDateVals, mVals, true);

            // Add border on the bottom and left side of plot
            model.PlotAreaBorderThickness = new OxyPlot.OxyThickness(1, 0, 0, 1);

            byte red1 = byte.Parse("00");
            byte green1 = byte.Parse("133");
            byte blue1 = byte.Parse("255");
            List<OxyPlot.OxyColor> borderColor = new List<OxyPlot.OxyColor>
            {
                OxyPlot.OxyColor.FromRgb(red1, green1, blue1)
            };
            model.DefaultColors = borderColor;

            CGRect plotFrame = new CGRect(0, 140, scrollView.Frame.Size.Width, 200);
        }
    }
}
