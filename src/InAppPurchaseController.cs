/*
 * Singleton wrapper over the native billing plugin. Init requests the configured store products
 * and subscribes to the product-list and purchase events. BuyProduct stores the caller's success
 * and failure callbacks and starts a store purchase, and the purchase event calls one of them
 * depending on verification and transaction state. Only one pair of callbacks is held, so a new
 * BuyProduct replaces those of a purchase still pending. Price lookups read the store product and
 * fall back to 0 or "USD" when the id is unknown.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class InAppPurchaseController : Singleton<InAppPurchaseController> {

	public delegate void callbackFailed();
	public delegate void callbackSuccess();

	/// <summary>
	/// Becomes true once Init has run.
	/// </summary>
	public static bool iapEnabled = false;
	/// <summary>
	/// Product id from the latest BuyProduct call, set before the purchase result arrives and
	/// cleared in Start.
	/// </summary>
	public static string lastPurchasedItemId;

	/// <summary>
	/// Callbacks for the current purchase; each BuyProduct overwrites both, with null when they are
	/// omitted.
	/// </summary>
	callbackFailed m_callbackFailed;
	callbackSuccess m_callbackSuccess;

	BillingProduct[] m_products;
	/// <summary>
	/// Set false in Init and true when the product request returns a non-null list.
	/// </summary>
	bool m_productRequestFinished;

	protected InAppPurchaseController(){}

	void Start(){
		lastPurchasedItemId = null;
	}

	public void Init() {
		Debug.Log("Init InAppPurchase");
		RequestBillingProducts();
		// Filled from the configured product list, not from the store reply.
		m_products = NPSettings.Billing.Products;
		m_productRequestFinished = false;
		iapEnabled = true;
		Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishRequestForBillingProducts;
		Billing.DidFinishProductPurchaseEvent += OnDidFinishProductPurchase;
	}

	public void RequestBillingProducts(){
		NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);
	}

	/// <summary>
	/// An omitted callback means the matching outcome is silently ignored.
	/// </summary>
	public void BuyProduct(string _name, callbackFailed _cbFailed = null, callbackSuccess _cbSuccess = null ){
		m_callbackFailed = _cbFailed;
		m_callbackSuccess = _cbSuccess;

		lastPurchasedItemId = _name;
		BillingProduct product =  NPBinding.Billing.GetStoreProduct(_name);
		NPBinding.Billing.BuyProduct(product);
	}

	/// <summary>
	/// Returns the store price, or 0 when no store product matches the id.
	/// </summary>
	public float GetPrice(string _name){
		BillingProduct product =  NPBinding.Billing.GetStoreProduct(_name);
		if( product != null)
			return product.Price;
		return 0f;
	}

	/// <summary>
	/// Returns the product's currency code rather than a formatted price; an unknown product gives
	/// "USD".
	/// </summary>
	public string GetLocalizedPrice (string _name){
		BillingProduct product =  NPBinding.Billing.GetStoreProduct(_name);
		if( product != null)
			return product.CurrencyCode;
		return "USD";
	}
	
	private void OnDidFinishRequestForBillingProducts (BillingProduct[] _products, string _error)
	{
		// Logged at error level on every completion, even when _error holds no error.
		Debug.LogError ("Billing products request finished. Error = " + _error);
		
		// A null product list leaves m_productRequestFinished false.
		if (_products != null) {
			m_productRequestFinished = true;
			
			Debug.Log ("Totally " + _products.Length + " billing products information were received.");
			
			// Listing products
			foreach (BillingProduct _iter in _products) {
				Debug.Log (_iter.ToString ());
			}
		}
	}
	
	private void OnDidFinishProductPurchase (BillingTransaction _transaction)
	{
		Debug.Log ("Received product purchase response.");
		// Display transaction 
		Debug.Log ("Product Identifier = " + _transaction.ProductIdentifier);
		Debug.Log ("Transaction State = " + _transaction.TransactionState);
		Debug.Log ("Verification State = " + _transaction.VerificationState);
		Debug.Log ("Transaction Date[UTC] = " + _transaction.TransactionDateUTC);
		Debug.Log ("Transaction Date[Local] = " + _transaction.TransactionDateLocal);
		Debug.Log ("Transaction Identifier = " + _transaction.TransactionIdentifier);
		Debug.Log ("Transaction Receipt = " + _transaction.TransactionReceipt);
		Debug.Log ("Error = " + _transaction.Error);
		// Verified and purchased calls success. Verified and failed, or failed verification, calls
		// failure. Any other combination of states calls neither.
		if (_transaction != null) {
			if( _transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS){
				if( _transaction.TransactionState == eBillingTransactionState.PURCHASED){
					if(m_callbackSuccess != null) m_callbackSuccess();
				}
				else if( _transaction.TransactionState == eBillingTransactionState.FAILED ){
					if(m_callbackFailed != null) m_callbackFailed();
				}
			}
			else if( _transaction.VerificationState == eBillingTransactionVerificationState.FAILED ){
				if(m_callbackFailed != null) m_callbackFailed();
			}
		}
	}
}
