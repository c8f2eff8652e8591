using UnityEngine;

/// <summary>
/// Button that opens its url.
/// </summary>
public class OpenURL : MonoBehaviour {
	public string url;

	void OnClick()
	{
		Application.OpenURL(url);
	}
}
