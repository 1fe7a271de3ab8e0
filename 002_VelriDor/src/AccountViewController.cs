/*
 * Shows the signed-in user's account preferences (full name, two email subscription switches and a
 * sports table) and posts changes back to the server. ViewWillAppear fills the controls from
 * DataManager.Manager.thisUser by parsing its metadata JSON string. With no user, it builds a
 * login alert that ViewDidAppear presents. Tapping Update reads the controls on the main thread,
 * then UpdateUserSettings runs on a background task: it sends the name plus re-serialized
 * metadata, copies the returned name and metadata into the cached user, and returns to the main
 * thread to stop the indicator and dismiss. The sports selection is shared through the dataSource
 * field, which both the table and the request use.
 */
using System;
using System.Threading.Tasks;

using Foundation;
using UIKit;
using JallaTra.Core.Models;
using JallaTra.Core.Data;
using CoreGraphics;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using System.Net;
using System.Linq;

namespace VelriDor
{
    public class AccountViewController : RGViewController
    {
        /// <summary>
        /// Writes property names in camel case, both for the request body and when reading the
        /// response back into UserObject.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };
        private UIActivityIndicatorView hud;
        /// <summary>
        /// Holds the login prompt built in ViewWillAppear when no user is signed in; ViewDidAppear
        /// presents it once and clears it.
        /// </summary>
        private UIAlertController loginAlert;
        /// <summary>
        /// Created in ViewWillAppear for a signed-in user; UpdateUserSettings reads its sportsList,
        /// so it must be set before Update is tapped.
        /// </summary>
        private SportsSettingsTableDataSource dataSource;
        private UIView header = new UIView();
        private UIButton back = new UIButton();
        private UIButton submit = new UIButton();
        private UITextField fullName = new UITextField();
        private UILabel saoNewsletter = new UILabel();
        private UILabel partnerOffers = new UILabel();
        private UISwitch saoNewsletterSwitch = new UISwitch();
        private UISwitch partnerOffersSwitch = new UISwitch();
        private UIView prefsView = new UIView();
        public UITableView sportsTable = new UITableView();
        public AccountViewController()
        {
        }

