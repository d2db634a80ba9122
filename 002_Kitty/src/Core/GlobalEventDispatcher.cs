using System.Collections.Generic;

namespace Core
{
	/// <summary>
	/// Synchronous global events by name. Handlers may (un)subscribe during a dispatch.
	/// </summary>
	public static class GlobalEventDispatcher
	{
		private static readonly Dictionary<string, List<IEventHandler>> handlers = new Dictionary<string, List<IEventHandler>>();

		/// <summary>
		/// With unique set, a handler already subscribed to the type is not added again.
		/// </summary>
		public static void Subscribe(string eventType, IEventHandler handler, bool unique = false)
		{
			List<IEventHandler> subscribers;
			if (!handlers.TryGetValue(eventType, out subscribers))
			{
				handlers[eventType] = subscribers = new List<IEventHandler>();
			}
			if (!unique || !subscribers.Contains(handler))
			{
				subscribers.Add(handler);
			}
		}

		public static void Unsubscribe(string eventType, IEventHandler handler)
		{
			List<IEventHandler> subscribers;
			if (handlers.TryGetValue(eventType, out subscribers))
			{
				subscribers.RemoveAll(h => h == handler);
			}
		}

		public static void DispatchEvent(string eventType, object eventData = null)
		{
			List<IEventHandler> subscribers;
			if (!handlers.TryGetValue(eventType, out subscribers))
			{
				return;
			}
			foreach (IEventHandler handler in subscribers.ToArray())
			{
				// Skips handlers removed earlier in this dispatch and components already destroyed.
				UnityEngine.Object unityObject = handler as UnityEngine.Object;
				if (!subscribers.Contains(handler) || (unityObject is object && unityObject == null))
				{
					continue;
				}
				handler.HandleEvent(eventType, eventData);
			}
		}
	}
}
