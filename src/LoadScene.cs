using System.Collections;
using UnityEngine;

// Loads sceneName when tapped (a button), or at start with loadOnStart (the loader scenes "goToGame" and
// "returnToLevelSelection" go on to "game" and "levelSelection").
public class LoadScene : MonoBehaviour {
	public string sceneName;
	public bool loadOnStart;

	void Start() {
		if (loadOnStart) {
			StartCoroutine(Load());
		}
	}

	void OnClick() {
		StartCoroutine(Load());
	}

	// sceneName is read a frame later: the button's other scripts (BtnMenuPlay) may change it in the same tap.
	private IEnumerator Load() {
		yield return null;
		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
	}
}
