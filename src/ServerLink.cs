using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Client of the game server: each call is one POST of form fields to base url + call name. The
/// reply text goes to ok; no answer, an HTTP error or a reply starting with {"error" goes to error.
/// </summary>
public class ServerLink : Singleton<ServerLink> {

	private const string DEFAULT_URL = "http://127.0.0.1:18080/";

	private Coroutine m_current;

	protected ServerLink(){}

	public void Auth(string facebookId, string pass, SetAnswer ok, SetAnswer error)
	{
		WWWForm form = NewForm(string.Empty, facebookId);
		form.AddField("passport", pass);
		Send("auth", form, ok, error);
	}

	public void GetProfile(string appId, SetAnswer ok, SetAnswer error)
	{
		Send("profile/get", NewForm(appId), ok, error);
	}

	public void SetProfile(string appId, string json, SetAnswer ok, SetAnswer error)
	{
		WWWForm form = NewForm(appId);
		form.AddField("passport", json);
		Send("profile/set", form, ok, error);
	}

	public void GetMailCount(SetAnswer ok, SetAnswer error)
	{
		Send("mail/count", NewForm(PlayerAppId()), ok, error);
	}

	public void GetRank(string idLevel, SetAnswer ok, SetAnswer error)
	{
		WWWForm form = NewForm(PlayerAppId());
		form.AddField("level", idLevel);
		Send("rank", form, ok, error);
	}

	public void GetRecipients(string type, int count, SetAnswer ok, SetAnswer error = null)
	{
		WWWForm form = NewForm(PlayerAppId());
		form.AddField("type", type);
		form.AddField("count", count);
		Send("recipients", form, ok, error);
	}

	public void GetRequests(string appId, SetAnswer ok, SetAnswer error)
	{
		Send("requests/list", NewForm(appId), ok, error);
	}

	// back: the recipient may send a gift back.
	public void CreateRequest(string appId, string type, bool back, string requestId, string[] ids, SetAnswer ok, SetAnswer error)
	{
		WWWForm form = NewForm(appId);
		form.AddField("name", type);
		form.AddField("back", back ? 1 : 0);
		form.AddField("requestId", requestId);
		form.AddField("to", string.Join(",", ids));
		Send("requests/create", form, ok, error);
	}

	public void AcceptRequest(string appId, string token, SetAnswer ok, SetAnswer error)
	{
		WWWForm form = NewForm(appId);
		form.AddField("token", token);
		Send("requests/accept", form, ok, error);
	}

	public void IgnoreRequest(string appId, string token, SetAnswer ok, SetAnswer error)
	{
		WWWForm form = NewForm(appId);
		form.AddField("token", token);
		Send("requests/ignore", form, ok, error);
	}

	public void DebugWallet(SetAnswer ok, SetAnswer error)
	{
		Send("wallet/debug", NewForm(PlayerAppId()), ok, error);
	}

	// The reply of the latest request is dropped; the server may still have acted on it.
	public void CancelCurrentRequest()
	{
		if (m_current != null)
			StopCoroutine(m_current);
		m_current = null;
	}

	// GAME_SERVER_URL, default DEFAULT_URL.
	private static string GetServerUrl()
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(url))
			return DEFAULT_URL;
		if (!url.EndsWith("/"))
			url += "/";
		return url;
	}

	private string PlayerAppId()
	{
		return Singleton<PlayerDataController>.Instance.AppId;
	}

	// Every call names the player by its app id and its Facebook id.
	private WWWForm NewForm(string appId)
	{
		return NewForm(appId, Singleton<PlayerDataController>.Instance.FacebookId);
	}

	private WWWForm NewForm(string appId, string facebookId)
	{
		WWWForm form = new WWWForm();
		form.AddField("appId", appId);
		form.AddField("fbId", facebookId);
		return form;
	}

	private void Send(string call, WWWForm form, SetAnswer ok, SetAnswer error)
	{
		m_current = StartCoroutine(Request(call, form, ok, error));
	}

	private IEnumerator Request(string call, WWWForm form, SetAnswer ok, SetAnswer error)
	{
		WWW www = new WWW(GetServerUrl() + call, form);
		yield return www;

		string failure = www.error;
		if (string.IsNullOrEmpty(failure) && www.text.StartsWith("{\"error\""))
			failure = www.text;

		if (!string.IsNullOrEmpty(failure))
		{
			DebugExt.LogWarning("server call " + call + " failed: " + failure);
			if (error != null)
				error(failure);
		}
		else if (ok != null)
		{
			ok(www.text);
		}
	}

	public delegate void SetAnswer(string answer);
}
