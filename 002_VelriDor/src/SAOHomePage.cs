/*
 * Builds parts of a sports-odds home screen. The layout code places a header, logo, menu button
 * and horizontal sports scroller against the first window's safe-area insets, and sizes a
 * collection view that gets shorter while a bet-slip view is showing. getOddsCompareView takes a
 * featured game from myData through DataManager and builds three boxes with getOddsCompareBox.
 * getBestOdds then fills each box with the best price DataManager finds across allBooksList, plus
 * that book's icon, taken from SAOImageManager's cache or loaded on a background task.
 * getBracketView builds a tappable banner. Both card builders read View.Frame, so they should run
 * after the view has its size.
 */
using System;
using UIKit;
using Foundation;
using System.Net.Http;
using CoreGraphics;
using UserNotifications;
using System.Collections.Generic;
using HtmlAgilityPack;
using System.Threading.Tasks;
using JallaTra.Core.Models;
using OneSignalSDK.DotNet;
using JallaTra.Core.Data;
using System.Linq;
using System.Drawing;
using ObjCRuntime;
using System.Dynamic;
using JallaTra.Core.Networking;
using Newtonsoft.Json;
using ZenteTec;
namespace VelriDor
{
	public partial class SAOHomePage : RGViewController, IUICollectionViewDelegate, IUIScrollViewDelegate, IBetSlipChangeListener
	{
		protected readonly ISettingsManager SettingsManager = new SettingsManager ();

		List<UIView> myViews = new List<UIView> ();

		List<SAOPremiumPick> premiumPicks = new List<SAOPremiumPick> ();
		UIView currentSportSelection = new UIView();
		UICollectionView collectionView;
		HomePageDataSource dataSource;
		CustomViewDelegate collectionDelegate;

		MTMBProgressHUD hud;
		SAOScoresData myData = new SAOScoresData ();
		SAOScoresData allData = new SAOScoresData ();
		UIButton moreButton = new UIButton ();
		SAOPropsRootObject propsData;
		SAOFuturesRootObject futuresData = new SAOFuturesRootObject ();
		NSObject betListObserver;
		Task<SAOFuturesRootObject> task5;
		PIQBetSlipView betSlipView;

		UIView header = new UIView ();
		UIImageView header_logo = new UIImageView();

		UIScrollView sportsScroll = new UIScrollView ();
		List<UIButton> sportsButtons = new List<UIButton>();

		/// <summary>
		/// Computed once, when the page object is created, as the current UTC time minus ten hours.
		/// </summary>
		DateTime currentDate = DateTime.UtcNow.AddHours (-10);
		/// <summary>
		/// The six odds labels share one bold, centered, single-line style and start with empty
		/// text.
		/// </summary>
		UILabel spread_top = AppHelper.getLabel (UIFont.SystemFontOfSize (14, UIFontWeight.Bold), "", UITextAlignment.Center, UIColor.Black, 1);
		UILabel spread_bottom = AppHelper.getLabel (UIFont.SystemFontOfSize (14, UIFontWeight.Bold), "", UITextAlignment.Center, UIColor.Black, 1);
		UILabel total_top = AppHelper.getLabel (UIFont.SystemFontOfSize (14, UIFontWeight.Bold), "", UITextAlignment.Center, UIColor.Black, 1);
		UILabel total_bottom = AppHelper.getLabel (UIFont.SystemFontOfSize (14, UIFontWeight.Bold), "", UITextAlignment.Center, UIColor.Black, 1);
		UILabel moneyline_top = AppHelper.getLabel (UIFont.SystemFontOfSize (14, UIFontWeight.Bold), "", UITextAlignment.Center, UIColor.Black, 1);
		UILabel moneyline_bottom = AppHelper.getLabel (UIFont.SystemFontOfSize (14, UIFontWeight.Bold), "", UITextAlignment.Center, UIColor.Black, 1);

		Dictionary<string, SAOGibObject> oddsCompareGib;
		SAOParlayMarket spreadTopMarket;
		SAOParlayMarket spreadBottomMarket;
		SAOParlayMarket totalTopMarket;
		SAOParlayMarket totalBottomMarket;
		SAOParlayMarket moneylineBottomMarket;
		SAOParlayMarket moneylineTopMarket;

		#region update function

		public SAOHomePage ()
		{
		}

