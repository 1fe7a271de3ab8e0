/*
 * Builds the home page's premium-picks and futures views in code, using fixed frames. getPicksView
 * lays out a card with a horizontal strip of pick tiles from getPremiumPickView, and adds a
 * purchase button when product 1000 is not owned. getFuturesData fills a box from getFuturesBox
 * with a team or player, the best book's icon and a formatted price. Images missing from
 * SAOImageManager's cached lists get a blank placeholder, and the image view is handed to a
 * background fetch. showPremiumPick overlays one pick in a table sized from its measured content,
 * and refresh and buyCTAProduct drive loading and purchase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using OneSignalSDK.DotNet;
using OneSignalSDK.DotNet.Core;
using ZenteTec;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
	public partial class SAOHomePage : RGViewController, IUICollectionViewDelegate, IUIScrollViewDelegate, IBetSlipChangeListener
	{	
		/// <summary>
		/// Fills a futures box with a team or player header in its top 45 points, then the best
		/// book's icon and the price in the gold lower band that getFuturesBox draws from y 45 to
		/// 90. A team on the prop wins over a player; when neither is set, no header is drawn.
		/// </summary>
		void getFuturesData(UIView view, SAOOdds prop, Dictionary<string, SAOBookObject> books) {
			
			if (prop?.team != null)
			{
				// The 10pt line shows the team's hashtag and the 12pt line its mascot, both
				// starting at x 48, to the right of the 30-point logo at x 10.
				UILabel name = getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Medium), prop.team.hashtag, UITextAlignment.Left, UIColor.Black);
				name.Frame = new CGRect(48, 10, 95, 10);
				view.AddSubview(name);
				UILabel lastname = getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Semibold), prop.team.mascot, UITextAlignment.Left, UIColor.Black);
				lastname.Frame = new CGRect(48, 20, 95, 15);
				view.AddSubview(lastname);
				UIImageView team_logo = new UIImageView();
				team_logo.Frame = new CGRect(10, 7, 30, 30);
				view.AddSubview(team_logo);
				
				if (prop.team?.logo != null) {
					// The logo URL is matched against already-loaded team images, and the first
					// match is used.
					var teams = SAOImageManager.Instance.allTeamImages.Where((arg) => arg.teamurl.Equals(prop.team?.logo)).ToList();
					if (teams.Count > 0) {
						team_logo.Image = teams[0].image;
					}
					else {
						// With no cached image, the view gets an empty image and the image view
						// itself goes to a background fetch in getTeamData, so the layout is not
						// held up by the download.
						team_logo.Image = new UIImage();
						Task.Run(() => {
							SAOImageManager.Instance.getTeamData(prop.team?.logo, team_logo);    
						});
					}
				}
				else {
					// Without a logo, a colored badge stands in: a 30-point circle in the
					// secondary color with a 20-point circle in the primary color inside it. The
					// constant team colors are used when the hex values are missing.
					UIView white_circle = new UIView();
					UIView avatar_circle = new UIView();

					UIColor primaryColor = Constants.Color.SAOTeam1;
					UIColor secondaryColor = Constants.Color.SAOTeam1Secondary;

					if (prop.team?.colors?.primary != null) {
						primaryColor = UIColor.Clear.FromHexString(prop.team?.colors?.primary);
					}

					if (prop.team?.colors?.secondary != null) {
						secondaryColor = UIColor.Clear.FromHexString(prop.team?.colors?.secondary);
					}

					white_circle.BackgroundColor = primaryColor;
					avatar_circle.BackgroundColor = secondaryColor;
					white_circle.Frame = new CGRect(5, 5, 20, 20);
					avatar_circle.Frame = new CGRect(10, 7, 30, 30);
					white_circle.Layer.CornerRadius = 10;
					white_circle.Layer.MasksToBounds = true;
					avatar_circle.Layer.CornerRadius = 15;
					avatar_circle.Layer.MasksToBounds = true;
					avatar_circle.AddSubview(white_circle);
					
					view.AddSubview(avatar_circle);
				}
			}
			else {
				// A player prop uses the same layout as a team, with first and last name in place
				// of hashtag and mascot.
				if (prop?.player?.team != null)
				{
					UILabel name = getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Medium), prop.player.first_name, UITextAlignment.Left, UIColor.Black);
					name.Frame = new CGRect(48, 10, 95, 10);
					view.AddSubview(name);
					UILabel lastname = getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Semibold), prop.player.last_name, UITextAlignment.Left, UIColor.Black);
					lastname.Frame = new CGRect(48, 20, 95, 15);
					view.AddSubview(lastname);
					
					UIImageView team_logo = new UIImageView();
					team_logo.Frame = new CGRect(10, 7, 30, 30);
					view.AddSubview(team_logo);
					
					if (prop.player.team?.logo != null) {
						var teams = SAOImageManager.Instance.allTeamImages.Where((arg) => arg.teamurl.Equals(prop.player.team?.logo)).ToList();
						if (teams.Count > 0) {
							team_logo.Image = teams[0].image;
						}
						else {
							team_logo.Image = new UIImage();
							Task.Run(() => {
								SAOImageManager.Instance.getTeamData(prop.player.team?.logo, team_logo);
							});
						}
					}
					else {
						UIView white_circle = new UIView();
						UIView avatar_circle = new UIView();

						UIColor primaryColor = Constants.Color.SAOTeam1;
						UIColor secondaryColor = Constants.Color.SAOTeam1Secondary;

						if (prop.team?.colors?.primary != null) {
							primaryColor = UIColor.Clear.FromHexString(prop.team?.colors?.primary);
						}

						if (prop.team?.colors?.secondary != null) {
							secondaryColor = UIColor.Clear.FromHexString(prop.team?.colors?.secondary);
						}

						white_circle.BackgroundColor = primaryColor;
						avatar_circle.BackgroundColor = secondaryColor;
						white_circle.Frame = new CGRect(5, 5, 20, 20);
						avatar_circle.Frame = new CGRect(10, 7, 30, 30);
						white_circle.Layer.CornerRadius = 10;
						white_circle.Layer.MasksToBounds = true;
						avatar_circle.Layer.CornerRadius = 15;
						avatar_circle.Layer.MasksToBounds = true;
						avatar_circle.AddSubview(white_circle);
						view.AddSubview(avatar_circle);
					}
				}
			}

			VIOddsPair oddsPair = new VIOddsPair();
			// A prop value of 0 asks for the best "moneyline" futures odds. Any other value asks
			// for "total" odds.
			if (prop.value == 0) {
				oddsPair = DataManager.Manager.getBestFuturesOdds(prop, books.Values.ToList<SAOBookObject>(), "moneyline");
			}
			else {
				oddsPair = DataManager.Manager.getBestFuturesOdds(prop, books.Values.ToList<SAOBookObject>(), "total");
			}


			UIImageView bestBookImage = new UIImageView();
			
			// The book's hex color fills the icon's background, so a tile still shows a colored
			// square while the icon image loads.
			bestBookImage.BackgroundColor = UIColor.Clear.FromHexString(oddsPair?.topBook?.color);
			bestBookImage.Layer.CornerRadius = 3;
			bestBookImage.Layer.MasksToBounds = true;
			// Book icons are matched by icon string. The background fetch only starts when the top
			// book has an icon, so a null icon leaves the colored square on its own.
			List<SAOBookIconImage> bookLogo = SAOImageManager.Instance.allBookImages.Where((arg) => arg.icon.Equals(oddsPair?.topBook?.icon)).ToList();
			if (bookLogo.Count > 0) {
				bestBookImage.Image = bookLogo[0].book;
			}
			else if (oddsPair?.topBook?.icon != null) {
				bestBookImage.Image = new UIImage();
				Task.Run(() => {
					SAOImageManager.Instance.getBookIcon(bestBookImage, oddsPair?.topBook?.icon);
				});
			}
			bestBookImage.Frame = new CGRect(10, 52, 30, 30);
			view.AddSubview(bestBookImage);
			
			string longString = "";

			// The combined lines from the default books are only used when the top book's id is
			// not 12. For id 12, the top pair's over price is shown directly.
			var combinedLines = VIPropFormatter.combinedLinesForBooksProp(prop, VICommon.SAODefaultBooks.ToList());


			// Each price branch prefixes positive values with "+" and leaves others as they are.
			// For example, 150 becomes "+150", -110 stays "-110", and 0 shows as "0".
			if (oddsPair?.top != null && oddsPair?.topBook?.book?.book_id == 12) {
				if (oddsPair.top.over > 0)
				{
					longString = "+" + oddsPair.top?.over;
				}
				else {
					longString = $"{oddsPair.top?.over}";
				}	
			}
			else if (combinedLines != null && combinedLines.TotalValue != 0 && combinedLines.IsAtPropLine)
			{
				if (combinedLines.TotalValue > 0)
				{
					longString = "+" + combinedLines.TotalValue + "";
				}
				else {
					longString = $"{combinedLines.TotalValue}";
				}	
			}
			else if (combinedLines != null && combinedLines.MLValue != 0) {

				if (combinedLines.MLValue > 0)
				{
					longString = "+" + combinedLines.MLValue;
				}
				else {
					longString = $"{combinedLines.MLValue}";
				}
			}
			else {
				if (oddsPair.top?.over > 0)
				{
					longString = "+" + oddsPair.top?.over;
				}
				else {
					longString = $"{oddsPair.top?.over}";
				}	
			}
			

			UILabel odds = getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Semibold), longString, UITextAlignment.Right, UIColor.Black, 1);
			// The price is right-aligned from x 45 to 10 points short of the box's right edge. The
			// box's frame must therefore be set before this call.
			odds.Frame = new CGRect(45, 57, view.Frame.Size.Width - 55, 20);
			view.AddSubview(odds);
		}
		
		/// <summary>
		/// Returns a white, rounded, bordered box with no frame of its own. The gold background
		/// covers the 45 to 90 band across box_size, so the caller is expected to give the box a
		/// height of about 90.
		/// </summary>
		UIView getFuturesBox(float box_size) {
			UIView boxView = new UIView
			{
				Layer = { BorderColor = UIColor.Clear.FromHexString("F0F0F0").CGColor, BorderWidth = 1.0f, CornerRadius = 5, MasksToBounds = true },
				BackgroundColor = UIColor.White
			};
			UIImageView bg = new UIImageView();
			bg.Image = UIImage.FromBundle("gold_bg");
			bg.ContentMode = UIViewContentMode.ScaleToFill;
			bg.Frame = new CGRect(0, 45, box_size, 45);
			boxView.AddSubview(bg);
			return boxView;
		}

		/// <summary>
		/// The loading HUD is posted to the main thread while getData runs on a background thread,
		/// so the two do not wait on each other.
		/// </summary>
		public void refresh() {

			BeginInvokeOnMainThread(() => {
				hud = ShowHUD(this.View, "Please Wait", "Loading");
			});    
			
			Task.Run(() => {
				getData();
			});
		}

		/// <summary>
		/// The home page is registered on the app delegate's purchase observer before the purchase
		/// starts. Nothing happens when the monthly product has not been loaded.
		/// </summary>
		public void buyCTAProduct() {
			var iapManager = (UIApplication.SharedApplication?.Delegate as AppDelegate).iapManager;
			(UIApplication.SharedApplication?.Delegate as AppDelegate).observer.homepage = this;
			if (iapManager.sao_core_1month!=null) {
				iapManager.buyProduct(iapManager.sao_core_1month);
			}
		}
				
		/// <summary>
		/// Returns null when there are no premium picks, so callers must handle a missing card.
		/// </summary>
		private UIView? getPicksView()
		{
			if (premiumPicks == null || premiumPicks.Count == 0) {
				return null;
			}
			UIView cardView = new UIView();
			// The card is 288 points tall. Without product 1000 it grows to 348 to make room for
			// the unlock button at height minus 110, which is y 238.
			cardView.Frame = new CGRect(0, 0, View.Frame.Size.Width, 288);
			cardView.BackgroundColor = UIColor.White;
			cardView.Layer.CornerRadius = 14;
			cardView.Layer.MasksToBounds = true;
			
			if (!DataManager.Manager.hasProductWithId(1000)) {
				cardView.Frame = new CGRect(0, 0, View.Frame.Size.Width, 348);
				var iapManager = (UIApplication.SharedApplication?.Delegate as AppDelegate).iapManager;
				UIButton btn = new UIButton();
				btn.SetBackgroundImage(UIImage.FromBundle("gradient_bg"), UIControlState.Normal);
				// The fixed price text is a fallback. The loaded product's price replaces it when
				// the monthly product is available.
				string title_string = "UNLOCK FOR $69.99/MONTH";
				if (iapManager?.sao_core_1month != null) {
					title_string = "UNLOCK FOR $"+iapManager.sao_core_1month.Price?.ToString()+"/MONTH";
				}
				btn.SetTitle(title_string, UIControlState.Normal);
				btn.SetTitleColor(UIColor.White, UIControlState.Normal);
				btn.Frame = new CGRect(15, cardView.Frame.Size.Height - 110, cardView.Frame.Size.Width - 30, 45);
				cardView.AddSubview(btn);

				btn.TouchUpInside += (sender, e) => {
					buyCTAProduct();
				};
			} 
			UIView lineView = new UIView();
			lineView.BackgroundColor = UIColor.Clear.FromHexString("EDEDED");
			// The footer items are placed from the card's final height: the divider at height
			// minus 50, the icon, the "All Picks" label, the arrow and the full-width tap button.
			// They therefore land in the same place for either card height.
			lineView.Frame = new CGRect(15, cardView.Frame.Size.Height - 50, cardView.Frame.Size.Width - 30, 1);
			cardView.AddSubview(lineView);

			UIImageView premiumTab = new UIImageView();
			premiumTab.TintColor = Constants.Color.SAOLightAccent;
			premiumTab.Image = UIImage.FromBundle("premium_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
			premiumTab.Frame = new CGRect(15, cardView.Frame.Size.Height - 39, 28, 28);
			cardView.AddSubview(premiumTab);

			UILabel name = getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Medium), "All Picks", UITextAlignment.Left, UIColor.Black, 1);
			name.Frame = new CGRect(55, cardView.Frame.Size.Height - 50, 200, 50);
			cardView.AddSubview(name);

			UILabel header = getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Semibold), "Today's Picks", UITextAlignment.Left, UIColor.Black, 1);
			header.Frame = new CGRect(15, 0, 200, 50);
			cardView.AddSubview(header);
			
			UIImageView seeAllImage = new UIImageView();
			seeAllImage.Image = UIImage.FromBundle("arrow_right");
			seeAllImage.Frame = new CGRect(cardView.Frame.Size.Width - 20, cardView.Frame.Size.Height - 30, 5, 10);
			cardView.AddSubview(seeAllImage);
			
			UIScrollView scrollView = new UIScrollView();
			scrollView.Frame = new CGRect(0, 48, cardView.Frame.Size.Width, 170);
			scrollView.ShowsHorizontalScrollIndicator = false;
			cardView.AddSubview(scrollView);

			// Tiles are 150 wide with a 12-point gap, so x steps by 162 from a 15-point margin.
			// For three picks, x ends at 501 and the content width is 504.
			float x = 15;

			foreach (SAOPremiumPick item in premiumPicks) {
				UIView pickCardView = getPremiumPickView(item);
				pickCardView.Frame = new CGRect(x, 0, 150, 170);
				scrollView.AddSubview(pickCardView);
				x = x+162;
			}
			
			scrollView.ContentSize = new CGSize(x+3, 170);

			UIButton btn2 = new UIButton();
			btn2.Frame = new CGRect(0, cardView.Frame.Size.Height - 50, cardView.Frame.Size.Width, 50);
			cardView.AddSubview(btn2);
			
			// Tapping the footer switches the tab bar to tab index 3.
			btn2.TouchUpInside += (sender, e) => {
				(UIApplication.SharedApplication.Delegate as AppDelegate).tabBarController.switchTab(3);
			};

			return cardView;
		}

		// Function converting HTML string to NSAttributedString
		public static NSAttributedString GetAttributedTitleStringFromHtml(string html)
		{
			NSError? errors = null;

			if (html == null) {
				html = "";
			}
			
			NSMutableAttributedString result = new NSMutableAttributedString(new NSAttributedString(NSData.FromString(html, NSStringEncoding.Unicode), new NSAttributedStringDocumentAttributes { DocumentType = NSDocumentType.HTML }, ref errors));
			UIStringAttributes attributes = new UIStringAttributes { Font = UIFont.SystemFontOfSize(14, UIFontWeight.Semibold)};
			result.SetAttributes(attributes.Dictionary, new NSRange(0, result.Length));
			return result;
		}

		/// <summary>
		/// Builds one 150 by 170 tile with the author's avatar and name, the pick text or a locked
		/// placeholder, and an "away @ home" subtitle.
		/// </summary>
		private UIView getPremiumPickView(SAOPremiumPick pick)
		{
			UIView returnView = new UIView();
			returnView.Frame = new CGRect(0, 0, 150, 170);
			returnView.BackgroundColor = UIColor.White;
			returnView.Layer.BorderWidth = 1.0f;
			returnView.Layer.BorderColor = UIColor.Clear.FromHexString("f0f0f0").CGColor;
			returnView.Layer.CornerRadius = 5;
			returnView.Layer.ShadowColor = UIColor.Clear.FromHexString("001D3E").CGColor;
   	 		returnView.Layer.ShadowOffset = new CGSize(0, -3);
    		returnView.Layer.ShadowOpacity = 0.1f;
    		returnView.Layer.ShadowRadius = 3.0f;
			
			UIButton btn = new UIButton();
			// The tap button covers the whole tile. It is added after the pick label so it sits on
			// top and receives the touches.
			btn.Frame = returnView.Frame;

			btn.TouchUpInside += (sender, e) => {
				showPremiumPick(pick);
            };
			
			UIImageView avatar = new UIImageView();
			avatar.Layer.CornerRadius = (nfloat)21.0f;
			avatar.Layer.MasksToBounds = true;
			avatar.Layer.ShouldRasterize = true;
			avatar.Image = UIImage.FromBundle("img_avatar");

			avatar.Frame = new CGRect(12, 12, 42, 42);
			returnView.AddSubview(avatar);
			
			// The avatar starts as the bundled placeholder. A cached profile image replaces it,
			// and otherwise the image view is passed to a background fetch.
			var profiles = SAOImageManager.Instance.allProfileImages.Where((arg) => arg.avatar.Equals(pick?.user?.avatar)).ToList();
			if (profiles.Count > 0) {
				avatar.Image = profiles[0].image;
			}
			else {
				avatar.Image = UIImage.FromBundle("img_avatar");
				Task.Run(() => {
					SAOImageManager.Instance.getProfileData(pick?.user?.avatar, avatar);
				});
			}

			var nickname_label_string = pick?.user?.name;

			// Spaces become line breaks, so with the two-line limit a first and last name each
			// take their own line.
			nickname_label_string = nickname_label_string?.Replace(" ", "\n");
			UILabel nickname_label = getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Medium), nickname_label_string, UITextAlignment.Left, UIColor.Black, 2);
			nickname_label.Frame = new CGRect(64, 18, 76, 30);
			returnView.AddSubview(nickname_label);

			// Owners of product 1000 see the pick title rendered from HTML and can open the pick.
			// Others see a blurred image with a lock icon, and tapping it presents SAOPremiumCore
			// modally.
			if (DataManager.Manager.hasProductWithId(1000)) {
				UILabel pickLabel = getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Semibold), pick?.title, UITextAlignment.Left, UIColor.Black, 4);
				pickLabel.AttributedText = GetAttributedTitleStringFromHtml(pick?.title);
				pickLabel.Frame = new CGRect(12, 66, 126, 70);
				pickLabel.SizeToFit();
				returnView.AddSubview(pickLabel);
				returnView.AddSubview(btn);
			}
			else {
				UIImageView textBG = new UIImageView();
				textBG.Image = UIImage.FromBundle("blurred_content");
				textBG.Frame = new CGRect(12, 66, 126, 70);
				returnView.AddSubview(textBG);

				UIImageView innerIcon = new UIImageView();
				innerIcon.Image = UIImage.FromBundle("locked_pick");
				innerIcon.Frame = new CGRect(39.5, 76, 71, 50);
				returnView.AddSubview(innerIcon);

				UIButton btn2 = new UIButton();
				btn2.Frame = returnView.Frame;
				
				returnView.AddSubview(btn2);
				btn2.TouchUpInside += (sender, e) => {
					SAOPremiumCore ctrl = new SAOPremiumCore();
					this.PresentModalViewController(ctrl, true);
            	};
			}


			string subtitleString = "";

			// The subtitle is built only when both teams are present, and it stays empty
			// otherwise. A missing mascot or city becomes an empty string.
			if (pick?.market?.meta?.@event?.away != null) {
				if (pick?.market?.meta?.@event?.home != null) {
					var away_mascot = pick?.market?.meta?.@event?.away?.mascot == null ? "" : pick?.market?.meta?.@event?.away?.mascot;
					var home_mascot = pick?.market?.meta?.@event?.home?.mascot == null ? "" : pick?.market?.meta?.@event?.home?.mascot;
					
					// For the CFB and NCAAB sports, the team's city is shown in place of the
					// mascot.
					if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB) {
						away_mascot = pick?.market?.meta?.@event?.away?.city == null ? "" : pick?.market?.meta?.@event?.away?.city;
						home_mascot = pick?.market?.meta?.@event?.home?.city == null ? "" : pick?.market?.meta?.@event?.home?.city;
					}
					subtitleString = away_mascot + " @ " + home_mascot;
				}
			}

	
			UILabel subtitle_label = getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Medium), subtitleString, UITextAlignment.Left, UIColor.Black, 4);
			subtitle_label.Frame = new CGRect(12, 140, 126, 20);
			returnView.AddSubview(subtitle_label);

			return returnView;
		}

		
		/// <summary>
		/// Shows one pick over a dimmed full-screen button that hides itself when tapped. Work is
		/// posted to the main thread because it changes the view hierarchy.
		/// </summary>
		public void showPremiumPick(SAOPremiumPick thispick) {
			
			BeginInvokeOnMainThread(() => {
				UIButton bg_view = new UIButton();
				bg_view.Frame = this.View.Frame;
				bg_view.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 120);
				bg_view.TouchUpInside += (sender, e) => {
					bg_view.Hidden = true;
				};
				
				if (premiumPicks != null) {
				
					List<SAOPremiumPick> tempList = new List<SAOPremiumPick>();
					tempList.Add(thispick);

					if (tempList != null && tempList.Count > 0) {
						
						UITableView tableView = new UITableView();	
						// The pick is wrapped in a one-item list because the table source takes a
						// list.
						PIQExpertPicksTableDataSource source = new PIQExpertPicksTableDataSource(tempList, null, false);
						tableView.Source = source;
						tableView.ReloadData();
						
						bg_view.AddSubview(tableView);
						
						View.AddSubview(bg_view);
						tableView.Frame = new CGRect(10, 100, View.Frame.Size.Width - 20, View.Frame.Size.Height - 200);
						tableView.Layer.CornerRadius = 5;
						tableView.Layer.MasksToBounds = true;
						
						// Each cell is requested up front, before the source's rowHeights are
						// checked and the table is reloaded. The reload lets ContentSize reflect
						// the rows before the height is read.
						for (int row = 0; row < tempList.Count; row++) {
							source.GetCell(tableView, NSIndexPath.FromRowSection(row, 0));

						}
						tableView.ReloadData();
						
						// The height comes from the content height minus 10. It is 300 when no row
						// heights were recorded, and 250 when the result is under 100.
						float tableHeight = 300;

						if (source.rowHeights != null && source.rowHeights.Count > 0) {
							tableHeight = (float)tableView.ContentSize.Height - 10;
						}
						
						if (tableHeight < 100) {
							tableHeight = 250;
						}

						// A table taller than the view height minus 300 is pinned at y 150 with
						// that height. Otherwise it is centered: with an 800-point view and a
						// 400-point table, it sits at y 200.
						if (tableHeight > View.Frame.Size.Height - 300) {
							tableView.Frame = new CGRect(10, 150, View.Frame.Size.Width - 20, View.Frame.Size.Height - 300);
						}
						else {
							tableView.Frame = new CGRect(10, View.Frame.Size.Height/2 - (tableHeight/2), View.Frame.Size.Width - 20, tableHeight);
						}
					}
				}
			});
		}
	}
}
