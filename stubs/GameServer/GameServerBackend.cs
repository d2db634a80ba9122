// Stand-in for the game's server: an in-process gs.backend.Backend answering named requests from an in-memory store.
using System;
using System.Collections.Generic;
using System.IO;
using gs.backend;
using gs.data;
using UnityEngine;

namespace GameServer {
	/// <summary>
	/// Each instance has its own store, seeded from server-data.json beside the assembly:
	/// {"players": {id: {"name", "state"}}}; "config" is the game's config0, shared by every player.
	/// Requests and replies are copied through JSON, as over a wire. Replies go straight to the
	/// delegate, which hands them to their callbacks on its next Update.
	/// </summary>
	public partial class GameServerBackend : Backend {
		// WorldUserStateErrors in the game.
		public const int INVALID_USER = 1;
		public const int INVALID_STATE = 2;

		public static GameServerBackend Current { get; private set; }

		public event EventHandler OnClientIdChange;
		public event EventHandler OnConnectionStatusChange;

		public string ClientId { get; private set; }
		public BackendDelegate Delegate { get; set; }
		public Dictionary<string, object> Store { get; private set; }

		protected readonly Dictionary<string, Func<string, IDictionary<string, object>, IDictionary<string, object>>> Handlers;
		bool connected;

		public GameServerBackend() {
			Current = this;
			Store = JSON.Parse<Dictionary<string, object>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "server-data.json")));
			Handlers = new Dictionary<string, Func<string, IDictionary<string, object>, IDictionary<string, object>>> {
				{"Connect", Connect},
				{"GetServerTime", (clientId, data) => Data.Obj("time", Now())},
				{"GetWorld", GetWorld},
				{"GetFilteredState", GetFilteredState},
			};
			// Each area's partial file adds its ops in a method named Add<Area>Handlers.
			foreach (System.Reflection.MethodInfo method in GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)) {
				if (method.Name.StartsWith("Add") && method.Name.EndsWith("Handlers") && method.GetParameters().Length == 0) {
					method.Invoke(this, null);
				}
			}
		}

		public Dictionary<string, object> Players {
			get { return Data.GetOSD(Store, "players", Data.Obj()); }
		}

		/// <summary>The store's state of a player, or null for an unknown id.</summary>
		public IDictionary<string, object> PlayerState(string id) {
			IDictionary<string, object> player = Player(id);
			return player == null ? null : Data.Opt<IDictionary<string, object>>(player, "state");
		}

		public bool isConnected() {
			return connected;
		}

		public void connect(Action success, Action<string> error) {
			connected = true;
			if (OnConnectionStatusChange != null) {
				OnConnectionStatusChange(this, EventArgs.Empty);
			}
			success();
		}

		public void sendRequest(Request request) {
			IDictionary<string, object> data = Wire(request.Data) ?? Data.Obj();
			Func<string, IDictionary<string, object>, IDictionary<string, object>> handler;
			IDictionary<string, object> reply;
			if (!Handlers.TryGetValue(request.Name, out handler)) {
				reply = Error(-1, "Unknown op " + request.Name);
			} else {
				try {
					reply = handler(ClientId, data);
				} catch (Exception e) {
					reply = Error(-1, request.Name + " failed: " + e.Message);
				}
			}
			if (Delegate != null) {
				Delegate.onResponse(request.Id, Wire(reply));
			}
		}

		// Replies are sent at once; the client drops the callback of a cancelled request.
		public void cancelRequest(uint requestId) {
		}

		protected IDictionary<string, object> Player(string id) {
			object player;
			return id != null && Players.TryGetValue(id, out player) ? player as IDictionary<string, object> : null;
		}

		/// <summary>The server's clock, in unix ms.</summary>
		protected static long Now() {
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		protected static IDictionary<string, object> Error(int code, string msg) {
			return Data.Obj("error", code, "msg", msg);
		}

		static IDictionary<string, object> Wire(IDictionary<string, object> data) {
			return data == null ? null : JSON.Parse<Dictionary<string, object>>(JSON.Stringify(data));
		}

		static Dictionary<string, object> LoadResource(string name) {
			TextAsset asset = Resources.Load<TextAsset>(name);
			return asset == null ? null : JSON.Parse<Dictionary<string, object>>(asset.text);
		}

		/// <summary>{"clientId": id or null}: the known player, else a new one with the game's state0.</summary>
		IDictionary<string, object> Connect(string clientId, IDictionary<string, object> data) {
			if (!Store.ContainsKey("config")) {
				Store["config"] = LoadResource("config0");
			}
			string id = Data.Opt<string>(data, "clientId");
			if (Player(id) == null) {
				Dictionary<string, object> state0 = LoadResource("state0");
				if (Store["config"] == null || state0 == null) {
					return Error(-1, "config0 or state0 cannot be loaded");
				}
				int n = Players.Count + 1;
				while (Players.ContainsKey("player-" + n)) {
					n++;
				}
				id = "player-" + n;
				Players[id] = Data.Obj("name", id, "state", state0);
			}
			if (ClientId != id) {
				ClientId = id;
				if (OnClientIdChange != null) {
					OnClientIdChange(this, EventArgs.Empty);
				}
			}
			return Data.Obj("clientId", id, "config", Store["config"], "state", PlayerState(id));
		}

		/// <summary>{"id"}: {"state": that player's world}.</summary>
		IDictionary<string, object> GetWorld(string clientId, IDictionary<string, object> data) {
			string id = Data.Opt<string>(data, "id");
			IDictionary<string, object> state = PlayerState(id);
			if (state == null) {
				return Error(INVALID_USER, "Unknown user " + id);
			}
			IDictionary<string, object> world = Data.Opt<IDictionary<string, object>>(state, "world");
			if (world == null) {
				return Error(INVALID_STATE, "User " + id + " has no world");
			}
			return Data.Obj("state", world);
		}

		/// <summary>{"ids", "paths"}: {id: {path: value}}, leaving out paths the state lacks.</summary>
		IDictionary<string, object> GetFilteredState(string clientId, IDictionary<string, object> data) {
			var reply = Data.Obj();
			IList<object> paths = Data.Opt<IList<object>>(data, "paths") ?? new List<object>();
			foreach (object id in Data.Opt<IList<object>>(data, "ids") ?? new List<object>()) {
				IDictionary<string, object> state = PlayerState(id as string);
				if (state == null) {
					return Error(INVALID_USER, "Unknown user " + id);
				}
				var values = Data.Obj();
				foreach (object path in paths) {
					if (Data.Has(state, (string)path)) {
						values[(string)path] = Data.Get<object>(state, (string)path);
					}
				}
				reply[(string)id] = values;
			}
			return reply;
		}
	}
}
