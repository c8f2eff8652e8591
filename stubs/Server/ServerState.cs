// Stands in for the game's server (outside code, not available here): the players, their profiles, scores and
// resources, and the requests between them, kept in memory; each call is answered from them in the JSON the game
// reads. A player's friends are the ones its channel lists plus the players that list it. They last while the server
// runs, or are kept in SERVICES_DATA_PATH/server.json, so that a second start (another player's host) finds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

class ServerPlayer {
	public string appId;
	public string uid;
	public Dictionary<string, object> channel = new Dictionary<string, object>();
	public string level = "";
	public long story;
	public Dictionary<string, Dictionary<string, long>> levels = new Dictionary<string, Dictionary<string, long>>();
	public Dictionary<string, Dictionary<string, long>> resources = new Dictionary<string, Dictionary<string, long>>();
	public Dictionary<string, List<object>> accepted = new Dictionary<string, List<object>>();
	public Dictionary<string, List<object>> wallets = new Dictionary<string, List<object>>();
}

class ServerRequest {
	public string token;
	public string name;
	public string fromUid;
	public string toUid;
	public bool back;
	public string date;
	public string state = "pending";
}

class ServerState {
	public List<ServerPlayer> players = new List<ServerPlayer>();
	public List<ServerRequest> requests = new List<ServerRequest>();
	static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

