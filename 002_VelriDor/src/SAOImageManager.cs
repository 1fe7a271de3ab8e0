/*
 * Downloads remote images for ad icons, book icons, player headshots, team logos and avatars, and
 * keeps each decoded image in a public list tagged with its source string. Each method first
 * fetches the bytes synchronously on the calling thread with NSData.FromUrl. It then queues
 * decoding at the screen scale, and assignment to the UIImageView, on the main thread through the
 * shared NSObject instance. A download that returns null leaves the view unchanged and adds
 * nothing to the lists. Of these methods, only getBookIcon looks up its list before using the
 * download. Optional stillShown callbacks let reused cells refuse an image that arrives after they
 * show something else.
 */
using System;
using System.Drawing;
using UIKit;
using System.Collections.Generic;
using Foundation;
using CoreGraphics;
using System.Linq;

namespace VelriDor
{
	public sealed class SAOImageManager : NSObject
	{
		/// <summary>
		/// The NSObject base is what provides BeginInvokeOnMainThread.
		/// </summary>
		private static readonly SAOImageManager instance = new SAOImageManager();

		public List<SAOTeamImage> allTeamImages = new List<SAOTeamImage>();
		public List<SAOProfileImage> allProfileImages = new List<SAOProfileImage>();
		public List<SAOPlayerImage> allPlayerImages = new List<SAOPlayerImage>();
		public List<SAOBookIconImage> allBookImages = new List<SAOBookIconImage>();
		public List<SAOAdIconImage> allAdImages = new List<SAOAdIconImage>();

		private SAOImageManager()
		{
		}

		public static SAOImageManager Instance
		{
			get
			{
				return instance;
			}
		}




		public void getAdIcon(UIImageView ad, string icon)
		{
			try
			{


				NSUrl url;

				// Requests the PNG variant by replacing ".svg" in the URL.
				url = new NSUrl(icon.Replace(".svg", ".png"));
				NSData.FromUrl(url);
				var data = NSData.FromUrl(url);

				// The try/catch covers only building the URL and downloading, not this queued
				// block.
				this.BeginInvokeOnMainThread(delegate ()
				{
					var image = new UIImage();
					nfloat scale = UIScreen.MainScreen.Scale;
					if (data != null)
					{


						image = UIImage.LoadFromData(data, scale);
						var bookImg = new SAOAdIconImage();
						bookImg.icon = icon;
						bookImg.ad = image;
						allAdImages.Add(bookImg);
						ad.Image = image;

						var origFrame = ad.Frame;

						var img_w = (float)ad.Image.Size.Width;
						var img_h = (float)ad.Image.Size.Height;
						// Height is fixed at 40 points and width is scaled to keep the aspect
						// ratio: a 120×60 image gives a ratio of 0.667 and a frame of (10, 7.5,
						// 80, 40).
						var ratio = (float)40.0 / img_h;

						if (img_w > 0 && img_h > 0)
						{
							ad.Frame = new CGRect(10, 7.5, img_w * ratio, 40);
						}




					}

				});



			}
			catch (Exception e)
			{
			}
		}

		public void getBookIcon(UIImageView book, string icon, Func<bool> stillShown = null)
		{
			try
			{


				NSUrl url;

				url = new NSUrl(icon);
				NSData.FromUrl(url);
				var data = NSData.FromUrl(url);

				this.BeginInvokeOnMainThread(delegate ()
				{
					var image = new UIImage();
					// Matches on the exact icon string. On a hit, the first cached image is used
					// and the downloaded bytes are not decoded.
					var cachedBookImages = allBookImages.Where(arg => arg.icon.Equals(icon)).ToList();
					if (cachedBookImages != null && cachedBookImages.Count > 0)
					{
						// A reused view that shows something else by now keeps its image.
						if (stillShown == null || stillShown())
							book.Image = cachedBookImages[0].book;
						return;
					}

					nfloat scale = UIScreen.MainScreen.Scale;
					if (data != null)
					{


						image = UIImage.LoadFromData(data, scale);
						var bookImg = new SAOBookIconImage();
						bookImg.icon = icon;
						bookImg.book = image;
						allBookImages.Add(bookImg);
						if (stillShown == null || stillShown())
							book.Image = image;



					}

				});



			}
			catch (Exception e)
			{
			}
		}




		public void getPlayerData(string xmlID, string sport, UIImageView headshot, SAOMatchupsPlayerPropsTableCell cell = null, Func<bool> stillShown = null)
		{
			// A null or empty id shows the bundled placeholder without any network request.
			if (xmlID == null || xmlID.Equals(""))
			{

				headshot.Image = UIImage.FromBundle("player_portrait_dark");
				return;
			}
			NSUrl url;

			// The path uses the lower-cased sport, a 200x200 folder, the id's first character as a
			// subfolder, then the id with .jpg: sport "NBA" and id "abc" end in
			// nba/200x200/a/abc.jpg.
			url = new NSUrl("https://images.example/headshots/" + sport.ToLower() + "/200x200/" + xmlID.First().ToString() + "/" + xmlID + ".jpg");
			var data = NSData.FromUrl(url);

			this.BeginInvokeOnMainThread(delegate ()
			{
				nfloat scale = UIScreen.MainScreen.Scale;
				if (data != null)
				{


					UIImage image = UIImage.LoadFromData(data, scale);
					var newImage = new SAOPlayerImage();
					newImage.xml_id = xmlID;
					newImage.headshot = image;
					allPlayerImages.Add(newImage);
					// When a cell is given, the image is set only if cell.xml_id still equals this
					// id, and stillShown is ignored.
					if (cell != null)
					{
						if (xmlID.Equals(cell.xml_id))
						{
							headshot.Image = image;
						}

					}
					else if (stillShown == null || stillShown())
					{
						headshot.Image = image;
					}


				}

			});
		}

		public void getTeamData(string teamUrl, UIImageView thisImage, Func<bool> stillShown = null)
		{
			NSUrl url;

			url = new NSUrl(teamUrl);
			var data = NSData.FromUrl(url);

			this.BeginInvokeOnMainThread(delegate ()
			{
				nfloat scale = UIScreen.MainScreen.Scale;
				if (data != null)
				{


					UIImage image = UIImage.LoadFromData(data, scale);
					var newImage = new SAOTeamImage();
					newImage.teamurl = teamUrl;
					newImage.image = image;
					// The image is added to the list even when the view no longer wants it.
					if (stillShown == null || stillShown())
						thisImage.Image = image;
					allTeamImages.Add(newImage);


				}

			});
		}


		public void getProfileData(string avatar, UIImageView thisImage)
		{
			NSUrl url;

			url = new NSUrl(avatar);
			var data = NSData.FromUrl(url);

			this.BeginInvokeOnMainThread(delegate ()
			{
				nfloat scale = UIScreen.MainScreen.Scale;
				if (data != null)
				{


					UIImage image = UIImage.LoadFromData(data, scale);
					var newImage = new SAOProfileImage();
					newImage.avatar = avatar;
					newImage.image = image;
					// There is no stillShown check here, so a successful download is always
					// assigned to the view.
					thisImage.Image = image;
					allProfileImages.Add(newImage);



				}

			});
		}
	}
}
