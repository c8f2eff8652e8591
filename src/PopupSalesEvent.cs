/*
 * Reuses PopupPromo's display and buttons, but Start loads the current sales event rather than the
 * current promo.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class PopupSalesEvent : PopupPromo 
{
	// Use this for initialization
	void Start () 
	{
		m_debugMode = SalesEventDataController.ENABLE_ALL_PROMO || SalesEventDataController.ENABLE_ALL_SALES;
		m_data = Singleton<SalesEventDataController>.Instance.GetCurrentEvent();

		Populate();
	}
	
}
