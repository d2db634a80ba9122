using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core;
using Core.AssetManager;
using Example;
using GameServer;
using gs;
using gs.data;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.Social;
using Kitty.Social.Competitions;
using Kitty.UI.State;
using Kitty.Utils;
using TMPro;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class CompetitionTests
	{
		static T F<T>(object target, string field) { return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target); }
		static void Set(object target, string field, object value) { target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value); }
		static string Me { get { return ServerIdentityManager.ClientIdentity; } }
		static CompetitionDataManager Comp { get { return CompetitionDataManager.Instance; } }
		static IDictionary<string, object> Store(string path) { return Data.Get<IDictionary<string, object>>(GameServerBackend.Current.Store, path); }
		static CompetitionVH Hub { get { return F<CompetitionVH>(Game.World.Container, "competitionHub"); } }
		static string TaskState { get { return Hub.TaskContent.stateController.CurrentStateName; } }
		static void Frames(int n = 3) { EngineLoop.Run(n, Host.FrameSeconds); }

		// Enters the world as a member of the clan, with what the scene holds: the tasks panel's state names and two
		// crates on the task view; then taps the HUD's competition element.
		static void Boot(string clanId = "clan-otters")
		{
			Game.Boot();
			AssetManager.Instance.LoadAssetSync(TaskContentVH.ASSET_ID);
			TaskContentVH panel = AssetManager.Instance.Get<GameObject>(TaskContentVH.ASSET_ID).GetComponent<TaskContentVH>();
			Set(panel.stateController, "states", new[] { "SelectTask", "SelectTaskFinal", "Cooldown", "TasksComplete", "BonusNonTurnInTask", "BonusTurnInTask",
				"NonTurnInTask", "NonTurnInTaskFinal", "TurnInTask", "TurnInTaskFinal", "CompetitionEnded", "OptedOut" });
			foreach (string view in new[] { "basicTaskProgress", "bonusTaskProgress" })
			{
				TaskProgressVH progress = F<TaskProgressVH>(panel, view);
				Set(progress, "taskCrates", Enumerable.Range(0, 2).Select(i =>
				{
					GameObject crate = EngineLoop.CreatePlaceholder("Crate" + i, true);
					crate.transform.SetParent(progress.transform, false);
					return crate.GetComponent<TaskCrateVH>();
				}).ToArray());
			}
			Data.Set(GameServerBackend.Current.Clans[clanId], "players." + Me, Data.Obj("rank", "Member"));
			GS.Api.ClanManager.syncUser();
			Game.RunUntil(() => Comp.IsLoaded);
			Host.Send("CompetitionNotificationUI", "OnPressed");
			Frames(1);
		}

		static void Choose(int choice)
		{
			GlobalEventDispatcher.DispatchEvent("CLAN_COMP_ON_TASK_SELECT_PRESSED", Comp.GetTaskChoices()[choice]);
			// The selection clip's end event, which the clip holds in the scene.
			F<AnimatorProxy>(Hub.TaskContent.selectableAnimator, "selectableAnimatorProxy").OnAnimationComplete("UI_GuildComp_Task_Select0" + (choice + 1));
		}

		// Fills each crate of the started task from the tooltip's load button.
		static void FillCrates()
		{
			foreach (TaskCrateVH crate in F<TaskCrateVH[]>(F<TaskProgressVH>(Hub.TaskContent, "basicTaskProgress"), "taskCrates"))
			{
				typeof(TaskCrateVH).GetMethod("OnPressed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(crate, null);
				Hub.Tooltip.OnLoadPressed();
				F<AnimatorProxy>(crate, "animProxy").OnAnimationComplete("UI_GuildComp_CrateFill");
			}
		}

		[Fact]
		public void TheHubOpensOnTheTasksTabAndCloses()
		{
			Boot();
			Assert.True(Hub.gameObject.activeSelf);
			Assert.Equal((0, "SelectTask"), (Hub.TabContainer.CurrentTab, TaskState));
			Assert.Equal(("clan-otters", 60, "league1"), (GS.Api.ClanManager.currentClan.id, Comp.ClientClanScore, Comp.ClientLeagueId));
			Frames(1);
			Assert.Equal("60", F<TextMeshPro>(Hub, "scoreLabel").text);
			Hub.Hide();
			Frames(1);
			Assert.Null(F<CompetitionVH>(Game.World.Container, "competitionHub"));
		}

		[Fact]
		public void AChosenTaskIsWorkedTurnedInAndScored()
		{
			Boot();
			InventoryManager.AddLootInventoryItem("bread", 5, null, null, null).Apply();
			Task task = Comp.GetTaskChoices()[0];
			Choose(0);
			Assert.Equal((task, "TurnInTask"), (Comp.StartedTask, TaskState));
			FillCrates();
			Game.RunUntil(() => Comp.StartedTask == null && TaskState == "Cooldown");
			Assert.Equal(1L, InventoryManager.InventoryItemCount("bread"));
			Assert.Equal((70, 2), (Comp.ClientClanScore, Comp.ClientTasksRemaining));
			Assert.Equal(10L, Convert.ToInt64(Data.Get<object>(GameServerBackend.Current.Store, "competitions.comp-1.clans.clan-otters.members." + Me)));
			Assert.Equal(70L, Data.Get<long>(GameServerBackend.Current.Clans["clan-otters"], "data.competitions.comp-1.score"));
		}

		[Fact]
		public void AbortingStartsTheCooldownWhichPremiumSkipsOnlyWhenAffordable()
		{
			Boot();
			Choose(1);
			F<TaskProgressVH>(Hub.TaskContent, "basicTaskProgress").OnTrashPressed();
			Assert.Equal("clan-comp-trash-task-header2", PopupManager.Queue.Current.Data["titleText"]);
			PopupManager.Queue.Current.Close(1);
			Assert.Equal((null, "Cooldown"), (Comp.StartedTask, TaskState));
			int premium = PlayerModel.Instance.CurrencyBalance("premium");
			PlayerModel.Instance.CurrencyConsume("premium", premium).Apply();
			PlayerModel.Instance.CurrencyAdd("premium", 4, null).Apply();
			Hub.TaskContent.OnGetTaskNowPressed();
			Assert.Equal((4, "Cooldown"), (PlayerModel.Instance.CurrencyBalance("premium"), TaskState));
			PlayerModel.Instance.CurrencyAdd("premium", 3, null).Apply();
			Hub.TaskContent.OnGetTaskNowPressed();
			Assert.Equal((2, "SelectTask"), (PlayerModel.Instance.CurrencyBalance("premium"), TaskState));
		}
	}
}
