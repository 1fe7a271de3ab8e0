/*
 * Builds pieces of the home page in UIKit: win-loss record labels and team logos (or colour
 * badges) for a featured game, and a futures card with three boxes. It also fetches an
 * odds-compare JSON feed into the oddsCompareGib field. setupRecords and setupLogos take a game
 * and a container and add subviews at fixed points, with the home-side items placed from the
 * container's right edge, so its width must already be set. getFuturesView reads the futuresData
 * field, picks a market, fills up to three boxes through getFuturesBox and getFuturesData, and
 * returns null when there are no futures.
 */
using Newtonsoft.Json;
using ZenteTec;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using UIKit;
using JallaTra.Core.Data;
using System.IO;
using JallaTra.Core.Models;
using System.Net;

namespace VelriDor
{
	public partial class SAOHomePage : RGViewController, IUICollectionViewDelegate, IUIScrollViewDelegate, IBetSlipChangeListener
	{
		/// <summary>
		/// Unknown JSON members are skipped, and every deserialization error is marked handled, so
		/// bad fields do not throw to the caller.
		/// </summary>
		static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
		{
			MissingMemberHandling = MissingMemberHandling.Ignore,
			Error = delegate (object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
				{
					args.ErrorContext.Handled = true;
				}
		};
		void setupRecords(SAOGame game, UIView featured_view)
		{
			string record = "";
			// Each count falls back to "0" when any link in the chain is null; for example, wins 7
			// and losses 3 give "7-3".
			string away_wins = game?.away?.records?.moneyline?.wins != null ?  game?.away?.records?.moneyline?.wins.ToString(): "0"; 
			string away_losses = game?.away?.records?.moneyline?.losses != null ? game?.away?.records?.moneyline?.losses.ToString() : "0";
			string away_ties = game?.away?.records?.moneyline?.ties != null ?  game?.away?.records?.moneyline?.ties.ToString() : "0";
			record = $"{away_wins}-{away_losses}";
			// Ties are added only when the user's preferred sport is NFL or NHL, giving "7-3-1";
			// the game's own sport is not consulted.
			if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
				record += $"-{away_ties}";
			var away_record_label = getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), record, UITextAlignment.Left, UIColor.Clear.FromHexString("A5A6A7"));
			away_record_label.Frame = new CGRect(15, 151, 100, 16);
			featured_view.AddSubview(away_record_label);

