// Stand-in for the Facebook SDK's FB.API (outside code, not available here): answers Graph calls from the signed-in
// test user: /me, /me/friends, /<id>/picture, Open Graph action posts (kept: GET /me/<namespace>:<action> lists
// them) and deletion of the requests AppRequest made.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
	public static partial class FB {
		/// <summary>
		/// Unlike the Facebook SDK, which sends the query to the Graph API over the network and
		/// runs the callback when the reply arrives, this answers from the local test data and runs
		/// the callback before returning.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) {
			GraphResult result = Graph(query ?? string.Empty, method, formData);
			Debug.Log("FB: API " + method + " " + query + (result.Error != null ? " failed: " + result.Error : ""));
			if (callback != null)
				callback(result);
		}

		static GraphResult Graph(string query, HttpMethod method, IDictionary<string, string> formData) {
			if (!IsLoggedIn)
				return Answer(ErrorBody("not logged in"));
			string path = query;
			Dictionary<string, string> args = new Dictionary<string, string>();
			int mark = query.IndexOf('?');
			if (mark >= 0) {
				path = query.Substring(0, mark);
				foreach (string pair in query.Substring(mark + 1).Split('&')) {
					int eq = pair.IndexOf('=');
					if (eq > 0)
						args[pair.Substring(0, eq)] = System.Uri.UnescapeDataString(pair.Substring(eq + 1));
				}
			}
			string userId = AccessToken.CurrentAccessToken.UserId;
			string[] parts = path.Trim('/').Split('/');
			string node = parts[0] == "me" ? userId : parts[0];
			if (method == HttpMethod.GET && parts.Length == 1 && node == userId)
				return Answer(Fields(s_user, args));
			if (method == HttpMethod.GET && parts.Length == 2 && parts[1] == "friends" && node == userId)
				return Answer(FriendsBody(args));
			if (method == HttpMethod.GET && parts.Length == 2 && parts[1] == "picture" && IsKnown(node))
				return Picture(node, args);
			if (method == HttpMethod.POST && parts.Length == 2 && node == userId && parts[1].IndexOf(':') > 0 && !parts[1].EndsWith(":"))
				return PostAction(parts[1], formData);
			if (method == HttpMethod.GET && parts.Length == 2 && node == userId && parts[1].IndexOf(':') > 0) {
				List<object> posted = new List<object>(s_store.posts.FindAll(p => p["from"] == userId && p["action"] == parts[1]));
				Dictionary<string, object> list = new Dictionary<string, object>();
				list["data"] = posted;
				return Answer(list);
			}
			if (method == HttpMethod.DELETE && parts.Length == 1 && DeleteRequest(parts[0])) {
				Dictionary<string, object> body = new Dictionary<string, object>();
				body["success"] = true;
				return Answer(body);
			}
			// Any other path or method gets an error body here, whereas Facebook's Graph API
			// serves many more calls.
			return Answer(ErrorBody("unsupported graph call: " + method + " " + query));
		}

		// With a "fields" argument only those fields (and the id) are given; without one, every plain field.
		static Dictionary<string, object> Fields(Dictionary<string, object> source, Dictionary<string, string> args) {
			Dictionary<string, object> body = new Dictionary<string, object>();
			string fields;
			if (!args.TryGetValue("fields", out fields)) {
				foreach (KeyValuePair<string, object> entry in source) {
					if (!(entry.Value is List<object>) && !(entry.Value is Dictionary<string, object>))
						body[entry.Key] = entry.Value;
				}
				return body;
			}
			body["id"] = source["id"];
			foreach (string field in fields.Split(',')) {
				string name = field.Trim();
				int cut = name.IndexOfAny(new char[] { '.', '{', '(' });
				if (cut >= 0)
					name = name.Substring(0, cut);
				object value;
				if (name != "friends" && source.TryGetValue(name, out value))
					body[name] = value;
			}
			return body;
		}

		// Friends are listed only once user_friends is granted, as on Facebook.
		static Dictionary<string, object> FriendsBody(Dictionary<string, string> args) {
			List<Dictionary<string, object>> friends = HasPermission("user_friends") ? Friends() : new List<Dictionary<string, object>>();
			List<object> data = new List<object>();
			string limitText;
			int limit;
			if (!args.TryGetValue("limit", out limitText) || !int.TryParse(limitText, out limit))
				limit = int.MaxValue;
			foreach (Dictionary<string, object> friend in friends) {
				if (data.Count >= limit)
					break;
				data.Add(Fields(friend, args));
			}
			Dictionary<string, object> summary = new Dictionary<string, object>();
			summary["total_count"] = (long)friends.Count;
			Dictionary<string, object> body = new Dictionary<string, object>();
			body["data"] = data;
			body["summary"] = summary;
			return body;
		}

		static GraphResult Picture(string node, Dictionary<string, string> args) {
			string text;
			int width, height;
			if (!args.TryGetValue("width", out text) || !int.TryParse(text, out width) || width <= 0)
				width = 50;
			if (!args.TryGetValue("height", out text) || !int.TryParse(text, out height) || height <= 0)
				height = width;
			Dictionary<string, object> body = new Dictionary<string, object>();
			body["id"] = node;
			body["width"] = (long)width;
			body["height"] = (long)height;
			// The texture is a new blank one of the asked size, not the user's picture that
			// Facebook returns.
			return new GraphResult(Container(body), new Texture2D(width, height));
		}

		static GraphResult PostAction(string action, IDictionary<string, string> formData) {
			if (!HasPermission("publish_actions"))
				return Answer(ErrorBody("(#200) Requires extended permission: publish_actions"));
			string id = NewId();
			Dictionary<string, string> post = formData != null ? new Dictionary<string, string>(formData) : new Dictionary<string, string>();
			post["id"] = id;
			post["from"] = AccessToken.CurrentAccessToken.UserId;
			post["action"] = action;
			s_store.posts.Add(post);
			Save();
			Debug.Log("FB: posted " + action + " " + id + (formData != null ? " " + string.Join(",", formData) : ""));
			Dictionary<string, object> body = new Dictionary<string, object>();
			body["id"] = id;
			return Answer(body);
		}

		// A request is deleted whole ("<request id>") or for one recipient ("<request id>_<user id>").
		static bool DeleteRequest(string id) {
			int cut = id.IndexOf('_');
			List<string> recipients;
			if (s_store.requests.Remove(id)) {
			} else if (cut <= 0 || !s_store.requests.TryGetValue(id.Substring(0, cut), out recipients) || !recipients.Remove(id.Substring(cut + 1))) {
				return false;
			} else if (recipients.Count == 0) {
				s_store.requests.Remove(id.Substring(0, cut));
			}
			Save();
			return true;
		}

		static bool IsKnown(string id) {
			if (id == AccessToken.CurrentAccessToken.UserId)
				return true;
			foreach (Dictionary<string, object> friend in Friends()) {
				object friendId;
				if (friend.TryGetValue("id", out friendId) && id.Equals(friendId))
					return true;
			}
			return false;
		}

		static bool HasPermission(string permission) {
			return new List<string>(AccessToken.CurrentAccessToken.Permissions).Contains(permission);
		}

		static GraphResult Answer(Dictionary<string, object> body) {
			return new GraphResult(Container(body), null);
		}
	}
}
