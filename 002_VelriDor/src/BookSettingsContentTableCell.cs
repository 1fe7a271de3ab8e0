/*
 * One sportsbook row in a settings table: a label with the book's name and a switch showing
 * whether the book is in DataManager.Manager.myBooksList. UpdateCell must run before the switch is
 * toggled, since the toggle handler works on the book it stores. Toggling edits the shared list in
 * place and then saves it on a background task.
 */
using CoreAnimation;
using CoreGraphics;
using Foundation;
using System.Linq;
using JallaTra.Core.Models;
using Newtonsoft.Json;
using JallaTra.Core.Data;
using System.Threading.Tasks;
using UIKit;

namespace VelriDor
{
    public class BookSettingsContentTableCell : UITableViewCell
    {
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };
        public UIView line;
        public UILabel bookLabel;
        public UISwitch subscribe_switch;
        public BookSettingsTableDataSource dataSource;
        private SAOBookObject thisBook;


        public BookSettingsContentTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            bookLabel = new UILabel();
            bookLabel.Text = "";
            bookLabel.TextAlignment = UITextAlignment.Left;
            bookLabel.TextColor = UIColor.DarkText;
            bookLabel.Font = UIFont.SystemFontOfSize(14, UIFontWeight.Semibold);;
            bookLabel.Lines = 1;

            line = new UIView();
            line.BackgroundColor = UIColor.LightGray;

            subscribe_switch = new UISwitch();
            subscribe_switch.OnTintColor = Constants.Color.SAOLightAccent;
            subscribe_switch.ValueChanged += ((sender,e) => {
                updateSubscription();
            });
            ContentView.AddSubviews(bookLabel,line,subscribe_switch);
        }

        public void UpdateCell(SAOBookObject book)
        {
            thisBook = book;
            bookLabel.Text = book.name;
            // Membership is by name equality, not by object, so a different instance with the same
            // name still counts as subscribed.
            if(DataManager.Manager.myBooksList != null && DataManager.Manager.myBooksList.Where(arg => arg.name.Equals(book.name)).ToList().Count > 0 )
            {
                subscribe_switch.On = true;
            }else{
                subscribe_switch.On = false;
            }
        }

        private static UIActivityIndicatorView ShowHUD(UIView view, string title, string message)
        {
            return new UIActivityIndicatorView();
        }

        private void updateSubscription()
        {
            if(DataManager.Manager.myBooksList == null)
            {
                DataManager.Manager.myBooksList = new System.Collections.Generic.List<SAOBookObject>();
            }
            // Every entry with this name is removed before adding, so at most one entry with this
            // name remains and toggling on twice adds no duplicate.
            DataManager.Manager.myBooksList.RemoveAll(arg => arg.name.Equals(thisBook.name));
            if(subscribe_switch.On)
            {
                DataManager.Manager.myBooksList.Add(thisBook);
            }

            // The save runs off the main thread and is not awaited; the in-memory list is already
            // updated when this returns.
            Task.Run(() =>
            {
                return DataManager.Manager.writeMyBooksData();
            });
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

        // A half-point hairline along the bottom edge serves as the row separator.
        line.Frame = new CGRect(0, ContentView.Frame.Size.Height - .5, ContentView.Frame.Size.Width, .5);

        bookLabel.Frame = new CGRect(90, 10, ContentView.Frame.Size.Width - 20, 31);
        subscribe_switch.Frame = new CGRect(30, 10, 51, 31);

        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }
}
