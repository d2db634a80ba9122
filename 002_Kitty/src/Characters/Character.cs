using System;
using UnityEngine;

namespace Kitty.Characters
{
	/// <summary>
	/// A character in the world (a cat, animal, kitten or prop), made and loaded by CharacterManager.
	/// </summary>
	public class Character : MonoBehaviour
	{
		public CharacterModel CharacterModel { get; set; }
		public CharacterDef CharacterDef { get; set; }

		/// <summary>
		/// True while the character's assets load; LoadedCallback gets the character id when done.
		/// </summary>
		public bool IsLoading { get; set; }
		public Action<string> LoadedCallback;

		public void PlayAnimation(string animationName, bool loop, Action onComplete)
		{
			Animation characterAnimation = GetComponentInChildren<Animation>();
			if (characterAnimation != null)
			{
				characterAnimation.Play(animationName);
			}
			if (!loop && onComplete != null)
			{
				onComplete();
			}
		}

		public void Interpolate1DBlendTree(string stateName, float value, float time, string parameterName, LeanTweenType easeType)
		{
		}

		/// <summary>
		/// Sends the character back to its marker in the world.
		/// </summary>
		public void MoveToMarker()
		{
		}
	}
}
