// Stand-in for NGUI's EventDelegate (outside code, not available here): a callback kept in a list (a tween's
// onFinished) and called by Execute; one-shot entries are removed when they fire. A callback on a script is also kept
// as target and method name, so copies made by Instantiate call the copied script.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate {
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;
	[NonSerialized] Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call) {
		mCallback = call;
		target = call.Target as MonoBehaviour;
		if (target != null) methodName = call.Method.Name;
	}

	public EventDelegate(MonoBehaviour target, string methodName) {
		this.target = target;
		this.methodName = methodName;
	}

	bool Is(Callback call) {
		if (mCallback != null) return mCallback == call;
		return target != null && ReferenceEquals(target, call.Target) && methodName == call.Method.Name;
	}

	public void Execute() {
		if (mCallback == null && target != null && !string.IsNullOrEmpty(methodName)) {
			for (Type t = target.GetType(); t != null && mCallback == null; t = t.BaseType) {
				MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), target, m);
			}
		}
		if (mCallback != null) mCallback();
	}

	// An entry already in the list for the same callback is kept instead of adding a second one.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false) {
		foreach (EventDelegate d in list)
			if (d != null && d.Is(callback)) return d;
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) {
			if (d == null) continue;
			if (d.oneShot) list.Remove(d);
			d.Execute();
		}
	}
}
