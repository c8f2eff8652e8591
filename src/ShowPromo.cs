/*
 * On click, shows available sales promotions unless show mode is on.
 */
using UnityEngine;

public class ShowPromo : MonoBehaviour {
	
	void OnClick () {
		if(!Singleton<PlayerDataController>.Instance.SHOW_MODE)
			Singleton<SalesEventDataController>.Instance.ShowPromoAvailable();
	}
}
