/*
 * Shows one game's matchup screen: a header with both teams, their records or scores, the start
 * time or live status, and a scrolling tab bar whose content area holds one section view at a
 * time. ViewDidLoad builds the header and every section view, schedules a shared 20-second refresh
 * timer, registers a REFRESH observer and starts checkGib in the background. The first
 * ViewWillAppear shows a loading HUD and calls getData. getData fetches the event and its
 * possessions, odds, props and movements in parallel, merges them into one event, waits for
 * checkGib, then on the main thread rebuilds the header and tabs through finishSetup, sets up the
 * odds and game sections and reloads the selected tab. The pregame or in-game tab list is chosen
 * from the fetched state, and the betslip is attached only when AppHelper.isLegalState accepts the
 * stored "STATE" setting.
 */
using System;
using Foundation;
using JallaTra.Core.Models;
using UIKit;
using CoreGraphics;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using JallaTra.Core.Data;
using PIQManager = JallaTra.Core.Data.PIQManager;
using System.Threading.Tasks;
using Firebase.Analytics;
using Microsoft.Maui.Storage;
using OneSignalSDK.DotNet;
using JallaTra.Core.Networking;
using System.Runtime.InteropServices;
using RestSharp;
using PIQ = ZenteTec;
using System.IO;
using System.Net;
using JallaTra.Core.Push;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ZenteTec;

namespace VelriDor
{
	/// <summary>
	/// Fields are shared between background fetch code and main-thread UI code. thisGame is the
	/// game passed to the constructor and drives the static header text; thisOddsGame is the event
	/// fetched by getData and drives everything that changes on refresh.
	/// </summary>
	public class SAOMatchupsView:RGViewController
    {
		private UIView header = new UIView();
		private UIScrollView tabScroll = new UIScrollView();

		private UIView currentTabSelection = new UIView();
		private List<UIButton> tabButtons = new List<UIButton>();
		private UIView line = new UIView();
		private UIButton back = new UIButton();
		private MTMBProgressHUD hud;
		private UIView tabView = new UIView();
		private SAOGame thisGame;
		private SAOGame thisOddsGame;
		/// <summary>
		/// One parlay-market fetch per premium pick. getData clears and refills it on every
		/// refresh, and the pregame $ PICKS tab awaits the whole set.
		/// </summary>
		private List<Task<SAOParlayMarket>> tasks = new List<Task<SAOParlayMarket>>();
		private UIButton awayTeamButton = new UIButton();
		private UIButton homeTeamButton = new UIButton();
		private UILabel topLabel = new UILabel();
		private UILabel away_hashtag=new UILabel();
		private UILabel away_mascot=new UILabel();
		private UILabel away_record=new UILabel();
		private UILabel home_hashtag=new UILabel();
		private UILabel home_mascot=new UILabel();
		private UILabel home_record=new UILabel();
		private UILabel live=new UILabel();
		private UIView home_timeouts=new UIView();
		private UIView away_timeouts=new UIView();
		private UILabel away_score=new UILabel();
		private UILabel home_score=new UILabel();
		private UIImageView away_logo=new UIImageView();
		private UIImageView home_logo=new UIImageView();
		private UILabel gamedate=new UILabel();
		private UILabel channel=new UILabel();
		/// <summary>
		/// Size handed to every section's setup: the full width, and the height left below the tab
		/// bar, minus 60 points for the betslip strip when the legal-state check passes.
		/// </summary>
		private CGSize tabSize;
		/// <summary>
		/// Must equal one of the strings in pregameTabs or ingameTabs exactly, because loadTab
		/// switches on it and the tab highlighting compares it with button titles.
		/// </summary>
		private string currentSelectedTab = "PREVIEW";
		private List<SAOBookObject> myBookslist=new List<SAOBookObject>();
		private UILabel game_status=new UILabel();
		private UILabel down_distance = new UILabel();
		private bool firstTime = true;
		private CustomShapeView home_primary;
		private CustomShapeView home_secondary;
		private CustomShapeView away_primary;
		private CustomShapeView away_secondary;
		private UIButton loginButton = new UIButton();
		private UIButton favoritesButton = new UIButton();
		/// <summary>
		/// List order gives the left-to-right button order, and each button's Tag is its index in
		/// this list, which its tap handler uses to look the title back up.
		/// </summary>
		private List<string> pregameTabs = new List<string>() { "PREVIEW","ODDS", "SPLITS", "$ PICKS","PROPS","MOVEMENTS","LINES"};
		private List<string> ingameTabs = new List<string>() { "GAME", "ODDS", "BOXSCORE", "PLAY BY PLAY","MOVEMENTS","LINES","PROPS", "$ PICKS" };
		private List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
		private DateTime totalStartTime;
		/// <summary>
		/// Set by finishSetup and switchTab from thisOddsGame.state (a null state counts as
		/// pregame); it selects which switch in loadTab runs and which compare setup getData uses.
		/// </summary>
		private bool pregame = true;
		/// <summary>
		/// getData runs on every refresh, so this flag limits setupBetslip to the first successful
		/// fetch, which comes after checkGib has finished.
		/// </summary>
		private bool hasSetupBetslip = false;
		private bool locked = false;
		private int refreshesWhileBusy;
		private int refreshesStarted;
		private List<SAOParlayMarket> premiumPicksParlayMarkets = new List<SAOParlayMarket>();
		/// <summary>
		/// Started by getData but not awaited there; only the $ PICKS tab reads it, through
		/// .Result.
		/// </summary>
		private Task<SAOMatchupsRootObject> matchupsTask;
		/// <summary>
		/// Runs checkGib. getData waits on it before any legal-state check so oddsCompareGib has
		/// been loaded, or left null if the request failed.
		/// </summary>
		private Task gibTask;
        protected readonly ISettingsManager SettingsManager = new SettingsManager();
		private SAOEventRootObject myData;
		private SAOMatchupsRootObject myMatchupsData;

