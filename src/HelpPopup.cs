/*
 * Lets the player pick friends to ask for help and sends them a Facebook app request. Start shows
 * a loader and asks the server for HELP recipients. Populate then builds a checkbox view for each
 * recipient of type friend, or shows the no-friends container when the list is empty. A master
 * checkbox and the per-friend checkboxes keep each other in step. OK sends the request to the
 * checked Facebook ids, and its callback records the request on the server and tracks it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Facebook.Unity;

public class HelpPopup : MonoBehaviour 
{
	public const int OFFSET_FV_X = 340;
	public const int OFFSET_FV_Y = 72;
	
	public GameObject	contFriends = null;
	public GameObject	contFBFriends = null;
	public GameObject	contNoFriends = null;
	
	public CheckBox 	checkBoxFBFriends = null;
	
	public GameObject	btnOk = null;
	public GameObject 	btnInvite = null;
	
	public GameObject 	prefabFriendView = null;
	
	List<FriendData> 	m_recipients;
	List<FriendView> 	m_fbFriends;
	public GameObject	m_loading = null;
	
	private string 		responseJson = string.Empty;
	
	void Start () 
	{
		m_loading.SetActive(true);
		contNoFriends.SetActive (false);
		contFriends.SetActive (false);
		Singleton<ServerLink>.Instance.GetRecipients("HELP", 40, responseFromWS, null);
	}

	void responseFromWS(string _res)
	{
		DebugExt.Log("response : " + _res);
		responseJson = _res;
		// Populate reads this list, so it runs only once the parsed response is stored.
		m_recipients = WSRequest.ParseRecipientsDataResponse(responseJson);
		Populate ();
	}
	
	void Populate()
	{
		m_loading.SetActive(false);
		
		if (m_recipients.Count == 0)
		{
			contNoFriends.SetActive (true);
			contFriends.SetActive (false);
			
			return;
		} else {
			contNoFriends.SetActive (false);
			contFriends.SetActive (true);
		}
		
		FriendView viewTemp;
		int iFriends = 0;
		iFriends = 0;
		m_fbFriends = new List<FriendView> ();
		// Recipients of other types are skipped and take no grid index.
		foreach (FriendData data in m_recipients)
		{
			if (data.type == "friend")
			{
				viewTemp = CreateFriendView (contFBFriends, data, iFriends, OnCheckFBFriend);
				m_fbFriends.Add (viewTemp);
				iFriends++;
			}
		}
		checkBoxFBFriends.onClickHandler += SelectAllFBFriends;
		UIEventListener.Get (btnOk).onClick = OnClickValid;
	}
	
	FriendView CreateFriendView(GameObject _parent, FriendData _data, int index, CheckBox.onClick _callBackFriendClick)
	{
		GameObject goFriendView = NGUITools.AddChild(_parent, prefabFriendView);
		FriendView fv = goFriendView.GetComponent<FriendView>();
		
		fv.Init (_data, _callBackFriendClick);
		
		// Four views per row: index 5 gives column 1 and row -5/4 = -1, so x = 340 and y = -72,
		// placing each new row lower.
		int iNewPosX = index % 4;
		int iNewPosY = -index / 4;				
		goFriendView.transform.localPosition = new Vector3 (iNewPosX * OFFSET_FV_X, iNewPosY * OFFSET_FV_Y);

		return fv;
	}
	
	void SelectAllFBFriends(bool _value)
	{
		m_fbFriends.ForEach (e => { e.checkBox.IsChecked = _value; } );
	}
	
	void OnCheckFBFriend(bool _value)
	{
		bool bValue = true;
		// The master box ends up checked only when every view is checked, and also when the list
		// is empty.
		m_fbFriends.ForEach (e => { bValue = bValue && e.checkBox.IsChecked; } );
		checkBoxFBFriends.IsChecked = bValue;
	}

	void OnClickValid(GameObject go = null)
	{
		List<string>lstChecked = GetChecked ();
		string message = Localization.Get("REQUEST_DIALOG_FRIEND_CHAP1_MESSAGE");
		string title = Localization.Get("REQUEST_DIALOG_FRIEND_CHAP1_TITLE");
		string image = string.Empty;
		string[] arrIds = lstChecked.ToArray ();

		// The request goes out only when at least one friend is checked, but the popup closes
		// either way.
		if (arrIds.Length > 0)
		{
			Singleton<FacebookUserManager>.Instance.CreateRequest(arrIds, message, image, title, CallbackCreate);
		}

		PopupManager.ClosePopup ();
	}

	void CallbackCreate(IAppRequestResult res)
	{
		if (!string.IsNullOrEmpty (res.Error))
		{
            DebugExt.Log("FB create request error : " + res.Error );
            return;
		}
		
		AppRequestResult appRes = res as AppRequestResult;
		if(appRes == null)
		{
			Debug.LogError("cannot parse request callback");
			return;
		}
		
		string reqId = appRes.RequestID;
		// A dialog closed without recipients has no request to record.
		if(appRes.To == null)
		{
			return;
		}
		string[] ids = appRes.To.ToArray();
		string chapId = Singleton<MapChapterSetter>.Instance.CurrentChapter.id;

		// The request type joins FRIEND_ with the upper-cased current chapter id, so chapter ch2
		// gives FRIEND_CH2.
		Singleton<ServerLink>.Instance.CreateRequest(Singleton<PlayerDataController>.Instance.AppId, "FRIEND_"+chapId.ToUpper(), true, reqId, ids, CallbackAccepted, CallbackError);

		string tmpIds = string.Empty;
		if(ids != null) 
		{
			// Ids 12 and 34 become 12_34 for the tracking event.
			tmpIds = string.Join("_", ids);
		}
		TrackerManager.TrackEvent("REQUEST", "CREATE_FRIEND_"+chapId.ToUpper(), reqId, tmpIds, string.Empty);
	}
	private void CallbackAccepted(string message)
	{
		DebugExt.Log("WS ok : " + message);
	}
	private void CallbackError(string message)
	{
		DebugExt.Log("error in requests WS " + message);
	}

	List<string> GetChecked()
	{
		List<string> lstRes= new List<string> ();
		foreach (FriendView fv in m_fbFriends)
		{
			if (fv.checkBox.IsChecked)
			{
				lstRes.Add (fv.data.facebookId);
			}
		}
		return lstRes;
	}
}
