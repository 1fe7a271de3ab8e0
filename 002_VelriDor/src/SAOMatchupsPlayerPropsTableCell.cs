/*
 * Displays one player prop as a reusable table row: headshot, player name, team and stat, game
 * time and status, the over and under lines with their prices or a projection, and a progress bar
 * once play has started. UpdateCell stores the prop and game, fills the labels and settles the
 * `state` field to pregame, live or postgame, which decides which controls are visible.
 * LayoutSubviews then places every view at fixed offsets and calls makeProgressView, which reads
 * the stored prop and game again to size the bars, so layout relies on UpdateCell having run
 * first. Tapping the star adds or removes the prop in DataManager's per-sport saved list, saves
 * that list on a background task and then posts a FAVORITE notification. Tapping over or under
 * hands the matching parlay market to AppHelper.HandleBetClick, then setupBets rebuilds both
 * markets and restyles the labels from the manager's CheckBet result.
 */
using System;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;
using OneSignalSDK.DotNet;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using ZenteTec;
using System.Linq;
using System.Collections.Generic;

namespace VelriDor
{
	public class SAOMatchupsPlayerPropsTableCell : UITableViewCell
	{
		/// <summary>
		/// Starts as "pregame" and is reassigned only inside UpdateCell. When neither the game nor
		/// the prop carries a state, it keeps its previous value, which LayoutSubviews also reads
		/// to place the actual label.
		/// </summary>
		private string state = "pregame";
		private UIColor blue_color = UIColor.Clear.FromHexString("2696DF", 1.00f);

      public UILabel swipeRight;
      public UILabel swipeAdd;

		public UIView mainView;
		public UIView swipeView;
		public UIView leftView;
		public UIView rightView;

		public UIImageView saveImage;
		public UIImageView deleteImage;

		public UILabel progressLabel;
		public UILabel team_hashtag;
		public UILabel player_name;
		public UIView line;

		public UIView leftOddsBG;
		public UIView rightOddsBG;

		public UILabel live_label;
		public UILabel under_label;
		public UILabel over_label;
		public UIButton over_button;
		public UIButton under_button;
		public UILabel closing_label;
		public UILabel actual;
		public UIImageView headshot;

		public UIView progressView;
		public UIView total_box;
		public UIView current_total_box;
		public UIView difference_total_box;
		public UIImageView prop_hit;
		public UILabel closing_total;
		public UILabel start_label;

		public UIImageView pickIcon;
		public UILabel game_status;
		public UIButton pickButton;

		public string xml_id;
		public UIViewController myView;
		private SAOOdds this_prop;
		private SAOGame this_game;
		public Sport currentSport;
		private string sport;

		public UIButton favorite;
		public UIButton favorite_click;

		public SAOMatchupsPlayerPropsTableDataSource dataSource;
		/// <summary>
		/// Checkmark shown inside over_label when setupBets finds the over market selected;
		/// under_check does the same for under_label.
		/// </summary>
		private UIImageView over_check;
		private UIImageView under_check;
		private UIPanGestureRecognizer panRecognizer;
		private CGPoint panStartPoint;
		public CGRect startFrame;
		/// <summary>
		/// Rebuilt on every setupBets call and read by the over and under button handlers, so a tap
		/// always acts on the market built by the most recent setupBets.
		/// </summary>
		private SAOParlayMarket overMarket;
		private SAOParlayMarket underMarket;
		/// <summary>
		/// Creates every subview once and fixes its styling and hierarchy here. UpdateCell later
		/// fills the content and LayoutSubviews sets the frames.
		/// </summary>
		public SAOMatchupsPlayerPropsTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
		{


            game_status = new UILabel
			{
				Text = "",
				TextAlignment = UITextAlignment.Left,
				TextColor = Constants.Color.SAOPropcastGray,
				Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium),
				Lines = 1
			};

			live_label = new UILabel
			{
			   Text = "LIVE",
			   TextAlignment = UITextAlignment.Center,
			   TextColor = UIColor.Clear.FromHexString("A81E00", 1.00f),
			   Font = UIFont.SystemFontOfSize(8, UIFontWeight.Bold),
			   Lines = 1
			};

			// The border and rounded corners turn the LIVE text into a small badge. MasksToBounds
			// clips the label to those corners.
			live_label.Layer.BorderColor = UIColor.Clear.FromHexString("A81E00", 1.00f).CGColor;
			live_label.Layer.BorderWidth = 1;
			live_label.Layer.CornerRadius = 3f;
			live_label.Layer.MasksToBounds = true;

			// Sits at x=49 inside a 60-point-wide over or under label, so the 8-point mark lands
			// near the label's top-right corner.
			over_check = new UIImageView
			{
				UserInteractionEnabled=false,
				Image = UIImage.FromBundle("green_checkmark"),
				Frame = new CGRect(49, 3, 8, 8),
				Hidden = true
			};

			under_check = new UIImageView
			{
				UserInteractionEnabled = false,
				Image = UIImage.FromBundle("green_checkmark"),
				Frame = new CGRect(49, 3, 8, 8),
				Hidden = true
			};

			closing_total = new UILabel
			{
				Text = "",
				TextAlignment = UITextAlignment.Center,
				TextColor = Constants.Color.SAOPropcastGray,
				Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium),
				Lines = 1
			};

