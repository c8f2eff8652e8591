using System;
using System.Collections.Generic;
using UnityEngine;

// The level map (levelSelection), the download screen and the popups the map opens.
public static partial class Scenes {
	static void BuildLevelSelection() {
		UiRoot("levelSelection");
	}

	static void BuildDownloadScreen() {
		UiRoot("download_screen");
	}

	static void RegisterMapPrefabs() {
	}
}
