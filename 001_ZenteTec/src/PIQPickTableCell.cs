/*
 * Shows one premium pick as a white card in a table cell: the expert's avatar and names, date,
 * pick-type badge, optional game line, title, units, an optional embedded video, HTML analysis
 * text and an optional bet button that opens a URL. UpdateCell fills the views for one pick,
 * starts the badge and avatar loads, and writes the row's height into the data source's
 * rowHeights. LayoutSubviews then places the views, branching on the Hidden flags of the game
 * title and web view that UpdateCell set, so UpdateCell must run before layout. The button's tap
 * handler reads pick_url, which UpdateCell sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using UIKit;
using WebKit;

namespace ZenteTec {
	public class PIQPickTableCell : UITableViewCell {
		/// <summary>
		/// Holds the hosting table once UpdateCell runs, and its width places the badge icon and
		/// label. Before that it is an empty table view created here.
		/// </summary>
		private UITableView myTable = new UITableView ();
		public UILabel title;
		public UILabel username;
		public UILabel expert_name;
		public UILabel analysis;
		public UILabel marketing;
		public UILabel date;
		public UILabel units;
		public UIImageView pickIcon;
		public UIView line;
		public UILabel game_title;
		public UIImageView avatar;
		public bool singleGame;
		private WKWebView webView;
		public float rowHeight = 50;
		UIView box;
		UIButton betslip_export;
		float oddsCompareHeight;
		/// <summary>
		/// Null means the pick has no bet link; UpdateCell derives it from the analysis text, and
		/// the tap handler reads it at tap time.
		/// </summary>
		string pick_url = null;
		public UILabel special_pick;
		public SAOGame thisGame;

		/// <summary>
		/// UpdateCell writes into its rowHeights with no null check, so it must be assigned before
		/// UpdateCell runs.
		/// </summary>
		public PIQExpertPicksTableDataSource dataSource;

		public PIQPickTableCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId)
		{
			ContentView.BackgroundColor = Constants.Color.SAOTableBG;

			title = new UILabel ();
			title.Text = "";
			title.TextAlignment = UITextAlignment.Left;
			title.TextColor = Constants.Color.EBDarkText;
			title.Font = UIFont.SystemFontOfSize (14, UIFontWeight.Bold);
			title.Lines = 0;

			expert_name = new UILabel ();
			expert_name.Text = "";
			expert_name.TextAlignment = UITextAlignment.Left;
			expert_name.TextColor = Constants.Color.EBDarkText;
			expert_name.Font = UIFont.SystemFontOfSize (14, UIFontWeight.Bold);
            expert_name.Lines = 0;

            special_pick = new UILabel();
			special_pick.Text = "";
			special_pick.TextAlignment = UITextAlignment.Center;
			special_pick.TextColor = Constants.Color.EBDarkText;
			special_pick.Font = UIFont.SystemFontOfSize (8, UIFontWeight.Bold);
			special_pick.Lines = 1;

			game_title = new UILabel ();
			game_title.Text = "";
			game_title.TextAlignment = UITextAlignment.Left;
			game_title.TextColor = Constants.Color.EBDarkGray;
			game_title.Font = UIFont.SystemFontOfSize (10, UIFontWeight.Bold);
			game_title.Lines = 0;

            username = new UILabel();
			username.Text = "";
			username.TextAlignment = UITextAlignment.Left;
			username.TextColor = Constants.Color.EBDarkGray;
			username.Font = UIFont.SystemFontOfSize (12, UIFontWeight.Regular);
			username.Lines = 0;

            units = new UILabel();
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

			WKPreferences preferences = new WKPreferences ();
			preferences.JavaScriptEnabled = true;
			preferences.JavaScriptCanOpenWindowsAutomatically = true;

			WKWebViewConfiguration configuration = new WKWebViewConfiguration ();
			configuration.Preferences = preferences;

			// The initial frame is only a placeholder; UpdateCell and LayoutSubviews give it its
			// real frame.
			webView = new WKWebView (ContentView.Bounds, configuration);
			webView.UIDelegate = new PIQWKUIDelegate ();
			webView.NavigationDelegate = new AllowAllDelegate();

			betslip_export = new UIButton ();

			box = new UIView ();
			box.BackgroundColor = UIColor.White;

			pickIcon = new UIImageView ();
			line = new UIView ();
			line.BackgroundColor = Constants.Color.SAOTableBG;

			avatar = new UIImageView ();
			avatar.Layer.CornerRadius = 20;
			avatar.Layer.MasksToBounds = true;
			avatar.Layer.ShouldRasterize = true;
			avatar.Image = UIImage.FromBundle ("img_avatar");

			// Tapping with no link does nothing. With a link, the event is logged only when the
			// data source has a parent view, but the URL opens either way.
			betslip_export.TouchUpInside += (sender, e) => {
				if (pick_url != null) {
					Dictionary<string, string> ev = new Dictionary<string, string>(){ { "Sport", DataManager.Manager.PreferredSport.Hashtag } };
					if (dataSource?.parentView != null) {
						dataSource.parentView.logEvent ("PremiumPickExport", ev);
					}
					UIApplication.SharedApplication.OpenUrl (NSUrl.FromString (pick_url));
				}
			};

			// Subviews are stacked in this order, so the white box comes first and lies behind
			// everything else.
			ContentView.AddSubviews(new UIView[] { box, webView, line, marketing, pickIcon, special_pick, title, expert_name, username, analysis, avatar, betslip_export, date, units, game_title});
		}

        /// <summary>
        /// Parses the HTML and then replaces every attribute across the whole string with 14pt
        /// bold. Only the text survives, and HTML fonts, colours and links are dropped. Null input
        /// is parsed as an empty document.
        /// </summary>
        public static NSAttributedString GetAttributedTitleStringFromHtml(string html)
        {
            NSError attribError = null;

            if (html == null)
            {
                html = "";
            }

            var attributedString = new NSMutableAttributedString(new NSAttributedString(NSData.FromString(html, NSStringEncoding.Unicode),
                                                                                            new NSAttributedStringDocumentAttributes
                                                                                            {
                                                                                                DocumentType = NSDocumentType.HTML
                                                                                            }, ref attribError));
           

            UIStringAttributes attributes = new UIStringAttributes()
            {
                Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold)
            };

            attributedString.SetAttributes(attributes.Dictionary, new NSRange(0, attributedString.Length));

            return attributedString;
        }

		/// <summary>
		/// Accepts any absolute http or https URL, not only video hosts. Null, empty, relative or
		/// other-scheme input such as an ftp link returns null, and UpdateCell takes null to mean
		/// no video.
		/// </summary>
		public string getYoutube(string url){

			if (url == null || url.Equals ("")) {
				return null;
			}

			Uri videoUri;
			if (!Uri.TryCreate (url, UriKind.Absolute, out videoUri) ||
				(videoUri.Scheme != Uri.UriSchemeHttp && videoUri.Scheme != Uri.UriSchemeHttps)) {
				return null;
			}

			// The URL is HTML-encoded, so a quote in it becomes an entity such as &#39; and can't
			// end the src attribute early.
			string youtube = "<iframe style='width:100%; height: 315px' src='" + WebUtility.HtmlEncode (url) +
				"' title=\"Video Pick of the Day\" frameborder='0' allow='accelerometer; autoplay; clipboard-write; encrypted-media; gyroscope; picture-in-picture' allowfullscreen></iframe>";
			return youtube;
		}

		/// <summary>
		/// Strips whole div, span and iframe elements and bare p tags, turns CRLF into br, parses
		/// the rest as HTML, then sets the whole text to 13pt regular.
		/// </summary>
		public static NSAttributedString GetAttributedStringFromHtml(string html)
		{

			NSError attribError = null;

			if (html == null) {
				html = "";
			}

			// The div and span patterns below are lazy, so each element goes on its own and text
			// between separate elements stays. The order matters: CRLF is turned into <br> before
			// the HTML parse, so the line breaks survive it.
			Regex removeDiv = new Regex("<div.*?/div>", RegexOptions.IgnoreCase);
			// The match count is used only by the log line below.
			MatchCollection divFound = removeDiv.Matches(html);

			Console.WriteLine("{0} matches found in:\n   {1}", divFound.Count, html);

			// Without the Singleline option the dot does not match a newline, so a div whose
			// contents span a line break is kept.
			html = removeDiv.Replace (html, "");

			Regex crlfToBreak = new Regex(@"\r\n", RegexOptions.IgnoreCase);
			html = crlfToBreak.Replace (html, "<br>");

			Regex removeSpan = new Regex("<span.*?</span>", RegexOptions.IgnoreCase);
			// This runs after CRLF has become br, so spans that ran across CRLF line breaks are
			// now on one line and are removed too.
			html = removeSpan.Replace (html, "");

			// Only the exact tag is removed, so a p tag that has attributes stays.
			Regex removeP = new Regex("<p>", RegexOptions.IgnoreCase);
			html = removeP.Replace (html, "");

			Regex removePEnd = new Regex("</p>", RegexOptions.IgnoreCase);
			html = removePEnd.Replace (html, "");

			// This pattern is greedy, so with two iframes on one line everything from the first
			// opening tag to the last closing tag goes, text between them included.
			Regex removeIFrame = new Regex("<iframe.*</iframe>", RegexOptions.IgnoreCase);
			html = removeIFrame.Replace (html, "");
            
			var attributedString = new NSMutableAttributedString (new NSAttributedString (NSData.FromString (html, NSStringEncoding.Unicode),
                                                                                            new NSAttributedStringDocumentAttributes
                                                                                            {
                                                                                                DocumentType = NSDocumentType.HTML
                                                                                            }, ref attribError));
            
			UIStringAttributes attributes = new UIStringAttributes()
			{
				Font = UIFont.SystemFontOfSize(13, UIFontWeight.Regular)
			};

			attributedString.SetAttributes(attributes.Dictionary, new NSRange(0, attributedString.Length));

			return attributedString;
		}


		/// <summary>
		/// Downloads the badge icon on a thread-pool thread and builds the image at the screen
		/// scale. No data gives a null image, and an exception leaves the empty UIImage. The badge
		/// is then placed and shown in either case.
		/// </summary>
		async void loadImage(string icon){
			string url = "https://icons.example/img/icons/icon-" + icon + ".png";

			UIImage image = new UIImage ();
			try {
				var urlData = await Task.Run (() => NSData.FromUrl(new NSUrl(url)));
				nfloat scale = UIScreen.MainScreen.Scale;

				if (urlData != null) {
					image = UIImage.LoadFromData(urlData, scale);
				}else { 
					image = null;
				}
			} catch (Exception) {
			}

			pickIcon.Image = image;
			// With a table width of 375, the icon sits at x 335 and the 60-point label at x 320,
			// just under the icon.
			pickIcon.Frame = new CGRect (myTable.Frame.Width - 40, 30, 30, 30);
			special_pick.Frame = new CGRect (myTable.Frame.Width - 55, 57.5, 60, 20);
			pickIcon.Hidden = false;
			special_pick.Hidden = false;
		}

		/// <summary>
		/// Places and shows the badge like loadImage, but the image comes from the app bundle at
		/// once.
		/// </summary>
		void loadLocalImage(string icon){
			pickIcon.Image = UIImage.FromBundle (icon);
			pickIcon.Frame = new CGRect (myTable.Frame.Width - 40, 30, 30, 30);
			special_pick.Frame = new CGRect (myTable.Frame.Width - 55, 57.5, 60, 20);
			pickIcon.Hidden = false;
			special_pick.Hidden = false;
		}

		/// <summary>
		/// Cells are reused, so every view that differs between picks is reset or reassigned here.
		/// The heights it measures must match the offsets LayoutSubviews uses later.
		/// </summary>
		public void UpdateCell(SAOGame game, SAOPremiumPick pick, NSIndexPath row, UITableView tableView, bool allGames)
		{

			// These defaults stay unless this pick has a video or a bet link.
			webView.Hidden = true;  //default
			singleGame = !allGames;
			betslip_export.Hidden = true;
			oddsCompareHeight = 0;
			thisGame = game;
			myTable = tableView;

			//special pick type
			if (pick.free != null && (bool)pick.free == true) {
				// Reached only when the nullable free flag is true. Null or false falls through to
				// the pick-type lookup.
				special_pick.Text = "Free";
				loadLocalImage ("icon-free");

			}else{
               
				// The first pick type whose name equals the pick's type supplies the badge. With
				// no match, both icon and label are hidden.
				List<SAOPickType> type = DataManager.Manager.SAOPickTypes.Where (arg => arg.name.Equals (pick.type)).ToList ();
				if (type.Count > 0) {
					special_pick.Text = type [0].name;
					// Fire-and-forget async void. The download runs off the calling thread, and the
					// icon is set once it arrives.
					loadImage (type [0].icon);
				}else {
					pickIcon.Hidden = true;
					special_pick.Hidden = true;
				}
			}

			expert_name.Text = pick?.user?.name;
			// A null user or slug gives an empty label rather than an exception.
			username.Text = pick?.user?.slug != null ? pick.user.slug.ToUpper () : "";

			title.AttributedText = GetAttributedTitleStringFromHtml(pick.title);
			// Placed and sized here only to measure its height for the row height. LayoutSubviews
			// sets the final frame.
			title.Frame = new CGRect (10, 85, tableView.Frame.Size.Width - 20, 20);
			title.SizeToFit ();

			game_title.Hidden = true;
			// The game line is shown only when both team names are non-empty, and it stays hidden
			// otherwise.
			if (game != null) {				
				string game_title_away = game?.away?.mascot ?? "";
				string game_title_home = game?.home?.mascot ?? "";
				// For preferred sport ids 7 and 8, the teams' cities replace their mascots.
				if (DataManager.Manager.PreferredSport.Id == 7 || DataManager.Manager.PreferredSport.Id == 8) {
					game_title_away = game?.away?.city ?? "";
					game_title_home = game?.home?.city ?? "";
				}
				DateTime pick_time = AppHelper.UnixTimeStampToDateTime (game.date);
				if (!game_title_away.Equals ("") && !game_title_home.Equals ("")) {
					// Gives uppercase text of the form AWAY @ HOME - month/zero-padded day, then
					// 12-hour time with AM or PM.
					game_title.Text = (game_title_away + " @ " + game_title_home + " - " + pick_time.ToString ("M/dd h:mm tt")).ToUpper ();
					game_title.Hidden = false;
				}
			}else {
				game_title.Text = "";
			}
			marketing.Text = pick.marketing;

			string youtube = getYoutube (pick.video);
			float webWidth = 0;
			float webHeight = 0;
			// A video adds 105 points. The frame set here is replaced in LayoutSubviews, which
			// stacks the web view under the title.
			if (youtube != null) {
				webView.Hidden = false;
				webView.LoadHtmlString (youtube, null);
				webWidth = (float)tableView.Frame.Size.Width - 20;
				webHeight = 105;
				webView.Frame = new CGRect(10, 50, webWidth, webHeight);
			}

			analysis.AttributedText = GetAttributedStringFromHtml(pick.analysis);
			date.Text = pick.date.ToUpper();
			// Sized provisionally so its fitted height can feed the row height below.
			analysis.Frame = new CGRect(10, 50 + webHeight, tableView.Frame.Size.Width - 20, 50);
			units.Text = "Units: " + pick.weight;
			analysis.SizeToFit();

			// A non-null link shows the button and adds 55 points to the row: a 40-point button
			// plus gaps.
			pick_url = DataManager.Manager.getPickData (pick.analysis);
			nfloat offeringHeight = 0;
			if (pick_url != null) {
				betslip_export.Hidden = false;
				betslip_export.TitleLabel.Font = UIFont.BoldSystemFontOfSize (16);
				// On tables narrower than 340 points, a shorter title keeps the text beside the
				// image.
				if (tableView.Frame.Size.Width < 340) {
					betslip_export.SetTitle ("PLACE BET ON", UIControlState.Normal);
				} else {
					betslip_export.SetTitle ("PLACE THIS BET ON", UIControlState.Normal);
				}
				betslip_export.SetImage (UIImage.FromBundle ("fanduel"), UIControlState.Normal);
				// Forcing right-to-left puts the image after the title, and the two insets open a
				// 5-point gap on each side between them.
				betslip_export.SemanticContentAttribute = UISemanticContentAttribute.ForceRightToLeft;
				betslip_export.ImageEdgeInsets = new UIEdgeInsets (0, 5, 0, 0);
				betslip_export.TitleEdgeInsets = new UIEdgeInsets (0, 0, 0, 5);
				betslip_export.SetTitleColor (UIColor.White, UIControlState.Normal);

				betslip_export.BackgroundColor = UIColor.Clear.FromHexString ("4491F6", 1f);
				betslip_export.Layer.CornerRadius = 4;
				betslip_export.Layer.MasksToBounds = true;
				offeringHeight = 55;
			}
            
			// The 15 points between the two cases is the game line's height. For example, analysis
			// 60 and title 17 with no video or link gives 207, or 222 with the game line, plus 105
			// for a video and 55 for a link. The value goes to rowHeights at this row's index, so
			// that list must already cover it.
			if (game_title.Hidden == true) {
				dataSource.rowHeights [row.Row] = (float)analysis.Frame.Height + 130 + (float)title.Frame.Height + webHeight + (float)offeringHeight;
			} else {
				dataSource.rowHeights [row.Row] = (float)analysis.Frame.Height + 145 + (float)title.Frame.Height + webHeight + (float)offeringHeight;
			}

			// The first cached image whose avatar key equals the user's is used. On a miss, the
			// placeholder is shown while the image manager fetches in the background with the
			// avatar view passed in.
			List<SAOProfileImage> profileImage = SAOImageManager.Instance.allProfileImages.Where (arg => arg.avatar.Equals(pick?.user?.avatar)).ToList ();
			if (profileImage.Count > 0) {
				avatar.Image = profileImage [0].image;
			}else{
				avatar.Image = UIImage.FromBundle ("img_avatar");
				Task.Run (() => {
					SAOImageManager.Instance.getProfileData (pick?.user?.avatar, avatar);
				});
			}
		}

		/// <summary>
		/// The header sits at fixed positions. Below it, the stack starts at 85, or at 100 under
		/// the game line, and runs title, then units, web view, analysis and button.
		/// </summary>
		public override void LayoutSubviews()
		{
			base.LayoutSubviews();

			avatar.Frame = new CGRect (10, 10, 40, 40);
			expert_name.Frame = new CGRect (70, 10, 200, 20);
			username.Frame = new CGRect (70, 30, 200, 20);
			marketing.Frame = new CGRect (10, 55, ContentView.Frame.Size.Width - 70, 20);
			date.Frame = new CGRect (ContentView.Frame.Size.Width - 170, 10, 160, 20);

			float webWidth = 0;
			float webHeight = 0;
			// A hidden web view gets a zero-size frame, so the analysis moves up to where it would
			// have started.
			if (!webView.Hidden) {
				webWidth = (float)ContentView.Frame.Size.Width - 20;
				webHeight = 105;
			}

			if (game_title.Hidden == true) {
				title.Frame = new CGRect (10, 85, ContentView.Frame.Size.Width - 20, 20);
				title.SizeToFit ();

				units.Frame = new CGRect (10, 85 + title.Frame.Height, 200, 15);
				// For example, a title 17 high puts units at 102 and the web view at 127. The
				// analysis then starts at 232 with a video, or at 127 without one.
				webView.Frame = new CGRect (10, 110 + title.Frame.Height , webWidth, webHeight);
				analysis.Frame = new CGRect (10, 110 + title.Frame.Height + webHeight, ContentView.Frame.Size.Width - 20, 50);

				analysis.SizeToFit ();
				// The button sits 10 points below the fitted analysis, whether it is hidden or
				// not.
				betslip_export.Frame = new CGRect (10, analysis.Frame.Y + analysis.Frame.Size.Height + 10, ContentView.Frame.Size.Width - 20, 40);
			} else {
				game_title.Frame = new CGRect (10, 85, ContentView.Frame.Size.Width - 20, 15);
				title.Frame = new CGRect (10, 100, ContentView.Frame.Size.Width - 20, 20);
				title.SizeToFit ();

				units.Frame = new CGRect (10, 100 + title.Frame.Height, 200, 15);
				webView.Frame = new CGRect (10, 125 + title.Frame.Height , webWidth, webHeight);
				analysis.Frame = new CGRect (10, 125 + title.Frame.Height + webHeight, ContentView.Frame.Size.Width - 20, 50);

				analysis.SizeToFit ();
				betslip_export.Frame = new CGRect (10, analysis.Frame.Y + analysis.Frame.Size.Height + 10, ContentView.Frame.Size.Width - 20, 40);
			}

			line.Hidden = true;
			// The line is hidden on every layout, but its frame is still kept along the bottom 2
			// points.
			line.Frame = new CGRect (0, ContentView.Frame.Size.Height - 2, ContentView.Frame.Size.Width, 2);

			// The box stops 10 points short of the bottom, so the content view's background shows
			// as a gap between cards.
			box.Frame = new CGRect (0, 0, ContentView.Frame.Size.Width, ContentView.Frame.Size.Height - 10);
		}

		/// <summary>
		/// Only the base call runs here, so all per-pick resetting happens in UpdateCell.
		/// </summary>
		public override void PrepareForReuse()
		{
			base.PrepareForReuse();
		}
	}
}
