/*
 * Publishes Facebook Open Graph actions for game events. Init must run first, because it caches
 * the platform settings that every method reads. Each public method builds an object URL of the
 * form OGBaseURL + "og.php?og=" + id, stores it under a property name, and passes it to PublishOG
 * with an action name and an explicit-share flag. PublishOG posts only for a logged-in user who
 * has publish permission; otherwise it either drops the action or asks for the permission.
 * OGCallBack only logs the outcome.
 */
using System.Collections.Generic;
using SelbeBex;
using Facebook.Unity;
using UnityEngine;

public class OpenGraphManager : Singleton<OpenGraphManager>
{
    protected OpenGraphManager(){}

	/// <summary>
	/// Stays null until Init runs, and every publishing method dereferences it.
	/// </summary>
	private PlatformSetting settings;

	public void Init(){
		settings = Singleton<PlayerDataController>.Instance.MyPlateformSettings;
	}
	
	public void CompleteLevel(string idLevel){
		// The level id is uppercased for the og parameter, e.g. "level_12" becomes "LEVEL_12".
		string obj = idLevel.ToUpper();
		Dictionary<string, string> param = new Dictionary<string, string>();
		string url = settings.OGBaseURL+ "og.php?og="+obj;
		DebugExt.Log("Try to publish OG Level Complete obj = "+url);
		param.Add("level", url);
		PublishOG("complete", param, true, OGCallBack);
	}
	
	public void Get3StarsLevel(string idLevel){
		string obj = idLevel.ToUpper();
		Dictionary<string, string> param = new Dictionary<string, string>();
		string url = settings.OGBaseURL+ "og.php?og="+obj;
		DebugExt.Log("Try to publish OG 3StarsLevel obj = "+url);
		param.Add("level", url);
		PublishOG("master", param, false, OGCallBack);
	}
	public void NewHighscoreLevel(string idLevel, int score){
		string obj = idLevel.ToUpper();
		Dictionary<string, string> param = new Dictionary<string, string>();
		string url = settings.OGBaseURL+ "og.php?og="+obj;
		DebugExt.Log("Try to publish OG HighScore obj = "+url);
		param.Add("level", url);
		param.Add("highscore", score.ToString());
		PublishOG("highscore", param, false, OGCallBack);
	}
	public void ChallengeACharacter(string idBoss){
		string obj = GetBossOGURL(idBoss);
		Dictionary<string, string> param = new Dictionary<string, string>();
		string url = settings.OGBaseURL+ "og.php?og="+obj;
		DebugExt.Log("Try to publish OG Challenge Boss obj = "+url);
		param.Add("boss", url);
		PublishOG("challenge", param, true, OGCallBack);
	}
	
	public void DefeatACharacter(string idBoss){
		string obj = GetBossOGURL(idBoss);
		Dictionary<string, string> param = new Dictionary<string, string>();
		string url = settings.OGBaseURL+ "og.php?og="+obj;
		DebugExt.Log("Try to publish OG Defeat Boss obj = "+url);
		param.Add("boss", url);
		PublishOG("defeat", param, true, OGCallBack);
	}

	 /// <summary>
	 /// Maps boss ids to Open Graph object names through a fixed table. An id not in the table
	 /// yields an empty string, so the URL then ends in "og=".
	 /// </summary>
	 string GetBossOGURL(string idBoss){

		string og = string.Empty;

		switch (idBoss) {

		case "boss_01":
			og = "BOSS_01";
			break;
		case "boss_02":
			og = "BOSS_03";
			break;
		case "boss_03":
			og = "BOSS_04";
			break;
		case "boss_04":
			og = "BOSS_08";
			break;
		case "boss_05":
			og = "BOSS_02";
			break;
		case "boss_06":
			og = "BOSS_06";
			break;
		case "boss_07":
			og = "BOSS_07";
			break;
		}

		return og;
	}
	
