/*
 * Builds a paywall overlay for a game screen and fills a game's inset view with a table of picks,
 * game lines, team props or player props. getRoadblock stacks a scrolling sales image above a
 * 90-point call-to-action strip, and titles the buy button from currentCTA's introductory offer or
 * regular price. A tap goes through buyCTAProduct, which shows a HUD and starts the store
 * purchase; cancelled and refresh dismiss that HUD, and refresh reloads data on a background task.
 * Each setup method clears the inset view before adding a new table, and setupPicks lays the
 * roadblock over it when hasProductWithId(1000) is false. The methods share instance fields such
 * as roadBlock, stackView, buyButton, hud and currentCTA.
 */
using System;
using System.Collections.Generic;

using Foundation;
using UIKit;
using JallaTra.Core.Networking;
using JallaTra.Core.Models;
using CoreGraphics;
using StoreKit;
using System.Drawing;
using System.Threading.Tasks;
using System.Linq;
using System.Text.Json;
using JallaTra.Core.Data;

namespace ZenteTec
{
	public partial class SAOZenteTecView : RGViewController
	{
		/// <summary>
		/// A new roadBlock container is made on each call, but scrollView, cta_background,
		/// buyButton, stackView and price_label are shared fields that are re-parented into it. The
		/// bottom 90 points of rect hold the CTA strip and the rest scrolls.
		/// </summary>
		public virtual UIView getRoadblock(CGRect rect)
		{
			roadBlock = new UIView(rect);
			roadBlock.BackgroundColor = UIColor.Clear.FromHexString("191f3e", 1);

			scrollView.Frame = new CGRect(0, 0, roadBlock.Frame.Size.Width, roadBlock.Frame.Size.Height - 90);
			cta_background.Frame = new CGRect(0, roadBlock.Frame.Size.Height - 90, roadBlock.Frame.Size.Width, 90);
			cta_background.BackgroundColor = UIColor.Clear.FromHexString("191f3e", 1);

			buyButton.Frame = new CGRect(10, 20, ((roadBlock.Frame.Size.Width - 20) / 2) - 5, 50);
			cta_background.AddSubview(buyButton);


            String buyBtnTextTop = "GET ACCESS NOW";

            if (buyBtnTextTop == null || buyBtnTextTop.Equals(""))
			{
				buyBtnTextTop = "GET ACCESS NOW";
			}
			String fromText = "START YOUR";
			if (fromText == null || fromText.Equals(""))
			{
				fromText = "START YOUR";
			}
			String firstPriceText = "FREE TRIAL";
			if (firstPriceText == null || firstPriceText.Equals(""))
			{
				firstPriceText = "FREE TRIAL";
			}

			UIColor whiteColor = UIColor.Clear.FromHexString("ffffff", 1);
			UIColor greenColor = UIColor.Clear.FromHexString("25b020", 1);

			buyButton.BackgroundColor = greenColor;
			buyButton.SetTitle("Buy Now", UIControlState.Normal);
            buyButton.TitleLabel.Font = UIFont.BoldSystemFontOfSize(18);
			buyButton.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
			buyButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			buyButton.TitleLabel.TextAlignment = UITextAlignment.Center;
			buyButton.Layer.CornerRadius = 5;
			buyButton.SetTitleColor(whiteColor, UIControlState.Normal);

			// Stored on the instance because the tap handler below reads currentCTA when the
			// button is tapped, not when it was built.
			currentCTA = iapManager.piq_core_1month;
			String startingTitle = "Unlock Expert Picks $49.99/mo";

			if (currentCTA != null)
			{
				if (currentCTA.IntroductoryPrice != null)
				{
					SKProductSubscriptionPeriod period = currentCTA.IntroductoryPrice.SubscriptionPeriod;
					NSDecimalNumber price = currentCTA.IntroductoryPrice.Price;
					String introString = "";

					// A zero introductory price gives the free-trial wording. For example, a 1
					// WEEK period gives "START YOUR 1 WEEK\nFREE TRIAL", while a 4.99 price over 3
					// MONTH gives "GET  3 MONTH FOR\n$4.99", with a double space because fromText
					// already ends in one.
					if (price.Int32Value == 0)
					{
						firstPriceText = "FREE TRIAL";
						introString = fromText + " " + period.NumberOfUnits + " " + unitName(period.Unit) + "\n" + firstPriceText;
					}
					else
					{
						fromText = "GET ";
						firstPriceText = "$" + price;
						introString = fromText + " " + period.NumberOfUnits + " " + unitName(period.Unit) + " FOR\n" + firstPriceText;
					}

					// The index passed is where the price text starts, so the lead-in is bold and
					// the trailing price is regular weight. For "START YOUR 1 WEEK\nFREE TRIAL"
					// that is 28 - 10 = 18.
					buyButton.SetAttributedTitle(setAttributedString(introString, introString.Length - firstPriceText.Length, whiteColor),
					                             UIControlState.Normal);

					scrollView.Frame = new CGRect(0, 0, roadBlock.Frame.Size.Width, roadBlock.Frame.Size.Height - 90);
					cta_background.Frame = new CGRect(0, roadBlock.Frame.Size.Height - 90, roadBlock.Frame.Size.Width, 90);

					price_label.TextColor = UIColor.Black;
					price_label.Font = UIFont.SystemFontOfSize(14);
                    price_label.Text = "Then $" + currentCTA.Price + "/mo";
					price_label.TextAlignment = UITextAlignment.Center;

					// With a season pass product, the button and the "Then" label take the left
					// half of the strip; otherwise they span the full width.
					if (seasonPassCTA != null)
					{
						buyButton.Frame = new CGRect(10, 20, ((roadBlock.Frame.Size.Width - 20) / 2) - 5, 50);
						price_label.Frame = new CGRect(10, 70, ((roadBlock.Frame.Size.Width - 20) / 2) - 5, 20);
					}
					else
					{
						buyButton.Frame = new CGRect(10, 20, (roadBlock.Frame.Size.Width - 20), 50);
						price_label.Frame = new CGRect(10, 70, (roadBlock.Frame.Size.Width - 20), 20);
					}
					cta_background.AddSubview(price_label);
				}
				else
				{
					// With no introductory offer, the regular price is put into the plain title
					// and no price label is added.
					startingTitle = "Unlock Expert Picks $" + currentCTA.Price + "/mo";
					buyButton.SetTitle(startingTitle, UIControlState.Normal);
				}
			}
			else
			{
				// No product is loaded yet, so the fixed fallback title is shown.
				buyButton.SetTitle(startingTitle, UIControlState.Normal);
			}

			// Whichever branch ran, the button is reset to the full strip width, keeping only the
			// Y that was chosen above.
			buyButton.Frame = new CGRect(10, buyButton.Frame.Y, (roadBlock.Frame.Size.Width - 20), 50);

            buyButton.TouchUpInside += (object sender, EventArgs e) =>
            {
                buyCTAProduct(currentCTA);
			};

			scrollView.Bounces = false;
			stackView.Axis = UILayoutConstraintAxis.Vertical;
			stackView.Alignment = UIStackViewAlignment.Leading;
			stackView.Distribution = UIStackViewDistribution.EqualSpacing;
			stackView.Spacing = 0;
			stackView.TranslatesAutoresizingMaskIntoConstraints = false;
			stackView.LayoutMarginsRelativeArrangement = true;
			stackView.DirectionalLayoutMargins = new NSDirectionalEdgeInsets(0, 0, 0, 0);
			scrollView.AddSubview(stackView);

			// Removing a view from its superview also drops it from a stack view's arranged list,
			// so the stack holds only the sales image added below.
			foreach (UIView view in stackView.Subviews)
			{
				view.RemoveFromSuperview();
			}

			roadBlock.AddSubview(scrollView);
			roadBlock.AddSubview(cta_background);

			// A sport Id of 3 selects the first image name and any other Id selects the second.
			if (DataManager.Manager.PreferredSport.Id == 3)
			{
				makeSalesView("piq_sales_nba");
			}
			else
			{
				makeSalesView("piq_sales_nfl");
			}

			// Forces a layout pass so the stack's frame height is current before it sets the
			// scroll content size.
			stackView.LayoutIfNeeded();

			scrollView.ContentSize = new CGSize(roadBlock.Frame.Size.Width,
												stackView.Frame.Height);

			return roadBlock;
		}

