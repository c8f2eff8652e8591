using System.Collections.Generic;
using UnityEngine;

// Shows the popups on a stack, the newest on top. A popup is the prefab of a PopupDesc, loaded from
// Resources/popups/<name>; its PopupDisplay plays the show and hide tweens. Once the last popup has gone
// (after its hide transition) and no other was opened meanwhile, "ALL_POPUPS_CLOSED" is broadcast.
public class PopupManager : Singleton<PopupManager> {
	public Transform popupParent;		// where the popups are added (the manager itself when empty)
	public GameObject darkScreen;		// the cover shown while the scene is built
	public float transitionDuration = 0.3f;

	private List<PopupDisplay> m_popups = new List<PopupDisplay>();
	private float m_notifyTime = -1f;

	protected PopupManager() { }

	public static float TransitionDuration {
		get { return Instance.transitionDuration; }
	}

	public static void ShowPopup(string name) {
		PopupDesc desc = Resources.Load<PopupDesc>(Constants.PATH_POPUP_DESC + name);
		if (desc == null) {
			DebugExt.LogError("Popup " + name + " not found");
			return;
		}
		ShowPopup(desc);
	}

	public static void ShowPopup(PopupDesc desc) {
		Instance.Show(desc);
	}

	public static void ClosePopup() {
		ClosePopup(true);
	}

	// With false the popup goes at once, without its hide tween: the callers open another popup in its place.
	public static void ClosePopup(bool withTransition) {
		PopupManager pm = Instance;
		pm.RemoveDead();
		if (pm.m_popups.Count == 0) {
			return;
		}
		pm.Close(pm.m_popups[pm.m_popups.Count - 1], withTransition);
	}

	public static void CloseAllPopups() {
		PopupManager pm = Instance;
		pm.RemoveDead();
		for (int i = pm.m_popups.Count - 1; i >= 0; i--) {
			pm.Close(pm.m_popups[i], true);
		}
	}

	public static bool IsPopupShown() {
		PopupManager pm = Instance;
		pm.RemoveDead();
		return pm.m_popups.Count > 0;
	}

	// Closes, wherever they are in the stack, the popups whose name is one of the '|' separated names.
	public static void RemovePopupByNames(string names) {
		PopupManager pm = Instance;
		pm.RemoveDead();
		List<string> list = new List<string>(names.Split('|'));
		for (int i = pm.m_popups.Count - 1; i >= 0; i--) {
			if (list.Contains(pm.m_popups[i].desc.name)) {
				pm.Close(pm.m_popups[i], true);
			}
		}
	}

	public void DarkenScene() {
		if (darkScreen != null) {
			darkScreen.SetActive(true);
		}
	}

	public void EnlightenScene() {
		if (darkScreen != null) {
			darkScreen.SetActive(false);
		}
	}

	private void Show(PopupDesc desc) {
		GameObject go = NGUITools.AddChild(popupParent != null ? popupParent.gameObject : gameObject, desc.prefab);
		PopupDisplay display = go.GetComponent<PopupDisplay>();
		if (display == null) {
			display = go.AddComponent<PopupDisplay>();
		}
		display.Init(desc);
		m_popups.Add(display);
		display.Show();
	}

	private void Close(PopupDisplay display, bool withTransition) {
		m_popups.Remove(display);
		float delay = 0f;
		if (withTransition) {
			display.Hide();
			delay = transitionDuration;
		}
		Destroy(display.gameObject, delay);
		if (m_popups.Count == 0 && Time.time + delay > m_notifyTime) {
			m_notifyTime = Time.time + delay;
		}
	}

	// Popups destroyed with their scene leave the stack.
	private void RemoveDead() {
		m_popups.RemoveAll(p => p == null);
	}

	void Update() {
		if (m_notifyTime < 0f || Time.time < m_notifyTime) {
			return;
		}
		m_notifyTime = -1f;
		if (!IsPopupShown()) {
			Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>(Constants.ALL_POPUPS_CLOSED, 0);
		}
	}
}
