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
			List<IEventHandler> list;
			if (!handlers.TryGetValue(eventType, out list))
			{
				handlers[eventType] = list = new List<IEventHandler>();
			}
			if (!unique || !list.Contains(handler))
			{
				list.Add(handler);
			}
		}

		public static void Unsubscribe(string eventType, IEventHandler handler)
		{
			List<IEventHandler> list;
			if (handlers.TryGetValue(eventType, out list))
			{
				list.RemoveAll(h => h == handler);
			}
		}

		public static void DispatchEvent(string eventType, object eventData = null)
		{
			List<IEventHandler> list;
			if (!handlers.TryGetValue(eventType, out list))
			{
				return;
			}
			foreach (IEventHandler handler in list.ToArray())
			{
				// Skips handlers removed earlier in this dispatch and components already destroyed.
				UnityEngine.Object unityObject = handler as UnityEngine.Object;
				if (!list.Contains(handler) || (unityObject is object && unityObject == null))
				{
					continue;
				}
				handler.HandleEvent(eventType, eventData);
			}
		}
	}
}
