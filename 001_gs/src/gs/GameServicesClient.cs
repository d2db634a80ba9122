/*
 * Implements Client over a Backend, numbering each request and keeping its callback until the
 * reply comes back. The backend reports replies through onResponse, which only queues them, and
 * Update later drains the queue into the stored callbacks, so Update must be called regularly or
 * no callback ever runs. Connect has to succeed before ClientId, Config and State hold anything.
 * The chat, clan, friend, PVP and server-time managers are built with this client and send all
 * their traffic through its AsyncOp. Debug flags, identifiers and game events are kept only in
 * local dictionaries.
 */
using System;
using System.Collections.Generic;
using gs.backend;
using gs.data;
using UnityEngine;

namespace gs {
	/// <summary>
	/// The one gs.Client. It sends every operation through its Backend and hands the replies to their
	/// callbacks on the next Update(), so a callback always runs after AsyncOp has returned.
	/// Protocol: Request "Connect" {"clientId": stored id or null} answers {"clientId", "config", "state"};
	/// any reply may be {"error": code, "msg": text}, which goes to the callback unchanged.
	/// </summary>
	public class GameServicesClient : Client, BackendDelegate {
		/// <summary>
		/// PlayerPrefs key for the client id from the last successful Connect; it is read back and
		/// offered to the server on the next Connect.
		/// </summary>
		const string CLIENT_ID_PREF = "gs.clientId";

		public event EventHandler OnConfigChange;
		public event EventHandler OnSocialConnect;
		public event EventHandler OnSocialDisconnect;
		public event EventHandler OnStateChange;
		public event EventHandler OnStateException;
		public event EventHandler OnStateFullUpdateRequested;
		public event EventHandler OnStorageLow;
		public event EventHandler OnStorageAvailable;
		public event EventHandler OnConnectionStatusChange;

		readonly Backend backend;
		/// <summary>
		/// Holds an entry from AsyncOp until its reply is delivered or the op is cancelled; null
		/// callbacks are stored as well, so Cancel still finds them.
		/// </summary>
		readonly Dictionary<uint, AsyncOpCallback> pending = new Dictionary<uint, AsyncOpCallback>();
		/// <summary>
		/// Replies waiting for the next Update; not readonly because Update swaps in a fresh list.
		/// </summary>
		List<KeyValuePair<uint, IDictionary<string, object>>> replies = new List<KeyValuePair<uint, IDictionary<string, object>>>();
		readonly Dictionary<string, object> debugFlags = new Dictionary<string, object>();
		readonly Dictionary<string, string> identifiers = new Dictionary<string, string>();
		/// <summary>
		/// One multicast delegate per game event id, grown by RegisterGameEvent.
		/// </summary>
		readonly Dictionary<string, EventHandler> gameEvents = new Dictionary<string, EventHandler>();
		uint lastRequestId;

		public GameServicesClient(Backend backend) {
			this.backend = backend;
			// Makes the backend report replies and disconnects to this object's onResponse and
			// onDisconnect.
			backend.Delegate = this;
			Analytics = new gs.analytics.LocalAnalytics();
			// The managers get this client and send their ops through its AsyncOp; LocalAnalytics
			// is the only one that does not.
			ClanManager = new gs.clan.LocalClanManager(this);
			ServerTime = new gs.servertime.ClientServerTime(this);
			FriendManager = new gs.friend.LocalFriendManager(this);
			ChatManager = new gs.chat.ClientChatManager(this);
			pvp = new gs.pvp.ClientPVPEventManager(this);
		}

		public bool IsConnected { get; private set; }
		public string ClientId { get; private set; }
		public string SocialId { get; set; }
		public IDictionary<string, object> Config { get; private set; }
		public IDictionary<string, object> State { get; private set; }
		public gs.analytics.Analytics Analytics { get; private set; }
		public gs.clan.ClanManager ClanManager { get; private set; }
		public gs.servertime.ServerTime ServerTime { get; private set; }

		public gs.currency.Wallet Wallet { get { return null; } }
		public IDictionary<string, object> cohort { get { return null; } }
		public gs.persist.Persistence Persistence { get { return null; } }
		public gs.crm.CustomerRelationshipManager CRM { get { return null; } }
		public gs.dlc.DLC DLC { get { return null; } }
		public gs.quest.QuestManager QuestManager { get { return null; } }
		public gs.id.IdentityManager IdentityManager { get { return null; } }
		public gs.chat.ChatManager ChatManager { get; private set; }
		public gs.inbox.Inbox inbox { get { return null; } }
		public gs.events.ServerEvents ServerEvents { get { return null; } }
		public gs.friend.FriendManager FriendManager { get; private set; }
		public gs.gifting.Gifting Gifting { get { return null; } }
		public gs.pvp.PVPEventManager pvp { get; private set; }
		public gs.rating.Rating Rating { get { return null; } }

		public bool IsSocialConnected { get { return false; } }
		public string SocialNetwork { get { return null; } }
		public string SocialNetworkId { get { return null; } }

