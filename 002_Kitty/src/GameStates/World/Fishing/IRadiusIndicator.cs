using UnityEngine;

namespace Kitty.GameStates.World.Fishing
{
	/// <summary>
	/// The circle shown under an area tool (net, radar, dynamite).
	/// </summary>
	public interface IRadiusIndicator
	{
		bool Active { set; }

		float Radius { set; }

		Vector3 Position { set; }
	}
}
