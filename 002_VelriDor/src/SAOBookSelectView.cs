/*
 * Presents a dark full-screen list of the books in DataManager.Manager.allBooksList, under a
 * header with a logo and a back button that dismisses this controller. ViewDidLoad builds the
 * header, logo, button and table, assuming a 20-point status bar and a 60-point header. On iOS 11
 * and later, ViewDidLayoutSubviews repositions them using the first window's safe-area insets. The
 * table's source is an SAOBookSelectTableDataSource that keeps a reference back to this
 * controller.
 */
using Foundation;
using System.Linq;
using UIKit;
using CoreGraphics;
using JallaTra.Core.Models;

namespace VelriDor
{
    public class SAOBookSelectView : RGViewController
    {
        private UIView header = new UIView();
        private UIImageView header_logo = new UIImageView();
        private UIButton back = new UIButton();
        private UIButton picks_button = new UIButton();
        private SAOBookSelectTableDataSource tableData;
        private UITableView myTable = new UITableView();

        public SAOBookSelectView()
        {
        }

        #region InterfaceControlMethods

        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        #endregion

        #region ViewMethods

        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                // First() throws if the application has no windows. The insets come from the first
                // window, not from this view.
                UIEdgeInsets insets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;

                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, insets.Top + 50);
                // Centres a 225-point logo: on a 375-point-wide view, x = 187.5 - 112.5 = 75.
                header_logo.Frame = new CGRect((View.Frame.Size.Width / 2) - (225.0 / 2), insets.Top + 2, 225, 36.33);
                back.Frame = new CGRect(5, insets.Top, 40, 40);

                // The table fills the space between the header and the bottom inset: with height
                // 812, top 44 and bottom 34, its height is 812 - 44 - 50 - 34 = 684.
                myTable.Frame = new CGRect(0, insets.Top + 50, View.Frame.Size.Width, View.Frame.Size.Height-insets.Top-50-insets.Bottom);
            }
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            // The style is set both here and in ViewDidLoad, and also reported through
            // PreferredStatusBarStyle.
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();

            View.BackgroundColor = UIColor.Clear.FromHexString("272f3e", 1.0f);

            // These frames only hold before iOS 11. On newer systems ViewDidLayoutSubviews
            // overwrites them with safe-area-based frames.
            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 60);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);

            header_logo.Frame = new CGRect(View.Frame.Size.Width / 2 - (142 / 2), 20, 142, 40);
            header_logo.Image = UIImage.FromBundle("header_logo_2");
            View.AddSubview(header_logo);

            back.Frame = new CGRect(5, 20, 40, 40);
            back.SetImage(UIImage.FromBundle("back_arrow_white"), UIControlState.Normal);
            View.AddSubview(back);

            back.TouchUpInside += (sender, e) =>
            {
                DismissModalViewController(true);
            };

            tableData = new SAOBookSelectTableDataSource(this);
            // The data source gets a reference to the manager's list, not a copy. Later changes to
            // that list show up on the next reload.
            tableData.currentBooks = DataManager.Manager.allBooksList;
            myTable.Frame = new CGRect(0, 60, View.Frame.Size.Width, View.Frame.Size.Height - 60);
            myTable.Source = tableData;
            myTable.BackgroundColor = UIColor.Clear;
            View.AddSubview(myTable);
            myTable.ReloadData();
        }
        #endregion
    }
}
