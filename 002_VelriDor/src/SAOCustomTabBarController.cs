/*
 * Builds the app's main screen as a hand-made tab bar. The constructor creates eight tab view
 * controllers, puts six of their items into a 50-point UITabBar, and sends each item tap to
 * switchTab by the item's Tag. switchTab swaps the chosen controller's view into a container above
 * the bar, marks the bar's selection, records the tag on the AppDelegate, and for four tabs raises
 * a stored visit count. On first appearance the controller starts a background book load, restores
 * the tab held in the AppDelegate's currentView, and then shows either onboarding or, when
 * hasProductWithId(1000) is false, a premium upsell at most once per five days.
 */
using CoreGraphics;
using Foundation;
using System;
using System.Linq;
using System.Threading.Tasks;
using UIKit;
using JallaTra.Core.Data;
using Constants = VelriDor.Constants;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Concurrent;
using JallaTra.Core.Models;
using HtmlAgilityPack;
using CoreAnimation;
using JallaTra.Core.Networking;
using System.Net.WebSockets;

using ZenteTec;
using JallaTra.Core.Push;


namespace VelriDor
{
	/// <summary>
	/// Registers itself as the AppDelegate's tabBarController in its constructor and keeps the tab
	/// bar and content area in its own view.
	/// </summary>
	public class SAOCustomTabBarController:RGViewController
	{
        private MTMBProgressHUD hud;
        /// <summary>
        /// The constructor builds one controller per tab. switchTab only moves their views in and
        /// out of containerView, so each tab keeps its state between switches.
        /// </summary>
        public UIViewController tab1;
        public UIViewController tab2;
        public UIViewController tab3;
        public UIViewController tab4;
        public UIViewController tab5;
        public UIViewController tab6;
        public UIViewController tab7;
        public UIViewController tab8;
        /// <summary>
        /// Rotation is off and only portrait is reported, so the fixed frames set below never need
        /// to handle landscape.
        /// </summary>
        public override bool ShouldAutorotate() { return false; }
        public override UIInterfaceOrientationMask GetSupportedInterfaceOrientations() { return UIInterfaceOrientationMask.Portrait; }
        public override UIInterfaceOrientation PreferredInterfaceOrientationForPresentation() { return UIInterfaceOrientation.Portrait; }
        /// <summary>
        /// Cleared on the first ViewDidAppear so the data load, tab restore and onboarding or
        /// upsell run once per controller instance.
        /// </summary>
        private bool firstTime = true;
        public override UIStatusBarStyle PreferredStatusBarStyle() { return UIStatusBarStyle.LightContent; }



         /// <summary>
         /// Holds the visit counters, the onboarding flag and the last upsell time that this
         /// controller reads and writes.
         /// </summary>
         protected readonly ISettingsManager SettingsManager= new SettingsManager();

