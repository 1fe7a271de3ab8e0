/*
 * Builds and fills a table cell that shows one expert's premium pick: a header with avatar, name,
 * follow bell and date, then the pick title, a star rating or units, an optional embedded video,
 * the analysis converted from HTML, an odds-compare area and an optional bet export button. The
 * constructor creates every subview and wires the bell, favorite and export taps. UpdateCell must
 * run next with the pick and its data. It stores the pick, game and market that the tap handlers
 * read, sets the visibility flags and writes the row height into the data source's rowHeights.
 * LayoutSubviews then positions the views from that state, using the same vertical offsets
 * UpdateCell used to compute the height. Favorites persist through DataManager's saved-games data
 * and are mirrored into OneSignal tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Microsoft.Maui.Storage;
using UIKit;
using Newtonsoft.Json;
using System.Net.Http;
using JallaTra.Core.Models;
using System.Threading.Tasks;
using JallaTra.Core.Networking;
using Newtonsoft.Json.Serialization;
using System.Net.WebSockets;
using WebKit;
using RestSharp;
using Foundation;
using Firebase.Analytics;
using System.Text.RegularExpressions;
using OneSignalSDK.DotNet;

namespace VelriDor
{
	/// <summary>
	/// Table cell for one premium pick; when the pick is null it shows only a roadblock image
	/// scaled to the table width.
	/// </summary>
	public class SAOExpertPickTableCell : UITableViewCell
	{
		/// <summary>
		/// Starts as an empty table so layout code that reads its frame width before UpdateCell
		/// gets zero rather than a null reference; UpdateCell replaces it with the real table,
		/// whose width positions the favorite controls and the pick icon.
		/// </summary>
		UITableView myTable = new UITableView ();
		/// <summary>
		/// Container for the odds-compare widget; UpdateCell removes its subviews on each call so a
		/// reused cell never stacks widgets from an earlier pick.
		/// </summary>
		UIView oddsCompare = new UIView ();
		public UILabel title;
		public UILabel username, expert_name, analysis, marketing, date, units;
		public UIImageView pickIcon;
		public UIButton favorite, favorite_click, bell;
		public UIView line;
		public UILabel game_title, special_pick;
		public UIImageView avatar;
		WKWebView webView;
		public UIImageView roadblock;
		public bool singleGame = false;
		UIView box;
		UIButton betslip_export;
		public UIButton showOddsButton = new UIButton();
		public UIButton showMatchupButton = new UIButton();
		/// <summary>
		/// Height reserved at the bottom of the cell for odds compare: 0, 50 for the button strip,
		/// or 177.5 for an inline widget; LayoutSubviews pins the container to it and UpdateCell
		/// adds it to the row height.
		/// </summary>
		float oddsCompareHeight = 0f;
		public float rowHeight = 50f;
        Dictionary<string, SAOBookObject> books = new Dictionary<string, SAOBookObject>();
        /// <summary>
        /// Export link read from the pick's analysis; the export button acts only when this is
        /// non-null and lacks the excluded substring.
        /// </summary>
        string pick_url = null;
        SAOOdds pickOdds = null;
        /// <summary>
        /// Pick shown by this cell; the bell and favorite handlers read it at tap time, so they act
        /// on whatever UpdateCell stored last.
        /// </summary>
        SAOPremiumPick thisPick = null;
        public SAOGame thisGame = null;
        SettingsManager settingsManager = new SettingsManager();
        /// <summary>
        /// Market behind the export button; when its odds meta is present, a tap toggles it on the
        /// in-app bet slip instead of opening pick_url.
        /// </summary>
        SAOParlayMarket fanduelParlayMarket = null;
		/// <summary>
		/// Must be set before UpdateCell, which reads hasTrial, myView and rowHeights from it
		/// without a null check.
		/// </summary>
		public SAOExpertPicksTableDataSource dataSource;

		/// <summary>
		/// Creates all subviews once per reusable cell, with empty text; the tap handlers read the
		/// fields at tap time, so one handler serves every pick the cell later shows.
		/// </summary>
		public SAOExpertPickTableCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId)
		{
			ContentView.BackgroundColor = Constants.Color.SAOTableBG;

			title = new UILabel ();
			title.Text = "";
            title.TextAlignment = UITextAlignment.Left;
            title.TextColor = Constants.Color.EBDarkText;
            title.Font = UIFont.SystemFontOfSize (14, UIFontWeight.Bold);
			// Lines = 0 lets the label wrap to any number of lines, which the SizeToFit calls in
			// UpdateCell and LayoutSubviews rely on to grow its height.
			title.Lines = 0;

			expert_name = new UILabel ();
			expert_name.Text = "";
            expert_name.TextAlignment = UITextAlignment.Left;
            expert_name.TextColor = Constants.Color.EBDarkText;
            expert_name.Font = UIFont.SystemFontOfSize (14, UIFontWeight.Bold);
            expert_name.Lines = 0;

			favorite = new UIButton ();
			favorite.SetBackgroundImage(UIImage.FromBundle ("star_icon_blue"), UIControlState.Normal);

			// Transparent, larger tap target laid over the small star; ExclusiveTouch keeps it
			// from tracking touches at the same time as another view.
			favorite_click = new UIButton ();
			favorite_click.ExclusiveTouch = true;

			special_pick = new UILabel ();
			special_pick.Text = "";
            special_pick.TextAlignment = UITextAlignment.Center;
            special_pick.TextColor = Constants.Color.EBDarkText;
            special_pick.Font = UIFont.SystemFontOfSize (8, UIFontWeight.Bold);
            special_pick.Lines = 1;


			game_title = new UILabel ();
			game_title.Text = "";
            game_title.TextAlignment = UITextAlignment.Left;
			game_title.TextColor = Constants.Color.EBDarkGray;
			game_title.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			game_title.Lines = 0;

			username = new UILabel ();
			username.Text = "";
            username.TextAlignment = UITextAlignment.Left;
            username.TextColor = Constants.Color.EBDarkGray;
            username.Font = UIFont.SystemFontOfSize (12, UIFontWeight.Regular);
			username.Lines = 0;

			units = new UILabel ();
			units.Text = "";
            units.TextAlignment = UITextAlignment.Left;
            units.TextColor = Constants.Color.EBDarkGray;
            units.Font = UIFont.SystemFontOfSize (12, UIFontWeight.Regular);
			units.Lines = 0;

			marketing = new UILabel ();
			marketing.Text = "";
            marketing.TextAlignment = UITextAlignment.Left;
            marketing.TextColor = Constants.Color.EBOffersGreen;
            marketing.Font = UIFont.SystemFontOfSize (12, UIFontWeight.Regular);
			marketing.Lines = 0;

			date = new UILabel ();
			date.Text = "";
            date.TextAlignment = UITextAlignment.Right;
            date.TextColor = Constants.Color.EBDarkGray;
            date.Font = UIFont.SystemFontOfSize (12, UIFontWeight.Bold);
			date.Lines = 0;

			analysis = new UILabel ();
			analysis.Text = "";
            analysis.TextAlignment = UITextAlignment.Left;
            analysis.TextColor = Constants.Color.EBDarkText;
			analysis.Font = UIFont.SystemFontOfSize (13, UIFontWeight.Regular);
			analysis.Lines = 0;

			// Script is enabled so the embedded video iframe can run its player; the web view is
			// created with the content bounds, and UpdateCell and LayoutSubviews set its real
			// frame.
			var wni = new WKPreferences
			{
				JavaScriptEnabled = true,
				JavaScriptCanOpenWindowsAutomatically = true
            };
            var wc = new WKWebViewConfiguration
            {
                Preferences = wni
            };
            webView = new WKWebView(ContentView.Bounds, wc);
            webView.UIDelegate = new SAOWKUIDelegate();
            webView.NavigationDelegate = new AllowAllDelegate();

			betslip_export = new UIButton ();

			bell = new UIButton ();
			bell.SetImage (UIImage.FromBundle ("bell_empty"), UIControlState.Normal);
            // Follows or unfollows the pick's expert by toggling a OneSignal tag named
            // action_<guid>_picks, where the value "1" means following.
            bell.TouchUpInside += (sender, e) =>
            {
                // Without an expert guid no tag key can be built, so the tap is ignored.
                if (thisPick?.user?.guid == null) return;
                // Until the EXPERTPUSH2 setting reads true, a tap stores it and asks for
                // confirmation instead of toggling; only Confirm performs the toggle, and later
                // taps skip the dialog.
                if(settingsManager.Read<bool>("EXPERTPUSH2") == null || settingsManager.Read<bool>("EXPERTPUSH2") == false)
                {
                    settingsManager.Write<bool>("EXPERTPUSH2", true);
                    var alert = UIAlertController.Create("Alert", "Heads up: this will create duplicate notifications if you have sport notifications turned on", UIAlertControllerStyle.Alert);
                    alert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, null));
                    alert.AddAction(UIAlertAction.Create("Confirm", UIAlertActionStyle.Default, action =>
                    {
                        // Tags are read again at confirm time, so the toggle flips the current
                        // state and not the state from when the cell was filled.
                        var tags = OneSignal.User.GetTags();
                        string key = "action_" + thisPick.user.guid + "_picks";
                        var karma = false;
                        if (tags.ContainsKey(key) && tags[key] != null && tags[key].ToString().Equals("1"))
                            karma = true;
                        karma = !karma;
                        if (karma == true)
                        {
                            OneSignal.User.AddTag(key, "1");
                            bell.SetImage(UIImage.FromBundle("bell_full"), UIControlState.Normal);
                        }
                        else
                        {
                            OneSignal.User.RemoveTag(key);
                            bell.SetImage(UIImage.FromBundle ("bell_empty"), UIControlState.Normal);
                        }
                    }));
                    // Presents from the parent controller when there is one, otherwise from
                    // myView.
                    if (dataSource?.parentView != null)
                        dataSource.parentView.PresentViewController(alert, true, null);
                    else if (dataSource?.myView != null)
                        dataSource.myView.PresentViewController(alert, true, null);
                    return;
                }
                // Same toggle as the confirm action: a tag that reads "1" is removed and the bell
                // emptied; any other state adds the tag and fills the bell. For guid "abc" the key
                // is action_abc_picks.
                var currentTags = OneSignal.User.GetTags ();
                string expertTagKey = "action_" + thisPick.user.guid + "_picks";
                var isFollowing = false;
                if (currentTags.ContainsKey(expertTagKey) && currentTags[expertTagKey] != null && currentTags [expertTagKey].ToString ().Equals ("1"))
					isFollowing = true;
				isFollowing = !isFollowing;
				if (isFollowing == true) {
					OneSignal.User.AddTag (expertTagKey, "1");
					bell.SetImage(UIImage.FromBundle ("bell_full"), UIControlState.Normal);
				} else {
					OneSignal.User.RemoveTag (expertTagKey);
					bell.SetImage(UIImage.FromBundle ("bell_empty"), UIControlState.Normal);
				}
			};

            box = new UIView();
            box.BackgroundColor = UIColor.White;

            pickIcon = new UIImageView();
			line = new UIView ();
			line.BackgroundColor = Constants.Color.SAOTableBG;

			avatar = new UIImageView ();
			avatar.Layer.CornerRadius = 20.0f;
			avatar.Layer.MasksToBounds = true;
			avatar.Layer.ShouldRasterize = true;
			avatar.Image = UIImage.FromBundle ("img_avatar");

			showOddsButton.SetTitle("Odds Compare", UIControlState.Normal);
			showOddsButton.SetTitleColor (Constants.Color.SAOLightAccent, UIControlState.Normal);
			showOddsButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			showOddsButton.TitleLabel.Font = UIFont.SystemFontOfSize (14);

			showMatchupButton.SetTitle("Matchup Details", UIControlState.Normal);
			showMatchupButton.SetTitleColor (Constants.Color.SAOLightAccent, UIControlState.Normal);
			showMatchupButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;
			showMatchupButton.TitleLabel.Font = UIFont.SystemFontOfSize (14);

            // Acts only for an export link that lacks the excluded substring. A market with odds
            // meta toggles on the in-app bet slip, and CheckBet makes a second tap remove it;
            // otherwise the tap is logged as an analytics event and the link is opened outside the
            // app.
            betslip_export.TouchUpInside += (object sender, EventArgs e) =>
            {
                if (pick_url != null && !pick_url.Contains("velridor"))
                {
                    if (fanduelParlayMarket?.odds?.meta != null)
                    {
                        if (ZenteTec.PIQManager.Manager.CheckBet(fanduelParlayMarket))
                        {
                            ZenteTec.PIQManager.Manager.RemoveBetFromBetSlip(fanduelParlayMarket);
                        }
                        else
                            ZenteTec.PIQManager.Manager.AddBetToBetSlip(fanduelParlayMarket);
                    }
                    else
                    {
                        Analytics.LogEvent("premium_pick_export_clicked", (NSDictionary<NSString, NSObject>)null);
                        UIApplication.SharedApplication.OpenUrl(NSUrl.FromString(pick_url));
                    }
                }
            };
            // Toggles the favorite for the pick. The odds-compare data decides whether it is saved
            // as a player prop keyed by market id or as a game keyed by game id; both are stored
            // per sport under the preferred sport's lowercase hashtag.
            favorite_click.TouchUpInside += (object sender, EventArgs e) =>
            {
                Console.WriteLine("Button tapped.");
                if (thisPick == null)
                    return;
                var oddsCompare = DataManager.Manager.getOddsCompareData(thisPick);
                if (oddsCompare == null)
                    return;
                if(oddsCompare.player_prop)
                {
                    List<SAOSavedProp> currentSavedProps = new List<SAOSavedProp>();
                    // TryGetValue writes null to the out variable on a miss, which is why the list
                    // is created again below when the sport has no entry yet.
                    DataManager.Manager.myGamesData.props.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out currentSavedProps);
                    if (currentSavedProps == null)
                        currentSavedProps = new List<SAOSavedProp>();
                    // Matches saved props by market id; only the first match is removed, so a
                    // duplicate entry keeps the prop saved.
                    List<SAOSavedProp> modifiedWithoutSaved = currentSavedProps.Where(arg => arg.propid.Equals(thisPick?.market?.id)).ToList();
                    if (modifiedWithoutSaved.Count > 0)
                    {
                        currentSavedProps.Remove(modifiedWithoutSaved[0]);
                        favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_blue"), UIControlState.Normal);
                        // Tag keys replace dots with underscores, so market id "x.123.pts" becomes
                        // the tag prop_x_123_pts.
                        OneSignal.User.RemoveTag("prop_" + thisPick?.market?.id.Replace(".", "_"));
                    }
                    else
                    {
                        SAOSavedProp saoSaved = new SAOSavedProp();
                        saoSaved.date = thisGame?.date ?? 0;
                        saoSaved.propid = thisPick?.market?.id;
                        currentSavedProps.Add(saoSaved);
                        favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_full"), UIControlState.Normal);
                        List<NSString> keyList = new List<NSString>();
                        List<NSString> valueList = new List<NSString>();
                        // IS_FIRST_FAVORITE defaults to true when it was never stored; while it
                        // reads true, the analytics event carries that flag.
                        if (Preferences.Get("IS_FIRST_FAVORITE", true))
                        {
                            keyList.Add(new NSString("IS_FIRST_FAVORITE"));
                            valueList.Add(new NSString("true"));
                            Preferences.Set("IS_FIRST_FAVORITE", true);
                        }
                        string[] parts = thisPick?.market?.id.Split(".");
                        keyList.Add(new NSString("LEAGUE"));
                        valueList.Add(new NSString(DataManager.Manager.PreferredSport.Hashtag));
                        keyList.Add(new NSString("EVENT"));
                        // EVENT is the second dot-separated part of the market id, so "x.123.pts"
                        // gives "123"; an id without a dot has no such part.
                        valueList.Add(new NSString(parts[1]));
                        keyList.Add(new NSString("PROPTYPE"));
                        valueList.Add(new NSString(thisPick?.market?.stat));
                        keyList.Add(new NSString("PROP_ID"));
                        valueList.Add(new NSString(thisPick?.market?.id));
                        keyList.Add(new NSString("TEAM"));
                        valueList.Add(new NSString(thisPick?.side));
                        keyList.Add(new NSString("PLAYER_NAME"));
                        valueList.Add(new NSString(thisPick?.market?.meta?.player.last_name));
                        AppHelper.LogEvent("PROP_FAVORITED", this.Class.Name, keyList, valueList);
                        OneSignal.User.AddTag("prop_" + saoSaved?.propid.Replace(".", "_"), "1");
                    }
                    // The edited list is written back under the sport key, which also creates the
                    // entry when TryGetValue found none.
                    DataManager.Manager.myGamesData.props[DataManager.Manager.PreferredSport.Hashtag.ToLower()] = currentSavedProps;
                    // Saving runs off the main thread; the FAVORITE notification, with this cell
                    // as its object, is posted only after the write task finishes, so observers
                    // that reload see the saved data.
                    Task.Run(() => DataManager.Manager.writeMyGamesData())
                     .ContinueWith((task) =>
                     {
                         NSNotificationCenter.DefaultCenter.PostNotificationName("FAVORITE", NSObject.FromObject(this));
                     });
                }
                else {
                    List<SAOSavedGame> currentSaved = new List<SAOSavedGame>();
                    DataManager.Manager.myGamesData.games.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out currentSaved);
					if (currentSaved == null)
						currentSaved = new List<SAOSavedGame> ();
                    // Game favorites match on game id and read thisGame directly here, while the
                    // prop path above stores date 0 when the game is null.
                    List<SAOSavedGame> modifiedWithoutSaved = currentSaved.Where(arg => arg.gameid == thisGame.id).ToList();
					if (modifiedWithoutSaved.Count > 0) {
						currentSaved.Remove (modifiedWithoutSaved [0]);
                        DataManager.Manager.myGamesData.games[DataManager.Manager.PreferredSport.Hashtag.ToLower()] = currentSaved;
                        Task.Run(() => DataManager.Manager.writeMyGamesData())
                          .ContinueWith((task) =>
                          {
                              NSNotificationCenter.DefaultCenter.PostNotificationName("FAVORITE", NSObject.FromObject(this));
                          });
                        favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_blue"), UIControlState.Normal);
                        // Event tags are named event_<lowercase hashtag>_<game id>, so hashtag
                        // "ABC" and game id 42 give event_abc_42.
                        OneSignal.User.RemoveTag("event_" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "_" + thisGame.id);
					} else {
                        SAOSavedGame saoSaved = new SAOSavedGame();
                        saoSaved.date = thisGame.date;
                        saoSaved.gameid = thisGame.id;
                        currentSaved.Add(saoSaved);
                        DataManager.Manager.myGamesData.games[DataManager.Manager.PreferredSport.Hashtag.ToLower()] = currentSaved;
                        Task.Run(() => DataManager.Manager.writeMyGamesData())
                         .ContinueWith((task) =>
                         {
                             NSNotificationCenter.DefaultCenter.PostNotificationName("FAVORITE", NSObject.FromObject(this));
                         });
                        favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_full"), UIControlState.Normal);
                        List<NSString> keyList = new List<NSString>();
                        List<NSString> valueList = new List<NSString>();
                        if (Preferences.Get("IS_FIRST_FAVORITE", true))
                        {
                            keyList.Add(new NSString("IS_FIRST_FAVORITE"));
                            valueList.Add(new NSString("true"));
                            Preferences.Set("IS_FIRST_FAVORITE", true);
                        }
                        keyList.Add(new NSString("LEAGUE"));
						valueList.Add (new NSString (DataManager.Manager.PreferredSport.Hashtag));
						keyList.Add (new NSString ("EVENT"));
                        valueList.Add(new NSString(thisGame.id.ToString()));
                        AppHelper.LogEvent("EVENT_FAVORITED", this.Class.Name, keyList, valueList);
                        OneSignal.User.AddTag("event_" + DataManager.Manager.PreferredSport.Hashtag.ToLower() + "_" + thisGame.id, "1");
                    }
                }
            };

            // Shown only for a null pick; UpdateCell swaps in the trial image when the data source
            // reports a trial.
            roadblock = new UIImageView();
            roadblock.Image = UIImage.FromBundle ("small_roadblock");

            // The order sets the stacking: box comes first as the white card behind everything,
            // favorite_click sits above the star so it receives the taps, and roadblock, added
            // last, covers every other view when shown.
            ContentView.AddSubviews(new UIView[] { box, oddsCompare, favorite, webView, line, marketing, title, bell, expert_name, username, analysis, avatar, betslip_export, date, units, game_title, showMatchupButton, showOddsButton, favorite_click, roadblock });
		}

        /// <summary>
        /// Sets the star from the stored state without changing it: full when the current sport's
        /// saved props contain this pick's market id, otherwise the empty blue star.
        /// </summary>
        void setFavoriteImageForProp()
        {
            List<SAOSavedProp> currentSavedProps = new List<SAOSavedProp>();
            DataManager.Manager.myGamesData.props.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out currentSavedProps);
            if (currentSavedProps == null)
                currentSavedProps = new List<SAOSavedProp>();
            List<SAOSavedProp> modifiedWithoutSaved = currentSavedProps.Where(arg => arg.propid.Equals(thisPick?.market?.id)).ToList();
            if (modifiedWithoutSaved.Count > 0)
            {
                favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_full"), UIControlState.Normal);
                return;
            }
            favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_blue"), UIControlState.Normal);
        }

        /// <summary>
        /// Game version of the star lookup; the null-conditional on thisGame makes a missing game
        /// show the empty star.
        /// </summary>
        void setFavoriteImageForGame()
        {
            List<SAOSavedGame> currentSaved = new List<SAOSavedGame>();
            DataManager.Manager.myGamesData.games.TryGetValue(DataManager.Manager.PreferredSport.Hashtag.ToLower(), out currentSaved);
            if (currentSaved == null)
                currentSaved = new List<SAOSavedGame>();
            List<SAOSavedGame> modifiedWithoutSaved = currentSaved.Where(arg => arg.gameid == thisGame?.id).ToList();
            if (modifiedWithoutSaved.Count > 0)
            {
                favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_full"), UIControlState.Normal);
                return;
            }
            favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_blue"), UIControlState.Normal);
        }

        /// <summary>
        /// Builds five star characters, colors the first stars gold and the rest grey. For stars =
        /// 3 the ranges are (0, 3) gold and (3, 2) grey, which covers characters 3 and 4. A value
        /// outside 0–5 would put a range outside the string, so the caller clamps it.
        /// </summary>
        public static NSAttributedString GetAttributedStars(int stars)
        {
            var attributedString = new NSMutableAttributedString("★★★★★");

            UIStringAttributes normalStarAttributes = new UIStringAttributes
            {
                ForegroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "fac215", 1),
                Font = UIFont.SystemFontOfSize(17, UIFontWeight.Bold)
            };

            UIStringAttributes greyedStarAttributes = new UIStringAttributes
            {
                ForegroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "cacaca", 1),
                Font = UIFont.SystemFontOfSize(17, UIFontWeight.Bold)
            };

            attributedString.SetAttributes(normalStarAttributes.Dictionary, new NSRange(0, stars));
            attributedString.SetAttributes(greyedStarAttributes.Dictionary, new NSRange(stars, attributedString.Length - stars));

            return attributedString;
        }

        /// <summary>
        /// Parses the title as HTML, then SetAttributes replaces every attribute over the whole
        /// range with bold 14pt. Markup styling such as colors or links is dropped, while the text
        /// and the line breaks from the HTML stay. A null title becomes an empty string.
        /// </summary>
        public static NSAttributedString GetAttributedTitleStringFromHtml(string html)
        {
            NSError nSError = null;
            if (html == null)
                html = "";
            NSAttributedString nSAttributedString = new NSAttributedString(NSData.FromString(html, NSStringEncoding.Unicode), new NSAttributedStringDocumentAttributes
            {
                DocumentType = NSDocumentType.HTML
            }, ref nSError);
            NSMutableAttributedString nSMutableAttributedString = new NSMutableAttributedString(nSAttributedString);
            UIStringAttributes uIStringAttributes = new UIStringAttributes();
            {
                uIStringAttributes.Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold);
            }
            nSMutableAttributedString.SetAttributes(uIStringAttributes.Dictionary, new NSRange(0, nSMutableAttributedString.Length));

            return nSMutableAttributedString;
        }

        /// <summary>
        /// Returns iframe HTML for an absolute http or https URL, and null for null, empty,
        /// relative or other-scheme input, which UpdateCell takes to mean no video. The URL is
        /// HTML-encoded so a quote in it cannot end the single-quoted src attribute.
        /// </summary>
        public string getYoutube(string url)
        {
            if (url == null || url.Equals(""))
                return null;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri videoUri) || (videoUri.Scheme != Uri.UriSchemeHttp && videoUri.Scheme != Uri.UriSchemeHttps))
                return null;
            var encodedUrl = System.Net.WebUtility.HtmlEncode(url);
            return "<iframe style='width:100%; height: 315px' src='"+ encodedUrl + "' title=\"Video Pick of the Day\" frameborder='0' allow='accelerometer; autoplay; clipboard-write; encrypted-media; gyroscope; picture-in-picture' allowfullscreen></iframe>";
        }

        /// <summary>
        /// Turns the analysis HTML into plainly styled text. After the blocks below are stripped,
        /// the rest is parsed as HTML and every attribute is replaced with regular 13pt, so only
        /// the text and its breaks remain.
        /// </summary>
        public static NSAttributedString GetAttributedStringFromHtml(string html)
        {
            NSError nSError = null;
            if (html == null)
                html = "";
            //Find all placed of <div>insert this just below your &lt;body&gt; tag.</div>
            //and replace with ""
            Regex removeDiv = new Regex("<div.*?/div>", RegexOptions.IgnoreCase);
            // Counted only for the console log below; Replace runs its own search.
            MatchCollection divFound = removeDiv.Matches(html);
           
            Console.WriteLine("{0} matches found in:\n   {1}",
                              divFound.Count,
                              html);
            // Runs before the CRLF step. Without Singleline, the dot stops at line breaks, so a
            // div is removed only when its closing /div> is on the same line.
            html = removeDiv.Replace(html, "");

            Regex crlfToBreak = new Regex("\r\n", RegexOptions.IgnoreCase);
            // After this step the former line breaks are <br> tags on one line, so the span and
            // iframe patterns below can match across them; a lone \n is not converted and still
            // stops a match.
            html = crlfToBreak.Replace(html, "<br>");

            Regex removeSpan = new Regex("<span.*?</span>", RegexOptions.IgnoreCase);
            // The lazy match removes each span with its content up to the first closing tag, so
            // "a<span>b</span>c" becomes "ac".
            html = removeSpan.Replace(html, "");
            
            Regex removeP = new Regex("<p>", RegexOptions.IgnoreCase);
            // Paragraph tags are dropped rather than parsed, so paragraphs run together unless
            // <br> tags separate them.
            html = removeP.Replace(html, "");

            Regex removePEnd = new Regex("</p>", RegexOptions.IgnoreCase);
            html = removePEnd.Replace(html, "");

            //remove YouTube Iframe
            Regex removeIFrame = new Regex("<iframe.*</iframe>", RegexOptions.IgnoreCase);
            // The pattern is greedy, so it removes everything from the first <iframe to the last
            // </iframe> on the line, including text between two iframes; the video is shown
            // separately through getYoutube.
            html = removeIFrame.Replace(html, "");

            NSAttributedString nSAttributedString = new NSAttributedString(NSData.FromString(html, NSStringEncoding.Unicode), new NSAttributedStringDocumentAttributes
                                                                           {
                DocumentType = NSDocumentType.HTML
            }, ref nSError);
            NSMutableAttributedString nSMutableAttributedString = new NSMutableAttributedString(nSAttributedString);
            UIStringAttributes uIStringAttributes = new UIStringAttributes();
            {
                uIStringAttributes.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Regular);
            }
            nSMutableAttributedString.SetAttributes(uIStringAttributes.Dictionary, new NSRange(0, nSMutableAttributedString.Length));

            return nSMutableAttributedString;
        }

        /// <summary>
        /// Fetches a remote icon named by icon through a synchronous NSData call; null data clears
        /// the image, and an exception leaves an empty UIImage.
        /// </summary>
        async void loadImage (string icon) {
            var iconUrl = "https://icons.example/img/icons/icon-" + icon + ".png";
            UIImage pickImage = new UIImage();
            try {
                NSData nd = NSData.FromUrl(new NSUrl(iconUrl));
                var scale = UIScreen.MainScreen.Scale;
                if (nd != null)
                    pickImage = UIImage.LoadFromData(nd, scale);
                else
                    pickImage = null;
            }
            catch (Exception) {
            }
            pickIcon.Image = pickImage;
            // Positions follow the table width. At width 375 the 30pt icon starts at x 335 and the
            // 60pt label at x 320, so both are centered on x 350.
            pickIcon.Frame = new CGRect (myTable.Frame.Width - 40, 30, 30, 30);
            special_pick.Frame = new CGRect (myTable.Frame.Width - 55, 57.5f, 60, 20);
            pickIcon.Hidden = false;
            special_pick.Hidden = false;
        }

        /// <summary>
        /// Same placement as loadImage, but with an image from the bundle.
        /// </summary>
        void loadLocalImage(string icon)
        {
            pickIcon.Image = UIImage.FromBundle(icon);
            pickIcon.Frame = new CGRect(myTable.Frame.Width - 40, 30, 30, 30);
            special_pick.Frame = new CGRect(myTable.Frame.Width - 55, 57.5f, 60, 20);
            pickIcon.Hidden = false;
            special_pick.Hidden = false;
        }

        /// <summary>
        /// Resets and refills the cell for one row and records its height in
        /// dataSource.rowHeights[row.Row]; every visibility flag and size is set on each call
        /// because the cell is reused across rows.
        /// </summary>
        public void UpdateCell (Dictionary<string, SAOGibObject> oddsCompareGib, Dictionary<string, SAOBookObject> books, SAOGame game, SAOPremiumPick pick, SAOParlayMarket saoParlayMarket, NSIndexPath row, UITableView tableView, bool allGames)
		{
            thisPick = pick;
            webView.Hidden = true;
            // allGames false marks a single-game list: odds compare is drawn inline and
            // LayoutSubviews hides the separator line.
            singleGame = !allGames;
            betslip_export.Hidden = true;
            oddsCompareHeight = 0;
            thisGame = game;
            fanduelParlayMarket = saoParlayMarket;
            this.books = books;
            // Legality check for the saved state against the odds-compare data; the export button
            // appears only when it is true.
            bool gib_licensed = AppHelper.isLegalState(oddsCompareGib, settingsManager.Read<string>("STATE"));
            foreach(UIView view in oddsCompare.Subviews)
            {
                view.RemoveFromSuperview();
            }
			myTable = tableView;

            roadblock.Hidden = true;
            // A null pick shows only the roadblock, and its height becomes the row height. Scaling
            // keeps the image ratio at the table width: a 750x300 image in a 375-wide table gives
            // ratio 0.5 and height 150.
            if (pick == null) {
                if(dataSource.hasTrial)
                {
                    roadblock.Image = UIImage.FromBundle("small_trial_roadblock");
                }
                else
                {
                    roadblock.Image = UIImage.FromBundle("small_roadblock");
                }
                roadblock.Hidden = false;
                var frame = roadblock.Frame;
                var widthForImage = roadblock.Image.Size.Width;
                var heightForImage = roadblock.Image.Size.Height;
                var ratioForImage = myTable.Frame.Size.Width / widthForImage;

                roadblock.Frame = new CGRect(0, 0, myTable.Frame.Size.Width, heightForImage * ratioForImage);
                roadblock.ContentMode = UIViewContentMode.ScaleAspectFit;
                roadblock.Layer.MasksToBounds = true;
                roadblock.ClipsToBounds = true;
                dataSource.rowHeights[row.Row] = (float)roadblock.Frame.Size.Height;
                return;
            }
           

            expert_name.Text = pick?.user?.name;
            username.Text = pick?.user?.slug != null ? pick.user.slug.ToUpper() : "";

			// The bell reflects this expert's stored tag when the cell is filled, using the same
			// key as the tap handler.
			var tags = OneSignal.User.GetTags();
			var key = "action_" + thisPick.user?.guid + "_picks";
			if (tags.ContainsKey (key) && tags [key] != null && tags [key].ToString ().Equals ("1"))
				bell.SetImage(UIImage.FromBundle ("bell_full"), UIControlState.Normal);
			else
				bell.SetImage(UIImage.FromBundle ("bell_empty"), UIControlState.Normal);

			// Sized with the table width here so title.Frame.Height is ready for the row height
			// below; LayoutSubviews lays it out again with the content width.
			title.AttributedText = GetAttributedTitleStringFromHtml (pick.title);
			title.Frame = new CGRect (10, 85, tableView.Frame.Size.Width - 20, 20);
            title.SizeToFit();

			game_title.Hidden = true;
			// The game line appears only in the all-games list, and only when both team names are
			// non-empty.
			if (game != null && allGames != false) {
                string awayMascot = game?.away?.mascot != null ? game.away.mascot : "";
                string homeMascot = game?.home?.mascot != null ? game.home.mascot : "";
                // For CFB and NCAAB the city replaces the mascot.
                if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
                {
                    awayMascot = game?.away?.city != null ? game.away.city : "";
                    homeMascot = game?.home?.city != null ? game.home.city : "";
                }
                DateTime gameDate = AppHelper.UnixTimeStampToDateTime ((double)game.date);
				if (!awayMascot.Equals("") && !homeMascot.Equals("")) {
					// Format is month without a leading zero, two-digit day, then 12-hour time
					// with AM/PM; the whole line is then upper-cased.
					game_title.Text = awayMascot + " @ " + homeMascot + " - " + gameDate.ToString ("M/dd h:mm tt");
					game_title.Text = game_title.Text.ToUpper ();
					game_title.Hidden = false;
				}
			} else {
				game_title.Text = "";
			}

			marketing.Text = pick.marketing;
            var youtube = getYoutube(pick.video);
            float heightOfVideo = 0;
            float widthOfVideo = 0;
            // A video adds 105pt and pushes the analysis down by the same amount; heightOfVideo
            // stays 0 otherwise, so the row height ignores it.
            if(youtube != null)
            {
                webView.Hidden = false;
                webView.LoadHtmlString(youtube, null);
                widthOfVideo = (float)tableView.Frame.Size.Width - 20;
                heightOfVideo = 105;
                webView.Frame = new CGRect(10,50, widthOfVideo, heightOfVideo);
            }
			analysis.AttributedText = GetAttributedStringFromHtml(pick.analysis);

			// The pick date string is parsed and shown in local time, using the same format as the
			// game line.
			if (pick.date != null && !pick.date.Equals("")) {
				TimeZoneInfo tzi = TimeZoneInfo.FindSystemTimeZoneById ("America/New_York");
				var dateParsed = DateTime.Parse (pick.date).ToLocalTime ();
				date.Text = dateParsed.ToString ("M/dd h:mm tt");
			} else {
				date.Text = "";
			}

			analysis.Frame = new CGRect (10, 50 + heightOfVideo, tableView.Frame.Size.Width - 20, 50);

			// A rating shows stars, otherwise the units weight shows. The parsed value is
			// truncated and clamped: "3.7" gives 3 stars, "9" gives 5, and an unparseable string
			// gives 0 because TryParse writes 0 on failure.
			if (pick.rating != null && !pick.rating.Equals("")) {
				double rating = 3.0;
				Double.TryParse (pick.rating, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out rating);
                units.AttributedText = GetAttributedStars(Math.Clamp((int)rating, 0, 5));
			} else {
				units.Text = "Units: " + pick.weight;
			}
			analysis.SizeToFit ();

			SAOOddsCompareWidgetView oddsCompareView = new SAOOddsCompareWidgetView ();
			var oddsData = DataManager.Manager.getOddsCompareData (pick);

			// In a single-game list the widget matching the market kind (player prop, team prop,
			// otherwise game) is added inline and reserves 177.5pt when it returns a view.
			if (!allGames) {
				showOddsButton.Hidden = true;
				showMatchupButton.Hidden = true;

				if (oddsData != null) {
					if (oddsData.player_prop == true) {
						var oddsPropView = oddsCompareView.getPlayerPropOddsCompare (oddsCompareGib, game, oddsData, (float)tableView.Frame.Size.Width, books, allGames);
						if (oddsPropView != null) {
							oddsCompare.AddSubview (oddsPropView);
							oddsCompareHeight = 150f + 27.5f;
						}
					} else if (oddsData.team_prop == true) {
						var oddsTeamPropView = oddsCompareView.getTeamPropOddsCompare (oddsCompareGib, game, oddsData, (float)tableView.Frame.Size.Width, books, allGames);
						if (oddsTeamPropView != null) {
							oddsCompare.AddSubview (oddsTeamPropView);
							oddsCompareHeight = 150f + 27.5f;
						}
					} else {
						var oddsGameView = oddsCompareView.getGameOddsCompare (oddsCompareGib, game, oddsData, (float)tableView.Frame.Size.Width, books, allGames);
						if (oddsGameView != null) {
							oddsCompare.AddSubview (oddsGameView);
							oddsCompareHeight = 150f + 27.5f;
						}
					}
				}
			} else {
				// In the all-games list only the two link buttons show; each one hides when its
				// data is missing, and the 50pt strip is kept only if at least one remains.
				showOddsButton.Hidden = false;
				showMatchupButton.Hidden = false;

				if (oddsData == null)
					showOddsButton.Hidden = true;
				if (thisGame == null || dataSource.myView == null)
					showMatchupButton.Hidden = true;
				if (showMatchupButton.Hidden == true && showOddsButton.Hidden == true)
					oddsCompareHeight = 0;
				else
					oddsCompareHeight = 50;
			}

			// The star appears only with odds-compare data, whose player_prop flag chooses the
			// same lookup the tap handler uses for storage.
			if (oddsData != null) {
				favorite.Hidden = false;
				favorite_click.Hidden = false;
				if (oddsData.player_prop) {
					setFavoriteImageForProp ();
				} else {
					setFavoriteImageForGame ();
				}

			} else {
				favorite.Hidden = true;
				favorite_click.Hidden = true;
			}

            /* betslip */

            pick_url = DataManager.Manager.getPickData(pick.analysis);
            // The export button adds 55pt to the row for its 40pt height and the gap around it;
            // LayoutSubviews places it below the analysis.
            var extraHeight = 0f;
			// Shown only for a usable link in a legal state. Tables under 340pt wide use the
			// shorter title; wider tables choose by whether the market has odds meta, which
			// matches what a tap does.
			if (pick_url != null && !pick_url.Contains("velridor") && gib_licensed == true) {
				betslip_export.Hidden = false;
                betslip_export.TitleLabel.Font = UIFont.BoldSystemFontOfSize(16);
                if (fanduelParlayMarket != null) {
                    if (fanduelParlayMarket?.odds?.meta != null) {
                        if(tableView.Frame.Size.Width < 340) {
                            betslip_export.SetTitle("PLACE BET ON", UIControlState.Normal);
                        } else {
                            betslip_export.SetTitle("ADD TO BETSLIP FOR", UIControlState.Normal);
                        }

                    } else
                    {
                        if (tableView.Frame.Size.Width < 340)
                        {
                            betslip_export.SetTitle("PLACE BET ON", UIControlState.Normal);
                        }
                        else
                        {
                            betslip_export.SetTitle("PLACE THIS BET ON", UIControlState.Normal);
                        }
                    }
				} 
                else
                {
                    if (tableView.Frame.Size.Width < 340)
                    {
                        betslip_export.SetTitle("PLACE BET ON", UIControlState.Normal);
                    }
                    else
                    {
                        betslip_export.SetTitle("PLACE THIS BET ON", UIControlState.Normal);
                    }
                }
                betslip_export.SetImage(UIImage.FromBundle("fanduel"), UIControlState.Normal);
                // ForceRightToLeft puts the image after the title, and the two insets keep 5pt
                // between them.
                betslip_export.SemanticContentAttribute = UISemanticContentAttribute.ForceRightToLeft;
                betslip_export.ImageEdgeInsets = new UIEdgeInsets(0, 5, 0, 0);
                betslip_export.TitleEdgeInsets = new UIEdgeInsets(0, 0, 0, 5);
                betslip_export.SetTitleColor(UIColor.White, UIControlState.Normal);

                betslip_export.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, "4491F6", 1);
                betslip_export.Layer.CornerRadius = 4;
                betslip_export.Layer.MasksToBounds = true;
                extraHeight = 55f;
            }


			// The row height sums the measured analysis and title heights, the fixed header space
			// and the optional parts. The base is 15pt larger when the game line shows, matching
			// the 15pt shift in LayoutSubviews. Example: analysis 60, title 20, no game line, the
			// 50 strip, a video and the button give 60 + 130 + 20 + 50 + 105 + 55 = 420.
			if (game_title.Hidden) {
				dataSource.rowHeights [row.Row] = (float)analysis.Frame.Height + 130f + (float)title.Frame.Height + oddsCompareHeight + heightOfVideo + extraHeight;
			} else {
				dataSource.rowHeights [row.Row] = (float)analysis.Frame.Height + 145f + (float)title.Frame.Height + oddsCompareHeight + heightOfVideo + extraHeight;
			}

            // Uses a cached profile image when one matches the avatar key; otherwise it shows the
            // placeholder and starts a background fetch that is handed the avatar view to fill.
            var avatarList = SAOImageManager.Instance.allProfileImages.Where(arg => arg.avatar.Equals(pick?.user?.avatar)).ToList();
            if(avatarList.Count > 0)
            {
                avatar.Image = avatarList[0].image;
            } else
            {
                avatar.Image = UIImage.FromBundle("img_avatar");
                Task.Run(() =>
                {
                    SAOImageManager.Instance.getProfileData(pick?.user?.avatar, avatar);
                });
            }
		}

		/// <summary>
		/// Places the header views at fixed coordinates and stacks title, units, video, analysis
		/// and export button downward; the odds area and the link buttons are pinned to the bottom
		/// using the height UpdateCell chose.
		/// </summary>
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			// The 20pt star sits inside the 50pt tap area. At table width 375 the star spans x
			// 345–365 and y 35–55, and the tap area spans x 325–375 and y 20–70.
			favorite.Frame = new CGRect(myTable.Frame.Width - 30, 35, 20, 20);
			favorite_click.Frame = new CGRect(myTable.Frame.Width - 50, 20, 50, 50);
			avatar.Frame = new CGRect (10, 10, 40, 40);
			bell.Frame = new CGRect (60, 14, 32, 32);
            expert_name.Frame = new CGRect(102, 10, 200, 20);
            username.Frame = new CGRect(102, 30, 200, 20);
			marketing.Frame = new CGRect (10, 55, ContentView.Frame.Size.Width - 70, 20);
			date.Frame = new CGRect (ContentView.Frame.Size.Width - 170, 10, 160, 20);
            var widthofvideo = 0f;
            var heightofvideo = 0f;
            // The video size follows the Hidden flag set by UpdateCell, so a hidden web view gets
            // a zero-size frame.
            if (webView.Hidden == false)
            {
                widthofvideo = (float)ContentView.Frame.Size.Width - 20;
                heightofvideo = 105;
            }

            // Without the game line the title starts at y 85; with it, the 15pt line takes y 85
            // and everything below moves down 15.
            if (game_title.Hidden == true) {
                title.Frame = new CGRect(10, 85, ContentView.Frame.Size.Width - 20, 20);
                title.SizeToFit();
                units.Frame = new CGRect(10, 85 + title.Frame.Height, 200, 15);
                webView.Frame = new CGRect(10, 110 + title.Frame.Height, widthofvideo, heightofvideo);
                analysis.Frame = new CGRect(10, 110 + title.Frame.Height + heightofvideo, ContentView.Frame.Size.Width - 20, 50);
                analysis.SizeToFit();
                betslip_export.Frame = new CGRect(10, analysis.Frame.Y + analysis.Frame.Size.Height + 10 , ContentView.Frame.Size.Width - 20, 40);
            }
            else
            {
                game_title.Frame = new CGRect(10, 85, ContentView.Frame.Size.Width - 20, 15);
                title.Frame = new CGRect(10, 100, ContentView.Frame.Size.Width - 20, 20);
                title.SizeToFit();
                units.Frame = new CGRect(10, 100 + title.Frame.Height, 200, 15);
                webView.Frame = new CGRect(10, 125 + title.Frame.Height, widthofvideo, heightofvideo);
                analysis.Frame = new CGRect(10, 125 + title.Frame.Height + heightofvideo, ContentView.Frame.Size.Width - 20, 50);
                analysis.SizeToFit();
                betslip_export.Frame = new CGRect(10, analysis.Frame.Y + analysis.Frame.Size.Height + 10, ContentView.Frame.Size.Width - 20, 40);
            }

            // Ends 10pt above the cell bottom, the same gap the white box leaves, so the table
            // background shows between cells.
            oddsCompare.Frame = new CGRect(0, ContentView.Frame.Size.Height - 10 - oddsCompareHeight, ContentView.Frame.Size.Width, oddsCompareHeight);

            if (singleGame == true)
            {
				line.Hidden = true;
                line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 2, ContentView.Frame.Size.Width, 2);
            }
            else
            {
				showMatchupButton.Frame = new CGRect (ContentView.Frame.Size.Width - 150, ContentView.Frame.Size.Height - 60, 140, 50);
				showOddsButton.Frame = new CGRect (10, ContentView.Frame.Size.Height - 60, 200, 50);
                line.Frame = new CGRect(10, ContentView.Frame.Size.Height - 60, ContentView.Frame.Size.Width - 20, 1);
            }

            // White card behind the content that leaves the bottom 10pt uncovered.
            box.Frame = new CGRect(0, 0, ContentView.Frame.Size.Width, ContentView.Frame.Size.Height - 10);
        }

        /// <summary>
        /// JSON settings that map property names to camelCase, shared by all cells.
        /// </summary>
        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

		/// <summary>
		/// Only the base reset runs here; UpdateCell resets the cell's own state on the next fill.
		/// </summary>
		public override void PrepareForReuse ()
		{
            base.PrepareForReuse ();
		}
	}
}
