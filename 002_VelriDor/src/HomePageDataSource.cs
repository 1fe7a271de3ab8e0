/*
 * Feeds a single-section collection view whose cells each host one prebuilt view from customViews.
 * GetItemsCount and GetCell both read that list, so it must be assigned before the collection view
 * asks for data.
 */
using System;
using System.Collections.Generic;
using UIKit;

namespace VelriDor 
{
	public class HomePageDataSource : UICollectionViewDataSource
	{
		public List<UIView> customViews;
		public UIViewController mycontroller;

		public HomePageDataSource(UIViewController controller)
		{
			mycontroller = controller;
		}

		public override nint NumberOfSections (UICollectionView collectionView)
		{
			return 1;
		}

		public override nint GetItemsCount (UICollectionView collectionView, nint section)
		{
			// A null customViews list throws here, so the list must be set before the first
			// reload.
			return customViews.Count;
		}

		public override UICollectionViewCell GetCell (UICollectionView collectionView, Foundation.NSIndexPath indexPath)
		{
			UICollectionViewCell cell = (UICollectionViewCell)collectionView.DequeueReusableCell ("HomePageCollectionViewCell", indexPath) as UICollectionViewCell;
			if (cell == null) 
			{
				cell = new UICollectionViewCell();
			}

			// Dequeued cells are reused, so views left from an earlier row are removed first;
			// otherwise views from several rows would stack in one cell.
			foreach (UIView subview in cell.ContentView)
			{
				subview.RemoveFromSuperview();
			}

			// A row past the end of the list gets an empty cell instead of an index error.
			if (customViews.Count > indexPath.Row) 
			{
				var item = customViews[indexPath.Row];
				cell.ContentView.AddSubview (item);
				// Sizes the content view to the hosted view's frame.
				cell.ContentView.Frame = item.Frame;
			}

		    return cell;
		}
	}
}
