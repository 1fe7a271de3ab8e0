// Stand-in for Apple's UIKit (iOS): a scroll view keeps its content size and offset; setting the offset reports a scroll.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial interface IUIScrollViewDelegate { }

	public partial class UIScrollView : UIView
	{
		CGPoint contentOffset;

		public UIScrollView() { }
		public UIScrollView(CGRect frame) : base(frame) { }

		public virtual CGSize ContentSize { get; set; }
		public virtual bool Bounces { get; set; } = true;
		public virtual bool PagingEnabled { get; set; }
		public virtual bool ScrollEnabled { get; set; } = true;
		public virtual bool ShowsVerticalScrollIndicator { get; set; } = true;
		public virtual bool ShowsHorizontalScrollIndicator { get; set; } = true;

		public virtual CGPoint ContentOffset
		{
			get => contentOffset;
			set { contentOffset = value; OnScrolled(); }
		}

		public virtual void SetContentOffset(CGPoint contentOffset, bool animated) { ContentOffset = contentOffset; }

		/// <summary>Raised when the content offset changes, as iOS's scrollViewDidScroll.</summary>
		public event EventHandler Scrolled;

		protected virtual void OnScrolled() => Scrolled?.Invoke(this, EventArgs.Empty);

		/// <summary>False while a table or collection view has not asked its source for the rows since the source was
		/// set; the rows are there once the view has been looked at, laid out or reloaded, as on iOS.</summary>
		internal bool rowsLoaded = true;

		/// <summary>A table or collection view reloads from its source here, when it has one.</summary>
		internal virtual void LoadRows() { }

		public override UIView[] Subviews
		{
			get
			{
				if (!rowsLoaded)
					LoadRows();
				return base.Subviews;
			}
		}

		public override void LayoutSubviews()
		{
			if (!rowsLoaded)
				LoadRows();
			base.LayoutSubviews();
		}
	}

	public partial class UIRefreshControl : UIControl
	{
		/// <summary>The spinner a pull shows; nothing spins here.</summary>
		public void BeginRefreshing() { }
		public void EndRefreshing() { }
	}

	public partial class UIView
	{
		public void Add(UIView view) => AddSubview(view);
	}
}
