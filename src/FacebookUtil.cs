// Helpers for what the game shares and reports about a level.
public static class FacebookUtil {

	// Stars earned by a score: how many of the level's score steps it reaches (0 to 3).
	public static int GetStepFromScore(LevelDesc ld, int score) {
		int step = 0;
		for (int i = 0; i < ld.scoreSteps.Count; i++) {
			if (score >= ld.scoreSteps[i]) {
				step = i + 1;
			}
		}
		return step;
	}
}
