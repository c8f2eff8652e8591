/*
 * Holds push notification settings and stores callbacks. Most of the public methods have empty
 * bodies. TagsReceived and IdsAvailable log what they receive and pass it on to the callbacks
 * stored in the fields, when those are set.
 */
using UnityEngine;

using System.Collections.Generic;
using SelbeBex;

public class PushNotificationManager : Singleton<PushNotificationManager> {
	
	public string appId = "YOUR_PUSH_APP_ID";
	public	string googleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER";
	
	protected PushNotificationManager(){}

	void Awake () {



	}
	
	public void Init(){
	}
	
	public void SendTag(string _key,string _value){
	}
	private callbackNotif 					m_callbackGetTags;
	private callbackGetToken 				m_callbackGetToken;
	public void GetTags(callbackNotif _callback){
		m_callbackGetTags =_callback;
	}
	
	/// <summary>
	/// Builds a "key:value, " string for the log, then passes the tags to the callback registered
	/// through GetTags, if there is one.
	/// </summary>
	private void TagsReceived(Dictionary<string, object> tags){
		
		string chain = string.Empty;
		
		foreach(KeyValuePair<string, object> pair in tags){
			chain+= pair.Key+":"+pair.Value+", ";
		}
		
		DebugExt.Log("Tags => " +chain);
		
		if(m_callbackGetTags!=null){
			m_callbackGetTags(tags);
		}
	}
	
	public void DeleteTag(string _tag){
	}
	
	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {
		
		DebugExt.Log(message);
	}
	
	private void GetToken(callbackGetToken _callback){
	}
	
	/// <summary>
	/// Logs both ids and forwards them to the token callback when one is set.
	/// </summary>
	private void IdsAvailable(string playerID, string pushToken) {
		print("PlayerID:" +playerID);
		print("pushToken:" +pushToken);
		if (m_callbackGetToken != null) {
			m_callbackGetToken(playerID, pushToken);
		}
	}
	
	
	public delegate void callbackGetToken(string playerID, string pushToken);
	public delegate void callbackNotif(Dictionary<string, object> tags);
}
