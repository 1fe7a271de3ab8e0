/*
 * Table cell that builds a white row holding a score label, a bottom separator line, a logo image
 * view and two coloured slanted shapes. All subviews are created once in the constructor, and only
 * the separator gets a frame, which is set during layout.
 */
using CoreGraphics;
using Foundation;
using JallaTra.Core.Models;
using UIKit;


namespace VelriDor
{
    public class SAOPlayerScheduleTableCell : UITableViewCell
    {
        public UILabel date;
        public UILabel opponent;
        public UILabel away_score;
        UIView line;
        CustomShapeView this_left;
        CustomShapeView this_right;
        public UIImageView this_logo;
        /// <summary>
        /// Each point set traces a slanted four-sided shape 20 high. The second set is shifted 2
        /// points right of the first, at top (16 to 18) and bottom (8 to 10), so the two read as
        /// parallel stripes with a 2-point gap.
        /// </summary>
        private CGPoint topLeft = new CGPoint(0, 0);
        private CGPoint topRight = new CGPoint(16, 0);
        private CGPoint bottomRight = new CGPoint(8, 20);
        private CGPoint bottomLeft = new CGPoint(0, 20);
        private CGPoint topLeft2 = new CGPoint(18, 0);
        private CGPoint topRight2 = new CGPoint(24, 0);
        private CGPoint bottomRight2 = new CGPoint(16, 20);
        private CGPoint bottomLeft2 = new CGPoint(10, 20);

        public SAOPlayerScheduleTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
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
            this_left = new CustomShapeView(topLeft, topRight, bottomRight, bottomLeft, Constants.Color.SAOTeam1, false, false);
            this_right = new CustomShapeView(topLeft2, topRight2, bottomRight2, bottomLeft2, Constants.Color.SAOTeam1Secondary, true, false);
            // Later subviews draw above earlier ones, so the score label sits on top.
            ContentView.AddSubviews(new UIView[] { line, this_logo, this_left, this_right, away_score });
        }

        public void UpdateCell(SAOGame game)
        {

        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            // The separator spans the full width as a 1-point strip on the bottom edge. It is
            // recomputed on each layout pass, so a 44-point-high cell places it at y = 43.
            line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1);
        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();

        }
    }
}
