/*
 * Table cell that shows one location's name in a rounded, bordered box with a checked or unchecked
 * mark on the right. The constructor builds the three subviews once, UpdateCell sets the name and
 * the mark for each row, and LayoutSubviews places them by the content width.
 */
using Foundation;
using UIKit;
using CoreGraphics;
using JallaTra.Core.Models;

namespace VelriDor
{
    public class SAOStateTableCell : UITableViewCell
    {
        public UILabel state_name;
        public UIView box;
        public UIImageView checkmark;
        public SAOStatesTableDataSource datasource;
        public SAOStateTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            state_name = AppHelper.getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Semibold), "", UITextAlignment.Left, UIColor.Black, 0);

            box = new UIView();
            box.Layer.BorderColor = UIColorExtensions.FromHexString(UIColor.Clear, "e5e5e5", 0.5f).CGColor;
            box.Layer.BorderWidth = 1;
            box.BackgroundColor = UIColor.Clear;
            box.Layer.CornerRadius = 8;
            box.Layer.MasksToBounds = true;

            checkmark = new UIImageView();
            checkmark.Image = UIImage.FromBundle("unchecked");

            // The box is added first, so it draws behind the checkmark and the name.
            ContentView.AddSubviews(box, checkmark, state_name);
        }
        /// <summary>
        /// Sets both the text and the image on every call, so a reused cell never keeps the
        /// previous row's mark.
        /// </summary>
        public void UpdateCell(SAOLocation state, bool isChecked)
        {
           

            state_name.Text = state.Name;

            if(isChecked == true)
            {
                checkmark.Image = UIImage.FromBundle("checked");
            }
            else
            {
                checkmark.Image = UIImage.FromBundle("unchecked");
            }
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            // The box is inset 20 points on each side and is 52 tall from y 2, with the name 10
            // points further in; the 24-point checkmark at y 16 is centred in the box (16 + 12 =
            // 28 = 2 + 26).
            state_name.Frame = new CGRect(30, 2, ContentView.Frame.Size.Width - 60, 52);
            box.Frame = new CGRect(20, 2, ContentView.Frame.Size.Width - 40, 52);
            checkmark.Frame = new CGRect(ContentView.Frame.Size.Width - 58, 16, 24, 24);
        }
        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }
}
