using UnityEngine;

// Chooses the resolution of the graphics the game loads: the "_sd" atlases, backgrounds and level atlases on small
// screens, the full ones (HD) otherwise. With activateMultipleResolution off every device uses HD.
public class SetAtlases : Singleton<SetAtlases> {
	public enum Resolution { SD, HD }

	// Screens whose long side is below this get the SD graphics (the HD ones are drawn for 2048x1536).
	public const int MIN_HD_SCREEN_SIZE = 1500;

	public static Resolution currentResolution = Resolution.HD;

	public bool activateMultipleResolution;

	void Awake() {
		int screenSize = Screen.width > Screen.height ? Screen.width : Screen.height;
		if (activateMultipleResolution && screenSize < MIN_HD_SCREEN_SIZE) {
			currentResolution = Resolution.SD;
		}
		else {
			currentResolution = Resolution.HD;
		}
		DebugExt.Log("resolution : " + currentResolution);
	}
}
