/*
 * Starts platform social sign-in through Unity's Social API when clicked, and only logs whether
 * authentication succeeded; on start it shows the Google Play icon.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class BtnGameCenter : MonoBehaviour {
	
	public GameObject iconGameCenter;
	public GameObject iconGooglePlay;

	void Start () { 
		// set up
		iconGooglePlay.SetActive(true);
	}

	void OnClick () {
		DebugExt.Log("connect GP");
		// Authentication finishes asynchronously and its result arrives in OnAuth.
		Social.localUser.Authenticate(OnAuth);
	}

	private void OnAuth(bool success){
		if(success){
			DebugExt.Log("coolos");
		}else{
			DebugExt.Log("Dohhhh Nuts .... hmmmm donuts");
		}
	}
}
