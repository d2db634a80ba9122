using Kitty.GameStates.World.Buildings;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// An object placed on the world's cells.
	/// </summary>
	public class Placeable : MonoBehaviour
	{
		public BaseBuilding Building { get; set; }
	}
}
