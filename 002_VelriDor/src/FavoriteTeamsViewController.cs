/*
 * Shows a modal screen where the user picks favorite teams. A row of sport buttons chooses which
 * sport's teams are fetched, a search field filters the loaded teams by city, hashtag or mascot,
 * and a collection view shows the result sorted by city. ViewDidLoad builds the views, gathers the
 * saved favorites of every onboarding sport into selectedTeams, and starts the first fetch for
 * NFL. current_teams_root keeps the last fetched teams and is what every search works from; each
 * search or sport change builds a new data source that is given this controller, and teamChanged
 * updates the strip of chosen logos at the bottom.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Foundation;
using JallaTra.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Linq;
using UIKit;
using CoreGraphics;
using System.Threading.Tasks;
using VelriDor;

namespace VelriDor {
	public class FavoriteTeamsViewController : RGViewController {

		UIView header = new UIView();
		UIButton back = new UIButton();
		UIActivityIndicatorView hud;
        UILabel titleLabel = new UILabel();

        Task<SAOTeamRecordsRootObject> teamtask;
        UICollectionView collectionView;


        UIScrollView teamScrollView = new UIScrollView();
        /// <summary>
        /// Chosen teams across all sports, not just the one on screen; seeded from the saved
        /// preferences in ViewDidLoad and changed only through teamChanged.
        /// </summary>
        List<SAOTeam> selectedTeams = new List<SAOTeam>();

        /// <summary>
        /// Sport whose teams are loaded; every data source gets its lowercased hashtag, and the
        /// same lowercased hashtag is the key for fetches and saved preferences.
        /// </summary>
        Sport currentSport = new Sport();


        UIView selected_view;
        UIView team_view;

        /// <summary>
        /// Last fetch result for currentSport; searches filter this list in memory and never
        /// refetch. After a fetch completes, data is never null because an empty list replaces a
        /// missing one.
        /// </summary>
        SAOTeamRecordsRootObject current_teams_root = new SAOTeamRecordsRootObject();
        UITextField searchTextField = new UITextField();
        UIScrollView sportsScroll = new UIScrollView();

        public FavoriteTeamsViewController() {
		}


		public override UIStatusBarStyle PreferredStatusBarStyle() {
            
            return UIStatusBarStyle.LightContent;
		}


		public override void ViewDidAppear(bool animated) {
			base.ViewDidAppear(animated);
			AppHelper.LogEvent("preferences", "preferences");
		}


		/// <summary>
		/// Frames here apply only on iOS 11 and later; older systems keep the frames from
		/// ViewDidLoad. Example with a team_view 600 tall: the grid spans y 170 to 530, and
		/// selected_view starts at 540 and is 88 tall. Each pass restores the 70-point bottom gap
		/// whether or not the strip is visible, so the 90-point gap set by updateTeamScroll lasts
		/// only until the next layout.
		/// </summary>
		public override void ViewDidLayoutSubviews() {
			base.ViewDidLayoutSubviews();
            EdgesForExtendedLayout = UIRectEdge.None;

			if(UIDevice.CurrentDevice.CheckSystemVersion(11, 0)) {
				// First throws if the application has no windows; only the first window's insets
				// are used.
				UIEdgeInsets safeAreaInsets = UIApplication.SharedApplication.Windows.First().SafeAreaInsets;

				header.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, 50 + safeAreaInsets.Top);
				back.Frame = new CoreGraphics.CGRect(10, safeAreaInsets.Top, 100, 40);
                team_view.Frame = new CGRect(0, safeAreaInsets.Top + 50, View.Frame.Width, View.Frame.Height - 50 - safeAreaInsets.Bottom - safeAreaInsets.Top);

                // These views are children of team_view, so their y values are measured from below
                // the header, not from the top of the screen.
                titleLabel.Frame = new CoreGraphics.CGRect(20, 10, View.Frame.Size.Width - 40, 60);

                searchTextField.Frame = new CoreGraphics.CGRect(20, 70, View.Frame.Size.Width - 40, 50);

                sportsScroll.Frame = new CoreGraphics.CGRect(20, 130, View.Frame.Size.Width - 40, 30);
                collectionView.Frame = new CGRect(0, 170, team_view.Frame.Size.Width, team_view.Frame.Height - 170 - 70);
                
                selected_view.Frame = new CoreGraphics.CGRect(0, collectionView.Frame.GetMaxY() + 10, View.Frame.Width, 88);

                // teamScrollView sits inside selected_view, so x 20 and y 0 are relative to that
                // strip.
                teamScrollView.Frame = new CoreGraphics.CGRect(20, 0, View.Frame.Size.Width - 40, 88);

            }
		}

        private static UIActivityIndicatorView ShowHUD(UIView view, string title, string message) {
			return new UIActivityIndicatorView();
        }


        public override void ViewDidLoad() {
			base.ViewDidLoad();
			
            header.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Size.Width, 70);
			header.BackgroundColor = Constants.Color.SAOHeaderBG;
			View.AddSubview(header);

            View.BackgroundColor = UIColor.White;

            // Placeholder frames; on iOS 11 and later ViewDidLayoutSubviews replaces them.
            back.Frame = new CoreGraphics.CGRect(5, 20, 40, 40);
            back.SetTitle("Back", UIControlState.Normal);
            back.SetTitleColor(UIColor.White, UIControlState.Normal);
            back.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            back.TouchUpInside += (sender, e) => {
                DismissModalViewController(true);
            };
            this.View.AddSubview(back);

            // Replaces the label from the field initializer; this new label is later added to
            // team_view, which moves it out of View because a view has only one superview.
            titleLabel = AppHelper.getLabel(UIFont.SystemFontOfSize(24, UIFontWeight.Bold), "Select Favorite Teams", UITextAlignment.Center, UIColor.Black, 0);
            View.AddSubview(titleLabel);

            searchTextField = new UITextField() {
                Placeholder = "Search"
            };
            searchTextField.BackgroundColor = Constants.Color.SAOLightGrayBG;
            searchTextField.Layer.CornerRadius = 8;
            searchTextField.Layer.MasksToBounds = true;

            UIView leftView = new UIView(new CGRect(0, 0, 10, 40));
            searchTextField.LeftView = leftView;
            searchTextField.LeftViewMode = UITextFieldViewMode.Always;
            searchTextField.AutocorrectionType = UITextAutocorrectionType.No;
            searchTextField.AutocapitalizationType = UITextAutocapitalizationType.None;
            searchTextField.TextContentType = UITextContentType.Password;
            searchTextField.KeyboardType = UIKeyboardType.EmailAddress;
            searchTextField.ReturnKeyType = UIReturnKeyType.Search;

            // Return only hides the keyboard; the grid is filtered by the EditingChanged and
            // EditingDidEnd handlers.
            searchTextField.ShouldReturn += (textField2) => {
                textField2.ResignFirstResponder();
                return true;
            };
            // Rebuilds the grid on every keystroke. Example: typing "Bo" becomes "bo" and keeps
            // each team whose lowercased city, hashtag or mascot contains "bo", sorted by city;
            // clearing the field shows all loaded teams again.
            searchTextField.EditingChanged += (sender, e) => {
                var search = searchTextField.Text.ToLower();
                OnboardingTeamsDataSource data_source;
                if (searchTextField.Text.Equals(""))
                {
                    data_source =
                    new OnboardingTeamsDataSource(null, current_teams_root.data.OrderBy(arg => arg.city).ToList(), this);
                    data_source.sport = currentSport.Hashtag.ToLower();

                }
                else {
                     data_source = new OnboardingTeamsDataSource(null,
                        current_teams_root.data.Where(arg1 => arg1.city.ToLower().Contains(search) || arg1.hashtag.ToLower().Contains(search) || arg1.mascot.ToLower().Contains(search))
                        .OrderBy(arg => arg.city).ToList(), this);
            data_source.sport = currentSport.Hashtag.ToLower();
                }
                collectionView.DataSource = data_source;
                collectionView.ReloadData();
            };
            // Runs the same filter once editing stops, so the grid matches the final text even if
            // the last change came without an EditingChanged event.
            searchTextField.EditingDidEnd += (sender, e) => {
                if (searchTextField.Text.Equals("")) {
                    var d_source = new OnboardingTeamsDataSource(null, current_teams_root.data.OrderBy(arg => arg.city).ToList(), this);
                    d_source.sport = currentSport.Hashtag.ToLower();

                    collectionView.DataSource = d_source;
                    collectionView.ReloadData();
                    return;
                }
                var search = searchTextField.Text.ToLower();

                var data_source =
                    new OnboardingTeamsDataSource(null, current_teams_root.data
                .Where(arg1 => arg1.city.ToLower().Contains(search) || arg1.hashtag.ToLower().Contains(search) || arg1.mascot.ToLower().Contains(search))
                        .OrderBy(arg => arg.city).ToList(), this);
                data_source.sport = currentSport.Hashtag.ToLower();

                collectionView.DataSource = data_source;
                collectionView.ReloadData();
            };

            sportsScroll = new UIScrollView();
            // The screen always opens on NFL, whatever PreferredSport was before.
            currentSport = (Sport)DataManager.Manager.GetSport((long)Constants.Sport.NFL);
            List<UIButton> sportsButtons = new List<UIButton>();
            // Running x offset for the next sport button; it ends as the scroll content width.
            float w = 0;

            for (int i = 0; i < DataManager.Manager.SAOOnboardingSports.Count; i++) {
                Sport sport = DataManager.Manager.SAOOnboardingSports[i];
                UIButton sportbutton = new UIButton();
                sportbutton.SetTitle(sport.Hashtag, UIControlState.Normal);
                sportbutton.TitleLabel.Font = UIFont.SystemFontOfSize(14, UIFontWeight.Semibold);
                sportbutton.Layer.CornerRadius = 8;
                sportbutton.Layer.MasksToBounds = true;
                sportbutton.Frame = new CGRect(w, 0, 65, 30);
                // SizeToFit shrinks the button to its title, then 20 points of padding are added
                // and a 10-point gap follows. Example: a 45-point title gives a 65-wide button at
                // w, and the next one starts at w + 75.
                sportbutton.SizeToFit();
                sportbutton.Frame = new CGRect(w, 0, sportbutton.Frame.Size.Width + 20, 30);
                w += (float)(sportbutton.Frame.Size.Width + 10);
                sportsScroll.AddSubview(sportbutton);
                // Only the button for currentSport starts black with white text; the others are
                // light gray with black text.
                if (sport.Id == currentSport.Id)
                {
                    sportbutton.BackgroundColor = UIColor.Black;
                    sportbutton.SetTitleColor(UIColor.White, UIControlState.Normal);
                }
                else {
                    sportbutton.BackgroundColor = Constants.Color.SAOLightGrayBG;
                    sportbutton.SetTitleColor(UIColor.Black, UIControlState.Normal);
                }
                // Each closure captures the sport declared inside this iteration, so every button
                // knows its own sport. The handler runs only after the loop, when sportsButtons is
                // full, and it recolors buttons by index, which assumes sportsButtons[j] was built
                // from SAOOnboardingSports[j].
                sportbutton.TouchUpInside += (sender, e) =>
                {
                    // Setting Text in code does not raise EditingChanged, so the grid is not
                    // refiltered here; the reload below shows the new sport unfiltered.
                    searchTextField.Text = "";
                    var preferredSport = DataManager.Manager.GetSport(sport.Id);

                    // PreferredSport is left unchanged if the lookup returns null, while
                    // currentSport below still switches to the tapped sport.
                    if (preferredSport != null)
                    {
                        DataManager.Manager.PreferredSport = preferredSport;
                    }
                    for (int j = 0; j < DataManager.Manager.SAOOnboardingSports.Count; j++) {
                        if (DataManager.Manager.SAOOnboardingSports[j].Id == sport.Id){
                            sportsButtons[j].SetTitleColor(UIColor.White, UIControlState.Normal);
                            sportsButtons[j].BackgroundColor = UIColor.Black;
                        }
                        else {
                            sportsButtons[j].BackgroundColor = Constants.Color.SAOLightGrayBG;
                            sportsButtons[j].SetTitleColor(UIColor.Black, UIControlState.Normal);
                        }
                    }
                    currentSport = sport;
                    // Each tap starts a new fetch; the result replaces current_teams_root and the
                    // grid on the main thread.
                    DataManager.Manager.GetTeamsBySport(currentSport.Hashtag.ToLower()).ContinueWith(task => {
                        BeginInvokeOnMainThread(() => {
                            var data = task.Result?.data != null ? task.Result : new SAOTeamRecordsRootObject { data = new List<SAOTeam>() };
                            current_teams_root = data;
                            var s_data_source = new OnboardingTeamsDataSource(null, data.data.OrderBy(arg => arg.city).ToList(), this);
                            s_data_source.sport = currentSport.Hashtag.ToLower();

                            collectionView.DataSource = s_data_source;
                            collectionView.ReloadData();
                        });
                    });
                };
                sportsButtons.Add(sportbutton);
            }
            // Content width includes the 10-point gap after the last button.
            sportsScroll.ContentSize = new CGSize(w, 30);

            // Bottom strip for the chosen team logos; it stays hidden until updateTeamScroll finds
            // at least one team. The negative shadow offset casts the shadow upward over the grid.
            selected_view = new UIView();
            UIView vert = new UIView();
            vert.BackgroundColor = UIColor.Clear.FromHexString("e5e5e5", 0.5f);
            vert.Frame = new CGRect(0, 87, View.Frame.Width, 1);
            selected_view.BackgroundColor = UIColor.White;
            selected_view.Layer.MasksToBounds = false;
            selected_view.Layer.ShadowOffset = new CGSize(0, -2);
            selected_view.Layer.ShadowRadius = 2;
            selected_view.Layer.ShadowOpacity = 0.2f;
            selected_view.Layer.ShadowColor = UIColor.Black.CGColor;
            selected_view.Hidden = true;


            var teamFlowLayout = new AlternatingFlowLayout(View.Frame.Width / 2 - 25, 125);

            // The frame is temporary; layout code sets the real one.
            collectionView = new UICollectionView(View.Frame, teamFlowLayout);



            selected_view.AddSubviews(vert,teamScrollView);
            team_view = new UIView();
            // team_view holds everything below the header, so moving or resizing it carries all
            // these views together.
            team_view.AddSubviews(titleLabel, searchTextField, collectionView, sportsScroll, selected_view);
            View.AddSubview(team_view);

            // Saved favorites are keyed by lowercased hashtag; teams of each onboarding sport with
            // an entry are appended in the order of SAOOnboardingSports.
            selectedTeams.Clear();

            for (int i = 0; i < DataManager.Manager.SAOOnboardingSports.Count; i++) {
                Sport sport = DataManager.Manager.SAOOnboardingSports[i];
                if (DataManager.Manager.userPreferenceData?.teams != null && DataManager.Manager.userPreferenceData.teams.ContainsKey(sport.Hashtag.ToLower())) {
                    selectedTeams.AddRange(DataManager.Manager.userPreferenceData.teams[sport.Hashtag.ToLower()]);
                }
            }

            // The first load runs on a background continuation, and UIKit may only be touched on
            // the main thread, hence BeginInvokeOnMainThread. A failed request gives no teams, and
            // the grid is then left empty.
            DataManager.Manager.GetTeamsBySport(currentSport.Hashtag.ToLower()).ContinueWith(task => {
                BeginInvokeOnMainThread(() => {
                    var data = task.Result?.data != null ? task.Result : new SAOTeamRecordsRootObject { data = new List<SAOTeam>() };
                    current_teams_root = data;
                    collectionView.BackgroundColor = UIColor.White;

                    // Registers the cell class here, before the first data source is set on the
                    // grid.
                    collectionView.RegisterClassForCell(typeof(SAOTeamCell), "SAOTeamCell");

                    var data_source = new OnboardingTeamsDataSource(null, data.data.OrderBy(arg => arg.city).ToList(), this);
                    data_source.sport = currentSport.Hashtag.ToLower();

                    collectionView.DataSource = data_source;
                    collectionView.ReloadData();
                    // The strip of saved favorites is drawn only once this first fetch has
                    // finished.
                    updateTeamScroll();
                });
            });
        }
        /// <summary>
        /// Removes every chip and redraws one per selected team, in list order. Chips are 40 points
        /// square and 50 apart from x 20; for three teams they sit at x 20, 70 and 120 and the
        /// content width is 170. With teams it shows the strip and shortens the grid to leave 90
        /// points below; with none it hides the strip and restores the 70-point gap.
        /// </summary>
        void updateTeamScroll() {
            foreach (UIView v in teamScrollView.Subviews)
            {
                v.RemoveFromSuperview();
            }
            float cx = 20;
            if (selectedTeams.Count > 0)
            {
                foreach (SAOTeam team in selectedTeams)
                {
                    UIView v = new UIView();
                    v.BackgroundColor = UIColor.Clear.FromHexString("A4A4AA", 0.15f);
                    v.Layer.CornerRadius = 20;
                    v.Layer.MasksToBounds = true;

                    UIImageView LogoImageView = new UIImageView();
                    LogoImageView.ContentMode = UIViewContentMode.ScaleAspectFit;
                    v.AddSubview(LogoImageView);

                    teamScrollView.AddSubview(v);
                    // Teams without a logo still get an empty chip so their place in the row
                    // stays.
                    if (!string.IsNullOrEmpty(team?.logo))
                    {
                        // Looks for a cached image whose teamurl equals the logo string exactly;
                        // on a hit it is shown at once.
                        var list = SAOImageManager.Instance.allTeamImages.Where((arg) => arg.teamurl.Equals(team.logo)).ToList();
                        if (list.Count > 0)
                        {
                            LogoImageView.Image = list[0].image;
                        }
                        else {
                            // On a cache miss the chip shows a blank image, and the logo URL and
                            // image view are passed to SAOImageManager on a thread-pool thread.
                            LogoImageView.Image = new UIImage();
                            Task.Run(() =>
                            {
                                SAOImageManager.Instance.getTeamData(team.logo, LogoImageView);
                            });
                        }
                    }
                    v.Frame = new CGRect(cx, 24, 40, 40);
                    LogoImageView.Frame = new CGRect(8, 8, 24, 24);
                    cx += 50;
                }
                teamScrollView.ContentSize = new CGSize(cx, 88);
                selected_view.Hidden = false;
                collectionView.Frame = new CGRect(0, 170, team_view.Frame.Size.Width, team_view.Frame.Height - 170 - 90);
                selected_view.Frame = new CGRect(0, collectionView.Frame.GetMaxY() + 10, View.Frame.Width, 88);

            }
            else {
                selected_view.Hidden = true;
                collectionView.Frame = new CGRect(0, 170, team_view.Frame.Size.Width, team_view.Frame.Height - 170 - 70);
            }
        }
        /// <summary>
        /// Public entry for toggling a team; a null team is ignored. Selecting appends without
        /// checking for an existing match, so one team can be listed twice. Deselecting removes at
        /// most one matching entry, and both cases redraw the strip.
        /// </summary>
        public void teamChanged(SAOTeam team, bool isSelected) {
            if (team is null) {
                return;
            }

            if (isSelected)
            {
                selectedTeams.Add(team);
            }
            else {
                SAOTeam t = null;
                foreach (SAOTeam saoTeam in selectedTeams) {
                    // Teams are matched by logo, ignoring case (by city and mascot without a logo),
                    // rather than by reference, because saved teams and grid teams are separate
                    // objects. Only the first match is removed.
                    if (saoTeam.logo != null ? saoTeam.logo.ToLower().Equals(team.logo?.ToLower()) : saoTeam.city == team.city && saoTeam.mascot == team.mascot) {
                        t = saoTeam;
                        break;
                    }
                }
                if(t != null)
                    selectedTeams.Remove(t);
            }
            updateTeamScroll();
        }

        public override void ViewWillAppear(bool animated) {
			base.ViewWillAppear(animated);
        }

		private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings() {
		ContractResolver = new CamelCasePropertyNamesContractResolver()
		};
	}
}