        private SAOMatchupsOddsCompareView compare;
		private SAOMatchupsPreview preview;
		private SAOMatchupsProps props;
		private SAOMatchupsLines more_lines;
		private SAOMatchupsLineMovements lineMovements;
		private SAOMatchupsTrends splits;
		private SAOMatchupsBoxscore boxscore;
		private SAOMatchupsGameSummary gamecast;
		private SAOMatchupsPlayByPlay play_by_play;
        private SAOMatchupsInGameOdds in_game_odds;
		private SAOMatchupsExpertPicks expert_picks;
		private NSObject observer;
		private NSObject observer2;
        private bool myHistory;
		private bool hasLogo;
		/// <summary>
		/// Deserialized by checkGib and null until that succeeds. It is passed to
		/// AppHelper.isLegalState and to most section setups.
		/// </summary>
		private Dictionary<string, SAOGibObject> oddsCompareGib;
		/// <summary>
		/// Football icon created in ViewDidLoad; finishSetup moves it beside the team whose key
		/// matches the live possession value.
		/// </summary>
		public UIImageView possession;
		/// <summary>
		/// Only picks whose market event_id equals this game's id are kept, and a null list becomes
		/// an empty one. Example: picks for events 10 and 12 with a game id of 12 leave just the
		/// second pick.
		/// </summary>
		public SAOMatchupsView(SAOGame game, bool history=false, List<SAOPremiumPick> picks=null, bool go_to_picks = false)
        {
            myHistory = history;
            thisGame = game;
			premiumPicks = (picks ?? new List<SAOPremiumPick>()).Where(arg => arg.market.event_id == thisGame.id).ToList();
			// College football and basketball get shorter tab lists without PROPS and LINES,
			// replacing the defaults from the field initializers.
			if(DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
			{
				pregameTabs = new List<string>() { "PREVIEW","ODDS", "SPLITS", "$ PICKS","MOVEMENTS"};
				ingameTabs = new List<string>() { "GAME", "ODDS", "BOXSCORE", "PLAY BY PLAY","$ PICKS","MOVEMENTS" };
			}
			// Any state other than pregame starts on GAME. go_to_picks is checked last, so it
			// overrides either choice and opens on $ PICKS.
			if(thisGame.state.ToLower().Equals("pregame"))
			{
				currentSelectedTab="PREVIEW";
			}
			else{
				currentSelectedTab="GAME";
			}
			if(go_to_picks)
			{
				currentSelectedTab="$ PICKS";
			}
        }
		/// <summary>
		/// Synchronous GET on the calling thread, which is gibTask's thread-pool thread. A body
		/// containing "error" anywhere leaves the map unchanged, and any exception is swallowed, so
		/// oddsCompareGib can stay null.
		/// </summary>
		public void checkGib()
		{
			var request = (HttpWebRequest)WebRequest.Create("https://geotargets.example/odds-compare.json");
			request.ContentType = "application/json";
			request.Method = "GET";
			try
			{
				using (var reader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
				{
					var webString = reader.ReadToEnd();
					if(!webString.Contains("error"))
					{
						// Uses the shared camel-case settings, so JSON keys map onto the
						// SAOGibObject properties by camel-cased name.
						oddsCompareGib = JsonConvert.DeserializeObject<Dictionary<string, SAOGibObject>>(webString, DefaultSerializerSettings);
					}
				}
			}
			catch (Exception)
			{
			}
		}
		public override UIStatusBarStyle PreferredStatusBarStyle()
        {
				return UIStatusBarStyle.Default;
        }
		/// <summary>
		/// Expects the notification's user info to carry "message" as a numeric id string;
		/// long.Parse throws on anything else. A refresh starts only when the id matches the
		/// fetched event, and before the first fetch thisOddsGame is null, so no id matches.
		/// </summary>
		private void readMessage(NSNotification notification)
		{
			NSString message =(NSString)notification.UserInfo.ValueForKey((NSString)"message");
			if(message!=null)
			{
				long this_message = long.Parse(message);
				if(this_message==thisOddsGame?.id)
				{
					if(locked)
					{
						refreshesWhileBusy++;
					}					
					else
					{
						refreshesStarted++;
					}
					// Setting locked only records that a refresh is in flight. refreshesWhileBusy counts
					// messages that arrive while one is already running and refreshesStarted counts those
					// that start one, but neither count stops getData from running again.
					locked=true;
					Task.Run(()=>
					{
						getData();
					});
				}
			}
		}
		/// <summary>
		/// Handler for the REFRESH notification registered in ViewDidLoad. It refetches, and it
		/// recreates the 20-second timer when there is none or it has no fire date, for example
		/// after removeObserver invalidated and cleared it.
		/// </summary>
		private void readRefresh(NSNotification notification)
		{	
			Task.Run(()=>
			{
				getData();
			});
			if(TimerSingleton.Instance.matchupTimer?.FireDate==null)
			{	
				TimerSingleton.Instance.matchupTimer = NSTimer.CreateRepeatingScheduledTimer(20, (timer) =>
				{
					refreshPage();
				});
			}			
		}
		/// <summary>
		/// Timer callback. getData is handed to the thread pool so the timer's run loop is not held
		/// by the network calls.
		/// </summary>
		private void refreshPage()
		{
			Task.Run(()=>
			{
				getData();
			});
		}
		/// <summary>
		/// Called by the back button before dismissing. The timer lives in a shared singleton, so
		/// invalidating and clearing it here stops this screen's refreshes and lets the next
		/// matchup screen's ViewDidLoad schedule a fresh one.
		/// </summary>
		public void removeObserver()
		{
			if(observer!=null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(observer);
			}
			if(observer2!=null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(observer2);
			}
			if(betListObserver!=null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(betListObserver);
			}
			if(TimerSingleton.Instance.matchupTimer!=null)
			{
				TimerSingleton.Instance.matchupTimer.Invalidate();
				TimerSingleton.Instance.matchupTimer=null;
			}
			
			
		}
		private bool hasSocket;
		private void setupSocket()
		{
		}

        /// <summary>
        /// On iOS 11 and later, re-lays out the header using the first window's safe-area insets,
        /// so every y offset is relative to area.Top. On earlier versions the fixed frames set in
        /// ViewDidLoad stay in place.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
			if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
			{
                var area = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
				// Header covers the status-bar area plus a 40-point bar holding the back button,
				// title, login and favorite controls.
				header.Frame = new CGRect(0, 0, View.Frame.Size.Width, area.Top + 40);
                back.Frame = new CGRect(5, area.Top, 40, 40);
                loginButton.Frame = new CGRect(View.Frame.Size.Width-110, area.Top, 100, 40);
                // Favorite star sits 20 points into the login button's frame, so the two share
                // that corner; the login button is hidden once a user is signed in.
                favoritesButton.Frame = new CGRect(loginButton.Frame.X+20, area.Top+6, 24, 24);

				topLabel.Frame = new CGRect(0,area.Top, View.Frame.Size.Width, 40);
				away_hashtag.Frame = new CGRect(56,area.Top+56, 100,28);
				home_hashtag.Frame = new CGRect(View.Frame.Size.Width-156, area.Top+56,100, 28);
				away_mascot.Frame = new CGRect(56,area.Top+84, 100,17);
				home_mascot.Frame = new CGRect(View.Frame.Size.Width-156, area.Top+84,100,17);
				away_record.Frame=new CGRect(56, area.Top+105, 100, 12);
				home_record.Frame=new CGRect(View.Frame.Size.Width-156, area.Top+105,100, 12);
				away_timeouts.Frame=new CGRect(56, area.Top+103, 100, 10);
				home_timeouts.Frame=new CGRect(View.Frame.Size.Width-156, area.Top+103, 100, 10); 
				gamedate.Frame=new CGRect(View.Frame.Size.Width/2-30, area.Top+60, 60, 30);
				channel.Frame=new CGRect(View.Frame.Size.Width/2-70, area.Top+105,140,30);
                // SizeToFit measures the channel text, then the next line centers it horizontally
                // using the measured width, keeping it on the same row.
                channel.SizeToFit();
				channel.Frame=new CGRect(View.Frame.Size.Width/2-channel.Frame.Size.Width/2, area.Top+105,channel.Frame.Size.Width, channel.Frame.Size.Height);
                awayTeamButton.Frame = new CGRect(0, area.Top + 40, 156, 90);
				homeTeamButton.Frame = new CGRect(View.Frame.Size.Width-156, area.Top + 40, 156, 90); 
				game_status.Frame= new CGRect(View.Frame.Size.Width/2-30, area.Top+53, 60, 34);
				down_distance.Frame= new CGRect(View.Frame.Size.Width/2-70, area.Top+84, 140, 18);
				live.Frame=new CGRect(View.Frame.Size.Width/2-15, area.Top+84, 30, 17);
				home_score.Frame=new CGRect(View.Frame.Size.Width/2+35, area.Top+56, 45, 28);	
				away_score.Frame=new CGRect(View.Frame.Size.Width/2-80, area.Top+56, 45, 28);	
				// Logo frames are set only when both teams have logos; otherwise the colored
				// stripe shapes below are the ones added to the view.
				if(hasLogo)
				{
					away_logo.Frame=new CGRect(10, area.Top+61,36,36);
					home_logo.Frame=new CGRect(View.Frame.Size.Width-46, area.Top+61,36,36);
				}
				away_primary.Frame = new CGRect(0, area.Top+40, 46, 88);
				away_secondary.Frame = new CGRect(0, area.Top+40, 54, 88);
				home_primary.Frame = new CGRect(View.Frame.Size.Width-46, area.Top+40, 46, 88);
				home_secondary.Frame = new CGRect(View.Frame.Size.Width-54, area.Top+40, 52, 88);
				tabScroll.Frame=new CGRect(0,area.Top+126,View.Frame.Size.Width,44);
				// The tab content starts 170 points below the safe-area top (tab bar at 126 plus
				// its 44-point height) and runs to the bottom inset.
				tabView.Frame=new CGRect(0,area.Top+170,View.Frame.Size.Width,View.Frame.Size.Height-170-area.Top-area.Bottom);
				
				var odds_height=60;
				// When the state is legal, 60 points are reserved for the betslip. Example: an
				// 844-point view with a 47 top and 34 bottom inset gives 844-170-47-34 = 593, or
				// 533 when legal.
				bool isLegal = AppHelper.isLegalState(oddsCompareGib,  this.SettingsManager.Read<string>("STATE"));
				if(!isLegal)
				{
					tabSize = new CGSize(View.Frame.Size.Width, View.Frame.Size.Height-170-area.Top-area.Bottom);
				}
				else
				{
					tabSize = new CGSize(View.Frame.Size.Width, View.Frame.Size.Height-170-area.Top-area.Bottom-odds_height);
				}
			}
        }
		/// <summary>
		/// The HUD removes itself from its superview once hidden, so each ShowHUD call adds a fresh
		/// one without leaving hidden HUDs behind.
		/// </summary>
		private static MTMBProgressHUD ShowHUD (UIView view, string title, string message)
		{
			var hud = MTMBProgressHUD.ShowHUD (view, true);	
			hud.LabelText = title;
			hud.DetailsLabelText = message;
			hud.DidHide += delegate {
				hud.RemoveFromSuperview ();
			};
			return hud;
		}
		/// <summary>
		/// Presents an alert and so must run on the main thread; every caller wraps it in
		/// BeginInvokeOnMainThread. "Try Again" shows a new HUD and calls getData again on the
		/// thread pool.
		/// </summary>
		private void ShowErrorMessage (string alertMessage)
		{
			var alert = UIAlertController.Create("Error", alertMessage, UIAlertControllerStyle.Alert);
            alert.AddAction(UIAlertAction.Create ("Cancel", UIAlertActionStyle.Cancel, (alert) => {}));
			alert.AddAction(UIAlertAction.Create ("Try Again", UIAlertActionStyle.Default, (alert) => {				
					BeginInvokeOnMainThread(()=>
					{
						hud = ShowHUD(View, "Please Wait", "Loading");
					});
					Task.Run(()=>
					{
						getData();
					});
				
			}));
			
			PresentViewController (alert, true, null);
		}
		/// <summary>
		/// async void started from background tasks, timers and notifications, so every exception
		/// is caught here and reported through an alert. Fetches run in parallel, are merged into
		/// myData, and all UI work happens inside BeginInvokeOnMainThread.
		/// </summary>
		private async void getData()
		{
			try
			{

                // The matchup path is built from both team names: mascots by default, cities for
                // college sports. getAlphabeticalTeams turns the pair into the path's last
                // segment.
                string team1 = thisGame?.away?.mascot;
                string team2 = thisGame?.home?.mascot;
                if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
                {
                    team1 = thisGame?.away?.city;
                    team2 = thisGame?.home?.city;
                }

				// Started without being awaited; the $ PICKS tab reads its result later.
				matchupsTask = Task.Run(() => DataManager.Manager.getSAOMatchup($"events/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}/{DataManager.Manager.getAlphabeticalTeams(team1, team2)}"));

				// Cleared and refilled on each refresh, so the pregame $ PICKS tab awaits the
				// markets for the latest fetch. Each foreach iteration captures its own pick.
				tasks.Clear();
				
				foreach(SAOPremiumPick pick in premiumPicks)
				{
					var task = Task.Run(() => DataManager.Manager.GetParlayMarket(pick, (JallaTra.Core.Models.Sport)DataManager.Manager.PreferredSport));					
					tasks.Add(task);
				}

				// Possessions, odds, props, movements and the full event all run at once. Awaiting
				// them one after another still takes only as long as the slowest one.
				var task3 = Task.Run(()=>DataManager.Manager.getSAOEventPossessionsOnly($"events/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}/" +thisGame.id.ToString()));
				var task4 = Task.Run(()=>DataManager.Manager.getSAOEventOddsOnly($"events/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}/" +thisGame.id.ToString()));
				var task5 = Task.Run(()=>DataManager.Manager.getSAOEvent($"events/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}/" +thisGame.id.ToString(),true));			
				var task6 = Task.Run(()=>DataManager.Manager.getSAOEventPropsOnly($"events/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}/" +thisGame.id.ToString()));	
				var task7 = Task.Run(()=>DataManager.Manager.getSAOEventMovementsOnly($"events/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}/" +thisGame.id.ToString()));

				var tempPoss = await task3;
				var tempOdds = await task4;
				var tempProps = await task6;
				var tempMovements = await task7;

				myData= await task5;

				// Partial results are grafted onto the full event. Odds fall back to an empty
				// SAOAllOdds so player_props and movements can still be assigned when the odds
				// fetch returns nothing; possessions can stay null.
				if(myData?.data?.@event!=null)
				{
					myData.data.@event.possessions = tempPoss?.data;
					myData.data.@event.odds = tempOdds?.data ?? new SAOAllOdds();
					myData.data.@event.odds.player_props = tempProps?.data?.player_props;
					myData.data.@event.odds.movements = tempMovements?.data;
					// Replaced on every refresh; readMessage compares incoming ids against it and
					// finishSetup reads it.
					thisOddsGame = myData.data.@event;
					// Blocks this continuation until checkGib has finished, so the legal-state
					// checks below and setupBetslip see the loaded map, or null if it failed.
					gibTask.Wait();
					BeginInvokeOnMainThread(()=>
					{
						try{	
							// tabSize is recomputed here with the same formula as
							// ViewDidLayoutSubviews, because layout can run before oddsCompareGib
							// is loaded and size the area without the betslip strip.
							var odds_height=60;
							var area = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
							bool isLegal = AppHelper.isLegalState(oddsCompareGib, this.SettingsManager.Read<string>("STATE"));
							if(!isLegal)
							{
								tabSize = new CGSize(View.Frame.Size.Width, View.Frame.Size.Height-170-area.Top-area.Bottom);
							}
							else
							{
								tabSize = new CGSize(View.Frame.Size.Width, View.Frame.Size.Height-170-area.Top-area.Bottom-odds_height);
							}
							if(!hasSetupBetslip)
							{
								hasSetupBetslip=true;
								setupBetslip();
							}
							
								// finishSetup sets pregame from the fetched state, and the branch
								// below and loadTab both read it, so it must run first.
								finishSetup();
								if(pregame)
								{
									compare.setup(tabSize, myData?.data,oddsCompareGib, false);
								}
								else
								{
									// The game summary is set up only once the game has left
									// pregame. The odds comparison gets true as its last argument
									// only while the state is live.
									gamecast.setup(tabSize, thisOddsGame, thisOddsGame.odds,thisOddsGame.state.ToLower().Equals("live"));
									if(thisOddsGame.state.ToLower().Equals("live"))
									{
										compare.setup(tabSize, myData?.data,oddsCompareGib,true);
									}
									else
									{
										compare.setup(tabSize, myData?.data,oddsCompareGib, false);
									}
								}
								// The visible tab is rebuilt with the fresh data, then locked is
								// cleared and any loading HUD is hidden.
								loadTab(currentSelectedTab);
								locked=false;
								hud?.Hide(true);
						}
						catch (Exception ex)
						{
							AppHelper.LogException("exception", ex.ToString());
							locked=false;
							hud?.Hide(true);	
							ShowErrorMessage("An error occurred while fetching the data. Please try again later.");			
						}
					});
				}
				else
				{
					// No event in the response: the failure is logged and the alert is shown; no
					// section is updated.
					AppHelper.LogException("exception", "myData?.data?.@event is null");
					BeginInvokeOnMainThread(()=>
					{
                        hud?.Hide(true);
						ShowErrorMessage("An error occurred while fetching the data. Please try again later.");
					});
				}
			}
			catch(Exception ex)
			{
                AppHelper.LogException("exception", ex.ToString());
                BeginInvokeOnMainThread(()=>
				{
					hud?.Hide(true);
					ShowErrorMessage("An error occurred while fetching the data. Please try again later.");
				});
			}
		}
        /// <summary>
        /// Camel-case property resolver shared by checkGib and getThisMarket.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings=new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };
        /// <summary>
        /// Builds a market-comparison query from the pick's odds-compare data, fetches it
        /// synchronously, completes the first market with the pick's stat and the chosen book's
        /// meta, and turns it into a parlay market. It returns null when the pick has no compare
        /// data or the request fails.
        /// </summary>
        public SAOParlayMarket GetParlayMarket(SAOGame saoGame, SAOPremiumPick pick)
        {
            string path;
			// Used as the book name when the user has no primary book; a primary book name
			// replaces it, lower-cased so it matches the comparison keys.
			string bookname = "betmgm";
			if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
			{
				bookname = DataManager.Manager.userPreferenceData.primaryBook.name.ToLower();
            }
			var oddCompareData = DataManager.Manager.getOddsCompareData(pick);
			if(oddCompareData!=null)
			{
				// Market type and player are URL-escaped; sport and game id are inserted as they
				// are.
				path = "https://market-api.example/prod/" +
					   "market-comparison?event=" + oddCompareData.sport + "/" +
					   oddCompareData.game_id +
					   "&market=" + Uri.EscapeDataString(oddCompareData.type);

				if (oddCompareData != null && oddCompareData.player_prop)
				{
					path += "&filter=" + Uri.EscapeDataString(oddCompareData.player);
				}

				// .Result blocks the calling thread until getThisMarket returns.
				var marketData = Task.Run(() => getThisMarket(path)).Result;

				if (marketData!=null)
				{
					// Only the first market in the response is used; stat falls back to the pick's
					// own market stat.
					var thisOdds = marketData?.markets?[0];
					if(thisOdds.stat==null)
					{
						thisOdds.stat=pick?.market?.stat;
					}
					if (thisOdds?.meta == null)
					{
						if (thisOdds?.comparison != null)
						{
							// Meta is copied from the chosen book's comparison entry only when the
							// market has none and that book appears in the comparison.
							if (thisOdds.comparison.ContainsKey(bookname))
							{
								thisOdds.meta = thisOdds?.comparison?[bookname]?.meta;
							}
						}
					}

					return PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), saoGame, bookname, thisOdds, pick.side);
				}
			}
			
