/*
 * Logs and quits the application when this component receives an OnClick message.
 */
using UnityEngine;

public class BtnQuitApp : MonoBehaviour {

	void OnClick()
	{
		DebugExt.Log("quit app");
		Application.Quit();
	}
}