        /// <summary>
        /// A standalone UITabBar rather than a UITabBarController, so switchTab does the selection
        /// and view swapping by hand.
        /// </summary>
        public UITabBar tabBar = new UITabBar();
        private UIColor orange_color = UIColor.Clear.FromHexString("F98C13", 1);
        /// <summary>
        /// Starts as an empty view with no superview, so the first switchTab's RemoveFromSuperview
        /// call has no effect.
        /// </summary>
        private UIView currentView = new UIView();
        /// <summary>
        /// Hosts the visible tab's view and fills the space above the tab bar.
        /// </summary>
        private UIView containerView = new UIView();
        public SAOCustomTabBarController()
        {
          
            ((AppDelegate)UIApplication.SharedApplication?.Delegate).tabBarController = this;
  
            // Reading View here makes UIKit load the view during construction, so the frames
            // computed below use its size at that moment. ViewDidLayoutSubviews later corrects
            // them for the safe area.
            View.TintColor = Constants.Color.SAOLightAccent;
            View.BackgroundColor = View.BackgroundColor = UIColor.FromRGB(0.15294118f, 0.18431373f, 0.24313726f);

            tab1 = GetScoresView();
            tab1.Title = "Games";
            tab1.TabBarItem = new UITabBarItem();
            // The selected image is a template and takes the bar's tint colour, while the normal
            // image keeps the asset's own colours.
            tab1.TabBarItem.SelectedImage = UIImage.FromBundle("scores_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            tab1.TabBarItem.Image = UIImage.FromBundle("scores_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysOriginal);
            tab1.TabBarItem.Title = "Games";
            // switchTab keys off this Tag, not the item's position in the bar.
            tab1.TabBarItem.Tag = 1;



            tab2 = GetCompareOddsView();
            tab2.Title = "Odds";
            tab2.TabBarItem = new UITabBarItem();
            tab2.TabBarItem.SelectedImage = UIImage.FromBundle("compare_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            tab2.TabBarItem.Image = UIImage.FromBundle("compare_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysOriginal);
            tab2.TabBarItem.Title = "Odds";
            tab2.TabBarItem.Tag = 2;

            tab3 = GetPremiumView();
            tab3.Title = "Picks";
            tab3.TabBarItem = new UITabBarItem();
            tab3.TabBarItem.SelectedImage = UIImage.FromBundle("premium_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            tab3.TabBarItem.Image = UIImage.FromBundle("premium_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysOriginal);
            tab3.TabBarItem.Title = "Picks";
            tab3.TabBarItem.Tag = 3;

            // Parlays carries tag 7 rather than 8, and switchTab's case 7 maps that tag back to
            // tab8.
            tab8 = GetParlayView();
            tab8.Title = "Parlays";
            tab8.TabBarItem = new UITabBarItem();
            tab8.TabBarItem.SelectedImage = UIImage.FromBundle("parlay_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            tab8.TabBarItem.Image = UIImage.FromBundle("parlay_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysOriginal);
            tab8.TabBarItem.Title = "Parlays";
            tab8.TabBarItem.Tag = 7;

            // A red badge reading NEW in an 8-point system font, set once here and never cleared
            // in this class.
            tab8.TabBarItem.BadgeColor = UIColor.Red;
            tab8.TabBarItem.BadgeValue = "NEW";
            UIStringAttributes attr = new UIStringAttributes()
            {
                Font = UIFont.SystemFontOfSize(8)
            };
            tab8.TabBarItem.SetBadgeTextAttributes(attr, UIControlState.Normal);


            tab4 = GetZenteTecView();
            tab4.Title = "ZenteTec";
            tab4.TabBarItem = new UITabBarItem();
            tab4.TabBarItem.SelectedImage = UIImage.FromBundle("zentetec_tab_gray").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            tab4.TabBarItem.Image = UIImage.FromBundle("zentetec_tab_gray").ImageWithRenderingMode(UIImageRenderingMode.AlwaysOriginal);
            tab4.TabBarItem.Title = "ZenteTec";
            tab4.TabBarItem.Tag = 4;
   
            tab5 = GetPropsView();
            tab5.Title = "PropCast";
            tab5.TabBarItem = new UITabBarItem();
            tab5.TabBarItem.SelectedImage = UIImage.FromBundle("propcast_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            tab5.TabBarItem.Image = UIImage.FromBundle("propcast_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysOriginal);
            tab5.TabBarItem.Title = "PropCast";
            tab5.TabBarItem.Tag = 5;
           
            tab6 = GetSplitsView();
            tab6.Title = "Splits";
            tab6.TabBarItem = new UITabBarItem();
            tab6.TabBarItem.SelectedImage = UIImage.FromBundle("splits_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            tab6.TabBarItem.Image = UIImage.FromBundle("splits_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysOriginal);
            tab6.TabBarItem.Title = "Splits";
            tab6.TabBarItem.Tag = 6;
           

            tab7 = GetHomePageView();
            tab7.Title = "Hub";
            tab7.TabBarItem = new UITabBarItem();
            tab7.TabBarItem.SelectedImage = UIImage.FromBundle("hub_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            tab7.TabBarItem.Image = UIImage.FromBundle("hub_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysOriginal);
            tab7.TabBarItem.Title = "Hub";
            tab7.TabBarItem.Tag = 2;

            // Initial layout: the container takes the full height minus the 50-point strip at the
            // bottom, and the bar sits in that strip.
            containerView.Frame = new CGRect(0,0, View.Frame.Size.Width, View.Frame.Size.Height - 50);
            View.AddSubview(containerView);
            tabBar.Frame = new CGRect(0, View.Frame.Size.Height - 50, View.Frame.Size.Width, 50);
            // This array order sets the bar's left-to-right order: Games, Hub, Parlays, Picks,
            // ZenteTec, PropCast.
            UITabBarItem[] tabArray = new UITabBarItem[] { tab1.TabBarItem, tab7.TabBarItem, tab8.TabBarItem, tab3.TabBarItem, tab4.TabBarItem, tab5.TabBarItem };
            tabBar.SetItems(tabArray,false);
            // Item taps and the call made from ViewDidAppear both go through switchTab, so they
            // get the same view swap and counting.
            tabBar.ItemSelected += (sender, e) => { switchTab((int)e.Item.Tag); };
            View.AddSubview(tabBar);
        
        }

