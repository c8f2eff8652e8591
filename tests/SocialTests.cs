/*
 * Runs sign-in, server sync, profile merging, friend requests and the mailbox, the intro
 * leaderboard and Open Graph posts, each test writing the service state files first and then
 * driving the game through taps. The constructor points SERVICES_DATA_PATH at this instance's own
 * folder, Server and Player write server.json into it, and some tests also write facebook.json
 * there. FB_TEST_USER_FILE picks which user signs in, and Dispose clears both variables. Call and
 * Posts turn callback APIs into return values so the tests can assert on what the server and
 * Facebook hold.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// Facebook, the game server and friends, each started as the host starts the game and acted
// through taps, and the rules they rest on. Sam is the Facebook stand-in's test user; Alice (friend_user.json) is his
// friend on another device: both stand-ins keep their state in this test's own SERVICES_DATA_PATH folder.
public class SocialTests : IDisposable {
	/// <summary>
	/// Three uids used across server.json, facebook.json and the assertions; Player lists SAM as
	/// the only friend of every player it builds.
	/// </summary>
	const string SAM = "100000000000101", ALICE = "100000000000102", CAROL = "100000000000103";
	static PlayerDataController Pdc { get { return Singleton<PlayerDataController>.Instance; } }
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own empty folder for the
	/// server and Facebook files.
	/// </summary>
	readonly string services = Harness.NewFolder();

	/// <summary>
	/// Set in the constructor, so it is in place before any test body starts the game.
	/// </summary>
	public SocialTests() {
		Environment.SetEnvironmentVariable("SERVICES_DATA_PATH", services);
	}

	/// <summary>
	/// Both variables are cleared so a folder or user file set by one test does not carry into the
	/// next test run in this process.
	/// </summary>
	public void Dispose() {
		Environment.SetEnvironmentVariable("SERVICES_DATA_PATH", null);
		Environment.SetEnvironmentVariable("FB_TEST_USER_FILE", null);
	}

	// What the server keeps: Alice and Carol play and list Sam as a friend; each played level is "id:highscore:stars".
	void Server(string sam, string alice, string requests = "") {
		// Players get appIds 1 (ALICE), 2 (CAROL) and 3 (SAM), which is why the tests expect AppId
		// "3" after SAM signs in and fetch ALICE's mail with "1". requests is inserted raw: it
		// must be comma-joined JSON objects, and "" gives an empty array.
		File.WriteAllText(Path.Combine(services, "server.json"), "{\"players\":[" + Player("1", ALICE, "Alice Sample", alice) + ","
			+ Player("2", CAROL, "Carol Tester", "") + "," + Player("3", SAM, "Sam Tester", sam) + "],\"requests\":[" + requests + "]}");
	}

	/// <summary>
	/// Names and level ids are pasted into the JSON unescaped; first_name is the text before the
	/// first space.
	/// </summary>
	static string Player(string appId, string uid, string name, string levels) {
		string played = "", unlocked = "";
		// RemoveEmptyEntries makes "" yield no levels. For example, "chap1_ho1:30000:3" adds
		// "chap1_ho1":{"highscore":30000,"stars":3} to levels and "chap1_ho1":1 to the level
		// resources; chapter chap1 is always unlocked.
		foreach (string level in levels.Split(',', StringSplitOptions.RemoveEmptyEntries)) {
			string[] v = level.Split(':');
			played += (played.Length > 0 ? "," : "") + "\"" + v[0] + "\":{\"highscore\":" + v[1] + ",\"stars\":" + v[2] + "}";
			unlocked += (unlocked.Length > 0 ? "," : "") + "\"" + v[0] + "\":1";
		}
		return "{\"appId\":\"" + appId + "\",\"uid\":\"" + uid + "\",\"channel\":{\"name\":\"" + name + "\",\"first_name\":\"" + name.Split(' ')[0]
			+ "\",\"friends\":[{\"uid\":\"" + SAM + "\"}]},\"levels\":{" + played + "},\"resources\":{\"chapter\":{\"chap1\":1},\"level\":{" + unlocked + "}}}";
	}

	/// <summary>
	/// Six chapter-1 levels worth 3+1+1+0+0+0 = 5 stars in all; the tests that use it expect SAM to
	/// be at the chapter barrier.
	/// </summary>
	const string BARRIER = "chap1_ho1:30000:3,chap1_vrac1:10000:1,chap1_mutli1:10000:1,chap1_diff1:5000:0,chap1_ho2:5000:0,chap1_ho3:5000:0";

	/// <summary>
	/// The cast assumes facebook.json holds a top-level object; the tests read its "requests" map
	/// from here.
	/// </summary>
	Dictionary<string, object> Facebook() {
		return (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(services, "facebook.json")));
	}

	// Signs in from the menu; the profile is synchronised with the server.
	static void SignIn() {
		Assert.True(Scenes.Click("btn_connect"));
		EngineHost.Wait(1f);
		// The sync with the server must have finished within the one-second wait, or this title
		// check fails.
		Assert.Equal("Progress saved", Harness.Text("popup_synchro/title"));
		Assert.True(Scenes.Click("popup_synchro/btn_ok"));
	}

	static void OpenMap() {
		Assert.True(Scenes.Click("btn_play"));
		EngineHost.Wait(5f);
		Assert.Equal("levelSelection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	// As the game scene ends a won level: its rewards, then the score.
	static void Win(int index, int score) {
		// Takes the level by its index in the first chapter, so index 3 is that chapter's fourth
		// level. Unlike a star-based win, only rewardsWin is granted before the score is saved.
		LevelDesc level = Singleton<MapDataController>.Instance.map.chapters[0].levels[index];
		Pdc.AddResource(level.rewardsWin);
		Pdc.SaveScore(level, true, score);
	}

	/// <summary>
	/// The delegate captures the answer, and the 0.1 s wait lets an asynchronous reply arrive; if
	/// none has arrived, null is returned.
	/// </summary>
	static string Call(Action<ServerLink.SetAnswer> call) {
		string answer = null;
		call(delegate(string text) { answer = text; });
		EngineHost.Wait(0.1f);
		return answer;
	}

	/// <summary>
	/// posts is read right after FB.API returns, so it stays null unless the callback has already
	/// run by then.
	/// </summary>
	static IList<object> Posts(string action) {
		IList<object> posts = null;
		FB.API("/me/vtfgame:" + action, HttpMethod.GET, delegate(IGraphResult r) { posts = (IList<object>)r.ResultDictionary["data"]; });
		return posts;
	}

	[Fact]
	public void ConnectSyncsWithTheServerWhoseBetterScoreWinsThenLogOutAndBackInAndOfflineShowsTheError() {
		// The server holds 30000 on chap1_ho1 and the local save holds 15000 and 12000, so after
		// sync the higher value of each level is expected: 30000 and 12000.
		Server("chap1_ho1:30000:3", "");
		Harness.StartGame();
		Win(0, 15000);
		Win(1, 12000);
		SignIn();
		Assert.Equal("Log out", Harness.Text("btn_connect/label"));
		Assert.Equal("Sam", Harness.Text("username"));
		Assert.Equal("3", Pdc.AppId);
		Assert.Equal(4, Pdc.Player.channelProfile.GetFriends().Count);
		Assert.Equal(30000, Pdc.GetLevelHighScore("chap1_ho1"));
		Assert.Equal(12000, Pdc.GetLevelHighScore("chap1_vrac1"));
		// The server holds the merged progress.
		PlayerDesc remote = Pdc.GetPlayerDescFromServerProfile(Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.GetProfile("3", ok, null); }));
		Assert.Equal(12000, remote.levels.Find(l => l.levelName == "chap1_vrac1").highscore);
		Assert.Contains(remote.channelProfile.GetFriends(), f => f.facebookId == ALICE);

		// A second tap on the same button logs out; the label goes back to the localized connect
		// text.
		Assert.True(Scenes.Click("btn_connect"));
		EngineHost.Wait(0.5f);
		Assert.False(FB.IsLoggedIn);
		Assert.Equal(Localization.Get("MOBILE_COMMON_CONNECTION"), Harness.Text("btn_connect/label"));
		Assert.Equal("", Harness.Text("username"));
		Assert.True(Scenes.Click("btn_connect"));
		EngineHost.Wait(1f);
		Assert.Equal("Log out", Harness.Text("btn_connect/label"));

		// The last argument starts the game without a connection, as the error popup asserted
		// below shows.
		Harness.StartGame(null, null, "English", true);
		Assert.True(Scenes.Click("btn_connect"));
		Assert.Equal("No internet connection", Harness.Text("popup_error_connection/desc"));
		Assert.False(FB.IsLoggedIn);
	}

	[Fact]
	public void NamesWithQuotesAndABackslashSyncAsWritten() {
		string user = Path.Combine(services, "user.json");
		// The copy changes two names so that, once unescaped, they contain quotes and one of them
		// ends in a backslash. FB_TEST_USER_FILE then points the sign-in at this copy.
		File.WriteAllText(user, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "test_user.json"))
			.Replace("\"Sam Tester\"", "\"Sam \\\"Q\\\" Tester\"").Replace("\"Hugo Bernard\"", "\"Hugo \\\"H\\\" Bernard\\\\\""));
		Environment.SetEnvironmentVariable("FB_TEST_USER_FILE", user);
		Harness.StartGame();
		SignIn();
		Dictionary<string, object> data = JsonUtil.GetDictionary((Dictionary<string, object>)MiniJSON.Json.Deserialize(
			Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.GetProfile(Pdc.AppId, ok, null); })), "data");
		// The profile read back from the server must match the unescaped name character for
		// character.
		Assert.Equal("Sam \"Q\" Tester", JsonUtil.GetString(JsonUtil.GetDictionary(data, "profile"), "name"));
		Assert.Equal("Hugo \"H\" Bernard\\", JsonUtil.GetString((Dictionary<string, object>)JsonUtil.GetList(JsonUtil.GetDictionary(data, "channel"), "friends")[2], "name"));
	}

	[Fact]
	public void ASyncWithoutTheServerShowsTheErrorAndSignsOut() {
		Harness.StartGame();
		// Stopping the server before connecting makes the sync fail: the error title shows,
		// Facebook is logged out and no AppId is kept.
		GameServer.Stop();
		Assert.True(Scenes.Click("btn_connect"));
		EngineHost.Wait(1f);
		Assert.Equal("Saving failed", Harness.Text("popup_synchro/title"));
		Assert.False(FB.IsLoggedIn);
		Assert.True(string.IsNullOrEmpty(Pdc.AppId));
		Assert.Equal(Localization.Get("MOBILE_COMMON_CONNECTION"), Harness.Text("btn_connect/label"));
	}

	[Fact]
	public void TheMergeKeepsTheBestOfEachValueAndAnotherFacebookUsersProfileReplacesTheLocalOne() {
		Harness.StartGame();
		// Local: story 2, 15000, 2 stars, 0 fails, currency 10. Remote: story 3, 12000, 3 stars, 2
		// fails, currency 4. The merge is expected to yield 15000, 3 stars, 2 fails, story 3 and
		// currency 10.
		PlayerDesc local = Profile(SAM, 2, 15000, 2, 0, 10);
		PlayerDesc remote = Profile(SAM, 3, 12000, 3, 2, 4);
		remote.appId = "3";
		remote.levels.Add(new PlayerDesc.LevelRank() { levelName = "chap1_vrac1", highscore = 9000 });
		remote.resources.Add(new GameResource("friend", "chap1", 2));
		// For the same facebookId, the local object is returned after the remote values are merged
		// into it, including the remote appId, the remote-only level and the friend resource.
		Assert.Same(local, PlayerDescComparer.GetBestPlayer(local, remote));
		PlayerDesc.LevelRank first = local.levels.Find(l => l.levelName == "chap1_ho1");
		Assert.Equal(new[] { 15000, 3, 2 }, new[] { first.highscore, first.stars, first.nbFail });
		Assert.Equal(9000, local.levels.Find(l => l.levelName == "chap1_vrac1").highscore);
		Assert.Equal(3, local.story);
		Assert.Equal("chap1_mutli1", local.currentLevelName);
		Assert.Equal("3", local.appId);
		Assert.Equal(10, local.resources.Find(r => r.type == "currency").qty);
		Assert.Equal(2, local.resources.Find(r => r.type == "friend").qty);

		PlayerDesc other = Profile(ALICE, 1, 500, 1, 0, 1);
		// A profile with a different facebookId is returned as it is, without any merge.
		Assert.Same(other, PlayerDescComparer.GetBestPlayer(local, other));
	}

	/// <summary>
	/// Builds a profile with one chap1_ho1 level and one hardcurrency resource; appId is left
	/// unset.
	/// </summary>
	static PlayerDesc Profile(string facebookId, int story, int highscore, int stars, int fails, int currency) {
		PlayerDesc p = new PlayerDesc();
		p.facebookId = facebookId;
		p.story = story;
		p.levels = new List<PlayerDesc.LevelRank>() { new PlayerDesc.LevelRank() { levelName = "chap1_ho1", highscore = highscore, stars = stars, nbFail = fails } };
		p.resources = new List<GameResource>() { new GameResource("currency", "hardcurrency", currency) };
		return p;
	}

	[Fact]
	public void SamInvitesSendsAGiftAndAsksForHelpAtTheBarrierAndForEnergy() {
		Server(BARRIER, "");
		Harness.StartGame();
		SignIn();
		OpenMap();
		// The first visit's sequence: the promo, then the gift to send.
		Assert.True(Scenes.Click("popup_promo/btn_close"));
		EngineHost.Wait(1f);
		// The send-gift popup lists the friends from the signed-in user file in this order.
		Assert.Equal(new[] { "Alice", "Carol", "Hugo", "Julie" }, Array.ConvertAll(Harness.Find("popup_send_gift/friends").GetComponentsInChildren<FriendView>(), f => f.labelName.text));
		Assert.True(Scenes.Click("all_fb_friends"));
		Assert.True(Scenes.Click("popup_send_gift/btn_ok"));
		EngineHost.Wait(1f);
		Assert.True(Scenes.Click("btn_invite"));
		EngineHost.Wait(0.5f);
		Assert.Null(Harness.Find("popup_invite/loading"));
		Assert.True(Scenes.Click("popup_invite/btn_close"));
		EngineHost.Wait(1f);

		Assert.True(Scenes.Click("barrier_01"));
		Assert.True(Scenes.Click("btn_ask_friends"));
		EngineHost.Wait(0.5f);
		Assert.True(Scenes.Click("all_fb_friends"));
		Assert.True(Scenes.Click("popup_help_friends/friends/btn_ok"));
		Assert.True(Scenes.Click("popup_unlock_chapter/btn_close"));
		EngineHost.Wait(1f);
		Pdc.Spend(new GameResource("energy", "energy", 1));
		Assert.True(Scenes.Click("btn_energy"));
		Assert.True(Scenes.Click("livesPack/btn_ask_energy"));

		// Facebook holds the gift to all, the invitation to the friends who do not play, and the help and energy requests to all.
		List<string> sent = new List<string>();
		// Each request maps to its list of recipient uids; the expected order (gift, invite, help,
		// energy) follows the key order kept by the deserialized dictionary.
		foreach (object to in ((Dictionary<string, object>)Facebook()["requests"]).Values)
			sent.Add(string.Join(",", (List<object>)to));
		// The last two friends have no player on the server, so only they receive the invitation.
		string all = ALICE + "," + CAROL + ",100000000000104,100000000000105";
		Assert.Equal(new[] { all, "100000000000104,100000000000105", all, all }, sent.ToArray());
		// Alice's mail on the server: the gift, and the help for the chapter whose barrier Sam reached.
		Dictionary<string, List<RequestData>> mail = WSRequest.ParseRequestDataResponse(
			Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.GetRequests("1", ok, null); }));
		Assert.Equal(SAM, mail["GIFT"][0].friend.facebookId);
		Assert.Equal("FRIEND_CHAP1", mail["FRIEND_CHAP"][0].request);
	}

	[Fact]
	public void AlicesMailboxListsHelpBeforeGiftsAcceptGrantsAndSavesIgnoreRemovesAndSamGetsTheHelpAndTheGiftSentBack() {
		// Three requests from SAM to ALICE, all with back set to true: two gifts and one chapter
		// help. facebook.json holds matching request ids.
		Server(BARRIER, "chap1_ho1:20000:2", Request("700000000000001", "GIFT") + "," + Request("700000000000002", "GIFT") + ","
			+ Request("700000000000003", "FRIEND_CHAP1"));
		File.WriteAllText(Path.Combine(services, "facebook.json"), "{\"ids\":3,\"requests\":{\"700000000000001\":[\"" + ALICE
			+ "\"],\"700000000000002\":[\"" + ALICE + "\"],\"700000000000003\":[\"" + ALICE + "\"]}}");
		// Signs in as ALICE instead of the default user.
		Environment.SetEnvironmentVariable("FB_TEST_USER_FILE", Path.Combine(AppContext.BaseDirectory, "friend_user.json"));
		string data = Harness.StartGame();
		SignIn();
		OpenMap();
		Assert.Equal("3", Harness.Text("mail_counter/count/qty"));
		string[] rows = { "FRIEND_CHAP0", "GIFT0", "GIFT1" };
		// Rows are placed 205 units apart, with help first: y is 0, -205 and -410.
		for (int i = 0; i < 3; i++) Assert.Equal(-205 * i, Harness.Find("popup_mailbox/with_mail/scroll/requests/" + rows[i]).transform.localPosition.y);
		Assert.Equal("Help me open the next chapter!", Harness.Text("FRIEND_CHAP0/gift"));
		Assert.Equal("Sam Tester", Harness.Text("GIFT0/sender"));
		Assert.Equal("Here is some help for you", Harness.Text("GIFT0/gift"));

		// Two energy are spent so that the gift's energy can be granted and seen in the count.
		Pdc.Spend(new GameResource("energy", "energy", 2));
		int energy = Pdc.GetCount("energy", "energy");
		Assert.True(Scenes.Click("FRIEND_CHAP0/btn_accept"));
		Assert.True(Scenes.Click("GIFT0/btn_accept_send"));
		EngineHost.Wait(0.5f);
		// Only the gift adds energy; accepting the help changes the energy count by nothing.
		Assert.Equal(energy + 1, Pdc.GetCount("energy", "energy"));
		Assert.Equal("1", Harness.Text("mail_counter/count/qty"));
		// With two rows handled, the remaining gift moves up to the top position.
		Assert.Equal(0, Harness.Find("GIFT1").transform.localPosition.y);
		Assert.True(Scenes.Click("GIFT1/btn_ignore"));
		EngineHost.Wait(0.5f);
		Assert.Null(Harness.Find("mail_counter/count"));
		Assert.NotNull(Harness.Find("popup_mailbox/no_mail"));
		// Accepted and ignored requests are all removed from the server.
		Assert.Equal("{\"data\":[]}", Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.GetRequests("1", ok, null); }));
		// The gift accepted with "send" goes back to Sam.
		Assert.Single((Dictionary<string, object>)Facebook()["requests"]);

		EngineHost.Quit();
		// Restarting from the saved data shows the granted energy was written to the save.
		Harness.StartGame(data);
		Assert.Equal(energy + 1, Pdc.GetCount("energy", "energy"));
		// Sam's next sync counts Alice's help at his barrier.
		Environment.SetEnvironmentVariable("FB_TEST_USER_FILE", null);
		Harness.StartGame();
		SignIn();
		Assert.Equal(1, Pdc.GetCount("friend", "chap1"));
		// ALICE's accepted help is recorded against chap1.
		Assert.Equal(new List<string>() { ALICE }, Pdc.GetRequestAccepted("chap1"));
		// His mailbox lists Alice's gift with Accept only and the thank-you text; accepted, nothing goes back again.
		OpenMap();
		Assert.Equal("1", Harness.Text("mail_counter/count/qty"));
		Assert.True(Scenes.Click("mail_counter"));
		Assert.Equal("Thank you for your help: here is a gift", Harness.Text("GIFT0/gift"));
		// A gift sent back in return offers only Accept, so no further gift is sent back.
		Assert.Null(Harness.Find("GIFT0/btn_accept_send"));
		Pdc.Spend(new GameResource("energy", "energy", 2));
		energy = Pdc.GetCount("energy", "energy");
		Assert.True(Scenes.Click("GIFT0/btn_accept"));
		EngineHost.Wait(0.5f);
		Assert.Equal(energy + 1, Pdc.GetCount("energy", "energy"));
		// Accepting the returned gift leaves no request on Facebook.
		Assert.Empty((Dictionary<string, object>)Facebook()["requests"]);
	}

	static string Request(string id, string name) {
		// The token is the request id joined to ALICE's uid; sender is SAM and recipient is ALICE.
		return "{\"token\":\"" + id + "_" + ALICE + "\",\"name\":\"" + name + "\",\"fromUid\":\"" + SAM + "\",\"toUid\":\"" + ALICE
			+ "\",\"back\":true,\"date\":\"2026-01-01 10:00:00\"}";
	}

	// A new player wins level 1, signs in and opens its intro from the map, past the gift popup and the map tutorial.
	static string SignInAndOpenTheFirstIntro() {
		// Returns the save data so a test can restart from this point.
		string data = Harness.StartGame();
		Win(0, 25000);
		SignIn();
		OpenMap();
		Assert.True(Scenes.Click("popup_send_gift/btn_close"));
		EngineHost.Wait(1f);
		FollowTheMapTutorial();
		Assert.True(Scenes.Click("level_1"));
		EngineHost.Wait(1f);
		return data;
	}

	[Fact]
	public void TheLevelIntroRanksFriendsThePlayerAndTheRivalOnlineAndThePlayerAgainstTheRivalOffline() {
		Server("", "chap1_ho1:20000:2");
		string data = SignInAndOpenTheFirstIntro();
		// Online, the intro ranks the player, the friends who play (those without scores at 0) and
		// the rival row.
		Assert.Equal("Sam 25,000 Alice 20,000 Eden 12,000 Carol 0", Ranking());
		Assert.True(Harness.Find("row_1/selection").activeSelf);

		EngineHost.Quit();
		// Offline, only the player and the rival row are listed.
		Harness.StartGame(data, null, "English", true);
		OpenMap();
		FollowTheMapTutorial();
		Assert.True(Scenes.Click("level_1"));
		EngineHost.Wait(1f);
		Assert.Equal("Sam 25,000 Eden 12,000", Ranking());

		// Online with no friend who plays: the player and the rival.
		string lone = Path.Combine(services, "lone_user.json");
		// A user with no friends: online, the ranking falls back to the player and the rival.
		File.WriteAllText(lone, "{\"id\":\"100000000000109\",\"first_name\":\"Lou\",\"name\":\"Lou Lone\",\"friends\":[]}");
		Environment.SetEnvironmentVariable("FB_TEST_USER_FILE", lone);
		SignInAndOpenTheFirstIntro();
		Assert.Equal("Lou 25,000 Eden 12,000", Ranking());
	}

	// The map tutorial leaves only the next level to tap until it is tapped.
	static void FollowTheMapTutorial() {
		Assert.True(Scenes.Click("level_2"));
		EngineHost.Wait(1f);
		Assert.True(Scenes.Click("intro_level/btn_close"));
		EngineHost.Wait(1f);
	}

	static string Ranking() {
		List<string> rows = new List<string>();
		// Reads at most six rows and stops at the first row that is missing, joining each row's
		// name and score with spaces.
		for (int i = 1; i <= 6 && Harness.Find("leaderboard/row_" + i) != null; i++)
			rows.Add(Harness.Text("row_" + i + "/name") + " " + Harness.Text("row_" + i + "/score"));
		return string.Join(" ", rows);
	}

	[Fact]
	public void AWinAndAChapterUnlockArePostedToOpenGraphNamingTheLevelAndTheChapter() {
		Server(BARRIER, "");
		// Grants publish_actions to SAM so that Open Graph posts are made.
		File.WriteAllText(Path.Combine(services, "facebook.json"), "{\"grants\":{\"" + SAM + "\":[\"publish_actions\"]}}");
		Harness.StartGame();
		SignIn();
		OpenMap();
		// Index 3 is chap1_diff1, whose id appears in upper case in the posted URLs.
		Win(3, 30000);
		Assert.True(Scenes.Click("barrier_01"));
		Assert.True(Scenes.Click("popup_unlock_chapter/btn_ok"));
		EngineHost.Wait(3f);
		Assert.True(Scenes.Click("popup_state_chapter/btn_ok"));

		// The object URLs are built from the server URL with og.php and the upper-case level or
		// chapter id.
		string og = Scenes.ServerUrl() + "og.php?og=";
		Assert.Equal(og + "CHAP1_DIFF1", ((Dictionary<string, object>)Posts("highscore")[0])["level"]);
		Assert.Equal(og + "CHAP1_DIFF1", ((Dictionary<string, object>)Posts("master")[0])["level"]);
		Assert.Equal(og + "CHAP2", ((Dictionary<string, object>)Posts("unlock")[0])["chapter"]);
	}
}
