// Stand-in for the game's server: clan competitions, their scores and leaderboards.
using System;
using System.Collections.Generic;
using System.Linq;
using gs.data;
using gs.pvp;

namespace GameServer {
	public partial class GameServerBackend {
		/// <summary>
		/// Store "competitions" {id: {id, start, end, nextStart (ms UTC), clans {clanId: {members {userId: points}, claimed
		/// {userId: true}}}}}. A clan's group is every clan of its league (clan data "league", else the first league). A clan's
		/// score is the sum of its members' points, mirrored into the clan's competition block with its final rank once the
		/// competition has ended.
		/// </summary>
		void AddCompetitionsHandlers() {
			Handlers["pvp.getEvents"] = (clientId, data) => Data.Obj("events", Competitions.Values.Select(c => Data.Obj("id", Data.Opt<string>(c, "id"),
				"start", Data.Opt(c, "start", 0L), "end", Data.Opt(c, "end", 0L), "nextStart", Data.Opt(c, "nextStart", 0L))).ToList());
			Handlers["pvp.getGroup"] = (clientId, data) => CompetitionOp(clientId, data, (competition, clan) => {
				string league = LeagueOf(clan);
				List<IDictionary<string, object>> group = Group(competition, league);
				bool ended = Data.Opt(competition, "end", 0L) <= Now();
				if (ended) {
					foreach (IDictionary<string, object> c in group) {
						MirrorScore(competition, c, group.IndexOf(c) + 1);
					}
				}
				return Data.Obj("eventId", Data.Opt<string>(competition, "id"), "league", league, "rewardsReady", ended,
					"clans", group.Select(c => (object)Data.Obj("clanId", Data.Opt<string>(c, "id"), "score", Score(competition, c), "rank", group.IndexOf(c) + 1, "clan", c)).ToList(),
					"members", Members(clan).Keys.Select(id => (object)Data.Obj("userId", id, "points", Data.Opt(EntryOf(competition, clan), "members." + id, 0))).ToList());
			});
			Handlers["pvp.updateScore"] = (clientId, data) => CompetitionOp(clientId, data, (competition, clan) => {
				if (Data.Opt(competition, "end", 0L) <= Now()) {
					return PvpError(PvpErrorCode.EVENT_OVER, "The competition is over");
				}
				Data.GetOSD(EntryOf(competition, clan), "members", Data.Obj())[clientId] = Data.Opt(data, "points", 0);
				MirrorScore(competition, clan, 0);
				return Data.Obj("score", Score(competition, clan));
			});
			Handlers["pvp.claimReward"] = (clientId, data) => CompetitionOp(clientId, data, (competition, clan) => {
				if (Data.Opt(competition, "end", 0L) > Now()) {
					return PvpError(PvpErrorCode.REWARD_TIME_NOT_REACHED, "The competition is still running");
				}
				IDictionary<string, object> claimed = Data.GetOSD(EntryOf(competition, clan), "claimed", Data.Obj());
				if (claimed.ContainsKey(clientId)) {
					return PvpError(PvpErrorCode.REWARD_ALREADY_CALCULATED, "The rewards are already claimed");
				}
				claimed[clientId] = true;
				return Data.Obj("rewards", Data.Opt(Store["config"], "clancomp.leaguerewards." + LeagueOf(clan), new List<object>()));
			});
			Handlers["GetGlobalLeaderboard"] = (clientId, data) => {
				IDictionary<string, object> competition = Competitions.Values.Cast<IDictionary<string, object>>()
					.Where(c => Data.Opt(c, "start", 0L) <= Now()).OrderBy(c => Data.Opt(c, "start", 0L)).LastOrDefault();
				return Data.Obj("entries", Clans.Values.Cast<IDictionary<string, object>>().OrderByDescending(c => competition == null ? 0 : Score(competition, c))
					.Select(c => (object)Data.Obj("clanId", Data.Opt<string>(c, "id"), "points", competition == null ? 0 : Score(competition, c), "clan", c)).ToList());
			};
		}

		public Dictionary<string, object> Competitions {
			get { return Data.GetOSD(Store, "competitions", Data.Obj()); }
		}

		IDictionary<string, object> CompetitionOp(string clientId, IDictionary<string, object> data, Func<IDictionary<string, object>, IDictionary<string, object>, IDictionary<string, object>> op) {
			object competition;
			if (!Competitions.TryGetValue(Data.Opt(data, "eventId", ""), out competition)) {
				return PvpError(PvpErrorCode.INVALID_EVENT, "No competition " + Data.Opt<string>(data, "eventId"));
			}
			IDictionary<string, object> clan = ClanOf(clientId);
			if (clan == null) {
				return PvpError(PvpErrorCode.USER_NOT_IN_GROUP, "You are in no clan");
			}
			return op((IDictionary<string, object>)competition, clan);
		}

		List<IDictionary<string, object>> Group(IDictionary<string, object> competition, string league) {
			return Clans.Values.Cast<IDictionary<string, object>>().Where(c => LeagueOf(c) == league)
				.OrderByDescending(c => Score(competition, c)).ThenBy(c => Data.Opt<string>(c, "id")).ToList();
		}

		string LeagueOf(IDictionary<string, object> clan) {
			return Data.Opt<string>(clan, "data.league") ?? Data.Opt(Store["config"], "leagues", Data.Obj()).Keys.OrderBy(k => k).FirstOrDefault();
		}

		IDictionary<string, object> EntryOf(IDictionary<string, object> competition, IDictionary<string, object> clan) {
			return Data.GetOSD(Data.GetOSD(competition, "clans", Data.Obj()), Data.Opt<string>(clan, "id"), Data.Obj());
		}

		long Score(IDictionary<string, object> competition, IDictionary<string, object> clan) {
			return Data.Opt(EntryOf(competition, clan), "members", Data.Obj()).Values.Sum(p => Convert.ToInt64(p));
		}

		// The clan's competition block; a rank above 0 is the final one.
		void MirrorScore(IDictionary<string, object> competition, IDictionary<string, object> clan, int rank) {
			string id = Data.Opt<string>(competition, "id");
			IDictionary<string, object> block = Data.GetOSD(Data.GetOSD(Data.GetOSD(clan, "data", Data.Obj()), "competitions", Data.Obj()), id, Data.Obj());
			block["score"] = Score(competition, clan);
			if (rank > 0) {
				block["finalization"] = Data.Obj("displayRank", "#" + rank);
				Data.Set(clan, "data.previousCompetition", id);
			}
		}

		static IDictionary<string, object> PvpError(PvpErrorCode code, string msg) {
			return Error((int)code, msg);
		}
	}
}
