/*
 * Fills a one-section collection view with team cells. A cell shows as selected when the stored
 * team list for the current sport holds a team with the same city and mascot, ignoring case. Each
 * cell keeps a reference back to this source so it can report changes through teamChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
	public class OnboardingTeamsDataSource : UICollectionViewDataSource
	{
		public SAONewOnboardingView mycontroller;
		public FavoriteTeamsViewController my_teams_controller;
		public List<SAOTeam> teams = new List<SAOTeam>();
		/// <summary>
		/// This key picks the stored team list to compare against. It stays "nfl" unless a caller
		/// changes it.
		/// </summary>
		public string sport = "nfl";
		public OnboardingTeamsDataSource(SAONewOnboardingView controller, List<SAOTeam> myteams, FavoriteTeamsViewController teamController = null)
		{
			teams = myteams;
			mycontroller = controller;
			my_teams_controller = teamController;
		}
		public void teamChanged(SAOTeam team, bool isSelected)
		{
			// Only one controller hears about a change. When both are set, the onboarding view
			// wins and the favorites controller is skipped.
			if (mycontroller != null) {
				mycontroller.teamChanged(team, isSelected);
				return;
			}
			if (my_teams_controller != null) {
				my_teams_controller.teamChanged(team, isSelected);
			}
		}
		public override nint NumberOfSections(UICollectionView collectionView) { return 1; }
		public override nint GetItemsCount(UICollectionView collectionView, nint section) { return teams.Count; }
		public override UICollectionViewCell GetCell(UICollectionView collectionView, NSIndexPath indexPath)
		{
			SAOTeamCell cell = (SAOTeamCell)collectionView.DequeueReusableCell("SAOTeamCell", indexPath);
			var team = teams[indexPath.Row];
			bool selected = false;
			// For example, a stored "Green Bay"/"Packers" marks a listed "green bay"/"PACKERS" as
			// selected. A missing preference object, team map or sport key leaves the cell
			// unselected.
			if (
					DataManager.Manager.userPreferenceData?.teams != null
					&& DataManager.Manager.userPreferenceData.teams.ContainsKey(sport)
					&& DataManager.Manager.userPreferenceData.teams[sport].Where(arg => arg.city.ToLower().Equals(team.city.ToLower()) && arg.mascot.ToLower().Equals(team.mascot.ToLower())).ToList().Count > 0)
			{
				selected = true;
			}
			cell.ConfigureCell(team, selected, indexPath.Row);
			cell.datasource = this;
			return cell;
		}
	}
}
