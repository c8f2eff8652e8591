using System.Collections.Generic;
using UnityEngine;

// Sortilege levels: the names shown in the gellules lose part of their letters, the player has to guess them.
// Between sortilegePercentMin and sortilegePercentMax percent of the letters (at random) become '_'; spaces and
// punctuation stay. sortilegeFirstLetter / sortilegeLastLetter keep the first / last letter shown.
public static class HOSortilege {

	public const char HIDDEN_LETTER = '_';

	public static string obfuscateText(string text, LevelDesc level) {
		char[] letters = text.ToCharArray();
		List<int> hideable = new List<int>();
		int nbLetters = 0;
		int first = -1;
		int last = -1;
		for (int i = 0; i < letters.Length; i++) {
			if (char.IsLetterOrDigit(letters[i])) {
				nbLetters++;
				hideable.Add(i);
				if (first == -1) {
					first = i;
				}
				last = i;
			}
		}
		if (level.sortilegeFirstLetter) {
			hideable.Remove(first);
		}
		if (level.sortilegeLastLetter) {
			hideable.Remove(last);
		}

		float percent = Random.Range(level.sortilegePercentMin, level.sortilegePercentMax);
		int nbHidden = Mathf.Clamp(Mathf.RoundToInt(nbLetters * percent / 100f), 0, hideable.Count);
		for (int i = 0; i < nbHidden; i++) {
			int index = Random.Range(0, hideable.Count);
			letters[hideable[index]] = HIDDEN_LETTER;
			hideable.RemoveAt(index);
		}
		return new string(letters);
	}
}
