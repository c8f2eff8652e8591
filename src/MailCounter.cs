/*
 * Shows a badge with the number of mails. At start it hides the badge and subscribes to the
 * mail-count event. When online and logged in with an app id, it also asks the server for the
 * count. The reply is parsed and broadcast, so this badge and any other listener update through
 * UpdateMailCount. state records whether that request is pending, done or not possible.
 */
using UnityEngine;
using Facebook.Unity;


public class MailCounter : MonoBehaviour
{
	public enum stateCounter {
		notConnected,
		checking,
		checkDone
	}

	public GameObject counter;
	public UILabel qtyLabel;
	public int qty;
	public stateCounter state;

	void Start()
	{
		qty = 0;
		Hide();
		GlobalEventListener.Instance.AddEventListener<int>(Constants.UPDATE_MAILCOUNT, UpdateMailCount);


		// check mail
		if (ConnectionManager.Instance.Connected && FB.IsLoggedIn && !string.IsNullOrEmpty(PlayerDataController.Instance.AppId))
		{
			ServerLink.Instance.GetMailCount(CallbackMailCount, CallbackErrorWS);
			state = stateCounter.checking;
		}
		else
		{
			state = stateCounter.notConnected;
		}
	}

	void OnDestroy()
	{
		if(GlobalEventListener.Instance!=null)
		{
			GlobalEventListener.Instance.RemoveEventListener<int>(Constants.UPDATE_MAILCOUNT, UpdateMailCount);
		}
	}

	void UpdateMailCount(int _qty)
	{
		qty = _qty;
		// A zero or negative count hides the badge.
		if(_qty > 0)
		{
			Show(_qty);
		}
		else
		{
			Hide();
		}
	}

	public void Show(int _qty)
	{
		counter.SetActive(true);
		qtyLabel.text = _qty.ToString();
	}
	
	public void Hide()
	{
		counter.SetActive(false);
		qtyLabel.text = "0";
	}

	private void CallbackErrorWS(string txt)
	{
		DebugExt.Log("Error WS in sequence launch : " + txt);
		state = stateCounter.notConnected;
	}

	private void CallbackMailCount(string txt)
	{
		state = stateCounter.checkDone;
		DebugExt.Log("count mail : " + txt);
		int mailCount = WSRequest.ParseRequestCountResponse(txt);

		// preven event
		GlobalEventListener.Instance.BroadcastEvent<int>(Constants.UPDATE_MAILCOUNT, mailCount);
	}
}
