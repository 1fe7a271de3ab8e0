using CoreGraphics;
using UIKit;

namespace ZenteTec
{
	/// <summary>
	/// A team-colour stripe: the four-cornered shape through the points, in the order given,
	/// filled with the colour; the rest of the view stays clear. The two flags are accepted as the
	/// callers pass them and do not change the shape.
	/// </summary>
	public class CustomShapeView : UIView
	{
		readonly CGPoint[] corners;
		UIColor fillColor;

		public CustomShapeView(CGPoint topLeft, CGPoint topRight, CGPoint bottomLeft, CGPoint bottomRight, UIColor color, bool first = false, bool second = false) : base()
		{
			corners = new CGPoint[] { topLeft, topRight, bottomLeft, bottomRight };
			fillColor = color;
			BackgroundColor = UIColor.Clear;
		}

		public void setColor(UIColor color)
		{
			fillColor = color;
		}

		public override void Draw(CGRect rect)
		{
			base.Draw(rect);
			UIBezierPath path = new UIBezierPath();
			path.MoveTo(corners[0]);
			for (int i = 1; i < corners.Length; i++)
			{
				path.AddLineTo(corners[i]);
			}
			path.ClosePath();
			fillColor.SetFill();
			path.Fill();
		}
	}
}