		public override UIStatusBarStyle PreferredStatusBarStyle ()
		{
			return UIStatusBarStyle.LightContent;
		}

		public override void ViewDidLayoutSubviews ()
		{
			base.ViewDidLayoutSubviews ();

			// Frames are set here only on iOS 11 and later. The insets come from the application's
			// first window, not from this view.
			if (UIDevice.CurrentDevice.CheckSystemVersion (11, 0)) {
				var window = UIApplication.SharedApplication.Windows.First ();
				var insets = window.SafeAreaInsets;

				// The logo is 225 wide and its x is half the view width minus 112.5, which centers
				// it. For example, a width of 390 gives x = 82.5.
				header.Frame = new CGRect (0, 0, View.Frame.Size.Width, insets.Top + 90);
				header_logo.Frame = new CGRect (View.Frame.Size.Width / 2 - (450 * 0.25f), insets.Top + (5 * 0.4f), 225, 36.33f);
				moreButton.Frame = new CGRect (View.Frame.Size.Width - 50f, insets.Top, 40f, 40f);
				// The scroller spans from top + 50 to top + 90, so its bottom edge lines up with
				// the header's bottom edge.
				sportsScroll.Frame = new CGRect (0, insets.Top + 50, View.Frame.Size.Width, 40f);

				int betSlipViewTopOffset = 60; //44 + 16

				// The collection view starts under the header and takes the remaining height minus
				// the bottom inset and 50 more. For example, with height 844, top inset 47 and
				// bottom inset 34, the height is 844 - 47 - 90 - 34 - 50 = 623. It drops to 563
				// while the bet slip is visible.
				if (betSlipView?.View == null || betSlipView?.View.Hidden == true) {
					collectionView.Frame = new CGRect (0, insets.Top + 90, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - 90 - insets.Bottom - 50);
				} else {
					collectionView.Frame = new CGRect (0, insets.Top + 90, View.Frame.Size.Width, View.Frame.Size.Height - insets.Top - 90 - insets.Bottom - 50 - betSlipViewTopOffset);
				}

				// Raising the bet slip keeps the collection view and the header views from
				// covering it.
				if (betSlipView?.View != null) {
					View.BringSubviewToFront (betSlipView.View);
				}
			}
		}

		#endregion

		#region colllection functions.

		/// <summary>
		/// The caller sets the box frame; it is 90 tall here. The accent image fills the lower
		/// half, from y 45 to 90, across box_size. The title sits at the top-left.
		/// </summary>
		UIView getOddsCompareBox (string type, float box_size)
		{
			var view = new UIView {
				Layer = {
					BorderWidth = 1,
					CornerRadius = 5,
					BorderColor = UIColor.Clear.FromHexString ("F0F0F0", 1f).CGColor,
					MasksToBounds = true
				},
				BackgroundColor = UIColor.White,
			};

			UIImageView accent = new UIImageView ();
			accent.Image = UIImage.FromBundle ("green_bg");
			accent.Frame = new CGRect (0.0f, 45, box_size, 45); //50 - 5
			view.AddSubview (accent);

			UILabel title = getLabel (UIFont.SystemFontOfSize (12f, UIFontWeight.Bold), type, UITextAlignment.Left, UIColor.Black, 1);
			title.Frame = new CGRect (10.0f, 8.0f, 200.0f, 15.0f);
			view.AddSubview (title);
			return view;
		}

		/// <summary>
		/// The returned label has no frame, so every caller assigns Frame itself.
		/// </summary>
		UILabel getLabel (UIFont font, string text, UITextAlignment align, UIColor color, int lines = 1)
		{
			return new UILabel () {
				Text = text,
				TextAlignment = align,
				TextColor = color,
				Font = font,
				Lines = lines,
			};
		}

