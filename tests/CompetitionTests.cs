/*
 * Drives the competition hub end to end through a simulated game and server. Each test boots the
 * world as a clan member and opens the hub by dragging its HUD element. It then taps views,
 * advances frames or waits on conditions, and checks labels, manager state and the server's stored
 * records. The helpers read non-public fields by name through Game.Field, so renaming a view field
 * breaks them at run time, not at compile time. Boot must run first in every test, because Hub,
 * Comp and TaskState read the state it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using GameServer;
using gs;
using gs.data;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.Social;
using Kitty.Social.Competitions;
using TMPro;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class CompetitionTests
	{
		/// <summary>
		/// Reads a field by its name through Game.Field; the tests reach into views this way
		/// instead of through public members.
		/// </summary>
		static T F<T>(object target, string field) { return Game.Field<T>(target, field); }
		static string Me { get { return ServerIdentityManager.ClientIdentity; } }
		static CompetitionDataManager Comp { get { return CompetitionDataManager.Instance; } }
		static IDictionary<string, object> Store(string path) { return Data.Get<IDictionary<string, object>>(GameServerBackend.Current.Store, path); }
		/// <summary>
		/// Looked up again on every access, so once the hub is closed this reads null, as the first
		/// test checks.
		/// </summary>
		static CompetitionVH Hub { get { return F<CompetitionVH>(Game.World.Container, "competitionHub"); } }
		/// <summary>
		/// The tasks tab's state name; these tests see SelectTask, TurnInTask, Cooldown,
		/// TasksComplete, BonusTurnInTask and CompetitionEnded.
		/// </summary>
		static string TaskState { get { return Hub.TaskContent.stateController.CurrentStateName; } }
		/// <summary>
		/// Advances the engine loop n frames of Host.FrameSeconds each, three by default.
		/// </summary>
		static void Frames(int n = 3) { EngineLoop.Run(n, Host.FrameSeconds); }
		/// <summary>
		/// Taps the i-th tab; the index is the one TabContainer.CurrentTab reports, e.g. 1 for the
		/// standings and 4 for the clan's own board.
		/// </summary>
		static void Tab(int i) { Game.Tap(F<Transform[]>(Hub.TabContainer, "tabs")[i]); }

		// Enters the world as a member of the clan, then taps the HUD's competition element.
		static void Boot(int tasksDone = 0, double endsInSeconds = 0)
		{
			Game.Boot();
			// Membership is written on the server's clan record before syncUser, so the sync finds
			// the player in clan-otters with the Member rank.
			Data.Set(GameServerBackend.Current.Clans["clan-otters"], "players." + Me, Data.Obj("rank", "Member"));
			// tasksDone counts the player's finished tasks; with 3 of 3 done, no regular task is
			// left and the bonus task is offered.
			Data.Set(GS.Api.State, "competition.tasks.comp-1", tasksDone);
			// Zero keeps the competition's stored end; a positive value ends it that many seconds
			// from now, a negative one ended it in the past.
			if (endsInSeconds != 0)
			{
				Data.Set(GameServerBackend.Current.Competitions["comp-1"], "end", DateTimeOffset.UtcNow.AddSeconds(endsInSeconds).ToUnixTimeMilliseconds());
			}
			GS.Api.ClanManager.syncUser();
			// The hub's tabs read the competition data, so loading must finish before the hub
			// opens.
			Game.RunUntil(() => Comp.IsLoaded);
			// Dragging the HUD element compNotifUI opens the hub; the frame after it lets the hub
			// lay out.
			Host.Drag("compNotifUI", 0, 0);
			Frames(1);
		}

		static void Choose(int choice)
		{
			Game.Tap(F<SelectableTaskVH[]>(Hub.TaskContent, "selectableTasks")[choice]);
			// Tapping only requests the start; the wait ends once the manager records the started
			// task.
			Game.RunUntil(() => Comp.StartedTask != null);
		}

		// Taps each crate (or the first few) of the started task's view, then the tooltip's load button.
		static void FillCrates(string view = "basicTaskProgress", int crates = 2)
		{
			// Take caps the taps at the crate count; each crate tap opens the tooltip whose fill
			// button loads that crate.
			foreach (TaskCrateVH crate in F<TaskCrateVH[]>(F<TaskProgressVH>(Hub.TaskContent, view), "taskCrates").Take(crates))
			{
				Game.Tap(crate);
				Game.Tap(F<UIButton>(Hub.Tooltip, "fillButton"));
			}
		}

		[Fact]
		public void TheHubOpensOnTheTasksTabAndCloses()
		{
			Boot();
			Assert.True(Hub.TaskContent.gameObject.activeInHierarchy);
			// The tab index and the state name are compared as one tuple.
			Assert.Equal((0, "SelectTask"), (Hub.TabContainer.CurrentTab, TaskState));
			Assert.Equal("3 of 3 tasks left", F<TextMeshPro>(Hub.TaskContent, "tasksRemainingLabel").text);
			// The booted clan starts with 60 points in league1; later tests work from these
			// numbers.
			Assert.Equal(("clan-otters", 60, "league1"), (GS.Api.ClanManager.currentClan.id, Comp.ClientClanScore, Comp.ClientLeagueId));
			Frames(1);
			// The score label is filled a frame after the hub opens, hence the extra frame.
			Assert.Equal("60", F<TextMeshPro>(Hub, "scoreLabel").text);
			// A tap that misses the hub's buttons stays on the hub; its close button closes it.
			Game.Tap(Hub, "backdrop");
			// No popup was queued, so the backdrop tap did nothing.
			Assert.Null(PopupManager.Queue.Current);
			Game.Tap(Hub, "closeButton");
			Frames(1);
			// Reads the container field directly, which the close has cleared.
			Assert.Null(F<CompetitionVH>(Game.World.Container, "competitionHub"));
		}

		[Fact]
		public void AChosenTaskIsWorkedTurnedInAndScored()
		{
			Boot();
			// Keeps the first offered task to compare it with the one Choose starts.
			Task task = Comp.GetTaskChoices()[0];
			Choose(0);
			Assert.Equal((task, "TurnInTask"), (Comp.StartedTask, TaskState));
			FillCrates();
			// The turn-in completes over several frames; the wait needs both the cleared task and
			// the Cooldown state.
			Game.RunUntil(() => Comp.StartedTask == null && TaskState == "Cooldown");
			// The cooldown shows its labels only: the tasks left, the timer and the price of a task now.
			Assert.Equal(new[] { "tasksRemainingLabel", "newTaskTimerLabel", "getTaskNowLabel" },
				Game.Shown("UIRoot/WorldUI/SocialCompetitionContainer/contentTarget/SocialCompetition_TasksPanel/").Select(l => l.Split(':')[0]));
			Assert.Equal(4L, InventoryManager.InventoryItemCount("bread"));
			// Worked numbers: the task is worth 10 points, so the clan goes from 60 to 70 and the
			// tasks left go from 3 to 2.
			Assert.Equal((70, 2), (Comp.ClientClanScore, Comp.ClientTasksRemaining));
			// The member's 10 points are stored under the competition's clan record;
			// Convert.ToInt64 accepts whichever numeric type the store holds.
			Assert.Equal(10L, Convert.ToInt64(Data.Get<object>(GameServerBackend.Current.Store, "competitions.comp-1.clans.clan-otters.members." + Me)));
			// The server's clan record holds the same 70 the client shows.
			Assert.Equal(70L, Data.Get<long>(GameServerBackend.Current.Clans["clan-otters"], "data.competitions.comp-1.score"));
		}

		[Fact]
		public void AbortingStartsTheCooldownWhichPremiumSkipsOnlyWhenAffordable()
		{
			Boot();
			Choose(1);
			// The trash button asks for confirmation in a generic popup, and button1 confirms the
			// drop.
			Game.Tap(Hub.TaskContent, "basicTaskProgress/trashButton");
			Assert.Equal(new[] { "Drop this task?" }, Game.Shown("UIRoot/generic/titleLabel: "));
			Game.TapPopupButton("button1");
			Assert.Equal((null, "Cooldown"), (Comp.StartedTask, TaskState));
			// Empties the premium balance and sets it to exactly 4, so the first skip is tried
			// with too little.
			int premium = PlayerModel.Instance.CurrencyBalance("premium");
			PlayerModel.Instance.CurrencyConsume("premium", premium).Apply();
			PlayerModel.Instance.CurrencyAdd("premium", 4, null).Apply();
			Game.Tap(Hub.TaskContent, "getTaskNowButton");
			// With 4 premium the skip is refused: the balance is unchanged and the state stays
			// Cooldown.
			Assert.Equal((4, "Cooldown"), (PlayerModel.Instance.CurrencyBalance("premium"), TaskState));
			PlayerModel.Instance.CurrencyAdd("premium", 3, null).Apply();
			Game.Tap(Hub.TaskContent, "getTaskNowButton");
			// With 7 premium the skip goes through and leaves 2, so the skip costs 5.
			Assert.Equal((2, "SelectTask"), (PlayerModel.Instance.CurrencyBalance("premium"), TaskState));
		}

		// The player's progress is kept in the player's state: a reload (as on a clan change) finds the started task with
		// its filled crate, then the cooldown of the dropped task; the skip clears the cooldown there.
		[Fact]
		public void TheProgressAndTheCooldownOutlastAReload()
		{
			Boot();
			InventoryManager.AddLootInventoryItem("bread", 5, null, null, null).Apply();
			string id = Comp.GetTaskChoices()[0].Id;
			Choose(0);
			FillCrates(crates: 1);
			// Reset drops the manager's loaded data, and the wait reloads it from the player's
			// state.
			Comp.Reset();
			Game.RunUntil(() => Comp.IsLoaded);
			// After the reload, crate 0 is still filled by this player, crate 1 is empty, and
			// TaskProgress reads 2.
			Assert.Equal((id, Me, null, 2f), (Comp.StartedTask.Id, Comp.StartedTask.BucketStates[0].FilledBy, Comp.StartedTask.BucketStates[1].FilledBy, Comp.TaskProgress));
			// Drops the task through the manager, with no popup and an empty callback, which
			// starts the cooldown.
			Comp.AbortTasks(() => { });
			Comp.Reset();
			Game.RunUntil(() => Comp.IsLoaded);
			Assert.True(Comp.PlayerOnTaskCooldown && Comp.StartedTask == null);
			PlayerModel.Instance.CurrencyAdd("premium", 10, null).Apply();
			Tab(0);
			Game.Tap(Hub.TaskContent, "getTaskNowButton");
			// The skip writes a cooldown time no later than now into the player's state, which
			// clears the cooldown.
			Assert.True(Data.Get<long>(GS.Api.State, "competition.cooldown") <= DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
		}

		[Fact]
		public void TheStandingsAndTheOwnClubsBoardRankByPoints()
		{
			Boot();
			Tab(1);
			// No result while the competition runs.
			Assert.DoesNotContain(Host.Dump(), l => l.Contains("leagueResult"));
			// Only active rows count; ranks follow points from high to low: 90, 60, 0.
			Assert.Equal(new[] { ("1", "Sly Foxes", "90"), ("2", "River Otters", "60"), ("3", "Night Owls", "0") }, Hub.ClanStandings.Rows.Where(r => r.gameObject.activeSelf)
				.Select(r => (F<TextMeshPro>(r, "rankLabel").text, F<TextMeshPro>(r, "nameLabel").text, F<TextMeshPro>(r, "scoreLabel").text)));
			// The header, a marker per reward checkpoint along the 600 wide bar, and the league's reward.
			Assert.Equal("Standings", F<TextMeshPro>(F<StandingsHeaderVH>(Hub.ClanStandings, "header"), "headerTitle").text);
			// Markers sit at points scaled to the 600 wide bar, whose end is 1000: 50 maps to 30,
			// 500 to 300 and 1000 to 600.
			Assert.Equal(new[] { ("50", 30), ("500", 300), ("1000", 600) }, F<StandingsCheckpointVH[]>(Hub.ClanStandings, "checkpoints")
				.Select(c => (F<TextMeshPro>(c, "pointsLabel").text, Mathf.RoundToInt(c.transform.localPosition.x))));
			LeagueRewardVH[] rewards = F<LeagueRewardVH[]>(Hub.ClanStandings, "leagueRewards");
			// The first reward shows 5 of the hard-currency icon, and the second reward slot is
			// hidden.
			Assert.Equal(("5", "hard-currency-icon", false), (F<TextMeshPro>(rewards[0], "quantityLabel").text, F<UIAsyncTexture>(rewards[0], "itemIcon").TextureAssetId, rewards[1].gameObject.activeSelf));
			Tab(4);
			// The clan's own board fills over several frames, so the test waits for its three
			// rows.
			Game.RunUntil(() => Hub.ClanLeaderboard.Rows.Count == 3);
			// Members are sorted by points, with the booted player last at 0.
			Assert.Equal(new[] { ("player-ada", "40"), ("player-bo", "20"), (Me, "0") }, Hub.ClanLeaderboard.Rows.Select(r => (r.Entry.playerContact.UserId, F<TextMeshPro>(r, "pointsLabel").text)));
			Assert.Equal("Bronze League", F<TextMeshPro>(Hub.ClanLeaderboard, "leagueLabel").text);
		}

		[Fact]
		public void TheGlobalLeaderboardOpensAnotherClansPage()
		{
			Boot();
			Tab(2);
			Game.Tap(Hub.LeagueContent, "leaderboardButton");
			Game.RunUntil(() => Hub.GlobalLeaderboard.gameObject.activeSelf);
			// The entry list is kept and reused after the popup is opened again.
			List<GlobalLeaderboardEntry> rows = F<List<GlobalLeaderboardEntry>>(Hub.GlobalLeaderboard, "entries");
			Assert.Equal(new[] { "Sly Foxes", "River Otters", "Night Owls" }, rows.Where(r => r.gameObject.activeSelf).Select(r => F<TextMeshPro>(r, "nameLabel").text));
			// The popup's backdrop holds taps back from the hub's tabs under it.
			Tab(1);
			// The tab stays at 2 because the popup's backdrop takes the tap.
			Assert.Equal(2, Hub.TabContainer.CurrentTab);
			Game.Tap(rows[0]);
			// The clan page belongs to the hub's third UI controller.
			ClanVH page = F<ClanVH>(F<ICompetitionUC[]>(Hub, "uiControllers")[2], "clanInfo");
			// The page loads the tapped clan over several frames; the wait ends once both its id
			// and its name label show Sly Foxes.
			Game.RunUntil(() => page.ViewedProxy != null && page.ViewedProxy.ClanId == "clan-foxes" && F<TextMeshPro>(page.Content, "clanNameLabel").text == "Sly Foxes");
			Game.Tap(page, "closeButton");
			Assert.False(page.gameObject.activeSelf);
			Game.Tap(Hub.GlobalLeaderboard, "dismissButton");
			Assert.False(Hub.GlobalLeaderboard.gameObject.activeSelf);
			Game.Tap(Hub.LeagueContent, "leaderboardButton");
			Game.RunUntil(() => Hub.GlobalLeaderboard.gameObject.activeSelf);
			// Opens a second clan page so that the hub is hidden while a page is open.
			Game.Tap(rows[1]);
			// Closing the hub with the page open takes the page's object away and leaves no tab listener behind.
			Hub.Hide();
			Frames(1);
			// Unity's overloaded equality makes a destroyed object compare equal to null.
			Assert.True(page.gameObject == null);
			Host.Drag("compNotifUI", 0, 0);
			// Reopening the hub lands on the tasks tab in SelectTask, so no leftover listener
			// moved it.
			Assert.Equal("SelectTask", TaskState);
		}

		[Fact]
		public void AnExpiredTaskIsDroppedOnTheNextDraw()
		{
			Boot();
			Choose(0);
			Assert.Equal(TimeSpan.FromMinutes(30), Comp.StartedTask.Def.Duration);
			// Moving the start back 31 minutes puts the task one minute past its 30 minute
			// duration; the redraw on switching to tab 0 drops it.
			Comp.StartedTask.StartedTs = DateTime.UtcNow.AddMinutes(-31);
			Tab(0);
			Assert.Equal((null, "Cooldown"), (Comp.StartedTask, TaskState));
		}

		[Fact]
		public void AfterTheLastTaskTheBonusTaskIsOffered()
		{
			Boot(3);
			Assert.Equal((0, "TasksComplete"), (Comp.ClientTasksRemaining, TaskState));
			// Opening the hub with no tasks left shows the bonus popup, and button1 accepts it.
			Assert.Equal(new[] { "Bonus task!" }, Game.Shown("UIRoot/generic/titleLabel: "));
			Game.TapPopupButton("button1");
			Assert.Equal(("bonus-bread", "BonusTurnInTask"), (Comp.StartedTask.DefId, TaskState));
			InventoryManager.AddLootInventoryItem("bread", 4, null, null, null).Apply();
			FillCrates("bonusTaskProgress");
			// The score rises from 60 to 110, so the bonus task is worth 50 points.
			Game.RunUntil(() => Comp.BonusTaskComplete && Comp.ClientClanScore == 110);
			Assert.Equal("TasksComplete", TaskState);
		}

		[Fact]
		public void TheNextTasksArePreviewedAndNewChoicesReplaceThem()
		{
			Boot();
			// Hold presses the preview receiver and returns the press position, where Pointer
			// later releases it.
			Vector2 at = Game.Hold(Hub.TaskContent.TaskPreviewTooltipReceiver);
			Assert.Equal(new[] { "taskRenderers0/taskDesc: Deliver 4 bread", "taskRenderers1/taskDesc: Deliver 4 wheat" },
				Game.Shown("UIRoot/WorldUI/NextTasksTooltip/").Where(l => l.Contains("taskDesc")));
			Game.Pointer(at, false);
			// Asking for new choices shows a confirmation popup, and button1 confirms it.
			Game.Tap(Hub.TaskContent, "getNewTaskButton");
			Assert.Equal(new[] { "New tasks?" }, Game.Shown("UIRoot/generic/titleLabel: "));
			Game.TapPopupButton("button1");
			Assert.Equal("SelectTask", TaskState);
			// The set goes on through the regular tasks.
			Assert.Equal(new[] { "deliver-planks", "deliver-bread" }, Comp.GetTaskChoices().Select(t => t.DefId));
		}

		[Fact]
		public void AtTheEndInPlayTheHubTurnsToTheStandingsWithTheFinalRanks()
		{
			// The competition ends one second after boot, while the hub is open.
			Boot(endsInSeconds: 1);
			Assert.Equal((0, false), (Hub.TabContainer.CurrentTab, Comp.ClientRewardsReady));
			// The hub moves itself to the standings tab once the end passes; 3000 is the limit
			// given to RunUntil.
			Game.RunUntil(() => Hub.TabContainer.CurrentTab == 1, 3000);
			Assert.True(F<GameObject>(Hub.ClanStandings, "leagueResultGO").activeSelf);
			Assert.Equal((1, "Final standings"), (Hub.TabContainer.CurrentTab, F<TextMeshPro>(F<StandingsHeaderVH>(Hub.ClanStandings, "header"), "headerTitle").text));
			// The server's finalization stores the display rank #2 and records comp-1 as the
			// clan's previous competition.
			Assert.Equal(("#2", "comp-1"), (Data.Get<string>(GameServerBackend.Current.Clans["clan-otters"], "data.competitions.comp-1.finalization.displayRank"),
				Data.Get<string>(GameServerBackend.Current.Clans["clan-otters"], "data.previousCompetition")));
			Tab(0);
			Assert.Equal("CompetitionEnded", TaskState);
			// The ended tasks tab keeps the player on it, to wait for the next competition.
			Tab(2);
			// The tab stays at 0 after the tap.
			Assert.Equal(0, Hub.TabContainer.CurrentTab);
			Assert.Contains(Host.Dump(), l => l.EndsWith(": Wait for the next competition"));
		}

		[Fact]
		public void TheServerKeepsTheCompetitionRules()
		{
			Boot();
			// Runs one API call with callbacks that set "ok" on success or the error's message on
			// failure, waits for either, and returns it.
			Func<Action<Action<IDictionary<string, object>>, Action<APIError>>, string> refusal = call =>
			{
				string message = null;
				call(r => message = "ok", e => message = e.Message);
				Game.RunUntil(() => message != null);
				return message;
			};
			Assert.Equal("The competition is still running", refusal((ok, fail) => GS.Api.pvp.claimReward("comp-1", ok, fail)));
			Assert.Equal("No competition comp-9", refusal((ok, fail) => GS.Api.pvp.getGroup("comp-9", ok, fail)));
			// An end time of 1 lies in the past, so the competition is over from here on.
			Data.Set(GameServerBackend.Current.Competitions["comp-1"], "end", 1L);
			Assert.Equal("The competition is over", refusal((ok, fail) => GS.Api.pvp.updateScore("comp-1", ok, fail)));
			Assert.Equal("ok", refusal((ok, fail) => GS.Api.pvp.claimReward("comp-1", ok, fail)));
			// The first claim after the end succeeds; a second one is refused.
			Assert.Equal("The rewards are already claimed", refusal((ok, fail) => GS.Api.pvp.claimReward("comp-1", ok, fail)));
			// With the clan record removed from the server, group lookups are refused.
			GameServerBackend.Current.Clans.Remove("clan-otters");
			Assert.Equal("You are in no clan", refusal((ok, fail) => GS.Api.pvp.getGroup("comp-1", ok, fail)));
		}

		[Fact]
		public void TheLeagueResultAndTheChosenRewardsAreClaimedAfterTheEnd()
		{
			// The competition ended an hour before boot, so the hub opens on the standings with
			// the result shown.
			Boot(endsInSeconds: -3600);
			CompetitionNotificationUI hud = F<CompetitionNotificationUI>(Game.World.Container.SocialRegion, "compNotifUI");
			// The HUD notice shows while rewards are waiting to be claimed.
			Assert.True(hud.NoticeGO.activeSelf);
			Assert.Equal((1, true, "#2"), (Hub.TabContainer.CurrentTab, F<GameObject>(Hub.ClanStandings, "leagueResultGO").activeSelf, F<TextMeshPro>(Hub.ClanStandings, "leagueResultRankLabel").text));
			int premium = PlayerModel.Instance.CurrencyBalance("premium");
			Game.Tap(Hub.ClanStandings, "leagueResultGO/claimLeagueBonusButton");
			Game.RunUntil(() => Hub.TabContainer.CurrentTab == 3);
			// The league bonus adds the 5 premium shown as the league's reward, and the hub then
			// moves to tab 3.
			Assert.Equal(premium + 5, PlayerModel.Instance.CurrencyBalance("premium"));
			premium += 5;
			// Without a choice for the reached group the claim is ignored.
			Game.Tap(Hub.RewardContent, "claimButton");
			// Gives any claim a few frames to run before checking that nothing was collected.
			Frames();
			Assert.False(Comp.State.CollectedCheckpointRewards);
			// Taps entry 1 of the first reward group; the tooltip's choose button selects it as
			// l1-b.
			Game.Tap(F<List<CompetitionRewardEntry>>(F<List<CompetitionRewardGroup>>(Hub.RewardContent, "rewardGroups")[0], "entries")[1]);
			Game.Tap(Hub.Tooltip, "chooseButton");
			Assert.Equal("l1-b", Comp.RewardGroupVOs[0].SelectedEntry.Guid);
			Game.Tap(Hub.RewardContent, "claimButton");
			Game.RunUntil(() => Comp.State.CollectedCheckpointRewards);
			// The chosen reward adds 2 premium, and the hub returns to tab 0.
			Assert.Equal((premium + 2, 0), (PlayerModel.Instance.CurrencyBalance("premium"), Hub.TabContainer.CurrentTab));
			Game.Tap(Hub, "closeButton");
			// With every reward claimed, closing the hub hides the HUD notice.
			Assert.False(hud.NoticeGO.activeSelf);
		}

		[Fact]
		public void TheLeagueTabListsTheLeaguesWithTheClansOwn()
		{
			Boot();
			Tab(2);
			LeagueInfoVH[] slots = F<LeagueInfoVH[]>(Hub.LeagueContent, "leagueInfo");
			Assert.Equal(new[] { ("league1", "Bronze League"), ("league2", "Silver League") }, slots.Select(s => (s.LeagueId, F<TextMeshPro>(s, "leagueNameLabel").text)));
			// The serialized badge ends with a trailing comma after its last part.
			Assert.Equal("icon_GuildBadge01,icon_GuildBadge04,", F<Kitty.Social.Clans.ClanBadgeRenderer>(slots[0], "badgeRenderer").SeralizeCurrentBadge());
			Game.Tap(slots[1], "leagueInfoButton");
			// The tooltip body counts the league's tasks and checkpoints.
			Assert.Equal("4 tasks, 3 checkpoints", F<TextMeshPro>(Hub.Tooltip, "bodyLabel").text);
		}
	}
}
