/*
 * Asks Facebook friends for energy on click. It shows a connection error popup when offline or a
 * help popup when not logged in. It requests the user_friends read permission if that is not yet
 * granted, and otherwise opens a localized app request dialog whose result is only logged.
 */
using UnityEngine;
using Facebook.Unity;

public class EnergyAskingBtn : MonoBehaviour {

	void OnClick () {

		// if not connected we display popup error
		if(!Singleton<ConnectionManager>.Instance.Connected) {
			PopupManager.ShowPopup("popup_error_connection");
			return;
		}else{
			if(!FB.IsLoggedIn){
				PopupManager.ShowPopup("popup_help");
				return;
			}
		}
		
		// When the permission is missing, this click only requests it and does not open the
		// dialog.
		if(!Singleton<FacebookUserManager>.Instance.perm_friend){
			Singleton<FacebookUserManager>.Instance.RequestNewReadPermissions("user_friends");
		}else{
			ShowPopupInvite();
		}

	}

	private void ShowPopupInvite(){
		TrackerManager.TrackEvent("POPUP","NEIGBOUR","OPEN",string.Empty,string.Empty);
		string messageDialog = Localization.Get("POPUP_INCENTIVE_ASKFRIEND_DESC");
		string titleDialog = Localization.Get("POPUP_INCENTIVE_ASKFRIEND_TITLE");
		string other = string.Empty;
		// No recipients, filters, exclusions or recipient cap are passed, and the data string is
		// empty.
		FB.AppRequest(
			messageDialog,
			null,
			null,
			null,
			null,
			other,
			titleDialog,
			CallbackUserGet
			);
	}

	/*
	 * After Callback
	 */
	void CallbackUserGet(IAppRequestResult res)
	{
		// An error is logged and ends the callback; otherwise the raw response is logged only when
		// the result is the concrete AppRequestResult type.
		if (res.Error != null)
		{
			DebugExt.Log("error : " + res.Error);
			return;
		}
		
		if (res is AppRequestResult)
		{
			DebugExt.Log("response : " + (res as AppRequestResult).RawResult);
		}
	}
}
