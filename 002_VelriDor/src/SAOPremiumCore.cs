/*
 * Presents the premium sales screen, whose call to action is the one-month subscription from the
 * shared purchase manager. The constructor reads user and settings state and chooses the sales
 * images from that product's introductory offer. It also subscribes to the manager's fetch events,
 * so the buy button is refreshed and any waiting HUD hidden once products load or fail. If the
 * product is still missing when the screen appears, a HUD is shown and a five-second timer
 * refreshes the button again. buyCTAProduct registers this screen with the app delegate's observer
 * before queuing the payment.
 */
using System;
using System.Collections.Generic;
using ModernHttpClient;
using Foundation;
using Newtonsoft.Json;
using OneSignalSDK.DotNet;
using RestSharp;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using StoreKit;
using UIKit;

namespace VelriDor
{
	public class SAOPremiumCore : SAOPremiumParentView
	{
        public MTMBProgressHUD hud;
        NSTimer updatingTimer;

        UIColor backgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "272f3e", 1f);
        UIColor light_blue = UIColorExtensions.FromHexString(UIColor.Clear, "54b2f9", 1f);
        UIColor premium_blue = UIColorExtensions.FromHexString(UIColor.Clear, "006BE8", 1f);
        UIColor premium_light_gray = UIColorExtensions.FromHexString(UIColor.Clear, "f7f7f7", 1f);

        UIButton done = new UIButton();
        UIButton buyButton = new UIButton();

		UIStackView stackView = new UIStackView();
        UIScrollView scrollView = new UIScrollView();

        /// <summary>
        /// Shared with the app delegate, so products fetched before this screen was created are
        /// already available here.
        /// </summary>
        SAOIAPManager iapManager = ((AppDelegate)UIApplication.SharedApplication?.Delegate).iapManager;

		public SAOPremiumCore () : base("")
		{
            if (DataManager.Manager.thisUser != null)
            {
                // Query-string fragment: a user id of 42 gives "&user_id=42".
                userid = "&user_id=" + DataManager.Manager.thisUser.data.results.id.ToString();
                hasPremium = DataManager.Manager.hasAnyIncentives();
            }

            state = this.SettingsManager.Read<string>("STATE");

            // Image choice: a 3-day introductory period gives the 3-day trial set and a 1-week
            // period the 1-week set. Any other period, no offer, or no loaded product gives the
            // single sales image.
            if(iapManager?.sao_core_1month?.IntroductoryPrice?.SubscriptionPeriod != null)
            {
                var introPeriod = iapManager?.sao_core_1month.IntroductoryPrice.SubscriptionPeriod;
                if(introPeriod.Unit == SKProductPeriodUnit.Day && introPeriod.NumberOfUnits == 3)
                {
                     premium_images = new List<string>(){ "saotrial1", "saotrial2_3day", "saotrial3"};

                } else if(introPeriod.Unit == SKProductPeriodUnit.Week && introPeriod.NumberOfUnits == 1) {
                     premium_images = new List<string>(){ "saotrial1", "saotrial2_1week", "saotrial3"};
                } else {
                     premium_images = new List<string>(){ "sao_sales"};
                }
        
            }
            else
             {
                  premium_images = new List<string>(){"sao_sales"};
             }


            this.isCTA = true;
            // May be null here when products have not loaded yet; ViewDidAppear handles that case.
            this.currentCTA = iapManager.sao_core_1month;
            // Both handlers queue the same UI work on the main thread, so a failed fetch still
            // refreshes the button and clears the HUD.
            iapManager.ProductsFetched += (s,e) =>
            {
                BeginInvokeOnMainThread(() => {
                    updateBuyButton();
                   hud?.Hide(true);
                });
            };

            iapManager.FetchFailed += (s,e) => {
                 BeginInvokeOnMainThread(() => {
                    updateBuyButton();
                    hud?.Hide(true);
                });
            };

        }

        public override void buyCTAProduct() {
            ((AppDelegate)UIApplication.SharedApplication.Delegate).observer.premiumParentView = this;
            // Does nothing when the one-month product has not loaded.
            if(iapManager.sao_core_1month != null) {
                iapManager.buyProduct(iapManager.sao_core_1month);
            }
            return;
		}

        
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            UIApplication.SharedApplication.SetStatusBarStyle(UIStatusBarStyle.LightContent, false);
            SetNeedsStatusBarAppearanceUpdate();
            AppHelper.LogEvent("salesview", "salesview");
            // Example: if the fetch has not finished, the HUD appears and the timer fires five
            // seconds later. If ProductsFetched arrives first it already hides the HUD, and the
            // timer's refresh simply runs once more.
            if(this.currentCTA == null) {
                  if(iapManager.sao_core_1month != null) {
                    this.currentCTA = iapManager.sao_core_1month;
                    updateBuyButton();
                  } else {
                    BeginInvokeOnMainThread(() => {
                        hud = ShowHUD(View, "Please Wait", "Loading");
                        updatingTimer = NSTimer.CreateScheduledTimer(TimeSpan.FromSeconds(5), timer =>
                        {
                            OneTimeAction();
                        });
                    });
                  }
              }
        }


        void OneTimeAction()
        {
            BeginInvokeOnMainThread(() => {
                updateBuyButton();
                hud?.Hide(true);
            });
        }

        private static MTMBProgressHUD ShowHUD(UIView view, string title, string message)
        {
            var hud = MTMBProgressHUD.ShowHUD(view, true);
            hud.LabelText = title;
            hud.DetailsLabelText = message;
            hud.DidHide += (sender, e) => hud.RemoveFromSuperview();
            return hud;
        }

        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        /// <summary>
        /// Builds white text on a clear background in the regular system font at the given size (12
        /// by default), with kerning of -0.6 across the whole string.
        /// </summary>
        NSMutableAttributedString getAttributedString(string text, float fontsize = 12f) {
            
			NSMutableAttributedString cts = new NSMutableAttributedString(text);
			float kerning = -.6f;
			var attrsCTS2 = new UIStringAttributes
			{
				ForegroundColor = UIColor.White,
                BackgroundColor = UIColor.Clear,
                Font = UIFont.SystemFontOfSize(fontsize, fontWeight: UIKit.UIFontWeight.Regular),
				KerningAdjustment = kerning
			};
			cts.SetAttributes(attrsCTS2.Dictionary, new NSRange(0, cts.Length));
            return cts;
        }

        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }
    }
}