		/// <summary>
		/// Builds a 210-point card. The bottom 50 points form an "All Odds" row with a divider,
		/// icon, label and arrow, and a transparent button over that row. It returns null when
		/// there is no featured game, so callers must handle null.
		/// </summary>
		UIView getOddsCompareView ()
		{
			var view = new UIView ();
			view.Frame = new CGRect (0, 0, View.Frame.Size.Width, 210f);
			view.BackgroundColor = UIColor.White;
			view.Layer.CornerRadius = 14;
			view.Layer.MasksToBounds = true;

			var line = new UIView ();
			line.BackgroundColor = UIColor.Clear.FromHexString ("EDEDED", 1f);
			line.Frame = new CGRect (15.0f, view.Frame.Size.Height - 50f, view.Frame.Size.Width - 30.0f, 1.0f);
			view.AddSubview (line);

			UIImageView icon = new UIImageView ();
			icon.Image = UIImage.FromBundle ("odds_compare_icon").ImageWithRenderingMode (UIImageRenderingMode.AlwaysTemplate);
			icon.Frame = new CGRect (15, view.Frame.Size.Height - 39, 28, 28);
			view.AddSubview (icon);

			var all = getLabel (UIFont.SystemFontOfSize (14f, UIFontWeight.Regular), "All Odds", UITextAlignment.Left, UIColor.Black, 1);
			all.Frame = new CGRect (55, view.Frame.Size.Height - 50, 200, 50);
			view.AddSubview (all);

			UILabel title = getLabel (UIFont.SystemFontOfSize (16f, UIFontWeight.Bold), "Odds Comparison", UITextAlignment.Left, UIColor.Black, 1);
			title.Frame = new CGRect (15.0f, 0, 200, 50.0f);
			view.AddSubview (title);

			var arrow = new UIImageView ();
			arrow.Image = UIImage.FromBundle ("arrow_right");
			arrow.Frame = new CGRect (view.Frame.Size.Width - 20, view.Frame.Size.Height - 30, 5, 10);
			view.AddSubview (arrow);

			// Two 15-point side margins plus two 10-point gaps use up 50 points. For example, a
			// width of 390 gives boxes 113.33 wide at x = 15, 138.33 and 261.67.
			float box_size = (float) (view.Frame.Size.Width - 50) / 3;

			var spreadview = getOddsCompareBox ("Spread", box_size);
			spreadview.Frame = new CGRect (15, 50, box_size, 90);
			view.AddSubview (spreadview);


			var totalview = getOddsCompareBox ("Total", box_size);
			totalview.Frame = new CGRect (15+10 + box_size, 50, box_size, 90);
			view.AddSubview (totalview);

			var moneylineview = getOddsCompareBox ("Moneyline", box_size);
			moneylineview.Frame = new CGRect (15+20 + (box_size * 2f), 50, box_size, 90);
			view.AddSubview (moneylineview);


			// myData?.data can be null here. Whatever getFeaturedGame returns for it decides
			// whether the card is built at all.
			SAOGame featuredGame = DataManager.Manager.getFeaturedGame (myData?.data);
			if (featuredGame != null) {
				string matchup = featuredGame.away.hashtag + " @ " + featuredGame.home.hashtag;
				var spreadmatch = getLabel(UIFont.SystemFontOfSize (10, UIFontWeight.Regular), matchup, UITextAlignment.Left, UIColor.Black, 1);
				spreadmatch.Frame = new CGRect (10, 23, 200, 22);
				spreadview.AddSubview (spreadmatch);

				var totalmatch = getLabel(UIFont.SystemFontOfSize (10, UIFontWeight.Regular), matchup, UITextAlignment.Left, UIColor.Black, 1);
				totalmatch.Frame = new CGRect (10, 23, 200, 22);
				totalview.AddSubview (totalmatch);

				var moneylineMatchupLabel = getLabel(UIFont.SystemFontOfSize (10, UIFontWeight.Regular), matchup, UITextAlignment.Left, UIColor.Black, 1);
				moneylineMatchupLabel.Frame = new CGRect (10, 23, 200, 22);
				moneylineview.AddSubview (moneylineMatchupLabel);

				// The favorite's mascot goes at y 52 in the moneyline box. getBestOdds puts its
				// own line in that same slot in the spread and total boxes.
				var favTeam = getFavorite (featuredGame);
				var favTeamNickname = getLabel (UIFont.SystemFontOfSize (10, UIFontWeight.Regular), favTeam.mascot, UITextAlignment.Right, UIColor.Black, 1);
				favTeamNickname.Frame = new CGRect (45, 52, moneylineview.Frame.Size.Width - 55, 10);
				moneylineview.AddSubview (favTeamNickname);
				getBestOdds (featuredGame, "moneyline", moneylineview);
				getBestOdds (featuredGame, "total", totalview);
				getBestOdds (featuredGame, "spread", spreadview);
			} else {
				// Subviews built so far are discarded, and the button below is never created.
				return null;
			}


			var button = new UIButton ();
			button.Frame = new CGRect (0, view.Frame.Size.Height - 50, view.Frame.Size.Width, 50);
			view.AddSubview (button);

			// Tapping the bottom row presents the comparison screen full screen over this page.
			button.TouchUpInside += (sender, e) => {
				SAOCompareOddsView compareOdds = new SAOCompareOddsView ();
				compareOdds.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
				PresentViewController (compareOdds, true, null);
			};

			return view;
		}

