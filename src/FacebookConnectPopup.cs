/*
 * Shows a popup that waits for either a Facebook login or a player synchronisation, picked by the
 * type string. Start fills the waiting view and subscribes to the global event that ends the wait.
 * The handler unsubscribes and fills the result view. The state number records the phase shown, so
 * the close button knows which pending operation to cancel.
 */
using UnityEngine;

public class FacebookConnectPopup : MonoBehaviour
{
	public string type;
	public UILabel title;
	public UILabel desc;
	public UISprite FBLogo;
	public GameObject btnOk;
	public GameObject valid;
	public GameObject loading;
	public GameObject btnClose;	

	/// <summary>
	/// -1 before Start, 1 waiting for login, 2 logged in, 3 waiting for synchro, 4 synchro finished
	/// either way.
	/// </summary>
	private int state;

	// Use this for initialization
	void Start () 
	{
		state = -1;
		// Any other value, including null, shows the synchro view.
		if(type == "FBConnect")
		{
			PopulateConnectingFB();
		}
		else
		{
			PopulateSynchro();
		}
		if(btnClose != null)
			UIEventListener.Get(btnClose).onClick = OnClickQuit;
	}
	
	void OnDisable()
	{
		// Removing here means a popup closed before its event arrives gets no callback.
		if(GlobalEventListener.Instance != null)
		{
			GlobalEventListener.Instance.RemoveEventListener<string>("facebookPlayerLoggedIn", OnUserLogged);
			GlobalEventListener.Instance.RemoveEventListener<string>("synchroPlayerDone", OnSynchroDone);
			GlobalEventListener.Instance.RemoveEventListener<string>("sychroPlayerError", OnSynchroDone);
		}
	}

	private void PopulateConnectingFB()
	{
		state = 1;
		DebugExt.Log("showing popup FB connecting");
		desc.enabled = false;
		btnOk.SetActive(false);
		valid.SetActive(false);
		loading.SetActive(true);
		title.text = Localization.Get("MOBILE_POPUP_FACEBOOK_CONNECT_TITLE");
		GlobalEventListener.Instance.AddEventListener<string>("facebookPlayerLoggedIn", OnUserLogged);
	}

	private void OnUserLogged(string userName)
	{
		// Unsubscribes first so a later login event does not refill the view.
		GlobalEventListener.Instance.RemoveEventListener<string>("facebookPlayerLoggedIn", OnUserLogged);
		PopulateConnected();
	}

	private void PopulateConnected()
	{
		DebugExt.Log("showing popup FB connected");
		desc.enabled = true;
		btnOk.SetActive(true);
		valid.SetActive(true);
		loading.SetActive(false);
		title.text = Localization.Get("MOBILE_POPUP_FACEBOOK_SUCCESS_TITLE");
		desc.text = Localization.Get("MOBILE_POPUP_FACEBOOK_SUCCESS_DESC");
		FBLogo.color = Color.white;
		state = 2;
	}

	private void PopulateSynchro()
	{
		desc.enabled = false;
		btnOk.SetActive(false);
		valid.SetActive(false);
		loading.SetActive(true);
		title.text = Localization.Get("MOBILE_POPUP_SYNCHRO_CONNECT_TITLE");
		GlobalEventListener.Instance.AddEventListener<string>("synchroPlayerDone", OnSynchroDone);
		// Both outcomes go to one handler, which tells them apart by the payload.
		GlobalEventListener.Instance.AddEventListener<string>("sychroPlayerError", OnSynchroDone);
		state = 3;
	}

	private void PopulateSynchroComplete(string result)
	{
		// A payload containing "error", e.g. "timeout error", lands here, and the valid mark stays
		// hidden.
		if(result.IndexOf("error") != -1)
		{
			DebugExt.Log("synchro error");
			desc.enabled = true;
			btnOk.SetActive(true);
			loading.SetActive(false);
			title.text = Localization.Get("MOBILE_POPUP_SYNCHRO_ERROR_TITLE");
			desc.text = Localization.Get("MOBILE_POPUP_FACEBOOK_ERROR_DESC");
			FBLogo.color = Color.white;
			state = 4;
			Facebook.Unity.FB.LogOut();
			// After the logout, the menu's Facebook status is refreshed only when the menu scene
			// is active.
			if(UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "menu")
				MenuController.Instance.UpdateFBStatus();
		}
		else
		{
			DebugExt.Log("synchro done");
			desc.enabled = true;
			btnOk.SetActive(true);
			valid.SetActive(true);
			loading.SetActive(false);
			title.text = Localization.Get("MOBILE_POPUP_SYNCHRO_SUCCESS_TITLE");
			desc.text = Localization.Get("MOBILE_POPUP_FACEBOOK_SUCCESS_DESC");
			FBLogo.color = Color.white;
			state = 4;
		}	
	}

	private void OnSynchroDone(string result)
	{
		GlobalEventListener.Instance.RemoveEventListener<string>("synchroPlayerDone", OnSynchroDone);
		GlobalEventListener.Instance.RemoveEventListener<string>("sychroPlayerError", OnSynchroDone);
		PopulateSynchroComplete(result);
	}

	private void OnClickQuit(GameObject go)
	{
		// Only the waiting states 1 and 3 have something to cancel; otherwise the popup just
		// closes.
		if(state == 1)
		{
			FacebookUserManager.Instance.CancelLogging();
		}

		if(state == 3)
		{
			ServerLink.Instance.CancelCurrentRequest();
		}

		PopupManager.ClosePopup();
	}
}
