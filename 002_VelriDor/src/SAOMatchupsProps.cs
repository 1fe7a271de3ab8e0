/*
 * Builds and drives a props screen for one game, where a two-segment pill switches between a
 * team-props table and a player-props table, each fed by a data source created on first use. setup
 * must run first: it lays out fixed bands (pill row from 0 to 46, type band from 47 to 93, tables
 * from 94 down), fills both tables and applies the remembered tab. Player props are grouped by
 * stat into a horizontally scrolling row of buttons whose Tag is the group index. Tapping one
 * stores that index in currentSelection, and switchProps sorts the chosen group and hands it to
 * the player table. The game and odds dictionaries stored by setup are the data passed into the
 * data sources.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using System.Linq;
using Newtonsoft.Json;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    public class SAOMatchupsProps
    {
        /// <summary>
        /// Controller handed to each data source when it is created; only the constructor sets it.
        /// </summary>
        UIViewController parent;

        bool gamePropsShowing = false;

        /// <summary>
        /// Segment buttons kept as fields so the tab methods can recolor them; setup reuses the
        /// same instances on every call.
        /// </summary>
        UIButton playerProps = new UIButton();
        UIButton gameProps = new UIButton();
        UIButton teamProps = new UIButton();

        /// <summary>
        /// Root view, replaced with a new instance on every setup call, so a reference taken before
        /// setup no longer shows the current content.
        /// </summary>
        public UIView thisView = new UIView();

        /// <summary>
        /// Horizontally scrolling strip of player stat buttons. It is a child of topBG, so the two
        /// overlay bands later added to thisView cover it unless they are hidden.
        /// </summary>
        UIScrollView buttonBG = new UIScrollView();
        /// <summary>
        /// Gray rounded backdrop drawn behind the two segment buttons.
        /// </summary>
        UIView propTypeButtonBG = new UIScrollView();

        UITableView gamePropsTable = new UITableView();
        /// <summary>
        /// The player and game tables are replaced on each setup call, but the team table instance
        /// is kept and re-added.
        /// </summary>
        public UITableView playerPropsTable = new UITableView();
        UITableView teamPropsTable = new UITableView();

        /// <summary>
        /// Overlay bands that occupy the same strip as buttonBG; setup recreates both.
        /// </summary>
        UIView gameLinesTypeBG = new UIScrollView();
        UIView teamPropsTypeBG = new UIScrollView();

        /// <summary>
        /// 0 means team props and 1 means player props. The value persists across setup calls, so a
        /// new layout reopens the last chosen tab; it starts on player props.
        /// </summary>
        int selectedTab = 1;

        UIButton propButton = new UIButton();

        /// <summary>
        /// Index of the selected stat group, equal to the Tag of the highlighted button; kept
        /// across rebuilds of the row.
        /// </summary>
        int currentSelection = 0;
        /// <summary>
        /// Segment width. setup stores halves of the row here, and setupGameProps overwrites it
        /// with thirds.
        /// </summary>
        float buttonWidth;

        /// <summary>
        /// Stat buttons in the same order as their Tag values, so position j in the tap handler is
        /// the button with Tag j.
        /// </summary>
        List<UIButton> propButtons = new List<UIButton>();

        /// <summary>
        /// 0 moneyline, 1 spread, 2 total. Chosen in the constructor and read only by
        /// setupGameProps; tapping a game line button does not change it.
        /// </summary>
        int gameLineSelection = 0;

        /// <summary>
        /// Each data source is created on first use and then reused, with only its lists and game
        /// replaced.
        /// </summary>
        SAOMatchupsGamePropsTableDataSource gameDataSource;
        SAOMatchupsPlayerPropsTableDataSource playerDataSource;
        SAOMatchupsTeamPropsTableDataSource teamDataSource;

        Dictionary<string, SAOGibObject> oddsCompareGib;

        SAOGame thisGame;

        Dictionary<string, SAOBookObject> myBooks;

        /// <summary>
        /// Only records the parent and the default game line; no views exist until setup runs.
        /// </summary>
        public SAOMatchupsProps(UIViewController main)
        {
            parent = main;

            // MLB starts game lines on moneyline, and every other sport starts on spread.
            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.MLB)
            {
                gameLineSelection = 0;
            }
            else
            {
                gameLineSelection = 1;
            }
        }

        /// <summary>
        /// Redraws the player table from what its data source already holds; it neither regroups
        /// nor re-sorts, which only switchProps does.
        /// </summary>
        public void refresh()
        {
            playerPropsTable.ReloadData();
        }

        /// <summary>
        /// Lays out the whole screen for size and stores the game and odds dictionaries, then fills
        /// the team and player tables and applies selectedTab.
        /// </summary>
        public void setup(CGSize size, SAOGame game, Dictionary<string, SAOGibObject> gib, Dictionary<string, SAOBookObject> books)
        {
            this.oddsCompareGib = gib;

            // Each call starts from a new root. The segment buttons, team table and buttonBG are
            // not recreated, so adding them here moves them off the previous root.
            thisView = new UIView();

            gamePropsTable = new UITableView();
            playerPropsTable = new UITableView();

            this.myBooks = books;

            thisGame = game;

            thisView.Frame = new CGRect(0, 0, size.Width, size.Height);
            thisView.BackgroundColor = UIColor.White;

            // The top area is 94 points tall: the pill row above the line at 46 and the type band
            // between 47 and the line at 93.
            UIView topBG = new UIView();
            topBG.BackgroundColor = UIColor.White;
            topBG.Frame = new CGRect(0, 0, size.Width, 94);

            thisView.AddSubview(topBG);

            UIView topLine = new UIView();
            topLine.BackgroundColor = Constants.Color.SAOLightGray;
            topLine.Frame = new CGRect(0, 46, size.Width, 1);

            thisView.AddSubview(topLine);

            UIView bottomLine = new UIView();
            bottomLine.BackgroundColor = Constants.Color.SAOLightGray;
            bottomLine.Frame = new CGRect(0, 93, size.Width, 1);

            thisView.AddSubview(bottomLine);

            propTypeButtonBG.BackgroundColor = Constants.Color.SAOLightGray;
            // The pill is inset 10 points on each side. The buttons sit 1 point inside it (x 11, y
            // 9, height 28), so a gray rim shows around the white selected segment.
            propTypeButtonBG.Frame = new CGRect(10, 8, size.Width - 20, 30);
            propTypeButtonBG.Layer.CornerRadius = 15;

            thisView.AddSubview(propTypeButtonBG);

            // Two equal halves of the pill's inner width. For a 375-point width, (375 - 22) / 2 =
            // 176.5, so team spans 11 to 187.5 and player spans 187.5 to 364.
            buttonWidth = (float)((size.Width - 22) / 2);

            teamProps.Frame = new CGRect(11, 9, buttonWidth, 28);
            teamProps.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            teamProps.BackgroundColor = UIColor.Clear;
            teamProps.SetTitle("Team Props", UIControlState.Normal);
            teamProps.TitleLabel.Font = UIFont.SystemFontOfSize(13);
            teamProps.Layer.CornerRadius = 15;
            teamProps.Layer.MasksToBounds = true;

            thisView.AddSubview(teamProps);

            // Starts where the team button ends. Its initial colors match the selected look,
            // because the default tab is player props.
            playerProps.Frame = new CGRect(buttonWidth + 11, 9, buttonWidth, 28);
            playerProps.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            playerProps.BackgroundColor = UIColor.White;
            playerProps.SetTitle("Player Props", UIControlState.Normal);
            playerProps.TitleLabel.Font = UIFont.SystemFontOfSize(13);
            playerProps.Layer.CornerRadius = 15;
            playerProps.Layer.MasksToBounds = true;

            thisView.AddSubview(playerProps);

            teamProps.TouchUpInside += (object sender, EventArgs e) =>
            {
                teamPropsSelected();
            };

            playerProps.TouchUpInside += (object sender, EventArgs e) =>
            {
                playerPropsSelected();
            };

            // Both tables fill the area below the top band with the same frame; only the Hidden
            // flags set by the tab methods decide which one shows.
            teamPropsTable.Frame = new CGRect(0, 94, size.Width, size.Height - 94);

            thisView.AddSubview(teamPropsTable);

            playerPropsTable.Frame = new CGRect(0, 94, size.Width, size.Height - 94);

            thisView.AddSubview(playerPropsTable);

            buttonBG.BackgroundColor = UIColor.White;
            // Spans the band between the two lines, inset 10 points like the pill; bouncing is off
            // so the row stops at its ends.
            buttonBG.Frame = new CGRect(10, 47, size.Width - 20, 46);

            buttonBG.ShowsHorizontalScrollIndicator = false;
            buttonBG.Bounces = false;

            topBG.AddSubview(buttonBG);

            // Both overlay bands are added to thisView after topBG, so they draw over buttonBG in
            // the same strip.
            gameLinesTypeBG = new UIScrollView();
            gameLinesTypeBG.BackgroundColor = UIColor.White;
            gameLinesTypeBG.Frame = new CGRect(0, 47, size.Width, 46);

            thisView.AddSubview(gameLinesTypeBG);

            teamPropsTypeBG = new UIScrollView();
            teamPropsTypeBG.BackgroundColor = UIColor.White;
            teamPropsTypeBG.Frame = new CGRect(0, 47, size.Width, 46);

            thisView.AddSubview(teamPropsTypeBG);

            // These read the frame widths of thisView and teamPropsTypeBG, so they must follow the
            // frame setup above. They must also precede the tab call so that call settles final
            // visibility.
            setupTeamProps();
            setupPlayerProps();

            // Reapplies the tab chosen before this call; the initial value 1 opens player props.
            if (selectedTab == 0)
            {
                teamPropsSelected();
            }
            else if (selectedTab == 1)
            {
                playerPropsSelected();
            }
        }

        /// <summary>
        /// Highlights the player segment with a white fill and accent text and dims the others.
        /// Both overlays are hidden so the stat strip shows through, and only the player table is
        /// visible.
        /// </summary>
        void playerPropsSelected()
        {
            selectedTab = 1;

            playerProps.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            playerProps.BackgroundColor = UIColor.White;
            gameProps.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            gameProps.BackgroundColor = UIColor.Clear;
            teamProps.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            teamProps.BackgroundColor = UIColor.Clear;

            buttonBG.Hidden = false;

            gameLinesTypeBG.Hidden = true;
            teamPropsTypeBG.Hidden = true;

            gamePropsTable.Hidden = true;
            playerPropsTable.Hidden = false;
            teamPropsTable.Hidden = true;
        }

        /// <summary>
        /// Mirror of playerPropsSelected: hides the stat strip, shows the team type band over that
        /// area, and leaves only the team table visible.
        /// </summary>
        void teamPropsSelected()
        {
            selectedTab = 0;

            teamProps.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            teamProps.BackgroundColor = UIColor.White;
            playerProps.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            playerProps.BackgroundColor = UIColor.Clear;
            gameProps.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            gameProps.BackgroundColor = UIColor.Clear;

            buttonBG.Hidden = true;

            gameLinesTypeBG.Hidden = true;
            teamPropsTypeBG.Hidden = false;

            teamPropsTable.Hidden = false;
            playerPropsTable.Hidden = true;
            gamePropsTable.Hidden = true;
        }

        /// <summary>
        /// Builds three game line buttons in gameLinesTypeBG and loads the game table with props
        /// whose stat matches the line. Each tap filters game_props again from thisGame, sets the
        /// two flags the data source receives, and reloads.
        /// </summary>
        void setupGameProps()
        {
            // Splits the row into thirds, for example (375 - 22) / 3 ≈ 117.67, replacing the
            // halves width stored by setup.
            buttonWidth = (float)((thisView.Frame.Size.Width - 22) / 3);

            UIButton moneyline = new UIButton();
            moneyline.Frame = new CGRect(11, 9, buttonWidth, 28);
            moneyline.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            moneyline.BackgroundColor = UIColor.Clear;
            moneyline.SetTitle("MoneyLine", UIControlState.Normal);
            moneyline.TitleLabel.Font = UIFont.SystemFontOfSize(13);

            gameLinesTypeBG.AddSubview(moneyline);

            UIButton spread = new UIButton();
            spread.Frame = new CGRect(buttonWidth + 11, 9, buttonWidth, 28);
            spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            spread.BackgroundColor = UIColor.Clear;
            spread.SetTitle("Spread", UIControlState.Normal);
            spread.TitleLabel.Font = UIFont.SystemFontOfSize(13);

            gameLinesTypeBG.AddSubview(spread);

            UIButton total = new UIButton();
            total.Frame = new CGRect((buttonWidth * 2) + 11, 9, buttonWidth, 28);
            total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
            total.BackgroundColor = UIColor.White;
            total.SetTitle("Total", UIControlState.Normal);
            total.TitleLabel.Font = UIFont.SystemFontOfSize(13);

            gameLinesTypeBG.AddSubview(total);

            // The handlers reach gameDataSource through the field at tap time, so the creation
            // further down has already run by then.
            moneyline.TouchUpInside += (object sender, EventArgs e) =>
            {
                moneyline.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);

                // A missing odds object or prop list becomes an empty list, so the filter yields
                // no rows.
                var gpList = (thisGame?.odds?.game_props != null ? thisGame?.odds?.game_props : new List<SAOOdds>());

                gpList = gpList.Where(arg => arg.stat.Equals("moneyline")).ToList();

                gameDataSource.propList = gpList;

                // These two flags are the only line type passed to the data source; moneyline
                // clears both.
                gameDataSource.isSpread = false;
                gameDataSource.isTotal = false;

                gamePropsTable.Source = gameDataSource;
                gamePropsTable.ReloadData();
            };

            spread.TouchUpInside += (object sender, EventArgs e) =>
            {
                spread.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);

                var gpList = (thisGame?.odds?.game_props != null ? thisGame?.odds?.game_props : new List<SAOOdds>());

                gpList = gpList.Where(arg => arg.stat.Equals("spread")).ToList();

                gameDataSource.propList = gpList;

                gameDataSource.isSpread = true;
                gameDataSource.isTotal = false;

                gamePropsTable.Source = gameDataSource;
                gamePropsTable.ReloadData();
            };

            total.TouchUpInside += (object sender, EventArgs e) =>
            {
                total.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);

                var gpList = (thisGame?.odds?.game_props != null ? thisGame?.odds?.game_props : new List<SAOOdds>());

                gpList = gpList.Where(arg => arg.stat.Equals("total")).ToList();

                gameDataSource.propList = gpList;

                gameDataSource.isSpread = false;
                gameDataSource.isTotal = true;

                gamePropsTable.Source = gameDataSource;
                gamePropsTable.ReloadData();
            };

            if (gameDataSource == null)
            {
                gameDataSource = new SAOMatchupsGamePropsTableDataSource(parent, oddsCompareGib, myBooks);
            }

            var gameProps = (thisGame?.odds?.game_props != null ? thisGame?.odds?.game_props : new List<SAOOdds>());

            // Applies the constructor's line with the same coloring, flags and filter that a tap
            // would apply.
            if (gameLineSelection == 0)
            {
                moneyline.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);

                gameDataSource.isSpread = false;
                gameDataSource.isTotal = false;

                gameProps = gameProps.Where(arg => arg.stat.Equals("moneyline")).ToList();
            }
            else if (gameLineSelection == 1)
            {
                spread.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);

                gameDataSource.isSpread = true;
                gameDataSource.isTotal = false;

                gameProps = gameProps.Where(arg => arg.stat.Equals("spread")).ToList();
            }
            else if (gameLineSelection == 2)
            {
                total.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);

                gameDataSource.isSpread = false;
                gameDataSource.isTotal = true;

                gameProps = gameProps.Where(arg => arg.stat.Equals("total")).ToList();
            }

            gameDataSource.thisGame = thisGame;
            gameDataSource.propList = gameProps;

            gamePropsTable.Source = gameDataSource;
            gamePropsTable.ReloadData();
        }

        /// <summary>
        /// Team props get a single full-width Total button and no filtering: the whole team_props
        /// list goes to the table.
        /// </summary>
        void setupTeamProps()
        {
            UIButton totals = new UIButton();
            // The width comes from teamPropsTypeBG's frame, which setup sets before calling this.
            totals.Frame = new CGRect(0, 9, teamPropsTypeBG.Frame.Size.Width, 28);
            totals.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            totals.BackgroundColor = UIColor.White;
            totals.SetTitle("Total", UIControlState.Normal);
            totals.TitleLabel.Font = UIFont.SystemFontOfSize(13);

            teamPropsTypeBG.AddSubview(totals);

            if (teamDataSource == null)
            {
                teamDataSource = new SAOMatchupsTeamPropsTableDataSource(parent, oddsCompareGib, myBooks);
            }

            var teamProps = (thisGame?.odds?.team_props != null ? thisGame?.odds?.team_props : new List<SAOOdds>());

            teamDataSource.thisGame = thisGame;
            teamDataSource.propList = teamProps;

            teamPropsTable.Source = teamDataSource;
            teamPropsTable.ReloadData();
        }

        /// <summary>
        /// Rebuilds the stat button row from player_props, then loads the current group through
        /// switchProps.
        /// </summary>
        void setupPlayerProps()
        {
            var allPlayerProps = (thisGame?.odds?.player_props != null ? thisGame?.odds?.player_props : new List<SAOOdds>());

            // GroupBy keeps groups in order of each stat's first appearance. switchProps groups
            // the same list the same way, so button i and group i name the same stat.
            var groupedProps = allPlayerProps.GroupBy(p => p.stat).Select(grp => grp.ToList()).ToList();

            // Old buttons are removed from buttonBG first, so a new row does not stack over the
            // previous one.
            foreach (UIButton button in propButtons)
            {
                button.RemoveFromSuperview();
            }

            propButtons.Clear();

            if (allPlayerProps != null)
            {
                List<string> statNames = new List<string>();

                foreach (List<SAOOdds> group in groupedProps)
                {
                    if (group != null && group.Count > 0)
                    {
                        statNames.Add(group[0].stat);
                    }
                }

                float titlesWidth = 0;

                // Measures each upper-cased title at 13 points with SizeToFit to get the total
                // text width before laying out.
                foreach (string stat in statNames)
                {
                    UIButton measureButton = new UIButton();
                    measureButton.SetTitle(stat.ToUpper(), UIControlState.Normal);
                    measureButton.TitleLabel.Font = UIFont.SystemFontOfSize(13);
                    measureButton.Layer.CornerRadius = 15;
                    measureButton.Layer.MasksToBounds = true;
                    measureButton.Frame = new CGRect(0, 0, 65, 30);
                    measureButton.SizeToFit();

                    titlesWidth += (float)measureButton.Frame.Size.Width;
                }

                // Splits the leftover width evenly across buttons. For example, with width 375 and
                // titles of 60, 80 and 70: (375 - 210 - 22) / 3 ≈ 47.67, so the buttons end near
                // 354 and fit the 355-point strip.
                float padding = (float)((thisView.Frame.Size.Width - titlesWidth - 22) / statNames.Count);

                // The floor keeps titles apart when they exceed the width, and the row then
                // scrolls. With no stats, dividing by zero gives infinity, but no buttons are
                // made, so the value goes unused.
                if (padding < 20)
                {
                    padding = 20;
                }

                float x = 1;

                for (int i = 0; i < statNames.Count; i++)
                {
                    string stat = statNames[i];

                    UIButton statButton = new UIButton();

                    // currentSelection survives rebuilds. If it is past the new stat count, no
                    // button is highlighted and switchProps passes an empty list.
                    if (i == currentSelection)
                    {
                        statButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                        statButton.BackgroundColor = UIColor.White;
                    }
                    else
                    {
                        statButton.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                        statButton.BackgroundColor = UIColor.Clear;
                    }

                    statButton.SetTitle(stat.ToUpper(), UIControlState.Normal);
                    statButton.TitleLabel.Font = UIFont.SystemFontOfSize(13);
                    // The Tag is the group index that the tap handler reads back.
                    statButton.Tag = i;
                    statButton.Layer.CornerRadius = 15;
                    statButton.Layer.MasksToBounds = true;
                    // Sized to its title first, then widened by padding and given the band's full
                    // 46-point height. x advances by the final width, so the buttons abut.
                    statButton.Frame = new CGRect(x, 0, 65, 46);
                    statButton.SizeToFit();

                    statButton.Frame = new CGRect(x, 0, statButton.Frame.Size.Width + padding, 46);

                    x += (float)statButton.Frame.Size.Width;

                    buttonBG.AddSubview(statButton);

                    statButton.TouchUpInside += (object sender, EventArgs e) =>
                    {
                        // Takes the index from the sender's Tag and recolors every button by
                        // position, relying on propButtons matching Tag order.
                        currentSelection = (int)((UIButton)sender).Tag;

                        for (int j = 0; j < propButtons.Count; j++)
                        {
                            if (j == currentSelection)
                            {
                                propButtons[j].SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                                propButtons[j].BackgroundColor = UIColor.White;
                            }
                            else
                            {
                                propButtons[j].SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                                propButtons[j].BackgroundColor = UIColor.Clear;
                            }
                        }

                        switchProps();
                    };

                    propButtons.Add(statButton);
                }

                // Content width is where the last button ends; when that exceeds buttonBG's frame,
                // the row scrolls.
                buttonBG.ContentSize = new CGSize(x, 30);

                // Loads the selected stat's group right away, so the table matches the highlighted
                // button.
                switchProps();
            }
            else
            {
                if (playerDataSource == null)
                {
                    playerDataSource = new SAOMatchupsPlayerPropsTableDataSource(parent, myBooks);
                }

                List<List<SAOOdds>> emptyProps = new List<List<SAOOdds>>();
                emptyProps.Add(new List<SAOOdds>());

                playerDataSource.allProps = new List<SAOOdds>();
                playerDataSource.propList = emptyProps;
                playerDataSource.oddsCompareGib = oddsCompareGib;

                playerPropsTable.Source = playerDataSource;
                playerPropsTable.ReloadData();
            }
        }

        /// <summary>
        /// Regroups player_props by stat and sorts only the selected group. It passes that group
        /// wrapped as a one-element list of groups, plus the full unfiltered list, to the data
        /// source.
        /// </summary>
        void switchProps()
        {
            // Created here on first use; setupPlayerProps calls this method, so the data source
            // exists before the first reload.
            if (playerDataSource == null)
            {
                playerDataSource = new SAOMatchupsPlayerPropsTableDataSource(parent, myBooks);
            }

            var allPlayerProps = (thisGame?.odds?.player_props != null ? thisGame?.odds?.player_props : new List<SAOOdds>());

            var groupedProps = allPlayerProps.GroupBy(p => p.stat).Select(grp => grp.ToList()).ToList();

            List<List<SAOOdds>> selectedProps = new List<List<SAOOdds>>();

            // An index past the last group leaves selectedProps empty, so the table receives zero
            // groups.
            if (groupedProps != null && groupedProps.Count > currentSelection)
            {
                // With sortActual set, the order is current descending, then value descending,
                // then over ascending. Otherwise it is value descending, then over ascending, then
                // current descending. The sorted list replaces the group in place before wrapping.
                if (playerDataSource.sortActual)
                {
                    groupedProps[currentSelection] = groupedProps[currentSelection].OrderByDescending(x => x.current).ThenByDescending(y => y.value).ThenBy(z => z.over).ToList();
                }
                else
                {
                    groupedProps[currentSelection] = groupedProps[currentSelection].OrderByDescending(x => x.value).ThenBy(y => y.over).ThenByDescending(z => z.current).ToList();
                }

                selectedProps.Add(groupedProps[currentSelection]);
            }

            // All fields are set before Source is assigned and ReloadData runs, so the reload
            // reads the new lists.
            playerDataSource.thisGame = thisGame;
            playerDataSource.propList = selectedProps;
            playerDataSource.allProps = allPlayerProps;
            playerDataSource.oddsCompareGib = oddsCompareGib;

            playerPropsTable.Source = playerDataSource;
            playerPropsTable.ReloadData();
        }
    }
}
