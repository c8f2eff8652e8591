/*
 * Logs out of Facebook, replaces the player data with a fresh default player, and reloads the
 * active scene.
 */
using UnityEngine;

public class ResetPlayer : MonoBehaviour {

	void OnClick()
    {
        Facebook.Unity.FB.LogOut();
        Singleton<PlayerDataController>.Instance.Player = new PlayerDesc();
        Singleton<PlayerDataController>.Instance.SetDefaults();
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
