/*
 * A table cell shows one golf player row: name, headshot, current rank and score, round progress,
 * and a tappable box with the best odds and that book's icon. The constructor builds the subviews
 * once, LayoutSubviews places them at fixed offsets, and UpdateCell fills them for a row.
 * UpdateCell stores the best odds pair in a field. The tap handler reads that field when tapped,
 * and the background image loads compare it with a captured copy to tell whether the cell still
 * shows the same row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using Newtonsoft.Json;
using JallaTra.Core.Models;
using JallaTra.Core.Data;
using System.Threading.Tasks;
using UIKit;

namespace VelriDor
{
    public class SAOGolfTableCell : UITableViewCell
    {

        public UILabel player_name;
        public UILabel score;
        public UILabel thru;
        public UIImageView headshot;
        public UIImageView arrow_down;
        public UIView line;
        UIView bestOddsView;
        public UILabel bestOdds;
        UIImageView bestBookImage;
        UIButton bestOddsButton;

        /// <summary>
        /// Replaced on every UpdateCell. The guard closures compare by reference, so a load meant
        /// for an earlier row fails once this field points to a new pair. The check still passes if
        /// both pairs are null.
        /// </summary>
        private SAOGolfOddsPair bestOddsPair;
        private Dictionary<string, SAOGibObject> oddsCompareGib;
        public SAOGolfPropsTableDataSource dataSource;
        protected readonly ISettingsManager SettingsManager = new SettingsManager();

        public SAOGolfTableCell(NSString cellId) : base(UITableViewCellStyle.Default, cellId)
        {
            player_name = new UILabel()
            {
                Text = "",
                TextAlignment = UITextAlignment.Left,
                TextColor = Constants.Color.EBDarkText,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Semibold),
                Lines = 2
            };
            score = new UILabel()
            {
                Text = "",
                TextAlignment = UITextAlignment.Center,
                TextColor = Constants.Color.EBDarkText,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Light),
                Lines = 1
            };
            thru = new UILabel()
            {
                Text = "",
                TextAlignment = UITextAlignment.Center,
                TextColor = Constants.Color.EBDarkText,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Light),
                Lines = 1
            };
            bestOdds = new UILabel()
            {
                Text = "",
                TextAlignment = UITextAlignment.Center,
                TextColor = Constants.Color.EBDarkText,
                Font = UIFont.SystemFontOfSize(12, UIFontWeight.Medium),
                Lines = 1
            };

            headshot = new UIImageView()
            {
                Image = UIImage.FromBundle("player_portrait_dark")
            };
            // A radius of 20 is half the 40x40 frame set in LayoutSubviews, so the clipped
            // headshot is a circle.
            headshot.Layer.CornerRadius = 20;
            headshot.Layer.MasksToBounds = true;
            headshot.Layer.ShouldRasterize = true;

            arrow_down = new UIImageView()
            {
                Image = UIImage.FromBundle("golf_arrow_down")
            };

            bestOddsView = new UIView();
            bestOddsView.Layer.BorderColor = Constants.Color.SAOMediumGray.CGColor;
            bestOddsView.Layer.BorderWidth = 1;
            bestOddsView.Layer.CornerRadius = 3;
            bestOddsView.Layer.MasksToBounds = true;

            bestBookImage = new UIImageView();

            bestOddsButton = new UIButton();

            // The button goes in first and sits under the label and icon. It still gets the taps,
            // because UILabel and UIImageView ignore touches by default and the button's frame
            // covers the whole box.
            bestOddsView.AddSubviews(new UIView[]
            {
                bestOddsButton, bestOdds,bestBookImage
            });

            line = new UIView() { BackgroundColor = Constants.Color.SAOLightGray };

            ContentView.AddSubviews(new UIView[] { player_name, headshot, bestOddsView, score, thru, arrow_down, line });

            bestOddsButton.TouchUpInside += (sender, e) =>
            {
                // The pair is read at tap time, so the tap uses whichever row UpdateCell filled
                // last. With no book name the tap does nothing.
                string bookname = bestOddsPair?.bestbook.Value?.name?.ToLower();
                if (bookname != null)
                {
                    openAffiliatePage(bookname, oddsCompareGib, bestOddsPair?.bestodds, bestOddsPair?.bestodds?.side);
                }
            };
        }


        void openAffiliatePage(string bookname, Dictionary<string, SAOGibObject> oddsCompareGib, SAOOdds theseOdds = null, string side = null)
        {
            // A new widget view is made on every tap only to call its openAffiliatePage. It is
            // never added to the view hierarchy.
            SAOOddsCompareWidgetView wv = new SAOOddsCompareWidgetView();
            wv.openAffiliatePage(bookname, oddsCompareGib, theseOdds, side);
        }

        public void UpdateCell(SAOGolfOddsObject prop, Dictionary<string, SAOBookObject> books, Sport currentSport)
        {

            // Clears the icon before the new pair is computed, so a reused cell never keeps the
            // previous row's book.
            bestBookImage.BackgroundColor = UIColor.Clear;
            bestBookImage.Image = new UIImage();

            bestOddsPair = DataManager.Manager.getBestGolfOdds(prop.comparison, books);
            // The loads below fill their view only while the cell still shows this row.
            var shownPair = bestOddsPair;

            player_name.Text = prop.player.first_name + "\n" + prop.player.last_name;

            headshot.Image = UIImage.FromBundle("player_portrait_dark");
            // Uses the first cached image whose xml_id matches. If none matches, the placeholder
            // stays until a download fills it.
            var a = SAOImageManager.Instance.allPlayerImages.Where(arg => arg.xml_id.Equals(prop.player.xml_id)).ToList();
            if (a.Count > 0)
            {
                headshot.Image = a[0].headshot;
            }
            else
            {
                headshot.Image = UIImage.FromBundle("player_portrait_dark");
                // Only sport ids 6 and 5 start a download, with "pga" and "nascar" respectively.
                // For any other sport the placeholder stays.
                if (currentSport.Id == 6)
                {
                    Task.Run(() =>
                    {
                        SAOImageManager.Instance.getPlayerData(prop.player.xml_id, "pga", headshot, null, () => bestOddsPair == shownPair);
                    });
                }
                else if (currentSport.Id == 5)
                {
                    Task.Run(() =>
                    {
                        SAOImageManager.Instance.getPlayerData(prop.player.xml_id, "nascar", headshot, null, () => bestOddsPair == shownPair);
                    });
                }

            }
            // Tints the icon's background with the best book's color at full opacity.
            bestBookImage.BackgroundColor = UIColorExtensions.FromHexString(UIColor.Clear, bestOddsPair?.bestbook.Value?.color, 1f);
            bestBookImage.Layer.CornerRadius = 3;
            bestBookImage.Layer.MasksToBounds = true;
            // Looks up a cached icon by name. When the pair has no icon, no entry matches and no
            // download starts, so the icon stays blank.
            var b = SAOImageManager.Instance.allBookImages.Where(arg => arg.icon.Equals(bestOddsPair?.bestbook.Value?.icon)).ToList();
            if (b.Count > 0)
            {
                bestBookImage.Image = b[0].book;
            }
            else if (bestOddsPair?.bestbook.Value?.icon != null)
            {
                bestBookImage.Image = new UIImage();
                Task.Run(() =>
                {
                    // Passes the captured pair's icon, so the download fetches the icon for the
                    // row it started for.
                    SAOImageManager.Instance.getBookIcon(bestBookImage, shownPair?.bestbook.Value?.icon, () => bestOddsPair == shownPair);
                });
            }

            // Positive odds get a leading plus sign: 150 shows "+150" and -120 shows "-120".
            // Missing odds show an empty string.
            if (bestOddsPair?.bestodds?.over > 0)
            {
                bestOdds.Text = "+" + bestOddsPair?.bestodds?.over?.ToString();
            }
            else
            {
                bestOdds.Text = bestOddsPair?.bestodds?.over?.ToString() ?? "";
            }

            // The text is the getRankEnding result for the rank, then the score to par in
            // parentheses. A score of -4 gives "(-4)" and 0 gives "(E)". If rank or score is
            // missing, the label is blank.
            if (prop?.current?.rank != null && prop?.current?.score != null)
            {
                string toPar = "";
                if (prop?.current?.score == 0)
                {
                    toPar = "E";
                }
                else
                {
                    toPar = $"{prop?.current?.score}";
                }
                score.Text = $"{DataManager.Manager.getRankEnding(prop.current.rank.Value)} ({toPar})";
            }
            else
            {
                score.Text = "";
            }

            if (prop?.current?.rounds != null)
            {
                if (prop?.current?.rounds.Count > 0)
                {
                    // Shows "R", the count of rounds that have a positive score, then the status,
                    // or "F" when the status is null. Scores [68, 70, 0, 0] with status "12" give
                    // "R2 12". If no round has scored yet, getRound returns "" and the text
                    // becomes "R F".
                    thru.Text = $"R{getRound(prop?.current?.rounds)} {(prop?.current?.status == null ? "F" : prop?.current?.status)}";
                }
                else
                {
                    thru.Text = "";
                }
            }
            else
            {
                thru.Text = "";
            }

        }

        /// <summary>
        /// Counts only rounds with a positive score, so rounds not yet played (score 0) are
        /// skipped. Returns "" for null input or when no round counts.
        /// </summary>
        private string getRound(List<SAOGolfRoundsObject> rounds)
        {
            if (rounds == null)
            {
                return "";
            }
            var roundsPlayed = 0;
            for (int i = 0; i < rounds.Count; i++)
            {
                if (rounds[i].score > 0)
                {
                    roundsPlayed++;
                }
            }
            if (roundsPlayed == 0)
            {
                return "";
            }
            return roundsPlayed.ToString();
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            player_name.Frame = new CGRect(55, 0, 95, 60);
            headshot.Frame = new CGRect(10, 10, 40, 40);
            // Score and thru share a column that starts at x 265 and ends 30 points from the right
            // edge, leaving room for the arrow. A 375-wide row gives a column 80 wide. The frames
            // assume a 60-point row.
            score.Frame = new CGRect(265, 0, ContentView.Frame.Size.Width - 295, 30);
            thru.Frame = new CGRect(265, 30, ContentView.Frame.Size.Width - 295, 30);
            // A y of 22.5 centres the 15-point arrow in the 60-point row.
            arrow_down.Frame = new CGRect(ContentView.Frame.Size.Width - 25, 22.5, 15, 15);
            line.Frame = new CGRect(0, ContentView.Frame.Size.Height - 1, ContentView.Frame.Size.Width, 1);
            bestOddsView.Frame = new CGRect(160, 10, 100, 40);

            // In the 100-wide box the book icon fills the last 40 points, the odds label the first
            // 60, and the button spans all of it.
            bestBookImage.Frame = new CGRect(bestOddsView.Frame.Size.Width - 40, 0, 40, 40);
            bestOdds.Frame = new CGRect(0, 0, bestOddsView.Frame.Size.Width - 40, 40);
            bestOddsButton.Frame = new CGRect(0, 0, bestOddsView.Frame.Size.Width, 40);

        }

        public override void PrepareForReuse()
        {
            // No reset happens here; UpdateCell overwrites every shown field instead.
            base.PrepareForReuse();
        }
    }
}
