using System;
using StoreKit;
using System.IO.Compression;
using RestSharp;
using ModernHttpClient;
using System.Net.Http;
using System.Text;
using HtmlAgilityPack;
using System.Timers;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using WebKit;
using Foundation;
using UIKit;
using OneSignalSDK.DotNet.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;
using System.Reflection.Metadata.Ecma335;
using Firebase.Analytics;
using static System.Net.Mime.MediaTypeNames;
using AppsFlyerXamarinBinding;
using Firebase.Crashlytics;
using JallaTra.Core.Models;
using ZenteTec;
using JallaTra.Core.Data;

namespace VelriDor
{
    public class CustomPaymentObserver : SKPaymentTransactionObserver
    {
        public UIViewController thisView;
        public SAOPremiumCore saoPremiumView = null;
        public SAOPremiumParentView premiumParentView = null;
        public SAOMatchupsExpertPicks expertPicks = null;
        public SAOMatchupsPreview previewPicks = null;
        public SAOMainZenteTec zenteTecView = null;
        public SAOPremiumView premiumMainView = null;
        public SAOParlayBuilder parlaybuilder = null;
        public SAONewOnboardingView onboardingView = null;
        public SAOScoresView scoresView = null;
        public SAOOnboardingView old_onboardingView = null;
        public SAOHomePage homepage = null;
        public string access_id = null;

        protected readonly ISettingsManager SettingsManager = new SettingsManager();

        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        public CustomPaymentObserver()
        {
        }

        public override bool ShouldAddStorePayment (SKPaymentQueue queue, SKPayment payment, SKProduct product)
        {
            Firebase.Analytics.Analytics.LogEvent("appstore_buy_iap_clicked", null);
            // return true if the application should purchase this product immediately from the App Store
            return true;
        }

        public override void UpdatedDownloads(SKPaymentQueue queue, SKDownload[] downloads) 
        {
            Console.WriteLine (" -- PaymentQueueUpdatedDownloads");

            foreach (SKDownload download in downloads) 
            {
                var state = download.DownloadState;
                switch (state) 
                {
                    case SKDownloadState.Waiting: break;

                    case SKDownloadState.Active: 
                        {
                            Console.WriteLine ("Download progress:" + download.Progress.ToString());
                            Console.WriteLine ("Time remaining:   " + download.TimeRemaining.ToString());

                        }
                        break;

                    case SKDownloadState.Finished: 
                        {
                            Console.WriteLine ("Finished!!!!");
                            Console.WriteLine("Content URL:" + download.ContentUrl?.ToString());
                        }
                        break;

                    case SKDownloadState.Failed: 
                        showAlertWithMessage ("Transaction Failed.");
                        Console.WriteLine ("Failed");
                        break;

                    case SKDownloadState.Cancelled: 
                        Console.WriteLine ("Cancelled");
                        break;

                }
            }

        }

        public override void UpdatedTransactions (SKPaymentQueue queue, SKPaymentTransaction[] transactions)
        {
            Console.WriteLine ("UpdatedTransactions");
            foreach (SKPaymentTransaction transaction in transactions) 
            {
                switch (transaction.TransactionState) 
                {
                    case SKPaymentTransactionState.Purchased:
                        handlePurchasedState (transaction);
                        Console.WriteLine ("UpdatedTransactions Purchased");
                        break;

                    case SKPaymentTransactionState.Failed:
                        Console.WriteLine ("UpdatedTransactions Failed");
                        SKPaymentQueue.DefaultQueue.FinishTransaction (transaction);

                        if (zenteTecView != null)
                        {
                            zenteTecView.BeginInvokeOnMainThread(() => {
                                zenteTecView.cancelled();
                            });
                        }

                        if (onboardingView != null)
                        {
                            onboardingView.BeginInvokeOnMainThread(() => {
                                onboardingView.cancel();
                            });
                        }

                        if (scoresView != null)
                        {
                            scoresView.BeginInvokeOnMainThread(() => {
                                scoresView.cancel();
                            });
                        }

                        if (this.premiumMainView != null)
                        {
                            this.premiumMainView.BeginInvokeOnMainThread(() => {
                            this.premiumMainView.cancel();
                            });
                        }

                        if (this.parlaybuilder != null)
                        {
                            this.parlaybuilder.BeginInvokeOnMainThread(() => {
                            this.parlaybuilder.cancel();
                            });
                        }

                        break;

                    case SKPaymentTransactionState.Restored:
                        restorePurchasedState(transaction);
                        showAlertWithMessage ("Transactions Restored");
                        Console.WriteLine ("UpdatedTransactions Restored");
                        break;

                    default:
                        Console.WriteLine ("UpdatedTransactions transaction.TransactionState = " + transaction.TransactionState.ToString());
                        break;

                }
            }
        }

