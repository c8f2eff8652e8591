// Stand-in for NGUI's Localization (outside code, not available here): holds the dictionary of the chosen language;
// Get returns a key's text, or the key itself when the dictionary lacks it.
using System.Collections.Generic;
using UnityEngine;

public static class Localization {
	static Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	static string mLanguage;

	public static bool localizationHasBeenSet { get; private set; }

	public static string language { get { return mLanguage; } }

	// Also re-applies the texts of every live UILocalize, as NGUI does on a language change.
	public static void Set(string languageName, Dictionary<string, string> dictionary) {
		mLanguage = languageName;
		mDictionary = dictionary ?? new Dictionary<string, string>();
		localizationHasBeenSet = true;
		foreach (UILocalize loc in Object.FindObjectsOfType<UILocalize>()) loc.Apply();
	}

	public static string Get(string key) {
		string value;
		if (key != null && mDictionary.TryGetValue(key, out value)) return value;
		return key;
	}
}
