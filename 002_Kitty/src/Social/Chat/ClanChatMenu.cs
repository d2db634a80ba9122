/*
 * Lists the clan chat from KittyChatManager while shown: Show rebuilds every row from the stored
 * messages and subscribes to new ones, and Hide unsubscribes and destroys the rows. Messages
 * arriving while shown are appended and at once marked read, so nothing stays unread while the
 * window is open. Init must run once to hide the template and the window.
 */
using System;
using System.Collections.Generic;
using gs.chat;
using Kitty.Managers;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.Social.Chat
{
	/// <summary>
	/// The clan chat window ("ClanChatUI"): one row per message of KittyChatManager (copies of the entry
	/// template, striped, new ones badged), and the send box. Showing it marks every message read. Hide
	/// closes it and calls the callback given to Show.
	/// </summary>
	public class ClanChatMenu : MonoBehaviour
	{
		[SerializeField]
		private ClanChatMenuEntry entryTemplate;

		[SerializeField]
		private UIGrid entryGrid;

		[SerializeField]
		private TMP_InputFieldNGUI messageInput;

		/// <summary>
		/// Rows in display order; the count decides each new row's stripe.
		/// </summary>
		private readonly List<ClanChatMenuEntry> entries = new List<ClanChatMenuEntry>();
		private Action closeCallback;

		public IList<ClanChatMenuEntry> Entries
		{
			get { return entries; }
		}

		public void Init()
		{
			entryTemplate.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}

		public void Show(Action closeCallback)
		{
			this.closeCallback = closeCallback;
			gameObject.SetActive(true);
			ClearEntries();
			foreach (ChatMessage message in KittyChatManager.Instance.Messages)
			{
				AddEntry(message);
			}
			// Subscribed after the existing messages are added, so none is listed twice.
			KittyChatManager.Instance.MessageReceived += OnMessageReceived;
			KittyChatManager.Instance.MarkAllRead();
		}

		public void Hide()
		{
			KittyChatManager.Instance.MessageReceived -= OnMessageReceived;
			ClearEntries();
			gameObject.SetActive(false);
			Action callback = closeCallback;
			// Cleared before the call, so a callback that shows the menu again keeps its new
			// callback.
			closeCallback = null;
			if (callback != null)
			{
				callback();
			}
		}

		public void OnClosePressed()
		{
			Hide();
		}

		public void OnSendPressed()
		{
			// The placeholder text is never sent; after sending, the input is emptied.
			if (!messageInput.IsDefaultText)
			{
				KittyChatManager.Instance.SendMessage(messageInput.text);
				messageInput.text = string.Empty;
			}
		}

		public void Dispose()
		{
			KittyChatManager.Instance.MessageReceived -= OnMessageReceived;
			ClearEntries();
			closeCallback = null;
		}

		private void OnMessageReceived(ChatMessage message)
		{
			AddEntry(message);
			KittyChatManager.Instance.MarkAllRead();
		}

		private void AddEntry(ChatMessage message)
		{
			ClanChatMenuEntry entry = Instantiate(entryTemplate);
			entry.transform.SetParent(entryGrid.transform, false);
			entry.gameObject.SetActive(true);
			// Rows at even positions, starting with the first, get the true stripe value.
			entry.Init(message, entries.Count % 2 == 0, true);
			entries.Add(entry);
			entryGrid.Reposition();
		}

		private void ClearEntries()
		{
			foreach (ClanChatMenuEntry entry in entries)
			{
				entry.Dispose();
				Destroy(entry.gameObject);
			}
			entries.Clear();
		}
	}
}
