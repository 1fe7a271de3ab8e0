/*
 * Fills, styles and lays out six odds labels for a featured game: spread, total and moneyline,
 * each with a top (left or upper) and bottom (right or lower) label. setupOdds writes the texts
 * from game.odds.current and, when the game is not pregame, highlights the side that is currently
 * ahead. It then places the labels on the given view and lays a transparent button over each one.
 * A tap stores that label's market in a class field, passes it to AppHelper.HandleBetClick and
 * recolors the label from PIQManager.CheckBet. updateLabels repeats that recoloring for all six
 * stored markets.
 */
using System;
using JallaTra.Core.Data;
using System.Timers;
using ZenteTec;
using CoreGraphics;
using System.Drawing;
using UIKit;
#pragma warning disable

using JallaTra.Core.Push;
using JallaTra.Core.Models;
using Newtonsoft.Json;
using JallaTra.Core.Networking;
using ObjCRuntime;

namespace VelriDor
{
	public partial class SAOHomePage : RGViewController, IUICollectionViewDelegate, IBetSlipChangeListener
	{
		/// <summary>
		/// type is compared with case-sensitive Equals against "pregame" and "live"; a null type
		/// throws at the latest at the "live" check. A null odds block leaves its two labels
		/// untouched, but frames, buttons and handlers are still set up for all six.
		/// </summary>
		void setupOdds(SAOGame game, UIView featured_view, string type)
		{
			if(game?.odds?.current?.spread != null){
				// When getFavorite returns null, the outer else formats and scores exactly as when
				// the favorite is not "away".
				if(DataManager.Manager.getFavorite(game?.odds?.current.spread) != null){
					if(DataManager.Manager.getFavorite(game?.odds?.current.spread).Equals("away")){
						// The top label is the away side: with an away favorite and spread 3.5,
						// top reads "-3.5" and bottom "+3.5".
						spread_top.Text = "-" + game.odds.current.spread.value.ToString();
						spread_bottom.Text = "+" + game.odds.current.spread.value.ToString();
						if(type.Equals("pregame")){
							setupOddsBGandRadius(spread_top);
							setupOddsBGandRadius(spread_bottom);
						}
                        else if((game.away.score - game.odds.current.spread.value) > game.home.score){
							setupOddsBGandRadius(spread_top, true);
							setupOddsBGandRadius(spread_bottom);
						}else if((game.away.score - game.odds.current.spread.value) == game.home.score){
							setupOddsBGandRadius(spread_top);
							setupOddsBGandRadius(spread_bottom);
						}else{
							setupOddsBGandRadius(spread_top);
							setupOddsBGandRadius(spread_bottom, true);
						}
					}else{
						spread_top.Text = "+"+game.odds.current.spread.value.ToString();
						spread_bottom.Text = "-"+game.odds.current.spread.value.ToString();
						if(type.Equals("pregame")){
							setupOddsBGandRadius(spread_top);
							setupOddsBGandRadius(spread_bottom);
						}else if((game.home.score - game.odds.current.spread.value) > game.away.score){
							setupOddsBGandRadius(spread_top);
							setupOddsBGandRadius(spread_bottom, true);
						}else if((game.home.score - game.odds.current.spread.value) == game.away.score){
							setupOddsBGandRadius(spread_top);
							setupOddsBGandRadius(spread_bottom);
						}else{
							setupOddsBGandRadius(spread_top, true);
							setupOddsBGandRadius(spread_bottom);
						}
					}
				}else{
					spread_top.Text = "+"+ game.odds.current.spread.value.ToString();
					spread_bottom.Text = "-"+ game.odds.current.spread.value.ToString();
					if(type.Equals("pregame")){
						setupOddsBGandRadius(spread_top);
						setupOddsBGandRadius(spread_bottom);
					}else if((game.home.score - game.odds.current.spread.value) > game.away.score){
						setupOddsBGandRadius(spread_top);
						setupOddsBGandRadius(spread_bottom, true);
					}else if((game.home.score - game.odds.current.spread.value) == game.away.score){
						setupOddsBGandRadius(spread_top);
						setupOddsBGandRadius(spread_bottom);
					}else{
						setupOddsBGandRadius(spread_top, true);
						setupOddsBGandRadius(spread_bottom);
					}
				}
			}

			if(game?.odds?.current?.total != null){
				total_top.Text = "o" + game.odds.current.total.value.ToString();
				total_bottom.Text = "u" + game.odds.current.total.value.ToString();
                // Stays 0 when either score is missing, so such a game is judged as 0 points
                // against the total.
                long combinedScore = 0;
                if (game?.home?.score != null && game?.away?.score != null)
                {
                    combinedScore = game.home.score.Value + game.away.score.Value;
                }
                if(type.Equals("pregame")){
					setupOddsBGandRadius(total_top);
					setupOddsBGandRadius(total_bottom);
				}else if((combinedScore) > game.odds.current.total.value){
					setupOddsBGandRadius(total_top, true);
					setupOddsBGandRadius(total_bottom);
				}else{
					setupOddsBGandRadius(total_top);
					setupOddsBGandRadius(total_bottom, true);
				}
			}

			if(game?.odds?.current?.moneyline != null){
				// Positive prices get an explicit "+"; zero and negative prices print as ToString
				// gives them, with a negative already carrying its "-".
				if(game.odds.current.moneyline.away > 0){
					moneyline_top.Text = "+" + game.odds.current.moneyline.away.ToString();
				}else{
					moneyline_top.Text = game.odds.current.moneyline.away.ToString();
				}
				if(game.odds.current.moneyline.home > 0){
					moneyline_bottom.Text = "+"+game.odds.current.moneyline.home.ToString();
				}else{
					moneyline_bottom.Text = game.odds.current.moneyline.home.ToString();
				}
				if(type.Equals("pregame")){
					setupOddsBGandRadius(moneyline_top);
					setupOddsBGandRadius(moneyline_bottom);
				}else if(game.home.score > game.away.score){
					setupOddsBGandRadius(moneyline_top);
					setupOddsBGandRadius(moneyline_bottom, true);
				}else if(game.away.score > game.home.score){
					setupOddsBGandRadius(moneyline_top, true);
					setupOddsBGandRadius(moneyline_bottom);
				}
			}

			// A live card pulls the left and right columns 10 points inward; the centered total
			// column does not move.
			int offset=0;
			if(type.Equals("live"))
			{
				offset=10;
			}
           // Top labels form the left column and bottom labels the right, with spread at y 192 and
           // moneyline at y 219; totals sit centered, over above under. On a 375-wide view with
           // offset 0, left x is 15, right x is 295 and the middle x is 150.5.
           spread_top.Frame = new CGRect(15 + offset, 192, 65, 25);
            moneyline_top.Frame = new CGRect(15 + offset, 219, 65, 25);
            spread_bottom.Frame = new CGRect(featured_view.Frame.Size.Width - 80 - offset, 192, 65, 25);
            moneyline_bottom.Frame = new CGRect(featured_view.Frame.Size.Width - 80 - offset, 219, 65, 25);
            total_top.Frame = new CGRect(featured_view.Frame.Size.Width / 2 - 37, 192, 75, 25);
            total_bottom.Frame = new CGRect(featured_view.Frame.Size.Width / 2 - 37, 219, 75, 25);
			
			featured_view.AddSubviews(spread_top, spread_bottom, total_top, total_bottom, moneyline_top, moneyline_bottom);

            // Each button copies its label's frame, so these lines must follow the frame
            // assignments. Because they are added after the labels, the buttons sit on top and
            // take the taps. Every call to setupOdds adds a new set of buttons and handlers.
            var spread_top_button = new UIButton();
			spread_top_button.Frame = spread_top.Frame;
			var spread_bottom_button = new UIButton();
			spread_bottom_button.Frame = spread_bottom.Frame;
			var total_top_button = new UIButton();
			total_top_button.Frame = total_top.Frame;
			var total_bottom_button = new UIButton();
			total_bottom_button.Frame = total_bottom.Frame;
			var moneyline_top_button = new UIButton();
			moneyline_top_button.Frame = moneyline_top.Frame;
			var moneyline_bottom_button = new UIButton();
			moneyline_bottom_button.Frame = moneyline_bottom.Frame;

			featured_view.AddSubviews(spread_top_button, spread_bottom_button, total_top_button, total_bottom_button, moneyline_top_button, moneyline_bottom_button);

			// The closure captures this call's game. The market field is assigned before the
			// case-insensitive postgame check, so updateLabels restyles this label even when the
			// tap is otherwise ignored.
			spread_top_button.TouchUpInside += (sender, e) =>
			{
				spreadTopMarket = AppHelper.GetSpreadTopMarket(game);

                if(game?.state !=null && game.state.ToLower().Equals("postgame"))
				{
					return;
				}
				AppHelper.HandleBetClick(this.spreadTopMarket);

				// CheckBet is read after HandleBetClick, so the color follows the bet state after
				// the click. The black or gray fill replaces a winning background but leaves any
				// border in place.
				if(((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadTopMarket))
				{
					spread_top.BackgroundColor = UIColor.Black;
					spread_top.TextColor = UIColor.White;
				}
				else
				{
					spread_top.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
					spread_top.TextColor = UIColor.Black;
				}
			};
			spread_bottom_button.TouchUpInside += (sender, e) =>
			{
				spreadBottomMarket = AppHelper.GetSpreadBottomMarket(game);
                if(game?.state !=null && game.state.ToLower().Equals("postgame"))
				{
					return;
				}
				AppHelper.HandleBetClick(this.spreadBottomMarket);

				if(((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadBottomMarket))
				{
					spread_bottom.BackgroundColor = UIColor.Black;
					spread_bottom.TextColor = UIColor.White;
				}
				else
				{
					spread_bottom.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
					spread_bottom.TextColor = UIColor.Black;
				}
			};
			// Total and moneyline handlers follow the same order of steps: store the market, skip
			// postgame, click, then recolor.
			total_top_button.TouchUpInside += (sender, e) =>
			{
				totalTopMarket = AppHelper.GetTotalTopMarket(game);
				if(game?.state !=null && game.state.ToLower().Equals("postgame"))
				{
					return;
				}
				AppHelper.HandleBetClick(totalTopMarket);
				if(((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalTopMarket))
				{
					total_top.BackgroundColor = UIColor.Black;
					total_top.TextColor = UIColor.White;
				}
				else
				{
					total_top.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
					total_top.TextColor = UIColor.Black;
				}
			};
			total_bottom_button.TouchUpInside += (sender, e) =>
			{
				totalBottomMarket = AppHelper.GetTotalBottomMarket(game);
                if(game?.state !=null && game.state.ToLower().Equals("postgame"))
				{
					return;
				}
				AppHelper.HandleBetClick(totalBottomMarket);

				if(((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalBottomMarket))
				{
					total_bottom.BackgroundColor = UIColor.Black;
					total_bottom.TextColor = UIColor.White;
				}
				else
				{
					total_bottom.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
					total_bottom.TextColor = UIColor.Black;
				}
			};
			moneyline_top_button.TouchUpInside += (sender, e) =>
			{
				moneylineTopMarket = AppHelper.GetMoneyLineTopMarket(game);
                if(game?.state !=null && game.state.ToLower().Equals("postgame"))
				{
					return;
				}
				AppHelper.HandleBetClick(moneylineTopMarket);

				if(((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineTopMarket))
				{
					moneyline_top.BackgroundColor = UIColor.Black;
					moneyline_top.TextColor = UIColor.White;
				}
				else
				{
					moneyline_top.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
					moneyline_top.TextColor = UIColor.Black;
				}
			};
			moneyline_bottom_button.TouchUpInside += (sender, e) =>
			{
				moneylineBottomMarket = AppHelper.GetMoneyLineBottomMarket(game);
                if(game?.state !=null && game.state.ToLower().Equals("postgame"))
				{
					return;
				}
				AppHelper.HandleBetClick(this.moneylineBottomMarket);
			
				if(((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineBottomMarket))
				{
					moneyline_bottom.BackgroundColor = UIColor.Black;
					moneyline_bottom.TextColor = UIColor.White;
				}
				else
				{
					moneyline_bottom.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
					moneyline_bottom.TextColor = UIColor.Black;
				}
			};
		}
		
		/// <summary>
		/// Reapplies the selection colors to all six labels from the stored market fields. A field
		/// still null because its label was never tapped gives the plain gray style, which
		/// overwrites any winning background from setupOdds; borders are not touched.
		/// </summary>
		private void updateLabels()
		{
			if(moneylineBottomMarket != null && ((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineBottomMarket))
			{
				moneyline_bottom.BackgroundColor = UIColor.Black;
				moneyline_bottom.TextColor = UIColor.White;
			}
			else
			{
				moneyline_bottom.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
				moneyline_bottom.TextColor = UIColor.Black;
			}
			
			if(moneylineTopMarket != null && ((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(moneylineTopMarket))
			{
				moneyline_top.BackgroundColor = UIColor.Black;
				moneyline_top.TextColor = UIColor.White;
			}
			else
			{
				moneyline_top.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
				moneyline_top.TextColor = UIColor.Black;
			}

			if(totalBottomMarket != null && ((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalBottomMarket))
			{
				total_bottom.BackgroundColor = UIColor.Black;
				total_bottom.TextColor = UIColor.White;
			}
			else
			{
				total_bottom.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
				total_bottom.TextColor = UIColor.Black;
			}

			if(totalTopMarket != null && ((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(totalTopMarket))
			{
				total_top.BackgroundColor = UIColor.Black;
				total_top.TextColor = UIColor.White;
			}
			else
			{
				total_top.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
				total_top.TextColor = UIColor.Black;
			}

			if(spreadTopMarket != null && ((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadTopMarket))
			{
				spread_top.BackgroundColor = UIColor.Black;
				spread_top.TextColor = UIColor.White;
			}
			else
			{
				spread_top.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
				spread_top.TextColor = UIColor.Black;
			}

			if(spreadBottomMarket != null && ((JallaTra.Core.Data.PIQManager)ZenteTec.PIQManager.Manager).CheckBet(spreadBottomMarket))
			{
				spread_bottom.BackgroundColor = UIColor.Black;
				spread_bottom.TextColor = UIColor.White;
			}
			else
			{
				spread_bottom.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
				spread_bottom.TextColor = UIColor.Black;
			}
		}

		/// <summary>
		/// Builds a new SAOOddsCompareWidgetView only to call its openAffiliatePage, passing the
		/// class field oddsCompareGib along with bookname and the optional odds and side. The view
		/// is not added to any hierarchy here.
		/// </summary>
		private void openAffiliatePage(string bookname, SAOOdds? theseOdds = null, string? side = null)
        {
			SAOOddsCompareWidgetView oddsCompareWidgetView = new SAOOddsCompareWidgetView();
			oddsCompareWidgetView.openAffiliatePage(bookname, oddsCompareGib, theseOdds, side);
		}

		/// <summary>
		/// MasksToBounds clips the fill to the 8-point rounded corners. The plain branch hides the
		/// border by setting its width to 0 and leaves its color unchanged.
		/// </summary>
		void setupOddsBGandRadius(UILabel label, bool winning = false)
		{
			label.Layer.CornerRadius = 8;
			label.Layer.MasksToBounds = true;

			if(winning)
			{
				label.BackgroundColor = Constants.Color.SAOWinningBackground;
				label.Layer.BorderWidth = 1f;
				label.Layer.BorderColor = Constants.Color.SAOWinningBet.CGColor;
			}
			else
			{
				label.BackgroundColor = UIColor.Clear.FromHexString("F2F2F2", 1);
				label.Layer.BorderWidth = 0f;
			}
		}
	}
}
