/*
 * Keeps one multicast delegate per event name. Handlers are combined on add, removed on remove,
 * and invoked together on broadcast.
 */
using System;
using System.Collections.Generic;

public class GameEventListener
{
	private Dictionary<string, Delegate> events = new Dictionary<string, Delegate>();

	public void AddEventListener<T>(string eventName, Callback<T> handler)
	{
		if (!events.ContainsKey(eventName))
		{
			events.Add(eventName, null);
		}

		events[eventName] = (Callback<T>)Delegate.Combine((Callback<T>)events[eventName], handler);
	}

	public void RemoveEventListener<T>(string eventName, Callback<T> handler)
	{
		if (events.ContainsKey(eventName))
		{
			events[eventName] = (Callback<T>)Delegate.Remove((Callback<T>)events[eventName], handler);

		}
	}

	public void BroadcastEvent<T>(string eventName, T eventOrigin = default(T))
	{
		Delegate outDelegate;
		if (events.TryGetValue(eventName, out outDelegate))
		{
			// A delegate stored under another type argument yields null here, so nothing runs.
			// After the last removal the entry stays, holding null.
			var callBack = outDelegate as Callback<T>;
			if (callBack != null)
			{
				callBack(eventOrigin);
			}
		}
	}
}
