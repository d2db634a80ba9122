using System;
using System.Collections.Generic;
using gs;
using gs.clan;
using gs.data;
using Kitty.DataModel.Clans;
using Kitty.Social.Competitions;
using Kitty.Social.Contacts;
using Kitty.Utils;

namespace Kitty.Managers
{
	/// <summary>
	/// Clan and competition defs from config ("clans", "leagues", "clancomptasks") and the look-ups
	/// the clan and competition screens make with them.
	/// </summary>
	public static class ClanDataManager
	{
		private static Dictionary<Rank, ClanRoleDef> roleDefs = new Dictionary<Rank, ClanRoleDef>();
		private static Dictionary<JoinPermission, ClanPermissionDef> permissionDefs = new Dictionary<JoinPermission, ClanPermissionDef>();
		private static Dictionary<string, TaskDef> taskDefs = new Dictionary<string, TaskDef>();

		public static ClanSettings ClanSettings { get; private set; }

		public static Dictionary<string, LeagueDef> LeagueDefs { get; private set; }

		public static void LoadDefs()
		{
			object clans = Data.Get<object>(KittyDataManager.Config, "clans");
			ClanSettings = new ClanSettings(Data.Get<object>(clans, "settings"));
			roleDefs = new Dictionary<Rank, ClanRoleDef>();
			foreach (KeyValuePair<string, object> role in Data.Get<IDictionary<string, object>>(clans, "roles"))
			{
				roleDefs[(Rank)Enum.Parse(typeof(Rank), role.Key)] = new ClanRoleDef(role.Value);
			}
			permissionDefs = new Dictionary<JoinPermission, ClanPermissionDef>();
			foreach (KeyValuePair<string, object> permission in Data.Get<IDictionary<string, object>>(clans, "permissions"))
			{
				permissionDefs[(JoinPermission)Enum.Parse(typeof(JoinPermission), permission.Key)] = new ClanPermissionDef(permission.Value);
			}
			LeagueDefs = new Dictionary<string, LeagueDef>();
			foreach (KeyValuePair<string, object> league in Data.Get<IDictionary<string, object>>(KittyDataManager.Config, "leagues"))
			{
				LeagueDefs[league.Key] = new LeagueDef(league.Key, league.Value);
			}
			taskDefs = new Dictionary<string, TaskDef>();
			foreach (KeyValuePair<string, object> task in Data.Get<IDictionary<string, object>>(KittyDataManager.Config, "clancomptasks"))
			{
				taskDefs[task.Key] = new TaskDef(task.Key, task.Value);
			}
		}

		/// <summary>
		/// The role of a member, looked up by the id and then by its sanitized form; null for a
		/// non-member.
		/// </summary>
		public static ClanRoleDef GetClanRoleDef(gs.clan.Clan clan, string userId)
		{
			if (clan == null || clan.players == null || userId == null)
			{
				return null;
			}
			object member;
			if (!clan.players.TryGetValue(userId, out member) && !clan.players.TryGetValue(ContactsManager.GetContactById(userId).SanitizedUserId, out member))
			{
				return null;
			}
			ClanRoleDef roleDef;
			return roleDefs.TryGetValue(Data.Opt(member, "rank", Rank.Recruit), out roleDef) ? roleDef : null;
		}

		public static ClanPermissionDef GetClanPermissionDef(JoinPermission joinPermission)
		{
			return permissionDefs[joinPermission];
		}

		/// <summary>
		/// An int from the clan's "data" node; false (and 0) when absent.
		/// </summary>
		public static bool TryGetClanProperty(gs.clan.Clan clan, string key, out int value)
		{
			value = Data.Opt(clan.data, key, 0);
			return Data.Has<int>(clan.data, key);
		}

		/// <summary>
		/// True while the player's join request to that clan is outstanding.
		/// </summary>
		public static bool HasCooldownToJoin(string clanId)
		{
			IDictionary<string, object> requests = GS.Api.ClanManager.requests;
			return requests != null && requests.ContainsKey(clanId);
		}

		/// <summary>
		/// Leaders and masters edit the clan's details.
		/// </summary>
		public static bool CanManageDetails()
		{
			Rank rank;
			return TryGetRank(ServerIdentityManager.ClientIdentity, out rank) && rank <= Rank.Master;
		}

		/// <summary>
		/// Admins and above manage members of a lower rank.
		/// </summary>
		public static bool CanManagePlayer(string userId)
		{
			Rank ownRank, playerRank;
			return TryGetRank(ServerIdentityManager.ClientIdentity, out ownRank) && TryGetRank(userId, out playerRank) && ownRank <= Rank.Admin && ownRank < playerRank;
		}

		private static bool TryGetRank(string userId, out Rank rank)
		{
			rank = Rank.Recruit;
			gs.clan.Clan clan = GS.Api.ClanManager.currentClan;
			object member;
			if (clan == null || clan.players == null || userId == null || !clan.players.TryGetValue(userId, out member))
			{
				return false;
			}
			rank = Data.Opt(member, "rank", Rank.Recruit);
			return true;
		}

		public static IEnumerable<TaskDef> TaskDefs
		{
			get { return taskDefs.Values; }
		}

		public static TaskDef GetTaskDef(string defId)
		{
			return taskDefs[defId];
		}

		public static string GetTaskIcon(string defId)
		{
			return GetTaskDef(defId).IconId;
		}

		public static string GetTaskTypeName(string defId)
		{
			return LocalizationUtils.Get(GetTaskDef(defId).NameId);
		}

		public static int GetTaskPoints(string defId)
		{
			return GetTaskDef(defId).Points;
		}

		/// <summary>
		/// Localized, with {QUANTITY} = the task's total size and {ITEM} = its bucket item.
		/// </summary>
		public static string GetTaskDescription(Task task)
		{
			TaskDef def = GetTaskDef(task.DefId);
			return LocalizationUtils.Get(def.DescriptionId, new Dictionary<string, string> { { "{QUANTITY}", task.TotalSize.ToString() }, { "{ITEM}", def.Bucket.Argument ?? string.Empty } });
		}
	}
}
