using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// The services around the game: content downloads, Facebook login, the game server stand-in through ServerLink (sync,
// gifts, help requests, mailbox, friends ranking) and the debug panels' widgets.
public class ServiceTests : IDisposable {
	const string SAM = "100000000000101";
	const string ALICE = "100000000000102";
	const string CAROL = "100000000000103";
	const string CONFIG = "resource/master/resource/config/PlayerConfigurationJson.json";
	const string MAP = "resource/master/resource/map/map_new.json";

	public void Dispose() {
		FB.LogOut();
		GameServer.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Environment.SetEnvironmentVariable("GAME_CONTENT_URL", null);
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	static GameObject Button(GameObject parent, string name) {
		GameObject go = Child(parent, name);
		go.AddComponent<BoxCollider>();
		return go;
	}

	static UILabel Label(GameObject parent, string name) {
		return Child(parent, name).AddComponent<UILabel>();
	}

	static CheckBox Box(GameObject parent, string name) {
		CheckBox box = Button(parent, name).AddComponent<CheckBox>();
		box.checkMark = Child(box.gameObject, "mark");
		return box;
	}

	static void RegisterPopup(string name, Action<GameObject> fill) {
		GameObject prefab = EngineHost.BuildAsset("prefabs/" + name, delegate {
			GameObject go = new GameObject(name);
			fill(go);
			return go;
		});
		PopupDesc desc = ScriptableObject.CreateInstance<PopupDesc>();
		desc.name = name;
		desc.prefab = prefab;
		EngineHost.RegisterAsset("popups/" + name, desc);
	}

	static void StartServer() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		GameServer.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
	}

	// A menu-like scene: popups (the sync popup among them), a saved player with some progress, signed out of Facebook.
	static PlayerDataController StartScene(Action build) {
		FB.LogOut();
		PlayerDataController pdc = null;
		Harness.Start(delegate {
			new GameObject("popups").AddComponent<PopupManager>().transitionDuration = 0.1f;
			RegisterPopup("popup_synchro", delegate(GameObject go) {
				FacebookConnectPopup popup = go.AddComponent<FacebookConnectPopup>();
				popup.type = "synchro";
				popup.title = Label(go, "title");
				popup.desc = Label(go, "desc");
				popup.FBLogo = Child(go, "logo").AddComponent<UISprite>();
				popup.btnOk = Button(go, "ok");
				popup.valid = Child(go, "valid");
				popup.loading = Child(go, "loading");
			});
			pdc = new GameObject("player").AddComponent<PlayerDataController>();
			pdc.playerConfiguration = ScriptableObject.CreateInstance<PlayerConfigurationData>();
			pdc.playerConfiguration.defaultResources = new List<GameResource>();
			pdc.playerConfiguration.notSynchronisedResourceTypeList = new List<string>();
			pdc.Player = new PlayerDesc();
			pdc.SetDefaults();
			PlayerDesc.LevelRank rank = new PlayerDesc.LevelRank();
			rank.levelName = "chap1_ho1";
			rank.highscore = 1200;
			rank.stars = 2;
			pdc.Player.levels = new List<PlayerDesc.LevelRank>() { rank };
			pdc.Player.story = 2;
			new GameObject("sync").AddComponent<SynchronisationManager>();
			if (build != null)
				build();
		});
		EngineHost.Frame(1f / 30f);
		return pdc;
	}

	// Sam signs in from the menu and his profile is synchronised.
	static PlayerDataController SignedInSam(Action build) {
		StartServer();
		PlayerDataController pdc = StartScene(build);
		FacebookUserManager.Instance.ClickOnLogToFacebook(string.Empty);
		EngineHost.Wait(0.5f);
		return pdc;
	}

	static string Call(Action<ServerLink.SetAnswer> call) {
		string answer = null;
		call(delegate(string text) { answer = text; });
		EngineHost.Wait(0.1f);
		return answer;
	}