			record = "";
			string home_wins = game?.home?.records?.moneyline?.wins != null ? game?.home?.records?.moneyline?.wins.ToString() : "0";
			string home_losses = game?.home?.records?.moneyline?.losses != null ? game?.home?.records?.moneyline?.losses.ToString() : "0";
			string home_ties = game?.home?.records?.moneyline?.ties != null ? game?.home?.records?.moneyline?.ties.ToString() : "0";
			record = $"{home_wins}-{home_losses}";
			if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NFL || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NHL)
				record += $"-{home_ties}";
			var home_record_label = getLabel(UIFont.SystemFontOfSize(12, UIFontWeight.Regular), record, UITextAlignment.Right, UIColor.Clear.FromHexString("A5A6A7"));
			// The home label mirrors the away one: its right edge sits 15 pt from the container's
			// edge, so a width of 375 puts it at x 260.
			home_record_label.Frame = new CGRect(featured_view.Frame.Size.Width - 115, 151, 100, 16);
			featured_view.AddSubview(home_record_label);
		}

		/// <summary>
		/// On success oddsCompareGib is replaced with the parsed map; any exception leaves the
		/// field as it was.
		/// </summary>
		async Task checkOddsCompareGib()
		{
			try
			{
				var url = "https://odds-feed.example/odds-compare.json";
				var req = (HttpWebRequest)WebRequest.Create(url);
				req.ContentType = "application/json";
				req.Method = "GET";
				using (var reader = new StreamReader(req.GetResponse().GetResponseStream()))
				{
					var text = reader.ReadToEnd();
					// The check looks for the substring anywhere in the body, so any response
					// containing "error" leaves oddsCompareGib unchanged.
					if (text != null && !text.Contains("error"))
					{
						oddsCompareGib = JsonConvert.DeserializeObject<Dictionary<string, SAOGibObject>>(text, DefaultSerializerSettings);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// A null game adds nothing. When both logo URLs are present, image views are shown; when
		/// either is missing, each side gets a pair of nested colour circles instead.
		/// </summary>
		void setupLogos(SAOGame game, UIView featured_view)
		{
			if(game != null)
			{
				UIImageView away_logo = new UIImageView();
				UIImageView home_logo = new UIImageView();
				if(game?.away?.logo != null && game?.home?.logo != null)
				{
					home_logo.Hidden = false;
					away_logo.Hidden = false;
					// A cached image is matched by exact URL equality, and the first match is
					// used.
					var homeImages = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.home.logo)).ToList();
					if (homeImages.Count > 0)
					{
						home_logo.Image = homeImages[0].image;
					}
					else
					{
						// The view is added at once with a blank image; getTeamData gets the image
						// view itself and runs on a thread-pool task.
						home_logo.Image = new UIImage();
						Task.Run(() =>
						{
							SAOImageManager.Instance.getTeamData(game.home.logo, home_logo);
						});
					}
					var awayImages = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(game.away.logo)).ToList();
					if (awayImages.Count > 0)
					{
						away_logo.Image = awayImages[0].image;
					}
					else
					{
						away_logo.Image = new UIImage();
						Task.Run(() =>
						{
							SAOImageManager.Instance.getTeamData(game.away.logo, away_logo);
						});
					}

					away_logo.Frame = new CGRect(15, 56, 36, 36);
					home_logo.Frame = new CGRect(featured_view.Frame.Size.Width - 51, 56, 36, 36);
					featured_view.AddSubview(home_logo);
					featured_view.AddSubview(away_logo);
				}else
				{
					UIView home_color = new UIView();
					UIView away_color = new UIView();
					UIView home_logo_back = new UIView();
					UIView away_logo_back = new UIView();
					// Both sides start from the SAOTeam1 colours and are overwritten only by the
					// hex strings that are present.
					UIColor away_primary = Constants.Color.SAOTeam1;
					UIColor away_secondary = Constants.Color.SAOTeam1Secondary;
					UIColor home_primary = Constants.Color.SAOTeam1;
					UIColor home_secondary = Constants.Color.SAOTeam1Secondary;
					if (game?.away?.colors?.primary != null)
					{
						away_primary = UIColor.Clear.FromHexString(game?.away?.colors?.primary);
					}

					if (game?.away?.colors?.secondary != null)
					{
						away_secondary = UIColor.Clear.FromHexString(game?.away?.colors?.secondary);
					}

					if (game?.home?.colors?.primary != null)
					{
						home_primary = UIColor.Clear.FromHexString(game?.home?.colors?.primary);
					}

					if (game?.home?.colors?.secondary != null)
					{
						home_secondary = UIColor.Clear.FromHexString(game?.home?.colors?.secondary);
					}

					// The variable names are crossed. The left badge (away_color, outer) shows the
					// away secondary colour around home_color, which shows the away primary. The
					// right badge (away_logo_back) shows the home secondary around home_logo_back,
					// which shows the home primary.
					home_color.BackgroundColor = away_primary;
					away_color.BackgroundColor = away_secondary;
					home_logo_back.BackgroundColor = home_primary;
					away_logo_back.BackgroundColor = home_secondary;

					home_color.Frame = new CGRect(5, 5, 26, 26);
					home_logo_back.Frame = new CGRect(5, 5, 26, 26);
					away_color.Frame = new CGRect(15, 56, 36, 36);
					away_logo_back.Frame = new CGRect(featured_view.Frame.Size.Width - 51, 56, 36, 36);
					// Each radius is half the side (26/2, 36/2), which turns the squares into
					// circles. The 26 pt inner circle at offset 5 is centred in the 36 pt outer
					// one (5 + 26 + 5).
					home_color.Layer.CornerRadius = 13;
					home_color.Layer.MasksToBounds = true;
					home_logo_back.Layer.CornerRadius = 13;
					home_logo_back.Layer.MasksToBounds = true;
					away_color.Layer.CornerRadius = 18;
					away_color.Layer.MasksToBounds = true;
					away_logo_back.Layer.CornerRadius = 18;
					away_logo_back.Layer.MasksToBounds = true;
					away_color.AddSubview(home_color);
					away_logo_back.AddSubview(home_logo_back);
					featured_view.AddSubview(away_color);
					featured_view.AddSubview(away_logo_back);
				}
			}
		}

		/// <summary>
		/// Returns a card 227 pt tall with the width of View and 14 pt rounded corners, or null
		/// when futuresData has no futures, so callers must handle null.
		/// </summary>
		UIView getFuturesView()
		{
			var mainView = new UIView();
			mainView.Frame = new CGRect(0, 0, View.Frame.Size.Width, 227);
			//Main Background
			mainView.BackgroundColor = UIColor.White;
			mainView.Layer.CornerRadius = 14;
			mainView.Layer.MasksToBounds = true;

			//Hairline after header
			var view1 = new UIView();
			view1.BackgroundColor = UIColor.Clear.FromHexString("EDEDED");
			// The hairline sits at y 177 (227 - 50), above a 50 pt footer row that holds the icon,
			// the "All Futures" label and the arrow.
			view1.Frame = new CGRect(15, mainView.Frame.Size.Height - 50, mainView.Frame.Size.Width - 30, 1);
			mainView.AddSubview(view1);

			//Small logo before all futures text
			var img_seen = new UIImageView();
			img_seen.TintColor = Constants.Color.SAOLightAccent;
			img_seen.Image = UIImage.FromBundle("compare_tab").ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
			img_seen.Frame = new CGRect(15, mainView.Frame.Size.Height - 39, 28, 28);
			mainView.AddSubview(img_seen);

			//all futures
			var label_last_seen = getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Regular), "All Futures", UITextAlignment.Left, UIColor.Black);
			label_last_seen.Frame = new CGRect(55, mainView.Frame.Size.Height - 50, 200, 50);
			mainView.AddSubview(label_last_seen);

			//Futures text
			var label_header = getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Bold), "Futures", UITextAlignment.Left, UIColor.Black);
			label_header.Frame = new CGRect(15, 0, 200, 50);
			mainView.AddSubview(label_header);

			//Arrow to show can click to open subpage
			var img_arrow = new UIImageView();
			img_arrow.Image = UIImage.FromBundle("arrow_right");
			img_arrow.Frame = new CGRect(mainView.Frame.Size.Width - 20, mainView.Frame.Size.Height - 30, 5, 10);
			mainView.AddSubview(img_arrow);

			//Make 3 boxes getting width/height based on full width of parent view
			

			float boxWidth = (float)(mainView.Frame.Size.Width - 50)/3;
			// boxWidth takes away 15 pt margins on each side and two 10 pt gaps (50 in all). A
			// width of 375 gives boxes 108.33 wide at x 15, 133.33 and 251.67, so the last one
			// ends at 360.
			UIView futures_view1 = getFuturesBox(boxWidth);
			futures_view1.Frame = new CGRect(15, 69, boxWidth, 90);
			mainView.AddSubview(futures_view1);
			UIView futures_view2 = getFuturesBox(boxWidth);
			futures_view2.Frame = new CGRect(25 + boxWidth, 69, boxWidth, 90);
			mainView.AddSubview(futures_view2);
			UIView futures_view3 = getFuturesBox(boxWidth);
			futures_view3.Frame = new CGRect(35 + (boxWidth*2), 69, boxWidth, 90);
			mainView.AddSubview(futures_view3);

			var oddsList = new List<SAOOdds>();
			if(futuresData?.data?.futures != null && futuresData.data.futures.Count >0)
			{
				// The markets are scanned in enumeration order for the first one whose first odds
				// entry has a team. If none qualifies, start stays 0 and the first market is shown
				// anyway.
				int start = 0; //first prop thats not null
				for (int i = 0; i < futuresData?.data?.futures.ToList().Count; i++)
				{
					if ((futuresData?.data?.futures.ToList()[i].Value.Count > 0) && futuresData?.data?.futures.ToList()[i].Value[0].team != null)
					{
						start = i;
						break;
					}
				} 
				
				oddsList = futuresData?.data?.futures.ToList()[start].Value;
				// The chosen market's key, upper-cased, becomes the grey caption above the boxes.
				string title = futuresData?.data?.futures.ToList()[start].Key.ToUpper();
				var label_game_seen = getLabel(UIFont.SystemFontOfSize(14, UIFontWeight.Regular), title, UITextAlignment.Left, UIColor.Clear.FromHexString("A5A6A7"));
				label_game_seen.Frame = new CGRect(15, 38, 300, 15);
				mainView.AddSubview(label_game_seen);

				// Up to three odds fill the boxes in order. With fewer odds, the remaining boxes
				// stay as getFuturesBox built them.
				for (int i = 0; i<oddsList.Count && i < 3; i++)
				{
					if (i == 0)
					{
						getFuturesData(futures_view1, oddsList[i], futuresData?.data?.books);
					} else if (i == 1)
					{
						getFuturesData(futures_view2, oddsList[i], futuresData?.data?.books);
					} else if (i == 2)
					{
						getFuturesData(futures_view3, oddsList[i], futuresData?.data?.books);
					}
				}
			}

			else
			{
				return null;
			}


			//SButton just over whole view that is tap to open subpage
			var sbutton = new UIButton();
			// The button covers the 50 pt footer row. Each tap presents a new SAOFuturesView full
			// screen.
			sbutton.Frame = new CGRect(0, mainView.Frame.Size.Height - 50, mainView.Frame.Size.Width, 50);
			mainView.AddSubview(sbutton);
			sbutton.TouchUpInside += (sender, e) =>
			{
				var futuresViewController = new SAOFuturesView();
				futuresViewController.ModalPresentationStyle = UIModalPresentationStyle.FullScreen;
				PresentViewController(futuresViewController, true, null);
			};
			return mainView;
		}

	}
}
