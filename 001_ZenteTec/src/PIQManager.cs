/*
 * Extends the core bet-slip manager so that each add or remove also posts BETSLIP_UPDATE through
 * the default notification center, with a shared Manager instance for iOS code.
 */
using Foundation;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using UIKit;

namespace ZenteTec
{
    public class PIQManager : JallaTra.Core.Data.PIQManager
    {
        public static readonly PIQManager Manager = new PIQManager();

        public const string BETSLIP_UPDATE = "BETSLIP_UPDATE";
        public override void AddBetToBetSlip(SAOParlayMarket bet)
        {
            base.AddBetToBetSlip(bet);
            // The post follows the base call, so observers see the slip after the change.
            NSNotificationCenter.DefaultCenter.PostNotificationName(BETSLIP_UPDATE, NSObject.FromObject(this));
        }

        public override void RemoveBetFromBetSlip(SAOParlayMarket bet)
        {
            base.RemoveBetFromBetSlip(bet);
            NSNotificationCenter.DefaultCenter.PostNotificationName(BETSLIP_UPDATE, NSObject.FromObject(this));
        }
    }
}