	static string AppIdOf(string facebookId) {
		string json = Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.GetRecipients("HELP", 40, ok); });
		return WSRequest.ParseRecipientsDataResponse(json).Find(f => f.facebookId == facebookId).appId;
	}

	[Fact]
	public void ContentCheckDownloadsTheListedFilesAndAMissingFileIsAnError() {
		string content = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		foreach (string file in new[] { CONFIG, MAP }) {
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(content, file)));
			File.WriteAllText(Path.Combine(content, file), "{\"data\":\"" + file + "\"}");
		}
		File.WriteAllText(Path.Combine(content, "resource.json"), "{\"data\":{\"resources\":{\"res\":["
			+ "{\"id\":\"resource.master.resource.config.PlayerConfigurationJson.json\",\"path\":\"" + CONFIG + "?20240101000000\",\"size\":20},"
			+ "{\"id\":\"resource.master.resource.map.map_new.json\",\"path\":\"" + MAP + "?20240101000000\",\"size\":20}]}}}");
		Environment.SetEnvironmentVariable("GAME_CONTENT_URL", new Uri(content + "/").AbsoluteUri);

		ResourceDataController rdc = null;
		string data = Harness.Start(delegate {
			GameObject go = new GameObject("resources");
			rdc = go.AddComponent<ResourceDataController>();
			rdc.applicationResources = ScriptableObject.CreateInstance<ResourcesData>();
			rdc.applicationResources.resources = new ResourceList();
			rdc.resourceNotNeed = ScriptableObject.CreateInstance<ResourcesData>();
			rdc.resourceNotNeed.resources = new ResourceList();
			rdc.downloader = go.AddComponent<DownloadFile>();
			rdc.resourceLoader = go.AddComponent<ResourceLoader>();
		});
		rdc.Init();
		rdc.CheckResourceToUpdate();
		Assert.Equal(DownloadFile.DownloadStatus.inProgress, rdc.downloader.Status);
		EngineHost.Wait(0.5f);

		Assert.Equal(DownloadFile.DownloadStatus.finished, rdc.downloader.Status);
		Assert.Equal(2, rdc.downloader.fileToDownloadTotal);
		Assert.Equal(0, rdc.downloader.fileToDownloadLeft);
		Assert.Equal("{\"data\":\"" + MAP + "\"}", File.ReadAllText(Path.Combine(data, MAP)));
		Assert.True(File.Exists(Path.Combine(data, CONFIG)));

		rdc.downloader.Download(data, "resource/master/resource/map/img/absent.png");
		rdc.downloader.Download(data, MAP);
		rdc.StartDownloadFiles();
		EngineHost.Wait(0.2f);
		Assert.Equal(DownloadFile.DownloadStatus.error, rdc.downloader.Status);
		Assert.Equal(2, rdc.downloader.fileToDownloadLeft);
	}

	[Fact]
	public void FacebookLoginStoresThePlayerAnnouncesItAndSyncsTheProfileWithTheServer() {
		string announced = null;
		PlayerDataController pdc = SignedInSam(delegate {
			Singleton<GlobalEventListener>.Instance.AddEventListener<string>(Constants.FACEBOOK_PLAYER_LOGGED_IN, delegate(string name) { announced = name; });
		});

		Assert.True(FB.IsLoggedIn);
		Assert.Equal("Sam Tester", announced);
		Assert.Equal(SAM, pdc.FacebookId);
		Assert.Equal("Sam", pdc.Player.first_name);
		Assert.True(FacebookUserManager.Instance.perm_friend);
		Assert.False(FacebookUserManager.Instance.perm_publish);
		Assert.NotNull(FacebookUserManager.Instance.userPicture);
		Assert.Equal(4, pdc.Player.channelProfile.GetFriends().Count);

		// The sync popup went from waiting to done, and the player now has the server's id.
		Assert.Equal("MOBILE_POPUP_SYNCHRO_SUCCESS_TITLE", GameObject.Find("popup_synchro").GetComponent<FacebookConnectPopup>().title.text);
		Assert.False(string.IsNullOrEmpty(pdc.AppId));

		// The server holds the local progress the sync sent.
		string profile = Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.GetProfile(pdc.AppId, ok, null); });
		PlayerDesc remote = pdc.GetPlayerDescFromServerProfile(profile);
		Assert.Equal(SAM, remote.facebookId);
		Assert.Equal(2, remote.story);
		Assert.Equal(1200, remote.levels.Find(l => l.levelName == "chap1_ho1").highscore);
	}

	[Fact]
	public void ASyncWithoutServerShowsTheErrorAndSignsOut() {
		StartServer();
		GameServer.Stop();
		PlayerDataController pdc = StartScene(null);
		FacebookUserManager.Instance.ClickOnLogToFacebook(string.Empty);
		EngineHost.Wait(0.5f);

		Assert.Equal("MOBILE_POPUP_SYNCHRO_ERROR_TITLE", GameObject.Find("popup_synchro").GetComponent<FacebookConnectPopup>().title.text);
		Assert.False(FB.IsLoggedIn);
		Assert.True(string.IsNullOrEmpty(pdc.AppId));
	}

	[Fact]
	public void GiftsAndHelpRequestsReachTheFriendsMailboxAndAcceptedHelpCountsForTheSender() {
		PlayerDataController pdc = SignedInSam(null);
		string alice = AppIdOf(ALICE);

		// Sam sends a gift to all his friends from the gift popup.
		RegisterPopup("popup_send_gift", delegate(GameObject go) {
			SendGift gift = go.AddComponent<SendGift>();
			gift.labelTitle = Label(go, "title");
			gift.labelDesc = Label(go, "desc");
			gift.contFriends = Child(go, "friends");
			gift.contNoFriends = Child(go, "no friends");
			gift.contFBFriends = Child(gift.contFriends, "fb friends");
			gift.contGameFriends = Child(gift.contFriends, "game friends");
			gift.checkBoxFBFriends = Box(gift.contFriends, "all fb friends");
			gift.checkBoxGameFriends = Box(gift.contFriends, "all game friends");
			gift.labelBtnOk = Label(go, "ok label");
			gift.btnOk = Button(go, "send");
			gift.m_loading = Child(go, "loading");
			gift.prefabFriendView = EngineHost.BuildAsset("prefabs/friend", delegate {
				GameObject view = new GameObject("friend");
				FriendView fv = view.AddComponent<FriendView>();
				fv.labelName = Label(view, "name");
				fv.checkBox = Box(view, "check");
				fv.fbPicture = Child(view, "picture").AddComponent<LoadingFBPic>();
				fv.fbPicture.texturePic = Child(view, "texture").AddComponent<UITexture>();
				return view;
			});
		});
		PopupManager.ShowPopup("popup_send_gift");
		EngineHost.Wait(0.2f);
		Assert.True(UICamera.Click(GameObject.Find("all fb friends")));
		FriendView[] friends = GameObject.Find("fb friends").GetComponentsInChildren<FriendView>();
		Assert.Equal(4, friends.Length);
		Assert.True(Array.TrueForAll(friends, f => f.checkBox.IsChecked));
		UICamera.Click(GameObject.Find("send"));
		EngineHost.Wait(0.2f);
		List<RequestData> aliceGifts = WSRequest.ParseRequestDataResponse(
			Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.GetRequests(alice, ok, null); }))["GIFT"];
		Assert.Single(aliceGifts);
		Assert.True(aliceGifts[0].back);
		Assert.Equal(SAM, aliceGifts[0].friend.facebookId);
		Assert.Equal("energy", aliceGifts[0].rewards[0].type);

		// Alice asks Sam for help on chapter 2; Sam's mail counter shows it.
		Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.CreateRequest(alice, "FRIEND_CHAP2", true, "800", new[] { SAM }, ok, null); });
		GameObject mail = new GameObject("mail");
		GameObject badge = Child(mail, "badge");
		MailCounter counter = mail.AddComponent<MailCounter>();
		counter.counter = badge;
		counter.qtyLabel = Label(mail, "qty");
		EngineHost.Wait(0.2f);
		Assert.True(badge.activeSelf);
		Assert.Equal("1", counter.qtyLabel.text);

		// Sam accepts it in the mailbox: he gets its reward, the badge goes and Alice's chapter counts his help.
		GameObject box = new GameObject("mailbox");
		MailBox mailBox = box.AddComponent<MailBox>();
		mailBox.noMail = Child(box, "no mail");
		mailBox.withMail = Child(box, "with mail");
		mailBox.contMail = Child(box, "rows");
		mailBox.contMail.AddComponent<BoxCollider>();
		mailBox.scrollView = Child(box, "scroll").AddComponent<UIScrollView>();
		mailBox.m_loading = Child(box, "loading");
		mailBox.prefabRequest = EngineHost.BuildAsset("prefabs/request", delegate {
			GameObject row = new GameObject("request");
			RequestView view = row.AddComponent<RequestView>();
			view.picto = Child(row, "picto").AddComponent<UISprite>();
			view.btnClose = Button(row, "ignore");
			view.btnAccept = Button(row, "accept");
			view.btnAcceptSend = Button(row, "accept and send");
			view.fbPicture = Child(row, "picture").AddComponent<LoadingFBPic>();
			view.fbPicture.texturePic = Child(row, "texture").AddComponent<UITexture>();
			view.sender = Label(row, "sender");
			view.gift = Label(row, "gift");
			view.btnLabel = Label(row, "button label");
			return row;
		});
		EngineHost.Wait(0.2f);
		Assert.Equal("Alice Sample", GameObject.Find("sender").GetComponent<UILabel>().text);
		Assert.True(UICamera.Click(GameObject.Find("accept")));
		EngineHost.Wait(0.2f);
		Assert.Equal(1, pdc.GetCount("friend", "chap2"));
		Assert.False(badge.activeSelf);
		Assert.True(mailBox.noMail.activeSelf);
		Assert.Equal("{\"data\":0}", Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.GetMailCount(ok, null); }));

		PlayerDesc aliceProfile = pdc.GetPlayerDescFromServerProfile(
			Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.GetProfile(alice, ok, null); }));
		Assert.Equal(1, aliceProfile.resources.Find(r => r.type == "friend" && r.value == "chap2").qty);
		Assert.Equal(new List<string>() { SAM }, aliceProfile.listAccepted["FRIEND_CHAP2"]);
	}

	[Fact]
	public void FriendsAreRankedOnALevelByTheirBestScore() {
		SignedInSam(delegate { new GameObject("leaderboard").AddComponent<LeaderboardDataManager>(); });
		string alice = AppIdOf(ALICE);
		string carol = AppIdOf(CAROL);
		Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.SetProfile(alice, Played("chap1_ho1", 3000), ok, null); });
		Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.SetProfile(carol, Played("chap1_ho1", 5000), ok, null); });
		Call(delegate(ServerLink.SetAnswer ok) { ServerLink.Instance.SetProfile(alice, Played("chap1_ho2", 9000), ok, null); });

		List<LeaderboardData> ranking = null;
		LeaderboardDataManager.Instance.GetLeaderBoardData("chap1_ho1", delegate(List<LeaderboardData> values) { ranking = values; });
		EngineHost.Wait(0.1f);

		// Only the friends who play are ranked; Hugo and Julie have not installed the game.
		Assert.Equal(2, ranking.Count);
		Assert.Equal("Carol", ranking[0].friendData.firstname);
		Assert.Equal(carol, ranking[0].friendData.appId);
		Assert.Equal(5000, ranking[0].score);
		Assert.Equal("Alice", ranking[1].friendData.firstname);
		Assert.Equal(3000, ranking[1].score);
	}

	static string Played(string level, int highscore) {
		return "{\"profile\":{\"data\":{\"level\":\"" + level + "\",\"story\":\"2\",\"levels\":{\"" + level
			+ "\":{\"highscore\":\"" + highscore + "\",\"nbFail\":\"0\",\"stars\":\"3\"}}}},\"resources\":{}}";
	}
}
