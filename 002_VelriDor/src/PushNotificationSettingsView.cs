/*
 * Builds a modal screen where the user turns push notification topics on and off, one topic per
 * premium sport. ViewDidLoad lays out a header, back button, one tab button and a table, then
 * builds one category of topics from DataManager and hands it to PushCategoryTableDataSource,
 * which renders a section per category and a PushNotificationTableCell per topic. Each cell's
 * switch starts on when PushManager reports a subscription. Flipping it subscribes or unsubscribes
 * in the background, then on the main thread records the outcome in settings, sets the switch to
 * match and hides a progress HUD. ViewDidLayoutSubviews re-places views below the safe area.
 */
using System;
using Foundation;
using UIKit;
using Newtonsoft.Json;
using CoreGraphics;
using System.Collections.Generic;
using JallaTra.Core.Push;
using System.Linq;
using JallaTra.Core.Models;
using JallaTra.Core.Data;

namespace VelriDor
{

    /// <summary>
    /// Pairs a name with a list of offer messages.
    /// </summary>
    public class PushDayList
    {
        public string name { get; set; }
        public List<OfferMessage> list { get; set; }
    }

    /// <summary>
    /// Most views are created as field initializers so that both ViewDidLoad and
    /// ViewDidLayoutSubviews can reach them. alertsTable and alertsDatasource are only assigned in
    /// ViewDidLoad, and ViewDidLayoutSubviews dereferences alertsTable on iOS 11 and later.
    /// </summary>
    public class PushNotificationSettingsView : RGViewController
    {
        UITableViewSource categoryDataSource;
        UIView header = new UIView();
        UIButton closeButton = new UIButton();
        UILabel headerLabel = new UILabel();
        UILabel topLabel = new UILabel();
        List<PushTopic> subTopics = new List<PushTopic>();
        UITableView alertsTable;
        UITableView contentTable;
        UITableView locationTable;
        UIButton alertsButton = new UIButton();
        PushCategoryTableDataSource alertsDatasource;
        UIButton contentButton = new UIButton();
        /// <summary>
        /// Index of the selected tab. On iOS 11 and later ViewDidLayoutSubviews maps 0, 1 and 2 to
        /// the left, middle and right third of the width.
        /// </summary>
        int currentTab = 0;
        UIButton locationButton = new UIButton();
        /// <summary>
        /// Two-point underline that marks the selected tab; its x position follows currentTab.
        /// </summary>
        UIView tabSelect = new UIView();
        UIView contentAlertsView = new UIView();
        /// <summary>
        /// Root model for the alerts table; it is rebuilt on every ViewDidLoad and shared by
        /// reference with the data source.
        /// </summary>
        private PushCategoryObject myObject;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            View.BackgroundColor = UIColor.White;
            // These frames are final before iOS 11, where ViewDidLayoutSubviews moves only
            // tabSelect; on iOS 11 and later most of them are replaced there.
            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 200);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);

            closeButton.Frame = new CGRect(10, 20, 100, 50);
            closeButton.SetTitle("Back", UIControlState.Normal);
            closeButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            closeButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            closeButton.TouchUpInside += (sender, e) =>
            {
                // Closes the screen, which relies on it having been presented modally.
                this.DismissModalViewController(true);
            };
            View.AddSubview(closeButton);

            // Tab stuff
            tabSelect.BackgroundColor = Constants.Color.SAOLightAccent;
            // The underline starts under the left tab at a third of the width; before iOS 11
            // ViewDidLayoutSubviews resizes it to half.
            tabSelect.Frame = new CGRect(0, 198, View.Frame.Size.Width / 3, 2);
            View.AddSubview(tabSelect);



            // Half the width here, a third on iOS 11 and later: for a 375-point view that is 187.5
            // here and 125 after layout.
            alertsButton.Frame = new CGRect(0, 150, View.Frame.Size.Width / 2, 50);
            alertsButton.SetTitle("Premium Alerts", UIControlState.Normal);
            alertsButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
            alertsButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);           
            // Tapping this tab hides contentAlertsView and locationTable; locationTable is null
            // unless created elsewhere, so it is only hidden once it has been set.
            alertsButton.TouchUpInside += (sender, e) =>
            {

                // Selecting this tab shows alertsTable, hides the content view and highlights only
                // this button's title.
                currentTab = 0;
                contentAlertsView.Hidden = true;
                alertsTable.Hidden = false;
                if (locationTable != null) locationTable.Hidden = true;
                locationButton.SetTitleColor(UIColor.White, UIControlState.Normal);
                alertsButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
                contentButton.SetTitleColor(UIColor.White, UIControlState.Normal);

                if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
                {
                    // Takes insets from the application's first window rather than this view;
                    // First() throws InvalidOperationException if there are no windows.
                    UIEdgeInsets insets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;


                    // The header is 180 plus the top inset tall, so y = top + 178 puts the 2-point
                    // line in its last two points. With a 44-point inset that is y 222 against a
                    // header bottom of 224.
                    tabSelect.Frame = new CGRect(0, insets.Top + 178, View.Frame.Size.Width / 3, 2);
                }
                else {
                    // Before iOS 11 the header is 200 tall, so y 198 is its bottom two points.
                    tabSelect.Frame = new CGRect(0, 198, View.Frame.Size.Width / 3, 2);
                }


            };
            View.AddSubview(alertsButton);


            topLabel.Font = UIFont.SystemFontOfSize(15);
            topLabel.TextColor = UIColor.White;
            topLabel.Text = "Notifications are available for when premium picks are posted. You can update your settings below.";
            // Zero lines lets the text wrap across the 80-point-high frame.
            topLabel.Lines = 0;
            topLabel.Frame = new CGRect(5, 70, View.Frame.Size.Width - 10, 80);
            View.AddSubview(topLabel);

            headerLabel.Text = "Notification Settings";
            headerLabel.TextAlignment = UITextAlignment.Center;
            headerLabel.Lines = 0;
            headerLabel.Frame = new CGRect(5, 20, View.Frame.Size.Width - 10, 50);
            headerLabel.TextColor = UIColor.White;
            View.AddSubview(headerLabel);


            // Alerts Table
            alertsTable = new UITableView();
            // Fills the view below y = 180; on iOS 11 and later ViewDidLayoutSubviews moves it
            // down by the top inset.
            alertsTable.Frame = new CGRect(0, 180, View.Frame.Size.Width, View.Frame.Size.Height - 180);

            View.AddSubview(alertsTable);

            myObject = new PushCategoryObject();
            myObject.categories = new List<PushCategory>();

            var pushCategory = new PushCategory();
            pushCategory.topics = new List<PushTopic>();
            pushCategory.title = "SAO Pick Alerts";


            // Each premium sport becomes one topic. A hashtag of "NFL" gives identifier
            // "alerts-sao-picks-nfl" and title "NFL Picks". An empty sports list leaves a category
            // with a header and no rows.
            foreach (var sport in DataManager.Manager.SAOPremiumSports) 
            {
                PushTopic pushTopic = new PushTopic("alerts-sao-picks-" + sport.Hashtag.ToLower(), sport.Hashtag + " Picks");
                pushCategory.topics.Add(pushTopic);
            }
            myObject.categories.Add(pushCategory);

            // The data source keeps this controller so each cell can show its progress HUD over
            // this view.
            alertsDatasource = new PushCategoryTableDataSource(myObject, this);

            alertsTable.Source = alertsDatasource;
            alertsTable.ReloadData();
        }

        /// <summary>
        /// On iOS 11 and later every view is pushed down by the top inset. The table's height also
        /// drops by both insets: for an 812-point view with insets 44 and 34, the table starts at y
        /// 224 and is 554 tall.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();


            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                UIEdgeInsets insets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;

                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 180 + insets.Top);
                closeButton.Frame = new CGRect(10, insets.Top, 100, 50);
                headerLabel.Frame = new CGRect(5, insets.Top, View.Frame.Size.Width - 10, 50);
                topLabel.Frame = new CGRect(5, insets.Top + 50, View.Frame.Size.Width - 10, 80);
                alertsButton.Frame = new CGRect(0, insets.Top + 130, View.Frame.Size.Width / 3, 50);
                alertsTable.Frame = new CGRect(0, insets.Top + 180, View.Frame.Size.Width, View.Frame.Size.Height - 180 - insets.Top - insets.Bottom);

                if (currentTab == 0)
                {
                    tabSelect.Frame = new CGRect(0, insets.Top + 178, View.Frame.Size.Width / 3, 2);
                }
                else if (currentTab == 1)
                {
                    // Tab 1 starts a third of the way across: x 125 on a 375-point view; tab 2
                    // below starts at 250.
                    tabSelect.Frame = new CGRect(View.Frame.Size.Width / 3, insets.Top + 178, View.Frame.Size.Width / 3, 2);
                }
                else if (currentTab == 2)
                {
                    tabSelect.Frame = new CGRect((View.Frame.Size.Width / 3) * 2, insets.Top + 178, View.Frame.Size.Width / 3, 2);
                }
            }
            else
            {

                // Before iOS 11 only the underline moves, and only between halves: tab 0 is on the
                // left and any other value is on the right.
                if (currentTab == 0)
                {
                    tabSelect.Frame = new CGRect(0, 198, View.Frame.Size.Width / 2, 2);
                }
                else
                {
                    tabSelect.Frame = new CGRect(View.Frame.Size.Width / 2, 198, View.Frame.Size.Width / 2, 2);
                }
            }
            
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // Logs an analytics event every time the screen appears, not only on first load.
            AppHelper.LogEvent("notifications", "notifications", null, null);
        }

        /// <summary>
        /// Shows an animated HUD over the given view with a title and detail text. It removes
        /// itself from its superview once hidden, so repeated HUDs do not pile up.
        /// </summary>
        static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {

            var hud = MTMBProgressHUD.ShowHUD(view, true, null);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            hud.DidHide += (sender, e) => {
                hud.RemoveFromSuperview();
            };
            return hud;
        }

        /// <summary>
        /// Json.NET settings that write property names in camelCase.
        /// </summary>
        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings()
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };



    }

    /// <summary>
    /// Maps a PushCategoryObject onto the table: one section per category and one row per topic. It
    /// assumes the categories list and each topics list are non-null.
    /// </summary>
    public class PushCategoryTableDataSource : UITableViewSource
    {
        public UIViewController controller;
        /// <summary>
        /// The constructor replaces this initial value with the passed-in object, so both share one
        /// model.
        /// </summary>
        public PushCategoryObject root = new PushCategoryObject();
        public PushCategoryTableDataSource(PushCategoryObject pushCategory, UIViewController view)
        {
            root = pushCategory;
            controller = view;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            // Indexes categories by section number, so the section count and the categories list
            // must stay in step, or this throws.
            return root.categories[(int)section].topics.Count;
        }

        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            // Builds a fresh 40-point header view per call, matching GetHeightForHeader.
            UIView sectionHeaderView = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, 40));
            sectionHeaderView.BackgroundColor = UIColor.FromRGB(230, 230, 230);

            var headerLabel = new UILabel(new CGRect(15, 0, tableView.Frame.Size.Width - 20, 40));
            headerLabel.Text = root.categories[(int)section].title;
            headerLabel.TextColor = UIColor.DarkText;
            headerLabel.Font = UIFont.SystemFontOfSize(15f, UIFontWeight.Bold);

            // A half-point line at y 39.5 sits on the bottom edge of the 40-point header.
            UIView line = new UIView(new CGRect(0, 39.5, tableView.Frame.Size.Width, 0.5));
            line.BackgroundColor = UIColor.LightGray;

            // Only the first section also gets a top line, so the table opens with a line above
            // its first header.
            if (section == 0)
            {
                UIView line2 = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, 0.5));
                line2.BackgroundColor = UIColor.LightGray;
                sectionHeaderView.AddSubview(line2);
            }


            sectionHeaderView.AddSubview(line);
            sectionHeaderView.AddSubview(headerLabel);
            
            return sectionHeaderView;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return root.categories.Count;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            NSString cellId = new NSString("PushNotificationTableCell");
            // If no cell is queued under this id, or the queued cell is another type, `as` yields
            // null and a new cell is made.
            var cell = tableView.DequeueReusableCell(cellId) as PushNotificationTableCell;

            if (cell == null)
            {

                cell = new PushNotificationTableCell(cellId);

            }



            // UpdateCell binds the topic and sets the switch from the current subscription each
            // time a cell is reused.
            cell.UpdateCell(root.categories[indexPath.Section].topics[indexPath.Row]);
            cell.SelectionStyle = UITableViewCellSelectionStyle.None;
            // Built-in separators are turned off on every cell request; each cell draws its own
            // bottom line instead.
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;

            // The cell needs the controller only when its switch changes, to place the HUD over
            // the controller's view.
            cell.controller = controller;

            cell.BackgroundColor = UIColor.White;

            return cell;
        }
        /// <summary>
        /// Row taps do nothing; the switch is the only control, and SelectionStyle None suppresses
        /// the highlight.
        /// </summary>
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {

        }

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            // 50 points leaves room for the 30-point label and switch placed at y 10 in
            // LayoutSubviews.
            return 50;
        }
        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            return 40;
        }
    }


    /// <summary>
    /// One row with a title, an on/off switch and a bottom hairline. thisTopic and controller must
    /// be set, by UpdateCell and the data source, before the switch is toggled.
    /// </summary>
    public class PushNotificationTableCell : UITableViewCell
    {
        public UIView line;
        public UILabel topic_name;
        public UISwitch subscribe_switch;
        public PushTopic thisTopic;
        public UIViewController controller;
        /// <summary>
        /// Each cell creates its own SettingsManager and stores one nullable bool per topic
        /// identifier.
        /// </summary>
        protected readonly ISettingsManager SettingsManager = new SettingsManager();


        public PushNotificationTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {



            topic_name = new UILabel();
            topic_name.Text = "";

            topic_name.TextAlignment = UITextAlignment.Left;
            topic_name.TextColor = UIColor.DarkText;
            topic_name.Font = UIFont.SystemFontOfSize(14f, UIFontWeight.Semibold);
            topic_name.Lines = 1;
            line = new UIView();
            line.BackgroundColor = UIColor.LightGray;
            subscribe_switch = new UISwitch();
            subscribe_switch.OnTintColor = Constants.Color.SAOLightAccent;
            // UIKit raises ValueChanged only for user changes, so the SetState calls in the
            // callbacks do not re-enter updateSubscription.
            subscribe_switch.ValueChanged += (sender, e) =>
            {
                updateSubscription();
            };

            ContentView.AddSubviews(new UIView[] { topic_name, line, subscribe_switch});


        }

        /// <summary>
        /// The switch is on exactly when PushManager returns a subscription for the topic; a null
        /// result shows it off.
        /// </summary>
        public void UpdateCell(PushTopic pushTopic)
        {
            thisTopic = pushTopic;
            var pushManager = PushManager.Manager;

            topic_name.Text = pushTopic.Title;
            var subscription = pushManager.GetSubscriptionForTopic(pushTopic);

            // Any non-null subscription counts as subscribed.
            bool isSubscribed = subscription != null;


            subscribe_switch.On = isSubscribed;

        }

        static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {

            var hud = MTMBProgressHUD.ShowHUD(view, true, null);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            hud.DidHide += (sender, e) => {
                hud.RemoveFromSuperview();
            };
            return hud;
        }

        /// <summary>
        /// The new switch position decides whether to subscribe or unsubscribe. The existing
        /// subscription only chooses the HUD wording, for example "Subscribing to NFL Picks" when
        /// none exists.
        /// </summary>
        void updateSubscription()
        {
            var pushManager = PushManager.Manager;
            var subscription = pushManager.GetSubscriptionForTopic(thisTopic);

            // The message depends on the stored subscription, not on the switch, so the two can
            // disagree if they were out of step.
            string action = subscription != null ? "Unsubscribing from" : "Subscribing to";
            string preMessage = string.Format("{0} {1}", action, thisTopic.Title);

            var hud = ShowHUD(controller.View, "Please Wait", preMessage);

            if (subscribe_switch.On == true)
            {

                List<NSString> keys = new List<NSString>();
                {
                    List<NSString> values = new List<NSString>();
                    keys.Add(new NSString("topic"));
                    values.Add(new NSString(thisTopic.Identifier));
                    


                    // Passes the signed-in user's result id as text, or null when no user is
                    // signed in.
                    String dataId = null;
                    if (DataManager.Manager.thisUser != null)
                    {
                        dataId = DataManager.Manager.thisUser.data.results.id.ToString();
                    }

                    // The continuation may run off the main thread, so all UI and settings work is
                    // posted back with BeginInvokeOnMainThread.
                    pushManager.SubscribeToTopic(thisTopic.Identifier, dataId, null).ContinueWith(task =>
                    {

                        // A faulted or cancelled subscribe task counts as a failed subscribe.
                        var success = !task.IsFaulted && !task.IsCanceled && task.Result;
                        // Because && stops at the first false, task.Result is read only after a
                        // normal completion, so a fault is not rethrown here.
                        this.BeginInvokeOnMainThread(() =>
                        {
                            var currentValue = SettingsManager.Read<bool?>(thisTopic.Identifier);

                            // Stores true after a successful subscribe and false after a failed
                            // one, under the topic identifier.
                            SettingsManager.Write(thisTopic.Identifier, success);
                            var newValue = SettingsManager.Read<bool?>(thisTopic.Identifier);

                            // On failure the switch snaps back to off.
                            subscribe_switch.SetState(success, true);

                            if (hud != null)
                            {
                                hud.Hide(true);
                            }

                        });

                    });
                }
            }
            else
            {
                List<NSString> keys = new List<NSString>();
                {
                    List<NSString> values = new List<NSString>();
                    keys.Add(new NSString("topic"));
                    values.Add(new NSString(thisTopic.Identifier));

                    // With no subscription there is nothing to unsubscribe, so the topic is marked
                    // off right away and the method returns before calling PushManager.
                    if (subscription == null)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            SettingsManager.Write(thisTopic.Identifier, false);
                            subscribe_switch.SetState(false, true);
                            if (hud != null)
                            {
                                hud.Hide(true);
                            }

                        });
                        return;
                    }


                    pushManager.UnsubscribeFromTopic(subscription).ContinueWith(task =>
                    {
                        var success = !task.IsFaulted && !task.IsCanceled && task.Result;
                        this.BeginInvokeOnMainThread(() =>
                        {

                            // Success stores false and leaves the switch off. Failure stores true
                            // and turns the switch back on to show the topic is still subscribed.
                            SettingsManager.Write(thisTopic.Identifier, !success);
                            subscribe_switch.SetState(!success, true);

                            if (hud != null)
                            {
                                hud.Hide(true);
                            }
                        });
                    });

                }
            }
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            // A half-point line along the bottom of the content view stands in for the disabled
            // table separators.
            line.Frame = new CGRect(0, (float)ContentView.Frame.Size.Height - 0.5, (float)ContentView.Frame.Size.Width, 0.5);
            topic_name.Frame = new CGRect(15, 10, 200, 30);
            // The switch is placed 70 points from the right edge: x 305 in a 375-point-wide
            // content view.
            subscribe_switch.Frame = new CGRect(ContentView.Frame.Size.Width - 70, 10, 80, 30);

        }

        /// <summary>
        /// Nothing extra is reset here, because UpdateCell overwrites the title, topic and switch
        /// state on every reuse.
        /// </summary>
        public override void PrepareForReuse()
        {
            base.PrepareForReuse();

        }

        /// <summary>
        /// Json.NET settings that write property names in camelCase.
        /// </summary>
        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings()
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };


    }
}
