/*
 * Invites Facebook friends who do not yet use the app. On click it shows a connection error popup
 * when offline or a help popup when not logged in. It requests the user_friends read permission if
 * that is missing, and otherwise opens a localized invite dialog whose result is only logged.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class InviteBtn : MonoBehaviour {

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
		
		// Without the permission, this click only requests it and no dialog opens.
		if(!Singleton<FacebookUserManager>.Instance.perm_friend){
			Singleton<FacebookUserManager>.Instance.RequestNewReadPermissions("user_friends");
		}else{
			ShowPopupInvite();
		}

	}

	/// <summary>
	/// Public, so other code can open the invite dialog directly, skipping the connection, login
	/// and permission checks in OnClick.
	/// </summary>
	public void ShowPopupInvite(){
		TrackerManager.TrackEvent("POPUP","INVITE","OPEN",string.Empty,string.Empty);
		string messageDialog = Localization.Get("REQUEST_DIALOG_INVITE_MESSAGE");
		string titleDialog = Localization.Get("REQUEST_DIALOG_INVITE_TITLE");
		string other = string.Empty;
		// The "app_non_users" filter limits the selector to friends who do not use the app; no
		// recipients, exclusions or cap are set.
		FB.AppRequest(
				messageDialog,
				null,
				new List<object>(){ "app_non_users" },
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
		// An error is logged and ends the callback; otherwise the raw response is logged when the
		// result is an AppRequestResult.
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
