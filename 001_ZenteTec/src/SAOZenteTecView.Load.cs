/*
 * Builds the main sports screen when the view loads and wires its data flow. A books request
 * starts first and is collected at the end. Meanwhile the header, a horizontal strip of sport
 * tabs, the game containers, a dim layer and the bet-slip child controller are laid out, and sport
 * dates are loaded synchronously. Tapping a tab updates DataManager.Manager.PreferredSport and
 * currentDate, waits for premium data, then fetches that day's scores and parlay data in the
 * background, finishing by rebuilding suggestions on the main thread. A BETSLIP_UPDATE
 * notification refreshes the selected game and reloads every suggestion table. Helpers show a
 * paging tutorial overlay, toggle the slip, hash strings and build styled description text.
 */
using System;
using System.Collections.Generic;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using JallaTra.Core.Data;
using JallaTra.Core.UI;
using JallaTra.Core.Networking;
using JallaTra.Core.UI.Theme;
using Security;
using UIKit;
using System.Threading.Tasks;
using System.Linq;
using ModernHttpClient;

namespace ZenteTec
{
    public partial class SAOZenteTecView : RGViewController
    {
		/// <summary>
		/// Order matters here. The books request starts first so it runs during view setup, and the
		/// bet slip is added after the content views so it can sit above them. t.Result at the end
		/// blocks the main thread until the books have arrived.
		/// </summary>
		public override void ViewDidLoad()
		{
            base.ViewDidLoad();
			// Light status-bar content is set so it stays readable over the dark SAOHeaderBG
			// header.
			UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();

            View.BackgroundColor = UIColor.Clear.FromHexString("E5E5E5");
			// UTC minus ten hours: 05:00 UTC becomes 19:00 of the previous day, so the games date
			// can lag the UTC date.
			currentDate = DateTime.UtcNow.AddHours(-10);
			// Read only at the end through t.Result, so this request overlaps the layout work
			// below.
			Task<SAOBooksData> t = Task.Run(() => DataManager.Manager.getSAOBooks());
			// The header is a 60-point strip; the sport tab strip starts directly below it at y
			// 60.
			header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 60);
            
			header.BackgroundColor = Constants.Color.SAOHeaderBG;
			
			View.AddSubview(header);

			// Centres the 94-point-wide logo with x = width / 2 − 47; for example, a
			// 375-point-wide view gives x = 140.5.
			header_logo.Frame = new CGRect(View.Frame.Size.Width / 2 - 47, 27.5, 94, 25);
			
			header_logo.Image = UIImage.FromBundle("zenteTec_white");
			View.AddSubview(header_logo);

			info_button.SetImage(UIImage.FromBundle("icn-info2"),UIControlState.Normal);
			View.AddSubview(info_button);

			View.AddSubview(siteLogo);

			// The account button and the full-screen MoreViewController it presents exist only in
			// standalone mode.
			if (isStandalone)
			{
				moreButton.SetImage(UIImage.FromBundle("ic_account"), UIControlState.Normal);
                View.AddSubview(moreButton);
                moreButton.TouchUpInside += (sender, e) =>
				{
					MoreViewController viewController = new MoreViewController();
					viewController.View.BackgroundColor = UIColor.White;
					viewController.Title = "More";
					viewController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
					this.PresentViewController(viewController, true, null);
				};
			}
			
			sportsScroll.Frame = new CGRect(0, 60, View.Frame.Size.Width, 40);

            View.AddSubview(sportsScroll);

			// A 4-point selection bar along the bottom of the 40-point strip (y 36). This starting
			// frame is replaced when the preferred sport's button is found.
			currentSportSelection.Frame = new CGRect(0f, 36f, 65f, 4f);
			currentSportSelection.BackgroundColor = UIColor.White;
			sportsScroll.AddSubview(currentSportSelection);

			View.AddSubview(siteLabel);
			View.AddSubview(siteButton);

			// startX accumulates button widths so the tabs sit side by side in list order.
			float startX = 0;

