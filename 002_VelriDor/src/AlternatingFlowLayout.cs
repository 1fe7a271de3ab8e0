using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace VelriDor
{
	public class AlternatingFlowLayout : UICollectionViewFlowLayout
{
    /// <summary>
    /// Vertical flow layout with fixed item size, 10-point line spacing and 20-point side insets.
    /// </summary>
    public AlternatingFlowLayout(nfloat cellWidth, nfloat cellHeight)
    {
			ItemSize = new CGSize(cellWidth, cellHeight); // Set cell size
			MinimumLineSpacing = 10;
			MinimumInteritemSpacing = 0;
			SectionInset = new UIEdgeInsets(10, 20, 10, 20); // Insets
			ScrollDirection = UICollectionViewScrollDirection.Vertical;
    }

    // This method overrides the layout attributes and aligns the cells to alternating sides
    public override UICollectionViewLayoutAttributes[] LayoutAttributesForElementsInRect(CGRect rect)
    {
        var attributes = base.LayoutAttributesForElementsInRect(rect);

        for (int i = 0; i < attributes.Length; i++)
        {
            var currentAttributes = attributes[i];
            // Supplementary views (headers, footers) have a kind and keep their frames.
            if (currentAttributes.RepresentedElementKind == null) // Only modify cell attributes
            {
                // Check for even/odd to alternate the x position
                var frame = currentAttributes.Frame;
                // Parity comes from the item index, so it stays the same as the rect scrolls.
                // Even goes left at x = 20; odd goes right, e.g.
                // width 375, cell 150: 375 - 20 - 150 = 205.
                frame.X = (currentAttributes.IndexPath.Item % 2 == 0) ? SectionInset.Left : CollectionView.Frame.Width - SectionInset.Right - frame.Width;
                currentAttributes.Frame = frame;
            }
        }
        return attributes;
    }
}
}
