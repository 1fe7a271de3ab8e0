// Stand-in for Apple's StoreKit (iOS): a store that answers unpaid — a purchase fails, a restore finds nothing — unless a test completes one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Foundation;

namespace StoreKit
{
	public enum SKProductPeriodUnit : ulong { Day, Week, Month, Year }

	public enum SKPaymentTransactionState : long { Purchasing, Purchased, Failed, Restored, Deferred }

	public enum SKDownloadState : long { Waiting, Active, Paused, Finished, Failed, Cancelled }

	public class SKProductSubscriptionPeriod : NSObject
	{
		internal SKProductSubscriptionPeriod(nuint units, SKProductPeriodUnit unit) { NumberOfUnits = units; Unit = unit; }
		public nuint NumberOfUnits { get; }
		public SKProductPeriodUnit Unit { get; }
	}

	public class SKProductDiscount : NSObject
	{
		public NSDecimalNumber Price { get; internal set; }
		public SKProductSubscriptionPeriod SubscriptionPeriod { get; internal set; }
	}

	/// <summary>A product as the store describes it; the stand-in's products have no introductory offer.</summary>
	public class SKProduct : NSObject
	{
		/// <summary>The price every product of the stand-in store has.</summary>
		public const decimal StandInPrice = 9.99m;

		internal SKProduct(string identifier)
		{
			ProductIdentifier = identifier;
			Price = new NSDecimalNumber(StandInPrice);
			PriceLocale = new NSLocale("en_US");
			// Subscriptions are named by their duration ("...duration1month", "...duration3day").
			var m = Regex.Match(identifier, @"duration(\d+)(day|week|month|year)", RegexOptions.IgnoreCase);
			if (m.Success)
				SubscriptionPeriod = new SKProductSubscriptionPeriod(nuint.Parse(m.Groups[1].Value),
					Enum.Parse<SKProductPeriodUnit>(m.Groups[2].Value, true));
		}

		public string ProductIdentifier { get; }
		public NSDecimalNumber Price { get; }
		public NSLocale PriceLocale { get; }
		public SKProductSubscriptionPeriod SubscriptionPeriod { get; }
		public SKProductDiscount IntroductoryPrice => null;
	}

	public class SKProductsResponse : NSObject
	{
		internal SKProductsResponse(SKProduct[] products) { Products = products; }
		public SKProduct[] Products { get; }
	}

	public abstract class SKRequestDelegate : NSObject
	{
		public virtual void RequestFinished(SKRequest request) { }
		public virtual void RequestFailed(SKRequest request, NSError error) { }
	}

	public abstract class SKProductsRequestDelegate : SKRequestDelegate
	{
		public abstract void ReceivedResponse(SKProductsRequest request, SKProductsResponse response);
	}

	public class SKRequest : NSObject
	{
		public virtual void Start() { }
	}

	/// <summary>Answers, off the main thread as StoreKit does, a product for each identifier asked.</summary>
	public class SKProductsRequest : SKRequest
	{
		readonly NSSet productIdentifiers;

		public SKProductsRequest(NSSet productIdentifiers) { this.productIdentifiers = productIdentifiers; }

		public SKProductsRequestDelegate Delegate { get; set; }

		public override void Start()
		{
			Task.Run(() =>
			{
				if (productIdentifiers == null)
				{
					Delegate?.RequestFailed(this, new NSError(new NSString("SKErrorDomain"), 0, new NSDictionary("NSLocalizedDescription", "No product identifiers")));
					return;
				}
				var products = productIdentifiers.items.Select(id => new SKProduct(id.ToString())).ToArray();
				Delegate?.ReceivedResponse(this, new SKProductsResponse(products));
				Delegate?.RequestFinished(this);
			});
		}
	}

	public class SKPayment : NSObject
	{
		SKPayment(string productIdentifier) { ProductIdentifier = productIdentifier; }
		public static SKPayment CreateFrom(SKProduct product) => new SKPayment(product.ProductIdentifier);
		public string ProductIdentifier { get; }
	}

	public class SKPaymentTransaction : NSObject
	{
		internal SKPaymentTransaction(SKPayment payment, SKPaymentTransactionState state, NSError error)
		{
			Payment = payment;
			TransactionState = state;
			Error = error;
		}

		public SKPayment Payment { get; }
		public SKPaymentTransactionState TransactionState { get; }
		public NSError Error { get; }
	}

	public class SKDownload : NSObject
	{
		public SKDownloadState DownloadState { get; }
		public float Progress { get; }
		public double TimeRemaining { get; }
		public NSUrl ContentUrl { get; }
	}

	public abstract class SKPaymentTransactionObserver : NSObject
	{
		public abstract void UpdatedTransactions(SKPaymentQueue queue, SKPaymentTransaction[] transactions);
		public virtual void RestoreCompletedTransactionsFailedWithError(SKPaymentQueue queue, NSError error) { }
		public virtual void RestoreCompletedTransactionsFinished(SKPaymentQueue queue) { }
		public virtual void UpdatedDownloads(SKPaymentQueue queue, SKDownload[] downloads) { }
		public virtual bool ShouldAddStorePayment(SKPaymentQueue queue, SKPayment payment, SKProduct product) => false;
	}

	/// <summary>
	/// The payment queue. Observers hear of transactions on the main loop, as on iOS. The stand-in store takes no
	/// money: every payment fails (SKErrorDomain code 0, unknown) and a restore finds nothing.
	/// </summary>
	public class SKPaymentQueue : NSObject
	{
		readonly List<SKPaymentTransactionObserver> observers = new List<SKPaymentTransactionObserver>();
		readonly List<SKPaymentTransaction> open = new List<SKPaymentTransaction>();

		public static SKPaymentQueue DefaultQueue { get; } = new SKPaymentQueue();

		public void AddTransactionObserver(SKPaymentTransactionObserver observer) { lock (observers) observers.Add(observer); }

		public void AddPayment(SKPayment payment)
		{
			var error = new NSError(new NSString("SKErrorDomain"), 0, new NSDictionary("NSLocalizedDescription", "Cannot connect to the store"));
			Deliver(new SKPaymentTransaction(payment, SKPaymentTransactionState.Failed, error));
		}

		/// <summary>Finds no earlier purchase: observers hear that the restore finished with no transactions.</summary>
		public void RestoreCompletedTransactions()
		{
			MainLoop.Post(() =>
			{
				foreach (var o in Observers())
					o.RestoreCompletedTransactionsFinished(this);
				Console.WriteLine("store: restore finished, nothing to restore");
			});
		}

		public void FinishTransaction(SKPaymentTransaction transaction) { lock (open) open.Remove(transaction); }

		void Deliver(SKPaymentTransaction transaction)
		{
			lock (open) open.Add(transaction);
			MainLoop.Post(() => { foreach (var o in Observers()) o.UpdatedTransactions(this, new[] { transaction }); });
		}

		SKPaymentTransactionObserver[] Observers() { lock (observers) return observers.ToArray(); }
	}

	public static class SKStoreReviewController
	{
		/// <summary>iOS decides by itself whether to show a review prompt; the stand-in shows none.</summary>
		public static void RequestReview() { }
	}
}
