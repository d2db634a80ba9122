/*
 * Keeps one chat topic at a time over the client's ops. Connect records the topic and the starting
 * index, and every request goes through Op, which ignores replies meant for a topic that is no
 * longer current. Op also turns each returned message into a Received event and keeps LastMessage
 * at the highest index seen. Disconnect is local only: nothing is sent to the server.
 */
using System;
using System.Collections.Generic;
using gs.data;

namespace gs.chat {
	/// <summary>
	/// Chat over the client's named ops: "chat.connect" {topic, after}, "chat.get" {topic, start, count} and
	/// "chat.send" {topic, message} each answer {"messages": [{index, tag, name, body, timestamp, userTag,
	/// userData}]}, which arrive one by one through Received. Errors are {"error": ChatError, "msg"}.
	/// </summary>
	public class ClientChatManager : ChatManager {
		public event EventHandler<ChatEventArgs> Received;
		public event EventHandler Disconnected;
		public event EventHandler<ChatEventArgs> Error;

		readonly Client client;
		/// <summary>
		/// The current topic; null after Disconnect, and Send and GetMessages use whatever value it
		/// holds, null included.
		/// </summary>
		string topic;

		public ClientChatManager(Client client) {
			this.client = client;
			// -1 means no message has been seen yet.
			LastMessage = -1;
		}

		public bool IsConnected { get; private set; }
		public int LastMessage { get; private set; }

		public bool Connect(string topic, int lastMessage = -1) {
			this.topic = topic;
			LastMessage = lastMessage;
			// IsConnected turns true only when a non-error reply arrives while this topic is still
			// current; the method itself returns true before any reply.
			Op("chat.connect", Data.Obj("topic", topic, "after", lastMessage), () => IsConnected = true);
			return true;
		}

		public void Disconnect() {
			IsConnected = false;
			// Clearing the topic makes every reply still outstanding be ignored by Op.
			topic = null;
			if (Disconnected != null) {
				Disconnected(this, EventArgs.Empty);
			}
		}

		public ChatMessage CreateMessage(ChatMessageType tag, string body, string userTag = null, object userData = null) {
			return new ClientChatMessage { Tag = tag, Body = body, UserTag = userTag, UserData = userData, Name = client.ClientId, Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
		}

		public void Send(ChatMessage message) {
			ClientChatMessage sent = message as ClientChatMessage;
			// Only a ClientChatMessage carries a tag and user tag; any other ChatMessage is sent
			// as TEXT with a null userTag.
			Op("chat.send", Data.Obj("topic", topic, "message", Data.Obj("tag", sent == null ? ChatMessageType.TEXT.ToString() : sent.Tag.ToString(),
				"name", message.Name, "body", message.Body, "userTag", sent == null ? null : sent.UserTag, "userData", message.UserData)), null);
		}

		public void GetMessages(int start, int count) {
			Op("chat.get", Data.Obj("topic", topic, "start", start, "count", count), null);
		}

		public void RequestGift(string itemId, string requestId) {
			// The item id travels as the message body and the request id as its userTag.
			Send(CreateMessage(ChatMessageType.GIFT_REQUEST, itemId, requestId));
		}

		void Op(string name, IDictionary<string, object> data, Action connected) {
			// Captures the topic at send time: after Connect("a") and then Connect("b"), a late
			// reply for "a" is ignored, errors and messages alike.
			string opTopic = topic;
			client.AsyncOp(name, data, reply => {
				if (opTopic != topic) {
					return;
				}
				if (reply.ContainsKey("error")) {
					if (Error != null) {
						Error(this, new ChatEventArgs { Error = Data.Opt(reply, "error", ChatError.ERROR) });
					}
					return;
				}
				if (connected != null) {
					connected();
				}
				// A reply without "messages" counts as an empty list, and messages are raised in
				// the order the server listed them.
				foreach (object m in Data.Opt(reply, "messages", new List<object>())) {
					ClientChatMessage message = new ClientChatMessage {
						Index = Data.Opt(m, "index", 0), Tag = Data.Opt(m, "tag", ChatMessageType.TEXT), Name = Data.Opt<string>(m, "name"),
						Body = Data.Opt<string>(m, "body"), Timestamp = Data.Opt(m, "timestamp", 0L), UserTag = Data.Opt<string>(m, "userTag"),
						UserData = Data.Opt<object>(m, "userData")
					};
					// With LastMessage at 5 and incoming indexes 3 and 7 it becomes 7, so an older
					// page fetched with chat.get never lowers it.
					LastMessage = Math.Max(LastMessage, message.Index);
					if (Received != null) {
						Received(this, new ChatEventArgs { Message = message });
					}
				}
			});
		}
	}

	/// <summary>A message with the log fields ChatMessage leaves out.</summary>
	public class ClientChatMessage : ChatMessage {
		public int Index { get; set; }
		public ChatMessageType Tag { get; set; }
		public string UserTag { get; set; }
	}
}