		/// <summary>
		/// Returns the away team only when the moneyline favorite string equals "away", ignoring
		/// case. In every other case, including missing odds, it returns the home team. A null game
		/// gives null.
		/// </summary>
		SAOTeam getFavorite (SAOGame game)
		{
			if (game != null) {
				if (game.odds?.current?.moneyline?.favorite != null && game.odds.current.moneyline.favorite.ToLower ().Equals ("away"))
					return game?.away;
			}
			return game?.home;
		}

		/// <summary>
		/// The type string picks which current market to pass to DataManager. Any other string
		/// leaves the empty VIOddsPair created first. The spread and total branches also add a line
		/// at y 52, and all branches add a price at y 62 with a book icon at the left.
		/// </summary>
		void getBestOdds (SAOGame game, string type, UIView view)
		{
			VIOddsPair odds = new VIOddsPair ();
			if (type.Equals ("moneyline")) {
				odds = DataManager.Manager.getBestOddsList (game?.odds?.current?.moneyline, DataManager.Manager.allBooksList, "moneyline");
			}
			if (type.Equals ("spread")) {
				odds = DataManager.Manager.getBestOddsList (game?.odds?.current?.spread, DataManager.Manager.allBooksList, "spread");

				// The spread line is the favorite's hashtag plus "Even" when the top value is 0.
				// Otherwise "-" is put before the value, so 3.5 shows "-3.5". If the odds or top
				// are missing, the text ends in just "-".
				string box = getFavorite (game).hashtag + " " + ((odds != null && odds.top?.value == 0) ? "Even" : "-" + odds?.top?.value);
				var mainBet1 = getLabel (UIFont.SystemFontOfSize (10, UIFontWeight.Regular), box, UITextAlignment.Right, UIColor.Black, 1);
				mainBet1.Frame = new CGRect (45, 52, view.Frame.Size.Width - 55, 10);
				view.AddSubview (mainBet1);
			}
			if (type.Equals ("total")) {
				odds = DataManager.Manager.getBestOddsList (game?.odds?.current?.total, DataManager.Manager.allBooksList, "total");
				// If the top entry is missing, this shows just "Over " with nothing after it.
				string matchup = "Over " + odds?.top?.value;
				var totalmatch = getLabel (UIFont.SystemFontOfSize (10, UIFontWeight.Regular), matchup, UITextAlignment.Right, UIColor.Black, 1);
				totalmatch.Frame = new CGRect (45, 52, view.Frame.Size.Width - 55, 10);
				view.AddSubview (totalmatch);
			}


			// Totals always show the top entry's over price with topBook's icon.
			if (type.Equals ("total")) {
				var odds_list = getLabel (UIFont.SystemFontOfSize (16f, UIFontWeight.Bold), odds.top?.over.ToString (), UITextAlignment.Right, UIColor.Black, 1);
				odds_list.Frame = new CGRect (45, 62, view.Frame.Size.Width - 55, 20);
				view.AddSubview (odds_list);

				var image = new UIImageView ();
				SAOBookObject thisbook = odds.topBook;
				// Looks for a cached image whose icon key matches the book. If there is none but
				// the book has an icon key, the view gets an empty placeholder image and
				// getBookIcon is handed the image view on a background task. The book's hex color
				// fills the background in the meantime.
				List<SAOBookIconImage> book = SAOImageManager.Instance.allBookImages.Where (arg => arg.icon.Equals (thisbook?.icon)).ToList ();
				if (book.Count > 0)
					image.Image = book [0].book;
				else {
					if (thisbook?.icon != null) {
						image.Image = new UIImage ();
						Task.Run (() => {
							SAOImageManager.Instance.getBookIcon (image, thisbook?.icon);
						});
					}
				}
				image.BackgroundColor = UIColor.Clear.FromHexString (thisbook?.color, 1f);
				image.Frame = new CGRect (10, 52, 30, 30);
				image.Layer.CornerRadius = 3;
				image.Layer.MasksToBounds = true;
				view.AddSubview (image);
			} else {
				string text = "";
				// Spread and moneyline both follow the moneyline favorite, like getFavorite. An
				// away favorite shows top.away with topBook; otherwise the box shows bottom.home
				// with bottomBook.
				if (game != null && game.odds?.current?.moneyline?.favorite != null && game.odds.current.moneyline.favorite.ToLower ().Equals ("away")) {
					text = odds.top?.away.ToString ();
					SAOBookObject thisbook = odds.topBook;
					var image = new UIImageView ();
					List<SAOBookIconImage> book = SAOImageManager.Instance.allBookImages.Where (arg => arg.icon.Equals (thisbook?.icon)).ToList ();
					if (book.Count > 0)
						image.Image = book [0].book;
					else {
						if (thisbook?.icon != null) {
							image.Image = new UIImage ();
							Task.Run (() => {
								SAOImageManager.Instance.getBookIcon (image, thisbook?.icon);
							});
						}
					}
					image.BackgroundColor = UIColor.Clear.FromHexString (thisbook?.color, 1f);
					image.Frame = new CGRect (10, 52, 30, 30);
					image.Layer.CornerRadius = 3;
					image.Layer.MasksToBounds = true;
					view.AddSubview (image);
				} else {
					text = odds.bottom?.home.ToString ();
					SAOBookObject thisbook = odds.bottomBook;
					var image = new UIImageView ();
					List<SAOBookIconImage> book = SAOImageManager.Instance.allBookImages.Where (arg => arg.icon.Equals (thisbook?.icon)).ToList ();
					if (book.Count > 0)
						image.Image = book [0].book;
					else {
						if (thisbook?.icon != null) {
							image.Image = new UIImage ();
							Task.Run (() => {
								SAOImageManager.Instance.getBookIcon (image, thisbook?.icon);
							});
						}
					}
					image.BackgroundColor = UIColor.Clear.FromHexString (thisbook?.color, 1f);
					image.Frame = new CGRect (10, 52, 30, 30);
					image.Layer.CornerRadius = 3;
					image.Layer.MasksToBounds = true;
					view.AddSubview (image);
				}
				var odd = getLabel (UIFont.SystemFontOfSize (16f, UIFontWeight.Bold), text, UITextAlignment.Right, UIColor.Black, 1);
				odd.Frame = new CGRect (45, 62, view.Frame.Size.Width - 55, 20);
				view.AddSubview (odd);
			}
		}

