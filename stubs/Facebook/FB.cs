// Stand-in for the Facebook SDK's FB class (outside code, not available here): signs in a local test user read from
// a JSON file (FB_TEST_USER_FILE, else test_user.json beside the assembly) and answers at once from that user.
// What Facebook itself keeps (the app requests and their recipients, each user's granted permissions and posted
// actions) lasts one start, or is kept in SERVICES_DATA_PATH/facebook.json so that a second start (another player)
// finds it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity {
	public static partial class FB {
		static Dictionary<string, object> s_user;
		static HideUnityDelegate s_onHideUnity;
		static int s_callbackCount;
		static Store s_store = new Store();
		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

		class Store {
			public long ids;
			// request id -> recipients still holding it
			public Dictionary<string, List<string>> requests = new Dictionary<string, List<string>>();
			// user id -> permissions granted
			public Dictionary<string, List<string>> grants = new Dictionary<string, List<string>>();
			// id, from, action and the posted fields
			public List<Dictionary<string, string>> posts = new List<Dictionary<string, string>>();
		}

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		/// <summary>
		/// Calls onInitComplete before Init returns, while the SDK calls it only once its platform
		/// layer has finished initialising.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null) {
			IsInitialized = true;
			s_onHideUnity = onHideUnity;
			Debug.Log("FB: initialised");
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			LogIn(permissions, callback);
		}

		public static void LogOut() {
			Debug.Log("FB: logged out");
			AccessToken.CurrentAccessToken = null;
			s_user = null;
		}

		/// <summary>
		/// No request dialog opens: the recipients are the given ids or the test user's friends
		/// matching the first string filter, so the player never picks them.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) {
			AppRequestResult result;
			if (!IsLoggedIn) {
				result = new AppRequestResult(Container(ErrorBody("not logged in")));
			} else {
				List<string> ids = to != null ? new List<string>(to) : FriendIds(FirstFilter(filters));
				if (excludeIds != null)
					ids.RemoveAll(new List<string>(excludeIds).Contains);
				if (maxRecipients.HasValue && ids.Count > maxRecipients.Value)
					ids = ids.GetRange(0, Math.Max(0, maxRecipients.Value));
				Dictionary<string, object> body = new Dictionary<string, object>();
				if (ids.Count == 0) {
					body["cancelled"] = true;
				} else {
					string requestId = NewId();
					s_store.requests[requestId] = ids;
					Save();
					body["request"] = requestId;
					body["to"] = new List<object>(ids);
				}
				// onHideUnity gets false and then true at once, with no dialog between them.
				HideUnity(false);
				HideUnity(true);
				result = new AppRequestResult(Container(body));
				Debug.Log("FB: app request '" + title + "' (" + message + ", data '" + data + "') to [" + string.Join(",", ids) + "]");
			}
			if (callback != null)
				callback(result);
		}

		/// <summary>
		/// Always answers with an empty url, target_url and ref and no extras, whatever link
		/// launched the app; the SDK reports that deep link.
		/// </summary>
		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) {
			Dictionary<string, object> body = new Dictionary<string, object>();
			body["url"] = string.Empty;
			body["target_url"] = string.Empty;
			body["ref"] = string.Empty;
			body["extras"] = new Dictionary<string, object>();
			if (callback != null)
				callback(new AppLinkResult(Container(body)));
		}

		/// <summary>
		/// No login dialog opens: the user comes from the test user file and every requested
		/// permission is granted and kept for that user, while the SDK lets the player cancel or
		/// decline permissions.
		/// </summary>
		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			string error;
			Dictionary<string, object> user = LoadTestUser(out error);
			LoginResult result;
			if (user == null) {
				Debug.LogWarning("FB: login failed: " + error);
				result = new LoginResult(Container(ErrorBody(error)), null);
			} else {
				string userId = (string)user["id"];
				Load();
				List<string> granted;
				if (!s_store.grants.TryGetValue(userId, out granted))
					s_store.grants[userId] = granted = new List<string>();
				if (permissions != null) {
					foreach (string permission in permissions) {
						if (!granted.Contains(permission))
							granted.Add(permission);
					}
				}
				HideUnity(false);
				AccessToken token = new AccessToken("standin-token-" + NewId(), userId, DateTime.UtcNow.AddDays(60), new List<string>(granted).AsReadOnly());
				Save();
				AccessToken.CurrentAccessToken = token;
				s_user = user;
				HideUnity(true);
				Dictionary<string, object> body = new Dictionary<string, object>();
				body["user_id"] = userId;
				body["access_token"] = token.TokenString;
				body["permissions"] = new List<object>(granted);
				body["expiration_timestamp"] = new DateTimeOffset(token.ExpirationTime).ToUnixTimeSeconds();
				result = new LoginResult(Container(body), token);
				Debug.Log("FB: logged in " + userId + " with [" + string.Join(",", granted) + "]");
			}
			if (callback != null)
				callback(result);
		}

		static Dictionary<string, object> LoadTestUser(out string error) {
			string path = Environment.GetEnvironmentVariable("FB_TEST_USER_FILE");
			if (string.IsNullOrEmpty(path))
				path = Path.Combine(AppContext.BaseDirectory, "test_user.json");
			error = null;
			if (!File.Exists(path)) {
				error = "test user file not found: " + path;
				return null;
			}
			Dictionary<string, object> user = MiniJSON.Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
			object id;
			if (user == null || !user.TryGetValue("id", out id) || !(id is string)) {
				error = "test user file has no user id: " + path;
				return null;
			}
			return user;
		}

		static List<Dictionary<string, object>> Friends() {
			List<Dictionary<string, object>> friends = new List<Dictionary<string, object>>();
			object list;
			if (s_user != null && s_user.TryGetValue("friends", out list) && list is List<object>) {
				foreach (object friend in (List<object>)list) {
					if (friend is Dictionary<string, object>)
						friends.Add((Dictionary<string, object>)friend);
				}
			}
			return friends;
		}

		static string FirstFilter(IEnumerable<object> filters) {
			if (filters != null) {
				foreach (object filter in filters) {
					if (filter is string)
						return (string)filter;
				}
			}
			return null;
		}

		// "app_users" keeps the friends who installed the game, "app_non_users" the others.
		static List<string> FriendIds(string filter) {
			List<string> ids = new List<string>();
			foreach (Dictionary<string, object> friend in Friends()) {
				object installed;
				bool hasGame = friend.TryGetValue("installed", out installed) && true.Equals(installed);
				if ((filter == "app_users" && !hasGame) || (filter == "app_non_users" && hasGame))
					continue;
				object id;
				if (friend.TryGetValue("id", out id) && id is string)
					ids.Add((string)id);
			}
			return ids;
		}

		static void HideUnity(bool isUnityShown) {
			if (s_onHideUnity != null)
				s_onHideUnity(isUnityShown);
		}

		static string NewId() {
			return (700000000000000L + (++s_store.ids)).ToString();
		}

		static string StoreFile() {
			string folder = Environment.GetEnvironmentVariable("SERVICES_DATA_PATH");
			return string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, "facebook.json");
		}

		static void Load() {
			string file = StoreFile();
			if (file != null && File.Exists(file))
				s_store = JsonSerializer.Deserialize<Store>(File.ReadAllText(file), s_options);
		}

		static void Save() {
			string file = StoreFile();
			if (file == null)
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllText(file, JsonSerializer.Serialize(s_store, s_options));
		}

		static Dictionary<string, object> ErrorBody(string error) {
			Dictionary<string, object> body = new Dictionary<string, object>();
			body["error"] = error;
			return body;
		}

		static ResultContainer Container(Dictionary<string, object> body) {
			body["callback_id"] = (++s_callbackCount).ToString();
			return new ResultContainer(JsonSerializer.Serialize(body));
		}
	}
}