		/// <summary>
		/// Connects the backend, then sends "Connect"; success or failure runs from a later Update().
		/// </summary>
		public void Connect(Action success, Action<string> failure) {
			// The Connect op is sent only after the backend link is up; a backend connect failure
			// goes straight to failure with the backend's message.
			backend.connect(() => {
				string storedId = PlayerPrefs.GetString(CLIENT_ID_PREF);
				// An empty stored id is sent as null, so the server sees no id rather than an
				// empty one.
				AsyncOp("Connect", Data.Obj("clientId", string.IsNullOrEmpty(storedId) ? null : storedId), reply => {
					// On an error reply, ClientId, Config, State and IsConnected keep their
					// previous values; a reply without "msg" reports "Connect failed".
					if (reply.ContainsKey("error")) {
						failure(Data.Opt<string>(reply, "msg", "Connect failed"));
						return;
					}
					// Data.Get throws when a key is missing, so a reply lacking "config" throws
					// during Update after ClientId has been set, and success never runs.
					ClientId = Data.Get<string>(reply, "clientId");
					Config = Data.Get<IDictionary<string, object>>(reply, "config");
					State = Data.Get<IDictionary<string, object>>(reply, "state");
					PlayerPrefs.SetString(CLIENT_ID_PREF, ClientId);
					IsConnected = true;
					success();
				});
			}, failure);
		}

		public gs.async.AsyncOpHandler AsyncOp(string name, IDictionary<string, object> data = null, AsyncOpCallback callback = null) {
			// Pre-increment, so the first request gets id 1 and ids go up by one per request.
			uint id = ++lastRequestId;
			// The callback is registered before the request goes out, so Update can route a reply
			// whenever it arrives.
			pending[id] = callback;
			backend.sendRequest(new Request(id, name, data ?? new Dictionary<string, object>()));
			return new OpHandler(this, id);
		}

		/// <summary>
		/// Nothing is registered to receive the reply, so Update finds a null callback for it and
		/// drops it.
		/// </summary>
		public void SyncOp(string name, IDictionary<string, object> data = null) {
			AsyncOp(name, data);
		}

		/// <summary>
		/// Hands the replies that arrived before this call to their callbacks.
		/// </summary>
		public void Update() {
			if (replies.Count == 0) {
				return;
			}
			// Swapping the list before running callbacks means replies queued while callbacks run
			// wait for the next Update, and the list is never changed while it is being
			// enumerated.
			var arrived = replies;
			replies = new List<KeyValuePair<uint, IDictionary<string, object>>>();
			foreach (var reply in arrived) {
				AsyncOpCallback callback;
				// A reply whose id is unknown, already delivered or cancelled is dropped; removing
				// the entry first means a duplicate reply for the same id is dropped too.
				if (pending.TryGetValue(reply.Key, out callback)) {
					pending.Remove(reply.Key);
					if (callback != null) {
						callback(reply.Value);
					}
				}
			}
		}

		/// <summary>
		/// Only queues the reply; callbacks run from Update and never from here.
		/// </summary>
		public void onResponse(uint requestId, IDictionary<string, object> parameters) {
			replies.Add(new KeyValuePair<uint, IDictionary<string, object>>(requestId, parameters));
		}

		public void onDisconnect() {
			// Pending callbacks are kept, so replies that still arrive are delivered as usual.
			IsConnected = false;
			if (OnConnectionStatusChange != null) {
				OnConnectionStatusChange(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// A non-null val stores the flag and is returned; a null val only reads, so a flag can
		/// never be set back to null through this method.
		/// </summary>
		public object Debug(string flag, object val = null) {
			if (val != null) {
				debugFlags[flag] = val;
			}
			object value;
			return debugFlags.TryGetValue(flag, out value) ? value : null;
		}

		public void SetIdentifier(string name, string value) {
			identifiers[name] = value;
		}

		public string GetIdentifier(string name) {
			string value;
			return identifiers.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>
		/// The social calls report false synchronously, before they return.
		/// </summary>
		public void SocialConnect(string network, string networkId, Action<bool> callback) {
			callback(false);
		}

		public void SocialSync(Action<bool> callback) {
			callback(false);
		}

		public void SocialDisconnect(Action<bool> callback) {
			callback(false);
		}

		public void Gauge(string name, object value) {
		}

		public void Counter(string name, float inc) {
		}

		public void StartBenchmark(string name) {
		}

		public void EndBenchmark(string name) {
		}

		public void RegisterGameEvent(string eventId, EventHandler callback) {
			EventHandler handlers;
			// TryGetValue leaves handlers null for a new id, and null + callback is just callback;
			// registering the same handler twice makes it run twice.
			gameEvents.TryGetValue(eventId, out handlers);
			gameEvents[eventId] = handlers + callback;
		}

		public void FireGameEvent(string eventId) {
			EventHandler handlers;
			if (gameEvents.TryGetValue(eventId, out handlers) && handlers != null) {
				handlers(this, EventArgs.Empty);
			}
		}

		class OpHandler : gs.async.AsyncOpHandler {
			readonly GameServicesClient client;
			readonly uint id;

			public OpHandler(GameServicesClient client, uint id) {
				this.client = client;
				this.id = id;
			}

			public void Cancel() {
				// Acts only while the request is pending, so cancelling twice or after delivery
				// does nothing; a reply queued but not yet delivered is dropped by Update because
				// its entry is gone.
				if (client.pending.Remove(id)) {
					client.backend.cancelRequest(id);
				}
			}
		}
	}
}
