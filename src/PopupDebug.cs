/*
 * Debug panel that shows and edits runtime switches. Start caches PlayerDataController and calls
 * InitValues, which copies each current flag or counter into its checkbox or value adjuster. It
 * then registers a handler that writes every change straight back, either to PlayerDataController
 * or to static fields on Warning, ChillMessage, SalesEventDataController and BGCollider. Buttons
 * add or zero hard currency and energy, and clear or send the session log. The all-promo and
 * all-sales switches are kept from being on together.
 */
using UnityEngine;

public class PopupDebug : MonoBehaviour {
	public CheckBox	modeDebug;

	public CheckBox popupSequence;
	public CheckBox disableTuto;
	public CheckBox disableWarning;
	public CheckBox disabeChillMsg;

	public CheckBox ableAllPromo;
	public CheckBox ableAllSales;
	public CheckBox forceDial;
	public CheckBox showFX;

	public ValueAdjuster nbClicksBreakCombo;
	public ValueAdjuster nbClicksChillMsg;

	public GameObject btnResetDB;
	public GameObject btnRefillLife;
	public GameObject btnRefillMoney;

	public GameObject btnResetLife;
	public GameObject btnResetMoney;

	public GameObject btnResetLog;
	public GameObject btnSendLog;

	/// <summary>
	/// Cached in Start; the handlers read it, so they depend on Start having run first.
	/// </summary>
	PlayerDataController pdc;

	void Start()
	{
		pdc = Singleton<PlayerDataController>.Instance;
		InitValues();
	}

	void InitValues()
	{
		// Each box takes the current value first and only then gets its handler.
		modeDebug.IsChecked = pdc.DEBUG_MODE;
		modeDebug.onClickHandler = OnClickDebugMode;

		popupSequence.IsChecked = pdc.POPUP_AT_LAUNCH;
		popupSequence.onClickHandler = OnClickPopupSequence;

		disableTuto.IsChecked = pdc.HIDE_TUTO;
		disableTuto.onClickHandler = OnClickDisableTuto;

		disableWarning.IsChecked = Warning.DISABLE_WARNING;
		disableWarning.onClickHandler = OnClickWarning;

		disabeChillMsg.IsChecked = ChillMessage.DISABLE_CHILL_MSG;
		disabeChillMsg.onClickHandler = OnClickChillMsg;

		ableAllPromo.IsChecked = SalesEventDataController.ENABLE_ALL_PROMO;
		ableAllPromo.onClickHandler = OnClickAllPromo;

		ableAllSales.IsChecked = SalesEventDataController.ENABLE_ALL_SALES;
		ableAllSales.onClickHandler = OnClickAllSales;

		forceDial.IsChecked = pdc.FORCED_DIAL;
		forceDial.onClickHandler = OnClickForceDial;

		// Click-count thresholds on BGCollider, edited as integers.
		nbClicksBreakCombo.SetValue(BGCollider.NB_CLICK_BREAK_COMBO);
		nbClicksBreakCombo.onValueChangedHandler = OnAdjustNbClickBreakCombo;

		nbClicksChillMsg.SetValue(BGCollider.NB_CLICK_CHILL_MSG);
		nbClicksChillMsg.onValueChangedHandler = OnAdjustNbClickChillMsg;

		showFX.IsChecked = pdc.SHOW_FX;
		showFX.onClickHandler = OnClickShowFX;


		UIEventListener.Get(btnResetDB).onClick = OnClickResetDB;
		UIEventListener.Get(btnRefillLife).onClick = OnClickRefillLife;
		UIEventListener.Get(btnRefillMoney).onClick = OnClickRefillMoney;
		UIEventListener.Get(btnResetLife).onClick = OnClickResetLife;
		UIEventListener.Get(btnResetMoney).onClick = OnClickResetMoney;

		UIEventListener.Get(btnResetLog).onClick = OnClickResetLog;
		UIEventListener.Get(btnSendLog).onClick = OnClickSendLog;
	}

	void OnClickDebugMode(bool _value)
	{
		pdc.DEBUG_MODE = _value;
	}

	void OnClickPopupSequence(bool _value)
	{
		pdc.POPUP_AT_LAUNCH = _value;
	}

	void OnClickDisableTuto(bool _value)
	{
		pdc.HIDE_TUTO = _value;
	}

	void OnClickWarning(bool _value)
	{
		Warning.DISABLE_WARNING = _value;
	}

	void OnClickChillMsg(bool _value)
	{
		ChillMessage.DISABLE_CHILL_MSG = _value;
	}

	void OnClickAllPromo(bool _value)
	{
		SalesEventDataController.ENABLE_ALL_PROMO = _value;

		// Turning promo on while sales is on unchecks the sales box and clears its flag; turning
		// promo off leaves sales as it is.
		if(_value && SalesEventDataController.ENABLE_ALL_SALES){
			ableAllSales.IsChecked = false;
			SalesEventDataController.ENABLE_ALL_SALES = false;
		}
	}

	void OnClickAllSales(bool _value)
	{
		SalesEventDataController.ENABLE_ALL_SALES = _value;

		// Mirror of the promo rule: sales on clears an active promo switch.
		if(_value && SalesEventDataController.ENABLE_ALL_PROMO){
			ableAllPromo.IsChecked = false;
			SalesEventDataController.ENABLE_ALL_PROMO = false;
		}
	}

	void OnClickForceDial(bool _value)
	{
		Singleton<PlayerDataController>.Instance.FORCED_DIAL = _value;
	}

	void OnClickResetDB(GameObject o)
	{

	}

	void OnAdjustNbClickBreakCombo(int _value)
	{
		BGCollider.NB_CLICK_BREAK_COMBO = _value;
	}

	void OnAdjustNbClickChillMsg(int _value)
	{
		BGCollider.NB_CLICK_CHILL_MSG = _value;
	}

	void OnClickRefillMoney(GameObject o)
	{
		// Adds 100 hard currency, passing 100 as both the resource quantity and the second
		// argument.
		pdc.AddResource( new GameResource("currency", "hardcurrency", 100), 100);
	}

	void OnClickRefillLife(GameObject o)
	{
		pdc.AddResource( new GameResource("energy", "energy", 10), 10);
	}

	void OnClickResetMoney(GameObject o)
	{
		// Sets the quantity to zero outright instead of subtracting.
		pdc.SetResourceQty("currency", "hardcurrency", 0);
	}

	void OnClickResetLife(GameObject o)
	{
		pdc.SetResourceQty("energy", "energy", 0);
	}

	void OnClickShowFX(bool _value)
	{
		pdc.SHOW_FX = _value;
	}

	void OnClickResetLog(GameObject o)
	{	
	    // Clears the accumulated session log, then closes this popup.
	    DebugExt.seesionLog = string.Empty;
		
		PopupManager.ClosePopup();
	}

	void OnClickSendLog(GameObject o)
	{
		// Opens the log-sending popup by its name.
		PopupManager.ShowPopup("popup_input_debug_log");
	}
}
