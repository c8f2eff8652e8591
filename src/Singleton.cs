using UnityEngine;

// Unity singleton: Instance is the loaded scenes' object of type T, or else a new one on its own object that is kept
// across scene loads. Once the application has quit, no new object is made.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_instance;
	private static bool applicationIsQuitting = false;

	public static T Instance
	{
		get
		{
			if (applicationIsQuitting && !Application.isPlaying) return null;
			applicationIsQuitting = false;
			if (m_instance == null)
			{
				m_instance = (T)FindObjectOfType(typeof(T));
				if (m_instance == null)
				{
					GameObject singleton = new GameObject("(singleton) " + typeof(T).ToString());
					m_instance = singleton.AddComponent<T>();
					DontDestroyOnLoad(singleton);
				}
			}
			return m_instance;
		}
	}

	public virtual void OnApplicationQuit()
	{
		applicationIsQuitting = true;
	}
}