			for (int i = 0; i < DataManager.Manager.ZenteTecSports.Count; i++)
			{
				Sport sport = DataManager.Manager.ZenteTecSports[i];
				string sportName = sport.Hashtag;

				UIButton sportButton = new UIButton();
				sportButton.SetTitle(sportName, UIControlState.Normal);
				sportButton.Frame = new CGRect(startX, 0, 65, 40);

				// SizeToFit shrinks the button to its title, then 20 points of width are added and
				// the height is set to 44. A 45-point title gives a 65-point button and moves
				// startX on by 65.
				sportButton.SizeToFit();

				sportButton.Frame = new CGRect(startX, 0, sportButton.Frame.Size.Width + 20, 44);


				startX += (float)sportButton.Frame.Size.Width;
				sportsScroll.AddSubview(sportButton);
				sportsButtons.Add(sportButton);

				// Only the preferred sport's title is full white. The bar is inset 10 points on
				// each side, so a 65-point button gets a 45-point bar starting at its x + 10.
				if (sport.Id == DataManager.Manager.PreferredSport.Id)
				{
					sportButton.SetTitleColor(UIColor.White, UIControlState.Normal);
					currentSportSelection.Frame = new CGRect(sportButton.Frame.X + 10, 36, sportButton.Frame.Size.Width - 20, 4);
				}
				else
				{
					sportButton.SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
				}

				// sport is declared inside the loop body, so each handler captures its own sport
				// rather than the last one in the list.
				sportButton.TouchUpInside += (sender, e) =>
				{
					// Shared state is updated before the tabs are restyled: the preferred sport
					// first, then setSport, then a screen name built from the lowercased hashtag.
					DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sport.Id);
					setSport(DataManager.Manager.PreferredSport.Id);
                    setScreen("zentetec/" + DataManager.Manager.PreferredSport.Hashtag.ToLower(), "zentetec/" + DataManager.Manager.PreferredSport.Hashtag.ToLower());

                    // sportsButtons was filled in the same order as ZenteTecSports, so index j
                    // refers to the same sport in both lists.
                    for (int j = 0; j < DataManager.Manager.ZenteTecSports.Count; j++)
					{
						if (DataManager.Manager.ZenteTecSports[j].Id == sport.Id)
						{
							sportsButtons[j].SetTitleColor(UIColor.White, UIControlState.Normal);
							currentSportSelection.Frame = new CGRect(sportsButtons[j].Frame.X + 10, 36, sportsButtons[j].Frame.Size.Width - 20, 4);
						}
						else
						{
							sportsButtons[j].SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
						}
					}

					// Same date rule as setupSports: take UTC minus ten hours, then use the
					// sport's OverrideDate if that is later. Sport id 1 always keeps the computed
					// date.
					currentDate = DateTime.UtcNow.AddHours(-10);
					

					if(currentDate < DataManager.Manager.PreferredSport.OverrideDate && DataManager.Manager.PreferredSport.Id != 1)
					{
						currentDate = DataManager.Manager.PreferredSport.OverrideDate;
					}

                    

                    // Wait blocks the main thread until the new sport's premium data is loaded, so
                    // getGames, started next, runs only after it.
                    Task.Run(() =>
                    {
                        getPremiumData((Sport)DataManager.Manager.PreferredSport);
                    }).Wait();
					// Not awaited: the handler returns while scores and parlay data load in the
					// background.
					Task.Run(() => getGames(currentDate));
                    
                    
				};

                
			}


			// Only the two top corners are rounded, and MasksToBounds clips the content to that
			// shape.
			allView.Layer.CornerRadius = 5;
			allView.Layer.MaskedCorners = CACornerMask.MinXMinYCorner | CACornerMask.MaxXMinYCorner;
			allView.Layer.MasksToBounds = true;

			singleGameView.Layer.CornerRadius = 5;
			singleGameView.Layer.MaskedCorners = CACornerMask.MinXMinYCorner | CACornerMask.MaxXMinYCorner;
			singleGameView.Layer.MasksToBounds = true;

