using System.Collections.Generic;
using gs.data;
using UnityEngine;

namespace Kitty.Social.Help
{
	/// <summary>
	/// Sits on the "npcTown" prefab. The NPC town's world state (the shape of the player's state
	/// "world" node) is read from the data file Resources/npcTownState, parsed afresh for each
	/// instance; without that file the town is empty.
	/// </summary>
	public class NPCVisit : MonoBehaviour
	{
		private const string WORLD_STATE_FILE = "npcTownState";

		private Dictionary<string, object> worldStateData;

		public IDictionary<string, object> WorldStateData
		{
			get
			{
				if (worldStateData == null)
				{
					TextAsset asset = Resources.Load<TextAsset>(WORLD_STATE_FILE);
					worldStateData = (asset != null ? JSON.Parse<Dictionary<string, object>>(asset.text) : null) ?? new Dictionary<string, object>();
				}
				return worldStateData;
			}
		}

		/// <summary>
		/// Each entry of orderData replaces the town's entry under the same key.
		/// </summary>
		public void InjectOrderData(IDictionary<string, object> orderData)
		{
			foreach (KeyValuePair<string, object> entry in orderData)
			{
				WorldStateData[entry.Key] = entry.Value;
			}
		}
	}
}
