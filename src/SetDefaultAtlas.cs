/*
 * Gives the serialized atlasPrefab to every active UISprite that has no atlas, logging each one.
 * This runs at Start, in edit mode too, and again whenever doNow is ticked.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetDefaultAtlas : MonoBehaviour {
	
	[SerializeField]
	private UIAtlas atlasPrefab;
	[SerializeField]
	private bool doNow = false;
	
	void Start () {
		if(atlasPrefab == null){
			return;
		}
		foreach(UISprite s in FindObjectsOfType<UISprite>())
		{
			if(s.atlas == null)
			{
				s.atlas = atlasPrefab;
				DebugExt.Log("Set atlas for " + NGUITools.GetHierarchy(s.cachedGameObject));
			}
		}
	}

	void Update()
	{
		if(doNow)
		{
			doNow = false;
			Start();
		}	
	}

}
