/*
 * Backs a one-section table of states where at most one state is meant to be chosen. The
 * constructor checks the state whose name matches the stored location, ignoring case. RowSelected
 * toggles a parallel isChecked list. Choosing a state sends its abbreviation as a OneSignal
 * "state" tag, writes it under the "STATE" setting, stores the state as the user's location and
 * awaits writeMyLocationData. It then redraws the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using OneSignalSDK.DotNet;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;
namespace VelriDor
{
	public class SAOStatesTableDataSource : UITableViewSource
	{
		public List<SAOLocation> states = new List<SAOLocation>();
		/// <summary>
		/// isChecked[i] is the check state of states[i], so both lists must keep the same length
		/// and order.
		/// </summary>
		public List<bool> isChecked = new List<bool>();
		/// <summary>
		/// Each instance makes its own SettingsManager, used only for the "STATE" write.
		/// </summary>
		protected readonly ISettingsManager SettingsManager = new SettingsManager();
		public SAOStatesTableDataSource(List<SAOLocation> mystates)
		{
			states = mystates;
			isChecked.AddRange(Enumerable.Repeat(false, states.Count).ToList());
			if (DataManager.Manager.userPreferenceData?.Location?.Name != null) {
				for (int i = 0; i < states.Count; i++) {
					// The match ignores case, so a stored "Ohio" checks a row named "OHIO".
					if (states[i].Name.ToLower().Equals(DataManager.Manager.userPreferenceData.Location.Name.ToLower())) {
						isChecked[i] = true;
					}
				}
			}
		}
		public override nint RowsInSection(UITableView tableview, nint section)
		{
			return (nint)states.Count;
		}
		public override nint NumberOfSections(UITableView tableView)
		{
			return 1;
		}
		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			var myCell = new NSString("SAOStateTableCell");
			SAOStateTableCell cell = tableView.DequeueReusableCell(myCell) as SAOStateTableCell;
			if (cell == null)
			{
				cell = new SAOStateTableCell(myCell);
			}
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			cell.SelectionStyle = UITableViewCellSelectionStyle.None;
			cell.UpdateCell(states[indexPath.Row], isChecked[indexPath.Row]);
			return cell;
		}
		public override async void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			tableView.DeselectRow(indexPath, animated: false);
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			tableView.BeginUpdates(); tableView.EndUpdates();
			// Tapping an unchecked row resets every mark first, so after the toggle only that row
			// is checked. Tapping a checked row just unchecks it.
			if (!isChecked[indexPath.Row]) {
				isChecked.Clear();
				isChecked.AddRange(Enumerable.Repeat(false, states.Count).ToList());
			}
			isChecked[indexPath.Row] = !isChecked[indexPath.Row];
			// Nothing is written on uncheck, so the stored location, tag and setting keep the last
			// chosen state.
			if (isChecked[indexPath.Row])
			{
				OneSignal.User.AddTag("state", states[indexPath.Row].Abbreviations);
				SettingsManager.Write<string>("STATE", states[indexPath.Row].Abbreviations);
				DataManager.Manager.userPreferenceData.Location = states[indexPath.Row];
				await DataManager.Manager.writeMyLocationData();

			}
			// CellAt gives null for rows off screen, so only a visible cell gets its image
			// swapped. ReloadData then redraws all rows from isChecked.
			SAOStateTableCell myCell = (SAOStateTableCell)tableView.CellAt(indexPath);
			if (myCell != null)
			{
				if (isChecked[indexPath.Row])
				{
					myCell.checkmark.Image = UIImage.FromBundle("checked");
				}
				else
				{
					myCell.checkmark.Image = UIImage.FromBundle("unchecked");
				}
			}
			tableView.ReloadData();
		}
		public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
			return new nfloat(56);
		}
		public override nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath)
		{

			return new nfloat(56);
		}
		/// <summary>
		/// NumberOfSections returns 1, so section is 0 here and the header is a clear view of zero
		/// height.
		/// </summary>
		public override UIView GetViewForHeader(UITableView tableView, nint section)
		{
			int height = 0;
			if (section > 0)
			{
				height = 10;
			}
			return new UIView(new CoreGraphics.CGRect(0, 0, tableView.Frame.Size.Width, height))
			{
				BackgroundColor = UIColor.Clear
			};
		}
		public override nfloat GetHeightForHeader(UITableView tableView, nint section)

		{
			if (section > 0)
			{
				return new nfloat(10);
			}
			return new nfloat(0);
		}

	}
}