        public override UIStatusBarStyle PreferredStatusBarStyle()
        {
            return UIStatusBarStyle.LightContent;
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // The alert is not shown from ViewWillAppear while the view is not yet on screen, so
            // it is presented here; clearing it stops later appearances from presenting it again.
            if (loginAlert != null)
            {
                PresentViewController(loginAlert, true, null);
                loginAlert = null;
            }
            AppHelper.LogEvent("preferences", "preferences", null, null);
        }

        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            EdgesForExtendedLayout = UIRectEdge.None;
            // On iOS 11 and later, safe-area-aware frames replace the ones from ViewDidLoad;
            // earlier versions keep the fixed 20-point offsets. For example, with insets of 44 top
            // and 34 bottom on an 812-point view, the header is 94 high, prefsView starts at 94
            // and is 684 high, and the table gets 484.
            if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
            {
                var safeArea = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;
                header.Frame = new CGRect(0, 0, View.Frame.Size.Width, 50 + safeArea.Top);
                back.Frame = new CGRect(10, safeArea.Top, 100, 40);
                submit.Frame = new CGRect(View.Frame.Size.Width - 100, safeArea.Top, 90, 40);
                prefsView.Frame = new CGRect(0, safeArea.Top + 50, View.Frame.Size.Width, View.Frame.Size.Height - 50 - safeArea.Top - safeArea.Bottom);
                // sportsTable is a subview of prefsView, so its y of 200 is measured from the top
                // of prefsView, below the name field and both switches.
                sportsTable.Frame = new CGRect(0, 200, View.Frame.Size.Width, prefsView.Frame.Size.Height - 200);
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
            View.BackgroundColor = UIColor.FromRGB(.96f, .96f, .96f);

            back.Frame = new CGRect(5, 20, 40, 40);
            back.SetTitle("Back", UIControlState.Normal);
            back.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            back.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            back.TouchUpInside += (sender, e) =>
            {
                DismissModalViewController(true);
            };
            View.AddSubview(back);

            submit.Frame = new CGRect(View.Frame.Size.Width - 100, 20, 90, 40);
            submit.SetTitle("Update", UIControlState.Normal);
            submit.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            submit.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;
            submit.TouchUpInside += (sender, e) =>
            {
                // With no signed-in user the button does nothing; ViewDidAppear has already
                // offered login in that case.
                if (DataManager.Manager.thisUser != null)
                {
                    // Both blocks are queued on the main thread in order, so hud is assigned
                    // before the update task starts.
                    BeginInvokeOnMainThread(() =>
                    {
                        hud = ShowHUD(View, "Please Wait", "Updating");
                    });

                    BeginInvokeOnMainThread(() =>
                    {
                        // Switch states and the name are read here on the main thread and passed
                        // as values, because the background task must not touch UIKit controls.
                        var news = saoNewsletterSwitch.On;
                        var offer = partnerOffersSwitch.On;

                        var name = fullName.Text;
                        // The network call blocks, so it runs off the main thread;
                        // UpdateUserSettings returns to the main thread itself when it finishes.
                        Task.Run(() =>
                        {
                            UpdateUserSettings(news,offer, DataManager.Manager.thisUser.data.results.id,name);

                        });
                    });
            }
            };
            View.AddSubview(submit);

            prefsView.BackgroundColor = UIColor.White;
            View.AddSubview(prefsView);

            fullName.SetBackgroundColor(UIColor.FromRGB(.96f, .96f, .96f));
            fullName.Layer.CornerRadius = 3;

            saoNewsletter.Text = "Receive SaO Newsletter";
            saoNewsletter.TextColor = UIColor.Black;
            saoNewsletter.Font = UIFont.SystemFontOfSize(12);
            saoNewsletter.TextAlignment = UITextAlignment.Left;
            saoNewsletter.Lines = 0;
            partnerOffers.Text = "Receive sportsbook partner offers";
            partnerOffers.TextColor = UIColor.Black;
            partnerOffers.Font = UIFont.SystemFontOfSize(12);
            partnerOffers.TextAlignment = UITextAlignment.Left;
            partnerOffers.Lines = 0;
            fullName.Placeholder = "Full Name";
            fullName.TintColor = UIColor.LightGray;
            fullName.TextColor = UIColor.Black;
            fullName.AutocorrectionType = UITextAutocorrectionType.No;
            fullName.AutocapitalizationType = UITextAutocapitalizationType.None;
            fullName.ShouldReturn += (textField2) =>
            {
                textField2.ResignFirstResponder();
                return true;
            };
            // These frames are in prefsView's coordinates: the name field sits at the top, then
            // each switch at x 30 with its label at x 90.
            fullName.Frame = new CGRect(30, 50, View.Frame.Size.Width - 60, 40);
            saoNewsletter.Frame = new CGRect(90, 100, View.Frame.Size.Width - 90, 50);
            saoNewsletterSwitch.Frame = new CGRect(30, 110, 51, 31);
            partnerOffers.Frame = new CGRect(90, 150, View.Frame.Size.Width - 90, 50);
            partnerOffersSwitch.Frame = new CGRect(30, 160, 51, 31);
            saoNewsletterSwitch.OnTintColor = Constants.Color.SAOLightAccent;
            partnerOffersSwitch.OnTintColor = Constants.Color.SAOLightAccent;
            sportsTable.Frame = new CGRect(0, 200, View.Frame.Size.Width, View.Frame.Size.Height - 200);
            prefsView.AddSubviews(saoNewsletterSwitch, partnerOffersSwitch, saoNewsletter, partnerOffers,fullName,sportsTable);
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            // With a signed-in user, the controls are refilled from the cached user on every
            // appearance, so changes saved by UpdateUserSettings show up the next time.
            if(DataManager.Manager.thisUser != null)
            {
                if(DataManager.Manager.thisUser.data.results.name != null)
                {
                    fullName.Text = DataManager.Manager.thisUser.data.results.name.ToString();
                    
                }else{
                    fullName.Text = "";
                }

                var metadata = DataManager.Manager.thisUser.data.results.metadata;
                if(metadata != null)
                {
                    // metadata is itself a JSON string; the user's email subscriptions and sports
                    // live inside it under User.
                    var newMetadata = JsonConvert.DeserializeObject<UserMetaData>(metadata);
                    // If email_subs is missing, the switches keep whatever state they already had.
                    if(newMetadata?.User?.email_subs != null)
                    {
                        if(newMetadata.User.email_subs.Contains("Newsletter"))
                        {
                            saoNewsletterSwitch.On = true;
                        }else{
                            saoNewsletterSwitch.On = false;
                        }

                        if(newMetadata.User.email_subs.Contains("Offers"))
                        {
                            partnerOffersSwitch.On = true;
                        }else{
                            partnerOffersSwitch.On = false;
                        }
                    }

                    // A fresh data source is built each time; its sportsList is null when the
                    // metadata has no User section.
                    dataSource = new SportsSettingsTableDataSource();
                    dataSource.sportsList = newMetadata?.User?.sports;
                    sportsTable.Source = dataSource;
                    sportsTable.ReloadData();
                }else{
                    saoNewsletterSwitch.On = false;
                    partnerOffersSwitch.On = false;
                    dataSource = new SportsSettingsTableDataSource();
                    dataSource.sportsList = new List<string>();
                    sportsTable.Source = dataSource;
                    sportsTable.ReloadData();
                }
            }else{
                // Show Sign Up Page
                UIAlertController alert = UIAlertController.Create("Account Preferences", "Account Preferences are only accessible with an account. Please login or create an account", UIAlertControllerStyle.Alert);

                alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (alert) =>
                {
                    var view = new LoginViewController();
                    PresentModalViewController(view, true);
                }));

