/*
 * Shows one book as a table row: a rounded, bordered box holding a colored logo, the book's name
 * and a checked or unchecked mark. UpdateCell fills the row from a book and a selection flag. It
 * takes the icon from the image manager's cached list when one matches, otherwise blanks the logo
 * and asks the manager on a background task to load it. LayoutSubviews then places all four views
 * from the content width.
 */
using System;
using System.Linq;
using CoreGraphics;
using ModernHttpClient;
using UIKit;
using JallaTra.Core.Models;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Foundation;
using JallaTra.Core;
using ZenteTec;


namespace VelriDor
{
    public class SAOBooksTableCell: UITableViewCell
    {
		public UILabel book_name;
		public UIView box;
		public UIImageView checkmark;
        public UIImageView logo;
        public SAOStatesTableDataSource datasource;

        public SAOBooksTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            book_name = AppHelper.getLabel(UIFont.SystemFontOfSize(16, UIFontWeight.Medium), "", UITextAlignment.Left, UIColor.Black, 0);

			box = new UIView();
			box.Layer.BorderColor = UIColor.Clear.FromHexString("e5e5e5", 0.5f).CGColor;
			box.Layer.BorderWidth = 1;
			box.BackgroundColor = UIColor.Clear;
			box.Layer.CornerRadius = 8;
			box.Layer.MasksToBounds = true;

            logo = new UIImageView();
            logo.Layer.CornerRadius = 8;
            logo.Layer.MasksToBounds = true;

			checkmark = new UIImageView();
			checkmark.Image = UIImage.FromBundle("unchecked");

			ContentView.AddSubviews(new UIView[] { box, logo, checkmark, book_name });
        }

		public void UpdateCell(SAOBookObject book, bool isChecked)
		{
			book_name.Text = book.name;

			if (isChecked)
			{
				checkmark.Image = UIImage.FromBundle("checked");
			}
			else
			{
				checkmark.Image = UIImage.FromBundle("unchecked");
			}

            logo.BackgroundColor = UIColor.Clear.FromHexString(book?.color, 1.0f);

			// Only the first cached entry whose icon equals the book's icon is used.
			var existingImage = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(book?.icon)).ToList();

            if(existingImage.Count > 0)
			{
				logo.Image = existingImage[0].book;
			}
			else
			{
				if (book?.icon != null)
				{
					// The blank image keeps a reused cell from showing the previous book's icon
					// while this one loads.
					logo.Image = new UIImage();
					Task.Run(() =>
					{
						// The lambda reports whether the cell still shows this book's name, which
						// stops being true once the cell is reused for another book.
						SAOImageManager.Instance.getBookIcon(logo, book?.icon, () => book_name.Text == book.name);
					});
				}
			}
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews();

            logo.Frame = new CGRect(26, 8, 40, 40);

			book_name.Frame = new CGRect(75, 2, ContentView.Frame.Size.Width-100, 52);
			// For a 375-point width the box spans x 20 to 355 and the checkmark 317 to 341, inside
			// the box's right edge.
			box.Frame = new CGRect(20, 2, ContentView.Frame.Size.Width-40, 52);

			checkmark.Frame = new CGRect(ContentView.Frame.Size.Width - 58, 16, 24, 24);
		}

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }

	}
}
