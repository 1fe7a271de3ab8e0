/*
 * Draws one More-menu row with a tinted icon at the left, a bold single-line title, a right arrow
 * and a thin separator line. The constructor builds all subviews once and adds them to
 * ContentView. UpdateCell must then be called for each row, because it is the first place the
 * icon, title and arrow get their frames. MoreTableDataSource positions the separator line after
 * each UpdateCell call.
 */
using System;
using System.Drawing;

using Foundation;
using UIKit;
using CoreGraphics;
namespace ZenteTec
{
    public class MoreTableViewCell : UITableViewCell
    {
        public UILabel name;
        public UILabel description;
        public UIView line;
        public UIImageView icon;
        public UIImageView arrow;
        public MoreTableDataSource dataSource;
        public float cellHeight = 320f;
        public MoreTableViewCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            this.name = new UILabel();
            this.name.Text = "";
            this.name.TextAlignment = UITextAlignment.Left;
            this.name.TextColor = UIColor.Black;
            this.name.Font = UIFont.BoldSystemFontOfSize(16f);
            this.name.Lines = 1;
            this.description = new UILabel();
            this.description.Text = "";
            this.description.TextAlignment = UITextAlignment.Left;
            this.description.TextColor = UIColor.Black;
            this.description.Font = UIFont.SystemFontOfSize(14f);
            this.description.Lines = 0;
            this.line = new UIView();
            this.line.BackgroundColor = UIColor.LightGray;
            this.icon = new UIImageView();
            this.arrow = new UIImageView();
            this.arrow.Image = UIImage.FromBundle("icn-arw-right2").ImageWithRenderingMode(UIImageRenderingMode.AlwaysOriginal);


            ContentView.BackgroundColor = UIColor.White;
            ContentView.AddSubviews(new UIView[] { description, name, line, icon, arrow });
        }
        /// <summary>
        /// The 44-point left column holds the 24-point icon, which is inset 10 points. The title
        /// therefore spans the table width minus 44: in a 320-point table it is 276 points wide.
        /// The arrow sits 28 points in from the right edge, so it is vertically centred in a
        /// 44-point row at y = 13.
        /// </summary>
        public void UpdateCell(String item, int row, UITableView table, String iconName)
        {

            name.Text = item;
            name.Frame = new CGRect(44, 0, table.Frame.Size.Width - 44, 44);
            icon.Frame = new CGRect(10, 10, 24, 24);
            // AlwaysTemplate draws the icon in the view's tint color instead of the image's own
            // pixel colors.
            icon.Image = UIImage.FromBundle(iconName).ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
            arrow.Frame = new CGRect(table.Frame.Size.Width - 28, 13, 18, 18);
        }
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
        }
        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }
}
