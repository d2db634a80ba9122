using System;
using System.Collections.Generic;
using Core;
using gs.data;

namespace Kitty.Command
{
	/// <summary>
	/// Limits which colliders answer taps for the rest of the chain (or until the next such command),
	/// through the chain's CommandChainExecutionAction; "ids" names the object, building or shop item
	/// ids. Completes at once.
	/// </summary>
	public class ColliderCommand : ChainCommand
	{
		public const string DISABLE_ALL = "DISABLE_ALL_COLLIDERS";
		public const string WHITELIST_OBJECTS = "WHITELIST_OBJECTS";
		public const string BLACKLIST_OBJECTS = "BLACKLIST_OBJECTS";
		public const string WHITELIST_BUILDINGS = "WHITELIST_BUILDINGS";
		public const string WHITELIST_SHOP_ITEMS = "WHITELIST_SHOP_ITEMS";
		public const string WHITELIST_QUEST_LOG_ENTRY = "WHITELIST_QUEST_LOG_ENTRY";
		public const string RESTORE = "RESTORE_COLLIDERS";

		private readonly string name;
		private readonly List<string> ids;

		public ColliderCommand(string name, object data)
		{
			this.name = name;
			ids = new List<object>(Data.Opt<IList<object>>(data, "ids", new List<object>())).ConvertAll(id => (string)id);
		}

		public override void Execute(CommandChain chain, Action onComplete)
		{
			switch (name)
			{
				case DISABLE_ALL:
					chain.Owner.DisableAllColliders();
					break;
				case WHITELIST_OBJECTS:
					chain.Owner.WhitelistCollidersByObjectId(ids);
					break;
				case BLACKLIST_OBJECTS:
					chain.Owner.BlacklistCollidersByObjectId(ids);
					break;
				case WHITELIST_BUILDINGS:
					chain.Owner.WhitelistCollidersByBuildingId(ids.ToArray());
					break;
				case WHITELIST_SHOP_ITEMS:
					chain.Owner.WhitelistCollidersByShopItemId(ids.ToArray());
					break;
				case WHITELIST_QUEST_LOG_ENTRY:
					chain.Owner.WhitelistQuestLogEntry(chain.QuestId);
					break;
				default:
					chain.Owner.ReturnCollidersToPreviousState();
					break;
			}
			onComplete();
		}
	}

	/// <summary>
	/// "WAIT": the chain goes on after "seconds".
	/// </summary>
	public class WaitCommand : ChainCommand
	{
		public const string NAME = "WAIT";

		private readonly float seconds;

		public WaitCommand(object data)
		{
			seconds = Data.Opt(data, "seconds", 0f);
		}

		public override void Execute(CommandChain chain, Action onComplete)
		{
			DelayedCallController.DelayCall(seconds, onComplete, true);
		}
	}
}