                alert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, (alert) =>
                {
                    DismissModalViewController(true);
                }));

                // The alert is stored rather than presented, and ViewDidAppear shows it. Ok opens
                // the login screen; Cancel dismisses this controller.
                loginAlert = alert;
            }
        }

        /// <summary>
        /// Runs on a background thread and blocks on the request and the response. The body is a
        /// JSON object with name and metadata, where metadata is a JSON string built from the
        /// switches and the shared sports list. On success, the response's name and metadata
        /// replace those of the cached user. In every outcome, the indicator is stopped and this
        /// controller is dismissed on the main thread.
        /// </summary>
        public void UpdateUserSettings(bool newsletter, bool offers, long user_id, string name)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://api.example/users/" + user_id + "?key=YOUR_API_KEY");
            request.ContentType = "application/json";
            request.Method = "POST";

            var newSettings = new UserMetaData();
            newSettings.User = new UserMetaDataUser();
            newSettings.User.email_subs = new List<string>();
            newSettings.User.sports = new List<string>();
            // Each enabled switch adds one tag; for example, newsletter on and offers off gives
            // email_subs ["Newsletter"]. These are the same tags ViewWillAppear looks for.
            if (newsletter)
            {
                newSettings.User.email_subs.Add("Newsletter");
            }

            if (offers)
            {
                newSettings.User.email_subs.Add("Offers");
            }

            // The empty list made above is replaced by the table's list, so the sports sent are
            // those the data source holds at this moment.
            newSettings.User.sports = dataSource.sportsList;

            // Wrapping in an anonymous object yields a lowercase user key under camel casing; the
            // Replace turns it into User, the key the metadata is read back under.
            var contents = JsonConvert.SerializeObject(new { user = newSettings.User }, DefaultSerializerSettings);
            contents = contents.Replace("user", "User");
            try
            {
            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                // metadata goes in as a string, so it is serialized a second time and appears
                // escaped inside the outer object.
                string json = JsonConvert.SerializeObject(new { name = name, metadata = contents }, DefaultSerializerSettings);
                streamWriter.Write(json);

                streamWriter.Flush();
                streamWriter.Close();
            }

                using (var streamReader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
                {
                    var result = streamReader.ReadToEnd();
                    // Any response text containing "error" leaves the cached user unchanged, but
                    // the screen is still dismissed below.
                    if(!result.Contains("error"))
                    {
                        var data = JsonConvert.DeserializeObject<UserObject>(result, DefaultSerializerSettings);
                        DataManager.Manager.thisUser.data.results.metadata = data.data.results.metadata;
                        DataManager.Manager.thisUser.data.results.name = data.data.results.name;
                    }

                    BeginInvokeOnMainThread(() =>
                    {
                        hud?.StopAnimating();
                        DismissModalViewController(true);
                    
                    });
            }
            }catch(Exception){
                // A failed request or unreadable response ends the same way as a finished one: the
                // indicator is stopped and the screen dismissed, with no message shown.
                BeginInvokeOnMainThread(() =>
                {
                    hud?.StopAnimating();
                    DismissModalViewController(true);
                });
            }

        }
    }
}
