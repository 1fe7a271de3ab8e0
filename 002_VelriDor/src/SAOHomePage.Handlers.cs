/*
 * Builds the event handlers, matchers and loaders that the home page attaches to its betting
 * labels and image views. Each click-handler factory captures a game. On each tap the handler
 * refreshes the matching market field from AppHelper and ignores games whose state is postgame.
 * Otherwise it passes the market to AppHelper.HandleBetClick, then asks the PIQManager whether
 * that market is now in a bet and styles the label as selected or unselected. The predicate
 * factories match cached team logos or book icons by URL, and the loader factories defer image
 * fetching to SAOImageManager until they are invoked.
 */
namespace VelriDor
{
  using JallaTra.Core;
  using UIKit;
  using JallaTra.Core.Models;
  using JallaTra.Core.Data;
  using ZenteTec;
  using Foundation;
  using CoreGraphics;
  using CoreAnimation;
  using System;



  public partial class SAOHomePage : RGViewController, IUICollectionViewDelegate, IUIScrollViewDelegate, IBetSlipChangeListener
  {

    EventHandler TotalBottomClickHandler (SAOGame game)
    {
      return (sender, e) =>
      {
        // The market field is updated before the state check, so it changes even when the tap is
        // then ignored.
        this.totalBottomMarket = AppHelper.GetTotalBottomMarket (game);
        // The comparison ignores case, so "PostGame" is also skipped. A null game or a null state
        // falls through and still handles the click.
        if ((game?.state != null) && game.state.ToLower().Equals("postgame"))
          return;
        AppHelper.HandleBetClick (this.totalBottomMarket);
        // CheckBet runs after HandleBetClick, so the colours show the bet state after this tap. If
        // Manager is not the JallaTra PIQManager, the cast throws.
        if (((JallaTra.Core.Data.PIQManager) ZenteTec.PIQManager.Manager).CheckBet (this.totalBottomMarket))
        {
          this.total_bottom.BackgroundColor = UIColor.Black;
          this.total_bottom.TextColor = UIColor.White;
        }
        else
        {
          // Unselected labels get an F2F2F2 background with black text.
          this.total_bottom.BackgroundColor = UIColor.Clear.FromHexString ("F2F2F2", 1);
          this.total_bottom.TextColor = UIColor.Black;
        }
      };
    }


    /// <summary>
    /// Same flow as the total handler, applied to the top moneyline label.
    /// </summary>
    EventHandler MoneylineTopClickHandler (SAOGame game)
    {
      return (sender, e) =>
      {
        this.moneylineTopMarket = AppHelper.GetMoneyLineTopMarket (game);
        if ((game?.state != null) && game.state.ToLower().Equals("postgame"))
          return;
        AppHelper.HandleBetClick (this.moneylineTopMarket);
        if (((JallaTra.Core.Data.PIQManager) ZenteTec.PIQManager.Manager).CheckBet (this.moneylineTopMarket))
        {
          this.moneyline_top.BackgroundColor = UIColor.Black;
          this.moneyline_top.TextColor = UIColor.White;
        }
        else
        {
          this.moneyline_top.BackgroundColor = UIColor.Clear.FromHexString ("F2F2F2", 1);
          this.moneyline_top.TextColor = UIColor.Black;
        }
      };
    }


    /// <summary>
    /// Same flow again, applied to the bottom moneyline label.
    /// </summary>
    EventHandler MoneylineBottomClickHandler (SAOGame game)
    {
      return (sender, e) =>
      {
        this.moneylineBottomMarket = AppHelper.GetMoneyLineBottomMarket (game);
        if ((game?.state != null) && game.state.ToLower().Equals("postgame"))
          return;
        AppHelper.HandleBetClick (this.moneylineBottomMarket);
        if (((JallaTra.Core.Data.PIQManager) ZenteTec.PIQManager.Manager).CheckBet (this.moneylineBottomMarket))
        {
          this.moneyline_bottom.BackgroundColor = UIColor.Black;
          this.moneyline_bottom.TextColor = UIColor.White;
        }
        else
        {
          this.moneyline_bottom.BackgroundColor = UIColor.Clear.FromHexString ("F2F2F2", 1);
          this.moneyline_bottom.TextColor = UIColor.Black;
        }
      };
    }


    Predicate<SAOTeamImage> TeamLogoMatches (SAOOdds prop)
    {
      // A null team or logo makes this compare against null, which yields false. A null teamurl
      // throws.
      return arg => arg.teamurl.Equals (prop.team?.logo);
    }


    Predicate<SAOTeamImage> PlayerTeamLogoMatches (SAOOdds prop)
    {
      // Unlike the team case, a null player throws here.
      return arg => arg.teamurl.Equals (prop.player.team?.logo);
    }


    Predicate<SAOBookIconImage> BookIconMatches (VIOddsPair oddsPair)
    {
      return arg => arg.icon.Equals (oddsPair?.topBook?.icon);
    }


    Action BookIconLoader (UIImageView bestBookImage, VIOddsPair oddsPair)
    {
      // The icon is read when the action runs, not when it is created.
      return () =>
      {
        SAOImageManager.Instance.getBookIcon (bestBookImage, oddsPair?.topBook?.icon);
      };
    }


    Action TeamLogoLoader (SAOOdds prop, UIImageView team_logo)
    {
      return () =>
      {
        SAOImageManager.Instance.getTeamData (prop.team?.logo, team_logo);
      };
    }


    Action PlayerTeamLogoLoader (SAOOdds prop, UIImageView team_logo)
    {
      return () =>
      {
        SAOImageManager.Instance.getTeamData (prop.player.team?.logo, team_logo);
      };
    }

  }
}
