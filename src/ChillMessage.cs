using UnityEngine;

// "Calm down" message shown for a few seconds after quick wrong taps (BGCollider); the debug popup
// can turn it off.
public class ChillMessage : MonoBehaviour
{
	public static bool DISABLE_CHILL_MSG;

	public float duration = 3f;

	public void Show()
	{
		gameObject.SetActive(true);
		CancelInvoke("Hide");
		Invoke("Hide", duration);
	}

	private void Hide()
	{
		gameObject.SetActive(false);
	}
}