		/// <summary>
		/// Gives [0, length) bold 16-point text and the rest regular 16-point text, both in color
		/// on a clear background. length must lie between 0 and the string length, or NSRange will
		/// fall outside the string.
		/// </summary>
		public NSMutableAttributedString setAttributedString(String description, int length, UIColor color)
		{
			NSMutableAttributedString ns_description =
				new Foundation.NSMutableAttributedString(description);

			UIStringAttributes boldAttributes = new UIStringAttributes
			{
				ForegroundColor = color,
				BackgroundColor = UIColor.Clear,
				Font = UIFont.BoldSystemFontOfSize(16)
			};

			UIStringAttributes normalAttributes = new UIStringAttributes
			{
				ForegroundColor = color,
				BackgroundColor = UIColor.Clear,
				Font = UIFont.SystemFontOfSize(16, UIFontWeight.Regular)
			};

			// Range
			ns_description.SetAttributes(boldAttributes.Dictionary, new NSRange(0, length));
			// Covers from length to the end, so the two ranges together cover every character
			// exactly once.
			ns_description.SetAttributes(normalAttributes.Dictionary, new NSRange(length, ns_description.Length - length));

			return ns_description;
		}

		/// <summary>
		/// Scales a bundle image to roadBlock's width while keeping its aspect ratio. An image 375
		/// wide by 1200 high on a 750-wide roadblock gives ratio 2 and a 750 by 2400 frame. It
		/// needs roadBlock already set by getRoadblock and an image found under that name.
		/// </summary>
		void makeSalesView(String image_name)
		{
			UIImageView article_header = new UIImageView();
			article_header.Image = UIImage.FromBundle(image_name);

			var originalImageWidth = article_header.Image.Size.Width;
			var originalImageHeight = article_header.Image.Size.Height;

			var ratioOfImageToOuterContainer = (float)(roadBlock.Frame.Size.Width / originalImageWidth);

			article_header.Frame = new CGRect(0, 0, roadBlock.Frame.Size.Width, (originalImageHeight * ratioOfImageToOuterContainer));
			article_header.ContentMode = UIViewContentMode.ScaleAspectFit;
			article_header.Layer.MasksToBounds = true;
			article_header.ClipsToBounds = true;
			stackView.AddArrangedSubview(article_header);

			// Width and height constraints are needed because a stack view sizes its arranged
			// subviews through Auto Layout and ignores the frame set above.
			NSLayoutConstraint.ActivateConstraints(new[] {
				article_header.WidthAnchor.ConstraintEqualTo(roadBlock.Frame.Size.Width),
				article_header.HeightAnchor.ConstraintEqualTo((float)(originalImageHeight * ratioOfImageToOuterContainer))
			});
		}

