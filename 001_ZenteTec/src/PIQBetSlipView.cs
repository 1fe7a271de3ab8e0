/*
 * Shows the current bet slip as a bottom sheet: a 60-point header with title, count badge, Clear
 * button and a transparent toggle button, then a table of bets grouped by book and a footer of two
 * info labels. The betslip_is_collapsed flag picks between a collapsed frame above the bottom
 * padding, safe-area inset and tabBarHeight, and an expanded frame sized from three quarters of a
 * height. Bets live in PIQManager.Manager.currentBets; betClicked adds or removes one and
 * updateBetslip rebuilds the table from that list. The "BETSLIP_UPDATE" notification carries
 * changes between this view and others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppsFlyerXamarinBinding;
using CoreAnimation;
using CoreGraphics;
using Microsoft.AppCenter.Analytics;


using UIKit;
using JallaTra.Core.Models;
using Foundation;
using System.Drawing;

namespace ZenteTec
{
    public class PIQBetSlipView : ContainerViewController, IBetSlipChangeListener
    {
        /// <summary>
        /// Frame Y recorded when a pan begins; HandlePan adds the drag translation to it while the
        /// pan changes.
        /// </summary>
        nfloat startY;
        /// <summary>
        /// Starts true, so the first layout uses the header-only 60-point frame; every toggle flips
        /// it before calling hideBetslip or showBetslip.
        /// </summary>
        bool betslip_is_collapsed = true;
        UIView allView = new UIView();
        UILabel betslip_numbets = new UILabel();
        /// <summary>
        /// The footer labels sit side by side in betslip_bottom_view; internal so other code in the
        /// assembly can set their text.
        /// </summary>
        internal UILabel betslip_percent = new UILabel();
        internal UILabel betslip_implied = new UILabel();
        UITableView betslipTable = new UITableView();
        UIImageView arrow = new UIImageView();
        UIImageView pill = new UIImageView();
        UIView down_arrow = new UIView();
        UIButton clearBetslip = new UIButton();
        UIView betslip_bottom_view = new UIView();
        /// <summary>
        /// Declared as UIView but created as a UIButton; showBetslip and hideBetslip toggle its
        /// Hidden, and SetupShadow places it on the parent view.
        /// </summary>
        UIView shadowView = new UIButton();
        /// <summary>
        /// Holds the progress HUD that updateBetslip shows through ShowHUD.
        /// </summary>
        MTMBProgressHUD hud;
        string shareBet = "shareBetId=10014_-443033149";
        /// <summary>
        /// Keeps the token returned by AddObserver in ViewDidLoad.
        /// </summary>
        NSObject betListObserver;
        /// <summary>
        /// Both tabBarHeight and bottomPadding are subtracted from a height to keep the sheet above
        /// the tab bar.
        /// </summary>
        Int64 tabBarHeight = 60;

        Int64 bottomPadding = 50;
        /// <summary>
        /// The constructor's flag is the only input that sets bottomPadding: 50 when the tab view
        /// is visible, 0 otherwise.
        /// </summary>
        public PIQBetSlipView(bool isTabViewVisible)
        {
            if(isTabViewVisible)
            {
                bottomPadding = 50;
            }
            else
            {
                bottomPadding = 0;
            }
        }

        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
            UIEdgeInsets safeGuide = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
            // Frames here come from the parent's size, so this runs only while the controller has
            // a parent, and it overwrites whatever SetLayout set.
            if(this.betslip_is_collapsed)
            {
                // Example: parent height 800, bottomPadding 50, safe-area bottom 34 and
                // tabBarHeight 60 give y = 800 - 50 - 34 - 60 = 656 and a height of 60.
                this.View.Frame = new CGRect(0, this.ParentViewController.View.Frame.Size.Height - bottomPadding - safeGuide.Bottom - tabBarHeight,this.ParentViewController.View.Frame.Size.Width, 60);
            }
            else
            {
                // Example: parent height 800 gives three quarters of 600, so y = 200 and the
                // height is 600 - 50 - 34 = 516.
                nfloat y = (this.ParentViewController.View.Frame.Size.Height - (this.ParentViewController.View.Frame.Size.Height / 4 * 3));
                this.View.Frame = new CGRect(0, y, this.ParentViewController.View.Frame.Size.Width, (this.ParentViewController.View.Frame.Size.Height / 4 * 3) - bottomPadding - safeGuide.Bottom);
            }

            this.View.Layer.MasksToBounds = true;
            this.View.Layer.CornerRadius = 20;
            // Only the two top corners are rounded, and MasksToBounds clips all content to the
            // frame, which hides the table while the sheet is 60 points tall.
            this.View.Layer.MaskedCorners = CACornerMask.MinXMinYCorner | CACornerMask.MaxXMinYCorner;
            down_arrow.Frame = new CGRect(this.ParentViewController.View.Frame.Size.Width / 2 - 15, -8, 30, 5);
            arrow.Frame = new CGRect(this.ParentViewController.View.Frame.Size.Width - 30, 20, 20, 20);
            // With the same numbers the table is 600 - 150 - 50 - 34 - 10 = 356 tall, so the
            // 100-point footer below it starts at 416 and ends at 516, the expanded height.
            betslipTable.Frame = new CGRect(0, 60, this.ParentViewController.View.Frame.Size.Width, this.ParentViewController.View.Frame.Size.Height / 4 * 3 - 150 - bottomPadding - safeGuide.Bottom - 10);
            betslip_bottom_view.Frame = new CGRect(0, 60.0 + betslipTable.Frame.Height, this.View.Frame.Size.Width, 100);
            betslip_percent.Frame = new CoreGraphics.CGRect(10, 10,  this.ParentViewController.View.Frame.Size.Width / 2 - 20, 80);
            betslip_implied.Frame = new CoreGraphics.CGRect(this.ParentViewController.View.Frame.Size.Width / 2 + 10, 10, this.ParentViewController.View.Frame.Size.Width / 2 - 20, 80);
            pill.Frame = new CoreGraphics.CGRect(this.View.Frame.Size.Width / 2 - 15, 8, 30, 5);
            pill.Layer.CornerRadius = 3;
            pill.SetBackgroundColor(UIColor.LightGray);
            // The arrow is hidden again on every layout pass, even though ViewDidLoad adds it and
            // showBetslip swaps its image.
            arrow.Hidden = true;
        }
        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            if(DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
            {
                DataManager.Manager.userPreferenceData.primaryBook.name.ToLower();
            }
        }
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // SetLayout runs before the subviews are added; it only sets frames on field views
            // that already exist from their initializers.
            SetLayout();
            this.View.BackgroundColor = UIColor.Clear.FromHexString("EEF4FF", 1.0f);
            down_arrow.BackgroundColor = UIColor.White;
            down_arrow.Layer.CornerRadius = 2.50f;
            down_arrow.ClipsToBounds = true;
            down_arrow.Hidden = true;
            this.View.AddSubview(down_arrow);

            var title = new UILabel();
            title.Text = "Betslip";
            title.TextAlignment = UITextAlignment.Left;
            title.TextColor = Constants.Color.EBDarkText;

            title.Font = UIFont.SystemFontOfSize(15.0f, UIFontWeight.Bold);
            title.Lines = 1;
            title.Frame = new CGRect(20, 0, 200, 60);

            this.View.AddSubview(title);

            UIView line = new UIView();
            line.BackgroundColor = Constants.Color.SAOLightGray;
            // The separator width is taken from the view's frame at load time and is not
            // recomputed on later layout passes.
            line.Frame = new CGRect(0, 59, this.View.Frame.Size.Width, 1);
            this.View.AddSubview(line);

            betslip_numbets.Text = "0";
            betslip_numbets.TextAlignment = UITextAlignment.Center;
            betslip_numbets.TextColor = UIColor.White;
            betslip_numbets.BackgroundColor = UIColor.Clear.FromHexString("4491F6", 1.0f);
            betslip_numbets.Font = UIFont.SystemFontOfSize(15.0f, UIFontWeight.Bold);
            betslip_numbets.Lines = 1;

            betslip_numbets.Layer.CornerRadius = 10;
            betslip_numbets.Layer.MasksToBounds = true;
            betslip_numbets.Frame = new CGRect(80, 20, 20, 20);

            this.View.AddSubview(betslip_numbets);

            betslip_implied.Text = "";

            betslip_percent.TextAlignment = UITextAlignment.Left;
            betslip_percent.Lines = 0;
            betslip_bottom_view.AddSubview(betslip_percent);

            betslip_implied.TextAlignment = UITextAlignment.Left;
            betslip_implied.Lines = 0;
            betslip_bottom_view.AddSubview(betslip_implied);

            betslip_implied.Font = UIFont.SystemFontOfSize(11.0f, UIFontWeight.Regular);
            betslip_percent.Font = UIFont.SystemFontOfSize(11.0f, UIFontWeight.Regular);
            betslip_percent.Text = "Choose a pick to add selections to your betslip.";
            betslip_implied.Text = "Some bets may not be allowed per sportsbook SGP rules.";
            betslip_bottom_view.BackgroundColor = UIColor.Clear.FromHexString("F6FAFF", 1.0f);
            this.View.AddSubview(betslip_bottom_view);
            betslip_bottom_view.BackgroundColor = UIColor.Clear.FromHexString("F6FAFF", 1.0f);
            this.View.AddSubview(betslip_bottom_view);
            arrow.Image = UIImage.FromBundle("arrow_up");
            this.View.AddSubview(arrow);
            // headerToggleButton is a transparent button over the whole 60-point header, so a tap anywhere on the
            // header toggles the slip. It is added after the labels so it sits on top of them.
            UIButton headerToggleButton = new UIButton();
            headerToggleButton.Frame = new CGRect(0, 0, this.View.Frame.Size.Width, 60);
            this.View.AddSubview(headerToggleButton);

            clearBetslip.SetTitle("Clear", UIControlState.Normal);
            clearBetslip.TitleLabel.Font = UIFont.SystemFontOfSize(13.0f);
            clearBetslip.Frame = new CoreGraphics.CGRect(this.View.Frame.Size.Width - 90, 15, 60, 30);
            clearBetslip.BackgroundColor = UIColor.Clear.FromHexString("91b7fc", 1.0f);
            clearBetslip.SetTitleColor(UIColor.Black, UIControlState.Normal);
            clearBetslip.Layer.CornerRadius = 15;
            clearBetslip.Layer.MasksToBounds = true;
            this.View.AddSubview(clearBetslip);

            // Clear empties the shared list, refreshes this view, then posts BETSLIP_UPDATE with
            // this as the object; the observer registered below also gets it and refreshes once
            // more on the main thread.
            clearBetslip.TouchUpInside += (sender, e) =>
            {
                PIQManager.Manager.currentBets.Clear();
                updateBetslip();
                NSNotificationCenter.DefaultCenter.PostNotificationName("BETSLIP_UPDATE", NSObject.FromObject(this));
            };
           
            // A tap flips the flag first, so the flag always names the state being animated to.
            headerToggleButton.TouchUpInside += (sender, e) =>
            {
                this.betslip_is_collapsed = !this.betslip_is_collapsed;
                if(this.betslip_is_collapsed)
                {
                    hideBetslip();
                }
                else
                {
                    showBetslip();
                }
            };

            // Dragging a finger off the header performs the same toggle as a tap.
            headerToggleButton.TouchDragExit += (sender, e) =>
            {
                this.betslip_is_collapsed = !this.betslip_is_collapsed;
                if (this.betslip_is_collapsed)
                {
                    hideBetslip();
                }
                else
                {
                    showBetslip();
                }
            };

            betslipTable.Hidden = true;
            betslipTable.BackgroundColor = UIColor.White;

            this.View.AddSubview(betslipTable);

            // Register for notifications
            // When betslip item is added or removed elsewhere, this will be called
            this.betListObserver = NSNotificationCenter.DefaultCenter.AddObserver("BETSLIP_UPDATE", (NSNotification obj) =>
            {
                // NSNotificationCenter calls the block on the posting thread, so the UIKit update
                // is sent to the main thread.
                this.BeginInvokeOnMainThread(() =>
                {
                    this.updateBetslip();
                });
            });
            // Added last so the pill draws above the other subviews; its frame and color are set
            // in ViewDidLayoutSubviews.
            this.View.Add(pill);
        }

        /// <summary>
        /// On Began the current frame Y is saved. On Changed the view moves by the translation only
        /// while the new y lies strictly between Bounds.Height - 300 and Bounds.Height, and takes a
        /// 300-point height. On Ended a frame Y below half the bounds height expands the sheet,
        /// otherwise it collapses; with a height of 300, Y = 200 expands and Y = 100 collapses.
        /// </summary>
        void HandlePan(UIPanGestureRecognizer gestureRecognizer)
        {
            CGPoint translation = gestureRecognizer.TranslationInView(this.View);
            nfloat y;
            switch (gestureRecognizer.State)
            {
                case (UIGestureRecognizerState.Began):
                    this.startY = this.View.Frame.Y;
                    break;
                case (UIGestureRecognizerState.Changed):
                    y = startY + translation.Y;
                    if (y > this.View.Bounds.Height - 300 && y < this.View.Bounds.Height)
                    {
                        this.View.Frame = new CGRect(0, y, this.View.Bounds.Width, 300);
                    }
                    break;
                case (UIGestureRecognizerState.Ended):
                    if (this.View.Frame.Y > this.View.Bounds.Height / 2)
                    {
                        betslip_is_collapsed = false;
                        showBetslip();
                    }
                    else
                    {
                        betslip_is_collapsed = true;
                        hideBetslip();
                    }
                    break;
                default:
                    break;
            }
            
        }
        /// <summary>
        /// Uses the view's own frame rather than the parent's, so it can run before the view is
        /// attached. The table is sized with 210 points of reserve and the footer is 150 tall;
        /// ViewDidLayoutSubviews later replaces these values with its own.
        /// </summary>
        public void SetLayout()
        {
            UIEdgeInsets safeGuide = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
            if (betslip_is_collapsed)
            {
                this.View.Frame = new CGRect(0, this.View.Frame.Size.Height - bottomPadding - safeGuide.Bottom - tabBarHeight, this.View.Frame.Size.Width, 60);
            }
            else
            {
                this.View.Frame = new CGRect(0, (this.View.Frame.Size.Height - (this.View.Frame.Size.Height / 4 * 3)) - bottomPadding, this.View.Frame.Size.Width, (this.View.Frame.Size.Height / 4 * 3 - tabBarHeight - safeGuide.Bottom));
            }

            down_arrow.Frame = new CGRect(this.View.Frame.Size.Width / 2 - 15, -8, 30, 5);
            arrow.Frame = new CGRect(this.View.Frame.Size.Width - 30, 20, 20, 20);
            betslipTable.Frame = new CGRect(0, 60, this.View.Frame.Size.Width, this.View.Frame.Size.Height / 4 * 3 - 210 - tabBarHeight - safeGuide.Bottom);
            betslip_bottom_view.Frame = new CGRect(0, 60.0 + betslipTable.Frame.Height, this.View.Frame.Size.Width, 150);

            betslip_percent.Frame = new CoreGraphics.CGRect(10, 10, this.View.Frame.Size.Width / 2 - 20, 80);
            betslip_implied.Frame = new CoreGraphics.CGRect(this.View.Frame.Size.Width / 2 + 10, 10, this.View.Frame.Size.Width / 2 - 20, 80);
        }
        /// <summary>
        /// Builds the query string "deeplinkId[0]=a&amp;deeplinkId[1]=b&amp;" from the given
        /// bets. It returns null when there are no bets.
        /// </summary>
        internal static string getBetslipMarkets(List<SAOParlayMarket> bets)
        {
            string deepLink = null;
            if (bets != null && bets.Count > 0)
            {
                for (int i = 0; i < bets.Count; i++)
                {
                    SAOParlayMarket thisBet = bets[i];
                    string id = "";

                    // Side is matched case-sensitively; a null or unmatched side, or a missing
                    // metadata id, leaves an empty id and the entry becomes "deeplinkId[i]=&".
                    if (thisBet?.side != null)
                    {
                        if (thisBet.side.Equals("over"))
                        {
                            id = thisBet?.odds?.metadata?.over;
                        }
                        else if (thisBet.side.Equals("under"))
                        {
                            id = thisBet?.odds?.metadata?.under;
                        }
                        else if (thisBet.side.Equals("away"))
                        {
                            id = thisBet?.odds?.metadata?.away;
                        }
                        else if (thisBet.side.Equals("home"))
                        {
                            id = thisBet?.odds?.metadata?.home;
                        }
                    }

                    // deepLink starts as null, and concatenating null with a string yields the
                    // string, so the first entry needs no special case; every entry ends in "&".
                    deepLink = deepLink + "deeplinkId[" + i.ToString() + "]=" + id + "&";
                }
                return deepLink;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Does nothing when the slip is empty. Otherwise it logs the export with the preferred
        /// sport, builds the URL from the base, the market pairs and the partner context, logs a
        /// purchase event and hands the URL to the system.
        /// </summary>
        private void exportBetslip() {
            string urlString = "https://switchboard.example/v2/deeplink?";
            string partner = "context=sao-qs-app";
            string markets = getBetslipMarkets(PIQManager.Manager.currentBets);
            if (markets != null)
            {
                var props = new Dictionary<string, string> { { "Sport", DataManager.Manager.PreferredSport.Hashtag } };
                logEvent("ExportClicked", props);
                 // The trailing "&" from getBetslipMarkets separates the last market from the
                 // partner parameter.
                 urlString = urlString + markets + partner;
            
                var parameters = new Foundation.NSDictionary("af_content_id", "id2", "af_content_type", "betslipclick", "af_currency", "USD", "af_projected_revenue", "0.03", "af_description", "BetSlip Clicked");
                AppsFlyerXamarinBinding.AppsFlyerLib.Shared.LogEvent("af_purchase", parameters);
                UIApplication.SharedApplication.OpenUrl(NSUrl.FromString(urlString));
            }
        }
        /// <summary>
        /// The animation runs only on iOS 11 or later; on older systems only the background and
        /// arrow image change. The table is unhidden inside the animation, and the completion sets
        /// the same frame again after showing the drag handle and the shadow overlay.
        /// </summary>
        private void showBetslip()
        {
            this.View.BackgroundColor = UIColor.White;
            arrow.Image = UIImage.FromBundle("arrow_down");
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                UIEdgeInsets safeGuide = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
                var screenbounds = UIScreen.MainScreen.Bounds;
                UIView.Animate(0.25, 0, UIViewAnimationOptions.CurveEaseInOut, () =>
                {
                    betslipTable.Hidden = false;
                    // The expanded frame is derived from the view's own current height rather than
                    // the parent's, so the result depends on the frame the view has when the
                    // animation starts.
                    nfloat y = (this.View.Frame.Size.Height - (this.View.Frame.Size.Height / 4 * 3) - bottomPadding);
                    this.View.Frame = new CGRect(0, y, this.View.Frame.Size.Width, (this.View.Frame.Size.Height / 4 * 3 - tabBarHeight - safeGuide.Bottom));
                }, () =>
                {
                    down_arrow.Hidden = false;
                    shadowView.Hidden = false;
                    nfloat y = (this.View.Frame.Size.Height - (this.View.Frame.Size.Height / 4 * 3) - bottomPadding);
                    this.View.Frame = new CGRect(0, y, this.View.Frame.Size.Width, (this.View.Frame.Size.Height / 4 * 3 - tabBarHeight - safeGuide.Bottom));
                });
            }
        }

        /// <summary>
        /// Sets the count badge, then builds a new data source that receives this controller, with
        /// one list of legs per book, and assigns and reloads it. It then either shows a HUD or
        /// reloads once more on the main thread, depending on allView.Hidden.
        /// </summary>
        public void updateBetslip()
        {
            betslip_numbets.Text = PIQManager.Manager.currentBets.Count.ToString();

            SAOParlayBetSlipTableDataSource dataSource = new SAOParlayBetSlipTableDataSource(this);
            // The book is lowercased so "BookA" and "booka" share a group; bets with a null book
            // form their own group; groups keep the order in which each book first appears in
            // currentBets.
            var groups = from bet in PIQManager.Manager.currentBets group bet by bet.book?.ToLower();

            var legsByBook = from @group in groups select @group.ToList();
            dataSource.propsList = legsByBook.ToList();
            //update model
            dataSource.isBetslip = true;
            betslipTable.Source = dataSource;
            betslipTable.ReloadData();
            if (allView.Hidden == true)
            {
                this.BeginInvokeOnMainThread(() =>
                {
                    hud = PIQBetSlipView.ShowHUD(this.View, "Please Wait", "Loading");
                });
            }
            else
            {
                this.BeginInvokeOnMainThread(() =>
                {
                    this.betslipTable.ReloadData();
                });
            }
        }
        /// <summary>
        /// Shows an animated HUD on the given view, fills its title and detail labels and returns
        /// it so the caller can keep the reference.
        /// </summary>
        private static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            var hud = MTMBProgressHUD.ShowHUD(view, true);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            return hud;
        }

        public void betClicked(SAOParlayMarket thisBet, string expert_pick = "false")
        {
            // A null bet or missing odds only refreshes the view and leaves the slip unchanged.
            if (thisBet == null || thisBet.odds == null)
            {
                updateBetslip();
                return;
            }

            // The bet's book is replaced with the user's primary book before CheckBet, so the
            // membership check sees the replaced book.
            if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
            {
                thisBet.book = DataManager.Manager.userPreferenceData.primaryBook.name;
            }
            // Acts as a toggle: a bet already on the slip is removed, any other bet is logged and
            // added; both paths end in updateBetslip.
            if (PIQManager.Manager.CheckBet(thisBet))
            {
                PIQManager.Manager.RemoveBetFromBetSlip(thisBet);
            }
            else
            {
                // The event name includes the sport hashtag, and expert_pick is passed as a
                // string, "false" by default.
                var props = new Dictionary<string, string> { { "Sport", DataManager.Manager.PreferredSport.Hashtag}, { "Type", thisBet.type}, { "ExpertPick", expert_pick } };
                logEvent("BetSlip/" + DataManager.Manager.PreferredSport.Hashtag, props);
                PIQManager.Manager.AddBetToBetSlip(thisBet);
            }

            updateBetslip();
        }

        public void betslipDataChanged()
        {

        }

        /// <summary>
        /// Same loop as getBetslipMarkets, but reads odds.meta and emits a marketId and selectionId
        /// pair per bet. Each bet needs a non-null side, odds and meta, because none of them is
        /// null-checked. The market id is xid behind a fixed prefix.
        /// </summary>
        private string getFanduelMarkets()
        {
            string deepLink = null;
            if (PIQManager.Manager.currentBets != null && PIQManager.Manager.currentBets.Count > 0)
            {
                for (int i = 0; i < PIQManager.Manager.currentBets.Count; i++)
                {
                    SAOParlayMarket thisBet = PIQManager.Manager.currentBets[i];
                    string id = "";
                    if (thisBet.side.Equals("over"))
                    {
                        id = thisBet.odds.meta.over;
                    }
                    else if (thisBet.side.Equals("under"))
                    {
                        id = thisBet.odds.meta.under;
                    }
                    else if (thisBet.side.Equals("away"))
                    {
                        id = thisBet.odds.meta.away;
                    }
                    else if (thisBet.side.Equals("home"))
                    {
                        id = thisBet.odds.meta.home;
                    }

                    deepLink = deepLink + "marketId[" + i.ToString() + "]=42." + thisBet.odds.meta.xid + "&selectionId[" + i.ToString() + "]=" + id + "&";
                }
                return deepLink;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Both the animation and its completion set the collapsed frame from the view's current
        /// height. The completion unhides the table, but the 60-point frame with MasksToBounds
        /// keeps it out of sight.
        /// </summary>
        private void hideBetslip()
        {
            this.View.BackgroundColor = UIColor.Clear.FromHexString("EEF4FF", 1.0f);
            shadowView.Hidden = true;
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {

                UIEdgeInsets safeGuide = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
                var screenbounds = UIScreen.MainScreen.Bounds;
                UIView.Animate(0.25, 0, UIViewAnimationOptions.CurveEaseInOut, () =>
                {
                    this.View.Frame = new CGRect(0, (this.View.Frame.Size.Height - bottomPadding - safeGuide.Bottom - tabBarHeight), this.View.Frame.Size.Width, 60);
                }, () =>
                {
                    betslipTable.Hidden = false;
                    down_arrow.Hidden = false;
                    this.View.Frame = new CGRect(0, (this.View.Frame.Size.Height - bottomPadding - safeGuide.Bottom - tabBarHeight), this.View.Frame.Size.Width, 60);
                    shadowView.Hidden = true;

                });
            }
        }

        /// <summary>
        /// Returns an image of the main screen's current contents.
        /// </summary>
        private UIImage takeScreenshot()
        {
            return UIScreen.MainScreen.Capture();
        }

        /// <summary>
        /// Sends the event and its properties to App Center but only the event name to Firebase; it
        /// is virtual so subclasses can send events elsewhere.
        /// </summary>
        public virtual void logEvent(string this_event, Dictionary<string, string> keyValues = null)
        {
            Analytics.TrackEvent(this_event, keyValues);
            Firebase.Analytics.Analytics.LogEvent(this_event, null);
        }

        /// <summary>
        /// Builds a translucent 300-point overlay, hidden at first, with a full-size button that
        /// toggles the sheet like the header does. The overlay is attached only when a parent
        /// exists, so this has to run after the controller is added to its parent.
        /// </summary>
        public void SetupShadow()
        {
            shadowView.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 100);
            shadowView.Frame = new CGRect(0, 0, this.View.Frame.Width, 300);
            shadowView.Hidden = true;

            //Close button
            var cancelButton = new UIButton();
            this.shadowView.AddSubview(cancelButton);
            cancelButton.Frame = new CGRect(0, 0, this.View.Frame.Width, 300);
            cancelButton.TouchUpInside += (sender, e) =>
            {
                this.betslip_is_collapsed = !this.betslip_is_collapsed;
                if (this.betslip_is_collapsed)
                {
                    hideBetslip();
                }
                else
                {
                    showBetslip();
                }
            };

            cancelButton.TouchDragExit += (sender, e) =>
            {
                this.betslip_is_collapsed = !this.betslip_is_collapsed;
                if (this.betslip_is_collapsed)
                {
                    hideBetslip();
                }
                else
                {
                    showBetslip();
                }
            };


            if (this.ParentViewController is not null) 
            {
                this.ParentViewController.View.Add(shadowView);
            }
        }
    }
}
