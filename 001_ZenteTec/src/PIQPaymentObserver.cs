using StoreKit;

namespace ZenteTec
{
    /// <summary>
    /// Hands the end of a purchase or restore to the screen that started it. A purchase alone
    /// unlocks nothing: the screens re-read hasProductWithId when they refresh.
    /// </summary>
    public class PIQPaymentObserver : SKPaymentTransactionObserver
    {
        public SAOZenteTecView zenteTecView = null;
        public PIQOnboarding onboardingView = null;

        public override void UpdatedTransactions(SKPaymentQueue queue, SKPaymentTransaction[] transactions)
        {
            foreach (SKPaymentTransaction transaction in transactions)
            {
                switch (transaction.TransactionState)
                {
                    case SKPaymentTransactionState.Purchased:
                    case SKPaymentTransactionState.Restored:
                        SKPaymentQueue.DefaultQueue.FinishTransaction(transaction);
                        zenteTecView?.BeginInvokeOnMainThread(() => zenteTecView.refresh());
                        onboardingView?.BeginInvokeOnMainThread(() => onboardingView.dismiss());
                        break;

                    case SKPaymentTransactionState.Failed:
                        SKPaymentQueue.DefaultQueue.FinishTransaction(transaction);
                        zenteTecView?.BeginInvokeOnMainThread(() => zenteTecView.cancelled());
                        onboardingView?.BeginInvokeOnMainThread(() => onboardingView.cancel());
                        break;
                }
            }
        }
    }
}
