/*
 * Builds a modal screen for one player in a game. The constructor only stores the player id,
 * books, game and comparison dictionary; everything is built in ViewDidLoad using frames taken
 * from the view's size at that moment. The game's player props are filtered down to this player.
 * The first matching prop names the header label. The filtered props go to the props table's data
 * source, both as a flat list and grouped by stat.
 */
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    /// <summary>
    /// One player's props in a game, one section per stat, in the player props table, with a Back
    /// button that dismisses it.
    /// </summary>
    public class SAOPlayerDetailsView : UIViewController
    {
        string playerId;
        Dictionary<string, SAOBookObject> myBooks;
        SAOGame thisGame;
        Dictionary<string, SAOGibObject> oddsCompareGib;

        public SAOPlayerDetailsView(string player_id, Dictionary<string, SAOBookObject> books, SAOGame game, Dictionary<string, SAOGibObject> gib)
        {
            playerId = player_id;
            myBooks = books;
            thisGame = game;
            oddsCompareGib = gib;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.BackgroundColor = UIColor.White;

            // A null game, odds or prop list gives an empty list. Ids are compared as strings, so
            // a prop with no player, or whose id text differs from playerId, is dropped.
            List<SAOOdds> playerProps = (thisGame?.odds?.player_props ?? new List<SAOOdds>()).Where(arg => arg?.player?.id?.ToString() == playerId).ToList();

            UIView toolbar = new UIView();
            toolbar.Frame = new CGRect(0, 0, View.Frame.Size.Width, 70);
            toolbar.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(toolbar);

            UIButton doneButton = new UIButton();
            doneButton.SetTitle("Back", UIControlState.Normal);
            // The button runs from y 20 to 70, so it sits inside the 70-point toolbar.
            doneButton.Frame = new CGRect(10, 20, 80, 50);
            doneButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            doneButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            doneButton.TouchUpInside += (sender, e) =>
            {
                DismissViewController(true, null);
            };
            View.AddSubview(doneButton);

            UILabel name = new UILabel();
            SAOPlayer player = playerProps.FirstOrDefault()?.player;
            // With no props, both name parts fall back to "" and Trim removes the lone space,
            // leaving an empty label.
            name.Text = ((player?.first_name ?? "") + " " + (player?.last_name ?? "")).Trim();
            name.TextColor = UIColor.White;
            name.TextAlignment = UITextAlignment.Center;
            name.Font = UIFont.SystemFontOfSize(16, UIFontWeight.Semibold);
            // The label starts at x 90 and is 180 narrower than the view, leaving 90 points on
            // each side. It clears the Back button, which spans x 10–90. For example, a width of
            // 375 gives a 195-point label.
            name.Frame = new CGRect(90, 20, View.Frame.Size.Width - 180, 50);
            View.AddSubview(name);

            SAOMatchupsPlayerPropsTableDataSource dataSource = new SAOMatchupsPlayerPropsTableDataSource(this, myBooks);
            dataSource.thisGame = thisGame;
            dataSource.allProps = playerProps;
            // GroupBy keeps the groups in the order each stat first appears, and keeps the props
            // within each group in their original order.
            dataSource.propList = playerProps.GroupBy(p => p.stat).Select(grp => grp.ToList()).ToList();
            dataSource.oddsCompareGib = oddsCompareGib;

            UITableView propsTable = new UITableView();
            // The table starts under the 70-point toolbar and fills the remaining height.
            propsTable.Frame = new CGRect(0, 70, View.Frame.Size.Width, View.Frame.Size.Height - 70);
            propsTable.Source = dataSource;
            View.AddSubview(propsTable);
            propsTable.ReloadData();
        }
    }
}
