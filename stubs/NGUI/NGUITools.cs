// Stand-in for NGUI's NGUITools (outside code, not available here): adding a prefab copy under a parent, destroying,
// telling widgets their parent changed, and an object's path in the hierarchy.
using UnityEngine;

public static class NGUITools {
	// The copy keeps the prefab's name (no "(Clone)"), sits at the parent's origin and has scale one.
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = parent != null ? Object.Instantiate(prefab, parent.transform) : Object.Instantiate(prefab);
		go.name = prefab.name;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	// A GameObject leaves its parent at once (Destroy itself happens at the end of the frame).
	public static void Destroy(Object obj) {
		GameObject go = obj as GameObject;
		if (go) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void MarkParentAsChanged(GameObject go) {
		foreach (UIRect rect in go.GetComponentsInChildren<UIRect>(true)) rect.ParentHasChanged();
	}

	// "root/child/go".
	public static string GetHierarchy(GameObject obj) {
		string path = obj.name;
		for (Transform t = obj.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}
}