		/// <summary>
		/// Builds a banner scaled to the full view width while keeping the image's aspect ratio,
		/// using height × (view width / image width). For example, a 750×300 image on a 390-wide
		/// view gives a multiplier of 0.52 and a height of 156.
		/// </summary>
		UIView getBracketView ()
		{
			var view = new UIView ();
			view.BackgroundColor = UIColor.White;
			view.Layer.CornerRadius = 14;
			view.Layer.MasksToBounds = true;

			var image = new UIImageView ();
			image.Image = UIImage.FromBundle ("betting_madness_ad");
			float width = (float) image.Image.Size.Width;
			float height = (float) image.Image.Size.Height;
			float heightMultiplier = (float) (View.Frame.Size.Width / width);
			image.Frame = new CGRect (0.0f, 0.0f, View.Frame.Size.Width, height * heightMultiplier);
			image.ContentMode = UIViewContentMode.ScaleAspectFit;
			image.Layer.MasksToBounds = true;
			image.ClipsToBounds = true;
			view.AddSubview (image);

			view.Frame = new CGRect (0f, 0f, View.Frame.Size.Width, height * heightMultiplier);

			UIButton button = new UIButton ();
			button.Frame = new CGRect (0, 0, view.Frame.Size.Width, height * heightMultiplier);
			view.AddSubview (button);
			// A button over the whole banner sets PreferredSport to DataManager.GetSport(8) before
			// presenting the bracket screen full screen.
			button.TouchUpInside += (sender, e) => {
				DataManager.Manager.PreferredSport = DataManager.Manager.GetSport (8);
				SAOBracketView tourney = new SAOBracketView ();
				tourney.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
				PresentViewController (tourney, true, null);
			};

			return view;
		}

		#endregion
	}
}
