/*
 * Backs a one-section table of books that works as a single-choice list when primary is true and a
 * multi-choice list otherwise. The constructor fills a parallel isChecked list from the stored
 * user preferences by matching names without regard to case. GetCell reads that list. RowSelected
 * toggles it, writes the change into DataManager.Manager.userPreferenceData, awaits the matching
 * write call and then reloads the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using JallaTra.Core.Models;
using UIKit;
namespace VelriDor
{
	public class SAOBooksTableDataSource : UITableViewSource
	{
		public List<SAOBookObject> books;
		/// <summary>
		/// isChecked[i] holds the check state of books[i], so both lists must keep the same length
		/// and order.
		/// </summary>
		public List<bool> isChecked;
		public bool isPrimary;
		public SAOBooksTableDataSource(List<SAOBookObject> mybooks, bool primary)
		{
			books = new List<SAOBookObject>();
			isChecked = new List<bool>();
			// books now refers to the caller's own list, not a copy.
			books = mybooks;
			isChecked.AddRange(Enumerable.Repeat(false, books.Count).ToList());
			isPrimary = primary;
			if (isPrimary)
			{
				if (DataManager.Manager.userPreferenceData?.primaryBook?.name != null)
				{
					for (int i = 0; i < books.Count; i++)
					{
						// Every book whose name matches, ignoring case, gets checked. Duplicate
						// names therefore give more than one checked row.
						if (books[i].name.ToLower().Equals(DataManager.Manager.userPreferenceData.primaryBook.name.ToLower()))
						{
							isChecked[i] = true;
						}
					}
				}
			}
			else if (!isPrimary)
			{
				if (DataManager.Manager.userPreferenceData?.secondaryBooks != null && DataManager.Manager.userPreferenceData.secondaryBooks.Count > 0)
				{
					for (int i = 0; i < books.Count; i++)
					{
						// A book is checked when any stored secondary book has the same name,
						// ignoring case.
						if (DataManager.Manager.userPreferenceData?.secondaryBooks?.Where(arg => books[i].name.ToLower().Equals(arg.name.ToLower())).ToList()?.Count > 0)
						{
							isChecked[i] = true;
						}
					}
				}
			}
		}
		public override nint RowsInSection(UITableView tableview, nint section)
		{
			return (nint)books.Count;
		}
		public override nint NumberOfSections(UITableView tableView)
		{
			return 1;
		}
		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			var myCell = new NSString("SAOBooksTableCell");
			SAOBooksTableCell cell = tableView.DequeueReusableCell(myCell) as SAOBooksTableCell;
			if (cell == null)
			{
				cell = new SAOBooksTableCell(myCell);
			}
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			cell.SelectionStyle = UITableViewCellSelectionStyle.None;
			cell.UpdateCell(books[indexPath.Row], isChecked[indexPath.Row]);
			return cell;
		}
		public override async void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			tableView.DeselectRow(indexPath, animated: false);
			tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			tableView.BeginUpdates(); tableView.EndUpdates();
			// In primary mode, tapping an unchecked row clears every mark first, so the toggle
			// below leaves only that row checked. Tapping the checked row just unchecks it.
			if (isPrimary && !isChecked[indexPath.Row])
			{
				isChecked.Clear();
				isChecked.AddRange(Enumerable.Repeat(false, books.Count).ToList());
			}
			isChecked[indexPath.Row] = !isChecked[indexPath.Row];
			if (isPrimary)
			{
				if (isChecked[indexPath.Row])
				{
					// Unchecking the primary row writes nothing, so the earlier primaryBook stays
					// stored.
					DataManager.Manager.userPreferenceData.primaryBook = books[indexPath.Row];
					await DataManager.Manager.writeMyPrimaryBookData();
				}
			}
			else
			{
				if (isChecked[indexPath.Row])
				{
					DataManager.Manager.userPreferenceData.secondaryBooks.Add(books[indexPath.Row]);
				}
				else
				{
					// List.Remove drops the first entry equal to this book object and does nothing
					// if there is none.
					DataManager.Manager.userPreferenceData.secondaryBooks.Remove(books[indexPath.Row]);
				}
				await DataManager.Manager.writeMySecondaryBooksData();
			}
			// CellAt returns null for rows that are off screen, so this image swap only reaches a
			// visible cell. The reload below redraws every row from isChecked either way.
			SAOBooksTableCell myCell = (SAOBooksTableCell)tableView.CellAt(indexPath);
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
		/// With one section, section is always 0 here, which gives a clear header of zero height.
		/// The 10-point spacer would only apply to later sections.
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
