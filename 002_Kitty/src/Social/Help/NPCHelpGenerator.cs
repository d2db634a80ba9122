using System.Collections.Generic;

namespace Kitty.Social.Help
{
	/// <summary>
	/// Builds the help orders an NPC town shows, as world-state entries that NPCVisit.InjectOrderData
	/// lays over the town. No NPC orders are defined, so the data is empty.
	/// </summary>
	public class NPCHelpGenerator
	{
		public NPCHelpGenerator(string userId)
		{
			OrderData = new Dictionary<string, object>();
		}

		public IDictionary<string, object> OrderData { get; private set; }
	}
}
