using Foundation;
using StoreKit;
using UIKit;

namespace ZenteTec
{
    /// <summary>
    /// The application delegate that Program.cs names: it counts the opens, starts the purchase
    /// manager and its observer, and shows PIQStartPage in a new window.
    /// </summary>
    [Register("ParlayAppDelegate")]
    public class AppDelegate : UIApplicationDelegate
    {
        public SAOZenteTecView homeView;
        public PIQIAPManager iapManager;
        public PIQPaymentObserver observer;

        protected readonly JallaTra.Core.Data.ISettingsManager SettingsManager = new SettingsManager();

        public override UIWindow Window
        {
            get;
            set;
        }

        public override bool FinishedLaunching(UIApplication application, NSDictionary launchOptions)
        {
            // SAOZenteTecView asks for a review once this count reaches 3.
            SettingsManager.Write("OPENCOUNT", SettingsManager.Read<int>("OPENCOUNT") + 1);

            observer = new PIQPaymentObserver();
            SKPaymentQueue.DefaultQueue.AddTransactionObserver(observer);
            iapManager = new PIQIAPManager();

            Window = new UIWindow(UIScreen.MainScreen.Bounds);
            Window.RootViewController = new PIQStartPage();
            Window.MakeKeyAndVisible();
            return true;
        }
    }
}