        /// <summary>
        /// Blocks its own thread on bookTask.Result until getSAOBooks returns. ViewDidAppear calls
        /// it inside Task.Run, so the main thread does not wait. The result is always stored on the
        /// AppDelegate, but DataManager.allBooksList changes only when the result and its data are
        /// non-null, so a null load leaves the previous list in place.
        /// </summary>
        private void getBooks()
        {
 
            Task<SAOBooksData> bookTask = Task.Run(() =>
           {
               return DataManager.Manager.getSAOBooks();
           });

             ((AppDelegate)UIApplication.SharedApplication?.Delegate).myBooksData = bookTask.Result;
 
            if (((AppDelegate)UIApplication.SharedApplication?.Delegate).myBooksData?.data != null)
            {
                DataManager.Manager.allBooksList = ((AppDelegate)UIApplication.SharedApplication?.Delegate).myBooksData.data;
            }

        }



        /// <summary>
        /// Tag values map to tabs as 1 Games, 2 Hub, 3 Picks, 4 ZenteTec, 5 PropCast, 7 Parlays;
        /// any other value changes no view but is still saved as the delegate's currentView.
        /// </summary>
        public void switchTab(int tab)
        {
            SettingsManager.Write("LAST_TAB", 1);
            // Shared by the four counting cases below as the read, increment and write value.
            long num = 0;
        
            View.TintColor = Constants.Color.SAOLightAccent;

            // Each case removes the old view first, then selects the bar item so programmatic
            // calls also show the highlight, inserts the new view, and only then replaces
            // currentView. Reassigning currentView before the removal would leave the old view on
            // screen.
            switch (tab)
            {
                case 1:
                    currentView.RemoveFromSuperview();
                    tabBar.SelectedItem = tab1.TabBarItem;
                    
                    // Index 0 places the tab view behind any other subviews of containerView.
                    containerView.InsertSubview(tab1.View, 0);
                    currentView = tab1.View;
                    break;
                case 2:
                    currentView.RemoveFromSuperview();
                    tabBar.SelectedItem = tab7.TabBarItem;
                   
                    containerView.InsertSubview(tab7.View, 0);
                    currentView = tab7.View;
                    break;
                case 3:
                    currentView.RemoveFromSuperview();
                    tabBar.SelectedItem = tab3.TabBarItem;
                   
                    containerView.InsertSubview(tab3.View, 0);
                    currentView = tab3.View;

                    // Picks, Parlays, ZenteTec and PropCast keep a running visit count in settings
                    // and mirror it to a OneSignal tag for push targeting; Games and Hub are not
                    // counted.
                    num = SettingsManager.Read<long>("PICKS");
                    // Example: a stored PICKS value of 4 becomes 5, which is written back and sent
                    // as the tag value "5".
                    num++;
                    SettingsManager.Write("PICKS", num);
                    OneSignalSDK.DotNet.OneSignal.User.AddTag("picks", num.ToString());
                    break;
                case 7:
                    currentView.RemoveFromSuperview();
                    tabBar.SelectedItem = tab8.TabBarItem;
                
                    containerView.InsertSubview(tab8.View, 0);
                    currentView = tab8.View;

                    num = SettingsManager.Read<long>("PARLAYS");
                    num++;
                    SettingsManager.Write("PARLAYS", num);
                    OneSignalSDK.DotNet.OneSignal.User.AddTag("parlays", num.ToString());
                    break;
                case 4:
                    ((ZenteTec.SAOZenteTecView)tab4).setSport(DataManager.Manager.PreferredSport.Id);
                    currentView.RemoveFromSuperview();
                    tabBar.SelectedItem = tab4.TabBarItem;
                   
                    containerView.InsertSubview(tab4.View, 0);
                    currentView = tab4.View;

                    num = SettingsManager.Read<long>("ZENTETEC");
                    num++;
                    SettingsManager.Write("ZENTETEC", num);
                    OneSignalSDK.DotNet.OneSignal.User.AddTag("zentetec", num.ToString());
                    break;
                case 5:
                    currentView.RemoveFromSuperview();
                    tabBar.SelectedItem = tab5.TabBarItem;
                  
                    containerView.InsertSubview(tab5.View, 0);
                    currentView = tab5.View;

                    num = SettingsManager.Read<long>("PROPCAST");
                    num++;
                    SettingsManager.Write("PROPCAST", num);
                    OneSignalSDK.DotNet.OneSignal.User.AddTag("propcast", num.ToString());

                    break;
            }

            ((AppDelegate)UIApplication.SharedApplication?.Delegate).currentView = tab;


        }


        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
        }

        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            // Safe-area insets exist only from iOS 11. On older systems the frames set in the
            // constructor stay as they are.
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                // The inset is taken from the application's first window rather than from this
                // view.
                var safeAreaInsets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
                containerView.Frame = new CGRect(0, 0, View.Frame.Size.Width, View.Frame.Size.Height - 50 - safeAreaInsets.Bottom);

                
                // The bar grows downward by the bottom inset so it covers the area behind the home
                // indicator while its items stay in the top 50 points. Example: a height of 812
                // with an inset of 34 gives a container 728 tall and a bar at y 728 that is 84
                // tall.
                tabBar.Frame = new CGRect(0, View.Frame.Size.Height - 50 - safeAreaInsets.Bottom, View.Frame.Size.Width, 50 + safeAreaInsets.Bottom);
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            if (firstTime)
            {
                firstTime = false;
                // Not awaited, so the tab restore and onboarding below run while the books are
                // still loading.
                Task.Run(() =>
                {

                    getBooks();
                });

                // Shows the tab recorded by the last switchTab call, or whatever value the
                // AppDelegate holds before any switch.
                switchTab(((AppDelegate)UIApplication.SharedApplication?.Delegate).currentView);
                bool shown = SettingsManager.Read<bool>("HAS_SHOWN_ONBOARDING2");

                DateTime thisDay = DateTime.Now;
                string format = "yyyy-MM-dd HH:mm:ss";
                // Local time stored as text with no zone. It is parsed back below with
                // DateTime.TryParse.
                string upsell = thisDay.ToString(format);

                // On the first run, onboarding is shown and LAST_UPSELL is set to now, so the
                // premium upsell waits five days after onboarding.
                if (!shown)
                {

                    SettingsManager.Write("LAST_UPSELL", upsell);
                    SettingsManager.Write("HAS_SHOWN_ONBOARDING2", true);

                    var view = new SAONewOnboardingView(false);
                    PresentModalViewController(view, true);
                }
                else
                {

                    if (!DataManager.Manager.hasProductWithId(1000))
                    {
                        DateTime lastUpsell;
                        // If the stored text is missing or unparsable, TryParse leaves lastUpsell
                        // as DateTime.MinValue. The gap is then huge and the upsell shows at once.
                        DateTime.TryParse(SettingsManager.Read<string>("LAST_UPSELL"), out lastUpsell);
                        // 432000 seconds is five days. Example: a last upsell five days and one
                        // minute ago gives 432060 seconds and shows the screen, then resets the
                        // timestamp to now.
                        if ((thisDay - lastUpsell).TotalSeconds > 432000)
                        {
                            SettingsManager.Write("LAST_UPSELL", upsell);
                            var view = new SAOPremiumCore();
                            PresentModalViewController(view, true);
                            
                        }

                    }
                    
                }
            }
        }


        private static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            var hud = MTMBProgressHUD.ShowHUD(view, true);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            hud.DidHide += (sender, e) => { hud.RemoveFromSuperview(); };
            return hud;
        }

        /// <summary>
        /// Factory for the Picks tab. The constructor sets the same title and adds the bar item.
        /// </summary>
        public SAOPremiumView GetPremiumView()
        {
            return new SAOPremiumView()
            {
                Title = "Picks"
            };
        }

        /// <summary>
        /// Factory for the Parlays tab, used as tab8.
        /// </summary>
        public SAOParlayBuilder GetParlayView()
        {
            return new SAOParlayBuilder()
            {
                Title = "Parlays"
            };
        }

        public SAOHomePage GetHomePageView()
        {
            return new SAOHomePage()
            {
                Title="Hub"
            };
        }

        public SAOMainZenteTec GetZenteTecView()
        {
            return new SAOMainZenteTec() { Title = "ZenteTec" };
        }

        /// <summary>
        /// The constructor replaces this Scores title with Games on both the controller and its bar
        /// item.
        /// </summary>
        public SAOScoresView GetScoresView()
        {
            return new SAOScoresView()
            {
                Title = "Scores"
            };
        }

        public SAOCompareOddsView GetCompareOddsView()
        {
            return new SAOCompareOddsView()
            {
                Title = "Odds"
            };
        }

        /// <summary>
        /// Factory for the PropCast tab, whose visits are counted under PROPCAST in switchTab.
        /// </summary>
        public SAOPropsView GetPropsView()
        {
            return new SAOPropsView()
            {
                Title = "PropCast"
            };
        }

        /// <summary>
        /// The title given here matches the one the constructor sets for tab6.
        /// </summary>
        public SAOSplitsView GetSplitsView()
        {
            return new SAOSplitsView()
            {
                Title = "Splits"
            };
        }


        public SAOMyGamesView GetMyGamesView()
        {
            return new SAOMyGamesView(false, null, null, false)
            {
                Title = "My Games"
            };
        }
        public MoreViewController getMoreView()
        {
            return new MoreViewController() { View = { BackgroundColor = UIColor.White }, Title = "More" };
        }

        private static readonly JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };


      
    }
}
