using System;
using Example;
using Kitty.GameStates;
using Kitty.Managers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Kitty.Tests
{
	/// <summary>
	/// Boots the game as the example does (a fresh engine, the start object, frames) until Landing is done.
	/// </summary>
	public static class Game
	{
		public static void Boot()
		{
			Reset();
			Host.Boot();
			RunUntil(() => KittyGameStateController.Instance.CurrentState is LandingState landing && landing.Stage == "done");
		}

		public static void Reset()
		{
			EngineLoop.Reset();
			gs.GS.Reset();
		}

		public static void RunUntil(Func<bool> done, int maxFrames = 300)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
			{
				EngineLoop.Step(Host.FrameSeconds);
			}
			Assert.True(done(), "not reached within " + maxFrames + " frames");
		}
	}
}
