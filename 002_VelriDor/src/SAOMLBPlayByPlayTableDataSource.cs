/*
 * Feeds a grouped UITableView with one section per possession and one row per play in that
 * possession, with each section header drawn from the team whose hashtag matches the possession.
 * Row heights are kept in a nested list indexed by section and then row. RowsInSection pads that
 * list with 50-point defaults, so the table must ask for a section's row count before
 * GetHeightForRow reads its heights. A fresh cell is built on every GetCell call and given a
 * reference to this source. Callers replace possessions as a whole and reload the table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor;

public class SAOMLBPlayByPlayTableDataSource : UITableViewSource
{
    /// <summary>
    /// Fixed at construction. The header uses its away and home teams, and every cell is passed it;
    /// later data arrives only through possessions.
    /// </summary>
    private SAOGame thisGame;

    public bool recentPlays;

    /// <summary>
    /// Passed unchanged to every cell's UpdateCell. It cannot be changed after construction.
    /// </summary>
    private bool scoringSummary;

    /// <summary>
    /// Each entry becomes one section, and its plays list supplies that section's rows.
    /// </summary>
    public List<SAOPossession> possessions = new List<SAOPossession>();

    /// <summary>
    /// Heights in points, read as rowHeights[section][row]. Entries are only ever appended, never
    /// reset, so heights stored for a section index stay when possessions is replaced.
    /// </summary>
    public List<List<float>> rowHeights = new List<List<float>>();

    public SAOMLBPlayByPlayTableDataSource(SAOGame game, bool scoring_summary = false)
    {
        scoringSummary = scoring_summary;
        thisGame = game;
    }

    public override nint RowsInSection(UITableView tableview, nint section)
    {
        // Adds one empty inner list per missing section. For example, with 3 possessions and 1
        // inner list, 2 lists are added.
        if (rowHeights.Count < possessions.Count)
        {
            rowHeights.AddRange(Enumerable.Range(0, possessions.Count - rowHeights.Count).Select(_ => new List<float>()).ToList());
        }

        // Tops up this section's list with 50-point defaults. For example, 4 plays and 1 stored
        // height gives Repeat(50f, 3), making 4 entries.
        if (rowHeights[(int)section].Count < possessions[(int)section].plays.Count)
        {
            rowHeights[(int)section].AddRange(Enumerable.Repeat(50f, possessions[(int)section].plays.Count - rowHeights[(int)section].Count).ToList());
        }

        return possessions[(int)section].plays.Count;
    }

    public override nint NumberOfSections(UITableView tableView)
    {
        return possessions.Count;
    }

    public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
    {
        // No cell reuse: a new cell is constructed for every row each time the table asks.
        SAOMLBPlayByPlayTableCell cell = new SAOMLBPlayByPlayTableCell((NSString)"SAOPlayByPlayTableCell");
        cell.dataSource = this;
        tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
        // The whole possession for the section is handed over together with indexPath, not a
        // single play.
        cell.UpdateCell(thisGame, possessions[indexPath.Section], indexPath, tableView, scoringSummary);
        return cell;
    }

    public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
    {
        tableView.DeselectRow(indexPath, animated: false);
        tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
        // An empty BeginUpdates/EndUpdates pair makes UITableView query row heights again and
        // animate any change without reloading cells.
        tableView.BeginUpdates();
        tableView.EndUpdates();
    }

    public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
    {
        // Depends on RowsInSection having padded this section first. Otherwise the index lies past
        // the end of the list.
        return rowHeights[indexPath.Section][indexPath.Row];
    }

    public override UIView GetViewForHeader(UITableView tableView, nint section)
    {
        UIView v = new UIView(new CGRect(0f, 0f, tableView.Frame.Size.Width, 30f));
        v.BackgroundColor = UIColor.White;
        UIView separatorView = new UIView();
        separatorView.BackgroundColor = Constants.Color.SAOTableBG;
        separatorView.Frame = new CGRect(0f, 29f, tableView.Frame.Size.Width, 1f);
        v.AddSubview(separatorView);
        SAOPossession thisPossession = possessions[(int)section];
        CGPoint p1 = new CGPoint(0.0, 0.0);
        CGPoint p2 = new CGPoint(16.0, 0.0);
        CGPoint p3 = new CGPoint(8.0, 20.0);
        CGPoint p4 = new CGPoint(0.0, 20.0);
        CustomShapeView shape = new CustomShapeView(p1, p2, p3, p4, Constants.Color.SAOTeam1, false, false);
        CGPoint p12 = new CGPoint(18.0, 0.0);
        CGPoint p22 = new CGPoint(24.0, 0.0);
        CGPoint p32 = new CGPoint(16.0, 20.0);
        CGPoint p42 = new CGPoint(10.0, 20.0);
        CustomShapeView shape2 = new CustomShapeView(p12, p22, p32, p42, Constants.Color.SAOTeam1Secondary, true, false);
        UIImageView this_logo = new UIImageView();
        SAOTeam thisTeam = null;
        // Only an exact match with the away hashtag selects the away team. Any other value falls
        // through to the home team.
        if (thisPossession.possession.Equals(thisGame.away.hashtag))
        {
            thisTeam = thisGame.away;
        }
        else
        {
            thisTeam = thisGame.home;
        }

        // With a logo, the image view is shown and the two drawn shapes are hidden. Without one,
        // the shapes are shown in team colours instead.
        if (thisTeam?.logo != null)
        {
            this_logo.Hidden = false;
            shape.Hidden = true;
            shape2.Hidden = true;
            // Looks in the image manager's in-memory cache by logo URL and uses the first match.
            List<SAOTeamImage> teamurls = SAOImageManager.Instance.allTeamImages.Where((SAOTeamImage arg) => arg.teamurl.Equals(thisTeam.logo)).ToList();
            if (teamurls.Count > 0)
            {
                this_logo.Image = teamurls[0].image;
            }
            else
            {
                // The view gets an empty placeholder image, and the image view itself is handed to
                // getTeamData on a background task.
                this_logo.Image = new UIImage();
                Task.Run(delegate
                {
                    SAOImageManager.Instance.getTeamData(thisTeam.logo, this_logo);
                });
            }
        }
        else
        {
            this_logo.Hidden = true;
            shape.Hidden = false;
            shape2.Hidden = false;
            // Defaults used when the team has no primary or secondary colour. Hex strings are
            // converted with alpha 1.
            UIColor color = Constants.Color.SAOTeam1;
            UIColor color2 = Constants.Color.SAOTeam1Secondary;
            // The null checks and the colours applied both come from the batting team.
            if (thisTeam?.colors?.primary != null)
            {
                color = UIColor.Clear.FromHexString(thisTeam?.colors?.primary, 1f);
            }

            if (thisTeam?.colors?.secondary != null)
            {
                color2 = UIColor.Clear.FromHexString(thisTeam?.colors?.secondary, 1f);
            }

            shape.setColor(color);
            shape2.setColor(color2);
        }

        v.AddSubview(this_logo);
        v.AddSubview(shape);
        v.AddSubview(shape2);
        // Both shapes share the 25×20 box at x 0–25, the logo sits at x 10–30, and the label below
        // starts at x 35.
        shape.Frame = new CGRect(0f, 5f, 25f, 20f);
        shape2.Frame = new CGRect(0f, 5f, 25f, 20f);
        this_logo.Frame = new CGRect(10f, 5f, 20f, 20f);
        UILabel inn_name_label = new UILabel();
        inn_name_label = new UILabel();
        // Shows the mascot, " - ", and the inning string for this possession.
        inn_name_label.Text = thisTeam.mascot + " - " + DataManager.Manager.getInningString(possessions[(int)section]);
        inn_name_label.TextAlignment = UITextAlignment.Left;
        inn_name_label.TextColor = Constants.Color.EBDarkText;
        inn_name_label.Font = UIFont.SystemFontOfSize(12f, UIFontWeight.Semibold);
        inn_name_label.Lines = 1;
        inn_name_label.Frame = new CGRect(35.0, 0.0, 250.0, 30.0);
        v.AddSubview(inn_name_label);
        // The hashtag columns are added only when the preferred sport is not Constants.Sport.MLB.
        // They are two 35-point columns flush right: with a width of 320, away sits at x 250 and
        // home at x 285.
        if (DataManager.Manager.PreferredSport.Id != (long)Constants.Sport.MLB)
        {
            UILabel label2 = new UILabel();
            label2 = new UILabel();
            label2.Text = thisGame.away.hashtag;
            label2.TextAlignment = UITextAlignment.Center;
            label2.TextColor = Constants.Color.EBDarkText;
            label2.Font = UIFont.SystemFontOfSize(12f, UIFontWeight.Semibold);
            label2.Lines = 1;
            label2.Frame = new CGRect(v.Frame.Size.Width - 70f, 0f, 35f, 30f);
            v.AddSubview(label2);
            UILabel label3 = new UILabel();
            label3 = new UILabel();
            label3.Text = thisGame.home.hashtag;
            label3.TextAlignment = UITextAlignment.Center;
            label3.TextColor = Constants.Color.EBDarkText;
            label3.Font = UIFont.SystemFontOfSize(12f, UIFontWeight.Semibold);
            label3.Lines = 1;
            label3.Frame = new CGRect(v.Frame.Size.Width - 35f, 0f, 35f, 30f);
            v.AddSubview(label3);
        }

        return v;
    }

    public override nfloat GetHeightForHeader(UITableView tableView, nint section)
    {
        // Matches the 30-point frame built in GetViewForHeader.
        return 30f;
    }
}