			start_label = new UILabel
			{
				Text = "0",
				TextAlignment = UITextAlignment.Left,
				TextColor = Constants.Color.SAOPropcastGray,
				Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium),
				Lines = 1
			};

			// The grey track of the progress bar. difference_total_box and current_total_box are
			// drawn over it from the same left edge, with widths set in makeProgressView.
			total_box = new UIView
			{
				BackgroundColor = UIColor.Clear.FromHexString("A4A4AA", 0.15f)
			};
			total_box.Layer.CornerRadius = 3f;
			total_box.Layer.MasksToBounds = true;

			current_total_box = new UIView
			{
				BackgroundColor = Constants.Color.SAOWinningBackground
			};
			current_total_box.Layer.CornerRadius = 3f;
			// Only the left corners are rounded, so the fill keeps a square right edge as it
			// grows. makeProgressView later rounds all four corners on difference_total_box.
			current_total_box.Layer.MaskedCorners = CACornerMask.MinXMaxYCorner | CACornerMask.MinXMinYCorner;
			current_total_box.ClipsToBounds = true;

            
            difference_total_box = new UIView
			{
				BackgroundColor = Constants.Color.SAOWinningBet
			};
			difference_total_box.Layer.CornerRadius = 3f;
			difference_total_box.Layer.MaskedCorners = CACornerMask.MinXMaxYCorner | CACornerMask.MinXMinYCorner;

			difference_total_box.ClipsToBounds = true;

			progressView = new UIView();
			prop_hit = new UIImageView();

            team_hashtag = new UILabel
			{
				Text = "",
				TextAlignment = UITextAlignment.Left,
				TextColor = Constants.Color.SAOPropcastGray,
				Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium),
				Lines = 0
			};

			player_name = new UILabel
			{
				Text = "",
				TextAlignment = UITextAlignment.Left,
				TextColor = Constants.Color.EBDarkText,
				Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold),
				Lines = 1
			};

			progressLabel = new UILabel
			{
				Text = "",
				TextAlignment = UITextAlignment.Center,
				TextColor = Constants.Color.EBDarkText,
				BackgroundColor = UIColor.White,
				Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium),
				Lines = 0
			};
			progressLabel.Layer.BorderColor = Constants.Color.SAOPropcastGray.CGColor;
			progressLabel.Layer.BorderWidth = 1;
			progressLabel.Layer.CornerRadius = 8;
			progressLabel.Layer.MasksToBounds = true;

			actual = new UILabel
			{
				Text = "",
				TextAlignment = UITextAlignment.Center,
				TextColor = Constants.Color.EBDarkText,
				Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold),
				Lines = 0
			};

			closing_label = new UILabel
			{
				Text = "",
				TextAlignment = UITextAlignment.Center,
				TextColor = Constants.Color.EBDarkText,
				Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold),
				Lines = 0
			};

			under_label = new UILabel
			{
				Text = "",
				BackgroundColor = UIColor.Clear.FromHexString("A4A4AA", 0.15f),
				TextAlignment = UITextAlignment.Center,
				TextColor = Constants.Color.EBDarkGray,
				Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium),
				Lines = 0
				
			};
			under_label.Layer.CornerRadius = 8;
			under_label.Layer.MasksToBounds = true;

			over_label = new UILabel
			{
				Text = "",
				BackgroundColor = UIColor.Clear.FromHexString("A4A4AA", 0.15f),
				TextAlignment = UITextAlignment.Center,
				TextColor = Constants.Color.EBDarkGray,
				Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium),
				Lines = 0

			};
			over_label.Layer.CornerRadius = 8;
			over_label.Layer.MasksToBounds = true;

			line = new UIView {
				BackgroundColor = Constants.Color.SAOLightGray
			};

			pickIcon = new UIImageView();
			pickButton = new UIButton();

			headshot = new UIImageView
			{
				Image  =UIImage.FromBundle("player_portrait_dark")
			};
			headshot.Layer.CornerRadius = 20f;
			headshot.Layer.MasksToBounds = true;
			headshot.Layer.ShouldRasterize = true;

			// pickButton and pickIcon are shown only through loadImage, in the pregame branch for
			// users without the product. A tap presents the upsell modally from myView, which
			// UpdateCell sets from its view argument.
			pickButton.TouchUpInside += (sender, e) =>
				{
					SAOPremiumCore upsell = new SAOPremiumCore();
					myView.PresentModalViewController(upsell, true);
				};



			saveImage = new UIImageView
			{
				Image = UIImage.FromBundle("save_icon")
			};
			deleteImage = new UIImageView
			{
				Image = UIImage.FromBundle("delete")
			};


			favorite = new UIButton();
			favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_blue"),UIControlState.Normal);
			favorite_click = new UIButton();
			// ExclusiveTouch keeps this 50x50 tap area from taking part in another view's touch at
			// the same moment.
			favorite_click.ExclusiveTouch = true;

			favorite_click.TouchUpInside += (object sender, EventArgs e) =>
			{
				// TryGetValue sets the out variable to null when the sport key is missing, so the
				// list created on this line is thrown away and replaced just below.
				List<SAOSavedProp> savedProps = new List<SAOSavedProp>();
				DataManager.Manager.myGamesData.props.TryGetValue(currentSport.Hashtag.ToLower(), out savedProps);

				if (savedProps == null)
				{
					savedProps = new List<SAOSavedProp>();
				}

				// Saved entries are matched to the shown prop by propid. An empty result means the
				// tap adds a favourite, and any match means the tap removes it.
				List<SAOSavedProp> currentProp = savedProps.Where(arg => arg.propid.Equals(this_prop.id)).ToList();

				if (currentProp.Count <= 0)
				{
					// The saved date comes from the game date if a game is set, otherwise from the
					// prop's start, then its date, and finally the current time in Unix seconds.
					SAOSavedProp newProp = new SAOSavedProp();
					if (this_game != null)
					{
						newProp.date = this_game.date;
					}
					else
					{
						if (this_prop?.start != null)
						{
							newProp.date = (long)this_prop.start;
						}
						else
						{
							if (this_prop?.date != null)
							{
								newProp.date = (long)this_prop?.date;
							}
							else
							{
								newProp.date = DateTimeOffset.Now.ToUnixTimeSeconds();
							}
						}
					}
					newProp.propid = this_prop.id;
					savedProps.Add(newProp);
					favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_full"), UIControlState.Normal);
					// Create Event Block
					List<Foundation.NSString> keys = new List<Foundation.NSString>();
					// keys and values are filled in step, so an entry at index i in keys pairs
					// with index i in values when they are passed to LogEvent.
					List<Foundation.NSString> values = new List<Foundation.NSString>();
					
					// The stored preference defaults to true and is set to false as soon as it is
					// read as true. The IS_FIRST_FAVORITE key is therefore logged only with the
					// first favourite after the flag was cleared.
					if (Preferences.Get("IS_FIRST_FAVORITE", true))
					{
						keys.Add(new NSString("IS_FIRST_FAVORITE"));
						values.Add(new NSString("true"));
						
						// Set Key so it will only appear once in logevent dashboard
						Preferences.Set("IS_FIRST_FAVORITE", false);
					}

					// EVENT takes the second dot-separated part of the prop id, so this line needs
					// an id with at least two parts. For example, "a.b.c" gives "b".
					string[] id = this_prop.id.Split(".");
					keys.Add(new NSString("LEAGUE"));
					// LEAGUE is taken from the preferred sport, while the saved list is keyed by
					// currentSport, which is derived from the prop id. The two can differ.
					values.Add(new NSString(DataManager.Manager.PreferredSport.Hashtag));
					keys.Add(new NSString("EVENT"));
					values.Add(new NSString(id[1]));
					keys.Add(new NSString("PROPTYPE"));
					values.Add(new NSString(this_prop.stat));
					keys.Add(new NSString("PROP_ID"));
					values.Add(new NSString(this_prop.id));
					keys.Add(new NSString("TEAM"));
					values.Add(new NSString(this_prop.side));
					keys.Add(new NSString("PLAYER_NAME"));
					values.Add(new NSString(this_prop.player.last_name));
					AppHelper.LogEvent("PROP_FAVORITED", this.Class.Name, keys, values);
					animateStar();
					// The push tag name swaps the dots in the id for underscores. For example,
					// "a.b" becomes the tag "prop_a_b" with the value "1". The removal branch
					// builds the same name.
					OneSignal.User.AddTag("prop_" + this_prop?.id.Replace(".","_"), "1");
				}
				else
				{
					// Only the first matching entry is removed. Any duplicates for the same prop
					// id stay in the list.
					savedProps.Remove(currentProp[0]);
					favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_blue"), UIControlState.Normal);
					OneSignal.User.RemoveTag("prop_" + this_prop?.id.Replace(".", "_"));
				}

				// Writing the list back stores it in the dictionary even when it was newly created
				// because the sport had no entry yet.
				DataManager.Manager.myGamesData.props[currentSport.Hashtag.ToLower()] = savedProps;

				// fire write games data here, then broadcast FAVORITE
				Task.Run(() => DataManager.Manager.writeMyGamesData()).ContinueWith((Task task) => {
					// ContinueWith with no options runs after the write task finishes, whether it
					// succeeded or faulted. The notification is posted from a thread-pool thread,
					// not the main thread.
					NSNotificationCenter.DefaultCenter.PostNotificationName("FAVORITE", FromObject(this), null);
				});
			};


			over_button = new UIButton();
			// Uses the overMarket built by the last setupBets call. setupBets then rebuilds both
			// markets and redraws the highlight and checkmarks. The buttons are visible only in
			// the pregame state, which is the only state that calls setupBets.
			over_button.TouchUpInside += (object sender, EventArgs e) =>
			{
				AppHelper.HandleBetClick(overMarket);
				setupBets();
			};

			under_button = new UIButton();
			under_button.TouchUpInside += (object sender, EventArgs e) =>
			{
				AppHelper.HandleBetClick(underMarket);
				setupBets();
			};

			swipeView = new UIView();
			mainView = new UIView();

			leftView = new UIView();
			leftView.BackgroundColor = Constants.Color.EBDarkGray;
			leftView.AddSubview(saveImage);

			rightView = new UIView();
			rightView.BackgroundColor = Constants.Color.EBDarkGray;
			rightView.AddSubview(deleteImage);

			// LayoutSubviews places leftView one cell width to the left and rightView one width to
			// the right, so only mainView shows until swipeView itself is moved.
			swipeView.AddSubviews(leftView,mainView,rightView);

			ContentView.BackgroundColor = UIColor.White;
			over_label.AddSubview(over_check);
			under_label.AddSubview(under_check);
			// Subviews added later sit on top. favorite_click and the over and under buttons come
			// last, so they receive taps ahead of the star image and the labels beneath them.
			mainView.AddSubviews(
				pickIcon,
				pickButton,
				headshot,
				live_label,
				game_status,
				team_hashtag,
				player_name,
				line,
				under_label,
				over_label,
				actual,
				closing_label,
				progressView,
				favorite,
				favorite_click,
				over_button,
				under_button
			);

			// Z-order inside the bar from back to front: track, difference fill, current fill,
			// labels, then the hit icon.
			progressView.AddSubviews(total_box, difference_total_box, current_total_box, start_label, closing_total, progressLabel, prop_hit);
			ContentView.AddSubviews(swipeView);
		}

		/// <summary>
		/// Does the same saved-list lookup as the star tap handler but only sets the icon: a full
		/// star if any saved entry has this prop's id, otherwise an outline star.
		/// </summary>
		private void setFavoriteImage()
		{
			List<SAOSavedProp> savedProps = new List<SAOSavedProp>();
			DataManager.Manager.myGamesData.props.TryGetValue(currentSport.Hashtag.ToLower(), out savedProps);

			if (savedProps == null)
			{
				savedProps = new List<SAOSavedProp>();
			}

			List<SAOSavedProp> currentProp = savedProps.Where(arg => arg.propid.Equals(this_prop.id)).ToList();

			if (currentProp.Count > 0)
			{
				favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_full"), UIControlState.Normal);
			}
			else {
				favorite.SetBackgroundImage(UIImage.FromBundle("star_icon_blue"), UIControlState.Normal);
			}
		}

		/// <summary>
		/// Builds the over and under markets for the preferred sport, the stored game and prop, and
		/// one book, then styles each label from CheckBet. A selected market gets a dark
		/// background, white line text and a visible checkmark. An unselected market gets the light
		/// background and a hidden checkmark.
		/// </summary>
		private void setupBets() {
			// A fixed book name is used unless the user has a primary book, whose name is
			// lowercased before use.
			string defaultBooks = "betmgm";
			if (DataManager.Manager?.userPreferenceData?.primaryBook?.name != null)
			{
				defaultBooks = DataManager.Manager.userPreferenceData.primaryBook.name.ToLower();
			}
			// The shared manager is cast to the JallaTra PIQManager type before CheckBet is
			// called, so it must be that type at runtime or the cast throws.
			overMarket = JallaTra.Core.Data.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), this_game, defaultBooks, this_prop, "over");
			// Check the ZenteTec
			if (((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(overMarket))
			{
				over_label.BackgroundColor = Constants.Color.SAODarkTabColor;
				over_label.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
				if (this_prop?.over != null && this_prop?.value != null)
				{
					// Positive prices get a leading plus and negative ones keep their minus. For
					// example, value 24.5 with over 110 shows "o24.5" above "+110", and over -120
					// shows "-120".
					string lineText = "o" + this_prop?.value;
					string priceText = this_prop?.over > 0 ? "+" + this_prop?.over : this_prop?.over.ToString();
					over_label.AttributedText = getPropText(lineText, priceText, true);
				}
				else
				{
					over_label.Text = "N/A";
				}
				over_check.Hidden = false;
			}
			else
			{
				over_label.BackgroundColor = UIColor.Clear.FromHexString("A4A4AA", 0.15f);
				over_label.Layer.BorderColor = UIColor.Clear.CGColor;
				if (this_prop?.over != null && this_prop?.value != null)
				{
					string lineText = "o" + this_prop?.value;
					string priceText = this_prop?.over > 0 ? "+" + this_prop?.over : this_prop?.over.ToString();
					over_label.AttributedText = getPropText(lineText, priceText);
				}
				else
				{
					over_label.Text = "N/A";
				}
				over_check.Hidden = true;
			}

			underMarket = JallaTra.Core.Data.PIQManager.CreateParlayMarket(DataManager.Manager.PreferredSport.Hashtag.ToLower(), this_game, defaultBooks, this_prop, "under");

			if (((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(underMarket))
			{
				under_label.BackgroundColor = Constants.Color.SAODarkTabColor;
				under_label.Layer.BorderColor = Constants.Color.SAODarkTabColor.CGColor;
				if (this_prop?.under != null && this_prop?.value != null)
				{
					string lineText = "u" + this_prop?.value;
					string priceText = this_prop?.under > 0 ? "+" + this_prop?.under : this_prop?.under.ToString();
					under_label.AttributedText = getPropText(lineText, priceText, true);

				}
				else
				{
					under_label.Text = "N/A";
				}

				under_check.Hidden = false;
			}
			else {
				under_label.BackgroundColor = UIColor.Clear.FromHexString("A4A4AA", 0.15f);
				under_label.Layer.BorderColor = UIColor.Clear.CGColor;
				if (this_prop?.under != null && this_prop?.value != null)
				{
					string lineText = "u" + this_prop?.value;
					string priceText = this_prop?.under > 0 ? "+" + this_prop?.under : this_prop?.under.ToString();
					under_label.AttributedText = getPropText(lineText, priceText);

				}
				else
				{
					under_label.Text = "N/A";
				}

				under_check.Hidden = true;
			}
		}

      public void animateStar()
      {
	        // Returns without feedback when the data source has no host view, because the toast
	        // below is added to that view.
	        if (dataSource?.myView?.View == null)
		        return;
         UIImpactFeedbackGenerator impactFeedbackGenerator = new UIImpactFeedbackGenerator(UIImpactFeedbackStyle.Medium);
                                           
         impactFeedbackGenerator.Prepare();
         impactFeedbackGenerator.ImpactOccurred();
         
         
     // The toast spans the host view's width minus 10 points on each side, 90 points from the top.
     UILabel favoriteLabel = new UILabel()
         {
            Text = "Prop Added to Favorites",
            TextColor = UIColor.White,
            BackgroundColor = UIColor.DarkGray,
            TextAlignment = UITextAlignment.Center,
            Alpha = 1,
            Frame = new CGRect(10, 90, dataSource.myView.View.Frame.Size.Width  - 20, 40)
         };
         favoriteLabel.Layer.CornerRadius = 5;
         favoriteLabel.Layer.MasksToBounds = true;
         dataSource.myView.View.AddSubview(favoriteLabel);
         
         // The arguments are duration 1 and delay 1, so the toast stays fully visible for one
         // second, fades out over the next second, and is then removed from its superview.
         UIView.Animate(
                         1,
                         1,
                         0,
                         () => { favoriteLabel.Alpha = 0; },
                         completion: () =>
                         {
                            favoriteLabel.RemoveFromSuperview();
                         });
      }
      
      /// <summary>
      /// For a pan, simultaneous recognition is allowed only when the pan is more vertical than
      /// horizontal. A velocity of (300, 50) returns false, while (20, 400) returns true and lets
      /// the table keep scrolling. Any other recognizer is always allowed.
      /// </summary>
      public override bool ShouldRecognizeSimultaneously(UIGestureRecognizer gestureRecognizer, UIGestureRecognizer otherGestureRecognizer)
      {
         if (gestureRecognizer is UIPanGestureRecognizer)
         {
            var velocity = ((UIPanGestureRecognizer)gestureRecognizer).VelocityInView(swipeView);
            return Math.Abs(velocity.Y) > Math.Abs(velocity.X);
         }
         return true;
      }
      
      /// <summary>
      /// Shows the pick icon and its upsell button in the slot where pregame projections would
      /// otherwise appear.
      /// </summary>
      private async void loadImage(string icon)
      {
         pickIcon.Image = UIImage.FromBundle("icon-pick");
         pickIcon.Hidden = false;
         pickButton.Hidden = false;
      }

      /// <summary>
      /// Builds two lines: the projection in 14-point bold dark text, then the difference in
      /// 11-point bold, in the winning colour or in the losing colour when negative is true. For
      /// proj "26.30" and diff "1.80", the first range covers 0–5 and the second covers 5–10, which
      /// includes the newline.
      /// </summary>
      public NSMutableAttributedString setProjection(string proj, string diff, bool negative) {
      	var full_string = proj + "\n" + diff;
      	var atts = new NSMutableAttributedString(full_string);

      	var val_string = new UIStringAttributes() {
		  ForegroundColor = Constants.Color.EBDarkText,
		  BackgroundColor = UIColor.Clear,
		  Font = UIFont.SystemFontOfSize(14, UIFontWeight.Bold)
		};

      	var diff_string = new UIStringAttributes() {
		  ForegroundColor = Constants.Color.SAOWinningBet,
		  BackgroundColor = UIColor.Clear,
		  Font = UIFont.SystemFontOfSize(11, UIFontWeight.Bold)
		};

        if(negative){
         	diff_string.ForegroundColor = Constants.Color.SAOLosingBetDifference;
        }

	  atts.SetAttributes(val_string.Dictionary, new NSRange(0, proj.Length));
	  atts.SetAttributes(diff_string.Dictionary, new NSRange(proj.Length, atts.Length - proj.Length));

	  return atts;
    }

    private Sport getSportFromHashtag(string sport)
    {
	    return DataManager.Manager.GetSport(sport);
    }

    /// <summary>
    /// Cells are reused, so every visibility flag and text colour is reset here before being set
    /// again from the new prop and game. PrepareForReuse does nothing beyond the base call.
    /// </summary>
    public void UpdateCell(SAOOdds prop, SAOGame game, UIViewController view)
      {
	    // The sport comes from the prop id rather than the game. currentSport, looked up from it,
	    // keys the saved-favourites list and the product check.
	    this.sport = DataManager.Manager.getSportFromPropId(prop?.id);
	    currentSport = getSportFromHashtag(sport);
	    myView = view;

      	pickIcon.Hidden = true;
      	pickButton.Hidden = true;
        this_prop = prop;
        this_game = game;
        live_label.Hidden = true;
        closing_label.Hidden = true;
        over_label.Hidden = false;
        under_label.Hidden = false;
        progressView.Hidden = false;
		over_button.Hidden = false;
		under_button.Hidden = false;

		over_label.TextColor = Constants.Color.EBDarkText;
		under_label.TextColor = Constants.Color.EBDarkText;
		
      	setFavoriteImage();
		// The delete icon on the swipe-right side shows only when the data source has a
		// myGamesView.
		if (dataSource?.myGamesView != null)
		{
			deleteImage.Hidden = false;
		}
		else
		{
			deleteImage.Hidden = true;
		}
        
        // The team line prefers the player's team hashtag, then the prop's game text alone, then
        // the home or away hashtag picked by side. Any side other than "home" falls through to
        // away.
        if(prop?.player?.team != null){
        	team_hashtag.Text = prop?.player?.team.hashtag + " • " + prop?.stat.ToUpper();
        }else if (prop?.game != null)
        {
			 team_hashtag.Text = prop.game;
        }
        else if (prop?.side != null && prop.side.Equals("home")) {
	        team_hashtag.Text = game?.home?.hashtag + " • " + prop?.stat.ToUpper();
        }
        else
        {
	        team_hashtag.Text = game?.away?.hashtag + " • " + prop?.stat.ToUpper();
        }
        
        xml_id = prop?.player?.xml_id;
		// Shows the first initial plus the last name, for example "J. Smith". A missing first
		// name leaves the initial out.
		var first_name = prop?.player?.first_name;
		player_name.Text = (string.IsNullOrEmpty(first_name) ? "" : first_name.ElementAt(0) + ". ") + prop?.player?.last_name;

        headshot.Image = UIImage.FromBundle("player_portrait_dark");
        // Looks for a cached image by the player's xml_id. On a miss, the headshot is blanked and
        // a background task is given this image view and cell to fetch the image.
        List<SAOPlayerImage> playerImages = SAOImageManager.Instance.allPlayerImages.Where(arg => arg.xml_id.Equals(prop?.player?.xml_id)).ToList();

        if (playerImages.Count > 0)
        {
	        headshot.Image = playerImages[0].headshot;
        }
        else
        {
	        headshot.Image = new UIImage();
	        Task.Run(() => SAOImageManager.Instance.getPlayerData(prop?.player?.xml_id, this.sport, headshot, this));
        }

		closing_total.Text = prop?.value + "";

        // Either the prop or the game reporting "pregame", in any letter case, takes the
        // projection branch. Otherwise the current stat count is shown.
        if ((prop?.state != null && prop.state.ToLower().Equals("pregame")) || (game?.state != null && game.state.ToLower().Equals("pregame"))) {
		   //Pregame.
			if ((DataManager.Manager.hasProductWithId(1000, this.currentSport.Hashtag.ToLower() + "/" + game?.id))) {
				double? proj = prop?.projection;
				double? val = prop?.value;
		        double? diff = proj - val;
		        actual.AttributedText = setProjection(string.Format("{0:0.00}", prop?.projection), string.Format("{0:0.00}", diff), diff < 0);
			} else {
				loadImage("icon-pick");
				actual.Text = "";
				actual.AttributedText = setProjection("", "", false);
			}
        }
        else
        {
	        // A missing current count shows "0" both in the actual label and in the bar's progress
	        // bubble.
	        if (prop?.current == null)
	        {
		        actual.Text = "0";
		        progressLabel.Text = "0";
	        }
	        else
	        {
		        actual.Text = prop?.current + "";
		        progressLabel.Text = prop?.current + "";
	        }
        }

		// Fills both labels in unselected style. In the pregame state, setupBets later restyles
		// them from the selection state.
		if (prop?.under != null && prop.value != null)
		{
			string lineText = "u" + prop.value;
			string priceText = prop.under > 0 ? "+" + prop.under : prop.under.ToString();
			under_label.AttributedText = getPropText(lineText, priceText);
		}
		else
		{
			under_label.Text = "N/A";
		}

		if (prop?.over != null && prop.value != null)
		{
			string lineText = "o" + prop.value;
			string priceText = prop.over > 0 ? "+" + prop.over : prop.over.ToString();
			over_label.AttributedText = getPropText(lineText, priceText);
		}
		else
		{
			over_label.Text = "N/A";
		}
		if (prop?.value != null) {
			closing_label.Text = prop?.value +"";
		}

        // The game's date takes priority over the prop's start. The time then renders like "Sun
        // 1/05 7:30 PM".
        DateTime? start = null;
        if (game != null && game.date != null)
        {
	        start = AppHelper.UnixTimeStampToDateTime(game.date);
        }
        else if (prop?.start != null)
        {
	        start = AppHelper.UnixTimeStampToDateTime(((long)prop.start));
        }

		string dateString = "";
		if (start.HasValue)
		{
			dateString = start.HasValue ? start.GetValueOrDefault().ToString("ddd M/dd h:mm tt") : null;
		}
		
        string teams = "";
        // The prop's own game text wins. Otherwise "AWAY @ HOME" is built, but only when both
        // hashtags exist, and teams stays empty otherwise.
        if (prop?.game != null)
        {
	        teams = prop?.game;
        }
        else if (game != null)
        {
	        if (game.away?.hashtag != null && game != null)
	        {
		        if (game.home?.hashtag != null)
		        {
			        teams = game?.away?.hashtag + " @ " + game?.home?.hashtag;
		        }
	        }
        }
		// The game's state takes priority over the prop's. Any value other than pregame or
		// postgame counts as live, shows the LIVE badge and drops the date from the status line.
		// Pregame also hides the progress bar.
		if (game?.state != null)
		{
			if (game.state.ToLower().Equals("pregame"))
			{
				state = "pregame";
				progressView.Hidden = true;
				game_status.Text = dateString + " · " + teams;
			}
			else if (game.state.ToLower().Equals("postgame"))
			{
				state = "postgame";
				game_status.Text = dateString + " · " + teams + " · " + game.status.state.ToUpper(); ;
			}
			else
			{
				state = "live";
				live_label.Hidden = false;
				game_status.Text = teams + " · " + game?.status?.state.ToUpper(); ;
			}
		} else if (prop?.state != null) {
			if (prop.state.ToLower().Equals("pregame"))
			{
				state = "pregame";
				progressView.Hidden = true;
				game_status.Text = dateString + " · " + teams;
			}
			else if (prop.state.ToLower().Equals("postgame"))
			{
				state = "postgame";
				game_status.Text = dateString + " · " + teams + " · " + prop.status.ToUpper();
			}
			else
			{
				state = "live";
				live_label.Hidden = false;
				game_status.Text = teams + " · " + prop?.status.ToUpper(); ;
			}
		}

        // Pregame shows the over and under controls and styles them through setupBets. Any other
        // state hides them and shows the closing line value in their place.
        if (state.Equals("pregame")) {
	        closing_label.Hidden = true;
	        over_label.Hidden = false;
	        under_label.Hidden = false;
	        over_button.Hidden = false;
	        under_button.Hidden = false;
	        setupBets();
        } else {
	        closing_label.Hidden = false;
	        over_label.Hidden = true;
	        under_label.Hidden = true;
	        over_button.Hidden = true;
	        under_button.Hidden = true;
		}
      }

      /// <summary>
      /// The line value goes first in 12-point bold, and the price follows after a newline in
      /// 10-point medium. With selected set to true the colours switch to white and light grey for
      /// the dark selected background, so "o24.5\n-110" splits at index 5.
      /// </summary>
      public NSMutableAttributedString getPropText(string value, string odds, bool selected=false) {
      	var full_string = value + "\n" + odds;
      	var atts = new NSMutableAttributedString(full_string);

      	var val_string = new UIStringAttributes() {
		  ForegroundColor = Constants.Color.EBDarkText,
		  BackgroundColor = UIColor.Clear,
		  Font = UIFont.SystemFontOfSize(12, UIFontWeight.Bold)
		};

      	var odds_string = new UIStringAttributes() {
		  ForegroundColor = Constants.Color.SAOPropcastGray,
		  BackgroundColor = UIColor.Clear,
		  Font = UIFont.SystemFontOfSize(10, UIFontWeight.Medium)
		};

        if(selected){
         	val_string.ForegroundColor = UIColor.White;
         	odds_string.ForegroundColor = UIColor.LightGray;
        }

	  atts.SetAttributes(val_string.Dictionary, new NSRange(0, value.Length));
	  atts.SetAttributes(odds_string.Dictionary, new NSRange(value.Length, atts.Length - value.Length));

	  return atts;
      }

      /// <summary>
      /// Draws the bar on a track from x=55 to 70 points short of the right edge. On a 375-wide
      /// cell, the track is 250 wide and ends at x=305. leftSide scales current against the line
      /// and rightSide scales the game or prop progress, read as a fraction of the track. Whichever
      /// is longer becomes the back fill and the shorter one the front fill.
      /// </summary>
      void makeProgressView(SAOOdds prop, SAOGame game) {

		difference_total_box.Layer.MaskedCorners = CACornerMask.MinXMaxYCorner | CACornerMask.MinXMinYCorner;
		current_total_box.Layer.MaskedCorners = CACornerMask.MinXMaxYCorner | CACornerMask.MinXMinYCorner;
		nfloat counter = (ContentView.Frame.Size.Width - 165) / 3;

        closing_total.Frame = new CGRect(ContentView.Frame.Size.Width - 70, 0, 60, 30);
		closing_total.Hidden = false;
		prop_hit.Hidden = true;

		start_label.Frame = new CGRect(55, 0, 20, 30);
		start_label.Hidden = true;

		// The game's progress is preferred. Without a game, the prop is dereferenced directly, so
		// either a game or a prop must be set.
		double progress = 0;
        if (game != null)
        {
	        progress = game.progress;
        }
        else
        {
	        progress = prop.progress;
        }

		int totalStart = 55;
		int totalEnd = (int)(ContentView.Frame.Size.Width - 70);

		// A null prop or null current leaves current at 0, which makes leftSide 0.
		long current = 0;
		if (prop != null) {
			if (prop.current != null) {
				current = (long)prop.current;
			}
		}

        int totalWidth = totalEnd - totalStart;
        total_box.Frame = new CGRect(totalStart, 12, totalWidth, 6);

        double leftSide = 0;
        if (current == 0 || prop.value == 0)
        {
	        leftSide = 0;
        }
        else
        {
	        // For example, current 12 against a 24.5 line on a 250 track gives 12 / 24.5 × 250 ≈
	        // 122.4. Progress 0.5 gives rightSide 125.
	        leftSide = (double)current / prop.value * totalWidth;
        }
        double rightSide = progress * totalWidth;

        // Being ahead of pace (leftSide larger) uses the winning colours, with the longer back
        // fill at leftSide. Otherwise the losing colours are used, with the back fill at rightSide
        // and the front fill at the current count.
        if (leftSide > rightSide)
        {
			
			difference_total_box.Layer.MaskedCorners = CACornerMask.MinXMaxYCorner | CACornerMask.MinXMinYCorner| CACornerMask.MaxXMaxYCorner | CACornerMask.MaxXMinYCorner;
            difference_total_box.Frame = new CGRect(totalStart, 12, leftSide, 6);
            current_total_box.Frame = new CGRect(totalStart, 12, rightSide, 6);
            current_total_box.BackgroundColor = Constants.Color.SAOWinningBet;
            difference_total_box.BackgroundColor = Constants.Color.SAOWinningTotal;
        }
        else
        {
			
			difference_total_box.Layer.MaskedCorners = CACornerMask.MinXMaxYCorner | CACornerMask.MinXMinYCorner | CACornerMask.MaxXMaxYCorner | CACornerMask.MaxXMinYCorner;
            difference_total_box.Frame = new CGRect(totalStart, 12, rightSide, 6);
            current_total_box.Frame = new CGRect(totalStart, 12, leftSide, 6);
            current_total_box.BackgroundColor = Constants.Color.SAOLosingBetDifference;
            difference_total_box.BackgroundColor = Constants.Color.SAOLosingBackground;
        }

        // Only a count strictly above the line counts as a hit. An equal count falls to the else
        // branch, so a postgame tie shows the under icon.
        if (current > prop.value)
        {
	        total_box.BackgroundColor = Constants.Color.SAOWinningBet;
	        difference_total_box.Hidden = true;
	        current_total_box.Hidden = true;
	        // fix the progress label
		        progressLabel.Frame = new CGRect(ContentView.Frame.Size.Width - (nfloat)150, 7, 50, 16);
		        // Sized to its text plus 10 points of padding, with a minimum of 16, then
		        // right-aligned so it ends at the track's end.
		        progressLabel.SizeToFit();
		        float progressWidthOver = (float)progressLabel.Frame.Width + (float)10;
		        

		        if (progressWidthOver < 16)
			        progressWidthOver = 16;
		        
		        progressLabel.Frame = new CGRect(ContentView.Frame.Size.Width - 70 - progressWidthOver, 7,
			        progressWidthOver, 16);

	        prop_hit.Image = UIImage.FromBundle("over_hit");
	        closing_total.Hidden = true;
	        prop_hit.Hidden = false;
        }
        else
        {
	        total_box.BackgroundColor = UIColor.Clear.FromHexString("A4A4AA", 0.15f);
	        difference_total_box.Hidden = false;
	        current_total_box.Hidden = false;
	        progressLabel.SizeToFit();
	        float progressWidth = (float)progressLabel.Frame.Width + (float)10;
	        if (progressWidth < 16)
		        progressWidth = 16;
	        // The bubble is centred on the current-count position. With leftSide 122.4 and a
	        // 20-point label, x = 55 + 122.4 − 10 = 167.4.
	        progressLabel.Frame = new CGRect(totalStart + leftSide - progressWidth / 2, 7,
		        progressWidth, 16);

	        // After the game, a count not over the line hides the pace fill, leaving only the
	        // current fill, and swaps the closing total for the under-hit icon.
	        if ((prop?.state != null && prop.state.ToLower().Equals("postgame")) ||
	            (game?.state != null && game.state.ToLower().Equals("postgame"))) {
		        difference_total_box.Hidden = true;
		        prop_hit.Image = UIImage.FromBundle("under_hit");
		        closing_total.Hidden = true;
		        prop_hit.Hidden = false;
	        }
	        
        }

        prop_hit.Frame = new CGRect(ContentView.Frame.Size.Width - 70 + 18 , 3, 24, 24);
      }

      /// <summary>
      /// Frames are fixed offsets from the cell's width. On a 375-wide cell, under sits at x=242.5
      /// and over at x=305, each 60 wide. The progress bar is rebuilt on every layout pass from the
      /// stored prop and game.
      /// </summary>
      public override void LayoutSubviews()
      {
	      base.LayoutSubviews();
	      
	      swipeView.Frame = new CGRect(0,0, ContentView.Frame.Size.Width,ContentView.Frame.Size.Height);

			leftView.Frame = new CGRect(-1 *ContentView.Frame.Size.Width, 0,ContentView.Frame.Size.Width,ContentView.Frame.Size.Height);
			
			rightView.Frame = new CGRect(ContentView.Frame.Size.Width, 0,ContentView.Frame.Size.Width,ContentView.Frame.Size.Height);
			
			mainView.Frame = new CGRect(0, 0,ContentView.Frame.Size.Width, ContentView.Frame.Size.Height);
			
		saveImage.Frame = new CGRect(ContentView.Frame.Size.Width - 55,
			ContentView.Frame.Size.Height / 2 - 30, 40, 60);

		deleteImage.Frame = new CGRect(
			15, 
			ContentView.Frame.Size.Height / 2 - 30, 40, 60);
         
          progressView.Frame = new CGRect(0, 80, ContentView.Frame.Size.Width, 30);

	        team_hashtag.Frame = new CGRect(55, 12.5, 150, 20);
			player_name.Frame = new CGRect(55, 27.5, 135, 20);;

        // When the LIVE badge is visible, the status line starts at x=82 so it clears the 24-point
        // badge placed at x=55.
        if (live_label.Hidden)
        {
	        game_status.Frame = new CGRect(55, 55, ContentView.Frame.Size.Width - 65, 30);
        }
        else
        {
	        live_label.Frame = new CGRect(55, 64, 24, 12);
	        game_status.Frame = new CGRect(82, 55, ContentView.Frame.Size.Width - 82 - 10, 30);
        }
        favorite.Frame = new CGRect(20, 60, 20, 20);
        favorite_click.Frame = new CGRect(0, 35, 50, 50);

        headshot.Frame = new CGRect(10, 10, 40, 40);
        line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1);

        float counter = (float)((ContentView.Frame.Size.Width - 170) / 3);
        float startSection = 165;

		pickIcon.Frame = new CGRect(ContentView.Frame.Size.Width - 195 + 17.5, 17.5, 25, 25);
		pickButton.Frame = new CGRect(ContentView.Frame.Size.Width - 195, 0, 60, 60);
        float overSection = startSection + counter;
        under_label.Frame = new CGRect(ContentView.Frame.Size.Width - 132.5, 10, 60, 40);
        over_label.Frame = new CGRect(ContentView.Frame.Size.Width - 70, 10, 60, 40);
        
        under_button.Frame = new CGRect(ContentView.Frame.Size.Width - 132.5, 10, 60, 40);
        over_button.Frame = new CGRect(ContentView.Frame.Size.Width - 70, 10, 60, 40);
		// In pregame, actual shows the projection in the pick slot left of under and over.
		// Otherwise it takes the under slot, and closing_label takes the over slot.
		if (state.Equals("pregame"))
		{
			actual.Frame = new CGRect(ContentView.Frame.Size.Width - 195, 0, 60, 60);
		}
		else {
        	actual.Frame = new CGRect(ContentView.Frame.Size.Width - 132.5, 0, 60, 60);
	        closing_label.Frame = new CGRect(ContentView.Frame.Size.Width - 70, 0, 60, 60);
		}
        makeProgressView(this_prop, this_game);
	  }

		public override void PrepareForReuse()
		{
			base.PrepareForReuse();
		}
	}
}
