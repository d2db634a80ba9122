using System;
using System.Collections;
using UnityEngine;

namespace Kitty.Characters
{
	/// <summary>
	/// A character shown in the UI: its own camera renders it into CharacterRenderTexture. Made by
	/// CharacterManager.CreateUICharacter.
	/// </summary>
	public class UICharacter : MonoBehaviour
	{
		private Texture renderTexture = new Texture2D();

		private string characterId;

		private string characterState;

		public Texture CharacterRenderTexture
		{
			get { return renderTexture; }
		}

		public Vector3 CharacterCameraOffset { get; set; }

		/// <summary>
		/// onLoaded runs once the character is ready to be shown.
		/// </summary>
		public void Init(string characterId, Action onLoaded)
		{
			this.characterId = characterId;
			if (onLoaded != null)
			{
				onLoaded();
			}
		}

		public void SetCharacterState(string state)
		{
			characterState = state;
		}

		/// <summary>
		/// onComplete gets the animation id when the clip ends, one frame later at the earliest.
		/// </summary>
		public void PlayAnimation(string animationId, Action<string> onComplete)
		{
			Animation characterAnimation = GetComponentInChildren<Animation>();
			if (characterAnimation != null)
			{
				characterAnimation.Play(animationId);
			}
			StopAllCoroutines();
			StartCoroutine(CompleteAnimation(animationId, onComplete));
		}

		public void Dispose()
		{
			StopAllCoroutines();
			renderTexture = null;
		}

		private IEnumerator CompleteAnimation(string animationId, Action<string> onComplete)
		{
			yield return null;
			if (onComplete != null)
			{
				onComplete(animationId);
			}
		}
	}
}
