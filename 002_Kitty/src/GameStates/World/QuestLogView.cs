using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The HUD list of the player's open quests.
	/// </summary>
	public class QuestLogView : MonoBehaviour
	{
		public const string ASSET_ID = "QuestLogView";

		public void Init()
		{
		}

		public void TryShow()
		{
			gameObject.SetActive(true);
		}

		public void Hide(bool immediate)
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Leaves only this quest's entry tappable (during a command chain).
		/// </summary>
		public void WhitelistEntry(string questId)
		{
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// The panel with one quest's details.
	/// </summary>
	public class QuestDetailsView : MonoBehaviour
	{
		public const string ASSET_ID = "QuestDetailsView";
	}
}
