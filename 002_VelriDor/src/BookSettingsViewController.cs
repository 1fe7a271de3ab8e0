/*
 * Lets the user pick sportsbooks from DataManager.Manager.allBooksList, in either primary or
 * alternate mode. The constructor flag chooses the title and description and is passed to
 * SAOBooksTableDataSource, which supplies the rows. The flag must be set through the constructor
 * before the view loads, because the list and the flag are read once in ViewDidLoad. This
 * controller does not reload the table afterwards.
 */
using System.Linq;

using Foundation;
using UIKit;
using JallaTra.Core.Models;
using JallaTra.Core.Data;
using CoreGraphics;

using CoreAnimation;
using VelriDor;
using Newtonsoft.Json;

namespace VelriDor
{
    public class BookSettingsViewController : RGViewController
    {
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };
        private UIActivityIndicatorView hud;
        private SAOBooksTableDataSource dataSource;
        private UIView header = new UIView();
        private UIButton back = new UIButton();
        public UITableView booksTable = new UITableView();
        /// <summary>
        /// True shows the single main sportsbook wording; false shows the alternate sportsbooks
        /// wording. The default constructor argument keeps it true.
        /// </summary>
        private bool isPrimary = true;
        private UILabel titleLabel = new UILabel();
        private UILabel descriptionLabel = new UILabel();
        public BookSettingsViewController(bool primary = true)
        {
            isPrimary = primary;
        }

        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        public override void ViewDidAppear(bool animated){
            base.ViewDidAppear(animated);
            AppHelper.LogEvent("preferences","preferences",null,null);
        }

        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            EdgesForExtendedLayout = UIRectEdge.None;
            // On iOS 11 and later, everything below the header shifts by the top safe-area inset:
            // the title at inset+60, the description at inset+120, and the table from inset+180
            // down to the bottom inset. With a 44-point top inset, the table starts at 224.
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                var safeArea = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 50 + safeArea.Top);
                back.Frame = new CGRect(10, safeArea.Top, 100, 40);
                booksTable.Frame = new CGRect(0, safeArea.Top + 180, View.Frame.Size.Width, View.Frame.Size.Height - 180 - safeArea.Bottom - safeArea.Top);
                titleLabel.Frame = new CGRect(20,safeArea.Top + 60,View.Frame.Size.Width-40,60);
                descriptionLabel.Frame = new CGRect(20,safeArea.Top + 120,View.Frame.Size.Width - 40,60);
            }
        }

        private static UIActivityIndicatorView ShowHUD(UIView view, string title, string message)
        {
            return new UIActivityIndicatorView();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 70);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);

            View.BackgroundColor = UIColor.White;

            back.Frame = new CGRect(5, 20, 40, 40);
            back.SetTitle("Back", UIControlState.Normal);
            back.SetTitleColor(UIColor.White, UIControlState.Normal);
            back.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            back.TouchUpInside += (sender, e) =>
            {
                DismissModalViewController(true);
            };
            View.AddSubview(back);

            // getLabel returns new labels that replace the field instances, so these are the ones
            // added to the view and laid out later.
            titleLabel = AppHelper.getLabel(UIFont.SystemFontOfSize(24, UIFontWeight.Bold), "Primary Sportsbook", UITextAlignment.Center, UIColor.Black, 0);
            View.AddSubview(titleLabel);
            descriptionLabel = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Regular), "Select the main sportsbook you use.", UITextAlignment.Center, UIColor.Gray, 0);
            descriptionLabel.LineBreakMode = UILineBreakMode.WordWrap;
            View.AddSubview(descriptionLabel);
            // Only the text changes for alternate mode; the layout is the same for both.
            if (!isPrimary)
            {
                titleLabel.Text = "Alternate Sportsbooks";
                descriptionLabel.Text = "Select the other sportsbooks you use.";
            }

            booksTable.Frame = new CGRect(0, 200, View.Frame.Size.Width, View.Frame.Size.Height - 200);
            View.AddSubview(booksTable);

            
            // The table source receives the shared book list and the mode flag;
            // SAOBooksTableDataSource decides how rows are built from them.
            dataSource = new SAOBooksTableDataSource(DataManager.Manager.allBooksList,isPrimary);
            booksTable.Source = dataSource;
            booksTable.ReloadData();
            
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
        }
    }
}
