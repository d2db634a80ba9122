using UnityEngine;

namespace Kitty.UI
{
	public enum InvalidActionType
	{
		JoinClan,
		CompetitionTabClickRejected
	}

	/// <summary>
	/// What InvalidActionManager.ShowInvalidAction shows: floating text at a UI position.
	/// </summary>
	public class InvalidActionParams
	{
		public InvalidActionType Type { get; set; }
		public Vector3 UIPosition { get; set; }
		public string FloatingText { get; set; }
	}
}
