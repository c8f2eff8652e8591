/*
 * On Escape, which Unity also reports for Android's back button, goes from levelSelection back to
 * menu and quits from menu; other scenes ignore it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AndroidKeyInput : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("levelSelection"))
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
			} else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("menu")){
				Application.Quit();
			}
		}
	}
}