        private void restorePurchasedState(SKPaymentTransaction transaction)
        {
            if(transaction.Payment.ProductIdentifier.Contains("subscription")){
                VerifyReceiptAndUpdateProduct(transaction.Payment.ProductIdentifier).ContinueWith(arg =>
                {
                    if (arg.Result)
                    {
                        SKPaymentQueue.DefaultQueue.FinishTransaction (transaction);
                    }
                    else
                    {
                        showAlertWithMessage ("There was an error -1007 processing this request, please contact support.");
                    }
                });
            }

        }

        public void handlePurchasedState(SKPaymentTransaction transaction)
        {
            if(transaction.Payment.ProductIdentifier.Contains("subscription")){
                VerifyReceiptAndUpdateProduct(transaction.Payment.ProductIdentifier).ContinueWith(arg =>
                {
                    if (arg.Result)
                    {
                        SAOIAPManager iap_manager = (UIKit.UIApplication.SharedApplication?.Delegate as AppDelegate).iapManager;
                        
                        SKPaymentQueue.DefaultQueue.FinishTransaction (transaction);

                        NSDictionary eventValues;

                        eventValues = new NSDictionary(
                            "af_content_id", "id1",
                            "af_content_type", "subscription",
                            "af_currency",iap_manager.sao_core_1month.PriceLocale.CurrencyCode,
                            "af_revenue", iap_manager.sao_core_1month.Price,
                            "af_description", "1 Month Purchased"
                            );

                        List<SKProduct> arr = iap_manager.allProducts.Where(i => i.ProductIdentifier.Equals(transaction?.Payment?.ProductIdentifier)).ToList();
                        if(arr!=null && arr.Count>0){
                            eventValues = new NSDictionary(
                                "af_content_id", "id1",
                                "af_content_type", "subscription",
                                "af_currency", arr[0]?.PriceLocale?.CurrencyCode,
                                "af_revenue", arr[0]?.Price,
                                "af_description", arr[0]?.SubscriptionPeriod?.NumberOfUnits + " " + arr[0]?.SubscriptionPeriod?.Unit
                                );
                        }


                        AppsFlyerLib.Shared.LogEvent("af_purchase", eventValues);

                        if (premiumParentView != null)
                        {
                            var isanon = SettingsManager.Read<bool>("ANONYMOUS");
                            premiumParentView.BeginInvokeOnMainThread(() => {
                                premiumParentView.DismissModalViewController(true);
                            });
                        }
                        if(expertPicks!=null){
                            expertPicks.myView.BeginInvokeOnMainThread(() => {
                                expertPicks.refresh();
                            });
                        }
                        if (previewPicks != null)
                        {
                            previewPicks.parent.BeginInvokeOnMainThread(() => {
                                previewPicks.refresh();
                            });
                        }
                        if (zenteTecView != null)
                        {
                            zenteTecView.BeginInvokeOnMainThread(() => {
                                zenteTecView.refresh();
                            });
                        }
                        if (this.premiumMainView != null)
                        {
                            this.premiumMainView.BeginInvokeOnMainThread(() => {
                            this.premiumMainView.refresh();
                            });
                        }
                        if (this.parlaybuilder != null)
                        {
                            this.parlaybuilder.BeginInvokeOnMainThread(() => {
                            this.parlaybuilder.refresh();
                            });
                        }

                        if (onboardingView != null)
                        {

                            #if DEBUG
                                Console.WriteLine(Analytics.AppInstanceId);
                            #endif

                            Firebase.Analytics.Analytics.LogEvent("CompletedOnboardingPurchase", null);

                            onboardingView.BeginInvokeOnMainThread(() => {
                                onboardingView.dismiss();
                            });

                        }

                        if (scoresView != null)
                        {
                            Firebase.Analytics.Analytics.LogEvent("CompletedLimitedPurchase", null);

                            scoresView.BeginInvokeOnMainThread(() => {
                                scoresView.dismiss();
                            });

                        }

                        if(homepage != null){
                            homepage.BeginInvokeOnMainThread(() => {
                                homepage.refresh();
                            });
                        }
                    }
                    else
                    {
                        showAlertWithMessage ("There was an error -1006 processing this request, please contact support.");
                    }
                });
            }else if(transaction.Payment.ProductIdentifier.Contains("nbaseasonpass")){
                CheckSubscriptionValidAsync().ContinueWith(arg =>
                {
					if (arg.Result)
					{
                        string expire_date = "2023-04-10";
						int prod_id = getProductFromIdentifier(transaction.Payment.ProductIdentifier);
                        if (prod_id == -1)
                        {
                            showAlertWithMessage ("There was an error -1001 processing this request, please contact support.");
                            return;
                        }

                        var dd = DataManager.Manager.thisUser;

                        if ( dd != null )
                        {
                            updateProductForUser(expire_date, prod_id, dd.data.results.id, null).ContinueWith(arg2 => {
                                if (arg2.Result)
                                {
                                    
                                    SettingsManager.Write<bool>(access_id, true);
                                    
                                    SKPaymentQueue.DefaultQueue.FinishTransaction (transaction);
                                
                                    if (expertPicks != null)
                                    {
                                        expertPicks.myView.BeginInvokeOnMainThread(() => {
                                            expertPicks.refresh();
                                        });
                                    }

                                    if (premiumParentView != null)
                                    {
                                        premiumParentView.BeginInvokeOnMainThread(() => {
                                            premiumParentView.DismissModalViewController(true);
                                        });
                                    }

                                }
                            });
                        }else{
							SettingsManager.Write<bool>("ANONYMOUS", true);
							SettingsManager.Write<string>(transaction.Payment.ProductIdentifier, expire_date);
							SKPaymentQueue.DefaultQueue.FinishTransaction (transaction);
						}
						if (expertPicks != null)
						{
							expertPicks.myView.BeginInvokeOnMainThread(() => {
								expertPicks.refresh();
							});
						}


					}
				});
            }else if(transaction.Payment.ProductIdentifier.Contains("consumable")){
				CheckSubscriptionValidAsync().ContinueWith(arg =>
				{
					if (arg.Result)
					{
						DateTime date = DateTime.Now.AddDays(15);

						if (access_id != null)
						{
                            string expire_date = date.ToString("yyyy-MM-dd");
							int prod_id = getProductFromIdentifier(transaction.Payment.ProductIdentifier);
                            if (prod_id == -1)
                            {
                                showAlertWithMessage ("There was an error -1001 processing this request, please contact support.");
                                return;
                            }

                            var dd = DataManager.Manager.thisUser;

                            if ( dd != null )
                            {
                                updateProductForUser(expire_date, prod_id, dd.data.results.id, access_id).ContinueWith(arg2 => {
                                    if (arg2.Result)
                                    {
                                        SettingsManager.Write<bool>(access_id, true);
                                        SKPaymentQueue.DefaultQueue.FinishTransaction (transaction);
                                    
                                        if (expertPicks != null)
                                        {
                                            expertPicks.myView.BeginInvokeOnMainThread(() => {
                                                expertPicks.refresh();
                                            });
                                        }

                                        if (premiumParentView != null)
                                        {
                                            premiumParentView.BeginInvokeOnMainThread(() => {
                                                premiumParentView.DismissModalViewController(true);
                                            });
                                        }

                                    }
                                });
                            }else{
								SettingsManager.Write<bool>("ANONYMOUS", true);
								SettingsManager.Write<bool>(access_id, true);
								SKPaymentQueue.DefaultQueue.FinishTransaction (transaction);
							}
							if (expertPicks != null)
							{
								expertPicks.myView.BeginInvokeOnMainThread(() => {
									expertPicks.refresh();
								});
							}
						}
					}
				});
            }

        }


