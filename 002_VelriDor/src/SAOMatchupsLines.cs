/*
 * Builds a game's betting-lines screen: a white 46-point top bar holding MoneyLine, Spread and
 * Total tabs, with a table filling the space below. setup must run before thisView is shown; it
 * stores the game and the gib/books dictionaries, rebuilds the views and calls setupGameProps.
 * Each tab deep-clones the game's game_props, keeps the entries whose stat matches the tab, and
 * gives the table a new SAOMatchupsGamePropsTableDataSource holding a cloned game. The tab
 * selected first comes from gameLineSelection, which the constructor derives from the preferred
 * sport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using UIKit;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Newtonsoft.Json;
using ModernHttpClient;
using Force.DeepCloner;



namespace VelriDor
{
    public class SAOMatchupsLines
    {

		public UIViewController parent;
		public UIView thisView = new UIView();
		/// <summary>
		/// Placed inside the top bar, but gameLinesTypeBG is later added over the same area, so the
		/// tabs draw above it.
		/// </summary>
		UIScrollView buttonBG = new UIScrollView();
		int currentSelection = 0;
		UITableView gamePropsTable = new UITableView();
		float buttonWidth;
		int selectedTab = 0; //0 means game, 1 means player, 2 means team
		/// <summary>
		/// 0 moneyline, 1 spread, 2 total; read only when setupGameProps picks the tab selected
		/// first.
		/// </summary>
		int gameLineSelection = 0;
		UIView gameLinesTypeBG = new UIScrollView();
		UIButton playerProps = new UIButton();
		UIButton gameProps = new UIButton();
		UIButton teamProps = new UIButton();
		UIButton propButton = new UIButton();
		/// <summary>
		/// Replaced by a new instance on every tab tap; setupGameProps creates the first one.
		/// </summary>
		SAOMatchupsGamePropsTableDataSource gameDataSource;
		SAOMatchupsPlayerPropsTableDataSource playerDataSource;
		SAOMatchupsTeamPropsTableDataSource teamDataSource;
		List<UIButton> propButtons = new List<UIButton>();
		Dictionary<string, SAOGibObject> oddsCompareGib;
		Dictionary<string, SAOBookObject> mybooks;
		SAOGame thisGame;
		public SAOMatchupsLines(UIViewController main)
		{
			parent = main;

			//start gamelineselection based on sport
			if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.MLB)
			{
				gameLineSelection = 0;
			}
			else
			{
				gameLineSelection = 1;
			}
			
		}

		public void setup(CGSize size, SAOGame game, Dictionary<string, SAOGibObject> gib, Dictionary<string,SAOBookObject> books)
		{
            mybooks = books;
			oddsCompareGib = gib;
			// Each call builds a new root view and table, so layout from an earlier call is not
			// reused; buttonBG is kept and re-added to the new bar.
			thisView = new UIView();
			gamePropsTable = new UITableView();
			thisGame = game;
			thisView.Frame = new CoreGraphics.CGRect(0, 0, size.Width, size.Height);
			thisView.BackgroundColor = UIColor.White;
		
			//add top bar
			UIView topbar = new UIView();
			topbar.BackgroundColor = UIColor.White;
			topbar.Frame = new CGRect(0, 0, size.Width, 46);
			thisView.AddSubview(topbar);

			//add top gray border
			UIView line = new UIView();
			line.BackgroundColor = Constants.Color.SAOLightGray;
			line.Frame = new CoreGraphics.CGRect(0, 46, size.Width, 1);
			thisView.AddSubview(line);

			//add table of lines
			gamePropsTable.Frame = new CoreGraphics.CGRect(0, 47, size.Width, size.Height - 47);
			thisView.AddSubview(gamePropsTable);

			//add overlay to topbar
			buttonBG.BackgroundColor = UIColor.White;
			buttonBG.Frame = new CoreGraphics.CGRect(10, 0, size.Width - 20, 46);
			buttonBG.ShowsHorizontalScrollIndicator = false;
			buttonBG.Bounces = false;
			topbar.AddSubview(buttonBG);


			//add backdrop above tablistsubview
			gameLinesTypeBG = new UIScrollView();
			gameLinesTypeBG.BackgroundColor = UIColor.White;
			gameLinesTypeBG.Frame = new CoreGraphics.CGRect(0, 0, size.Width, 46);
			thisView.AddSubview(gameLinesTypeBG);

			setupGameProps();
			
			
		}

		public List<SAOOdds> DeepClone(List<SAOOdds> a)
		   {
			// Returns an independent copy via Force.DeepCloner, so each data source gets its own
			// list and the game's lists are left unchanged.
			return a.DeepClone();
		}

		public SAOGame DeepCloneGame(SAOGame a)
		{
			return a.DeepClone();
		}



		private void setupGameProps()
        {
            // Three equal tabs between 11-point margins; at width 375 each is about 117.67 wide,
            // at x 11, 128.67 and 246.33.
            buttonWidth = (float)(thisView.Frame.Size.Width - 22) / 3;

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


			//set COntrols
			moneyline.TouchUpInside += (object sender, EventArgs e) => {
				//select sectrion
				moneyline.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
				spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
			   
				// A missing odds object or game_props list leads to an empty table rather than an
				// exception here.
				List<SAOOdds> gamePropList = (thisGame?.odds?.game_props != null) ? DeepClone(thisGame?.odds?.game_props) : new List<SAOOdds>();
				gamePropList = gamePropList.Where(arg => arg.stat.Equals("moneyline")).ToList();

				// Constructing a source also adds another hidden odds panel to the parent view.
				gameDataSource = new SAOMatchupsGamePropsTableDataSource(parent, oddsCompareGib, mybooks);
				gameDataSource.thisGame = DeepCloneGame(thisGame);
				gameDataSource.propList = gamePropList;
				gameDataSource.isSpread = false;
				gameDataSource.isTotal = false;

				//setup
				gamePropsTable.Source = gameDataSource;
				gamePropsTable.Hidden = false;
				gamePropsTable.ReloadData();
			};

			spread.TouchUpInside += (object sender, EventArgs e) => {
				//select sectrion
				spread.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
				total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
			
				List<SAOOdds> gamePropList = (thisGame?.odds?.game_props != null) ? DeepClone(thisGame?.odds?.game_props) : new List<SAOOdds>();
				gamePropList = gamePropList.Where(arg => arg.stat.Equals("spread")).ToList();

				gameDataSource = new SAOMatchupsGamePropsTableDataSource(parent, oddsCompareGib, mybooks);
				gameDataSource.thisGame = DeepCloneGame(thisGame);
				gameDataSource.propList = gamePropList;
				// Makes the header show the SPREAD column.
				gameDataSource.isSpread = true;
				gameDataSource.isTotal = false;

				//setup
				gamePropsTable.Source = gameDataSource;
				gamePropsTable.Hidden = false;
				gamePropsTable.ReloadData();
			};

			total.TouchUpInside += (object sender, EventArgs e) => {
				//select sectrion
				total.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
				spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
			   
				List<SAOOdds> gamePropList = (thisGame?.odds?.game_props != null) ? DeepClone(thisGame?.odds?.game_props) : new List<SAOOdds>();
				gamePropList = gamePropList.Where(arg => arg.stat.Equals("total")).ToList();

				gameDataSource = new SAOMatchupsGamePropsTableDataSource(parent, oddsCompareGib, mybooks);
				gameDataSource.thisGame = DeepCloneGame(thisGame);
				gameDataSource.propList = gamePropList;
				gameDataSource.isSpread = false;
				// Makes the header show the TOTAL column.
				gameDataSource.isTotal = true;

				//setup
				gamePropsTable.Source = gameDataSource;
				gamePropsTable.Hidden = false;
				gamePropsTable.ReloadData();
			};
			// On the first setup no tab has been tapped, so the initial source is created here; on
			// a later setup the existing source is reused and its flags and list are overwritten
			// below.
			if (gameDataSource == null)
			{
				gameDataSource = new SAOMatchupsGamePropsTableDataSource(parent, oddsCompareGib,mybooks);
			}

			// Same cloning as in the tab handlers, applied to the tab chosen by gameLineSelection.
			List<SAOOdds> gamePropList = (thisGame?.odds?.game_props != null) ? DeepClone(thisGame?.odds?.game_props) : new List<SAOOdds>();

			// A value outside 0 to 2 matches no branch, so the list stays unfiltered and the flags
			// keep their prior values.
			if (gameLineSelection == 0)
			{
				moneyline.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
				spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				gameDataSource.isSpread = false;
				gameDataSource.isTotal = false;

				gamePropList = gamePropList.Where(arg => arg.stat.Equals("moneyline")).ToList();
			}
			else if (gameLineSelection == 1)
			{
				spread.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
				total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				gameDataSource.isSpread = true;
				gameDataSource.isTotal = false;
				gamePropList = gamePropList.Where(arg => arg.stat.Equals("spread")).ToList();
			}
			else if (gameLineSelection == 2)
			{
				total.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
				spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				gameDataSource.isSpread = false;
				gameDataSource.isTotal = true;
				gamePropList = gamePropList.Where(arg => arg.stat.Equals("total")).ToList();
			}
			// The source gets a clone, so thisGame is never shared with it.
			gameDataSource.thisGame = DeepCloneGame(thisGame);
			gameDataSource.propList = gamePropList;
			gamePropsTable.Source = gameDataSource;
			gamePropsTable.ReloadData();
		
		}


		
	}
}