		/// <summary>
		/// Maps a subscription period unit to the upper-case word used in the button text. Any
		/// other value yields an empty string.
		/// </summary>
		String unitName(SKProductPeriodUnit units)
		{
			String unit = "";
			switch (units)
			{
				case SKProductPeriodUnit.Day:
					unit = "DAY";
					break;
				case SKProductPeriodUnit.Week:
					unit = "WEEK";
					break;
				case SKProductPeriodUnit.Month:
					unit = "MONTH";
					break;
				case SKProductPeriodUnit.Year:
					unit = "YEAR";
					break;
                default:
                    unit = "";
					break;
			}
			return unit;
		}

		/// <summary>
		/// Hands this view to the app delegate's observer even when thisProduct is null. Nothing
		/// else happens in that case.
		/// </summary>
		public void buyCTAProduct(SKProduct thisProduct)
		{
			PIQIAPManager iapManager = (UIApplication.SharedApplication?.Delegate as AppDelegate).iapManager;
			(UIApplication.SharedApplication?.Delegate as AppDelegate).observer.zenteTecView = this;

			if (thisProduct != null)
			{
				// The HUD is queued on the main thread, so buyProduct can start before the HUD
				// appears. The purchase is then logged with the preferred sport's Hashtag.
				BeginInvokeOnMainThread(() =>
				{
					hud = ShowHUD(View, "Please Wait", "Purchasing...");
				});

				iapManager.buyProduct(thisProduct);

				Dictionary<string, string> dictionary = new Dictionary<string, string>
				{
					{ "Sport", DataManager.Manager.PreferredSport.Hashtag}
				};
				logEvent("BuyIAPClicked", dictionary);
			}
		}

