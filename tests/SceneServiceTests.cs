using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

// The scene services the screens rest on, where no job test catches their faults: the popup stack on the map's real
// popups and the map's pool of level buttons, started as the host starts the game and acted through taps.
public class SceneServiceTests {
	// A player who has won the first level presses Play on the menu.
	static void StartOnMap() {
		Harness.StartGame();
		Singleton<PlayerDataController>.Instance.SaveScore(Singleton<MapDataController>.Instance.GetLevelDesc("chap1_ho1"), true, 15000);
		Assert.True(Scenes.Click("btn_play"));
		EngineHost.Wait(1f);
	}

	static bool Shown(string path) { return Harness.Find(path) != null; }

	[Fact]
	public void APopupReplacedOrRemovedByNameLeavesAtOnceOrUnderItsSuccessorAndOnlyTheLastOnesHidingIsAnnounced() {
		StartOnMap();
		int closed = 0;
		Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.ALL_POPUPS_CLOSED, delegate(int n) { closed++; });

		// The video's end closes the free currency popup at once and opens the reward in its place.
		Assert.True(Scenes.Click("btn_free_emerald"));
		Assert.True(Scenes.Click("popup_free_emerald/btn_video"));
		Assert.False(Shown("popup_free_emerald"));
		Assert.True(Shown("popup_rewards_ads"));
		EngineHost.Wait(0.5f);
		Assert.Equal(0, closed);

		// The last one closing is announced once its hide transition is over.
		Assert.True(Scenes.Click("popup_rewards_ads/btn_close"));
		Assert.Equal(0, closed);
		EngineHost.Wait(0.5f);
		Assert.Equal(1, closed);

		// A paid purchase takes the shop off the stack by its name; the feedback comes in its place, unannounced.
		Billing.MarkPaidForTest("pack_hc_1");
		Assert.True(Scenes.Click("btn_shop"));
		Assert.True(Scenes.Click("emeraldPack/pack_1"));
		EngineHost.Wait(1f);
		Assert.False(Shown("emeraldPack"));
		Assert.True(Shown("popup_payment_feedback"));
		Assert.Equal(1, closed);
	}

	static List<GameObject> LevelButtons() {
		List<GameObject> buttons = new List<GameObject>();
		foreach (GameObject go in EngineHost.AllObjects)
			if (go.activeInHierarchy && go.GetComponent<LaunchLevel>() != null) buttons.Add(go);
		return buttons;
	}

	[Fact]
	public void TheLevelButtonsGoBackToTheirPoolOnAChapterSwitchAndTheSameCopiesAreHandedOutAgain() {
		StartOnMap();
		List<GameObject> chapter1 = LevelButtons();
		List<ChapterData> chapters = Singleton<MapDataController>.Instance.map.chapters;
		Assert.Equal(chapters[0].levels.Count, chapter1.Count);
		Assert.True(Scenes.Click("btn_chapter", 2));
		EngineHost.Wait(1f);
		List<GameObject> chapter2 = LevelButtons();
		Assert.Equal(chapters[1].levels.Count, chapter2.Count);
		Assert.Subset(new HashSet<GameObject>(chapter1), new HashSet<GameObject>(chapter2));

		Assert.True(Scenes.Click("btn_chapter", 1));
		EngineHost.Wait(1f);
		Assert.Equal(new HashSet<GameObject>(chapter1), new HashSet<GameObject>(LevelButtons()));
	}
}
