using UnityEngine;

/// <summary>
/// Label with the player's first name while logged in to Facebook.
/// </summary>
public class DisplayUsername : MonoBehaviour {
	public UILabel label;

	public void Reset()
	{
		label.text = string.Empty;
	}

	public void UpdateValues()
	{
		label.text = Singleton<PlayerDataController>.Instance.GetMeData().firstname;
	}
}
