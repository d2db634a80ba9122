/*
 * Reads a fishing tool's level requirement, action type, move distance, radius and great-catch
 * chance from the base item's Entry. Absent fields default to 0, or to Lure for the action.
 */
using gs.data;

namespace Kitty.DataModel.Fishing
{
	/// <summary>
	/// A fishing tool item (type FishingTool): {levelreq, actiontype, movedist, radius,
	/// greatcatchchance (percent)}.
	/// </summary>
	public class FishingToolDef : ItemDef
	{
		public enum ToolAction
		{
			Lure,
			Net,
			Radar,
			DestroyObstacle,
			Move
		}

		public FishingToolDef(string id) : base(id)
		{
			LevelReq = Data.Opt(Entry, "levelreq", 0);
			ActionType = Data.Opt(Entry, "actiontype", ToolAction.Lure);
			MoveDist = Data.Opt(Entry, "movedist", 0f);
			Radius = Data.Opt(Entry, "radius", 0f);
			// Stored as given, as a percentage, not divided by 100.
			GreatCatchChance = Data.Opt(Entry, "greatcatchchance", 0f);
		}

		public int LevelReq { get; private set; }

		public ToolAction ActionType { get; private set; }

		public float MoveDist { get; private set; }

		public float Radius { get; private set; }

		public float GreatCatchChance { get; private set; }
	}
}
