using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The scene services the screens rest on: the popup stack, the map's launch sequence, the object pools, the map's
// level button and the buy-with-emeralds button.
public class SceneServiceTests {
	const float Transition = 0.2f;

	static void StartScene(Action build) {
		Harness.Start(delegate {
			PopupManager pm = new GameObject("popup manager").AddComponent<PopupManager>();
			pm.transitionDuration = Transition;
			foreach (string name in new[] { "popup_a", "popup_b", "popup_c", "intro_level", "emeraldPack" }) {
				RegisterPopup(name, null);
			}
			if (build != null) build();
		});
		EngineHost.Frame(1f / 30f);
	}

	static void RegisterPopup(string name, Action<GameObject> fill) {
		GameObject prefab = EngineHost.BuildAsset("prefabs/" + name, delegate {
			GameObject go = new GameObject(name);
			if (fill != null) fill(go);
			return go;
		});
		PopupDesc desc = ScriptableObject.CreateInstance<PopupDesc>();
		desc.name = name;
		desc.prefab = prefab;
		EngineHost.RegisterAsset("popups/" + name, desc);
	}

	static bool Shown(string name) {
		return GameObject.Find(name) != null;
	}

	static PlayerDataController Player(int story, int hardCurrency) {
		PlayerDataController pdc = Singleton<PlayerDataController>.Instance;
		pdc.Player = new PlayerDesc();
		pdc.Player.story = story;
		pdc.Player.resources = new List<GameResource>();
		pdc.Player.resources.Add(new GameResource("currency", "hardcurrency", hardCurrency));
		return pdc;
	}

	[Fact]
	public void PopupsStackNewestOnTopAndAnnounceOnceTheLastHasGone() {
		StartScene(null);
		int closedEvents = 0;
		Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.ALL_POPUPS_CLOSED, delegate(int n) { closedEvents++; });

		PopupManager.ShowPopup("popup_a");
		PopupManager.ShowPopup("popup_b");
		PopupManager.ShowPopup("popup_c");
		Assert.True(PopupManager.IsPopupShown());
		Assert.True(Shown("popup_a") && Shown("popup_b") && Shown("popup_c"));

		// The top one closes after its hide transition.
		PopupManager.ClosePopup();
		EngineHost.Wait(Transition + 0.1f);
		Assert.False(Shown("popup_c"));
		Assert.True(Shown("popup_a") && Shown("popup_b"));

		// By name, from under the top.
		PopupManager.RemovePopupByNames("popup_a|popup_x");
		EngineHost.Wait(Transition + 0.1f);
		Assert.False(Shown("popup_a"));
		Assert.True(Shown("popup_b"));

		// Closed without transition and replaced: at once, and the stack never ran empty.
		PopupManager.ClosePopup(false);
		PopupManager.ShowPopup("popup_a");
		EngineHost.Frame(1f / 30f);
		Assert.False(Shown("popup_b"));
		Assert.True(Shown("popup_a"));
		EngineHost.Wait(Transition + 0.1f);
		Assert.Equal(0, closedEvents);