			return null;
		}

		/// <summary>
		/// Synchronous GET. Any failure, including HTTP error statuses, which GetResponse raises as
		/// a WebException, returns null instead of throwing.
		/// </summary>
		public SAOMarketOddsData getThisMarket(string path)
        {
            var request = (HttpWebRequest)WebRequest.Create(path);
            request.ContentType = "application/json";
            request.Method = "GET";
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        var webString = reader.ReadToEnd();
                        return JsonConvert.DeserializeObject<SAOMarketOddsData>(webString, DefaultSerializerSettings);
                    }
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
		/// <summary>
		/// Draws three timeout dots per team in the two containers, clearing the dots from the
		/// previous refresh first. The first N dots are highlighted, where N is that team's
		/// remaining timeouts, and a null count leaves all three gray.
		/// </summary>
		private void setupTimeouts()
		{
			foreach(UIView item in away_timeouts)
			{
				item.RemoveFromSuperview();
			}
			foreach(UIView item in home_timeouts)
			{
				item.RemoveFromSuperview();
			}
			float add=0;
			float subtract=90;
			// Away dots run from x 0 rightward and home dots from x 90 leftward, 13 points apart.
			// Example: away 2 and home 1 highlight away dots at 0 and 13 (26 stays gray) and the
			// home dot at 90 (77 and 64 stay gray).
			for(var i=0;i<3;i++)
			{
				if(thisOddsGame?.status?.timeouts?.away!=null && thisOddsGame.status.timeouts.away>(long)i)
				{
					UIView timeoutDot = new UIView();
					timeoutDot.BackgroundColor = UIColor.Clear.FromHexString("ffd32e");
					timeoutDot.Frame = new CGRect(add,0,10,10);
					timeoutDot.Layer.CornerRadius=5;
					timeoutDot.Layer.MasksToBounds=true;
					away_timeouts.AddSubview(timeoutDot);
				}
				else
				{
					UIView timeoutDot = new UIView();
					timeoutDot.BackgroundColor = UIColor.LightGray;
					timeoutDot.Frame = new CGRect(add,0,10,10);
					timeoutDot.Layer.CornerRadius=5;
					timeoutDot.Layer.MasksToBounds=true;
					away_timeouts.AddSubview(timeoutDot);
				}
				if(thisOddsGame?.status?.timeouts?.home!=null && thisOddsGame.status.timeouts.home>(long)i)
				{
					UIView timeoutDot = new UIView();
					timeoutDot.BackgroundColor = UIColor.Clear.FromHexString("ffd32e");
					timeoutDot.Frame = new CGRect(subtract,0,10,10);
					timeoutDot.Layer.CornerRadius=5;
					timeoutDot.Layer.MasksToBounds=true;
					home_timeouts.AddSubview(timeoutDot);
				}
				else
				{
					UIView timeoutDot = new UIView();
					timeoutDot.BackgroundColor = UIColor.LightGray;
					timeoutDot.Frame = new CGRect(subtract,0,10,10);
					timeoutDot.Layer.CornerRadius=5;
					timeoutDot.Layer.MasksToBounds=true;
					home_timeouts.AddSubview(timeoutDot);
				}
				subtract-=13;
				add+=13;
			}
		}
		/// <summary>
		/// Rebuilds the header text and the tab bar from thisOddsGame. It first resets visibility
		/// to the pregame defaults, and then each state branch shows only what applies to it.
		/// </summary>
		private void finishSetup()
		{
			possession.Hidden=true;
			away_record.Hidden=false;
			home_record.Hidden=false;
			away_timeouts.Hidden=true;
			home_timeouts.Hidden=true;
			string awayRecord = "";
			// Missing wins, losses or ties count as 0. Ties are appended only for NFL and NHL: 10
			// wins, 6 losses and 1 tie give "10-6-1" there and "10-6" in other sports.
			if(thisOddsGame?.away?.records?.moneyline?.wins != null)
			{
				awayRecord=thisOddsGame.away.records.moneyline.wins.ToString();
			}
			else
			{
				awayRecord="0";
			}
			
			
			string awayLosses;
			if(thisOddsGame?.away?.records?.moneyline?.losses!=null)
			{
				awayLosses=thisOddsGame.away.records.moneyline.losses.ToString();
			}
			else
			{
				awayLosses="0";
			}
			
			string awayTies;
			if(thisOddsGame?.away?.records?.moneyline?.ties!=null)
			{
				awayTies=thisOddsGame.away.records.moneyline.ties.ToString();
			}
			else
			{
				awayTies="0";
			}
			
			awayRecord = awayRecord + "-" + awayLosses;

            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
			{
				awayRecord = awayRecord + "-" + awayTies;
			}
			away_record.Text=awayRecord;

			string homeRecord = "";			
			if(thisOddsGame?.home?.records?.moneyline?.wins != null)
			{
				homeRecord=thisOddsGame.home.records.moneyline.wins.ToString();
			}
			else
			{
				homeRecord="0";
			}
			string homeLosses;
			
			if(thisOddsGame?.home?.records?.moneyline?.losses!=null)
			{
				homeLosses=thisOddsGame.home.records.moneyline.losses.ToString();
			}
			else
			{
				homeLosses="0";
			}
			string homeTies;
			if(thisOddsGame?.home?.records?.moneyline?.ties!=null)
			{
				homeTies=thisOddsGame.home.records.moneyline.ties.ToString();
			}
			else
			{
				homeTies="0";
			}
			
			homeRecord = homeRecord + "-" + homeLosses;

            if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
			{
				homeRecord = homeRecord + "-" + homeTies;
            }
			home_record.Text=homeRecord;			
			// Three cases: pregame shows the date and channel; live shows scores, status, the LIVE
			// badge and timeouts; any other state shows the upper-cased status and the scores with
			// an empty channel.
			if(thisOddsGame?.state!=null)
			{
				if(thisOddsGame.state.ToLower().Equals("pregame"))
				{
					
					var gameDate=AppHelper.UnixTimeStampToDateTime(thisOddsGame.date);
					// The month has no leading zero and the day has two digits, with the 12-hour
					// time on a second line of the two-line label.
					gamedate.Text = gameDate.ToString("M/dd") + "\n" + gameDate.ToString("h:mm tt");


					channel.Text = thisGame?.channel;

					live.Hidden=true;
					gamedate.Hidden=false;
					game_status.Hidden=true;
					down_distance.Hidden=true;
				}
				else if(thisOddsGame.state.ToLower().Equals("live"))
				{
					gamedate.Hidden=true;

					live.Hidden=false;
					game_status.Hidden=false;
					away_record.Hidden=true;
					home_record.Hidden=true;
					away_timeouts.Hidden=false;
					home_timeouts.Hidden=false;
					// Down-and-distance and timeout dots are filled in only for NFL. For other
					// live sports the timeout containers are unhidden but carry no dots, since
					// setupTimeouts runs only in this branch.
					if(DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL)
					{
						down_distance.Hidden=false;
						setupTimeouts();
					}
					else
					{
						down_distance.Hidden=true;
					}					
					channel.Text = thisGame?.channel;
					if(thisOddsGame?.status?.state!=null)
					{
						// A delayed or suspended game puts that state, upper-cased, on a line
						// above the channel name.
						if(thisOddsGame.status.state.ToLower().Equals("delayed") ||thisOddsGame.status.state.ToLower().Equals("suspended"))
						{
							channel.Text=thisOddsGame.status.state.ToUpper()+"\n"+channel.Text;
						}
					}

					if (thisOddsGame?.status != null)
					{
						game_status.Text = DataManager.Manager.getGameStatus(thisOddsGame.status, true);
						down_distance.Text=DataManager.Manager.getDownDistance(thisOddsGame.status);
					}
					else
					{
						game_status.Text = "";
						down_distance.Text=""; 
					}					
					// Missing scores are written back onto the event as 0, so the labels show "0"
					// instead of empty text.
					if(thisOddsGame?.home?.score==null)
					{
						thisOddsGame.home.score=0;
					}
					if(thisOddsGame?.away?.score==null)
					{
						thisOddsGame.away.score=0;
					}
					home_score.Text=thisOddsGame?.home?.score.ToString();
					away_score.Text=thisOddsGame?.away?.score.ToString();
					// The possession icon is shown only for NFL and CFB, beneath the mascot of the
					// team whose key equals status.possession. It is hidden when the value is null
					// or matches neither team.
					if(DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB)
					{
						possession.Hidden=false;
						if(thisOddsGame?.status?.possession!=null)
						{
							if(thisOddsGame.status.possession.Equals(thisOddsGame?.away?.key))
							{
								possession.Frame =new CGRect(56,away_mascot.Frame.Y+28, 20,20);
							}
							else if(thisOddsGame.status.possession.Equals(thisOddsGame?.home?.key))
							{
								possession.Frame=new CGRect(View.Frame.Size.Width-76,home_mascot.Frame.Y+28,20,20);					
							}
							else
							{
								possession.Hidden=true;
							}
						}
						else
						{
							possession.Hidden=true;
						}
					}
				}
				else
				{
					live.Hidden=true;
					gamedate.Hidden=true;
					game_status.Hidden=false;
					down_distance.Hidden=true;
					
					var gameDate=AppHelper.UnixTimeStampToDateTime(thisOddsGame.date);
					channel.Text = "";
					game_status.Text = thisOddsGame?.status?.state.ToUpper();
					if(thisOddsGame?.home?.score==null)
					{
						thisOddsGame.home.score=0;
					}
					if(thisOddsGame?.away?.score==null)
					{
						thisOddsGame.away.score=0;
					}
					home_score.Text=thisOddsGame?.home?.score.ToString();
					away_score.Text=thisOddsGame?.away?.score.ToString();
				}	
			}
			float currentWidthTabs=0.0f;

			List<string> currentList = new List<string>();
			// A null state counts as pregame, so the pregame tab list is used until a state
			// arrives.
			if(thisOddsGame?.state==null || thisOddsGame.state.ToLower().Equals("pregame"))
			{
				pregame=true;
				currentList = pregameTabs;
			}
			else
			{
				pregame=false;
				currentList = ingameTabs;
			}
			// Every tab bar subview is removed, including the divider line and the selection bar,
			// which are added back just below.
			foreach(UIView aView in tabScroll.Subviews)
			{
				aView.RemoveFromSuperview();
			}
			line.Frame = new CGRect(0,tabScroll.Frame.Height-1,View.Frame.Size.Width,1);
			line.BackgroundColor=Constants.Color.EBLightGrayLine;
			tabScroll.AddSubview(line);
			currentTabSelection.Frame=new CGRect(0,42,80,2);
			currentTabSelection.BackgroundColor=Constants.Color.SAOLightAccent;
			tabScroll.AddSubview(currentTabSelection);

			tabButtons.Clear();

			// Buttons are laid out left to right, each as wide as its fitted title plus 15.
			// Example: titles fitting 50 and 40 give x positions 0 and 65 and a total width of
			// 120.
			for(var i=0;i<currentList.Count;i++)
			{
				UIButton tempButton=new UIButton();
				tempButton.SetTitle(currentList[i],UIControlState.Normal);
				tempButton.Tag=i;
				tempButton.TitleLabel.Font=UIFont.SystemFontOfSize(13);
				tempButton.Frame = new CGRect(currentWidthTabs,11,80,22);
                tempButton.SizeToFit();
				tempButton.Layer.CornerRadius = 11;
				tempButton.Layer.MasksToBounds=true;
				tempButton.Frame = new CGRect(currentWidthTabs,11,tempButton.Frame.Size.Width+15,22);
				currentWidthTabs+=(float)tempButton.Frame.Size.Width;
				tabScroll.AddSubview(tempButton);
				tabButtons.Add(tempButton);
				tempButton.BackgroundColor=UIColor.Clear;
				// The selected tab is colored and the selection bar sits under it, inset 7.5
				// points on each side. $ PICKS keeps its filled background when there are picks.
				if(currentList[i].Equals(currentSelectedTab))
				{
					if(currentList[i].Equals("$ PICKS") && premiumPicks.Count>0)
					{
						tempButton.BackgroundColor=UIColor.Clear.FromHexString("00b118");
						tempButton.SetTitleColor(UIColor.White,UIControlState.Normal);
						currentTabSelection.Frame = new CGRect((tempButton.Frame.X+7.5),42,tempButton.Frame.Size.Width-15,2);
					}
					else
					{
						tempButton.SetTitleColor(Constants.Color.SAOLightAccent,UIControlState.Normal);
						currentTabSelection.Frame = new CGRect((tempButton.Frame.X+7.5),42,tempButton.Frame.Size.Width-15,2);

					}
				}
				else
				{
					// $ PICKS is dimmed when this game has no premium picks and filled when it has
					// some.
					if(currentList[i].Equals("$ PICKS") && premiumPicks.Count==0)
					{
						tempButton.SetTitleColor(Constants.Color.EBLightGray,UIControlState.Normal);
					}
					else if(currentList[i].Equals("$ PICKS") && premiumPicks.Count>0)
					{
						tempButton.BackgroundColor=UIColor.Clear.FromHexString("00b118");
						tempButton.SetTitleColor(UIColor.White,UIControlState.Normal);
					}
					else
					{
						tempButton.SetTitleColor(Constants.Color.EBDarkText,UIControlState.Normal);
					}					
				}
				UIButton accessButton = tempButton;

                // The handler looks the tab up by Tag in the list captured at build time, so it
                // stays valid until finishSetup rebuilds the buttons.
                tempButton.TouchUpInside+=(sender,e)=>
				{
					
					switchTab(currentList[(int)accessButton.Tag]);
				};
			}
            // History mode hides the records even when a state branch above showed them.
            if (myHistory)
            {
				away_record.Hidden = true;
				home_record.Hidden = true;
            }
			// Content width equals the summed button widths, so the bar scrolls horizontally once
			// the tabs are wider than the screen.
			tabScroll.ContentSize = new CGSize(currentWidthTabs, 44);
		}
		
