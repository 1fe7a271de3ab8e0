/*
 * Shows one team as a logo and name inside a bordered box, and tapping it adds the team to or
 * removes it from the user's saved teams for the data source's sport. ConfigureCell must run
 * before any tap, because the tap handler reads the team it stores. The handler matches teams by
 * city and mascot, ignoring case, and updates the shared preference dictionary. It then awaits a
 * write and restyles the box. Finally it reports the change to the data source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using UIKit;
using JallaTra.Core.Models;

namespace VelriDor
{
	public class SAOTeamCell : UICollectionViewCell
	{
		public OnboardingTeamsDataSource datasource;
		public int thisRow = 0;

		/// <summary>
		/// Set only by ConfigureCell and read by the tap handler.
		/// </summary>
		SAOTeam thisTeam;

		public UIImageView LogoImageView { get; private set; }
		public UILabel NameLabel { get; private set; }
		public UIView BoxView { get; private set; }

		public UIButton Button { get; set; }

		[Foundation.Export("initWithFrame:")]
		public SAOTeamCell(CGRect frame) : base(frame)
		{
			BoxView = new UIView
			{
				BackgroundColor = UIColor.Clear,
				Layer =
								{
									BorderColor = UIColor.Clear.FromHexString("e5e5e5", 0.5f).CGColor,
									BorderWidth = 1,
									CornerRadius = 8
								}
			};
			ContentView.AddSubview(BoxView);

			LogoImageView = new UIImageView
			{
				ContentMode = UIViewContentMode.ScaleAspectFit
			};

			ContentView.AddSubview(LogoImageView);

			// The label takes the bottom 40% of the starting frame: a 100-high cell gives y = 60,
			// height 40. LayoutSubviews does not resize it.
			NameLabel = new UILabel(new CGRect(0, frame.Height * 0.6, frame.Width, frame.Height * 0.4))
			{
				TextAlignment = UITextAlignment.Center,
				Lines = 0,
			};

			ContentView.AddSubview(NameLabel);

			// The button is added last, so it sits above the other views. LayoutSubviews stretches
			// it over the whole content view so it receives every tap.
			this.Button = new UIButton();
			this.ContentView.AddSubview(this.Button);

			this.Button.TouchUpInside += async (sender, e) =>
			{
				bool isSelected = false;
				// The current state comes from the saved data, not from the box colour, so a
				// reused cell still toggles correctly.
				if (DataManager.Manager.userPreferenceData?.teams != null && DataManager.Manager.userPreferenceData.teams.ContainsKey(datasource.sport) && DataManager.Manager.userPreferenceData.teams[datasource.sport].Where(arg => arg.city.ToLower().Equals(thisTeam.city.ToLower()) && arg.mascot.ToLower().Equals(thisTeam.mascot.ToLower())).ToList().Count > 0)
				{
					isSelected = true;
				}

				isSelected = !isSelected;

				if (DataManager.Manager.userPreferenceData?.teams == null)
				{
					DataManager.Manager.userPreferenceData.teams = new Dictionary<string, List<SAOTeam>>();
				}

				if (!DataManager.Manager.userPreferenceData.teams.ContainsKey(datasource.sport))
				{
					DataManager.Manager.userPreferenceData.teams.Add(datasource.sport, new List<SAOTeam>());
				}

				if (!isSelected)
				{
					SAOTeam teamToDelete = null;
					// Only the first match is removed, because the loop breaks on it.
					foreach (SAOTeam item in DataManager.Manager.userPreferenceData.teams[datasource.sport])
					{
						if (item.city.ToLower().Equals(thisTeam.city.ToLower()) && item.mascot.ToLower().Equals(thisTeam.mascot.ToLower()))
						{
							teamToDelete = item;
							break;
						}
					}

					if (teamToDelete != null)
					{
						DataManager.Manager.userPreferenceData.teams[datasource.sport].Remove(teamToDelete);
					}
				}
				else
				{
					DataManager.Manager.userPreferenceData.teams[datasource.sport].Add(thisTeam);
				}

				// The box is restyled and the data source notified only after the write finishes.
				await DataManager.Manager.writeMyTeamsData();

				if (isSelected)
				{
					BoxView.BackgroundColor = UIColor.Clear.FromHexString("246FFA", 0.12f);
					BoxView.Layer.BorderColor = UIColor.Clear.FromHexString("246FFA", 1f).CGColor;
				}
				else
				{
					BoxView.BackgroundColor = UIColor.Clear;
					BoxView.Layer.BorderColor = UIColor.Clear.FromHexString("e5e5e5", 0.5f).CGColor;
				}
				datasource.teamChanged(thisTeam, isSelected);

			};
		}

		public void ConfigureCell(SAOTeam team, bool isChecked, int row)
		{
			thisTeam = team;
			thisRow = row;

			NameLabel.Text = team.hashtag + " " + team.mascot;

			if (!String.IsNullOrEmpty(team?.logo))
			{
				var foundImages = SAOImageManager.Instance.allTeamImages.Where(arg => arg.teamurl.Equals(team.logo)).ToList();
				if (foundImages.Count > 0)
				{
					this.LogoImageView.Image = foundImages[0].image;
				}
				else
				{
					// A blank image clears the logo a reused cell showed for an earlier team.
					this.LogoImageView.Image = new UIImage();
					Task.Run(() =>
					{
						// The passed check is true only while this cell still shows the same team,
						// since the cell can be reused before the fetch ends.
						SAOImageManager.Instance.getTeamData(team.logo, this.LogoImageView, () => thisTeam == team);
					});
				}
			}

			if (isChecked)
			{
				BoxView.BackgroundColor = UIColor.Clear.FromHexString("246FFA", 0.12f);
				BoxView.Layer.BorderColor = UIColor.Clear.FromHexString("246FFA", 1f).CGColor;
			}
			else
			{
				BoxView.BackgroundColor = UIColor.Clear;
				BoxView.Layer.BorderColor = UIColor.Clear.FromHexString("e5e5e5", 0.5f).CGColor;
			}
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews();

			// The 50x50 logo is centred 10 pt from the top, e.g. width 150 gives x = 50.
			LogoImageView.Frame = new CGRect(ContentView.Frame.Size.Width / 2 - 25, 10, 50, 50);
			BoxView.Frame = new CGRect(0, 0, ContentView.Frame.Size.Width, ContentView.Frame.Size.Height);
			Button.Frame = new CGRect(0, 0, ContentView.Frame.Size.Width, ContentView.Frame.Size.Height);
		}
	}
}
