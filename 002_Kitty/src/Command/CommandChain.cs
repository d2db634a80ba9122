using System;
using System.Collections.Generic;
using Core;
using gs.data;
using Kitty.GameStates.World.Actions;
using Kitty.GameStates.World.Buildings;
using Kitty.Managers;

namespace Kitty.Command
{
	/// <summary>
	/// A quest phase's scripted steps, one command per element of the chain data (by its
	/// "command" field), run one after another; onComplete follows the last.
	/// </summary>
	public class CommandChain
	{
		private readonly Action<CommandChain> onComplete;
		private int index;

		public CommandChain(CommandChainExecutionAction owner, string questId, string phase, List<object> data, Action<CommandChain> onComplete)
		{
			Owner = owner;
			QuestId = questId;
			Phase = phase;
			this.onComplete = onComplete;
			Commands = data.ConvertAll(ChainCommand.Create);
		}

		public CommandChainExecutionAction Owner { get; private set; }
		public string QuestId { get; private set; }
		public string Phase { get; private set; }
		public List<ChainCommand> Commands { get; private set; }

		public void Start()
		{
			index = -1;
			Next();
		}

		private void Next()
		{
			index++;
			if (index < Commands.Count)
			{
				Commands[index].Execute(this, Next);
			}
			else
			{
				onComplete(this);
			}
		}
	}

	/// <summary>
	/// One step of a chain. A command name with no class of its own completes at once.
	/// </summary>
	public class ChainCommand
	{
		public static ChainCommand Create(object data)
		{
			string name = Data.Opt<string>(data, "command");
			switch (name)
			{
				case SkipIntroCommand.NAME:
					return new SkipIntroCommand();
				case WaitCommand.NAME:
					return new WaitCommand(data);
				case ColliderCommand.DISABLE_ALL:
				case ColliderCommand.WHITELIST_OBJECTS:
				case ColliderCommand.BLACKLIST_OBJECTS:
				case ColliderCommand.WHITELIST_BUILDINGS:
				case ColliderCommand.WHITELIST_SHOP_ITEMS:
				case ColliderCommand.WHITELIST_QUEST_LOG_ENTRY:
				case ColliderCommand.RESTORE:
					return new ColliderCommand(name, data);
				default:
					return new ChainCommand();
			}
		}

		public virtual void AddPreloadAssetIds(List<string> assetIds)
		{
		}

		public virtual void Execute(CommandChain chain, Action onComplete)
		{
			onComplete();
		}
	}

	/// <summary>
	/// "SKIP_INTRO" as a chain's first command: the world opens without its intro, looking at the building its
	/// "buildingid" names.
	/// </summary>
	public class SkipIntroCommand : ChainCommand
	{
		public const string NAME = "SKIP_INTRO";

		/// <summary>
		/// Places the world camera where the chain starts (centred on the command's building, when it names one that
		/// stands in the world), before the world shows.
		/// </summary>
		public static void TryPrePositionCamera(PropertyContainer data)
		{
			object command = data.Get<List<object>>(CommandChainExecutionAction.CHAIN_DATA_KEY)[0];
			BaseBuilding building = BuildingManager.GetBuilding(Data.Opt<string>(command, "buildingid"));
			if (building != null)
			{
				CameraManager.CenterOn(building.transform.position);
			}
		}
	}
}
