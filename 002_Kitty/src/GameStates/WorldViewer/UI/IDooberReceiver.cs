using UnityEngine;

namespace Kitty.GameStates.WorldViewer.UI
{
	/// <summary>
	/// A HUD counter that doobers fly to.
	/// </summary>
	public interface IDooberReceiver
	{
		Transform DooberDestination { get; }
		void PrepareToReceiveDoober();
		void PlayHitReact();
	}
}
