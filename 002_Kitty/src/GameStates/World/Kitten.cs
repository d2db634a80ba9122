using Kitty.Characters;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// A kitten walking in the town (CharacterType.Kitten); a tap on its collider shows its description.
	/// </summary>
	public class Kitten : Character
	{
		void Awake()
		{
			gameObject.AddComponent<SphereCollider>();
		}
	}
}
