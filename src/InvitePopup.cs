/*
 * Opens Facebook's app request dialog limited to friends who do not use the app yet, with a
 * localized gift message and title. Start logs a POPUP INVITE OPEN tracking event and shows a
 * loader before the dialog opens. The dialog's callback hides the loader and logs either the error
 * or the raw result.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvitePopup : MonoBehaviour 
{
	public const int OFFSET_FV_X = 340;
	public const int OFFSET_FV_Y = 72;
	
	public GameObject 	contFriends = null;
	
	public CheckBox 	checkBoxFriends = null;
	
	public UILabel		labelNoFriend;
	public UILabel		labelBtnOk;
	public GameObject	btnOk = null;
	
	public GameObject 	prefabFriendView = null;
	
	List<FriendData> 	m_recipients;
	List<FriendView> 	m_friends;
	
	public GameObject 	m_loading;
	private string 		responseJson = string.Empty;
	
	void Start () 
	{
		
		TrackerManager.TrackEvent("POPUP", "INVITE", "OPEN", string.Empty, string.Empty);

		// The loader stays visible until CallbackUserGet runs.
		m_loading.SetActive (true);
		GetListFriendNonUser ();
	}

	private void GetListFriendNonUser()
	{
		string message = Localization.Get("REQUEST_DIALOG_GIFT_MESSAGE");
		string title = Localization.Get("REQUEST_DIALOG_GIFT_TITLE");
		string image = string.Empty;

		// The app_non_users filter limits the dialog's friend selector to friends who have not
		// installed the app; the null arguments leave the recipient list, excluded ids and
		// recipient limit unset.
		Facebook.Unity.FB.AppRequest (
			message, 
			null, 
			new List<object>(){ "app_non_users" }, 
			null,
			null, 
			image, 
			title,
			new Facebook.Unity.FacebookDelegate<Facebook.Unity.IAppRequestResult>(CallbackUserGet)
			);
	}
	
	private void CallbackUserGet(Facebook.Unity.IAppRequestResult res)
	{
		m_loading.SetActive(false);
		// Any non-null error, even an empty one, is logged and ends the callback with the popup
		// still open.
		if (res.Error != null)
		{
			DebugExt.Log("error : " + res.Error );
			return;
		}
		
		// The raw result is logged only when the result is the concrete AppRequestResult type.
		if (res is Facebook.Unity.AppRequestResult)
		{
			DebugExt.Log ("response : "+ (res as Facebook.Unity.AppRequestResult).RawResult);
		}
	}
	
	private void responseFromWS(string _res)
	{
		DebugExt.Log("response : " + _res);
		responseJson = _res;
		m_recipients = WSRequest.ParseRecipientsDataResponse(responseJson);
		Populate ();
	}
	
	private void Populate()
	{
		m_loading.SetActive(false);
		
		labelNoFriend.enabled = true;
		UIEventListener.Get (btnOk).onClick = OnClickQuit;
		labelBtnOk.text = Localization.Get("COMMON_OK");
		FriendView viewTemp;
		int iFriends = 0;
		iFriends = 0;
		m_friends = new List<FriendView> ();
		foreach (FriendData data in m_recipients)
		{
			if (data.type == "friend")
			{
			}
		}
	}
	
	FriendView CreateFriendView(GameObject _parent, FriendData _data, int index, CheckBox.onClick _callBackFriendClick)
	{
		GameObject goFriendView = NGUITools.AddChild(_parent, prefabFriendView);
		FriendView fv = goFriendView.GetComponent<FriendView>();
		
		fv.Init (_data, _callBackFriendClick);
		
		int iNewPosX = index % 4;
		int iNewPosY = index / 4;				
		goFriendView.transform.localPosition = new Vector3 (iNewPosX * OFFSET_FV_X, iNewPosY * OFFSET_FV_Y);

		return fv;
	}
	
	void SelectAllFriends(bool _value)
	{
		m_friends.ForEach (e => { e.checkBox.IsChecked = _value; } );
	}
	
	void OnCheckFriend(bool _value)
	{
		bool bValue = true;
		m_friends.ForEach (e => { bValue = bValue && e.checkBox.IsChecked; } );
		checkBoxFriends.IsChecked = bValue;
	}

	void OnClickQuit(GameObject go = null)
	{
		PopupManager.ClosePopup ();
	}
	
	void OnClickValid(GameObject go = null)
	{
		List<FriendData> lstChecked = GetChecked ();
		
		TrackerManager.TrackEvent("POPUP", "INVITE", "SEND_REQUEST", string.Empty, string.Empty);

		PopupManager.ClosePopup ();
	}
	
	List<FriendData> GetChecked()
	{
		List<FriendData> lstRes= new List<FriendData> ();
		foreach (FriendView fv in m_friends)
		{
			if (fv.checkBox.IsChecked)
			{
				lstRes.Add (fv.data);
			}
		}
		return lstRes;
	}
}
