using System.Collections.Generic;
using System.Linq;
using gs.chat;
using gs.data;

namespace Kitty.Managers
{
	/// <summary>
	/// The clan chat's messages and which of them the player has read (by timestamp).
	/// </summary>
	public class KittyChatManager
	{
		private static KittyChatManager instance;

		public static KittyChatManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new KittyChatManager();
				}
				return instance;
			}
		}

		private readonly List<ChatMessage> messages = new List<ChatMessage>();

		/// <summary>
		/// Timestamp (ms) of the newest message the player has seen.
		/// </summary>
		public long LastReadTimestamp { get; set; }

		public int UnreadMessageCount
		{
			get { return messages.Count(IsMessageUnread); }
		}

		public bool IsMessageUnread(ChatMessage message)
		{
			return message.Timestamp > LastReadTimestamp;
		}

		/// <summary>
		/// A message with no sender id in its metadata comes from the clan service itself.
		/// </summary>
		public bool IsSystemMessage(ChatMessage message)
		{
			return !Data.Has<string>(message.UserData, "client-id") && !Data.Has<string>(message.UserData, "social-id");
		}
	}
}
