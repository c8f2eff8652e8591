/*
 * Shows the player's pending social requests in a scrollable mailbox and resolves them one at a
 * time. Start asks the server for the requests. On success the JSON is parsed into lists keyed by
 * request type, and Populate lays out one row per request, grouped in a fixed type order, each row
 * 205 units below the one before. Each row is given this mailbox through Init, and AcceptRequest
 * and RemoveRequest notify the server, drop the matching Facebook request, close the gap in the
 * list and broadcast the new mail count. m_count and m_arrayRequest hold the layout state shared
 * by placement and removal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MailBox: MonoBehaviour {
	/// <summary>
	/// These keys are looked up in the parsed dictionary, and the order of their calls in Populate
	/// sets the display order; REQUEST_GIFT also tags the gift sent back to a sender.
	/// </summary>
	public const string REQUEST_FRIEND_CHAP = "FRIEND_CHAP";
	public const string REQUEST_NEIGHBOUR   = "NEIGHBOUR";
	public const string REQUEST_HELP        = "HELP";
	public const string REQUEST_GIFT        = "GIFT";

	/// <summary>
	/// Vertical step between rows, negative so each row sits below the last: row n is placed at y =
	/// n * -205.
	/// </summary>
	private const int OFFSET_Y = -205;

	public GameObject noMail;
	public GameObject withMail;
	public GameObject contMail;
	public GameObject btnAccpetAll;

	public GameObject cursor;
	public GameObject prefabRequest;

	public UIScrollView scrollView;

	/// <summary>
	/// Requests grouped by type, as returned by WSRequest.ParseRequestDataResponse; only the four
	/// types above are turned into rows.
	/// </summary>
	private Dictionary<string, List<RequestData>> m_requests;
	/// <summary>
	/// Rows placed so far across all types; it gives the next row's slot and the collider height,
	/// grows by one per row and is not lowered by RemoveRequest.
	/// </summary>
	private int m_count;
	/// <summary>
	/// Live rows in creation order; RemoveRequest shifts their positions, and its Count drives the
	/// empty state and the broadcast mail count.
	/// </summary>
	private List<RequestView> m_arrayRequest;

	public GameObject m_loading;

	/// <summary>
	/// Raw server reply; it stays empty until a success callback, which lets Populate show the
	/// empty state.
	/// </summary>
	string responseJson = string.Empty;


	// Use this for initialization
	void Start () {
		// The call is asynchronous, and both callbacks hide the loader; until then both mail
		// panels are hidden, so neither the empty state nor the list shows.
		Singleton<ServerLink>.Instance.GetRequests(Singleton<PlayerDataController>.Instance.AppId
		                                           , responseFromWS
		                                           , responseFromWSError
		                                          );
		m_loading.SetActive(true);
		noMail.SetActive(false);
		withMail.SetActive(false);
	}

	/// <summary>
	/// On failure the loader is hidden and the empty state shown; nothing retries.
	/// </summary>
	void responseFromWSError(string _res){
		DebugExt.LogError("pb loading requests " + _res);
		m_loading.SetActive(false);
		ShowNoMail();
	}

	void responseFromWS(string _res){
		responseJson = _res;
		
		// Parsed before Populate because GenerateRequestViews reads m_requests.
		m_requests = WSRequest.ParseRequestDataResponse(responseJson);
		
		Populate ();
		// The scroll view is reset only after the rows exist, so it measures the new content.
		scrollView.ResetPosition ();
	}

	void Populate () {
		m_loading.SetActive(false);

		// An empty reply shows the empty state and creates no rows.
		if(responseJson == string.Empty){
		     ShowNoMail();
		    return;
		}	
		ShowMails();

		m_arrayRequest = new List<RequestView>();

		GenerateRequestViews(REQUEST_FRIEND_CHAP);
		GenerateRequestViews(REQUEST_NEIGHBOUR);
		GenerateRequestViews(REQUEST_HELP);
		GenerateRequestViews(REQUEST_GIFT);

		// A non-empty reply with no rows of the four known types also falls back to the empty
		// state.
		if(m_arrayRequest.Count == 0){
			ShowNoMail();
			return;
		}
	}

	/// <summary>
	/// Appends one row per request of the given type after the rows already placed.
	/// </summary>
	void GenerateRequestViews(string type){
		if(m_requests.ContainsKey(type)){
			List<RequestData> requests = m_requests[type];

			int l = requests.Count;
			for(int i = 0; i < l; ++i){
				var req = requests[i];

				var requestView = CreateRequestView(req);

				// Example: two friend-chapter rows then one help row land at y 0, -205 and -410.
				requestView.transform.localPosition = new Vector3(0, m_count * OFFSET_Y);
				// The name is the type plus the index within that type, such as "HELP0".
				requestView.name = type + i.ToString();
				m_count += 1;
				m_arrayRequest.Add(requestView);
			}
		}

		// Runs even when the type is absent and sizes the collider to all rows so far: with 3 rows
		// the height is 615 and the centre y is -307 (integer division of -615 by 2), at z -4.
		var boxCollider = contMail.GetComponent<BoxCollider>();
		boxCollider.size = new Vector3(1300, m_count * 205);
		boxCollider.center = new Vector3(0, m_count * OFFSET_Y / 2, -4);


	}

	RequestView CreateRequestView(RequestData _request){
		// Added under contMail with position and scale reset; GenerateRequestViews sets the final
		// position.
		var go = NGUITools.AddChild(contMail, prefabRequest);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		RequestView requestView = go.GetComponent<RequestView>();
		requestView.Init(_request, this);

		return requestView;
	}

	void ShowNoMail () 
	{
		// Both panels are null-checked here, since this also runs from the error path.
		if(noMail != null)
		{
			noMail.SetActive(true);
		}
		if (withMail != null)
		{
			withMail.SetActive(false);
		}
	}

	void ShowMails () 
	{
		noMail.SetActive(false);
		withMail.SetActive (true);
	}

	/// <summary>
	/// With isIgnore true (the default) the server is told the request was refused; AcceptRequest
	/// passes false because it has already reported the accept.
	/// </summary>
	internal void RemoveRequest (RequestView requestView, bool isIgnore = true) {
		var req	= m_arrayRequest.Find(e => e == requestView);

		float posY = requestView.transform.localPosition.y;
		// Every row below the removed one moves up one slot: a y below posY gets 205 added.
		// Removing the row at -205 moves the row at -410 to -205, while the row at 0 stays.
		m_arrayRequest.ForEach(e => e.transform.localPosition = new Vector3(0, e.transform.localPosition.y - (e.transform.localPosition.y < posY ? OFFSET_Y : 0)) );

		Component.Destroy(req.gameObject);
		m_arrayRequest.Remove(req);

		if(isIgnore){
			Singleton<ServerLink>.Instance.IgnoreRequest(Singleton<PlayerDataController>.Instance.AppId, requestView.Request.token, CallbackAccepted, CallbackError);
		}

		// The Facebook-side request is removed on both accept and ignore.
		RemoveRequestFB(requestView.Request);

		if(m_arrayRequest.Count == 0){
			ShowNoMail();
		}

        // Broadcasts the remaining row count so the mail counter can update.
        Singleton<GlobalEventListener>.Instance.BroadcastEvent(Constants.UPDATE_MAILCOUNT, m_arrayRequest.Count);
	}

	internal void AcceptRequest (RequestView requestView) {
		// Rewards are credited locally before the server is told of the accept.
		if(requestView.Request.rewards != null){
			Singleton<PlayerDataController>.Instance.AddResource(requestView.Request.rewards);
		};

		Singleton<ServerLink>.Instance.AcceptRequest(Singleton<PlayerDataController>.Instance.AppId, requestView.Request.token, CallbackAccepted, CallbackError);
		GameResource gameResource = null;

		// Only the first reward decides whether a gift is sent back.
		if(requestView.Request.rewards != null && requestView.Request.rewards.Count > 0)
			gameResource =  requestView.Request.rewards[0];

		// An energy gift whose back flag is set sends a gift in return to its sender.
		if(requestView.Request.type == REQUEST_GIFT && requestView.Request.back && gameResource != null && gameResource.type == "energy"){
			SendBack( requestView.Request );
		}

		// False, so the accepted request is not also reported as ignored.
		RemoveRequest(requestView, false);
	}

	void RemoveRequestFB(RequestData requestData){
		Singleton<FacebookUserManager>.Instance.RemoveRequest(requestData.token);
	}

	void SendBack(RequestData requestData){
		var message    = Localization.Get( "REQUEST_DIALOG_GIFT_MESSAGE" );
		var title      = Localization.Get( "REQUEST_DIALOG_GIFT_TITLE" );
		var data       = string.Empty;

		// The gift back goes only to the original sender, with no extra data.
		var sendTo     = new string[]{requestData.friend.facebookId};
		Singleton<FacebookUserManager>.Instance.CreateRequest(sendTo, message, data, title, CallbackSentBack);
	}

	// As a sent gift, once Facebook returns the request id, but with back unset: a gift sent back is not sent back again.
	void CallbackSentBack(Facebook.Unity.IAppRequestResult res){
		Facebook.Unity.AppRequestResult result = res as Facebook.Unity.AppRequestResult;
		// On an error, or when the result is not an AppRequestResult, a warning is logged and the
		// server is not told.
		if(!string.IsNullOrEmpty(res.Error) || result == null){
			DebugExt.LogWarning("FB create request error : " + res.Error);
			return;
		}
		// The server records the new gift with Facebook's request id and its recipients copied
		// into an array.
		Singleton<ServerLink>.Instance.CreateRequest(Singleton<PlayerDataController>.Instance.AppId, REQUEST_GIFT, false, result.RequestID, new List<string>(result.To).ToArray(), CallbackAccepted, CallbackError);
	}

	void CallbackAccepted (string message){
		DebugExt.Log("WS ok : " + message);
	}
	void CallbackError(string message){
		DebugExt.Log("error in requests WS " + message);
	}
}
