/*
 * Checks the world-state ops against a booted game and its simulated game server, both their
 * replies and how server errors turn into typed exceptions. Each test builds an op and hands it to
 * Answer. Answer listens for success, failure and task error, starts the op, then runs game frames
 * until a reply or an error arrives. The last test skips the boot, so no server client exists, and
 * shows that a Config contact is still answered.
 */
using System.Collections.Generic;
using Core.AssetManager;
using GameServer;
using gs;
using gs.data;
using Kitty.AsyncTasks;
using Kitty.Social.Contacts;
using Kitty.Social.World.Exceptions;
using Kitty.Social.World.Ops;
using Xunit;

namespace Kitty.Tests
{
	public class WorldOpsTests
	{
		// Starts the op and runs frames until it answers; the reply or the error.
		static object Answer(NamedAsyncOpTask op)
		{
			object answer = null;
			bool failed = false;
			op.OperationSucceeded += reply => answer = reply;
			op.OperationFailed += error => answer = error;
			op.TaskError += task => failed = true;
			op.StartTask();
			// The op must not answer inside StartTask itself; a reply only arrives while frames
			// run.
			Assert.Null(answer);
			// Frames run until a reply or error lands, with 5 passed to RunUntil as its limit.
			Game.RunUntil(() => answer != null, 5);
			// A failure must also raise TaskError, and a success must not, so an APIError answer
			// goes with failed being true.
			Assert.Equal(answer is APIError, failed);
			return answer;
		}

		static Contact Player(string id)
		{
			return new Contact(id, BackingNetwork.LANVANIA, false);
		}

		[Fact]
		public void WorldOfAKnownPlayerComesFromTheServer()
		{
			Game.Boot();
			IDictionary<string, object> reply = (IDictionary<string, object>)Answer(new GetWorldStateOp(Player("player-ada")));
			Assert.Equal("Maple Hollow", Data.Get<string>(reply, "state.name"));
		}

		[Fact]
		public void ServerErrorsMapToWorldExceptions()
		{
			Game.Boot();
			// Cy has account data but no world in its state, so the world op fails with
			// InvalidStateException and not InvalidUserException.
			GameServerBackend.Current.Players["player-cy"] = Data.Obj("name", "Cy", "state", Data.Obj("account", Data.Obj("level", 1)));
			APIError unknown = Assert.IsType<InvalidUserException>(Answer(new GetWorldStateOp(Player("nobody"))));
			Assert.Equal("Unknown user nobody", unknown.Message);
			APIError noWorld = Assert.IsType<InvalidStateException>(Answer(new GetWorldStateOp(Player("player-cy"))));
			Assert.Equal("User player-cy has no world", noWorld.Message);
			// A single unknown id in the batch fails the whole filtered request.
			Assert.IsType<InvalidUserException>(Answer(new GetFilteredStateOp(new[] { "player-ada", "nobody" }, new[] { "world.name" })));
		}

		[Fact]
		public void FilteredStateGivesTheAskedPaths()
		{
			Game.Boot();
			IDictionary<string, object> reply = (IDictionary<string, object>)Answer(new GetFilteredStateOp(new[] { "player-ada", "player-bo" }, new[] { "account.level", "world.name", "account.gems" }));
			IDictionary<string, object> ada = (IDictionary<string, object>)reply["player-ada"];
			IDictionary<string, object> bo = (IDictionary<string, object>)reply["player-bo"];
			// Numbers come back as long, so the expected 6 is written 6L.
			Assert.Equal(6L, ada["account.level"]);
			Assert.Equal("Pebble Bay", bo["world.name"]);
			// A path with no value is left out of the player's reply instead of being returned as
			// null.
			Assert.False(ada.ContainsKey("account.gems"));
		}

		[Fact]
		public void ConfigContactGetsTheNpcTownWithoutTheServer()
		{
			// Reset without Boot leaves no server client; only the asset manager is created.
			Game.Reset();
			AssetManager.Create(new SimulatedRemoteAssetLoader());
			// No GS client exists: a server call would throw.
			IDictionary<string, object> reply = (IDictionary<string, object>)Answer(new GetWorldStateOp(new Contact("npc-granny", BackingNetwork.Config, false)));
			Assert.IsAssignableFrom<IDictionary<string, object>>(reply["state"]);
		}
	}
}
