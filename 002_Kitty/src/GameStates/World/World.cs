using System.Collections.Generic;
using Kitty.DataModel;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The loaded view of a registered world; its grids are the IGrid components below it.
	/// </summary>
	public class World : MonoBehaviour
	{
		public WorldModel Model { get; set; }

		public List<IGrid> GetAllGrids()
		{
			return new List<IGrid>(gameObject.GetComponentsInChildren<IGrid>(true));
		}
	}
}
