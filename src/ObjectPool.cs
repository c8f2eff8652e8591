using System;
using System.Collections.Generic;
using UnityEngine;

// Named pools of prefab copies. The scene lists the pools: a name, the prefab and how many copies to make at
// start. A pooled object waits inactive under the pool; GetFromPool hands one out, or a new copy when the
// pool is empty, and Pool takes it back.
public class ObjectPool : Singleton<ObjectPool> {
	[Serializable]
	public class PoolDesc {
		public string name;
		public GameObject prefab;
		public int count;
	}

	public List<PoolDesc> pools = new List<PoolDesc>();

	private Dictionary<string, List<GameObject>> m_pooled = new Dictionary<string, List<GameObject>>();

	protected ObjectPool() { }

	void Awake() {
		foreach (PoolDesc desc in pools) {
			GetList(desc.name);
			for (int i = 0; i < desc.count; i++) {
				GameObject go = Instantiate(desc.prefab);
				go.name = desc.name;
				Pool(go, desc.name);
			}
		}
	}

	// Takes the object back into the pool of its name.
	public void Pool(GameObject obj) {
		Pool(obj, obj.name);
	}

	public void Pool(GameObject obj, string name) {
		List<GameObject> list = GetList(name);
		obj.SetActive(false);
		obj.transform.parent = transform;
		if (!list.Contains(obj)) {
			list.Add(obj);
		}
	}

	public GameObject GetFromPool(string name) {
		return GetFromPool(name, true);
	}

	// Null when no pool has that name. With activate false the object is handed out inactive, for the caller
	// to place before it shows.
	public GameObject GetFromPool(string name, bool activate) {
		List<GameObject> list = GetPooledObjectList(name);
		if (list != null) {
			list.RemoveAll(go => go == null);
		}
		GameObject obj = null;
		if (list != null && list.Count > 0) {
			obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
		} else {
			PoolDesc desc = pools.Find(p => p.name == name);
			if (desc == null || desc.prefab == null) {
				return null;
			}
			obj = Instantiate(desc.prefab);
			obj.SetActive(false);
			obj.name = name;
		}
		obj.transform.parent = null;
		obj.SetActive(activate);
		return obj;
	}

	// The objects waiting in the pool of that name, null when there is no such pool.
	public List<GameObject> GetPooledObjectList(string name) {
		List<GameObject> list;
		m_pooled.TryGetValue(name, out list);
		return list;
	}

	private List<GameObject> GetList(string name) {
		List<GameObject> list;
		if (!m_pooled.TryGetValue(name, out list)) {
			list = new List<GameObject>();
			m_pooled.Add(name, list);
		}
		return list;
	}
}
