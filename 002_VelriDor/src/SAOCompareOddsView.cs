/*
 * Shows a grid that compares game odds across sportsbooks. The screen has a sport tab strip, a
 * spread/total/moneyline toggle, a fixed teams column on the left, a scrolling grid of per-book
 * odds cells, and a row of book icons above the grid. ViewDidLoad builds the static chrome and
 * starts a background task that runs checkGib and then getData. getData fetches events, and then
 * setupTeams, setupOdds and setupSites rebuild the three scroll views on the main thread from
 * myData and myBookslist. isLegalState, set by checkGib, shifts the layout and enables bet-export
 * styling. Tapping a cell toggles that bet in the bet slip, and a bet-slip notification redraws
 * the grid with the stored betType.
 */
using CoreGraphics;
using Foundation;
using Newtonsoft.Json;
using ZenteTec;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using UIKit;
using PIQManager = ZenteTec.PIQManager;

namespace VelriDor
{
	/// <summary>
	/// The three scroll views share geometry. teamsScroll and oddsScroll share the vertical offset
	/// and a row pitch of 95 points. oddsScroll and sitesScroll share the horizontal offset and a
	/// column pitch of 44.5 points, which keeps each book's icon directly above its column of
	/// cells.
	/// </summary>
	public class SAOCompareOddsView : RGViewController
	{
		private UIView header = new UIView();
		private UIView futures_header = new UIView();
		private UIImageView header_logo = new UIImageView();
		private UIButton moreButton = new UIButton();
		private UIScrollView sportsScroll = new UIScrollView();
		/// <summary>
		/// Underline under the selected sport tab. Its frame is moved to the selected button, inset
		/// 10 points on each side, at y 36 with height 4.
		/// </summary>
		private UIView currentSportSelection = new UIView();
		/// <summary>
		/// Holds one button per entry of DataManager.Manager.Sports, in the same order. Index yx in
		/// either list therefore refers to the same sport, and changeSport and the tab handlers
		/// rely on that.
		/// </summary>
		private List<UIButton> sportsButtons = new List<UIButton>();
		private UIView line = new UIView();

		private UIView horizontal_line = new UIView();
		private UIView horizontal_line2 = new UIView();
		private UIView horizontal_line3 = new UIView();
		/// <summary>
		/// Event list currently drawn. Only the newest getData request replaces it, always on the
		/// main thread, and setupTeams and setupOdds read it.
		/// </summary>
		private SAOScoresData myData = new SAOScoresData();
		private SAOFuturesRootObject futuresData = new SAOFuturesRootObject();
		private UILabel betpercent = new UILabel();
		private UILabel games_label = new UILabel();
		private UIView vertline3 = new UIView();
		private UIView vertline4 = new UIView();

		private UIButton myGamesButton = new UIButton();
		private UIButton closeButton = new UIButton();

		/// <summary>
		/// Created in ViewDidAppear, so showOdds only works after the screen has appeared once.
		/// </summary>
		public SAOFuturesWidgetView oddsView;
		private UIActivityIndicatorView hud;

		/// <summary>
		/// Dictionary parsed by checkGib. It stays null until a response parses, and it is handed
		/// as is to the futures widget and the affiliate page.
		/// </summary>
		public Dictionary<string, SAOGibObject> oddsCompareGib;

		/// <summary>
		/// Only ever switched from false to true, by checkGib. When true, it moves the table down
		/// for the export banner and bet slip, and turns on the white, shadowed cells for the book
		/// whose lowercased name setupOdds checks.
		/// </summary>
		bool isLegalState = false;
		// Built with the controller on the main thread; checkGib runs off it and only asks it.
		readonly SAOOddsCompareWidgetView gibWidget = new SAOOddsCompareWidgetView();

		UIScrollView teamsScroll = new UIScrollView();
		UIScrollView oddsScroll = new UIScrollView();
		UIScrollView sitesScroll = new UIScrollView();

		/// <summary>
		/// Percentage buttons that setupOdds adds to teamsScroll. They are tracked here so
		/// setupOdds can remove its own buttons before redrawing without touching the team rows
		/// that setupTeams owns.
		/// </summary>
		List<UIView> bet_percent_labels = new List<UIView>();
		/// <summary>
		/// Books taken from the app delegate in getData. After the first load it is never null, and
		/// its order fixes the column order in both setupOdds and setupSites.
		/// </summary>
		List<SAOBookObject> myBookslist = new List<SAOBookObject>();

		/// <summary>
		/// Width of the left column. Its last 45 points hold the percentage column, which therefore
		/// starts at teamsWidth - 45, that is x 130 with the default of 175.
		/// </summary>
		int teamsWidth = 175;
		private UIButton total = new UIButton();
		private UIButton moneyline = new UIButton();
		private UIButton spread = new UIButton();
		private UIView buttonBG = new UIView();
		private UILabel spread_label = new UILabel();
		private UILabel total_label = new UILabel();
		private UILabel moneyline_label = new UILabel();

		/// <summary>
		/// Persistent key-value store used for the visit counter and the tutorial-shown flag.
		/// </summary>
		protected readonly ISettingsManager SettingsManager = new SettingsManager();

		UIColor blue = UIColor.Clear.FromHexString("0C64B0");

		/// <summary>
		/// Full-screen dimming button behind the tutorial bubble. A tap anywhere on it stores the
		/// tutorial as shown and hides both views.
		/// </summary>
		private UIButton dismissBubbleButton = new UIButton();
		private UIImageView fanduelTutorialBubble = new UIImageView();

		private UIImageView fanduel_export_bg = new UIImageView();
		private UIImageView fanduel_export_new = new UIImageView();
		private UILabel fanduel_export_label = new UILabel();
		private UIImageView fanduel_export_arrow = new UIImageView();
		/// <summary>
		/// Child controller added in ViewDidLoad. ViewDidLayoutSubviews shows it only in the legal
		/// state.
		/// </summary>
		private ZenteTec.PIQBetSlipView betSlipView;

		/// <summary>
		/// Token for the bet-slip notification observer. Non-null means an observer is registered;
		/// ViewWillAppear and ViewDidDisappear use this to register once and unregister once.
		/// </summary>
		private NSObject betListObserver;

		/// <summary>
		/// Last market drawn by setupOdds. The empty initial value matches none of the three market
		/// branches, so a redraw with it shows 0% in every percentage button and no book cells.
		/// </summary>
		string betType = "";

		/// <summary>
		/// Counter stamped on each getData call. A fetched result is applied only while its stamp
		/// still equals this value.
		/// </summary>
		private int dataRequest = 0;

		public SAOCompareOddsView() : base()
		{
		}

		public override UIStatusBarStyle PreferredStatusBarStyle()
		{
			return UIStatusBarStyle.LightContent;
		}

		/// <summary>
		/// Repositions the chrome from the safe-area insets, and only on iOS 11 or later; older
		/// systems keep the frames set in ViewDidLoad. Measured from the safe-area top, the bands
		/// are: header 80 tall, sports tabs at 40, market toggle at 88, divider at 125, table
		/// header at 134.5. The legal branch moves the table and everything below it down.
		/// </summary>
		public override void ViewDidLayoutSubviews()
		{
			base.ViewDidLayoutSubviews();

			if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
			{
				// The insets are taken from the app's first window, not from this controller's
				// view.
				UIEdgeInsets safeArea = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
				header.Frame = new CGRect(0, 0, View.Frame.Size.Width, safeArea.Top + 80);
				header_logo.Frame = new CGRect(View.Frame.Size.Width / 2 - 112.5, safeArea.Top + 2, 225, 36.33);
				moreButton.Frame = new CGRect((View.Frame.Size.Width - 50), safeArea.Top, 40, 40);
				myGamesButton.Frame = new CGRect((View.Frame.Size.Width - 90), safeArea.Top, 40, 40);
				closeButton.Frame = new CGRect(10, safeArea.Top, 40, 40);
				dismissBubbleButton.Frame = View.Frame;
				sportsScroll.Frame = new CGRect(0, (safeArea.Top + 40), View.Frame.Size.Width, 40);

				horizontal_line3.Frame = new CGRect(0, safeArea.Top + 125, View.Frame.Size.Width, 1);

				buttonBG.Frame = new CGRect(10, safeArea.Top + 88, View.Frame.Size.Width - 20, 30);
				// The toggle is split into thirds of (width - 22). At width 390 each third is
				// 122.67, so spread sits at x 11, total at 133.67 and moneyline at 256.33, in that
				// left-to-right order.
				spread.Frame = new CGRect(11, safeArea.Top + 89, (View.Frame.Size.Width - 22) / 3, 28);
				moneyline.Frame = new CGRect(11 + ((View.Frame.Size.Width - 22) / 3 * 2), safeArea.Top + 89, (View.Frame.Size.Width - 20) / 3, 28);
				total.Frame = new CGRect(11 + ((View.Frame.Size.Width - 22) / 3), safeArea.Top + 89, (View.Frame.Size.Width - 20) / 3, 28);
				

				// The legal layout pushes the table header down 51 points to make room for the
				// export banner, and trims 60 points off the bottom of both scroll views for the
				// bet slip.
				if (isLegalState)
				{
					int topOffset = 51;
					int bottomOffset = 60;

					betSlipView.View.Hidden = false;

					games_label.Frame = new CGRect(32, safeArea.Top + 135.5 + topOffset, teamsWidth - 32, 44.5);
					horizontal_line2.Frame = new CGRect(0, safeArea.Top + 134.5 + topOffset, View.Frame.Size.Width, 1);
					horizontal_line.Frame = new CGRect(0, (safeArea.Top + 179 + topOffset), View.Frame.Size.Width, 1);
					// Height example: a view 844 tall with insets 47 and 34 gives 844 - 180 - 47 -
					// 34 - 51 - 60 = 472 points here, against 583 in the other branch.
					teamsScroll.Frame = new CGRect(0, (safeArea.Top + 180 + topOffset), teamsWidth, View.Frame.Size.Height - 180 - safeArea.Top - safeArea.Bottom - topOffset - bottomOffset);
					oddsScroll.Frame = new CGRect(teamsWidth, (safeArea.Top + 180 + topOffset), View.Frame.Size.Width - teamsWidth, View.Frame.Size.Height - 180 - safeArea.Top - safeArea.Bottom - topOffset - bottomOffset);
					sitesScroll.Frame = new CGRect(teamsWidth, safeArea.Top + 135.5 + topOffset, View.Frame.Size.Width - teamsWidth, 44.5);

					fanduelTutorialBubble.Frame = new CGRect(teamsWidth - 55, (safeArea.Top + 180 + 45 + topOffset), 200, 100);

					vertline3.Frame = new CGRect(teamsWidth - 45, safeArea.Top + 135.5 + topOffset, 1, 44.5);
					vertline4.Frame = new CGRect(teamsWidth - 1, safeArea.Top + 135.5 + topOffset, 1, 44.5);
					betpercent.Frame = new CGRect(teamsWidth - 45, safeArea.Top + 135.5 + topOffset, 45, 44.5);

					// The banner sits at the unshifted header position. Its 45 points plus the
					// 6-point arrow below it fill the 51-point gap that topOffset opens above the
					// table header.
					fanduel_export_bg.Frame = new CGRect(0, safeArea.Top + 134.5, View.Frame.Size.Width, 45);
					fanduel_export_new.Frame = new CGRect(10, safeArea.Top + 134.5 + 12, 40, 25);
					fanduel_export_label.Frame = new CGRect(60, safeArea.Top + 134.5, View.Frame.Size.Width - 70, 45);

					// Centres the 13-wide arrow under the second book column. With teamsWidth 175,
					// that column's centre is 175 + 44.5 + 22.5 = 242, and subtracting half the
					// arrow gives 235.5.
					fanduel_export_arrow.Frame = new CGRect((teamsWidth + 22.5) - 6.5 + 44.5, safeArea.Top + 134.5 + 45, 13, 6);

					fanduel_export_bg.Hidden = false;
					fanduel_export_new.Hidden = false;
					fanduel_export_label.Hidden = false;
					fanduel_export_arrow.Hidden = false;
				}
				else
				{
					// Without the legal state, the bet slip and banner are hidden and the table
					// header sits directly at 134.5 below the toggle.
					betSlipView.View.Hidden = true;

					games_label.Frame = new CGRect(32, safeArea.Top + 135.5, teamsWidth - 32, 44.5);
					horizontal_line2.Frame = new CGRect(0, safeArea.Top + 134.5, View.Frame.Size.Width, 1);
					horizontal_line.Frame = new CGRect(0, (safeArea.Top + 179), View.Frame.Size.Width, 1);
					teamsScroll.Frame = new CGRect(0, (safeArea.Top + 180), teamsWidth, View.Frame.Size.Height - 180 - safeArea.Top - safeArea.Bottom);
					oddsScroll.Frame = new CGRect(teamsWidth, (safeArea.Top + 180), View.Frame.Size.Width - teamsWidth, View.Frame.Size.Height - 180 - safeArea.Top - safeArea.Bottom);
					sitesScroll.Frame = new CGRect(teamsWidth, safeArea.Top + 135.5, View.Frame.Size.Width - teamsWidth, 44.5);

					fanduelTutorialBubble.Frame = new CGRect(teamsWidth - 55, (safeArea.Top + 180 + 45), 200, 100);

					vertline3.Frame = new CGRect(teamsWidth - 45, safeArea.Top + 135.5, 1, 44.5);
					vertline4.Frame = new CGRect(teamsWidth - 1, safeArea.Top + 135.5, 1, 44.5);
					// In this branch the percentage header is placed 3 points lower than in the
					// legal branch.
					betpercent.Frame = new CGRect(teamsWidth - 45, (safeArea.Top + 135.5 + 3), 45, 44.5);

					fanduel_export_bg.Hidden = true;
					fanduel_export_new.Hidden = true;
					fanduel_export_label.Hidden = true;
					fanduel_export_arrow.Hidden = true;

				}
			}
		}