		// Closing all: the event comes once, when the hide transition is over.
		PopupManager.ShowPopup("popup_c");
		PopupManager.CloseAllPopups();
		Assert.False(PopupManager.IsPopupShown());
		EngineHost.Frame(1f / 30f);
		Assert.Equal(0, closedEvents);
		EngineHost.Wait(Transition + 0.1f);
		Assert.Equal(1, closedEvents);
		Assert.False(Shown("popup_a") || Shown("popup_c"));
	}

	[Fact]
	public void SequenceRunsItsStepsInOrderAndWaitsForThePopupsToClose() {
		StartScene(null);
		List<string> log = new List<string>();
		SequenceManager sequence = new SequenceManager();
		sequence.Init(new List<SequenceManager.fct> {
			delegate { log.Add("wallet"); sequence.Next(); },
			delegate { log.Add("bonus"); PopupManager.ShowPopup("popup_a"); sequence.AddEventWhenPopupClose(); },
			delegate { log.Add("mail"); sequence.Next(); }
		});
		sequence.StartSequence(delegate { log.Add("end"); sequence.Destroy(); });
		EngineHost.Wait(1f);
		Assert.Equal(new[] { "wallet", "bonus" }, log.ToArray());

		PopupManager.ClosePopup();
		EngineHost.Wait(Transition + 0.1f);
		Assert.Equal(new[] { "wallet", "bonus", "mail", "end" }, log.ToArray());

		// A destroyed sequence (chapter switched, scene left) goes no further when its popup closes.
		log.Clear();
		SequenceManager stopped = new SequenceManager();
		stopped.Init(new List<SequenceManager.fct> {
			delegate { PopupManager.ShowPopup("popup_b"); stopped.AddEventWhenPopupClose(); },
			delegate { log.Add("after"); }
		});
		stopped.StartSequence(delegate { log.Add("end"); });
		stopped.Destroy();
		PopupManager.ClosePopup();
		EngineHost.Wait(Transition + 0.1f);
		Assert.Empty(log);
	}

	[Fact]
	public void PoolHandsOutItsCopiesAgainAndGrowsWhenEmpty() {
		GameObject fxPrefab = EngineHost.BuildAsset("prefabs/fx_text_up_01", delegate { return new GameObject("fx"); });
		StartScene(delegate {
			ObjectPool pool = new GameObject("pool").AddComponent<ObjectPool>();
			ObjectPool.PoolDesc desc = new ObjectPool.PoolDesc();
			desc.name = "fx_text_up_01";
			desc.prefab = fxPrefab;
			desc.count = 1;
			pool.pools.Add(desc);
		});
		ObjectPool op = Singleton<ObjectPool>.Instance;
		Assert.Single(op.GetPooledObjectList("fx_text_up_01"));

		GameObject first = op.GetFromPool("fx_text_up_01");
		GameObject second = op.GetFromPool("fx_text_up_01");
		Assert.True(first.activeInHierarchy && second.activeInHierarchy);
		Assert.NotSame(first, second);
		Assert.Equal("fx_text_up_01", second.name);

		// Taken back by its name (FXManager) or under a given one (renamed props); handed out again.
		op.Pool(first);
		second.name = "prop_17";
		op.Pool(second, "fx_text_up_01");
		Assert.False(first.activeInHierarchy);
		Assert.Equal(2, op.GetPooledObjectList("fx_text_up_01").Count);
		GameObject again = op.GetFromPool("fx_text_up_01", false);
		Assert.True(again == first || again == second);
		Assert.False(again.activeSelf);

		Assert.Null(op.GetFromPool("fx_unknown"));
		Assert.Null(op.GetPooledObjectList("fx_unknown"));
	}

	[Fact]
	public void LevelButtonOpensTheIntroOfAnOpenLevelOnly() {
		GameObject buttonPrefab = EngineHost.BuildAsset("prefabs/level map button", delegate {
			GameObject go = new GameObject("level map button");
			go.AddComponent<BoxCollider>();
			LaunchLevel launcher = go.AddComponent<LaunchLevel>();
			launcher.icon = go.AddComponent<UISprite>();
			launcher.lockedMark = new GameObject("lock");
			launcher.lockedMark.transform.parent = go.transform;
			launcher.particuleFxPosition = new GameObject("fx position").transform;
			launcher.particuleFxPosition.parent = go.transform;
			return go;
		});
		StartScene(delegate {
			ObjectPool.PoolDesc desc = new ObjectPool.PoolDesc();
			desc.name = "level map button";
			desc.prefab = buttonPrefab;
			new GameObject("pool").AddComponent<ObjectPool>().pools.Add(desc);
		});
		PlayerDataController pdc = Player(2, 0);
		List<string> tutoClicks = new List<string>();
		Singleton<GlobalEventListener>.Instance.AddEventListener<string>(Constants.TUTO_CLICK_LEVEL, delegate(string id) { tutoClicks.Add(id); });
		LaunchLevel open = PlaceLevel("chap1_ho2", 2);
		LaunchLevel locked = PlaceLevel("chap1_ho3", 3);
		EngineHost.Frame(1f / 30f);

		Assert.True(UICamera.Click(locked.gameObject));
		Assert.True(locked.lockedMark.activeSelf);
		Assert.False(PopupManager.IsPopupShown());

		// The tutorial leaves only another level clickable.
		open.Clickable = false;
		UICamera.Click(open.gameObject);
		Assert.False(PopupManager.IsPopupShown());

		open.Clickable = true;
		Assert.True(UICamera.Click(open.gameObject));
		Assert.False(open.lockedMark.activeSelf);
		Assert.Equal("chap1_ho2", pdc.GetLevel());
		Assert.True(Shown("intro_level"));
		Assert.Equal(new[] { "chap1_ho2" }, tutoClicks.ToArray());
	}

	// As MapChapterSetter.SetLevels places a level.
	static LaunchLevel PlaceLevel(string id, int idStory) {
		LevelDesc level = ScriptableObject.CreateInstance<LevelDesc>();
		level.id = id;
		level.idStory = idStory;
		level.icon = "level_ho";
		level.conditions = new List<GameCondition>();
		GameObject button = ObjectPool.Instance.GetFromPool("level map button", false);
		LaunchLevel launcher = button.GetComponent<LaunchLevel>();
		launcher.SetLevel(level);
		return launcher;
	}

	[Fact]
	public void EmeraldButtonPaysAndGrantsThePackOrOpensTheShop() {
		StartScene(null);
		RegisterPopup("add_booster", delegate(GameObject go) {
			GameObject buy = new GameObject("buy");
			buy.transform.parent = go.transform;
			buy.AddComponent<BoxCollider>();
			buy.AddComponent<UseEmerald>();
		});
		PlayerDataController pdc = Player(1, 10);
		CatalogPackData pack = new CatalogPackData();
		pack.id = "vtf_pack_boost_bombe";
		pack.cost = new GameResource("currency", "hardcurrency", 4);
		pack.resourceList = new List<GameResource> { new GameResource("booster", "boost_bombe", 3) };

		// Paid: the resources come, the popup closes (no callback).
		PopupManager.ShowPopup("add_booster");
		GameObject buy = GameObject.Find("buy");
		buy.GetComponent<UseEmerald>().pack = pack;
		UICamera.Click(buy);
		Assert.Equal(6, pdc.GetCount("currency", "hardcurrency"));
		Assert.Equal(3, pdc.GetCount("booster", "boost_bombe"));
		Assert.False(PopupManager.IsPopupShown());

		// With a callback the caller goes on.
		int bought = 0;
		EngineHost.Wait(Transition + 0.1f);
		PopupManager.ShowPopup("add_booster");
		buy = GameObject.Find("buy");
		buy.GetComponent<UseEmerald>().pack = pack;
		buy.GetComponent<UseEmerald>().Callback = delegate { bought++; };
		UICamera.Click(buy);
		Assert.Equal(1, bought);
		Assert.Equal(2, pdc.GetCount("currency", "hardcurrency"));

		// Too poor: nothing is taken or given, the hard currency shop opens.
		UICamera.Click(buy);
		Assert.Equal(1, bought);
		Assert.Equal(2, pdc.GetCount("currency", "hardcurrency"));
		Assert.Equal(6, pdc.GetCount("booster", "boost_bombe"));
		Assert.True(Shown("emeraldPack"));
	}
}