        private async Task<bool> updateProductForUser(string date, int product_id, long user_id, string access = null)
        {
            string url = "https://api-p.sportsdata.example/partners/itunes?key=YOUR_PARTNER_API_KEY";
            string json = new JObject(
                new JProperty("expires_at", date),
                new JProperty("user_id", DataManager.Manager.thisUser.data.results.id),
                new JProperty("product_id", product_id),
                new JProperty("access_id", access)
                ).ToString();

            var req_parameters = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);

            var data = ConvertToFormUrlEncodedFormat(req_parameters);

            using (var httpClient = new HttpClient())
            {
                HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");

                try{
                    var response = await httpClient.PostAsync(url, content);

                    var result = await response.Content.ReadAsStringAsync();

                	UserObject foo= JsonConvert.DeserializeObject<UserObject>(result,DefaultSerializerSettings);
                    if(foo!=null && foo.data!=null){
                        DataManager.Manager.thisUser = foo;
                        return true;
                    }
                    return false;
                }
                catch(Exception ex){
                    showAlertWithMessage ("in VerifyStoreReceiptAsync exception = " +  ex.ToString());
                    return false;
                }
            }

        }

        public static DateTime GetNextWeekday(DateTime start, DayOfWeek day)
        {
            // The (... + 7) % 7 ensures we end up with a value in the range [0, 6]
            int daysToAdd = ((int) day - (int) start.DayOfWeek + 7) % 7;
            return start.AddDays(daysToAdd);
        }
        private DateTime? getSubscriptionForProduct(SKPaymentTransaction transaction)
        {
            DateTime calculatedDate = DateTime.Now;
            if (transaction.Payment.ProductIdentifier.Contains ("nascar")) {
                calculatedDate = GetNextWeekday (DateTime.Today.AddDays (1), DayOfWeek.Monday);
            } else if (transaction.Payment.ProductIdentifier.Contains ("week")) {
                calculatedDate = calculatedDate.AddDays (6);
            }
            return calculatedDate;
        }
        
