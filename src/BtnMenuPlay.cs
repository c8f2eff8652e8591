using UnityEngine;

public class BtnMenuPlay : MonoBehaviour {

	public LoadScene sceneLoader;
	
	void OnClick () {
		// sets the player to the first level
		PlayerDataController pdc = Singleton<PlayerDataController>.Instance;
		// Only a player with no score on the first level is sent into the game at it; others keep
		// the loader's scene.
		if(pdc.GetLevelHighScore("chap1_ho1") == 0){
			pdc.SetLevel("chap1_ho1");
			sceneLoader.sceneName = "game";
		}
	}
}
