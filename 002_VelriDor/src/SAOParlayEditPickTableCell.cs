/*
 * Renders one pick in an editable parlay list: a game line, a bold title converted from HTML, a
 * player or team image, and shuffle, lock and remove buttons that pass the current pick back to
 * the owning SAOParlayEditTableDataSource. UpdateCell fills the cell and also writes this row's
 * height into dataSource.rowHeights, so the data source's height lookup depends on UpdateCell
 * having run for that row. Images are taken from SAOImageManager's caches first. On a cache miss,
 * a background load is started and given the image view to fill.
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics; 
using JallaTra.Core.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelriDor
{
	public class SAOParlayEditPickTableCell : UITableViewCell
    {
		public UILabel name, title, game_title;
		public UIImageView arrow;
		public UIView line;
		public UIImageView headshot, awayteam, hometeam, blurBackground, blurLock;
		public UIButton shuffle_pick, lock_pick, remove_pick;
		/// <summary>
		/// Must be assigned before UpdateCell or any button tap, since both dereference it.
		/// </summary>
		public SAOParlayEditTableDataSource dataSource;
		/// <summary>
		/// Replaced only on the non-overlay path of UpdateCell. The buttons act on whatever pick
		/// was last assigned.
		/// </summary>
		private SAOPremiumPick thisPick = new SAOPremiumPick();

		public SAOParlayEditPickTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
			game_title = AppHelper.getLabel(UIFont.SystemFontOfSize(10, UIFontWeight.Bold), "", UITextAlignment.Left, UIColor.Clear.FromHexString("9195A1", 1.0f));
			title = AppHelper.getLabel(UIFont.SystemFontOfSize(13, UIFontWeight.Bold), "", UITextAlignment.Left, UIColor.Clear.FromHexString("18181B", 1.0f));

			shuffle_pick = new UIButton();
			shuffle_pick.SetImage(UIImage.FromBundle("shuffle_pick"), UIControlState.Normal);

			lock_pick = new UIButton();
			lock_pick.SetImage(UIImage.FromBundle("unlocked_pick"), UIControlState.Normal);

			remove_pick = new UIButton();
			remove_pick.SetImage(UIImage.FromBundle("remove_pick"), UIControlState.Normal);

			headshot = new UIImageView();
			headshot.Layer.CornerRadius = 12;
			headshot.Layer.MasksToBounds = true;
			headshot.Layer.ShouldRasterize = true;
			headshot.Image = UIImage.FromBundle("player_portrait_dark");

			awayteam = new UIImageView();
			awayteam.Layer.MasksToBounds = true;
			awayteam.Layer.ShouldRasterize = true;

			hometeam = new UIImageView();
			hometeam.Layer.MasksToBounds = true;
			hometeam.Layer.ShouldRasterize = true;

			ContentView.BackgroundColor = UIColor.White;

			blurBackground = new UIImageView();
			blurBackground.Image = UIImage.FromBundle("blur_pick");
			blurBackground.ContentMode = UIViewContentMode.ScaleToFill;
			blurBackground.Hidden = true;

			blurLock = new UIImageView();
			blurLock.Image = UIImage.FromBundle("blur_lock");
			blurLock.ContentMode = UIViewContentMode.ScaleAspectFit;
			blurLock.Hidden = true;

			ContentView.AddSubviews(title, game_title, headshot, awayteam, hometeam, shuffle_pick, lock_pick, remove_pick, blurBackground, blurLock);

			shuffle_pick.TouchUpInside += (sender, e) =>
			{
				dataSource.shufflePick(thisPick);
			};

			// The choice between lock and unlock is made from IsLocked at tap time. The icon
			// changes only when UpdateCell runs again.
			lock_pick.TouchUpInside += (sender, e) =>
			{
				if(thisPick.IsLocked)
					dataSource.unlockPick(thisPick);
				else
					dataSource.lockPick(thisPick);
			};

			remove_pick.TouchUpInside += (sender, e) =>
			{
				dataSource.removePick(thisPick);
			};
		}

		/// <summary>
		/// Parses the text as HTML, with null treated as empty. It then replaces every attribute
		/// across the whole range with a 13-point bold system font, so only the plain text of the
		/// HTML survives.
		/// </summary>
		public static NSAttributedString GetAttributedTitleStringFromHtml(string html)
		{
			NSError error = null;

			if (html == null)
				html = "";

			var htmlData = new NSAttributedString(NSData.FromString(html, NSStringEncoding.Unicode), new NSAttributedStringDocumentAttributes { DocumentType = NSDocumentType.HTML }, ref error);
			var source = new NSMutableAttributedString(htmlData);

			UIStringAttributes attr = new UIStringAttributes
			{
				Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold)
			};
			source.SetAttributes(attr.Dictionary, new NSRange(0, source.Length));

			return source;
		}

		public void UpdateCell(SAOPremiumPick pick, SAOGame game, NSIndexPath indexPath, UITableView tableView)
        {
            // Rows 0 and 1 always render normally. From row 2 on, without product 1000, the
            // content is hidden and only the blur overlay is shown.
            if (!DataManager.Manager.hasProductWithId(1000, null) && indexPath.Row > 1)
            {
				title.Hidden = true;
				game_title.Hidden = true;
				headshot.Hidden = true;
				awayteam.Hidden = true;
				hometeam.Hidden = true;
				shuffle_pick.Hidden = true;
				lock_pick.Hidden = true;
				remove_pick.Hidden = true;
				blurBackground.Hidden = false;
				blurLock.Hidden = false;

				// Records 50 as this row's height and centres the 36-point lock in it: for a width
				// of 320, x = 142 and y = 7.
				dataSource.rowHeights[indexPath.Row] = 50;
				blurBackground.Frame = new CGRect(0, 0, ContentView.Frame.Width, dataSource.rowHeights[indexPath.Row]);
				blurLock.Frame = new CGRect((ContentView.Frame.Width - 36) / 2, (dataSource.rowHeights[indexPath.Row] - 36) / 2, 36, 36);
				return;
			}
            else
            {
				// A reused cell may still have the overlay visible from an earlier row.
				blurBackground.Hidden = true;
				blurLock.Hidden = true;
			}

            title.Hidden = false;
			game_title.Hidden = false;
			shuffle_pick.Hidden = false;
			lock_pick.Hidden = false;
			remove_pick.Hidden = false;

			thisPick = pick;
			title.AttributedText = GetAttributedTitleStringFromHtml(pick.title);
			// The width leaves 40 points on the left for the image and 114 on the right for the
			// three buttons, which start at width - 108. SizeToFit then sets the real text height.
			title.Frame = new CGRect(40, 25, tableView.Frame.Size.Width - 154, 40);
			title.SizeToFit();

			// For a title 32 points tall, the row is 67 points. The title is then moved so its
			// bottom sits 10 above the row bottom (y = 67 - 32 - 10 = 25), just under game_title
			// at 10..25.
			float rowHeight = 35 + (float)title.Frame.Size.Height;
			dataSource.rowHeights[indexPath.Row] = rowHeight;

			title.Frame = new CGRect(40, dataSource.rowHeights[indexPath.Row]-title.Frame.Size.Height-10, tableView.Frame.Size.Width - 154, title.Frame.Size.Height);

			if (game != null)
			{
				var awayteam = game?.away?.mascot ?? "";
                var hometeam = game?.home?.mascot ?? "";

				// College football and basketball rows show city names instead of mascots.
				if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
				{
					awayteam = game?.away?.city ?? "";
					hometeam = game?.home?.city ?? "";
				}

				DateTime date = AppHelper.UnixTimeStampToDateTime(game.date);

				// If either name is empty, the label's existing text is left unchanged.
				if (!awayteam.Equals("") && !hometeam.Equals(""))
				{
					// Produces text such as "AWAY @ HOME - 9/05 1:00 PM" once uppercased.
					game_title.Text = awayteam + " @ " + hometeam + " - " + date.ToString("M/dd h:mm tt");
					game_title.Text = game_title.Text.ToUpper();
					game_title.Hidden = false;
				}
			} else {
				game_title.Text = "";
			}

			// Defaults to the single image. The branches below pick, in order: player headshot,
			// team logo, the logo for the picked side, or both event logos.
			headshot.Hidden = false;
			hometeam.Hidden = true;
			awayteam.Hidden = true;

			if (pick?.market?.meta?.player?.xml_id != null)
			{
				headshot.Image = UIImage.FromBundle("player_portrait_dark");

				// The first cached image whose xml_id matches is used.
				List<SAOPlayerImage> playerImages = SAOImageManager.Instance.allPlayerImages.Where(arg => arg.xml_id.Equals(pick?.market?.meta?.player?.xml_id)).ToList();
				if (playerImages.Count > 0)
				{
					headshot.Image = playerImages[0].headshot;
				} else {
					headshot.Image = new UIImage();
					Task.Run(() => SAOImageManager.Instance.getPlayerData(pick?.market?.meta?.player?.xml_id, dataSource.thisSport.Hashtag.ToLower(), headshot));
				}
			} else if (pick?.market?.meta?.team?.logo != null) {
				var teamImages = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(pick?.market?.meta?.team?.logo)).ToList();
				if (teamImages.Count > 0)
				{
					headshot.Image = teamImages[0].image;
				} else {
					headshot.Image = new UIImage();
					Task.Run(() => SAOImageManager.Instance.getTeamData(pick?.market?.meta?.team?.logo, headshot));
				}
			}else if (pick?.market?.stat != null && !pick.market.stat.Equals("total"))
			{
				var logo = pick?.market?.meta?.@event?.away?.logo ?? "";
				if (pick?.side != null && pick.side.Equals("home"))
					logo = pick?.market?.meta?.@event?.home?.logo ?? "";

				var teamImages = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(logo)).ToList();
				if (teamImages.Count > 0)
				{
					headshot.Image = teamImages[0].image;
				} else {
					headshot.Image = new UIImage();
					Task.Run(() => SAOImageManager.Instance.getTeamData(logo, headshot));
				}
			} else {
				headshot.Hidden = true;
				hometeam.Hidden = false;
				awayteam.Hidden = false;

				var awaylogo = pick?.market?.meta?.@event?.away?.logo ?? "";
				var homelogo = pick?.market?.meta?.@event?.home?.logo ?? "";

				var teamImages = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(awaylogo)).ToList();
				if (teamImages.Count > 0)
				{
					awayteam.Image = teamImages[0].image;
				} else {
					awayteam.Image = new UIImage();
					Task.Run(() => SAOImageManager.Instance.getTeamData(awaylogo, awayteam));
				}

				teamImages = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(homelogo)).ToList();
				if (teamImages.Count > 0)
				{
					hometeam.Image = teamImages[0].image;
				} else {
					hometeam.Image = new UIImage();
					Task.Run(() => SAOImageManager.Instance.getTeamData(homelogo, hometeam));
				}
			}

			// Locked picks hide shuffle and remove, leaving only the unlock control.
			if (thisPick.IsLocked)
			{
				shuffle_pick.Hidden = true;
				remove_pick.Hidden = true;
				lock_pick.SetImage(UIImage.FromBundle("lock_pick"), UIControlState.Normal);
			}
			else
			{
				shuffle_pick.Hidden = false;
				remove_pick.Hidden = false;
				lock_pick.SetImage(UIImage.FromBundle("unlocked_pick"), UIControlState.Normal);
			}
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews();

			game_title.Frame = new CGRect(40, 10, ContentView.Frame.Size.Width - 154, 15);
			// Vertically centred images: in a 67-point row, the headshot's y = 33.5 - 12 = 21.5.
			headshot.Frame = new CGRect(8, ContentView.Frame.Size.Height / 2 - 12, 24, 24);
			awayteam.Frame = new CGRect(8, ContentView.Frame.Size.Height / 2 - 12, 15, 15);
			hometeam.Frame = new CGRect(17, ContentView.Frame.Size.Height / 2 - 3, 15, 15);

			shuffle_pick.Frame = new CGRect(ContentView.Frame.Size.Width - 108, ContentView.Frame.Size.Height / 2 - 12, 24, 24);
			lock_pick.Frame = new CGRect(ContentView.Frame.Size.Width - 72, ContentView.Frame.Size.Height / 2 - 12, 24, 24);
			remove_pick.Frame = new CGRect(ContentView.Frame.Size.Width - 36, ContentView.Frame.Size.Height / 2 - 12, 24, 24);

			// When shown, the overlay is refitted to the laid-out content view. The lock is
			// resized to 70 points at y -10, replacing the 36-point frame set in UpdateCell.
			if(!blurBackground.Hidden)
			{
				blurBackground.Frame = new CGRect(0, 0, ContentView.Frame.Width, ContentView.Frame.Height);
				blurLock.Frame = new CGRect((ContentView.Frame.Width - 70) / 2, -10, 70, 70);
			}
		}

		public override void PrepareForReuse()
		{
			base.PrepareForReuse();
		}
	}
}
