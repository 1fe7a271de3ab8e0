/*
 * Downloads images by URL, builds UIImages at the screen scale, shows them in image views and
 * appends each to a per-kind list on a shared singleton. Each getter fetches synchronously with
 * NSData.FromUrl on the calling thread, then does all UI and list work inside
 * BeginInvokeOnMainThread, which NSObject provides. Only getBookIcon reads its list back to reuse
 * an image; the other getters only append. The player and team getters take an optional stillShown
 * check, so a recycled view that now shows something else is not overwritten.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Foundation;
using UIKit;
using CoreGraphics;
namespace ZenteTec
{
	public sealed class SAOImageManager : Foundation.NSObject
    {
        private static readonly SAOImageManager instance = new SAOImageManager();

        static SAOImageManager()
        {
        }

        /// <summary>
        /// Entries are appended without checking for an existing key, so fetching the same URL
        /// twice adds two entries.
        /// </summary>
        public List<SAOTeamImage> allTeamImages = new List<SAOTeamImage>();
        public List<SAOProfileImage> allProfileImages = new List<SAOProfileImage>();
        public List<SAOPlayerImage> allPlayerImages = new List<SAOPlayerImage>();
        public List<SAOBookIconImage> allBookImages = new List<SAOBookIconImage>();
        public List<SAOAdIconImage> allAdImages = new List<SAOAdIconImage>();

        private SAOImageManager() {}

        public static SAOImageManager Instance
        {
            get
            {
                return instance;
            }
        }
        public void getAdIcon(UIImageView ad, string icon)
        {
            // Any exception from building the URL or fetching, such as a null icon, is swallowed
            // and the view is left unchanged.
            try {
                // A ".svg" extension is swapped for ".png" before fetching, but the stored key is
                // still the original icon string.
                NSUrl imageURL = new NSUrl(icon.Replace(".svg", ".png")); // #lizard forgives
                NSData.FromUrl(imageURL);
                // This blocks until the download ends and yields null on failure, which the
                // main-thread block checks.
                NSData img = NSData.FromUrl(imageURL);

                BeginInvokeOnMainThread(() =>
                {
                    UIImage uiimg = new UIImage();
                    nfloat scale = UIScreen.MainScreen.Scale;
                    if (img != null)
                    {

                        uiimg = UIImage.LoadFromData(img, scale);

                        SAOAdIconImage store = new SAOAdIconImage();
                        store.icon = icon;
                        store.ad = uiimg;
                        allAdImages.Add(store);
                        ad.Image = uiimg;
                        var frame = ad.Frame;
                        float width = (float)ad.Image.Size.Width;
                        float height = (float)ad.Image.Size.Height;

                        // This ratio scales the image to a 40-point height: a 200x80 image gives
                        // 0.5 and a 100x40 frame at (10,7.5). A zero height yields infinity rather
                        // than an exception, and the check below keeps it from being applied.
                        float ratio = 40 / height;

                        if(width > 0 && height > 0)
                            ad.Frame = new CoreGraphics.CGRect(10, 7.5, width * ratio, 40);
                    }
                });
            } catch(Exception e) {
            }
		}
        public void getBookIcon(UIImageView book, string icon)
        {
            try {
                NSUrl imageURL = new NSUrl(icon); 
                NSData.FromUrl(imageURL);
                NSData img = NSData.FromUrl(imageURL);

                BeginInvokeOnMainThread(() =>
                {
                    // The cache is matched on the exact icon string and the first hit wins,
                    // returning before the new data is decoded or stored.
                    if(allBookImages.Where(arg => arg.icon.Equals(icon)).ToList() is var lists && lists != null && lists.Count() > 0)
                    {
                        book.Image = lists[0].book;
                        return;
                    }
                    UIImage uiimg = new UIImage();
                    nfloat scale = UIScreen.MainScreen.Scale;
                    if (img != null)
                    {

                        uiimg = UIImage.LoadFromData(img, scale);

                        SAOBookIconImage store = new SAOBookIconImage();
                        store.icon = icon;
                        store.book = uiimg;
                        allBookImages.Add(store);
                        book.Image = uiimg;
                    }
                });
            } catch(Exception e) {}
        }
        public void getPlayerData(string xmlID, string sport, UIImageView headshot, Func<bool> stillShown = null)
        {
            // A null id shows the bundled placeholder at once, without any download.
            if (xmlID == null)
            {
                headshot.Image = UIImage.FromBundle("player_portrait_dark");
                return;
            }
            // The path uses the lowercased sport, the first character of the id as a folder, then
            // the id: sport "NBA" and id "abc" give ".../nba/200x200/a/abc.jpg"; an empty id makes
            // First() throw.
            NSUrl playerData = new NSUrl("https://media.example/headshots/"+sport.ToLower()+"/200x200/"+xmlID.First()+"/"+xmlID+".jpg"); // #lizard forgives
            NSData img = NSData.FromUrl(playerData);

            BeginInvokeOnMainThread(() =>
            {
                nfloat scale = UIScreen.MainScreen.Scale;
                if (img != null)
                {
                    
                    // Passing the screen scale makes a 200x200-pixel image on a 2x screen report a
                    // size of 100x100 points.
                    UIImage uiimg = UIImage.LoadFromData(img, scale);

                    SAOPlayerImage store = new SAOPlayerImage();
                    store.xml_id = xmlID;
                    store.headshot = uiimg;
                    allPlayerImages.Add(store);
                    // A reused view that shows something else by now keeps its image.
                    if (stillShown == null || stillShown())
                        headshot.Image = uiimg;
                }
            });
		}
        public void getTeamData(string teamUrl, UIImageView thisImage, Func<bool> stillShown = null)
        {
            NSUrl thisTeamData = new NSUrl(teamUrl);
            NSData img = NSData.FromUrl(thisTeamData);

            BeginInvokeOnMainThread(() =>
            {
                nfloat scale = UIScreen.MainScreen.Scale;
                if (img != null)
                {

                    UIImage uiimg = UIImage.LoadFromData(img, scale);

                    SAOTeamImage store = new SAOTeamImage();
                    store.teamurl = teamUrl;
                    store.image = uiimg;
                    // The image is still cached in the line below even when it is not applied.
                    if (stillShown == null || stillShown())
                        thisImage.Image = uiimg;
                    allTeamImages.Add(store);
                }
            });
		}
        /// <summary>
        /// Unlike the player and team getters, this one takes no stillShown check and always
        /// assigns the image.
        /// </summary>
        public void getProfileData(string avatar, UIImageView thisImage)
        {
            NSUrl thisImageData = new NSUrl(avatar);
            NSData img = NSData.FromUrl(thisImageData);

            BeginInvokeOnMainThread(() =>
            {
                nfloat scale = UIScreen.MainScreen.Scale;
                if (img != null)
                {

                    UIImage uiimg = UIImage.LoadFromData(img, scale);

                    SAOProfileImage store = new SAOProfileImage();
                    store.avatar = avatar;
                    store.image = uiimg;
                    thisImage.Image = uiimg;
                    allProfileImages.Add(store);
                }
            });
		}
    }
}
