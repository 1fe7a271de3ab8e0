/*
 * Shows a modal screen with a colored header, a Back button that dismisses it, a title and
 * description, and a table of US states. ViewDidLoad builds the views with fixed frames and
 * attaches a data source filled from DataManager's state list. On iOS 11 and later,
 * ViewDidLayoutSubviews then replaces those frames with ones offset by the first window's
 * safe-area insets. ViewDidAppear records a "preferences" event through AppHelper each time the
 * screen appears.
 */
using System.Linq;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using UIKit;
using JallaTra.Core;
using JallaTra.Core.Models;
using Constants = VelriDor.Constants;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace VelriDor
{
    public class LocationSettingsViewController : RGViewController
    {
        UIActivityIndicatorView hud;
        UIView header = new UIView();
        UIButton back = new UIButton();
        public UITableView stateTable = new UITableView();
        SAOStatesTableDataSource dataSource;
        UILabel titleLabel = new UILabel();
        UILabel descriptionLabel = new UILabel();

        public LocationSettingsViewController()
        {
        }

        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            AppHelper.LogEvent("preferences", "preferences", null, null);
        }

        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
            // Keeps the view from extending under the bars; it is set again on every layout pass.
            EdgesForExtendedLayout = UIRectEdge.None;

            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                // First() needs at least one window and throws InvalidOperationException when the
                // collection is empty.
                var window = UIApplication.SharedApplication.Windows.First();
                UIEdgeInsets safeAreaInsets = window.SafeAreaInsets;

                // The header grows with the top inset: with a 44-point inset it is 94 points tall.
                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 50 + safeAreaInsets.Top);
                back.Frame = new CGRect(10, safeAreaInsets.Top, 100, 40);
                // The table starts 180 points below the top inset and ends at the bottom inset;
                // for a height of 812 with insets 44 and 34, y is 224 and height is 554, so it
                // ends at 778.
                stateTable.Frame = new CGRect(0, safeAreaInsets.Top + 180, View.Frame.Size.Width, View.Frame.Size.Height - 180 - safeAreaInsets.Bottom - safeAreaInsets.Top);

                titleLabel.Frame = new CGRect(20, safeAreaInsets.Top + 60, View.Frame.Size.Width - 40, 60);
                descriptionLabel.Frame = new CGRect(20, safeAreaInsets.Top + 120, View.Frame.Size.Width - 40, 60);
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // These frames apply below iOS 11; on later versions the layout pass overwrites them.
            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 70);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);

            View.BackgroundColor = UIColor.White;

            back.Frame = new CGRect(5f, 20f, 40f, 40f);
            back.SetTitle("Back", UIControlState.Normal);
            back.SetTitleColor(UIColor.White, UIControlState.Normal);
            back.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            back.TouchUpInside += (sender, e) =>
            {
                // Dismisses this modally presented controller with animation.
                DismissModalViewController(true);
            };
            View.AddSubview(back);

            titleLabel = AppHelper.getLabel(UIFont.SystemFontOfSize(24, UIFontWeight.Bold), "Personalize Your Betting Experience", UITextAlignment.Center, UIColor.Black);
            View.AddSubview(titleLabel);

            descriptionLabel = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Regular), "Select your location to stay up-to-date on the latest odds and offers available to you.", UITextAlignment.Center, UIColor.Gray);
            descriptionLabel.LineBreakMode = UILineBreakMode.WordWrap;
            View.AddSubview(descriptionLabel);

            stateTable.Frame = new CGRect(0, 200, View.Frame.Size.Width, View.Frame.Size.Height - 200);
            View.AddSubview(stateTable);

            // ToList copies the returned sequence into the list the data source takes.
            List<SAOLocation> states = DataManager.Manager.GetUsStates().ToList();
            dataSource = new SAOStatesTableDataSource(states);
            stateTable.Source = dataSource;
            // Reloads after the source is assigned so the rows come from the new data source.
            stateTable.ReloadData();
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
        }

        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        static UIActivityIndicatorView ShowHUD(UIView view, string title, string message)
        {
            return new UIActivityIndicatorView();
        }
    }
}
