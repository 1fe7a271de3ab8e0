/*
 * Builds and redraws a two-tab box score view for one game: a header with away and home buttons
 * sits above a vertically scrolling area with one section per stat category. The first call to
 * setup creates the views and wires the buttons. Every call stores the game, keeps the selected
 * tab and the vertical scroll position, and calls makeBoxScore. makeBoxScore clears the area and,
 * on the main thread of parent, lays out a fixed 120-point name column in boxView and the stat
 * columns in scrollView, which scrolls sideways. Tab taps set currentSelected and redraw from
 * currentGame.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using UIKit;
using System.Linq;
using Foundation;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.WebSockets;
using JallaTra.Core.Data;
using JallaTra.Core.Networking;
using Newtonsoft.Json.Linq;
using JallaTra.Core.Models;
using CoreGraphics;

namespace VelriDor{
    public class SAOMatchupsBoxscore{
        
        /// <summary>
        /// Used only to run the layout work of makeBoxScore on the main thread.
        /// </summary>
        UIViewController parent;	
        /// <summary>
        /// Selected tab: 0 shows away stats and 1 shows home stats. The value survives later setup
        /// calls, so a refresh keeps the tab the user picked.
        /// </summary>
        int currentSelected = 0;
        UIColor blue_color = UIColorExtensions.FromHexString(UIColor.Clear, "2696DF", 1);
        UIColor light_gray = UIColorExtensions.FromHexString(UIColor.Clear, "94a1a9", 1);
        UIView currentSelection = new UIView();
        public UIView thisView = new UIView();
        /// <summary>
        /// Vertical scroller under the header. It holds the fixed name column and scrollView, so
        /// both move together when scrolled up and down.
        /// </summary>
        public UIScrollView boxView = new UIScrollView();
        UIView header = new UIView();
        UIView buttonBG = new UIView();
        /// <summary>
        /// True until the first setup call, which builds the views and attaches the button handlers
        /// a single time.
        /// </summary>
        bool firsttime = true;
        UIButton awayTeam = new UIButton();
        UIButton homeTeam = new UIButton();
        /// <summary>
        /// Horizontal scroller for the stat columns, placed at x 120 inside boxView.
        /// </summary>
        UIScrollView scrollView = new UIScrollView();
        bool isdragging = false;
        /// <summary>
        /// Vertical offset of boxView, saved by later setup calls and reapplied after each redraw.
        /// It stays 0 until the second call.
        /// </summary>
        float currentScrollY = 0;
        /// <summary>
        /// Game most recently passed to setup, which the tab handlers read.
        /// </summary>
        SAOGame currentGame;

    	public SAOMatchupsBoxscore(UIViewController main){
    		parent = main;
    	}

    	public void setup(CGSize size, SAOGame game){

    		// Views are built once; later calls only save the scroll position before redrawing.
    		if(firsttime){
                firsttime = false;
                // thisView, boxView and currentSelection are replaced with fresh instances here,
                // so scrollView is added to the new boxView rather than the one created with the
                // field.
                thisView = new UIView();
                boxView = new UIScrollView();
                currentSelection = new UIView();

                boxView.AddSubview(scrollView);
            
                // generic
                thisView.Frame = new CGRect(0, 0, size.Width, size.Height);
                thisView.BackgroundColor = UIColor.White;
                // Starts 47 points down, one point below the 46-point header, and fills the rest
                // of the height.
                boxView.Frame = new CGRect(0, 47, size.Width, size.Height - 47);
                thisView.AddSubview(boxView);
                header.BackgroundColor = UIColor.White;
                header.Frame = new CGRect(0, 0, size.Width, 46);
                thisView.AddSubview(header);
                buttonBG.BackgroundColor = Constants.Color.SAOLightGray;
                // Pill-shaped track behind the two tabs; the buttons sit 1 point inside it on each
                // side.
                buttonBG.Frame = new CGRect(10, 8, size.Width - 20, 30);
                buttonBG.Layer.CornerRadius = 15;
                thisView.AddSubview(buttonBG);
                // Each tab gets half of the width left after the insets. With a 375-point width,
                // (375 - 30) / 2 = 172.5. The away tab then spans x 11 to 183.5 and the home tab x
                // 191.5 to 364, inside the track from 10 to 365 with an 8-point gap.
                float width_section = (float)(size.Width - 30) / 2;

                awayTeam.Frame = new CGRect(11, 9, width_section, 28);
                awayTeam.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                awayTeam.SetTitle(game?.away?.mascot, UIControlState.Normal);
                awayTeam.TitleLabel.Font = UIFont.SystemFontOfSize(13);
                awayTeam.BackgroundColor = UIColor.White;
                awayTeam.Layer.CornerRadius = 15;
                awayTeam.Layer.MasksToBounds = true;
                thisView.AddSubview(awayTeam);
                
                
                homeTeam.Frame = new CGRect(width_section + 19, 9, width_section, 28);
                homeTeam.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                homeTeam.SetTitle(game?.home?.mascot, UIControlState.Normal);
                homeTeam.TitleLabel.Font = UIFont.SystemFontOfSize(13);
                homeTeam.BackgroundColor = UIColor.Clear;
                homeTeam.Layer.CornerRadius = 15;
                homeTeam.Layer.MasksToBounds = true;
                thisView.AddSubview(homeTeam);

                // College sports (CFB, NCAAB) label the tabs by city, and a null city becomes an
                // empty title; other sports keep the mascot.
                if(DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB){
                    string awayName = game?.away?.city == null ? "" : game?.away?.city;
                    string homeName = game?.home?.city == null ? "" : game?.home?.city;
                    awayTeam.SetTitle(awayName, UIControlState.Normal);
                    homeTeam.SetTitle(homeName, UIControlState.Normal);
                }else{
                    awayTeam.SetTitle(game?.away?.mascot, UIControlState.Normal);
                    homeTeam.SetTitle(game?.home?.mascot, UIControlState.Normal);    
                }

                // The button handlers redraw with the game most recently passed to setup.
                awayTeam.TouchUpInside+= (sender, e) => {
                    currentSelected = 0;
                    awayTeam.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                    awayTeam.BackgroundColor = UIColor.White;

                    homeTeam.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                    homeTeam.BackgroundColor = UIColor.Clear;

                    makeBoxScore(currentGame);
                };

                homeTeam.TouchUpInside+= (sender, e) => {
                    currentSelected = 1;
                    homeTeam.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                    homeTeam.BackgroundColor = UIColor.White;

                    awayTeam.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                    awayTeam.BackgroundColor = UIColor.Clear;
                    makeBoxScore(currentGame, false);
                };

                
            }else{
                if(boxView != null){
                    // Taken before the redraw so makeBoxScore can restore it after the content is
                    // rebuilt.
                    currentScrollY = (float)boxView.ContentOffset.Y;
                }
            }

            // Stored before drawing so a later tab tap redraws this game.
            currentGame = game;
            // Reapplies the tab styling from currentSelected, because a refresh does not reset the
            // tab.
            if(currentSelected == 0){

                awayTeam.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                awayTeam.BackgroundColor = UIColor.White;

                homeTeam.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                homeTeam.BackgroundColor = UIColor.Clear;

                makeBoxScore(game);

            }else{
                homeTeam.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                homeTeam.BackgroundColor = UIColor.White;

                awayTeam.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
                awayTeam.BackgroundColor = UIColor.Clear;

                makeBoxScore(game, false);
            }

    	}

        /// <summary>
        /// Rebuilds the box score for one side: away when away is true, otherwise home. A null
        /// game, boxscore or stats yields an empty table with only its border lines.
        /// </summary>
        void makeBoxScore(SAOGame game, bool away = true){
            // Read before the thread switch; the views themselves are touched only inside the
            // main-thread block.
            var stats = game?.boxscore?.stats;
            parent.BeginInvokeOnMainThread(() => {
                    // Clears every previous row, label and line but keeps scrollView itself, which
                    // is emptied next.
                    foreach(UIView view in boxView.Subviews){
                        if(view != scrollView){
                            view.RemoveFromSuperview();
                        }
                    }

                    foreach(UIView view in scrollView.Subviews){
                        view.RemoveFromSuperview();
                    }

                    UIColor back_color = UIColorExtensions.FromHexString(UIColor.Clear, "f9fbfc", 1);


                    // The name column takes the first 120 points and the stat columns fill the
                    // rest.
                    scrollView.Frame = new CGRect(120, 0, boxView.Frame.Size.Width - 120, boxView.Frame.Size.Height);

                    // Background strip for the top 28 points. Like every fixed-column view, it is
                    // inserted beneath scrollView.
                    UIView bg = new UIView();
                    bg.BackgroundColor = back_color;
                    bg.Frame = new CGRect(0, 0, boxView.Frame.Size.Width, 28);
                    boxView.InsertSubviewBelow(bg, scrollView);

                    // width is the widest stat row in scrollView, y is the running height of the
                    // table, and x is the left edge of the next stat cell.
                    float width = 0;
                    int y = 0;
                    float x = 0;
                    // Despite its name, this holds whichever side is shown; it switches to home
                    // stats when away is false.
                    Dictionary<string, List<Dictionary<string, object>>> awayStats = stats?.away;
                    if(!away){
                        awayStats = stats?.home;
                    }
                    int index = 0;
                    // An empty dictionary lets a missing side fall through to drawing only the
                    // lines.
                    if(awayStats == null){
                        awayStats = new Dictionary<string, List<Dictionary<string, object>>>();
                    }
                    
                    // Each key is one section: a 28-point header band titled with the key, then
                    // one 28-point row per entry in its list. A section with 3 players takes 28 *
                    // 4 = 112 points.
                    foreach(KeyValuePair<string, List<Dictionary<string, object>>> kvp in awayStats.ToList()){
                        // Reserves space for the header band, which the first row draws at y - 28.
                        y+=28;
                        bool first = true;
                        index = 0;
                        foreach(Dictionary<string, object> dict in kvp.Value){
                            // The xid entry is removed from the source dictionary itself, so it
                            // never becomes a column and later redraws find it already gone.
                            dict.Remove("xid");
                            UIView row = new UIView();
                            // Shades every second row, those with index 1, 3, 5 and so on. Index 0
                            // is the first row, whose view is used below as the header band
                            // instead.
                            if(index++ % 2 == 1){
                                row.BackgroundColor = back_color;
                                row.Frame = new CGRect(0, y, boxView.Frame.Size.Width, 28);
                                boxView.InsertSubviewBelow(row, scrollView);
                            }
                            
                            

                            // The first row of a section also draws the header: the team's primary
                            // color across the full width at y - 28, plus the section title in the
                            // name column.
                            if(first){
                                if(away){
                                    row.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, game?.away?.colors?.primary, 1);
                                    row.Frame = new CGRect(0, y - 28, boxView.Frame.Size.Width, 28);
                                    boxView.InsertSubviewBelow(row, scrollView);
                                }else{
                                    row.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, game?.home?.colors?.primary, 1);
                                    row.Frame = new CGRect(0, y - 28, boxView.Frame.Size.Width, 28);
                                    boxView.InsertSubviewBelow(row, scrollView);
                                }
                                string title = kvp.Key;
                                UILabel titleLabel = new UILabel();
                                titleLabel.Text = title.ToUpper();
                                titleLabel.TextColor = UIColor.White;
                                titleLabel.Font = UIFont.BoldSystemFontOfSize(12);
                                titleLabel.Frame = new CGRect(10, y - 28, 110, 28);
                                titleLabel.TextAlignment = UITextAlignment.Left;
                                boxView.InsertSubviewBelow(titleLabel, scrollView);
                            }
                            // Stat cells of each row restart at the left edge of scrollView.
                            x = 0;
                            
                            foreach(KeyValuePair<string, object> data in dict.ToList()){
                                // add cells and scroll
                                float cellWidth = (float)scrollView.Frame.Size.Width;
                                // A cell's width is the scrollView width shared among the entries
                                // other than the name, with a floor of 35. With a 255-point area
                                // and 7 entries, 255 / 6 = 42.5. With 11 entries, 255 / 10 = 25.5
                                // is raised to 35, giving 350 points that scroll sideways.
                                if(cellWidth / (dict.ToList().Count - 1) < 35){
                                    cellWidth = 35;
                                }else{
                                    cellWidth = cellWidth / (dict.ToList().Count - 1);    
                                }

                                // Column headings come only from the first row of a section, at
                                // the same x as that row's cells. Later rows line up under them
                                // only if their keys come in the same order.
                                if(first){
                                    if(!data.Key.ToLower().Equals("name")){
                                        UILabel titleLabel2 = new UILabel();
                                        titleLabel2.Text = data.Key.ToUpper();
                                        titleLabel2.TextColor = UIColor.White;
                                        titleLabel2.TextAlignment = UITextAlignment.Center;
                                        titleLabel2.Frame = new CGRect(x, y - 28, cellWidth, 28);
                                        
                                        titleLabel2.Font = UIFont.BoldSystemFontOfSize(12);
                                        scrollView.AddSubview(titleLabel2);
                                    }
                                }

                                

                                // The name entry goes in the fixed column and does not advance x.
                                if(data.Key.ToLower().Equals("name")){
                                    string s = "";
                                    // Shortens the name to an initial plus the remaining words, so
                                    // "John Smith" becomes "J. Smith". An empty first word adds
                                    // no initial.
                                    List<string> names = data.Value.ToString().Split(" ").ToList();
                                    for(int i =0; i < names.Count; i++){
                                        if(i == 0){
                                            s+= names[0].Length > 0 ? names[0].ElementAt(0).ToString()+"." : "";
                                        }else{
                                            s+= " "+names[i];
                                        }
                                    }
                                    UILabel label = new UILabel();
                                    label.Text = s;
                                    label.TextColor = Constants.Color.EBDarkText;
                                    label.TextAlignment = UITextAlignment.Left;
                                    // Fixed column: x 10 and 110 wide, ending at the 120-point
                                    // edge where scrollView starts.
                                    label.Frame = new CGRect(10, y, 110, 28);
                                    label.Font = UIFont.SystemFontOfSize(12);
                                    boxView.InsertSubviewBelow(label, scrollView);
                                }else{
                                    UILabel label = new UILabel();
                                    // The value is shown through string concatenation, so a null
                                    // value prints as an empty cell.
                                    label.Text = ""+data.Value;
                                    label.TextColor = light_gray;
                                    label.TextAlignment = UITextAlignment.Center;
                                    label.Frame = new CGRect(x, y, cellWidth, 28);

                                    label.Font = UIFont.SystemFontOfSize(12);
                                    scrollView.AddSubview(label);
                                    
                                    // x grows only for stat cells, and width keeps the widest row
                                    // so the horizontal content size covers every row.
                                    x+=cellWidth;
                                    if(x > width){
                                        width = x;
                                    }    
                                }

                                
                            }
                            // After the first row, the section header is not drawn again.
                            first = false;
                            y+=28;
                            
                        }
                    }

                    
                    // Border lines: a vertical divider at the edge of the name column and
                    // horizontal lines at the top and bottom of the table.
                    UIView line1 = new UIView();
                    UIView lineWidth = new UIView();
                    UIView lineWidthBottom = new UIView();

                    line1.BackgroundColor = light_gray;
                    line1.Frame = new CGRect(120, 0, 1, y);
                    boxView.InsertSubviewBelow(line1, scrollView);

                    lineWidth.BackgroundColor = light_gray;
                    lineWidth.Frame = new CGRect(0, 0, boxView.Frame.Size.Width, 1);
                    boxView.InsertSubviewBelow(lineWidth, scrollView);

                    lineWidthBottom.BackgroundColor = light_gray;
                    lineWidthBottom.Frame = new CGRect(0, y, boxView.Frame.Size.Width, 1);
                    boxView.InsertSubviewBelow(lineWidthBottom, scrollView);

                    // scrollView is made as tall as the table so it scrolls only sideways, while
                    // boxView carries the vertical scrolling for both columns.
                    scrollView.Frame = new CGRect(120, 0, boxView.Frame.Size.Width - 120, y);
                    scrollView.ContentSize = new CGSize(width, y);
                    boxView.ContentSize = new CGSize(boxView.Frame.Size.Width, y); 
                    // Reapplies the saved offset without animation so a refresh does not jump back
                    // to the top.
                    boxView.SetContentOffset(new CGPoint(0, currentScrollY), false);
                });
        }
    }
}
