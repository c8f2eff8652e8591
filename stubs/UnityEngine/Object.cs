// Stand-in for UnityEngine.Object (the engine is not available here): identity, names, destruction with Unity's
// "destroyed equals null" rule, Instantiate as a deep copy of serialized fields, DontDestroyOnLoad and the finders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int nextId;
		readonly int instanceId = ++nextId;
		string m_name = "";
		internal bool destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public int GetInstanceID() { return instanceId; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public override bool Equals(object other) { return this == (other as Object); }

		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) return;
			EngineHost.QueueDestroy(obj, Time.time + t);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			// A child's call marks the root of its hierarchy here, unlike Unity, which accepts
			// only root objects or components on them and warns otherwise.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type) {
			foreach (Object o in FindAll(type)) return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return FindAll(typeof(T)).Cast<T>().ToArray();
		}

		static IEnumerable<Object> FindAll(Type type) {
			foreach (GameObject go in EngineHost.AllObjects) {
				if (!go.activeInHierarchy) continue;
				// Asking for Object itself yields only GameObjects here, unlike Unity, where
				// FindObjectsOfType(typeof(Object)) also returns the components.
				if (type.IsAssignableFrom(typeof(GameObject))) { yield return go; continue; }
				foreach (Component c in go.components.ToArray())
					if (type.IsInstanceOfType(c)) yield return c;
			}
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Instantiate((Object)original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return (T)Instantiate((Object)original, parent);
		}

		public static Object Instantiate(Object original) { return Instantiate(original, null); }

		public static Object Instantiate(Object original, Transform parent) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject source = comp != null ? comp.gameObject : original as GameObject;
			if (source == null) {
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Cloner.CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			EngineHost.BeginDefer();
			try {
				GameObject root = Cloner.CloneHierarchy(source, map);
				root.name = source.name + "(Clone)";
				if (parent != null) root.transform.SetParent(parent, false);
				EngineHost.Refresh(root);
				return comp != null ? map[comp] : root;
			} finally {
				EngineHost.EndDefer();
			}
		}
	}

	// Copies a hierarchy the way Unity's serializer does: serialized fields only (public, or marked
	// SerializeField), references inside the copied hierarchy pointing at the copies.
	static class Cloner {
		internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map) {
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneObjects(source, null, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			return root;
		}

		static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs) {
			GameObject copy = new GameObject(source.name);
			copy.SetActive(source.activeSelf);
			if (parent != null) copy.transform.SetParent(parent, false);
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component cc = copy.AttachComponent(c.GetType());
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in source.transform.children.ToArray())
				CloneObjects(child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!IsSerialized(f)) continue;
					object v = CopyValue(f.GetValue(from), map);
					if (v != Skip) f.SetValue(to, v);
				}
			}
		}

		// As Unity's serializer leaves them on a new component or asset: no serialized string, list, array or
		// serializable object is null.
		internal static void InitSerialized(object target, int depth) {
			if (depth > 7) return;
			for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!IsSerialized(f) || f.GetValue(target) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(target, "");
					else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
					else if (IsSerializableClass(ft)) {
						object value = Activator.CreateInstance(ft);
						InitSerialized(value, depth + 1);
						f.SetValue(target, value);
					}
				}
			}
		}

		// A plain class of the game's that Unity would serialize field by field.
		static bool IsSerializableClass(Type t, bool withConstructor = true) {
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false) && (!withConstructor || t.GetConstructor(Type.EmptyTypes) != null)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		internal static bool IsSerialized(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static readonly object Skip = new object();

		static object Element(object value, Dictionary<Object, Object> map) {
			object v = CopyValue(value, map);
			return v == Skip ? null : v;
		}

		// Values of types Unity does not serialize are left as the copy's constructor made them.
		static object CopyValue(object value, Dictionary<Object, Object> map) {
			if (value == null) return null;
			Object o = value as Object;
			if (o != null) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type vt = value.GetType();
			// Every struct is copied as it stands, unlike Unity, which does not serialize a struct
			// type without [Serializable] and so leaves that field as the copy's constructor made
			// it.
			if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType) return value;
			if (vt.IsArray) {
				Array src = (Array)value;
				Array dst = Array.CreateInstance(vt.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(Element(src.GetValue(i), map), i);
				return dst;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				IList dst = (IList)Activator.CreateInstance(vt);
				// A list of lists is copied element by element here, while Unity does not
				// serialize nested lists, so there the clone keeps its constructor's value.
				foreach (object e in (IList)value) dst.Add(Element(e, map));
				return dst;
			}
			// A copied object is made without its constructor when it has none without arguments, as Unity does.
			if (IsSerializableClass(vt, false)) {
				object copy = vt.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(vt) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
				CopyFields(value, copy, map);
				return copy;
			}
			return Skip;
		}
	}
}
