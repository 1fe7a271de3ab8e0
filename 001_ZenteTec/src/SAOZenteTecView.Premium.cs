/*
 * Loads premium picks, toggles bets on the bet slip and keeps a paged scroll view in step with its
 * page control, sharing state through the DataManager.Manager and PIQManager.Manager singletons.
 * getPremiumData blocks on a background fetch via getPremium, which stores the parsed picks in
 * premiumPicks. It then deep-copies them on the main thread and, when product 1000 is absent,
 * keeps only free picks. betClicked adds or removes a bet in the shared current-bets list, logging
 * an event only on add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


using Firebase.Analytics;
using JallaTra.Core.Data;
using Microsoft.AppCenter.Analytics;
using CoreGraphics;
using UIKit;
using JallaTra.Core.Models;
using Foundation;
using ModernHttpClient;
using System.Collections.Concurrent;
using Newtonsoft.Json;

namespace ZenteTec
{
    public partial class SAOZenteTecView : RGViewController
    {
        public void getPremium(Sport sport)
        {
            // Runs the fetch on a thread-pool thread and blocks the caller on Result until it
            // returns; hashtag "NFL" gives the path "sports/nfl/picks".
            var picksResponse = Task.Run(() =>
            {
                return DataManager.Manager.getSAOPicks("sports/" + sport.Hashtag.ToLower() + "/picks");
            }).Result;
            premiumPicks = DataManager.Manager.getPremiumPicksList(picksResponse);
        }

        public List<SAOPremiumPick> DeepClonePremium(List<SAOPremiumPick> listToClone)
        {
            // Serializing and deserializing yields new pick objects, so the returned list shares
            // no pick instances with premiumPicks.
            String json = JsonConvert.SerializeObject(listToClone);
            List<SAOPremiumPick> toRet = new List<SAOPremiumPick>();
            foreach (SAOPremiumPick pick in JsonConvert.DeserializeObject<List<SAOPremiumPick>>(json))
            {
                toRet.Add(pick);
            }
            return toRet;
        }

        public void setUser(UserObject user)
        {
            DataManager.Manager.thisUser = user;
        }

        public virtual bool hasProductWithId(int id)
        {
            return DataManager.Manager.hasProductWithId(id);
        }

        public virtual void setUser(int id)
        {
        }

        private void getPremiumData(Sport sport)
        {
#pragma warning disable CS4014
            // Wait blocks the calling thread until premiumPicks is set, so the main-thread block
            // below reads the fetched list.
            Task.Run(() =>
            {
                getPremium(sport);
            }).Wait();
            BeginInvokeOnMainThread(() =>
            {
                List<SAOPremiumPick> premium = DeepClonePremium(premiumPicks);

                // Without product 1000, only picks whose free flag is true remain.
                if (!hasProductWithId(1000))
                {
                    premium = premium.Where(arg => arg.free == true).ToList();
                    var m = premium.Count;
                }
            });
#pragma warning restore CS4014
        }

        public void betClicked(SAOParlayMarket bet, string expert_pick = "false")
        {
            // A bet matches when both odds id and side are equal; a match is removed instead of
            // added, so clicking twice toggles it off.
            var tmp = PIQManager.Manager.currentBets.Where(arg => arg.odds.id.Equals(bet.odds.id) && arg.side.Equals(bet.side)).ToList();
            if (tmp.Count == 0)
            {
                var _event = new Dictionary<string, string>
                  {
                     { "Sport", DataManager.Manager.PreferredSport.Hashtag},
                     { "Type", bet.type},
                     { "ExpertPick", expert_pick}
                  };
                logEvent("BetSlip/" + DataManager.Manager.PreferredSport.Hashtag, _event);
                PIQManager.Manager.currentBets.Add(bet);
            }
            else
            {
                PIQManager.Manager.currentBets.Remove(tmp[0]);
            }
        }
        public void betslipDataChanged()
        {
        }

        private void pageControlValueChanged(object sender, EventArgs e)
        {
            // Page n scrolls to x = n × frame width, e.g. page 2 at width 320 gives offset 640.
            homeScrollView.SetContentOffset(new CGPoint(pageControl.CurrentPage * homeScrollView.Frame.Size.Width, 0), true);

        }

        private void homeScrollViewScrolled(object sender, EventArgs e)
        {
            // Floor rounds down, so offset 500 at width 320 gives page 1.
            pageControl.CurrentPage = (int)Math.Floor(homeScrollView.ContentOffset.X / homeScrollView.Frame.Size.Width);
        }

        private long percentChangeOf(SAOParlayMarket arg)
        {
            return PIQManager.getPercentChange(singleGameDatasource.firstList, arg);
        }


    }
}
