// Stand-in for Apple's UIKit (iOS): a table view shows its Source's rows as subviews; touching a row selects it through the Source.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	/// <summary>Asks its Source for sections, rows and cells and keeps each row's cell (and each section's header and
	/// footer) as a subview, so a screen walk sees the rows.</summary>
	public partial class UITableView : UIScrollView
	{
		UITableViewSource source;
		readonly List<UIView> rowViews = new List<UIView>();
		readonly Dictionary<NSIndexPath, UITableViewCell> cells = new Dictionary<NSIndexPath, UITableViewCell>();
		readonly Dictionary<string, Stack<UITableViewCell>> reusable = new Dictionary<string, Stack<UITableViewCell>>();

		public UITableView() { }

		/// <summary>The class's appearance proxy, which the code sends messages to by its handle.</summary>
		public static NSObject Appearance { get; } = new NSObject();

		public virtual UITableViewSource Source { get => source; set { source = value; rowsLoaded = false; } }
		public virtual UITableViewCellSeparatorStyle SeparatorStyle { get; set; } = UITableViewCellSeparatorStyle.SingleLine;

		internal override void LoadRows()
		{
			if (source != null)
				ReloadData();
		}

		/// <summary>Asks the Source for every section and row again; the cells of the last load are kept for reuse.</summary>
		public virtual void ReloadData()
		{
			rowsLoaded = true;
			reusable.Clear();
			foreach (var view in rowViews)
			{
				view.RemoveFromSuperview();
				if (view is UITableViewCell cell && cell.ReuseIdentifier != null)
				{
					cell.Table = null;
					if (!reusable.TryGetValue(cell.ReuseIdentifier, out var stack))
						reusable[cell.ReuseIdentifier] = stack = new Stack<UITableViewCell>();
					stack.Push(cell);
				}
			}
			rowViews.Clear();
			cells.Clear();
			if (source == null)
				return;

			nfloat y = 0;
			void Place(UIView view, nfloat height)
			{
				if (view == null)
					return;
				view.Frame = new CGRect(0, y, Frame.Width, height);
				y += height;
				rowViews.Add(view);
				AddSubview(view);
			}

			var sections = source.NumberOfSections(this);
			for (nint section = 0; section < sections; section++)
			{
				var header = source.GetViewForHeader(this, section);
				Place(header, header == null ? 0 : source.GetHeightForHeader(this, section));
				var rows = source.RowsInSection(this, section);
				for (nint row = 0; row < rows; row++)
				{
					var path = NSIndexPath.FromRowSection(row, section);
					var cell = source.GetCell(this, path);
					if (cell == null)
						continue;
					cell.Table = this;
					cell.IndexPath = path;
					cells[path] = cell;
					Place(cell, source.GetHeightForRow(this, path));
					cell.needsLayout = true;
					cell.LayoutIfNeeded();
				}
				var footer = source.GetViewForFooter(this, section);
				Place(footer, footer == null ? 0 : source.GetHeightForFooter(this, section));
			}
			ContentSize = new CGSize(Frame.Width, y);
		}

		/// <summary>A cell given back by an earlier reload, or null.</summary>
		public virtual UITableViewCell DequeueReusableCell(string identifier)
		{
			if (identifier != null && reusable.TryGetValue(identifier, out var stack) && stack.Count > 0)
			{
				var cell = stack.Pop();
				cell.PrepareForReuse();
				return cell;
			}
			return null;
		}

		public virtual UITableViewCell CellAt(NSIndexPath indexPath)
		{
			if (!rowsLoaded)
				LoadRows();
			return indexPath != null && cells.TryGetValue(indexPath, out var cell) ? cell : null;
		}

		public virtual nint NumberOfRowsInSection(nint section) => source?.RowsInSection(this, section) ?? 0;

		/// <summary>Rows are not kept selected here, so there is nothing to clear.</summary>
		public virtual void DeselectRow(NSIndexPath indexPath, bool animated) { }

		public virtual void BeginUpdates() { }
		public virtual void EndUpdates() { }

		/// <summary>A finger on a row: the row becomes selected and the Source hears of it.</summary>
		internal void TouchRow(NSIndexPath indexPath)
		{
			source?.RowSelected(this, indexPath);
		}
	}

	public abstract partial class UITableViewSource : NSObject
	{
		protected UITableViewSource() { }

		public virtual nint NumberOfSections(UITableView tableView) => 1;
		public abstract nint RowsInSection(UITableView tableview, nint section);
		public abstract UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath);
		public virtual void RowSelected(UITableView tableView, NSIndexPath indexPath) { }
		public virtual nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath) => 44;
		public virtual nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath) => 0;
		public virtual UIView GetViewForHeader(UITableView tableView, nint section) => null;
		public virtual nfloat GetHeightForHeader(UITableView tableView, nint section) => 28;
		public virtual UIView GetViewForFooter(UITableView tableView, nint section) => null;
		public virtual nfloat GetHeightForFooter(UITableView tableView, nint section) => 28;
	}

	public partial class UITableViewCell : UIView
	{
		UIView contentView;

		public UITableViewCell() { }
		public UITableViewCell(UITableViewCellStyle style, string reuseIdentifier) { ReuseIdentifier = reuseIdentifier; }
		public UITableViewCell(UITableViewCellStyle style, NSString reuseIdentifier) : this(style, (string)reuseIdentifier) { }

		internal string ReuseIdentifier { get; }
		public virtual UITableViewCellSelectionStyle SelectionStyle { get; set; } = UITableViewCellSelectionStyle.Default;
		public virtual bool Selected { get; set; }

		public override CGRect Frame
		{
			get => base.Frame;
			set
			{
				base.Frame = value;
				if (contentView != null)
					contentView.Frame = new CGRect(0, 0, value.Width, value.Height);
			}
		}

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
		public virtual bool ShouldRecognizeSimultaneously(UIGestureRecognizer gestureRecognizer, UIGestureRecognizer otherGestureRecognizer) => false;

		internal UITableView Table { get; set; }
		internal NSIndexPath IndexPath { get; set; }

		/// <summary>A row shows the texts of what it holds.</summary>
		internal override string ScreenText => HeldTexts;

		internal override bool ScreenTouchable => Table?.Source != null || base.ScreenTouchable;

		internal override void ScreenTouch()
		{
			if (Table?.Source != null)
				Table.TouchRow(IndexPath);
			else
				base.ScreenTouch();
		}
	}

	public enum UITableViewCellStyle : long { Default, Value1, Value2, Subtitle }
	public enum UITableViewCellSeparatorStyle : long { None, SingleLine, SingleLineEtched, DoubleLineEtched = SingleLineEtched }
	public enum UITableViewCellSelectionStyle : long { None, Blue, Gray, Default }
}