		/// <summary>
		/// Closes the purchase HUD if one is showing, and does nothing when hud is null.
		/// </summary>
		public virtual void cancelled()
		{
			hud?.Hide(true);
		}

		/// <summary>
		/// Hides any HUD, shows a loading HUD on the main thread and reloads off the main thread.
		/// It loads every game when allView is visible, and otherwise only the game at
		/// currentSelectedGame.
		/// </summary>
		public virtual void refresh()
		{
			hud?.Hide(true);

			if (!allView.Hidden)
			{
				BeginInvokeOnMainThread(() =>
				{
					hud = ShowHUD(View, "Please Wait", "Loading");
				});

				Task.Run(() =>
				{
					getAllData(false);
				});
			}
			else
			{
				BeginInvokeOnMainThread(() =>
				{
					hud = ShowHUD(View, "Please Wait", "Loading");
				});
				Task.Run(() =>
				{
					getData(myData.data[currentSelectedGame]);
				});
			}
		}

		/// <summary>
		/// Replaces everything in the inset view with a white table that fills it. The book name
		/// passed to the data source falls back to "fanduel" when any link in the preference chain
		/// is null.
		/// </summary>
		void setupPicks(UIView singleGameInsetView, SAOZenteTecRoot root, SAOGame game)
		{
			foreach (UIView subViews in singleGameInsetView.Subviews)
			{
				subViews.RemoveFromSuperview();
			}

			UITableView tableView = new UITableView();
			tableView.BackgroundColor = UIColor.White;
			tableView.Frame = new CGRect(0, 0, singleGameInsetView.Frame.Size.Width, singleGameInsetView.Frame.Size.Height);
			singleGameInsetView.AddSubview(tableView);

			SAOParlayPicksTableDataSource list = new SAOParlayPicksTableDataSource(DataManager.Manager?.userPreferenceData?.primaryBook?.name ?? "fanduel");

			if (singleGameDatasource?.firstList != null && premiumPicks != null)
			{
				// Works on DeepClonePremium's result rather than premiumPicks itself, keeping only
				// picks whose market event id equals this game's id.
				var picks = DeepClonePremium(premiumPicks);
				picks = picks.Where(arg => arg.market.meta.@event.id == game.id).ToList();
				// Keeps the firstList entries whose odds id and side both match a kept pick. They
				// are then sorted by percent, highest first.
				var id = singleGameDatasource?.firstList?.Where(arg1 => picks.Any(arg2 => arg1.odds.id.Equals(arg2.market.id) && arg1.side.Equals(arg2.side)))?.ToList();
				list.picks = picks;
				list.propsList = id.OrderByDescending(arg => arg.percent).ToList();
				list.thisView = this;
				tableView.Source = list;
				tableView.ReloadData();
			}

			// The roadblock is sized to the inset view and added after the table, so it sits on
			// top of it.
			if (!hasProductWithId(1000))
			{
				UIView roadblock = getRoadblock(new CGRect(0, 0, singleGameInsetView.Frame.Size.Width, singleGameInsetView.Frame.Size.Height));
				singleGameInsetView.AddSubview(roadblock);
			}
		}

