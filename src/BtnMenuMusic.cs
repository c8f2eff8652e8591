/*
 * Toggles the player's music setting on each click, keeping the local flag, the button sprite and
 * the stored player value in step, and sends a tracking event.
 */
using UnityEngine;

public class BtnMenuMusic : MonoBehaviour {

	public UISprite sprite;
	private bool state = true;
	
	// Use this for initialization
	void Start () {
		state = Singleton<PlayerDataController>.Instance.Player.enableMusic;
		sprite.spriteName = state ? "btn_musique_01_off" : "btn_musique_02_off";
	}
	
	void OnClick () {
		state = !state;
		sprite.spriteName = state ? "btn_musique_01_off" : "btn_musique_02_off";
		Singleton<PlayerDataController>.Instance.Player.enableMusic = state;
		// The tracked label is the opposite of the new state: turning music on sends "off", and
		// turning it off sends "on".
		string enabled = (state == true)? "off" : "on"; // tweak to track the option disable
		TrackerManager.TrackEvent("SETTING","MUSIC",enabled,string.Empty,string.Empty);
	}
}
