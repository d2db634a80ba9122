/*
 * Drives the social features against an in-process game server whose player table and store the
 * tests edit directly. They cover the hub cards, friend lists, clan badges, town visits, and the
 * help request life cycle of asking, helping, acknowledging, withdrawing and polling. Helpers wrap
 * the usual flows: open the hub and wait for its cards, visit through a card, leave, ask for help
 * and wait for the outcome. Server-side data is changed between client calls to steer the client
 * into each case. Time passes only through Seconds and Game.RunUntil, so the periodic polls and
 * retries advance a fixed number of frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core;
using Example;
using GameServer;
using gs.data;
using Kitty.DataModel.Buildings;
using Kitty.Events;
using Kitty.GameStates;
using Kitty.GameStates.Visit;
using Kitty.GameStates.World.Buildings;
using Kitty.Managers;
using Kitty.Social;
using Kitty.Social.Clans;
using Kitty.Social.Contacts;
using Kitty.Social.UI;
using Kitty.Tracking;
using Kitty.Utils;
using TMPro;
using UnityEngine;
using Xunit;
using Entry = Kitty.Managers.SocialHelpManager.SocialHelpRequestEntry;

namespace Kitty.Tests
{
	public class SocialTests
	{
		/// <summary>
		/// Counts every event it is handed, whatever its type; used to check that the visit exit
		/// event fires once.
		/// </summary>
		class Events : IEventHandler
		{
			public int Seen;
			public void HandleEvent(string e, object d) { Seen++; }
		}

		static string Me { get { return ServerIdentityManager.ClientIdentity; } }
		/// <summary>
		/// The server's raw record for a player id; cast to a dictionary so tests can read and edit
		/// it in place.
		/// </summary>
		static IDictionary<string, object> Player(string id) { return (IDictionary<string, object>)GameServerBackend.Current.Players[id]; }
		/// <summary>
		/// Falls back to an empty list when the player has no "helpRequests" entry, so callers can
		/// count without a null check.
		/// </summary>
		static List<object> Requests(string id) { return Data.Opt(Player(id), "helpRequests", new List<object>()); }
		static IDictionary<string, object> Friends { get { return Data.Opt(Player(Me), "friends", Data.Obj()); } }
		/// <summary>
		/// Replaces the whole friends map, so each call sets the full friend list rather than
		/// adding to it.
		/// </summary>
		static void Befriend(params string[] ids) { Player(Me)["friends"] = ids.ToDictionary(id => id, id => (object)true); }
		/// <summary>
		/// Null whenever the current game state is not a visit; the visit waits poll this.
		/// </summary>
		static VisitState Visiting { get { return KittyGameStateController.Instance.CurrentState as VisitState; } }
		static T F<T>(object target, string field) { return Game.Field<T>(target, field); }
		/// <summary>
		/// Splits on the first ": " only, so a label whose text contains ": " is returned whole;
		/// Single requires exactly one matching line.
		/// </summary>
		static string Label(string path) { return Host.Dump().Single(l => l.StartsWith("UIRoot/" + path + ": ")).Split(": ", 2)[1]; }
		static ContactRenderer Card(SocialFriendItem[] cards, string id) { return F<ContactRenderer>(cards.Single(c => c.Contact.UserId == id), "contactRenderer"); }
		/// <summary>
		/// Turns an async task into a pass or fail result by running frames until either callback
		/// fires.
		/// </summary>
		static bool Run(Core.AsyncTasks.IAsyncTask task)
		{
			bool? ok = null;
			// Handlers are attached before StartTask so that a task finishing inside the call is
			// not missed.
			task.TaskCompleted += t => ok = true;
			task.TaskError += t => ok = false;
			task.StartTask();
			Game.RunUntil(() => ok != null);
			return ok.Value;
		}

		/// <summary>
		/// Converts seconds to frames at 30 per second, plus one: 10 gives 301 steps and 0.01 gives
		/// 1, so any positive time advances at least one frame.
		/// </summary>
		static void Seconds(float s) { EngineLoop.Run((int)(s * 30) + 1, Host.FrameSeconds); }

		// Taps the button at that path under the object (a visited town's, a card's).

		// Opens the hub and waits for its cards.
		static SocialFriendItem[] OpenHub(int cards)
		{
			// The hub card count includes the NPC as well as the friends, so one friend means two
			// cards.
			Host.Drag("socialHubButton", 0, 0);
			SocialVH hub = Game.World.Container.SocialVH;
			Game.RunUntil(() => hub.GetComponentsInChildren<SocialFriendItem>().Length == cards);
			return hub.GetComponentsInChildren<SocialFriendItem>();
		}

		// Taps visit on the friend's card in the hub and waits until the visit is entered.
		static VisitState Visit(string userId, int cards = 2)
		{
			Game.Tap(OpenHub(cards).Single(c => c.Contact.UserId == userId), "visitButtonGO");
			// A visit counts as entered only once its UI and the contact it shows exist, not
			// merely when the state changes.
			Game.RunUntil(() => Visiting != null && Visiting.Container != null && Visiting.Container.Contact != null);
			return Visiting;
		}

		static void Back()
		{
			Game.Tap(Visiting.Container, "exitButton");
			// Waits for a world with its container, the sign that the visit has been left.
			Game.RunUntil(() => Game.World != null && Game.World.Container != null);
		}

		static Entry Ask(string major, int goodCount = 3)
		{
			bool done = false;
			// One handler serves both the created and the failed events, so the wait ends either
			// way.
			Action onDone = () => done = true;
			SocialHelpManager.RequestCreatedEvent += onDone;
			SocialHelpManager.RequestCreateFailedEvent += onDone;
			SocialHelpManager.CreateRequest("timed-order", major, "slot-1", "bread", goodCount, 10, 20);
			Game.RunUntil(() => done);
			// Unsubscribed afterwards, so repeated Ask calls do not pile handlers onto the static
			// events.
			SocialHelpManager.RequestCreatedEvent -= onDone;
			SocialHelpManager.RequestCreateFailedEvent -= onDone;
			// Looks the request up by the same type, major id and slot it was created with, and
			// returns null when creation failed.
			return SocialHelpManager.GetUsersPendingRequestEntry("timed-order", major, "slot-1");
		}

		[Fact]
		public void OpenTheSocialHub()
		{
			Game.Boot();
			Befriend("player-ada");
			SocialFriendItem[] cards = OpenHub(2);
			Assert.True(Game.World.Container.SocialVH.gameObject.activeInHierarchy);
			// The NPC card comes first, then the friend.
			Assert.Equal(new[] { "npc-granny", "player-ada" }, cards.Select(c => c.Contact.UserId));
			// A tap that misses the hub's buttons stays on the hub (the world's chest lies under its centre).
			Game.Tap(Game.World.Container.SocialVH, "backdrop");
			// No popup queued means the tap did not fall through to the chest under the hub.
			Assert.Null(PopupManager.Queue.Current);
			Game.Tap(cards[1], "visitButtonGO");
			// The visit state carries the chosen user id in its state data.
			Assert.Equal("player-ada", Data.Get<string>(F<PropertyContainer>(Visiting, "stateData"), "userId"));
		}

		[Fact]
		public void GetTheFriendsList()
		{
			Game.Boot();
			Befriend("player-ada", "player-bo");
			IFriendListRequest request = ContactsManager.CreateFriendListRequest();
			Assert.True(Run(request));
			Assert.Equal(new[] { "player-ada", "player-bo" }, request.Friends.Select(c => c.UserId).OrderBy(id => id));
			// A failed fetch keeps the server's error.
			GameServerBackend.Current.Players.Remove(Me);
			request = ContactsManager.CreateFriendListRequest();
			Assert.False(Run(request));
			Assert.Equal("Unknown user " + Me, request.ErrorResult.Message);
		}

		[Fact]
		public void ShowAContactCard()
		{
			Game.Boot();
			Befriend("player-bo");
			ContactRenderer card = Card(OpenHub(2), "player-bo");
			Assert.Equal("Bo", F<TextMeshPro>(card, "playerNameText").text);
			Assert.Equal("Level 3", F<TextMeshPro>(card, "playerLevelText").text);
			Assert.Equal("portrait-bo", F<UITexture>(card, "playerPortrait").mainTexture.name);
			Game.RunUntil(() => F<GameObject>(card, "clanBadgeContainer").activeSelf);
			Game.Tap(Game.World.Container.SocialVH, "closeButton");
			Assert.False(Game.World.Container.SocialVH.gameObject.activeSelf);
		}

		[Fact]
		public void CardFollowsTheContactsClanUnderEitherId()
		{
			Game.Boot();
			GameServerBackend.Current.Players["player.eve"] = Data.Obj("name", "Eve", "state", Data.Obj("account", Data.Obj("level", 2, "clanId", "clan-otters")));
			// Eve's id contains a dot, but the clan's member list stores her under the same id
			// with an underscore.
			Data.Set(GameServerBackend.Current.Store, "clans.clan-otters.players.player_eve", Data.Obj("rank", "Member"));
			// Dot has the clan id on her account but is missing from the clan's member list, so
			// her badge must stay hidden.
			Data.Set(Player("player-dot"), "state.account.clanId", "clan-otters");
			Befriend("player.eve", "player-dot");
			SocialFriendItem[] cards = OpenHub(3);
			ContactRenderer eve = Card(cards, "player.eve"), dot = Card(cards, "player-dot");
			bool updated = false;
			// The handler is added before the update so that the refresh is not missed.
			ClientClanManager.GetClanProxy("clan-otters").OnUpdate += () => updated = true;
			ClientClanManager.UpdateClanProxy("clan-otters");
			Game.RunUntil(() => updated);
			// Eve is listed under her sanitized id; Dot is not listed at all.
			Assert.True(F<GameObject>(eve, "clanBadgeContainer").activeSelf);
			Assert.False(F<GameObject>(dot, "clanBadgeContainer").activeSelf);
			eve.SetShowClanRank(true, true);
			Assert.Equal(LocalizationUtils.Get("clan-rank-member"), F<TextMeshPro>(eve, "clanRankLabel").text);
			// With the rank turned off the card drops it.
			eve.SetShowClanRank(false, true);
			Assert.Equal("", F<TextMeshPro>(eve, "clanRankLabel").text);
			dot.SetShowClanRank(true);
			// Assigning the contact again makes the card render afresh, and Dot's rank still stays
			// empty.
			dot.Contact = dot.Contact;
			Assert.Equal("", F<TextMeshPro>(dot, "clanRankLabel").text);
		}

		[Fact]
		public void VisitAnotherPlayersTown()
		{
			Game.Boot();
			Befriend("player-ada");
			VisitState visit = Visit("player-ada");
			Assert.Equal("Visit", visit.Name);
			Assert.Equal("Maple Hollow", Data.Get<string>(visit.State, "name"));
			// Only the visited player's buildings exist, sorted by id so the order is fixed.
			Assert.Equal(new[] { "bakery-1", "orderboard" }, UnityEngine.Object.FindObjectsOfType<BaseBuilding>().Select(b => b.Model.Id).OrderBy(id => id));
			Assert.True(F<GameObject>(visit.Container, "playerInfoContainer").activeSelf);
			Assert.Equal("Ada", Label("VisitUI/contactRenderer/playerNameText"));
			// A friend is shown the remove option; of the three containers only the unfriendable
			// one is active.
			Assert.Equal(VisitUI.Friendability.Unfriendable, visit.Container.ContactFriendability);
			Assert.False(F<GameObject>(visit.Container, "friendableContainer").activeSelf);
			Assert.True(F<GameObject>(visit.Container, "unfriendableContainer").activeSelf);
			Assert.False(F<GameObject>(visit.Container, "reportableContainer").activeSelf);
			// During a visit the world timers are replaced by a provider that does nothing.
			Assert.IsType<Kitty.Timing.NullTimerProvider>(WorldTimerManager.Provider);
		}

		[Fact]
		public void NpcTownIsBuiltFromDataAndAnUnknownPlayerSendsBack()
		{
			Game.Boot();
			VisitState visit = Visit("npc-granny", 1);
			Assert.Equal("Whisker Woods", Data.Get<string>(visit.State, "name"));
			Assert.Equal("Granny Paws", Label("VisitUI/contactRenderer/playerNameText"));
			// An NPC offers neither friending nor unfriending.
			Assert.Equal(VisitUI.Friendability.None, visit.Container.ContactFriendability);
			Back();
			// The private visit handler is called by reflection so that it can be given an id the
			// server does not know.
			MethodInfo onVisit = Game.World.Container.GetType().GetMethod("OnVisitPlayer", BindingFlags.Instance | BindingFlags.NonPublic);
			string log = Output.Of(() =>
			{
				onVisit.Invoke(Game.World.Container, new object[] { "nobody", null });
				Game.RunUntil(() => Game.World != null);
			});
			// The failure is only logged, and the game returns to a world, which the wait inside
			// the capture requires.
			Assert.Contains("nobody cannot be visited: InvalidUserException Unknown user nobody", log);
		}

		[Fact]
		public void LeaveAVisit()
		{
			Game.Boot();
			Visit("npc-granny", 1);
			// Cleared before leaving, so the final wait shows that returning to the world fetches
			// the requests again.
			SocialHelpManager.AllActiveRequestEntries = null;
			Events exit = new Events();
			// Subscribed only around Back, so the count is exactly the exits that Back caused.
			GlobalEventDispatcher.Subscribe(EventTypes.ON_VISIT_EXIT, exit);
			Back();
			GlobalEventDispatcher.Unsubscribe(EventTypes.ON_VISIT_EXIT, exit);
			Assert.Equal(1, exit.Seen);
			Assert.Equal("default", Game.World.WorldName);
			// The world state is the same object as the saved state's "world" entry, not a copy of
			// it.
			Assert.Same(KittyDataManager.State["world"], Game.World.State);
			Game.RunUntil(() => SocialHelpManager.AllActiveRequestEntries != null);
		}

		[Fact]
		public void BefriendAndUnfriendTheVisitedPlayer()
		{
			Game.Boot();
			Befriend("player-bo");
			VisitState visit = Visit("player-bo");
			Game.Tap(visit.Container, "unfriendableContainer/removeFriendButton");
			// Friendability flips only after the server round trip, so the test polls instead of
			// asserting at once.
			Game.RunUntil(() => visit.Container.ContactFriendability == VisitUI.Friendability.Friendable);
			Assert.Empty(Friends);
			Assert.True(F<GameObject>(visit.Container, "friendableContainer").activeSelf);
			Game.Tap(visit.Container, "friendableContainer/addFriendButton");
			Game.RunUntil(() => visit.Container.ContactFriendability == VisitUI.Friendability.Unfriendable);
			Assert.Equal(new[] { "player-bo" }, Friends.Keys);
			Assert.False(F<GameObject>(visit.Container, "friendableContainer").activeSelf);
		}

		[Fact]
		public void LoadHelpRequestsAndKeepThemFresh()
		{
			Game.Boot();
			Game.RunUntil(() => SocialHelpManager.AllActiveRequestEntries != null);
			// The valid help types come from the server into a reserved "__gs" branch of the saved
			// state.
			Assert.Equal(new object[] { "untimed-order", "timed-order" }, Data.Get<List<object>>(KittyDataManager.State, "__gs.help.validTypes"));
			Assert.NotNull(SocialHelpManager.GetSocialHelpDef("timed-order"));
			// Dot's request (level 20) is out of range of the player's level 1.
			Assert.Equal(new[] { "player-ada" }, SocialHelpManager.AllActiveRequestEntries.Keys);
			Assert.Equal("help-ada-1", SocialHelpManager.AllActiveRequestEntries["player-ada"].Single().RequestId);
			Ask("order-1");
			// Copies Ada's request as a new request by Bo with its own id, so only the next poll
			// can find it.
			Requests("player-bo").Add(new Dictionary<string, object>((IDictionary<string, object>)Requests("player-ada")[0]) { ["id"] = "help-bo-1", ["createdBy"] = "player-bo" });
			// Sixty seconds are enough for the active request poll to run again and list Bo.
			Seconds(60);
			Assert.Equal(new[] { "player-ada", "player-bo" }, SocialHelpManager.AllActiveRequestEntries.Keys.OrderBy(k => k));
		}

		[Fact]
		public void AskForHelp()
		{
			Game.Boot();
			string log = Output.Of(() => Ask("order-2"));
			// The server stores the request with the asking player as its creator.
			Dictionary<string, object> stored = (Dictionary<string, object>)Requests(Me).Single();
			Assert.Equal(Me, stored["createdBy"]);
			Assert.True(SocialHelpManager.UserHasRequestPending("timed-order", "order-2", "slot-1"));
			Assert.Equal(stored["id"], SocialHelpManager.UsersActiveRequestEntries.Single().RequestId);
			// Asking writes the SOCIAL_ASKGIFT tracking event to the output.
			Assert.Contains("SOCIAL_ASKGIFT", log);
			// A reply the client cannot read (no goods) fails.
			Assert.Null(Ask("order-3", 0));
			Assert.Single(SocialHelpManager.UsersActiveRequestEntries);
		}

		[Fact]
		public void HelpAnotherPlayer()
		{
			Game.Boot();
			Befriend("player-ada");
			Visit("player-ada");
			VisitHelpMenu menu = Visiting.Container.GetComponent<VisitHelpMenu>();
			// The help menu's list is null until its fetch returns, then holds the friend's
			// requests.
			Game.RunUntil(() => menu.Requests != null);
			Assert.Equal("help-ada-1", menu.Requests.Single().RequestId);
			bool completed = false;
			SocialHelpManager.RequestCompletedEvent += () => completed = true;
			Game.Tap(Visiting.Container, "helpButtonGO");
			// The completion event fires once the server has recorded the current player as the
			// helper.
			Game.RunUntil(() => completed);
			Assert.Equal(Me, Data.Get<string>(Requests("player-ada").Single(), "completedBy"));
			Assert.Empty(menu.Requests);
			// Helping with a request that is no longer active fails and is retried every 10 s.
			List<string> failures = new List<string>();
			SocialHelpManager.RequestCompleteFailedEvent += (user, id) => failures.Add(user + "/" + id);
			// The request was just completed, so completing it again fails.
			SocialHelpManager.CompleteRequest("player-ada", "help-ada-1");
			Game.RunUntil(() => failures.Count == 1);
			Seconds(10);
			// Ten seconds hold exactly one retry, so the same failure is reported twice.
			Assert.Equal(new[] { "player-ada/help-ada-1", "player-ada/help-ada-1" }, failures);
		}

		[Fact]
		public void HelpIsOfferedOnlyWhenTheOwnBuildingIsIdle()
		{
			Game.Boot();
			Befriend("player-ada");
			// Putting the player's own timed-orders building under construction makes the building
			// busy.
			BuildingManager.GetBuildingOfType(typeof(TimedOrdersBuilding)).Model.BuildingState = BaseBuildingModel.BuildingStates.Constructing;
			VisitHelpMenu menu = Visit("player-ada").Container.GetComponent<VisitHelpMenu>();
			Game.RunUntil(() => menu.Requests != null);
			Assert.Empty(menu.Requests);
			// The visit's extra data also marks timed-order help as locked.
			Assert.False(Data.Get<bool>(F<PropertyContainer>(Visiting, "stateData"), "extraData.social-help-unlocked-timed-order"));
		}

		[Fact]
		public void AcknowledgeOrWithdrawOwnRequests()
		{
			Game.Boot();
			Entry helped = Ask("order-4"), withdrawn = Ask("order-5");
			// The first stored request is order-4's, the first one asked for, and it is marked as
			// completed by Ada.
			Data.Set(Requests(Me).First(), "completedBy", "player-ada");
			// The completed requests poll runs within ninety seconds, moving order-4 from pending
			// to completed.
			Seconds(90);
			Assert.True(SocialHelpManager.UserHasRequestCompleted("timed-order", "order-4", "slot-1"));
			Assert.False(SocialHelpManager.UserHasRequestPending("timed-order", "order-4", "slot-1"));
			// The HUD notification counts one completed request to acknowledge.
			Assert.Equal("1", Label("WorldUI/socialRegion/socialNotificationGO/socialNotificationLabel"));
			int deleted = 0;
			SocialHelpManager.RequestDeletedEvent += () => deleted++;
			string log = Output.Of(() =>
			{
				// The first call deletes by request id and acknowledges the help; the second uses
				// the type, slot and major id form and withdraws without acknowledging.
				SocialHelpManager.DeleteRequest(helped.RequestId, true);
				SocialHelpManager.DeleteRequest("timed-order", "slot-1", "order-5", false);
				Game.RunUntil(() => deleted == 2);
			});
			// Acknowledging logs SOCIAL_RECEIVEGIFT with the helper's id.
			Assert.Contains("SOCIAL_RECEIVEGIFT", log);
			Assert.Contains("player-ada", log);
			Assert.Empty(Requests(Me));
			Assert.Null(SocialHelpManager.GetUsersCompletedRequestEntry("timed-order"));
			Assert.Empty(SocialHelpManager.GetUsersPendingRequestEntriesByType("timed-order"));
			// Acknowledging also records that the completed request was seen, keyed by its request
			// id.
			Assert.True(ActionTracker.HasTracking(helped.RequestId + ".social-help-completed-request-seen"));
			// Deleting what the server no longer has fails and is retried every 10 s.
			List<string> failures = new List<string>();
			SocialHelpManager.RequestDeleteFailedEvent += id => failures.Add(id);
			// The request was already withdrawn above, so the server rejects this delete and it is
			// retried.
			SocialHelpManager.DeleteRequest(withdrawn.RequestId, false);
			Game.RunUntil(() => failures.Count == 1);
			Seconds(10);
			Assert.Equal(2, failures.Count);
		}

		[Fact]
		public void FailedFetchesRaiseTheirFailureAndLeaveNoHandlerBehind()
		{
			Game.Boot();
			Ask("order-6");
			Ask("order-8");
			// The player's record is kept so that the same object can be put back after the
			// failure checks.
			IDictionary<string, object> me = Player(Me);
			GameServerBackend.Current.Players.Remove(Me);
			bool activeFailed = false, completedFailed = false;
			SocialHelpManager.UsersActiveRequestRetrievalFailedEvent += () => activeFailed = true;
			SocialHelpManager.UsersCompletedRequestRetrievalFailedEvent += () => completedFailed = true;
			// With the player gone from the server, both the active and the completed fetches fail
			// and raise their own failure events.
			SocialHelpManager.DeleteAllUserRequests();
			SocialHelpManager.RetrieveUsersCompletedRequests(null, true);
			Game.RunUntil(() => activeFailed && completedFailed);
			// Another player's completed requests leave the player's own alone.
			GameServerBackend.Current.Players[Me] = me;
			// Bo now counts as the helper of the first request once the record is back.
			Data.Set(Requests(Me).First(), "completedBy", "player-bo");
			SocialHelpManager.RetrieveUsersCompletedRequests(null, true);
			Game.RunUntil(() => SocialHelpManager.UsersCompletedRequestEntries != null);
			// A fetch for another player's completed requests does not clear the player's own
			// entries.
			SocialHelpManager.RetrieveUsersCompletedRequests("player-ada", true);
			Assert.NotNull(SocialHelpManager.UsersCompletedRequestEntries);
			// The next fetch of the active requests deletes nothing.
			SocialHelpManager.RetrieveUsersActiveRequests(true);
			// One second lets the active fetch finish; both requests are still on the server
			// afterwards.
			Seconds(1);
			Assert.Equal(2, Requests(Me).Count);
		}

		[Fact]
		public void LeavingTheWorldStopsEveryHelpPoll()
		{
			Game.Boot();
			Ask("order-7");
			Data.Set(Requests(Me).Single(), "completedBy", "player-ada");
			Visit("npc-granny", 1);
			// A request is completed, yet a hundred seconds in another town fill no completed
			// entries, so no help poll runs while the world is left.
			Seconds(100);
			Assert.Null(SocialHelpManager.UsersCompletedRequestEntries);
		}
	}
}
