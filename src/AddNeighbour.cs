/*
 * Shows a grid of checkable friend entries with a "select all" checkbox, built at Start from
 * recipients parsed from WSRequest.RecipientsFake. Each entry's checkbox reports back, so the
 * "select all" box stays checked only while every entry is checked. The OK button gathers the
 * checked friends and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddNeighbour : MonoBehaviour
{
    /// <summary>
    /// Local spacing between grid columns and rows of friend entries.
    /// </summary>
    public const int OFFSET_FV_X = 340;
    public const int OFFSET_FV_Y = 72;
    public GameObject contFriends;
    public CheckBox checkBoxFriends;
    public UILabel labelBtnOk;
    public GameObject btnOk;
    public GameObject prefabFriendView;
    List<FriendData> m_recipients;
    List<FriendView> m_friends;

	string responseJson = string.Empty;
	
	void Start() {
		responseFromWS(WSRequest.RecipientsFake());
	}
	
	void responseFromWS(string _res) {		
		responseJson = _res;		
		m_recipients = WSRequest.ParseRecipientsDataResponse(responseJson);		
		Populate();
	}
	
	void Populate()	{
        FriendView fv;
        int i = 0;
        m_friends = new List<FriendView>();
        foreach (FriendData fd in m_recipients){
            // The running index fixes each entry's cell in the grid.
            fv = CreateFriendView(contFriends, fd, i, OnCheckFriend);
            m_friends.Add(fv);
            i++;
        }
        checkBoxFriends.onClickHandler += SelectAllFriends;
        UIEventListener.Get(btnOk).onClick = OnClickValid;
        labelBtnOk.text = Localization.Get("COMMON_BUTTON_INVITE");
    }
   
    private FriendView CreateFriendView(GameObject _parent, FriendData _data, int index, CheckBox.onClick _callBackFriendClick){
        GameObject go = NGUITools.AddChild(_parent, prefabFriendView);
        FriendView fv = go.GetComponent<FriendView>();
        fv.Init(_data, _callBackFriendClick);
        // Four entries per row: index 5 gives column 1 and row 1, so local position (340, 72).
        int cols = index % 4;
        int rows = index / 4;
        go.transform.localPosition = new Vector3(cols * OFFSET_FV_X, rows * OFFSET_FV_Y);
        return fv;
    }

    private void SelectAllFriends(bool _value){
        m_friends.ForEach(e => e.checkBox.IsChecked = _value);
    }

    private void OnCheckFriend(bool _value){
        bool everyIsChecked = true;
        // Stays true only if every entry is checked; an empty list leaves it true.
        m_friends.ForEach(e => { everyIsChecked = everyIsChecked && e.checkBox.IsChecked; });
        checkBoxFriends.IsChecked = everyIsChecked;
    }

    private void OnClickQuit(GameObject go = null){
        PopupManager.ClosePopup();
    }

    private void OnClickValid(GameObject go = null){
        List<FriendData> _friends = GetChecked();
        PopupManager.ClosePopup();
    }

    /// <summary>
    /// Returns the data of the checked entries in the order they were created.
    /// </summary>
    private List<FriendData> GetChecked(){
        List<FriendData> friendsChecked = new List<FriendData>();
        foreach (FriendView fv in m_friends){
            if (fv.checkBox.IsChecked){
                friendsChecked.Add(fv.data);
            }
        }
        return friendsChecked;
    }    
}
