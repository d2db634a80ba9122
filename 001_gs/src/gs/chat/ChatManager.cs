/*
 * Declares a topic-based chat contract: Connect returns a bool and takes a lastMessage that
 * defaults to -1. CreateMessage returns the ChatMessage that Send accepts, alongside Received,
 * Disconnected and Error events.
 */
using System;

namespace gs.chat
{
    public interface ChatManager {
        event EventHandler<ChatEventArgs> Received;
        event EventHandler Disconnected;
        event EventHandler<ChatEventArgs> Error;

		bool Connect(string topic, int lastMessage=-1);
		bool IsConnected { get; }
		int LastMessage { get; }
		void Disconnect();

		ChatMessage CreateMessage(ChatMessageType tag, string body, string userTag=null, object userData=null);
		void Send(ChatMessage message);
		void GetMessages(int start, int count);

		void RequestGift(string itemId, string requestId);
	}
}
