/*
 * Builds a modal screen for one team inside ViewDidLoad. It shows a header bar with Back, a logo,
 * and three stacked labels for name, record and standings. The logo comes from the image manager's
 * cached images when one matches the team's logo URL; otherwise a background task hands that URL
 * and the image view to the image manager. A null team still lays out: the text falls back to
 * empty strings and no logo is requested.
 */
using System.Linq;
using System.Threading.Tasks;
using CoreGraphics;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    /// <summary>
    /// One team of a matchup: logo, name, record and standings, with a Back button that dismisses
    /// it.
    /// </summary>
    public class SAOTeamDetailsView : UIViewController
    {
        SAOTeam thisTeam;

        public SAOTeamDetailsView(SAOTeam team)
        {
            thisTeam = team;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.BackgroundColor = UIColor.White;

            UIView toolbar = new UIView();
            toolbar.Frame = new CGRect(0, 0, View.Frame.Size.Width, 70);
            toolbar.BackgroundColor = Constants.Color.SAOHeaderBG;
            View.AddSubview(toolbar);

            UIButton doneButton = new UIButton();
            doneButton.SetTitle("Back", UIControlState.Normal);
            doneButton.Frame = new CGRect(10, 20, 80, 50);
            doneButton.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            doneButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            doneButton.TouchUpInside += (sender, e) =>
            {
                DismissViewController(true, null);
            };
            View.AddSubview(doneButton);

            UIImageView logo = new UIImageView();
            logo.Frame = new CGRect(10, 85, 60, 60);
            // ToList snapshots the cached images before filtering. A match needs exact string
            // equality between an entry's URL and the team's logo URL.
            var teamImages = SAOImageManager.Instance.allTeamImages.ToList().Where(arg => arg.teamurl.Equals(thisTeam?.logo)).ToList();
            if (teamImages.Count > 0)
            {
                logo.Image = teamImages[0].image;
            }
            else if (thisTeam?.logo != null)
            {
                // The lookup runs off the main thread. It receives both the logo URL and the image
                // view placed on this screen.
                Task.Run(() =>
                {
                    SAOImageManager.Instance.getTeamData(thisTeam.logo, logo);
                });
            }
            View.AddSubview(logo);

            // Wins-losses, with ties when the feed gives them, e.g. 10-5-1.
            SAORecord record = thisTeam?.records?.moneyline;
            // Wins and losses default to 0. Ties are added only when above 0, so a null or zero
            // tie count shows just "10-5".
            string recordText = record == null ? "" : (record.wins ?? 0) + "-" + (record.losses ?? 0) + (record.ties > 0 ? "-" + record.ties : "");

            // City and mascot are joined and trimmed, so a missing part leaves no stray space.
            string[] lines = { ((thisTeam?.city ?? "") + " " + (thisTeam?.mascot ?? "")).Trim(), recordText, thisTeam?.standings ?? "" };
            for (int i = 0; i < lines.Length; i++)
            {
                UILabel label = new UILabel();
                label.Text = lines[i];
                label.TextColor = Constants.Color.EBDarkText;
                // The first row (the name) is bold 18. The record and standings rows are regular
                // 14.
                label.Font = UIFont.SystemFontOfSize(i == 0 ? 18 : 14, i == 0 ? UIFontWeight.Bold : UIFontWeight.Regular);
                // Rows are 22 points apart from y 85, landing at 85, 107 and 129. They sit to the
                // right of the 60-point logo at x 10–70.
                label.Frame = new CGRect(80, 85 + i * 22, View.Frame.Size.Width - 90, 22);
                View.AddSubview(label);
            }
        }
    }
}
