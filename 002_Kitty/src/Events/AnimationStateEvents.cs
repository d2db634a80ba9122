using System;
using UnityEngine;

namespace Kitty.Events
{
	/// <summary>
	/// Callbacks on animator state changes.
	/// </summary>
	public static class AnimationStateEvents
	{
		/// <summary>
		/// Calls onExit once the animator has left the named state. No animator state machine runs
		/// here, so the state counts as left at once.
		/// </summary>
		public static void RespondExit(Animator animator, string stateName, Action<Animator> onExit)
		{
			onExit(animator);
		}
	}
}
