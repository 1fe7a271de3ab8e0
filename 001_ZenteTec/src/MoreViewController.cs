/*
 * Shows the More screen: a colored header with a Back button above a one-section table of menu
 * entries. MoreViewController lays out the header, button and table. Each time it appears, it
 * rebuilds the entry list and hands it, along with itself, to a new MoreTableDataSource. The data
 * source turns each MoreTabContainer into a MoreTableViewCell. On selection, it handles three
 * entries by their exact titles and presents any other entry's view controller modally from that
 * controller. moreList and sectionList must line up, because each section index reads both.
 */
using System;
using UIKit;
using CoreGraphics;
using System.Linq;
using Foundation;
using StoreKit;
using System.Collections.Generic;
using System.Net.Mail;

namespace ZenteTec
{
    public class MoreViewController : RGViewController
    {
        UIButton back = new UIButton();

        MoreTableDataSource tableData = null;
        UITableView moreTable = new UITableView();

        UIView header = new UIView();
        UIImageView logoView = new UIImageView();

        public MoreViewController() : base()
        {
        }

        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        /// <summary>
        /// On iOS 11 and later, this replaces the fixed frames from ViewDidLoad with frames shifted
        /// down by the top safe-area inset. For example, a 44-point inset gives a 94-point header,
        /// with the Back button and table starting at y = 44 and y = 94. The table's height also
        /// subtracts the bottom inset plus another 50 points, leaving a 50-point strip below it. On
        /// earlier systems the ViewDidLoad frames remain.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            EdgesForExtendedLayout = UIRectEdge.None;

            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                // The insets come from the application's first window, not this view's window.
                // Enumerable.First throws if the application has no windows.
                UIEdgeInsets safeArea = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 50 + safeArea.Top);
                logoView.Frame = new CGRect(View.Frame.Size.Width / 2 - 125, safeArea.Top, 250, 40);
                back.Frame = new CGRect(10, safeArea.Top, 100, 40);
                moreTable.Frame = new CGRect(0, safeArea.Top + 50, View.Frame.Size.Width, View.Frame.Size.Height - 50 - safeArea.Top - safeArea.Bottom - 50);
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // This is a fixed 70-point header, with the Back button below it at y = 20.
            // ViewDidLayoutSubviews replaces these frames on iOS 11 and later.
            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 70);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);



            back.Frame = new CGRect(5, 20, 100, 40);
            back.SetTitle("Back", UIControlState.Normal);
            back.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            back.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            back.TouchUpInside += (sender, e) =>
            {
                // Dismisses this controller as a modal screen, with animation.
                DismissModalViewController(true);
            };
            View.AddSubview(back);



            View.BackgroundColor = UIColor.FromRGB(0.96f, 0.96f, 0.96f);


            moreTable.BackgroundColor = UIColor.Clear;
            // The height leaves 70 points for the header and 50 points below the table, so a
            // 568-point-tall view gets a 448-point table.
            moreTable.Frame = new CGRect(0, 70, View.Frame.Size.Width, View.Frame.Size.Height - 120);
            View.AddSubview(moreTable);
        }


        /// <summary>
        /// Rebuilds the menu on every appearance, so the Login/Logout entry always reflects the
        /// current DataManager.Manager.thisUser. Each pass creates new entry view controllers and a
        /// new data source, which replaces the table's Source before ReloadData.
        /// </summary>
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            AppHelper.LogEvent("moreview", "moreview");
            List<List<MoreTabContainer>> mainList = new List<List<MoreTabContainer>>();
            List<MoreTabContainer> moreList = new List<MoreTabContainer>();
            MoreTabContainer TOS = new MoreTabContainer("Terms of Service", "icn-info2", new PIQPrivacyView("https://content.example/posts/privacy-policy?key=YOUR_API_KEY"));
            MoreTabContainer PP = new MoreTabContainer("Privacy Policy", "icn-info2", new PIQPrivacyView("https://content.example/posts/privacy-policy?key=YOUR_API_KEY"));
            MoreTabContainer support = new MoreTabContainer("Support/Feedback", "icn-info2", new PIQWebViewPage("https://support.example/hc/en-us/requests/new"));

            MoreTabContainer logout;
            // A null user gets a Login entry and any signed-in user gets Logout. Both open a
            // LoginViewController.
            if (DataManager.Manager.thisUser == null)
                logout = new MoreTabContainer("Login", "ic_unlock", new LoginViewController());
            else
                logout = new MoreTabContainer("Logout", "ic_unlock", new LoginViewController());

            // These three entries have no view controller. MoreTableDataSource.RowSelected handles
            // them by title, so these titles must match the strings it compares.
            MoreTabContainer manageSubs = new MoreTabContainer("Manage Subscriptions", "premium_tab", null);
            MoreTabContainer restoreSubs = new MoreTabContainer("Restore Subscriptions", "premium_tab", null);
            MoreTabContainer deleteAccount = new MoreTabContainer("Delete Account", "icn-info2", null); 

            // The order of these Add calls is the row order on screen.
            moreList.Add(logout);
            moreList.Add(PP);
            moreList.Add(TOS);
            moreList.Add(support);
            moreList.Add(manageSubs);
            moreList.Add(restoreSubs);
            moreList.Add(deleteAccount);
            // The single inner list becomes section 0 and is paired with the single title "MORE"
            // in sectionList.
            mainList.Add(moreList);
            List<string> sectionList = new List<string>();
            sectionList.Add("MORE");
            tableData = new MoreTableDataSource();
            tableData.moreList = mainList;
            tableData.sectionList = sectionList;
            tableData.controller = this;
            moreTable.Source = tableData;
            moreTable.ReloadData();
        }
    }



    /// <summary>
    /// Feeds the More table: moreList[s][r] is the entry at section s, row r, and sectionList[s] is
    /// that section's header text. controller must be set before any row is selected, because it
    /// presents the alert and the entry views.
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
        /// Builds a new header on every call: gray bold text inset 10 points, plus a half-point
        /// line at y = 39.5. The line therefore ends exactly at the 40-point bottom that
        /// GetHeightForHeader reports.
        /// </summary>
        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            UIView headerview = new UIView(new CGRect(0, 0, tableView.Frame.Size.Width, 40));
            headerview.BackgroundColor = UIColor.FromRGB(0.96f, 0.96f, 0.96f);
            UILabel headerLabel = new UILabel(new CGRect(10, 10, tableView.Frame.Size.Width - 10, 30));
            headerLabel.Text = sectionList[(int)section];
            headerLabel.TextColor = UIColor.LightGray;
            headerLabel.Font = UIFont.BoldSystemFontOfSize(14);
            headerview.AddSubview(headerLabel);


            UIView line = new UIView();
            line.Frame = new CoreGraphics.CGRect(0, 39.5, tableView.Frame.Size.Width, 0.5);
            line.BackgroundColor = UIColor.LightGray;
            headerview.AddSubview(line);

            return headerview;
        }

        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            return 40;
        }
        /// <summary>
        /// Reads moreList at the section index, so moreList needs at least as many inner lists as
        /// sectionList has titles. Otherwise the indexer throws.
        /// </summary>
        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return moreList[(int)section].Count();
        }
        public override nint NumberOfSections(UITableView tableView)
        {
            return sectionList.Count;
        }
        /// <summary>
        /// Reuses a cell queued under "MoreTableViewCell" or creates a new one. It then fills the
        /// cell with the title and icon of the entry at indexPath.
        /// </summary>
        public override UITableViewCell GetCell(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            NSString cellIdentifier = new NSString("MoreTableViewCell");
            MoreTableViewCell cell = tableView.DequeueReusableCell(cellIdentifier) as MoreTableViewCell;
            if (cell == null)
                cell = new MoreTableViewCell(cellIdentifier);

            cell.dataSource = this;
            cell.UpdateCell(moreList[indexPath.Section][indexPath.Row].name, indexPath.Row, tableView, moreList[indexPath.Section][indexPath.Row].icon);

            // The table's own separators are turned off because each cell draws its own line.
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            // Rows other than the last get a separator indented 44 points to line up with the
            // title, and the last row's separator spans the full width. With seven rows, rows 0 to
            // 5 are indented and row 6 is full width. Both lines sit at y = 43.5, so they end at
            // the row's 44-point bottom.
            if (indexPath.Row != moreList[indexPath.Section].Count - 1)
            {
                cell.line.Frame = new CoreGraphics.CGRect(44, 43.5, tableView.Frame.Size.Width - 44, 0.5);
            }
            else
            {
                cell.line.Frame = new CoreGraphics.CGRect(0, 43.5, tableView.Frame.Size.Width, 0.5);
            }

            return cell;
        }
        /// <summary>
        /// Matches entries by exact, case-sensitive title. Any entry not named below has its own
        /// view controller presented modally.
        /// </summary>
        public override void RowSelected(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            if (moreList[indexPath.Section][indexPath.Row].name.Equals("Manage Subscriptions"))
            {
                // Opens the system's subscription management page outside the app.
                UIApplication.SharedApplication.OpenUrl(new NSUrl("https://apps.apple.com/account/subscriptions"));
            }
            else if (moreList[indexPath.Section][indexPath.Row].name.Equals("Restore Subscriptions"))
            {
                // StoreKit replays completed purchases to the payment queue's transaction
                // observers, so the results arrive there and not in this method.
                SKPaymentQueue.DefaultQueue.RestoreCompletedTransactions();
            }
            else if (moreList[indexPath.Section][indexPath.Row].name.Equals("Delete Account"))
            {
                UIAlertController myalert = UIAlertController.Create("Delete Account", "Are you sure you want to delete your account?", UIAlertControllerStyle.Alert);

                // Only the Delete action does anything: it opens a web page in the browser. Cancel
                // just writes to the console.
                myalert.AddAction(UIAlertAction.Create("Delete", UIAlertActionStyle.Default, (alert) =>
                {
                    UIApplication.SharedApplication.OpenUrl(new NSUrl("https://helpdesk.example/support/tickets/new"));
                }));
                myalert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, (alert) =>
                {
                    Console.WriteLine("Cancel was clicked");
                }));
                this.controller.PresentViewController(myalert, true, null);

            }
            else
                this.controller.PresentViewController(moreList[indexPath.Section][indexPath.Row].view, true, null);


            // Clears the highlight without animation. The empty BeginUpdates/EndUpdates pair makes
            // the table recompute its layout without reloading its cells.
            tableView.DeselectRow(indexPath, false);
            tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            tableView.BeginUpdates();
            tableView.EndUpdates();
        }
        public override nfloat GetHeightForRow(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            return 44;
        }

    }
}
