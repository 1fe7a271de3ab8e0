/*
 * Hosts one UITableView inside thisView. On each setup call it points the table at one of three
 * data sources, chosen by DataManager.Manager.PreferredSport. Each source is created the first
 * time it is needed and then reused, so repeated setup calls only replace its data lists before
 * reloading. For games whose state is "live", lists are shown in reversed order. The period-based
 * branch also builds a row of period buttons above the table; tapping one swaps the source's plays
 * and reloads. selectedQuarter and firstTime persist across calls, so a chosen period survives
 * later setup calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor;

public class SAOMatchupsPlayByPlay
{
    private SAONFLPlayByPlayTableDataSource nflplaybyplay;

    private SAONBAPlayByPlayTableDataSource nbaplaybyplay;

    private SAOMLBPlayByPlayTableDataSource mlbplaybyplay;

    /// <summary>
    /// Index into the period list from getNBAPlays. It starts at 0 and is moved to the last period
    /// only on the first non-empty load of a live game.
    /// </summary>
    private int selectedQuarter;

    private UITableView playByPlayTable;

    public UIView thisView = new UIView();

    /// <summary>
    /// Makes the jump to the last period happen once, so later setup calls keep whatever period was
    /// tapped.
    /// </summary>
    private bool firstTime = true;

    /// <summary>
    /// Resizes thisView on every call, but creates the table only once. If the sport matches no
    /// branch, the table keeps its previous source.
    /// </summary>
    public void setup(CGSize size, SAOGame game)
    {
        thisView.Frame = new CGRect(0f, 0f, size.Width, size.Height);
        thisView.BackgroundColor = UIColor.White;
        if (playByPlayTable == null)
        {
            playByPlayTable = new UITableView();
            playByPlayTable.BackgroundColor = UIColor.White;
            playByPlayTable.Bounces = false;
            playByPlayTable.Frame = new CGRect(0f, 0f, size.Width, size.Height);
            thisView.AddSubview(playByPlayTable);
        }

        if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB)
        {
            getNFLData(game);
        }
        else if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.MLB)
        {
            getMLBData(game);
        }
        else if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NBA || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB || DataManager.Manager.PreferredSport.Id == 13)
        {
            getNBAandNHLData(game, size);
        }
    }

    /// <summary>
    /// Force.DeepCloner copies the list together with the possessions and plays it reaches, so
    /// changes to the copy stay off the game's data.
    /// </summary>
    public List<SAOPossession> DeepClone(List<SAOPossession> a)
    {
        return Force.DeepCloner.DeepClonerExtensions.DeepClone(a);
    }

    private void getNFLData(SAOGame game)
    {
        if (nflplaybyplay == null)
        {
            // The NFL source keeps flat lists here, unlike the nested rowHeights list in the MLB
            // source. They are set up once and kept across calls.
            nflplaybyplay = new SAONFLPlayByPlayTableDataSource(game, false, false);
            nflplaybyplay.rowHeights = new List<float>();
            nflplaybyplay.cellList = new List<SAONFLPlayByPlayTableCell>();
            nflplaybyplay.cellLoaded = new List<bool>();
        }

        // When the game or its possessions are null, the source keeps its earlier possessions and
        // the table is still reloaded.
        if (game?.possessions != null)
        {
            nflplaybyplay.possessions = DeepClone(game.possessions);
            // State is compared case-insensitively. Only the order of possessions is reversed;
            // plays inside each possession keep their order.
            if (game.state.ToLower().Equals("live"))
            {
                nflplaybyplay.possessions.Reverse();
            }
        }

        playByPlayTable.Source = nflplaybyplay;
        playByPlayTable.ReloadData();
    }

    private void getMLBData(SAOGame game)
    {
        if (mlbplaybyplay == null)
        {
            // The game given on first creation stays inside the source; later games reach it only
            // through possessions.
            mlbplaybyplay = new SAOMLBPlayByPlayTableDataSource(game);
        }

        if (game?.possessions != null)
        {
            // This assigns a deep copy, so the reversals below never change the game's own
            // possessions and plays.
            mlbplaybyplay.possessions = DeepClone(game.possessions);
            // Live games get both levels reversed. For example, possessions [A, B], with A holding
            // plays [a1, a2], become [B, A], with A's plays as [a2, a1].
            if (game.state.ToLower().Equals("live"))
            {
                mlbplaybyplay.possessions.Reverse();
                foreach (SAOPossession possession in mlbplaybyplay.possessions)
                {
                    possession.plays.Reverse();
                }
            }
        }

        playByPlayTable.Source = mlbplaybyplay;
        playByPlayTable.ReloadData();
    }

    private void getNBAandNHLData(SAOGame game, CGSize size)
    {
        if (nbaplaybyplay == null)
        {
            // As with the MLB source, the game passed here is kept for every later call.
            nbaplaybyplay = new SAONBAPlayByPlayTableDataSource(game);
        }

        // One inner list of plays per period.
        List<List<SAOPlay>> periods = DataManager.Manager.getNBAPlays(game);
        if (periods.Count > 0)
        {
            if (firstTime)
            {
                firstTime = false;
                // A live game opens on its latest period; with 4 periods, selectedQuarter becomes
                // 3.
                if (game.state.ToLower().Equals("live"))
                {
                    selectedQuarter = periods.Count - 1;
                }
            }

            // ToList makes a new list, so the Reverse below leaves periods in their original
            // order.
            nbaplaybyplay.plays = periods[selectedQuarter].ToList();
            if (game.state.ToLower().Equals("live"))
            {
                nbaplaybyplay.plays.Reverse();
            }

            nbaplaybyplay.quarter = DataManager.Manager.getPeriodString(selectedQuarter);
            // The table moves down 50 points to clear the button strip, which spans y 10–40.
            playByPlayTable.Frame = new CGRect(0f, 50f, size.Width, size.Height - 50f);
            // The strip and buttons from earlier setup calls are removed before new ones are added.
            foreach (UIView oldView in thisView.Subviews)
            {
                if (oldView != playByPlayTable)
                {
                    oldView.RemoveFromSuperview();
                }
            }

            UIView quarterView = new UIView();
            quarterView.BackgroundColor = Constants.Color.SAOLightGray;
            quarterView.Frame = new CGRect(10f, 10f, thisView.Frame.Size.Width - 20f, 30f);
            quarterView.Layer.CornerRadius = 15f;
            quarterView.Layer.MasksToBounds = true;
            thisView.AddSubview(quarterView);
            // Each period gets an equal share of the strip. For example, a width of 340 with 4
            // periods gives (340 − 20) / 4 = 80, so buttons start at x 10, 90, 170 and 250.
            float width = (float)(thisView.Frame.Size.Width - 20f) / (float)periods.Count;
            List<UIButton> buttons = new List<UIButton>();
            float xPos = 10f;
            for (int i = 0; i < periods.Count; i++)
            {
                UIButton q1 = new UIButton();
                q1.Frame = new CGRect(xPos, 10f, width, 30f);
                if (i == selectedQuarter)
                {
                    q1.SetTitleColor(UIColor.White, UIControlState.Normal);
                    q1.BackgroundColor = Constants.Color.SAODarkTabColor;
                }
                else
                {
                    q1.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                    q1.BackgroundColor = UIColor.Clear;
                }

                q1.SetTitle(DataManager.Manager.getPeriodString(i), UIControlState.Normal);
                q1.TitleLabel.Font = UIFont.BoldSystemFontOfSize(13f);
                q1.Layer.CornerRadius = 15f;
                q1.Layer.MasksToBounds = true;
                // Tag holds the period index and is read back in the tap handler.
                q1.Tag = i;
                thisView.AddSubview(q1);
                buttons.Add(q1);
                xPos += width;
                // The handler captures the periods, buttons and game from this setup call, so a
                // tap uses that data until the next setup call rebuilds the buttons.
                q1.TouchUpInside += delegate(object sender, EventArgs e)
                {
                    selectedQuarter = (int)((UIButton)sender).Tag;
                    foreach (UIButton button in buttons)
                    {
                        button.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                        button.BackgroundColor = UIColor.Clear;
                    }

                    ((UIButton)sender).SetTitleColor(UIColor.White, UIControlState.Normal);
                    ((UIButton)sender).BackgroundColor = Constants.Color.SAODarkTabColor;
                    // The button title equals getPeriodString(i) set above, so the header text
                    // matches a fresh setup call.
                    nbaplaybyplay.quarter = ((UIButton)sender).Title(UIControlState.Normal);
                    nbaplaybyplay.plays = periods[selectedQuarter].ToList();
                    if (game.state.ToLower().Equals("live"))
                    {
                        nbaplaybyplay.plays.Reverse();
                    }

                    playByPlayTable.Source = nbaplaybyplay;
                    playByPlayTable.ReloadData();
                };
            }
        }
        else
        {
            // With no periods the table shows nothing. Any strip and table frame left from an
            // earlier call stay as they were.
            nbaplaybyplay.plays = new List<SAOPlay>();
        }

        playByPlayTable.Source = nbaplaybyplay;
        playByPlayTable.ReloadData();
    }
}
