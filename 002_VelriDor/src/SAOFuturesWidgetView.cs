/*
 * Builds a bottom-sheet card that compares futures odds for one player or team across a list of
 * sportsbooks. The constructor lays out a dimmed backdrop and a rounded white panel, and
 * getFuturesWidgetUI then fills the panel's contentView with a header and a comparison row from
 * getFuturesOddsCompare, which picks a moneyline or over/under layout. That row is built from
 * three scroll views held in fields: a fixed left column for the bet, a horizontally scrolling
 * odds grid and a strip of book icons. Scrolled handlers keep the offsets of these three views in
 * step. Icon taps go through openAffiliatePage, which opens a link only when the saved state's
 * entry in the gib dictionary is active, while grid taps hand off to a new
 * SAOOddsCompareWidgetView. Tapping above the panel or swiping down slides the whole view off
 * screen and hides it.
 */
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ZenteTec;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UIKit;

namespace VelriDor
{
	public class SAOFuturesWidgetView
	{
		/// <summary>
		/// Fallback source for the bet caption in setupBets, shown as "away @ home" hashtags when
		/// neither golf data nor odds.game is present.
		/// </summary>
		private SAOGame thisGame;
		/// <summary>
		/// Per-state lookup set by getFuturesWidgetUI and passed into every affiliate-link tap;
		/// openAffiliatePage does nothing while it is null.
		/// </summary>
		private Dictionary<string, SAOGibObject> myOddsCompareGib;
		/// <summary>
		/// Books in column order. Each entry yields one 44.5-point column in the odds grid and one
		/// icon in sitesScroll, so columns and icons line up by index. getFuturesOddsCompare
		/// replaces the whole list.
		/// </summary>
		private List<SAOBookObject> myBooks = new List<SAOBookObject>();
		//ScrollViews
		private UIScrollView betScroll = new UIScrollView();
		/// <summary>
		/// Horizontally scrolling grid of per-book odds cells; its X offset is mirrored to
		/// sitesScroll and its Y offset to betScroll.
		/// </summary>
		private UIScrollView oddsScroll = new UIScrollView();
		/// <summary>
		/// Panel for best-odds-only mode; the toggle shows it in place of oddsScroll and
		/// sitesScroll, and setupBestOdds fills it.
		/// </summary>
		private UIView bestOdds = new UIView();
		/// <summary>
		/// Header strip of book icons, 45 points tall, above oddsScroll; it scrolls horizontally
		/// together with the grid.
		/// </summary>
		private UIScrollView sitesScroll = new UIScrollView();
		/// <summary>
		/// Width of the fixed left column; oddsScroll and sitesScroll start at this X and take the
		/// rest of the row.
		/// </summary>
		private int betWidth = 200;
		/// <summary>
		/// Height of the bet row, reset by getFuturesOddsCompare: 47.5 leaves room for one 40-point
		/// cell at Y 3.5, and 92.5 fits a second cell at Y 47 (47 + 40 = 87).
		/// </summary>
		private float betHeight = 92.5f;

		//Prefs
		protected readonly ISettingsManager SettingsManager = new SettingsManager();

		/// <summary>
		/// Header text for best-odds mode; it starts hidden and only the BEST ODDS segment shows
		/// it.
		/// </summary>
		private UILabel oddsLabel = new UILabel();

		/// <summary>
		/// Root view that callers place in their hierarchy; hideScreen moves its frame back to the
		/// origin after each hide animation.
		/// </summary>
		public UIView view = new UIView();
		

		//Card
		private UIView lowerView = new UIView();
		/// <summary>
		/// Small grab bar drawn 8 points above the panel's top edge, so it is visible only while
		/// lowerView does not clip.
		/// </summary>
		private UIView down_arrow = new UIView();
		private UIView line = new UIView();
		/// <summary>
		/// Holds everything getFuturesWidgetUI draws. It is cleared at the start of each call, so
		/// one instance can be refilled for new odds.
		/// </summary>
		private UIView contentView = new UIView();

		
		/// <summary>
		/// Size saved by setupView; hideScreen uses it to move the view off screen and then restore
		/// the original frame.
		/// </summary>
		float my_width;
		float my_height;

		/// <summary>
		/// Builds only the static card frame; the card stays empty until getFuturesWidgetUI
		/// supplies odds and books.
		/// </summary>
		public SAOFuturesWidgetView(float width, float height)
        {
			setupView(width, height);

        }

		/// <summary>
		/// Adds a two-segment pill centred at the top of content that switches between the full
		/// grid and the best-odds panel. Each handler repaints both segments and flips the Hidden
		/// flags of four views, so the selected mode is held only in those views and not in a
		/// field.
		/// </summary>
		private void addToggle(UIView content)
		{
			var background = new UIView();
			// The pill's track colour comes from a hex string; the selected segment is painted
			// over it.
			UIColor backgroundColor = UIColor.Clear.FromHexString("91b7fc");
			background.BackgroundColor = backgroundColor;
			// Centred 150 × 25 track: for content 375 points wide, X = 375 / 2 − 75 = 112.5, and
			// each segment takes one 75-point half.
			background.Frame = new CGRect(content.Frame.Size.Width / 2 - 75, 5, 150, 25);
			background.Layer.CornerRadius = 12.5f;
			background.ClipsToBounds = true;
			content.AddSubview(background);

			UIColor selected = Constants.Color.SAOLightAccent;
			var all_odds = new UIButton();
			all_odds.SetTitle("ALL ODDS", UIControlState.Normal);
			// ALL ODDS starts selected, which matches the initial state where the grid is visible
			// and oddsLabel is hidden.
			all_odds.SetBackgroundColor(selected);
			all_odds.SetTitleColor(UIColor.White, UIControlState.Normal);
			all_odds.TitleLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
			all_odds.Frame = new CGRect(0, 0, 75, 25);
			all_odds.Layer.CornerRadius = 12.5f;
			all_odds.ClipsToBounds = true;
			background.AddSubview(all_odds);
				

			var best_odds = new UIButton();
			best_odds.SetTitle("BEST ODDS", UIControlState.Normal);
			best_odds.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
			best_odds.TitleLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
			best_odds.SetBackgroundColor(UIColor.Clear);
			best_odds.Frame = new CGRect(75, 0, 75, 25);
			best_odds.Layer.CornerRadius = 12.5f;
			best_odds.ClipsToBounds = true;
			background.AddSubview(best_odds);

			// Restores the full grid by showing the per-book scroll views and hiding the best-odds
			// panel and its header label.
			all_odds.TouchUpInside += (object sender, EventArgs e) =>
			{
				all_odds.SetBackgroundColor(selected);
				best_odds.SetBackgroundColor(UIColor.Clear);
				all_odds.SetTitleColor(UIColor.White, UIControlState.Normal);
				best_odds.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);

				oddsLabel.Hidden = true;
				bestOdds.Hidden = true;
				oddsScroll.Hidden = false;
				sitesScroll.Hidden = false;

			};
			// Switches to best-odds mode. The grid and icon strip are hidden rather than removed,
			// so switching back needs no rebuild.
			best_odds.TouchUpInside += (object sender, EventArgs e) =>
			{
				all_odds.SetBackgroundColor(UIColor.Clear);
				best_odds.SetBackgroundColor(selected);
				all_odds.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
				best_odds.SetTitleColor(UIColor.White, UIControlState.Normal);

				oddsLabel.Hidden = false;
				oddsScroll.Hidden = true;
				sitesScroll.Hidden = true;
				bestOdds.Hidden = false;
			};

		}

		/// <summary>
		/// Builds one comparison row and returns its container, or null when futures_odds is null.
		/// The row holds the left bet column, the odds grid and the icon header. The type string
		/// sets the row height and, through setupFuturesOdds, the cell layout; the icon strip is
		/// filled later on the main thread. Because the three scroll views are fields, another call
		/// moves and reuses the same views instead of making new ones.
		/// </summary>
		public UIView getFuturesOddsCompare(SAOOdds futures_odds, float width, List<SAOBookObject> books, string type)
        {
			// Moneyline futures show one price per book, so the row shrinks to 47.5 points; any
			// other type keeps room for two stacked cells.
			if (type.Equals("moneyline"))
			{
				betHeight = 47.5f;
			}
			else
			{
				betHeight = 92.5f;
			}

			// Row size is the 45-point header plus the bet row: moneyline gives 45 + 47.5 = 92.5
			// points, total gives 45 + 92.5 = 137.5.
			CGSize indvViewSize = new CGSize(width, 45 + betHeight);

			//Match betScroll and oddsScroll
			betScroll.Frame = new CGRect(0, 45, betWidth, betHeight);
			// The odds area fills what the left column leaves. A width of 375 leaves 375 − 200 =
			// 175 visible points, and wider content scrolls.
			oddsScroll.Frame = new CGRect(betWidth, 45, indvViewSize.Width - betWidth, betHeight);
			// The icon header has the same X and width as the odds area, so each book icon sits
			// above its own column.
			sitesScroll.Frame = new CGRect(betWidth, 0, indvViewSize.Width - betWidth, 45);

			// Stored before the grid and icon strip are built, because both loop over myBooks.
			this.myBooks = books;

			var containerView = new UIView();
			containerView.Frame = new CGRect(0, 0, indvViewSize.Width, indvViewSize.Height);
			containerView.AddSubview(betScroll);
			containerView.AddSubview(oddsScroll);
			containerView.AddSubview(sitesScroll);
			

			// Bounce is off on all three views, so a rubber-band overscroll in one is not copied
			// into the others by the sync handlers below.
			betScroll.Bounces = false;
			oddsScroll.Bounces = false;
			sitesScroll.Bounces = false;


			//Sync Scroll Views
			betScroll.Scrolled += (sender, e) =>
			{
				// Only the vertical offset is copied from the left column; the odds area keeps its
				// own horizontal position.
				oddsScroll.SetContentOffset(new CGPoint(oddsScroll.ContentOffset.X, betScroll.ContentOffset.Y), false);
			};

			oddsScroll.Scrolled += (sender, e) =>
			{
				// The odds area drives both neighbours: its Y goes to the bet column and its X
				// goes to the icon header. Passing false skips animation, so the views move in the
				// same frame.
				betScroll.SetContentOffset(new CGPoint(betScroll.ContentOffset.X, oddsScroll.ContentOffset.Y), false);
				sitesScroll.SetContentOffset(new CGPoint(oddsScroll.ContentOffset.X, sitesScroll.ContentOffset.Y), false);
			};

			sitesScroll.Scrolled += (sender, e) =>
			{
				// Scrolling the icon header sideways moves the odds grid under it.
				oddsScroll.SetContentOffset(new CGPoint(sitesScroll.ContentOffset.X, oddsScroll.ContentOffset.Y), false);
			};


			// The scroll views are already framed and wired at this point; with null odds nothing
			// is drawn and the caller receives null.
			if (futures_odds == null)
			{
				return null;
			}

			// setupBets replaces the left column's subviews; true selects the futures layout,
			// which clears the secondary caption.
			this.setupBets(futures_odds, true);
			// setupFuturesOdds appends cells to oddsScroll and sets all three content sizes from
			// the number of books drawn.
			this.setupFuturesOdds(futures_odds, type);

			// setupSites runs from a worker task but does its view work inside
			// BeginInvokeOnMainThread, so the icon strip appears after this method has returned.
			Task.Run(() =>
			{
				this.setupSites();
			});

			var topLine = new UIView();
			topLine.BackgroundColor = Constants.Color.SAOTableBG;
			topLine.Frame = new CGRect(0, 45, indvViewSize.Width, 1);
			var topLine2 = new UIView();
			topLine2.BackgroundColor = Constants.Color.SAOTableBG;
			topLine2.Frame = new CGRect(0, 0, indvViewSize.Width, 1);
			var sideLine = new UIView();
			sideLine.BackgroundColor = Constants.Color.SAOTableBG;
			// The side divider sits on the last point of the left column, X = 200 − 1 = 199, and
			// spans the full row height.
			sideLine.Frame = new CGRect(betWidth - 1, 0, 1, indvViewSize.Height);
			betScroll.AddSubview(sideLine);

			var bottomLine = new UIView();
			bottomLine.BackgroundColor = Constants.Color.SAOTableBG;
			// Bottom divider at height − 1, e.g. 137.5 − 1 = 136.5 for a total row.
			bottomLine.Frame = new CGRect(0, indvViewSize.Height - 1, indvViewSize.Width, 1);

			containerView.AddSubview(topLine);
			containerView.AddSubview(topLine2);
			containerView.AddSubview(bottomLine);
			// A UIView has a single superview, so this call moves sideLine out of betScroll; it
			// stays fixed in the container instead of scrolling with the column.
			containerView.AddSubview(sideLine);

			//Label for prop type
			var propType = new UILabel();
			propType.Text = "PROP TYPE";
			propType.TextAlignment = UITextAlignment.Left;
			propType.TextColor = Constants.Color.EBDarkGray;
			propType.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			propType.Lines = 1;
			// The PROP TYPE header sits in the 45-point header band above the bet column.
			propType.Frame = new CGRect(10, 0, 100, 45);
			containerView.AddSubview(propType);

			//Label for best odds
			oddsLabel.Text = "BEST ODDS";
			oddsLabel.TextAlignment = UITextAlignment.Right;
			oddsLabel.TextColor = Constants.Color.EBDarkGray;
			oddsLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			oddsLabel.Lines = 1;
			// Right-aligned in a 90-point box that ends 10 points from the right edge; for a width
			// of 375 it spans X 275 to 365.
			oddsLabel.Frame = new CGRect(indvViewSize.Width - 100, 0, 90, 45);
			containerView.AddSubview(oddsLabel);
			// Stays hidden until the BEST ODDS segment shows it.
			oddsLabel.Hidden = true;

			return containerView;
		}

