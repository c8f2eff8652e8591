/*
 * OnClick asks the SoundHandler singleton to play level music for the serialized tag.
 */
using UnityEngine;

public class TestLevelMusic : MonoBehaviour
{
	[SerializeField]
	private string tag;
	private void OnClick ()
	{
		Singleton<SoundHandler>.Instance.PlayLevelMusic(tag);
	}
}
