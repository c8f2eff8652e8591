/*
 * Sign-in runs as a chain of callbacks: a click logs in (after FB.Init when the SDK is not ready),
 * OnLoginResult hands a successful login to OnLoggedIn, which reads the token's permissions and
 * asks for /me. OnMe stores the profile and permissions, then fetches friends only when
 * perm_friend is set, and both branches end in LoadPicture and OnPicture, which saves the data and
 * broadcasts. The m_logging flag, shared by the click, CancelLogging and OnLoginResult, lets a
 * login the player gave up on be undone when Facebook answers late.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Facebook sign-in and the player's Facebook data: after login the profile (/me), the friends, the
/// picture and the granted permissions are stored, "facebookPlayerLoggedIn" is sent and the profile
/// is synchronised with the game server.
/// </summary>
public class FacebookUserManager : Singleton<FacebookUserManager> {
	/// <summary>
	/// Set from the current token by ReadPermissions; perm_friend decides whether OnMe and
	/// OnPermissionResult fetch friends.
	/// </summary>
	public bool perm_friend;
	public bool perm_publish;
	/// <summary>
	/// Kept from an earlier login when a picture request returns no texture.
	/// </summary>
	public Texture userPicture;

	private static readonly string[] READ_PERMISSIONS = { "public_profile", "email", Constants.PERM_INVITE };

	private bool m_logging;

	protected FacebookUserManager(){}

	// extraPermission: an extra read permission to ask for, or empty.
	public void ClickOnLogToFacebook(string extraPermission)
	{
		// A copy, so the static array never grows; an extra permission already in the list is not
		// added twice.
		List<string> permissions = new List<string>(READ_PERMISSIONS);
		if (!string.IsNullOrEmpty(extraPermission) && !permissions.Contains(extraPermission))
			permissions.Add(extraPermission);

		// Set before the request so OnLoginResult can tell whether the login is still wanted.
		m_logging = true;
		// An explicit login synchronises again, even if this session already did.
		Singleton<SynchronisationManager>.Instance.DataSynchronized = false;
		if (FB.IsInitialized)
			FB.LogInWithReadPermissions(permissions, OnLoginResult);
		else
			FB.Init(delegate { FB.LogInWithReadPermissions(permissions, OnLoginResult); });
	}

	private void OnLoginResult(ILoginResult result)
	{
		// CancelLogging cleared the flag: a login Facebook completed anyway is logged out again,
		// and nothing is stored.
		if (!m_logging)
		{
			// Cancelled while Facebook was answering.
			if (FB.IsLoggedIn)
				FB.LogOut();
			return;
		}
		m_logging = false;

		// A failure or cancel is only logged; m_logging is already false, so a new click can
		// retry.
		if (!string.IsNullOrEmpty(result.Error) || result.Cancelled || !FB.IsLoggedIn)
		{
			DebugExt.Log("FB login failed : " + result.Error);
			return;
		}
		OnLoggedIn();
	}

	public void CancelLogging()
	{
		m_logging = false;
	}

	public void OnLoggedIn()
	{
		ReadPermissions();
		// Permissions are read first so perm_friend is current when OnMe chooses its next request.
		FB.API("/me?fields=id,name,first_name,last_name,gender,locale,timezone,third_party_id", HttpMethod.GET, OnMe);
	}

	private void OnMe(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			DebugExt.LogWarning("FB /me error : " + result.Error);
			return;
		}
		Dictionary<string, object> me = result.ResultDictionary as Dictionary<string, object>;

		PlayerDesc pd = new PlayerDesc();
		pd.facebookId = JsonUtil.GetString(me, "id");
		pd.name = JsonUtil.GetString(me, "name");
		pd.first_name = JsonUtil.GetString(me, "first_name");
		pd.last_name = JsonUtil.GetString(me, "last_name");
		pd.gender = JsonUtil.GetString(me, "gender");
		pd.locale = JsonUtil.GetString(me, "locale");
		// A missing locale becomes an empty string rather than null.
		if (pd.locale == null)
			pd.locale = string.Empty;
		pd.timezone = JsonUtil.GetInt(me, "timezone");
		pd.third_party_id = JsonUtil.GetString(me, "third_party_id");
		pd.channelProfile = new PlayerDesc.ChannelProfile();

		PlayerDataController pdc = Singleton<PlayerDataController>.Instance;
		pdc.SetFbData(pd);
		StorePermissions();

		// Either way the chain ends in OnPicture, so a failed /me call is the only step that stops
		// it before saving.
		if (perm_friend)
			FB.API("/me/friends?fields=id,name,first_name,last_name", HttpMethod.GET, OnFriends);
		else
			LoadPicture();
	}

	private void OnFriends(IGraphResult result)
	{
		StoreFriends(result);
		LoadPicture();
	}

	private void LoadPicture()
	{
		FB.API("/me/picture?type=large&width=128&height=128", HttpMethod.GET, OnPicture);
	}

	private void OnPicture(IGraphResult result)
	{
		// Saving, the broadcast and synchronisation still happen when no texture came back.
		if (result.Texture != null)
			userPicture = result.Texture;

		PlayerDataController pdc = Singleton<PlayerDataController>.Instance;
		pdc.SaveData();
		Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>(Constants.FACEBOOK_PLAYER_LOGGED_IN, pdc.Player.name);

		// Runs once per session unless a click reset DataSynchronized, so a later OnLoggedIn
		// without a click does not synchronise again.
		if (!Singleton<SynchronisationManager>.Instance.DataSynchronized)
			Singleton<SynchronisationManager>.Instance.SynchronizeData();
	}

	public void RequestNewReadPermissions(string perm)
	{
		// Asks only for this one permission; the answer refreshes permissions and friends but not
		// the profile or picture.
		FB.LogInWithReadPermissions(new List<string>() { perm }, OnPermissionResult);
	}

	private void OnPermissionResult(ILoginResult result)
	{
		if (!string.IsNullOrEmpty(result.Error) || result.Cancelled || !FB.IsLoggedIn)
		{
			DebugExt.Log("FB permission request failed : " + result.Error);
			return;
		}
		ReadPermissions();
		StorePermissions();
		// Friends go straight to StoreFriends here, with no picture load or save after them.
		if (perm_friend)
			FB.API("/me/friends?fields=id,name,first_name,last_name", HttpMethod.GET, StoreFriends);
	}

	public void RemoveRequest(string id)
	{
		FB.API("/" + id, HttpMethod.DELETE, OnRequestRemoved);
	}

	private void OnRequestRemoved(IGraphResult result)
	{
		DebugExt.Log("FB request removed : " + result.RawResult);
	}

	public void CreateRequest(string[] ids, string message, string data, string title, FacebookDelegate<IAppRequestResult> callback)
	{
		FB.AppRequest(message, ids, null, null, null, data, title, callback);
	}

	private void ReadPermissions()
	{
		List<string> granted = new List<string>(AccessToken.CurrentAccessToken.Permissions);
		perm_friend = granted.Contains(Constants.PERM_INVITE);
		perm_publish = granted.Contains(Constants.PERM_PUBLISH);
	}

	// The granted permissions go to the player's channel, which the server passport carries.
	private void StorePermissions()
	{
		List<PlayerDesc.Permission> permissions = new List<PlayerDesc.Permission>();
		// Every permission on the token is stored with value true; declined ones do not appear.
		foreach (string name in AccessToken.CurrentAccessToken.Permissions)
		{
			PlayerDesc.Permission permission = new PlayerDesc.Permission();
			permission.name = name;
			permission.value = true;
			permissions.Add(permission);
		}
		Singleton<PlayerDataController>.Instance.Player.channelProfile.SetPermissions(permissions);
	}

	private void StoreFriends(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			DebugExt.LogWarning("FB friends error : " + result.Error);
			return;
		}
		List<FriendData> friends = new List<FriendData>();
		// Without a "data" list, an empty friend list is still handed to SetFbFriends.
		List<object> list = JsonUtil.GetList(result.ResultDictionary as Dictionary<string, object>, "data");
		if (list != null)
		{
			foreach (object item in list)
			{
				Dictionary<string, object> jsonFriend = item as Dictionary<string, object>;
				FriendData friend = new FriendData();
				friend.facebookId = JsonUtil.GetString(jsonFriend, "id");
				friend.name = JsonUtil.GetString(jsonFriend, "name");
				friend.firstname = JsonUtil.GetString(jsonFriend, "first_name");
				friend.lastname = JsonUtil.GetString(jsonFriend, "last_name");
				friends.Add(friend);
			}
		}
		Singleton<PlayerDataController>.Instance.SetFbFriends(friends);
	}
}
