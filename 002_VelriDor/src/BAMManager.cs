/*
 * Fetches weighted promotions from a remote ad service, turns one into a tappable banner view,
 * tracks impressions with a five-day limit per promotion, and routes taps either to in-app screens
 * or to an external link. getBAMads supplies the BAMRoot that getBAMBanner draws from through
 * getRandomPromotion and getImageUrl. The banner either hands the chosen promotion to a scores
 * screen or sends its impression URLs at once, and its tap handler calls handlePromotion.
 * Impression dates are stored in a settings store under a key per promotion id;
 * shouldSendImpressionForId reads them and each completed impression request writes them. The same
 * file also holds an Info.plist configuration reader, the app's DataManager singleton built from
 * that configuration, a loader for stock sites and sports, and small holders that pair an image
 * key with a loaded image.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using CoreGraphics;
using UIKit;
using Foundation;

namespace VelriDor
{
    /// <summary>
    /// Loads promotions, builds banners, records impressions and handles taps. Its only state is
    /// the settings store that holds the last impression date of each promotion.
    /// </summary>
    public class BAMManager
    {
        /// <summary>
        /// Holds one entry per promotion, keyed "bam_id_&lt;id&gt;", whose value is the date of
        /// that promotion's last completed impression as "yyyy-MM-dd".
        /// </summary>
        protected readonly ISettingsManager SettingsManager = new SettingsManager();
        public BAMManager()
        {
        }
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };
        /// <summary>
        /// Appends parameters directly after the promotions path segment, so a query string must
        /// bring its own leading '?'. Returns null when the request throws, which includes
        /// non-success statuses that GetResponse raises as WebException. It also returns null when
        /// the body contains "error" anywhere, even inside a promotion's text.
        /// </summary>
        public BAMRoot getBAMads(long property, long placement, string parameters)
        {
            var request = (HttpWebRequest)WebRequest.Create("https://bam.actionnetwork.com/v1/affiliate/properties/" + property.ToString() + "/placements/" + placement.ToString() + "/promotions" + parameters);
            request.ContentType = "application/json";
            request.Method = "GET";
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (var streamReader = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();
                        // A plain substring test on the raw body, not a parsed error field.
                        if (!result.Contains("error"))
                        {
                            return JsonConvert.DeserializeObject<BAMRoot>(result, DefaultSerializerSettings);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }
        public UIView getBAMBanner(BAMRoot adRoot, string type, CGRect main_frame, UIViewController controller, string context, string adView = null)
        {
            UIView BAM_view = new UIView();
            BAM_view.BackgroundColor = Constants.Color.SAOTableBG;
            UIButton whole_image = new UIButton();
            whole_image.Layer.CornerRadius = 4;
            whole_image.Layer.MasksToBounds = true;
            // The height of 125 is provisional; it is replaced once the image's scaled height is
            // known.
            whole_image.Frame = new CGRect(5, 5, main_frame.Size.Width - 10, 125);
            // A promotion is picked before the image is checked, so a banner that returns null
            // still consumed one random pick.
            BAMPromotion promo = getRandomPromotion(adRoot);
            // The type argument selects the image variant by its image_type name, for example a
            // banner size.
            string url = getImageUrl(promo.images, type);
            // A promotion with no image of the requested type gives no banner at all.
            if (url == null || url.Equals(""))
            {
                return null;
            }
            UIImageView banner_image = new UIImageView();
            // The image is fetched synchronously on the calling thread; an unreadable download
            // gives no banner.
            NSData image_data = NSData.FromUrl(NSUrl.FromString(url));
            banner_image.Image = image_data == null ? null : UIImage.LoadFromData(image_data);
            if (banner_image.Image == null)
            {
                return null;
            }
            float w = (float)banner_image.Image.Size.Width;
            float h = (float)banner_image.Image.Size.Height;
            // Scales the image to the button's width while keeping its aspect ratio. For example,
            // with a main frame 320 wide the button is 310 wide; a 600×250 image gives ratio
            // 310/600 ≈ 0.517 and a height of about 129.
            float ratio = (float)((whole_image.Frame.Size.Width) / ((nfloat)w));
            banner_image.Frame = new CGRect(0, 0, whole_image.Frame.Size.Width, (nfloat)(h * ratio));
            banner_image.ContentMode = UIViewContentMode.ScaleAspectFit;
            banner_image.Layer.MasksToBounds = true;
            banner_image.ClipsToBounds = true;
            // Resizes the button to the scaled image height, replacing the provisional 125.
            whole_image.Frame = new CGRect(5, 5, main_frame.Size.Width - 10, banner_image.Frame.Size.Height);
            whole_image.AddSubview(banner_image);
            whole_image.TouchUpInside += (sender, e) =>
            {
                handlePromotion(promo, adRoot, controller, context);
            };
            // The outer view adds a 5-point margin above and below the button, hence the +10.
            BAM_view.Frame = new CGRect(0, 0, main_frame.Size.Width, banner_image.Frame.Size.Height + 10);
            BAM_view.AddSubview(whole_image);
            // On a scores screen the promotion is only stored in the slot named by adView ("1",
            // "A", "B" or "C") and no impression is sent here. Any other adView value, or null,
            // stores nothing. On every other controller the impression is sent as soon as the
            // banner is built.
            if (controller is SAOScoresView)
            {
                if (adView != null)
                {
                    if (adView.Equals("1")) { ((SAOScoresView)controller).promoGib = promo; }
                    else if (adView.Equals("A")) { ((SAOScoresView)controller).promoA = promo; }
                    else if (adView.Equals("B")) { ((SAOScoresView)controller).promoB = promo; }
                    else if (adView.Equals("C")) { ((SAOScoresView)controller).promoC = promo; }
                }
            }
            else
            {
                sendImpressionsForPromo(promo);
            }
            return BAM_view;
        }
        public void sendImpressionsForPromo(BAMPromotion promo)
        {
            // This event is logged on every call; the "_true" event below marks only calls that
            // actually send.
            Firebase.Analytics.Analytics.LogEvent("send_bam_impression_for_promo", null);
            // Sends only when the promotion has impression URLs and none of its impressions
            // completed within the last five days.
            if (promo.additional_attributes.impression_urls != null && promo.additional_attributes.impression_urls.Count > 0  && shouldSendImpressionForId(promo.id))
            {
                Firebase.Analytics.Analytics.LogEvent("send_bam_impression_for_promo_true", null);
                // Each sendUrlImpression is async void and is not awaited, so all of a promotion's
                // URLs are requested concurrently, and each completed request rewrites the stored
                // date.
                foreach (string url in promo.additional_attributes.impression_urls)
                {
                    sendUrlImpression(url, promo.id);
                }
            }
        }
        /// <summary>
        /// No stored date means the promotion was never recorded, so the impression is sent. A
        /// stored value that fails to parse leaves dateTime at DateTime.MinValue, which is far more
        /// than five days ago, so it is also sent.
        /// </summary>
        private bool shouldSendImpressionForId(long id)
        {
            string existingDate = SettingsManager.Read<string>("bam_id_" + id.ToString());
            if (existingDate != null)
            {
                DateTime.TryParse(existingDate, out var dateTime);
                return IsMoreThanFiveDaysAgo(dateTime);
            }
            return true;
        }
        /// <summary>
        /// Compares against local now. A date stored as "yyyy-MM-dd" parses to midnight, so a
        /// promotion recorded on day X becomes eligible again during day X+5. At noon of that day
        /// the difference is 5.5 days, which is greater than 5.
        /// </summary>
        public static bool IsMoreThanFiveDaysAgo(DateTime date)
        {
            TimeSpan timeDifference = DateTime.Now - date;
            return timeDifference.TotalDays > 5.0;
        }
        /// <summary>
        /// Records the date after GetAsync returns, whatever the HTTP status. Any exception, such
        /// as a network failure or a malformed URL, is swallowed, and then no date is written, so
        /// the impression stays eligible.
        /// </summary>
        private async void sendUrlImpression(string url, long id)
        {
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                try
                {
                    var response = await httpClient.GetAsync(url);
                    AppsFlyerImpression(id);
                    Firebase.Analytics.Analytics.LogEvent("send_bam_url_impression", null);
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Despite its name, this method only writes today's local date as the promotion's last
        /// impression date; shouldSendImpressionForId reads that entry back.
        /// </summary>
        private void AppsFlyerImpression(long id)
        {
            DateTime now = DateTime.Now;
            string dateString = now.ToString("yyyy-MM-dd");
            SettingsManager.Write<string>("bam_id_" + id.ToString(), dateString);
        }
        /// <summary>
        /// Weighted pick: weight i is the chance of promotion i out of the total. With weightings
        /// [3, 1], randomNumber falls in 0..3. Values 0–2 are below 3 and return the first
        /// promotion. For 3, subtracting 3 leaves 0, which is below 1, so the second is returned.
        /// Missing or empty weightings fall back to the first promotion.
        /// </summary>
        public BAMPromotion getRandomPromotion(BAMRoot root)
        {
            if (root.weightings == null || !root.weightings.Any() || root.promotions == null || !root.promotions.Any())
            {
                return root.promotions.FirstOrDefault();
            }
            // Only pairs present in both lists are walked. If the total includes weights beyond
            // the last promotion, the loop can run out and the last promotion is returned instead.
            int listLength = Math.Min(root.weightings.Count, root.promotions.Count);
            long totalWeight = root.weightings.Sum();
            Random random = new Random();
            long randomNumber = random.Next((int)totalWeight);
            for (int i = 0; i < listLength; i++)
            {
                if (randomNumber < root.weightings[i])
                {
                    return root.promotions[i];
                }
                randomNumber -= root.weightings[i];
            }
            return root.promotions.LastOrDefault();
        }
        /// <summary>
        /// Returns the URL of the first image whose type name matches exactly, case-sensitively, or
        /// null when none matches.
        /// </summary>
        public string getImageUrl(List<BAMImage> images, string name)
        {
            BAMImage image = images.FirstOrDefault(i => i.image_type.name.Equals(name));
            if (image != null)
            {
                return image.image_url;
            }
            return null;
        }
        /// <summary>
        /// alt_link keywords are matched case-insensitively as substrings, so the order of checks
        /// decides which wins: salesview, notifications and bracket return first, then browser,
        /// then matchup, then premium, then zentetec.
        /// </summary>
        public void handlePromotion(BAMPromotion promo, BAMRoot adRoot, UIViewController mycontroller, string context)
        {
            string alt_link = "";
            string sportId = "";
            string gameId = "";
            string url = "";
            if (promo.alternate_link != null && !promo.alternate_link.Equals(""))
            {
                // Matching is done on a lower-cased copy, but the Split and Replace calls below
                // work on the original text.
                alt_link = promo.alternate_link;
                if (alt_link.ToLower().Contains("matchup"))
                {
                    // Expects colon-separated parts such as "matchup:abc:123", which gives sportId
                    // "abc" and gameId "123". With fewer than three parts both stay empty.
                    List<string> listOfItems = alt_link.Split(":").ToList();
                    if (listOfItems.Count > 2)
                    {
                        sportId = listOfItems[1];
                        gameId = listOfItems[2];
                    }
                }
                if (alt_link.ToLower().Contains("premium"))
                {
                    // For "premium:abc" the sport is "abc"; without a second part sportId stays
                    // empty.
                    List<string> listOfItems = alt_link.Split(":").ToList();
                    if (listOfItems.Count > 1)
                    {
                        sportId = listOfItems[1];
                    }
                }
                if (alt_link.ToLower().Contains("browser"))
                {
                    // Strips the exact lower-case "browser:" prefix; other casings are kept in the
                    // URL.
                    url = alt_link.Replace("browser:", "");
                }
                if (alt_link.ToLower().Contains("salesview"))
                {
                    SAOPremiumCore premiumView = new SAOPremiumCore();
                    mycontroller.PresentModalViewController(premiumView, true);
                    return;
                }
                else if (alt_link.ToLower().Contains("notifications"))
                {
                    PushNotificationSettingsView notificationView = new PushNotificationSettingsView();
                    mycontroller.PresentModalViewController(notificationView, true);
                    return;
                }
                else if (alt_link.ToLower().Contains("bracket"))
                {
                    // The bracket screen is opened with the preferred sport switched to NCAAB
                    // first, and that choice persists through the PreferredSport setter.
                    DataManager.Manager.PreferredSport = DataManager.Manager.GetSport((long)Constants.Sport.NCAAB);
                    var bracketView = new SAOBracketView();
                    bracketView.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                    mycontroller.PresentViewController(bracketView, true, null);
                    return;
                }
                if (alt_link.ToLower().Contains("browser"))
                {
                    if (!url.Equals("")) 
                    {
                        var newURL = new NSUrl(url);
                        UIApplication.SharedApplication.OpenUrl(newURL);
                    }
                }
                else if (alt_link.ToLower().Contains("matchup"))
                {
                    // The lower-cased hashtag of the current sport is compared with sportId
                    // exactly as it was written in the link. If they differ, the app moves to tab
                    // 3 and changes sport instead of opening the game.
                    if (!DataManager.Manager.PreferredSport.Hashtag.ToLower().Equals(sportId))
                    {
                        AppDelegate appDelegate = (AppDelegate)UIApplication.SharedApplication?.Delegate;
                        appDelegate.tabBarController.switchTab(3);
                        ((SAOPremiumView)appDelegate.tabBarController.tab3).changeSport(sportId, null);
                    }
                    else
                    {
                        if (gameId != null && !gameId.Equals(""))
                        {
                            // Searches the home screen's loaded game lists for the id. If nothing
                            // matches, nothing is presented. long.Parse throws on a gameId that is
                            // not numeric.
                            foreach (List<SAOGame> gamelist in ((AppDelegate)UIApplication.SharedApplication?.Delegate).homeView.dataSource.gamesList)
                            {
                                foreach (SAOGame control in gamelist)
                                {
                                    if (control.id == long.Parse(gameId))
                                    {
                                        var gameView = new SAOMatchupsView(control, false, ((AppDelegate)UIApplication.SharedApplication?.Delegate).homeView.dataSource.premiumPicks, true);
                                        gameView.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
                                        mycontroller.PresentViewController(gameView, true, null);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached only when the link matched neither browser nor matchup; premium is
                    // checked before zentetec.
                    if (alt_link.ToLower().Contains("premium"))
                    {
                        AppDelegate appDelegate = (AppDelegate)UIApplication.SharedApplication?.Delegate;
                        appDelegate.tabBarController.switchTab(3);
                        ((SAOPremiumView)appDelegate.tabBarController.tab3).changeSport(sportId, null);
                    }
                    else if (alt_link.ToLower().Contains("zentetec"))
                    {
                        AppDelegate appDelegate = (AppDelegate)UIApplication.SharedApplication?.Delegate;
                        appDelegate.tabBarController.switchTab(4);                        
                    }
                }
            }
            else
            {
                //open safari action network with context and banner info 
                url = "https://switchboard.actionnetwork.com/offers?affiliateId="+promo.affiliate.id.ToString()+"&campaignId="+promo.campaign.id.ToString()+"&stateCode="+adRoot.location+"&context="+context+"&propertyId=4";
                var newURL = new NSUrl(url);
                UIApplication.SharedApplication.OpenUrl(newURL);
            }
        }
    }
    /// <summary>
    /// Reads values from the "JallaTra" dictionary in Info.plist; Manager is created once, with
    /// double-checked locking on the volatile field.
    /// </summary>
    public class ConfigurationManager
    {
        private const string __JallaTraDictionaryKey = "JallaTra";
        protected readonly NSDictionary ConfigurationDictionary;
        /// <summary>
        /// volatile makes sure a thread that skips the lock sees a fully built instance.
        /// </summary>
        private static volatile ConfigurationManager __Manager;
        private static object __SingletonInitializerLock = new object();

        public static ConfigurationManager Manager
        {
            get
            {
                if (__Manager == null)
                {
                    lock (__SingletonInitializerLock)
                    {
                        if (__Manager == null)
                        {
                            // If the "JallaTra" entry is missing or is not a dictionary, the
                            // instance is built around null.
                            __Manager = new ConfigurationManager(NSBundle.MainBundle.InfoDictionary[__JallaTraDictionaryKey] as NSDictionary);
                        }
                    }
                }

                return __Manager;
            }
        }

        public ConfigurationManager(NSDictionary configurationDictionary)
        {
            ConfigurationDictionary = configurationDictionary;
        }

        public string StringForKey(string key)
        {
            // Returns null when the key is missing or its value is not a string.
            return ValueForKey<NSString>(key)?.ToString();
        }

        public long LongForKey(string key)
        {
            // Unlike StringForKey there is no null check: a missing key or a non-number value
            // makes the as-cast give null, and reading LongValue then throws
            // NullReferenceException.
            return ValueForKey<NSNumber>(key).LongValue;
        }

        public T ValueForKey<T>(string key) where T : class
        {
            // Uses a key path, so a dotted key such as "S3.Protocol" walks nested dictionaries. A
            // value of another type becomes null through the as-cast.
            return ConfigurationDictionary.ValueForKeyPath(new NSString(key)) as T;
        }
    }
    /// <summary>
    /// The app's single data manager. It binds the shared core data layer to this app's
    /// configuration, HTTP endpoints and settings store, and adds push-tag upkeep and automatic
    /// saving of favourite teams' games.
    /// </summary>
    public class DataManager : JallaTra.Core.Data.DataManager
    {
        private const string __PreferredSiteIdSettingsKey = "DataManager.PreferredSiteId";
        private const string __PreferredSportIdSettingsKey = "DataManager.PreferredSportId";

        /// <summary>
        /// Static fields are initialised in textual order, so this base URI and the two stock lists
        /// below are ready before Manager is constructed from them. Moving Manager above them would
        /// hand it nulls.
        /// </summary>
        private static readonly string S3BaseUri = string.Format("{0}://{1}", ConfigurationManager.Manager.StringForKey("S3.Protocol"), ConfigurationManager.Manager.StringForKey("S3.Host"));
        private static readonly IList<ISite> _StockSites = StockDataLoader.SitesFromConfiguration(ConfigurationKeys.Stock.Sites);
        private static readonly IList<ISport> _SAOStockSports = StockDataLoader.SportsFromConfiguration(ConfigurationKeys.Stock.Sports);
        public static readonly DataManager Manager = new DataManager(
            new HttpClient(), 
            new HttpClient(S3BaseUri), //iOS uses s3.amazonaws producation endpoints for s3 data stores
            new HttpClient("https://s3.amazonaws.com/json.sportsdata.example/"),
            new HttpClient("https://charlotte.sportsdata.example"),
            new HttpClient("https://s3.amazonaws.com/ecr-backup/"),
            new HttpClient("https://api-p.sportsdata.example/"),
            new HttpClient("http://clayton.sportsdata.example/"),
            new HttpClient("https://sportsdata.example/"),
            new HttpClient("https://parlay-api.sportsdata.example/"),
            new SettingsManager(),
            _StockSites,
            _SAOStockSports,
            true);
        private DataManager(JallaTra.Core.Networking.Interfaces.IHttpClient jallaTraApiClient, JallaTra.Core.Networking.Interfaces.IHttpClient s3Client, JallaTra.Core.Networking.Interfaces.IHttpClient projClient, JallaTra.Core.Networking.Interfaces.IHttpClient projTestClient, JallaTra.Core.Networking.Interfaces.IHttpClient cvrClient, JallaTra.Core.Networking.Interfaces.IHttpClient slateClient, JallaTra.Core.Networking.Interfaces.IHttpClient claytonClient, JallaTra.Core.Networking.Interfaces.IHttpClient rgClient, JallaTra.Core.Networking.Interfaces.IHttpClient parlayClient, JallaTra.Core.Data.ISettingsManager settingsManager, System.Collections.Generic.IList<JallaTra.Core.Models.ISite> sitesList, System.Collections.Generic.IList<JallaTra.Core.Models.ISport> sportsList, bool isEveryBet) : base(jallaTraApiClient, s3Client, projClient, projTestClient, cvrClient, slateClient, claytonClient, rgClient, parlayClient, settingsManager, sitesList, sportsList, isEveryBet)
        {
        }

        /// <summary>
        /// Lazily resolves the site from the stored id; when no site has that id, the first known
        /// site is used. The setter persists only the id and writes only when a different instance
        /// is assigned.
        /// </summary>
        public override ISite PreferredSite
        {
            get
            {
                if (_PreferredSite == null)
                {
                    long preferredSiteId = SettingsManager.Read<long>(__PreferredSiteIdSettingsKey);

                    _PreferredSite = GetSite(preferredSiteId) ?? Sites?.First();
                }

                return _PreferredSite;
            }

            set
            {
                if (value != _PreferredSite)
                {
                    _PreferredSite = value;

                    SettingsManager.Write(__PreferredSiteIdSettingsKey, _PreferredSite.Id);
                }
            }
        }

        /// <summary>
        /// Works the same way as PreferredSite. Other code reads PreferredSport.Hashtag, for
        /// example when routing promotion links, so this falls back to the first sport rather than
        /// staying null.
        /// </summary>
        public override ISport PreferredSport
        {
            get
            {                
                if (_PreferredSport == null)
                {
                    var preferredSportId = SettingsManager.Read<long>(__PreferredSportIdSettingsKey);
                    
                    _PreferredSport = GetSport(preferredSportId) ?? Sports?.First();
                }

                return _PreferredSport;
            }

            set
            {
                if (value != _PreferredSport)
                {
                    _PreferredSport = value;

                    SettingsManager.Write(__PreferredSportIdSettingsKey, _PreferredSport.Id);
                }
            }
        }

        /// <summary>
        /// Tag names replace dots with underscores, so prop id "1.5" becomes "prop_1_5". Any
        /// exception stops the loop, so later tags in the list stay set, and the exception is
        /// logged.
        /// </summary>
        public virtual void deleteProps(List<SAOSavedProp> removeList, string sport)
        {
            try
            {
                foreach (var model in removeList)
                {
                    OneSignalSDK.DotNet.OneSignal.User.RemoveTag("prop_" + model?.propid.Replace(".", "_"));
                }
            }
            catch (Exception e)
            {
                AppHelper.LogException("exception", e.ToString());
                Firebase.Crashlytics.Crashlytics.SharedInstance.Log("Exception details: " + e.ToString());
            }
        }

        /// <summary>
        /// Removes tags of the form "event_&lt;sport lower-cased&gt;_&lt;gameid&gt;", the same form
        /// AutoFavorite adds. The sport argument must not be null.
        /// </summary>
        public override void deleteTags(List<SAOSavedGame> removeList, string sport)
        {
            try
            {
                foreach (var model in removeList)
                {
                    OneSignalSDK.DotNet.OneSignal.User.RemoveTag("event_" + sport.ToLower() + "_" + model?.gameid);
                }
            }
            catch (Exception e)
            {
                AppHelper.LogException("exception", e.ToString());
                Firebase.Crashlytics.Crashlytics.SharedInstance.Log("Exception details: " + e.ToString());
            }
        }

        /// <summary>
        /// Blocks the calling thread until the extended scores for that date arrive; the date is
        /// sent as "yyyy-MM-dd".
        /// </summary>
        public static SAOScoresData GetGames(DateTime currentDate, ISport sport)
        {
            if (sport?.Hashtag == null)
            {
                return null;
            }

            var result = Task.Run(() => DataManager.Manager.getSAOExtendedScores("sports/" + sport.Hashtag?.ToLower() + "/extended", currentDate.ToString("yyyy-MM-dd"), sport.Id, true, false, false)).Result;

            // A result with no status becomes an empty scores object. Status 400 keeps the object
            // but clears its games, so callers can always read data.
            if (result?.status == null)
            {
                result = new SAOScoresData() { data = new List<SAOGame>() };
            } else if (result.status.Equals(400))
            {
                result.data = new List<SAOGame>();
            }
            return result;
        }

        /// <summary>
        /// The coming games of a favourite-teams sport: that sport's games of today (the date held
        /// 10 hours behind UTC, as the scores screen holds it) that have not started yet.
        /// </summary>
        private List<SAOGame> GetNextGame(KeyValuePair<string, List<SAOTeam>> keypair)
        {
            var games = GetGames(DateTime.UtcNow.AddHours(-10), GetSport(keypair.Key))?.data ?? new List<SAOGame>();
            return games.Where(game => game?.state != null && game.state.ToLower().Equals("pregame")).ToList();
        }
        /// <summary>
        /// The base step runs first, and the saved games are awaited before merging so that games
        /// already saved are not added twice.
        /// </summary>
        public async override void AutoFavorite()
        {
            base.AutoFavorite();

            await DataManager.Manager.readMyGamesData();

            if (DataManager.Manager?.userPreferenceData?.teams != null && DataManager.Manager.userPreferenceData.teams.Count > 0)
            {
                foreach (var keypair in DataManager.Manager.userPreferenceData.teams)
                {
                    var sport = DataManager.Manager.GetSport(keypair.Key);
                    // Favourite team hashtags are lower-cased here and matched against each game's
                    // lower-cased home or away hashtag.
                    List<string> teams = keypair.Value.Select(team => team.hashtag.ToLower()).ToList();
                    List<SAOGame> games = GetNextGame(keypair);

                    List<SAOSavedGame> myGames;
                    // Saved games are keyed by lower-cased sport hashtag. A sport with none yet
                    // starts from an empty list.
                    DataManager.Manager.myGamesData.games.TryGetValue(sport.Hashtag.ToLower(), out myGames);

                    if (myGames == null)
                    {
                        myGames = new List<SAOSavedGame>();
                    }

                    foreach (var game in games)
                    {
                        // Adds a game only if its id is not saved yet and one of the favourite
                        // teams plays in it.
                        if (myGames.Where(arg => arg.gameid == game.id).ToList().Count <= 0 && teams.Any(team => game.away.hashtag.ToLower().Equals(team) || game.home.hashtag.ToLower().Equals(team)))
                        {
                            //add as a saved game
                            var savedGame = new SAOSavedGame() { date = game.date, gameid = game.id };
                        
                            myGames.Add(savedGame);

                            //add as a tag
                            OneSignalSDK.DotNet.OneSignal.User.AddTag("event_" + sport.Hashtag.ToLower() + "_" + game.id, "1");
                        }
                    }

                    // Writes the merged list back even when nothing was added.
                    DataManager.Manager.myGamesData.games[sport.Hashtag.ToLower()] = myGames;
                }
            }
            // Runs even when there are no favourite teams, so the loaded saved games are always
            // written back.
            DataManager.Manager.writeMyGamesData();
        }
    }
    /// <summary>
    /// Builds the stock sites and sports from arrays of dictionaries in the configuration. A
    /// missing key or a malformed entry throws while DataManager's static fields are being
    /// initialised.
    /// </summary>
    internal static class StockDataLoader
    {
        public static IList<ISport> SportsFromConfiguration(string key)
        {
            return ObjectsFromConfiguration<ISport>(key, SportFromDictionary);
        }

        public static IList<ISite> SitesFromConfiguration(string key)
        {
            return ObjectsFromConfiguration<ISite>(key, SiteFromDictionary);
        }

        private static ISport SportFromDictionary(NSDictionary dictionary)
        {
            Sport result = new Sport();

            result.Id = dictionary.GetSafeNumberForKey("Id").LongValue;
            result.Name = dictionary.ObjectForKey<NSString>("Name").ToString();
            result.Hashtag = dictionary.ObjectForKey<NSString>("Hashtag").ToString();
            // Season dates are parsed with the current culture; a missing or unparseable value
            // throws.
            result.SeasonStart = DateTime.Parse(dictionary.ObjectForKey<NSString>("SeasonStart"));
            result.SeasonEnd = DateTime.Parse(dictionary.ObjectForKey<NSString>("SeasonEnd"));

            return result;
        }

        private static ISite SiteFromDictionary(NSDictionary dictionary)
        {
            Site result = new Site();

            result.Id = dictionary.GetSafeNumberForKey("Id").LongValue;
            result.Name = dictionary.ObjectForKey<NSString>("Name").ToString();
            result.IconName = dictionary.ObjectForKey<NSString>("IconName").ToString();

            return result;
        }

        private static IList<T> ObjectsFromConfiguration<T>(string key, Func<NSDictionary, T> selector)
        {
            // Reads the array at the key path and converts each dictionary with the selector,
            // keeping the order of the configuration.
            return NSArray.FromArray<NSDictionary>(ConfigurationManager.Manager.ValueForKey<NSArray>(key)).Select(selector).ToList();
        }
    }
    /// <summary>
    /// Pairs a team image URL with its loaded image; the classes below pair other image keys with
    /// their loaded images in the same way.
    /// </summary>
    public class SAOTeamImage
    {
        public string teamurl;
        public UIImage image;
    }
    public class SAOProfileImage
    {
        public string avatar;
        public UIImage image;
    }

    public class SAOPlayerImage
    {
        public string xml_id;
        public UIImage headshot;
    }
    public class SAOBookIconImage
    {
        public string icon;
        public UIImage book;
    }
    public class SAOAdIconImage
    {
        public string icon;
        public UIImage ad;
    }
}
