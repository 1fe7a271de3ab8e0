/*
 * Requests StoreKit product data for the identifiers in DataManager.Manager.iOS_Products and
 * starts purchases. The constructor and updateProducts each send a products request with this
 * object as the delegate. Results arrive in ReceivedResponse, which keeps only the one-month
 * product and raises ProductsFetched, or in RequestFailed, which raises FetchFailed.
 * piq_core_1month stays null until a response contains that product, so readers should wait for
 * ProductsFetched.
 */
using System;
using Foundation;
using StoreKit;
using UIKit;
namespace ZenteTec
{
    public class PIQIAPManager : SKProductsRequestDelegate
    {
        public SKProduct piq_core_1month;
        public event EventHandler ProductsFetched;
        public event EventHandler FetchFailed;

        public PIQIAPManager()
        {
            var productIdentifiers = new NSSet(DataManager.Manager.iOS_Products);
            SKProductsRequest productsRequest = new SKProductsRequest(productIdentifiers);
            productsRequest.Delegate = this;
            productsRequest.Start();
        }

        public void updateProducts()
        {
            var productIdentifiers = new NSSet(DataManager.Manager.iOS_Products);
            SKProductsRequest productsRequest = new SKProductsRequest(productIdentifiers);
            productsRequest.Delegate = this;
            productsRequest.Start();
        }

        public override void ReceivedResponse(SKProductsRequest request, SKProductsResponse response)
        {
            foreach (SKProduct product in response.Products)
            {
                // Any other returned products are ignored. If this identifier is absent from a
                // response, piq_core_1month keeps its earlier value.
                if (product.ProductIdentifier.Equals("com.zentetec.coresao.subscription.duration1month"))
                {
                    piq_core_1month = product;
                }
            }
            ProductsFetched?.Invoke(this, EventArgs.Empty);
        }

        public override void RequestFailed(SKRequest request, NSError error)
        {
            FetchFailed?.Invoke(this, EventArgs.Empty);
        }


        /* Purchase a product which user taps on */
        public void buyProduct(SKProduct product)
        {
            // Only queues the payment. Its outcome is delivered to the payment queue's transaction
            // observers, not to this class.
            var payment = SKPayment.CreateFrom(product);
            SKPaymentQueue.DefaultQueue.AddPayment(payment);
        }
    }
}
