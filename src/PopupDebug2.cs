/*
 * Second debug panel whose buttons each exercise one outside service: asking Facebook for the
 * user_friends read permission, calling the server's debug wallet, scheduling a local
 * notification, and validating an achievement whose id is typed into a label. Start caches
 * PlayerDataController and wires the click handlers. Server replies and failures only go to the
 * log. An embedded JSON server profile can be run through
 * PlayerDataController.GetPlayerDescFromServerProfile by ParseProfile.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDebug2 : MonoBehaviour {
	public GameObject btnTestRequest;
	public GameObject btnRequestReadPermission;
	public GameObject btnGetProfile;
	public GameObject btnTestLocalNotif;
	
	public GameObject btnTestAchievment;
	/// <summary>
	/// Its text is read at click time as the achievement id.
	/// </summary>
	public UILabel    achievmentId;

	/// <summary>
	/// JSON in the server profile reply format, with profile, friends, resources, requests and
	/// wallets sections plus a seed, fed to ParseProfile by OnClickGetProfile.
	/// </summary>
	public static string fakeDataProfile =
		"{\"data\":{\"profile\":{\"id\":\"226\",\"uid\":\"100000000000001\",\"lastname\":\"Martin\",\"firstname\":\"Lucas\",\"last_name\":\"Martin\",\"first_name\":\"Lucas\",\"name\":\"Lucas Martin\",\"picture\":\"https:\\/\\/graph.facebook.com\\/100000000000001\\/picture?type=square&return_ssl_resources=1\",\"pic_square\":\"https:\\/\\/graph.facebook.com\\/100000000000001\\/picture?type=square&return_ssl_resources=1\",\"pic_large\":\"https:\\/\\/graph.facebook.com\\/100000000000001\\/picture?type=large&return_ssl_resources=1\",\"gender\":\"male\",\"locale\":\"fr_FR\",\"country\":\"FR\",\"is_fan\":0,\"data\":{\"session_id\":\"SESSION_ID_PLACEHOLDER\",\"fix\":3,\"version\":9,\"connection\":1426089730,\"level\":\"chap1_ho1\",\"levels\":{\"chap1_ho1\":{\"nbFail\":\"1\",\"stars\":\"3\",\"highscore\":\"200000\"},\"chap1_ho2\":{\"nbFail\":\"0\",\"stars\":\"3\",\"highscore\":\"283611\"},\"chap1_vrac3\":{\"nbFail\":\"0\",\"stars\":\"3\",\"highscore\":\"1302943\"},\"chap1_vrac5\":{\"nbFail\":\"0\",\"stars\":\"3\",\"highscore\":\"642153\"},\"chap2_multi1\":{\"nbFail\":\"0\",\"stars\":\"3\",\"highscore\":\"754019\"},\"chap6_multi3\":{\"nbFail\":\"1\",\"stars\":\"3\",\"highscore\":\"2728225\"},\"chap8_puzz6\":{\"nbFail\":\"0\",\"stars\":\"1\",\"highscore\":\"2403751\"}},\"story\":\"100\",\"context\":[\"canvas\",\"android\"]}},\"channel\":{\"uid\":\"100000000000001\",\"permissions\":[],\"friends\":[{\"id\":\"116\",\"uid\":\"100000000000002\",\"name\":\"Hugo Bernard\",\"first_name\":\"Hugo\",\"last_name\":\"Bernard\",\"pic_square\":\"https:\\/\\/pictures.example\\/100000000000002.jpg\",\"story\":1},{\"id\":\"34\",\"uid\":\"100000000000003\",\"name\":\"Leroy Thomas\",\"first_name\":\"Leroy\",\"last_name\":\"Thomas\",\"pic_square\":\"https:\\/\\/pictures.example\\/100000000000003.jpg\",\"story\":206},{\"id\":\"284\",\"uid\":\"100000000000004\",\"name\":\"Louis Petit\",\"first_name\":\"Louis\",\"last_name\":\"Petit\",\"pic_square\":\"https:\\/\\/pictures.example\\/100000000000004.jpg\",\"story\":\"2\"},{\"id\":\"115\",\"uid\":\"100000000000005\",\"name\":\"Claire Moreau\",\"first_name\":\"Claire\",\"last_name\":\"Moreau\",\"pic_square\":\"https:\\/\\/pictures.example\\/100000000000005.jpg\",\"story\":449},{\"id\":\"306\",\"uid\":\"100000000000006\",\"name\":\"Paul Durand\",\"first_name\":\"Paul\",\"last_name\":\"Durand\",\"pic_square\":\"https:\\/\\/pictures.example\\/100000000000006.jpg\",\"story\":\"76\"},{\"id\":\"157\",\"uid\":\"100000000000007\",\"name\":\"Marc Girard\",\"first_name\":\"Marc\",\"last_name\":\"Girard\",\"pic_square\":\"https:\\/\\/pictures.example\\/100000000000007.jpg\",\"story\":\"52\"},{\"id\":\"37\",\"uid\":\"100000000000008\",\"name\":\"Leo Fournier\",\"first_name\":\"Leo\",\"last_name\":\"Fournier\",\"pic_square\":\"https:\\/\\/pictures.example\\/100000000000008.jpg\",\"story\":190},{\"id\":\"129\",\"uid\":\"100000000000009\",\"name\":\"Nico Lambert\",\"first_name\":\"Nico\",\"last_name\":\"Lambert\",\"pic_square\":\"https:\\/\\/pictures.example\\/100000000000009.jpg\",\"story\":\"148\"},{\"id\":\"258\",\"uid\":\"100000000000010\",\"name\":\"Paul Durand Dev\",\"first_name\":\"Paul\",\"last_name\":\"Durand Dev\",\"pic_square\":\"https:\\/\\/pictures.example\\/100000000000010.jpg\"},{\"id\":\"31\",\"uid\":\"100000000000011\",\"name\":\"Julie Roux\",\"first_name\":\"Julie\",\"last_name\":\"Roux\",\"pic_square\":\"https:\\/\\/pictures.example\\/100000000000011.jpg\",\"story\":31},{\"id\":\"33\",\"uid\":\"100000000000012\",\"name\":\"Eric Faure Mercier\",\"first_name\":\"Eric\",\"last_name\":\"Faure Mercier\",\"pic_square\":\"https:\\/\\/pictures.example\\/100000000000012.jpg\",\"story\":3}]},\"resources\":{\"chapter\":{\"chap1\":{\"quantity\":1,\"max\":1}},\"friend\":{\"chap6\":{\"quantity\":1}},\"level\":{\"chap1_ho1\":{\"quantity\":1,\"max\":1},\"chap1_ho2\":{\"quantity\":1,\"max\":1},\"chap1_vrac3\":{\"quantity\":1,\"max\":1},\"chap1_vrac5\":{\"quantity\":1,\"max\":1},\"chap2_multi1\":{\"quantity\":1,\"max\":1},\"chap6_multi3\":{\"quantity\":1,\"max\":1},\"chap8_puzz6\":{\"quantity\":1,\"max\":1}},\"star\":{\"chap1\":{\"quantity\":3}}},\"requests\":{\"help\":[\"100000000000009\",\"100000000000013\"],\"accepted\":{\"FRIEND_CHAP6\":[\"100000000000009\"],\"FRIEND_CHAP7\":[\"100000000000009\",\"100000000000013\"]}},\"wallets\":{\"help\":[{\"type\":\"friend\",\"values\":\"chap6\",\"quantity\":1}]}},\"seed\":10110}";
	
	/// <summary>
	/// Cached in Start and used by ParseProfile.
	/// </summary>
	PlayerDataController pdc;
	
	void Start()
	{
		pdc = Singleton<PlayerDataController>.Instance;
		InitValues();
	}

	void InitValues()
	{
		UIEventListener.Get(btnTestRequest).onClick = OnClickRequest;
		UIEventListener.Get(btnRequestReadPermission).onClick = OnClickReadPermission;
		// The field named btnGetProfile runs the wallet test.
		UIEventListener.Get(btnGetProfile).onClick = OnClickTestWallet;
		UIEventListener.Get(btnTestLocalNotif).onClick = OnClickTestLocalNotif;
		UIEventListener.Get(btnTestAchievment).onClick = OnClickTestAchievment;
	}
	
	void OnClickReadPermission(GameObject o)
	{
	    DebugExt.Log("on click read perms");
	    // The permission is requested through FacebookUserManager.
	    Singleton<FacebookUserManager>.Instance.RequestNewReadPermissions("user_friends");
	}
	
	void OnClickRequest(GameObject o)
	{
	    DebugExt.Log("test request");
		// Builds one recipient, a localized title and message, and a JSON key typed FRIEND_CHAP1,
		// with the recipients converted to an array.
		List<string> sendTo = new List<string>();
		sendTo.Add("100000000000009");
		
		var message    = Localization.Get( "REQUEST_DIALOG_FRIEND_CHAP1_MESSAGE" );
		var title      = Localization.Get( "REQUEST_DIALOG_FRIEND_CHAP1_TITLE" );
		var requestKey = "{\"type\":\"FRIEND_CHAP1\"}";
		var sendToArray = sendTo.ToArray();
	}

	/// <summary>
	/// Log-only callbacks in the ServerLink success and error shape.
	/// </summary>
	void CallbackAccepted (string message){
		DebugExt.Log("WS ok : " + message);
	}
	void CallbackError(string message){
		DebugExt.Log("error in requests WS " + message);
	}

	void OnClickGetProfile(GameObject go)
	{
		ParseProfile(fakeDataProfile);
	}
	
	void ParseProfile(string jsonProfile)
	{
		// The popup is closed before the profile is parsed.
		PopupManager.ClosePopup();
		
		PlayerDesc pd = pdc.GetPlayerDescFromServerProfile(jsonProfile);
	}
	
	/// <summary>
	/// Public log-only handler for a synchronisation error report.
	/// </summary>
	public void SynchronizedError(string errorReport)
	{
		DebugExt.Log("synchro error " + errorReport);
	}
	
	void OnClickTestWallet(GameObject go)
	{
		// The reply and any failure are only logged, by WSOk and WSError.
		Singleton<ServerLink>.Instance.DebugWallet(WSOk, WSError);
	}

	void WSOk(string json){
		DebugExt.Log("WS OK " + json);
	}
	
	public void WSError(string errorReport)
	{
	    DebugExt.Log("WS error " + errorReport);
	}
	
	void OnClickTestLocalNotif(GameObject go)
	{
	    DebugExt.Log("test local notif");
	    // Schedules one notification with 30 as the first argument and a test message; the NONE
	    // repeat interval means it does not repeat, and the remaining arguments are empty strings
	    // and 0.
	    Singleton<LocalNotificationManager>.Instance.AddNotif(30, "test local notif 2", VoxelBusters.NativePlugins.eNotificationRepeatInterval.NONE, string.Empty, 0, string.Empty, string.Empty );
	}
	
	void OnClickTestAchievment(GameObject go)
	{
	    DebugExt.Log("test achievment");
		
		// The label text is passed as it is, with no trimming or check, so an empty label sends an
		// empty id.
		string _idAchievment = achievmentId.text;
	    
	    Singleton<AchievmentManager>.Instance.ValidateAchievement(_idAchievment);
	}
}
