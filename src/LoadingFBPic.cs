using UnityEngine;
using System.Collections;

public class LoadingFBPic : MonoBehaviour {
	public UITexture texturePic;
	public GameObject m_loading;
	
	private string m_url;
	private delegate void LoadPictureCallback(Texture texture);

	void OnEnable()
	{
		// Reloads the last URL each time the object is re-enabled; before the first Init call
		// there is no URL, so nothing loads.
		if (!string.IsNullOrEmpty(m_url))
		{
			Init (m_url);
		}
	}

	public void Init(string pictureUrl)
	{
		// Kept so OnEnable can start the same download again later.
		m_url = pictureUrl;
		if (m_loading != null)
			m_loading.SetActive (true);
		LoadPicture(pictureUrl, (AvatarPictureCallback));
	}
	
	private void AvatarPictureCallback(Texture texture)
	{
		if (m_loading != null)
			m_loading.SetActive (false);
		// A failed download only hides the loading object and leaves the current texture
		// unchanged.
		if (texture == null)
			return;
		texturePic.mainTexture = texture;
	}
	
	private IEnumerator LoadPictureEnumerator(string url, LoadingFBPic.LoadPictureCallback callback)
	{
		WWW www = new WWW(url);
		yield return www;
		
		// Runs even when the download failed, with no texture then.
		callback(string.IsNullOrEmpty(www.error) ? www.texture : null);
		// Disposed only after the callback has used the texture.
		www.Dispose();
	}
	
	private void LoadPicture(string url, LoadingFBPic.LoadPictureCallback callback)
	{
		StartCoroutine(LoadPictureEnumerator(url, callback));
	}
}
