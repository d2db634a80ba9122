/*
 * Drives the clan hub, chat and badge UI against an in-process game server backend, tapping
 * buttons and typing into fields as a player would. It checks both what the UI shows and what the
 * server store holds. UI fields are read by name through Game.Field, and server state is set up or
 * read directly in GameServerBackend.Current's clan and chat data. Each test boots the world and
 * opens the hub, and the helpers return to the no-clan view before searching or creating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using GameServer;
using gs;
using gs.data;
using Kitty.DataModel;
using Kitty.GameStates.Visit;
using Kitty.GameStates.World.Actions;
using Kitty.Managers;
using Kitty.Social;
using Kitty.Social.Chat;
using Kitty.Social.Clans;
using Kitty.Social.UI;
using Kitty.Utils;
using TMPro;
using UnityEngine;
using Xunit;

namespace Kitty.Tests
{
	public class ClanTests
	{
		/// <summary>
		/// Fields are named by string, so a renamed UI field only shows up when a test runs.
		/// </summary>
		static T F<T>(object target, string field) { return Game.Field<T>(target, field); }
		static string Text(object target, string field) { return F<TextMeshPro>(target, field).text; }
		static string Me { get { return ServerIdentityManager.ClientIdentity; } }
		/// <summary>
		/// The server's raw record of a clan; tests write into it to set up server state and read
		/// it to check what a call stored.
		/// </summary>
		static IDictionary<string, object> StoreClan(string id) { return (IDictionary<string, object>)GameServerBackend.Current.Clans[id]; }
		/// <summary>
		/// The hub's field on the world container, which reads null once the hub is closed.
		/// </summary>
		static ClanVH Hub { get { return F<ClanVH>(Game.World.Container, "clanVH"); } }
		static ClanContentVH Content { get { return Hub.Content; } }
		static string State { get { return Content.GetContentState(); } }
		/// <summary>
		/// Path prefix for Game.Shown, so only labels under the hub's tab contents are listed.
		/// </summary>
		const string Panel = "UIRoot/WorldUI/ClanVH/ClanTabContents/";
		/// <summary>
		/// The client's current clan, null while the player is in none.
		/// </summary>
		static gs.clan.Clan Mine { get { return GS.Api.ClanManager.currentClan; } }
		static T[] Rows<T>() where T : Component { return Hub.GetComponentsInChildren<T>(); }
		static GameObject Hud(string field) { return F<GameObject>(Game.World.Container.SocialRegion, field); }
		static void Frames(int n = 3) { EngineLoop.Run(n, Host.FrameSeconds); }

		// Enters the world and opens the hub.
		static void Boot()
		{
			Game.Boot();
			// The hub opens only after the initial clan sync ends, so its view doesn't change
			// under the test.
			Game.RunUntil(() => !GS.Api.ClanManager.syncing);
			Host.Drag("clanButton", 0, 0);
		}

		// Back to the no-clan view, as a player does: the hub closed and opened again.
		static void Home()
		{
			Game.Tap(Hub, "closeButton");
			Host.Drag("clanButton", 0, 0);
		}

		// Finds the clan in the unfiltered list and taps its row.
		static void Find(string clanId)
		{
			// Clan search starts from the no-clan view, so any other view is left first by closing
			// and reopening the hub.
			if (State != "NoClan")
			{
				Home();
			}
			Game.Tap(Content, "findClanButton");
			Frames();
			// Single fails the test unless exactly one listed row has the id.
			Game.RunUntil(() => Rows<ClanSearchItem>().Length > 0);
			Game.Tap(Rows<ClanSearchItem>().Single(r => r.ClanProxy.ClanId == clanId));
			Frames();
		}

		static void Join(string clanId, string message = "")
		{
			Find(clanId);
			Game.Tap(F<UIButton>(Content, "joinClanButton"));
			ClanJoinRequest form = F<ClanJoinRequest>(Hub, "joinRequest");
			// With the default empty message, the request is sent with no text.
			Game.Type(F<TMP_InputFieldNGUI>(form, "requestMessage"), message);
			Game.Tap(form, "sendButton");
			Frames();
		}

		static void Save(string name)
		{
			if (State != "NoClan")
			{
				Home();
			}
			Game.Tap(Content, "createClanButton");
			ClanCreateEditUI form = F<ClanCreateEditUI>(Hub, "createEditUI");
			Game.Type(F<TMP_InputFieldNGUI>(form, "nameInput"), name);
			Game.Type(F<TMP_InputFieldNGUI>(form, "descriptionInput"), "We like naps");
			// The minimum level is typed as text; the store is later expected to hold the number
			// 3.
			Game.Type(F<TMP_InputFieldNGUI>(form, "minLevelInput"), "3");
			Game.Tap(form, "saveButton");
		}

		// Creates a clan with the start's 50 gems, its price.
		static void Create(string name)
		{
			Save(name);
			// Save only submits the form; Create waits for the my-clan view that the server's
			// reply brings.
			Game.RunUntil(() => State == "MyClan");
		}

		static (string, string) Card(Component row)
		{
			ContactRenderer card = F<ContactRenderer>(row, "contactRenderer");
			return (Text(card, "playerNameText"), Text(card, "clanRankLabel"));
		}

		// The clan error popup's body, as shown; its OK button closes it.
		static string PopupBody()
		{
			// Waits for the generic popup and reads its labels, then taps OK before asserting so
			// that the popup is gone for the next step. The first two lines are the button and the
			// title; the third is the body, returned without its label prefix.
			Game.RunUntil(() => Game.Shown("UIRoot/generic/").Length > 0);
			string[] shown = Game.Shown("UIRoot/generic/");
			Game.TapPopupButton("button1");
			Assert.Equal(new[] { "button1/label: OK", "titleLabel: Clan Error" }, shown.Take(2));
			return shown[2].Substring("bodyLabel: ".Length);
		}

		[Fact]
		public void TheHubOpensOnTheNoClanViewAndCloses()
		{
			Boot();
			Assert.Equal("NoClan", State);
			// Only the no-clan view's labels show.
			Assert.Equal(new[] { "createClanButtonText: 50 " + ItemManager.GetIconAssetKey("premium") }, Game.Shown(Panel));
			Game.Tap(Hub, "closeButton");
			Assert.Null(F<ClanVH>(Game.World.Container, "clanVH"));
		}

		[Fact]
		public void AClansDetailsShowWithOrWithoutLeagueAndLastCompetition()
		{
			Boot();
			// Foxes get a minimum level of 10 and a previous competition that has no entry for
			// them, written before they are looked up.
			StoreClan("clan-foxes")["data"] = Data.Obj("minLevel", 10, "previousCompetition", "comp-gone");
			Find("clan-otters");
			Assert.Equal("ClanInfo", State);
			// The clan's details only, nothing of the search view.
			Assert.Equal(new[] { "clanNameLabel: River Otters", "clanDescLabel: #clan-otters\nFriendly bakers", "clanMemberCountLabel: 2 of 20 members", "clanLanguageLabel: Language: English",
				"clanMinLevelLabel: Min. level: None", "currentLeagueLabel: Bronze League", "previousPlaceLabel: 2nd", "previousPointsLabel: 120", "joinClanButtonText: Join" }, Game.Shown(Panel));
			Assert.Equal("icon_LeagueBronze", F<UIAsyncTexture>(Content, "leagueTexture").TextureAssetId);
			// No league, and a previous competition the clan has no entry for.
			Find("clan-foxes");
			// For foxes the labels show the stored minimum level, an ask-to-join button, N/A for
			// no league, and 0 points with N/A place for the missing competition entry.
			Assert.Equal(new[] { "Min. level: 10", "Ask to join", "N/A", "0", "N/A" },
				new[] { "clanMinLevelLabel", "joinClanButtonText", "currentLeagueLabel", "previousPointsLabel", "previousPlaceLabel" }.Select(l => Text(Content, l)));
			Assert.Null(F<UIAsyncTexture>(Content, "leagueTexture").TextureAssetId);
		}

		[Fact]
		public void CreatingAClanCostsItsPriceAndMakesThePlayerItsLeader()
		{
			Boot();
			// Spending 10 of the 50 starting gems leaves the player 10 short of the price; the
			// error popup reports this and no clan is made.
			PlayerModel.Instance.CurrencyConsume("premium", 10).Apply();
			Save("Cat Club");
			Assert.Equal("You need 10 more gems.", PopupBody());
			Assert.Null(Mine);
			PlayerModel.Instance.CurrencyAdd("premium", 10, null).Apply();
			Create("Cat Club");
			Assert.Equal(0, PlayerModel.Instance.CurrencyBalance("premium"));
			Assert.Equal("Leader", Data.Get<string>(StoreClan(Mine.id), "players." + Me + ".rank"));
			// The stored minimum level is compared as a long, whatever numeric type the store
			// holds.
			Assert.Equal(("We like naps", 3L), (Data.Get<string>(StoreClan(Mine.id), "description"), Convert.ToInt64(Data.Get<object>(StoreClan(Mine.id), "data.minLevel"))));
			Assert.Equal("Cat Club", Text(Content, "clanNameLabel"));
			Assert.True(F<UIButton>(Content, "editClanButton").gameObject.activeSelf);
			Assert.True(Hud("chatButton").activeSelf);
		}

		[Fact]
		public void FindingClansListsPagesAndFilters()
		{
			Boot();
			// Eight more clans beyond the store's own make the list longer than one page of 10.
			for (int i = 0; i < 8; i++)
			{
				GameServerBackend.Current.Clans["clan-x" + i] = Data.Obj("id", "clan-x" + i, "displayName", "Extra " + i, "language", "en", "players", Data.Obj());
			}
			Transform button = F<UIWidget>(Content, "searchListButtonParent").transform;
			Game.Tap(Content, "findClanButton");
			// The first page shows 10 rows with the recommended label, and the load-more button
			// sits at the end of the grid while rows remain.
			Game.RunUntil(() => Rows<ClanSearchItem>().Length == 10);
			Assert.Equal(new[] { "clan-otters", "clan-foxes" }, Rows<ClanSearchItem>().Take(2).Select(r => r.ClanProxy.ClanId));
			Assert.True(Content.RecommenedGuildLabelGO.activeSelf);
			Assert.Equal(F<UIGrid>(Hub, "searchList").transform, button.parent);
			Game.Tap(button);
			// Loading the next page brings the 11th row and moves the button back to the content
			// panel.
			Game.RunUntil(() => Rows<ClanSearchItem>().Length == 11);
			Assert.Equal(Content.transform, button.parent);
			// A round trip under a moved parent keeps the button's local position.
			GameObject moved = new GameObject("Moved");
			moved.transform.position = new Vector3(5f, 5f, 0f);
			Vector3 home = button.localPosition;
			Content.ReparentSearchListButton(moved.transform);
			Content.ReturnSearchListButton();
			Assert.Equal(home, button.localPosition);
			// A search term narrows the list to one row and hides the recommended label. A term
			// with no match shows the no-results label, and clearButton restores the first page.
			Game.Type(Content.SearchTermLabel, "FOX");
			Game.Tap(Content, "searchButton");
			Game.RunUntil(() => Rows<ClanSearchItem>().Length == 1);
			Assert.False(Content.RecommenedGuildLabelGO.activeSelf);
			Game.Type(Content.SearchTermLabel, "zzz");
			Game.Tap(Content, "searchButton");
			Game.RunUntil(() => Content.NoResultsLabelGO.activeSelf);
			Game.Tap(Content, "clearButton");
			Game.RunUntil(() => Rows<ClanSearchItem>().Length == 10);
		}

		[Fact]
		public void AskingToJoinEntersAPublicClanAndQueuesForAProtectedOne()
		{
			Boot();
			Join("clan-foxes", "Let me in");
			// Foxes take join requests, so the request is stored as pending with its message and
			// the button is disabled.
			Assert.Equal("Let me in", Data.Get<string>(StoreClan("clan-foxes"), "pending." + Me + ".message"));
			Assert.Equal("Requested", Text(Content, "joinClanButtonText"));
			Assert.False(Content.JoinClanButton.enabled);
			Assert.True(GS.Api.ClanManager.requests.ContainsKey("clan-foxes"));
			// Joining otters enters that clan at once and drops the open foxes request on both
			// client and server.
			Join("clan-otters");
			Game.RunUntil(() => State == "MyClan");
			Assert.Equal("clan-otters", Mine.id);
			Assert.False(F<UIButton>(Content, "editClanButton").gameObject.activeSelf);
			Assert.Empty(GS.Api.ClanManager.requests);
			Assert.False(Data.Has(StoreClan("clan-foxes"), "pending." + Me));
		}

		[Fact]
		public void TheJoinFormCountsAndCutsTheMessage()
		{
			Boot();
			Find("clan-foxes");
			Game.Tap(F<UIButton>(Content, "joinClanButton"));
			ClanJoinRequest form = F<ClanJoinRequest>(Hub, "joinRequest");
			TMP_InputFieldNGUI input = F<TMP_InputFieldNGUI>(form, "requestMessage");
			Frames(1);
			Assert.Equal("0 of 100", Text(form, "characterLimitLabel"));
			// The 120 typed characters are cut to the limit of 100, and the counter shows the
			// limit reached.
			Game.Type(input, new string('a', 120));
			Frames(1);
			Assert.Equal(("100 of 100", 100), (Text(form, "characterLimitLabel"), input.text.Length));
			Game.Tap(form, "closeFormButton");
			Assert.False(form.gameObject.activeSelf);
		}

		[Fact]
		public void LeavingTheClanEndsMembershipAndHidesChat()
		{
			Boot();
			Join("clan-otters");
			Game.RunUntil(() => Hud("chatButton").activeSelf);
			Game.Tap(Content, "leaveClanButton");
			Game.RunUntil(() => State == "NoClan");
			Assert.Null(Mine);
			Assert.False(Data.Has(StoreClan("clan-otters"), "players." + Me));
			Assert.False(Hud("chatButton").activeSelf);
			// The clan's chat gets a last message whose body ends with "left the clan".
			Assert.EndsWith("left the clan", Data.Get<string>(((List<object>)Data.Get<object>(GameServerBackend.Current.Store, "chats.clan-otters")).Last(), "body"));
		}

		[Fact]
		public void EditingTheClanChangesItsDetails()
		{
			Boot();
			Create("Cat Club");
			Game.Tap(Content, "editClanButton");
			ClanCreateEditUI form = F<ClanCreateEditUI>(Hub, "createEditUI");
			Assert.Equal("Cat Club", F<TMP_InputFieldNGUI>(form, "nameInput").text);
			Game.Type(F<TMP_InputFieldNGUI>(form, "nameInput"), "Dog Club");
			Game.Type(F<TMP_InputFieldNGUI>(form, "minLevelInput"), "15");
			// Tapping the badge picks a new badge and the permission button switches joining to
			// Protected; after saving, the store holds both.
			Game.Tap(form, "badgeRenderer");
			Game.Tap(form, "permissionButton");
			Game.Tap(form, "saveButton");
			// Waits until the saved minimum level shows, since the update comes back from the
			// server.
			Game.RunUntil(() => Text(Content, "clanMinLevelLabel") == "Min. level: 15");
			Assert.Equal("Dog Club", Text(Content, "clanNameLabel"));
			Assert.Equal(("Protected", form.Badge), (Data.Get<string>(StoreClan(Mine.id), "joinPermission"), Data.Get<string>(StoreClan(Mine.id), "displayImage")));
			Assert.False(form.gameObject.activeSelf);
		}

		[Fact]
		public void MembersAreListedAndManagedByRank()
		{
			Boot();
			Create("Cat Club");
			// A pending request from player-cy is written straight into the store.
			StoreClan(Mine.id)["pending"] = Data.Obj("player-cy", Data.Obj("message", "hi"));
			// The hub, opened again, brings the player's clan up to date.
			Home();
			Game.RunUntil(() => Mine.pending.Count == 1);
			Game.Tap(Hub, "viewRequestsButton");
			Game.RunUntil(() => Rows<ClanRequestItem>().Length == 1);
			Assert.Equal(("ClanRequest", "hi", "Cy"), (State, Text(Rows<ClanRequestItem>().Single(), "messageLabel"), Card(Rows<ClanRequestItem>().Single()).Item1));
			Game.Tap(Rows<ClanRequestItem>().Single(), "acceptButton");
			Game.RunUntil(() => State == "NoClanRequest");
			Game.Tap(Content, "viewMembersButton");
			Game.RunUntil(() => Rows<ClanMemberItem>().Length == 2);
			// The leader is listed first, and the accepted player joins as Member.
			Assert.Equal(new[] { ("Kitty Keeper", "Leader"), ("Cy", "Member") }, Rows<ClanMemberItem>().Select(Card));
			ClanMemberItem cy = Rows<ClanMemberItem>().Single(r => r.Contact.UserId == "player-cy");
			ClanMemberItem self = Rows<ClanMemberItem>().Single(r => r.Contact.UserId == Me);
			// The leader can manage and visit another member, but not themself.
			Assert.Equal((true, true), (F<GameObject>(cy, "manageButtonGO").activeSelf, F<GameObject>(cy, "visitButtonGO").activeSelf));
			Assert.Equal((false, false), (F<GameObject>(self, "manageButtonGO").activeSelf, F<GameObject>(self, "visitButtonGO").activeSelf));
			Game.Tap(cy, "manageButtonGO");
			Game.Tap(F<ClanPromotionUI>(Hub, "promotionUI"), "promoteButton");
			// The list is drawn again: the new row manages Cy as Admin.
			Game.RunUntil(() => Rows<ClanMemberItem>().Any(r => r != cy && Card(r) == ("Cy", "Admin")));
			Game.Tap(Rows<ClanMemberItem>().Single(r => r != cy && r.Contact.UserId == "player-cy"), "manageButtonGO");
			Game.Tap(F<ClanPromotionUI>(Hub, "promotionUI"), "kickButton");
			Game.RunUntil(() => Rows<ClanMemberItem>().Length == 1);
			// Kicking removes the player from the stored roster as well as from the list.
			Assert.False(Data.Has(StoreClan(Mine.id), "players.player-cy"));
		}

		[Fact]
		public void AnotherClansMembersAreVisitedNotManaged()
		{
			Boot();
			Find("clan-otters");
			Game.Tap(Content, "viewMembersButton");
			Game.RunUntil(() => Rows<ClanMemberItem>().Length == 2);
			ClanMemberItem ada = Rows<ClanMemberItem>().Single(r => r.Contact.UserId == "player-ada");
			// In a clan the player is not in, a member can be visited but not managed; visiting
			// switches the game to VisitState.
			Assert.Equal((false, true), (F<GameObject>(ada, "manageButtonGO").activeSelf, F<GameObject>(ada, "visitButtonGO").activeSelf));
			Game.Tap(ada, "visitButtonGO");
			Game.RunUntil(() => KittyGameStateController.Instance.CurrentState is VisitState);
		}

		[Fact]
		public void TheClanBadgeDrawsTheClansLayers()
		{
			Boot();
			ClanBadgeRenderer hud = F<ClanBadgeRenderer>(Game.World.Container.SocialRegion, "clanBadgeRenderer");
			// Serialized as three comma-joined layers; without a clan the hub shows the no-guild
			// badge and two empty layers.
			Assert.Equal("icon_NoGuildBadge,,", hud.SeralizeCurrentBadge());
			Join("clan-otters");
			Game.RunUntil(() => hud.SeralizeCurrentBadge() == "icon_GuildBadge01,icon_GuildBadge04,");
			GameObject holder = new GameObject("Badge");
			holder.transform.SetParent(Hub.transform, false);
			// A renderer that has no clan to draw leaves all three layers empty.
			Assert.Equal(",,", holder.AddComponent<ClanBadgeRenderer>().SeralizeCurrentBadge());
		}

		[Fact]
		public void ClanChatSendsReceivesAndCountsUnread()
		{
			Boot();
			Join("clan-otters");
			// The otters' chat already holds two messages when the player joins, and both count as
			// unread.
			Game.RunUntil(() => KittyChatManager.Instance.Messages.Count == 2);
			Game.RunUntil(() => Hud("chatButton").activeSelf);
			Assert.Equal("2", Text(Game.World.Container.SocialRegion, "chatNotificationLabel"));
			Game.Tap(Hub, "closeButton");
			Host.Drag("chatButton", 0, 0);
			ClanChatMenu menu = F<ClanChatMenu>(Game.World.Container, "clanChatMenu");
			Assert.IsType<ClanChatAction>(Game.World.ActionStateMachine.CurrentState);
			Assert.Equal(new[] { "Ada", "" }, menu.Entries.Select(e => e.NameLabel.text));
			Assert.Equal(("Leader", "Welcome, neighbours!"), (Text(menu.Entries[0], "rankLabel"), Text(menu.Entries[0], "messageLabel")));
			Assert.True(menu.Entries[0].IsUnreadMessage);
			// Opening chat puts the world into ClanChatAction and hides the unread count.
			Assert.False(Hud("chatNotificationGO").activeSelf);
			Assert.DoesNotContain(Host.Dump(), l => l.Contains("chatNotificationLabel"));
			Game.Type(F<TMP_InputFieldNGUI>(menu, "messageInput"), "Hi all");
			Game.Tap(menu, "sendButton");
			Game.RunUntil(() => menu.Entries.Count == 3);
			// The player's own message shows their name, the rank Member and the time "now".
			Assert.Equal(("Kitty Keeper", "Hi all", "Member", "now"), (menu.Entries[2].NameLabel.text, Text(menu.Entries[2], "messageLabel"), Text(menu.Entries[2], "rankLabel"), Text(menu.Entries[2], "timeLabel")));
			// A message added on the server side reaches the open chat within 200 frames. After
			// the chat is closed, the next one shows as 1 unread.
			GameServerBackend.Current.AppendChat("clan-otters", "TEXT", "Ada", "Still there?", null, Data.Obj("client-id", "player-ada"));
			Game.RunUntil(() => menu.Entries.Count == 4, 200);
			Game.Tap(menu, "closeButton");
			Game.RunUntil(() => Game.World.ActionStateMachine.CurrentState is IdleAction);
			GameServerBackend.Current.AppendChat("clan-otters", "TEXT", "Ada", "Hello?", null, Data.Obj("client-id", "player-ada"));
			Game.RunUntil(() => Hud("chatNotificationGO").activeSelf, 200);
			Assert.Equal("1", Text(Game.World.Container.SocialRegion, "chatNotificationLabel"));
		}

		[Fact]
		public void AClanErrorShowsInAPopup()
		{
			Boot();
			Join("clan-owls");
			Assert.Equal("This clan takes no new members", PopupBody());
			Assert.Null(Mine);
		}

		[Fact]
		public void TheServerKeepsTheClanRules()
		{
			Boot();
			// Calls a clan API directly with an empty success handler and a failure handler that
			// records the error, waits for that error and checks its message.
			Action<string, Action<Action<IDictionary<string, object>>, Action<APIError>>> refused = (msg, call) =>
			{
				APIError error = null;
				call(r => { }, e => error = e);
				Game.RunUntil(() => error != null);
				Assert.Equal(msg, error.Message);
			};
			// Twenty members fill otters up to its limit of 20.
			StoreClan("clan-otters")["players"] = Enumerable.Range(0, 20).ToDictionary(i => "m" + i, i => (object)Data.Obj("rank", "Member"));
			Join("clan-otters");
			Assert.Equal("This clan is full", PopupBody());
			Join("clan-foxes");
			// After the request made through the UI, a second direct join to foxes is refused.
			refused("You have already asked to join this clan", (ok, fail) => GS.Api.ClanManager.createLocal(StoreClan("clan-foxes")).join(null, ok, fail));
			Create("Cat Club");
			refused("You are already in a clan", (ok, fail) => GS.Api.ClanManager.create("Again", ok, fail));
			// With the player an Admin next to another Admin, promoting to Admin, kicking the
			// other Admin and renaming the clan are all refused.
			StoreClan(Mine.id)["players"] = Data.Obj(Me, Data.Obj("rank", "Admin"), "player-cy", Data.Obj("rank", "Member"), "player-bo", Data.Obj("rank", "Admin"));
			refused("Cannot make Cy Admin", (ok, fail) => Mine.promote("player-cy", gs.clan.Rank.Admin, ok, fail));
			refused("You cannot manage Bo", (ok, fail) => Mine.kick("player-bo", ok, fail));
			refused("Only the leader and masters edit the clan", (ok, fail) => Mine.changeName("Mine now", ok, fail));
			gs.chat.ChatError chatError = gs.chat.ChatError.NONE;
			GS.Api.ChatManager.Error += (s, e) => chatError = e.Error;
			// Connecting to the chat of a clan the player is not in ends in BAD_CLAN_OR_USER.
			GS.Api.ChatManager.Connect("clan-foxes");
			Game.RunUntil(() => chatError == gs.chat.ChatError.BAD_CLAN_OR_USER);
		}
	}
}
