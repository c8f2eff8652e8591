/*
 * Displays one mailbox request from a friend. Init fills the sender name, message, picture, reward
 * icon and the choice of accept button, then wires close and accept to the MailBox. It passes this
 * view so the MailBox can read Request. Only the first entry of rewards is used.
 */
using UnityEngine;

public class RequestView : MonoBehaviour {

	public UISprite picto;
	public GameObject btnClose;
	public GameObject btnAcceptSend;
	public GameObject btnAccept;
	public LoadingFBPic fbPicture;

	public UILabel sender;
	public UILabel gift;
	public UILabel btnLabel;

	private MailBox m_mailBox;
	private RequestData m_req;
	public RequestData Request{
		get{ return m_req; }
	}

	public void Init(RequestData _req, MailBox _mailBox) {
		m_mailBox = _mailBox;
		m_req = _req;

		sender.text = m_req.friend.name;
		gift.text = GetDescTxtID(_req);

		UIEventListener.Get(btnClose).onClick = OnClose;
		UIEventListener.Get(btnAccept).onClick = OnAccept;
		UIEventListener.Get(btnAcceptSend).onClick = OnAccept;

		fbPicture.Init(m_req.friend.pictureUrl);

		GameResource reward = null;
		// Null or empty rewards leave reward null. The button setup below still runs, but the icon
		// step is skipped.
		if (m_req.rewards != null && m_req.rewards.Count > 0){
			reward = m_req.rewards[0];
		}
		btnAccept.SetActive(true);
		btnLabel.text = Localization.Get("REQUEST_BTN_ACCEPT");
		switch(m_req.type){
		case "GIFT":
			// A returned gift of energy shows only the accept-and-send button. Every other case
			// shows only the plain accept button.
			if (m_req.back){
				if (reward != null && reward.type == "energy")
					btnAccept.SetActive(false);
				else
					btnAcceptSend.SetActive(false);
			}
			else
				btnAcceptSend.SetActive(false);
			break;
		case "HELP":
			btnAcceptSend.SetActive(false);
			// HELP keeps the plain button but relabels it as a send action.
			btnLabel.text = Localization.Get("REQUEST_BTN_SEND");
			break;
		default:
			btnAcceptSend.SetActive(false);
			break;
		}

		//Init Reward to display picto
		if (reward == null) {
			return;
		}
		string pictoTextureStr = string.Empty;
		switch (reward.type) {
		case "energy":
			pictoTextureStr = "energy_medium"; 
			break;
		case "friend":
			pictoTextureStr = "friend_chap";
			break;
		}
		// Reward types other than energy and friend get an empty sprite name.
		picto.spriteName = pictoTextureStr;
		picto.MakePixelPerfect();
	}

	private string GetDescTxtID(RequestData _req){

		GameResource reward = null;
		if (_req.rewards != null && _req.rewards.Count > 0){
			reward = _req.rewards[0];
		}


		string descTxtID = string.Empty;
		// The message key depends on the type, on the back flag and, for HELP, on whether the
		// first reward is energy. Other types fall through with no key chosen.
		switch(_req.type){
		case "GIFT":
			if (_req.back)
				descTxtID = "REQUEST_DIALOG_HELP_MESSAGE";
			else
				descTxtID = "REQUEST_DIALOG_HELP_MESSAGE_BACK";
			break;
		case "HELP":
			if (_req.back)
			{
				if (reward!=null && reward.type == "energy")
					descTxtID = "REQUEST_DIALOG_HELP_MESSAGE";
				else 
					descTxtID = "REQUEST_DIALOG_FRIEND_CHAP1_MESSAGE";
			}
			else
			{
				if (reward!=null && reward.type == "energy")
					descTxtID = "REQUEST_DIALOG_GIFT_MESSAGE";
				else
					descTxtID = "REQUEST_DIALOG_FRIEND_CHAP1_MESSAGE_BACK";
			}
			break;
		case "NEIGHBOUR":
			descTxtID = "REQUEST_DIALOG_NEIGHBOUR_MESSAGE";
			break;
		}
		return Localization.Get(descTxtID);
	}

	private void OnClose(GameObject o = null) {
		m_mailBox.RemoveRequest(this, true);
	}

	private void OnAccept(GameObject o = null) {
		m_mailBox.AcceptRequest(this);
	}
}
