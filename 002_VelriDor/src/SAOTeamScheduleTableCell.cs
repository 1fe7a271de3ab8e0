/*
 * Builds a white table row holding a score label, a logo view, a one-point divider and two slanted
 * color shapes made from fixed corner points. Everything is created once in the constructor and
 * added to ContentView, and LayoutSubviews then pins the divider to the current size.
 */
using CoreGraphics;
using UIKit;
using Foundation;

using JallaTra.Core.Models;

namespace VelriDor
{
    public class SAOTeamScheduleTableCell : UITableViewCell
    {
        public UILabel date, opponent, away_score;
        UIView line;
        CustomShapeView this_left, this_right;
        public UIImageView this_logo;

		/// <summary>
		/// Corners of the first shape: 16 wide at the top, narrowing to 8 at the bottom, 20 tall.
		/// </summary>
		CGPoint topLeft = new CGPoint(0, 0),
            topRight = new CGPoint(16, 0),
            bottomRight = new CGPoint(8,20),
            bottomLeft = new CGPoint(0, 20);
        
        /// <summary>
        /// Each corner sits 2 points right of the facing corner of the first shape (18 against 16
        /// on top, 10 against 8 below), which leaves an even 2-point gap between the two shapes.
        /// </summary>
        CGPoint topLeft2 = new CGPoint(18, 0),
            topRight2 = new CGPoint(24, 0),
            bottomRight2 = new CGPoint(16, 20),
            bottomLeft2 = new CGPoint(10, 20);

        public SAOTeamScheduleTableCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId)
        {
            ContentView.BackgroundColor = UIColor.White;
           
            away_score = new UILabel();
            away_score.Text = "";
            away_score.TextAlignment = UITextAlignment.Center;
            away_score.TextColor = Constants.Color.EBDarkText;
            away_score.Font = UIFont.SystemFontOfSize(12, UIFontWeight.Regular);
            away_score.Lines = 1;
            

            line = new UIView();
            line.BackgroundColor = Constants.Color.SAOTableBG;

            this_logo = new UIImageView();

            // Field initializers run before this constructor body, so the corner points are
            // already set when the shapes are built.
            this_left = new CustomShapeView(topLeft, topRight, bottomRight, bottomLeft, Constants.Color.SAOTeam1, false, false);
            this_right = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam1Secondary, true, false);

            ContentView.AddSubviews(new UIView[] { line, this_logo, this_left, this_right, away_score});
        }

        public void UpdateCell(SAOGame game)
        {
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            // Recomputed on every layout so the divider follows the cell's size. A height of 44
            // puts it at y 43, one point tall, across the full width.
            line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1);
        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }
}
