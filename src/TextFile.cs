using UnityEngine;

// The text of a data file, read from the application's resources (a TextAsset) or from disk.
public class TextFile : UnityEngine.Object {

	public string text;

	// A missing asset gives an empty text.
	public TextFile(TextAsset asset) {
		if (asset != null) {
			text = asset.text;
		}
		else {
			text = string.Empty;
		}
	}

	public TextFile(string text) {
		this.text = text;
	}
}