        private int getProductFromIdentifier(String prod_id)
        {
            if (prod_id.Contains ("velridor"))
            {
                return 1000;

            } 

            return -1;
        }


        public async Task<bool> CheckSubscriptionValidAsync()
        {
            try
            {
                // Get the receipt if it's available    
                NSData receiptData = NSData.FromUrl(NSBundle.MainBundle.AppStoreReceiptUrl);
                String receipt = receiptData.GetBase64EncodedString(NSDataBase64EncodingOptions.None);
                String sandboxurl = "https://sandbox.itunes.apple.com/verifyReceipt";
                String url = "https://buy.itunes.apple.com/verifyReceipt";
                bool context = await VerifyStoreReceiptAsync(receipt, url);
                if(!context){
                    context = await VerifyStoreReceiptAsync(receipt, sandboxurl);
                    return context;
                }
                return context;

            } catch (Exception exc)
            {            
                showAlertWithMessage ("exception in CheckSubscriptionValidAsync = " + exc.ToString());
                Console.WriteLine (exc);
            }
            return false;
        }

        private void showAlertWithMessage(string message){
            if (thisView != null) {
            	thisView.BeginInvokeOnMainThread (() => {
                    var alert = UIKit.UIAlertController.Create("Alert",message, UIAlertControllerStyle.Alert);
                    alert.AddAction(UIKit.UIAlertAction.Create("Ok", UIAlertActionStyle.Cancel, alert1 => Console.WriteLine("Cancel was clicked")));
                    thisView.PresentViewController(alert, true, null);
                });
            }

        }

