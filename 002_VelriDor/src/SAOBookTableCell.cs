/*
 * Draws one book row: a single-line white name label on the left, a faint arrow at the trailing
 * edge, and a divider view whose frame and colour the data source sets. The subviews are created
 * once per cell. UpdateCell only swaps the name text. LayoutSubviews places the label and arrow
 * from the content view's current width.
 */
using Foundation;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    public class SAOBookTableCell : UITableViewCell
    {
        public UILabel name;
        public UIImageView arrow;
        public UIView line;

        public SAOBookTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            name = new UILabel();
            name.Text = "";
            name.TextAlignment = UITextAlignment.Left;
            name.TextColor = UIColor.White;
            name.Font = UIFont.SystemFontOfSize(18, UIFontWeight.Medium);
            name.Lines = 1;

            arrow = new UIImageView();
            arrow.Image = UIImage.FromBundle("right_arrow");
            arrow.Alpha = 0.15f;

            line = new UIView();

            ContentView.AddSubviews(name, arrow, line);
        }

        public void UpdateCell(SAOBookObject book)
        {
            name.Text = book.name;
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            // The label is a fixed 200 points wide and one line, so longer names are cut off.
            name.Frame = new CoreGraphics.CGRect(20, 5, 200, 40);
            // The arrow sits 40 points in from the right edge, vertically centred in a 50-point
            // row (15 + 20 / 2 = 25).
            arrow.Frame = new CoreGraphics.CGRect(ContentView.Frame.Size.Width - 40, 15, 20, 20);
        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }
}
