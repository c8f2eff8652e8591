using UnityEngine;

public class BtnMenuDecoFB : MonoBehaviour {

	public UISprite sprite;
	
	// Use this for initialization
	void Start () {
		sprite.spriteName = "btn_fb_02_off";
	}
	
	void OnClick () {
		// In a development build this button toggles DEBUG_MODE, which, among other things, lets barriers
		// open their popups without their conditions.
		if (Debug.isDebugBuild)
			Singleton<PlayerDataController>.Instance.DEBUG_MODE = !Singleton<PlayerDataController>.Instance.DEBUG_MODE;
	}
}
