/*
 * A lazily created shared instance keeps one badge count and one listener list per notification
 * type. SetNotificationCount is the only place a count changes, and it pushes the new value to
 * that type's listeners. Init ties the SocialHub count to SocialHelpManager's completed-request
 * event and also applies the entries it already holds. Listeners stay until they are deregistered
 * or Dispose clears them all, but Dispose leaves the counts in place.
 */
using System.Collections.Generic;
using Kitty.Managers;

namespace Kitty.Social
{
	public enum SocialNotificationType
	{
		SocialHub,
		ClanHub,
		ClanChat
	}

	public interface ISocialNotificationListener
	{
		void OnNotificationUpdate(SocialNotificationType type, int value);
	}

	/// <summary>
	/// Badge counts of the social buttons; listeners hear each new count.
	/// </summary>
	public class SocialNotificationCenter
	{
		private static SocialNotificationCenter instance;

		private readonly Dictionary<SocialNotificationType, int> counts = new Dictionary<SocialNotificationType, int>();
		private readonly Dictionary<SocialNotificationType, List<ISocialNotificationListener>> listeners = new Dictionary<SocialNotificationType, List<ISocialNotificationListener>>();

		public static SocialNotificationCenter Instance
		{
			get { return instance ?? (instance = new SocialNotificationCenter()); }
		}

		/// <summary>
		/// Counts are kept from world to world; Dispose drops the listeners. The social hub's count is the number of
		/// the player's completed help requests, set whenever they are fetched.
		/// </summary>
		public void Init()
		{
			// Unsubscribing first keeps repeated Init calls from adding the handler twice, so each
			// fetch sets the count once.
			SocialHelpManager.UsersCompletedRequestsRetrievedEvent -= OnUsersCompletedRequests;
			SocialHelpManager.UsersCompletedRequestsRetrievedEvent += OnUsersCompletedRequests;
			OnUsersCompletedRequests(SocialHelpManager.UsersCompletedRequestEntries);
		}

		public void Dispose()
		{
			listeners.Clear();
		}

		/// <summary>With notifyNow the listener hears the current count at once.</summary>
		public void Register(SocialNotificationType type, ISocialNotificationListener listener, bool notifyNow)
		{
			List<ISocialNotificationListener> typeListeners;
			if (!listeners.TryGetValue(type, out typeListeners))
			{
				listeners[type] = typeListeners = new List<ISocialNotificationListener>();
			}
			// A second registration of the same listener is ignored, so it hears each update once
			// per type.
			if (!typeListeners.Contains(listener))
			{
				typeListeners.Add(listener);
			}
			if (notifyNow)
			{
				listener.OnNotificationUpdate(type, GetNotificationCount(type));
			}
		}

		public void Deregister(SocialNotificationType type, ISocialNotificationListener listener)
		{
			List<ISocialNotificationListener> typeListeners;
			if (listeners.TryGetValue(type, out typeListeners))
			{
				typeListeners.Remove(listener);
			}
		}

		public int GetNotificationCount(SocialNotificationType type)
		{
			int count;
			// A type whose count was never set reads as 0.
			return counts.TryGetValue(type, out count) ? count : 0;
		}

		private void OnUsersCompletedRequests(List<SocialHelpManager.SocialHelpRequestEntry> requests)
		{
			// A null list counts as no completed requests: null gives 0, and three entries give 3.
			SetNotificationCount(SocialNotificationType.SocialHub, requests == null ? 0 : requests.Count);
		}

		public void SetNotificationCount(SocialNotificationType type, int count)
		{
			counts[type] = count;
			List<ISocialNotificationListener> typeListeners;
			if (listeners.TryGetValue(type, out typeListeners))
			{
				// Looping over a copy lets a listener register or deregister during its callback
				// without breaking the loop.
				foreach (ISocialNotificationListener listener in typeListeners.ToArray())
				{
					listener.OnNotificationUpdate(type, count);
				}
			}
		}
	}
}
