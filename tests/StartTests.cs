/*
 * Checks that booting the game ends in the world state with config, player state, the server
 * connection, the player model, localization and logging all set up. The tests share static
 * singletons such as KittyDataManager, GS.Api and PlayerModel, so each one calls Game.Boot or
 * Game.Reset first. Output.Of captures whatever the boot or a logger prints, so tests can assert
 * on log lines. A test that changes a static switch, such as OfflineMode, restores it in a finally
 * block so the next test starts clean.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using gs;
using gs.data;
using Kitty.DataModel;
using Kitty.GameStates;
using Kitty.GameStates.World;
using Kitty.Managers;
using Kitty.Utils;
using Xunit;

namespace Kitty.Tests
{
	/// <summary>What an action prints to the console.</summary>
	static class Output
	{
		/// <summary>
		/// Returns everything the action wrote to Console.Out while it ran. If the action throws,
		/// the exception propagates and the captured text is lost.
		/// </summary>
		public static string Of(Action action)
		{
			TextWriter old = Console.Out;
			StringWriter writer = new StringWriter();
			Console.SetOut(writer);
			try
			{
				action();
			}
			finally
			{
				// The restore sits in finally so that a throwing action still hands the real
				// console back to later tests.
				Console.SetOut(old);
			}
			return writer.ToString();
		}
	}

	public class StartTests
	{
		[Fact]
		public void StartReachesLandingDone()
		{
			// The log covers the whole boot. The last assertion needs the landing message, so the
			// boot must pass through LandingState before it settles in WorldState.
			string log = Output.Of(Game.Boot);
			Assert.IsType<WorldState>(KittyGameStateController.Instance.CurrentState);
			Assert.True(Data.Get<bool>(KittyDataManager.Config0, "globals.localization-enabled"));
			Assert.Equal(1000L, Data.Get<long>(KittyDataManager.State0, "account.currencies.soft"));
			// The cast fails the test with InvalidCastException unless the booted API is a
			// GameServicesClient.
			Assert.True(((GameServicesClient)GS.Api).IsConnected);
			Assert.Equal(1, PlayerModel.Instance.Level);
			Assert.True(KittyLocalizationManager.Instance.Loaded);
			Assert.Equal("English", LocalizationUtils.Get("english"));
			Assert.Contains("[INFO] Kitty.GameStates.LandingState: Landing done", log);
		}

		[Fact]
		public void LiveConfigAndStateAreTheServers()
		{
			Game.Boot();
			GameServerBackend server = GameServerBackend.Current;
			IDictionary<string, object> stored = server.PlayerState(GS.Api.ClientId);
			Assert.NotNull(stored);
			// Live state that is a different object from the bundled State0 shows that it came
			// from the server.
			Assert.NotSame(KittyDataManager.State0, KittyDataManager.State);
			// The two configs are distinct instances, so they are compared as JSON text rather
			// than by reference.
			Assert.Equal(JSON.Stringify(server.Store["config"]), JSON.Stringify(KittyDataManager.Config));
			// A new player starts from the bundled files.
			Assert.Equal(JSON.Stringify(KittyDataManager.Config0), JSON.Stringify(KittyDataManager.Config));
			foreach (string path in new[] { "account.currencies.soft", "account.currencies.premium", "inventory" })
			{
				Assert.Equal(JSON.Stringify(Data.Get<object>(KittyDataManager.State0, path)), JSON.Stringify(Data.Get<object>(KittyDataManager.State, path)));
				Assert.Equal(JSON.Stringify(Data.Get<object>(stored, path)), JSON.Stringify(Data.Get<object>(KittyDataManager.State, path)));
			}
			// Offline, Config and State hand back the bundled objects themselves. The flag is
			// static, so it is reset in finally to keep it from leaking into other tests.
			KittyDataManager.OfflineMode = true;
			try
			{
				Assert.Same(KittyDataManager.Config0, KittyDataManager.Config);
				Assert.Same(KittyDataManager.State0, KittyDataManager.State);
			}
			finally
			{
				KittyDataManager.OfflineMode = false;
			}
		}

		[Fact]
		public void ForcedAccountChangeReloadsThePlayer()
		{
			Game.Boot();
			// The write goes only to the state dictionary, so PlayerModel keeps level 1 until a
			// forced change reloads it.
			Data.Set(KittyDataManager.State, "account.level", 7L);
			// Only a path starting with "account." reloads; outside WorldState nothing else does.
			KittyDataManager.OnStateChangeForced(new List<string> { "xaccount.level", "account", "inventory.a", "timewarp" });
			// Neither "xaccount.level" nor a bare "account" has the "account." prefix, so the
			// level stays at 1.
			Assert.Equal(1, PlayerModel.Instance.Level);
			Assert.IsType<LandingState>(KittyGameStateController.Instance.CurrentState);
			// Once the controller has left WorldState, only the "account.level" path has an
			// effect, and it reloads level 7 from state.
			KittyDataManager.OnStateChangeForced(new List<string> { "inventory.a", "account.level" });
			Assert.Equal(7, PlayerModel.Instance.Level);
		}

		[Fact]
		public void IdentityIsTheSocialIdElseTheClientId()
		{
			// Before any boot there is no client, so the identity is the empty string.
			Game.Reset();
			Assert.Equal("", ServerIdentityManager.ClientIdentity);
			Game.Boot();
			Assert.StartsWith("player-", GS.Api.ClientId);
			Assert.Equal(GS.Api.ClientId, ServerIdentityManager.ClientIdentity);
			// A social id, once set, takes precedence over the client id.
			GS.Api.SocialId = "social-7";
			Assert.Equal("social-7", ServerIdentityManager.ClientIdentity);
		}

		[Fact]
		public void LoggersPrintLevelNameAndMessage()
		{
			string log = Output.Of(() =>
			{
				// The generic logger is named by the full type name, and the {0} argument is
				// formatted into the message.
				LoggerFactory.GetLogger<StartTests>().Info("hello {0}", 5);
				LoggerFactory.GetLogger("named").Warn("careful");
			});
			// Exact equality also proves that nothing else was printed and that each line ends
			// with Environment.NewLine.
			Assert.Equal("[INFO] Kitty.Tests.StartTests: hello 5" + System.Environment.NewLine + "[WARN] named: careful" + System.Environment.NewLine, log);
		}
	}
}
