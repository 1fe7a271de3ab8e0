/*
 * Single-section table source for a flat list of plays. Its header shows the period label and, for
 * sports other than Constants.Sport.MLB, the away and home hashtags. SAOMatchupsPlayByPlay
 * replaces plays and quarter and then reloads the table. Row heights default to 50 points and are
 * padded in RowsInSection before GetHeightForRow reads them. A new cell is built for every row and
 * given a reference to this source.
 */
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor;

public class SAONBAPlayByPlayTableDataSource : UITableViewSource
{
    private SAOGame thisGame;

    public bool recentPlays;

    /// <summary>
    /// Header text. It stays empty until the caller sets a period label.
    /// </summary>
    public string quarter = "";

    public List<SAOPlay> plays = new List<SAOPlay>();

    /// <summary>
    /// Indexed by row. It only grows, so after a switch to a period with fewer plays, the extra
    /// entries stay but are not read.
    /// </summary>
    public List<float> rowHeights = new List<float>();

    public SAONBAPlayByPlayTableDataSource(SAOGame game)
    {
        thisGame = game;
    }

    public override nint RowsInSection(UITableView tableview, nint section)
    {
        if (rowHeights.Count < plays.Count)
        {
            // For example, 12 plays and 10 stored heights appends two 50-point entries.
            rowHeights.AddRange(Enumerable.Repeat(50f, plays.Count - rowHeights.Count).ToList());
        }

        return plays.Count;
    }

    public override nint NumberOfSections(UITableView tableView)
    {
        return 1;
    }

    public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
    {
        SAONBAPlayByPlayTableCell cell = new SAONBAPlayByPlayTableCell((NSString)"SAONBAPlayByPlayTableCell");
        cell.dataSource = this;
        tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
        // Unlike the MLB source, each cell receives one play chosen by row.
        cell.UpdateCell(thisGame, plays[indexPath.Row], indexPath, tableView);
        return cell;
    }

    public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
    {
        tableView.DeselectRow(indexPath, animated: false);
        tableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
        // The empty update pair makes the table query row heights again.
        tableView.BeginUpdates();
        tableView.EndUpdates();
    }

    public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
    {
        // Safe only after RowsInSection has padded the list up to plays.Count.
        return rowHeights[indexPath.Row];
    }

    public override UIView GetViewForHeader(UITableView tableView, nint section)
    {
        UIView v = new UIView(new CGRect(0f, 0f, tableView.Frame.Size.Width, 30f));
        v.BackgroundColor = UIColor.White;
        UIView separatorView = new UIView();
        separatorView.BackgroundColor = Constants.Color.SAOTableBG;
        separatorView.Frame = new CGRect(0f, 29f, tableView.Frame.Size.Width, 1f);
        v.AddSubview(separatorView);
        UILabel label = new UILabel();
        label = new UILabel();
        label.Text = quarter;
        label.TextAlignment = UITextAlignment.Left;
        label.TextColor = Constants.Color.EBDarkText;
        label.Font = UIFont.SystemFontOfSize(12f, UIFontWeight.Semibold);
        label.Lines = 1;
        label.Frame = new CGRect(10.0, 0.0, 250.0, 30.0);
        v.AddSubview(label);
        // Uses the same right-aligned 35-point away/home columns as the MLB header: x = width − 70
        // for away and width − 35 for home.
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
        // Matches the 30-point header frame above.
        return 30f;
    }
}
