/*
 * Caches friend leaderboards per level. A request for a cached level is answered at once;
 * otherwise an entry holding the callback is added and a rank request is sent. The success handler
 * parses the JSON reply, finds the entry by the reply's level id, stores the scores and calls
 * back. Errors and empty replies call back with null through the most recently fetched entry. This
 * class never refreshes or removes cached entries.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;


public class LeaderboardDataManager: Singleton<LeaderboardDataManager> {
	
	public delegate void callbackLeaderBoardRequest(List<LeaderboardData> data);
	
	LBInfo m_lastLB;
	List<LBInfo>	m_values;

	
	private LeaderboardDataManager(){}
	
	void Start () {
		m_values = new List<LBInfo> ();
	}
		


	public void GetLeaderBoardData(string idLevel, callbackLeaderBoardRequest callback ){
		// Cleared on every request, so an error that arrives after a later cached request reaches
		// no callback.
		m_lastLB = null;
		
		//get data if we have for current level
		LBInfo info = m_values.Find((LBInfo e) => {return e.idLevel == idLevel;});
		// The entry exists from the moment its fetch starts, so a repeat request while that fetch
		// is pending gets null values at once and its callback is not stored. After a failed
		// fetch, the entry keeps null values, and later requests get null without a new fetch.
		if(info != null){
			callback(info.values);
		}
		else{
			info = new LBInfo();
			info.callback = callback;
			info.idLevel = idLevel;
			m_values.Add(info);
			
			// get data from server
			GetLBData(idLevel);
			m_lastLB = info;
		}
	}

	// recover leaderboard data from server
	private void GetLBData(string idLevel){
		
		Singleton<ServerLink>.Instance.GetRank(idLevel,
		                          new ServerLink.SetAnswer(CallbackGetRank),
		                          new ServerLink.SetAnswer(CallbackErrorGetRank));
	}
	
	// callback with data recover from server
	public void CallbackGetRank(string res){
		LBInfo info = ParseLBDataResponse(res);
		// An empty response is a failed fetch.
		if(info == null){
			CallbackErrorGetRank(res);
			return;
		}
		// Matched by the level id inside the reply, not by request order.
		LBInfo lb = m_values.Find((LBInfo e) => {return e.idLevel == info.idLevel;});
		if(lb == null){
			DebugExt.Log("impossible to get level from data");
			return;
		}
		lb.values = info.values;
		lb.callback(lb.values);
	}

	// callback with data recover from server
	public void CallbackErrorGetRank(string res){
		DebugExt.LogError ("Error "+res);

		if(m_lastLB != null && m_lastLB.callback != null) m_lastLB.callback(null);
	}

	/// <summary>
	/// Expects {"data":{"level":...,"ranking":[...]}}. Each ranking entry becomes one
	/// LeaderboardData, with its score from "value" and its friend fields from the same object. A
	/// missing or empty ranking gives an empty list, not null.
	/// </summary>
	internal LBInfo ParseLBDataResponse(string jsonResponse)
	{
		if (string.IsNullOrEmpty(jsonResponse)){
			return null;
		}
		
		LBInfo info = new LBInfo();
		List<LeaderboardData> lbdata = new List<LeaderboardData>();
		
		var hash = (Dictionary<string, object>)Json.Deserialize(jsonResponse);
		
		// data
		var data = JsonUtil.GetDictionary(hash, "data");
		info.idLevel = JsonUtil.GetString(data,"level");
		
		var displayedscore = JsonUtil.GetList(data, "ranking");
		
		if(displayedscore != null && displayedscore.Count > 0)
		{
			foreach (var score in displayedscore)
			{
				FriendData f = JsonUtil.GetFriendData(score as Dictionary<string, object>);
				
				// In the LBFake reply these values are quoted strings, such as "15000000".
				int sc = JsonUtil.GetInt(score as Dictionary<string, object>, "value");
				
				LeaderboardData d = new LeaderboardData();
				d.score = sc;
				d.friendData = f;
				
				lbdata.Add(d);
			}
		}
		
		info.values = lbdata;
		
		return info;
	}

	/// <summary>
	/// Builds a sample reply in the shape ParseLBDataResponse reads, with two ranked entries for
	/// the given level id.
	/// </summary>
	public static string LBFake(string levelIds){

		return "{\"data\":{\"count\":\"2\",\"level\":\"" + levelIds + "\",\"ranking\":[{\"id\":\"50\",\"uid\":\"1000000001\",\"rank\":\"1\",\"pos\":\"1\",\"value\":\"15000000\",\"name\":\"Alice Sample\",\"last_name\":\"Sample\",\"first_name\":\"Alice\",\"pic_square\":\"https://graph.facebook.com/1000000001/picture?type=square&return_ssl_resources=1\",\"pic_large\":\"https://graph.facebook.com/1000000001/picture?type=large&return_ssl_resources=1\"},{\"id\":\"39\",\"uid\":\"1000000002\",\"rank\":\"2\",\"pos\":\"2\",\"value\":\"2394583\",\"name\":\"Carol Tester\",\"last_name\":\"Tester\",\"first_name\":\"Carol\",\"pic_square\":\"https://graph.facebook.com/1000000002/picture?type=square&return_ssl_resources=1\",\"pic_large\":\"https://graph.facebook.com/1000000002/picture?type=large&return_ssl_resources=1\"}]},\"seed\":6640}";
	}







	/// <summary>
	/// Cache entry per level: values stays null until a fetch succeeds, and callback is the one
	/// passed with the request that started the fetch.
	/// </summary>
	public class LBInfo{
		public string idLevel;
		public List<LeaderboardData> values;
		public float lastTimeUpdate;
		public callbackLeaderBoardRequest callback;
	}
}
