// Stand-in for Apple's UIKit (iOS): a collection view shows its data source's items as subviews; touching one selects it through the delegate.
using System;
using System.Collections;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial interface IUICollectionViewDataSource { }
	public partial interface IUICollectionViewDelegate { }

	public partial class UICollectionView : UIScrollView
	{
		IUICollectionViewDataSource dataSource;
		readonly List<UICollectionViewCell> shown = new List<UICollectionViewCell>();
		readonly Dictionary<string, Stack<UICollectionViewCell>> reusable = new Dictionary<string, Stack<UICollectionViewCell>>();
		readonly Dictionary<string, Type> registered = new Dictionary<string, Type>();

		public UICollectionView(CGRect frame, UICollectionViewLayout layout) : base(frame) { CollectionViewLayout = layout; if (layout != null) layout.CollectionView = this; }

		internal UICollectionViewLayout CollectionViewLayout { get; }
		public virtual IUICollectionViewDataSource DataSource { get => dataSource; set { dataSource = value; rowsLoaded = false; } }
		public new virtual IUICollectionViewDelegate Delegate { get; set; }

		internal override void LoadRows()
		{
			if (dataSource != null)
				ReloadData();
		}

		public void RegisterClassForCell(Type cellType, string reuseIdentifier) => registered[reuseIdentifier] = cellType;

		/// <summary>A cell given back by an earlier reload, or a new one of the class registered.</summary>
		public UICollectionViewCell DequeueReusableCell(string reuseIdentifier, NSIndexPath indexPath)
		{
			if (reusable.TryGetValue(reuseIdentifier, out var stack) && stack.Count > 0)
			{
				var cell = stack.Pop();
				cell.PrepareForReuse();
				return cell;
			}
			if (!registered.TryGetValue(reuseIdentifier, out var type))
				throw new InvalidOperationException($"could not dequeue a view of kind: UICollectionElementKindCell with identifier {reuseIdentifier}");
			var created = type.GetConstructor(new[] { typeof(CGRect) }) != null
				? (UICollectionViewCell)Activator.CreateInstance(type, CGRect.Empty)
				: (UICollectionViewCell)Activator.CreateInstance(type);
			created.ReuseIdentifier = reuseIdentifier;
			return created;
		}

		/// <summary>Asks the data source for every item again, lays them out in rows of the flow layout's item size; old cells go back for reuse.</summary>
		public void ReloadData()
		{
			rowsLoaded = true;
			foreach (var cell in shown)
			{
				cell.RemoveFromSuperview();
				cell.Collection = null;
				if (cell.ReuseIdentifier == null)
					continue;
				if (!reusable.TryGetValue(cell.ReuseIdentifier, out var stack))
					reusable[cell.ReuseIdentifier] = stack = new Stack<UICollectionViewCell>();
				stack.Push(cell);
			}
			shown.Clear();
			// A data source that implements the interface without deriving from
			// UICollectionViewDataSource gives no cells here, unlike UIKit, which asks any data
			// source.
			if (!(dataSource is UICollectionViewDataSource source))
				return;
			var flow = CollectionViewLayout as UICollectionViewFlowLayout;
			var size = flow?.ItemSize ?? new CGSize(50, 50);
			nfloat x = 0, y = 0, rowHeight = 0;
			var sections = source.NumberOfSections(this);
			for (nint section = 0; section < sections; section++)
			{
				var items = source.GetItemsCount(this, section);
				for (nint item = 0; item < items; item++)
				{
					var path = NSIndexPath.FromRowSection(item, section);
					var cell = source.GetCell(this, path);
					// A null cell is skipped here, while UIKit throws when the data source gives
					// back no cell.
					if (cell == null)
						continue;
					if (Delegate is UICollectionViewDelegateFlowLayout sizer)
						size = sizer.GetSizeForItem(this, CollectionViewLayout, path);
					// Sections run on in one flow, and SectionInset and ScrollDirection are
					// ignored here; UIKit's flow layout starts each section on a new line inside
					// its insets and can scroll sideways.
					if (x > 0 && x + size.Width > Frame.Width)
					{
						x = 0;
						y += rowHeight + (flow?.MinimumLineSpacing ?? 0);
						rowHeight = 0;
					}
					cell.Frame = new CGRect(x, y, size.Width, size.Height);
					x += size.Width + (flow?.MinimumInteritemSpacing ?? 0);
					rowHeight = (nfloat)Math.Max((double)rowHeight, (double)size.Height);
					cell.Collection = this;
					cell.IndexPath = path;
					shown.Add(cell);
					AddSubview(cell);
					cell.needsLayout = true;
					cell.LayoutIfNeeded();
				}
			}
			ContentSize = new CGSize(Frame.Width, y + rowHeight);
		}
	}

	public abstract partial class UICollectionViewDataSource : NSObject, IUICollectionViewDataSource
	{
		public virtual nint NumberOfSections(UICollectionView collectionView) => 1;
		public abstract nint GetItemsCount(UICollectionView collectionView, nint section);
		public abstract UICollectionViewCell GetCell(UICollectionView collectionView, NSIndexPath indexPath);
	}

	public partial class UICollectionViewDelegate : NSObject, IUICollectionViewDelegate
	{
		public virtual void ItemSelected(UICollectionView collectionView, NSIndexPath indexPath) { }
	}

	public partial class UICollectionViewCell : UIView
	{
		UIView contentView;

		public UICollectionViewCell() { }
		public UICollectionViewCell(CGRect frame) : base(frame) { }

		internal string ReuseIdentifier { get; set; }
		public virtual bool Selected { get; set; }

		public UIView ContentView
		{
			get
			{
				if (contentView == null)
				{
					contentView = new UIView(new CGRect(0, 0, Frame.Width, Frame.Height));
					InsertSubview(contentView, 0);
				}
				return contentView;
			}
		}

		public virtual void PrepareForReuse() { }

		internal UICollectionView Collection { get; set; }
		internal NSIndexPath IndexPath { get; set; }

		internal override string ScreenText => HeldTexts;

		internal override bool ScreenTouchable => Collection?.Delegate is UICollectionViewDelegate || base.ScreenTouchable;

		internal override void ScreenTouch()
		{
			// Touching calls ItemSelected straight away and leaves the cell's Selected unchanged,
			// whereas UIKit first asks ShouldSelectItem and marks the cell selected.
			if (Collection?.Delegate is UICollectionViewDelegate d)
				d.ItemSelected(Collection, IndexPath);
			else
				base.ScreenTouch();
		}
	}

	public partial class UICollectionViewDelegateFlowLayout : UICollectionViewDelegate
	{
		public virtual CGSize GetSizeForItem(UICollectionView collectionView, UICollectionViewLayout layout, NSIndexPath indexPath)
			=> (layout as UICollectionViewFlowLayout)?.ItemSize ?? new CGSize(50, 50);
	}

	public partial class UICollectionViewLayout : NSObject
	{
		public UICollectionView CollectionView { get; internal set; }

		public virtual UICollectionViewLayoutAttributes[] LayoutAttributesForElementsInRect(CGRect rect) => new UICollectionViewLayoutAttributes[0];
	}

	public partial class UICollectionViewFlowLayout : UICollectionViewLayout
	{
		public virtual CGSize ItemSize { get; set; } = new CGSize(50, 50);
		public virtual nfloat MinimumLineSpacing { get; set; } = 10;
		public virtual nfloat MinimumInteritemSpacing { get; set; } = 10;
		public virtual UIEdgeInsets SectionInset { get; set; }
		public virtual UICollectionViewScrollDirection ScrollDirection { get; set; }
	}

	public partial class UICollectionViewLayoutAttributes : NSObject
	{
		public virtual CGRect Frame { get; set; }
		public virtual string RepresentedElementKind { get; set; }
		public virtual NSIndexPath IndexPath { get; set; }
	}

	public enum UICollectionViewScrollDirection : long { Vertical, Horizontal }

	public partial class UIView : IEnumerable
	{
		public IEnumerator GetEnumerator() => Subviews.GetEnumerator();
	}
}
