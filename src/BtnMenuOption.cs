/*
 * Opens or closes the options panel: each click flips a flag, fires the animator's transition
 * trigger and enables the four option colliders only while open.
 */
using UnityEngine;

public class BtnMenuOption : MonoBehaviour {

	public Animator anim;
	public BoxCollider tSound;
	public BoxCollider tMusic;
	public BoxCollider tFB;
	public BoxCollider tRemoveDL;
	private bool state;

	void Start () {
		// Starts closed, so the first click enables the colliders.
		state = false;
	}
	
	void OnClick () {
		state = !state;
		anim.SetTrigger("transition");
		tSound.enabled = state;
		tMusic.enabled = state;
		tFB.enabled = state;
		tRemoveDL.enabled = state;
	}
}
