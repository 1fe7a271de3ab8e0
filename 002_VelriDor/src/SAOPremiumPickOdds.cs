/*
 * Shows an odds comparison in a popup card over a dimmed overlay. Each of the three public entry
 * points turns its input into a game, a pick description and a books dictionary. getOddsCompare
 * then chooses the widget method by prop kind, and show rebuilds the card around the result. The
 * card is emptied on every show, so one instance can serve successive picks. Close only hides the
 * overlay. makeWidget may fetch the game on a background task and finishes on the main thread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CoreGraphics;
using JallaTra.Core.Models;
using UIKit;

namespace VelriDor
{
    /// <summary>
    /// The odds popup of a pick, a market or a golf player: the odds compare widget on a card over
    /// the dimmed screen. The callers show it through view.Hidden; Close hides it again.
    /// </summary>
    public class SAOPremiumPickOdds
    {
        public UIView view = new UIView();
        UIView card = new UIView();
        float width;

        public SAOPremiumPickOdds(float width, float height)
        {
            // The card is 20 narrower than the overlay, and show places it at x 10, leaving 10
            // points on each side. For example, 375 gives a 355-point card.
            this.width = width - 20;
            view.Frame = new CGRect(0, 0, width, height);
            view.BackgroundColor = UIColor.Black.ColorWithAlpha(0.6f);
            card.BackgroundColor = UIColor.White;
            card.Layer.CornerRadius = 10;
            card.Layer.MasksToBounds = true;
            view.AddSubview(card);
        }

        /// <summary>
        /// One market of a game, as the game and team props tables pass it.
        /// </summary>
        public void getWidgetUI(SAOMarketOddsData data, SAOOddsCompareExpertPick pick, Dictionary<string, SAOGibObject> gib, SAOGame game)
        {
            // A given game takes priority over the event in the market data. The books always come
            // from the data, so null data means null books.
            show(getOddsCompare(gib, game ?? data?.this_event, pick, data?.books, null));
        }

        /// <summary>
        /// An expert pick; without a game the pick's event is loaded first. The odds are the same
        /// in parlay mode.
        /// </summary>
        public void makeWidget(Dictionary<string, SAOGibObject> gib, SAOPremiumPick pick, SAOGame game, bool is_parlay)
        {
            // The compare data is built before the branch so both paths share it. It is null when
            // the pick's market lacks a sport or an event id; getOddsCompare then returns null and
            // the card shows the empty message.
            var oddsData = DataManager.Manager.getOddsCompareData(pick);
            if (game != null)
            {
                show(getOddsCompare(gib, game, oddsData, AppHelper.getBooksDictionary(), null));
                return;
            }
            Task.Run(async () =>
            {
                var eventData = await DataManager.Manager.getSAOEvent($"events/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}/" + pick?.market?.event_id, true);
                // The continuation after the await runs on a thread-pool thread. The view update
                // is therefore posted back to the main thread, as UIKit requires.
                view.BeginInvokeOnMainThread(() =>
                {
                    // The event's own books are preferred. The shared books dictionary is used
                    // only when the response has none.
                    show(getOddsCompare(gib, eventData?.data?.@event, oddsData, eventData?.data?.books ?? AppHelper.getBooksDictionary(), null));
                });
            });
        }

        /// <summary>
        /// A golf player's odds: the player is shown as the one player prop of a game.
        /// </summary>
        public void getGolfWidgetUI(SAOGolfOddsObject prop, Dictionary<string, SAOGibObject> gib, Dictionary<string, SAOBookObject> books)
        {
            // Copies the golf prop into an SAOOdds so it can go through the player-prop path. A
            // null prop gives value 0 and nulls everywhere else.
            var odds = new SAOOdds { stat = prop?.stat, player = prop?.player, value = prop?.value ?? 0, over = prop?.over, under = prop?.under, comparison = prop?.comparison, projection = prop?.projection };
            var game = new SAOGame { sport = DataManager.Manager.PreferredSport.Hashtag.ToLower(), odds = new SAOAllOdds { player_props = new List<SAOOdds> { odds } } };
            // A null player makes the name " ", because the concatenation of two nulls and a space
            // still yields the space.
            var pick = new SAOOddsCompareExpertPick { player_prop = true, type = prop?.stat ?? "", player = prop?.player?.first_name + " " + prop?.player?.last_name };
            show(getOddsCompare(gib, game, pick, books, prop));
        }

        UIView getOddsCompare(Dictionary<string, SAOGibObject> gib, SAOGame game, SAOOddsCompareExpertPick pick, Dictionary<string, SAOBookObject> books, SAOGolfOddsObject golf)
        {
            // Either value missing gives null, which show turns into "No odds available".
            if (pick == null || game == null)
            {
                return null;
            }
            var widget = new SAOOddsCompareWidgetView();
            // player_prop is tested first, so a pick flagged as both a player and a team prop
            // takes the player path. A pick with neither flag gets game odds.
            if (pick.player_prop)
            {
                return widget.getPlayerPropOddsCompare(gib, game, pick, width, books, false, golf);
            }
            if (pick.team_prop)
            {
                return widget.getTeamPropOddsCompare(gib, game, pick, width, books);
            }
            return widget.getGameOddsCompare(gib, game, pick, width, books);
        }

        void show(UIView oddsView)
        {
            // Clears the previous content so repeated shows do not stack widgets or Close buttons.
            foreach (UIView subview in card.Subviews)
            {
                subview.RemoveFromSuperview();
            }

            UIButton close = new UIButton();
            close.SetTitle("Close", UIControlState.Normal);
            close.SetTitleColor(Constants.Color.SAOLightAccent, UIControlState.Normal);
            // Close sits 10 points in from the card's right edge, inside a 40-point top strip that
            // the content starts below.
            close.Frame = new CGRect(width - 70, 0, 60, 40);
            close.TouchUpInside += (sender, e) =>
            {
                view.Hidden = true;
            };
            card.AddSubview(close);

            nfloat height = 40;
            if (oddsView != null)
            {
                // Only the origin and width are set; the widget keeps the height it built for
                // itself.
                oddsView.Frame = new CGRect(0, 40, width, oddsView.Frame.Size.Height);
                card.AddSubview(oddsView);
                height += oddsView.Frame.Size.Height;
            }
            else
            {
                UILabel empty = new UILabel();
                empty.Text = "No odds available";
                empty.TextAlignment = UITextAlignment.Center;
                empty.TextColor = Constants.Color.EBDarkText;
                empty.Frame = new CGRect(0, 40, width, 40);
                card.AddSubview(empty);
                // The label's 40 points plus 10 of bottom padding.
                height += 50;
            }
            // Centres the card vertically. For example, an 800-point overlay and a 90-point card
            // give y = 355.
            card.Frame = new CGRect(10, (view.Frame.Size.Height - height) / 2, width, height);
        }
    }
}