	public void UnlockChapter(string idChapter){
		string obj = idChapter.ToUpper();
		Dictionary<string, string> param = new Dictionary<string, string>();
		string url = settings.OGBaseURL+ "og.php?og="+obj;
		DebugExt.Log("Try to publish OG UnlockChapter obj = "+url);
		param.Add("chapter", url);
		PublishOG("unlock", param, true, OGCallBack);
	}
	
	public void UnlockBooster(string idBooster){
		string obj = idBooster.ToUpper();
		Dictionary<string, string> param = new Dictionary<string, string>();
		string url = settings.OGBaseURL+ "og.php?og="+obj;
		DebugExt.Log("Try to publish OG UnlockBooster obj = "+url);
		param.Add("booster", url);
		PublishOG("unlock", param, true, OGCallBack);
	}

	public void UseBooster(string idBooster){
		string obj = idBooster.ToUpper();
		Dictionary<string, string> param = new Dictionary<string, string>();
		string url = settings.OGBaseURL+ "og.php?og="+obj;
		DebugExt.Log("Try to publish OG UseBooster obj = "+url);
		param.Add("booster", url);
		PublishOG("use", param, false, OGCallBack);
	}
	
	public void ExchangeCollection(string idCollection){
		// Strips the "collection" prefix and pads a single digit: "collection7" becomes
		// "COLLECTION_07", and "collection12" becomes "COLLECTION_12". The id must be at least as
		// long as "collection", or Substring throws.
		string obj = idCollection.Substring("collection".Length);
		obj = "COLLECTION_" + (obj.Length == 1 ? "0" : string.Empty) + obj;
		Dictionary<string, string> param = new Dictionary<string, string>();
		string url = settings.OGBaseURL+ "og.php?og="+obj;
		DebugExt.Log("Try to publish OG ExchangeCollection obj = "+url);
		param.Add("collection", url);
		PublishOG("exchange", param, false, OGCallBack);
	}
	
	public void PlayLevel(string idLevel){
		string obj = idLevel.ToUpper();
		Dictionary<string, string> param = new Dictionary<string, string>();
		string url = settings.OGBaseURL+ "og.php?og="+obj;
		DebugExt.Log("Try to publish OG PlayLevel obj = "+url);
		param.Add("level", url);
		PublishOG("play", param, true, OGCallBack);
	}

	internal void PublishOG(string OGName, Dictionary<string, string> param, bool isExplicit, FacebookDelegate<IGraphResult> callback)
	{
		// Without a login, nothing is posted and the callback is not called.
		if(!FB.IsLoggedIn)	return;

		if(!Singleton<FacebookUserManager>.Instance.perm_publish){
			// Without publish permission, non-explicit actions are dropped. Explicit ones trigger
			// a permission request, but the current action is still not posted.
			if(!isExplicit) return;
			Singleton<FacebookUserManager>.Instance.RequestNewReadPermissions("publish_actions");
		}

		else{
			// Builds the Graph path "/me/<namespace>:<action>", e.g. "/me/ns:complete".
			var OGquery = "/me/"+settings.Namespace+":"+OGName;
			DebugExt.Log("OG query = "+OGquery);
			
			// This adds the flag to the caller's dictionary itself.
			if(isExplicit)
				param.Add("fb:explicitly_shared", "true");

			FB.API(OGquery, HttpMethod.POST, callback, param);
		}
	}
	
	/// <summary>
	/// Errors are logged as warnings; on success the raw result is logged only when the result is a
	/// GraphResult.
	/// </summary>
	private void OGCallBack(IGraphResult res)
	{
		if (!string.IsNullOrEmpty(res.Error))
		{
			DebugExt.LogWarning("Error Callback OG " + res.Error);
		}
		else if (res is GraphResult)
		{
			var graph = res as GraphResult;
			
			DebugExt.Log("OG successful "+graph.RawResult);
		}
	}
}
