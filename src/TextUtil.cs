public static class TextUtil {

	// The localized text of key, with each {placeholder, value} row of replacements put in, in order.
	public static string GetLocalization(string key, string[,] replacements) {
		string text = Localization.Get(key);
		if (text == null || replacements == null) {
			return text;
		}
		for (int i = 0; i < replacements.GetLength(0); i++) {
			string placeholder = replacements[i, 0];
			if (!string.IsNullOrEmpty(placeholder)) {
				text = text.Replace(placeholder, replacements[i, 1]);
			}
		}
		return text;
	}
}