		/// <summary>
		/// Recolors the existing buttons instead of rebuilding them and then loads the tab. Buttons
		/// and list entries are matched by index, which holds while the state keeps the same tab
		/// list as the last finishSetup; the index check skips buttons beyond the list.
		/// </summary>
		public void switchTab(string tab)
		{
			List<string> currentList = new List<string>();
			if(thisOddsGame?.state==null || thisOddsGame.state.ToLower().Equals("pregame"))
			{
				pregame=true;
				currentList = pregameTabs;
			}
			else
			{
				pregame=false;
				currentList = ingameTabs;
			}
			currentSelectedTab=tab;
			for(var i=0;i<tabButtons.Count;i++)
			{
				if(i<currentList.Count && currentSelectedTab==currentList[i])
				{
					if(tabButtons[i].Title(UIControlState.Normal).Equals("$ PICKS") && premiumPicks.Count>0)
					{
						tabButtons[i].BackgroundColor=UIColor.Clear.FromHexString("00b118");
						tabButtons[i].SetTitleColor(UIColor.White,UIControlState.Normal);
						currentTabSelection.Frame = new CGRect((tabButtons[i].Frame.X+7.5),42,tabButtons[i].Frame.Size.Width-15,2);
					}
					else
					{
						tabButtons[i].SetTitleColor(Constants.Color.SAOLightAccent,UIControlState.Normal);
						// This path insets the selection bar by 10 points per side, while the $
						// PICKS path and finishSetup use 7.5.
						currentTabSelection.Frame = new CGRect(tabButtons[i].Frame.X+10,42,tabButtons[i].Frame.Size.Width-20,2);
					}
					
				}
				else
				{
					if(tabButtons[i].Title(UIControlState.Normal).Equals("$ PICKS") && premiumPicks.Count==0)
					{
						tabButtons[i].SetTitleColor(Constants.Color.EBLightGray,UIControlState.Normal);
					}
					else if(tabButtons[i].Title(UIControlState.Normal).Equals("$ PICKS") && premiumPicks.Count>0)
					{
						tabButtons[i].BackgroundColor=UIColor.Clear.FromHexString("00b118");
						tabButtons[i].SetTitleColor(UIColor.White,UIControlState.Normal);
					}
					else
					{
						tabButtons[i].SetTitleColor(Constants.Color.EBDarkText,UIControlState.Normal);
					}
				}
			}
			loadTab(currentSelectedTab);
		}
		public override void ViewWillDisappear(bool animated)
		{
			base.ViewWillDisappear(animated);
		}
		/// <summary>
		/// Only the first appearance shows the HUD and fetches; later updates come from the timer,
		/// REFRESH notifications and the retry alert.
		/// </summary>
		public override void ViewWillAppear (bool animated)
		{	
			base.ViewWillAppear (animated);
			if (firstTime)
			{
				firstTime=false;			
				BeginInvokeOnMainThread(()=>
				{
					hud = ShowHUD(View, "Please Wait", "Loading");
				});
				Task.Run(() =>
				{
					getData();
				});
			}
		}
		/// <summary>
		/// Runs on every appearance, for example after returning from the login screen: it logs the
		/// screen event, refreshes the picks and props sections and hides the login button once a
		/// user is signed in.
		/// </summary>
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.Default, false);
			SetNeedsStatusBarAppearanceUpdate();
			AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower(), "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower(), null, null);
			expert_picks.refresh();
			props.refresh();
			if(DataManager.Manager.thisUser!=null)
			{
				loginButton.Hidden=true;
			}
			else
			{
				loginButton.SetTitle("Login",UIControlState.Normal);
			}
		}
		/// <summary>
		/// Cuts a string to at most maxLength characters. "ABCDE" with 4 gives "ABCD"; null and
		/// shorter strings are returned unchanged.
		/// </summary>
		public static string Truncate(string input, int maxLength)
		{
			if(input != null && input.Length > maxLength)
			{
				return input.Substring(0, maxLength);
			}
			return input;
		}
		/// <summary>
		/// The section views and the possession icon must exist before getData reaches finishSetup
		/// and loadTab; ViewDidLoad runs before the fetch that ViewWillAppear starts.
		/// </summary>
		public override void ViewDidLoad()
        {
            base.ViewDidLoad();
			totalStartTime=DateTime.UtcNow;
            var myTeam1 = UIApplication.SharedApplication?.Delegate as AppDelegate;
            // Books come from the app delegate's stored data, and a missing list becomes empty so
            // the splits section always gets a list.
            myBookslist = myTeam1.myBooksData?.data;
			if(myBookslist==null)
			{
				myBookslist=new List<SAOBookObject>();
			}
			// The timer is shared through a singleton and is created only when none is scheduled,
			// so a screen never adds a second repeating timer.
			if(TimerSingleton.Instance.matchupTimer?.FireDate==null)
			{	
				TimerSingleton.Instance.matchupTimer = NSTimer.CreateRepeatingScheduledTimer(20, (timer) =>
				{
					refreshPage();
				});
			}
			observer2 = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"REFRESH",readRefresh);
			// getData waits on this task before checking legality.
			gibTask = Task.Run(() => checkGib());
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.Default, false);
            SetNeedsStatusBarAppearanceUpdate();

			
            View.BackgroundColor=UIColor.White;
			preview = new SAOMatchupsPreview(this);
			compare = new SAOMatchupsOddsCompareView(this);
			props = new SAOMatchupsProps(this);
			lineMovements = new SAOMatchupsLineMovements();
			expert_picks = new SAOMatchupsExpertPicks(premiumPicks, this); 
			more_lines=new SAOMatchupsLines(this);
			splits = new SAOMatchupsTrends(this);
			boxscore = new SAOMatchupsBoxscore(this);
			gamecast = new SAOMatchupsGameSummary(this);	
			play_by_play=new SAOMatchupsPlayByPlay();
			// These frames assume a fixed 20-point status bar; on iOS 11 and later
			// ViewDidLayoutSubviews replaces them using the safe-area inset.
			header.Frame=new CGRect(0,0,View.Frame.Size.Width,60);
			header.BackgroundColor=UIColor.White;
			header.Layer.MasksToBounds=false;
			header.Layer.ShadowOffset = new CGSize(0, 3);
			header.Layer.ShadowRadius=3;
			header.Layer.ShadowOpacity = 0.15f;

			back.Frame = new CGRect(5,20,40,40);
			back.AccessibilityIdentifier="backButton";
			back.SetImage(UIImage.FromBundle("back_arrow"),UIControlState.Normal);
			// Observers and the shared timer are removed before dismissing, so later refreshes and
			// notifications no longer call into this screen.
			back.TouchUpInside+=(sender,e)=>
			{
				removeObserver();
				DismissModalViewController(true);
			};

			topLabel.AccessibilityIdentifier="HEADER_LABEL";
			topLabel.Text=thisGame?.away?.hashtag + " @ "+thisGame?.home?.hashtag;
			topLabel.Frame = new CGRect(0,20,View.Frame.Size.Width,40);
			topLabel.TextColor=Constants.Color.EBDarkText;
			topLabel.TextAlignment=UITextAlignment.Center;
			topLabel.Font=UIFont.SystemFontOfSize(13);


			away_hashtag.Text=Truncate(thisGame?.away?.hashtag,4);
			away_hashtag.Frame =new CGRect(56,76, 100,28);
			away_hashtag.TextColor=Constants.Color.EBDarkText;
			away_hashtag.TextAlignment=UITextAlignment.Left;
			away_hashtag.Font=UIFont.BoldSystemFontOfSize(23);
			View.AddSubview(away_hashtag);


			home_hashtag.Text=Truncate(thisGame?.home?.hashtag,4);
			home_hashtag.Frame =new CGRect(View.Frame.Size.Width-156, 76,100, 28);
			home_hashtag.TextColor=Constants.Color.EBDarkText;
			home_hashtag.TextAlignment=UITextAlignment.Right;
			home_hashtag.Font=UIFont.BoldSystemFontOfSize(23);
			View.AddSubview(home_hashtag);


			away_mascot.Text=thisGame?.away?.mascot;
			away_mascot.Frame=new CGRect(56, 104, 100, 17);
			away_mascot.TextColor=Constants.Color.EBDarkText;
			away_mascot.TextAlignment=UITextAlignment.Left;
			away_mascot.Font=UIFont.BoldSystemFontOfSize(14);
			View.AddSubview(away_mascot);

			home_mascot.Text=thisGame?.home?.mascot;
			home_mascot.Frame=new CGRect(View.Frame.Size.Width-156, 104, 100, 17);
			home_mascot.TextColor=Constants.Color.EBDarkText;
			home_mascot.TextAlignment=UITextAlignment.Right;
			home_mascot.Font=UIFont.BoldSystemFontOfSize(14);
			View.AddSubview(home_mascot);




			away_record.Text="";
			away_record.Frame=new CGRect(56, 125, 100, 12);
			away_record.TextColor=Constants.Color.SAOLosingScore;
			away_record.TextAlignment=UITextAlignment.Left;
			away_record.Font=UIFont.BoldSystemFontOfSize(10);
			View.AddSubview(away_record);

			home_record.Text="";
			home_record.Frame=new CGRect(View.Frame.Size.Width-156, 125, 100, 12);
			home_record.TextColor=Constants.Color.SAOLosingScore;
			home_record.TextAlignment=UITextAlignment.Right;
			home_record.Font=UIFont.BoldSystemFontOfSize(10);
			View.AddSubview(home_record);

            View.AddSubview(away_timeouts);
            View.AddSubview(home_timeouts);


			channel.Frame=new CGRect(View.Frame.Size.Width/2-30, 125,60, 12);
			channel.TextColor=Constants.Color.EBDarkText;
			channel.TextAlignment=UITextAlignment.Center;
			channel.Font=UIFont.SystemFontOfSize(12);
			channel.Lines=2;
			View.AddSubview(channel);

			game_status.Frame=new CGRect(View.Frame.Size.Width/2-30, 73,60, 34);
			game_status.TextColor=Constants.Color.EBDarkText;
			game_status.TextAlignment=UITextAlignment.Center;
			game_status.Font=UIFont.SystemFontOfSize(12);
			game_status.Lines=2;
			View.AddSubview(game_status);

			down_distance.Frame= new CGRect(View.Frame.Size.Width/2-70, 73,140, 34);
			down_distance.TextColor=Constants.Color.EBDarkText;
			down_distance.TextAlignment=UITextAlignment.Center;
			down_distance.Font=UIFont.SystemFontOfSize(12);
			down_distance.Lines=1;
			View.AddSubview(down_distance);

			away_score.Text="";
			away_score.Frame=new CGRect(View.Frame.Size.Width/2-50, 76,45, 28);
			away_score.TextColor=Constants.Color.EBDarkText;
			away_score.TextAlignment=UITextAlignment.Right;
			away_score.Font=UIFont.BoldSystemFontOfSize(23);
			View.AddSubview(away_score);


			home_score.Text="";
			home_score.Frame=new CGRect(View.Frame.Size.Width/2+5, 76,45, 28);
			home_score.TextColor=Constants.Color.EBDarkText;
			home_score.TextAlignment=UITextAlignment.Left;
			home_score.Font=UIFont.BoldSystemFontOfSize(23);
			View.AddSubview(home_score);

			gamedate.Text="";
			gamedate.Frame=new CGRect(View.Frame.Size.Width/2-30, 80,60, 30);
			gamedate.TextColor=Constants.Color.EBDarkText;
			gamedate.TextAlignment=UITextAlignment.Center;
			gamedate.Font=UIFont.SystemFontOfSize(12);
			gamedate.Lines=2;
			View.AddSubview(gamedate);

			live.Text="LIVE";
			live.TextAlignment=UITextAlignment.Center;
			live.TextColor=UIColor.White;
			live.BackgroundColor=Constants.Color.SAOLive;
			live.Font=UIFont.SystemFontOfSize(8,UIFontWeight.Bold);			
			live.Lines=1;
			live.Layer.CornerRadius = 3;
			live.Layer.MasksToBounds=true;
			live.Frame = new CGRect(View.Frame.Size.Width/2-15,104,30,17);
			live.Hidden=true;
			
			possession=new UIImageView();
			possession.Image=UIImage.FromBundle("football");
			View.AddSubview(possession);
			possession.Hidden=true;

			tabScroll.Frame=new CGRect(0,146,View.Frame.Size.Width,44);
			View.AddSubview(tabScroll);

			line.Frame = new CGRect(0,tabScroll.Frame.Height-1,View.Frame.Size.Width,1);
			line.BackgroundColor=Constants.Color.EBLightGrayLine;
			tabScroll.AddSubview(line);
			currentTabSelection.Frame=new CGRect(0,42,80,2);
			currentTabSelection.BackgroundColor=Constants.Color.SAOLightAccent;
			tabScroll.AddSubview(currentTabSelection);

			// Corner points for the stripe shapes behind each team, in each shape's own
			// coordinates 88 points tall. For the away primary the two bottom points are the same,
			// so only three distinct corners are given.
			CGPoint topLeft = new CGPoint(0, 0);
			CGPoint topRight = new CGPoint(46, 0);
			CGPoint bottomLeft = new CGPoint(0, 88);
			CGPoint bottomRight = new CGPoint(0, 88);
			CGPoint topLeft1 = new CGPoint(48, 0);
			CGPoint topRight1 = new CGPoint(54, 0);
			CGPoint bottomLeft1 = new CGPoint(8, 88);
			CGPoint bottomRight1 = new CGPoint(2, 88);

			// Default team colors are used when a team supplies no hex color; each supplied color
			// replaces its default.
			UIColor color = Constants.Color.SAOTeam1;
			UIColor color2 = Constants.Color.SAOTeam1Secondary;
			UIColor color3 = Constants.Color.SAOTeam1;
			UIColor color4 = Constants.Color.SAOTeam1Secondary;
			
			if (thisGame?.away?.colors?.primary != null)
			{
				color = UIColor.Clear.FromHexString(thisGame?.away?.colors?.primary);
			}
			if (thisGame?.away?.colors?.secondary != null)
			{
				color2 = UIColor.Clear.FromHexString(thisGame?.away?.colors?.secondary);
			}
			if (thisGame?.home?.colors?.primary != null)
			{
				color3 = UIColor.Clear.FromHexString(thisGame?.home?.colors?.primary);
			}
			if (thisGame?.home?.colors?.secondary != null)
			{
				color4 = UIColor.Clear.FromHexString(thisGame?.home?.colors?.secondary);
			}

			away_primary = new CustomShapeView(topLeft, topRight, bottomLeft, bottomRight, color, false,false);
			away_secondary = new CustomShapeView(topLeft1, topRight1, bottomLeft1, bottomRight1, color2, false, false);
			away_primary.Frame = new CGRect(0, 60, 34, 44);
			away_secondary.Frame = new CGRect(0, 60, 47, 44);


			CGPoint topLeft2 = new CGPoint(0, 0);
			CGPoint topRight2 = new CGPoint(46, 0);
			CGPoint bottomLeft2 = new CGPoint(46, 88);
			CGPoint bottomRight2 = new CGPoint(46, 88);
			CGPoint topLeft3 = new CGPoint(0, 0);
			CGPoint topRight3 = new CGPoint(6, 0);
			CGPoint bottomLeft3 = new CGPoint(52, 88);
			CGPoint bottomRight3 = new CGPoint(46, 88);
			home_primary = new CustomShapeView(topLeft2, topRight2, bottomLeft2, bottomRight2, color3,false,false);
			home_secondary = new CustomShapeView(topLeft3, topRight3, bottomLeft3, bottomRight3, color4, false,true);
			home_primary.Frame = new CGRect(View.Frame.Size.Width-46, 60,34,44);
			home_secondary.Frame = new CGRect(View.Frame.Size.Width-54, 60,47,44);
			
            // Logos are used only when both teams have one; otherwise both sides get the stripe
            // shapes. A cached image with the same URL is used at once, and when there is none the
            // view starts empty and getTeamData loads it in the background.
            if(thisGame?.away?.logo!=null && thisGame?.home?.logo!=null)
			{
					hasLogo=true;		
					var logo1 = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(thisGame.home.logo)).ToList();
					if(logo1.Count>0)	{
						home_logo.Image = logo1[0].image;
					}
					else
					{	
						home_logo.Image = new UIImage();					
						Task.Run(() => 
						{
							SAOImageManager.Instance.getTeamData(thisGame.home.logo, home_logo);		                        
						});
					}
					logo1 = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(thisGame.away.logo)).ToList();
					if(logo1.Count>0)	{
						away_logo.Image = logo1[0].image;
					}
					else{
						away_logo.Image = new UIImage();
						Task.Run(() => 
						{
							SAOImageManager.Instance.getTeamData(thisGame.away.logo, away_logo);
		                    
						});
					}	
					away_logo.Frame=new CGRect(10, 76,36,36);
					home_logo.Frame=new CGRect(View.Frame.Size.Width-46, 76,36,36);			
					View.AddSubview(home_logo);
					View.AddSubview(away_logo);
			}
			else
			{
					View.AddSubview(home_primary);
					View.AddSubview(home_secondary);
					View.AddSubview(away_primary);
					View.AddSubview(away_secondary);
					hasLogo=false;
			}
			
            

			// A fixed 190-point header height is used until ViewDidLayoutSubviews and getData
			// recompute the frame and tabSize.
			tabView.Frame=new CGRect(0,190,View.Frame.Size.Width,View.Frame.Size.Height-190);
			View.AddSubview(tabView);

			tabSize = new CGSize(View.Frame.Size.Width, View.Frame.Size.Height-190);
			
			// The header is added after the team labels so its shadowed background draws over
			// them, and the title, back button and team buttons are added after it to stay on top.
			View.AddSubview(header);
			View.AddSubview(topLabel);
			View.AddSubview(back);
			View.AddSubview(homeTeamButton);
			View.AddSubview(awayTeamButton);

			loginButton.SetTitle("Login",UIControlState.Normal);
			loginButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;
			loginButton.SetTitleColor(Constants.Color.SAOLightAccent,UIControlState.Normal);
			View.AddSubview(loginButton);

			loginButton.TouchUpInside+=(sender,e)=>
			{
				LoginViewController logIn=new LoginViewController();
				logIn.View.BackgroundColor=Constants.Color.BlueBackground;
				logIn.Title="Login";
				
				PresentModalViewController(logIn, true);
			};

			homeTeamButton.TouchUpInside+=(sender,e)=>
			{
				SAOTeamDetailsView vc = new SAOTeamDetailsView(thisGame.home);
				PresentViewController(vc, true, null);
			};
			awayTeamButton.TouchUpInside+=(sender,e)=>
			{
				SAOTeamDetailsView vc = new SAOTeamDetailsView(thisGame.away);
				PresentViewController(vc, true, null);
			};

			// Created here but attached only by setupBetslip, so getData and the BETSLIP_UPDATE
			// observer can refer to it before it is shown.
			betSlipView = new PIQBetSlipView(false);
			setFavoriteImage();
			// Toggles this game in the saved games for its lower-cased sport. Removing drops the
			// entry and the push tag "event_<league>_<id>"; adding saves the date and id, sets
			// that tag and logs an analytics event. The star updates at once, while the save runs
			// in the background and then posts FAVORITE.
			favoritesButton.TouchUpInside+=(sender,e)=>
			{				
				Console.WriteLine("Button tapped.");
				var current_user_games = new List<SAOSavedGame>();
				var league = thisGame.sport.ToLower();
				// TryGetValue leaves the list null for a sport with no saved games, and the check
				// below replaces it with an empty list.
				DataManager.Manager.myGamesData.games.TryGetValue(league, out current_user_games);
				if(current_user_games==null)
				{
					current_user_games = new List<SAOSavedGame>();
				}
				
				var tempCheckGames = current_user_games.Where(arg => arg.gameid==thisGame.id).ToList();

				if(tempCheckGames.Count>0)
				{
					current_user_games.Remove(tempCheckGames[0]);					
					DataManager.Manager.myGamesData.games[league] = current_user_games;
					OneSignal.User.RemoveTag("event_"+league+"_"+thisGame.id.ToString());
					Task.Run(()=>DataManager.Manager.writeMyGamesData()).ContinueWith(task => {
						NSNotificationCenter.DefaultCenter.PostNotificationName((NSString)"FAVORITE", NSObject.FromObject(this));
					});
					favoritesButton.SetBackgroundImage(UIImage.FromBundle("star_icon_blue"), UIControlState.Normal);
				}
				else
				{
					SAOSavedGame savedGame = new SAOSavedGame();
					savedGame.date=thisGame.date;
					savedGame.gameid=thisGame.id;
					current_user_games.Add(savedGame);
					DataManager.Manager.myGamesData.games[league] = current_user_games;
					OneSignal.User.AddTag("event_"+league+"_"+thisGame.id.ToString(),"1");
					Task.Run(()=>DataManager.Manager.writeMyGamesData()).ContinueWith(task => {
						NSNotificationCenter.DefaultCenter.PostNotificationName((NSString)"FAVORITE", NSObject.FromObject(this));
					});
					favoritesButton.SetBackgroundImage(UIImage.FromBundle("star_icon_full"), UIControlState.Normal);
					List<NSString> keys = new List<NSString>();
                    List<NSString> values = new List<NSString>();
					// The first-favorite flag is sent with only the first favorite and then
					// cleared in Preferences.
					if (Preferences.Get("IS_FIRST_FAVORITE", true))
					{
                        keys.Add(new NSString("IS_FIRST_FAVORITE"));
                        values.Add(new NSString("true"));
						Preferences.Set("IS_FIRST_FAVORITE", false);
					}
					keys.Add(new NSString("LEAGUE"));
					values.Add(new NSString(DataManager.Manager.PreferredSport.Hashtag));
					keys.Add(new NSString("EVENT"));
					values.Add(new NSString($"{thisGame.id}"));
					AppHelper.LogEvent(  "EVENT_FAVORITED", this.Class.Name, keys, values);
				}
			};
			View.AddSubview(favoritesButton);
        }
		/// <summary>
		/// Shows the full star when this game's id is among the saved games for its sport and the
		/// outline star otherwise.
		/// </summary>
		private void setFavoriteImage()
		{
			var current_user_games = new List<SAOSavedGame>();
			DataManager.Manager.myGamesData.games.TryGetValue(thisGame.sport.ToLower(), out current_user_games);
			if(current_user_games==null)
			{
				current_user_games = new List<SAOSavedGame>();
			}
			var tempCheckGames = current_user_games.Where(arg => arg.gameid==thisGame.id).ToList();

			if(tempCheckGames.Count>0)
			{
				favoritesButton.SetBackgroundImage(UIImage.FromBundle("star_icon_full"), UIControlState.Normal);
			}
			else
			{
				favoritesButton.SetBackgroundImage(UIImage.FromBundle("star_icon_blue"), UIControlState.Normal);
			}
		}
		/// <summary>
		/// Registered in setupBetslip and removed in removeObserver.
		/// </summary>
		NSObject betListObserver;
		PIQBetSlipView betSlipView;
		/// <summary>
		/// When the stored state fails the legal-state check the betslip stays hidden and no
		/// observer is registered. Otherwise it is attached as a child controller in the
		/// containment order AddChildViewController, AddSubview, DidMoveToParentViewController and
		/// kept in front of the other subviews.
		/// </summary>
		private void setupBetslip()
		{
			bool isLegal = AppHelper.isLegalState(oddsCompareGib, this.SettingsManager.Read<string>("STATE"));
			if(!isLegal)
			{
				betSlipView.View.Hidden=true;
				return;
			}
			AddChildViewController(betSlipView);
            View.AddSubview(betSlipView.View);
            betSlipView.DidMoveToParentViewController(this);

			betSlipView.updateBetslip();

			betSlipView.SetupShadow();

			View.BringSubviewToFront(betSlipView.View);
			// On each betslip change the odds comparison is rebuilt with the live flag and
			// refreshed, the splits are rebuilt (and their view swapped in when SPLITS is
			// showing), and the props table is reloaded when PROPS is showing.
			betListObserver = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"BETSLIP_UPDATE", (NSNotification notification) =>
            {
				BeginInvokeOnMainThread(()=>
				{
					if(thisOddsGame?.state!=null)
					{
						compare.setup(tabSize, myData?.data, oddsCompareGib,thisOddsGame.state.ToLower().Equals("live"));
					}
					else
					{
						compare.setup(tabSize, myData?.data, oddsCompareGib,false);
					}
					
					compare.UpdateTable();
					if(currentSelectedTab.Equals("SPLITS"))
					{
						splits.thisView.RemoveFromSuperview();
						splits.setupTrends(tabSize,thisOddsGame,myBookslist,oddsCompareGib);
						tabView.AddSubview(splits.thisView);
					}
					else
					{
						splits.setupTrends(tabSize,thisOddsGame,myBookslist,oddsCompareGib);
					}
					if(currentSelectedTab.Equals("PROPS"))
					{
						if(props?.playerPropsTable!=null)
						{
							props?.playerPropsTable.ReloadData();
						}						
					}
				});
            });
		}
		/// <summary>
		/// Clears the content area and adds the section for the tab, choosing between the pregame
		/// and in-game switches by the pregame flag. A tab not listed in the active switch leaves
		/// the area empty. ODDS and GAME add views that getData already set up; the other tabs set
		/// up their section here with the current data.
		/// </summary>
		public async void loadTab(string tab)
		{

			foreach (UIView aView in tabView.Subviews)
			{
				aView.RemoveFromSuperview();
			}
			if(pregame)
			{
				switch(tab)
				{
					case "PREVIEW":			
						preview.setup(tabSize, thisOddsGame,oddsCompareGib,myData?.data?.books, premiumPicks);	
						tabView.AddSubview(preview.thisView);
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/preview/pregame", "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/preview/pregame", null, null);
					break;
					case "ODDS":			
						tabView.AddSubview(compare.thisView);	
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/odds/pregame", "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/odds/pregame", null, null);					
					break;
					case "SPLITS":
						splits.setupTrends(tabSize,thisOddsGame,myBookslist,oddsCompareGib);
						tabView.AddSubview(splits.thisView);
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/splits/pregame", "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/splits/pregame", null, null);
					break;
					case "LINES":
						more_lines.setup(tabSize, thisOddsGame,oddsCompareGib,myData?.data?.books);
						tabView.AddSubview(more_lines.thisView);
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/lines/pregame", "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/lines/pregame", null, null);
					break;
					case "PROPS":		
						props.setup(tabSize, thisOddsGame,oddsCompareGib,myData?.data?.books);
						tabView.AddSubview(props.thisView);
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/props/pregame", "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/props/pregame", null, null);	
					break;
					case "MOVEMENTS":				
						lineMovements.setup(tabSize, thisOddsGame);
						tabView.AddSubview(lineMovements.thisView);
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/movement/pregame", "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/movement/pregame", null, null);	
						
					break;
					case "$ PICKS":
						// Waits for every pick's parlay-market task, which completes at once when
						// there are no picks; null results are kept in the list handed to the
						// picks section.
						var resultTask = await Task.WhenAll(tasks);
						ConcurrentBag<SAOParlayMarket> thisBag = new ConcurrentBag<SAOParlayMarket>();
						foreach(var item in resultTask)						
						{
							thisBag.Add(item);
						}
						premiumPicksParlayMarkets=thisBag.ToList();
						// .Result blocks the main thread until the matchup fetch has finished.
						myMatchupsData= matchupsTask.Result;
						expert_picks.setup(tabSize, thisOddsGame,myData?.data?.books,oddsCompareGib,myMatchupsData, premiumPicksParlayMarkets);
						tabView.AddSubview(expert_picks.thisView);		
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/picks/pregame", "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/picks/pregame", null, null);	
					break;
				}
			}
			else
			{
				// Analytics paths end in "/live" for live games and "/postgame" for any other
				// non-pregame state.
				string post_game_live = "/postgame";
				if(thisOddsGame?.state!=null && thisOddsGame.state.ToLower().Equals("live"))
				{
					post_game_live="/live";
				}
				switch(tab)
				{
					case "GAME":
						tabView.AddSubview(gamecast.thisView);	
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/game"+post_game_live, "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/game"+post_game_live, null, null);	
					break;
					case "ODDS":		
						tabView.AddSubview(compare.thisView);		
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/odds"+post_game_live, "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/odds"+post_game_live, null, null);	
					break;
					case "BOXSCORE":
						boxscore.setup(tabSize, thisOddsGame);
						tabView.AddSubview(boxscore.thisView);
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/boxscore"+post_game_live, "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/boxscore"+post_game_live, null, null);	
					break;
					case "PLAY BY PLAY":
						play_by_play.setup(tabSize,thisOddsGame); 
						tabView.AddSubview(play_by_play.thisView);	
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/playxplay"+post_game_live, "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/playxplay"+post_game_live, null, null);	
					break;
					case "MOVEMENTS":
						lineMovements.setup(tabSize, thisOddsGame);
						tabView.AddSubview(lineMovements.thisView);	
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/movement"+post_game_live, "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/movement"+post_game_live, null, null);	
					break;
					case "LINES":
						more_lines.setup(tabSize, thisOddsGame,oddsCompareGib,myData?.data?.books);
						tabView.AddSubview(more_lines.thisView);	
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/lines"+post_game_live, "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/lines"+post_game_live, null, null);	
					break;
					case "PROPS":
						props.setup(tabSize, thisOddsGame,oddsCompareGib,myData?.data?.books);
						tabView.AddSubview(props.thisView);	
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/props"+post_game_live, "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/props"+post_game_live, null, null);	
					break;
					case "$ PICKS":
						// In-game picks reuse premiumPicksParlayMarkets, which is filled only by
						// the pregame $ PICKS case, so it is empty unless that tab was loaded
						// earlier.
						myMatchupsData = matchupsTask.Result;
						expert_picks.setup(tabSize, thisOddsGame,myData?.data?.books,oddsCompareGib,myMatchupsData, premiumPicksParlayMarkets);
						tabView.AddSubview(expert_picks.thisView);	
						AppHelper.LogEvent( "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/picks"+post_game_live, "matchup/"+DataManager.Manager.PreferredSport.Hashtag.ToLower()+"/picks"+post_game_live, null, null);	
					break;
        		}
			}
		}
    }
}
