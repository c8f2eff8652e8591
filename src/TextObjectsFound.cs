using UnityEngine;

// Header count of the objects found: "found / to find", or only the count on blitz levels.
public class TextObjectsFound : MonoBehaviour
{
	public UILabel label;

	private GameController m_gc;

	void OnDestroy()
	{
		if (Singleton<GlobalEventListener>.Instance)
		{
			Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_NB_OBJECTS, UpdateNbObjects);
		}
	}

	public void InitValues()
	{
		m_gc = Singleton<GameController>.Instance;
		gameObject.SetActive(true);

		Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_NB_OBJECTS, UpdateNbObjects);
		Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.UPDATE_NB_OBJECTS, UpdateNbObjects);
		UpdateNbObjects(0);
	}

	// Gameplays that show the count elsewhere hide it.
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void UpdateNbObjects(int nb)
	{
		if (GameplayBase.IsBlitz(m_gc.levelDesc.gameplay))
		{
			label.text = nb.ToString();
		}
		else
		{
			label.text = nb + " / " + m_gc.levelDesc.objectToFound;
		}
	}
}
