/*
 * Declares the client façade: an enum for state version, one for rating vote type, a synchronous
 * operation contract that receives the state dictionary, parameters and services, and the Client
 * interface. Client exposes change events, config and state dictionaries, the wallet and getters
 * for each subsystem manager, plus calls for async and sync operations, social connection, metrics
 * and game events.
 */
using System;
using System.Collections.Generic;

namespace gs {
	/// <summary>
	/// Keep track of what sort of state version our client is running with
	/// </summary>
	public enum StateVersion {
	    /// <summary>
	    /// An uninitialised StateVersion field holds 0, which matches no member, not Undefined;
	    /// only an explicit assignment gives -1.
	    /// </summary>
	    Undefined = -1,
		v1 = 1,
	    v2 = 2
	}

	public enum RatingVoteType {
		LIKE,
		RANGE
	}

	public interface SyncOp {
		void execute(IDictionary<string,object> state, IDictionary<string,object> parameters, SyncOpServices services);
	}

	public interface Client {

		event EventHandler OnConfigChange;
		event EventHandler OnSocialConnect;
		event EventHandler OnSocialDisconnect;
		event EventHandler OnStateChange;
		event EventHandler OnStateException;
		event EventHandler OnStateFullUpdateRequested;
		event EventHandler OnStorageLow;
		event EventHandler OnStorageAvailable;

		event EventHandler OnConnectionStatusChange;

		string ClientId { get; }
		IDictionary<string, object> Config { get; }
		IDictionary<string, object> State { get; }
		gs.currency.Wallet Wallet { get; }
		IDictionary<string,object> cohort { get; }

		/// <summary>
		/// Data and callback default to null, so a call may pass only the name; the returned
		/// handler exposes Cancel.
		/// </summary>
		gs.async.AsyncOpHandler AsyncOp (
		    string name,
		    IDictionary<string,object> data = null,
		    AsyncOpCallback callback = null
		);

		gs.persist.Persistence Persistence { get; }
		gs.analytics.Analytics Analytics { get; }
		gs.crm.CustomerRelationshipManager CRM { get; }

		gs.dlc.DLC DLC { get; }
		gs.quest.QuestManager QuestManager { get; }
		gs.id.IdentityManager IdentityManager { get; }
		gs.chat.ChatManager ChatManager { get; }

		void Update ();

		string SocialId { get; set; }
		gs.inbox.Inbox inbox { get; }

		object Debug (string flag, object val = null);
		void SetIdentifier (string name, string value);
		string GetIdentifier (string name);

		gs.servertime.ServerTime ServerTime { get; }
		gs.events.ServerEvents ServerEvents { get; }

		gs.friend.FriendManager FriendManager {get;}
		gs.clan.ClanManager ClanManager {get;}
		gs.gifting.Gifting Gifting {get;}
		gs.pvp.PVPEventManager pvp {get;}
		gs.rating.Rating Rating {get;}

		/// <summary>
		/// Unlike AsyncOp, this returns nothing and takes no callback.
		/// </summary>
		void SyncOp (string name, IDictionary<string,object> data = null);
		/// <summary>
		/// The outcome arrives through the Action&lt;bool&gt; callback rather than a return value,
		/// as with SocialSync and SocialDisconnect.
		/// </summary>
		void SocialConnect (string network, string networkId, Action<bool> callback);
		void SocialSync (Action<bool> callback);
		void SocialDisconnect(Action<bool> callback);
		bool IsSocialConnected { get; }
		string SocialNetwork { get; }
		string SocialNetworkId { get; }

		void Gauge (string name, object value);
		void Counter (string name, float inc);
		void StartBenchmark (string name);
		void EndBenchmark (string name);

		void RegisterGameEvent(string eventId, EventHandler callback);
		void FireGameEvent(string eventId);
	}
}
