// Stand-in for NGUI's UIRect (outside code, not available here): the base of widgets and panels, with their alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	public abstract float alpha { get; set; }

	public GameObject cachedGameObject { get { return gameObject; } }

	// NGUI re-finds the widget's panel here; the stand-in keeps no panel links, so there is nothing to refresh.
	public virtual void ParentHasChanged() { }
}
