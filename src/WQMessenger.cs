using System;
using System.Collections.Generic;

/// <summary>
/// Message hub: listeners are kept per message name, and a broadcast calls every listener of that
/// name with its argument. RemoveListener drops one; Cleanup drops them all.
/// </summary>
public static class WQMessenger
{
	static Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

	public static void AddListener<T>(string eventType, WQCallback<T> handler)
	{
		if (!listeners.ContainsKey(eventType)) {
			listeners[eventType] = new List<Delegate>();
		}
		listeners[eventType].Add(handler);
	}

	public static void RemoveListener<T>(string eventType, WQCallback<T> handler)
	{
		if (listeners.ContainsKey(eventType)) {
			listeners[eventType].Remove(handler);
		}
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		if (!listeners.ContainsKey(eventType)) {
			return;
		}
		// A copy, so a listener that adds another does not break the loop.
		foreach (var handler in listeners[eventType].ToArray()) {
			((WQCallback<T>)handler)(arg1);
		}
	}

	public static void Cleanup()
	{
		listeners.Clear();
	}
}
