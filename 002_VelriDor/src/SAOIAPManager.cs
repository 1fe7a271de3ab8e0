/*
 * Loads StoreKit product details for the app's in-app purchases, keeps each known product in its
 * own field, and starts purchases. The constructor sends a product request at once, and
 * updateProducts sends another for a second identifier list. Both requests use this object as the
 * delegate, so every answer lands in ReceivedResponse or RequestFailed. Listeners learn the
 * outcome only through the ProductsFetched and FetchFailed events. A product field stays null
 * until a response containing its identifier has arrived.
 */
using System;
using StoreKit;
using System.Collections.Generic;
using Newtonsoft.Json;
using JallaTra.Core.Networking;
using RestSharp;

namespace VelriDor
{
	public class SAOIAPManager : SKProductsRequestDelegate
	{
		public SKProduct sao_core_limited;
		public SKProduct sao_core_1month;
		public SKProduct sao_core_1month_trial;
        public SKProduct sao_core_6months;
		public SKProduct sao_core_single_game;
		public SKProduct sao_core_nfl_season_pass;
		public SKProduct sao_core_nba_season_pass;
		public SKProduct sao_core_1month_longonboarding;
        public SKProduct sao_core_discount_onboarding;
        public SKProduct sao_core_3day;
        public SKProduct sao_core_weekly;
        public event EventHandler ProductsFetched;
        public event EventHandler FetchFailed;
        /// <summary>
        /// Receives every returned product, matched or not. It is never cleared here, so each
        /// further response appends its products again.
        /// </summary>
        public List<SKProduct> allProducts = new List<SKProduct>();
        public SAOIAPManager()
		{
            var productRequest = new SKProductsRequest(new Foundation.NSSet(DataManager.Manager.SAO_iOS_Products));
            productRequest.Delegate = this;
            productRequest.Start();
		}

		public void updateProducts() {
             var productRequest = new SKProductsRequest(new Foundation.NSSet(DataManager.Manager.iOS_Products));
            productRequest.Delegate = this;
            productRequest.Start();
		}

		/// <summary>
		/// Matches each product by exact, case-sensitive identifier. An identifier that matches
		/// none of the branches sets no field but is still added to allProducts. A later response
		/// overwrites a field with the newer product.
		/// </summary>
		public override void ReceivedResponse(SKProductsRequest request, SKProductsResponse response)
		{
            foreach (SKProduct product in response.Products)
            {
                if (product.ProductIdentifier.Equals("com.velridor.core.subscription.duration1month"))
				{
                    sao_core_1month = product;
                }
                else if (product.ProductIdentifier.Equals("com.velridor.core.consumable.singlegame"))
                {
                    sao_core_single_game = product;
                }
                else if (product.ProductIdentifier.Equals("com.velridor.core.consumable.nflseasonpass"))
                {
                    sao_core_nfl_season_pass = product;
                }
                else if (product.ProductIdentifier.Equals("com.velridor.core.consumable.nbaseasonpass"))
                {
                    sao_core_nba_season_pass = product;
                }
                else if (product.ProductIdentifier.Equals("com.velridor.core.subscription.duration6months"))
                {
                    sao_core_6months = product;
                }
                else if (product.ProductIdentifier.Equals("com.velridor.coretrial.subscription.duration1month"))
                {
                    sao_core_1month_trial = product;
                }
                else if (product.ProductIdentifier.Equals("com.velridor.core.onboarding.subscription.duration1month"))
                {
                    sao_core_1month_longonboarding = product;
                }
                else if (product.ProductIdentifier.Equals("com.velridor.discount.onboarding.subscription.duration1month"))
                {
                    sao_core_discount_onboarding = product;
                }
                else if (product.ProductIdentifier.Equals("com.velridor.core.subscription.duration3day")) {
                    sao_core_3day = product;
                } else if (product.ProductIdentifier.Equals("com.velridor.core.subscription.duration1week")) {
                    sao_core_weekly = product;
                } else if (product.ProductIdentifier.Equals("com.velridor.limited.onboarding.subscription.duration1month")) { 
                    sao_core_limited = product;
                }
                allProducts.Add(product);
            }
            // Raised once per response after the loop, even when the response holds no products,
            // so handlers cannot assume any field was set.
            ProductsFetched?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The error is not passed on; handlers receive only empty event arguments.
        /// </summary>
        public override void RequestFailed(SKRequest request, Foundation.NSError error) 
		{
            FetchFailed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only queues the payment on the default queue. The purchase outcome goes to the payment
        /// queue's observers and is not returned here.
        /// </summary>
        public void buyProduct(SKProduct product) {
        	var payment = SKPayment.CreateFrom (product);
		    SKPaymentQueue.DefaultQueue.AddPayment(payment);
        }
    }
}
