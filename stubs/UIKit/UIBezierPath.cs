// Stand-in for Apple's UIKit (iOS): drawing calls; a path keeps its points, and nothing is drawn.
using System.Collections.Generic;
using CoreGraphics;

namespace UIKit
{
	public partial class UIView
	{
		public virtual void Draw(CGRect rect) { }

		public bool DrawViewHierarchy(CGRect rect, bool afterScreenUpdates) => true;
	}

	public partial class UIColor
	{
		public void SetFill() { }
	}

	public class UIBezierPath
	{
		public List<CGPoint> Points { get; } = new List<CGPoint>();
		public bool Closed { get; private set; }

		public void MoveTo(CGPoint point) { Points.Clear(); Points.Add(point); Closed = false; }
		public void AddLineTo(CGPoint point) { Points.Add(point); }
		public void ClosePath() { Closed = true; }
		public void Fill() { }
	}
}
