/*
 * Gives the whole app one GameEventListener instance. The instance is created lazily by the first
 * Add, Remove or Broadcast call, so no setup order is needed.
 */
using UnityEngine;

// A static global listener to use custom events
// asynchroner messages
public class GlobalEventListener : Singleton<GlobalEventListener> 
{
	private GameEventListener m_eventListener;
	
	/// <summary>
	/// The constructor is protected, so callers reach this class through Singleton's Instance.
	/// </summary>
	protected GlobalEventListener() { }
	
	private void CheckEventListenerCreation()
	{
		if(m_eventListener == null) m_eventListener = new GameEventListener();
	}
	
	public void AddEventListener<T>( string eventName, Callback<T> handler) 
	{
		CheckEventListenerCreation();
		m_eventListener.AddEventListener<T>(eventName, handler);
	}
	
	public void RemoveEventListener<T>( string eventName, Callback<T> handler)
	{
		CheckEventListenerCreation();
		m_eventListener.RemoveEventListener<T>(eventName, handler);
	}
	
	public void BroadcastEvent<T>( string eventName, T eventOrigin = default(T)) 
	{
		CheckEventListenerCreation();
		m_eventListener.BroadcastEvent<T>(eventName, eventOrigin);
	}
}