		/// <summary>
		/// Fills the futures widget with one market's odds and the given books, sizes it to the
		/// view minus 70 points, and reveals it. oddsView must already exist from ViewDidAppear.
		/// oddsCompareGib is passed as is, so it may still be null.
		/// </summary>
		public void showOdds(SAOOdds future, List<SAOBookObject> books)
		{
			oddsView.getFuturesWidgetUI(future, books, (float)View.Frame.Size.Width, (float)View.Frame.Size.Height - 70, oddsCompareGib);
			oddsView.view.Hidden = false;
		}

		/// <summary>
		/// Logs a view event keyed by the preferred sport's lowercased hashtag, then adds a hidden
		/// futures widget. Each appearance adds a new widget and points oddsView at the newest one.
		/// </summary>
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
			SetNeedsStatusBarAppearanceUpdate();

			AppHelper.LogEvent("oddscompare/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "oddscompare/" + DataManager.Manager.PreferredSport.Hashtag.ToLower());

			oddsView = new SAOFuturesWidgetView((float)View.Frame.Size.Width, (float)View.Frame.Size.Height - 70);
			oddsView.view.Frame = new CGRect(0, 0, View.Frame.Size.Width, View.Frame.Size.Height - 70);
			View.AddSubview(oddsView.view);
			oddsView.view.Hidden = true;

		}

