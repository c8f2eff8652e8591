/*
 * Toggles the player's sound effects setting on each click, keeping the local flag, the button
 * sprite and the stored player value in step, and sends a tracking event.
 */
using UnityEngine;

public class BtnMenuSound : MonoBehaviour {

	public UISprite sprite;
	private bool state = true;

	void Start () {
		state = Singleton<PlayerDataController>.Instance.Player.enableSoundEffects;
		sprite.spriteName = state ? "btn_son_01_off" : "btn_son_02_off";
	}
	
	void OnClick () {
		state = !state;
		sprite.spriteName = state ? "btn_son_01_off" : "btn_son_02_off";
		Singleton<PlayerDataController>.Instance.Player.enableSoundEffects = state;
		// The label is the opposite of the new state: enabling sound tracks "off", and disabling
		// tracks "on".
		string enabled = (state == true)? "off" : "on"; // tweak to track the option disable
		TrackerManager.TrackEvent("SETTING","SOUND",enabled,string.Empty,string.Empty);
	}
}
