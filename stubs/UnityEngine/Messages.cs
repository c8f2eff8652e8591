// Part of the engine stand-in: finds a script's message methods (Awake, Start, Update, OnClick...) by name, private
// or public, in the script's class or its base classes, and calls them as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	static class Messages {
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

		// The most derived method of that name; with an argument a one-parameter overload is preferred.
		static MethodInfo Find(Type type, string name, bool withArg) {
			string key = type.FullName + ":" + name + ":" + withArg;
			MethodInfo m;
			if (cache.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (mi.Name != name || mi.IsGenericMethod || mi.GetParameters().Length > 1) continue;
					if (m == null || (mi.GetParameters().Length == 1) == withArg) m = mi;
				}
			}
			cache[key] = m;
			return m;
		}

		// Calls the method if the script has it; a method that returns IEnumerator runs as a coroutine.
		internal static bool Send(MonoBehaviour mb, string name, object arg = null) {
			MethodInfo m = Find(mb.GetType(), name, arg != null);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
			try {
				object result = m.Invoke(mb, args);
				if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			} catch (ArgumentException e) {
				Debug.LogException(e);
			}
			return true;
		}
	}
}
