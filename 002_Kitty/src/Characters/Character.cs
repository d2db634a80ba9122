using System;
using gs.data;
using Kitty.GameStates.World;
using Kitty.Managers;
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

		private float blendValue;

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

		/// <summary>
		/// Plays the blend tree's state (unless it plays already) and eases its blend parameter to the value over
		/// time seconds.
		/// </summary>
		public void Interpolate1DBlendTree(string stateName, float value, float time, string parameterName, LeanTweenType easeType)
		{
			Animation characterAnimation = GetComponentInChildren<Animation>();
			if (characterAnimation != null && !characterAnimation.IsPlaying(stateName))
			{
				characterAnimation.Play(stateName);
			}
			Animator animator = GetComponentInChildren<Animator>();
			if (animator != null)
			{
				LeanTween.cancel(gameObject);
				LeanTween.value(gameObject, blendValue, value, time).setEase(easeType).setOnUpdate(blend =>
				{
					blendValue = blend;
					animator.SetFloat(parameterName, blend);
				});
			}
		}

		/// <summary>
		/// Sends the character back to its marker in the world: its place in the world's state ("x"/"z").
		/// </summary>
		public void MoveToMarker()
		{
			World world = WorldManager.CurrentWorld;
			transform.SetParent(world.transform, false);
			object state = Data.Opt<object>(world.Model.State, "characters." + CharacterModel.CharacterId);
			transform.localPosition = new Vector3(Data.Opt(state, "x", 0f), 0f, Data.Opt(state, "z", 0f));
		}
	}
}