	static string StateFile() {
		string folder = Environment.GetEnvironmentVariable("SERVICES_DATA_PATH");
		return string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, "server.json");
	}

	// The kept state, else an empty one. Channels are read back as the game's JSON parser gives them.
	public static ServerState Load() {
		string file = StateFile();
		if (file == null || !File.Exists(file))
			return new ServerState();
		ServerState state = JsonSerializer.Deserialize<ServerState>(File.ReadAllText(file), Options);
		foreach (ServerPlayer player in state.players)
			player.channel = Parse(JsonSerializer.Serialize(player.channel)) ?? new Dictionary<string, object>();
		return state;
	}

	public void Save() {
		string file = StateFile();
		if (file == null)
			return;
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
		File.WriteAllText(file, JsonSerializer.Serialize(this, Options));
	}

	// The Facebook stand-in's test user (FB_TEST_USER_FILE, else test_user.json beside the assembly), or null.
	public static Dictionary<string, object> TestUser() {
		string path = Environment.GetEnvironmentVariable("FB_TEST_USER_FILE");
		if (string.IsNullOrEmpty(path))
			path = Path.Combine(AppContext.BaseDirectory, "test_user.json");
		if (!File.Exists(path))
			return null;
		return MiniJSON.Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
	}

	// Each friend of user who installed the game is a player listing user as its friend (unless the server has it).
	public void AddFriendsOf(Dictionary<string, object> user) {
		if (user == null || !(user.GetValueOrDefault("friends") is List<object>))
			return;
		Dictionary<string, object> userEntry = Names(user);
		userEntry["uid"] = Text(user, "id");
		foreach (object item in (List<object>)user["friends"]) {
			Dictionary<string, object> friend = item as Dictionary<string, object>;
			if (friend == null || !true.Equals(friend.GetValueOrDefault("installed")) || players.Exists(p => p.uid == Text(friend, "id")))
				continue;
			ServerPlayer player = NewPlayer(Text(friend, "id"), "");
			player.channel = Names(friend);
			player.channel["friends"] = new List<object>() { userEntry };
		}
	}

	public static string Error(string message) {
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["error"] = message;
		return JsonSerializer.Serialize(body);
	}

	static readonly string[] PlayerCalls = { "profile/get", "profile/set", "mail/count", "rank", "recipients",
		"requests/list", "requests/create", "requests/accept", "requests/ignore", "wallet/debug" };

	// null for an unknown call. The server's memory starts empty, so a player it does not know yet is made from the
	// ids the call carries.
	public string Handle(string call, Dictionary<string, string> form) {
		string appId = form.GetValueOrDefault("appId", "");
		string fbId = form.GetValueOrDefault("fbId", "");
		if (call == "auth")
			return Auth(fbId, Parse(form.GetValueOrDefault("passport")));
		if (Array.IndexOf(PlayerCalls, call) < 0)
			return null;
		ServerPlayer player = players.Find(p => p.appId == appId) ?? players.Find(p => p.uid == fbId);
		if (player == null && fbId.Length == 0)
			return Error("unknown player " + appId);
		if (player == null)
			player = NewPlayer(fbId, appId);
		switch (call) {
			case "profile/get":
				return Profile(player);
			case "profile/set":
				return SetProfile(player, Parse(form.GetValueOrDefault("passport")));
			case "mail/count":
				return Data((long)Pending(player).Count);
			case "rank":
				return Rank(player, form.GetValueOrDefault("level", ""));
			case "recipients":
				return Recipients(player, int.Parse(form.GetValueOrDefault("count", "0")));
			case "requests/list":
				List<object> list = new List<object>();
				foreach (ServerRequest request in Pending(player))
					list.Add(RequestEntry(request));
				return Data(list);
			case "requests/create":
				return CreateRequests(player, form);
			case "requests/accept":
				return Close(player, form.GetValueOrDefault("token"), true);
			case "requests/ignore":
				return Close(player, form.GetValueOrDefault("token"), false);
			default:
				List<object> offers;
				if (!player.wallets.TryGetValue("offer", out offers))
					player.wallets["offer"] = offers = new List<object>();
				offers.Add(Reward("currency", "hardcurrency"));
				return Data("ok");
		}
	}

	// The player with this Facebook id, made on its first sign-in; its channel is the one sent.
	string Auth(string fbId, Dictionary<string, object> passport) {
		if (string.IsNullOrEmpty(fbId))
			return Error("no facebook id");
		ServerPlayer player = players.Find(p => p.uid == fbId) ?? NewPlayer(fbId, "");
		MergeChannel(player, passport);
		return Profile(player);
	}

	// Scores, story and resources keep the higher of the stored and sent values, as the game's own merge does.
	string SetProfile(ServerPlayer player, Dictionary<string, object> passport) {
		if (passport == null)
			return Error("bad passport");
		MergeChannel(player, passport);
		Dictionary<string, object> data = Dict(Dict(passport, "profile"), "data");
		if (data != null) {
			player.level = Text(data, "level");
			player.story = Math.Max(player.story, Number(data, "story"));
			Dictionary<string, object> levels = Dict(data, "levels") ?? new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> level in levels) {
				Dictionary<string, long> stored = Entry(player.levels, level.Key);
				foreach (string key in new string[] { "highscore", "nbFail", "stars" })
					stored[key] = Math.Max(stored.GetValueOrDefault(key), Number(level.Value as Dictionary<string, object>, key));
			}
		}
		Dictionary<string, object> resources = Dict(passport, "resources") ?? new Dictionary<string, object>();
		foreach (KeyValuePair<string, object> type in resources) {
			Dictionary<string, long> stored = Entry(player.resources, type.Key);
			foreach (KeyValuePair<string, object> value in (Dictionary<string, object>)type.Value)
				stored[value.Key] = Math.Max(stored.GetValueOrDefault(value.Key), Number(value.Value as Dictionary<string, object>, "quantity"));
		}
		return Data("ok");
	}

	// The wallets go out once.
	string Profile(ServerPlayer player) {
		Dictionary<string, object> data = new Dictionary<string, object>();
		Dictionary<string, object> profile = Names(player.channel);
		profile["id"] = player.appId;
		profile["uid"] = player.uid;
		profile["picture"] = "";
		profile["pic_square"] = "";
		profile["pic_large"] = "";
		string locale = Text(player.channel, "locale");
		profile["gender"] = Text(player.channel, "gender");
		profile["locale"] = locale;
		profile["country"] = locale.IndexOf('_') > 0 ? locale.Substring(locale.IndexOf('_') + 1) : "";
		profile["is_fan"] = 0L;
		Dictionary<string, object> levels = new Dictionary<string, object>();
		foreach (KeyValuePair<string, Dictionary<string, long>> level in player.levels)
			levels[level.Key] = level.Value;
		Dictionary<string, object> progress = new Dictionary<string, object>();
		progress["level"] = player.level;
		progress["story"] = player.story;
		progress["levels"] = levels;
		profile["data"] = progress;
		data["profile"] = profile;

		Dictionary<string, object> channel = new Dictionary<string, object>();
		List<object> friends = new List<object>();
		foreach (string uid in Friends(player))
			friends.Add(FriendEntry(player, uid));
		channel["uid"] = player.uid;
		channel["friends"] = friends;
		channel["permissions"] = Dict(player.channel, "permissions") ?? new Dictionary<string, object>();
		data["channel"] = channel;

		Dictionary<string, object> resources = new Dictionary<string, object>();
		foreach (KeyValuePair<string, Dictionary<string, long>> type in player.resources) {
			Dictionary<string, object> values = new Dictionary<string, object>();
			foreach (KeyValuePair<string, long> value in type.Value) {
				Dictionary<string, object> quantity = new Dictionary<string, object>();
				quantity["quantity"] = value.Value;
				values[value.Key] = quantity;
			}
			resources[type.Key] = values;
		}
		data["resources"] = resources;

		Dictionary<string, object> requestsAccepted = new Dictionary<string, object>();
		requestsAccepted["accepted"] = new Dictionary<string, List<object>>(player.accepted);
		data["requests"] = requestsAccepted;
		data["wallets"] = new Dictionary<string, List<object>>(player.wallets);
		player.wallets.Clear();
		return Data(data);
	}

	// The friends who play, best score on the level first (0 when not played).
	string Rank(ServerPlayer player, string level) {
		List<Dictionary<string, object>> ranking = new List<Dictionary<string, object>>();
		foreach (string uid in Friends(player)) {
			ServerPlayer friend = players.Find(p => p.uid == uid);
			if (friend == null)
				continue;
			Dictionary<string, object> entry = FriendEntry(player, uid);
			entry["value"] = friend.levels.ContainsKey(level) ? friend.levels[level].GetValueOrDefault("highscore") : 0L;
			ranking.Add(entry);
		}
		ranking.Sort((a, b) => ((long)b["value"]).CompareTo((long)a["value"]));
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["level"] = level;
		data["ranking"] = new List<object>(ranking);
		return Data(data);
	}

	string Recipients(ServerPlayer player, int count) {
		List<object> list = new List<object>();
		foreach (string uid in Friends(player)) {
			if (list.Count >= count)
				break;
			Dictionary<string, object> entry = FriendEntry(player, uid);
			entry["type"] = "friend";
			list.Add(entry);
		}
		return Data(list);
	}

	// One request per recipient; its token is the Facebook request id for that recipient (<request>_<user>).
	string CreateRequests(ServerPlayer player, Dictionary<string, string> form) {
		int count = 0;
		foreach (string to in form.GetValueOrDefault("to", "").Split(',')) {
			if (to.Length == 0)
				continue;
			ServerRequest request = new ServerRequest();
			request.token = form.GetValueOrDefault("requestId") + "_" + to;
			request.name = form.GetValueOrDefault("name", "");
			request.fromUid = player.uid;
			request.toUid = to;
			request.back = form.GetValueOrDefault("back") == "1";
			request.date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			requests.RemoveAll(r => r.token == request.token);
			requests.Add(request);
			count++;
		}
		return Data((long)count);
	}

	// An accepted help request counts the helper as a friend for the sender's chapter.
	string Close(ServerPlayer player, string token, bool accept) {
		ServerRequest request = Pending(player).Find(r => r.token == token);
		if (request == null)
			return Error("unknown request " + token);
		request.state = accept ? "accepted" : "ignored";
		ServerPlayer sender = players.Find(p => p.uid == request.fromUid);
		if (accept && sender != null && request.name.StartsWith("FRIEND_")) {
			if (!sender.accepted.ContainsKey(request.name))
				sender.accepted[request.name] = new List<object>();
			sender.accepted[request.name].Add(player.uid);
			Dictionary<string, long> friends = Entry(sender.resources, "friend");
			string chapter = request.name.Substring("FRIEND_".Length).ToLowerInvariant();
			friends[chapter] = friends.GetValueOrDefault(chapter) + 1;
		}
		return Data(request.state);
	}

	Dictionary<string, object> RequestEntry(ServerRequest request) {
		ServerPlayer sender = players.Find(p => p.uid == request.fromUid);
		Dictionary<string, object> from = new Dictionary<string, object>();
		from["id"] = request.fromUid;
		from["name"] = sender != null ? Text(sender.channel, "name") : "";
		from["picture"] = "";
		List<object> rewards = new List<object>();
		string type = request.name;
		if (request.name == "GIFT") {
			rewards.Add(Reward("energy", "energy"));
		} else if (request.name.StartsWith("FRIEND_")) {
			type = "HELP";
			rewards.Add(Reward("friend", request.name.Substring("FRIEND_".Length).ToLowerInvariant()));
		}
		Dictionary<string, object> entry = new Dictionary<string, object>();
		entry["token"] = request.token;
		entry["type"] = type;
		entry["request"] = request.name;
		entry["from"] = from;
		entry["back"] = request.back ? 1L : 0L;
		entry["creation_date"] = request.date;
		entry["expired"] = false;
		entry["rewards"] = rewards;
		return entry;
	}

	Dictionary<string, object> FriendEntry(ServerPlayer player, string uid) {
		ServerPlayer friend = players.Find(p => p.uid == uid);
		Dictionary<string, object> names = null;
		if (friend != null) {
			names = friend.channel;
		} else {
			foreach (object item in List(player.channel, "friends")) {
				Dictionary<string, object> listed = item as Dictionary<string, object>;
				if (listed != null && Text(listed, "uid") == uid)
					names = listed;
			}
		}
		Dictionary<string, object> entry = Names(names);
		entry["id"] = friend != null ? friend.appId : "";
		entry["uid"] = uid;
		entry["pic_square"] = "";
		entry["pic_large"] = "";
		entry["story"] = friend != null ? friend.story : 0L;
		return entry;
	}

	List<string> Friends(ServerPlayer player) {
		List<string> uids = new List<string>();
		foreach (object item in List(player.channel, "friends"))
			uids.Add(Text(item as Dictionary<string, object>, "uid"));
		foreach (ServerPlayer other in players) {
			foreach (object item in List(other.channel, "friends")) {
				if (Text(item as Dictionary<string, object>, "uid") == player.uid)
					uids.Add(other.uid);
			}
		}
		List<string> friends = new List<string>();
		foreach (string uid in uids) {
			if (uid != "" && uid != player.uid && !friends.Contains(uid))
				friends.Add(uid);
		}
		return friends;
	}

	List<ServerRequest> Pending(ServerPlayer player) {
		return requests.FindAll(r => r.toUid == player.uid && r.state == "pending");
	}

	// appId: the one the game already holds, else the next free number.
	ServerPlayer NewPlayer(string uid, string appId) {
		int next = players.Count + 1;
		while (appId.Length == 0 || players.Exists(p => p.appId == appId))
			appId = (next++).ToString();
		ServerPlayer player = new ServerPlayer();
		player.appId = appId;
		player.uid = uid;
		players.Add(player);
		return player;
	}

	static void MergeChannel(ServerPlayer player, Dictionary<string, object> passport) {
		Dictionary<string, object> channel = Dict(passport, "channel");
		if (channel != null)
			player.channel = channel;
	}

	static Dictionary<string, object> Reward(string type, string value) {
		Dictionary<string, object> reward = new Dictionary<string, object>();
		reward["type"] = type;
		reward["values"] = value;
		reward["quantity"] = 1L;
		return reward;
	}

	static Dictionary<string, object> Names(Dictionary<string, object> source) {
		Dictionary<string, object> names = new Dictionary<string, object>();
		foreach (string key in new string[] { "name", "first_name", "last_name" })
			names[key] = Text(source, key);
		return names;
	}

	static Dictionary<string, long> Entry(Dictionary<string, Dictionary<string, long>> table, string key) {
		if (!table.ContainsKey(key))
			table[key] = new Dictionary<string, long>();
		return table[key];
	}

	static string Data(object value) {
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["data"] = value;
		return JsonSerializer.Serialize(body);
	}

	static Dictionary<string, object> Parse(string json) {
		return string.IsNullOrEmpty(json) ? null : MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
	}

	static Dictionary<string, object> Dict(Dictionary<string, object> dict, string key) {
		return dict == null ? null : dict.GetValueOrDefault(key) as Dictionary<string, object>;
	}

	static List<object> List(Dictionary<string, object> dict, string key) {
		List<object> list = dict == null ? null : dict.GetValueOrDefault(key) as List<object>;
		return list ?? new List<object>();
	}

	static string Text(Dictionary<string, object> dict, string key) {
		object value = dict == null ? null : dict.GetValueOrDefault(key);
		return value == null ? "" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	// Numbers come as JSON numbers or as strings (WSAuth quotes them).
	static long Number(Dictionary<string, object> dict, string key) {
		long value;
		long.TryParse(Text(dict, key), out value);
		return value;
	}
}
