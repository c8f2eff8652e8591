using System;
using System.Collections.Generic;
using UnityEngine;

// The game scene (a level being played) and the popups it opens.
public static partial class Scenes {
	static void BuildGame() {
		UiRoot("game");
	}

	static void RegisterGamePrefabs() {
	}
}
