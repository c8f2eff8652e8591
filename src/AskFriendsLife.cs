/*
 * Lets the player pick friends to ask, with a loading state and an empty state. Start shows the
 * loader, parses the recipients from WSRequest.RecipientsFake, then Populate hides the loader and
 * takes one of two paths. With no recipients it shows a "no friends" panel whose OK button only
 * closes the popup. Otherwise it builds a four-column grid of checkable entries in contFBFriends
 * with a "select all" checkbox kept in step with them, and an Ask button that gathers the checked
 * friends and closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class AskFriendsLife : MonoBehaviour
{
    public const int OFFSET_FV_X = 340;
    public const int OFFSET_FV_Y = 72;
    public GameObject contFriends;
    public GameObject contNoFriends;
    public GameObject contFBFriends;
    public CheckBox checkBoxFBFriends;
    public UILabel labelBtnOk;
    public GameObject btnOk;
    public GameObject prefabFriendView;
    List<FriendData> m_recipients;
    List<FriendView> m_fbFriends;
    public GameObject m_loading;

	string responseJson = string.Empty;
	
	void Start() {
        // Both content panels stay hidden until the recipients are parsed.
        m_loading.SetActive(true);
        contNoFriends.SetActive(false);
        contFriends.SetActive(false);
        responseFromWS(WSRequest.RecipientsFake());		
	}
	
	void responseFromWS(string _res) {		
		responseJson = _res;		
		m_recipients = WSRequest.ParseRecipientsDataResponse(responseJson);		
		Populate();
	}
	
	void Populate()	{
        m_loading.SetActive(false);
        // On this path the grid, the entry list and the select-all handler are never set up; only
        // the close handler is put on the button.
        if (m_recipients.Count == 0){// vous n'avez pas des amis
            contNoFriends.SetActive(true);
            contFriends.SetActive(false);
            UIEventListener.Get(btnOk).onClick = OnClickQuit;
            labelBtnOk.text = Localization.Get("COMMON_OK");
            return;
        }
        contNoFriends.SetActive(false);
        contFriends.SetActive(true);
        FriendView fv;
        int i = 0;
        m_fbFriends = new List<FriendView>();
        foreach (FriendData fd in m_recipients){
            // Entries go under contFBFriends, and the index decides each grid cell.
            fv = CreateFriendView(contFBFriends, fd, i, OnCheckFBFriend);
            m_fbFriends.Add(fv);
            i++;
        }
        checkBoxFBFriends.onClickHandler += SelectAllFBFriends;
        UIEventListener.Get(btnOk).onClick = OnClickValid;
        labelBtnOk.text = Localization.Get("COMMON_BUTTON_ASK");
    }
   
    private FriendView CreateFriendView(GameObject _parent, FriendData _data, int index, CheckBox.onClick _callBackFriendClick){
        GameObject go = NGUITools.AddChild(_parent, prefabFriendView);
        FriendView fv = go.GetComponent<FriendView>();
        fv.Init(_data, _callBackFriendClick);
        // Four per row: index 6 gives column 2 and row 1, so local position (680, 72).
        int cols = index % 4;
        int rows = index / 4;
        go.transform.localPosition = new Vector3(cols * OFFSET_FV_X, rows * OFFSET_FV_Y);
        return fv;
    }

    private void SelectAllFBFriends(bool _value){
        m_fbFriends.ForEach(e => e.checkBox.IsChecked = _value);
    }

    private void OnCheckFBFriend(bool _value){
        bool everyIsChecked = true;
        // Unchecking any one entry clears select-all, and it is checked again once all entries
        // are.
        m_fbFriends.ForEach(e => { everyIsChecked = everyIsChecked && e.checkBox.IsChecked; });
        checkBoxFBFriends.IsChecked = everyIsChecked;
    }

    private void OnClickQuit(GameObject go = null){
        PopupManager.ClosePopup();
    }

    private void OnClickValid(GameObject go = null){
        List<FriendData> _friends = GetChecked();        
        PopupManager.ClosePopup();
    }

    /// <summary>
    /// Collects the data of the checked entries in grid order.
    /// </summary>
    private List<FriendData> GetChecked(){
        List<FriendData> friendsChecked = new List<FriendData>();
        foreach (FriendView fv in m_fbFriends){
            if (fv.checkBox.IsChecked){
                friendsChecked.Add(fv.data);
            }
        }
        return friendsChecked;
    }
}
