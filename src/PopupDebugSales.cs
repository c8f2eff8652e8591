/*
 * Debug popup that edits the player's purchase and engagement data live. InitValues runs from
 * Start after pdc is cached. It shows each current value in its ValueSetter and wires a handler
 * that writes the adjusted value straight back into the player data. The buttons clear saved
 * promotions, or close the popup and ask SalesEventDataController to check for a sales event or an
 * available promo.
 */
using UnityEngine;

public class PopupDebugSales : MonoBehaviour 
{
	public GameObject btnResetPromoInfo;

	public GameObject btnCheckSales;
	public GameObject btnCheckPromos;
	public ValueSetter engagementLevel;

	public ValueSetter transactionCount;
	public ValueSetter transactionAmount;
	public ValueSetter transationSince;

	public ValueSetter lifeTime;

	public ValueSetter energyCounter;

	/// <summary>
	/// Cached in Start; every handler reads through it, so none of them works before Start has run.
	/// </summary>
	private PlayerDataController pdc;

	void Start () 
	{
		pdc = Singleton<PlayerDataController>.Instance;
		InitValues();
	}

	private void InitValues()
	{
		UIEventListener.Get(btnResetPromoInfo).onClick = OnClickResetPromo;

		// engagement
		engagementLevel.SetValue(pdc.Player.story);
		engagementLevel.onValueChangedHandler = OnAdjustEngagementLevel;
		// transaction count
		transactionCount.SetValue(pdc.Player.transactionData.count);
		transactionCount.onValueChangedHandler = OnAdjustTransactionCount;
		// transaction amount
		transactionAmount.SetValue((int)pdc.Player.transactionData.amount);
		transactionAmount.onValueChangedHandler = OnAdjustTransactionAmount;
		// transaction since
		transationSince.SetValue(pdc.Player.transactionData.since);
		transationSince.onValueChangedHandler = OnAdjustTransactionSince;
		// lifetime
		lifeTime.SetValue(pdc.Player.stats.lifetime);
		lifeTime.onValueChangedHandler = OnAdjustLifeTime;

		// energy count
		energyCounter.SetValue(pdc.GetCount("energy", null));
		energyCounter.onValueChangedHandler = OnAdjustEnergyCount;


		UIEventListener.Get(btnCheckSales).onClick = OnClickCheckSales;
		UIEventListener.Get(btnCheckPromos).onClick = OnClickCheckPromos;
	}

	void OnClickResetPromo(GameObject go)
	{
		pdc.Player.promotions.Clear();
	}

	/// <summary>
	/// ValueSetter reports doubles. The integer fields take the value cast to int, which drops the
	/// fraction, so 4.7 becomes 4.
	/// </summary>
	void OnAdjustEngagementLevel(double _value)
	{
		pdc.Player.story = (int)_value;
	}

	void OnAdjustTransactionCount(double _value)
	{
		pdc.Player.transactionData.count = (int)_value;
	}

	void OnAdjustTransactionAmount(double _value)
	{
		pdc.Player.transactionData.amount = _value;
	}
	
	void OnAdjustTransactionSince(double _value)
	{
		pdc.Player.transactionData.since = (int)_value;
	}

	void OnAdjustLifeTime(double _value)
	{
		pdc.Player.stats.lifetime = _value;
	}

	void OnAdjustEnergyCount(double _value)
	{
		pdc.SetResourceQty("energy", "energy", (int)_value);
	}

	void OnClickCheckSales(GameObject go)
	{
		PopupManager.ClosePopup();
		Singleton<SalesEventDataController>.Instance.CheckSalesEvent();
	}

	void OnClickCheckPromos(GameObject go)
	{
		PopupManager.ClosePopup();
		Singleton<SalesEventDataController>.Instance.CheckPromoAvailable(true);
	}
}
