/*
 * Builds the settings-style "More" screen. MoreViewController lays out a header, a back button and
 * a logo above a table. Each time it appears, it rebuilds one section of MoreTabContainer rows and
 * installs a new MoreTableDataSource. The data source draws each row through MoreTableViewCell. On
 * selection it presents the row's controller, or, for three rows matched by display name, opens
 * the system subscriptions page, restores StoreKit purchases or asks to confirm account deletion.
 * It keeps a reference to the controller so it can present from it.
 */
using System;
using System.Collections.Generic;
using UIKit;
using CoreGraphics;
using Foundation;
using Newtonsoft.Json;
using StoreKit;
using System.Linq;

namespace VelriDor
{
    /// <summary>
    /// Row cell with a fixed 44-point layout: a 24-point icon inset 10 from the left, the title
    /// starting at x 44, a chevron at the right edge and a hairline placed by the data source.
    /// Subviews are created once here and only repositioned in UpdateCell, so a reused cell keeps
    /// its views.
    /// </summary>
    public class MoreTableViewCell : UITableViewCell
    {
        public UILabel name;
        public UILabel description;
        public UIView line;
        public UIImageView icon;
        public UIImageView arrow;
        public float cellHeight = 320;
        public MoreTableDataSource dataSource;

        public MoreTableViewCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            name = new UILabel();
            name.Text = "";
            name.TextAlignment = UITextAlignment.Left;
            name.TextColor = UIColor.Black;
            name.Font = UIFont.BoldSystemFontOfSize(16);
            name.Lines = 1;

            description = new UILabel();
            description.Text = "";
            description.TextAlignment = UITextAlignment.Left;
            description.TextColor = UIColor.Black;
            description.Font = UIFont.SystemFontOfSize(14);
            description.Lines = 0;
            line = new UIView();
            line.BackgroundColor = UIColor.LightGray;

            icon = new UIImageView();

            arrow = new UIImageView();
            arrow.Image = UIImage.FromBundle("icn-arw-right2").ImageWithRenderingMode(UIImageRenderingMode.AlwaysOriginal);

            this.ContentView.BackgroundColor = UIColor.White;
            this.ContentView.AddSubviews(new UIView[] { description, name, line, icon,arrow });
        }

        /// <summary>
        /// Sets the title and icon and recomputes frames from the table's current width, so rows
        /// follow the table's size. For a 375-point-wide table the title spans x 44 to 375 (331
        /// wide) and the 18-point chevron sits at x 347, leaving a 10-point right margin.
        /// </summary>
        public void UpdateCell(string item, int row, UITableView table, string iconName)
        {
            name.Text = item;

            name.Frame = new CGRect(44, 0, table.Frame.Size.Width - 44, 44);
            icon.Frame = new CGRect(10, 10, 24, 24);
            // AlwaysTemplate drops the image's own colours and draws it in the view's tint colour;
            // iconName must name a bundled image asset.
            icon.Image = UIImage.FromBundle(iconName).ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);

