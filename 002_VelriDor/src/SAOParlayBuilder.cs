/*
 * Shows a parlay builder for one sport and one betting book at a time. A sport tap, a book change,
 * the first appearance and an error-alert retry all follow the same path: show a loading HUD on
 * the main thread, then run getData on a background task. getData fetches parlay picks and premium
 * picks concurrently, merges them with getAllPicks and, back on the main thread, passes them to
 * showEditView. showEditView draws a random starting set of three or four picks into an editable
 * table with undo, shuffle and export buttons. The handlers and the background work share
 * currentBook, thisSport, current_sport, premiumPicks, parlayData and hud, and the upsell dialog
 * points the app delegate's observer at this controller before a purchase starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using Foundation;
using CoreGraphics;
using System.Threading.Tasks;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using ZenteTec;
using AppsFlyerXamarinBinding;


namespace VelriDor
{
    public partial class SAOParlayBuilder : RGViewController
    {
        /// <summary>
        /// Current progress HUD, replaced each time a load or purchase starts and hidden by
        /// getData, cancel and refresh. It is null until the first HUD is shown, which is why every
        /// hide uses the null-conditional call.
        /// </summary>
        private MTMBProgressHUD hud;
        /// <summary>
        /// Reference day for the selected sport: ten hours behind UTC, but never earlier than that
        /// sport's season start (see ViewDidLoad and the sport button handler).
        /// </summary>
        public DateTime currentDate;
        /// <summary>
        /// Filled by getPremium on a background thread. getData reads it only after
        /// picksTask.Wait(), because reading it earlier would still give the previous load's list.
        /// </summary>
        private List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick>();
        private UIView header = new UIView();
        private UIScrollView sportsScroll = new UIScrollView();
        /// <summary>
        /// Underline bar inside sportsScroll that is moved under the selected sport button.
        /// </summary>
        private UIView currentSportSelection = new UIView();
        /// <summary>
        /// Index-aligned with DataManager.Manager.SAOPremiumSports: the recoloring loops use the
        /// same index on both lists, so ViewDidLoad has to build these buttons in that collection's
        /// order before ViewDidAppear runs.
        /// </summary>
        private List<UIButton> sportsButtons = new List<UIButton>();
        private UIView line = new UIView();
        /// <summary>
        /// Last response from getSAOParlays; its Data list is the base list that getAllPicks adds
        /// premium picks to.
        /// </summary>
        private ParlayResponse parlayData = new ParlayResponse();
        /// <summary>
        /// Placeholder shown when the parlay response is empty or when fewer than three picks with
        /// distinct markets can be drawn.
        /// </summary>
        private UIView no_picks_view = new UIView();
        /// <summary>
        /// One table reused across loads; showEditView gives it a new Source each time, while
        /// ViewDidAppear and refresh just reload it.
        /// </summary>
        public UITableView parlayEditTable = new UITableView();
        /// <summary>
        /// This field is added to View and unhidden at the end of showEditView; the white panel
        /// drawn there is a separate local variable with the same name.
        /// </summary>
        private UIView editView = new UIView();
        UIImageView header_logo = new UIImageView();
        /// <summary>
        /// Read from the app delegate when the controller is constructed; its sao_core_weekly
        /// product sets the upsell price and is the product bought.
        /// </summary>
        private SAOIAPManager iapManager = ((AppDelegate)UIApplication.SharedApplication.Delegate).iapManager;
        /// <summary>
        /// Selected book. Its lowercased name keys both the parlay request and each pick's
        /// comparison dictionary, and its color tints the export button. It stays an empty object
        /// until ViewDidLoad or getBooks picks one.
        /// </summary>
        SAOBookObject currentBook = new SAOBookObject();
        private UIButton parlayBookButton = new UIButton();
        private UIView parlaysView = new UIView();
        /// <summary>
        /// Sport used for the first load and for reloads after a book change; it is assigned in
        /// ViewDidAppear's first pass.
        /// </summary>
        private Sport thisSport = new Sport();
        /// <summary>
        /// Id of the selected sport. It starts at 1, but ViewDidLoad overwrites it with the
        /// preferred sport's Id before ViewDidAppear matches sports against it.
        /// </summary>
        public Int64 current_sport = 1;
        private UIButton loginButton = new UIButton();
        /// <summary>
        /// Makes the initial sport selection and the first load run on the first appearance only;
        /// later appearances just reload the table.
        /// </summary>
        private bool firsttime = true;
        private UIButton expertPicksButton = new UIButton();

        public SAOParlayBuilder()
        {

        }

        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
        }

        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            // On iOS 11 and later, lays the header stack out below the first window's top safe
            // inset. For example, a top inset of 47 gives a header 127 tall, the line at 126.5,
            // the sport strip at y 87, and parlaysView starting at 127 with height equal to the
            // view height minus 127, minus the bottom inset, minus 50. Earlier systems keep the
            // fixed frames set in ViewDidLoad.
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                UIEdgeInsets insets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, insets.Top + 80);
                line.Frame = new CGRect(0, insets.Top + 79.5, View.Frame.Size.Width, 0.5);
                sportsScroll.Frame = new CGRect(0, insets.Top + 40, View.Frame.Size.Width, 40);
                loginButton.Frame = new CGRect(10, insets.Top, 100, 40);
                header_logo.Frame = new CGRect(View.Frame.Size.Width / 2 - 112.5, insets.Top + 2, 225, 36.33);
                parlaysView.Frame = new CGRect(0, insets.Top + 80, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - 80 - insets.Bottom - 50);
                parlayBookButton.Frame = new CGRect(10, 0, View.Frame.Size.Width / 2, 40);
                expertPicksButton.Frame = new CGRect(View.Frame.Size.Width - 110, 10, 100, 20);

                // The placeholder is resized to match the recomputed parlaysView height so it
                // fills the content area.
                no_picks_view.Frame = new CGRect(0, 0, View.Frame.Size.Width, parlaysView.Frame.Size.Height);
            }
        }
        /// <summary>
        /// Shows an animated HUD over the given view with a title and a detail line. It removes the
        /// HUD from its superview once hidden, so repeated loads don't leave hidden HUDs stacked in
        /// the view. UIKit work like this belongs on the main thread, which is why callers wrap it
        /// in BeginInvokeOnMainThread.
        /// </summary>
        private static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            var hud = MTMBProgressHUD.ShowHUD(view, true, null);

            hud.LabelText = title;
            hud.DetailsLabelText = message;
            hud.DidHide += (sender, e) => hud.RemoveFromSuperview();

            return hud;
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();

            // On the first appearance, thisSport becomes the SAOPremiumSports entry whose Id
            // matches current_sport, falling back to the list's first entry. The buttons are
            // recolored and the underline is moved before the first load starts.
            if (firsttime)
            {
                firsttime = false;
                thisSport = DataManager.Manager.SAOPremiumSports[0];
                for (int i = 0; i < DataManager.Manager.SAOPremiumSports.Count; i++)
                {
                    Sport s = DataManager.Manager.SAOPremiumSports[i];
                    if (s.Id == current_sport)
                    {
                        thisSport = s;
                        sportsButtons[i].SetTitleColor(UIColor.White, UIControlState.Normal);
                        // The underline is 4 points tall at y 36 and inset 10 points on each side:
                        // a button at x 130 that is 70 wide gets a bar from x 140 that is 50 wide.
                        currentSportSelection.Frame = new CGRect(sportsButtons[i].Frame.X + 10, 36, sportsButtons[i].Frame.Size.Width - 20, 4);
                    }
                    else
                    {
                        sportsButtons[i].SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
                    }
                }

                AppHelper.LogEvent("parlaybuilder/" + thisSport.Hashtag.ToLower(), "parlaybuilder/" + thisSport.Hashtag.ToLower());
                BeginInvokeOnMainThread(() =>
                {
                    hud = ShowHUD(View, "Please Wait", "Loading");
                });
                // getData blocks on task results, so running it on the thread pool keeps the main
                // thread responsive while the HUD is shown.
                Task.Run(() =>
                {
                    getData(thisSport);
                });
            }
            else
            {
                // Later appearances keep the picks already loaded and only redraw the table, for
                // example after returning from another screen.
                parlayEditTable.ReloadData();
            }

        }

        public async override void ViewDidLoad()
        {
            // Book choice order: the user's primary book, else the first book flagged default,
            // else the first book in the list. If no list is loaded yet, getBooks fetches it
            // synchronously. A book has to be chosen before the filter button's title is built
            // below.
            base.ViewDidLoad();

            // Perform any additional setup after loading the view, typically from a nib.

            if (DataManager.Manager.userPreferenceData?.primaryBook != null)
            {
                currentBook = DataManager.Manager.userPreferenceData?.primaryBook;
            }
            else
            {
                if (DataManager.Manager.allBooksList != null && DataManager.Manager.allBooksList.Count > 0)
                {
                    List<SAOBookObject> defaultBooks = DataManager.Manager.allBooksList.Where(arg => arg.@default == true).ToList();
                    if (defaultBooks != null && defaultBooks.Count > 0)
                    {
                        currentBook = defaultBooks[0];
                    }
                    else
                    {
                        currentBook = DataManager.Manager.allBooksList[0];
                    }
                }
                else
                {
                    getBooks();
                }
            }

            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();

            View.BackgroundColor = UIColor.White;

            // Ten hours behind UTC, but clamped so it is never before the preferred sport's season
            // start.
            currentDate = DateTime.UtcNow.AddHours(-10);
            if (currentDate < DataManager.Manager.PreferredSport.SeasonStart)
            {
                currentDate = DataManager.Manager.PreferredSport.SeasonStart;
            }

            // These frames assume a fixed 20-point status bar; on iOS 11 and later
            // ViewDidLayoutSubviews replaces them using safe-area insets.
            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 60);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);

            this.header_logo.Frame = new CGRect((View.Frame.Size.Width / 2) - 71, 20, 142, 40);

            header_logo.Image = UIImage.FromBundle("header_logo_2");
            View.AddSubview(header_logo);

            loginButton.SetTitle("Login", UIControlState.Normal);
            loginButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            loginButton.SetTitleColor(Constants.Color.SAODarkAccent, UIControlState.Normal);
            View.AddSubview(loginButton);
            // Presents the login screen modally; visibility of this button is reset in ViewDidLoad
            // and after each data load.
            loginButton.TouchUpInside += (sender, e) =>
            {
                LoginViewController login = new LoginViewController();
                login.View.BackgroundColor = Constants.Color.BlueBackground;
                login.Title = "Login";
                this.PresentModalViewController(login, true);
            };

            parlaysView.BackgroundColor = Constants.Color.SAOLightGray;
            parlayBookButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            parlayBookButton.SetTitle("Filter Book: " + currentBook.name, UIControlState.Normal);
            parlayBookButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            parlayBookButton.TitleLabel.Font = UIFont.SystemFontOfSize(14);
            parlaysView.AddSubview(parlayBookButton);
            // The action sheet lists every book in allBooksList. Choosing one sets currentBook,
            // updates the button title and reloads thisSport with the new book. Each action's
            // lambda captures its own book because a C# foreach variable is scoped to a single
            // iteration.
            parlayBookButton.TouchUpInside += (sender, e) =>
            {
                UIAlertController actionSheetAlert = UIAlertController.Create("Change Book", "", UIAlertControllerStyle.ActionSheet);

                actionSheetAlert.View.TintColor = Constants.Color.SAOLightAccent;

                foreach (SAOBookObject book in DataManager.Manager.allBooksList)
                {
                    actionSheetAlert.AddAction(UIAlertAction.Create(@book.name, UIAlertActionStyle.Default, (action) =>
                    {
                        currentBook = book;
                        parlayBookButton.SetTitle("Filter Book: " + currentBook.name, UIControlState.Normal);

                        BeginInvokeOnMainThread(() =>
                        {
                            hud = ShowHUD(View, "Please Wait", "Loading");
                        });
                        Task.Run(() =>
                        {
                            getData(thisSport);
                        });
                    }));
                }
                actionSheetAlert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, (action) => Console.WriteLine("Cancel button pressed.")));

                // On iPad an action sheet is presented as a popover and needs a source view,
                // otherwise presenting it raises an exception; on iPhone this property is null and
                // the block is skipped.
                UIPopoverPresentationController presentationPopover = actionSheetAlert.PopoverPresentationController;
                if (presentationPopover != null)
                {
                    presentationPopover.SourceView = this.View;
                    presentationPopover.PermittedArrowDirections = UIPopoverArrowDirection.Up;
                }

                this.PresentViewController(actionSheetAlert, true, null);
            };

            expertPicksButton.SetBackgroundImage(UIImage.FromBundle("expert_picks"), UIControlState.Normal);
            parlaysView.AddSubview(expertPicksButton);
            // The upsell dialog opens only when the user lacks product 1000; otherwise this
            // handler does nothing.
            expertPicksButton.TouchUpInside += (sender, e) =>
            {
                if (!DataManager.Manager.hasProductWithId(1000))
                {
                    showNotPremium("");
                }
            };

            this.View.AddSubview(parlaysView);

            line.BackgroundColor = UIColor.LightGray;
            line.Frame = new CGRect(0, 59.5, View.Frame.Size.Width, 0.5);
            View.AddSubview(line);

            sportsScroll.Frame = new CGRect(0, 20, View.Frame.Size.Width, 40);
            View.AddSubview(sportsScroll);

            currentSportSelection.Frame = new CGRect(0, 38, 65, 2);
            currentSportSelection.BackgroundColor = UIColor.White;
            sportsScroll.AddSubview(currentSportSelection);

            // Sport buttons are laid out left to right. Each is sized to its title plus 20 points,
            // and buttonX accumulates the widths so it ends as the scroll content width. For
            // example, titles that fit in 45 and 38 points give buttons 65 and 58 wide, the second
            // at x 65, and a content width of 123.
            float buttonX = 0;
            current_sport = DataManager.Manager.PreferredSport.Id;
            for (int i = 0; i < DataManager.Manager.SAOPremiumSports.Count; i++)
            {
                Sport s = DataManager.Manager.SAOPremiumSports[i];

                UIButton sportButton = new UIButton();
                sportButton.SetTitle(@s.Hashtag, UIControlState.Normal);
                sportButton.Frame = new CGRect(buttonX, 0, 65, 40);

                sportButton.SizeToFit();
                sportButton.Frame = new CGRect(buttonX, 0, sportButton.Frame.Size.Width + 20, 44);
                buttonX += (float)sportButton.Frame.Size.Width;
                sportsScroll.AddSubview(sportButton);
                sportsButtons.Add(sportButton);


                // The button matching the preferred sport starts white with the underline under
                // it; the others use white at 0.8 alpha.
                if (s.Id == current_sport)
                {
                    sportButton.SetTitleColor(UIColor.White, UIControlState.Normal);
                    currentSportSelection.Frame = new CGRect(sportButton.Frame.X + 10, 36, sportButton.Frame.Size.Width - 20, 4);
                }
                else
                {
                    sportButton.SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
                }

                // Captures this iteration's sport s. The handler stores its Id, recolors every
                // button by matching Ids, recomputes currentDate against s's season start, and
                // reloads with s.
                sportButton.TouchUpInside += (sender, e) =>
                {
                    current_sport = s.Id;

                    AppHelper.LogEvent("parlaybuilder/" + s.Hashtag.ToLower(), "parlaybuilder/" + s.Hashtag.ToLower());

                    for (int x = 0; x < DataManager.Manager.SAOPremiumSports.Count; x++)
                    {
                        if (DataManager.Manager.SAOPremiumSports[x].Id == current_sport)
                        {
                            sportsButtons[x].SetTitleColor(UIColor.White, UIControlState.Normal);
                            currentSportSelection.Frame = new CGRect(sportsButtons[x].Frame.X + 10, 36, sportsButtons[x].Frame.Size.Width - 20, 4);
                        }
                        else
                        {
                            sportsButtons[x].SetTitleColor(UIColor.Clear.FromHexString("ffffff", 0.8f), UIControlState.Normal);
                        }
                    }

                    currentDate = DateTime.UtcNow.AddHours(-10);
                    if (currentDate < s.SeasonStart)
                    {
                        currentDate = s.SeasonStart;
                    }

                    BeginInvokeOnMainThread(() =>
                    {
                        hud = ShowHUD(View, "Please Wait", "Loading");
                    });
                    Task.Run(() =>
                    {
                        getData(s);
                    });
                };
            }

            // Width is the summed button widths from the loop, so the strip scrolls when the
            // sports don't fit on screen.
            sportsScroll.ContentSize = new CGSize(buttonX, 40);

            // Builds the no-picks placeholder: an image one third of the view width, centered
            // horizontally at y 50, with explanatory text 30 points below it. It stays hidden
            // until a load finds nothing to show.
            UIImageView no_logo = new UIImageView();
            no_logo.Image = UIImage.FromBundle("gear_clock");
            no_logo.Frame = new CGRect(View.Frame.Size.Width / 2 - View.Frame.Size.Width / 6, 50, View.Frame.Size.Width / 3, View.Frame.Size.Width / 3);
            no_picks_view.AddSubview(no_logo);
            UILabel no_text = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Regular), "", UITextAlignment.Center, UIColor.Black);
            no_text.Text = "No expert picks available at this time! But don't worry because we have picks available for nearly each slate of games.\n\nPicks are posted throughout the day/week all the way up to game time, so be sure opt in to push alerts with the bell icon to get notified when the newest picks are posted.";
            no_text.Frame = new CGRect(10, no_logo.Frame.GetMaxY() + 30, View.Frame.Size.Width - 20, View.Frame.Size.Height);
            no_text.SizeToFit();
            no_picks_view.AddSubview(no_text);
            parlaysView.AddSubview(no_picks_view);
            no_picks_view.Hidden = true;

            // The login button is hidden once a user object exists.
            if (DataManager.Manager.thisUser != null)
            {
                loginButton.Hidden = true;
            }
            else
            {
                loginButton.SetTitle("Login", UIControlState.Normal);
                loginButton.Hidden = false;
            }
        }

        /// <summary>
        /// Fetches the sport's picks from the "sports/&lt;hashtag&gt;/picks" path and converts them
        /// into premiumPicks. It blocks its thread on .Result, so getData runs it on a background
        /// task.
        /// </summary>
        public void getPremium(Sport sport)
        {
            SAOEventPicksRootObject loadedData = Task.Run(() => DataManager.Manager.getSAOPicks("sports/" + sport.Hashtag.ToLower() + "/picks", false, true)).Result;
            premiumPicks = DataManager.Manager.getPremiumPicksList(loadedData);
        }

        /// <summary>
        /// Runs the premium-picks fetch and the parlay fetch at the same time and waits for both.
        /// On the main thread it then sets login-button visibility, toggles the placeholder, merges
        /// the picks, rebuilds the edit view and hides the HUD. A failure in either fetch, surfaced
        /// through Result or Wait, is logged and shown as an error alert offering a retry for the
        /// same sport.
        /// </summary>
        private async void getData(Sport sport, string id = null)
        {
            try
            {
                DateTime totalStartTime = DateTime.UtcNow;
                var picksTask = Task.Run(() => getPremium(sport));
                var parlayTask = Task.Run(() => DataManager.Manager.getSAOParlays(sport.Hashtag.ToLower(), currentBook.name.ToLower()));
                // Result blocks this thread until the parlay fetch finishes, while picksTask keeps
                // running alongside it.
                parlayData = parlayTask.Result;

                // Waiting here guarantees premiumPicks holds this sport's list before the
                // main-thread block reads it.
                picksTask.Wait();
                List<SAOGame> theseGames = new List<SAOGame>();
                foreach (var pick in parlayData.Data)
                {
                    if (pick?.market?.meta?.@event is SAOGame game)
                    {
                        theseGames.Add(game);
                    }
                }

                this.BeginInvokeOnMainThread(() =>
                {
                    if (DataManager.Manager.thisUser != null)
                    {
                        loginButton.Hidden = true;
                    }
                    else
                    {
                        loginButton.SetTitle("Login", UIControlState.Normal);
                        loginButton.Hidden = false;
                    }

                    // Holders of product 1000 never see the login button, even when no user is
                    // logged in.
                    if (DataManager.Manager.hasProductWithId(1000))
                    {
                        loginButton.Hidden = true;
                    }

                    // The placeholder depends only on the parlay response count; showEditView can
                    // still reveal it through showNotAvailable when too few usable picks can be
                    // drawn.
                    if (parlayData.Data.Count > 0)
                    {
                        no_picks_view.Hidden = true;
                    }
                    else
                    {
                        no_picks_view.Hidden = false;
                    }

                    // Merges parlay picks with premium picks for the current book before building
                    // the editor.
                    List<SAOPremiumPick> parlayPicks = getAllPicks(parlayData.Data, premiumPicks, currentBook);
                    showEditView(parlayPicks, currentBook, sport);

                    TimeSpan totalDuration = DateTime.UtcNow.Subtract(totalStartTime);
                    hud?.Hide(true);
                });
            }
            catch (Exception ex)
            {
                AppHelper.LogException("exception", ex.ToString());

                this.BeginInvokeOnMainThread(() =>
                {
                    hud?.Hide(true);
                    ShowErrorMessage("An error occurred while fetching the data. Please try again later.", sport);
                });
            }
        }

        private void showNotAvailable()
        {
            no_picks_view.Hidden = false;
        }

        /// <summary>
        /// Draws random picks without replacement from a copy of the list, so the caller's list is
        /// unchanged. A pick is kept only if it is non-null and its market id is not already used,
        /// and drawing stops once four are kept. It returns null when fewer than three are kept.
        /// For example, five picks with two sharing a market id yield at most four picks: each draw
        /// removes one item, so the copy empties after five draws, before the ten-attempt limit.
        /// </summary>
        public List<SAOPremiumPick> getFirstShuffle(List<SAOPremiumPick> pickslist)
        {
            List<SAOPremiumPick> firstShuffle = new List<SAOPremiumPick>();
            List<SAOPremiumPick> test = new List<SAOPremiumPick>(pickslist);
            HashSet<string> usedMarketIds = new HashSet<string>();

            // Check the size of the test list before proceeding
            if (test.Count < 3)
            {
                return null;
            }

            Random random = new Random();
            int maxAttempts = test.Count * 2; // Set an appropriate limit to avoid long loops

            for (int i = 0; firstShuffle.Count < 4 && i < maxAttempts; i++)
            {
                if (test.Count == 0) break; // Break the loop if there are no more elements to process

                // Next(count) returns an index from 0 to count minus 1, so the draw always lands
                // in the list.
                int randomIndex = random.Next(test.Count);
                SAOPremiumPick pick = test[randomIndex];

                // The type pattern also rejects a null market id, so picks without one are
                // discarded like duplicates.
                if (pick != null && pick.market?.id is string marketId && !usedMarketIds.Contains(marketId))
                {
                    firstShuffle.Add(pick);
                    usedMarketIds.Add(marketId);

                    test.RemoveAt(randomIndex);
                }
                else
                {
                    test.RemoveAt(randomIndex);
                }
            }

            if (firstShuffle.Count < 3)
            {
                return null;
            }

            return firstShuffle;
        }
        /// <summary>
        /// First normalizes every pick. The bet type is the title-cased stat when the stat mentions
        /// spread, total or moneyline; otherwise, including a null stat, it is "Player Prop".
        /// Untitled picks get their value reformatted and their default text as the title. Then it
        /// draws the starting picks: if none can be drawn it shows the placeholder and returns,
        /// otherwise it builds the panel, buttons and table for this load.
        /// </summary>
        public void showEditView(List<SAOPremiumPick> pickslist, SAOBookObject thisBook, Sport mySport)
        {
            foreach (var loopPick in pickslist)
            {
                if (loopPick?.market?.stat is string stat &&
                   (stat.Contains("spread") || stat.Contains("total") || stat.Contains("moneyline")))
                {
                    loopPick.bettype = loopPick.market.stat.ToTitleCase();
                }
                else
                {
                    loopPick.bettype = "Player Prop";
                }

                if (loopPick.title == null || loopPick.title.Equals(""))
                {
                    try
                    {
                        // G29 drops trailing zeros: "2.500" becomes "2.5". If parsing throws, for
                        // example on a null or non-numeric value, the title assignment is skipped
                        // too and the pick keeps its original value and title.
                        loopPick.value = decimal.Parse(loopPick.value).ToString("G29");
                        loopPick.title = loopPick.@default;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            List<SAOPremiumPick> firstShuffle = getFirstShuffle(pickslist);
            if (firstShuffle == null)
            {
                showNotAvailable();
                return;
            }


            UIView editView = new UIView();
            editView.BackgroundColor = UIColor.White;
            // Vertical layout inside parlaysView, worked for a height of 600: the book row takes
            // the top 40 points, the export button sits at y 550, the divider at 533.5, undo and
            // shuffle at 478, and the table runs from 40 to 468.
            editView.Frame = new CGRect(0, 40, View.Frame.Size.Width, parlaysView.Frame.Size.Height - 40);
            parlaysView.AddSubview(editView);

            UIButton exportButton = new UIButton();
            exportButton.Frame = new CGRect(12, parlaysView.Frame.Size.Height - 50, View.Frame.Size.Width - 24, 40);
            // getData passes currentBook as thisBook, so the color and the title refer to the same
            // book.
            exportButton.BackgroundColor = UIColor.Clear.FromHexString(currentBook.color, 1f);
            exportButton.Layer.CornerRadius = 5;
            exportButton.Layer.MasksToBounds = true;
            exportButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            exportButton.SetTitle("Enter Now at " + thisBook.name, UIControlState.Normal);
            parlaysView.AddSubview(exportButton);

            UIView divider = new UIView();
            divider.BackgroundColor = Constants.Color.SAOLightGray;
            divider.Frame = new CGRect(12, exportButton.Frame.GetMinY() - 16.5, View.Frame.Size.Width - 24, 1);
            parlaysView.AddSubview(divider);

            UIButton undoButton = new UIButton();
            undoButton.Frame = new CGRect(12, parlaysView.Frame.Size.Height - 122, 100, 40);
            undoButton.BackgroundColor = UIColor.White;
            undoButton.Layer.CornerRadius = 5;
            undoButton.Layer.MasksToBounds = true;
            undoButton.Layer.BorderColor = Constants.Color.SAOLightAccent.CGColor;
            undoButton.Layer.BorderWidth = 1;
            undoButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            undoButton.SetTitle("Undo", UIControlState.Normal);
            parlaysView.AddSubview(undoButton);

            UIButton shuffleAllButton = new UIButton();
            shuffleAllButton.Frame = new CGRect(120, parlaysView.Frame.Size.Height - 122, parlaysView.Frame.Size.Width - 132, 40);
            shuffleAllButton.BackgroundColor = Constants.Color.SAOLightAccent;
            shuffleAllButton.Layer.CornerRadius = 5;
            shuffleAllButton.Layer.MasksToBounds = true;
            shuffleAllButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            shuffleAllButton.SetTitle("Shuffle", UIControlState.Normal);
            parlaysView.AddSubview(shuffleAllButton);

            List<SAOGame> theseGames = new List<SAOGame>();
            foreach (var pick in pickslist)
            {
                if (pick?.market?.meta?.@event is SAOGame game)
                {
                    theseGames.Add(game);
                }
            }

            // The data source receives the drawn picks as the starting selection and the full list
            // as the pool to swap from. The starting count, three or four, is recorded as well.
            // Undo and shuffle call into it, and export reads its premiumPicks.
            SAOParlayEditTableDataSource parlayEditDataSource = new SAOParlayEditTableDataSource(firstShuffle, mySport);
            parlayEditDataSource.myView = this;
            parlayEditDataSource.allPicks = pickslist;
            parlayEditDataSource.parentView = this;
            parlayEditDataSource.theseGames = theseGames;
            parlayEditDataSource.currentBook = thisBook;
            parlayEditDataSource.currentEditPicks = firstShuffle;
            parlayEditDataSource.currentEditStartingNumPicks = firstShuffle.Count;

            parlayEditTable.BackgroundColor = UIColor.White;
            parlayEditTable.Source = parlayEditDataSource;
            parlayEditTable.Frame = new CGRect(0, 40, View.Frame.Size.Width, parlaysView.Frame.Size.Height - 132 - 40);
            parlayEditTable.ReloadData();
            parlaysView.AddSubview(parlayEditTable);

            // These handlers capture this load's data source, so each load's buttons act on the
            // table source created alongside them.
            undoButton.TouchUpInside += (sender, e) => parlayEditDataSource.undoLastPickChange();
            shuffleAllButton.TouchUpInside += (sender, e) => parlayEditDataSource.shuffleAllPicks();
            exportButton.TouchUpInside += (sender, e) =>
            {
                if (!DataManager.Manager.hasProductWithId(1000))
                {
                    showNotPremium("Entering picks is a premium feature.");
                }
                else
                {
                    exportBetslip(parlayEditDataSource.premiumPicks);
                }
            };

            View.AddSubview(this.editView);
            this.editView.Hidden = false;
        }

        /// <summary>
        /// Builds "deeplinkId[i]=&lt;selection&gt;&amp;" for each pick in order, taking the
        /// metadata field named by the pick's side (over, under, away or home). A null or unknown
        /// side, or missing metadata, still emits the index with an empty selection. For example,
        /// picks on home then over give "deeplinkId[0]=&lt;home id&gt;&amp;deeplinkId[1]=&lt;over
        /// id&gt;&amp;". A null or empty list returns null.
        /// </summary>
        private string getBetslipMarkets(List<SAOPremiumPick> theseBets)
        {
            string markets = null;
            if (theseBets != null && theseBets.Count > 0)
            {
                for (int c = 0; c < theseBets.Count; c++)
                {
                    SAOPremiumPick premPick = theseBets[c];
                    string theselection = "";
                    if (premPick?.side != null)
                    {
                        if (premPick.side.Equals("over"))
                        {
                            theselection = premPick?.metadata?.over;
                        }
                        else if (premPick.side.Equals("under"))
                        {
                            theselection = premPick?.metadata?.under;
                        }
                        else if (premPick.side.Equals("away"))
                        {
                            theselection = premPick?.metadata?.away;
                        }
                        else if (premPick.side.Equals("home"))
                        {
                            theselection = premPick?.metadata?.home;
                        }
                    }
                    // The trailing ampersand lets exportBetslip append its extra parameter
                    // directly.
                    markets = markets + "deeplinkId[" + c + "]=" + theselection + "&";
                }
                return markets;
            }
            return null;
        }

        /// <summary>
        /// Assembles the base address, the market parameters and a fixed context parameter, then
        /// logs analytics events and opens the result with the system. When there are no bets,
        /// markets is null and nothing is logged or opened.
        /// </summary>
        public void exportBetslip(List<SAOPremiumPick> theseBets)
        {
            string url = "https://switchboard.example/v2/deeplink?";
            string extra = "context=sao-qs-app";

            string markets = getBetslipMarkets(theseBets);
            if (markets != null)
            {
                Firebase.Analytics.Analytics.LogEvent("parlaybuilder_ExportClicked", null);

                url = url + markets + extra;

                // NSDictionary takes alternating key and value arguments, giving five key/value
                // pairs for the purchase-style event.
                NSDictionary userInfo = new NSDictionary("af_content_id", "id2", "af_content_type",
                    "betslipclick", "af_currency", "USD", "af_projected_revenue", "0.03", "af_description", "BetSlip Clicked");
                AppsFlyerLib.Shared.LogEvent("af_purchase", userInfo);

                UIApplication.SharedApplication.OpenUrl(NSUrl.FromString(url));
            }
        }

        /// <summary>
        /// Starts from a copy of the parlay picks. It then adds each unlocked premium pick that has
        /// a comparison entry, with metadata, under the current book's lowercased name (book
        /// "BookA" uses key "booka") and whose id is not already present. Each added pick's
        /// metadata is overwritten with that book's metadata, so getBetslipMarkets later reads the
        /// book's own selection ids.
        /// </summary>
        private List<SAOPremiumPick> getAllPicks(List<SAOPremiumPick> parlayData, List<SAOPremiumPick> premiumPicks, SAOBookObject currentBook)
        {
            List<SAOPremiumPick> picks = new List<SAOPremiumPick>(parlayData);

            foreach (var p in premiumPicks.Where(pick => pick?.market?.comparison != null
                                                       && pick.market.comparison.ContainsKey(currentBook.name.ToLower())
                                                       && !pick.IsLocked).ToList())
            {
                // Because added picks join the list being searched, a premium pick whose id
                // repeats an earlier one is also skipped.
                if (!picks.Any(p_ => p_.id == p.id)
                    && p.market.comparison.TryGetValue(currentBook.name.ToLower(), out var comparison)
                    && comparison?.metadata != null)
                {
                    p.metadata = comparison?.metadata;
                    picks.Add(p);
                }
            }

            return picks;
        }

        /// <summary>
        /// Shows an error alert whose retry button repeats the standard load pattern for the same
        /// sport: show the HUD on the main thread, then run getData on a background task.
        /// </summary>
        private void ShowErrorMessage(string alertMessage, Sport sport)
        {
            UIAlertController alertController = UIAlertController.Create("Error", alertMessage, UIAlertControllerStyle.Alert);

            // Add Cancel button
            alertController.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, alert => { }));

            // Add Try Again button
            alertController.AddAction(UIAlertAction.Create("Try Again", UIAlertActionStyle.Default, alert =>
            {
                // Always execute UI updates on the main thread
                BeginInvokeOnMainThread(() =>
                {
                    hud = ShowHUD(View, "Please Wait", "Loading");
                });

                // Perform data retrieval on a background thread
                Task.Run(() =>
                {
                    getData(sport);
                });
            }));

            // Present the alert controller
            PresentViewController(alertController, true, null);
        }
        /// <summary>
        /// Blocks the caller until the books fetch completes and stores the response on the app
        /// delegate. The list goes to DataManager.Manager and also to ZenteTec.DataManager.Manager
        /// so both see the same books. It then picks the first default book, or else the first
        /// book. When the response has no data, currentBook keeps its current value.
        /// </summary>
        private void getBooks()
        {
            Task<SAOBooksData> loadTask = Task.Run(() => DataManager.Manager.getSAOBooks());
            ((AppDelegate)UIApplication.SharedApplication.Delegate).myBooksData = loadTask.Result;
            if (((AppDelegate)UIApplication.SharedApplication.Delegate)?.myBooksData?.data != null)
            {
                DataManager.Manager.allBooksList = ((AppDelegate)UIApplication.SharedApplication.Delegate).myBooksData.data;
                ZenteTec.DataManager.Manager.allBooksList = DataManager.Manager.allBooksList;
                List<SAOBookObject> defaultBooks = DataManager.Manager.allBooksList.Where(arg => arg.@default == true).ToList();
                if (defaultBooks != null && defaultBooks.Count > 0)
                {
                    currentBook = defaultBooks[0];
                }
                else
                {
                    currentBook = DataManager.Manager.allBooksList[0];
                }
            }
        }

        /// <summary>
        /// Dims the view with a half-transparent overlay and centers a card with an icon, a
        /// heading, text and an upgrade button, all faded in over 0.25 seconds. Tapping the overlay
        /// fades it out and removes it. The button title shows a fixed weekly price unless the
        /// sao_core_weekly product is available, in which case that product's Price is used.
        /// </summary>
        public void showNotPremium(string message)
        {
            Firebase.Analytics.Analytics.LogEvent("parlaybuilder_premium_dialog_shown", null);
            var currentCTA = iapManager.sao_core_weekly;
            var backgroundView = new UIView(View.Bounds)
            {
                BackgroundColor = UIColor.Black.ColorWithAlpha(0.5f),
            };
            View.AddSubview(backgroundView);
            // Teaser dialog view
            var teaserView = new UIView
            {
                BackgroundColor = UIColor.White,
                Layer = {
            CornerRadius = 12,
            ShadowColor = UIColor.Black.CGColor,
            ShadowOffset = new CoreGraphics.CGSize(0, 2),
            ShadowOpacity = 0.25f,
            ShadowRadius = 4
        }
            };

            var proIcon = new UIImageView(UIImage.FromBundle("expert_picks"))
            {
                ContentMode = UIViewContentMode.ScaleAspectFit,
                Frame = new CGRect(0, 20, 120, 40),
            };
            proIcon.Center = new CGPoint(View.Frame.Width / 2, proIcon.Frame.GetMidY());
            teaserView.AddSubview(proIcon);

            // Create and configure the header label
            var headerLabel = new UILabel
            {
                Text = "Unlock Custom Expert Parlays",
                Font = UIFont.SystemFontOfSize(18, UIFontWeight.Bold),
                TextColor = UIColor.Black,
                TextAlignment = UITextAlignment.Center,
                Frame = new CGRect(20, proIcon.Frame.GetMaxY() + 20, View.Frame.Width - 80, 0),
                Lines = 0
            };
            headerLabel.SizeToFit();
            // SizeToFit can shrink the label's width, so the frame is reset to the full card width
            // with the fitted height to keep the centered text spanning the card.
            headerLabel.Frame = new CGRect(20, proIcon.Frame.GetMaxY() + 20, View.Frame.Width - 80, headerLabel.Frame.Height);
            teaserView.AddSubview(headerLabel);

            // Create and configure the sub-header label
            var subHeaderLabel = new UILabel
            {
                Text = "Get an all-access pass to expert picks from seasoned betting professionals. Instantly place bets with QuickSlip, automatically loading selections into your sportsbook's betslip",
                Font = UIFont.SystemFontOfSize(14, UIFontWeight.Regular),
                TextColor = UIColor.Clear.FromHexString("9195A1", 1),
                TextAlignment = UITextAlignment.Center,
                Lines = 0
            };
            // The width is set before SizeToFit so the multi-line text wraps within the card and
            // only the height is fitted.
            subHeaderLabel.Frame = new CGRect(20, headerLabel.Frame.GetMaxY() + 15, View.Frame.Width - 80, 0);
            subHeaderLabel.SizeToFit();
            teaserView.AddSubview(subHeaderLabel);

            // Create and configure the button
            var upgradeButton = new UIButton();
            upgradeButton.SetTitle("Upgrade now for $19.99/week", UIControlState.Normal);
            if (currentCTA != null)
            {
                upgradeButton.SetTitle("Upgrade now for $" + currentCTA.Price?.ToString() + "/week", UIControlState.Normal);
            }
            upgradeButton.BackgroundColor = Constants.Color.SAOLightAccent;
            upgradeButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            upgradeButton.Layer.CornerRadius = 8;
            upgradeButton.Frame = new CGRect(20, subHeaderLabel.Frame.GetMaxY() + 20, View.Frame.Width - 80, 44);
            teaserView.AddSubview(upgradeButton);

            // The card height is the button's bottom plus 20. The card is centered vertically, so
            // a button bottom of 300 gives a height of 320 and a top of the view's midY minus 160.
            float g = (float)upgradeButton.Frame.GetMaxY() + 20;
            teaserView.Frame = new CGRect(20, View.Frame.GetMidY() - (g / 2), View.Frame.Width - 40, g);

            backgroundView.AddSubview(teaserView);

            // Fades the overlay out over 0.25 seconds, then removes it, which drops the card with
            // it.
            var dismissTapGesture = new UITapGestureRecognizer(() =>
            {
                UIView.Animate(0.25, () =>
                {
                    backgroundView.Alpha = 0;
                }, completion: () =>
                {
                    backgroundView.RemoveFromSuperview();
                });
            });
            backgroundView.AddGestureRecognizer(dismissTapGesture);

            // Removes the overlay, reads the product again and points the app delegate's observer
            // at this controller. If the product exists, it shows a purchasing HUD and starts
            // buyProduct; without a product, nothing more happens.
            upgradeButton.TouchUpInside += (sender, e) =>
            {
                backgroundView.RemoveFromSuperview(); // Dismiss the dialog
                Firebase.Analytics.Analytics.LogEvent("parlaybuilder_purchase_clicked", null);
                currentCTA = iapManager.sao_core_weekly;
                ((AppDelegate)UIApplication.SharedApplication.Delegate).observer.parlaybuilder = this;
                if (currentCTA != null)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        hud = ShowHUD(View, "Please Wait", "Purchasing...");
                    });
                    iapManager.buyProduct(currentCTA);
                }
            };

            // Fade in the background view
            backgroundView.Alpha = 0;
            UIView.Animate(0.25, () =>
            {
                backgroundView.Alpha = 1;
            });
        }

        /// <summary>
        /// Logs the cancellation and hides the purchasing HUD. The hide is posted to the main
        /// thread, so a background caller can use this too.
        /// </summary>
        public void cancel()
        {
            Firebase.Analytics.Analytics.LogEvent("parlaybuilder_purchase_cancelled", null);
            BeginInvokeOnMainThread(() =>
            {
                hud?.Hide(true);
            });
        }

        /// <summary>
        /// Logs completion, then on the main thread reloads the edit table so it reflects the new
        /// purchase state and hides the purchasing HUD.
        /// </summary>
        public void refresh()
        {
            Firebase.Analytics.Analytics.LogEvent("parlaybuilder_purchase_finished", null);
            BeginInvokeOnMainThread(() =>
            {
                parlayEditTable.ReloadData();
                hud?.Hide(true);
            });
        }
    }
}
