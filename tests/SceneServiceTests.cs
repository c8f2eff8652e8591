using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The scene services the screens rest on: the popup stack, the map's launch sequence and the object pools.
public class SceneServiceTests {
	const float Transition = 0.2f;

	static void StartScene(Action build) {
		Harness.Start(delegate {
			PopupManager pm = new GameObject("popup manager").AddComponent<PopupManager>();
			pm.transitionDuration = Transition;
			foreach (string name in new[] { "popup_a", "popup_b", "popup_c" }) {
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
}