		/// <summary>
		/// Rebuilds the book icon strip on the main thread. Each book gets a 40-point icon and an
		/// invisible tap button, laid out left to right in 44.5-point steps so each icon sits above
		/// its odds column. The icon comes from the image manager's cache when an entry with the
		/// same icon key exists; otherwise a blank image is set and a background fetch fills it in.
		/// </summary>
		private void setupSites()
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread(() =>
			{
				//Adds all sites to top ScrollView
				foreach (var oldBet in sitesScroll.Subviews)
				{
					oldBet.RemoveFromSuperview();
				}

				float imageStart = 0;

				//Add on list
				if (myBooks == null)
				{
					// A null book list is replaced by an empty one, which leaves the strip blank.
					myBooks = new List<SAOBookObject>();
				}

				// Loops over a copy, so changes made to the list while the loop runs do not
				// invalidate the enumerator.
				foreach (var book in myBooks.ToList())
				{
					var icon = new UIImageView();
					// Looks for cached images whose icon key equals the book's; the first match is
					// used.
					var selectIcons = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(book.icon)).ToList();
					if (selectIcons.Count > 0)
					{
						icon.Image = selectIcons[0].book;
					}
					else
					{
						// With no icon key the view gets no image, and only its background colour
						// shows.
						if (book.icon != null)
						{
							icon.Image = new UIImage();
							Task.Run(() =>
							{
								SAOImageManager.Instance.getBookIcon(icon, book.icon);
							});
						}
					}
					// The book's colour string fills the tile behind the logo and shows while the
					// logo is missing or still loading.
					icon.BackgroundColor = UIColor.Clear.FromHexString(book.color);
					// Each icon is inset 2.5 points in its 44.5-point slot, so the third book
					// (index 2) starts at 2 × 44.5 + 2.5 = 91.5.
					icon.Frame = new CGRect(imageStart + 2.5f, 2.5f, 40, 40);
					icon.Layer.CornerRadius = 3;
					icon.Layer.MasksToBounds = true;
					sitesScroll.AddSubview(icon);

					//Button
					var buttonOdds = new UIButton();

					// The transparent button shares the icon's frame, so the whole tile can be
					// tapped.
					buttonOdds.Frame = icon.Frame;
					sitesScroll.AddSubview(buttonOdds);

					// The lambda captures this iteration's book, so each button passes its own
					// lowercased book name and no bet or side, which makes openAffiliatePage open
					// the general affiliate link.
					buttonOdds.TouchUpInside += (object sender, EventArgs e) =>
					{
						openAffiliatePage(book.name.ToLower(), myOddsCompareGib);
					};
					// Advances to the next slot; this step matches the column step of the odds
					// grid.
					imageStart += 44.5f;
				}
			});

		}

		/// <summary>
		/// Refills the left column with three labels: a bold description, a smaller bet caption and
		/// a two-line projection. The caption comes from golf.stat first, then odds.game, then
		/// thisGame's hashtags. In futures mode the caption is cleared and the description takes
		/// the full column height.
		/// </summary>
		private void setupBets(SAOOdds odds, bool futures, SAOGolfOddsObject golf = null)
		{
			foreach (var oldBet in betScroll.Subviews)
			{
				oldBet.RemoveFromSuperview();
			}

			var opponent = new UILabel();
			opponent.Text = "";
			opponent.TextAlignment = UITextAlignment.Left;
			opponent.TextColor = Constants.Color.EBDarkText;
			opponent.Font = UIFont.SystemFontOfSize(15, UIFontWeight.Bold);
			opponent.Lines = 1;

			var bet = new UILabel();
			bet.Text = "";
			bet.TextAlignment = UITextAlignment.Left;
			bet.TextColor = Constants.Color.EBDarkText;
			bet.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
			bet.Lines = 0;

			//Projection
			var projection = new UILabel();
			projection.Text = "";
			projection.TextAlignment = UITextAlignment.Center;
			projection.TextColor = Constants.Color.EBDarkText;
			projection.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Semibold);
			projection.Lines = 0;

			if (golf != null)
			{
				bet.Text = golf?.stat;
			}
			else if (odds?.game != null)
			{
				bet.Text = odds?.game;
			}
			else if (thisGame != null)
			{
				bet.Text = thisGame?.away?.hashtag + " @ " + thisGame?.home?.hashtag;
			}

			// diff is the projection minus the line. When the projection comes back null, diff is
			// null, the formatted text is empty and diff < 0 is false. For example, projection
			// 27.5 and value 25 give "2.50" in the winning colour.
			double? diff = odds?.projection - odds.value;

			projection.AttributedText = setProjection(odds?.projection.ToString(), string.Format("{0:0.00}", diff), (diff < 0));
			opponent.Text = odds?.description;

			// Default layout stacks the description above the caption; the golf and futures
			// branches below replace these frames.
			opponent.Frame = new CGRect(10, 25, 130, 30);
			bet.Frame = new CGRect(10, 41, 130, 30);

			if (golf != null)
			{
				// Golf rows put the caption in a 44.5-point band at the top of the column.
				bet.Frame = new CGRect(10, 0, betWidth - 20, 44.5);
			}

			if (futures)
			{
				bet.Text = "";
				// The description takes the full betHeight, so the label centres it vertically in
				// either the 47.5-point or the 92.5-point row.
				opponent.Frame = new CGRect(10, 0, betWidth - 20, betHeight);
				opponent.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold);
            }
			
			//Projections
			projection.Frame = new CGRect(betWidth - 50, 0, 50, 92.5);
			


			// The projection takes the column's rightmost 50 points at a fixed 92.5 height
			// whatever betHeight is; all three labels are added together once their frames are
			// set.
			betScroll.AddSubviews(bet, opponent, projection);
		}

		/// <summary>
		/// Fills the best-odds panel with two rows, top and bottom. Each row has a price cell from
		/// the matching get*View helper and the icon of the book that offers that price.
		/// DataManager.getBestOddsList picks the pair from the current myBooks and type. For a type
		/// other than total, spread or moneyline, the icons are still added but no price cells.
		/// </summary>
		private void setupBestOdds(SAOOdds odds, string type = "total")
		{
			var bestOddsPair = DataManager.Manager.getBestOddsList(odds, myBooks, type);
			//Adds all sites to top ScrollView
			if (bestOdds.Subviews != null)
			{
				foreach (var oldView in bestOdds.Subviews)
				{
					oldView.RemoveFromSuperview();
				}
			}

			var topBook = new UIImageView();
			// Same cache lookup as the icon strip, keyed by the top book's icon.
			var selectTopBooks = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(bestOddsPair?.topBook.icon)).ToList();
			if (selectTopBooks.Count > 0)
			{
				topBook.Image = selectTopBooks[0].book;
			}
			else
			{
				if (bestOddsPair?.topBook.icon != null)
				{
					topBook.Image = new UIImage();
					Task.Run(() =>
					{
						SAOImageManager.Instance.getBookIcon(topBook, bestOddsPair?.topBook.icon);
					});
				}
			}
			topBook.BackgroundColor = UIColor.Clear.FromHexString(bestOddsPair?.topBook.color);
			// Icons are right-aligned 50 points in from the panel's right edge, at Y 3.5 for the
			// top row and Y 47 for the bottom row, matching the two 40-point cell rows.
			topBook.Frame = new CGRect(bestOdds.Frame.Size.Width - 50, 3.5, 40, 40);
			topBook.Layer.CornerRadius = 3;
			topBook.Layer.MasksToBounds = true;
			bestOdds.AddSubview(topBook);

			//Button
			var topBookOdds = new UIButton();

			topBookOdds.Frame = topBook.Frame;
			bestOdds.AddSubview(topBookOdds);

			topBookOdds.TouchUpInside += (object sender, EventArgs e) =>
			{
				// The top icon passes the top odds and the over side, so openAffiliatePage tries a
				// switchboard link for that bet instead of the book's general affiliate page.
				openAffiliatePage(bestOddsPair?.topBook.name.ToLower(), myOddsCompareGib, bestOddsPair.top, "over");
			};

			var bottomBook = new UIImageView();
			var selectBottomBooks = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(bestOddsPair?.bottomBook.icon)).ToList();
			if (selectBottomBooks.Count > 0)
			{
				bottomBook.Image = selectBottomBooks[0].book;
			}
			else
			{
				if (bestOddsPair?.bottomBook.icon != null)
				{
					bottomBook.Image = new UIImage();
					Task.Run(() =>
					{
						SAOImageManager.Instance.getBookIcon(bottomBook, bestOddsPair?.bottomBook.icon);
					});
				}
			}
			bottomBook.BackgroundColor = UIColor.Clear.FromHexString(bestOddsPair?.bottomBook.color);
			bottomBook.Frame = new CGRect(bestOdds.Frame.Size.Width - 50, 47, 40, 40);
			bottomBook.Layer.CornerRadius = 3;
			bottomBook.Layer.MasksToBounds = true;
			bestOdds.AddSubview(bottomBook);

			//Button
			var bottomBookOdds = new UIButton();

			bottomBookOdds.Frame = bottomBook.Frame;
			bestOdds.AddSubview(bottomBookOdds);

			bottomBookOdds.TouchUpInside += (object sender, EventArgs e) =>
			{
				// The bottom icon does the same with the bottom odds and the under side.
				openAffiliatePage(bestOddsPair?.bottomBook.name.ToLower(), myOddsCompareGib, bestOddsPair.bottom, "under");
			};

			// Each branch puts the two price cells in a 44.5-point column that starts 97 points
			// before the panel's right edge, just left of the icons; for a 175-point panel that is
			// X 78.
			if (type.Equals("total"))
			{
				var topView = getTotalView(bestOddsPair?.top, bestOddsPair.topBook, true);
				var bottomView = getTotalView(bestOddsPair?.bottom, bestOddsPair.bottomBook, false);

				topView.Frame = new CGRect(bestOdds.Frame.Size.Width - 97, 0, 44.5, 44.5);
				bottomView.Frame = new CGRect(bestOdds.Frame.Size.Width - 97, 43.5, 44.5, 44.5);


				bestOdds.AddSubview(topView);
				bestOdds.AddSubview(bottomView);
			}
			else if (type.Equals("spread"))
			{
				var topView = getSpreadView(bestOddsPair?.top, bestOddsPair.topBook, true);
				var bottomView = getSpreadView(bestOddsPair?.bottom, bestOddsPair.bottomBook, false);

				topView.Frame = new CGRect(bestOdds.Frame.Size.Width - 97, 0, 44.5, 44.5);
				bottomView.Frame = new CGRect(bestOdds.Frame.Size.Width - 97, 43.5, 44.5, 44.5);


				bestOdds.AddSubview(topView);
				bestOdds.AddSubview(bottomView);
			}
			else if (type.Equals("moneyline"))
			{
				var topView = getMoneylineView(bestOddsPair?.top, bestOddsPair.topBook, true);
				var bottomView = getMoneylineView(bestOddsPair?.bottom, bestOddsPair.bottomBook, false);

				topView.Frame = new CGRect(bestOdds.Frame.Size.Width - 97, 0, 44.5, 44.5);
				bottomView.Frame = new CGRect(bestOdds.Frame.Size.Width - 97, 43.5, 44.5, 44.5);


				bestOdds.AddSubview(topView);
				bestOdds.AddSubview(bottomView);
			}


		}

		/// <summary>
		/// Builds one 40-point total cell, with the line and an o or u prefix on top and the price
		/// beneath. With odds the cell gets the winning colours and a tap handler; with null odds
		/// it stays a plain grey box with empty, zero-size labels.
		/// </summary>
		private UIView getTotalView(SAOOdds theseOdds, SAOBookObject book, bool top)
		{
			var containerView = new UIView();


			var topTotal = new UILabel();
			topTotal.Text = "";
			topTotal.TextAlignment = UITextAlignment.Center;
			topTotal.TextColor = Constants.Color.EBDarkText;
			topTotal.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
			topTotal.Lines = 1;

			var topOdds = new UILabel();
			topOdds.Text = "";
			topOdds.TextAlignment = UITextAlignment.Center;
			topOdds.TextColor = Constants.Color.SAOCompareOdds;
			topOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			topOdds.Lines = 1;

			var topBet = new UIButton();
			topBet.Layer.CornerRadius = 3;
			topBet.Layer.MasksToBounds = true;
			topBet.BackgroundColor = Constants.Color.SAOLightGray;
			topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
			topBet.Layer.BorderWidth = 1;


			if (theseOdds != null)
			{
				if (top)
				{
					// The top cell shows the over: value 45.5 and over 110 give "o45.5" and
					// "+110". The bottom cell shows "u45.5" with the under price.
					topTotal.Text = "o" + theseOdds.value;
					// Positive prices get an explicit plus sign; negative prices already carry a
					// minus from ToString.
					topOdds.Text = theseOdds.over > 0 ? "+" + theseOdds.over : theseOdds.over.ToString();
				}
				else
				{
					topTotal.Text = "u" + theseOdds.value;
					topOdds.Text = theseOdds.under > 0 ? "+" + theseOdds.under : theseOdds.under.ToString();
				}


				//Top top top
				topTotal.Frame = new CGRect(2.5, 7, 40, 20);
				topOdds.Frame = new CGRect(2.5, 21, 40, 20);

				topBet.BackgroundColor = Constants.Color.SAOWinningBackground;
				topBet.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;

				topBet.TouchUpInside += (object sender, EventArgs e) =>
				{
					openAffiliatePage(book.name.ToLower(), myOddsCompareGib, theseOdds, "over");
				};
			}

			// The button frame is set after the branch, so empty cells keep the same 40-point box.
			topBet.Frame = new CGRect(2.5, 3.5, 40, 40);


			containerView.AddSubviews(topBet, topTotal, topOdds);
			return containerView;
		}

		/// <summary>
		/// Builds one moneyline price cell as a titled button: the away price for the top cell and
		/// the home price for the bottom cell. A tap opens the link for the matching side of the
		/// given book.
		/// </summary>
		private UIView getMoneylineView(SAOOdds theseOdds, SAOBookObject book, bool top)
		{
			var containerView = new UIView();

			var topBet = new UIButton();
			topBet.SetTitle("", UIControlState.Normal);
			topBet.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			topBet.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
			topBet.Layer.CornerRadius = 3;
			topBet.Layer.MasksToBounds = true;
			topBet.BackgroundColor = Constants.Color.SAOLightGray;
			topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
			topBet.Layer.BorderWidth = 1;

			if (theseOdds != null)
			{
				if (top)
				{
					// Away 150 shows "+150" and away −170 shows "-170".
					if (theseOdds.away > 0)
					{
						topBet.SetTitle("+" + theseOdds.away,  UIControlState.Normal);
					}
					else
					{
						topBet.SetTitle(theseOdds.away.ToString(), UIControlState.Normal);
					}
				}
				else
				{
					if (theseOdds.home > 0)
					{
						topBet.SetTitle("+" + theseOdds.home, UIControlState.Normal);
					}
					else
					{
						topBet.SetTitle(theseOdds.home.ToString(), UIControlState.Normal);
					}
				}


				//Top top top
				topBet.Frame = new CGRect(2.5, 3.5, 40, 40);

				topBet.BackgroundColor = Constants.Color.SAOWinningBackground;
				topBet.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;

				topBet.TouchUpInside += (object sender, EventArgs e) =>
				{
					if (top)
					{
						openAffiliatePage(book.name.ToLower(), myOddsCompareGib, theseOdds, "away");
					}
					else
					{
						openAffiliatePage(book.name.ToLower(), myOddsCompareGib, theseOdds, "home");
					}
				};
			}
			containerView.AddSubviews(topBet);
			return containerView;
		}

		/// <summary>
		/// Builds one spread cell, with the point line signed by whether this side is the favourite
		/// and that side's price below it. DataManager.getFavorite decides which side gets the
		/// minus sign.
		/// </summary>
		private UIView getSpreadView(SAOOdds theseOdds, SAOBookObject book, bool top)
		{
			var containerView = new UIView();


			var topTotal = new UILabel();
			topTotal.Text = "";
			topTotal.TextAlignment = UITextAlignment.Center;
			topTotal.TextColor = Constants.Color.EBDarkText;
			topTotal.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
			topTotal.Lines = 1;

			var topOdds = new UILabel();
			topOdds.Text = "";
			topOdds.TextAlignment = UITextAlignment.Center;
			topOdds.TextColor = Constants.Color.SAOCompareOdds;
			topOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			topOdds.Lines = 1;

			var topBet = new UIButton();
			topBet.Layer.CornerRadius = 3;
			topBet.Layer.MasksToBounds = true;
			topBet.BackgroundColor = Constants.Color.SAOLightGray;
			topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
			topBet.Layer.BorderWidth = 1;

			if (theseOdds != null)
			{
				if (top)
				{
					// The favourite side's line shows a minus: value 3.5 with the away team
					// favoured shows "-3.5" in the top cell, while the home cell shows "+3.5".
					if ("away".Equals(DataManager.Manager.getFavorite(theseOdds)))
					{
						topTotal.Text = "-" + theseOdds.value;
						// Both branches print the away price the same way; only the sign of the
						// point line depends on the favourite.
						topOdds.Text = theseOdds.away.Value > 0 ? "+" + theseOdds.away : theseOdds.away.ToString();
					}
					else
					{
						topTotal.Text = "+" + theseOdds.value;
						topOdds.Text = theseOdds.away.Value > 0 ? "+" + theseOdds.away : theseOdds.away.ToString();
					}
				}
				else
				{
					if ("home".Equals(DataManager.Manager.getFavorite(theseOdds)))
					{
						topTotal.Text = "-" + theseOdds.value;
						topOdds.Text = theseOdds.home.Value > 0 ? "+" + theseOdds.home : theseOdds.home.ToString();
					}
					else
					{
						topTotal.Text = "+" + theseOdds.value;
						topOdds.Text = theseOdds.home.Value > 0 ? "+" + theseOdds.home : theseOdds.home.ToString();
					}
					
				}


				//Top top top
				topTotal.Frame = new CGRect(2.5, 7, 40, 20);
				topOdds.Frame = new CGRect(2.5, 21, 40, 20);

				topBet.BackgroundColor = Constants.Color.SAOWinningBackground;
				topBet.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;

				topBet.TouchUpInside += (object sender, EventArgs e) =>
				{
					if (top)
					{
						openAffiliatePage(book.name.ToLower(), myOddsCompareGib, theseOdds, "away");
					}
					else
					{
						openAffiliatePage(book.name.ToLower(), myOddsCompareGib, theseOdds, "home");
					}

				};
			}

			// As in getTotalView, the 40-point box is framed whether or not odds were given.
			topBet.Frame = new CGRect(2.5, 3.5, 40, 40);


			containerView.AddSubviews(topBet, topTotal, topOdds);
			return containerView;
		}

		/// <summary>
		/// Builds the per-book odds grid for game lines. For each book in myBooks it looks up the
		/// book's entry in odds.comparison by lowercased name and appends one 44.5-point column to
		/// oddsScroll. Spread and total columns hold two cells, each with a line and a price;
		/// moneyline columns hold two priced buttons, or a single over price when golf data is
		/// given. Cells that DataManager rates as best across books get the winning colours, and
		/// the three content sizes are set from the columns drawn.
		/// </summary>
		private void setupOdds(SAOOdds odds, string type = "total", SAOGolfOddsObject golf = null)
		{
			// Vertical base for both cell rows: top cells at 5 − 1.5 = 3.5 and bottom cells at 5 +
			// 42 = 47.
			int topPlacement = 5;

			// Tracks the right edge of the drawn columns. currentOddWidth only grows, so it ends
			// as columns × 44.5; 4 books give 178 points.
			float widthOdds = 0;
			float currentOddWidth = 0;
			foreach (var book in myBooks.ToList())
			{
				// Reset for each book, so a book missing from comparison gets an empty grey column
				// instead of the previous book's odds.
				SAOOdds theseOdds = null;
				if (type.Equals("spread"))
				{
					if (odds?.comparison != null)
					{
						// TryGetValue leaves theseOdds null when the book has no entry; the column
						// is still drawn so it stays under its icon.
						odds?.comparison.TryGetValue(book.name.ToLower(), out theseOdds);
					}


					var topTotal = new UILabel();
					topTotal.Text = "";
					topTotal.TextAlignment = UITextAlignment.Center;
					topTotal.TextColor = Constants.Color.EBDarkText;
					topTotal.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					topTotal.Lines = 1;

					var topOdds = new UILabel();
					topOdds.Text = "";
					topOdds.TextAlignment = UITextAlignment.Center;
					topOdds.TextColor = Constants.Color.SAOCompareOdds;
					topOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
					topOdds.Lines = 1;

					var bottomTotal = new UILabel();
					bottomTotal.Text = "";
					bottomTotal.TextAlignment = UITextAlignment.Center;
					bottomTotal.TextColor = Constants.Color.EBDarkText;
					bottomTotal.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					bottomTotal.Lines = 1;

					var bottomOdds = new UILabel();
					bottomOdds.Text = "";
					bottomOdds.TextAlignment = UITextAlignment.Center;
					bottomOdds.TextColor = Constants.Color.SAOCompareOdds;
					bottomOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
					bottomOdds.Lines = 1;


					var topBet = new UIButton();
					topBet.Layer.CornerRadius = 3;
					topBet.Layer.MasksToBounds = true;
					topBet.BackgroundColor = Constants.Color.SAOLightGray;
					topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					topBet.Layer.BorderWidth = 1;

					var bottomBet = new UIButton();
					bottomBet.Layer.CornerRadius = 3;
					bottomBet.Layer.MasksToBounds = true;
					bottomBet.BackgroundColor = Constants.Color.SAOLightGray;
					bottomBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					bottomBet.Layer.BorderWidth = 1;


					// Cells are added before their content is set; empty ones keep zero-size label
					// frames, so only the grey boxes show.
					oddsScroll.AddSubviews(topBet, bottomBet, topTotal, topOdds, bottomTotal, bottomOdds);


					if (theseOdds != null)
					{
						// The favourite side's line shows the minus: with the away team favoured,
						// the top cell shows "-value" and the bottom "+value"; otherwise the signs
						// swap.
						if ("away".Equals(DataManager.Manager.getFavorite(theseOdds)))
						{
							topTotal.Text = "-" + theseOdds.value;
							topOdds.Text = theseOdds.away.Value > 0 ? "+" + theseOdds.away : theseOdds.away.ToString();
							bottomTotal.Text = "+" + theseOdds.value;
							bottomOdds.Text = theseOdds.home.Value > 0 ? "+" + theseOdds.home : theseOdds.home.ToString();
						}
						else
						{
							topTotal.Text = "+" + theseOdds.value;
							topOdds.Text = theseOdds.away.Value > 0 ? "+" + theseOdds.away : theseOdds.away.ToString();
							bottomTotal.Text = "-" + theseOdds.value;
							bottomOdds.Text = theseOdds.home.Value > 0 ? "+" + theseOdds.home : theseOdds.home.ToString();
						}


						//Top top top
						topTotal.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 2, 40, 20);
						topOdds.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 16, 40, 20);
						bottomTotal.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 45.5, 40, 20);
						bottomOdds.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 59.5, 40, 20);

						// isBestSpread is called once per side; the bottom cell's call passes an
						// extra true argument.
						if (!DataManager.Manager.isBestSpread(odds.comparison, theseOdds))
						{
							topBet.BackgroundColor = Constants.Color.SAOLightGray;
							topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;                           
						}
						else
						{
							topBet.BackgroundColor = Constants.Color.SAOWinningBackground;
							topBet.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						}

						if (!DataManager.Manager.isBestSpread(odds.comparison, theseOdds, true))
						{
							bottomBet.BackgroundColor = Constants.Color.SAOLightGray;
							bottomBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
						}
						else
						{
							bottomBet.BackgroundColor = Constants.Color.SAOWinningBackground;
							bottomBet.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						}

						topBet.TouchUpInside += (object sender, EventArgs e) =>
						{
							openAffiliatePage(book.name.ToLower(), myOddsCompareGib, theseOdds, "away");

						};
						bottomBet.TouchUpInside += (object sender, EventArgs e) =>
						{
							openAffiliatePage(book.name.ToLower(), myOddsCompareGib, theseOdds, "home");

						};
					}

					topBet.Frame = new CGRect(currentOddWidth + 2.5, topPlacement - 1.5, 40, 40);
					bottomBet.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 42, 40, 40);


					currentOddWidth += 44.5f;
					if (currentOddWidth > widthOdds)
					{
						widthOdds = currentOddWidth; 
					}
				}
				else if (type.Contains("total"))
				{
					// Matching uses Contains, so any type containing "total" takes this layout;
					// spread is tested first with an exact match.
					if (odds?.comparison != null)
					{
						odds?.comparison.TryGetValue(book.name.ToLower(), out theseOdds);
					}

					var topTotal = new UILabel();
					topTotal.Text = "";
					topTotal.TextAlignment = UITextAlignment.Center;
					topTotal.TextColor = Constants.Color.EBDarkText;
					topTotal.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					topTotal.Lines = 1;

					var topOdds = new UILabel();
					topOdds.Text = "";
					topOdds.TextAlignment = UITextAlignment.Center;
					topOdds.TextColor = Constants.Color.SAOCompareOdds;
					topOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
					topOdds.Lines = 1;

					var bottomTotal = new UILabel();
					bottomTotal.Text = "";
					bottomTotal.TextAlignment = UITextAlignment.Center;
					bottomTotal.TextColor = Constants.Color.EBDarkText;
					bottomTotal.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					bottomTotal.Lines = 1;

					var bottomOdds = new UILabel();
					bottomOdds.Text = "";
					bottomOdds.TextAlignment = UITextAlignment.Center;
					bottomOdds.TextColor = Constants.Color.SAOCompareOdds;
					bottomOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
					bottomOdds.Lines = 1;


					var topBet = new UIButton();
					topBet.Layer.CornerRadius = 3;
					topBet.Layer.MasksToBounds = true;
					topBet.BackgroundColor = Constants.Color.SAOLightGray;
					topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					topBet.Layer.BorderWidth = 1;

					var bottomBet = new UIButton();
					bottomBet.Layer.CornerRadius = 3;
					bottomBet.Layer.MasksToBounds = true;
					bottomBet.BackgroundColor = Constants.Color.SAOLightGray;
					bottomBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					bottomBet.Layer.BorderWidth = 1;


					oddsScroll.AddSubviews(topBet, bottomBet, topTotal, topOdds, bottomTotal, bottomOdds);


					if (theseOdds != null)
					{
						// The over goes in the top cell and the under in the bottom cell, and both
						// share the same line value.
						topTotal.Text = "o" + theseOdds.value;
						topOdds.Text = theseOdds.over > 0 ? "+" + theseOdds.over : theseOdds.over.ToString();
						bottomTotal.Text = "u" + theseOdds.value;
						bottomOdds.Text = theseOdds.under > 0 ? "+" + theseOdds.under : theseOdds.under.ToString();


						//Top top top
						topTotal.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 2, 40, 20);
						topOdds.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 16, 40, 20);
						bottomTotal.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 45.5, 40, 20);
						bottomOdds.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 59.5, 40, 20);

						// The over cell uses the two-argument isBestTotal; the under cell passes
						// false as a third argument.
						if (!DataManager.Manager.isBestTotal(odds?.comparison, theseOdds))
						{
							topBet.BackgroundColor = Constants.Color.SAOLightGray;
							topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
						}
						else
						{
							topBet.BackgroundColor = Constants.Color.SAOWinningBackground;
							topBet.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						}

						if (!DataManager.Manager.isBestTotal(odds?.comparison, theseOdds, false))
						{
							bottomBet.BackgroundColor = Constants.Color.SAOLightGray;
							bottomBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
						}
						else
						{
							bottomBet.BackgroundColor = Constants.Color.SAOWinningBackground;
							bottomBet.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						}

						//Setup Button
						topBet.TouchUpInside += (object sender, EventArgs e) =>
						{
							openAffiliatePage(book.name.ToLower(), myOddsCompareGib, theseOdds, "over");

						};
						bottomBet.TouchUpInside += (object sender, EventArgs e) =>
						{
							openAffiliatePage(book.name.ToLower(), myOddsCompareGib, theseOdds, "under");

						};
					}

					topBet.Frame = new CGRect(currentOddWidth + 2.5, topPlacement - 1.5, 40, 40);
					bottomBet.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 42, 40, 40);


					currentOddWidth += 44.5f;
					if (currentOddWidth > widthOdds)
					{
						widthOdds = currentOddWidth;
					}
				}
				else if (type.Equals("moneyline"))
				{
					if (odds?.comparison != null)
					{
						odds?.comparison.TryGetValue(book.name.ToLower(), out theseOdds);
					}



					var topBet = new UIButton();
					topBet.SetTitle("", UIControlState.Normal);
					topBet.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
					topBet.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
					topBet.TitleLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					topBet.Layer.CornerRadius = 3;
					topBet.Layer.MasksToBounds = true;
					topBet.BackgroundColor = Constants.Color.SAOLightGray;
					topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					topBet.Layer.BorderWidth = 1;

					var bottomBet = new UIButton();
					bottomBet.SetTitle("", UIControlState.Normal);
					bottomBet.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
					bottomBet.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
					bottomBet.TitleLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					bottomBet.Layer.CornerRadius = 3;
					bottomBet.Layer.MasksToBounds = true;
					bottomBet.BackgroundColor = Constants.Color.SAOLightGray;
					bottomBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					bottomBet.Layer.BorderWidth = 1;

					if (theseOdds != null)
					{
						// Golf outrights show a single price, taken from over, in the top cell and
						// leave the bottom button blank.
						if (golf != null)
						{
							//Golf Bet
							if (theseOdds.over > 0)
							{
								topBet.SetTitle("+" + theseOdds.over, UIControlState.Normal);
							}
							else
							{
								topBet.SetTitle(theseOdds.over.ToString(), UIControlState.Normal);
							}
							bottomBet.SetTitle("", UIControlState.Normal);
							//available
							if (theseOdds.available == false)
							{
								//Not available
								topBet.SetTitleColor(Constants.Color.SAOMediumGray, UIControlState.Normal);
							}
						}
						else
						{
							if (theseOdds.away > 0)
							{
								topBet.SetTitle("+" + theseOdds.away, UIControlState.Normal);
							}
							else
							{
								topBet.SetTitle(theseOdds.away.ToString(), UIControlState.Normal);
							}

							if (theseOdds.home > 0)
							{
								bottomBet.SetTitle("+" + theseOdds.home, UIControlState.Normal);
							}
							else
							{
								bottomBet.SetTitle(theseOdds.home.ToString(), UIControlState.Normal);
							}
						}							

						// Golf cells are rated with isBestFuturesOdds, other moneylines with
						// isBestMoneyline.
						bool setColor = false;
						if (golf != null)
						{
							setColor = DataManager.Manager.isBestFuturesOdds(odds?.comparison, theseOdds);
                        }
						else
						{

							setColor = DataManager.Manager.isBestMoneyline(odds?.comparison, theseOdds);
						}

						if (!setColor)
						{
							topBet.BackgroundColor = Constants.Color.SAOLightGray;
							topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
						}
						else
						{
							topBet.BackgroundColor = Constants.Color.SAOWinningBackground;
							topBet.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						}
						// Only two-sided lines rate the bottom cell; in golf it stays grey.
						if (golf == null)
						{
							
							if (!DataManager.Manager.isBestMoneyline(odds?.comparison, theseOdds, true))
							{
								bottomBet.BackgroundColor = Constants.Color.SAOLightGray;
								bottomBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
							}
							else
							{
								bottomBet.BackgroundColor = Constants.Color.SAOWinningBackground;
								bottomBet.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
							}
						}

						topBet.TouchUpInside += (object sender, EventArgs e) =>
						{
							// Golf taps open the over side; two-sided moneylines open away from
							// the top cell and home from the bottom.
							if (golf != null)
							{
								openAffiliatePage(book.name.ToLower(), myOddsCompareGib, theseOdds, "over");
							}
							else
							{
								openAffiliatePage(book.name.ToLower(), myOddsCompareGib, theseOdds, "away");
							}

						};
						bottomBet.TouchUpInside += (object sender, EventArgs e) =>
						{
							openAffiliatePage(book.name.ToLower(), myOddsCompareGib, theseOdds, "home");
						};
					}

					oddsScroll.AddSubviews(bottomBet, topBet);

					topBet.Frame = new CGRect(currentOddWidth + 2.5, topPlacement - 1.5, 40, 40);
					bottomBet.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 42, 40, 40);


					currentOddWidth += 44.5f;
					if (currentOddWidth > widthOdds)
					{
						widthOdds = currentOddWidth;
					}
				}
				
			};

			// The bet column keeps a fixed width, and the odds area and icon header share
			// widthOdds, so their horizontal scroll ranges match.
			betScroll.ContentSize = new CGSize(betWidth, betHeight);
			oddsScroll.ContentSize = new CGSize(widthOdds, betHeight);
			sitesScroll.ContentSize = new CGSize(widthOdds, 45);

		}

		/// <summary>
		/// Futures version of the grid, used by getFuturesOddsCompare. For total-style types each
		/// book gets an over cell and an under cell; for moneyline each book gets one price cell
		/// taken from over. Besides the green best-price style, a cell can get a gold style from a
		/// second DataManager query that also takes the book's name. Taps go to a new
		/// SAOOddsCompareWidgetView's openAffiliatePage and pass the book name as given, not
		/// lowercased.
		/// </summary>
		private void setupFuturesOdds(SAOOdds odds, string type = "total")
		{
			int topPlacement = 5;

			float widthOdds = 0;
			float currentOddWidth = 0;
			// Same per-book loop as the game-line grid, keyed by the lowercased book name in
			// odds.comparison.
			foreach (var book in myBooks.ToList())
			{
				SAOOdds theseOdds = null;
				if (type.Contains("total"))
				{
					if (odds?.comparison != null)
					{
						odds?.comparison.TryGetValue(book.name.ToLower(), out theseOdds);
					}

					var topTotal = new UILabel();
					topTotal.Text = "";
					topTotal.TextAlignment = UITextAlignment.Center;
					topTotal.TextColor = Constants.Color.EBDarkText;
					topTotal.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					topTotal.Lines = 1;

					var topOdds = new UILabel();
					topOdds.Text = "";
					topOdds.TextAlignment = UITextAlignment.Center;
					topOdds.TextColor = Constants.Color.SAOCompareOdds;
					topOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
					topOdds.Lines = 1;

					var bottomTotal = new UILabel();
					bottomTotal.Text = "";
					bottomTotal.TextAlignment = UITextAlignment.Center;
					bottomTotal.TextColor = Constants.Color.EBDarkText;
					bottomTotal.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					bottomTotal.Lines = 1;

					var bottomOdds = new UILabel();
					bottomOdds.Text = "";
					bottomOdds.TextAlignment = UITextAlignment.Center;
					bottomOdds.TextColor = Constants.Color.SAOCompareOdds;
					bottomOdds.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
					bottomOdds.Lines = 1;


					var topBet = new UIButton();
					topBet.Layer.CornerRadius = 3;
					topBet.Layer.MasksToBounds = true;
					topBet.BackgroundColor = Constants.Color.SAOLightGray;
					topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					topBet.Layer.BorderWidth = 1;

					var bottomBet = new UIButton();
					bottomBet.Layer.CornerRadius = 3;
					bottomBet.Layer.MasksToBounds = true;
					bottomBet.BackgroundColor = Constants.Color.SAOLightGray;
					bottomBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					bottomBet.Layer.BorderWidth = 1;


					// Cells are added before their content is set, so a book with no entry still
					// shows two empty grey boxes.
					oddsScroll.AddSubviews(topBet, bottomBet, topTotal, topOdds, bottomTotal, bottomOdds);


					if (theseOdds != null)
					{
						// For example, value 10.5 with over −120 and under 100 shows "o10.5" /
						// "-120" on top and "u10.5" / "+100" below.
						topTotal.Text = "o" + theseOdds.value;
						topOdds.Text = theseOdds.over > 0 ? "+" + theseOdds.over : theseOdds.over.ToString();
						bottomTotal.Text = "u" + theseOdds.value;
						bottomOdds.Text = theseOdds.under > 0 ? "+" + theseOdds.under : theseOdds.under.ToString();


						//Top top top
						topTotal.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 2, 40, 20);
						topOdds.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 16, 40, 20);
						bottomTotal.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 45.5, 40, 20);
						bottomOdds.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 59.5, 40, 20);

						// Colours are tried in order: green when isBestTotal rates this cell best,
						// else gold when the call that also takes the book name and a true flag
						// says so, else grey.
						if (!DataManager.Manager.isBestTotal(odds?.comparison, theseOdds))
						{
							if (DataManager.Manager.isBestTotal(odds?.comparison, theseOdds, true, book.name, true))
							{
								topBet.BackgroundColor = Constants.Color.SAOGoldBG;
								topBet.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
							}
							else
							{
								topBet.BackgroundColor = Constants.Color.SAOLightGray;
								topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
							}
							
						}
						else
						{
							topBet.BackgroundColor = Constants.Color.SAOWinningBackground;
							topBet.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						}

						// The under cell follows the same green, gold, grey order, with false as
						// the third argument.
						if (!DataManager.Manager.isBestTotal(odds?.comparison, theseOdds,false))
						{
							if (DataManager.Manager.isBestTotal(odds?.comparison, theseOdds, false, book.name, true))
							{
								bottomBet.BackgroundColor = Constants.Color.SAOGoldBG;
								bottomBet.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
							}
							else
							{
								bottomBet.BackgroundColor = Constants.Color.SAOLightGray;
								bottomBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
							}
							
						}
						else
						{
							bottomBet.BackgroundColor = Constants.Color.SAOWinningBackground;
							bottomBet.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						}

						//Setup Button
						topBet.TouchUpInside += (object sender, EventArgs e) =>
						{
							// Each tap creates a new SAOOddsCompareWidgetView and calls its
							// openAffiliatePage with this card's gib dictionary, the odds and the
							// over side.
							var c = new SAOOddsCompareWidgetView();
							c.openAffiliatePage(book.name, myOddsCompareGib, theseOdds, "over");
						};
						bottomBet.TouchUpInside += (object sender, EventArgs e) =>
						{
							var c = new SAOOddsCompareWidgetView();
							c.openAffiliatePage(book.name, myOddsCompareGib, theseOdds, "under");
						};
					}

					// Button frames are set for empty columns too, so every book keeps its grey
					// boxes.
					topBet.Frame = new CGRect(currentOddWidth + 2.5, topPlacement - 1.5, 40, 40);
					bottomBet.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 42, 40, 40);


					// Moves to the next column; the step is the same 44.5 points as the icon
					// strip.
					currentOddWidth += 44.5f;
					if (currentOddWidth > widthOdds)
					{
						widthOdds = currentOddWidth;
					}
				}
				else if (type.Equals("moneyline"))
				{
					if (odds?.comparison != null)
					{
						odds?.comparison.TryGetValue(book.name.ToLower(), out theseOdds);
					}



					var topBet = new UIButton();
					topBet.SetTitle("", UIControlState.Normal);
					topBet.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
					topBet.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
					topBet.TitleLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					topBet.Layer.CornerRadius = 3;
					topBet.Layer.MasksToBounds = true;
					topBet.BackgroundColor = Constants.Color.SAOLightGray;
					topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					topBet.Layer.BorderWidth = 1;

					var bottomBet = new UIButton();
					bottomBet.SetTitle("", UIControlState.Normal);
					bottomBet.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
					bottomBet.SetTitleColor(Constants.Color.EBDarkText, UIControlState.Normal);
					bottomBet.TitleLabel.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Semibold);
					bottomBet.Layer.CornerRadius = 3;
					bottomBet.Layer.MasksToBounds = true;
					bottomBet.BackgroundColor = Constants.Color.SAOLightGray;
					bottomBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
					bottomBet.Layer.BorderWidth = 1;

					if (theseOdds != null)
					{
						// Futures moneylines carry their single price in over, so 2500 shows as
						// "+2500".
						if (theseOdds.over > 0)
						{
							topBet.SetTitle("+" + theseOdds.over, UIControlState.Normal);
						}
						else
						{
							topBet.SetTitle(theseOdds.over.ToString(), UIControlState.Normal);
						}
						// The bottom button gets no title and no tap handler. At Y 47 it lies
						// below the 47.5-point moneyline row, outside the visible height.
						bottomBet.SetTitle("", UIControlState.Normal);
						//available
						if (theseOdds.available == false)
						{
							//Not available
							topBet.SetTitleColor(Constants.Color.SAOMediumGray, UIControlState.Normal);
						}

						// Same green, gold, grey order as the total cells, using
						// isBestFuturesOdds.
						if (!DataManager.Manager.isBestFuturesOdds(odds?.comparison, theseOdds))
						{
							if (DataManager.Manager.isBestFuturesOdds(odds?.comparison, theseOdds, book.name, true))
							{
								topBet.BackgroundColor = Constants.Color.SAOGoldBG;
								topBet.Layer.BorderColor = Constants.Color.SAOGoldBorder.CGColor;
							}
							else
							{
								topBet.BackgroundColor = Constants.Color.SAOLightGray;
								topBet.Layer.BorderColor = Constants.Color.SAOGrayBorder.CGColor;
							}

						}
						else
						{
							topBet.BackgroundColor = Constants.Color.SAOWinningBackground;
							topBet.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
						}

						topBet.TouchUpInside += (object sender, EventArgs e) =>
						{
							var c = new SAOOddsCompareWidgetView();
							c.openAffiliatePage(book.name, myOddsCompareGib, theseOdds, "over");
						};
					}

					oddsScroll.AddSubviews(bottomBet, topBet);

					topBet.Frame = new CGRect(currentOddWidth + 2.5, topPlacement - 1.5, 40, 40);
					bottomBet.Frame = new CGRect(currentOddWidth + 2.5, topPlacement + 42, 40, 40);


					currentOddWidth += 44.5f;
					if (currentOddWidth > widthOdds)
					{
						widthOdds = currentOddWidth;
					}
				}

			};

			// With 6 books the odds area and icon header are 6 × 44.5 = 267 points wide, so in a
			// 175-point view the last columns are reached by scrolling.
			betScroll.ContentSize = new CGSize(betWidth, betHeight);
			oddsScroll.ContentSize = new CGSize(widthOdds, betHeight);
			sitesScroll.ContentSize = new CGSize(widthOdds, 45);

		}

		/// <summary>
		/// Fills the left column with a two-team block: logos or coloured shapes, names, records
		/// and the start time, inside a 92.5-point column. The away team takes the upper half and
		/// the home team the lower half, starting 56 points down.
		/// </summary>
		private void setupTeams(SAOGame game)
		{
			foreach (var oldTeam in betScroll.Subviews)
			{
				oldTeam.RemoveFromSuperview();
			}

			//Points
			CGPoint pt1_1 = new CGPoint(0, 0);
			CGPoint pt2_1 = new CGPoint(16, 0);
			CGPoint pt3_1 = new CGPoint(8, 20);
			CGPoint pt4_1 = new CGPoint(0, 20);
			CGPoint pt2_2 = new CGPoint(18, 0);
			CGPoint pt3_2 = new CGPoint(24, 0);
			CGPoint pt3_3 = new CGPoint(16, 20);
			CGPoint pt4_3 = new CGPoint(10, 20);
			int quarterPlacement = 5;

			var topLine = new UIView();
			topLine.BackgroundColor = Constants.Color.SAOTableBG;

			CustomShapeView shapeView7 = new CustomShapeView(pt1_1, pt2_1, pt3_1, pt4_1, Constants.Color.SAOTeam1, false);
			CustomShapeView shapeView2 = new CustomShapeView(pt2_2, pt3_2, pt3_3, pt4_3, Constants.Color.SAOTeam1Secondary, true);
			CustomShapeView shapeView3 = new CustomShapeView(pt1_1, pt2_1, pt3_1, pt4_1, Constants.Color.SAOTeam2, false);
			CustomShapeView shapeView4 = new CustomShapeView(pt2_2, pt3_2, pt3_3, pt4_3, Constants.Color.SAOTeam2Secondary, true);

			//Team1
			var awayTeam = new UILabel();
			awayTeam.Text = "";
			awayTeam.TextAlignment = UITextAlignment.Left;
			awayTeam.TextColor = Constants.Color.EBDarkText;
			awayTeam.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			awayTeam.Lines = 1;

			var awayRecord = new UILabel();
			awayRecord.Text = "";
			awayRecord.TextAlignment = UITextAlignment.Left;
			awayRecord.TextColor = Constants.Color.EBDarkText;
			awayRecord.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			awayRecord.Lines = 1;

			var awayScore = new UILabel();
			awayScore.Text = "";
			awayScore.TextAlignment = UITextAlignment.Left;
			awayScore.TextColor =  Constants.Color.EBDarkText;
			awayScore.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
			awayScore.Lines = 1;

			var awayRankings = new UILabel();
			awayRankings.Text = "";
			awayRankings.TextAlignment = UITextAlignment.Left;
			awayRankings.TextColor = Constants.Color.EBDarkText;
			awayRankings.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
			awayRankings.Lines = 1;

			var awayScoreSmall = new UILabel();
			awayScoreSmall.Text = "";
			awayScoreSmall.TextAlignment = UITextAlignment.Left;
			awayScoreSmall.TextColor = Constants.Color.SAOLosingScore;
			awayScoreSmall.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Bold);
			awayScoreSmall.Lines = 1;

			//Image
			var away_logo = new UIImageView();
			// When both teams have logos, the logo shows and the shapes are hidden. When only this
			// team has one, its logo is hidden and the shapes are shown in the team's colours,
			// falling back to the default team colours.
			if (game?.away?.logo != null)
			{
				if (game?.home?.logo != null)
				{
					away_logo.Hidden = false;
					shapeView7.Hidden = true;
					shapeView2.Hidden = true;
				}
				else
				{
					away_logo.Hidden = true;
					shapeView7.Hidden = false;
					shapeView2.Hidden = false;
					UIColor primary = Constants.Color.SAOTeam1;
					UIColor secondary = Constants.Color.SAOTeam1Secondary;
					if (game?.away?.colors?.primary != null)
					{
						primary = UIColor.Clear.FromHexString(game?.away?.colors?.primary);
					}
					if (game?.away?.colors?.secondary != null)
					{
						secondary = UIColor.Clear.FromHexString(game?.away?.colors?.secondary);
					}

					shapeView7.setColor(primary);
					shapeView2.setColor(secondary);
				}
			}
			// Cached logo by URL if one exists; otherwise a blank image is set and the image
			// manager fills it from a worker task.
			var myAwayTeamImages = SAOImageManager.Instance.allTeamImages.ToList().Where(arg => arg.teamurl.Equals(game.away.logo)).ToList();
			if (myAwayTeamImages.Count > 0)
			{
				away_logo.Image = myAwayTeamImages[0].image;
			}
			else
			{
				away_logo.Image = new UIImage();
				Task.Run(() =>
				{
					SAOImageManager.Instance.getTeamData(game.away.logo, away_logo);
				});

			}
			away_logo.Frame = new CGRect(5, quarterPlacement + 5, 20, 20);

			// For CFB and NCAAB the city is shown instead of the mascot, and a null city shows as
			// empty.
			if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
			{
				awayTeam.Text = game?.away?.city == null ? "" : game?.away?.city;
			}
			else
			{
				awayTeam.Text = game?.away?.mascot;
			}

			awayRecord.Text = game?.away?.record;
			// A negative score prints as a dash.
			awayScore.Text = game?.away_score < 0 ? "-" : game?.away_score.ToString();

			awayTeam.Frame = new CGRect(32, quarterPlacement, Constants.Dimensions.secPassButtonWidth, 15);
			awayRecord.Frame = new CGRect(32, quarterPlacement + 14, 110, 15);
			awayScoreSmall.Frame = new CGRect(5, quarterPlacement + 29, 150, 25);
			awayScore.Frame = new CGRect(65, quarterPlacement + 48, 75, 25);


			//Team2
			var homeTeam = new UILabel();
			homeTeam.Text = "";
			homeTeam.TextAlignment = UITextAlignment.Left;
			homeTeam.TextColor = Constants.Color.EBDarkText;
			homeTeam.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			homeTeam.Lines = 1;

			var homeRecord = new UILabel();
			homeRecord.Text = "";
			homeRecord.TextAlignment = UITextAlignment.Left;
			homeRecord.TextColor = Constants.Color.EBDarkText;
			homeRecord.Font = UIFont.SystemFontOfSize(10, UIFontWeight.Regular);
			homeRecord.Lines = 1;

			var homeScore = new UILabel();
			homeScore.Text = "";
			homeScore.TextAlignment = UITextAlignment.Left;
			homeScore.TextColor =  Constants.Color.EBDarkText;
			homeScore.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
			homeScore.Lines = 1;

			var homeRankings = new UILabel();
			homeRankings.Text = "";
			homeRankings.TextAlignment = UITextAlignment.Left;
			homeRankings.TextColor = Constants.Color.EBDarkText;
			homeRankings.Font = UIFont.SystemFontOfSize(13, UIFontWeight.Bold);
			homeRankings.Lines = 1;

			//Image
			var home_logo = new UIImageView();
			if (game?.home?.logo != null)
			{
				if (game?.away?.logo != null)
				{
					home_logo.Hidden = false;
					shapeView3.Hidden = true;
					shapeView4.Hidden = true;
				}
				else
				{
					home_logo.Hidden = true;
					shapeView3.Hidden = false;
					shapeView4.Hidden = false;
					UIColor primary = Constants.Color.SAOTeam1;
					UIColor secondary = Constants.Color.SAOTeam1Secondary;
					if (game?.home?.colors?.primary != null)
					{
						primary = UIColor.Clear.FromHexString(game?.home?.colors?.primary);
					}
					if (game?.home?.colors?.secondary != null)
					{
						secondary = UIColor.Clear.FromHexString(game?.home?.colors?.secondary);
					}					
					shapeView3.setColor(primary);
					shapeView4.setColor(secondary);
				}
			}
				
			var myHomeTeamImages = SAOImageManager.Instance.allTeamImages.ToList().Where(arg => arg.teamurl.Equals(game.home.logo)).ToList();
			if (myHomeTeamImages.Count > 0)
			{
				home_logo.Image = myHomeTeamImages[0].image;
			}
			else
			{
				home_logo.Image = new UIImage();
				Task.Run(() =>
				{
					SAOImageManager.Instance.getTeamData(game.home.logo, home_logo);
				});
			}
			home_logo.Frame = new CGRect(5, quarterPlacement + 56, 20, 20);

			// Later assignments replace earlier ones: the sport check below overwrites these
			// hashtags, and the score and frame lines further down overwrite values set above.
			awayTeam.Text = game.away.hashtag;
			homeTeam.Text = game.home.hashtag;

			if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
			{
				homeTeam.Text = game?.home?.city == null ? "" : game?.home?.city;
			}
			else
			{
				homeTeam.Text = game?.home?.mascot;
			}
			homeRecord.Text = game?.home?.record;
			homeScore.Text = game?.home_score < 0 ? "-" : game?.home_score.ToString();


			//Time
			var time = AppHelper.UnixTimeStampToDateTime(game.date);
			awayScoreSmall.Text = time.ToString("MM/dd h:mm tt");

			awayScore.Text = game.away_score.ToString();
			homeScore.Text = game.home_score.ToString();

			shapeView7.Frame = new CGRect(0,  quarterPlacement + 5, 25, 20);
			shapeView2.Frame = new CGRect(0, quarterPlacement + 5, 25, 20);
			away_logo.Frame = new CGRect(5, quarterPlacement + 5, 20, 20);
			awayTeam.Frame = new CGRect(32, quarterPlacement, Constants.Dimensions.secPassButtonWidth, 15);
			awayScore.Frame = new CGRect(Constants.Dimensions.secPassButtonWidth - 30, quarterPlacement + 20, 30, 25);
			awayRankings.Frame = new CGRect(Constants.Dimensions.secPassButtonWidth - 40, quarterPlacement, 39, 25);
			awayRecord.Frame = new CGRect(32, quarterPlacement + 14, 110, 15);
			awayScoreSmall.Frame = new CGRect(5, quarterPlacement + 29, 150, 25);

			shapeView3.Frame = new CGRect(0, quarterPlacement + 56, 25, 20);
			shapeView4.Frame = new CGRect(0, quarterPlacement + 56, 25, 20);
			home_logo.Frame = new CGRect(5, quarterPlacement + 56, 20, 20);
			homeTeam.Frame = new CGRect(32, quarterPlacement + 52, Constants.Dimensions.secPassButtonWidth, 15);
			homeScore.Frame = new CGRect(Constants.Dimensions.secPassButtonWidth - 30, quarterPlacement + 44, 30, 25);
			homeRankings.Frame = new CGRect(Constants.Dimensions.secPassButtonWidth - 40, quarterPlacement + 52, 39, 25);
			homeRecord.Frame = new CGRect(32, quarterPlacement + 65, 110, 15);


			//Turning off scores, as they're not being updated right
			awayScore.Hidden = true;
			homeScore.Hidden = true;


			//Setup Info		
			betScroll.AddSubviews(awayScoreSmall, shapeView7, shapeView2, shapeView3, shapeView4, away_logo, home_logo, awayTeam, awayRecord, homeTeam, homeRecord);

			// The column's content width is the shared button-width constant, and the odds area's
			// content height is set to 92.5 while its current width is kept.
			betScroll.ContentSize = new CGSize(Constants.Dimensions.secPassButtonWidth, 92.5);

			oddsScroll.ContentSize = new CGSize(oddsScroll.ContentSize.Width, 92.5);


		}

		//UI Setup
		private void setupView(float width, float height)
		{
			// Saved for hideScreen. The layout is a full-size translucent backdrop, a 250-point
			// white panel pinned to the bottom with only its top corners rounded, and contentView
			// inside the panel for the widget body.
			my_width = width;
			my_height = height;

			view.BackgroundColor = UIColor.Clear;
			view.Frame = new CGRect(0, 0, width, height);

			var blurLayer = new UIView();
			// FromRGBA takes byte values, so alpha 100 of 255 gives a partly see-through black
			// dimming layer.
			blurLayer.BackgroundColor = UIColor.FromRGBA(0, 0, 0, 100);
			blurLayer.Frame = new CGRect(0, 0, width, height);

			view.AddSubview(blurLayer);

			lowerView.BackgroundColor = UIColor.White;
			// The panel's top is height − 250; on an 812-point screen that is Y 562.
			lowerView.Frame = new CGRect(0, height - 250, width, 250);
			view.AddSubview(lowerView);


			
			down_arrow.BackgroundColor = UIColor.White;
			//Rounded
			down_arrow.Layer.CornerRadius = 2.5f;
			down_arrow.ClipsToBounds = true;



			lowerView.Layer.CornerRadius = 10;
			// MaskedCorners rounds only the two top corners, so the panel meets the bottom of the
			// screen with square corners.
			lowerView.Layer.MaskedCorners = CACornerMask.MinXMinYCorner
												 | CACornerMask.MaxXMinYCorner;
			lowerView.ClipsToBounds = true;

			contentView.Frame = new CGRect(0, 0, width, 250);
			contentView.Layer.CornerRadius = 10;
			contentView.Layer.MaskedCorners = CACornerMask.MinXMinYCorner
											| CACornerMask.MaxXMinYCorner;
			// contentView clips to its own rounded top corners, so the widget body keeps that
			// shape when lowerView stops clipping.
			contentView.ClipsToBounds = true;

			lowerView.AddSubviews(down_arrow, contentView);
			// lowerView stops clipping after setup so that the grab bar at Y −8 can draw above the
			// panel.
			lowerView.ClipsToBounds = false;

			var hideButton = new UIButton();
			// The invisible hide button covers the backdrop and the panel's top 40 points: height
			// = panel Y + 40, e.g. 562 + 40 = 602. It is added after lowerView, so it also catches
			// taps on that top strip.
			hideButton.Frame = new CGRect(0, 0, width, lowerView.Frame.Y + 40);
			view.AddSubview(hideButton);

			hideButton.TouchUpInside += (object sender, EventArgs e) =>
			{
				hideScreen();
			};

			// A centred 30 × 5 bar, 8 points above the panel's top edge.
			down_arrow.Frame = new CGRect(lowerView.Frame.Size.Width / 2 - 15, -8, 30, 5);
			
			// A downward swipe anywhere on the view dismisses it the same way a tap above the
			// panel does.
			UISwipeGestureRecognizer Swipe = new UISwipeGestureRecognizer(swiped);
			Swipe.Direction = UISwipeGestureRecognizerDirection.Down;
			view.AddGestureRecognizer(Swipe);

		}

		/// <summary>
		/// Slides the view down to the bottom of the main screen over 0.25 seconds, then hides it
		/// and moves its frame back to the origin. A caller can show it again just by clearing
		/// Hidden, without setting the frame.
		/// </summary>
		private void hideScreen()
		{
			var screenBounds = UIScreen.MainScreen.Bounds;
			UIView.Animate(.25, 0.0, UIViewAnimationOptions.CurveEaseInOut, () =>
			{
				view.Frame = new CGRect(0, screenBounds.Height, my_width, my_height);
			},
				() =>
				{
					view.Hidden = true;
					view.Frame = new CGRect(0, 0, this.my_width, this.my_height);
				}
			);
		}

		/// <summary>
		/// Target of the swipe recognizer; the gesture argument is ignored.
		/// </summary>
		public void swiped(UIGestureRecognizer gesture)
		{
			hideScreen();
		}

		/// <summary>
		/// Opens an outside link for a tap only when the user's saved state allows it. It reads
		/// "STATE" from settings, looks that key up in oddsCompareGib and goes on only if the entry
		/// exists and is active. With both odds and side it asks DataManager for a switchboard link
		/// for that bet; otherwise it opens the book's affiliate link. If any piece is missing or
		/// the link is empty, it returns without doing anything.
		/// </summary>
		public void openAffiliatePage(string bookname, Dictionary<string, SAOGibObject> oddsCompareGib, SAOOdds odds = null, string side = null)
		{
			if(oddsCompareGib != null)
			{
				string currentState;
				SAOGibObject stateGib;
				currentState = this.SettingsManager.Read<string>("STATE");
				// A null or empty state means no region is known, so no link opens.
				if (currentState != null && !currentState.Equals(""))
				{
					// TryGetValue leaves stateGib null for an unknown state, and the next check
					// then skips the link.
					oddsCompareGib.TryGetValue(currentState, out stateGib);
					if (stateGib != null && stateGib.active)
					{
						// With a bet and a side, only the switchboard link is tried; if it is
						// empty the method ends without falling back to the affiliate link.
						if (side != null && odds != null)
						{
							string theLink = DataManager.Manager.getSwitchboardLink(odds, side, currentState);
							if (!theLink.Equals(""))
							{
								UIApplication.SharedApplication.OpenUrl(new NSUrl(theLink));
								return;
							}
						}
						else
						{
							string affiliateLink = DataManager.Manager.getAffiliateLink(bookname);
							if (!affiliateLink.Equals(""))
							{
								UIApplication.SharedApplication.OpenUrl(new NSUrl(affiliateLink));
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Builds two-line attributed text: the projection in 15-point bold, then the difference on
		/// the next line in 12-point semibold, drawn in the winning colour unless negative is true.
		/// The second range starts at proj.Length, so it also covers the newline. For example, proj
		/// "27.5" and diff "2.50" give a 9-character string with ranges (0, 4) and (4, 5).
		/// </summary>
		public NSMutableAttributedString setProjection(string proj, string diff, bool negative)
        {
			NSMutableAttributedString projection = new NSMutableAttributedString(proj + "\n" + diff);

			var first = new UIStringAttributes
			{
				ForegroundColor = Constants.Color.EBDarkText,
				BackgroundColor = UIColor.Clear,
				Font = UIFont.SystemFontOfSize(15, UIFontWeight.Bold)
			};

			var second = new UIStringAttributes
			{
				ForegroundColor = Constants.Color.SAOWinningBet,
				BackgroundColor = UIColor.Clear,
				Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold)
			}
				;
			if (negative)
			{
				second.ForegroundColor = Constants.Color.SAOLosingBetDifference;
			}

			projection.SetAttributes(first.Dictionary, new NSRange(0, proj.Length));
			projection.SetAttributes(second.Dictionary, new NSRange(proj.Length, projection.Length - proj.Length));
			return projection;
		}

		/// <summary>
		/// Redraws the card for one futures market. It stores the gib dictionary, clears
		/// contentView, draws a player or team header, then adds the comparison row from
		/// getFuturesOddsCompare near the bottom of the panel. A value of 0 is treated as a market
		/// with no line and gets the moneyline layout; any other value gets the over/under layout.
		/// </summary>
		public void getFuturesWidgetUI(SAOOdds futuresOdds, List<SAOBookObject> books, float width, float height, Dictionary<string, SAOGibObject> gib)
		{
			this.myOddsCompareGib = gib;

			//Clears contentView
			foreach (var subview in contentView.Subviews)
			{
				subview.RemoveFromSuperview();
			}


			// A player header is drawn instead of a team header when both are present.
			if (futuresOdds?.player != null)
			{
				//Player
				var team_logo = new UIImageView();
				// Default team colours are used unless the player's team supplies its own hex
				// colours.
				UIColor primary = Constants.Color.SAOTeam1;
				UIColor secondary = Constants.Color.SAOTeam1Secondary;
				if (futuresOdds?.player?.team?.colors?.primary != null)
				{
					primary = UIColor.Clear.FromHexString(futuresOdds?.player?.team?.colors?.primary);
				}
				if (futuresOdds?.player?.team?.colors?.secondary != null)
				{
					secondary = UIColor.Clear.FromHexString(futuresOdds?.player?.team?.colors?.secondary);
				}
				//Points
				CGPoint pt1_1 = new CGPoint(0, 0);
				CGPoint pt2_1 = new CGPoint(46, 0);
				CGPoint pt3_1 = new CGPoint(46, 88);
				CGPoint pt4_1 = new CGPoint(46, 88);
				CGPoint pt2_2 = new CGPoint(0, 0);
				CGPoint pt3_2 = new CGPoint(6, 0);
				CGPoint pt3_3 = new CGPoint(52, 88);
				CGPoint pt4_3 = new CGPoint(46, 88);
				
				CustomShapeView shape1 = new CustomShapeView(pt1_1, pt2_1, pt3_1, pt4_1, primary, false);
				CustomShapeView shape2 = new CustomShapeView(pt2_2, pt3_2, pt3_3, pt4_3, secondary, false, true);


				// Both shapes are anchored to the panel's right edge: shape1 spans the last 46
				// points, and shape2 starts 54 points in and ends 2 points from the edge.
				shape1.Frame = new CGRect(contentView.Frame.Size.Width - 46, 0, 46, 88);
				shape2.Frame = new CGRect(contentView.Frame.Size.Width - 54, 0, 52, 88);
				contentView.AddSubview(shape1);
				contentView.AddSubview(shape2);
				if (futuresOdds?.player?.team?.logo != null)
				{
					string currentPlayerTeamLogo = "";
					// The logo URL is copied into a local variable, so the worker task captures a
					// fixed string.
					currentPlayerTeamLogo = futuresOdds.player.team.logo;
                    //Team
                    var my_team_images = SAOImageManager.Instance.allTeamImages.ToList().Where(arg => arg.teamurl.Equals(currentPlayerTeamLogo)).ToList();
					if (my_team_images.Count > 0)
					{
						team_logo.Image = my_team_images[0].image;
					}
					else
					{
						team_logo.Image = new UIImage();
						Task.Run(() =>
						{
							SAOImageManager.Instance.getTeamData(currentPlayerTeamLogo, team_logo);
						});
					}

					// The team logo is drawn on top of the coloured shapes, 36 points square and
					// 10 points from the right edge.
					team_logo.Frame = new CGRect(contentView.Frame.Size.Width - 46, 21, 36, 36);
					contentView.AddSubview(team_logo);
				}



				var player_name = new UILabel();

				player_name.Text = futuresOdds?.player.first_name + "\n" + futuresOdds?.player.last_name;
				player_name.TextAlignment = UITextAlignment.Left;
				player_name.TextColor = Constants.Color.EBDarkText;
				player_name.Font = UIFont.SystemFontOfSize(23, UIFontWeight.Bold);
				player_name.Lines = 2;

				// The name starts at X 97, to the right of the 65-point headshot at X 20, and
				// wraps first and last name onto two lines.
				player_name.Frame = new CGRect(97, 20, 200, 65);

				contentView.AddSubview(player_name);

				var headshot = new UIImageView();

				headshot.Frame = new CGRect(20, 20, 65, 65);
				// A corner radius of half of 65 makes the headshot a circle; ShouldRasterize
				// caches the rounded layer as a bitmap.
				headshot.Layer.CornerRadius = 32.5f;
				headshot.Layer.MasksToBounds = true;
				headshot.Layer.ShouldRasterize = true;
				headshot.Image = UIImage.FromBundle("player_portrait_dark");

				// Cached headshot by player xml_id if one exists; otherwise the bundled
				// placeholder stays until the background fetch, which also passes the preferred
				// sport's hashtag in lower case.
				var myPlayerImages = SAOImageManager.Instance.allPlayerImages.ToList().Where(arg => arg.xml_id.Equals(futuresOdds?.player.xml_id)).ToList();
				if (myPlayerImages.Count > 0)
				{
					headshot.Image = myPlayerImages[0].headshot;
				}
				else
				{
					headshot.Image = UIImage.FromBundle("player_portrait_dark");
					Task.Run(() =>
					{
						SAOImageManager.Instance.getPlayerData(futuresOdds?.player.xml_id, DataManager.Manager.PreferredSport.Hashtag.ToLower(), headshot);
					});
				}
				contentView.AddSubview(headshot);
			}
			else if (futuresOdds?.team != null)
			{
				// The team header mirrors the player one on the left edge: a primary triangle with
				// corners (0,0), (46,0) and (0,88), with a secondary stripe just beyond its
				// diagonal, placed in 34 × 44 and 47 × 44 frames.
				CGPoint pt1_1 = new CGPoint(0, 0);
				CGPoint pt2_1 = new CGPoint(46, 0);
				CGPoint pt3_1 = new CGPoint(0, 88);
				CGPoint pt4_1 = new CGPoint(0, 88);
				CGPoint pt2_2 = new CGPoint(48, 0);
				CGPoint pt3_2 = new CGPoint(54, 0);
				CGPoint pt3_3 = new CGPoint(8, 88);
				CGPoint pt4_3 = new CGPoint(2, 88);

				UIColor primary = Constants.Color.SAOTeam1;
				UIColor secondary = Constants.Color.SAOTeam1Secondary;
				if (futuresOdds?.team?.colors?.primary != null)
				{
					primary = UIColor.Clear.FromHexString(futuresOdds?.team?.colors?.primary);
				}
				if (futuresOdds?.team?.colors?.secondary != null)
				{
					secondary = UIColor.Clear.FromHexString(futuresOdds?.team?.colors?.secondary);
				}

				CustomShapeView shape1 = new CustomShapeView(pt1_1, pt2_1, pt3_1, pt4_1, primary, false);
				CustomShapeView shape2 = new CustomShapeView(pt2_2, pt3_2, pt3_3, pt4_3, secondary, false);
				shape1.Frame = new CGRect(0, 0, 34, 44);
				shape2.Frame = new CGRect(0, 0, 47, 44);
				contentView.AddSubview(shape1);
				contentView.AddSubview(shape2);



				var team_logo = new UIImageView();
				if (futuresOdds?.team?.logo != null)
				{
					//Team
					var my_team_images = SAOImageManager.Instance.allTeamImages.ToList().Where(arg => arg.teamurl.Equals(futuresOdds?.team.logo)).ToList();
					if (my_team_images.Count > 0)
					{
						team_logo.Image = my_team_images[0].image;
					}
					else
					{
						team_logo.Image = new UIImage();
						Task.Run(() =>
						{
							SAOImageManager.Instance.getTeamData(futuresOdds?.team.logo, team_logo);
						});
					}

					// The team logo sits over the shapes at X 10, and the team text starts at X 56
					// to its right.
					team_logo.Frame = new CGRect(10, 21, 36, 36);
					contentView.AddSubview(team_logo);
				}


				var team_city = new UILabel();
				var team_name = new UILabel();

				team_city.Frame = new CGRect(56, 16, 100, 28);
				team_name.Frame = new CGRect(56, 44, 100, 17);

				// Truncate keeps at most four characters of the hashtag, so a six-character tag
				// shows only its first four.
				team_city.Text = Truncate(futuresOdds?.team?.hashtag, 4);
				team_city.TextColor = Constants.Color.EBDarkText;
				team_city.TextAlignment = UITextAlignment.Left;
				team_city.Font = UIFont.BoldSystemFontOfSize(23);
				contentView.AddSubview(team_city);

				team_name.Text = futuresOdds?.team?.mascot;
				team_name.TextColor = Constants.Color.EBDarkText;
				team_name.TextAlignment = UITextAlignment.Left;
				team_name.Font = UIFont.BoldSystemFontOfSize(14);
				contentView.AddSubview(team_name);

				// For CFB and NCAAB the second line shows the city instead of the mascot, and a
				// null city shows as empty.
				if (DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.CFB || DataManager.Manager.PreferredSport.Id == (long)Constants.Sport.NCAAB)
				{
					team_name.Text = futuresOdds?.team?.city == null ? "" : futuresOdds?.team?.city;
				}
				else
				{
					team_name.Text = futuresOdds?.team?.mascot;
				}
			}


			// A zero line is taken to mean a market with only a price, which gets the one-row
			// moneyline layout.
			if (futuresOdds.value == 0)
            {

				var wagerView = getFuturesOddsCompare(futuresOdds, width, books, "moneyline");
				if (wagerView != null)
				{
					// The row is placed 148.5 points above the panel's bottom: in the 250-point
					// contentView that is Y 101.5, and with a height of 137.5 it leaves an
					// 11-point bottom margin.
					wagerView.Frame = new CGRect(0, contentView.Frame.Size.Height - 148.5, contentView.Frame.Size.Width, 137.5);
					contentView.AddSubview(wagerView);
				}
			}
			else
            {
				
				var wagerView = getFuturesOddsCompare(futuresOdds, width, books, "total");
				if (wagerView != null)
				{
					wagerView.Frame = new CGRect(0, contentView.Frame.Size.Height - 148.5, contentView.Frame.Size.Width, 137.5);
					contentView.AddSubview(wagerView);
				}
			}
			
		}
		/// <summary>
		/// Cuts input to at most maxLength characters and returns shorter strings unchanged: with
		/// maxLength 4, "ABCDEF" becomes "ABCD" and "ABC" stays "ABC".
		/// </summary>
		public static string Truncate(string input, int maxLength)
		{
			if (input.Length > maxLength)
			{
				return input.Substring(0, maxLength);
			}
			return input;
		}
	}
}
