using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using gs;
using gs.chat;
using gs.clan;
using gs.data;
using Kitty.DataModel.Clans;
using Kitty.Social;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.Managers
{
	/// <summary>
	/// The clan chat: connects gs.chat to the player's clan (at start and on every clan change), keeps its
	/// messages, asks for newer ones every few seconds, and which of them the player has read (by timestamp,
	/// kept in PlayerPrefs). The unread count feeds the HUD's ClanChat notification.
	/// </summary>
	public class KittyChatManager
	{
		private const float POLL_SECONDS = 5f;
		private const string LAST_READ_PREF = "chat-last-read";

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
		private string topic;

		public event Action<ChatMessage> MessageReceived;

		public IList<ChatMessage> Messages
		{
			get { return messages; }
		}

		/// <summary>
		/// Timestamp (ms) of the newest message the player has seen.
		/// </summary>
		public long LastReadTimestamp
		{
			get { return long.Parse(PlayerPrefs.GetString(LAST_READ_PREF, "0")); }
			set { PlayerPrefs.SetString(LAST_READ_PREF, value.ToString()); }
		}

		public int UnreadMessageCount
		{
			get { return messages.Count(IsMessageUnread); }
		}

		/// <summary>
		/// Starts over with the connected client: follows its clan and syncs the player's clan data.
		/// </summary>
		public void Init()
		{
			messages.Clear();
			topic = null;
			// Landing runs again on the same client, so each handler is added once.
			GS.Api.ClanManager.OnConnect -= OnClanChanged;
			GS.Api.ClanManager.OnDisconnect -= OnClanChanged;
			GS.Api.ChatManager.Received -= OnReceived;
			GS.Api.ClanManager.OnConnect += OnClanChanged;
			GS.Api.ClanManager.OnDisconnect += OnClanChanged;
			GS.Api.ChatManager.Received += OnReceived;
			GS.Api.ClanManager.syncUser();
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

		public void MarkAllRead()
		{
			if (messages.Count > 0)
			{
				LastReadTimestamp = Math.Max(LastReadTimestamp, messages.Max(m => m.Timestamp));
			}
			UpdateNotification();
		}

		/// <summary>
		/// Sends a text to the clan with the sender's metadata (ids, display name of state "account.displayName", rank
		/// text and colour).
		/// </summary>
		public void SendMessage(string body)
		{
			var userData = new Dictionary<string, object> { { "client-id", GS.Api.ClientId }, { "social-id", GS.Api.SocialId ?? string.Empty },
				{ "display-name", Data.Opt<string>(KittyDataManager.State, "account.displayName") } };
			ClanRoleDef role = ClanDataManager.GetClanRoleDef(GS.Api.ClanManager.currentClan, ServerIdentityManager.ClientIdentity);
			if (role != null)
			{
				userData["clan-rank-id"] = LocalizationUtils.Get(role.DisplayId);
				userData["clan-rank-color"] = role.ColorHex;
			}
			GS.Api.ChatManager.Send(GS.Api.ChatManager.CreateMessage(ChatMessageType.TEXT, body, null, userData));
		}

		private void OnClanChanged(object sender, ClanManagerEventArgs e)
		{
			gs.clan.Clan clan = GS.Api.ClanManager.currentClan;
			if (clan != null && clan.id == topic)
			{
				return;
			}
			messages.Clear();
			DelayedCallController.CancelCall(Poll);
			topic = clan == null ? null : clan.id;
			if (clan == null)
			{
				GS.Api.ChatManager.Disconnect();
			}
			else
			{
				GS.Api.ChatManager.Connect(topic);
				DelayedCallController.DelayCall(POLL_SECONDS, Poll);
			}
			UpdateNotification();
		}

		private void Poll()
		{
			if (GS.Api.ChatManager.IsConnected)
			{
				GS.Api.ChatManager.GetMessages(GS.Api.ChatManager.LastMessage + 1, 50);
			}
			DelayedCallController.DelayCall(POLL_SECONDS, Poll);
		}

		private void OnReceived(object sender, ChatEventArgs e)
		{
			ClientChatMessage message = e.Message as ClientChatMessage;
			// A send's echo and a poll may bring the same message.
			if (message != null && messages.OfType<ClientChatMessage>().Any(m => m.Index == message.Index))
			{
				return;
			}
			messages.Add(e.Message);
			UpdateNotification();
			if (MessageReceived != null)
			{
				MessageReceived(e.Message);
			}
		}

		private void UpdateNotification()
		{
			SocialNotificationCenter.Instance.SetNotificationCount(SocialNotificationType.ClanChat, UnreadMessageCount);
		}
	}
}