		/// <summary>
		/// Shows a single section holding root.markets.current, which is null when root or markets
		/// is missing. The table starts 5 points down.
		/// </summary>
		void setupGameLines(UIView singleGameInsetView, SAOZenteTecRoot root, SAOGame game)
		{
			foreach (UIView subViews in singleGameInsetView.Subviews)
			{
				subViews.RemoveFromSuperview();
			}

			UITableView tableView = new UITableView();
			tableView.BackgroundColor = UIColor.White;
			tableView.Frame = new CGRect(0, 5, singleGameInsetView.Frame.Size.Width, singleGameInsetView.Frame.Size.Height - 5);
			singleGameInsetView.AddSubview(tableView);

			SAOParlayGameLinesTableDataSource list = new SAOParlayGameLinesTableDataSource(betslipView, DataManager.Manager?.userPreferenceData?.primaryBook?.name ?? "fanduel");

			List<List<SAOOdds>> id = new List<List<SAOOdds>>();
			id.Add(root?.markets?.current);
			list.propsList = id;

			List<bool> collapsedList = new List<bool>();
			// id always holds one group here, so the flags come out as [false] and that single
			// section starts expanded.
			collapsedList.AddRange(Enumerable.Repeat(true, id.Count).ToList());
			if (collapsedList.Count > 0) collapsedList[0] = false;
			list.isCollapsed = collapsedList;
			list.thisGame = game;
			list.type = "game_line";
			tableView.Source = list;
			tableView.ReloadData();
		}

		void setupTeamProps(UIView singleGameInsetView, SAOZenteTecRoot root, SAOGame game)
		{
			foreach (UIView subViews in singleGameInsetView.Subviews)
			{
				subViews.RemoveFromSuperview();
			}

			UITableView tableView = new UITableView();
			tableView.BackgroundColor = UIColor.White;
			tableView.Frame = new CGRect(0, 5, singleGameInsetView.Frame.Size.Width, singleGameInsetView.Frame.Size.Height - 5);
			singleGameInsetView.AddSubview(tableView);

			SAOParlayGameLinesTableDataSource list = new SAOParlayGameLinesTableDataSource(betslipView, DataManager.Manager?.userPreferenceData?.primaryBook?.name ?? "fanduel");

			List<List<SAOOdds>> id = new List<List<SAOOdds>>();
			// Team props form one group, sorted by parity.over with the highest first.
			id.Add(root?.markets?.teamProps?.OrderByDescending(arg => arg.parity.over).ToList());
			list.propsList = id;

			List<bool> collapsedList = new List<bool>();
			collapsedList.AddRange(Enumerable.Repeat(true, id.Count).ToList());
			if (collapsedList.Count > 0) collapsedList[0] = false;
			list.isCollapsed = collapsedList;
			list.thisGame = game;
			list.type = "team_prop";
			tableView.Source = list;
			tableView.ReloadData();
		}

		void setupPlayerProps(UIView singleGameInsetView, SAOZenteTecRoot root, SAOGame game)
		{
			foreach (UIView subViews in singleGameInsetView.Subviews)
			{
				subViews.RemoveFromSuperview();
			}

			UITableView tableView = new UITableView();
			tableView.BackgroundColor = UIColor.White;
			tableView.Frame = new CGRect(0, 5, singleGameInsetView.Frame.Size.Width, singleGameInsetView.Frame.Size.Height - 5);
			singleGameInsetView.AddSubview(tableView);

			SAOParlayGameLinesTableDataSource list = new SAOParlayGameLinesTableDataSource(betslipView, DataManager.Manager?.userPreferenceData?.primaryBook?.name ?? "fanduel");

			// Player props are grouped by description and each group is sorted by parity.over,
			// highest first. Two descriptions give two sections, with flags [false, true] so only
			// the first starts expanded.
			List<List<SAOOdds>> id = root?.markets?.playerProps?.GroupBy(arg => arg.description).Select(grp => grp.OrderByDescending(arg => arg.parity.over).ToList()).ToList();

			// A missing root, markets or playerProps leaves id null. The empty list keeps id.Count
			// usable and leaves the table with no sections.
			if (id == null) id = new List<List<SAOOdds>>();

			list.propsList = id;

			List<bool> collapsedList = new List<bool>();
			collapsedList.AddRange(Enumerable.Repeat(true, id.Count).ToList());
			if (collapsedList.Count > 0) collapsedList[0] = false;
			list.isCollapsed = collapsedList;
			list.thisGame = game;
			list.type = "player_prop";
			tableView.Source = list;
			tableView.ReloadData();
		}
	}
}
