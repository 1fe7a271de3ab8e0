/*
 * Shows a modal alerts screen where the user manages push topics for picks in each premium sport.
 * ViewDidLoad builds a header, a Back button that dismisses the screen, a title label and a table.
 * It then fills the table from one topic per premium sport plus the OneSignal user's current tags.
 * ViewDidLayoutSubviews later replaces the first frames with ones fitted to the safe area, and
 * ViewDidAppear logs an analytics event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RestSharp;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using JallaTra.Core.Push;
using UIKit;

namespace VelriDor
{
	public class SAOPicksFavoritesNotificationsView : RGViewController
	{
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };
        UITableView alertsTable;
        FavoritesPushTableDataSource alertsDatasource;
        UIView header = new UIView();
        UIButton closeButton = new UIButton();
        UILabel headerLabel = new UILabel();
        public SAOPicksFavoritesNotificationsView()
		{
		}

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.BackgroundColor = UIKit.UIColor.White;


            // Starting frames. On iOS 11 or later ViewDidLayoutSubviews overrides all four, so
            // these remain only on older systems, with a 200-high header and the table at y 180.
            header.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, 200);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(header);

            closeButton.Frame = new CoreGraphics.CGRect(10, 20, 100, 50);
            closeButton.SetTitle("Back", UIControlState.Normal);
            closeButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            closeButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            closeButton.TouchUpInside += (object sender, EventArgs e) => {
                this.DismissModalViewController(true);
            };
            View.AddSubview(closeButton);

            headerLabel.Text = "Alerts";
            headerLabel.TextAlignment = UITextAlignment.Center;
            headerLabel.Lines = 0;
            headerLabel.Frame = new CoreGraphics.CGRect(5, 20, View.Frame.Size.Width - 10, 50);
            headerLabel.TextColor = UIKit.UIColor.White;
            View.AddSubview(headerLabel);

            alertsTable = new UITableView();
            alertsTable.Frame = new CoreGraphics.CGRect(0, 180, View.Frame.Size.Width, View.Frame.Size.Height - 180);
            View.AddSubview(alertsTable);
            try
            {
                // The topics are built in a block queued to the main thread, and the data source
                // is set in a second block queued after it. So the table is filled only after
                // ViewDidLoad has returned.
                BeginInvokeOnMainThread(() =>
                {
                    List<FavoritesPushTopic> topics = new List<FavoritesPushTopic>();
                    // The tags are a snapshot read once when the screen loads; this screen does
                    // not read them again later.
                    IDictionary<string, string> tags = OneSignalSDK.DotNet.OneSignal.User.GetTags();
                    foreach (Sport sport in DataManager.Manager.SAOPremiumSports)
                    {
                        // Key and title come from the sport hashtag: a hashtag of "NBA" gives key
                        // "action_nba_picks" and title "NBA Picks".
                        FavoritesPushTopic favTopic = new FavoritesPushTopic("action_" + sport.Hashtag.ToLower() + "_picks", sport.Hashtag + " Picks");
                        topics.Add(favTopic);
                    }
                    BeginInvokeOnMainThread(() =>
                    {
                        alertsDatasource = new FavoritesPushTableDataSource(topics, tags, this);
                        alertsTable.Source = alertsDatasource;
                        alertsTable.ReloadData();
                    });
                });

            }
            catch (Exception)
            {
               
            }
        }
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
            if(UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                // Insets come from the app's first window, not from this view. Example: width 375,
                // height 812, top inset 44 and bottom 34 give a header 94 high and the button and
                // label at y 44. The table sits at y 94 with height 812 - 50 - 44 - 34 = 684.
                var window = UIApplication.SharedApplication.Windows.First();
                var insets = window.SafeAreaInsets;

                header.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, 50+insets.Top);
                closeButton.Frame = new CoreGraphics.CGRect(10, insets.Top, 100, 50);
                headerLabel.Frame = new CoreGraphics.CGRect(5, insets.Top, View.Frame.Size.Width - 10, 50);
                alertsTable.Frame = new CoreGraphics.CGRect(0, insets.Top+50, View.Frame.Size.Width, View.Frame.Size.Height - 50 - insets.Top - insets.Bottom);
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            AppHelper.LogEvent("notifications", "notifications");
        }
        /// <summary>
        /// Shows an animated progress HUD on the given view with a title and detail text. Once
        /// hidden, the HUD removes itself from its superview.
        /// </summary>
        private static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            var hud = MTMBProgressHUD.ShowHUD(view, true);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            hud.DidHide += (sender, e) => hud.RemoveFromSuperview();
            return hud;
        }
    }
}
