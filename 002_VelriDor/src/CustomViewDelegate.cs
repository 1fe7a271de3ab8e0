using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using UIKit;

namespace VelriDor
{
	/// <summary>
	/// Sizes each home page cell to the card it holds, so every card keeps its own height.
	/// </summary>
	public class CustomViewDelegate : UICollectionViewDelegateFlowLayout
	{
		public List<UIView> myViews;

		public override CGSize GetSizeForItem(UICollectionView collectionView, UICollectionViewLayout layout, NSIndexPath indexPath)
		{
			return myViews[indexPath.Row].Frame.Size;
		}
	}
}
