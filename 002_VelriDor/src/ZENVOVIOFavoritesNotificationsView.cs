/*
 * Lets the user turn push-notification topics on and off through OneSignal tags.
 * SAOFavoritesNotificationsView reads the user's current tags once when its view loads, pairs them
 * with four fixed topics and hands both to FavoritesPushTableDataSource. Each
 * FavoritesNotificationCell then shows a topic title with a switch set from those tags. Flipping a
 * switch writes straight to OneSignal: a tag with value "1" means subscribed, and a removed tag
 * means unsubscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using Newtonsoft.Json;
using OneSignalSDK.DotNet;
using JallaTra.Core.Data;
using JallaTra.Core.Push;
using UIKit;

namespace VelriDor
{
    /// <summary>
    /// Table row for one push topic; UpdateCell must set thisTopic before the switch is used,
    /// because the ValueChanged handler reads its id.
    /// </summary>
    public class FavoritesNotificationCell : UITableViewCell
    {
        public UIView line;
        public UILabel topic_name;
        public UISwitch subscribe_switch;
        
        

        public FavoritesPushTopic thisTopic;
        
        public UIViewController controller;
        
        protected readonly ISettingsManager SettingsManager = new SettingsManager();
        
        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver() };

        public FavoritesNotificationCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            topic_name = new UILabel();
            topic_name.Text = "";
            topic_name.TextAlignment = UITextAlignment.Left;
            topic_name.TextColor = UIColor.DarkText;
            topic_name.Font = UIFont.SystemFontOfSize(14, UIFontWeight.Semibold);
            topic_name.Lines = 1;

            
            line = new UIView();
            line.BackgroundColor = UIColor.LightGray;

            subscribe_switch = new UISwitch();
            subscribe_switch.OnTintColor = Constants.Color.SAOLightAccent;
            subscribe_switch.ValueChanged += (object sender, EventArgs e) =>
            {
                updateSubscription();
            };

            this.ContentView.AddSubviews(new UIView[] { topic_name, line, subscribe_switch });
        }




        /// <summary>
        /// Shows the topic title and sets the switch on only when the dictionary has the topic id
        /// as a key with value exactly "1". A missing key, a null value or any other value leaves
        /// it off. Setting On in code does not raise ValueChanged, so no tag is written here.
        /// </summary>
        public void UpdateCell(FavoritesPushTopic pushTopic, IDictionary<string,string> mytags)
        {
            
            var pmanager = PushManager.Manager;
            thisTopic = pushTopic;
            topic_name.Text = pushTopic.title;
            Boolean mytag = false;
            if (mytags.ContainsKey(pushTopic.id))
            {
                if(mytags[pushTopic.id] != null && mytags[pushTopic.id].ToString().Equals("1"))
                    mytag = true;

            }
            subscribe_switch.On = mytag;
        }

        /// <summary>
        /// Shows an animated HUD on view with the given texts and removes it from its superview
        /// once it hides.
        /// </summary>
        private static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            var hud = MTMBProgressHUD.ShowHUD(view, true);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            hud.DidHide += (sender, e) => {
                hud.RemoveFromSuperview();
            };

            return hud;
        }

        /// <summary>
        /// Mirrors the switch into OneSignal: on adds the topic-id tag with value "1", off removes
        /// that tag.
        /// </summary>
        private void updateSubscription()
        {
            if (subscribe_switch.On == true)
            {
                OneSignal.User.AddTag(thisTopic.id, "1");
            }
            else
            {
                OneSignal.User.RemoveTag(thisTopic.id);
            }
            
        }

        /// <summary>
        /// Frames follow the content view's size: a half-point line along the bottom edge and the
        /// switch 70 points in from the right edge, with the title at a fixed 200-point width.
        /// </summary>
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            line.Frame = new CGRect((double)0, (double)(this.ContentView.Frame.Size.Height - 0.5), (double)this.ContentView.Frame.Size.Width, 0.5);
            topic_name.Frame = new CGRect(15, 10, 200, 30);            
            subscribe_switch.Frame = new CGRect(ContentView.Frame.Size.Width-70, 10, 80, 30);
        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }


    /// <summary>
    /// Alerts screen listing four fixed topics in a table under a header with a Back button that
    /// dismisses it.
    /// </summary>
    public class SAOFavoritesNotificationsView : RGViewController
    {
        UITableView alertsTable;
        FavoritesPushTableDataSource alertsDatasource;
        UIView header = new UIView();
        UIButton closeButton = new UIButton();
        UILabel headerLabel = new UILabel();

        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver() };


        public SAOFavoritesNotificationsView() : base()
        {

        }


        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            this.View.BackgroundColor = UIColor.White;

            // These frames put the title and Back button at y 20; ViewDidLayoutSubviews replaces
            // them on iOS 11 and later.
            header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 200);
            header.BackgroundColor = Constants.Color.SAOHeaderBG;
            this.View.AddSubview(header);

            closeButton.Frame = new CGRect(10, 20, 100, 50);
            closeButton.SetTitle("Back", UIControlState.Normal);
            closeButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            closeButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            closeButton.TouchUpInside += delegate {
                this.DismissModalViewController(true);
            };
            this.View.AddSubview(closeButton);

            headerLabel.Text = "Alerts";
            headerLabel.TextAlignment = UITextAlignment.Center;
            headerLabel.Lines = 0;

            headerLabel.Frame = new CGRect(5, 20, View.Frame.Size.Width - 10, 50);
            headerLabel.TextColor = UIColor.White;
            View.AddSubview(headerLabel);

            alertsTable = new UITableView();
            alertsTable.Frame = new CGRect(0, 180, View.Frame.Size.Width, View.Frame.Size.Height - 180);

            this.View.AddSubview(alertsTable);
            // The try covers only the scheduling calls, and the queued blocks run later on the
            // main thread. Tags are read once here, so the switches start from what OneSignal
            // returns at load time.
            try
            {
                BeginInvokeOnMainThread(() => {


                    IDictionary<string, string> mytags = OneSignal.User.GetTags();

                    var startTopic = new FavoritesPushTopic("action_game_start", "Game Start");
                    var halftimeTopic = new FavoritesPushTopic("action_game_half", "Game Halftime");
                    var endTopic = new FavoritesPushTopic("action_game_end", "Game End");
                    var propTopic = new FavoritesPushTopic("action_prop_end", "Player Props");

                    var topics = new List<FavoritesPushTopic>();
                    topics.Add(startTopic);
                    topics.Add(halftimeTopic);
                    topics.Add(endTopic);
                    topics.Add(propTopic);

                    BeginInvokeOnMainThread(() => {
                        
                        // The data source receives the topics, the tag snapshot and this
                        // controller; assigning it as Source and reloading shows the rows.
                        alertsDatasource = new FavoritesPushTableDataSource(topics, mytags, this);
                        
                        alertsTable.Source = alertsDatasource;
                        alertsTable.ReloadData();
                    });
                });
            }catch(Exception)
            {

            }

        }


        /// <summary>
        /// On iOS 11 and later, places the 50-point header below the first window's top safe-area
        /// inset and fills the rest with the table; with a top inset of 47 the header is 97 tall
        /// and the table starts at y 97.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                var safeArea = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 50 + safeArea.Top);
                closeButton.Frame = new CGRect(10, 0 + safeArea.Top, 100, 50);
                headerLabel.Frame = new CGRect(5, 0 + safeArea.Top, View.Frame.Size.Width - 10, 50);
                alertsTable.Frame = new CGRect(0, 0 + safeArea.Top + 50, View.Frame.Size.Width, View.Frame.Size.Height - 50 - safeArea.Top - safeArea.Bottom);
            }

        }

        public override void ViewDidAppear(bool animated)
        {

            base.ViewDidAppear(animated);
            AppHelper.LogEvent("notifications", "notifications");
        }

        /// <summary>
        /// Same HUD helper as in FavoritesNotificationCell: shows it on view and removes it from
        /// its superview once hidden.
        /// </summary>
        private static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            var hud = MTMBProgressHUD.ShowHUD(view, true);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            hud.DidHide += (sender, e) => {
                hud.RemoveFromSuperview();
            };

            return hud;
        }

    }
}
