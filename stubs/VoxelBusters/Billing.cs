// Stand-in for the VoxelBusters Native Plugins Billing component (outside code, not available here): keeps the
// requested products; every purchase answers unpaid (FAILED) unless a test called MarkPaidForTest for that product.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins {
	public class Billing : MonoBehaviour {
		public delegate void RequestForBillingProductsCompletion(BillingProduct[] products, string error);
		public delegate void BuyProductCompletion(BillingTransaction transaction);

		public static event RequestForBillingProductsCompletion DidFinishRequestForBillingProductsEvent;
		public static event BuyProductCompletion DidFinishProductPurchaseEvent;

		static HashSet<string> s_paidForTest = new HashSet<string>();
		static int s_transactionCount;

		BillingProduct[] m_products = new BillingProduct[0];

		// Test-only: the next purchase of this product (and only that one) comes back paid.
		public static void MarkPaidForTest(string productIdentifier) {
			s_paidForTest.Add(productIdentifier);
		}

		/// <summary>
		/// The products come back exactly as given, with no store lookup of prices or availability,
		/// and the event is raised before this call returns, not later as with a store.
		/// </summary>
		public void RequestForBillingProducts(BillingProduct[] products) {
			m_products = products ?? new BillingProduct[0];
			Debug.Log("Billing: " + m_products.Length + " products requested");
			if (DidFinishRequestForBillingProductsEvent != null)
				DidFinishRequestForBillingProductsEvent(m_products, null);
		}

		public BillingProduct GetStoreProduct(string productIdentifier) {
			foreach (BillingProduct product in m_products) {
				if (product != null && product.ProductIdentifier == productIdentifier)
					return product;
			}
			return null;
		}

		public void BuyProduct(BillingProduct product) {
			DateTime now = DateTime.UtcNow;
			BillingTransaction transaction = new BillingTransaction();
			transaction.ProductIdentifier = product != null ? product.ProductIdentifier : null;
			transaction.TransactionDateUTC = now.ToString("yyyy-MM-dd HH:mm:ss");
			transaction.TransactionDateLocal = now.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
			if (product != null && s_paidForTest.Remove(product.ProductIdentifier)) {
				transaction.TransactionState = eBillingTransactionState.PURCHASED;
				transaction.VerificationState = eBillingTransactionVerificationState.SUCCESS;
				transaction.TransactionIdentifier = "standin-" + (++s_transactionCount);
				transaction.TransactionReceipt = "test receipt for " + product.ProductIdentifier;
			} else {
				transaction.TransactionState = eBillingTransactionState.FAILED;
				transaction.VerificationState = eBillingTransactionVerificationState.FAILED;
				transaction.Error = product != null ? "unpaid" : "unknown product";
			}
			Debug.Log("Billing: purchase of " + transaction.ProductIdentifier + " " + transaction.TransactionState);
			// The purchase event is raised inside BuyProduct itself, whereas a store answers
			// later.
			if (DidFinishProductPurchaseEvent != null)
				DidFinishProductPurchaseEvent(transaction);
		}
	}
}