			allView.BackgroundColor = UIColor.Clear.FromHexString("E5E5E5");
			singleGameView.BackgroundColor = UIColor.Clear.FromHexString("E5E5E5");
			
			// The all-games container starts visible and the single-game container hidden.
			allView.Hidden = false;
			singleGameView.Hidden = true;
			
			View.AddSubview(allView);
			View.AddSubview(singleGameView);

			gameScroll.BackgroundColor = UIColor.Clear;
            View.AddSubview(gameScroll);


            // A full-screen dim layer, black at alpha 100 of 255 (about 39%), hidden until
            // showBetslip reveals it.
            shadowView.Frame = View.Frame;
			shadowView.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 100);
			View.AddSubview(shadowView);
			shadowView.Hidden = true;

            

            info_button.TouchUpInside += (sender, e) =>
			{
				showTutorial();
			};


			// The constructor flag is false in standalone mode and true otherwise.
			if (isStandalone)
			{
				betslipView = new PIQBetSlipView(false);
			}
			else
			{
				betslipView = new PIQBetSlipView(true);
			}

			// The slip view also receives the bet-click and data-change callbacks through this
			// field.
			betSlipChangeListener = betslipView;

			// UIKit containment order: add the child controller, add its view, then call
			// DidMoveToParentViewController.
			AddChildViewController(betslipView);
			View.AddSubview(betslipView.View);
			betslipView.DidMoveToParentViewController(this);
			betslipView.updateBetslip();
			betslipView.SetupShadow();


			// The slip view is added after the shadow layer and then brought to the front, so it
			// stays above everything added earlier.
			View.BringSubviewToFront(betslipView.View);

            // setupSports blocks on a network call. Wait keeps ViewDidLoad here until it finishes,
            // and an exception inside it, such as a bad date, surfaces here wrapped in an
            // AggregateException.
            Task.Run(() =>
            {
                setupSports();
            }).Wait();


            // On each notification the handler moves to the main thread. If a game is selected on
            // tab 0, it reloads that game's data, then reloads every suggestion table so bet
            // states are redrawn. The observer token is kept in betListObserver.
            betListObserver = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"BETSLIP_UPDATE", a =>
            {
                BeginInvokeOnMainThread(async () => {

                    if(currentSelectedGame >= 0 && currentTab == 0)
                    {
						await Task.Run(() => getData(myData.data[currentSelectedGame]));
					}

                    suggestionsTable.ReloadData();
                    allSuggestionsTable.ReloadData();
                    allPicksTable.ReloadData();
                    allPointsTable.ReloadData();
                    allStrikeoutsTable.ReloadData();
                    allTouchdownsTable.ReloadData();
                    allGameLinesTable.ReloadData();
                    allPRATable.ReloadData();

                });
            });
            // Blocks until the books task started at the top completes. If that task returns null,
            // myBookslist and allBooksList become null as well.
            myBooksData = t.Result;
			myBookslist = myBooksData?.data;
            DataManager.Manager.allBooksList = myBookslist;

			// Started and not awaited here; booktask holds the running task.
			booktask = Task.Run(() => DataManager.Manager.readMyBooksData());



		}



		/// <summary>
		/// Builds a three-page paging overlay each time it is called. Old subviews are removed
		/// first so repeated opens do not stack pages.
		/// </summary>
		void showTutorial()
		{
			foreach(UIView subview in tutorialView.Subviews)
			{
				subview.RemoveFromSuperview();
			}

			UIScrollView tutorial_scroll = new UIScrollView();
			tutorial_scroll.PagingEnabled = true;
			tutorial_scroll.Frame = new CGRect(0, 0, tutorialView.Frame.Size.Width, tutorialView.Frame.Size.Height - 30);
			// The content is three tutorialView widths wide, and 30 points of height are left
			// below for the page control.
			tutorial_scroll.ContentSize = new CGSize(tutorialView.Frame.Size.Width * 3, tutorialView.Frame.Size.Height - 30);

			UIImageView tut1 = new UIImageView();
			tut1.Image = UIImage.FromBundle("iq_tutorial1");

			UIImageView tut2 = new UIImageView();
			tut2.Image = UIImage.FromBundle("iq_tutorial2");

			UIImageView tut3 = new UIImageView();
			tut3.Image = UIImage.FromBundle("iq_tutorial3");

			UIButton gotIt = new UIButton();
			// An invisible button covering the whole third page closes the overlay when tapped.
			gotIt.Frame = new CGRect(View.Frame.Size.Width * 2, 0, View.Frame.Size.Width, View.Frame.Size.Height);
			tutorial_scroll.AddSubview(gotIt);
			gotIt.TouchUpInside += (sender, e) =>
			{
				hideTutorial();
			};

			float width = (float)tut1.Image.Size.Width;
			float height = (float)tut1.Image.Size.Height;

			// The first fit scales the image to the view width minus a 10-point margin on each
			// side.
			float ratio = (float)((View.Frame.Size.Width - 20) / width);

			var window = UIApplication.SharedApplication.Windows.First();
			var margins = window.SafeAreaInsets;

			// The usable height leaves out the tab bar and the first window's top and bottom
			// safe-area insets.
			float viewHeight = (float)(View.Frame.Size.Height - tabBarHeight - margins.Top - margins.Bottom);

			// If the scaled image is taller than the usable height minus 60, it is scaled by
			// height instead and centred horizontally. Example: a 300×600 image on a 375-wide view
			// gives ratio 355 / 300 ≈ 1.18 and height ≈ 710. With viewHeight 600 that exceeds 540,
			// so ratio becomes 540 / 600 = 0.9, width 270, padding (375 − 270) / 2 = 52.5.
			if (height * ratio > viewHeight - 60)
			{
				
				ratio = (viewHeight - 60) / height;


				float actualHorizontalPadding = (((float)View.Frame.Size.Width - (width * ratio)) / 2);
                tut1.Frame = new CGRect(actualHorizontalPadding, (margins.Top + 30), (width * ratio), (viewHeight - 60));
                tut2.Frame = new CGRect(View.Frame.Size.Width + actualHorizontalPadding, (margins.Top + 30), (width * ratio), (viewHeight - 60));
                tut3.Frame = new CGRect(View.Frame.Size.Width * 2 + actualHorizontalPadding, (margins.Top + 30), (width * ratio), (viewHeight - 60));
            }
			else
			{
				// Otherwise the image spans the width and is centred vertically in the full view
				// height.
				float actualVerticalPadding = (((float)View.Frame.Size.Height - height * ratio) / 2);
				tut1.Frame = new CGRect(10, actualVerticalPadding, (View.Frame.Size.Width - 20), (height * ratio));
				tut2.Frame = new CGRect(View.Frame.Size.Width + 10, actualVerticalPadding, (View.Frame.Size.Width - 20), (height * ratio));
				tut3.Frame = new CGRect(View.Frame.Size.Width * 2 + 10, actualVerticalPadding, (View.Frame.Size.Width - 20), (height * ratio));
			}
			
			tutorial_scroll.AddSubview(tut1);
			tutorial_scroll.AddSubview(tut2);
			tutorial_scroll.AddSubview(tut3);

			tutorialView.AddSubview(tutorial_scroll);

			UIPageControl pageControl = new UIPageControl();
			pageControl.CurrentPageIndicatorTintColor = Constants.Color.SAOLightAccent;
			pageControl.PageIndicatorTintColor = UIColor.Clear.FromHexString("A5A6A7", 1.0f);
			pageControl.Pages = 3;
			// Placed directly under the first image.
			pageControl.Frame = new CGRect(0, tut1.Frame.Size.Height + tut1.Frame.Y, tutorialView.Frame.Size.Width, 30);

			tutorialView.AddSubview(pageControl);

			tutorial_scroll.Scrolled += (sender, e) =>
			{
				// The page index is the horizontal offset divided by the page width, rounded down:
				// an offset of 560 on 375-point pages gives page 1.
				pageControl.CurrentPage = (int)Math.Floor(tutorial_scroll.ContentOffset.X / tutorial_scroll.Frame.Size.Width);
			};

			// Black at alpha 150 of 255 dims the screen behind the images.
			tutorialView.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 150);
			View.AddSubview(tutorialView);
		}

		void hideTutorial()
		{
			tutorialView.RemoveFromSuperview();
		}

        /// <summary>
        /// Joins three strings and styles them by range: first and third in black regular 11-point,
        /// second in bold SAOLightAccent. C# string lengths count UTF-16 units as NSString does, so
        /// the ranges line up even with surrogate pairs.
        /// </summary>
        public NSMutableAttributedString setDescriptions(string first, string second, string third)
        {
            NSMutableAttributedString att_string = new NSMutableAttributedString(first + second + third);

            UIStringAttributes att = new UIStringAttributes()
            {
                ForegroundColor = UIColor.Black,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(11, UIFontWeight.Regular)
            };

			UIStringAttributes att2 = new UIStringAttributes()
			{
				ForegroundColor = Constants.Color.SAOLightAccent,
				BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(11, UIFontWeight.Bold)
            };

			UIStringAttributes att3 = new UIStringAttributes()
			{
				ForegroundColor = UIColor.Black,
				BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(11, UIFontWeight.Regular)
            };

            att_string.SetAttributes(att.Dictionary, new NSRange(0, first.Length));
            att_string.SetAttributes(att2.Dictionary, new NSRange(first.Length, second.Length));
            att_string.SetAttributes(att3.Dictionary, new NSRange(first.Length + second.Length, third.Length));

            return att_string;
        }

        /// <summary>
        /// Five parts, the second and fourth in the accent colour and bold, as in the three-part
        /// form.
        /// </summary>
        public NSMutableAttributedString setDescriptions(string first, string second, string third, string fourth, string fifth)
        {
            // Third, fourth and fifth first get the regular style as one part, then only the
            // fourth part's span is restyled. With part lengths 2, 3, 4, 5 and 6, the accent range
            // starts at 9 and is 5 long.
            NSMutableAttributedString att_string = setDescriptions(first, second, third + fourth + fifth);

            UIStringAttributes accent = new UIStringAttributes()
            {
                ForegroundColor = Constants.Color.SAOLightAccent,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(11, UIFontWeight.Bold)
            };

            att_string.SetAttributes(accent.Dictionary, new NSRange(first.Length + second.Length + third.Length, fourth.Length));

            return att_string;
        }


        /// <summary>
        /// The arrow image changes on every system version, but the slip parts are shown only on
        /// iOS 11 or later. The table and export view are unhidden when the 0.25-second animation
        /// starts, the down arrow and shadow after it ends.
        /// </summary>
        void showBetslip()
        {
			arrow.Image = UIImage.FromBundle("arrow_down");
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                var window = UIApplication.SharedApplication.Windows.First();
                var margins = window.SafeAreaInsets;
                float SCREEN_WIDTH = (float)UIScreen.MainScreen.Bounds.Width;

				UIView.Animate(0.25, 0, UIViewAnimationOptions.CurveEaseInOut, () =>
				{
					betslip_export.Hidden = false;
					betslipTable.Hidden = false;

				}, () =>
				{
					down_arrow.Hidden = false;
					shadowView.Hidden = false;


				});
            }
        }


        /// <summary>
        /// The animation body is empty, so all four parts are hidden together in the completion,
        /// 0.25 seconds later. Below iOS 11 only the arrow image changes.
        /// </summary>
        void hideBetslip()
        {
			arrow.Image = UIImage.FromBundle("arrow_up");
			if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
			{
				var window = UIApplication.SharedApplication.Windows.First();
				var margins = window.SafeAreaInsets;
				float SCREEN_WIDTH = (float)UIScreen.MainScreen.Bounds.Width;
				UIView.Animate(0.25, 0, UIViewAnimationOptions.CurveEaseInOut, () =>
				{

				}, () =>
				{
					betslip_export.Hidden = true;
					betslipTable.Hidden = true;
					down_arrow.Hidden = true;
					shadowView.Hidden = true;
				});
            }
        }



		/// <summary>
		/// Blocks on getSportsList and copies each returned date onto the
		/// DataManager.Manager.Sports entry with the same id. It then selects the preferred sport
		/// and sets currentDate. A null list or null data skips the copying.
		/// </summary>
		void setupSports()
		{
			EBSportDataObject sportsList = DataManager.Manager.getSportsList().Result;

			if (sportsList?.data != null)
			{
				for (int i = 0; i < sportsList.data.Count; i++)
				{
					EBSportData data = sportsList.data[i];


					foreach (ISport sport in DataManager.Manager.Sports)
					{
                        if (sport.Id == data.id)
                        {
                            // OverrideDate and CurrentSeason both come from the same parsed date,
                            // and sports 1 and 7 also take it as SeasonStart. DateTime.Parse
                            // throws on a malformed date, which ends setupSports at that point.
                            sport.OverrideDate = DateTime.Parse(data.date);
							sport.CurrentSeason = DateTime.Parse(data.date).Year;

							if (sport.Id == 1 || sport.Id == 7)
							{
								sport.SeasonStart = DateTime.Parse(data.date);
							}
                        }
					}

					foreach (ISport sport in DataManager.Manager.Sports)
					{
						if (sport.Id == data.id)
						{
							sport.OverrideDate = DateTime.Parse(data.date);
							sport.CurrentSeason = DateTime.Parse(data.date).Year;

							if (sport.Id == 1 || sport.Id == 7)
							{
								sport.SeasonStart = DateTime.Parse(data.date);
							}
                        }
					}
				}
			}

			setSport(DataManager.Manager.PreferredSport.Id);
			currentDate = DateTime.UtcNow.AddHours(-10);

            if (currentDate < DataManager.Manager.PreferredSport.OverrideDate && DataManager.Manager.PreferredSport.Id != 1)
			{
				currentDate = DataManager.Manager.PreferredSport.OverrideDate;
			}

		}

		/// <summary>
		/// Returns the MD5 of the input's Encoding.Default bytes as lowercase hex without dashes:
		/// 16 digest bytes give 32 characters. Any exception, including one from a null input,
		/// yields an empty string.
		/// </summary>
		string getHash(string sao_check)
		{
			try
			{
				return BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.Default.GetBytes(sao_check))).Replace("-", "").ToLower();
			}
			catch (Exception)
			{
				return "";
			}
		}

		/// <summary>
		/// Fetches extended scores for the preferred sport, blocking this thread on t.Result, then
		/// lays out the games and loads the parlay data. The date sent comes from the currentDate
		/// field, formatted yyyy-MM-dd.
		/// </summary>
		void getGames(DateTime thisDate)
		{
			Task<SAOScoresData> t = Task.Run(() => DataManager.Manager.getSAOExtendedScores("sports/" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/extended", currentDate.ToString("yyyy-MM-dd"), DataManager.Manager.PreferredSport.Id, false, false, false));

            myData = t.Result;
			setupGames();


			getAllData();
		}

        /// <summary>
        /// Fetches parlay data for the preferred sport and the selected book, whose name is
        /// lowercased, so book must be set before this runs. allData is stored before the UI step
        /// is queued on the main thread, where the suggestions are rebuilt with the premium flag
        /// and any progress HUD is hidden.
        /// </summary>
        public void getAllData(bool premium = false)
        {
            Task<SAOScoresData> t = Task.Run(() => DataManager.Manager.getAllZenteTec("sports/" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "/parlay", book.name.ToLower()));

            allData = t.Result;
            BeginInvokeOnMainThread(() => { 
                setupAllSuggestions(premium);
                hud?.Hide(true);
            });
        }
	}
}
