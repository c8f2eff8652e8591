// Stand-in for NGUI's UILocalize (outside code, not available here): gives the UILabel on its object the text of its
// key in the current language, when enabled and whenever Localization.Set changes the language.
using UnityEngine;

public class UILocalize : MonoBehaviour {
	// When left empty, the label's own text is taken as the key.
	public string key;

	void OnEnable() {
		Apply();
	}

	internal void Apply() {
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		label.text = Localization.Get(key);
	}
}