        private string ConvertToFormUrlEncodedFormat(Dictionary<string, object> dict)
        {
            var sb = new StringBuilder();
            foreach (var kvp in dict)
            {
                if (sb.Length > 0)
                {
                    sb.Append('&');
                }
                sb.Append(kvp.Key);
                sb.Append('=');
                sb.Append(kvp.Value);
            }
            return sb.ToString();
        }

        private async Task<bool> VerifyReceiptAndUpdateProduct(string prod_id)
        {

            NSData receiptData = NSData.FromUrl(NSBundle.MainBundle.AppStoreReceiptUrl);
            String receipt = receiptData.GetBase64EncodedString(NSDataBase64EncodingOptions.None);
            String url = "https://api.sportsdata.example/iapverify";
            int? user_id = null;
            string username = null;
            if (DataManager.Manager.thisUser != null)
            {
                user_id = (int)DataManager.Manager.thisUser.data.results.id;
                username = DataManager.Manager.thisUser.data.results.username;
            }
            String json = new JObject(
                new JProperty("receipt", receipt),
                new JProperty("productId", prod_id),
                new JProperty("packageName", "com.example.sportsapp"),
                new JProperty ("secret", "YOUR_APP_STORE_SHARED_SECRET"),
                new JProperty("user_id", user_id),
                new JProperty("user_name", username)
                ).ToString();
            System.Console.WriteLine ("verifying receipt for " + prod_id);

            using (var httpClient = new HttpClient())
            {
                HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");
                try{
                    var response = await httpClient.PostAsync(url, content);

                    var result = await response.Content.ReadAsStringAsync();
                    System.Console.WriteLine ("result = " + result.ToString());
                    if(DataManager.Manager.thisUser != null){
                        if(!string.IsNullOrEmpty(result.ToString())){
                    		UserObject foo= JsonConvert.DeserializeObject<UserObject>(result,DefaultSerializerSettings);
                            if(foo!=null && foo.data!=null){
                                DataManager.Manager.thisUser = foo;
                                return true;
                            }
                            return false;
                        }else{                            
                            System.Console.WriteLine("result is null or empty");
                            return false;
                        }
                    }else{
                        SettingsManager.Write<bool>("ANONYMOUS", true);
                        SettingsManager.Write<string>(prod_id, result.ToString().Replace("\"", ""));
                        return true;
                    }

                }
                catch(Exception ex){
                    System.Console.WriteLine("exception = " + ex.ToString());
                    return false;
                }

            }
        }

        private async Task<bool> VerifyStoreReceiptAsync(string receiptData, string url)
        {
            String json = new JObject(
                new JProperty("receipt-data", receiptData),
                new JProperty("exclude-old-transactions", false),
                new JProperty ("password", "YOUR_APP_STORE_SHARED_SECRET")
                ).ToString();
            System.Console.WriteLine ("verifying store receipt at " + url);
            using (var httpClient = new HttpClient())
            {
                HttpContent content = new StringContent(json);

                try{
                    var response = await httpClient.PostAsync(url, content);

                    var result = await response.Content.ReadAsStringAsync();

                    if(!string.IsNullOrEmpty(result.ToString()))
                    {
                        var jresult = JObject.Parse(result);
                        System.Console.WriteLine("VerifyStoreReceiptAsync jresult = " + jresult.ToString());
                        if((int)jresult["status"]==0){
                            return true;
                        }else{
                            System.Console.WriteLine("status = " + ((int)jresult["status"]).ToString());
                            return false;
                        }
                    }else{
                        System.Console.WriteLine("result is null or empty");
                        return false;
                    }

                }
                catch(Exception ex){
                    System.Console.WriteLine("exception = " + ex.ToString());

                    return false;
                }
            }
        }

        public override void RestoreCompletedTransactionsFailedWithError (SKPaymentQueue queue, NSError error)
        {
            Console.WriteLine (" ** RESTORE RestoreCompletedTransactionsFailedWithError " + error.LocalizedDescription);
        }

    }

}
