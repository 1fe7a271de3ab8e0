// Stand-in for Apple's UIKit (iOS): a table view asks its Source for sections, rows and cells and keeps each row's
// cell (and each section's header and footer) as a subview, so a screen walk sees the rows; touching a row's cell
// selects the row through the Source.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UITableView : UIScrollView
	{
		UITableViewSource source;
		bool loaded;
		UIView tableHeaderView, tableFooterView;
		readonly List<UIView> rowViews = new List<UIView>();
		readonly Dictionary<NSIndexPath, UITableViewCell> cells = new Dictionary<NSIndexPath, UITableViewCell>();
		readonly Dictionary<string, Stack<UITableViewCell>> reusable = new Dictionary<string, Stack<UITableViewCell>>();
		readonly Dictionary<string, Type> registered = new Dictionary<string, Type>();

		public UITableView() { }
		public UITableView(CGRect frame) : base(frame) { }
		public UITableView(CGRect frame, UITableViewStyle style) : base(frame) { Style = style; }
		public UITableView(IntPtr handle) : base(handle) { }

		public UITableViewStyle Style { get; }

		/// <summary>The class's appearance proxy, which the code sends messages to by its handle.</summary>
		public static NSObject Appearance { get; } = new NSObject();
		public virtual UITableViewSource Source { get => source; set { source = value; loaded = false; } }
		public virtual nfloat RowHeight { get; set; } = 44;
		public virtual nfloat EstimatedRowHeight { get; set; }
		public virtual nfloat SectionHeaderHeight { get; set; }
		public virtual nfloat SectionFooterHeight { get; set; }
		public virtual UITableViewCellSeparatorStyle SeparatorStyle { get; set; } = UITableViewCellSeparatorStyle.SingleLine;
		public virtual UIColor SeparatorColor { get; set; }
		public virtual bool AllowsSelection { get; set; } = true;
		public virtual NSIndexPath IndexPathForSelectedRow { get; private set; }

		public virtual UIView TableHeaderView { get => tableHeaderView; set { tableHeaderView = value; loaded = false; } }
		public virtual UIView TableFooterView { get => tableFooterView; set { tableFooterView = value; loaded = false; } }

		/// <summary>The rows are there once the table has been laid out or reloaded, as on iOS.</summary>
		public override UIView[] Subviews
		{
			get
			{
				if (!loaded && source != null)
					ReloadData();
				return base.Subviews;
			}
		}

		public override void LayoutSubviews()
		{
			if (!loaded && source != null)
				ReloadData();
			base.LayoutSubviews();
		}

		/// <summary>Asks the Source for every section and row again; the old cells go back for reuse.</summary>
		public virtual void ReloadData()
		{
			loaded = true;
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

			Place(tableHeaderView, tableHeaderView?.Frame.Height ?? 0);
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
				}
				var footer = source.GetViewForFooter(this, section);
				Place(footer, footer == null ? 0 : source.GetHeightForFooter(this, section));
			}
			Place(tableFooterView, tableFooterView?.Frame.Height ?? 0);
			ContentSize = new CGSize(Frame.Width, y);
		}

		public virtual void RegisterClassForCellReuse(Type cellType, string reuseIdentifier) => registered[reuseIdentifier] = cellType;
		public virtual void RegisterClassForCellReuse(Type cellType, NSString reuseIdentifier) => registered[reuseIdentifier] = cellType;

		/// <summary>A cell given back by an earlier reload, or a new one of the class registered; null where there is neither.</summary>
		public virtual UITableViewCell DequeueReusableCell(string identifier)
		{
			if (identifier != null && reusable.TryGetValue(identifier, out var stack) && stack.Count > 0)
			{
				var cell = stack.Pop();
				cell.PrepareForReuse();
				return cell;
			}
			if (identifier != null && registered.TryGetValue(identifier, out var type))
				return UITableViewCell.Create(type, identifier);
			return null;
		}

		public virtual UITableViewCell DequeueReusableCell(NSString identifier) => DequeueReusableCell((string)identifier);
		public virtual UITableViewCell DequeueReusableCell(string identifier, NSIndexPath indexPath) => DequeueReusableCell(identifier);
		public virtual UITableViewCell DequeueReusableCell(NSString identifier, NSIndexPath indexPath) => DequeueReusableCell((string)identifier);

		public virtual UITableViewCell CellAt(NSIndexPath indexPath)
		{
			if (!loaded && source != null)
				ReloadData();
			return indexPath != null && cells.TryGetValue(indexPath, out var cell) ? cell : null;
		}

		public virtual nint NumberOfRowsInSection(nint section) => source?.RowsInSection(this, section) ?? 0;

		public virtual void SelectRow(NSIndexPath indexPath, bool animated, UITableViewScrollPosition scrollPosition) { IndexPathForSelectedRow = indexPath; }

		public virtual void DeselectRow(NSIndexPath indexPath, bool animated)
		{
			if (Equals(IndexPathForSelectedRow, indexPath))
				IndexPathForSelectedRow = null;
		}

		public virtual void BeginUpdates() { }
		public virtual void EndUpdates() { }

		/// <summary>A finger on a row: the row becomes selected and the Source hears of it.</summary>
		internal void TouchRow(NSIndexPath indexPath)
		{
			if (!AllowsSelection || source == null)
				return;
			IndexPathForSelectedRow = indexPath;
			source.RowSelected(this, indexPath);
		}
	}

	public abstract partial class UITableViewSource : NSObject
	{
		protected UITableViewSource() { }

		public virtual nint NumberOfSections(UITableView tableView) => 1;
		public abstract nint RowsInSection(UITableView tableview, nint section);
		public abstract UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath);
		public virtual void RowSelected(UITableView tableView, NSIndexPath indexPath) { }
		public virtual nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath) => tableView.RowHeight;
		public virtual nfloat EstimatedHeight(UITableView tableView, NSIndexPath indexPath) => tableView.EstimatedRowHeight;
		public virtual UIView GetViewForHeader(UITableView tableView, nint section) => null;
		public virtual nfloat GetHeightForHeader(UITableView tableView, nint section) => tableView.SectionHeaderHeight;
		public virtual UIView GetViewForFooter(UITableView tableView, nint section) => null;
		public virtual nfloat GetHeightForFooter(UITableView tableView, nint section) => tableView.SectionFooterHeight;
	}

	public partial class UITableViewCell : UIView
	{
		UIView contentView;
		UILabel textLabel, detailTextLabel;
		UIImageView imageView;

		public UITableViewCell() { }
		public UITableViewCell(CGRect frame) : base(frame) { }
		public UITableViewCell(IntPtr handle) : base(handle) { }
		public UITableViewCell(UITableViewCellStyle style, string reuseIdentifier) { Style = style; ReuseIdentifier = reuseIdentifier; }
		public UITableViewCell(UITableViewCellStyle style, NSString reuseIdentifier) : this(style, (string)reuseIdentifier) { }

		/// <summary>Creates a cell of a registered class, by the constructors iOS would call.</summary>
		internal static UITableViewCell Create(Type type, string reuseIdentifier)
		{
			var cell = type.GetConstructor(new[] { typeof(NSString) }) != null ? (UITableViewCell)Activator.CreateInstance(type, new NSString(reuseIdentifier))
				: type.GetConstructor(new[] { typeof(UITableViewCellStyle), typeof(string) }) != null ? (UITableViewCell)Activator.CreateInstance(type, UITableViewCellStyle.Default, reuseIdentifier)
				: (UITableViewCell)Activator.CreateInstance(type);
			cell.ReuseIdentifier ??= reuseIdentifier;
			return cell;
		}

		public UITableViewCellStyle Style { get; }
		public string ReuseIdentifier { get; private set; }
		public virtual UITableViewCellSelectionStyle SelectionStyle { get; set; } = UITableViewCellSelectionStyle.Default;
		public virtual UITableViewCellAccessory Accessory { get; set; }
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

		public UILabel TextLabel { get { if (textLabel == null) ContentView.AddSubview(textLabel = new UILabel()); return textLabel; } }
		public UILabel DetailTextLabel { get { if (detailTextLabel == null) ContentView.AddSubview(detailTextLabel = new UILabel()); return detailTextLabel; } }
		public UIImageView ImageView { get { if (imageView == null) ContentView.AddSubview(imageView = new UIImageView()); return imageView; } }

		public virtual void PrepareForReuse() { }
		public virtual bool ShouldRecognizeSimultaneously(UIGestureRecognizer gestureRecognizer, UIGestureRecognizer otherGestureRecognizer) => false;

		internal UITableView Table { get; set; }
		internal NSIndexPath IndexPath { get; set; }

		/// <summary>A row shows the texts of what it holds.</summary>
		internal override string ScreenText => string.Join(" | ", Texts(this));

		internal static IEnumerable<string> Texts(UIView view)
		{
			foreach (var v in view.Subviews)
			{
				if (v.Hidden)
					continue;
				if (!string.IsNullOrWhiteSpace(v.ScreenText))
					yield return v.ScreenText.Trim();
				else
					foreach (var t in Texts(v))
						yield return t;
			}
		}

		internal override bool ScreenTouchable => Table != null && Table.AllowsSelection && Table.Source != null || base.ScreenTouchable;

		internal override void ScreenTouch()
		{
			if (Table != null && Table.AllowsSelection && Table.Source != null)
				Table.TouchRow(IndexPath);
			else
				base.ScreenTouch();
		}
	}

	public enum UITableViewStyle : long { Plain, Grouped, InsetGrouped }
	public enum UITableViewCellStyle : long { Default, Value1, Value2, Subtitle }
	public enum UITableViewCellSeparatorStyle : long { None, SingleLine, SingleLineEtched, DoubleLineEtched = SingleLineEtched }
	public enum UITableViewCellSelectionStyle : long { None, Blue, Gray, Default }
	public enum UITableViewCellAccessory : long { None, DisclosureIndicator, DetailDisclosureButton, Checkmark, DetailButton }
	public enum UITableViewScrollPosition : long { None, Top, Middle, Bottom }
}
