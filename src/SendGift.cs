/*
 * Gift-sending popup: Start shows a loading indicator and asks the server for GIFT recipients, and
 * the response is parsed into FriendData before Populate builds the list. Recipients typed
 * neighbour and friend go into two separate four-column grids, each with a header checkbox that
 * selects all and is kept in sync when single boxes change. With no recipients the button only
 * closes the popup. Otherwise it sends a Facebook app request to the checked ids and closes the
 * popup, and once the request returns it reports the request to the server and to tracking.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using System.Linq;

public class SendGift : MonoBehaviour 
{
	/// <summary>
	/// Horizontal and vertical spacing, in local units, between friend cells; CreateFriendView
	/// multiplies them by the cell's column and row.
	/// </summary>
	public const int OFFSET_FV_X = 340;
	public const int OFFSET_FV_Y = 72;

	public UILabel 		labelTitle;
	public UILabel 		labelDesc;
	public GameObject 	contFriends;
	public GameObject 	contNoFriends;
	public GameObject contFBFriends;
	public GameObject contGameFriends;

	public CheckBox checkBoxFBFriends;
	public CheckBox checkBoxGameFriends;
	public UILabel 		labelBtnOk;
	public GameObject 	btnOk;

	public GameObject 	prefabFriendView;


	/// <summary>
	/// Recipients parsed from the server response; this stays null until responseFromWS runs, so
	/// Populate must not run earlier.
	/// </summary>
	private List<FriendData> m_recipients;

	/// <summary>
	/// Views per container, built only when recipients exist; GetChecked and the select-all
	/// handlers read them.
	/// </summary>
	private List<FriendView> m_fbFriends;
	private List<FriendView> m_gameFriends;

	public GameObject m_loading;

	private string responseJson = string.Empty;


	// Use this for initialization
	void Start ()
	{

		m_loading.SetActive (true);

		contNoFriends.SetActive (false);
		contFriends.SetActive (false);


		// Populate runs from this callback rather than from Start, so the UI stays in its loading
		// state until the server answers.
		Singleton<ServerLink>.Instance.GetRecipients("GIFT" , 40 , responseFromWS );

	}


	private void responseFromWS(string _res)
	{
		DebugExt.Log ("response : " + _res);
		this.responseJson = _res;
		this.m_recipients = WSRequest.ParseRecipientsDataResponse (this.responseJson);

		this.Populate();
	}

	private void Populate()
	{

		m_loading.SetActive (false);


		labelTitle.text = Localization.Get("POPUP_INCENTIVE_HELPFRIEND_TITLE");
		labelDesc.text = Localization.Get("POPUP_INCENTIVE_HELPFRIEND_DESC");

		// An empty recipient list shows the no-friends panel and turns the button into a plain
		// close.
		if(m_recipients.Count == 0)
		{
			contNoFriends.SetActive(true);
			contFriends.SetActive(false);

			UIEventListener.Get(btnOk).onClick = OnClickQuit;
			labelBtnOk.text = Localization.Get("COMMON_OK");
		}
		else
		{
			contNoFriends.SetActive(false);
			contFriends.SetActive(true);

			FriendView fv;

			int index = 0;

			m_gameFriends = new List<FriendView>();
			foreach (FriendData friendData in m_recipients)
			{
				// Only recipients typed neighbour go to the game-friends grid; other types are
				// skipped in this pass.
				if(friendData.type == "neighbour")
				{
					fv = this.CreateFriendView(contGameFriends, friendData, index, OnCheckGameFriend);
					m_gameFriends.Add(fv);
					index++;
				}
			}

			// With no game friends the whole container is hidden and its select-all checkbox is
			// never wired.
			if(index == 0)
			{
				contGameFriends.SetActive(false);
			}
			else
			{
				checkBoxGameFriends.onClickHandler += this.SelectAllGameFriends;
			}

			// Reset so the Facebook grid also starts at the top-left cell of its own container.
			index = 0;

			m_fbFriends = new List<FriendView>();
			foreach (FriendData friendData in m_recipients)
			{
				if(friendData.type == "friend")
				{
					fv = this.CreateFriendView(contFBFriends, friendData, index, OnCheckFBFriend);
					m_fbFriends.Add(fv);				
					index++;
				}
			}
			// Wired even when there are no Facebook friends; the select-all then has an empty list
			// to set.
			checkBoxFBFriends.onClickHandler += this.SelectAllFBFriends;

			UIEventListener.Get(btnOk).onClick = OnClickValid;
			labelBtnOk.text = Localization.Get("COMMON_BUTTON_SEND");

		}	
	}

	private 	FriendView CreateFriendView(GameObject _parent, FriendData _data, int index, CheckBox.onClick _callBackFriendClick)
	{
		GameObject obj = NGUITools.AddChild( _parent , this.prefabFriendView );


		FriendView fv = obj.GetComponent<FriendView>();		
		fv.Init( _data, _callBackFriendClick );


		// Row-major grid: index 5 gives x = 1 and y = -1, so the cell lands at (340, -72), one row
		// below the first.
		int x = index % 4; // 4 per row
		int y = -index / 4;
		obj.transform.localPosition = new Vector3(x*OFFSET_FV_X , y*OFFSET_FV_Y);

		return fv;
	}

	private void SelectAllFBFriends(bool _value)
	{
		// Copies the header checkbox value onto every Facebook friend's checkbox.
		this.m_fbFriends.ForEach( e => e.checkBox.IsChecked = _value);
	}

	private void SelectAllGameFriends(bool _value)
	{
		this.m_gameFriends.ForEach( e => e.checkBox.IsChecked = _value);
	}


	private void OnCheckFBFriend(bool _value)
	{
		bool allFriendChecked = true;

		// The header ends up checked only if every box is checked; an empty list leaves it true.
		this.m_fbFriends.ForEach( e => allFriendChecked = allFriendChecked && e.checkBox.IsChecked);

		checkBoxFBFriends.IsChecked = allFriendChecked;
	}

	private void OnCheckGameFriend(bool _value)
	{
		bool allFriendChecked = true;

		this.m_gameFriends.ForEach( e => allFriendChecked = allFriendChecked && e.checkBox.IsChecked);

		checkBoxGameFriends.IsChecked = allFriendChecked;
	}


	///*************************************
	///EVENT PART
	///*************************************
	private void OnClickQuit(GameObject go = null)
	{
		PopupManager.ClosePopup();
	}

	private void OnClickValid(GameObject go = null)
	{
		// Facebook ids are collected from both groups, Facebook friends first.
		List<string> checkedFriends = GetChecked();

		string message = Localization.Get("REQUEST_DIALOG_GIFT_MESSAGE");
		string title = Localization.Get("REQUEST_DIALOG_GIFT_TITLE");
		string data = string.Empty;

		string[] userIds = checkedFriends.ToArray();

		Singleton<FacebookUserManager>.Instance.CreateRequest(userIds , message , data, title , this.CallbackCreate);

		// The popup closes right away; CallbackCreate runs later and touches no UI of this popup.
		PopupManager.ClosePopup();
	}

	private void CallbackCreate(IAppRequestResult res)
	{
		// Quit on error
		if (!string.IsNullOrEmpty(res.Error))
		{
			DebugExt.LogWarning("FB create request error : " + res.Error);
			return;
		}
		
		// Get result
		AppRequestResult result = res as AppRequestResult;
		// as gives null when res is not an AppRequestResult; that case is logged and dropped.
		if (result == null)
		{
			UnityEngine.Debug.LogError("cannot parse app request");
			return;
		}			


		string requestId = result.RequestID;
		// A cancelled dialog gives no recipients and no request to record.
		if (result.To == null)
		{
			return;
		}
		string[] userIds = result.To.ToArray();
		
		// Uses the recipients returned in the result, not the ones checked locally, along with the
		// app id, the GIFT type and the request id.
		Singleton<ServerLink>.Instance.CreateRequest( Singleton<PlayerDataController>.Instance.AppId, "GIFT" , true , requestId,  userIds, CallbackAccepted , CallbackError );

		string friendId = string.Empty;

		if(userIds != null)
		{
			// Ids are joined for tracking; for example, 12 and 34 become 12_34.
			friendId = string.Join("_" , userIds);
		}

		TrackerManager.TrackEvent( "REQUEST" , "CREATE_GIFT" , requestId , friendId );
			

	}

	private void CallbackAccepted( string message)
	{
		DebugExt.Log("WS ok : " + message);
	}

	private void CallbackError( string message)
	{
		DebugExt.LogWarning("error in requests WS " + message);
	}


	private List<string> GetChecked()
	{
		List<string> checkedFriends = new List<string>();
		foreach (FriendView fv in m_fbFriends)
		{
			if(fv.checkBox.IsChecked)
			{
				checkedFriends.Add(fv.data.facebookId);
			}
		}

		foreach (FriendView fv in m_gameFriends)
		{
			if(fv.checkBox.IsChecked)
			{
				checkedFriends.Add(fv.data.facebookId);
			}
		}

		return checkedFriends;
	}
}