            arrow.Frame = new CGRect(table.Frame.Size.Width - (nfloat)28, 13, 18, 18);
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }

    /// <summary>
    /// Describes one menu row: its label, the bundled icon name passed to UpdateCell, and the
    /// controller to present on tap. The view may be null for rows that RowSelected handles by name
    /// instead of presenting.
    /// </summary>
    public class MoreTabContainer
    {
        public string name = "";
        public string icon = "";
        public UIViewController view = new UIViewController();

        public MoreTabContainer(string myname,string myicon,UIViewController myview)
        {
            name = myname;
            icon = myicon;
            view = myview;
        }
    }

    public class MoreViewController : RGViewController
    {
        MoreTableDataSource tableData;
        UIButton back = new UIButton();
        UITableView moreTable = new UITableView();
        UIView header = new UIView();
        UIImageView logoView = new UIImageView();
        SAOPicksFavoritesNotificationsView pushview = new SAOPicksFavoritesNotificationsView();
        public MoreViewController() : base()
        {

        }


        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        /// <summary>
        /// On iOS 11 and later, replaces the ViewDidLoad frames with ones offset by the first
        /// window's safe-area insets; earlier versions keep the ViewDidLoad frames. The table
        /// starts below the 50-point header and leaves 50 points at the bottom: with height 812,
        /// top inset 44 and bottom inset 34, it sits at y 94 and is 812 − 50 − 44 − 34 − 50 = 634
        /// tall.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            this.EdgesForExtendedLayout = UIRectEdge.None;
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0)) {
                var safeArea = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 50 + safeArea.Top);
                logoView.Frame = new CGRect(View.Frame.Size.Width / 2 - 125, safeArea.Top, 250, 40);
                back.Frame = new CGRect(10, 0 + safeArea.Top, 100, 40);
                moreTable.Frame = new CGRect(0, 0 + safeArea.Top + 50, View.Frame.Size.Width,  View.Frame.Size.Height - 50 - safeArea.Top - safeArea.Bottom - 50);
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // These frames put the bar content at y 20 inside a 70-point header, with the table
            // 120 points shorter than the view; ViewDidLayoutSubviews replaces them on iOS 11 and
            // later.
            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 70);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            this.View.AddSubview(header);

            back.Frame = new CGRect(5, 20, 100, 40);
            back.SetTitle("Back", UIControlState.Normal);
            back.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            back.SetTitleColor(UIColor.White, UIControlState.Normal);
            back.TouchUpInside += delegate
            {
                this.DismissModalViewController(true);
            };
            this.View.AddSubview(back);


            logoView.Frame = new CGRect(View.Frame.Size.Width / 2 - 125, 20, 250, 40);
            logoView.Image = UIImage.FromBundle("everybet_header");
            this.View.AddSubview(logoView);

            this.View.BackgroundColor = UIColor.FromRGB(0.96f, 0.96f, 0.96f);

            moreTable.BackgroundColor = UIColor.Clear;
            moreTable.Frame = new CGRect(0, 70, View.Frame.Size.Width, View.Frame.Size.Height - 120);

            this.View.AddSubview(moreTable);
        }

        /// <summary>
        /// Rebuilds the whole menu and new row controllers on every appearance, so the Login/Logout
        /// label reflects the user state after returning from a presented screen. The order of the
        /// Add calls below is the on-screen order.
        /// </summary>
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            AppHelper.LogEvent("moreview", "moreview");
            
            List<List<MoreTabContainer>> moreList = new List<List<MoreTabContainer>>();
            List<MoreTabContainer> section1 = new List<MoreTabContainer>();

            var toos = new MoreTabContainer("Terms of Service", "icn-info2", new SAOPrivacyView("https://legal.example/posts/privacy-policy?key=YOUR_KEY"));
            var privacy = new MoreTabContainer("Privacy Policy", "icn-info2", new SAOPrivacyView("https://legal.example/posts/privacy-policy?key=YOUR_KEY"));
            var support = new MoreTabContainer("Support/Feedback", "icn-info2", new SAOWebViewPage("https://support.example/hc/en-us/requests/new"));
            var account = new MoreTabContainer("Account Preferences", "player_portrait_dark", new AccountViewController());
            var pushSettings = new MoreTabContainer("Notification Settings", "ic_gear", pushview);
            MoreTabContainer signout;
            var location = new MoreTabContainer("Location", "ic_gear", new LocationSettingsViewController());
            var books = new MoreTabContainer("Primary Book", "ic_gear", new BookSettingsViewController(true));
            var altBooks = new MoreTabContainer("Alternate Books", "ic_gear", new BookSettingsViewController(false));
            var rg = new MoreTabContainer("Responsible Gaming", "icn-info2", new SAOWebViewPage("https://responsiblegambling.org/"));
            var favsettings = new MoreTabContainer("Favorite Teams", "ic_gear", new FavoriteTeamsViewController());
            // A null DataManager user shows "Login"; both labels present a LoginViewController.
            if(DataManager.Manager.thisUser == null){
                signout = new MoreTabContainer("Login", "ic_unlock", new LoginViewController());
            }else{
                signout = new MoreTabContainer("Logout", "ic_unlock", new LoginViewController());
            }

            // These rows carry no controller: RowSelected recognises them by exact label text, so
            // renaming one here needs the matching string changed there.
            var manageSubs = new MoreTabContainer("Manage Subscriptions", "premium_tab", null);
            var restoreSubs = new MoreTabContainer("Restore Subscriptions", "premium_tab", null);
            var deleteAccount = new MoreTabContainer("Delete Account", "icn-info2", null);

            section1.Add(signout);
            section1.Add(account);
            section1.Add(books);
            section1.Add(altBooks);
            section1.Add(location);
            section1.Add(favsettings);
            section1.Add(privacy);
            section1.Add(toos);
            section1.Add(rg);
            section1.Add(support);
            section1.Add(manageSubs);
            section1.Add(restoreSubs);
            section1.Add(pushSettings);
            section1.Add(deleteAccount);

            moreList.Add(section1);
            // One header title per list in moreList; NumberOfSections counts titles and
            // RowsInSection indexes moreList with the same section number, so both lists must stay
            // the same length.
            List<string> sectionList = new List<string>();
            sectionList.Add("MORE");

            tableData = new MoreTableDataSource();
            tableData.moreList = moreList;
            tableData.sectionList = sectionList;
            tableData.controller = this;
            // Assigning Source replaces the data source from any earlier appearance, and
            // ReloadData redraws with the new rows.
            moreTable.Source = tableData;
            moreTable.ReloadData();
        }
    }

    /// <summary>
    /// Feeds the More table from moreList (rows per section) and sectionList (header titles) and
    /// presents through controller, which must be set before a row is tapped.
    /// </summary>
    public class MoreTableDataSource : UITableViewSource
    {
        public MoreViewController controller;
        public List<List<MoreTabContainer>> moreList = new List<List<MoreTabContainer>>();
        public List<string> sectionList = new List<string>();

        public MoreTableDataSource()
        {

        }

        /// <summary>
        /// Builds a fresh 40-point header each call, matching GetHeightForHeader, with the section
        /// title and a half-point grey line at y 39.5 along its bottom edge.
        /// </summary>
        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            UIView view = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, 40))
            {
                BackgroundColor = UIColor.FromRGB(0.96f, 0.96f, 0.96f)
            };
            UILabel headerLabel = new UILabel(new CGRect(10, 10, tableView.Frame.Size.Width - 10, 30));

            headerLabel.Text = sectionList[(int)section];
            headerLabel.TextColor = UIColor.LightGray;
            headerLabel.Font = UIFont.BoldSystemFontOfSize(14);
            view.AddSubview(headerLabel);
            UIView headerLineView = new UIView();
            headerLineView.Frame = new CGRect(0, 39.5, tableView.Frame.Size.Width, 0.5);
            headerLineView.BackgroundColor = UIColor.LightGray;
            view.AddSubview(headerLineView);

            return view;
        }

        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            return 40;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return moreList[(int)section].Count;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return sectionList.Count;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var cellIdentifier = new NSString("MoreTableViewCell");
            var cell = tableView.DequeueReusableCell(cellIdentifier) as MoreTableViewCell;
            if(cell == null)
            {
                cell = new MoreTableViewCell(cellIdentifier);
            }
            cell.dataSource = this;
            cell.UpdateCell(moreList[indexPath.Section][indexPath.Row].name, indexPath.Row, tableView, moreList[indexPath.Section][indexPath.Row].icon);

            // The table's own separators are turned off so only the cell's line view shows. Inner
            // rows indent it by 44 points to align with the title, and the last row's line runs
            // full width to close the section.
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            if (indexPath.Row != moreList[indexPath.Section].Count - 1)
            {
                cell.line.Frame = new CGRect((double)44, 43.5, (double)(tableView.Frame.Size.Width - 44), 0.5);
            }
            else
            {
                cell.line.Frame = new CGRect(0, 43.5, (double)tableView.Frame.Size.Width, 0.5);
            }
            
            return cell;
        }

        /// <summary>
        /// Chooses the action by comparing the row's label text: three labels trigger built-in
        /// actions, and any other row presents its container's controller modally from controller.
        /// </summary>
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            if(moreList[indexPath.Section][indexPath.Row].name.Equals("Manage Subscriptions"))
            {
                UIApplication.SharedApplication.OpenUrl(new NSUrl("https://apps.apple.com/account/subscriptions"));
            }else if(moreList[indexPath.Section][indexPath.Row].name.Equals("Restore Subscriptions"))
            {
                // Asks StoreKit to replay completed purchases; results arrive asynchronously to
                // observers registered on the default payment queue.
                SKPaymentQueue.DefaultQueue.RestoreCompletedTransactions();
            }else if (moreList[indexPath.Section][indexPath.Row].name.Equals("Delete Account"))
            {
                UIAlertController actionSheetAlert = UIAlertController.Create("Delete Account", "Are you sure you want to delete your account?", UIAlertControllerStyle.Alert);
                // Confirming only opens a web request page outside the app; this code changes no
                // account data.
                actionSheetAlert.AddAction(UIAlertAction.Create("Delete", UIAlertActionStyle.Default, (alert) => UIApplication.SharedApplication.OpenUrl(new NSUrl("https://help.example/hc/en-us/requests/new"))));
                actionSheetAlert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, (alert) => Console.WriteLine("Cancel was clicked")));

                controller.PresentViewController(actionSheetAlert, true, null);
            }
            else
            {
                controller.PresentViewController(moreList[indexPath.Section][indexPath.Row].view,true,null);
            }
            // Deselects so the row does not stay highlighted; the empty BeginUpdates/EndUpdates
            // pair makes the table re-query row heights and relayout without reloading cells.
            tableView.DeselectRow(indexPath, false);
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            tableView.BeginUpdates();
            tableView.EndUpdates();
        }


        /// <summary>
        /// Matches the 44-point frames in MoreTableViewCell and the line at y 43.5 in GetCell.
        /// </summary>
        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            return 44f;
        }
    }


}
