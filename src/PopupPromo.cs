/*
 * Shows the current promo or sales event from SalesEventDataController with its catalog pack,
 * image, texts and price, and wires the buy button to that pack. Populate closes the popup if the
 * event or its pack is missing; otherwise it records the showing. For type "promo" it fills old
 * and new prices, a discount badge and a live countdown, while other types put the price into the
 * buy button label. If either ENABLE_ALL flag is set, nothing is recorded, the countdown is not
 * updated, and arrows step through debug popups.
 */
using UnityEngine;
using System;

public class PopupPromo : MonoBehaviour 
{
	protected SalesEventData m_data;	 
	protected CatalogPackData m_pack;

	public UITexture imgPromo;
	public UISprite valuePromo;
	public UILabel namePromo;
	public UILabel descPromo;

	public UILabel oldPrice;
	public UILabel newPrice;

	public UILabel timeRemaining;

	public IAP_HardCurrency btnBuy;
	public GameObject btnClose;

	public GameObject leftArrow;
	public GameObject rightArrow;

	protected bool m_debugMode;	// just for test

	// Use this for initialization
	void Start () 
	{
		m_debugMode = SalesEventDataController.ENABLE_ALL_PROMO || SalesEventDataController.ENABLE_ALL_SALES;

		m_data = Singleton<SalesEventDataController>.Instance.GetCurrentPromo();

		Populate();
	}
	
	protected void Populate()
	{
		// Set before the null check, so the controller's current event becomes null when no data
		// was found.
		Singleton<SalesEventDataController>.Instance.m_currentEvent = m_data;

		if (m_data==null)
		{
			DebugExt.Log("couldn't load promo data ");
			PopupManager.ClosePopup();
			return;
		}

		m_pack = Singleton<CatalogDataController>.Instance.GetPackData(m_data.idPack);

		if (m_pack == null) 
		{
			DebugExt.Log("couldn't load pack " + m_data.idPack);
			PopupManager.ClosePopup();
			return;
		}

		if (!m_debugMode)
		{
			// Records the showing under the current typeShow, then switches typeShow to "view" for
			// later showings of the same data object.
			Singleton<PlayerDataController>.Instance.SetLastTimePromoShown(m_data.name, m_data.typeShow);
			m_data.typeShow = "view";
		}

		// load image
		string path = "resource.master.resource." + m_pack.iconName ;
		// Drops the last four characters of iconName, so "pack_gems.png" loads
		// "resource.master.resource.pack_gems".
		path = path.Substring(0, path.Length-4);
		DebugExt.Log("path img :" + path);
		Texture tex = Singleton<ResourceDataController>.Instance.Load<Texture>(path);
		if (tex!=null)
			imgPromo.mainTexture = tex;

		namePromo.text = Localization.Get(m_pack.title);
		descPromo.text = Localization.Get(m_pack.description);
		
		if (m_data.type=="promo")
		{
			string spriteMacaron = "sales_event_macaron_" + m_data.discount;
			valuePromo.spriteName = spriteMacaron;
		}
		
		string currency = "EUR"; //default value
		// Currency starts as EUR and is replaced by the store product's currency code when the
		// store returns the pack.
		VoxelBusters.NativePlugins.BillingProduct product = NPBinding.Billing.GetStoreProduct(m_pack.id); 

		String productPrice = string.Empty;
		if(product != null)
		{
			currency = product.CurrencyCode;
			productPrice = product.Price.ToString();
		}

		// With no store price, the price comes from the pack's price list entry for that currency;
		// value 4.99 with EUR gives "4.99 EUR".
		if( productPrice == string.Empty ) //When simulate billing is active
		{
			productPrice = m_pack.priceList.Find(element => element.currency.Equals(currency)).value + " " + currency;
		}
		
		if (m_data.type=="promo")
		{
			PriceData oldPriceData = m_data.oldPrices.Find(element => element.currency.Equals(currency));
			// The old price is blank when none exists in the current currency.
			oldPrice.text = oldPriceData != null ? oldPriceData.value + " " + currency : string.Empty;
			newPrice.text = productPrice;
		}
		else
		{
			UILabel buttonLabel = btnBuy.gameObject.GetComponentInChildren<UILabel>();
			if(buttonLabel != null)
				buttonLabel.text = TextUtil.GetLocalization("SALES_EVENT_BUY_BTN", new string[,]{{"[PACK_PRICE]", productPrice}});
		}

		btnBuy.itemData = m_pack;
		btnBuy.purchasedItemId = m_pack.id;
		// The amount is the quantity of the pack's first resource.
		btnBuy.amount = m_pack.resourceList[0].qty;

		if (m_data.type=="promo")
		{
			// Added with +=, so the close button keeps any handler it already had. Only promos get
			// this handler here.
			UIEventListener.Get(btnClose).onClick += OnClosePopupPromo;
		}

		if (m_debugMode)
		{
			rightArrow.SetActive(true);
			leftArrow.SetActive(true);
			UIEventListener.Get(rightArrow).onClick = OnClickDebugArrow;
			UIEventListener.Get(leftArrow).onClick = OnClickDebugArrow;
		}
	}

	private void OnClosePopupPromo(GameObject o = null)
	{
		PopupManager.ClosePopup();
		Singleton<SalesEventDataController>.Instance.ShowNextPromo();
	}

	void Update()
	{
		if (m_data!=null && m_data.type=="promo")
		{
			updateCountDown();
		}
	}
	
	private DateTime m_endTime = DateTime.MinValue;
	private void updateCountDown()
	{
		if(m_debugMode)
			return;
		
		// Computed once, on the first update. With a positive duration it is the stored "start"
		// time (or now, if none was stored) plus duration seconds, so 5400 ends 1 h 30 min after
		// the start. Otherwise it is the event's fixed dateEnd.
		if (m_endTime == DateTime.MinValue)
		{
			if (m_data.duration>0)
			{
				DateTime t = Singleton<PlayerDataController>.Instance.GetLastTimePromoShown(m_data.name, "start");
				if (t ==  DateTime.MinValue)
				{
					t = System.DateTime.Now;
				}
				m_endTime = t.AddSeconds((double)m_data.duration);
			}
			else
			{
				m_endTime = m_data.dateEnd;
			}
		}
		
		TimeSpan diff = m_endTime.Subtract(System.DateTime.Now);
		
		// After the end time the countdown stays at zero.
		if (diff.Ticks < 0)
			diff = TimeSpan.Zero;
		// For example, 1 day, 2 hours, 5 minutes and 9 seconds left shows "1 d 02 h 05 min 09 s".
		timeRemaining.text = string.Format("{0} d {1:00} h {2:00} min {3:00} s", diff.Days, diff.Hours, diff.Minutes, diff.Seconds);
	}

	public void OnClickDebugArrow(GameObject go)
	{
		if (!m_debugMode)
		{
			return;
		}
		// The left arrow goes to the previous debug popup; any other caller goes to the next.
		if (go==leftArrow)
		{
			Singleton<SalesEventDataController>.Instance.LastDebugPopup();
		}
		else
		{
			Singleton<SalesEventDataController>.Instance.NextDebugPopup();
		}
	}

}
