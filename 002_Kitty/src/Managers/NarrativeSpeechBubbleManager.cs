/*
 * Tracks narrative speech bubbles, instantiated under the overlay container, in a static list so
 * that Dispose can tear all of them down. A bubble created with destroyOnClick subscribes to its
 * HiddenEvent, so hiding it destroys it and removes it from the list automatically. Any other
 * bubble stays until the caller passes it to DestroySpeechBubble or Dispose runs.
 */
using System.Collections.Generic;
using Core.AssetManager;
using Kitty.GameStates;
using Kitty.UI;
using UnityEngine;

namespace Kitty.Managers
{
	public class NarrativeSpeechBubbleManager
	{
		private static List<NarrativeSpeechBubble> narrativeSpeechBubbles = new List<NarrativeSpeechBubble>();

		public NarrativeSpeechBubbleManager()
		{
		}

		public static void Dispose()
		{
			foreach (NarrativeSpeechBubble bubble in narrativeSpeechBubbles)
			{
				// false is passed because removing from the list inside this foreach would throw
				// InvalidOperationException. The list is cleared once the loop ends instead.
				DestroySpeechBubble(bubble, false);
			}
			narrativeSpeechBubbles.Clear();
		}

		public static NarrativeSpeechBubble Create(
			string bodyTextId,
			string footerTextId,
			string anchoringState,
			bool destroyOnClick = true,
			string iconId = null)
		{
			NarrativeSpeechBubble speechBubble = AssetManager.Instance.Instantiate<GameObject>("NarrativeSpeechBubble")
				.GetComponent<NarrativeSpeechBubble>();
			// Passing false to SetParent keeps the prefab's local transform values instead of
			// preserving its world position.
			speechBubble.transform.SetParent(KittyGameStateController.Instance.OverlayContainer, false);
			speechBubble.Init(bodyTextId, footerTextId, anchoringState, destroyOnClick, iconId);
			if (destroyOnClick)
			{
				speechBubble.HiddenEvent += OnDestroySpeechBubble;
			}
			narrativeSpeechBubbles.Add(speechBubble);
			return speechBubble;
		}

		public static void DestroySpeechBubble(NarrativeSpeechBubble speechBubble, bool removeFromList = true)
		{
			if (speechBubble == null)
				return;
			if (removeFromList)
			{
				// Removing a bubble that is not in the list simply returns false and has no other
				// effect.
				narrativeSpeechBubbles.Remove(speechBubble);
			}
			speechBubble.Dispose();
			Object.Destroy(speechBubble.gameObject);
			speechBubble = null;
		}

		private static void OnDestroySpeechBubble(NarrativeSpeechBubble speechBubble)
		{
			DestroySpeechBubble(speechBubble);
		}
	}
}