		/// <summary>
		/// Re-registers for bet-slip updates after ViewDidDisappear removed the observer, and
		/// redraws at once with the last market so bets changed while hidden appear. On first
		/// appearance ViewDidLoad has already set the token, so this block is skipped.
		/// </summary>
		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);
			if (betListObserver == null)
			{
				// Notifications arrive on the posting thread, so the redraw is posted to the main
				// thread before it touches views.
				betListObserver = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"BETSLIP_UPDATE", notification => {
					this.BeginInvokeOnMainThread(() =>
					{
						setupOdds(this.betType);
					});
				});
				setupOdds(betType);
			}
		}

		/// <summary>
		/// Unregisters the observer and clears the token, so the next ViewWillAppear knows to
		/// register again.
		/// </summary>
		public override void ViewDidDisappear(bool animated)
		{
			base.ViewDidDisappear(animated);
			if (betListObserver != null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(betListObserver);
				betListObserver = null;
			}
		}

		private static UIActivityIndicatorView ShowHUD(UIView view, string title, string message)
		{
			return new UIActivityIndicatorView();
		}

		/// <summary>
		/// Selects a sport by hashtag, compared case-insensitively; if none matches, the first
		/// sport in the list is used. It recolours the tabs, moves the underline to the chosen tab,
		/// and reloads the events in the background. The tab tap handlers in ViewDidLoad repeat
		/// these steps inline.
		/// </summary>
		public void changeSport(string hashtag)
		{
			ISport sport = DataManager.Manager.Sports[0];
			for (int yx = 0; yx < DataManager.Manager.Sports.Count; yx++)
			{
				var thisSport = DataManager.Manager.Sports[yx];
				if (thisSport.Hashtag.ToLower().Equals(hashtag.ToLower()))
				{
					sport = thisSport;
					break;
				}
			}
			// The preferred sport is looked up again by id through GetSport rather than taking the
			// list entry directly.
			DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sport.Id);

			// Bounded by both counts, so a sports list longer than the built buttons does not
			// index past sportsButtons.
			for (int yx = 0; yx < DataManager.Manager.Sports.Count && yx < sportsButtons.Count; yx++)
			{
				if (DataManager.Manager.Sports[yx].Id == DataManager.Manager.PreferredSport.Id)
				{
					sportsButtons[yx].SetTitleColor(UIColor.White, UIControlState.Normal);
					currentSportSelection.Frame = new CGRect(sportsButtons[yx].Frame.X + 10, 36, sportsButtons[yx].Frame.Size.Width - 20, 4);
				}
				else
				{
					sportsButtons[yx].SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
				}
			}

			BeginInvokeOnMainThread(() =>
			{
				hud = ShowHUD(View, "Please Wait", "Loading");
			});

			// getData blocks until its fetch finishes, so it runs on a pool thread and posts its
			// view work back to the main thread itself.
			Task.Run(() =>
			{
				getData();
			});
		}

		/// <summary>
		/// Blocking GET of the geotarget JSON, run from the background load started in ViewDidLoad.
		/// A body that contains the text "error" anywhere is ignored. Otherwise it is parsed into
		/// oddsCompareGib, and gibWidget decides whether the state is legal. A request or parse
		/// exception is caught and leaves both fields as they were; nothing here resets
		/// isLegalState to false.
		/// </summary>
		public void checkGib()
		{
			HttpWebRequest thisrequest = (HttpWebRequest)WebRequest.Create("https://geotargets.example/odds-compare.json");
			thisrequest.ContentType = "application/json";
			thisrequest.Method = "GET";

			try
			{
				using (StreamReader stream = new StreamReader(((HttpWebResponse)thisrequest.GetResponse()).GetResponseStream()))
				{
					string result = stream.ReadToEnd();
					if (!result.Contains("error"))
					{
						// Parsed with the camelCase serializer settings declared at the end of the
						// class.
						oddsCompareGib = JsonConvert.DeserializeObject<Dictionary<string, SAOGibObject>>(result, DefaultSerializerSettings);
						if (oddsCompareGib != null)
						{
							if (gibWidget.isLegalState(oddsCompareGib))
							{
								isLegalState = true;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// Builds all chrome once, in this z-order: header, buttons, tabs, toggle, export banner,
		/// the three scroll views, header labels and lines, and the tutorial overlay; the bet slip
		/// is added last and brought to the front. Most frames set here are provisional and are
		/// replaced by ViewDidLayoutSubviews on iOS 11 and later.
		/// </summary>
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
			SetNeedsStatusBarAppearanceUpdate();
			// Visit counter. It is read, incremented and written back on every load, then sent as
			// a push tag string, so the third load sends "3".
			long storedCounter = SettingsManager.Read<long>("ODDSCOMPARE");
			storedCounter += 1;
			SettingsManager.Write<long>("ODDSCOMPARE", storedCounter);
			OneSignalSDK.DotNet.OneSignal.User.AddTag("oddscompare", storedCounter.ToString());

			View.BackgroundColor = UIColor.White;

			header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 60);
			header.BackgroundColor = Constants.Color.SAOHeaderBG;
			View.AddSubview(header);

			closeButton = new UIButton();
			closeButton.Frame = new CGRect(10, 70, 40, 40);
			closeButton.SetImage(UIImage.FromBundle("back_arrow_white"), UIControlState.Normal);
			closeButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;

			closeButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
			// Dismisses this modal screen.
			closeButton.TouchUpInside += (object sender, EventArgs e) => {
				DismissModalViewController(true);
			};
			View.AddSubview(closeButton);

			header_logo.Frame = new CGRect((View.Frame.Size.Width / 2) - 71, 20, 142, 40);
			header_logo.Image = UIImage.FromBundle("header_logo_2");
			View.AddSubview(header_logo);

			

			moreButton.SetImage(UIImage.FromBundle("ic_account"), UIControlState.Normal);
			moreButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
			moreButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			View.AddSubview(moreButton);
			// Presents the More screen full screen on top of this one.
			moreButton.TouchUpInside += (object sender, EventArgs e) =>
			{
				MoreViewController myViewController = new MoreViewController();
				myViewController.View.BackgroundColor = UIColor.White;
				myViewController.Title = "More";
				myViewController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;

				PresentViewController(myViewController, true, null);
			};
			myGamesButton.SetImage(UIImage.FromBundle("star_icon"), UIControlState.Normal);
			myGamesButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
			myGamesButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			View.AddSubview(myGamesButton);
			myGamesButton.TouchUpInside += (object sender, EventArgs e) =>
			{
				SAOMyGamesView myViewController = new SAOMyGamesView(false);
				myViewController.View.BackgroundColor = UIColor.White;
				myViewController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;

				PresentViewController(myViewController, true, null);
			};

			sportsScroll.Frame = new CGRect(0, (20), View.Frame.Size.Width, 40);
			View.AddSubview(sportsScroll);
			currentSportSelection.Frame = new CGRect(0, 36, 65, 4);
			currentSportSelection.BackgroundColor = UIColor.White;

			// Lays the tabs out left to right. Each tab is sized to its title plus 20 points: a
			// title 35 points wide gives a 55-wide button, and the underline under it is 35 wide,
			// starting at the button's x + 10.
			float currentXPos = 0;
			for (int yx = 0; yx < DataManager.Manager.Sports.Count; yx++)
			{
				Sport sport = (Sport)DataManager.Manager.Sports[yx];

				UIButton sportButton = new UIButton();
				sportButton.SetTitle(sport.Hashtag, UIControlState.Normal);
				sportButton.Frame = new CGRect(currentXPos, 0, 65, 40);
				sportButton.SizeToFit();
				sportButton.Frame = new CGRect(currentXPos, 0, sportButton.Frame.Size.Width + 20, 44);
				currentXPos += (float)sportButton.Frame.Size.Width;
				sportsScroll.AddSubview(sportButton);
				sportsButtons.Add(sportButton);

				if (sport.Id == DataManager.Manager.PreferredSport.Id)
				{
					sportButton.SetTitleColor(UIColor.White, UIControlState.Normal);
					currentSportSelection.Frame = new CGRect(sportButton.Frame.X + 10, 36, sportButton.Frame.Size.Width - 20, 4);
				}
				else
				{
					sportButton.SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
				}

				// The sport variable is declared inside the loop body, so each tab's handler
				// captures its own sport.
				sportButton.TouchUpInside += (object sender, EventArgs e) =>
				{
					DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sport.Id);

					AppHelper.LogEvent("oddscompare/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "oddscompare/" + DataManager.Manager.PreferredSport.Hashtag.ToLower());


					// At tap time, index yx of the sports list and of sportsButtons refer to the
					// same sport. Only that tab is turned white and underlined.
					for (int yx = 0; yx < DataManager.Manager.Sports.Count; yx++)
					{
						if (DataManager.Manager.Sports[yx].Id == DataManager.Manager.PreferredSport.Id)
						{
							sportsButtons[yx].SetTitleColor(UIColor.White, UIControlState.Normal);
							currentSportSelection.Frame = new CGRect(sportsButtons[yx].Frame.X + 10, 36, sportsButtons[yx].Frame.Size.Width - 20, 4);
						}
						else
						{
							sportsButtons[yx].SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
						}
					}
					// Same reload path as changeSport: an indicator is assigned on the main
					// thread, and the blocking fetch runs on a pool thread.
					BeginInvokeOnMainThread(() =>
					{
						hud = ShowHUD(View, "Please Wait", "Loading");
					});
					Task.Run(() =>
					{
						getData();
					});
				};
			}
			// Content width is the sum of the tab widths, so the strip scrolls only when the tabs
			// are wider than the screen.
			sportsScroll.ContentSize = new CGSize(currentXPos, 40);

			buttonBG.BackgroundColor = Constants.Color.SAOLightGray;
			buttonBG.Frame = new CGRect(10, 8, View.Frame.Size.Width - 20, 30);
			buttonBG.Layer.CornerRadius = 15;
			View.AddSubview(buttonBG);

			spread.SetTitle("SPREAD", UIControlState.Normal);
			spread.TitleLabel.Font = UIFont.SystemFontOfSize(13);
			spread.Layer.CornerRadius = 15;
			spread.Layer.MasksToBounds = true;
			spread.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
			spread.BackgroundColor = UIColor.White;
			// Spread starts selected. getData later reselects a market according to the loaded
			// sport.
			spread.Frame = new CGRect(11, 45, (View.Frame.Size.Width - 22) / 3, 30);
			View.AddSubview(spread);

			moneyline.SetTitle("MONEYLINE", UIControlState.Normal);
			moneyline.TitleLabel.Font = UIFont.SystemFontOfSize(13);
			moneyline.Layer.CornerRadius = 15;
			moneyline.Layer.MasksToBounds = true;
			
			moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
			moneyline.BackgroundColor = UIColor.Clear;
			moneyline.Frame = new CGRect(11 + ((View.Frame.Size.Width - 22) / 3 * 2), 45, (View.Frame.Size.Width - 20) / 3, 30);
			View.AddSubview(moneyline);

			total.SetTitle("TOTAL", UIControlState.Normal);
			total.TitleLabel.Font = UIFont.SystemFontOfSize(13);
			total.Layer.CornerRadius = 15;
			total.Layer.MasksToBounds = true;

			total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
			total.BackgroundColor = UIColor.Clear;
			total.Frame = new CGRect(11 + ((View.Frame.Size.Width - 22) / 3), 45, (View.Frame.Size.Width - 20) / 3, 30);
			View.AddSubview(total);

			// Each toggle restyles all three buttons so exactly one looks selected, then redraws
			// the grid for its market. The teams column and icon row are not rebuilt.
			spread.TouchUpInside += (sender, e) => {
				spread.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
				spread.BackgroundColor = UIColor.White;
				moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				moneyline.BackgroundColor = UIColor.Clear;
				total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				total.BackgroundColor = UIColor.Clear;
				setupOdds("spread");
			};

			total.TouchUpInside += (sender, e) => {
				total.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
				total.BackgroundColor = UIColor.White;
				moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				moneyline.BackgroundColor = UIColor.Clear;
				spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				spread.BackgroundColor = UIColor.Clear;
				setupOdds("total");
			};

			moneyline.TouchUpInside += (sender, e) => {
				moneyline.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
				moneyline.BackgroundColor = UIColor.White;
				spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				spread.BackgroundColor = UIColor.Clear;
				total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				total.BackgroundColor = UIColor.Clear;
				setupOdds("moneyline");
			};

			fanduel_export_bg.Image = UIImage.FromBundle("fanduel_export_bg");
			fanduel_export_new.Image = UIImage.FromBundle("fanduel_new");

			fanduel_export_label.Text = "Click any FanDuel odds to send the bet directly to your bet slip in the FanDuel app!";
			fanduel_export_label.Font = UIFont.SystemFontOfSize(11);
			fanduel_export_label.TextColor = UIColor.White;
			fanduel_export_label.Lines = 0;

			fanduel_export_arrow.Image = UIImage.FromBundle("fd_arrow");

			View.AddSubview(fanduel_export_bg);
			View.AddSubview(fanduel_export_new);
			View.AddSubview(fanduel_export_label);
			View.AddSubview(fanduel_export_arrow);

			// Provisional frames; in them the rows below the header start at y 154.
			teamsScroll.Frame = new CGRect(0, 154, teamsWidth, View.Frame.Size.Height - 154);
			View.AddSubview(teamsScroll);
			oddsScroll.Frame = new CGRect(teamsWidth, 154, View.Frame.Size.Width - teamsWidth, View.Frame.Size.Height - 154);
			View.AddSubview(oddsScroll);

			sitesScroll.Frame = new CGRect(teamsWidth, 60, View.Frame.Size.Width - teamsWidth, 93);
			View.AddSubview(sitesScroll);

			games_label.Text = "Games";
			games_label.Font = UIFont.BoldSystemFontOfSize(12);
			games_label.TextAlignment = UITextAlignment.Left;
			View.AddSubview(games_label);

			betpercent.Text = "% Bet";
			betpercent.Font = UIFont.BoldSystemFontOfSize(12);
			betpercent.TextAlignment = UITextAlignment.Center;
			betpercent.Frame = new CGRect(currentXPos, 60, 44.5, 93);
			View.AddSubview(betpercent);

			vertline3.BackgroundColor = Constants.Color.SAOTableBG;
			vertline3.Frame = new CGRect(0, 60, 1, 93);
			View.AddSubview(vertline3);

			vertline4.BackgroundColor = Constants.Color.SAOTableBG;
			vertline4.Frame = new CGRect(44, 60, 1, 93);
			View.AddSubview(vertline4);

			horizontal_line.BackgroundColor = Constants.Color.SAOTableBG;
			horizontal_line.Frame = new CGRect(0, (152), View.Frame.Size.Width, 1);
			View.AddSubview(horizontal_line);

			horizontal_line2.BackgroundColor = Constants.Color.SAOTableBG;
			View.AddSubview(horizontal_line2);
			horizontal_line3.BackgroundColor = Constants.Color.SAOTableBG;
			View.AddSubview(horizontal_line3);

			teamsScroll.BackgroundColor = UIColor.White;
			oddsScroll.BackgroundColor = UIColor.White;
			sitesScroll.BackgroundColor = UIColor.White;

			// Placeholder content sizes until setupTeams and setupOdds set the real ones from the
			// row and column counts.
			teamsScroll.ContentSize = new CGSize(teamsWidth, 2000);
			oddsScroll.ContentSize = new CGSize(View.Frame.Size.Width * 2, 2000);
			sitesScroll.ContentSize = new CGSize(View.Frame.Size.Width * 2, 93);

			teamsScroll.Bounces = false;
			oddsScroll.Bounces = false;
			sitesScroll.Bounces = false;
			// Vertical scrolling of the teams column drives the odds grid and leaves the grid's
			// horizontal offset alone.
			teamsScroll.Scrolled += (object sender, EventArgs e) =>
			{
				oddsScroll.SetContentOffset(new CGPoint(oddsScroll.ContentOffset.X, teamsScroll.ContentOffset.Y), false);
			};

			// The grid drives both neighbours: its vertical offset goes to the teams column and
			// its horizontal offset to the icon row. This keeps rows aligned with team names and
			// columns aligned with book icons.
			oddsScroll.Scrolled += (object sender, EventArgs e) =>
			{
				teamsScroll.SetContentOffset(new CGPoint(teamsScroll.ContentOffset.X, oddsScroll.ContentOffset.Y), false);
				sitesScroll.SetContentOffset(new CGPoint(oddsScroll.ContentOffset.X, sitesScroll.ContentOffset.Y), false);
			};

			// Horizontal scrolling of the icon row drives the grid. The grid's own handler then
			// passes its vertical offset on to the teams column.
			sitesScroll.Scrolled += (object sender, EventArgs e) =>
			{
				oddsScroll.SetContentOffset(new CGPoint(sitesScroll.ContentOffset.X, oddsScroll.ContentOffset.Y), false);
			};

			// The overlay is added before the bubble so the bubble draws on top. The bubble
			// ignores touches, so a tap on it reaches the button underneath.
			View.AddSubview(dismissBubbleButton);
			fanduelTutorialBubble.Image = UIImage.FromBundle("fanduel_hint");
			fanduelTutorialBubble.UserInteractionEnabled = false;
			View.AddSubview(fanduelTutorialBubble);
			dismissBubbleButton.Hidden = true;
			fanduelTutorialBubble.Hidden = true;
			// Black with alpha 100 out of 255 dims the screen behind the bubble.
			dismissBubbleButton.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 100);
			// The dismissal is stored, so getData keeps the tutorial hidden on later loads.
			dismissBubbleButton.TouchUpInside += (sender, e) => {
				SettingsManager.Write<bool>("ODDSCOMPARE_TUTORIAL_SHOWN", true);
				dismissBubbleButton.Hidden = true;
				fanduelTutorialBubble.Hidden = true;
			};

			BeginInvokeOnMainThread(() =>
			{
				hud = ShowHUD(View, "Please Wait", "Loading");
			});

			// The geotarget check runs off the main thread before the first load, so the first
			// odds draw sees the final isLegalState. Layout is refreshed once it is known.
			Task.Run(() =>
			{
				checkGib();
				getData();
				BeginInvokeOnMainThread(() =>
				{
					ViewDidLayoutSubviews();
				});
			});

			// The bet slip is created after the background load starts. The layout refresh that
			// reads betSlipView is posted back to the main thread, so it runs only after
			// ViewDidLoad has returned and the slip exists.
			betSlipView = new ZenteTec.PIQBetSlipView(false);
			AddChildViewController(betSlipView);
			View.AddSubview(betSlipView.View);
			betSlipView.DidMoveToParentViewController(this);
			betSlipView.updateBetslip();
			betSlipView.SetupShadow();

			// Brought to the front so the slip stays above the scroll views added earlier.
			View.BringSubviewToFront(betSlipView.View);

			// Registered here so updates during the first appearance are caught; ViewWillAppear
			// sees the token set and skips its own registration.
			betListObserver = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"BETSLIP_UPDATE", notification => {
				this.BeginInvokeOnMainThread(() =>
				{
					setupOdds(this.betType);
				});
			});
		}

		/// <summary>
		/// Rebuilds the left column from myData.data, stacking one 95-point row per game starting
		/// at y 5. It first clears every subview of teamsScroll, including the percentage buttons
		/// and lines that setupOdds placed there, so setupOdds must run afterwards to restore them.
		/// Example: three games end with i = 5 + 3 × 95 = 290, which becomes the content height.
		/// </summary>
		private void setupTeams()
		{
			foreach (UIView thisView in teamsScroll.Subviews)
			{
				thisView.RemoveFromSuperview();
			}
			// Each team gets two quadrilaterals, each 20 points tall: a slanted primary shape
			// spanning 0 to 16, and a secondary stripe spanning 10 to 24. Together they form the
			// badge shown when logos are missing.
			CGPoint topLeft1 = new CGPoint(0, 0);
			CGPoint topRight1 = new CGPoint(16, 0);
			CGPoint bottomRight1 = new CGPoint(8, 20);
			CGPoint bottomLeft1 = new CGPoint(0, 20);
			CGPoint topLeft2 = new CGPoint(18, 0);
			CGPoint topRight2 = new CGPoint(24, 0);
			CGPoint bottomRight2 = new CGPoint(16, 20);
			CGPoint bottomLeft2 = new CGPoint(10, 20);

			int i = 5;

			foreach (SAOGame game in myData.data)
			{
				UIView dividerLine = new UIView();
				dividerLine.BackgroundColor = Constants.Color.SAOTableBG;

				CustomShapeView gameTopId = new CustomShapeView(topLeft1, topRight1, bottomRight1, bottomLeft1, Constants.Color.SAOTeam1, false, false);
				CustomShapeView gameTopSecondaryId = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam1Secondary, true, false);
				CustomShapeView gameBottomId = new CustomShapeView(topLeft1, topRight1, bottomRight1, bottomLeft1, Constants.Color.SAOTeam2, false, false);
				CustomShapeView gameBottomSecondaryId = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam2Secondary, true, false);

				UILabel gameTopHashtagLabel = new UILabel();
				gameTopHashtagLabel.Text = "";
				gameTopHashtagLabel.TextAlignment = UITextAlignment.Left;
				gameTopHashtagLabel.TextColor = Constants.Color.EBDarkText;
				gameTopHashtagLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
				gameTopHashtagLabel.Lines = 1;

				UILabel gameBottomHashtagLabel = new UILabel();
				gameBottomHashtagLabel.Text = "";
				gameBottomHashtagLabel.TextAlignment = UITextAlignment.Left;
				gameBottomHashtagLabel.TextColor = Constants.Color.EBDarkText;
				gameBottomHashtagLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
				gameBottomHashtagLabel.Lines = 1;

				UILabel gameTopLabel = new UILabel();
				gameTopLabel.Text = "";
				gameTopLabel.TextAlignment = UITextAlignment.Left;
				gameTopLabel.TextColor = Constants.Color.EBDarkText;
				gameTopLabel.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
				gameTopLabel.Lines = 1;

				UILabel gameBottomLabel = new UILabel();
				gameBottomLabel.Text = "";
				gameBottomLabel.TextAlignment = UITextAlignment.Left;
				gameBottomLabel.TextColor = Constants.Color.EBDarkText;
				gameBottomLabel.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
				gameBottomLabel.Lines = 1;

				UILabel gameTimeLabel = new UILabel();
				gameTimeLabel.Text = "";
				gameTimeLabel.TextAlignment = UITextAlignment.Left;
				gameTimeLabel.TextColor = Constants.Color.SAOLosingScore;
				gameTimeLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
				gameTimeLabel.Lines = 1;

				UIImageView away_logo = new UIImageView();
				UIImageView home_logo = new UIImageView();

				// Logos are used only when both teams have one; otherwise both teams get coloured
				// shapes, so a row never mixes the two styles.
				if ((game?.away?.logo != null) && (game?.home?.logo != null))
				{
					home_logo.Hidden = false;
					away_logo.Hidden = false;

					gameTopId.Hidden = true;
					gameTopSecondaryId.Hidden = true;

					gameBottomId.Hidden = true;
					gameBottomSecondaryId.Hidden = true;

					// Cached images are matched by URL. On a miss the view gets an empty image,
					// and a background fetch receives the image view to fill later.
					var homeImageList = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.home.logo)).ToList();

					if (homeImageList.Count > 0)
					{
						home_logo.Image = homeImageList[0].image;
					}
					else
					{
						home_logo.Image = new UIImage();
						Task.Run(() =>
						{
							SAOImageManager.Instance.getTeamData(game.home.logo, home_logo);
						});
					}
					var awayImageList = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.away.logo)).ToList();

					if (awayImageList.Count > 0)
					{
						away_logo.Image = awayImageList[0].image;
					}
					else
					{
						away_logo.Image = new UIImage();
						Task.Run(() =>
						{
							SAOImageManager.Instance.getTeamData(game.away.logo, away_logo);
						});
					}
				}
				else
				{
					home_logo.Hidden = true;
					away_logo.Hidden = true;

					gameTopId.Hidden = false;
					gameTopSecondaryId.Hidden = false;

					gameBottomId.Hidden = false;
					gameBottomSecondaryId.Hidden = false;

					// Defaults are the first-team colours for both rows. Each colour present in
					// the data overrides its own slot: away primary, away secondary, home primary,
					// home secondary.
					UIColor thisColor1 = Constants.Color.SAOTeam1;
					UIColor thisColor2 = Constants.Color.SAOTeam1Secondary;
					UIColor thisColor3 = Constants.Color.SAOTeam1;
					UIColor thisColor4 = Constants.Color.SAOTeam1Secondary;

					if (game?.away?.colors?.primary != null)
					{
						thisColor1 = UIColor.Clear.FromHexString(game?.away?.colors?.primary, 1);
					}

					if (game?.away?.colors?.secondary != null)
					{
						thisColor2 = UIColor.Clear.FromHexString(game?.away?.colors?.secondary, 1);
					}

					if (game?.home?.colors?.primary != null)
					{
						thisColor3 = UIColor.Clear.FromHexString(game?.home?.colors?.primary, 1);
					}

					if (game?.home?.colors?.secondary != null)
					{
						thisColor4 = UIColor.Clear.FromHexString(game?.home?.colors?.secondary, 1);
					}

					gameTopId.setColor(thisColor1);
					gameTopSecondaryId.setColor(thisColor2);

					gameBottomId.setColor(thisColor3);
					gameBottomSecondaryId.setColor(thisColor4);
				}

				// The top row is the away team and the bottom row the home team, matching the away
				// and home sides in setupOdds.
				gameTopLabel.Text = game?.away?.mascot;
				gameBottomLabel.Text = game?.home?.mascot;
				gameTopHashtagLabel.Text = game.away.hashtag;
				gameBottomHashtagLabel.Text = game.home.hashtag;
				// The game time comes from a Unix timestamp and is shown as month/day plus 12-hour
				// time with AM or PM.
				DateTime date = AppHelper.UnixTimeStampToDateTime(game.date);
				gameTimeLabel.Text = date.ToString("MM/dd h:mm tt");

				// Offsets within the 95-point row: away text at +0 and +14, time at +29, home text
				// at +52 and +65, badges at +5 and +56, divider at +87.5.
				gameTopId.Frame = new CGRect(0, i + 5, 25, 20);
				gameTopSecondaryId.Frame = new CGRect(0, i + 5, 25, 20);
				away_logo.Frame = new CGRect(5, i + 5, 20, 20);

				gameTopHashtagLabel.Frame = new CGRect(32, (i) + 0, teamsWidth, 15);
				gameTopLabel.Frame = new CGRect(32, (i) + 14, 110, 15);
				gameTimeLabel.Frame = new CGRect(5, i + 29, 150, 25);

				gameBottomId.Frame = new CGRect(0, i + 56, 25, 20);
				gameBottomSecondaryId.Frame = new CGRect(0, i + 56, 25, 20);
				home_logo.Frame = new CGRect(5, i + 56, 20, 20);

				gameBottomHashtagLabel.Frame = new CGRect(32, i + 52, teamsWidth, 15);
				gameBottomLabel.Frame = new CGRect(32, i + 65, 110, 15);

				dividerLine.Frame = new CGRect(0, i + 87.5, teamsWidth, 1);
				teamsScroll.AddSubviews(new UIView[] { dividerLine, gameTimeLabel, gameTopId, gameTopSecondaryId, gameBottomId, gameBottomSecondaryId, away_logo, home_logo, gameTopHashtagLabel, gameTopLabel, gameBottomHashtagLabel, gameBottomLabel });
				i += 95;
			}

			// The teams column and the grid get the same content height, so their vertical offsets
			// map row for row.
			teamsScroll.ContentSize = new CGSize(teamsWidth, i);
			oddsScroll.ContentSize = new CGSize(oddsScroll.ContentSize.Width, i);
		}

		/// <summary>
		/// Redraws the grid for one market and stores the market in betType for later redraws. For
		/// each game it adds two percentage buttons to teamsScroll, then one 44.5-wide column per
		/// book in myBookslist, with the away or over side on top and home or under below. Columns
		/// advance even when a book has no odds, so each column stays under its icon in
		/// sitesScroll.
		/// </summary>
		private void setupOdds(string type)
		{
			betType = type;

			// Only the grid and the tracked percentage buttons are cleared; the team rows belong
			// to setupTeams.
			foreach (UIView thisView in oddsScroll.Subviews)
			{
				thisView.RemoveFromSuperview();
			}

			foreach (UIView label in bet_percent_labels)
			{
				label.RemoveFromSuperview();
			}
			bet_percent_labels.Clear();

			int i = 5;
			float maxX = 0;
			// The return comes after clearing, so a redraw without an event list leaves an empty
			// grid instead of the old cells.
			if (myData?.data == null)
			{
				return;
			}
			foreach (SAOGame game in myData.data)
			{
				float currentX = 0;

				UIView dividerLine = new UIView();
				dividerLine.BackgroundColor = Constants.Color.SAOTableBG;

				UIButton bet_percent_top = new UIButton();
				UIButton bet_percent_bottom = new UIButton();
				bet_percent_top.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				bet_percent_top.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
				bet_percent_top.TitleLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
				bet_percent_bottom.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				bet_percent_bottom.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
				bet_percent_bottom.TitleLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
				bet_percent_labels.Add(bet_percent_top);
				bet_percent_labels.Add(bet_percent_bottom);

				teamsScroll.AddSubviews(new UIView[] { bet_percent_bottom, bet_percent_top });

				// The percentage buttons fill the 45-wide strip at teamsWidth - 45 and line up
				// with the top and bottom odds cells of this row.
				bet_percent_top.Frame = new CGRect(teamsWidth - 45, (i - 1), 45, 40);
				bet_percent_bottom.Frame = new CGRect(teamsWidth - 45, (i + 42.5), 45, 40);

				double topTrendAway = 0;
				double topTrendHome = 0;

				SAOSet oddsSet = null;

				// Live games read the live odds set and all other games read the current set; the
				// state is compared case-insensitively.
				if (game.state.ToLower().Equals("live"))
				{
					oddsSet = game?.odds?.live;
				}
				else
				{
					oddsSet = game?.odds?.current;
				}

				// For totals, the over share goes in the top button and the under share in the
				// bottom one.
				if (type.Equals("spread"))
				{
					topTrendAway = (double)(oddsSet?.spread?.parity?.away != null ? oddsSet?.spread?.parity?.away : 0);
					topTrendHome = (double)(oddsSet?.spread?.parity?.home != null ? oddsSet?.spread?.parity?.home : 0);
				}
				else if (type.Equals("total"))
				{
					topTrendAway = (double)(oddsSet?.total?.parity?.over != null ? oddsSet?.total?.parity?.over : 0);
					topTrendHome = (double)(oddsSet?.total?.parity?.under != null ? oddsSet?.total?.parity?.under : 0);
				}
				else if (type.Equals("moneyline"))
				{
					topTrendAway = (double)(oddsSet?.moneyline?.parity?.away != null ? oddsSet?.moneyline?.parity?.away : 0);
					topTrendHome = (double)(oddsSet?.moneyline?.parity?.home != null ? oddsSet?.moneyline?.parity?.home : 0);
				}

				// Parity is a fraction: 0.62 shows as "62%" and 0.625 as "62.5%". Fifteen significant
				// digits drop the binary fraction's tail (0.57 * 100 is 56.99999999999999).
				bet_percent_top.SetTitle((topTrendAway * 100).ToString("G15") + "%", UIControlState.Normal);
				bet_percent_bottom.SetTitle((topTrendHome * 100).ToString("G15") + "%", UIControlState.Normal);

				// A book with no entry under its lowercased name in the market's comparison
				// dictionary still gets an empty framed cell, keeping the columns aligned.
				foreach (SAOBookObject book in myBookslist)
				{
					SAOOdds theseOdds = null;

					if (type.Equals("spread"))
					{
						if (oddsSet?.spread?.comparison != null)
						{
							var bet = oddsSet?.spread;
							oddsSet?.spread?.comparison.TryGetValue(book.name.ToLower(), out theseOdds);
							if (theseOdds != null)
							{

								// Copies the market's description, side, player, team and id onto
								// the per-book odds object, so the parlay market built from it
								// below carries those details.
								theseOdds.stat = bet.description;
								theseOdds.side = bet.side;
								theseOdds.player = bet.player;
								theseOdds.team = bet.team;
								theseOdds.id = bet.id;
							}
						}

						UILabel spread_top = new UILabel();
						spread_top.Text = "";
						spread_top.TextAlignment = UITextAlignment.Center;
						spread_top.TextColor = Constants.Color.EBDarkText;
						spread_top.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
						spread_top.Lines = 1;

						UILabel spread_top_odds = new UILabel();
						spread_top_odds.Text = "";
						spread_top_odds.TextAlignment = UITextAlignment.Center;
						spread_top_odds.TextColor = Constants.Color.SAOCompareOdds;
						spread_top_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
						spread_top_odds.Lines = 1;

						UILabel spread_bottom = new UILabel();
						spread_bottom.Text = "";
						spread_bottom.TextAlignment = UITextAlignment.Center;
						spread_bottom.TextColor = Constants.Color.EBDarkText;
						spread_bottom.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
						spread_bottom.Lines = 1;

						UILabel spread_bottom_odds = new UILabel();
						spread_bottom_odds.Text = "";
						spread_bottom_odds.TextAlignment = UITextAlignment.Center;
						spread_bottom_odds.TextColor = Constants.Color.SAOCompareOdds;
						spread_bottom_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
						spread_bottom_odds.Lines = 1;

						UIButton spread_top_bg = new UIButton();
						spread_top_bg.Layer.CornerRadius = 3;
						spread_top_bg.Layer.MasksToBounds = true;
						spread_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
						spread_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
						spread_top_bg.Layer.BorderWidth = 1;
						UIButton spread_bottom_bg = new UIButton();
						spread_bottom_bg.Layer.CornerRadius = 3;
						spread_bottom_bg.Layer.MasksToBounds = true;
						spread_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
						spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
						spread_bottom_bg.Layer.BorderWidth = 1;

						oddsScroll.AddSubviews(new UIView[] { spread_top_bg, spread_bottom_bg, spread_top, spread_top_odds, spread_bottom, spread_bottom_odds });

						// In the legal state, the book named in this check gets white cells with a
						// soft shadow. The shadow needs MasksToBounds off to draw outside the
						// cell.
						if (book.name.ToLower().Equals("fanduel") && isLegalState)
						{
							spread_top_bg.BackgroundColor = UIColor.White;
							spread_bottom_bg.BackgroundColor = UIColor.White;

							spread_top_bg.Layer.MasksToBounds = false;
							spread_top_bg.Layer.ShadowOffset = new CGSize(0, 0);
							spread_top_bg.Layer.ShadowRadius = 1.5f;
							spread_top_bg.Layer.ShadowOpacity = 0.4f;

							spread_bottom_bg.Layer.MasksToBounds = false;
							spread_bottom_bg.Layer.ShadowOffset = new CGSize(0, 0);
							spread_bottom_bg.Layer.ShadowRadius = 1.5f;
							spread_bottom_bg.Layer.ShadowOpacity = 0.4f;
						}


						if (theseOdds != null)
						{

							// The favourite side gets the minus sign: a value of 3.5 with the away
							// team favoured shows -3.5 on top and +3.5 below.
							if ("away".Equals(DataManager.Manager.getFavorite(theseOdds)))
							{
								spread_top.Text = "-" + theseOdds.value.ToString();
								spread_bottom.Text = "+" + theseOdds.value.ToString();
							}
							else
							{
								spread_top.Text = "+" + theseOdds.value.ToString();
								spread_bottom.Text = "-" + theseOdds.value.ToString();
							}

							// Positive prices get an explicit plus sign: 150 shows as +150, while
							// -110 and 0 print as they are.
							if (theseOdds.away > 0)
							{
								spread_top_odds.Text = "+" + theseOdds.away.ToString();
							}
							else
							{
								spread_top_odds.Text = theseOdds.away.ToString();
							}
							if (theseOdds.home > 0)
							{
								spread_bottom_odds.Text = "+" + theseOdds.home.ToString();
							}
							else
							{
								spread_bottom_odds.Text = theseOdds.home.ToString();
							}

							spread_top.Frame = new CGRect(currentX + 2.5, i + 2, 40, 20);
							spread_top_odds.Frame = new CGRect(currentX + 2.5, i + 16, 40, 20);
							spread_bottom.Frame = new CGRect(currentX + 2.5, i + 45.5, 40, 20);
							spread_bottom_odds.Frame = new CGRect(currentX + 2.5, i + 59.5, 40, 20);

							// Colour precedence for each cell: a bet already in the slip is dark.
							// Otherwise the best price gets the winning colours. Otherwise the
							// five-argument isBestSpread call may turn it gold. Otherwise the
							// default colours stay.
							bool best_away = DataManager.Manager.isBestSpread(oddsSet.spread.comparison, theseOdds, false);

							// The market is built once and shared by the initial slip check and
							// the tap handler.
							var spreadTopMarket = JallaTra.Core.Data.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game, book.name.ToLower(), theseOdds, "away");
							if (PIQManager.Manager.CheckBet(spreadTopMarket))
							{
								spread_top_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
								spread_top_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								spread_top.TextColor = UIColor.White;
								spread_top_odds.TextColor = Constants.Color.SAOLosingScore;
							}
							else
							{
								if (!best_away)
								{
									if (DataManager.Manager.isBestSpread(oddsSet.spread.comparison, theseOdds, false, book.name, true))
									{
										spread_top_bg.BackgroundColor = Constants.Color.SAOGoldBG;
										spread_top_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else
								{
									spread_top_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
									spread_top_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}

							// For spreads, the away cell passes false and the home cell passes
							// true to isBestSpread.
							bool best_home = DataManager.Manager.isBestSpread(oddsSet.spread.comparison, theseOdds, true);

							var spreadBottomMarket = JallaTra.Core.Data.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game, book.name.ToLower(), theseOdds, "home");
							if (PIQManager.Manager.CheckBet(spreadBottomMarket))
							{
								spread_bottom_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
								spread_bottom_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								spread_bottom.TextColor = UIColor.White;
								spread_bottom_odds.TextColor = Constants.Color.SAOLosingScore;
							}
							else
							{
								if (!best_home)
								{
									if (DataManager.Manager.isBestSpread(oddsSet.spread.comparison, theseOdds, true, book.name, true))
									{
										spread_bottom_bg.BackgroundColor = Constants.Color.SAOGoldBG;
										spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else
								{
									spread_bottom_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
									spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}

							UIImageView spreadTopCheck = new UIImageView();
							spreadTopCheck.UserInteractionEnabled = false;
							spreadTopCheck.Image = UIImage.FromBundle("green_checkmark");
							spreadTopCheck.Frame = new CGRect(31, (28), 8, 8);
							spreadTopCheck.Hidden = true;
							// A tap toggles the bet through HandleBetClick, then re-reads the slip
							// rather than assuming the toggle worked. The cell is restyled with
							// the same precedence as the initial draw.
							spread_top_bg.TouchUpInside += (sender, e) => {
								AppHelper.HandleBetClick(spreadTopMarket);

								if (PIQManager.Manager.CheckBet(spreadTopMarket))
								{
									spread_top_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
									spread_top_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
									spread_top.TextColor = UIColor.White;
									spread_top_odds.TextColor = Constants.Color.SAOLosingScore;

									// The green check appears only for the special book in the
									// legal state, attached to the line label, and is removed
									// again when the bet leaves the slip.
									if (book.name.ToLower().Equals("fanduel") && isLegalState)
									{
										spread_top.AddSubview(spreadTopCheck);
										spreadTopCheck.Hidden = false;
									}
								}
								else
								{
									// Deselecting restores the base colours for this book first,
									// then reapplies the winning or gold colours on top.
									spreadTopCheck.RemoveFromSuperview();
									spread_top.TextColor = Constants.Color.EBDarkText;
									if (book.name.ToLower().Equals("fanduel") && isLegalState)
									{
										spread_top_bg.BackgroundColor = UIColor.White;
										spread_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
									}
									else
									{
										spread_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
										spread_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
									}
									if (!best_away)
									{
										if (DataManager.Manager.isBestSpread(oddsSet.spread.comparison, theseOdds, false, book.name, true))
										{
											spread_top_bg.BackgroundColor = Constants.Color.SAOGoldBG;
											spread_top_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
										}
									}
									else
									{
										spread_top_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
										spread_top_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
									}
								}
							};

							UIImageView spreadBottomCheck = new UIImageView();
							spreadBottomCheck.UserInteractionEnabled = false;
							spreadBottomCheck.Image = UIImage.FromBundle("green_checkmark");
							spreadBottomCheck.Frame = new CGRect(31, (28), 8, 8);
							spreadBottomCheck.Hidden = true;
							spread_bottom_bg.TouchUpInside += (sender, e) => {
								AppHelper.HandleBetClick(spreadBottomMarket);

								if (PIQManager.Manager.CheckBet(spreadBottomMarket))
								{
									spread_bottom_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
									spread_bottom_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
									spread_bottom.TextColor = UIColor.White;
									spread_bottom_odds.TextColor = Constants.Color.SAOLosingScore;

									if (book.name.ToLower().Equals("fanduel") && isLegalState)
									{
										spread_bottom.AddSubview(spreadBottomCheck);
										spreadBottomCheck.Hidden = false;
									}
								}
								else
								{
									spreadBottomCheck.RemoveFromSuperview();
									spread_bottom.TextColor = Constants.Color.EBDarkText;
									if (book.name.ToLower().Equals("fanduel") && isLegalState)
									{
										spread_bottom_bg.BackgroundColor = UIColor.White;
										spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
									}
									else
									{
										spread_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
										spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
									}
									if (!best_home)
									{
										if (DataManager.Manager.isBestSpread(oddsSet.spread.comparison, theseOdds, true, book.name, true))
										{
											spread_bottom_bg.BackgroundColor = Constants.Color.SAOGoldBG;
											spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
										}
									}
									else
									{
										spread_bottom_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
										spread_bottom_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
									}
								}
							};

							// Small book marks in the top corner of both cells flag the special
							// book when the state is legal.
							if (book.name.ToLower().Equals("fanduel") && isLegalState)
							{
								UIImageView thisCheck = new UIImageView();
								thisCheck.UserInteractionEnabled = false;
								thisCheck.Image = UIImage.FromBundle("fd_icon");
								thisCheck.Frame = new CGRect(31, (1), 8, 8);
								spread_top_bg.AddSubview(thisCheck);

								UIImageView thisCheck2 = new UIImageView();
								thisCheck2.UserInteractionEnabled = false;
								thisCheck2.Image = UIImage.FromBundle("fd_icon");
								thisCheck2.Frame = new CGRect(31, (1), 8, 8);
								spread_bottom_bg.AddSubview(thisCheck2);
							}
						}

						// Cell frames are set even when there are no odds, so the column still
						// shows its empty box.
						spread_top_bg.Frame = new CGRect(currentX + 2.5, i - 1, 40, 40);
						spread_bottom_bg.Frame = new CGRect(currentX + 2.5, i + 42.5, 40, 40);

						// After the loop maxX equals the book count times 44.5: four books give
						// 178, which becomes the width of the grid and of the icon row.
						currentX += 44.5f;
						if (currentX > maxX)
						{
							maxX = currentX;
						}

					}
					else if (type.Equals("total"))
					{
						if (oddsSet?.total?.comparison != null)
						{
							var bet = oddsSet?.total;
							// Same lowercased-name lookup and metadata copy as the spread branch,
							// applied to the total market.
							oddsSet?.total?.comparison.TryGetValue(book.name.ToLower(), out theseOdds);
							if (theseOdds != null)
							{

								theseOdds.stat = bet.description;
								theseOdds.side = bet.side;
								theseOdds.player = bet.player;
								theseOdds.team = bet.team;
								theseOdds.id = bet.id;
							}
						}

						UILabel total_top = new UILabel();
						total_top.Text = "";
						total_top.TextAlignment = UITextAlignment.Center;
						total_top.TextColor = Constants.Color.EBDarkText;
						total_top.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
						total_top.Lines = 1;

						UILabel total_top_odds = new UILabel();
						total_top_odds.Text = "";
						total_top_odds.TextAlignment = UITextAlignment.Center;
						total_top_odds.TextColor = Constants.Color.SAOCompareOdds;
						total_top_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
						total_top_odds.Lines = 1;

						UILabel total_bottom = new UILabel();
						total_bottom.Text = "";
						total_bottom.TextAlignment = UITextAlignment.Center;
						total_bottom.TextColor = Constants.Color.EBDarkText;
						total_bottom.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
						total_bottom.Lines = 1;

						UILabel total_bottom_odds = new UILabel();
						total_bottom_odds.Text = "";
						total_bottom_odds.TextAlignment = UITextAlignment.Center;
						total_bottom_odds.TextColor = Constants.Color.SAOCompareOdds;
						total_bottom_odds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
						total_bottom_odds.Lines = 1;

						UIButton total_top_bg = new UIButton();
						total_top_bg.Layer.CornerRadius = 3;
						total_top_bg.Layer.MasksToBounds = true;
						total_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
						total_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
						total_top_bg.Layer.BorderWidth = 1;
						UIButton total_bottom_bg = new UIButton();
						total_bottom_bg.Layer.CornerRadius = 3;
						total_bottom_bg.Layer.MasksToBounds = true;
						total_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
						total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
						total_bottom_bg.Layer.BorderWidth = 1;

						oddsScroll.AddSubviews(new UIView[] { total_top_bg, total_bottom_bg, total_top, total_top_odds, total_bottom, total_bottom_odds });

						if (book.name.ToLower().Equals("fanduel") && isLegalState)
						{
							total_top_bg.BackgroundColor = UIColor.White;
							total_bottom_bg.BackgroundColor = UIColor.White;

							total_top_bg.Layer.MasksToBounds = false;
							total_top_bg.Layer.ShadowOffset = new CGSize(0, 0);
							total_top_bg.Layer.ShadowRadius = 1.5f;
							total_top_bg.Layer.ShadowOpacity = 0.4f;

							total_bottom_bg.Layer.MasksToBounds = false;
							total_bottom_bg.Layer.ShadowOffset = new CGSize(0, 0);
							total_bottom_bg.Layer.ShadowRadius = 1.5f;
							total_bottom_bg.Layer.ShadowOpacity = 0.4f;
						}

						if (theseOdds != null)
						{
							// When the book gives neither an over nor an under price, both cells
							// show the bare line with More and Less in place of prices. Otherwise
							// the lines get o and u prefixes and the prices a plus sign when
							// positive.
							if ((theseOdds?.over == null) && (theseOdds?.under == null))
							{
								total_top.Text = theseOdds.value.ToString();
								total_bottom.Text = theseOdds.value.ToString();

								total_top_odds.Text = "More";
								total_bottom_odds.Text = "Less";
							}
							else
							{
								total_top.Text = "o" + theseOdds.value.ToString();
								total_bottom.Text = "u" + theseOdds.value.ToString();

								if (theseOdds.over > 0)
								{
									total_top_odds.Text = "+" + theseOdds.over.ToString();
								}
								else
								{
									total_top_odds.Text = theseOdds.over.ToString();
								}
								if (theseOdds.under > 0)
								{
									total_bottom_odds.Text = "+" + theseOdds.under.ToString();
								}
								else
								{
									total_bottom_odds.Text = theseOdds.under.ToString();
								}
							}
							total_top.Frame = new CGRect(currentX + 2.5, i + 2, 40, 20);
							total_top_odds.Frame = new CGRect(currentX + 2.5, i + 16, 40, 20);
							total_bottom.Frame = new CGRect(currentX + 2.5, i + 45.5, 40, 20);
							total_bottom_odds.Frame = new CGRect(currentX + 2.5, i + 59.5, 40, 20);

							// Over is the top cell, so isBestTotal takes true here and false for
							// under. This is the reverse of isBestSpread, where true means the
							// home cell.
							bool best_over = DataManager.Manager.isBestTotal(oddsSet?.total?.comparison, theseOdds, true);

							// For totals the market sides are named over and under; the other two
							// markets use away and home.
							var totalTopMarket = JallaTra.Core.Data.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game, book.name.ToLower(), theseOdds, "over");
							if (PIQManager.Manager.CheckBet(totalTopMarket))
							{
								total_top_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
								total_top_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								total_top.TextColor = UIColor.White;
								total_top_odds.TextColor = Constants.Color.SAOLosingScore;
							}
							else
							{
								if (!best_over)
								{
									if (DataManager.Manager.isBestTotal(oddsSet.total.comparison, theseOdds, true, book.name, true))
									{
										total_top_bg.BackgroundColor = Constants.Color.SAOGoldBG;
										total_top_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else
								{
									total_top_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
									total_top_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}

							// Same precedence for the under cell: slip first, then best, then gold
							// from the five-argument call.
							bool best_under = DataManager.Manager.isBestTotal(oddsSet?.total?.comparison, theseOdds, false);

							var totalBottomMarket = JallaTra.Core.Data.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game, book.name.ToLower(), theseOdds, "under");
							if (PIQManager.Manager.CheckBet(totalBottomMarket))
							{
								total_bottom_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
								total_bottom_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								total_bottom.TextColor = UIColor.White;
								total_bottom_odds.TextColor = Constants.Color.SAOLosingScore;
							}
							else
							{
								if (!best_under)
								{
									if (DataManager.Manager.isBestTotal(oddsSet.total.comparison, theseOdds, false, book.name, true))
									{
										total_bottom_bg.BackgroundColor = Constants.Color.SAOGoldBG;
										total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else
								{
									total_bottom_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
									total_bottom_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}

							UIImageView totalTopCheck = new UIImageView();
							totalTopCheck.UserInteractionEnabled = false;
							totalTopCheck.Image = UIImage.FromBundle("green_checkmark");
							totalTopCheck.Frame = new CGRect(31, (28), 8, 8);
							totalTopCheck.Hidden = true;
							total_top_bg.TouchUpInside += (sender, e) => {
								AppHelper.HandleBetClick(totalTopMarket);

								if (PIQManager.Manager.CheckBet(totalTopMarket))
								{
									total_top_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
									total_top_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
									total_top.TextColor = UIColor.White;
									total_top_odds.TextColor = Constants.Color.SAOLosingScore;

									if (book.name.ToLower().Equals("fanduel") && isLegalState)
									{
										total_top.AddSubview(totalTopCheck);
										totalTopCheck.Hidden = false;
									}
								}
								else
								{
									totalTopCheck.RemoveFromSuperview();
									total_top.TextColor = Constants.Color.EBDarkText;
									if (book.name.ToLower().Equals("fanduel") && isLegalState)
									{
										total_top_bg.BackgroundColor = UIColor.White;
										total_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
									}
									else
									{
										total_top_bg.BackgroundColor = Constants.Color.SAOLightGray;
										total_top_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
									}
									if (!best_over)
									{
										if (DataManager.Manager.isBestTotal(oddsSet.total.comparison, theseOdds, true, book.name, true))
										{
											total_top_bg.BackgroundColor = Constants.Color.SAOGoldBG;
											total_top_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
										}
									}
									else
									{
										total_top_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
										total_top_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
									}
								}
							};

							UIImageView totalBottomCheck = new UIImageView();
							totalBottomCheck.UserInteractionEnabled = false;
							totalBottomCheck.Image = UIImage.FromBundle("green_checkmark");
							totalBottomCheck.Frame = new CGRect(31, (28), 8, 8);
							totalBottomCheck.Hidden = true;
							total_bottom_bg.TouchUpInside += (sender, e) => {
								AppHelper.HandleBetClick(totalBottomMarket);

								if (PIQManager.Manager.CheckBet(totalBottomMarket))
								{
									total_bottom_bg.BackgroundColor = Constants.Color.SAODarkTabColor;
									total_bottom_bg.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
									total_bottom.TextColor = UIColor.White;
									total_bottom_odds.TextColor = Constants.Color.SAOLosingScore;

									if (book.name.ToLower().Equals("fanduel") && isLegalState)
									{
										total_bottom.AddSubview(totalBottomCheck);
										totalBottomCheck.Hidden = false;
									}
								}
								else
								{
									totalBottomCheck.RemoveFromSuperview();
									total_bottom.TextColor = Constants.Color.EBDarkText;
									if (book.name.ToLower().Equals("fanduel") && isLegalState)
									{
										total_bottom_bg.BackgroundColor = UIColor.White;
										total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
									}
									else
									{
										total_bottom_bg.BackgroundColor = Constants.Color.SAOLightGray;
										total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
									}
									if (!best_under)
									{
										if (DataManager.Manager.isBestTotal(oddsSet.total.comparison, theseOdds, false, book.name, true))
										{
											total_bottom_bg.BackgroundColor = Constants.Color.SAOGoldBG;
											total_bottom_bg.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
										}
									}
									else
									{
										total_bottom_bg.BackgroundColor = Constants.Color.SAOWinningBackground;
										total_bottom_bg.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
									}
								}
							};

							if (book.name.ToLower().Equals("fanduel") && isLegalState)
							{
								UIImageView thisCheck = new UIImageView();
								thisCheck.UserInteractionEnabled = false;
								thisCheck.Image = UIImage.FromBundle("fd_icon");
								thisCheck.Frame = new CGRect(31, (1), 8, 8);
								total_top_bg.AddSubview(thisCheck);

								UIImageView thisCheck2 = new UIImageView();
								thisCheck2.UserInteractionEnabled = false;
								thisCheck2.Image = UIImage.FromBundle("fd_icon");
								thisCheck2.Frame = new CGRect(31, (1), 8, 8);
								total_bottom_bg.AddSubview(thisCheck2);
							}
						}

						total_top_bg.Frame = new CGRect(currentX + 2.5, i - 1, 40, 40);
						total_bottom_bg.Frame = new CGRect(currentX + 2.5, i + 42.5, 40, 40);

						currentX += 44.5f;
						if (currentX > maxX)
						{
							maxX = currentX;
						}

					}
					else if (type.Equals("moneyline"))
					{
						if (oddsSet?.moneyline?.comparison != null)
						{
							var bet = oddsSet?.moneyline;
							// Same lowercased-name lookup and metadata copy as the other two
							// markets.
							oddsSet?.moneyline?.comparison.TryGetValue(book.name.ToLower(), out theseOdds);
							if (theseOdds != null)
							{

								theseOdds.stat = bet.description;
								theseOdds.side = bet.side;
								theseOdds.player = bet.player;
								theseOdds.team = bet.team;
								theseOdds.id = bet.id;
							}
						}

						// Moneyline cells are single buttons whose titles carry the price, so
						// there are no separate labels, and the green check sits at y 31 instead
						// of 28.
						UIButton moneyline_top = new UIButton();
						moneyline_top.SetTitle("", UIControlState.Normal);
						moneyline_top.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
						moneyline_top.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
						moneyline_top.TitleLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
						moneyline_top.Layer.CornerRadius = 3;
						moneyline_top.Layer.MasksToBounds = true;
						moneyline_top.BackgroundColor = Constants.Color.SAOLightGray;
						moneyline_top.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
						moneyline_top.Layer.BorderWidth = 1;

						UIButton moneyline_bottom = new UIButton();
						moneyline_bottom.SetTitle("", UIControlState.Normal);
						moneyline_bottom.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
						moneyline_bottom.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
						moneyline_bottom.TitleLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
						moneyline_bottom.Layer.CornerRadius = 3;
						moneyline_bottom.Layer.MasksToBounds = true;
						moneyline_bottom.BackgroundColor = Constants.Color.SAOLightGray;
						moneyline_bottom.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
						moneyline_bottom.Layer.BorderWidth = 1;

						if (book.name.ToLower().Equals("fanduel") && isLegalState)
						{
							moneyline_top.BackgroundColor = UIColor.White;
							moneyline_bottom.BackgroundColor = UIColor.White;

							moneyline_top.Layer.MasksToBounds = false;
							moneyline_top.Layer.ShadowOffset = new CGSize(0, 0);
							moneyline_top.Layer.ShadowRadius = 1.5f;
							moneyline_top.Layer.ShadowOpacity = 0.4f;

							moneyline_bottom.Layer.MasksToBounds = false;
							moneyline_bottom.Layer.ShadowOffset = new CGSize(0, 0);
							moneyline_bottom.Layer.ShadowRadius = 1.5f;
							moneyline_bottom.Layer.ShadowOpacity = 0.4f;
						}

						if (theseOdds != null)
						{
							if (theseOdds.away > 0)
							{
								moneyline_top.SetTitle("+" + theseOdds.away.ToString(), UIControlState.Normal);
							}
							else
							{
								moneyline_top.SetTitle(theseOdds.away.ToString(), UIControlState.Normal);
							}
							if (theseOdds.home > 0)
							{
								moneyline_bottom.SetTitle("+" + theseOdds.home.ToString(), UIControlState.Normal);
							}
							else
							{
								moneyline_bottom.SetTitle(theseOdds.home.ToString(), UIControlState.Normal);
							}

							// The moneyline cells follow the same colour precedence as the spread
							// cells, using isBestMoneyline with false for away and true for home.
							bool best_away = DataManager.Manager.isBestMoneyline(oddsSet?.moneyline?.comparison, theseOdds, false);

							var moneylineTopMarket = JallaTra.Core.Data.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game, book.name.ToLower(), theseOdds, "away");
							if (PIQManager.Manager.CheckBet(moneylineTopMarket))
							{
								moneyline_top.BackgroundColor = Constants.Color.SAODarkTabColor;
								moneyline_top.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								moneyline_top.SetTitleColor(UIColor.White, UIControlState.Normal);
							}
							else
							{
								if (!best_away)
								{
									if (DataManager.Manager.isBestMoneyline(oddsSet?.moneyline?.comparison, theseOdds, false, book.name, true))
									{
										moneyline_top.BackgroundColor = Constants.Color.SAOGoldBG;
										moneyline_top.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else
								{
									moneyline_top.BackgroundColor = Constants.Color.SAOWinningBackground;
									moneyline_top.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}

							bool best_home = DataManager.Manager.isBestMoneyline(oddsSet?.moneyline?.comparison, theseOdds, true);

							// The bottom button is the home side, matching the home team in the
							// bottom row of setupTeams.
							var moneylineBottomMarket = JallaTra.Core.Data.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), game, book.name.ToLower(), theseOdds, "home");
							if (PIQManager.Manager.CheckBet(moneylineBottomMarket))
							{
								moneyline_bottom.BackgroundColor = Constants.Color.SAODarkTabColor;
								moneyline_bottom.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
								moneyline_bottom.SetTitleColor(UIColor.White, UIControlState.Normal);
							}
							else
							{
								if (!best_home)
								{
									if (DataManager.Manager.isBestMoneyline(oddsSet?.moneyline?.comparison, theseOdds, true, book.name, true))
									{
										moneyline_bottom.BackgroundColor = Constants.Color.SAOGoldBG;
										moneyline_bottom.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
									}
								}
								else
								{
									moneyline_bottom.BackgroundColor = Constants.Color.SAOWinningBackground;
									moneyline_bottom.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
								}
							}


							UIImageView moneylineTopCheck = new UIImageView();
							moneylineTopCheck.UserInteractionEnabled = false;
							moneylineTopCheck.Image = UIImage.FromBundle("green_checkmark");
							moneylineTopCheck.Frame = new CGRect(31, (31), 8, 8);
							moneylineTopCheck.Hidden = true;
							moneyline_top.TouchUpInside += (sender, e) => {
								AppHelper.HandleBetClick(moneylineTopMarket);

								if (PIQManager.Manager.CheckBet(moneylineTopMarket))
								{
									moneyline_top.BackgroundColor = Constants.Color.SAODarkTabColor;
									moneyline_top.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
									moneyline_top.SetTitleColor(UIColor.White, UIControlState.Normal);

									if (book.name.ToLower().Equals("fanduel") && isLegalState)
									{
										moneyline_top.AddSubview(moneylineTopCheck);
										moneylineTopCheck.Hidden = false;
									}
								}
								else
								{
									moneylineTopCheck.Hidden = true;
									moneylineTopCheck.RemoveFromSuperview();
									moneyline_top.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
									if (book.name.ToLower().Equals("fanduel") && isLegalState)
									{
										UIImageView thisCheck = new UIImageView();
										thisCheck.UserInteractionEnabled = false;
										thisCheck.Image = UIImage.FromBundle("fd_icon");
										thisCheck.Frame = new CGRect(31, (1), 8, 8);
										moneyline_top.AddSubview(thisCheck);

										moneyline_top.BackgroundColor = UIColor.White;
										moneyline_top.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
									}
									else
									{
										moneyline_top.BackgroundColor = Constants.Color.SAOLightGray;
										moneyline_top.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
									}
									if (!best_away)
									{
										if (DataManager.Manager.isBestMoneyline(oddsSet?.moneyline?.comparison, theseOdds, false, book.name, true))
										{
											moneyline_top.BackgroundColor = Constants.Color.SAOGoldBG;
											moneyline_top.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
										}
									}
									else
									{
										moneyline_top.BackgroundColor = Constants.Color.SAOWinningBackground;
										moneyline_top.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
									}

								}
							};

							UIImageView moneylineBottomCheck = new UIImageView();
							moneylineBottomCheck.UserInteractionEnabled = false;
							moneylineBottomCheck.Image = UIImage.FromBundle("green_checkmark");
							moneylineBottomCheck.Frame = new CGRect(31, (31), 8, 8);
							moneylineBottomCheck.Hidden = true;
							moneyline_bottom.TouchUpInside += (sender, e) => {
								AppHelper.HandleBetClick(moneylineBottomMarket);

								if (PIQManager.Manager.CheckBet(moneylineBottomMarket))
								{
									moneyline_bottom.BackgroundColor = Constants.Color.SAODarkTabColor;
									moneyline_bottom.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
									moneyline_bottom.SetTitleColor(UIColor.White, UIControlState.Normal);

									if (book.name.ToLower().Equals("fanduel") && isLegalState)
									{
										moneyline_bottom.AddSubview(moneylineBottomCheck);
										moneylineBottomCheck.Hidden = false;
									}
								}
								else
								{
									moneylineBottomCheck.RemoveFromSuperview();
									moneyline_bottom.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
									if (book.name.ToLower().Equals("fanduel") && isLegalState)
									{
										moneyline_bottom.BackgroundColor = UIColor.White;
										moneyline_bottom.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
									}
									else
									{
										moneyline_bottom.BackgroundColor = Constants.Color.SAOLightGray;
										moneyline_bottom.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
									}
									if (!best_home)
									{
										if (DataManager.Manager.isBestMoneyline(oddsSet?.moneyline?.comparison, theseOdds, true, book.name, true))
										{
											moneyline_bottom.BackgroundColor = Constants.Color.SAOGoldBG;
											moneyline_bottom.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
										}
									}
									else
									{
										moneyline_bottom.BackgroundColor = Constants.Color.SAOWinningBackground;
										moneyline_bottom.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
									}
								}
							};

							if (book.name.ToLower().Equals("fanduel") && isLegalState)
							{
								UIImageView thisCheck = new UIImageView();
								thisCheck.UserInteractionEnabled = false;
								thisCheck.Image = UIImage.FromBundle("fd_icon");
								thisCheck.Frame = new CGRect(31, (1), 8, 8);
								moneyline_top.AddSubview(thisCheck);

								UIImageView thisCheck2 = new UIImageView();
								thisCheck2.UserInteractionEnabled = false;
								thisCheck2.Image = UIImage.FromBundle("fd_icon");
								thisCheck2.Frame = new CGRect(31, (1), 8, 8);
								moneyline_bottom.AddSubview(thisCheck2);
							}



						}

						oddsScroll.AddSubviews(new UIView[] { moneyline_bottom, moneyline_top });

						moneyline_top.Frame = new CGRect(currentX + 2.5, i - 1, 40, 40);
						moneyline_bottom.Frame = new CGRect(currentX + 2.5, i + 42.5, 40, 40);

						currentX += 44.5f;
						if (currentX > maxX)
						{
							maxX = currentX;
						}

					}

				}
				// The divider spans twice the screen width, independently of maxX.
				dividerLine.Frame = new CGRect(0, i + 87.5, View.Frame.Size.Width * 2, 1);
				oddsScroll.AddSubview(dividerLine);

				// Rows use the same 95-point pitch as setupTeams, so grid rows line up with team
				// rows.
				i = i + 95;
			}

			// The column dividers are drawn over the full table height inside teamsScroll, at the
			// left edge of the percentage strip and at the column's right edge. setupTeams clears
			// them on its next rebuild.
			UIView vertline3 = new UIView();
			vertline3.BackgroundColor = Constants.Color.SAOTableBG;
			vertline3.Frame = new CGRect(teamsWidth - 45, 0, 1, i);
			teamsScroll.AddSubview(vertline3);

			UIView vertline4 = new UIView();
			vertline4.BackgroundColor = Constants.Color.SAOTableBG;
			vertline4.Frame = new CGRect(teamsWidth - 1, 0, 1, i);
			teamsScroll.AddSubview(vertline4);

			// Content sizes come from the final row offset and maxX. The icon row uses the same
			// width, so horizontal offsets match between the icon row and the grid.
			teamsScroll.ContentSize = new CGSize(teamsWidth, i);
			oddsScroll.ContentSize = new CGSize(maxX, i);
			sitesScroll.ContentSize = new CGSize(maxX, 44.5);
		}

		/// <summary>
		/// Hands off to a new widget instance on each call, passing the current geotarget
		/// dictionary, which may still be null.
		/// </summary>
		private void openAffiliatePage(string bookname,SAOOdds theseOdds = null,string side = null)
		{
			SAOOddsCompareWidgetView view = new SAOOddsCompareWidgetView();
			view.openAffiliatePage(bookname, oddsCompareGib, theseOdds, side);
		}

		/// <summary>
		/// Rebuilds the icon row in myBookslist order at x 2.5 plus 44.5 per book, the same pitch
		/// and inset as the grid cells. Cached icons are shown at once. For a missing icon the loop
		/// awaits a background fetch before moving on, so later icons appear after earlier fetches
		/// finish. getData calls it without awaiting.
		/// </summary>
		private async void setupSites()
		{
			foreach (UIView thisView in sitesScroll.Subviews)
			{
				thisView.RemoveFromSuperview();
			}

			float currentX = 2.5f;
			foreach (SAOBookObject book in myBookslist)
			{
				UIImageView bookImage = new UIImageView();
				// Cached icons are matched by the book's icon key. A book with no icon gets no
				// fetch and shows only its background colour.
				List<SAOBookIconImage> bookImageList = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(book?.icon)).ToList();

				if (bookImageList.Count > 0)
				{
					bookImage.Image = bookImageList[0].book;
				}
				else if (book?.icon != null)
				{
					bookImage.Image = new UIImage();
					await Task.Run(() =>
					{
						SAOImageManager.Instance.getBookIcon(bookImage, book?.icon);
					});
				}
				// The book's hex colour fills the square behind the icon.
				bookImage.BackgroundColor = UIColor.Clear.FromHexString(book?.color, 1);
				bookImage.Layer.CornerRadius = 3f;
				bookImage.Layer.MasksToBounds = true;
				bookImage.Frame = new CGRect(currentX, 2.5, 40, 40);
				sitesScroll.AddSubview(bookImage);

				// An invisible button over each icon opens the book's affiliate page, passing only
				// the lowercased book name.
				UIButton thisButton = new UIButton();
				thisButton.Frame = bookImage.Frame;
				sitesScroll.AddSubview(thisButton);
				thisButton.TouchUpInside += (object sender, EventArgs e) => {
					openAffiliatePage(book.name.ToLower());
				};
				
				currentX += 44.5f;
			}
		}

		/// <summary>
		/// Fetches events for the preferred sport and blocks until the fetch returns; every caller
		/// here runs it on a pool thread. Each call stamps itself with an incremented counter. On
		/// the main thread the result is applied only if no newer call has started, and then the
		/// teams column, grid and icon row are rebuilt and the default market is selected.
		/// </summary>
		private void getData(string futuresKey = null)
		{
			// The day used is ten hours behind UTC: at 04:00 UTC the request asks for the previous
			// UTC day's events, and from 10:00 UTC onward for the same day's.
			DateTime currentDate = DateTime.UtcNow.AddHours(-10);
			// Example: two quick tab taps give stamps 1 and 2. If the first fetch returns last,
			// its block sees dataRequest 2 and drops its result.
			int request = Interlocked.Increment(ref dataRequest);

			Task<SAOScoresData> task1 = Task.Run(() =>
			{
				return DataManager.Manager.getSAOScores("sports/" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/events", currentDate.ToString("yyyy-MM-dd"), DataManager.Manager.PreferredSport.Id);
			});


			// Result blocks until the fetch finishes. myData is replaced on the main thread, and
			// only by the latest request.
			SAOScoresData result = task1.Result;
			// Books come from the app delegate's shared data, falling back to an empty list, so
			// the loops in setupOdds and setupSites see an empty list rather than null.
			myBookslist = (UIApplication.SharedApplication?.Delegate as AppDelegate).myBooksData?.data;
			if (myBookslist == null)
			{
				myBookslist = new List<SAOBookObject>();
			}

			BeginInvokeOnMainThread(() =>
			{
				if (request != Volatile.Read(ref dataRequest))
				{
					return;
				}
				// A null result still replaces myData, but nothing is redrawn, so the previous
				// grid stays on screen.
				myData = result;
				if ((myData != null) && (myData.data != null))
				{
					setupTeams();
					// The two sports named in this check open on moneyline and all others on
					// spread; the toggle buttons are restyled to match the chosen market.
					if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.MLB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
					{
						setupOdds("moneyline");
						moneyline.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
						moneyline.BackgroundColor = UIColor.White;
						spread.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
						spread.BackgroundColor = UIColor.Clear;
						total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
						total.BackgroundColor = UIColor.Clear;
					}
					else
					{
						setupOdds("spread");
						spread.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
						spread.BackgroundColor = UIColor.White;
						moneyline.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
						moneyline.BackgroundColor = UIColor.Clear;
						total.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
						total.BackgroundColor = UIColor.Clear;
					}
					setupSites();

					// The tutorial bubble shows only in the legal state, and only until the
					// dismiss flag has been stored.
					if (isLegalState)
					{
						if (!SettingsManager.Read<bool>("ODDSCOMPARE_TUTORIAL_SHOWN"))
						{
							dismissBubbleButton.Hidden = false;
							fanduelTutorialBubble.Hidden = false;
						}
						else
						{
							dismissBubbleButton.Hidden = true;
							fanduelTutorialBubble.Hidden = true;
						}
					}
				}
			});
		}

		/// <summary>
		/// Used by checkGib when parsing the geotarget dictionary; the resolver maps property names
		/// to camelCase JSON names.
		/// </summary>
		static Newtonsoft.Json.JsonSerializerSettings DefaultSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver() };
    }
}
