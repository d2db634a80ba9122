using Kitty.DataModel;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// A chest in the world, on each chest quality's prefab.
	/// </summary>
	public class Lockbox : MonoBehaviour
	{
		public LockboxDef Def { get; private set; }

		public void Init(LockboxDef def)
		{
			Def = def;
		}
	}
}
