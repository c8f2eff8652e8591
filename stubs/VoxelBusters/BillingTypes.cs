// Stand-in for the VoxelBusters Native Plugins billing data types (outside code, not available here): products,
// settings and transactions as plain values.
namespace VoxelBusters.NativePlugins {
	public enum eBillingTransactionState {
		PURCHASED,
		FAILED
	}

	public enum eBillingTransactionVerificationState {
		SUCCESS,
		FAILED
	}

	public class BillingProduct {
		public string ProductIdentifier { get; set; }
		public float Price { get; set; }
		public string CurrencyCode { get; set; }

		public override string ToString() {
			return "BillingProduct " + ProductIdentifier + " " + Price + " " + CurrencyCode;
		}
	}

	public class BillingSettings {
		public BillingProduct[] Products { get; set; }
	}

	public class BillingTransaction {
		public string ProductIdentifier { get; set; }
		public eBillingTransactionState TransactionState { get; set; }
		public eBillingTransactionVerificationState VerificationState { get; set; }
		public string TransactionDateUTC { get; set; }
		public string TransactionDateLocal { get; set; }
		public string TransactionIdentifier { get; set; }
		public string TransactionReceipt { get; set; }
		public string Error { get; set; }
	}
}
